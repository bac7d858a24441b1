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
        device_added_to_group
    }
}
