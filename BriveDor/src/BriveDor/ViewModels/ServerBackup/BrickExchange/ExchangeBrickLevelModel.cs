using System.Collections.ObjectModel;

namespace BriveDor.ViewModels.ServerBackup.BrickExchange
{
    /// <summary>
    /// A node of the brick-level restore tree: the Exchange server, or a mailbox under it.
    /// </summary>
    public class ExchangeBrickLevelModel
    {
        public ExchangeBrickLevelModel(string name)
        {
            Name = name;
            Children = new ObservableCollection<ExchangeBrickLevelModel>();
        }

        public string Name { get; private set; }
        public ExchangeBrickLevelModel Parent { get; private set; }
        public ObservableCollection<ExchangeBrickLevelModel> Children { get; private set; }

        /// <summary>Links the children (and theirs) to their parent.</summary>
        public void Initialize()
        {
            foreach (ExchangeBrickLevelModel child in Children)
            {
                child.Parent = this;
                child.Initialize();
            }
        }

        /// <summary>The names from the root down, joined with backslashes ("server\mailbox").</summary>
        public string GetFullPath()
        {
            return Parent == null ? Name : Parent.GetFullPath() + @"\" + Name;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
