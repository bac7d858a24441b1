/*
 * Shows a borderless dialog in which the user browses network servers, their shares and folders
 * (and .img files when file browsing) in a tree, and hands back the chosen path. Root nodes come
 * from DrawTree or DrawNetworkTree, each with a placeholder child so it can be expanded. Expanding
 * a node runs GetSubDirsAndFiles, which for a root pings the host, finds credentials in the
 * MapIMDet.txt lines, the static NetworkPathForBrowser lists or a CredentialsForNetworkPath
 * prompt, then fills children through ifResultTrue (shares) or getD (folders and files). Static
 * members carry results from one expansion, and one dialog, to the next. Select looks up
 * credentials for the chosen path, rewrites MapIMDet.txt through SaveMapDetails and closes with
 * OK, after which SelectedFolder returns the path.
 */
using GarviNix.AppResource;
using GarviNix.Utility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using UserControls;

namespace Backup.Controls
{
    public partial class NetworkView : RoundEdgedForm
    {
        /// <summary>
        /// Static list of each distinct connection UNC (strNewUNC) recorded after a connection;
        /// every add here is guarded by Contains, so a value appears once and outlives the dialog.
        /// </summary>
        public static List<string> NewUNCList = new List<string>();
        /// <summary>
        /// Static map from the server path the user expanded (strUserEnteredPath, for example
        /// \\srv) to the UNC the connection produced (strNewUNC). It is checked before
        /// CheckNetUseCommand is tried, and the prefix search before getD uses it to rewrite node
        /// paths. Every add here is guarded by ContainsKey, so the first value stored for a key is
        /// the one kept.
        /// </summary>
        public static Dictionary<string, string> allUNCPaths = new Dictionary<string, string>();
        /// <summary>
        /// Win32 message for a left press in the non-client area, sent with the HTCAPTION hit-test
        /// value below so Windows treats a press anywhere on the form as a press on a title bar and
        /// lets the user drag this borderless window.
        /// </summary>
        private const int WM_NCLBUTTONDOWN = 0xA1;
        private const int HTCAPTION = 0x2;

        /// <summary>
        /// Mouse capture is released before the caption message is sent, so the window manager can
        /// take over the drag.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern Boolean ReleaseCapture();
        /// <summary>
        /// Used synchronously with WM_NCLBUTTONDOWN and HTCAPTION in NetworkView_MouseDown.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        /// <summary>
        /// Stores the UNC path of the Server with which a connection is establised
        /// </summary>
        public static String serverName { get; set; }

        /// <summary>
        /// Username and Password entered by the user to establish a connection with a remote computer
        /// </summary>
        public static String usrNme { get; set; }
        /// <summary>
        /// Set from the drive field of the validatedServersStruct whose UNC matched during a
        /// credential lookup; entries built in this file carry either "Network" or "IP".
        /// </summary>
        public static String driveType { get; set; }
        /// <summary>
        /// Password paired with usrNme. It is filled from MapIMDet.txt after Util.DecryptPwd, from
        /// a matching validatedServersStruct, or from the credentials prompt; SaveMapDetails passes
        /// it through Util.EncryptPwd before writing.
        /// </summary>
        public static String paswrd { get; set; }

        /// <summary>
        /// Returns the full path of the selected folder
        /// </summary>
        public String SelectedFolder
        {
            // The value comes from the static folder, which btnSelect_Click sets to \\ plus the
            // selected node path just before closing with OK; treeView1_BeforeExpand also sets it
            // while browsing.
            get
            {
                // Before any select or expansion has set folder it is null, and reading FullName
                // throws NullReferenceException.
                return folder.FullName;
            }
        }
        
        /// <summary>
        /// UNC from the latest connection, whether taken from allUNCPaths, CheckNetUseCommand or
        /// the prompt. ifResultTrue strips its first two characters and enumerates shares on the
        /// rest, so it must have at least two characters, normally a leading \\.
        /// </summary>
        public static String strNewUNC { get; set; }
        /// <summary>
        /// Key used for allUNCPaths; each connection branch sets it to serverName before the lookup
        /// or the add.
        /// </summary>
        public static String strUserEnteredPath { get; set; }       
        /// <summary>
        /// When true, getD also lists *.img files and Select is enabled only for names ending in
        /// .img; otherwise only folders are listed.
        /// </summary>
        bool isFileBrowse = false;
        /// <summary>
        /// Created in the constructor; every MapIMDet.txt and MapTrmn.txt path is built from its
        /// APPDATA_PATH, and it also does tracing, file reads and writes and the net use check.
        /// </summary>
        Util objUtil;

        /// <summary>
        /// Static, so the folder from the last select or expansion is shared by all instances and
        /// is what SelectedFolder reports.
        /// </summary>
        public static DirectoryInfo folder;
        /// <summary>
        /// Node most recently accepted by GetSubDirsAndFiles. ifResultTrue adds share nodes under
        /// it, so it has to be set before ifResultTrue runs, including when ifResultTrue runs on
        /// the worker thread.
        /// </summary>
        public static TreeNode currenttds;
        bool isExpanding = false;
        /// <summary>
        /// Cleared by GetSubDirsAndFiles when the node must not open (path over 200 characters,
        /// failed ping, cancelled prompt); treeView1_BeforeExpand reads it right after that call,
        /// cancels the expansion and sets it back to true.
        /// </summary>
        bool expand = true;
        /// <summary>
        /// When true, an already-known server is listed by rewriting the node path through
        /// allUNCPaths and calling getD, instead of the net use check followed by share
        /// enumeration.
        /// </summary>
        bool isIPPath = false;
        /// <summary>
        /// Resource value naming the folder under APPDATA_PATH that holds MapTrmn.txt and the
        /// per-user folders containing MapIMDet.txt.
        /// </summary>
        string IBCOMMON = string.Empty;
        /// <summary>
        /// Looked up in the constructor; IBWINIDRIVEINI and ELMERAIDRIVE are the values handed to
        /// ReadUserProfile.
        /// </summary>
        string IBWINIDRIVEINI = string.Empty, ELMERAIDRIVE = string.Empty, IBWINSERVERINI = string.Empty;
        /// <summary>
        /// Filled by ReadUserProfile from its "username" value; it forms one folder level of every
        /// MapIMDet.txt path, APPDATA_PATH + IBCOMMON + \sTempUserName\ + current user +
        /// \MapIMDet.txt.
        /// </summary>
        string sTempUserName = string.Empty;
        /// <summary>
        /// isfilebrowse chooses whether .img files are listed and required for Select; isIP chooses
        /// the path-rewriting branch for known servers. Both are stored before InitializeComponent,
        /// and the Util instance and resource values are ready before any tree method is called.
        /// </summary>
        public NetworkView(bool isfilebrowse,bool isIP)
        {
            isIPPath = isIP;
            isFileBrowse = isfilebrowse;
            InitializeComponent();

            // Util is built from the local path and the application's startup folder; its
            // APPDATA_PATH is the base of all file paths in this class.
            objUtil = new Util(Util.GetLocalPath(), Application.StartupPath);
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
            IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");

            // Any MapTrmn.txt left in the IBCOMMON folder is deleted each time a view is
            // constructed.
            if (File.Exists(objUtil.APPDATA_PATH + IBCOMMON + "\\MapTrmn.txt"))
            {
                File.Delete(objUtil.APPDATA_PATH + IBCOMMON + "\\MapTrmn.txt");
            }
            // sTempUserName is filled by ref here, before any MapIMDet.txt path is built, because
            // every such path includes it.
            objUtil.ReadUserProfile(objUtil.APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "username", ref sTempUserName);

        }

