// Stand-in for Windows Management Instrumentation (System.Management), not Microsoft's code: Mono's
// System.Management throws. Only the members that 001 AgentDynamicSetup calls. A scope connects only
// to this machine ("remote" computers that are this one); queries and methods are answered from this
// machine's own data: Win32_OperatingSystem, Win32_ComputerSystem, StdRegProv (Mono's registry) and
// Win32_Process.Create (starts the command here). Each step is told on standard error.
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace System.Management
{
    public enum ImpersonationLevel { Default, Anonymous, Identify, Impersonate, Delegate }

    public enum AuthenticationLevel { Default, None, Connect, Call, Packet, PacketIntegrity, PacketPrivacy, Unchanged }

    public class ConnectionOptions
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string Authority { get; set; }
        public TimeSpan Timeout { get; set; }
        public ImpersonationLevel Impersonation { get; set; }
        public AuthenticationLevel Authentication { get; set; }
        public bool EnablePrivileges { get; set; }
    }

    public class ObjectGetOptions { }

    public class ManagementPath
    {
        public ManagementPath(string path) { Path = path; }
        public string Path { get; set; }

        /// <summary>The computer of a path such as \\host\root\cimv2, "." when it names none.</summary>
        internal string Server
        {
            get { return Path.StartsWith("\\\\") ? Path.Substring(2).Split('\\')[0] : "."; }
        }
    }

    public class ManagementScope
    {
        public ManagementScope(string path) : this(new ManagementPath(path), null) { }
        public ManagementScope(string path, ConnectionOptions options) : this(new ManagementPath(path), options) { }
        public ManagementScope(ManagementPath path, ConnectionOptions options)
        {
            Path = path;
            Options = options ?? new ConnectionOptions();
        }

        public ManagementPath Path { get; set; }
        public ConnectionOptions Options { get; set; }

        public void Connect()
        {
            string server = Path.Server;
            bool local = server == "." || string.Equals(server, "localhost", StringComparison.OrdinalIgnoreCase)
                || string.Equals(server, Environment.MachineName, StringComparison.OrdinalIgnoreCase);
            IPAddress address;
            if (!local && IPAddress.TryParse(server, out address))
                local = IPAddress.IsLoopback(address) || Dns.GetHostAddresses(Dns.GetHostName()).Contains(address);
            if (!local)
                throw new COMException("The RPC server is unavailable. (WMI stand-in: only this machine answers)");
            Tell("connected to \\\\" + server + (Options.Username == null ? "" : " as " + Options.Username));
        }

        internal static void Tell(string what)
        {
            Console.Error.WriteLine("WMI stand-in: " + what);
        }
    }

    public class ObjectQuery
    {
        public ObjectQuery(string query) { QueryString = query; }
        public string QueryString { get; set; }
    }

    public class ManagementObjectSearcher
    {
        private readonly ManagementScope scope;
        private readonly ObjectQuery query;

        public ManagementObjectSearcher(string scope, string query) : this(new ManagementScope(scope), new ObjectQuery(query)) { }
        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query)
        {
            this.scope = scope;
            this.query = query;
        }

        public ManagementObjectCollection Get()
        {
            scope.Connect();
            string className = Regex.Match(query.QueryString, @"\bfrom\s+(\w+)", RegexOptions.IgnoreCase).Groups[1].Value;
            ManagementScope.Tell("query " + query.QueryString);
            return new ManagementClass(scope, new ManagementPath(className), null).GetInstances();
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementObject> items;
        internal ManagementObjectCollection(List<ManagementObject> items) { this.items = items; }
        public int Count { get { return items.Count; } }
        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }

    public class PropertyData
    {
        internal PropertyData(string name, object value) { Name = name; Value = value; }
        public string Name { get; private set; }
        public object Value { get; set; }
    }

    public class PropertyDataCollection
    {
        private readonly Dictionary<string, object> values;
        internal PropertyDataCollection(Dictionary<string, object> values) { this.values = values; }

        public PropertyData this[string name]
        {
            get
            {
                if (!values.ContainsKey(name)) throw new ManagementException("Not found");
                return new PropertyData(name, values[name]);
            }
        }
    }

    public class ManagementException : Exception
    {
        public ManagementException(string message) : base(message) { }
    }

    public class ManagementBaseObject
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public PropertyDataCollection Properties { get { return new PropertyDataCollection(Values); } }
        public object this[string name] { get { return Properties[name].Value; } }
        public object GetPropertyValue(string name) { return this[name]; }
    }

    public class ManagementObject : ManagementBaseObject { }

    public class ManagementClass : ManagementObject
    {
        private readonly ManagementScope scope;
        private readonly string className;

        public ManagementClass(string path) : this(new ManagementScope("root\\cimv2"), new ManagementPath(path), null) { }
        public ManagementClass(ManagementScope scope, ManagementPath path, ObjectGetOptions options)
        {
            this.scope = scope;
            className = path.Path.Split(':').Last();
        }

        /// <summary>The instances of the class on this machine.</summary>
        public ManagementObjectCollection GetInstances()
        {
            var instance = new ManagementObject();
            switch (className.ToLowerInvariant())
            {
                case "win32_operatingsystem":
                    instance.Values["Caption"] = OsName();
                    instance.Values["OSArchitecture"] = Environment.Is64BitOperatingSystem ? "64-bit" : "32-bit";
                    instance.Values["ServicePackMajorVersion"] = 0;
                    instance.Values["ProductType"] = 1;
                    break;
                case "win32_computersystem":
                    instance.Values["Name"] = Environment.MachineName;
                    instance.Values["PartOfDomain"] = false;
                    instance.Values["Domain"] = "WORKGROUP";
                    instance.Values["Workgroup"] = "WORKGROUP";
                    break;
                default:
                    throw new ManagementException("Invalid class " + className);
            }
            return new ManagementObjectCollection(new List<ManagementObject> { instance });
        }

        /// <summary>StdRegProv's CreateKey/SetStringValue and Win32_Process.Create, done on this machine.</summary>
        public object InvokeMethod(string methodName, object[] args)
        {
            scope.Connect();
            switch (className + "." + methodName)
            {
                case "StdRegProv.CreateKey":
                    Registry.LocalMachine.CreateSubKey((string)args[1]).Close();
                    ManagementScope.Tell("registry key HKLM\\" + args[1] + " created");
                    return 0u;
                case "StdRegProv.SetStringValue":
                    using (RegistryKey key = Registry.LocalMachine.CreateSubKey((string)args[1]))
                        key.SetValue((string)args[2], args[3]);
                    ManagementScope.Tell("registry value HKLM\\" + args[1] + "\\" + args[2] + " = " + args[3]);
                    return 0u;
                case "Win32_Process.Create":
                    string commandLine = (string)args[0];
                    Match parts = Regex.Match(commandLine, "^\\s*(\"[^\"]*\"|\\S+)\\s*(.*)$");
                    Process proc = Process.Start(new ProcessStartInfo(parts.Groups[1].Value.Trim('"'), parts.Groups[2].Value) { UseShellExecute = false });
                    args[3] = (uint)proc.Id;
                    ManagementScope.Tell("process " + proc.Id + " started: " + commandLine);
                    return 0u;
                default:
                    throw new ManagementException("Invalid method " + className + "." + methodName);
            }
        }

        private static string OsName()
        {
            string osRelease = "/etc/os-release";
            if (File.Exists(osRelease))
                foreach (string line in File.ReadAllLines(osRelease))
                    if (line.StartsWith("PRETTY_NAME="))
                        return line.Substring(12).Trim('"');
            return Environment.OSVersion.VersionString;
        }
    }
}
