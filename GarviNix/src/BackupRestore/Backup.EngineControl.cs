/*
 * Monitors a backup or restore run that has four engine structures, A to D. CreateEngine starts a
 * worker thread and waits until it reports that it is running. ManageDualEngine does one
 * monitoring pass: it pushes progress for each active engine, parses error logs, and checks for
 * cancel, machine-backup loss and cutoff time. On every 20th pass it also re-reads bandwidth
 * settings through GetThottleValue, SetThrottleValue and GetPauseStatus. GetSourceFile hands out
 * numbered file lists, EngineWait holds back retries, and AddFiletoZip and SaveZipFile queue
 * batched paths. The methods share class fields: objGlobal's abort and cancel flags, the last
 * throttle value, the pause and retry timers, and per-engine list names.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Globalization;
using System.Linq;
using System.Text;
using Ionic.Zip;
using System.Management.Automation;
using System.Runtime.InteropServices;
using CSNamedPipeClient;
using GarviNix;
using GarviNix.BackupRestore;
using GarviNix.LDB;
using GarviNix.TCP;
using GarviNix.Utility;

namespace GarviNix.BackupRestore
{
	public partial class Backup
	{
		/// <summary>
		/// Writes one line per record, using each record's GetFormatString, to a UTF-8 file. An
		/// empty list yields an empty file. The directory is created first so that WriteAllText
		/// does not fail on a missing folder.
		/// </summary>
		private void CreateBackupDumpFile(string dumpfilePath, List<RecordDetails> lstFiles)
		{
			//before creating dump file ensure the path exists
			Util.CreateDirStructure(dumpfilePath);
			// The file is replaced, not appended, so each call leaves only the given records.
			File.WriteAllText(dumpfilePath, string.Join(Environment.NewLine, lstFiles.Select(item => item.GetFormatString()).ToList()), System.Text.Encoding.UTF8);
		}

		/// <summary>
		/// Queues a path into the pending list that SaveZipFile later flushes; nothing is
		/// compressed here. Returns false only when an exception is caught and traced.
		/// </summary>
		private bool AddFiletoZip(string sFilePath)
		{
			string sDirName = string.Empty;
			string sVersion = string.Empty;
			Util objUtil = new Util(APPDATA_PATH, EXEPATH);
			try
			{
				// In DotNetZip a threshold of -1 turns off parallel deflate for the shared zip
				// object.
				zip.ParallelDeflateThreshold = -1;
				// For "C:\a\b\c\f.txt" the parts are C:, a, b, c, f.txt and the upper bound is 4,
				// so sDirName becomes "c" and sVersion becomes "b". Paths with two parts or fewer
				// leave both empty.
				string[] sWiFiPathArr = sFilePath.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
				if (sWiFiPathArr.Length > 2)
				{
					sDirName = sWiFiPathArr[sWiFiPathArr.GetUpperBound(0) - 1];
					sVersion = sWiFiPathArr[sWiFiPathArr.GetUpperBound(0) - 2];
				}
				lstWifiFile.Add(sFilePath);
				// A companion file named with the "_.chk" suffix travels with its source path when
				// it exists.
				if (Util.FileExists_Long(sFilePath + "_.chk"))
					lstWifiFile.Add(sFilePath + "_.chk");
				return true;
			}
			catch (Exception ex)
			{
				objUtil.Write_Trace("Error in AddFiletoZip. Reason: " + ex.Message);
				return false;
			}
		}

		/// <summary>
		/// Flushes the paths collected by AddFiletoZip. It writes them to a uniquely named text
		/// listing, queues an UnZipDetails job that describes it, and starts a fresh ZipFile. With
		/// nothing pending it does nothing and still returns true.
		/// </summary>
		private bool SaveZipFile(String sZIPFileName, String sTempOutLogPath, GarviNix.Utility.GlobalType.ENGINE objEngine, List<RecordDetails> dbrecords)
		{
			Util objUtil = new Util(APPDATA_PATH, EXEPATH);
			string sUniqueFileName = string.Empty;			
			string sUnderLogFile = string.Empty;
			try
			{
				if (lstWifiFile.Count > 0)
				{
					// The timestamp name has underscores, spaces and hyphens removed, so "12_34
					// 56-78" becomes "12345678.txt".
					Util.CreateTimeStampFile(ref sUniqueFileName);
					sUniqueFileName = sUniqueFileName.Replace("_", "");
					sUniqueFileName = sUniqueFileName.Replace(" ", "");
					sUniqueFileName = sUniqueFileName.Replace("-", "");
					sUniqueFileName += ".txt";
					Util.CreateDirStructure(sZIPFileName);
					// The listing is written before the pending list is cleared. If the write
					// throws, the paths stay queued for the next call.
					objUtil.Write_Log_Bulk(sZIPFileName, sUniqueFileName, string.Join(Environment.NewLine, lstWifiFile.ToArray()));
					lstWifiFile.Clear();

					UnZipDetails obj = new UnZipDetails();
					obj.zipPath = sZIPFileName + sUniqueFileName;
					// The temp database and output paths both derive from the shared
					// sWiFiSessionFile name; the output path adds ".txt".
					obj.WiFiTempDBPath = sTempOutLogPath + sWiFiSessionFile;
					obj.outputfilepath = sTempOutLogPath + sWiFiSessionFile + ".txt";
					obj.dbrecords = dbrecords;
					obj.objEngine = objEngine;

					wifelmera.AddZipfiletoQueue(obj);

					// Replaces the shared archive object so that the next batch starts empty.
					zip = new ZipFile();
				}
				return true;
			}
			catch (Exception ex)
			{
				objUtil.Write_Trace("Error in SaveZipFile. Reason: " + ex.Message);
				return false;
			}
		}

		/// <summary>
		/// Picks the bandwidth value for backup operations and passes it to SetThrottleValue. Any
		/// other opType returns true without change. The order is: an explicit pause wins and sends
		/// "-1"; otherwise, with auto-pause enabled, the idle state chooses between the PCNOTINUSE
		/// and BANDWIDTHPAUSE values; otherwise the plain BANDWIDTH value is used. An empty or "0"
		/// value in each case means 100.
		/// </summary>
		private bool GetThottleValue(string sFileName, string opType, string opName, string sCalledFrom, ref long hwnd, string sProfileUser, string sUsername)
		{

			string sBandWidth = "";
			string sPauseVal = "";
            string sIdleState = "";
			string sUser = "";
            ProcessStartInfo psi = new ProcessStartInfo();
            System.Diagnostics.Process pThrottle = new System.Diagnostics.Process();
            Util objUtil = new Util(APPDATA_PATH, EXEPATH, sProfileUser);                      
			sUser = sUsername;
			try
			{
				if (opType.ToLowerInvariant() == "backup")
				{
					// Scheduled backups read their pause flag from the shared common INI. Other
					// backups read it from the per-user server INI under the user's folder.
					if (opName.ToLowerInvariant() == "schbackup")
					{
						objUtil.ReadUserProfile
							(APPDATA_PATH + IBCOMMON + "\\",
							IBWINIDRIVEINI,
							ELMERAIDRIVE,
							"PAUSEBACKUP_SCH",
							ref sPauseVal);
					}
					else
					{

						objUtil.ReadUserProfile
							(APPDATA_PATH + IBCOMMON + "\\" + sUser + "\\",
							IBWINSERVERINI,
							ELMERAIDRIVE,
							"PAUSEBACKUP",
							ref sPauseVal);
					}
					// Pause takes precedence, and the later bandwidth settings are not read at
					// all.
					if (sPauseVal.Trim() == "1")
					{
						SetThrottleValue("-1", sFileName, opName, sCalledFrom, ref hwnd, sProfileUser, sUser);
						return true;
					}

					sPauseVal = "";

					//code to read & write bandwidth throttle for idle state.
					objUtil.ReadUserProfile
						(APPDATA_PATH + IBCOMMON + "\\",
						IBWINIDRIVEINI,
						ELMERAIDRIVE,
						"AUTOPAUSECHECK",
						ref sPauseVal);


					if (sPauseVal.Trim() == "1")
					{
                        // The counter starts from 0, so the first call checks the idle helper. The
                        // counter is then reset to 0 and incremented to 1, so calls 1 to 149 skip
                        // the check and it runs again on the 150th.
                        if (nIdleState_Cnt % 150 == 0)
                        {
                            if (!Util.IsExeRunning(IDL_EXE_PAUSE, false))
                            {
                                psi.FileName = EXEPATH + IDL_EXE_PAUSE;
                                psi.CreateNoWindow = true;
                                psi.UseShellExecute = false;
                                psi.WindowStyle = ProcessWindowStyle.Hidden;
                                string sProf = sProfileUser;

                                // When explorer is running the launch is handed to the tray over
                                // TCP; otherwise the exe is started directly and hidden.
                                if (Util.IsExeRunning("explorer", false))
                                {
                                    objUtil.Write_Trace("Launching IdleState exe from tray.");
                                    TCPIP.Instance.SendMessage(new TCPCommand(Commands.LaunchIdleStateProcess, psi.FileName));
                                }
                                else
                                {
                                    System.Diagnostics.Process.Start(psi);
                                }
                                objUtil.Write_Trace("[GetThottleValue] ProfileName : " + sProf);
                                objUtil.Write_Trace("[GetThottleValue] Exe Path : " + psi.FileName);
                                // Resets the idle flag to "0" right after launch, so the non-idle
                                // bandwidth applies until the helper reports otherwise.
                                objUtil.WriteUserProfile(APPDATA_PATH + IBCOMMON + "\\", "AutoPause.ini", "AUTOPAUSE", "BackupIdleState", "0");
                            }
                            nIdleState_Cnt = 0;
                        }
                        nIdleState_Cnt++;

						objUtil.ReadUserProfile
							(APPDATA_PATH + IBCOMMON + "\\",
							"AutoPause.ini",
							"AUTOPAUSE",
							"BackupIdleState",
							ref sIdleState);

						// An idle state of "1" uses the PC-not-in-use rate. Any value other than
						// "1", "" or "0" leaves the throttle unchanged.
						if (sIdleState.Trim() == "1")
						{
							objUtil.ReadUserProfile
							(APPDATA_PATH + IBCOMMON + "\\",
							IBWINIDRIVEINI,
                            "AUTOPAUSE",
							"PCNOTINUSE",
							ref sBandWidth);

							if (sBandWidth.Trim() == "" || sBandWidth.Trim() == "0")
							{
								SetThrottleValue("100", sFileName, opName, sCalledFrom, ref hwnd, sProfileUser, sUser);
							}
							else
							{
								SetThrottleValue(sBandWidth, sFileName, opName, sCalledFrom, ref hwnd, sProfileUser, sUser);
							}
						}
						else if (sIdleState.Trim() == "" || sIdleState.Trim() == "0")
						{
							objUtil.ReadUserProfile
							(APPDATA_PATH + IBCOMMON + "\\",
							IBWINIDRIVEINI,
							"AUTOPAUSE",
							"BANDWIDTHPAUSE",
							ref sBandWidth);

							if (sBandWidth.Trim() == "" || sBandWidth == "0")
							{
								SetThrottleValue("100", sFileName, opName, sCalledFrom, ref hwnd, sProfileUser, sUser);
							}
							else
							{
								SetThrottleValue(sBandWidth, sFileName, opName, sCalledFrom, ref hwnd, sProfileUser, sUser);
							}
						}
					}
					else
					{
						sBandWidth = "";
						//read bandwidth always if pause shedule is off.
						objUtil.ReadUserProfile
							(APPDATA_PATH + IBCOMMON + "\\",
							IBWINIDRIVEINI,
							ELMERAIDRIVE,
							"BANDWIDTH",
							ref sBandWidth);
						if (sBandWidth.Trim() == "" || sBandWidth == "0")
						{
							SetThrottleValue("100", sFileName, opName, sCalledFrom, ref hwnd, sProfileUser, sUser);
						}
						else
						{
							SetThrottleValue(sBandWidth, sFileName, opName, sCalledFrom, ref hwnd, sProfileUser, sUser);
						}
					}
				}

				return true;
			}
			catch (Exception ex)
			{
				objUtil.Write_Trace("Error in GetThottleValue. Reason: " + ex.Message);
				return false;
			}
		}

		/// <summary>
		/// Applies a new throttle value only when it differs from nThrottleVal, so repeated
		/// identical calls do nothing. Non-zero values are written to the bandwidth file that
		/// GetPauseStatus reads. The value is announced through messageDispatcher as the
		/// BackupBandwidthThrottle code, "::", and the value. A bwval of "0" is not written and is
		/// reported as "100". Exceptions return false without tracing.
		/// </summary>
		private bool SetThrottleValue(string bwval,
										string sFileName,
										string opName,
										string sCalledFrom,
										ref long hwnd,
										string sProfileUser,
										string username)
		{
            Util objUtil = new Util(APPDATA_PATH, EXEPATH, sProfileUser); 
			string sThrottleValue = "100";
			try
			{
				if (nThrottleVal != bwval)
				{
					if (bwval.Trim() != "0")
					{
						objUtil.WriteintoUTF8file(APPDATA_PATH, sFileName, bwval, true);
						sThrottleValue = bwval;
					}
					if (messageDispatcher != null)
					{
						string sName = string.Empty;

						//Add file status when online backup occurs..
						if (opName.ToLowerInvariant() != "schbackup" && opName.ToLowerInvariant() != "schrestore")
						{
							sName = ClientID;
						}

						messageDispatcher.DispatchMessage(new ProgressResponse(sName, (int)ProgressType.BackupBandwidthThrottle + "::" + sThrottleValue, OpType.None, username, sCalledFrom) { ProfileName = sProfileUser });
					}
					// Stored even when there is no dispatcher, so the same value is not re-sent
					// later.
					nThrottleVal = bwval;
				}
				return true;
			}
			catch (Exception ex)
			{
				return false;
			}
		}

		/// <summary>
		/// Does nothing when no pipe client exists.
		/// </summary>
		private void SendProgressToTray(string progress)
		{
			if (pipeClient != null)
			{
				pipeClient.SendMessage(progress);
			}
		}

		/// <summary>
		/// Estimates the remaining time as remaining size × elapsed time ÷ transferred size. For
		/// example, 600 remaining, 30 elapsed and 200 transferred gives 90.
		/// </summary>
		private double CalculateEstimatedTime(long nlRemainingSize, double tTimeTaken, long trsnsferredSize)
		{
			double dbSpeedLeft = 0;

			try
			{
				dbSpeedLeft = (double)(nlRemainingSize * tTimeTaken);
				// A zero transferred size with positive remaining work divides to infinity, which
				// then takes the capped branch below.
				dbSpeedLeft = dbSpeedLeft / trsnsferredSize;

				//if negative or 0 send some +ve value so
				//that it avoids crashes
				if (dbSpeedLeft <= 0)
				{
					dbSpeedLeft = 5;
				}

				// Estimates above 43200 are replaced by a random value from Next(28800, 43200).
				// The upper bound is exclusive, so the result is 28800 to 43199.
				if (dbSpeedLeft > 43200)
				{
					//Generate a random time between 8 hr to 12 hrs.
					Random objRand = new Random(int.Parse(System.Guid.NewGuid().ToString().Substring(0, 8), NumberStyles.HexNumber));
					dbSpeedLeft = objRand.Next(System.Convert.ToInt32(28800),
						   System.Convert.ToInt32(43200));
				}

				return dbSpeedLeft;
			}
			catch (Exception ex)
			{
				return dbSpeedLeft;
			}
		}

		/// <summary>
		/// Tracks how long the run stays paused. The bandwidth file holds "-1" while paused, as
		/// written by SetThrottleValue. The first "-1" seen records TOTAL_PAUSE_START_TIME. The
		/// first later call that sees any other value, or no file, adds the elapsed span to
		/// TOTAL_PAUSE_TIME. For example, a pause seen at time T and a resume seen 40 seconds later
		/// add 40 seconds. It returns true unless an exception occurs.
		/// </summary>
		private bool GetPauseStatus(Util objUtil, string sBWFile)
		{
			string sPauseVal = "";
			bool bBandwidth = false;

			try
			{
				//read the pause value only if pause value is set.
				if (File.Exists(APPDATA_PATH + sBWFile))
				{
					objUtil.ReadUTF8file(APPDATA_PATH, sBWFile, ref sPauseVal, -1);

					if (sPauseVal.Trim() == "-1")
					{
						// The set_tot_st_time guard keeps the original start time while the pause
						// lasts across several calls.
						if (!set_tot_st_time)
						{
							TOTAL_PAUSE_START_TIME = DateTime.Now;
							set_tot_st_time = true;
						}
					}
					else
					{
						bBandwidth = true;
					}
				}
				else
				{
					bBandwidth = true;
				}

				//if paused is resumed then check TOTAL_PAUSE_TIME.
				if (bBandwidth && set_tot_st_time)
				{
					TOTAL_PAUSE_TIME += DateTime.Now.Subtract(TOTAL_PAUSE_START_TIME);
					set_tot_st_time = false;
				}

				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Remembers the last list name (sFilesFrom) for each engine letter and sets bDumpImgList
		/// when an engine moves to a different list. The first name seen for a letter is only
		/// stored. Empty names and unknown letters are ignored. This method never clears the flag,
		/// and exceptions are swallowed.
		/// </summary>
		private void VerifyForImageListDump(ref GarviNix.Utility.GlobalType.ENGINE objEngine, string sEngineType)
		{
			try
			{
				if (!string.IsNullOrEmpty(objEngine.sFilesFrom))
				{
					if (sEngineType == "A")
					{
						if (string.IsNullOrEmpty(sEngineALog))
						{
							sEngineALog = objEngine.sFilesFrom;
						}

						if (sEngineALog != objEngine.sFilesFrom)
						{
							bDumpImgList = true;
							sEngineALog = objEngine.sFilesFrom;
						}
					}
					else if (sEngineType == "B")
					{
						if (string.IsNullOrEmpty(sEngineBLog))
						{
							sEngineBLog = objEngine.sFilesFrom;
						}

						if (sEngineBLog != objEngine.sFilesFrom)
						{
							bDumpImgList = true;
							sEngineBLog = objEngine.sFilesFrom;
						}
					}
					else if (sEngineType == "C")
					{
						if (string.IsNullOrEmpty(sEngineCLog))
						{
							sEngineCLog = objEngine.sFilesFrom;
						}

						if (sEngineCLog != objEngine.sFilesFrom)
						{
							bDumpImgList = true;
							sEngineCLog = objEngine.sFilesFrom;
						}
					}
					else if (sEngineType == "D")
					{
						if (string.IsNullOrEmpty(sEngineDLog))
						{
							sEngineDLog = objEngine.sFilesFrom;
						}

						if (sEngineDLog != objEngine.sFilesFrom)
						{
							bDumpImgList = true;
							sEngineDLog = objEngine.sFilesFrom;
						}
					}
				}
			}
			catch
			{ }
		}

		#region Manage Multiple Engines

		/// <summary>
		/// Performs one monitoring pass over engines A to D and returns false only after an
		/// exception, which also aborts the run. Abort and cancel are reported by setting objGlobal
		/// flags, not through the return value.
		/// </summary>
		private bool ManageDualEngine(EVSError objEVSError, Util objUtil, ref GarviNix.Utility.GlobalType.ENGINE objEngineA,
											ref GarviNix.Utility.GlobalType.ENGINE objEngineB, ref GarviNix.Utility.GlobalType.ENGINE objEngineC,
											ref GarviNix.Utility.GlobalType.ENGINE objEngineD, string sCLUCloseFile, Process pWinProcess,
											ref long hwnd, bool bEnumComplete, string backupSetName)
		{
			bool bCLUCancel = false;
			try
			{
				//progress check
				if (objEngineA.iStatus || !objEngineA.bEof)
				{
					VerifyForImageListDump(ref objEngineA, "A");

					PopulateProgress(objUtil,
									ref objEngineA,
									objEngineB.dCumSize + objEngineB.dSyncCumSize +
									objEngineC.dCumSize + objEngineC.dSyncCumSize +
									objEngineD.dCumSize + objEngineD.dSyncCumSize,
									ref hwnd,
									bEnumComplete,
									backupSetName);
				}

				if (objEngineB.iStatus || !objEngineB.bEof)
				{
					VerifyForImageListDump(ref objEngineB, "B");

					PopulateProgress(objUtil,
									ref objEngineB,
									objEngineA.dCumSize + objEngineA.dSyncCumSize +
									objEngineC.dCumSize + objEngineC.dSyncCumSize +
									objEngineD.dCumSize + objEngineD.dSyncCumSize,
									ref hwnd,
									bEnumComplete,
									backupSetName);
				}

				if (objEngineC.iStatus || !objEngineC.bEof)
				{
					VerifyForImageListDump(ref objEngineC, "C");

					PopulateProgress(objUtil,
									ref objEngineC,
									objEngineA.dCumSize + objEngineA.dSyncCumSize +
									objEngineB.dCumSize + objEngineB.dSyncCumSize +
									objEngineD.dCumSize + objEngineD.dSyncCumSize,
									ref hwnd,
									bEnumComplete,
									backupSetName);
				}

				if (objEngineD.iStatus || !objEngineD.bEof)
				{
					VerifyForImageListDump(ref objEngineD, "D");

					PopulateProgress(objUtil,
									ref objEngineD,
									objEngineA.dCumSize + objEngineA.dSyncCumSize +
									objEngineB.dCumSize + objEngineB.dSyncCumSize +
									objEngineC.dCumSize + objEngineC.dSyncCumSize,
									ref hwnd,
									bEnumComplete,
									backupSetName);
				}

				// All four logs are checked on every pass; the retry signals they return are not
				// used here.
				CheckErrorLog(objEVSError, ref objEngineA, objUtil);
				CheckErrorLog(objEVSError, ref objEngineB, objUtil);
				CheckErrorLog(objEVSError, ref objEngineC, objUtil);
				CheckErrorLog(objEVSError, ref objEngineD, objUtil);

				//check for Cancel
				objUtil.VerifyForCancel(pWinProcess,
										sCLUCloseFile,
										"3",
										ref bCLUCancel);

				if (!string.IsNullOrEmpty(objEngineA.sBksetName))
				{
					// For a machine backup set, the run is aborted with reason "103" once
					// SystemBackUp.exe is no longer running.
					if (objEngineA.sBksetName.ToLowerInvariant() == "IBMachineBkset".ToLowerInvariant()
						|| objEngineA.sBksetName.ToLowerInvariant() == "IBMachineBkset[Local]".ToLowerInvariant())
					{
						if (!Util.IsExeRunning("SystemBackUp.exe", false))
						{
							objGlobal.OPER_ABORT = true;
							objUtil.WriteAbortReason("schbackup", "103");
						}
					}
				}
				
				string sOpName = string.Empty;
				if (!string.IsNullOrEmpty(objEngineA.OpName))
				{
					sOpName = objEngineA.OpName.ToLowerInvariant();
				}
				else
				{
					sOpName = (objEngineB.OpName ?? string.Empty).ToLowerInvariant();
				}

				// VerifyForCutoffTime may update sCutoffTime through the ref. A true result aborts
				// the run, and a non-empty cutoff is recorded in the user's server profile first.
				bool result = objUtil.VerifyForCutoffTime(ref objEngineA.sCutoffTime, objEngineA.sUsername, objEngineA.sBksetName);
				if (result)
				{
					if (!string.IsNullOrEmpty(objEngineA.sCutoffTime))
					{
						objUtil.WriteUserServerProfile("CUTOFFTIME_ABORT", objEngineA.sCutoffTime, objEngineA.sUsername);
					}
					objGlobal.OPER_ABORT = true;
				}

				nPauseCnt++;

				//20713 - lets check bandwidth pause only when eng threads are doing operations
				//to put less load in machine
				if (nPauseCnt % 20 == 0)
				{
					//Limit the throttle checking in scheduler
					bool bCheckForThrottle = false;
					// Only the first engine, in order A to D, with a non-empty OpName decides.
					// Throttling is checked when that name is backup or schbackup, or when every
					// OpName is empty.
					if (!string.IsNullOrEmpty(objEngineA.OpName))
					{
						//check for backup / schedulebackup only
						if (objEngineA.OpName.ToLowerInvariant() == "backup"
							|| objEngineA.OpName.ToLowerInvariant() == "schbackup")
						{
							bCheckForThrottle = true;
						}
					}
					else if (!string.IsNullOrEmpty(objEngineB.OpName))
					{
						//check for backup / schedulebackup only
						if (objEngineB.OpName.ToLowerInvariant() == "backup"
							|| objEngineB.OpName.ToLowerInvariant() == "schbackup")
						{
							bCheckForThrottle = true;
						}
					}
                    else if (!string.IsNullOrEmpty(objEngineC.OpName))
                    {
                        //check for backup / schedulebackup only
                        if (objEngineC.OpName.ToLowerInvariant() == "backup"
                            || objEngineC.OpName.ToLowerInvariant() == "schbackup")
                        {
                            bCheckForThrottle = true;
                        }
                    }
                    else if (!string.IsNullOrEmpty(objEngineD.OpName))
                    {
                        //check for backup / schedulebackup only
                        if (objEngineD.OpName.ToLowerInvariant() == "backup"
                            || objEngineD.OpName.ToLowerInvariant() == "schbackup")
                        {
                            bCheckForThrottle = true;
                        }
                    }
					else 
					{
						bCheckForThrottle = true;
					}
					if (bCheckForThrottle)
					{
						// Gives a null OpName an empty string so that the ToLowerInvariant call
						// below cannot fail. Only engine A's bandwidth file and settings are used
						// for throttling.
						if (string.IsNullOrEmpty(objEngineA.OpName))                        
							objEngineA.OpName = "";
						
						if (!string.IsNullOrEmpty(objEngineA.sBWFile))
							GetThottleValue(objEngineA.sBWFile, objEngineA.opType.ToLowerInvariant(), objEngineA.OpName.ToLowerInvariant(), objEngineA.sCalledFrom.ToLowerInvariant(), ref hwnd, objEngineA.sProfileUser, objEngineA.sUsername);												
					}
					//bandwidth throttle...
					//calculate pause time
					GetPauseStatus(objUtil, objEngineA.sBWFile);

					nPauseCnt = 0;
				}

				if (bCLUCancel)
					objGlobal.OPER_CANCEL = true;

				return true;
			}
			catch (Exception ex)
			{
				//ensure to abort only if trouble during selection
				objGlobal.OPER_ABORT = true;

				//trace log
				objUtil.Write_Trace("Error in ManageDualEngine - " + ex.ToString());
				return false;
			}
		}

		#endregion

		#region Internal Functions

		/// <summary>
		/// Starts the worker only when THREAD_ENGINE_STATUS is false. It then blocks until the
		/// thread reports running or the run is aborted or cancelled. strucOptType is a local copy,
		/// so InitializeOpStruct fills that copy, and the copy is what LaunchThread receives.
		/// Errors are traced, abort the run and return false.
		/// </summary>
		private bool CreateEngine(ref BackupThread objBThread, ref GarviNix.Utility.GlobalType.ENGINE objEngine,
								GarviNix.Utility.GlobalType.SearchMethods strucSearch,
								GarviNix.Utility.GlobalType.RenameDetail strucRename,
								GarviNix.Utility.GlobalType.OperationTypes strucOptType,
								EVSOperations objExecute, bool isopenfilebackup, ref long fileCurrentIndex)
		{
			try
			{
				if (!objBThread.THREAD_ENGINE_STATUS)
				{
					//handle operation type
					objExecute.InitializeOpStruct(objEngine.opType, ref strucOptType);

					//Goes to Backup Thread Where its set to false while thread engine is running - CHKTHRDENG
					objBThread.LaunchThread(objExecute, objGlobal, objEngine, strucOptType, strucSearch, strucRename, isopenfilebackup);

					// Polls every 2 ms with no timeout. It depends on the thread setting
					// THREAD_ENGINE_STATUS or on another path setting abort or cancel.
					do
					{
						System.Threading.Thread.Sleep(2);
					}
					while (!objGlobal.OPER_ABORT &&
							!objGlobal.OPER_CANCEL &&
							!objBThread.THREAD_ENGINE_STATUS);

					// Adds a further 100 ms pause after the thread reports running, before
					// returning.
					System.Threading.Thread.Sleep(100);
				}

				return true;
			}
			catch (Exception ex)
			{
				Util objUtil = new Util(APPDATA_PATH, EXEPATH, objEngine.sProfileUser);
				objUtil.Write_Trace("Error in CreateEngine - " + ex.ToString());

				objGlobal.OPER_ABORT = true;
				return false;
			}
		}

		

		/// <summary>
		/// Acts only on an engine whose thread has completed, clearing and re-parsing its errors.
		/// True means ParseEVSErrors failed and a retry has been flagged; false covers success, an
		/// incomplete thread and exceptions. An exception also aborts the run.
		/// </summary>
		private bool CheckErrorLog(EVSError objEVSError, ref GarviNix.Utility.GlobalType.ENGINE objEngine, Util objUtil)
		{
			try
			{
				if (objEngine.thread_complete)
				{
					objEngine.sErrors = "";

					if (!objEVSError.ParseEVSErrors(objGlobal, objEngine, APPDATA_PATH + objEngine.sIBTemp + "\\", objEngine.sErrorLog,
													ref objEngine.sErrors, objEngine.sUsername, objEngine.opType, objEngine.sSessionFile,
													objEngine.OpName, objEngine.sProfileUser))
					{
                        // iRetrycount = 1 is what EngineWait checks before its retry back-off.
                        // totalRetryTimes counts every retry across engines.
                        objEngine.iRetrycount = 1;
                        totalRetryTimes++;
                        return true;
					}
					else
					{
						objEngine.iRetrycount = 0;
					}
					
					if (objEngine.sErrors != ""
						&& objEngine.opType != null
						&& objEngine.opType != ""
						&& objEngine.sSessionFile != null
						&& objEngine.sSessionFile != "")
					{
						string sErrMsg = objEngine.opType;

						//Write error into session file only from clientside ops
						if (!objEngine.bNoLog)
						{
							// The error is written to the session log at
							// "\<profile>\Session\<opType>\<session file>". This needs non-empty
							// errors, opType and session file, and bNoLog must be false.
							objUtil.Write_Log("\\" + objEngine.sProfileUser + "\\Session\\" + sErrMsg + "\\" + objEngine.sSessionFile,
							                  "Error : " + objEngine.sErrors, 2);
						}
					}
					
					return false;
				}
				else
				{
					//do not return here for other engines
					//continue the processing.
					return false;
				}
			}
			catch (Exception ex)
			{
				objUtil.Write_Trace("Error in CheckErrorLog - " + ex.ToString());

				objGlobal.OPER_ABORT = true;
				return false;
			}
		}

		/// <summary>
		/// Returns the lowest index from 0 to nMaxIdx whose prefixed name is not yet in
		/// LstIndexFile and which the enumerator's dump list contains, either as the name itself or
		/// in map form. For example, with the "openfile" prefix, index 3 matches "openfile3" or
		/// "mapfile3". The match is added to LstIndexFile, stored in fIndex, and sFilesFrom is
		/// cleared. If nothing matches, it returns "" and clears sFilesFrom. Comparisons ignore
		/// case.
		/// </summary>
		private string GetSourceFile(EnumWorker objEnumThread, GarviNix.Utility.GlobalType.ENGINE objEngine,
			ref List<string> LstIndexFile, ref long fIndex, long nMaxIdx,
			bool bOpenFileBackup, bool bZipFileBackup, bool bWebDavRestore = false)
		{
			string sGetSrcFile = "";
			string sFilePrefix = "";
			try
			{
				// The prefix is chosen by priority: zip first, then open file, then WebDAV, then
				// plain file.
				if (bZipFileBackup)
				{
					sFilePrefix = "zipfile";
				}
				else if (bOpenFileBackup)
				{
					sFilePrefix = "openfile";
				}
				else if (bWebDavRestore)
				{
					sFilePrefix = "webdavfile";
				}
				else
				{
					sFilePrefix = "file";
				}

				List<string> lstOfCompletedFiles = new List<string>();

				lstOfCompletedFiles = objEnumThread.GetDumpList();

				for (long i = 0; i <= nMaxIdx; i++)
				{
					//if not already processed
					if (!LstIndexFile.Any(s => s.ToLowerInvariant() == ((sFilePrefix) + i.ToString().ToLowerInvariant())))
					{
						try
						{
							objEngine.sFilesFrom = (sFilePrefix) + i.ToString();

							// With an empty dump list no index can match, so the loop only sets
							// sFilesFrom and the end of the method clears it again.
							if (lstOfCompletedFiles.Count > 0)
							{
								if (lstOfCompletedFiles.Any(stmp => stmp.ToLowerInvariant() == ((sFilePrefix) + i.ToString().ToLowerInvariant())))
								{
									objEngine.sFilesFrom = "";
									LstIndexFile.Add((sFilePrefix) + i.ToString());
									//added for all FS backups to work
									fIndex = i;
									sGetSrcFile = (sFilePrefix) + i.ToString();
									break;
								}
								else
								{
									//convert from fileX to mapfileX
									//file name in map file format
									if (objEngine.sFilesFrom.IndexOf("map") != -1) //no action
									{

									}
									else
									{
										if (objEngine.sFilesFrom.IndexOf("openfile") != -1)
										{
											// Replacing the prefix with "mapfile" turns "file7",
											// "openfile7", "zipfile7" or "webdavfile7" into
											// "mapfile7" for the second lookup.
											objEngine.sFilesFrom = objEngine.sFilesFrom.Replace(sFilePrefix, "mapfile");
										}
										else if (objEngine.sFilesFrom.IndexOf("zipfile") != -1)
										{
											objEngine.sFilesFrom = objEngine.sFilesFrom.Replace(sFilePrefix, "mapfile");
										}
										else if (objEngine.sFilesFrom.IndexOf("webdavfile") != -1)
										{
											objEngine.sFilesFrom = objEngine.sFilesFrom.Replace(sFilePrefix, "mapfile");
										}
										else if (objEngine.sFilesFrom.IndexOf("file") != -1)
										{
											objEngine.sFilesFrom = objEngine.sFilesFrom.Replace(sFilePrefix, "mapfile");
										}

										if (lstOfCompletedFiles.Any(stmp => stmp.ToLowerInvariant() == objEngine.sFilesFrom.ToString().ToLowerInvariant()))
										{
											objEngine.sFilesFrom = "";
											LstIndexFile.Add((sFilePrefix) + i.ToString());
											//added for all FS backups to work
											fIndex = i;
											sGetSrcFile = (sFilePrefix) + i.ToString();
											return sGetSrcFile;
										}
									}
								}
							}
						}
						catch (Exception ex)
						{
							Util objUtil = new Util(APPDATA_PATH, EXEPATH, objEngine.sProfileUser);
							objUtil.Write_Trace("GetSourceFile1 - " + ex.ToString());
						}

					}

					//23713 - Give break to check for more user events
					if (i != 0 && i % 500 == 0)
					{
						System.Threading.Thread.Sleep(1);
					}
				}

				if (sGetSrcFile == "")
				{
					objEngine.sFilesFrom = "";
				}

				return sGetSrcFile;
			}
			catch (Exception ex)
			{
				Util objUtil = new Util(APPDATA_PATH, EXEPATH, objEngine.sProfileUser);
				objUtil.Write_Trace("GetSourceFile - " + ex.ToString());
				objEngine.sFilesFrom = "";
				sGetSrcFile = "";
				return sGetSrcFile;
			}
		}

		/// <summary>
		/// Backs off after a flagged retry, using the engine's total retry count to choose what to
		/// do. From 3 retries, rsync engines switch to a fixed port and drop the SSL exe. From 4,
		/// it waits up to 120 one-second steps, showing retry progress and checking for cancel.
		/// From 6, it turns proxy off. The time spent waiting is added to TOTAL_RETRY_TIME. An
		/// exception aborts the run and returns false.
		/// </summary>
		private bool EngineWait(ref GarviNix.Utility.GlobalType.StructParams STRUCT_PARAM, ref GarviNix.Utility.GlobalType.ENGINE objEngine, Util objUtil, ref long hwnd, Process pWinProcess)
		{
			DateTime t1;
			bool bWaitLoop = false;
			bool bCLUCancel = false;

			try
			{
				t1 = DateTime.Now;

				// The port and SSL change is made in both the engine and STRUCT_PARAM, so both see
				// the same connection settings.
				if (objEngine.bRsync && objEngine.iRetrycount == 1 && objEngine.nTotRetryCount >= 3)
				{
					objEngine.sPortNum = "65367";
					objEngine.sSSLExeName = "";
					STRUCT_PARAM.sSSLExeName = "";
				}

				//verify for proxy connectivity
				//30514 - increase wait time to 2 mins for further retry
				if (objEngine.iRetrycount == 1 && objEngine.nTotRetryCount >= 4)
				{
					for (int nCounter = 0; nCounter < 120; nCounter++)
					{
						// Cancel is checked on steps 0, 3, 6 and so on, which is about every 3
						// seconds.
						if (nCounter % 3 == 0)
						{
							if (!string.IsNullOrEmpty(objEngine.sCLUCloseFile))
							{
								objUtil.VerifyForCancel(pWinProcess,
														objEngine.sCLUCloseFile,
														"3",
														ref bCLUCancel);
							}

							// A null OpName is treated as an empty string here.
							string sOpName = (objEngine.OpName ?? string.Empty).ToLowerInvariant();

							if (bCLUCancel)
								objGlobal.OPER_CANCEL = true;
						}

						// Abort or cancel ends the wait early; the time already spent is still
						// counted.
						if (objGlobal.OPER_ABORT || objGlobal.OPER_CANCEL)
							break;

						System.Threading.Thread.Sleep(1000);

						ProgressType p = ProgressType.None;

						if (objEngine.opType.ToLowerInvariant() == "backup")
						{
							p = ProgressType.OnlineBackup;
						}
						else if (objEngine.opType.ToLowerInvariant() == "restore")
						{
							p = ProgressType.OnlineRestore;
						}

						// The retry message is first sent on step 0 after about one second, then
						// every 5 steps. It goes out only for backup, schbackup, restore and
						// schrestore, or when OpName is empty. The progress type is OnlineBackup
						// or OnlineRestore by opType, and None otherwise.
						if (nCounter % 5 == 0)
						{
							//Give retry message every 5 seconds
							string strCommPipeInp = "<item desc=\"MSG_RETRYING\" username=\"" + objEngine.sUsername + "\" bkpSetName=\"" + STRUCT_PARAM.sBksetName + "\"/>";

							bool bAccessValidation = false;
							if (!string.IsNullOrEmpty(objEngine.OpName))
							{
								if (objEngine.OpName.ToLowerInvariant() == "backup"
									|| objEngine.OpName.ToLowerInvariant() == "schbackup"
									|| objEngine.OpName.ToLowerInvariant() == "restore"
									|| objEngine.OpName.ToLowerInvariant() == "schrestore")
								{
									bAccessValidation = true;
								}
							}
							else
							{
								bAccessValidation = true;
							}
							if (bAccessValidation)
							{
								if (string.IsNullOrEmpty(objEngine.OpName))
									objEngine.OpName = "";

								if (messageDispatcher != null)
								{
									string sName = string.Empty;

									if (objEngine.OpName.ToLowerInvariant() != "schbackup" && objEngine.OpName.ToLowerInvariant() != "schrestore")
									{
										sName = ClientID;
									}

									messageDispatcher.DispatchMessage(new ProgressResponse(sName, (int)p + "::" + strCommPipeInp.Trim(), OpType.None, objEngine.sUsername, objEngine.sCalledFrom) { ProfileName = objEngine.sProfileUser });
								} 
							}
						}

						bWaitLoop = true;
					}


					//verify for proxy connectivity
					//turn off proxy after 6 retries.
					if (objEngine.iRetrycount == 1 && objEngine.nTotRetryCount >= 6)
					{
						//switch off proxy now
						//turn off proxy only for connection refused - otherwise retain it
						if (objEngine.sErrors.ToLowerInvariant().IndexOf("Connection refused".ToLowerInvariant()) != -1)
						{
							objEngine.EVS_PROXY = false;
							STRUCT_PARAM.bProxy = false;
						}

						EVS_PROXY = false;
					}
				}

				System.Threading.Thread.Sleep(2);
				//update only once
				if (bWaitLoop)
					TOTAL_RETRY_TIME += DateTime.Now.Subtract(t1);

				return true;
			}
			catch (Exception ex)
			{
				objGlobal.OPER_ABORT = true;
				return false;
			}
		}

		#endregion
	}
}
