using TreeControls.Tree;

namespace BriveDor.ViewModels.ServerBackup.VMWare
{
    public partial class VMwareRestoreViewModel
    {
        public void GetChildren(object parent, TreeList treeList, bool allowAddElement)
        {
            // TODO
        }
    }
}
