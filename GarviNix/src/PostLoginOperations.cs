/*
 * Sets up a newly logged-in user's local state. The constructor reads file and key names from
 * ResourceDictionary, reads the user name and profile from the common ini, appends the stripped
 * profile to the three backup set names and sets IsMSP to "1". It has to run before any other
 * method, because they all build paths from username and use those suffixed names. The other
 * methods write checksum files, rebuild the default and local sets, replace the schedule data
 * file, and remove a previous user's data for the same three sets. Each public method other than
 * the constructor catches its own exceptions.
 */
using GarviNix.AppResource;
using GarviNix.MFTEnumeration;
using GarviNix.Scheduler;
using GarviNix.TCP;
using GarviNix.Utility;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;

namespace GarviNix
{
    public class PostLoginOperations
    {
        #region Fields
        /// <summary>
        /// This day list is used in two places: pSch_Build_Date gets it as is when the next run is
        /// computed, and ScheduledForDay stores it with commas removed ("1234567"). Editing it
        /// changes both.
        /// </summary>
        private const string mode = "1,2,3,4,5,6,7";
        private string localPath = string.Empty;
        private string exePath = string.Empty;
        /// <summary>
        /// The constructor fills these from ResourceDictionary, and they are joined with localPath
        /// to form paths. localPath + IBCOMMON + "\\" is the common folder holding IBWINIDRIVEINI,
        /// and appending username + "\\" gives the per-user folder holding IBWINSERVERINI.
        /// </summary>
        private string IBWINSERVERINI = string.Empty;
        private string IBWINIDRIVEINI = string.Empty;
        private string ELMERAIDRIVE = string.Empty;
        private string IBCOMMON = string.Empty;
        private string OPENFILEPATH = string.Empty;
        private string APPID = string.Empty;
        /// <summary>
        /// The constructor fills this through ReadUserProfile. Every per-user folder path embeds
        /// it, so all methods depend on that read.
        /// </summary>
        private string username = string.Empty;
        private string profile = string.Empty;
        private string BKPSETXML;
        private string SCHDATAFILE;
        private string SCH_TERM_FILE;
        private string SCH_RESTORE_TERM_FILE;
        private string BACKUP_LOCATION;
        private Utility.Util util;
        #endregion

        /// <summary>
        /// Readonly fields can still be assigned inside the constructor, which is where the profile
        /// suffix is added. If StripSpecialChars leaves profile "Home" unchanged, this becomes
        /// "Default BackupSet_Home".
        /// </summary>
        private readonly string DEFAULT_BACKUPSET = "Default BackupSet";
        private readonly string LOCAL_BACKUPSET = "LocalBackupSet";
        private readonly string MAPPEDDRIVE_BACKUPSET = "MappedDriveBackupSet_Online";

        #region Constructor
        public PostLoginOperations(string locPath, string executionPath)
        {
            this.localPath = locPath;
            this.exePath = executionPath;

            this.util = new Utility.Util(this.localPath, this.exePath);
            IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
            OPENFILEPATH = ResourceDictionary.Resources.GetResource("openfilepath");
            APPID = ResourceDictionary.Resources.GetResource("Id");
            BKPSETXML = ResourceDictionary.Resources.GetResource("BackupsetXMLFileName");
            SCHDATAFILE = ResourceDictionary.Resources.GetResource("schDataFile");
            SCH_TERM_FILE = ResourceDictionary.Resources.GetResource("scheduletermfile");
            SCH_RESTORE_TERM_FILE = ResourceDictionary.Resources.GetResource("schedulerestoretermfile");
            BACKUP_LOCATION = ResourceDictionary.Resources.GetResource("BackupLocation");

            // Both values are read before the set names get their suffix, because the suffix is
            // built from profile.
            this.util.ReadUserProfile(this.localPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref username);
            this.util.ReadUserProfile(this.localPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "AppProfileUser", ref profile);
            // The sets are the profile's, named as the programs name them ("Default BackupSet_<profile>").
            DEFAULT_BACKUPSET += "_" + Util.StripSpecialChars(profile);
            LOCAL_BACKUPSET += "_" + Util.StripSpecialChars(profile);
            MAPPEDDRIVE_BACKUPSET += "_" + Util.StripSpecialChars(profile);
            this.util.WriteUserProfile(this.localPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "IsMSP", "1");

           
        }
        #endregion

