using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using GarviNix.AdvanceBackup.HyperV;
using GarviNix.Utility;

namespace BriveDor.ViewModels.ServerBackup.Hyperv
{
    /// <summary>
    /// A row of the Hyper-V backup list: a virtual machine of this host (name, id, state,
    /// configuration version, size of its disks) with its disks as Items, or one disk.
    /// </summary>
    public class HyperVVMDBDetails : INotifyPropertyChanged
    {
        private bool ischecked;

        public event PropertyChangedEventHandler PropertyChanged;

        public HyperVVMDBDetails()
        {
            Items = new ObservableCollection<HyperVVMDBDetails>();
        }

        public string VMName { get; set; }

        public string Name
        {
            get { return VMName; }
        }

        public string vmID { get; set; }
        public string State { get; set; }
        public string Config { get; set; }
        public long SizeInBytes { get; set; }
        public string Size { get; set; }
        public ObservableCollection<HyperVVMDBDetails> Items { get; private set; }

        public bool Ischecked
        {
            get { return ischecked; }
            set
            {
                ischecked = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Ischecked"));
            }
        }

        /// <summary>
        /// The disks of each machine (by id), with their size on disk: the disk files the
        /// service's listing gave for it (VHDFilePath, comma-separated).
        /// </summary>
        public static Dictionary<string, List<KeyValuePair<string, long>>> GetVirtualDiskSizes(List<VMDetails> machines)
        {
            Dictionary<string, List<KeyValuePair<string, long>>> sizes = new Dictionary<string, List<KeyValuePair<string, long>>>();
            foreach (VMDetails machine in machines)
            {
                List<KeyValuePair<string, long>> disks = new List<KeyValuePair<string, long>>();
                foreach (string disk in (machine.VHDFilePath ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    long length = 0;
                    try
                    {
                        FileInfo file = new FileInfo(disk);
                        if (file.Exists)
                            length = file.Length;
                    }
                    catch (Exception)
                    {
                    }
                    disks.Add(new KeyValuePair<string, long>(disk, length));
                }
                sizes[machine.VMID] = disks;
            }
            return sizes;
        }

        /// <summary>
        /// The backup list's rows: a machine a row, its disks under it.
        /// </summary>
        public static ObservableCollection<HyperVVMDBDetails> FillHyperVBackupList(List<VMDetails> machines, Dictionary<string, List<KeyValuePair<string, long>>> diskSizes)
        {
            ObservableCollection<HyperVVMDBDetails> rows = new ObservableCollection<HyperVVMDBDetails>();
            foreach (VMDetails machine in machines)
            {
                HyperVVMDBDetails row = new HyperVVMDBDetails { VMName = machine.Name, vmID = machine.VMID, State = machine.State, Config = machine.Config };
                List<KeyValuePair<string, long>> disks;
                if (diskSizes != null && diskSizes.TryGetValue(machine.VMID, out disks))
                {
                    foreach (KeyValuePair<string, long> disk in disks)
                        row.Items.Add(new HyperVVMDBDetails { VMName = Path.GetFileName(disk.Key.Replace('\\', '/')), vmID = machine.VMID, State = machine.State, SizeInBytes = disk.Value, Size = Util.FormatSize(disk.Value) });
                }
                row.SizeInBytes = row.Items.Sum(d => d.SizeInBytes);
                row.Size = Util.FormatSize(row.SizeInBytes);
                rows.Add(row);
            }
            return rows;
        }
    }
}
