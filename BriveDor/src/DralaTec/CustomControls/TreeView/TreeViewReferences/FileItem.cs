/*
 * File node whose Name is the last path segment; assigning Name renames the file on disk.
 */
using System.IO;

namespace DralaTec.CustomControls.TreeView.TreeViewReferences
{
	public class FileItem : BaseItem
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
				// ItemPath changes only after the move succeeds. For example, C:\a\b.txt renamed
				// to c.txt becomes C:\a\c.txt.
				File.Move(base.ItemPath, pathWithReplacedFilename);
				base.ItemPath = pathWithReplacedFilename;
			}
		}

		public FileItem(string name, BaseItem parent)
		{
			base.ItemPath = name;
			base.Parent = parent;
			base.ImageIndex = 3;
		}
	}
}
