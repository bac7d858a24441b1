using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using GarviNix.AppResource;
using GarviNix.Utility;

namespace IDUserControlLib.ViewModels.BaseViewModels
{
    /// <summary>
    /// Base of every view model: property change notification, and the paths and names each one
    /// reads its settings by: the shared data folder (AppPath), the program folder (ExePath), the
    /// profile (ProfileName), the file names from the resource table, and a Util over them.
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        private Util objUtil;

        public event PropertyChangedEventHandler PropertyChanged;

        public string IBCOMMON { get; set; }
        public string IBWINIDRIVEINI { get; set; }
        public string IBWINSERVERINI { get; set; }
        public string ELMERAIDRIVE { get; set; }

        /// <summary>
        /// Shared data folder, ending with a separator.
        /// </summary>
        public string AppPath { get; set; }

        /// <summary>
        /// Folder of the running program.
        /// </summary>
        public string ExePath { get; set; }

        /// <summary>
        /// Profile folder name under IBCOMMON.
        /// </summary>
        public string ProfileName { get; set; }

        /// <summary>
        /// Util over AppPath, ExePath and ProfileName, built on first use.
        /// </summary>
        public Util ObjUtil
        {
            get
            {
                if (objUtil == null)
                    objUtil = new Util(AppPath, ExePath, ProfileName);
                return objUtil;
            }
            set { objUtil = value; }
        }

        public BaseViewModel()
        {
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
            IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            AppPath = Util.GetAppDataPath();
            ExePath = AppDomain.CurrentDomain.BaseDirectory;
            ProfileName = Util.CurrentUser(AppPath);
        }

        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Stores value in field and tells the listeners, unless it equals the stored one.
        /// </summary>
        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;
            field = value;
            RaisePropertyChanged(propertyName);
            return true;
        }
    }
}
