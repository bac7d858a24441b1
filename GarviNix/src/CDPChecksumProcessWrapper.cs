/*
 * Routes checksum-creation work to one CDPProcess per profile name, held in a dictionary inside a
 * lazily built singleton. Instance fills that dictionary from the logged-in profile users before
 * publishing the object. The two enqueue methods and AddToEnumerationList lock the dictionary, add
 * a CDPProcess for a missing profile, and then hand the request to it. The set-id, stop,
 * running-state, temp-merge flag and trace methods only forward to an entry that already exists.
 * Every public method catches its own exceptions and writes them to the trace through the Util
 * built in the constructor, and the boolean queries return false in that case.
 */
using GarviNix.Utility;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using GarviNix.AppResource;
using System.Reflection;
using System.Collections.Concurrent;
using GarviNix.TCP;


namespace GarviNix
{
    /// <summary>
    /// There is one CDPProcess per profile name. It is created for logged-in profile users when the
    /// singleton is first used, or on demand by the enqueue and enumeration methods.
    /// </summary>
    public class CDPChecksumProcessWrapper
    {
        private static string IBCOMMON = string.Empty;
        /// <summary>
        /// Marked volatile so a thread that reads instance outside the lock sees the object only
        /// after its dictionary has been fully assigned and filled.
        /// </summary>
        private static volatile CDPChecksumProcessWrapper instance;
        private static object lockObject = new object();

        /// <summary>
        /// Maps each profile name to its CDPProcess. It is assigned in the Instance getter rather
        /// than in the constructor, and every method here reads it through the instance.
        /// </summary>
        private Dictionary<string, CDPProcess> dictprofileCDPmanagers;
        /// <summary>
        /// Used for the trace writes in every catch block and for the status messages in
        /// SetTempMergeCalculationInQueue.
        /// </summary>
        private Util objUtil;
        /// <summary>
        /// Both paths are filled in the constructor and passed to the Util that writes this class's
        /// traces.
        /// </summary>
        string APPPATH = string.Empty;
        string EXEPATH = string.Empty;
        private CDPChecksumProcessWrapper()
        {
            // The static field is set by the instance constructor, so it stays empty until
            // Instance is first read.
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
           APPPATH = Util.GetLocalPath();
            EXEPATH = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            objUtil = new Util(APPPATH, EXEPATH);
        }

