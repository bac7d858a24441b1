namespace IDUserControlLib.ViewModels.FolderSelection
{
    /// <summary>
    /// What a folder-selection window is opened for. File selections (File, FileAndNetwork, All,
    /// SelectOneFile, FileAndFolderSelect_BackupWindow, PSTSelectionType) list files under the
    /// folders; FileAndNetwork, All, MAPDRIVE and BACKUP also list the network.
    /// </summary>
    public enum FolderSelectionType
    {
        Standard,
        Directory,
        DirSelect,
        FolderChkBox,
        Local,
        Source,
        BACKUP,
        MAPDRIVE,
        File,
        FileAndNetwork,
        All,
        SelectOneFile,
        FileAndFolderSelect_BackupWindow,
        ExcludeSingleSelection,
        PSTSelectionType,
        OracleFolder,
        Restore,
        RESTORE,
        RestoreLocation,
        RestorePath,
        RestorePathSelection,
        DriveBrowse_Restore,
        BackedImageRestore
    }

    /// <summary>
    /// Which files a folder-selection window lists: None and FOLDERS list none, PSTFile only
    /// Outlook data files, Imageonly only disk images, the others every file.
    /// </summary>
    public enum FileSelectionType
    {
        None,
        FOLDERS,
        All,
        ALL,
        FILE,
        FilesAndFolders,
        PositiveSelectionFilter,
        Auth,
        NoAuth,
        PSTFile,
        Imageonly
    }

    /// <summary>
    /// Kind of a node in the folder tree: the computer, a fixed drive, a mapped network drive
    /// (Device), a removable drive, the network, a server or share in the network (MappedDrive),
    /// a folder or a file.
    /// </summary>
    public enum DirectoryNodeType
    {
        Computer,
        Drive,
        Device,
        RemovableStorageSource,
        Network,
        MappedDrive,
        Directory,
        File
    }
}
