using System;

namespace GarviNix.TCP
{
    /// <summary>
	/// Command For Logging In
	/// </summary>
    [Serializable]
	public class LoginCommand :TCPCommand
	{
		private bool _updateclients;
        /// <summary>
        /// Starts empty so PreviousUser is not null before the constructor assigns it; a null
        /// argument still overwrites it.
        /// </summary>
        private string prevuser = string.Empty;

        /// <summary>
        /// UserName is stored in message
        /// </summary>
        /// <param name="updateclients">whether clients should be updated</param>
        /// <param name="username"></param>
        /// <param name="previoususer"></param>
        public LoginCommand(bool updateclients, string username,string previoususer):base(Commands.WM_LOGIN_CHANGE,username)
		{
			_updateclients = updateclients;
            prevuser = previoususer;
		}

        /// <summary>
        /// Whether clients should be updated
        /// </summary>
		public bool UpdateClients
		{
			get
			{
				return _updateclients;
			}
			set
			{
				_updateclients = value;
			}
		}

        public string PreviousUser
        {
            get
            {
                return prevuser;
            }
            set
            {
                prevuser = value;
            }
        }
	}
}
