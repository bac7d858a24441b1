/*
 * A rollback command built from the results of a VMware restore. It carries the host connection
 * details, the selected VMs, the VMs that were cancelled or succeeded, and two string-to-string
 * dictionaries of created VMs. The constructor tags it with AdvanceCommands.VmwareVMRollback
 * through the AdvanceBackupCommand base and copies every collection it is given. The
 * ProtoMember-numbered properties let protobuf-net write and restore it.
 */
using System;
using GarviNix.Utility;
using ProtoBuf;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Security.Principal;
using System.ServiceModel;

namespace GarviNix.TCP
{
    [Serializable]
    [ProtoContract]
    public class VmwareVMRollbackonCancel: AdvanceBackupCommand
    {
        string username, password, server, port;
        List<string> listVmNamesDetailsAll;
        List<string> vmwarerestoreVMCancelled;
        List<string> vmwarerestoreVMSuccess;
        GarviNix.Utility.Util.VMwareHostType host;
        Dictionary<string,string> vmwareCreatedVMCollection;
        Dictionary<string, string> vmwareCreatedVMMorefCollection;

        /// <summary>
        /// Leaves every field null, collections included; protobuf-net creates the object with this
        /// constructor and then fills members from the stream.
        /// </summary>
        public VmwareVMRollbackonCancel(){}

        public VmwareVMRollbackonCancel(string srvrip, string portno, string usrnme, string pswd,Utility.Util.VMwareHostType hosttype, System.Collections.Generic.List<string> VMSelection,System.Collections.Generic.HashSet<string> CancelledVMCollection,System.Collections.Generic.HashSet<string> SuccessVMCollection, System.Collections.Generic.Dictionary<string, string> CreatedVMCollection, System.Collections.Generic.Dictionary<string, string> CreatedVMMorefCollection)
            : base(AdvanceCommands.VmwareVMRollback)
        {
            this.username = usrnme;
            this.password = pswd;
            this.server = srvrip;
            this.port = portno;
            this.host = hosttype;
            // Each collection is copied into a new instance, so later changes to the caller's own
            // list, sets or dictionaries do not reach this command. A null argument becomes an
            // empty collection.
            this.listVmNamesDetailsAll = VMSelection != null ? new List<string>(VMSelection) : new List<string>();
            // The HashSets become Lists in the set's enumeration order, so they hold no
            // duplicates.
            this.vmwarerestoreVMCancelled = CancelledVMCollection != null ? new List<string>(CancelledVMCollection) : new List<string>();
            this.vmwarerestoreVMSuccess = SuccessVMCollection != null ? new List<string>(SuccessVMCollection) : new List<string>();
            // The copied dictionary uses the default string comparer, whatever comparer the source
            // dictionary had.
            this.vmwareCreatedVMCollection = CreatedVMCollection != null ? new Dictionary<string, string>(CreatedVMCollection) : new Dictionary<string, string>();
            this.vmwareCreatedVMMorefCollection = CreatedVMMorefCollection != null ? new Dictionary<string, string>(CreatedVMMorefCollection) : new Dictionary<string, string>();
        }

        /// <summary>
        /// Members 1 to 4 hold the connection details as plain strings, the port included.
        /// </summary>
        [ProtoMember(1)]
        public string UserName
        {
            get { return username; }
            set { username = value; }
        }

        [ProtoMember(2)]
        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        [ProtoMember(3)]
        public string Server
        {
            get { return server; }
            set { server = value; }
        }

        [ProtoMember(4)]
        public string Port
        {
            get { return port; }
            set { port = value; }
        }

        /// <summary>
        /// protobuf-net writes the enum as its numeric value, so renumbering VMwareHostType members
        /// changes what is restored.
        /// </summary>
        [ProtoMember(5)]
        public GarviNix.Utility.Util.VMwareHostType Host
        {
            get { return host; }
            set { host = value; }
        }

        /// <summary>
        /// The setters replace a collection outright, so assigning null here undoes the
        /// empty-collection default set by the constructor.
        /// </summary>
        [ProtoMember(6)]
        public List<string> lstVmNamesDetailsAll
        {
            get { return listVmNamesDetailsAll; }
            set { listVmNamesDetailsAll = value; }
        }

        [ProtoMember(7)]
        public List<string> VMwarerestoreVMCancelled
        {
            get { return vmwarerestoreVMCancelled; }
            set { vmwarerestoreVMCancelled = value; }
        }
        
        [ProtoMember(8)]
        public List<string> VMwarerestoreVMSuccess
        {
            get { return vmwarerestoreVMSuccess; }
            set { vmwarerestoreVMSuccess = value; }
        }

        /// <summary>
        /// protobuf-net writes each dictionary as a repeated sequence of key-value pairs under its
        /// member number.
        /// </summary>
        [ProtoMember(9)]
        public Dictionary<string, string> VMwareCreatedVMCollection
        {
            get { return vmwareCreatedVMCollection; }
            set { vmwareCreatedVMCollection = value; }
        }

        [ProtoMember(10)]
        public Dictionary<string, string> VMwareCreatedVMMorefCollection
        {
            get { return vmwareCreatedVMMorefCollection; }
            set { vmwareCreatedVMMorefCollection = value; }
        }
    }
}
