/*
 * Folder node with an extra SplPath string. Unlike FolderItem it cannot be renamed, and its Name
 * falls back to empty when the path cannot be parsed.
 */
using System.IO;

namespace DralaTec.CustomControls.TreeView.TreeViewReferences
{
	public class SpecialItem : FolderItem
	{
		private string _splpath;

		public override string Name
		{
			get
			{
				try
				{
					return Path.GetFileName(base.ItemPath);
				}
				catch
				{
					return string.Empty;
				}
			}
			set
			{
			}
		}

		public string SplPath
		{
			get
			{
				return this._splpath;
			}
			set
			{
				this._splpath = value;
			}
		}

		public SpecialItem(string name, BaseItem parent, string path)
			: base(name, parent)
		{
			this.SplPath = path;
		}
	}
}
