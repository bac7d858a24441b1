using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace BriveDor.ViewModels.ServerBackup
{
    /// <summary>
    /// A node of the VMware (and Hyper-V) server trees: a host, data center, virtual machine,
    /// datastore or disk, with its children. key says which ("ipaddr", "datacenter", "hostip",
    /// "backupvm", "datastore", "vmdk" ...); Tag keeps what the listing gave for it. Checking a
    /// node checks its children; a parent is checked when all its children are. Initialize links
    /// the children to their parent once they are added.
    /// </summary>
    public class VMWareVirtualMachinesModel : INotifyPropertyChanged
    {
        private bool isChecked;
        private bool isExpanded;

        public event PropertyChangedEventHandler PropertyChanged;

        public VMWareVirtualMachinesModel(string vmName, string vmxPath, string vmSize, string vmRef = "", bool isVmOn = false)
        {
            VMName = vmName;
            VMXPath = vmxPath;
            VMSize = vmSize;
            VMRef = vmRef;
            this.isVmOn = isVmOn;
            IsCheckboxVisible = true;
            Children = new ObservableCollection<VMWareVirtualMachinesModel>();
        }

        public VMWareVirtualMachinesModel Parent { get; private set; }
        public ObservableCollection<VMWareVirtualMachinesModel> Children { get; private set; }
        public string VMName { get; set; }
        public string VMXPath { get; set; }
        public string VMSize { get; set; }
        public string VMRef { get; set; }
        public bool isVmOn { get; set; }
        public string key { get; set; }
        public object Tag { get; set; }
        public bool IsCheckboxVisible { get; set; }

        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                isExpanded = value;
                OnPropertyChanged("IsExpanded");
            }
        }

        public bool IsChecked
        {
            get { return isChecked; }
            set { SetIsChecked(value, true, true); }
        }

        /// <summary>
        /// Links each child (and theirs) to its parent; run after the children are added.
        /// </summary>
        public void Initialize()
        {
            foreach (VMWareVirtualMachinesModel child in Children)
            {
                child.Parent = this;
                child.Initialize();
            }
        }

        /// <summary>
        /// The names from the root down, joined with backslashes ("host\vm\[ds] vm/vm.vmdk").
        /// </summary>
        public string GetFullPath()
        {
            return Parent == null ? VMName : Parent.GetFullPath() + @"\" + VMName;
        }

        /// <summary>
        /// The checked nodes among nodes (and, with recursive, below them), a line each:
        /// key=full path. With parentChecked every node counts as checked.
        /// </summary>
        public static string GetCheckedNodes(ObservableCollection<VMWareVirtualMachinesModel> nodes, bool parentChecked, bool recursive)
        {
            StringBuilder lines = new StringBuilder();
            foreach (VMWareVirtualMachinesModel node in nodes)
            {
                bool checkedNode = parentChecked || node.IsChecked;
                if (checkedNode)
                    lines.Append(node.key + "=" + node.GetFullPath() + "\r\n");
                if (recursive)
                    lines.Append(GetCheckedNodes(node.Children, checkedNode, true));
            }
            return lines.ToString();
        }

        /// <summary>
        /// The paths of the checked virtual machines (nodes with a check box) under nodes,
        /// parent path first ("host\vm", "vcenter\datacenter\host\vm").
        /// </summary>
        public static List<string> GetCheckedVmPaths(ObservableCollection<VMWareVirtualMachinesModel> nodes, string parentPath)
        {
            List<string> paths = new List<string>();
            foreach (VMWareVirtualMachinesModel node in nodes)
            {
                string path = string.IsNullOrEmpty(parentPath) ? node.VMName : parentPath + @"\" + node.VMName;
                if (node.IsCheckboxVisible && node.IsChecked && node.key == "backupvm")
                    paths.Add(path);
                else
                    paths.AddRange(GetCheckedVmPaths(node.Children, path));
            }
            return paths;
        }

        private void SetIsChecked(bool value, bool updateChildren, bool updateParent)
        {
            if (value == isChecked)
                return;
            isChecked = value;
            if (updateChildren)
                Children.ToList().ForEach(c => c.SetIsChecked(value, true, false));
            if (updateParent && Parent != null)
                Parent.VerifyCheckState();
            OnPropertyChanged("IsChecked");
        }

        private void VerifyCheckState()
        {
            SetIsChecked(Children.Count > 0 && Children.All(c => c.IsChecked), false, true);
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public override string ToString()
        {
            return VMName;
        }
    }
}
