using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using GarviNix.Utility;

namespace GarviNix.Wimlib
{
    /// <summary>
    /// Runs the image tool (id_lutil.exe beside the program) as WimLibAuthList does: its arguments
    /// one a line in Command.txt of the work folder, the encoded account key as the second
    /// argument; it writes its results into the work folder.
    /// </summary>
    public abstract class WimlibCommand
    {
        public const string WIM_EXE = "id_lutil.exe";

        public string OutputPath { get; protected set; }
        public bool IsExecutionSuccess { get; protected set; }

        protected bool Run(string encFile, IEnumerable<string> arguments)
        {
            try
            {
                Directory.CreateDirectory(OutputPath);
                File.WriteAllText(Path.Combine(OutputPath, "Command.txt"), WIM_EXE + "\n" + string.Join("\n", arguments), Encoding.UTF8);
                string key = File.Exists(encFile) ? File.ReadAllText(encFile, Encoding.UTF8) : string.Empty;
                using (Process process = Process.Start(new ProcessStartInfo
                {
                    FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, WIM_EXE),
                    Arguments = "\"" + Path.Combine(OutputPath, "Command.txt") + "\" " + Convert.ToBase64String(Encoding.UTF8.GetBytes(key)),
                    CreateNoWindow = true,
                    UseShellExecute = false
                }))
                {
                    process.WaitForExit();
                    return process.ExitCode == 0;
                }
            }
            catch (Exception ex)
            {
                new Util(Util.GetLocalPath(), AppDomain.CurrentDomain.BaseDirectory).Write_Trace("WimlibCommand: " + ex.Message);
                return false;
            }
        }

        protected static IEnumerable<string> References(List<string> refWims)
        {
            return (refWims ?? new List<string>()).Select(file => "--ref=" + file);
        }
    }

    /// <summary>
    /// The size and file count of a folder (FolderPath) of an image version: the tool lists the
    /// folder with its subfolders (authlist files of &lt;item fname size isdir/&gt;, UTF-16) and the
    /// sizes of its files are added up.
    /// </summary>
    public class WimLibSizeCommand : WimlibCommand
    {
        private readonly string wimFile;
        private readonly string encFile;
        private readonly List<string> refWims;

        public string Curr_index { get; set; }
        public string FolderPath { get; set; }
        public long TotalFolderSize { get; private set; }
        public long TotalFilesCount { get; private set; }

        /// <param name="encFile">the encoded account key (IBCOMMON\&lt;user&gt;\idwtemp)</param>
        public WimLibSizeCommand(string wimFile, string encFile, List<string> refWims)
        {
            this.wimFile = wimFile;
            this.encFile = encFile;
            this.refWims = refWims;
            OutputPath = Path.Combine(Path.GetDirectoryName(encFile) ?? string.Empty, "WimSize");
        }

        public void Execute()
        {
            if (Directory.Exists(OutputPath))
                Directory.Delete(OutputPath, true);
            IsExecutionSuccess = Run(encFile, new[] { "dir", wimFile, Curr_index }.Concat(References(refWims))
                .Concat(new[] { "--path=" + FolderPath, "--authlistpath=" + OutputPath, "--detailed", "--recursive", "--logpath=" + OutputPath }));
            foreach (string file in Directory.GetFiles(OutputPath, "authlist*"))
            {
                foreach (XElement item in XElement.Parse("<r>" + File.ReadAllText(file, Encoding.Unicode).Replace("&", "&amp;") + "</r>").Elements())
                {
                    if ((string)item.Attribute("isdir") == "1")
                        continue;
                    long size;
                    long.TryParse((string)item.Attribute("size"), out size);
                    TotalFolderSize += size;
                    TotalFilesCount++;
                }
            }
        }
    }

    /// <summary>
    /// A search of an image version: the tool writes the matches into SearchResults.txt of
    /// OutputPath, as the engine writes a search's results.
    /// </summary>
    public class WimlibSearchCommand : WimlibCommand
    {
        private readonly List<string> arguments;
        private readonly string encFile;

        public WimlibSearchCommand(string wimFile, string lastIndex, string searchText, string path, string encFile, long startIndex, long maxCount,
            List<string> refWims, bool fromPreviousPage, string terminateFile)
        {
            this.encFile = encFile;
            OutputPath = Path.Combine(Path.GetDirectoryName(encFile) ?? string.Empty, "WimSearch");
            arguments = new[] { "search", wimFile, lastIndex }.Concat(References(refWims)).Concat(new[]
            {
                "--path=" + path, "--search=" + searchText, "--start=" + startIndex, "--limit=" + maxCount,
                "--previous=" + (fromPreviousPage ? "1" : "0"), "--terminate=" + terminateFile, "--output=" + Path.Combine(OutputPath, "SearchResults.txt")
            }).ToList();
        }

        public void Execute()
        {
            IsExecutionSuccess = Run(encFile, arguments) && File.Exists(Path.Combine(OutputPath, "SearchResults.txt"));
        }
    }

    /// <summary>
    /// The computers with local image backups of the user on the local destination.
    /// </summary>
    public class WimlibLocalFolderSize
    {
        public List<ComboBoxItemDeviceID> GetNonDedupLocalDevices(string userName, Util util)
        {
            List<ComboBoxItemDeviceID> devices = new List<ComboBoxItemDeviceID>();
            try
            {
                string folder = WimlibConfigHelper.GetDeviceFolder(util, userName, string.Empty);
                if (!Directory.Exists(folder))
                    return devices;
                foreach (string device in Directory.GetDirectories(folder))
                {
                    string name = Path.GetFileName(device);
                    devices.Add(new ComboBoxItemDeviceID { DeviceID = name, ServerRoot = name, NickName = name, Text = name });
                }
            }
            catch (Exception ex)
            {
                util.Write_Trace("WimlibLocalFolderSize.GetNonDedupLocalDevices: " + ex.Message);
            }
            return devices;
        }
    }
}
