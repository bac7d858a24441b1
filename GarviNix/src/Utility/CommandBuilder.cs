/*
 * Serializes the parameters held in one GlobalType.StructParams into a single Command XML string.
 * The object only stores the parameters; all the work happens in ToString.
 */
using System.Web;

namespace GarviNix.Utility
{
    /// <summary>
    /// Provides a means of building the command XML string
    /// </summary>
    public class CommandBuilder
    {
        /// <summary>
        /// Captured once in the constructor and read by ToString on every call.
        /// </summary>
        private GlobalType.StructParams structParam;

        /// <summary>
        /// Constructor for the command builder
        /// </summary>
        /// <param name="structure">structure</param>
        public CommandBuilder(GlobalType.StructParams structure)
        {
            structParam = structure;
        }

        /// <summary>
        /// Converts the parameters to the command XML string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Placeholders {0} to {39} map by position to the arguments after the format string,
            // so a new element needs a new argument at the matching index. Literal braces in this
            // format string would have to be written as '{{' and '}}'. String values go through
            // HttpUtility.HtmlEncode, which escapes characters such as '&', '<' and '"', so a path
            // 'A&B' becomes 'A&amp;B' and the element text stays well-formed XML. Values passed
            // without encoding, such as nRetryCnt, bProxy and nAppID, are written with their own
            // ToString; a bool, for example, appears as 'True' or 'False'.
            return string.Format("<?xml version=\"1.0\" encoding=\"utf-8\"?><Command><UserName>{0}</UserName><Password>{1}</Password><PvtKey>{2}</PvtKey><SourcePath>{3}</SourcePath><Destination>{4}</Destination><RetryCount>{5}</RetryCount><CLUTempPath>{6}</CLUTempPath><Optype>{7}</Optype><OpName>{8}</OpName><bProxy>{9}</bProxy><CLUCloseFile>{10}</CLUCloseFile><AppDataPath>{11}</AppDataPath><ExePath>{12}</ExePath><VSSTemp>{13}</VSSTemp><BWFile>{14}</BWFile><AppID>{15}</AppID><PortablePath>{16}</PortablePath><SessionFile>{17}</SessionFile><RSync>{18}</RSync><RSyncEncStorage>{19}</RSyncEncStorage><PortNum>{20}</PortNum><BksetFile>{21}</BksetFile><CuttoffTime>{22}</CuttoffTime><RestoreVersion>{23}</RestoreVersion><IsLocalBackup>{24}</IsLocalBackup><ProfileUser>{25}</ProfileUser><NoMirrorTrf>{26}</NoMirrorTrf><IsOrgLocRestore>{27}</IsOrgLocRestore><BkpSetName>{28}</BkpSetName><deviceId>{29}</deviceId><isTrashRestore>{30}</isTrashRestore><IsDedupServer>{31}</IsDedupServer><IsDedupUser>{32}</IsDedupUser><DeviceName>{33}</DeviceName><IsMappedDriveBackup>{34}</IsMappedDriveBackup><IsSnapshotRestore>{35}</IsSnapshotRestore><SnapshotStartDate>{36}</SnapshotStartDate><SnapshotEndDate>{37}</SnapshotEndDate><IsImpersonationRequired>{38}</IsImpersonationRequired><IsMultiEngine>{39}</IsMultiEngine></Command>", HttpUtility.HtmlEncode(structParam.sUsername), HttpUtility.HtmlEncode(structParam.sPassword), HttpUtility.HtmlEncode(structParam.sPvtKey), HttpUtility.HtmlEncode(structParam.sSourcePath), HttpUtility.HtmlEncode(structParam.sDestination), structParam.nRetryCnt, HttpUtility.HtmlEncode(structParam.sCLUTempPath), HttpUtility.HtmlEncode(structParam.sOpType), HttpUtility.HtmlEncode(structParam.OpName), structParam.bProxy, HttpUtility.HtmlEncode(structParam.sCLUCloseFile), HttpUtility.HtmlEncode(structParam.sAppDataPath), HttpUtility.HtmlEncode(structParam.sExePath), HttpUtility.HtmlEncode(structParam.sVSSTemp), HttpUtility.HtmlEncode(structParam.sBWFile), structParam.nAppID, HttpUtility.HtmlEncode(structParam.sPortablePath), HttpUtility.HtmlEncode(structParam.sSessionFile), structParam.bRsync, structParam.bRsyncEncStorage, HttpUtility.HtmlEncode(structParam.sPortNum), HttpUtility.HtmlEncode(structParam.sBksetFile), HttpUtility.HtmlEncode(structParam.sCuttoffTime), HttpUtility.HtmlEncode(structParam.sRestoreVersion), structParam.bIsLocalBackup, HttpUtility.HtmlEncode(structParam.sProfileUser), structParam.bNoMirrorTrf, structParam.org_loc_restore, HttpUtility.HtmlEncode(structParam.sBksetName), structParam.deviceId, structParam.isTrashRestore, HttpUtility.HtmlEncode(structParam.IsDedupServer), HttpUtility.HtmlEncode(structParam.IsDedupUser), HttpUtility.HtmlEncode(structParam.DeviceName), structParam.IsMappedDriveBackup, structParam.IsSnapshotRestore, structParam.StartDate, structParam.EndDate, structParam.IsImpersonationRequired, structParam.bMultiEngine);
        }
    }
}
