/*
 * Pairs two string values, mDmpName and sStatus, in a plain settable object with no validation;
 * both stay null until assigned.
 */
#region Namespaces

#region System References


#endregion

#region Application Defined References

#endregion 
#endregion

namespace AdvanceBackup.SQLServer
{
    public class SQLParserResponseRestore
    {
        public string mDmpName
        {
            get;
            set;
        }
        public string sStatus
        {
            get;
            set;
        }
    }
}
