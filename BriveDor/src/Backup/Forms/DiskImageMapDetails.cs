/*
 * Lets the user map a network share to a drive letter by collecting credentials, sending a
 * NetUseCommand through the shared TCP client and waiting for the outcome. The outcome can arrive
 * by two routes: an AdvanceBackupResponse message, or a NetUseCommandStatus.txt file that a
 * 7-second timer polls for. Whichever route delivers it stops the timer and calls
 * HandleNetUseCommandResponse. That method re-enables the inputs and, on success with a path,
 * saves the details and closes the dialog with OK. On load, credentials saved earlier in either of
 * two stores are filled in and sent automatically. StopServicePolling is raised with "1" after a
 * send, and with "0" on each tick and on each AdvanceBackupResponse.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Xml;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Threading;

using GarviNix.TCP;
using GarviNix.Utility;
using UserControls;
using Client.Utility;
using GarviNix.AppResource;

namespace Backup.Forms
{ 
    public partial class DiskImageMapDetails : Form
    {
        /// <summary>
        /// Sending WM_NCLBUTTONDOWN with HT_CAPTION makes Windows treat a click on the form as a
        /// click on a title bar, so the borderless form can be dragged.
        /// </summary>
        public const int WM_NCLBUTTONDOWN = 0xA1;
        public const int HT_CAPTION = 0x2;

        /// <summary>
        /// Supplies sLogPath, sEXEPath and sUsername, which are used to build every file path in
        /// this form.
        /// </summary>
        GlobalOperation GlobalOp = null;
        GarviNix.Utility.Util objUtil = null;
        /// <summary>
        /// Created disabled in the constructor and started only by ExecuteNetUseCommands, so it
        /// polls only while a net use command is pending.
        /// </summary>
        private System.Windows.Forms.Timer NetUseCommandStatusTimer;
        /// <summary>
        /// Resource value inserted as a folder segment into every file path built here.
        /// </summary>
        private string IBCOMMON = string.Empty; 
        /// <summary>
        /// Built as sLogPath + IBCOMMON + "\" + sUsername + "\NetUseCommandStatus.txt".
        /// ExecuteNetUseCommands builds the same path separately, so the two must change together.
        /// </summary>
        private string NetUseCommandStatusFilePath = string.Empty;

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int SendMessage(IntPtr hWnd,
                            int Msg, int wParam, int lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern bool ReleaseCapture();

        /// <summary>
        /// Holds the bare letter: Load compares MapDriveLetter + ":" against saved LocalPath
        /// values, so "Z" matches "Z:".
        /// </summary>
        public string MapDriveLetter { get; set; }
        /// <summary>
        /// Starts as the path passed to the constructor; on success it is replaced by the path
        /// reported in the response before the dialog closes.
        /// </summary>
        public string UNCPath { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        /// <summary>Set when the drive is mapped for a disk image restore (DiskImageControl).</summary>
        public bool bDiskImageRestore { get; set; }

        /// <summary>
        /// Only a null check guards the raise; the "1"/"0" strings are the whole payload, and
        /// subscribers decide what they mean.
        /// </summary>
        public event EventHandler<Util.StatusEventArgs> StopServicePolling;

        /// <summary>
        /// Subscribes to TCP messages before the controls exist. The subscription is removed only
        /// on success or through the close icon.
        /// </summary>
        public DiskImageMapDetails(string sDriveLetter, string sUNCPath)
        {
            MapDriveLetter = sDriveLetter;
            UNCPath = sUNCPath;

            GlobalOp = new GlobalOperation();
            objUtil = new Util(GlobalOp.sLogPath, GlobalOp.sEXEPath);
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");

            TCPClientWrapper.Instance.MessageReceived += Instance_MessageReceived;

            InitializeComponent();

            NetUseCommandStatusTimer = new System.Windows.Forms.Timer();
            NetUseCommandStatusTimer.Interval = 7000;
            NetUseCommandStatusTimer.Enabled = false;
            NetUseCommandStatusTimer.Tick += NetUseCommandStatusTimer_Tick;

            NetUseCommandStatusFilePath = GlobalOp.sLogPath + IBCOMMON + "\\" + GlobalOp.sUsername + "\\" + "NetUseCommandStatus.txt";
        }

        /// <summary>
        /// This is the timer method. 
        ///  This checks for the NetUseCommandStatus.txt file
        /// if exists, stop the timer and call HandleNetUseCommandResponse()
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// 
        private void NetUseCommandStatusTimer_Tick(object sender, EventArgs e)
        {
            // StopServicePolling("0") is raised on every tick, even when the status file is not
            // there yet.
            try
            {
                if (StopServicePolling != null)
                    StopServicePolling(this, new Util.StatusEventArgs("0"));

                // check for the file existence
                if (File.Exists(NetUseCommandStatusFilePath))
                {
                    // The timer is stopped before the file is handled, so a later tick cannot
                    // handle the same file a second time.
                    NetUseCommandStatusTimer.Stop();

                    bool IsSuccess;
                    string ErrorMessage;
                    string uncPath;
                    ParseNetUseCommandResponse(out IsSuccess, out ErrorMessage, out uncPath);

                    HandleNetUseCommandResponse(IsSuccess, ErrorMessage, uncPath);
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace(objUtil.FormatExceptionData(ex));
            }
        }

        /// <summary>
        /// This is to parse the NetUseCommandStatus.txt file content
        /// </summary>
        /// <param name="IsSuccess"></param>
        /// <param name="ErrorMessage"></param>
        private void ParseNetUseCommandResponse(out bool IsSuccess, out string ErrorMessage, out string uncPath)
        {
            // Defaults mean any read or parse failure reports failure with an empty message,
            // unless the success flag was already set.
            IsSuccess = false;
            ErrorMessage = string.Empty;
            uncPath = string.Empty;
           
            try
            {
                // read the status file content - Status 1:shareAccName OR 0:error message
                string fileContent = File.ReadAllText(NetUseCommandStatusFilePath).Trim();

                // split it
                string[] splitContent = fileContent.Split(new string[] { "::" }, StringSplitOptions.RemoveEmptyEntries);
                
                // Content is "1::path" or "0::message"; "1::\\srv\share" gives success with
                // uncPath "\\srv\share". With "1::" only one part survives RemoveEmptyEntries, so
                // IsSuccess becomes true and the next line throws, leaving uncPath empty. A
                // message containing "::" keeps only its first piece.
                if (splitContent[0] == "1") 
                {
                    IsSuccess = true;
                    uncPath = splitContent[1];
                }
                else 
                {
                    IsSuccess = false;
                    ErrorMessage = splitContent[1];
                }

            }
            catch (Exception ex)
            {
                objUtil.Write_Trace(objUtil.FormatExceptionData(ex));
            }
        }

        private void Instance_MessageReceived(object sender, TCPMessage message)
        {
            try
            {
                // The handler is raised off the UI thread, so it re-enters itself through Invoke
                // before it touches controls or the timer.
                if (InvokeRequired)
                {
                    Invoke(new MessageReceivedEventHandler(Instance_MessageReceived), sender, message);
                    return;
                }

                if (message is AdvanceBackupResponse)
                {
                    if (StopServicePolling != null)
                        StopServicePolling(this, new Util.StatusEventArgs("0"));

                    AdvanceBackupResponse resp = message as AdvanceBackupResponse;

                    // Only NetUseCommand is acted on; other command types just raise
                    // StopServicePolling("0").
                    switch (resp.CommandType)
                    {
                        case AdvanceCommands.NetUseCommand:
                            // stop the timer
                            NetUseCommandStatusTimer.Stop();

                            // Convert.ToString turns a null Response into an empty string, which
                            // HandleNetUseCommandResponse treats as success without a path.
                            HandleNetUseCommandResponse(resp.IsSuccess, resp.ErrorMessage, Convert.ToString(resp.Response));
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace(objUtil.FormatExceptionData(ex));
            }
        }

        /// <summary>
        /// This function is to update the response to the UI.
        ///
        /// </summary>
        /// <param name="IsSuccess"></param>
        /// <param name="ErrorMessage"></param>
        private void HandleNetUseCommandResponse(bool IsSuccess, string ErrorMessage, string uncPath)
        {
            try
            {
                // The same trace is written whichever route delivered the result, including the
                // status-file route.
                objUtil.Write_Trace("[DiskImage_LAN]: Received AdvanceBackupResponse for NetUseCommand TCP message.");

                // Enable the options after timer stops
                txtMapUserName.Enabled = true;
                // The inputs disabled by ExecuteNetUseCommands are restored here on both success
                // and failure, so the user can retry.
                txtMapPassword.Enabled = true;
                btnAuthenticate.Enabled = true;
                pic_Close.Enabled = true;

                // Hide the connecting label
                this.flowPanelConnecting.Visible = false;

                // display error and return
                if (!IsSuccess)
                {
                    // An error containing this cancellation text is not shown; any other error
                    // text, including an empty one, goes to a message box.
                    if (!ErrorMessage.Contains("Operation Cancelled by User. Form was closed while operation was in progress."))
                    {
                        // show the error message in Message Box
                        MessageBoxForm.Show(ErrorMessage);
                    }
                }
                else // IsSuccess
                {
                    // Success with an empty path leaves the dialog open, with its inputs enabled
                    // again.
                    if (!String.IsNullOrEmpty(uncPath))
                    {
                        // The save runs while UNCPath still holds the constructor value, so the
                        // stored entry uses that path and not the reported one.
                        SaveMapDriveDetails();
                        UNCPath = uncPath;
                        // Blocks the UI thread for two seconds; setting DialogResult then closes
                        // the modal dialog with OK.
                        Thread.Sleep(2000);
                        DialogResult = DialogResult.OK;

                        // Unsubscribes so the closed form no longer receives TCP messages.
                        TCPClientWrapper.Instance.MessageReceived -= Instance_MessageReceived;
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace(objUtil.FormatExceptionData(ex));
            }
        }

        private void DiskImageMapDetails_Load(object sender, EventArgs e)
        {
            try
            {
                txtDriveLetter.Text = MapDriveLetter;
                txtMapPassword.UseSystemPasswordChar = true;

                txtMapUserName.Focus();

                // This deletes MapTrmn.txt under objUtil.APPDATA_PATH, while pic_Close_Click
                // writes that file name under GlobalOp.sLogPath.
                GarviNix.Utility.Util.DeleteFileEx(objUtil.APPDATA_PATH + IBCOMMON + "\\" + "MapTrmn.txt");

                bool foundMap = false;

                //////// First check in 1st file and get details
                MapDriveUNCInfo uncMapInfo = objUtil.ReadMapInformation(MapDriveLetter, string.Empty);
                // First store: the match needs a case-sensitive exact equality between the drive
                // letters.
                if (uncMapInfo != null && !String.IsNullOrEmpty(uncMapInfo.DriveLetter) && MapDriveLetter.Equals(uncMapInfo.DriveLetter))
                {
                    foundMap = true;
                    // Paths are compared case-insensitively. If they match, the saved spelling is
                    // shown; otherwise the newly passed path is shown.
                    if (UNCPath.ToLower() == uncMapInfo.UNCPath.ToLower())
                        txtUNCPath.Text = uncMapInfo.UNCPath;
                    else //reselected
                        txtUNCPath.Text = UNCPath;

                    // The command is sent automatically only when both a user name and a password
                    // are stored. foundMap stays true either way, so the second store is skipped.
                    if (!string.IsNullOrEmpty(uncMapInfo.UserName) && !string.IsNullOrEmpty(uncMapInfo.Password))
                    {
                        txtMapUserName.Text = UserName = uncMapInfo.UserName;
                        txtMapPassword.Text = Password = uncMapInfo.Password;
                        ExecuteNetUseCommands();
                        objUtil.Write_Trace("[DiskImageMapDetails_Load] : Found map data in first file.");
                    }
                }

                if (!foundMap)
                {
                    objUtil.Write_Trace("[DiskImageMapDetails_Load] : Did not find map data in First file. Trying in second file.");

                    //////// Check second file for previously saved values
                    List<MapDetails> lstExistingMap = objUtil.GetMapDriveDetails();

                    // Check against existing map drive data and populate the UNC path; RemotePath:LocalPath
                    foreach (MapDetails map in lstExistingMap)
                    {
                        // The second store keys entries by LocalPath with a colon, for example
                        // "Z:" for letter "Z".
                        string letter = MapDriveLetter + ":";

                        // If map exists for selected ddrive send to overwrite path
                        if (letter.Equals(map.LocalPath))
                        {
                            if (UNCPath.ToLower() == map.RemotePath.ToLower())
                                txtUNCPath.Text = map.RemotePath;
                            else //reselected
                                txtUNCPath.Text = UNCPath;

                            // An entry without credentials fills the path but sends nothing, and
                            // the search stops at that first match.
                            if (string.IsNullOrEmpty(map.UserName) || string.IsNullOrEmpty(map.Password))
                                break;

                            txtMapUserName.Text = UserName = map.UserName;
                            txtMapPassword.Text = Password = map.Password;
                            ExecuteNetUseCommands();
                            objUtil.Write_Trace("[DiskImageMapDetails_Load] : Found map data in second file.");

                            break;
                        }
                    }
                }

                // With no saved entry found, the path given to the constructor is shown.
                if (string.IsNullOrEmpty(txtUNCPath.Text))
                    txtUNCPath.Text = UNCPath;

            }
            catch (Exception ex)
            {
                objUtil.Write_Trace(objUtil.FormatExceptionData(ex));
            }
        }

        private void DrawRoundedRectangle(Graphics gfx, Rectangle Bounds, int CornerRadius, Pen DrawPen, Color FillColor)
        {
            try
            {
                // The bounds shrink by the pen width rounded up, so the stroke stays inside; a
                // 1-pixel pen moves every edge in by 1.
                int strokeOffset = Convert.ToInt32(Math.Ceiling(DrawPen.Width));
                Bounds = Rectangle.Inflate(Bounds, -strokeOffset, -strokeOffset);

                DrawPen.EndCap = DrawPen.StartCap = System.Drawing.Drawing2D.LineCap.Round;
                System.Drawing.Drawing2D.GraphicsPath gfxPath = new System.Drawing.Drawing2D.GraphicsPath();
                // Four arcs whose bounding square has side CornerRadius go clockwise from the
                // top-left corner; CloseAllFigures joins them with straight edges.
                gfxPath.AddArc(Bounds.X, Bounds.Y, CornerRadius, CornerRadius, 180, 90);
                gfxPath.AddArc(Bounds.X + Bounds.Width - CornerRadius, Bounds.Y, CornerRadius, CornerRadius, 270, 90);
                gfxPath.AddArc(Bounds.X + Bounds.Width - CornerRadius, Bounds.Y + Bounds.Height - CornerRadius, CornerRadius, CornerRadius, 0, 90);
                gfxPath.AddArc(Bounds.X, Bounds.Y + Bounds.Height - CornerRadius, CornerRadius, CornerRadius, 90, 90);
                gfxPath.CloseAllFigures();

                gfx.FillPath(new SolidBrush(FillColor), gfxPath);
                gfx.DrawPath(DrawPen, gfxPath);
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace(objUtil.FormatExceptionData(ex));
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            try
            {
                // The whole client area is filled with a light background before the outline and
                // band are drawn over it.
                Rectangle strip1 = new Rectangle(0, 0, this.ClientRectangle.Width,
                                                 this.ClientRectangle.Height);
                Rectangle bottomBorder = new Rectangle(0, this.Height - 1, this.Width, 1);
                Rectangle leftBorder = new Rectangle(0, 0, 1, this.Height);
                Rectangle topBorder = new Rectangle(0, 0, this.Width, 1);
                Rectangle rightBorder = new Rectangle(this.Width - 1, 0, 1, this.Height);
                SolidBrush mySolidBrush;
                if (strip1.Width > 0 && strip1.Height > 0)
                {
                    mySolidBrush = new SolidBrush(Color.FromArgb(251, 253, 254));
                    e.Graphics.FillRectangle(mySolidBrush, strip1);
                }

                //// draw border around UI
                Rectangle rect = new Rectangle(-1, -1, this.Width + 1, this.Height + 1);

                Pen p = new Pen(Color.FromArgb(120, 150, 166));
                Graphics g;
                g = e.Graphics;
                g = this.CreateGraphics();
                DrawRoundedRectangle(e.Graphics, rect, 1, p, Color.Transparent);
                // This becomes (0,61,W-1,2) after inflating and is filled and stroked in one
                // colour, giving a horizontal band between the header and the fields.
                rect = new Rectangle(-1, 60, this.Width + 1, 4);
                p = new Pen(Color.FromArgb(146, 192, 222));
                DrawRoundedRectangle(e.Graphics, rect, 1, p, Color.FromArgb(146, 192, 222));

                p.Dispose();
                g.Dispose();
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace(objUtil.FormatExceptionData(ex));
            }
        }

        #region Events

        /// <summary>
        /// These checks test the raw text; a value of only spaces passes them and becomes empty
        /// after Trim.
        /// </summary>
        private void btnAuthenticate_Click(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(txtMapUserName.Text))
                {
                    MessageBoxForm.Show("Enter mapped drive host user name.");
                    return;
                }
                if (string.IsNullOrEmpty(txtMapPassword.Text))
                {
                    MessageBoxForm.Show("Enter mapped drive host password.");
                    return;
                }

               
                UserName = txtMapUserName.Text.Trim();
                Password = txtMapPassword.Text.Trim();

                // The command sends the text box contents, not the trimmed UserName and Password
                // set just above.
                ExecuteNetUseCommands();
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace(objUtil.FormatExceptionData(ex));
            }
        }

        private void ExecuteNetUseCommands()
        {
            try
            {
                // Inputs are disabled until a response arrives, while the close icon stays usable
                // so the user can abandon the attempt.
                this.Cursor = Cursors.WaitCursor;
                this.flowPanelConnecting.Visible = true;

                txtMapUserName.Enabled = false;
                txtMapPassword.Enabled = false;
                this.btnAuthenticate.Enabled = false;

                // delete the existing file
                objUtil.Write_Trace("[DiskImage_LAN]: Deleting the NetUseCommandStatus file.");
                // Same path as NetUseCommandStatusFilePath. It is deleted before the timer starts
                // so a file left by an earlier attempt is not read as this result.
                GarviNix.Utility.Util.DeleteFileEx(GlobalOp.sLogPath + IBCOMMON + @"\" + GlobalOp.sUsername + "\\" + "NetUseCommandStatus.txt");

                // start the timer
                NetUseCommandStatusTimer.Start();

                // send the net use message
                objUtil.Write_Trace("[DiskImage_LAN]: sending NetUseCommand TCP message.");
                TCPClientWrapper.Instance.SendMessage(new NetUseCommand(txtDriveLetter.Text, txtUNCPath.Text, txtMapUserName.Text, txtMapPassword.Text));

                // Raised with "1" after the send; responses and ticks raise "0".
                if (StopServicePolling != null)
                    StopServicePolling(this, new Util.StatusEventArgs("1"));

                this.Cursor = Cursors.Default;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace(objUtil.FormatExceptionData(ex));
            }
        }

        /// <summary>
        /// This function saves the latest map drive details in MapIMDet.txt file
        /// where Drive letter is common attribute
        /// </summary>
        private void SaveMapDriveDetails()
        {
            string xmlEntry = string.Empty;
            string sfile = string.Empty;
            string sPwdBuild = string.Empty;
            string xmlContent = string.Empty;
            string fileContent = string.Empty;

            try
            {
                // Replace invalid XML characters
                UNCPath = Util.xmlCharConversion(UNCPath, false);
                UserName = Util.xmlCharConversion(UserName, false);
                sPwdBuild = Util.xmlCharConversion(this.Password, false);
                sPwdBuild = Util.EncryptPwd(sPwdBuild);

                // The new entry is placed first, and older entries for other drives are added
                // after it.
                xmlEntry = "<item drive=\"" + this.MapDriveLetter + "\" unc=\"" + UNCPath + "\" username=\"" + UserName + "\" password=\"" + sPwdBuild + "\"/>";
                fileContent = xmlEntry;

                sfile = GlobalOp.sLogPath + IBCOMMON + "\\MapIMDet.txt";
                // The old content is read and the file deleted, so WriteFile_Append below
                // recreates the file with only the rebuilt content.
                if (File.Exists(sfile))
                {
                    objUtil.Read_File(GlobalOp.sLogPath + IBCOMMON + "\\", "MapIMDet.txt", ref xmlContent);
                    GarviNix.Utility.Util.DeleteFileEx(sfile);
                }
                string[] xmlLines = xmlContent.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

                foreach (string Line in xmlLines)
                {
                    // Each line containing "drive" is parsed as one XML element. It is kept unless
                    // its drive attribute matches this letter, so saving "Z" over entries for Z
                    // and Y leaves the new Z line followed by Y.
                    if (Line.Contains("drive"))
                    {
                        XmlReader reader = XmlReader.Create(new StringReader(Line));
                        reader.Read();

                        if (this.MapDriveLetter.Trim() != reader.GetAttribute("drive").Trim())
                        {
                            fileContent = fileContent + Environment.NewLine + Line;
                        }
                    }
                }

                // Write the File Again
                objUtil.WriteFile_Append(GlobalOp.sLogPath + IBCOMMON + "\\", "MapIMDet.txt", fileContent, System.Text.Encoding.Unicode);
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace(objUtil.FormatExceptionData(ex));
            }
        }

        /// <summary>
        /// Releasing mouse capture and posting a caption click hands the drag to Windows, so the
        /// borderless form can be moved.
        /// </summary>
        private void DiskImageMapDetails_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                DiskImageMapDetails.ReleaseCapture();
                DiskImageMapDetails.SendMessage(this.Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace(objUtil.FormatExceptionData(ex));
            }
        }

        /// <summary>
        /// Unsubscribes, writes "3" to MapTrmn.txt under sLogPath + IBCOMMON, and closes the dialog
        /// with DialogResult.No.
        /// </summary>
        private void pic_Close_Click(object sender, EventArgs e)
        {
            try
            {
                TCPClientWrapper.Instance.MessageReceived -= Instance_MessageReceived;

                File.WriteAllText(GlobalOp.sLogPath + IBCOMMON + "\\MapTrmn.txt", "3");

                DialogResult = DialogResult.No;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace(objUtil.FormatExceptionData(ex));
            }
        }

        #endregion

    }
}
