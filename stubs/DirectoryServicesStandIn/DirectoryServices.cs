// Stand-in for the Windows network's browse list (System.DirectoryServices, WinNT provider), not
// Microsoft's code. "WinNT://<workgroup or domain>" holds this machine's computers: the names that
// /etc/hosts gives to this machine's loopback addresses (the stand-in network has no other computer).
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

[assembly: AssemblyVersion("4.0.0.0")]

namespace System.DirectoryServices
{
    public class DirectoryEntry : IDisposable
    {
        private readonly string path;

        public DirectoryEntry(string path) : this(path, path.TrimEnd('/').Split('/').Last(), "Domain") { }

        private DirectoryEntry(string path, string name, string schemaClassName)
        {
            this.path = path;
            Name = name;
            SchemaClassName = schemaClassName;
        }

        public string Name { get; private set; }
        public string SchemaClassName { get; private set; }

        public DirectoryEntries Children
        {
            get
            {
                var names = new List<string>();
                if (SchemaClassName == "Domain" && File.Exists("/etc/hosts"))
                    foreach (string line in File.ReadAllLines("/etc/hosts"))
                    {
                        string[] fields = line.Split('#')[0].Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                        if (fields.Length > 1 && fields[0].StartsWith("127."))
                            names.AddRange(fields.Skip(1).Where(n => !names.Contains(n, StringComparer.OrdinalIgnoreCase)));
                    }
                return new DirectoryEntries(names.Select(n => new DirectoryEntry(path.TrimEnd('/') + "/" + n, n, "Computer")).ToList());
            }
        }

        public void Dispose() { }
    }

    public class DirectoryEntries : IEnumerable
    {
        private readonly List<DirectoryEntry> entries;
        internal DirectoryEntries(List<DirectoryEntry> entries) { this.entries = entries; }
        public IEnumerator GetEnumerator() { return entries.GetEnumerator(); }
    }
}
