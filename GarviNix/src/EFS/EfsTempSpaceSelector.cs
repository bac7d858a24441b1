/*
 * Chooses the drive and the byte budget for EFS temporary files. SelectTempDriveAndSpace first
 * accepts the OS drive if it has more than 15 GiB free. Failing that, it takes the non-OS drive
 * with the most free space above 5 GiB among ready non-removable drives, and both cases get a 4
 * GiB budget. Otherwise it falls back to the drive with the most free space and a budget of that
 * space less 1 GiB. Callers read the results through TempDrive, TempSpace and MaxSizeLimit.
 */
using GarviNix.Utility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GarviNix.EFS
{
    internal class EFSTempSpaceSelector
    {
        /// <summary>
        /// Byte sizes in binary units; for example, TENGB is 10 × 1024³.
        /// </summary>
        public const long FIFTEENGB = 16106127360;
        public const long TENGB = 10737418240;
        public const long NINEGB = 9663676416;
        public const long FIVEGB = 5368709120;
        public const long ONEGB = 1073741824;
        public const long ONEANDHALFGB = 1610612736;
        public const long FOURGB = 4294967296;

        private string tempdrive;
        private long tempspace;
        private long maxSizeLimit;

        public string OsDrive;

        public string TempDrive { get { return tempdrive; } set { tempdrive = value; } }

        public long TempSpace { get { return tempspace; } set { tempspace = value; } }
        public long MaxSizeLimit { get { return maxSizeLimit; }}

        public void SelectTempDriveAndSpace()
        {
            Util objutil = new Util(Util.GetLocalPath(), System.Windows.Forms.Application.StartupPath);
            try
            {
                var drivelist = new List<KeyValuePair<string, long>>();

                // Defaults are set before any check: the OS drive root, no space, and a 10 GiB
                // size limit, which no later branch changes.
                OsDrive = System.IO.Path.GetPathRoot(Environment.GetFolderPath(Environment.SpecialFolder.System));
                tempdrive = OsDrive;
                tempspace = 0;
                maxSizeLimit = TENGB;
                if (CheckIfOsDriveIsValid(OsDrive))
                {
                    tempspace = FOURGB;
                    return;
                }

                // Removable and not-ready drives are skipped, and a failure on one drive is traced
                // without stopping the scan of the others.
                foreach (DriveInfo drive in DriveInfo.GetDrives())
                {
                    try
                    {
                        if (!objutil.IsRemovableDrive(drive.Name))
                        {
                            if (drive.IsReady)
                            {
                                drivelist.Add(new KeyValuePair<string, long>(drive.Name, drive.AvailableFreeSpace));
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        IDLogger.WriteEFSTrace("Error at SelectTempDriveAndSpace " + drive.Name + " Drive: " + ex?.ToString());
                    }

                }

                //sort list by Highest Free Spaces
                drivelist.Sort((x, y) => y.Value.CompareTo(x.Value));

                // The drives are now in descending order of free space, so the first non-OS drive
                // above 5 GiB is also the one with the most room among those.
                foreach (var pair in drivelist)
                {
                    if (IsEnoughSpaceInDrive(pair))
                    {
                        tempdrive = pair.Key;
                        tempspace = FOURGB;
                        return;
                    }
                }

                // The fallback may pick the OS drive. For example, take OS drive C: with 8 GiB and
                // D: with 3 GiB. C: fails the 15 GiB test and is skipped as the OS drive, and D:
                // is not above 5 GiB, so C: is used with 8 − 1 = 7 GiB. Below 1.5 GiB free the
                // budget is 0, and with no listed drive the defaults stay.
                if (drivelist.Any())
                {
                    var highestspaceDriveInfo = drivelist.First();
                    tempdrive = highestspaceDriveInfo.Key;
                    if (highestspaceDriveInfo.Value < ONEANDHALFGB)
                    {
                        tempspace = 0;
                    }
                    else
                    {
                        tempspace = highestspaceDriveInfo.Value - ONEGB;
                    }
                }
            }
            catch (Exception ex)
            {
                IDLogger.WriteEFSTrace("Error at SelectTempDriveAndSpace " + ex);
            }

        }

        /// <summary>
        /// True only for a ready drive with strictly more than 15 GiB free; an invalid root or an
        /// I/O error gives false.
        /// </summary>
        private bool CheckIfOsDriveIsValid(string osDrive)
        {
            try
            {
                DriveInfo dinfo = new DriveInfo(osDrive);
                if (dinfo.IsReady && dinfo.AvailableFreeSpace > FIFTEENGB)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                IDLogger.WriteEFSTrace("Error at CheckIfOsDriveIsValid " + ex);
                return false;
            }
        }
        private bool IsEnoughSpaceInDrive(KeyValuePair<string, long> pair)
        {
            try
            {
                if (!IsOsDrive(pair.Key) && pair.Value > FIVEGB)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                IDLogger.WriteEFSTrace("Error at IsEnoughSpaceInDrive " + ex);
                return false;
            }
        }

        /// <summary>
        /// Drive names and GetPathRoot both give roots such as C:\, and they are compared ignoring
        /// case.
        /// </summary>
        private bool IsOsDrive(string driveToCheck)
        {
            try
            {
                return string.Equals(driveToCheck, OsDrive, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception ex)
            {
                IDLogger.WriteEFSTrace("Error at IsOsDrive " + ex);
                return false;
            }
        }
       
    }
}