        /// <summary>
        /// Draws the Tree with the nodes given as arguments
        /// </summary>
        /// <param name="nodes">List of node names to add to the Root Node in the Tree</param>
        public void DrawTree(List<string> nodes)
        {
            // Adds one root node per name. Each gets a placeholder child so the tree shows an
            // expand button; GetSubDirsAndFiles clears that child before adding real ones. A
            // failure on one name is swallowed and the loop moves on, and Select stays disabled
            // until a node is chosen.
            try
            {
                foreach (string dirSelected in nodes)
                {
                    try
                    {
                        // The image indexes 2 given here are replaced by 0 just below, so roots
                        // show the first image of imageList1.
                        TreeNode treenode = new TreeNode(dirSelected, 2, 2);
                        treenode.Nodes.Add("Network");
                        treenode.ImageIndex = 0;
                        treenode.SelectedImageIndex = 0;
                        // Nodes are added through Invoke when the caller is off the UI thread,
                        // because the tree may only be changed on the thread that created it.
                        if (treeView1.InvokeRequired)
                        {
                            treeView1.Invoke((MethodInvoker)delegate
                           {
                               treeView1.Nodes.Add(treenode);
                           });
                        }
                        else
                        {
                            treeView1.Nodes.Add(treenode);
                        }
                       
                    }
                    catch { }                   
                }
                // No node is selected after drawing, so Select starts disabled;
                // treeView1_AfterSelect enables it later.
                btnSelect.Enabled = false;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in NetworkView.DrawTree: " + ex.ToString());
            }
        }


        /// <summary>
        /// Draws the Tree with the Network Node as the root
        /// </summary>
        /// <param name="serverName">UNC path of the Server with which a connection is established</param>
        public void DrawNetworkTree(String serverName)
        {
            // Adds a single root for the given server with a placeholder child named "Folder", so
            // the node can be expanded and filled by GetSubDirsAndFiles.
            try
            {
                TreeNode treeNode = new TreeNode(serverName);
                treeNode.ImageIndex = 0;
                treeNode.SelectedImageIndex = 0;
                if (treeView1.InvokeRequired)
                {
                    // Off the UI thread the add, the placeholder and the refresh all run together
                    // inside one Invoke, in the same order as the direct branch.
                    treeView1.Invoke((MethodInvoker)delegate
                   {
                       treeView1.Nodes.Add(treeNode);
                       treeNode.Nodes.Add("Folder");
                       treeView1.Refresh();
                   });
                }
                else
                {
                    treeView1.Nodes.Add(treeNode);
                    treeNode.Nodes.Add("Folder");
                    treeView1.Refresh();
                }
                // Select stays disabled because a root server node is not a valid choice in folder
                // mode.
                btnSelect.Enabled = false;

            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in NetworkView.DrawNetworkTree: " + ex.ToString());
            }
        }

