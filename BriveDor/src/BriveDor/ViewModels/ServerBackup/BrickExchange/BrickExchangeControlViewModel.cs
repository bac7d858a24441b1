using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.ServerBackup.ExchangeServer;

namespace BriveDor.ViewModels.ServerBackup.BrickExchange
{
    /// <summary>
    /// The brick-level (mailbox) Exchange panel: its backup options and its restore tab, whose
    /// tree is the server with its mailboxes (the Exchange helper's listing, mode 4).
    /// </summary>
    public class BrickExchangeControlViewModel : BaseViewModel
    {
        private static BrickExchangeControlViewModel instance;
        private bool isBrickExchangeServerBackupTabChecked;
        private BrickExchangeRestoreViewModel brickExchangeRestoreVM;

        /// <summary>What a brick-level restore asks the helper for (its settings line).</summary>
        public struct Brick_Value
        {
            public string sBackupSetName;
            public string sServerName;
            public string sDomainName;
            public string sSelectAll;
            public string sDatawise;
            public string sMessageWise;
            public string sSearchingOption;
            public string sFromDate;
            public string sToDate;
            public string sSubject;
            public string sAttachment;
            public string sUsersname;
            public string sFoldersname;
            public int lexchversion;
        }

        public static BrickExchangeControlViewModel Instance
        {
            get { return instance ?? (instance = new BrickExchangeControlViewModel()); }
        }

        public ServerBackupViewModel ServerBackupViewModel { get; set; }

        public BrickExchangeBackupViewModel BrickExchangeBackupVM { get; } = new BrickExchangeBackupViewModel();

        public BrickExchangeRestoreViewModel BrickExchangeRestoreVM
        {
            get { return brickExchangeRestoreVM ?? (brickExchangeRestoreVM = new BrickExchangeRestoreViewModel()); }
        }

        public bool IsBrickExchangeServerBackupTabChecked
        {
            get { return isBrickExchangeServerBackupTabChecked; }
            set
            {
                SetProperty(ref isBrickExchangeServerBackupTabChecked, value);
                if (!value)
                    LoadMailboxes();
            }
        }

        /// <summary>
        /// The restore tab's tree: the server and under it its mailboxes.
        /// </summary>
        public void LoadMailboxes()
        {
            MSExchangeServer exchangeServer = new MSExchangeServer(ExchangeServerUtil.sExchangeVersion);
            List<string> servers = new List<string>();
            Hashtable mailboxes = new Hashtable();
            exchangeServer.FillMailboxfortree(ref servers, ref mailboxes);
            ObservableCollection<ExchangeBrickLevelModel> tree = new ObservableCollection<ExchangeBrickLevelModel>();
            foreach (string serverName in servers)
            {
                ExchangeBrickLevelModel server = new ExchangeBrickLevelModel(serverName);
                foreach (DictionaryEntry entry in mailboxes.Cast<DictionaryEntry>().Where(e => e.Key.ToString().StartsWith(serverName + "\\")).OrderBy(e => e.Key.ToString()))
                {
                    foreach (string mailbox in entry.Value.ToString().Split(new[] { SpecialCharacters.Backspace }, StringSplitOptions.RemoveEmptyEntries))
                        server.Children.Add(new ExchangeBrickLevelModel(mailbox));
                }
                server.Initialize();
                tree.Add(server);
            }
            BrickExchangeRestoreVM.ExchangeBrickLevelRestoreData = tree;
        }
    }

    /// <summary>
    /// The brick-level backup's options the restore reads: local backup only, and whether the
    /// restored items are copied or merged.
    /// </summary>
    public class BrickExchangeBackupViewModel : BaseViewModel
    {
        public bool ExchangeBrickLevlLocalBackupOnly { get; set; }
        public bool ExchangeBrickLevelCopyData { get; set; }
        public bool ExchangeBrickLevelMergeData { get; set; }
    }
}
