/*
 * Defines a settable property bag describing a dump file job and an assembly-level attribute that
 * carries one boolean flag.
 */
using System;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
namespace GarviNix
{
    public class CDPProcessArgs
    {
        public string ProfileName { get; set; }
        public string UserName { get; set; }
        public string BackupsetName { get; set; }
        public string DumpFileName { get; set; }
        public int FileCountinDump { get; set; }
    }

    [AttributeUsage(AttributeTargets.Assembly, Inherited = false), ComVisible(true)]
    public sealed class ThinClient : Attribute
    {
        private bool thinClient = false;

        /// <summary>
        /// The flag is set only here; IsThinClient exposes it read-only, so it stays fixed after
        /// construction.
        /// </summary>
        public ThinClient(bool isThinClient)
        {
            this.thinClient = isThinClient;
        }

        public bool IsThinClient
        {
            get { return thinClient; }
        }
    }
}
