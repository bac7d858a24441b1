/*
 * Returns enumeration totals as a string-keyed dictionary of BackupSetEnumData. The constructor
 * stores the given dictionary itself, not a copy, and uses the parameterless TCPMessage
 * constructor.
 */
using System;
using System.Collections.Generic;

namespace GarviNix.TCP
{
    [Serializable]
    public class BackupSetDetailsResponse : TCPMessage
    {
        Dictionary<string, BackupSetEnumData> bkpsetdetails;
        public BackupSetDetailsResponse(Dictionary<string, BackupSetEnumData> dictbkpsetdetails)
        {
            bkpsetdetails = dictbkpsetdetails;
        }

        public Dictionary<string, BackupSetEnumData> BkpSetDetails
        {
            get { return bkpsetdetails; }
            set { bkpsetdetails = value;  }
        }
    }
}
