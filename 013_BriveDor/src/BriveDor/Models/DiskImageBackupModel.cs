namespace BriveDorModels.DiskImage
{
    public class DiskImageBackupModel {}
    public class DiskImgListViewDetails {}
    public class SystemImgListViewDetails {}
}
