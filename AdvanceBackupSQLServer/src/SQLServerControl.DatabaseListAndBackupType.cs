/*
 * Fills the backup database list with one row per database, holding its name and formatted size
 * and leaving out tempdb; it also looks up a row's index in the restore list and defines the
 * backup target values.
 */
#region Namespaces

using System;
using System.Windows.Forms;

//reference Files
using GarviNix.AdvanceBackup.SQLUserDefinedTypes;
using GarviNix.Utility;

#endregion

namespace AdvanceBackup.SQLServer
{
    public partial class SQLServerControl : UserControl
    {
        private void EnumerateDatabses(DatabaseDetail database)
        {
            // The check trims and lower-cases the name, so " TempDB " is skipped as well.
            if (database.Name.Trim().ToLowerInvariant() != "tempdb")
            {
                ListViewItem Item = new ListViewItem();
                Item.Text = database.Name;

                long lnSize = 0;
                // TryParse sets lnSize to 0 when the text does not parse, so such a row shows a
                // zero size.
                long.TryParse(database.Size, out lnSize);

                //Convert KB to B
                Item.SubItems.Add(Util.FormatSize(lnSize * 1024));

                this.lvwBkpDatabases.m_ListViewControl.Items.Add(Item);
            }
        }

        private int GetListItemIndex(ListViewItem item)
        {
            return this.lvwRstDatabases.m_ListViewControl.Items.IndexOf(item);
        }


        private enum BackupType
        {
            OnlineBackup = 0,
            LocalBackup = 1,
            Both = 2
        }
    }
}
