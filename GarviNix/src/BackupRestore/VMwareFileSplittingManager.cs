/*
 * Keeps one splitter object per source file path behind a single shared manager. Instance creates
 * the manager lazily, and its private constructor reads a local application path and several
 * resource strings before creating the path-keyed dictionary. StartSplitting registers a splitter
 * the first time a path is seen and starts it. RemoveSplitFile and StopSplitting act only on paths
 * already registered.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using GarviNix.Utility;
using GarviNix.AppResource;
namespace GarviNix.BackupRestore
{
    class VMSplitter
    {
        public VMSplitter()
        {
        }

        public void InititateSplitting()
        { }

        internal void NotifyForSplitting()
        { }

        internal void StopSplitting()
        {
            throw new NotImplementedException();
        }
    }
    public class VMwareFileSplittingManager : IFileSplittingManager
    {
        string APPDATA_PATH = string.Empty;
        string EXEPATH = string.Empty;
        string IBCOMMON = string.Empty;
        string IBWINSERVERINI = string.Empty; string IBWINIDRIVEINI = string.Empty; string ELMERAIDRIVE = string.Empty;
        static IFileSplittingManager _instance = null;
        static object lockObj = new object();
        static Util objUtil = null;
        EVSGlobals objGlobal;
        /// <summary>
        /// Holds one splitter per source file path and is filled only by StartSplitting.
        /// </summary>
        Dictionary<string, VMSplitter> _splitManager;
        public static IFileSplittingManager Instance
        {
            get
            {
                // The unlocked first check lets later reads skip the lock. The second check inside
                // the lock stops two threads that both passed the first check from each building a
                // manager.
                if (_instance == null)
                {
                    lock (lockObj)
                    {
                        if (_instance == null)
                        {
                            _instance = new VMwareFileSplittingManager();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// The constructor is private, so the only instance comes from Instance.
        /// </summary>
        private VMwareFileSplittingManager()
        {
            try
            {
                APPDATA_PATH = Util.GetLocalPath();
                objUtil = new Util(APPDATA_PATH, APPDATA_PATH);

                IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
                IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
                ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
                IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
                // The default string comparer is case-sensitive, so paths that differ only in
                // letter case get separate entries.
                _splitManager = new Dictionary<string, VMSplitter>();

            }
            catch (Exception ee)
            {
                objUtil.WriteLargeFileTrace("[FileSplittingManager] : Error in FileSplittingManager_Constructor() :" + ee.ToString());
            }

        }

        public void StartSplitting(string filepath, int splitFilesCount, int _maxEnginesCount, int chunkSize, EVSGlobals _objGlobal)
        {
            // A new splitter is built on every call but stored only for a new path. For a known
            // path it is discarded and the existing splitter is started again.
            VMSplitter instance = new VMSplitter();

            if (!_splitManager.ContainsKey(filepath))
            {
                    _splitManager.Add(filepath, instance); 
            }
            _splitManager[filepath].InititateSplitting();
        }

        
        public void RemoveSplitFile( string filepath,string splitFilePath)
        {
            // An unknown path is ignored here rather than raising KeyNotFoundException.
            if (_splitManager.ContainsKey(filepath))
                _splitManager[filepath].NotifyForSplitting();
        }

        public void StopSplitting(string filepath)
        {
            if (_splitManager.ContainsKey(filepath))
                _splitManager[filepath].StopSplitting();
        }

        public void StopAll()
        {
            foreach (KeyValuePair<string, VMSplitter> entry in _splitManager)
            {
                entry.Value.StopSplitting();
            }
            _splitManager.Clear();
        }

        public bool IsSplitFileBackupPossibleOrWait(string filepath)
        {
            throw new NotImplementedException();
        }

        public List<string> GetSplitFiles(string filepath)
        {
            throw new NotImplementedException();
        }
    }


}
