// Stand-in for the product's disk imaging program id_diskimage.exe (not the maker's code), a
// dd-style copier that the service's disk image job (GarviNix DiskImageBackup) starts with
//   if=<input> [iflag=coe] of=<output> [oflag=coe] [bs=<block size>] [count=<blocks>]
// A device \\.\X: (or \\?\X:, X:) is the Windows drive X this machine stands in for: the disk
// image file the setting WINDOWS_DRIVE_X names (as in stubs/WindowsVolumes); a volume device
// \\.\Volume{id} is the drive whose volume id stubs/WmiStandIn gives (MSFT_Volume); a disk
// \\.\PHYSICALDRIVEn is the first drive of the disk n that the setting WINDOWS_DISK_n makes
// (stubs/WmiStandIn). Other names are files; X:\dir\file on a drive X whose setting names a
// folder is dir/file in that folder. A disk restore comes as <image> <disk number>
// <disk type> <original image>: the image is copied onto the disk. It copies count blocks of bs
// bytes (all when count is missing, and never past the end of the input) from the start of the
// input to the start of the output; a device keeps its size, a file is written anew (its folder
// made). coe (continue on error) has nothing to do here. The exit code is 0 when the copy is
// done, 1 on a wrong argument, a file on a drive X with no such folder or a failed copy.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace DiskImageTool
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            try
            {
                Dictionary<string, string> options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (string arg in args)
                {
                    int eq = arg.IndexOf('=');
                    if (eq > 0)
                        options[arg.Substring(0, eq)] = arg.Substring(eq + 1).Trim('"');
                }
                if (!options.ContainsKey("if") && args.Length > 1)
                {
                    options["if"] = args[0];
                    options["of"] = @"\\.\PHYSICALDRIVE" + args[1];
                }
                bool outputIsDevice;
                string input = Resolve(options["if"], out bool unused), output = Resolve(options["of"], out outputIsDevice);
                if (!outputIsDevice)
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(output)));
                long blockSize = options.ContainsKey("bs") ? long.Parse(options["bs"]) : 512;
                long length = new FileInfo(input).Length;
                if (options.ContainsKey("count"))
                    length = Math.Min(length, long.Parse(options["count"]) * blockSize);
                using (FileStream source = new FileStream(input, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (FileStream target = new FileStream(output, outputIsDevice ? FileMode.Open : FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                {
                    byte[] buffer = new byte[blockSize];
                    long copied = 0;
                    while (copied < length)
                    {
                        int read = source.Read(buffer, 0, (int)Math.Min(blockSize, length - copied));
                        if (read <= 0)
                            break;
                        target.Write(buffer, 0, read);
                        copied += read;
                    }
                    Console.WriteLine(copied + " bytes copied");
                }
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("id_diskimage stand-in: " + ex.Message);
                return 1;
            }
        }

        private static string Resolve(string name, out bool isDevice)
        {
            Match drive = Regex.Match(name, @"^(?:\\\\[.?]\\)?([A-Za-z]):\\?$");
            // The volume device's backslashes as they come: Mono hands arguments on by shell rules.
            Match volume = Regex.Match(name, @"^[\\.?]*Volume(\{[0-9a-fA-F-]+\})\\?$");
            Match disk = Regex.Match(name, @"^[\\.]*PHYSICALDRIVE(\d+)$", RegexOptions.IgnoreCase);
            if (disk.Success)
                return Resolve((Environment.GetEnvironmentVariable("WINDOWS_DISK_" + disk.Groups[1].Value) ?? "?").Substring(0, 1) + ":", out isDevice);
            if (volume.Success)
                return VolumeImage(volume.Groups[1].Value, out isDevice);
            isDevice = drive.Success;
            Match file = Regex.Match(name, @"^([A-Za-z]):\\(.+)$");
            string folder = file.Success ? Environment.GetEnvironmentVariable("WINDOWS_DRIVE_" + char.ToUpperInvariant(file.Groups[1].Value[0])) : null;
            if (!isDevice)
                return Path.DirectorySeparatorChar == '\\' ? name : Directory.Exists(folder) ? Path.Combine(folder, file.Groups[2].Value.Replace('\\', '/'))
                    : file.Success ? throw new IOException("No folder stands for drive " + file.Groups[1].Value + ": of " + name) : name.Replace('\\', '/');
            string image = Environment.GetEnvironmentVariable("WINDOWS_DRIVE_" + char.ToUpperInvariant(drive.Groups[1].Value[0]));
            if (string.IsNullOrEmpty(image) || !File.Exists(image))
                throw new IOException("No disk image stands for " + name);
            return image;
        }

        /// <summary>
        /// The image of the drive whose volume id is id: the GUID of the MD5 of the drive's full
        /// path, as the WMI stand-in makes it.
        /// </summary>
        private static string VolumeImage(string id, out bool isDevice)
        {
            isDevice = true;
            for (char letter = 'A'; letter <= 'Z'; letter++)
            {
                string image = Environment.GetEnvironmentVariable("WINDOWS_DRIVE_" + letter);
                if (string.IsNullOrEmpty(image) || !File.Exists(image))
                    continue;
                using (MD5 md5 = MD5.Create())
                {
                    if (new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(Path.GetFullPath(image)))).ToString("B").Equals(id, StringComparison.OrdinalIgnoreCase))
                        return image;
                }
            }
            throw new IOException("No disk image stands for volume " + id);
        }
    }
}
