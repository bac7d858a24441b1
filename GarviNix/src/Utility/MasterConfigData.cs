using System.Collections.Generic;
using static GarviNix.Utility.GlobalType;

namespace GarviNix.Utility
{
    //Use to store master key and master config data
  public  class MasterConfigData
    {
        public string key;
        public List<BackupSetType> backuptypes;

        #region Constructor
        public MasterConfigData()
        {
            key = "";
            backuptypes = new List<BackupSetType>();
        }
        #endregion
    }
}
