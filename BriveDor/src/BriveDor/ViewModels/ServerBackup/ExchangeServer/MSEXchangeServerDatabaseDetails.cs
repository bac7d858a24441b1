using System.ComponentModel;

namespace BriveDor.ViewModels.ServerBackup.ExchangeServer
{
    /// <summary>
    /// A database of the Exchange backup and restore lists: its name and whether it is checked.
    /// </summary>
    public class MSEXchangeServerDatabaseDetails : INotifyPropertyChanged
    {
        private bool ischecked;

        public event PropertyChangedEventHandler PropertyChanged;

        public MSEXchangeServerDatabaseDetails(string dbName)
        {
            DBName = dbName;
        }

        public string DBName { get; private set; }

        public bool Ischecked
        {
            get { return ischecked; }
            set
            {
                ischecked = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Ischecked"));
            }
        }

        public override string ToString()
        {
            return DBName;
        }
    }

    /// <summary>
    /// The figures of an Exchange backup progress message (its attributes, as text).
    /// </summary>
    public class ExchangeParserResponse
    {
        public string ProgressStatus { get; set; }
        public string ProgressPercentage { get; set; }
        public string TotElapsedTime { get; set; }
        public string TotTimeLeft { get; set; }
        public string fCumSize { get; set; }
        public string fTottrfrate { get; set; }
        public string FileName { get; set; }
        public string FileSize { get; set; }
        public string CompletedFiles { get; set; }
        public string RemainingFiles { get; set; }
        public string BackupSetName { get; set; }
    }
}
