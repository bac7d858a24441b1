/*
 * Declares two void delegate types nested in LoginControl, each taking one argument: a LoginSource
 * value or a bool.
 */
using Backup;
using System.Security.Cryptography;
using System.Web;
using System.Windows.Forms;
using Client.Forms;

namespace Backup.Controls
{
    public partial class LoginControl : UserControl
    {
        public delegate void LoginSourceChangedHandler(LoginSource loginSource);

        public delegate void LoginStatusChangedHandler(bool isLogin);
    }
}
