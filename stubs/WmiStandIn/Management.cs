// Stand-in for this machine's own WMI namespaces root\cimv2 and root\default, not Microsoft's code:
// a provider of the System.Management stand-in (Wmi.cs) with only what AgentDynamicSetup calls.
// Answered from this machine's own data: Win32_OperatingSystem, Win32_ComputerSystem, StdRegProv
// (Mono's registry) and Win32_Process.Create (starts the command here), and the disk classes of
// the Windows drives this machine stands in for (Disks.cs). Each step is told on standard error.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace WmiStandIn
{
    public sealed class LocalMachineProvider : IWmiProvider
    {
        public bool Serves(string wmiNamespace) =>
            string.Equals(wmiNamespace, @"root\cimv2", StringComparison.OrdinalIgnoreCase) || string.Equals(wmiNamespace, @"root\default", StringComparison.OrdinalIgnoreCase);

        /// <summary>The instances of the class on this machine.</summary>
        public IEnumerable<ManagementBaseObject> Instances(string className)
        {
            var values = new Dictionary<string, object>();
            switch (className.ToLowerInvariant())
            {
                case "win32_operatingsystem":
                    values["Caption"] = OsName();
                    values["Name"] = OsName();
                    values["OSArchitecture"] = Environment.Is64BitOperatingSystem ? "64-bit" : "32-bit";
                    values["ServicePackMajorVersion"] = 0;
                    values["ProductType"] = 1u;
                    values["Version"] = Environment.OSVersion.Version.ToString(3);
                    values["BuildNumber"] = Environment.OSVersion.Version.Build.ToString();
                    values["BootDevice"] = MachineDisks.BootDevice;
                    values["OSLanguage"] = 1033u;
                    values["OSProductSuite"] = 256u;
                    values["OSType"] = (ushort)36;
                    values["PortableOperatingSystem"] = false;
                    values["Primary"] = true;
                    values["Status"] = "OK";
                    break;
                case "win32_diskdrive":
                case "win32_diskpartition":
                case "win32_logicaldisk":
                    return MachineDisks.Instances(className);
                case "win32_computersystem":
                    values["Name"] = Environment.MachineName;
                    values["PartOfDomain"] = false;
                    values["Domain"] = "WORKGROUP";
                    values["Workgroup"] = "WORKGROUP";
                    break;
                default:
                    throw new ManagementException("Invalid class " + className);
            }
            Tell(className + " read");
            return new[] { WmiObjects.Create(@"root\cimv2", className, "Name", Environment.MachineName, values) };
        }

        public ManagementBaseObject Get(string path) =>
            Instances(new ManagementPath(path).ClassName).FirstOrDefault(o => string.Equals((string)o["__PATH"], path, StringComparison.OrdinalIgnoreCase)
                || string.Equals(new ManagementPath((string)o["__PATH"]).RelativePath, path.Replace('\'', '"'), StringComparison.OrdinalIgnoreCase));

        public IEnumerable<ManagementBaseObject> Related(ManagementObject source, string relatedClass, string relationshipClass) => MachineDisks.Related(source, relationshipClass);

        public IEnumerable<ManagementBaseObject> Relationships(ManagementObject source, string relationshipClass) => new ManagementBaseObject[0];

        /// <summary>StdRegProv's CreateKey/SetStringValue and Win32_Process.Create, done on this machine.</summary>
        public ManagementBaseObject Invoke(ManagementObject target, string methodName, ManagementBaseObject inParameters)
        {
            switch (target.Path.ClassName + "." + methodName)
            {
                case "StdRegProv.CreateKey":
                    string created = (string)Arg(inParameters, "sSubKeyName", 1);
                    Registry.LocalMachine.CreateSubKey(created).Close();
                    Tell("registry key HKLM\\" + created + " created");
                    return WmiObjects.Output(new Dictionary<string, object> { { "ReturnValue", 0u } });
                case "StdRegProv.SetStringValue":
                    string subKey = (string)Arg(inParameters, "sSubKeyName", 1), name = (string)Arg(inParameters, "sValueName", 2);
                    object value = Arg(inParameters, "sValue", 3);
                    using (RegistryKey key = Registry.LocalMachine.CreateSubKey(subKey))
                    {
                        key.SetValue(name, value);
                    }
                    Tell("registry value HKLM\\" + subKey + "\\" + name + " = " + value);
                    return WmiObjects.Output(new Dictionary<string, object> { { "ReturnValue", 0u } });
                case "Win32_Process.Create":
                    string commandLine = (string)Arg(inParameters, "CommandLine", 0);
                    Match parts = Regex.Match(commandLine, "^\\s*(\"[^\"]*\"|\\S+)\\s*(.*)$");
                    Process proc = Process.Start(new ProcessStartInfo(parts.Groups[1].Value.Trim('"'), parts.Groups[2].Value) { UseShellExecute = false });
                    Tell("process " + proc.Id + " started: " + commandLine);
                    return WmiObjects.Output(new Dictionary<string, object> { { "ReturnValue", 0u }, { "ProcessId", (uint)proc.Id } });
                default:
                    throw new ManagementException("Invalid method " + target.Path.ClassName + "." + methodName);
            }
        }

        /// <summary>An in-parameter by its name, or by its place when the method was given an argument array.</summary>
        private static object Arg(ManagementBaseObject inParameters, string name, int position) =>
            inParameters.Properties.Cast<PropertyData>().Any(p => p.Name.Equals(name, StringComparison.OrdinalIgnoreCase)) ? inParameters[name] : inParameters[position.ToString()];

        private static void Tell(string what)
        {
            Console.Error.WriteLine("WMI stand-in: " + what);
        }

        private static string OsName()
        {
            string osRelease = "/etc/os-release";
            if (File.Exists(osRelease))
            {
                foreach (string line in File.ReadAllLines(osRelease))
                {
                    if (line.StartsWith("PRETTY_NAME="))
                    {
                        return line.Substring(12).Trim('"');
                    }
                }
            }
            return Environment.OSVersion.VersionString;
        }
    }
}
