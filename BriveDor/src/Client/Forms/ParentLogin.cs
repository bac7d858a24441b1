using System;
using System.Windows.Forms;
using GarviNix.Utility;
using GarviNix.AppResource;


namespace Client.Forms
{
    /// <summary>
    /// The explicit values start at 1, so a default LoginSource of 0 matches none of the named
    /// members.
    /// </summary>
    public enum LoginSource
    {
        FROM_LOGIN_BUTTON = 1,
        FROM_AUTO_LOGIN_OTHERS = 2,
        FROM_SSO_LOGIN = 3,
        FROM_GOOGLE_LOGIN = 4
    }

    /// <summary>
    /// Derived login windows supply the login, disconnect and error-message behaviour. This base
    /// only owns the service check and the event raising.
    /// </summary>
    public abstract class ParentLogin : System.Windows.Forms.Form
    {
        #region Constructor
        public string g_strWindowType = String.Empty;

        protected ParentLogin()
        {
        }
        #endregion

        #region Local Variables

        public event EventHandler HandleServiceStopped;

        public bool IsUserChanged = false;

        public event EventHandler<Util.UserChangedEventArgs> LoginChanged;
        public event EventHandler<Util.UpdateStatusEventArgs> UpdateSaveStatus;

        public event EventHandler LoginCompleted;

        #endregion

        #region Override Methods

        public abstract void RerenderWindow();

        /// <summary>
        /// Intial Panel set whether backup nad restore
        /// </summary>
        /// <param name="strWinType"></param>
        /// <param name="encSet"></param>
        public abstract void InitialPanelSettings(String strWinType, String encSet = "");

        /// <summary>
        /// Setting the login details
        /// </summary>
        /// <param name="strUserNameParam"></param>
        /// <param name="strPasswordParam"></param>
        /// <param name="bRememberMe"></param>
        public abstract void setLoginDetails(String strUserNameParam, String strPasswordParam, Boolean bRememberMe);

        public abstract void setLoginDetails(String strUserNameParam, String strPasswordParam, Boolean bRememberMe, Boolean bAutoLoginParam);

        /// <summary>
        /// To Disconnect the Application
        /// </summary>
        /// <param name="m_mainUI"></param>
        public abstract void Disconnect(Main_UI m_mainUI);

        /// <summary>
        /// To Disconnect the Application and Cancel the Bacup
        /// </summary>
        public abstract void Disconnect_Cancel();

        /// <summary>
        /// To proceed the Log In OR Disconnect Operation
        /// </summary>
        /// <returns>True to Proceed</returns>
        public abstract bool ProceedWithOperation();
        /// <summary>
        /// To Do Login Functionality
        /// </summary>
        public abstract void Login_Click(LoginSource source);

        /// <summary>
        /// Sets the Error Message When user tries to Login
        /// </summary>
        /// <param name="msg"></param>
        public abstract void SetErrorMessage(String msg);

        /// <summary>
        /// Gets the login Block Time for the user
        /// </summary>
        /// <param name="sUsername"></param>
        /// <returns></returns>
        public abstract double GetLoginFailedBlockTime(String sUsername, Boolean bIsPvtKey);

        public abstract void SetAdoptionErrorMsg(String msg);

        #endregion

        #region Delegates and Events in Login Form
        // Event Handlers

        /// <summary>
        /// To check whether the service executable is running or not
        /// </summary>
        /// <returns></returns>
        public virtual bool IsServiceRunning()
        {
            try
            {
                // A false result has two causes: the service process is not found, or the lookup
                // throws. Only the not-found case raises HandleServiceStopped; an exception
                // returns false with no event.
                if (Util.IsExeRunning(ResourceDictionary.Resources.GetResource("SERVICEEXE"), false))
                {
                    return true;
                }
                else
                {
                    // Subscribers are notified before false is returned, so a handler runs inside
                    // this check and may act before the caller sees the result.
                    if (HandleServiceStopped != null)
                    {
                        HandleServiceStopped(this, new EventArgs());
                        
                    }
                    return false;
                }

            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Sends Alert saying Service is Stopped
        /// </summary>
        public virtual void OnServiceStopped()
        {
            // The null check skips raising when there are no subscribers. Between the check and
            // the call, the handler list is read again rather than copied first.
            if (HandleServiceStopped != null)
            {
                HandleServiceStopped(this, new EventArgs());
            }
        }

        /// <summary>
        /// Sends Login Changed Event
        /// </summary>
        /// <param name="args"></param>
        public virtual void OnLoginChanged(Util.UserChangedEventArgs args)
        {
            if (LoginChanged != null)
            {
                LoginChanged(this, args);
            }
        }

        /// <summary>
        /// Sends Login Completed Event
        /// </summary>
        public virtual void OnLoginCompleted()
        {
            if (LoginCompleted != null)
            {
                // Handlers receive null event args, not EventArgs.Empty, so they must not read
                // members of the args parameter.
                LoginCompleted(this, null);
            }
        }

        /// <summary>
        /// Sends Save Status is Updated event
        /// </summary>
        public virtual void OnSaveStatusUpdated()
        {
            if (UpdateSaveStatus != null)
            {
                // The status args are always built with false; this method gives callers no way to
                // send true.
                UpdateSaveStatus(this, new Util.UpdateStatusEventArgs(false));
            }
        }
        #endregion

        /// <summary>
        /// Nothing shown calls this method and the constructor is empty, so these size, name and
        /// centre-screen settings take effect only if a derived form calls it.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.ClientSize = new System.Drawing.Size(284, 261);
            this.Name = "ParentLogin";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }
    }
}