        /// <summary>
        /// Closes this instance of the Network View and passes the DirInfo to the main form
        /// </summary>
        /// <param name="sender">Instance of the Select Button</param>
        /// <param name="e">Event Arguments</param>
        private void btnSelect_Click(object sender, EventArgs e)
        {
            // Builds the UNC from the selected node and closes with OK. Example: node path
            // srv\share\dir becomes \\srv\share\dir. Any exception, such as no node being
            // selected, is caught silently and the dialog stays open.
            try
            {
                String nodepath = treeView1.SelectedNode.FullPath;

                nodepath = @"\\" + nodepath;

                // More than 200 characters: the path is traced, the user is told, and the dialog
                // stays open without saving anything.
                if (nodepath.Length > 200)
                {
                    objUtil.Write_Trace("The path is too long. The fully qualified path name is longer than 200.Select path: " + nodepath);
                    MessageBoxForm.Show("The path is too long.");
                    return;
                }

                // Sets usrNme and paswrd from the first MapIMDet.txt entry matching this path;
                // when none matches they keep the values of an earlier lookup.
                ReadFileMApIMDet(nodepath);

                // Stored in the static folder so SelectedFolder can return it after the dialog
                // closes.
                folder = new DirectoryInfo(nodepath);
                string sTmpusrNme = usrNme;
                string sTmppaswrd = paswrd;

                // Writes the chosen path with the current credentials as the active "*" entry at
                // the top of MapIMDet.txt before the dialog result is set.
                SaveMapDetails(nodepath, sTmpusrNme, sTmppaswrd, "Network");
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Reads MapIMDet.txt for the current user and stops at the first entry matching
        /// serverName, setting usrNme and paswrd (after Util.DecryptPwd). Entries with drive "*" or
        /// "\" match on host name only; entries with drive "\\" match when their unc contains
        /// serverName. If the file does not exist nothing changes; a parse error is not caught here
        /// and reaches the caller.
        /// </summary>
        public void ReadFileMApIMDet(string serverName)
        {
            String strMapDriveInfo = string.Empty;
            string strUser = Util.CurrentUser(objUtil.APPDATA_PATH);

            if (File.Exists(objUtil.APPDATA_PATH + IBCOMMON + "\\" + sTempUserName + "\\" + strUser + "\\MapIMDet.txt") == true)
            {
                objUtil.Read_File(objUtil.APPDATA_PATH + IBCOMMON + "\\" + sTempUserName + "\\" + strUser + "\\", "MapIMDet.txt", ref strMapDriveInfo);

                // Splitting on both CR and LF and dropping empty entries gives one element per
                // line, so a CRLF ending leaves no blank pieces.
                string[] split = strMapDriveInfo.Split(new Char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

                //Reading the txt file containing the path string
                foreach (string s in split)
                {
                    if (s.Contains("drive"))
                    {
                        // Each line is parsed as a standalone XML element; Read moves onto that
                        // element so GetAttribute can read its attributes. A line containing
                        // "drive" without a drive attribute makes GetAttribute return null, and
                        // Trim then throws.
                        XmlReader objXmlReader1 = XmlReader.Create(new StringReader(s));
                        objXmlReader1.Read();

                        if (objXmlReader1.GetAttribute("drive").Trim() == "*" || objXmlReader1.GetAttribute("drive").Trim() == @"\")
                        {
                            // Reduces the stored UNC to \\host. Example: \\srv\share\dir,
                            // Substring(2) gives srv\share\dir, cut at the first backslash gives
                            // srv, and the result is \\srv. Fewer than two characters makes
                            // Substring throw.
                            string strUNC1 = objXmlReader1.GetAttribute("unc").Trim();
                            strUNC1 = strUNC1.Substring(2);
                            if (strUNC1.Contains("\\"))
                            {
                                strUNC1 = strUNC1.Substring(0, strUNC1.IndexOf("\\"));
                            }
                            strUNC1 = "\\\\" + strUNC1;

                            // The host of serverName must equal this host, so \\host matches a
                            // serverName of \\host\share but not \\hostB.
                            string sHost = serverName.TrimStart('\\');
                            if (sHost.Contains("\\"))
                            {
                                sHost = sHost.Substring(0, sHost.IndexOf("\\"));
                            }
                            // Example: entry \\srv against serverName \\srv\share\dir gives host
                            // srv on both sides, so credentials are taken; against \\srvB they
                            // differ and the search goes on.
                            if (strUNC1 == "\\\\" + sHost)
                            {
                                usrNme = objXmlReader1.GetAttribute("username");
                                paswrd = objXmlReader1.GetAttribute("password");
                                paswrd = Util.DecryptPwd(paswrd);
                                break;
                            }


                        }
                        else if (objXmlReader1.GetAttribute("drive").Trim() == "\\\\" && objXmlReader1.GetAttribute("unc").Trim().Contains(serverName))
                        {
                            usrNme = objXmlReader1.GetAttribute("username");
                            paswrd = objXmlReader1.GetAttribute("password");
                            paswrd = Util.DecryptPwd(paswrd);
                            break;
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Presents the Credentials Prompt Form to the user to enter Username and Password
        /// </summary>
        /// <param name="sender">Instance of the Tree View</param>
        /// <param name="e">Event Arguments</param>
        private void treeView1_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            // Children are fetched synchronously before the node opens, with a wait cursor shown
            // meanwhile. If GetSubDirsAndFiles cleared expand, the node is collapsed, the
            // expansion cancelled and the flag reset so the next attempt is allowed. Afterwards
            // folder is updated from the node path.
            try
            {                
                this.Cursor = Cursors.WaitCursor;
                GetSubDirsAndFiles(e.Node);
                this.Cursor = Cursors.Default;
                if (!expand)
                {
                    e.Node.Collapse();
                    expand = true;
                    e.Cancel = true;
                }

                if (e.Node.FullPath.Length > 200)
                {
                    objUtil.Write_Trace("Path length is too long." + e.Node.FullPath);
                }
                else if (e.Node.FullPath.Length > 12)
                {
                    // Paths longer than 12 characters drop everything up to and including the
                    // first backslash. Example: srv\share\docs (14 characters) becomes share\docs,
                    // while srv\share (9 characters) is used whole below.
                    folder = new DirectoryInfo(e.Node.FullPath.Substring(e.Node.FullPath.IndexOf('\\') + 1));
                }
                else
                {
                    folder = new DirectoryInfo(e.Node.FullPath);
                }
                isExpanding = false;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in NetworkView.treeView1_BeforeExpand: " + ex.ToString());
            }

        }

        /// <summary>
        /// Path of the last selected node, in \\ form when it came from the My Computer\Network
        /// branch; treeView1_AfterSelect tests it for .img in file-browse mode.
        /// </summary>
        protected String FileName { get; set; }

        /// <summary>
        /// Show/enable or hide/disable Select button based on whether a file or folder is selected
        /// </summary>
        /// <param name="sender">Instance of the Tree View</param>
        /// <param name="e">Event Arguments</param>
        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Records FileName from the new selection and then enables or disables Select. Any
            // exception, for example FileName still null in file-browse mode, is traced and leaves
            // the button as it was.
            try
            {
                // A path under the My Computer\Network node is turned into a UNC. Example: My
                // Computer\Network\\\srv\share\a.img leaves srv\share\a.img after the marker, and
                // FileName becomes \\srv\share\a.img.
                if (e.Node != null && !string.IsNullOrEmpty(e.Node.FullPath) && e.Node.FullPath.Contains(@"My Computer\Network\\\"))
                {
                    string identifier = @"My Computer\Network\\\";
                    string temp1 = e.Node.FullPath.Substring(e.Node.FullPath.IndexOf(identifier) + identifier.Length);
                    // If the text after the marker has no backslash, IndexOf returns -1, Substring
                    // throws, and the catch leaves FileName unchanged.
                    temp1 = @"\\" + temp1.Substring(0, temp1.IndexOf(@"\"));
                    string temp2 = @"\\" + e.Node.FullPath.Substring(e.Node.FullPath.IndexOf(identifier) + identifier.Length);
                    FileName = temp2;
                }
                else if (e.Node != null && !String.IsNullOrEmpty(e.Node.FullPath))
                {
                    FileName = e.Node.FullPath;
                }

                // In file-browse mode only a name ending in .img, compared without regard to case,
                // enables Select. In folder mode any node except a root server node does.
                if (isFileBrowse)
                {
                    if (FileName.EndsWith(".img", StringComparison.OrdinalIgnoreCase))
                    {
                        btnSelect.Enabled = true;
                    }
                    else
                    {
                        btnSelect.Enabled = false;
                    }
                }
                else
                {
                    // A node with no parent is a server root, so Select stays off until a share or
                    // folder beneath it is chosen.
                    if (treeView1.SelectedNode.Parent == null)
                    {
                        btnSelect.Enabled = false;
                    }
                    else
                    {
                        btnSelect.Enabled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in NetworkView.treeView1_AfterSelect: " + ex.ToString());
            }

        }

        /// <summary>
        /// Communicates with the corresponding node in the tree view and displays the Sub-directories and files present within the corresponding directory
        /// </summary>
        /// <param name="treenode">Current folder node to be expanded</param>
        private void GetSubDirsAndFiles(Object treenode)
        {
            // Fills the children of a node and, for a root, connects to its server first. A call
            // from another thread is re-sent to the UI thread through Invoke, which waits until it
            // finishes. Roots split into three cases: server not yet in validatedServers, found
            // after MapIMDet.txt is loaded, and already validated. Deeper nodes only rewrite their
            // path through allUNCPaths and call getD. Exceptions are traced and the node keeps
            // whatever children it had at that point.
            if (this.InvokeRequired)
            {
                this.Invoke(new DataReceiveHandler1(GetSubDirsAndFiles), new object[] { treenode });
                return;
            }
            try
            {
                TreeNode parentNode = null;

                // Anything that is not a TreeNode is ignored.
                if (treenode is TreeNode)
                {
                    parentNode = treenode as TreeNode;
                }
                else
                {
                    return;
                }
                // A node whose Tag is the boolean true is not refilled.
                if (parentNode.Tag != null && parentNode.Tag is bool && (bool)parentNode.Tag)
                {
                    return;
                }

                // The limit is checked before any connection work, so a node path over 200
                // characters never reaches the server; expand is cleared so BeforeExpand cancels
                // the expansion.
                if (parentNode.FullPath.Length > 200)
                {
                    expand = false;
                    objUtil.Write_Trace("Path length is too long. The fully qualified file name must be less than 200 characters. Node: " + parentNode.FullPath);
                    MessageBoxForm.Show("The path is too long.");
                    return;
                }

                // Both values are static: serverName is used by the branches below and by worker
                // threads, and currenttds is where ifResultTrue adds shares.
                serverName = parentNode.Text;               
                currenttds = parentNode;
                
                if (parentNode.Parent == null)
                {
                    // Normalises the root text. Example: text srv gives serverName \\srv and sPath
                    // srv; text \\srv\share gives serverName \\srv\share and sPath srv.
                    string sPath= serverName;

                    if(!serverName.StartsWith(@"\\"))
                        serverName = @"\\" + serverName;

                    if (sPath.StartsWith(@"\\"))
                        sPath = sPath.Substring(2);

                    if (sPath.Contains("\\"))
                        sPath = sPath.Substring(0, sPath.IndexOf(@"\"));

                    NetworkPathForBrowser objNBrowser  =new NetworkPathForBrowser();
                    // The bare host is pinged first; on failure the user is told and expand is
                    // cleared, so no credentials are looked up or prompted for.
                    if(! objNBrowser.PingDrive(sPath))
                    {
                        MessageBoxForm.Show("Could not connect to the selected path: "+sPath);
                        expand = false;
                        return;
                    }

                    // First contact with this server: every credential entry in MapIMDet.txt is
                    // loaded into validatedServers and vs before searching for this server.
                    if (!NetworkPathForBrowser.validatedServers.Contains(serverName))
                    {
                        string tmpusrNme = string.Empty;
                        string tmppaswrd = string.Empty;
                        List<String> lstNetresult = new List<string>();
                        string strNewUNC1 = string.Empty;

                        //Reading the path string from MapIMDet.txt file
                        String strMapDriveInfo = string.Empty;
                        string strUser = Util.CurrentUser(objUtil.APPDATA_PATH);
                        if (File.Exists(objUtil.APPDATA_PATH + IBCOMMON + "\\" + sTempUserName + "\\" + strUser + "\\MapIMDet.txt") == true)
                        {
                            objUtil.Read_File(objUtil.APPDATA_PATH + IBCOMMON + "\\" + sTempUserName + "\\" + strUser + "\\", "MapIMDet.txt", ref strMapDriveInfo);

                            string[] split = strMapDriveInfo.Split(new Char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);


                            //Reading the txt file containing the path string
                            foreach (string s in split)
                            {
                                if (s.Contains("drive"))
                                {
                                    XmlReader objXmlReader1 = XmlReader.Create(new StringReader(s));
                                    objXmlReader1.Read();

                                    // Entries with drive "*" or "\" are stored under their host
                                    // only, \\host, with type "Network". Entries go into vs
                                    // whether or not the same UNC is already there, so later
                                    // searches take the first match.
                                    if (objXmlReader1.GetAttribute("drive").Trim() == "*" || objXmlReader1.GetAttribute("drive").Trim() == @"\")
                                    {
                                        string strUNC1 = objXmlReader1.GetAttribute("unc").Trim();
                                        strUNC1 = strUNC1.Substring(2);
                                        if (strUNC1.Contains("\\"))
                                        {
                                            strUNC1 = strUNC1.Substring(0, strUNC1.IndexOf("\\"));
                                        }

                                        strUNC1 = "\\\\" + strUNC1;
                                        tmpusrNme = objXmlReader1.GetAttribute("username").Trim();
                                        tmppaswrd = objXmlReader1.GetAttribute("password").Trim();
                                        tmppaswrd = Util.DecryptPwd(tmppaswrd);
                                        if (!NetworkPathForBrowser.validatedServers.Contains(strUNC1))
                                        {
                                            NetworkPathForBrowser.validatedServers.Add(strUNC1);
                                        }
                                        NetworkPathForBrowser.validatedServersStruct tmpvs = new NetworkPathForBrowser.validatedServersStruct(strUNC1, tmpusrNme, tmppaswrd, "Network");
                                        NetworkPathForBrowser.vs.Add(tmpvs);
                                    }
                                    else if (objXmlReader1.GetAttribute("drive").Trim() == @"\\")
                                    {
                                        string strUNC1 = objXmlReader1.GetAttribute("unc").Trim();
                                        tmpusrNme = objXmlReader1.GetAttribute("username").Trim();
                                        tmppaswrd = objXmlReader1.GetAttribute("password").Trim();
                                        tmppaswrd = Util.DecryptPwd(tmppaswrd);

                                        if (!NetworkPathForBrowser.validatedServers.Contains(strUNC1))
                                        {
                                            NetworkPathForBrowser.validatedServers.Add(strUNC1);
                                        }
                                        NetworkPathForBrowser.validatedServersStruct tmpvs = new NetworkPathForBrowser.validatedServersStruct(strUNC1, tmpusrNme, tmppaswrd, "IP");
                                        NetworkPathForBrowser.vs.Add(tmpvs);
                                    }

                                }
                            }
                        }
                        // The server is still not known as an exact UNC after loading the file, so
                        // vs is searched for an entry on the same host.
                        if (!NetworkPathForBrowser.validatedServers.Contains(serverName))
                        {
                            bool IsavailInStruct = false;
                            foreach (NetworkPathForBrowser.validatedServersStruct vs in NetworkPathForBrowser.vs)
                            {
                                // Example: vs.UNC \\srv\share becomes \\srv, which matches
                                // serverName \\srv but not \\srv\share.
                                string sTempUNC = vs.UNC.Substring(2);

                                if (sTempUNC.Contains("\\"))
                                {
                                    sTempUNC = sTempUNC.Substring(0, sTempUNC.IndexOf(@"\"));
                                }
                                sTempUNC = @"\\" + sTempUNC;
                                if (sTempUNC == serverName)
                                {
                                    usrNme = vs.userName;
                                    paswrd = vs.password;
                                    driveType = vs.drive;
                                    IsavailInStruct = true;
                                    break;
                                }
                            }
                            // No stored credentials for this host, so the user is prompted;
                            // cancelling clears expand and the node does not open.
                            if (!IsavailInStruct)
                            {
                                CredentialsForNetworkPath CJob = new CredentialsForNetworkPath(serverName);
                                if (CJob.ShowDialog() == DialogResult.OK)
                                {
                                    // BeginUpdate stops redrawing while the placeholder is removed
                                    // and shares are added; EndUpdate below redraws once.
                                    treeView1.BeginUpdate();
                                    if (treeView1.InvokeRequired)
                                    {
                                        this.treeView1.Invoke((MethodInvoker)delegate
                                        {
                                            parentNode.Nodes.Clear();
                                        });
                                    }
                                    else
                                    {
                                        parentNode.Nodes.Clear();
                                    }
                                    // The worker copies the prompt's results into the statics,
                                    // records the server mapping, marks the server validated,
                                    // saves the entry to MapIMDet.txt, adds it to vs and lists the
                                    // shares. ifResultTrue adds nodes through Invoke, which waits
                                    // for the UI thread.
                                    Thread t = new Thread(new ThreadStart(() =>
                                    {
                                        strNewUNC = CredentialsForNetworkPath.strNewUNC;                                        
                                        strUserEnteredPath = serverName;
                                        if (!allUNCPaths.ContainsKey(strUserEnteredPath))
                                        {
                                            allUNCPaths.Add(strUserEnteredPath, strNewUNC);
                                        }
                                        
                                        NetworkPathForBrowser.validatedServers.Add(serverName);
                                        if (!NewUNCList.Contains(strNewUNC))
                                        {
                                            NewUNCList.Add(strNewUNC);
                                        }
                                        usrNme = CredentialsForNetworkPath.strUsername;
                                        paswrd = CredentialsForNetworkPath.strPassword;
                                        NetworkPathForBrowser.validatedServersStruct tmpvs = new NetworkPathForBrowser.validatedServersStruct(serverName, usrNme, paswrd, "Network");

                                        SaveMapDetails(serverName, usrNme, paswrd, "Network");
                                        NetworkPathForBrowser.vs.Add(tmpvs);
                                        ifResultTrue();

                                    }));
                                    t.Start();
                                    // The UI thread waits here instead of calling Join: DoEvents
                                    // processes pending messages, including the worker's Invoke
                                    // calls, each second. Blocking without pumping would leave
                                    // those Invoke calls waiting forever.
                                    while (t.IsAlive)
                                    {
                                        Thread.Sleep(1000);
                                        Application.DoEvents();
                                    }
                                    treeView1.EndUpdate();
                                }
                                else
                                {
                                    expand = false;
                                }
                            }
                            else
                            {
                                // Stored credentials were found for this host, so a connection is
                                // tried with them unless the IP-path mode is on.
                                if (!isIPPath)
                                {
                                    bool IsNetuseresultTrue = false;
                                    strUserEnteredPath = serverName;
                                    // A server already in allUNCPaths is taken as connected and
                                    // reuses its stored UNC; only otherwise does
                                    // CheckNetUseCommand run, filling strNewUNC1 and lstNetresult
                                    // by ref.
                                    if (allUNCPaths.ContainsKey(strUserEnteredPath))
                                    {
                                        allUNCPaths.TryGetValue(strUserEnteredPath, out strNewUNC1);
                                        IsNetuseresultTrue = true;
                                    }
                                    else
                                    {
                                        IsNetuseresultTrue = objUtil.CheckNetUseCommand(serverName, usrNme, paswrd, ref lstNetresult, ref strNewUNC1, "");
                                    }
                                    if (IsNetuseresultTrue)
                                    {
                                        treeView1.BeginUpdate();
                                        if (treeView1.InvokeRequired)
                                        {
                                            this.treeView1.Invoke((MethodInvoker)delegate
                                            {
                                                parentNode.Nodes.Clear();
                                            });
                                        }
                                        else
                                        {
                                            parentNode.Nodes.Clear();
                                        }
                                        // The connection UNC is shared with objUtil and made
                                        // current, so ifResultTrue enumerates shares on it.
                                        objUtil.newPathUNC = strNewUNC1;
                                        strNewUNC = strNewUNC1;
                                        if (!NewUNCList.Contains(strNewUNC))
                                        {
                                            NewUNCList.Add(strNewUNC);
                                        }
                                        if (!allUNCPaths.ContainsKey(strUserEnteredPath))
                                        {
                                            allUNCPaths.Add(strUserEnteredPath, strNewUNC);
                                        }
                                        objUtil.Write_Trace("Connected to the server: " + serverName);

                                        ifResultTrue();

                                        treeView1.EndUpdate();
                                    }
                                    else
                                    {
                                        // The stored credentials failed, so new ones are asked
                                        // for.
                                        objUtil.Write_Trace("Could not connect to server: " + serverName + ". Enter credentials");
                                        //Credentials Prompt to be opened when the connection could not be established.
                                        CredentialsForNetworkPath CJob = new CredentialsForNetworkPath(serverName);
                                        if (CJob.ShowDialog() == DialogResult.OK)
                                        {
                                            treeView1.BeginUpdate();
                                            if (treeView1.InvokeRequired)
                                            {
                                                this.treeView1.Invoke((MethodInvoker)delegate
                                                {
                                                    parentNode.Nodes.Clear();
                                                });
                                            }
                                            else
                                            {
                                                parentNode.Nodes.Clear();
                                            }
                                            Thread t = new Thread(new ThreadStart(() =>
                                            {

                                                strNewUNC = CredentialsForNetworkPath.strNewUNC;                                             
                                                strUserEnteredPath = serverName;
                                                if (!NewUNCList.Contains(strNewUNC))
                                                {
                                                    NewUNCList.Add(strNewUNC);
                                                }
                                                if (!allUNCPaths.ContainsKey(strUserEnteredPath))
                                                {
                                                    allUNCPaths.Add(strUserEnteredPath, strNewUNC);
                                                }
                                                usrNme = CredentialsForNetworkPath.strUsername;
                                                paswrd = CredentialsForNetworkPath.strPassword;

                                                // The server is dropped from validatedServers during
                                                // the save and reload, then added back.
                                                // GetFreshDetailsFromMapIm clears vs and rebuilds it
                                                // from the "*" and "\" lines only, so "\\" entries
                                                // loaded earlier leave vs.
                                                NetworkPathForBrowser.validatedServers.Remove(serverName);
                                                SaveMapDetails(serverName, usrNme, paswrd, "Network");
                                                GetFreshDetailsFromMapIm();
                                                NetworkPathForBrowser.validatedServers.Add(serverName);
                                                ifResultTrue();
                                            }));
                                            t.Start();
                                            while (t.IsAlive)
                                            {
                                                Thread.Sleep(1000);
                                                Application.DoEvents();
                                            }
                                            treeView1.EndUpdate();
                                        }
                                        else
                                        {
                                            expand = false;
                                            return;
                                        }
                                    }
                                }
                                else
                                {
                                    // IP-path mode: the node path is rewritten through allUNCPaths
                                    // and listed directly with getD.
                                    treeView1.BeginUpdate();
                                    if (treeView1.InvokeRequired)
                                    {
                                        this.treeView1.Invoke((MethodInvoker)delegate
                                        {
                                            parentNode.Nodes.Clear();
                                        });
                                    }
                                    else
                                    {
                                        parentNode.Nodes.Clear();
                                    }
                                    string ab = parentNode.FullPath;
                                    String bc = ab;
                                    String sNew = ab;
                                    String checkAlrdyExisting = string.Empty;
                                    // Looks up the full path first, then ever shorter prefixes,
                                    // cutting at the last backslash each time; the loop ends once
                                    // a prefix matches or no backslash is left. Example:
                                    // \\srv\share with {\\srv → \\srv2} misses on \\srv\share,
                                    // then matches \\srv, giving bc \\srv and sNew \\srv2. With no
                                    // match bc equals the whole path and the Replace below changes
                                    // nothing.
                                    if (allUNCPaths.TryGetValue(bc, out checkAlrdyExisting))
                                    {
                                        sNew = allUNCPaths[bc];
                                    }
                                    else
                                    {
                                        String append = bc;
                                        while (append.Contains(@"\"))
                                        {
                                            append = append.Substring(0, append.LastIndexOf(@"\"));
                                            if (allUNCPaths.TryGetValue(append, out checkAlrdyExisting))
                                            {
                                                bc = append;
                                                sNew = allUNCPaths[append];
                                                break;
                                            }
                                        }
                                    }
                                    // Any two leading backslashes are dropped here, and getD puts
                                    // them back before listing.
                                    if (sNew.StartsWith(@"\\"))
                                        sNew = sNew.Substring(2);

                                    // Continuing the example: sNew is srv2 after the strip above,
                                    // \\srv\share becomes srv2\share, and getD turns it into
                                    // \\srv2\share.
                                    ab = ab.Replace(bc, sNew);                                    
                                    getD(ab, parentNode);
                                    treeView1.EndUpdate();
                                }
                            }
                        }
                        else
                        {
                            // The server matched an exact UNC loaded from the file, so credentials
                            // are taken from the vs entry with that exact UNC, without reducing it
                            // to the host.
                            foreach (NetworkPathForBrowser.validatedServersStruct vs in NetworkPathForBrowser.vs)
                            {
                                if (vs.UNC == serverName)
                                {
                                    usrNme = vs.userName;
                                    paswrd = vs.password;
                                    driveType = vs.drive;
                                    break;
                                }
                            }
                            if (!isIPPath)
                            {
                                bool IsNetuseresultTrue = false;

                                strUserEnteredPath = serverName;
                                if (allUNCPaths.ContainsKey(strUserEnteredPath))
                                {
                                    allUNCPaths.TryGetValue(strUserEnteredPath, out strNewUNC1);
                                    IsNetuseresultTrue = true;
                                }
                                else
                                {
                                    IsNetuseresultTrue = objUtil.CheckNetUseCommand(serverName, usrNme, paswrd, ref lstNetresult, ref strNewUNC1, "");
                                }
                                if (IsNetuseresultTrue)
                                {
                                    treeView1.BeginUpdate();
                                    if (treeView1.InvokeRequired)
                                    {
                                        this.treeView1.Invoke((MethodInvoker)delegate
                                        {
                                            parentNode.Nodes.Clear();
                                        });
                                    }
                                    else
                                    {
                                        parentNode.Nodes.Clear();
                                    }
                                    objUtil.newPathUNC = strNewUNC1;
                                    strNewUNC = strNewUNC1;
                                    if (!NewUNCList.Contains(strNewUNC))
                                    {
                                        NewUNCList.Add(strNewUNC);
                                    }
                                    if (!allUNCPaths.ContainsKey(strUserEnteredPath))
                                    {
                                        allUNCPaths.Add(strUserEnteredPath, strNewUNC);
                                    }
                                    objUtil.Write_Trace("Connected to the server: " + serverName);

                                    ifResultTrue();

                                    treeView1.EndUpdate();
                                }
                                else
                                {
                                    objUtil.Write_Trace("Could not connect to server: " + serverName + ". Enter credentials");
                                    //Credentials Prompt to be opened when the connection could not be established.
                                    CredentialsForNetworkPath CJob = new CredentialsForNetworkPath(serverName);
                                    if (CJob.ShowDialog() == DialogResult.OK)
                                    {
                                        treeView1.BeginUpdate();
                                        if (treeView1.InvokeRequired)
                                        {
                                            this.treeView1.Invoke((MethodInvoker)delegate
                                            {
                                                parentNode.Nodes.Clear();
                                            });
                                        }
                                        else
                                        {
                                            parentNode.Nodes.Clear();
                                        }
                                        Thread t = new Thread(new ThreadStart(() =>
                                        {
                                            strNewUNC = CredentialsForNetworkPath.strNewUNC;                                            
                                            strUserEnteredPath = serverName;
                                            if (!allUNCPaths.ContainsKey(strUserEnteredPath))
                                            {
                                                allUNCPaths.Add(strUserEnteredPath, strNewUNC);
                                            }
                                            usrNme = CredentialsForNetworkPath.strUsername;
                                            paswrd = CredentialsForNetworkPath.strPassword;

                                            NetworkPathForBrowser.validatedServers.Remove(serverName);
                                            SaveMapDetails(serverName, usrNme, paswrd, "Network");
                                            GetFreshDetailsFromMapIm();
                                            NetworkPathForBrowser.validatedServers.Add(serverName);
                                            ifResultTrue();
                                        }));
                                        t.Start();
                                        while (t.IsAlive)
                                        {
                                            Thread.Sleep(1000);
                                            Application.DoEvents();
                                        }
                                        treeView1.EndUpdate();
                                    }
                                    else
                                    {
                                        expand = false;
                                        return;
                                    }
                                }
                            }
                            else
                            {
                                treeView1.BeginUpdate();
                                if (treeView1.InvokeRequired)
                                {
                                    this.treeView1.Invoke((MethodInvoker)delegate
                                    {
                                        parentNode.Nodes.Clear();
                                    });
                                }
                                else
                                {
                                    parentNode.Nodes.Clear();
                                }
                                string ab = parentNode.FullPath;
                                String bc = ab;
                                String sNew = ab;
                                String checkAlrdyExisting = string.Empty;
                                if (allUNCPaths.TryGetValue(bc, out checkAlrdyExisting))
                                {
                                    sNew = allUNCPaths[bc];
                                }
                                else
                                {
                                    String append = bc;
                                    while (append.Contains(@"\"))
                                    {
                                        append = append.Substring(0, append.LastIndexOf(@"\"));
                                        if (allUNCPaths.TryGetValue(append, out checkAlrdyExisting))
                                        {
                                            bc = append;
                                            sNew = allUNCPaths[append];
                                            break;
                                        }
                                    }
                                }

                                // Here sNew keeps its leading backslashes. Example: \\srv\share
                                // with {\\srv → \\srv2} becomes \\srv2\share directly.
                                ab = ab.Replace(bc, sNew);
                                getD(ab, parentNode);
                                treeView1.EndUpdate();
                            }
                        }

                    }
                    else
                    {
                        // Server already validated by an earlier expansion: credentials come from
                        // vs by exact UNC, then the same connect, prompt or rewrite paths run.
                        if (NetworkPathForBrowser.validatedServers.Contains(serverName))
                        {
                            foreach (NetworkPathForBrowser.validatedServersStruct vs in NetworkPathForBrowser.vs)
                            {
                                if (vs.UNC == serverName)
                                {
                                    usrNme = vs.userName;
                                    paswrd = vs.password;
                                    driveType = vs.drive;
                                    break;
                                }
                            }
                            List<String> netUseResult = new List<string>();
                            string strReconNewSeverName = string.Empty;
                            if (!isIPPath)
                            {
                                bool IsNetuseresultTrue = false;


                                strUserEnteredPath = serverName;
                                if (allUNCPaths.ContainsKey(strUserEnteredPath))
                                {
                                    allUNCPaths.TryGetValue(strUserEnteredPath, out strReconNewSeverName);
                                    IsNetuseresultTrue = true;
                                }
                                else
                                {
                                    IsNetuseresultTrue = objUtil.CheckNetUseCommand(serverName, usrNme, paswrd, ref netUseResult, ref strReconNewSeverName, "");
                                }
                                if (IsNetuseresultTrue)
                                {
                                    treeView1.BeginUpdate();
                                    if (treeView1.InvokeRequired)
                                    {
                                        this.treeView1.Invoke((MethodInvoker)delegate
                                        {
                                            parentNode.Nodes.Clear();
                                        });
                                    }
                                    else
                                    {
                                        parentNode.Nodes.Clear();
                                    }

                                    objUtil.newPathUNC = strReconNewSeverName;
                                    strNewUNC = strReconNewSeverName;
                                    if (!NewUNCList.Contains(strNewUNC))
                                    {
                                        NewUNCList.Add(strNewUNC);
                                    }
                                    if (!allUNCPaths.ContainsKey(strUserEnteredPath))
                                    {
                                        allUNCPaths.Add(strUserEnteredPath, strNewUNC);
                                    }
                                    objUtil.Write_Trace("Connected to the server: " + serverName);

                                    // In this branch serverName becomes the connection UNC itself,
                                    // so later code reading the static sees that value.
                                    serverName = strReconNewSeverName;
                                    ifResultTrue();

                                    treeView1.EndUpdate();
                                }
                                else
                                {
                                    //Credentials Prompt to be opened when the connection could not be established.
                                    CredentialsForNetworkPath CJob = new CredentialsForNetworkPath(serverName);
                                    if (CJob.ShowDialog() == DialogResult.OK)
                                    {
                                        treeView1.BeginUpdate();
                                        if (treeView1.InvokeRequired)
                                        {
                                            this.treeView1.Invoke((MethodInvoker)delegate
                                            {
                                                parentNode.Nodes.Clear();
                                            });
                                        }
                                        else
                                        {
                                            parentNode.Nodes.Clear();
                                        }
                                        Thread t = new Thread(new ThreadStart(() =>
                                        {
                                            strNewUNC = CredentialsForNetworkPath.strNewUNC;                                            
                                            strUserEnteredPath = serverName;
                                            if (!allUNCPaths.ContainsKey(strUserEnteredPath))
                                            {
                                                allUNCPaths.Add(strUserEnteredPath, strNewUNC);
                                            }
                                            usrNme = CredentialsForNetworkPath.strUsername;
                                            paswrd = CredentialsForNetworkPath.strPassword;

                                            NetworkPathForBrowser.validatedServers.Remove(serverName);
                                            SaveMapDetails(serverName, usrNme, paswrd, "Network");
                                            GetFreshDetailsFromMapIm();
                                            NetworkPathForBrowser.validatedServers.Add(serverName);
                                            ifResultTrue();
                                        }));
                                        t.Start();
                                        while (t.IsAlive)
                                        {
                                            Thread.Sleep(1000);
                                            Application.DoEvents();
                                        }
                                        treeView1.EndUpdate();
                                    }
                                    else
                                    {
                                        // On cancel the node stays closed and the error picked
                                        // from netUseResult is traced. When the server came from
                                        // allUNCPaths no net use check ran, so the list is empty.
                                        expand = false;
                                        string errorcode = objUtil.GetErrorByPriority(netUseResult);
                                        objUtil.Write_Trace("Could not connect to the server: " + serverName);
                                        objUtil.Write_Trace("Error: " + errorcode);
                                    }
                                }
                            }
                            else
                            {
                                treeView1.BeginUpdate();
                                if (treeView1.InvokeRequired)
                                {
                                    this.treeView1.Invoke((MethodInvoker)delegate
                                    {
                                        parentNode.Nodes.Clear();
                                    });
                                }
                                else
                                {
                                    parentNode.Nodes.Clear();
                                }
                                string ab = parentNode.FullPath;
                                String bc = ab;
                                String sNew = ab;
                                String checkAlrdyExisting = string.Empty;
                                if (allUNCPaths.TryGetValue(bc, out checkAlrdyExisting))
                                {
                                    sNew = allUNCPaths[bc];
                                }
                                else
                                {
                                    String append = bc;
                                    while (append.Contains(@"\"))
                                    {
                                        append = append.Substring(0, append.LastIndexOf(@"\"));
                                        if (allUNCPaths.TryGetValue(append, out checkAlrdyExisting))
                                        {
                                            bc = append;
                                            sNew = allUNCPaths[append];
                                            break;
                                        }
                                    }
                                }

                                ab = ab.Replace(bc, sNew);
                                getD(ab, parentNode);
                                treeView1.EndUpdate();
                            }

                        }
                    }
                }
                else
                {
                    // Node below a root: the path is only rewritten through allUNCPaths and listed
                    // with getD, with no connection step.
                    treeView1.BeginUpdate();
                    if (treeView1.InvokeRequired)
                    {
                        this.treeView1.Invoke((MethodInvoker)delegate
                        {
                            parentNode.Nodes.Clear();
                        });
                    }
                    else
                    {
                        parentNode.Nodes.Clear();
                    }
                    string ab = parentNode.FullPath;
                    String bc = ab;
                    String sNew = ab;
                    String checkAlrdyExisting = string.Empty;
                    // Keys in allUNCPaths start with \\, so the lookup key gets the prefix.
                    // Example: root \\srv, node path \\srv\share\dir, map {\\srv → \\srv2}:
                    // \\srv\share\dir and \\srv\share miss, \\srv matches, and ab becomes
                    // \\srv2\share\dir.
                    if (!bc.StartsWith(@"\\"))
                    {
                        bc = @"\\" + bc;
                    }
                    if (allUNCPaths.TryGetValue(bc, out checkAlrdyExisting))
                    {
                        sNew = allUNCPaths[bc];
                    }
                    else
                    {
                        String append = bc;
                        while (append.Contains(@"\"))
                        {
                            append = append.Substring(0, append.LastIndexOf(@"\"));
                            if (allUNCPaths.TryGetValue(append, out checkAlrdyExisting))
                            {
                                bc = append;
                                sNew = allUNCPaths[append];
                                break;
                            }
                        }
                    }
                    ab = ab.Replace(bc, sNew);
                    getD(ab, parentNode);
                    treeView1.EndUpdate();
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in NetworkView.GetSubDirsAndFiles: " + ex.ToString());
            }

        }


        //fetch the fresh credentials from MapIMDet.txt when new credentials are entered by user.
        public void GetFreshDetailsFromMapIm()
        {
            // Rebuilds vs from MapIMDet.txt after new credentials have been saved. vs is cleared
            // first, so a missing file leaves it empty. Only "*" and "\" lines are loaded, each
            // stored under its \\host with type "Network", and hosts not already in
            // validatedServers are added there too. Exceptions are traced.
            try
            {
                NetworkPathForBrowser.vs.Clear();
                string tmpusrNme = string.Empty;
                string tmppaswrd = string.Empty;

                //Reading the path string from MapIMDet.txt file
                String strMapDriveInfo = string.Empty;
                string strUser = Util.CurrentUser(objUtil.APPDATA_PATH);
                if (File.Exists(objUtil.APPDATA_PATH + IBCOMMON + "\\" + sTempUserName + "\\" + strUser + "\\MapIMDet.txt") == true)
                {
                    objUtil.Read_File(objUtil.APPDATA_PATH + IBCOMMON + "\\" + sTempUserName + "\\" + strUser + "\\", "MapIMDet.txt", ref strMapDriveInfo);
                }

                // When the file was missing strMapDriveInfo is still empty, the split gives no
                // entries and the loop does nothing.
                string[] split = strMapDriveInfo.Split(new Char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);


                //Reading the txt file containing the path string
                foreach (string s in split)
                {
                    if (s.Contains("drive"))
                    {
                        XmlReader objXmlReader1 = XmlReader.Create(new StringReader(s));
                        objXmlReader1.Read();

                        if (objXmlReader1.GetAttribute("drive").Trim() == "*" || objXmlReader1.GetAttribute("drive").Trim() == @"\")
                        {
                            string strUNC1 = objXmlReader1.GetAttribute("unc").Trim();
                            strUNC1 = strUNC1.Substring(2);
                            if (strUNC1.Contains("\\"))
                            {
                                strUNC1 = strUNC1.Substring(0, strUNC1.IndexOf("\\"));
                            }

                            strUNC1 = "\\\\" + strUNC1;
                            tmpusrNme = objXmlReader1.GetAttribute("username").Trim();
                            tmppaswrd = objXmlReader1.GetAttribute("password").Trim();
                            tmppaswrd = Util.DecryptPwd(tmppaswrd);
                            if (!NetworkPathForBrowser.validatedServers.Contains(strUNC1))
                            {
                                NetworkPathForBrowser.validatedServers.Add(strUNC1);
                            }
                            NetworkPathForBrowser.validatedServersStruct tmpvs = new NetworkPathForBrowser.validatedServersStruct(strUNC1, tmpusrNme, tmppaswrd, "Network");
                            NetworkPathForBrowser.vs.Add(tmpvs);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in NetworkView.GetFreshDetailsFromMapIm: " + ex.ToString());
            }
        }

        /// <summary>
        /// Rewrites MapIMDet.txt with the given server as the first entry, drive "*" and currentuse
        /// 1. Existing lines follow in file order: non-"*" lines unchanged, "*" lines for other
        /// UNCs rebuilt with currentuse 0, and a "*" line with the same unc dropped. Example: lines
        /// *\\a, \\\\b, *\\c saved for \\c give \\c(1), \\a(0), then the \\b line as it was. The
        /// driveType argument is not written into the entry.
        /// </summary>
        private void SaveMapDetails(string serverName, string strUsername, string strPassword, string driveType)
        {

            objUtil.Write_Trace("Saving Map Drive Details");
            string strMapDrvPath = string.Empty;
            string strPwd = string.Empty;
            string strMapDriveInfo = string.Empty;
            string strExistingContext = string.Empty;
            string strNewContext1 = string.Empty;
            string sUser = Util.CurrentUser(objUtil.APPDATA_PATH);

            try
            {
                // A path ending in .img, compared here with case, writes nothing.
                if (serverName.EndsWith(@".img"))
                {
                    return;
                }
                strPwd = Util.EncryptPwd(strPassword);
                strNewContext1 = "<item drive=\"*\" unc=\"" + serverName + "\" username=\"" + strUsername + "\" password=\"" + strPwd + "\" currentuse=\"1\"/>";
                // & must be escaped before ', otherwise the & in &apos; would itself become
                // &amp;apos;.
                strNewContext1 = strNewContext1.Replace(@"&", "&amp;").Replace("'", "&apos;");
                strMapDrvPath = objUtil.APPDATA_PATH + IBCOMMON + "\\" + sTempUserName + "\\" + sUser + "\\MapIMDet.txt";
                if (File.Exists(strMapDrvPath))
                {
                    objUtil.Write_Trace("NetworkView.SaveMapDetails: Deleting file " + strMapDrvPath);
                    // The old contents are read into memory before the file is passed to
                    // DeleteFileEx, so the loop below can carry its entries over.
                    objUtil.Read_File(objUtil.APPDATA_PATH + IBCOMMON + "\\" + sTempUserName + "\\" + sUser + "\\", "MapIMDet.txt", ref strMapDriveInfo);
                    Util.DeleteFileEx(strMapDrvPath);
                }
                string[] split = strMapDriveInfo.Split(new Char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);



                //Reading the txt file containing the path string
                foreach (string s in split)
                {
                    if (s.Contains("drive"))
                    {
                        XmlReader objXmlReader = XmlReader.Create(new StringReader(s));
                        objXmlReader.Read();

                        if (objXmlReader.GetAttribute("drive").Trim() != "*")
                        {
                            strNewContext1 = strNewContext1 + Environment.NewLine + s;
                        }
                        else if (objXmlReader.GetAttribute("unc").Trim() != serverName)
                        {
                            // The attribute values were un-escaped by XmlReader when read, so the
                            // rebuilt line has to escape & and ' again. The password is copied as
                            // stored, without decrypting and re-encrypting it.
                            strExistingContext = "<item drive=\"" + objXmlReader.GetAttribute("drive").Trim() + "\" unc=\"" + objXmlReader.GetAttribute("unc").Trim() + "\" username=\"" + objXmlReader.GetAttribute("username").Trim() + "\" password=\"" + objXmlReader.GetAttribute("password").Trim() + "\" currentuse=\"0\"/>";
                            strExistingContext = strExistingContext.Replace(@"&", "&amp;");
                            strExistingContext = strExistingContext.Replace("'", "&apos;");
                            strNewContext1 = strNewContext1 + Environment.NewLine + strExistingContext;
                        }
                    }
                }

                // The rebuilt text, new entry first, is written with Unicode encoding after the
                // old file went through DeleteFileEx.
                objUtil.WriteFile_Append(objUtil.APPDATA_PATH + IBCOMMON + "\\" + sTempUserName + "\\" + sUser + "\\", "MapIMDet.txt", strNewContext1, System.Text.Encoding.Unicode);
                objUtil.Write_Trace("NetworkView.SaveMapDetails: Details saved to file " + strMapDrvPath);
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in NetworkView.SaveMapDetails: " + ex.ToString());
            }
        }

        /// <summary>
        /// Lists the shares of the current connection and adds one folder node per share, each with
        /// a placeholder child, under currenttds. It may run on a worker thread, so each add goes
        /// through Invoke. Example: strNewUNC \\srv2 gives srv2 for EnumNetShares. Exceptions are
        /// traced.
        /// </summary>
        public void ifResultTrue()
        {
            try
            {
                string sNew = strNewUNC.Substring(2);
                NetworkPathForBrowser objNetPathBrowser = new NetworkPathForBrowser();
                List<string> sharespath = objNetPathBrowser.EnumNetShares(sNew);
                foreach (String dirName in sharespath)
                {
                    DirectoryInfo info = new DirectoryInfo(dirName);
                    // The indexes 3 given here are replaced by 1 just below, so shares show the
                    // Folder.bmp image.
                    TreeNode newNode = new TreeNode(info.Name, 3, 3);
                    newNode.ImageIndex = 1;
                    newNode.SelectedImageIndex = 1;
                    newNode.Nodes.Add("Folder");
                    if (treeView1.InvokeRequired)
                    {
                        this.treeView1.Invoke((MethodInvoker)delegate
                        {
                           currenttds.Nodes.Add(newNode);
                        });
                    }
                    else
                    {
                        currenttds.Nodes.Add(newNode);
                    }
                    
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in NetworkView.ifResultTrue: " + ex.ToString());
            }

        }
        /// <summary>
        /// Function to read file or folder present in network path
        /// </summary>
        /// <param name="servername">path of the directory to be read</param>
        /// <param name="tds">current selected node</param>
        public void getD(String servername, TreeNode tds)
        {
            
            List<String> filenames = new List<String>(); ;
            DirectoryInfo srcDir = new DirectoryInfo(servername);
            if (!servername.StartsWith(@"\\"))
            {
                servername = @"\\" + servername;
            }
            try
            {
                 // TopDirectoryOnly keeps this to one level; deeper levels are listed when those
                 // nodes are expanded in turn.
                 IEnumerable<string> folders = Directory.GetDirectories(servername, "*", SearchOption.TopDirectoryOnly);

                foreach (String file in folders)
                {
                    string path = file.Substring(servername.Length);
                    if (String.Compare("$Recycle.Bin", path, StringComparison.OrdinalIgnoreCase) != 0)
                        filenames.Add(file);
                }
                foreach (String dirSelected in filenames)
                {
                    DirectoryInfo info = new DirectoryInfo(dirSelected);
                    TreeNode newNode = new TreeNode(info.Name, 3, 3);
                    newNode.ImageIndex = 1;
                    newNode.SelectedImageIndex = 1;
                    // The placeholder gives each folder an expand button; it is removed by
                    // GetSubDirsAndFiles when that folder is opened.
                    newNode.Nodes.Add("Folder");
                    if (treeView1.InvokeRequired)
                    {
                        this.treeView1.Invoke((MethodInvoker)delegate
                        {
                            tds.Nodes.Add(newNode);
                        });
                    }
                    else
                    {
                        tds.Nodes.Add(newNode);
                    }
                   
                }

                if (isFileBrowse)
                {
                    IEnumerable<string> files = Directory.GetFiles(servername, "*.img", SearchOption.TopDirectoryOnly);
                    foreach (String file in files)
                    {
                        FileInfo info = new FileInfo(file);

                        // File nodes use the Leaf.bmp image and get no placeholder, so they cannot
                        // be expanded.
                        TreeNode newNode = new TreeNode(info.Name, 4, 4);
                        newNode.ImageIndex = 2;
                        newNode.SelectedImageIndex = 2;
                        if (treeView1.InvokeRequired)
                        {
                            this.treeView1.Invoke((MethodInvoker)delegate
                            {
                                tds.Nodes.Add(newNode);
                            });
                        }
                        else
                        {
                            tds.Nodes.Add(newNode);
                        }
                        
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in NetworkView.getD: " + ex.ToString());
            }

        }

        /// <summary>
        /// Closes this instance of the Network View
        /// </summary>
        /// <param name="sender">Instance of the Close picture</param>
        /// <param name="e">Event Arguments</param>
        private void pic_Close_Click(object sender, EventArgs e)
        {
            // Closing here sets no DialogResult, so a caller using ShowDialog sees Cancel and no
            // path is saved.
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in NetworkView.pic_Close_Click: " + ex.ToString());
            }
        }

        /// <summary>
        /// A mouse press anywhere on the form's client area is turned into a title-bar press, which
        /// lets the user drag the borderless window.
        /// </summary>
        private void NetworkView_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                ReleaseCapture();
                SendMessage(this.Handle, WM_NCLBUTTONDOWN, HTCAPTION, 0);
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in NetworkView.pic_Close_Click: " + ex.ToString());
            }
        }


        #region THREADS
        /// <summary>
        /// Signature used by GetSubDirsAndFiles to re-send itself to the UI thread through Invoke.
        /// </summary>
        private delegate void DataReceiveHandler1(object treenode);

        #endregion
    }
}
