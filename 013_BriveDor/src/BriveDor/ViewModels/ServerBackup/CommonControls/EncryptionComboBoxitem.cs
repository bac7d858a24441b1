namespace BriveDor.ViewModels.ServerBackup.CommonControls
{
    public class EncryptionComboBoxitem {}
}
