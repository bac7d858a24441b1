using System;
using System.Net;
namespace Vim25Api
{
    public class VimService
    {
        public string Url;
        public int Timeout;
        public CookieContainer CookieContainer;
        public ServiceContent RetrieveServiceContent(ManagedObjectReference _this) { throw new NotImplementedException(); }
        public UserSession Login(ManagedObjectReference _this, string userName, string password, string locale) { throw new NotImplementedException(); }
        public void Logout(ManagedObjectReference _this) { throw new NotImplementedException(); }
        public RetrieveResult RetrievePropertiesEx(ManagedObjectReference _this, PropertyFilterSpec[] specSet, RetrieveOptions options) { throw new NotImplementedException(); }
        public RetrieveResult ContinueRetrievePropertiesEx(ManagedObjectReference _this, string token) { throw new NotImplementedException(); }
        public ManagedObjectReference CreateFilter(ManagedObjectReference _this, PropertyFilterSpec spec, bool partialUpdates) { throw new NotImplementedException(); }
        public void DestroyPropertyFilter(ManagedObjectReference _this) { throw new NotImplementedException(); }
        public UpdateSet WaitForUpdates(ManagedObjectReference _this, string version) { throw new NotImplementedException(); }
        public ManagedObjectReference CreateSnapshot_Task(ManagedObjectReference _this, string name, string description, bool memory, bool quiesce) { throw new NotImplementedException(); }
        public ManagedObjectReference RemoveSnapshot_Task(ManagedObjectReference _this, bool removeChildren, bool consolidate, bool consolidateSpecified) { throw new NotImplementedException(); }
        public ManagedObjectReference CreateVM_Task(ManagedObjectReference _this, VirtualMachineConfigSpec config, ManagedObjectReference pool, ManagedObjectReference host) { throw new NotImplementedException(); }
        public ManagedObjectReference ReconfigVM_Task(ManagedObjectReference _this, VirtualMachineConfigSpec spec) { throw new NotImplementedException(); }
        public ManagedObjectReference PowerOnVM_Task(ManagedObjectReference _this, ManagedObjectReference host) { throw new NotImplementedException(); }
        public ManagedObjectReference PowerOffVM_Task(ManagedObjectReference _this) { throw new NotImplementedException(); }
        public ManagedObjectReference Destroy_Task(ManagedObjectReference _this) { throw new NotImplementedException(); }
        public ManagedObjectReference DeleteDatastoreFile_Task(ManagedObjectReference _this, string name, ManagedObjectReference datacenter) { throw new NotImplementedException(); }
        public void DeleteFile(ManagedObjectReference _this, string datastorePath) { throw new NotImplementedException(); }
        public void DeleteDirectory(ManagedObjectReference _this, ManagedObjectReference datacenter, string datastorePath) { throw new NotImplementedException(); }
        public DiskChangeInfo QueryChangedDiskAreas(ManagedObjectReference _this, ManagedObjectReference snapshot, int deviceKey, long startOffset, string changeId) { throw new NotImplementedException(); }
        public ConfigTarget QueryConfigTarget(ManagedObjectReference _this, ManagedObjectReference host) { throw new NotImplementedException(); }
        public VirtualMachineConfigOption QueryConfigOption(ManagedObjectReference _this, string key, ManagedObjectReference host) { throw new NotImplementedException(); }
    }
}
