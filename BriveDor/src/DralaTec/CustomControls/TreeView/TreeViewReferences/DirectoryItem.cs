/*
 * Tree item for a drive whose displayed Name is its whole ItemPath, so assigning Name is ignored.
 */
namespace DralaTec.CustomControls.TreeView.TreeViewReferences
{
	public class DirectoryItem : BaseItem
	{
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

		public DirectoryItem(string name, BaseItem parent)
		{
			base.ItemPath = name;
			base.Parent = parent;
			base.ImageIndex = 1;
		}

		/// <summary>
		/// Lets the caller choose the icon; the other constructor always uses index 1.
		/// </summary>
		public DirectoryItem(string name, BaseItem parent, int imgindex)
		{
			base.ItemPath = name;
			base.Parent = parent;
			base.ImageIndex = imgindex;
		}
	}
}
