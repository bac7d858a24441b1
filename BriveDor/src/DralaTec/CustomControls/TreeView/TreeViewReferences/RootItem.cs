/*
 * Top node of the tree, shown with image 0; its Name is its fixed ItemPath.
 */
namespace DralaTec.CustomControls.TreeView.TreeViewReferences
{
	public class RootItem : BaseItem
	{
		public RootItem(string name)
		{
			base.ItemPath = name;
			base.IsRoot = true;
			base.ImageIndex = 0;
		}

		public override string Name
		{
			get
			{
				return base.ItemPath;
			}
			set
			{
			}
		}
	}
}