        #region Method

      
        /// <summary>
        /// Writes username + "_chk" with a checksum of the encoded lower-case user name. If the
        /// user folder's ibwtemptxt file yields text, it then writes ibwtemptxt_chk with that
        /// text's checksum. An empty checksum ends the method at that point. Exceptions are
        /// swallowed, so a failure can leave the first file written and the second missing.
        /// </summary>
        public void CreateChecksumfiles()
        {
            string encrdui = string.Empty;
            try
            {

                string checksumForUsername = Util.CreateChecksumForString(Util.GetEncodedString(username.ToLower(CultureInfo.InvariantCulture)));

                if (string.IsNullOrEmpty(checksumForUsername))
                {
                    return;
                }

                this.util.WriteFile(this.localPath + IBCOMMON + @"\" + username + @"\", username + "_chk", checksumForUsername, Encoding.ASCII);
                this.util.File_ReadLineAll(localPath + IBCOMMON + "\\" + username + "\\", "ibwtemptxt", false, Encoding.Unicode, 0, ref encrdui);

                if (!string.IsNullOrEmpty(encrdui))
                {
                    string checksumForEnckey = Util.CreateChecksumForString(encrdui);
                    if (string.IsNullOrEmpty(checksumForEnckey))
                    {
                        return;
                    }

                    this.util.WriteFile(this.localPath + IBCOMMON + @"\" + username + @"\", "ibwtemptxt_chk", checksumForEnckey, Encoding.ASCII);
                }

            }
            catch (Exception )
            {
            }

        }

        /// <summary>
        /// Recreates the default set from the profiles directory. The local set gets the same list
        /// unless the user's DATACENTER is private cloud. Afterwards an ADD enumeration is queued
        /// for both set names. An error stops the remaining steps and is only traced.
        /// </summary>
        public void CreateDefaultBackupset()
        {
            List<string> fileListMain = new List<string>();
            try
            {
                //Delete existing backupset file - because the user will remove the backupset and will reinstall without refreshing accounr
                if (Util.FileExists_Long(this.localPath + "\\" + IBCOMMON + "\\" + username + "\\" + BKPSETXML))
                {
                    File.Delete(this.localPath + "\\" + IBCOMMON + "\\" + username + "\\" + BKPSETXML);
                }

                // This single path is the whole set content. An empty result leaves the list empty
                // after RemoveAll. A null result makes ToString throw after the old XML is deleted
                // but before a new one is written.
                string specialfolderpath = this.util.GetSpecialFolder("ProfilesDirectory");
                
                //Default 
                fileListMain.Add(specialfolderpath.ToString());
                this.util.Write_Trace("PostLoginOperation : userprofile folder :" +specialfolderpath);
               
                
                //Remvoe empty items
                fileListMain.RemoveAll(item => string.IsNullOrEmpty(item));

                this.util.WriteBackupSetXML(DEFAULT_BACKUPSET, username, BackupSetType.Default);
                this.util.WriteBackupSetContent(DEFAULT_BACKUPSET, username, fileListMain);

                bool backupsetsize;
                // When GetStatistics reports true through its out value, a BackupSetContentChanged
                // with an empty list is sent to start the first enumeration. Otherwise nothing is
                // sent here.
                EnumerationStatistics.Instance.GetStatistics(username, DEFAULT_BACKUPSET, out backupsetsize);
                if (backupsetsize)
                {
                    TCPClientWrapper.Instance.SendMessage(new BackupSetContentChanged(username, DEFAULT_BACKUPSET, false, BackupSetChangeType.ADD_AND_REMOVE, new List<string>(), string.Empty, EnumRequestSource.Others) { ProfileName = Util.StripSpecialChars(Util.GetCurrentProfilename()) });
                    this.util.Write_Trace("Start first enum for dedup user.");
                }


                string serDetail = null;
                bool isprivateCloud = false;
                // The value is upper-cased before comparing, so "privatecloud" and "PrivateCloud"
                // both mark a private cloud. An empty or missing value counts as not private
                // cloud.
                this.util.ReadUserProfile(this.localPath + IBCOMMON + "\\" + username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "DATACENTER", ref serDetail);
                if (!string.IsNullOrEmpty(serDetail) && (serDetail.ToUpper() == "PRIVATECLOUD"))
                {
                    isprivateCloud = true;
                }
                else
                {
                    isprivateCloud = false;
                }

                //For privatecloud check
                if (!isprivateCloud)
                {
                    this.util.WriteBackupSetXML(LOCAL_BACKUPSET, username, BackupSetType.LocalBackup);
                    this.util.WriteBackupSetContent(LOCAL_BACKUPSET, username, fileListMain);

                    //Send backupSetXml to UI 
                    //Notify app to update selected items from the visible areas
                    TCPClientWrapper.Instance.SendMessage(new RemoteManageBkpSetCommand(username, LOCAL_BACKUPSET, profile, "bkpsetcmd"));
                }


                // Added for "default" backupset activities

                ServerOperationsManager.Instance.EnqueEnumRequest(DEFAULT_BACKUPSET, username, profile, false, BackupSetChangeType.ADD, new List<string>());

                ServerOperationsManager.Instance.EnqueEnumRequest(LOCAL_BACKUPSET, username, profile, false, BackupSetChangeType.ADD, new List<string>());
            }
            catch (Exception ex)
            {
                this.util.Write_Trace("CreateDefaultBackupset: " + ex.Message);
            }
        }

        /// <summary>
        /// Deletes the schedule data file from the common folder, then builds one schedule record
        /// for the default set. The next run comes from pSch_Build_Date using mode, the current
        /// time and the recommended default time. The record number comes from GetNewSchRecordNo,
        /// read after the deletion.
        /// </summary>
        public void CreateDefaultSchedulerData()
        {
            try
            {
                if (File.Exists(localPath + IBCOMMON + @"\" + SCHDATAFILE))
                {
                    File.Delete(localPath + IBCOMMON + @"\" + SCHDATAFILE);
                }

                //Create new
                SchUtil objschnew = new SchUtil(exePath);               

                //Add entry to sch xml        
                DateTime recoTime = new SchUtil(localPath).RecommendedTimeDefault();
                // Two SchUtil instances are used: the recommended time comes from one built on
                // localPath, and the date and record number come from one built on exePath.
                string nextSch = objschnew.pSch_Build_Date(mode, DateTime.Now, recoTime);
                GlobalType.Scheduledval wizsch;
                wizsch = new GlobalType.Scheduledval();
                wizsch.recordno = objschnew.GetNewSchRecordNo(IBCOMMON).ToString();

                //Sch already present , overwrite new one
                Sch_Filldata(nextSch, ref wizsch);

                WriteSchdulerData(wizsch);

                util.Write_Trace("Default scheduled data created");
            }
            catch (Exception ex)
            {
                this.util.Write_Trace("CreateDefaultSchedulerData: " + ex.Message);
            }
        }

        /// <summary>
        /// Completes a schedule record in place. A blank recordno becomes "1" and a blank
        /// BackupsetName becomes the default set. Mail is turned off. An empty NextSch is replaced
        /// by the current time in "MM-dd-yyyy H:mm:ss" form. The catch only traces, so an exception
        /// part way leaves later fields unset, and the caller still writes the record.
        /// </summary>
        private void Sch_Filldata(string NextSch, ref GlobalType.Scheduledval schstruct)
        {
            string MirrorValue = string.Empty, encyptKey = string.Empty;
            try
            {
                schstruct.recordno = string.IsNullOrEmpty(schstruct.recordno) ? "1" : schstruct.recordno;
                schstruct.username = username;
                if (schstruct.BackupsetName == "" || schstruct.BackupsetName == null)
                {
                    schstruct.BackupsetName = DEFAULT_BACKUPSET;
                }
                schstruct.Mailto = "";
                schstruct.mailnoti = "0";
                schstruct.CuttOffTime = "";
                string nextSchTime = NextSch == "" ? System.DateTime.Now.ToString("MM-dd-yyyy H:mm:ss") : NextSch;

                try
                {
                    schstruct.Nexttransfer = nextSchTime;
                }
                catch (Exception Exp)
                {
                    util.Write_Trace("Sch_Filldata nextSchTime: " + nextSchTime + ": " + Exp.Message);
                }
                schstruct.ScheduledForDay = mode.Replace(",", ""); ;
                // Uses the current culture's default format, unlike the fixed format used for the
                // next transfer.
                schstruct.Actualtransfer = System.DateTime.Now.ToString();

                this.util.ReadUserProfile(this.localPath + IBCOMMON + "\\" + username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "MIRROR", ref MirrorValue);

                var type = this.util.GetBackupsetType(schstruct.BackupsetName, username);

                // The set is non-mirrored only when MIRROR is exactly "0" and the set is not
                // local, either by type or by a name ending in "[local]" in any case. Example:
                // MIRROR "0" with "Default BackupSet_Home" takes the first branch. MIRROR "0" with
                // "Docs [Local]", or an empty MIRROR value, takes the second, with destination
                // "/".
                if ((MirrorValue == "0") && (type != BackupSetType.LocalBackup && !schstruct.BackupsetName.ToLowerInvariant().EndsWith("[local]")))
                {
                    schstruct.Mirroring = "0";
                    string destination = "";
                    // The destination comes from the BACKUP_LOCATION file in the user folder. When
                    // that yields nothing, the computer name is wrapped, so "PC1" gives "//PC1//".
                    this.util.Read_File_Line(this.localPath + IBCOMMON + "\\" + username + "\\", BACKUP_LOCATION, ref  destination);

                    if (destination != "")
                    {
                        schstruct.destination = destination;
                    }
                    else
                    {
                        schstruct.destination = @"//" + this.util.GetCompName(username) + @"//";
                    }

                }
                else
                {
                    schstruct.Mirroring = "1";
                    schstruct.destination = @"/";
                }

                schstruct.EncOption = "0";

                //Read Portable drive details from config file
                string drvDetails = string.Empty;
                // The drive is read from the common ini rather than the per-user one, and is
                // trimmed. No value leaves Drive empty.
                this.util.ReadUserProfile(localPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableDrive", ref drvDetails);
                if (!string.IsNullOrEmpty(drvDetails))
                {
                    schstruct.Drive = drvDetails.Trim();
                }
                else { schstruct.Drive = ""; }


                //Set Last logged user as profile user for all backup sets
                schstruct.ProfileUser = Utility.Util.CurrentUser(localPath);
            }
            catch (Exception ex)
            {
                string strExp = ex.Message;
                this.util.Write_Trace("Sch_Filldata(string)  " + strExp);
            }
        }

        #region RemoteManageSchedule

        //Create File
        private void WriteSchdulerData(GlobalType.Scheduledval wizsch)
        {
            // A new SchBackup is built for each write. On failure the trace records the message
            // together with both transfer time strings.
            SchBackup objSch;
            objSch = new SchBackup(localPath, exePath);
            try
            {
                objSch.WriteSchData(wizsch, wizsch.username);
            }
            catch (Exception Exp)
            {
                string strExp = Exp.Message;
                strExp += "        Nexttransfer= " + wizsch.Nexttransfer + "        Actualtransfer= " + wizsch.Actualtransfer;
                this.util.Write_Trace("WriteSchData  " + strExp);
            }


        }
        #endregion
        #endregion

        #region Cleanup data
        /// <summary>
        /// Removes data for the three suffixed set names under prvUserName, using the suffix built
        /// in the constructor. The three flags set here default to false. The other four flags in
        /// DeleteDataConfig default to true, so all seven deletions are requested.
        /// </summary>
        public void DeleteOldData(string prvUserName)
        {
            try
            {
                List<string> backupsetList = new List<string>
                {
                    DEFAULT_BACKUPSET,
                    LOCAL_BACKUPSET,
                    MAPPEDDRIVE_BACKUPSET
                };

                DeleteDataConfig cfg = new DeleteDataConfig
                {
                    deleteSchedulerXmlFile = true,
                    deleteBackupsetXmlFile = true,
                    deleteLogFolder = true
                };

                util.DeleteDataForBackupSet(backupsetList, prvUserName, cfg);

            }
            catch (Exception ex)
            {
                util.Write_Trace("Exception occured in DeleteOldData : " + ex.Message);
            }
        }
         

        #endregion

    }
}
