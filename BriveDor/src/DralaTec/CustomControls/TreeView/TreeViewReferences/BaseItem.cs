/*
 * Abstract data for one node of the file tree. Each item holds its path, size and date display
 * strings, a parent link, a check state, an image index and flags. Subclasses decide how Name is
 * derived from ItemPath and whether setting it changes anything on disk.
 */
using System.Windows.Forms;
using TreeView.Controls.Tree;

namespace DralaTec.CustomControls.TreeView.TreeViewReferences
{
	public abstract class BaseItem : IItem
	{
		private string _path = "";

		private string _size = "";

		private string _date = "";

		private BaseItem _parent;

		private CheckState _checkState;

		private bool _isRoot;

		private int _imageindex;

		private bool isexcluded;

		private bool isMissing;

		/// <summary>
		/// Starts true, unlike the other flags, which start false, so a new item counts as dedup
		/// until it is set otherwise.
		/// </summary>
		private bool isDedup = true;

		public abstract string Name { get; set; }

		public string ItemPath
		{
			get
			{
				return this._path;
			}
			set
			{
				this._path = value;
			}
		}

		public string Size
		{
			get
			{
				return this._size;
			}
			set
			{
				this._size = value;
			}
		}

		public string Date
		{
			get
			{
				return this._date;
			}
			set
			{
				this._date = value;
			}
		}

		public BaseItem Parent
		{
			get
			{
				return this._parent;
			}
			set
			{
				this._parent = value;
			}
		}

		public CheckState CheckState
		{
			get
			{
				return this._checkState;
			}
			set
			{
				this._checkState = value;
			}
		}

		public bool IsRoot
		{
			get
			{
				return this._isRoot;
			}
			set
			{
				this._isRoot = value;
			}
		}

		public int ImageIndex
		{
			get
			{
				return this._imageindex;
			}
			set
			{
				this._imageindex = value;
			}
		}

		public bool IsExcluded
		{
			get
			{
				return this.isexcluded;
			}
			set
			{
				this.isexcluded = value;
			}
		}

		public bool IsMissing
		{
			get
			{
				return this.isMissing;
			}
			set
			{
				this.isMissing = value;
			}
		}

		public bool IsDedup
		{
			get
			{
				return this.isDedup;
			}
			set
			{
				this.isDedup = value;
			}
		}

		/// <summary>
		/// Auto-property stored separately from Name; nothing here keeps the two in step.
		/// </summary>
		public string ItemName { get; set; }
	}
}
