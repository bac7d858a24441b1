namespace BriveDor.ViewModels.ServerBackup
{
    public class VMWareVirtualMachinesModel { public VMWareVirtualMachinesModel(string a, string b, string c, string d = "", bool e = false) {} }
}
