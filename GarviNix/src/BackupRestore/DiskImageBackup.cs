using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GarviNix.AppResource;
using GarviNix.TCP;
using GarviNix.Utility;
using Newtonsoft.Json;

namespace GarviNix.BackupRestore
{
    /// <summary>
    /// Runs a disk image backup or restore that a screen asked the service for. The request has
    /// one field per line: operation, image tool, tool arguments, image path, disk number, disk
    /// type, original image path, system-image flag, disk label or device id. When the arguments
    /// are empty the tool gets the image path, disk number, disk type and original image path.
    /// A backup that ends well leaves Backup.ini ([DiskBackup]) beside the image for the restore.
    /// The programs' disk image screens get its progress when it starts, and its result. (No report
    /// follows the tool's end: the screens take each message from the service on a pool thread of
    /// its own, and a report handled after the result would show the ended job's progress again.)
    /// </summary>
    public class DiskImageBackup
    {
        private const int FIELD_COUNT = 9;

        /// <summary>
        /// The backup request of a drive ("C:\"), as the disk image screen and the scheduled run
        /// ask it: the imaging program (in exeFolder) copies the drive into
        /// destination\IDDriveImage\&lt;letter&gt;.img; driveId is the drive's device. For a system
        /// image (disk) sourceDrive is the disk's number: the HDD operation copies the disk into
        /// destination\IDDriveImage\DiskImage[&lt;number&gt;].img.
        /// </summary>
        public static string[] BackupRequest(string exeFolder, string destination, string sourceDrive, string driveId, bool disk = false)
        {
            string folder = destination.TrimEnd('\\') + "\\" + ResourceDictionary.Resources.GetResource("IBIDDISKIMAGEDATA");
            string image = folder + "\\" + (disk ? string.Format(Constants.DiskBackupImageName, sourceDrive) : sourceDrive.Substring(0, 1) + ".img");
            return new string[] { Constants.DiskBackup + (disk ? "HDD" : string.Empty), "\"" + exeFolder + "\\" + ResourceDictionary.Resources.GetResource("IBID_DISKIMAGEEXE") + "\"",
                "if=" + (disk ? "\\\\.\\PHYSICALDRIVE" + sourceDrive : sourceDrive.Substring(0, 1) + ":") + " iflag=coe of=\"" + image + "\" oflag=coe bs=4096", image, disk ? sourceDrive : "0", "GPT", folder, disk ? "true" : "false", driveId };
        }

