/*
 * Groups a schedule record's settings as public string fields in a value type, so assignment
 * copies every field instead of sharing one instance.
 */
using System;

namespace GarviNix
{
    public struct Scheduledval
    {
        /// <summary>
        /// A default instance leaves every one of these fields null.
        /// </summary>
        public String recordno,BackupsetName,Nexttransfer,Actualtransfer,destination,Frequency,Type,AutoZip,Mailto,Ccto,hostname;
        public String Attachlog;
        public String EncOption;
        public String Mirroring;
        public String mailnoti;
        public String username;
        public String Password;
        public String Datesort;
        public String deletefile;
        public String ScheduledForDay;
        public String CuttOffTime;
        public String ProfileUser;
        public String Drive;
    }
}
