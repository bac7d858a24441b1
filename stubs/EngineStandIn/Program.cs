// Stand-in for the product's backup engine exe (not the maker's code). It does each operation for
// real on a local folder standing for the account's storage (Storage.cs: ENGINE_STANDIN_ROOT, per
// user) and writes the lines the project's parsers read. Installed as id_evs.exe (ResourceDictionary
// "CmdLineEXEName") in the program folder, and as id_evs.exe and idevsutil.exe in cmd_sutil\ and
// cmd_sdutil\ beside it (the build puts all five there). Sign-in is the cloud stand-in's
// business: passwords are taken as given. A private-key account's key, which the cloud stand-in
// keeps in the account's folder when it is set (.evs_key), is checked: another --pvt-key gives
// "encryption verification failed".
//
// Where the project starts the engine, and what it hands over and reads back:
//  1. GarviNix EVSOperations.EVS_API_EXECUTE -> EVSLaunch.ExecuteCmd: "<program>\id_evs.exe
//     --utf8-cmd="<args file>"\r--password-file="<password>"\r--pvt-key="<key>"". The args file
//     (EVSLaunch.PrepareCommandParameters) has one argument a line: --xml-output, [--encode],
//     --add-progress, [--portable --portable-dest=<local backup folder>], --port=, --temp=,
//     --o=<output>, --e=<errors>, --chk-cancel=<file saying "3" to stop>, the operation's
//     switches, then the paths. Callers and operations:
//     - Backup (GarviNix BackupThread, started by Backup.DoBackup; BriveDor UILocalBackup for the local
//       backup): --type --bw-file=<"-1" = paused> [--no-versions] [--nick-name= --device-id=]
//       --files-from=<local paths> <source root> user@host::home/<destination>.
//       Out: <item trf_type="FULL|INCREMENTAL|FILE IN SYNC" fname="C/dir/f" size per="100%"
//       rate_trf tot_sz tottrf_sz file_ver enc_name .../> per file (GarviNix Backup.BackupOutputParser);
//       with --mask-name (a local backup) also folder_id, the stored file's folder, which the Wi-Fi
//       drive backup joins with enc_name to find the copy it uploads.
//     - Restore (Backup.DoBackup for BriveDor UIRestore, UtilLDB.DoLDBFileRestore; the listing
//       /filelist_final.ldb that the latter fetches is written by the cloud stand-in's storage
//       server page, stubs/CloudStandIn/StorageRoutes.cs): --type [--trash]
//       [--no-relative | --relative --comp-name=<computer> --restore-orgloc]
//       --files-from=<stored paths, "_IBVERnnn" = a version, ":size" after> user@host::home/<root>
//       <local destination>. Out: the same progress items.
//     - Listing (BriveDor AuthList, Client tree): --auth-list [--trash] [--device-id=] user@host::home/<folder>;
//       no --o=, so the items go to standard output (EVSLaunch.AuthListOutputReceived). Out:
//       <item resname name restype="1|0" is_dir size ver lmd wlib/> (Client.Utility.Parser's
//       online form), or <item restype="F|D" size mod_time fname file_ver wlib/> for a local
//       backup (--portable) and the rsync form (-n [-r]); then <item items_count="n"/>.
//     - Snapshot (BriveDor AuthList, EVSGetFolderSize, UILocalBackup): --snapshot-sdate= --snapshot-edate=
//       (value + "000123") --snap-shot2 [--folder-size]: the listing as of the end date, or
//       <item folder_size="n bytes" files_count/>; with --all the whole tree, as the search.
//     - Search (BriveDor Client Search, WPF Search, RestoreSearch): --search [--trash] --file [--case]
//       --limit=n --rowid=<last ref_id> user@host::home/<folder>/<text>. Out: <item restype size
//       mod_time ref_id fname="/path" file_ver/> (Parser "search").
//     - Versions (BriveDor VersionHistory): --version-info [--trash] user@host::home/<file>. Out: <item
//       fname size ver mod_time wlib/>, ver 1 the current one.
//     - Delete, put back, purge, empty trash (GarviNix ArchiveCleanup.EVSDelete, BriveDor EVSMoveToOriginal,
//       RestoreDedupTrashHeaderVM, RestoreCommonHeaderGrid): --delete-items | --moveto-original |
//       --deletefrom-trash | --empty-trash --files-from=<paths> user@host::home/. Out: <item op
//       fname/> per item, then <item tot_items_deleted="n"/> or <item tot_items_moved="n"/>.
//     - Rename (BriveDor, EVSRename): --rename2 --files-from=<"--o=old" "--n=new" lines>; create folder:
//       --create-dir <name> user@host::home/<parent>. Out: <item op fname/>.
//     - Folder size, properties (GarviNix GetFolderSize, BriveDor EVSGetFolderSize): --get-size | --properties
//       user@host::home/<folder>. Out: <item message folder_size="n bytes" files_count/> or
//       <item create_time files_count size/>.
//     - Quota (BriveDor Quota, BackupTray EVSGetTrayQuota): --get-quota -> <item message="SUCCESS" totalquota
//       usedquota files_count/>; --quota-fromfile -> <item quota_used="<bytes> <files>" files_count/>.
//     - Database kind (BriveDor EVSDBStatus): --db-type2 -> <item db_type="old db" n_acc fast_search/>.
//     - Devices (BriveDor RestorePCDetails): --list-device -> <item device_id nick_name server_root
//       bucket_type bucket_ctime loc uid/> per device (the folders under home/; location "na", uid the
//       account).
//     - Last file index (GarviNix LastIndexFinder): --fileindex-last -> <item index/>; file indexes:
//       --file-index64=n --app-index64 -> <item index fname size/> after n.
//     - Dedup links (GarviNix CreateFileLink): --dedup-check --files-from=<"file\ttarget\t..." lines>.
//     - Bandwidth test (BriveDor EVSBWTest): --trf-uprate | --trf-downrate -> <item trf_rate="n kB/s"/>.
//     - Encoding a password or key (BriveDor/GarviNix Encode_EVS, EVSEncode): --string-encode=<value>
//       --out-file=<file> -> "Encoded string=<value>".
//  2. GarviNix SystemBackupUtility.GetAllSessionIDs: "<program>\cmd_sdutil\id_evs.exe --utf8-cmd="..."
//     --password-file="..." --pvt-key="..."", args --encode --xml-output --port=900 --o= --e=
//     --device-id= user@host::home/ --get-sys-fileid -> <item ID="..."/> per session, newest first
//     (the folders under <device>/IBMachineBackup).
//  3. GarviNix EntireMachineBackupDeleteStatus: "<program>\cmd_sutil\id_evs.exe" as 2, args --encode
//     --emb-deletestatus | --emb-deleteindicator (--sysid=) | --emb-verifypath (--system-path=)
//     --xml-output --o= --e= user@host::home/ -> <tree>, <item emb_delete_status | 
//     emb_indicator_delete_status | emb_system_backup_path_exists/>, </tree>.
//  4. Sync FolderListExplorer: "<app>\cmd_sutil|cmd_sdutil\idevsutil.exe --cmd="<Base64 AES>"",
//     the Utf8CommandEncryptor form (CommandLine.cs): --auth-list --folder user@host::elmera/<path>
//     (folders, to standard output) and --list-folder-size --files-from=<folders> -> <item fname
//     folder_size files_count/>; its GetEncodedString: --utf8-cmd="<plain file>" holding
//     --string-encode=<value> -> "Encoded string=<value>" on standard output.
// Not carried (they write an error saying so): --expressdb-recreate (rebuilding the local backup's
// database, a file in the product's own format), --mdt-check (no caller sets it), and a command
// with no operation switch (GarviNix DeleteIndexHelper's "deleteindexes", which InitializeOpStruct
// does not know).
using System;

namespace EngineStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            CommandLine cmd;
            try
            {
                cmd = CommandLine.Parse(args);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("engine stand-in: cannot read the command: " + ex.Message);
                return 1;
            }
            using (Output output = new Output(cmd.Get("--o"), cmd.Get("--e")))
            {
                try
                {
                    return new Engine(cmd, output).Run();
                }
                catch (Exception ex)
                {
                    output.Error("engine stand-in: " + ex.Message);
                    return 1;
                }
            }
        }
    }
}
