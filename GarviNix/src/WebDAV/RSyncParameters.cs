using System.Collections.Generic;
using GarviNix.Utility;

namespace GarviNix.WebDAV
{
    /// <summary>
    /// One request to the account's web storage: who asks, which item, and what to do with it
    /// (OpType.exists or OpType.delete with deletelist).
    /// </summary>
    public struct RSyncParameters
    {
        public string sUsername;
        public string sPassword;
        public bool proxy;
        public string sSourcePath;
        public string sDestination;
        public string sPORT;
        public int nCgiCall;
        public GlobalType.OperationTypes OpType;
        public List<string> deletelist;
    }
}
