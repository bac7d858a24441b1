namespace BriveDor.ViewModels.ServerBackup.CommonControls
{
    /// <summary>
    /// An entry of a server backup's local encryption list: its text and its position ("0"
    /// encrypt, "1" do not).
    /// </summary>
    public class EncryptionComboBoxitem
    {
        public string item { get; set; }
        public string index { get; set; }

        public override string ToString()
        {
            return item;
        }
    }
}
