/*
 * Outcome of a database call: Status reports success, and Data holds the reply or a code.
 */
namespace RemoteManagement.RemoteManageUtil
{
    using System.ComponentModel;

    public class DBResult
    {
        [DefaultValue(false)]
        public bool Status { get; set; }

        public object Data { get; set; }
    }
}