        public static CDPChecksumProcessWrapper Instance
        {
            get
            {
                // Double-checked locking means only one thread builds the instance and its profile
                // map.
                if (instance == null)
                {
                    lock (lockObject)
                    {
                        if (instance == null)
                        {
                            // The object is built and filled in a local. Instance is assigned only
                            // at the end, so other threads can never reach a half-filled
                            // dictionary through it.
                            var newInstance = new CDPChecksumProcessWrapper();
                            // Profile names are compared case-insensitively, so "Daily" and
                            // "DAILY" share one queue.
                            newInstance.dictprofileCDPmanagers = new Dictionary<string, CDPProcess>(StringComparer.InvariantCultureIgnoreCase);
                            // A separate Util, built with Application.StartupPath, is used here
                            // only to look up the logged-in users.
                            var util = new Util(Util.GetLocalPath(), Application.StartupPath);
                            // The keys are profile names and the values are user names, matching
                            // the CDPProcess(userName, profileName) order used by the enqueue
                            // methods.
                            var userDict = util.GetLoggedInProfileUsers();
                            foreach (var item in userDict.Keys)
                            {
                                // Both branches leave one CDPProcess per key. The lookup only
                                // avoids an exception on Add.
                                if (!newInstance.dictprofileCDPmanagers.ContainsKey(item))
                                {
                                    newInstance.dictprofileCDPmanagers.Add(item, new CDPProcess(userDict[item], item));
                                }
                                else
                                {
                                    // This branch runs when two source keys differ only in case,
                                    // such as "Daily" followed by "DAILY". The later user's
                                    // CDPProcess replaces the earlier one under the same entry.
                                    newInstance.dictprofileCDPmanagers[item] = new CDPProcess(userDict[item], item);
                                }
                            }
                            // Publishing last, after the loop, is what makes the first null check
                            // safe to skip on later reads.
                            instance = newInstance;
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// An unknown profile gets a new CDPProcess built from the args' user name. Any exception
        /// is traced and swallowed, so callers cannot see a failed enqueue.
        /// </summary>
        public void EnqueueCDPChecksumCreation(CDPProcessArgs args)
        {
            try
            {
                // Holding the lock across the check and the Add means two concurrent first
                // requests for a new profile create only one CDPProcess. Without it, the second
                // Add would throw on a duplicate key and its request would be lost in the catch.
                lock (dictprofileCDPmanagers)
                {
                    // A null ProfileName makes ContainsKey throw. That exception lands in the
                    // catch and is only traced.
                    if (dictprofileCDPmanagers.ContainsKey(args.ProfileName))
                    {
                        dictprofileCDPmanagers[args.ProfileName].AddToCDPProcessQueue(args);
                    }
                    else
                    {
                        // The user name in args matters only when the profile is new. An existing
                        // entry keeps the user name it was created with.
                        dictprofileCDPmanagers.Add(args.ProfileName, new CDPProcess(args.UserName, args.ProfileName));
                        dictprofileCDPmanagers[args.ProfileName].AddToCDPProcessQueue(args);
                    }
                }
            }
            catch (Exception ex)
            {
                // The trace line carries the current AppDomain's friendly name so messages from
                // different domains can be told apart.
                objUtil.Write_Trace("ManageDBWrapper.EnqueueRequest: " + AppDomain.CurrentDomain.FriendlyName.Trim() + " : " + ex.Message);
            }
        }
        /// <summary>
        /// An unknown profile, or a failure, reads as false.
        /// </summary>
        public bool IsTempMergeChecksumCalculationInQueue(string ProfileName)
        {
            try
            {
                if (dictprofileCDPmanagers.ContainsKey(ProfileName))
                {
                    // This returns the flag stored on the profile's CDPProcess, which
                    // SetTempMergeCalculationInQueue writes.
                    return dictprofileCDPmanagers[ProfileName].IsTempMergeChecksumCalculationInQueue;
                }
                return false;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("CDPChecksumWrapper.IsTempMergeChecksumCalculationInQueue: " + AppDomain.CurrentDomain.FriendlyName.Trim() + " : " + ex.Message);
                return false;
            }

        }

        /// <summary>
        /// The trace message is written even when the profile is unknown and no flag was changed.
        /// </summary>
        public void SetTempMergeCalculationInQueue(string ProfileName, bool value)
        {
            try
            {
                if (dictprofileCDPmanagers.ContainsKey(ProfileName))
                {
                    dictprofileCDPmanagers[ProfileName].IsTempMergeChecksumCalculationInQueue = value;
                }
                // True is logged as the calculation still waiting to be queued, and false as it
                // having been enqueued.
                if (value)
                {
                    objUtil.Write_Trace("[Dedup] : CDP Temp Merge -Checksum Calculation to be added in queue");
                }
                else
                {
                    objUtil.Write_Trace("[Dedup] : CDP Temp Merge -Checksum Calculation is enqueued successfully");
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("CDPChecksumWrapper.SetTempMergeCalculationInQueue: " + AppDomain.CurrentDomain.FriendlyName.Trim() + " : " + ex.Message);
            }
        }

        /// <summary>
        /// This is the path for file-found events from MFT enumeration. It uses the same
        /// create-on-first-use rule as EnqueueCDPChecksumCreation and passes the event args to the
        /// matching AddToCDPProcessQueue overload.
        /// </summary>
        public void EnqueueForCDPChecksumCreation(MFTEnumeration.FileFoundEventArgs args)
        {
            try
            {
                // It locks the same dictionary object as the other creating methods, so all three
                // serialize against each other.
                lock (dictprofileCDPmanagers)
                {
                    if (dictprofileCDPmanagers.ContainsKey(args.ProfileName))
                    {
                        dictprofileCDPmanagers[args.ProfileName].AddToCDPProcessQueue(args);
                    }
                    else
                    {
                        dictprofileCDPmanagers.Add(args.ProfileName, new CDPProcess(args.UserName, args.ProfileName));
                        dictprofileCDPmanagers[args.ProfileName].AddToCDPProcessQueue(args);
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("CDPChecksumWrapper.EnqueueRequest: " + AppDomain.CurrentDomain.FriendlyName.Trim() + " : " + ex.Message);
            }
        }

        /// <summary>
        /// Like the enqueue methods, this creates the profile's CDPProcess on first use.
        /// </summary>
        public void AddToEnumerationList(string guid, string folderPath, string UserName, string ProfileName)
        {
            try
            {
                // The enumeration list shares the queue's lock, so a profile first seen here gets
                // the same single CDPProcess that later enqueues will find.
                lock (dictprofileCDPmanagers)
                {
                    if (dictprofileCDPmanagers.ContainsKey(ProfileName))
                    {
                        // The guid and folder path are passed through unchanged. How they are
                        // stored is up to CDPProcess.
                        dictprofileCDPmanagers[ProfileName].AddToCDPEnumList(guid, folderPath);
                    }
                    else
                    {
                        dictprofileCDPmanagers.Add(ProfileName, new CDPProcess(UserName, ProfileName));
                        dictprofileCDPmanagers[ProfileName].AddToCDPEnumList(guid, folderPath);
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("ManageDBWrapper.EnqueueRequest: " + AppDomain.CurrentDomain.FriendlyName.Trim() + " : " + ex.Message);
            }
        }

        /// <summary>
        /// Unlike the enqueue methods, an unknown profile is ignored here rather than created. The
        /// same holds for RemoveSetId, StopCDPChecksumCalculation and WriteCDPChecksumTrace.
        /// </summary>
        public void AddSetId(string profileName, string setId)
        {
            try
            {
                // This lookup does not take the lock, unlike the creating methods.
                if (dictprofileCDPmanagers.ContainsKey(profileName))
                {
                    // The profile name is passed on again along with the set id, even though the
                    // entry is already chosen by that name.
                    dictprofileCDPmanagers[profileName].AddSetId(profileName, setId);
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("ManageDBWrapper.EnqueueRequest: " + AppDomain.CurrentDomain.FriendlyName.Trim() + " : " + ex.Message);
            }
        }

        public void RemoveSetId(string profileName, string setId)
        {
            try
            {
                if (dictprofileCDPmanagers.ContainsKey(profileName))
                {
                    // This forwards to RemoveSetID, which differs only in the capitalization of
                    // the name.
                    dictprofileCDPmanagers[profileName].RemoveSetID(profileName, setId);
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("ManageDBWrapper.EnqueueRequest: " + AppDomain.CurrentDomain.FriendlyName.Trim() + " : " + ex.Message);
            }
        }

        public void StopCDPChecksumCalculation(string profileName)
        {
            try
            {
                if (dictprofileCDPmanagers.ContainsKey(profileName))
                {
                    // Stopping is delegated entirely to the profile's CDPProcess. A profile that
                    // was never created has nothing to stop.
                    dictprofileCDPmanagers[profileName].StopCDPChecksumCreation();
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("ManageDBWrapper.EnqueueRequest: " + AppDomain.CurrentDomain.FriendlyName.Trim() + " : " + ex.Message);
            }
        }
        /// <summary>
        /// An unknown profile, or an exception, reports that no checksum calculation is running.
        /// </summary>
        public bool IsCDPChecksumRunning(string profileName)
        {
            try
            {
                if (dictprofileCDPmanagers.ContainsKey(profileName))
                {
                    // The running state comes from the profile's CDPProcess at the moment of the
                    // call.
                    return dictprofileCDPmanagers[profileName].IsCDPChecksumRunning();
                }
                return false;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("ManageDBWrapper.EnqueueRequest: " + AppDomain.CurrentDomain.FriendlyName.Trim() + " : " + ex.Message);
                return false;
            }
        }
        public void WriteCDPChecksumTrace(string profileName)
        {
            try
            {
                if (dictprofileCDPmanagers.ContainsKey(profileName))
                {
                    // Trace output for the profile is produced by its CDPProcess. An unknown
                    // profile writes nothing.
                    dictprofileCDPmanagers[profileName].WriteCDPChecksumTrace();
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("ManageDBWrapper.WriteCDPChecksumTrace: " + AppDomain.CurrentDomain.FriendlyName.Trim() + " : " + ex.Message);
            }

        }
    }
}
