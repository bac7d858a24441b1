/*
 * Folder node that works like FileItem, but setting Name moves a directory, and it shows image 2.
 */
using System.IO;

namespace DralaTec.CustomControls.TreeView.TreeViewReferences
{
	public class FolderItem : BaseItem
	{
		public override string Name
		{
			get
			{
				return Path.GetFileName(base.ItemPath);
			}
			set
			{
				string pathWithReplacedFilename = Path.Combine(Path.GetDirectoryName(base.ItemPath), value);
				// If Directory.Move throws, ItemPath is not reached and keeps pointing at the old
				// folder.
				Directory.Move(base.ItemPath, pathWithReplacedFilename);
				base.ItemPath = pathWithReplacedFilename;
			}
		}

		public FolderItem(string name, BaseItem parent)
		{
			base.ItemPath = name;
			base.Parent = parent;
			base.ImageIndex = 2;
		}
	}
}
