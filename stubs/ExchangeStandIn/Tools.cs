// Part of the Exchange stand-in (not Microsoft's code). This exe is, by the name it runs under:
//   diskshadow.exe -s script : runs the product's VSS scripts on the stand-in volumes: "create" copies
//       each added volume (<root>/Volumes/X) to <root>/Shadows/HarddiskVolumeShadowCopyN and lists the
//       copies; "exec" of the product's vssdisk.cmd waits as its vss_wait.vbs does (until the status file's
//       last line is "2"); "end backup" drops the copies; "load metadata"/"begin restore" check and open a restore.
//   vssadmin.exe list writers : the writers of this machine, the Microsoft Exchange Writer among them.
//   eseutil.exe /mk file.chk  : the checkpoint's header (its generation) as eseutil prints it.
//   ExchangeStandIn.exe install <root> : installs the stand-in Exchange server under root.
//   ExchangeStandIn.exe "<cmdlet line>" : the Exchange Management Shell, e.g. "Dismount-Database 'DB01'".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace ExchangeStandIn
{
    public static class Tools
    {
        private static readonly string[] Writers = { "System Writer", "Microsoft Exchange Writer", "Registry Writer" };

        public static int Main(string[] args)
        {
            string exe = Assembly.GetEntryAssembly().Location;
            switch (Path.GetFileNameWithoutExtension(exe).ToLowerInvariant())
            {
                case "diskshadow": return DiskShadow(args);
                case "vssadmin": return VssAdmin(args);
                case "eseutil": return EseUtil(args);
            }
            if (args.Length == 2 && args[0] == "install")
            {
                Organization.Install(args[1], exe);
                Console.WriteLine("Exchange stand-in installed in " + Path.GetFullPath(args[1]));
                return 0;
            }
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: ExchangeStandIn install <root> | ExchangeStandIn \"<cmdlet line>\"");
                return 1;
            }
            return ManagementShell.Run(args[0]);
        }

        private static string WriterId(string name)
        {
            using (MD5 md5 = MD5.Create())
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(name))).ToString("B");
        }

        private static int VssAdmin(string[] args)
        {
            if (!(args.Length == 2 && args[0] == "list" && args[1] == "writers"))
            {
                Console.Write("Error: Invalid command.\r\n");
                return 1;
            }
            var output = new StringBuilder("vssadmin stand-in - Volume Shadow Copy Service administrative command-line tool\r\n\r\n");
            foreach (string writer in Writers)
                output.Append("Writer name: '" + writer + "'\r\n   Writer Id: " + WriterId(writer) + "\r\n   State: [1] Stable\r\n   Last error: No error\r\n\r\n");
            Console.Write(output);
            return 0;
        }

        private static int EseUtil(string[] args)
        {
            if (args.Length != 2 || !args[0].Equals("/mk", StringComparison.OrdinalIgnoreCase) || !File.Exists(args[1]))
            {
                Console.WriteLine("Operation terminated with error -1811 (JET_errFileNotFound, File not found).");
                return 1;
            }
            string generation = Regex.Match(File.ReadAllText(args[1]), @"generation=0x([0-9A-Fa-f]+)").Groups[1].Value;
            Console.Write("Checkpoint file: " + args[1] + "\n\n      LastFullBackupCheckpoint: (0x0,0,0)\n      Checkpoint: (0x" + generation
                + ",8,16)\n\nOperation completed successfully in 0.0 seconds.\n");
            return 0;
        }

        private static int DiskShadow(string[] args)
        {
            int script = Array.FindIndex(args, a => a.Equals("-s", StringComparison.OrdinalIgnoreCase));
            if (script < 0 || script + 1 >= args.Length || !File.Exists(args[script + 1]))
            {
                Console.WriteLine("The script file name is not valid.");
                return 1;
            }
            string root = Organization.InstalledRoot();
            string metadata = null;
            var volumes = new List<string>();
            var shadows = new List<string>();
            foreach (string raw in File.ReadAllLines(args[script + 1]))
            {
                string line = raw.Trim();
                if (line.Length == 0) continue;
                Console.WriteLine("-> " + line);
                string command = Regex.Match(line, @"^(set \w+|writer \w+|begin \w+|end \w+|add volume|load metadata|create|exec)\b", RegexOptions.IgnoreCase).Value.ToLowerInvariant();
                string rest = line.Substring(command.Length).Trim();
                if (command == "set metadata") metadata = rest;
                else if (command == "set context" || command == "set verbose" || command == "begin backup" || command == "end restore") { }
                else if (command == "writer verify" || command == "writer exclude")
                {
                    if (!Writers.Any(w => WriterId(w) == rest)) return Fail("The writer " + rest + " was not found.");
                }
                else if (command == "add volume")
                {
                    string volume = rest.Split(' ')[0].TrimEnd('\\').ToUpperInvariant();
                    if (root == null || !Directory.Exists(Path.Combine(root, "Volumes", volume.TrimEnd(':')))) return Fail("The volume " + volume + " is not valid.");
                    volumes.Add(volume);
                }
                else if (command == "create")
                {
                    string setId = Guid.NewGuid().ToString("B");
                    foreach (string volume in volumes)
                    {
                        int n = 1;
                        while (Directory.Exists(Path.Combine(root, "Shadows", "HarddiskVolumeShadowCopy" + n))) n++;
                        string device = Path.Combine(root, "Shadows", "HarddiskVolumeShadowCopy" + n);
                        Copy(Path.Combine(root, "Volumes", volume.TrimEnd(':')), device);
                        shadows.Add(device);
                        Console.WriteLine("\t* Shadow copy ID = " + Guid.NewGuid().ToString("B") + "\t\t%shadow_" + volume.TrimEnd(':') + "%");
                        Console.WriteLine("\t\t- Shadow copy set: " + setId + "\t%VSS_SHADOW_SET%");
                        Console.WriteLine("\t\t- Original count of shadow copies = " + volumes.Count);
                        Console.WriteLine("\t\t- Original volume name: [" + volume + "\\]");
                        Console.WriteLine("\t\t- Shadow copy device name: " + device);
                    }
                    if (metadata != null)
                        File.WriteAllLines(metadata, new[] { "shadow set " + setId }.Concat(volumes.Select(v => "volume " + v)).Concat(Writers.Select(w => "writer " + WriterId(w) + " " + w)));
                    Console.WriteLine("Number of shadow copies listed: " + volumes.Count);
                }
                else if (command == "exec")
                {
                    foreach (string cmd in File.ReadAllLines(rest))
                    {
                        Match start = Regex.Match(cmd, @"^\s*START\s+/Wait\s+wscript\s+(.+)$", RegexOptions.IgnoreCase);
                        if (!start.Success) return Fail("The command " + cmd + " could not be run.");
                        WaitScript(start.Groups[1].Value.Replace("\"", "").Trim());
                    }
                }
                else if (command == "end backup")
                {
                    foreach (string device in shadows) Directory.Delete(device, true);
                    Console.WriteLine("The shadow copies of this backup were deleted.");
                }
                else if (command == "load metadata")
                {
                    if (!File.Exists(Path.GetFullPath(rest))) return Fail("The metadata file " + rest + " could not be loaded.");
                    metadata = rest;
                }
                else if (command == "begin restore")
                {
                    if (metadata == null) return Fail("No metadata was loaded.");
                    Console.WriteLine("The restore operation has started. Please issue END RESTORE when it is complete.");
                }
                else return Fail("Unknown command: " + line);
            }
            return 0;
        }

        /// <summary>What the product's vss_wait.vbs does: every Sleep ms, reread the file it opens until its last line is the awaited value.</summary>
        private static void WaitScript(string vbs)
        {
            string text = File.ReadAllText(vbs);
            string file = Regex.Match(text, "OpenTextFile\\(\"([^\"]+)\"").Groups[1].Value;
            int sleep = int.Parse(Regex.Match(text, @"Sleep\((\d+)\)").Groups[1].Value);
            string awaited = Regex.Match(text, "Do While strNextLine <> \"([^\"]*)\"").Groups[1].Value;
            string last = null;
            while (last != awaited)
            {
                Thread.Sleep(sleep);
                if (!File.Exists(file)) return;
                last = File.ReadAllLines(file).LastOrDefault() ?? last;
            }
        }

        private static void Copy(string source, string target)
        {
            Directory.CreateDirectory(target);
            foreach (string file in Directory.GetFiles(source)) File.Copy(file, Path.Combine(target, Path.GetFileName(file)));
            foreach (string folder in Directory.GetDirectories(source)) Copy(folder, Path.Combine(target, Path.GetFileName(folder)));
        }

        private static int Fail(string message)
        {
            Console.WriteLine(message);
            return 1;
        }
    }

    /// <summary>
    /// The management shell: runs the line in a runspace with the Exchange snap-in and prints each object's
    /// properties. A class of its own, so that the tools run without System.Management.Automation beside them.
    /// </summary>
    internal static class ManagementShell
    {
        internal static int Run(string line)
        {
            RunspaceConfiguration configuration = RunspaceConfiguration.Create();
            configuration.AddPSSnapIn(ExchangeCmdlets.SnapIn, out PSSnapInException warning);
            if (warning != null)
            {
                Console.WriteLine(warning.Message);
                return 1;
            }
            using (Runspace runspace = RunspaceFactory.CreateRunspace(configuration))
            {
                runspace.Open();
                foreach (PSObject o in runspace.CreatePipeline(line).Invoke())
                    Console.WriteLine(string.Join("  ", o.Properties.Select(p => p.Name + "=" + p.Value)));
            }
            return 0;
        }
    }
}
