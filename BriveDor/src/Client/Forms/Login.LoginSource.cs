/*
 * Nested enum in the Login form that names which path started a login.
 */
using System.Windows.Forms;
namespace Client.Forms
{
    public partial class Login : Form
    {
        public enum LoginSource
        {
            /// <summary>
            /// Values start at 1, so a default zero matches no named source.
            /// </summary>
            FROM_LOGIN_BUTTON = 1,
            FROM_AUTO_LOGIN_OTHERS = 2,
            FROM_SSO_LOGIN = 3,
            FROM_GOOGLE_LOGIN = 4
        }
    }
}
