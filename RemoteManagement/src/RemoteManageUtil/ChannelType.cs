namespace RemoteManagement.RemoteManageUtil
{
    /// <summary>
    /// Members take implicit values from zero in declaration order, and the trailing numbers mark
    /// those positions.
    /// </summary>
    public enum ChannelType
    {
        /*register channels*/

        all,//0
        scheduler,
        backupset,
        settings,
        treeview,
        log,
        backupstatus,
        restore,
        progress,
        startstop,
        bkpsetnames,
        register,
        archivecleanup,
        adoption,
        defaultbackupset,
        localbackupset,
        accstatus,
        backup,
        list,
        connected,
        closed,
        /// <summary>
        /// Inserting or reordering members above here shifts every later value, so numbered markers
        /// like this stop matching.
        /// </summary>
        getdefaultbkpset,//21
        getlocalbkpset,
        getarchivecleanup,
        getscheduler,
        getsettings,
        getlog,
        info,
        logdetail,
        logdelete,
        errorreport,
        bkplocsize,//31
        setdrive,
        systime,
        getpath,
        setpath,
        lrestore,
        restorestop,
        restoreset,
        update_groups,
        rename_group,
        delete_group,//41
        lockinfo,
        heartbeat,
        policy,
        timeout,
        read,
        schedulerdelete,
        deletecomputer,
        mappeddrivebackupset,
        nextScheduleTime,
        bckpolicyfetch,//51
        multipleapply,
        getmappeddrivebkpset,
        excludebackup,
        /// <summary>
        /// Get variants are declared separately from the set channels they read back.
        /// </summary>
        getdefaultexclude,//55
        getlocalexclude,//56
        getmappedexclude,
        stopallbackup,
        planstatus,
        plandelete,
        create_folder,//61
        cdp,
        unitstatus,
        device_added_to_group,

        // Channels only the service's code (BrimeRel) names.
        ADOPTIONACCEPT,
        ONLINE_STATUS_NOTIFICATION,
        WINRESTORE,
        WINRESTORERECOVERY,
        INSTALLAGENT,
        GETWINRECALL,
        REMOTECLIENTS,

        // Names of the service's remote-management code (BrimeRel) for the channels above.
        SCHEDULER = scheduler,
        BACKUPSET = backupset,
        BACKUPSET_CHANNEL = backupset,
        SETTINGS = settings,
        ARCHIVECLEANUP = archivecleanup,
        BKPSETNAMES = bkpsetnames,
        REMOTELOCK = lockinfo,
        BKP_PROGRESS = backup,
        REMOTEREMOTE = progress,
        PROGRESS_CHANNEL = progress,
        // The stop frames of a stop of all backups go where the others go.
        ToForceSendSettings = progress,
        REMOTESTUS = unitstatus,
        ToSendCommand = startstop,
        LOGVIEW_CHANNEL = log,
        ToGetLogData = log,
        ToGetTreeViewFolders = treeview,
        ToRestore = restore,
        ToDeleteComputer = deletecomputer,
        BACKUPRESTORE_CHANNEL = backupstatus,
        // The stored channels of an adopted computer: its default and local backup sets, its
        // schedules and its settings.
        SCHEDULEDETAILSWIN_CHANNEL = defaultbackupset,
        ADVSCHEDULEDETAILSWIN_CHANNEL = localbackupset,
        BACKUPHISTORY_CHANNEL = scheduler,
        BACKUP_CHANNEL = settings
    }
}