        public bool DoBackupRestore(string parms, string username, string profilename)
        {
            Util objUtil = new Util(Util.GetLocalPath(), System.Windows.Forms.Application.StartupPath, profilename);
            string sessionFile = string.Empty;
            Util.CreateTimeStampFile(ref sessionFile);
            try
            {
                string[] fields = (parms ?? string.Empty).Split(new string[] { "\r\n" }, StringSplitOptions.None);
                if (fields.Length < 2 || string.IsNullOrEmpty(fields[1]))
                {
                    objUtil.Write_Trace("[Disk Image]: request without an image tool: " + parms);
                    return false;
                }
                Array.Resize(ref fields, Math.Max(fields.Length, FIELD_COUNT));
                string operation = fields[0];
                string sessionLog = "\\" + profilename + "\\Session\\" + (operation.StartsWith(Constants.DiskRestore) ? "Restore" : "Backup") + "\\" + sessionFile;
                string arguments = !string.IsNullOrEmpty(fields[2])
                    ? fields[2]
                    : string.Join(" ", new string[] { fields[3], fields[4], fields[5], fields[6] }.Select(field => "\"" + (field ?? string.Empty) + "\""));

                // The screens tell of the result only to the profile that ran the job, and open on
                // the tab of the job that runs.
                string common = objUtil.APPDATA_PATH + ResourceDictionary.Resources.GetResource("IBCOMMON") + "\\", ini = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI"), section = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
                objUtil.WriteUserProfile(common, ini, section, "AppProfileUser", Util.StripSpecialChars(profilename));
                objUtil.Write_Log(sessionLog, "[HEADER:]", 0);
                objUtil.Write_Log(sessionLog, "Username: " + username, 0);
                objUtil.Write_Log(sessionLog, operation + " started for " + (fields[3] ?? string.Empty), 0);
                DateTime startTime = DateTime.Now;
                bool restore = operation.StartsWith(Constants.DiskRestore);
                OpType opType = restore ? (operation.EndsWith("HDD") ? OpType.RestoreHDD : OpType.Restore) : (operation.EndsWith("HDD") ? OpType.BackupHDD : OpType.Backup);
                objUtil.WriteUserProfile(common, ini, section, Constants.DiskImageOperationTypeKeyName, opType.ToString());
                Report(opType, username, profilename, restore, restore ? fields[3] : fields[8], restore ? fields[4] : fields[3], 0);

                ProcessStartInfo info = new ProcessStartInfo(fields[1].Trim('"').Replace('\\', Path.DirectorySeparatorChar), arguments);
                info.UseShellExecute = false;
                info.CreateNoWindow = true;
                int exitCode;
                try
                {
                    using (Process tool = Process.Start(info))
                    {
                        tool.WaitForExit();
                        exitCode = tool.ExitCode;
                    }
                }
                catch (Exception ex)
                {
                    // The screens still get the failed result.
                    objUtil.Write_Trace("[Disk Image]: " + fields[1] + " could not be started: " + ex.Message);
                    exitCode = -1;
                }

                objUtil.WriteUserProfile(common, ini, section, Constants.DiskImageOperationTypeKeyName, string.Empty);
                bool success = exitCode == 0;
                objUtil.Write_Log(sessionLog, operation + (success ? " completed." : " failed with code " + exitCode + "."), success ? 1 : 2);
                objUtil.WriteToXMLFile(startTime, DateTime.Now, username, sessionFile, success ? 1 : 0, 1, success ? 1 : 0, 0, success ? 0 : 1, operation);
                // A drive-letter path off Windows: the drive's stand-in folder (as the imaging program takes it).
                string image = Path.DirectorySeparatorChar == '\\' ? fields[3] ?? string.Empty : WindowsVolumes.Volumes.Resolve(fields[3]) ?? (fields[3] ?? string.Empty).Replace('\\', '/');
                if (success && !restore && File.Exists(image))
                {
                    // The restore screens check an image by the Backup.ini beside it.
                    string folder = Path.GetDirectoryName(image) + "\\";
                    objUtil.WriteUserProfile(folder, "Backup.ini", "DiskBackup", "DiskType", fields[5] ?? string.Empty);
                    objUtil.WriteUserProfile(folder, "Backup.ini", "DiskBackup", "ImageSize", new FileInfo(image).Length.ToString());
                    objUtil.WriteUserProfile(folder, "Backup.ini", "DiskBackup", "SystemImageBackup", string.IsNullOrEmpty(fields[7]) ? "false" : fields[7]);
                    objUtil.WriteUserProfile(folder, "Backup.ini", "DiskBackup", "BackupStatus", "Success");
                }
                if (opType == OpType.RestoreHDD)
                {
                    // The disk restore's summary reads how it went from diskrestore.ini.
                    objUtil.WriteUserProfile(common, Constants.DiskRestoreIniFileName, "DiskRestore", "SystemPartitionType", fields[5]);
                    objUtil.WriteUserProfile(common, Constants.DiskRestoreIniFileName, "DiskRestore", "SystemImageBackup", fields[7]);
                    objUtil.WriteUserProfile(common, Constants.DiskRestoreIniFileName, "DiskRestore", "RestoreStatus", success ? "success" : "failure");
                }
                // A restore's result names the image and the drive restored (a disk's first drive).
                string restored = opType == OpType.RestoreHDD ? new BriveDor.DiskImageBackup.RestoreUtil(username, profilename).GetVolumesOfDisk(fields[4]).FirstOrDefault() : fields[4];
                TCPIP.Instance.SendMessage(new BackupRestoreResult(success, success ? (restore ? fields[3] + "\n" + restored : string.Empty) : operation + " failed with code " + exitCode, sessionFile, opType.ToString(), false, false, username) { ProfileName = profilename });
                return success;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in DiskImageBackup.DoBackupRestore: " + ex);
                return false;
            }
        }

        /// <summary>
        /// A progress report of the imaging tool, as the disk image screens read it.
        /// </summary>
        private static void Report(OpType opType, string username, string profilename, bool restore, string source, string destination, int percent)
        {
            string progress = JsonConvert.SerializeObject(new Dictionary<string, string>
            {
                { "ProgressStatus", restore ? "Disk image restore in progress..." : "Disk image backup is in progress..." },
                { "ProgressPercentage", percent.ToString() },
                { "SourceDrive", source ?? string.Empty },
                { "DestinationDrive", destination ?? string.Empty }
            });
            TCPIP.Instance.SendMessage(new ProgressResponse(string.Empty, (int)ProgressType.DiskImageConsoleOutput + "::" + progress, opType, username, string.Empty) { ProfileName = profilename });
        }
    }
}
