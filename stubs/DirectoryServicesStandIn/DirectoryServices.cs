// Stand-in for the Windows network's browse list (System.DirectoryServices, WinNT provider), not
// Microsoft's code. "WinNT://<workgroup or domain>" holds this machine's computers: the names that
// /etc/hosts gives to this machine's loopback addresses (the stand-in network has no other computer).
// "LDAP://RootDSE" is the directory of this machine's user domain: its defaultNamingContext.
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

        public PropertyCollection Properties
        {
            get
            {
                var properties = new PropertyCollection();
                if (path.Equals("LDAP://RootDSE", StringComparison.OrdinalIgnoreCase))
                    properties.Add("defaultNamingContext", string.Join(",", Environment.UserDomainName.Split('.').Select(part => "DC=" + part)));
                return properties;
            }
        }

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

    public class PropertyCollection
    {
        private readonly Dictionary<string, PropertyValueCollection> values = new Dictionary<string, PropertyValueCollection>(StringComparer.OrdinalIgnoreCase);

        internal void Add(string name, object value) { this[name].Add(value); }

        public PropertyValueCollection this[string propertyName]
        {
            get
            {
                PropertyValueCollection value;
                if (!values.TryGetValue(propertyName, out value))
                    values[propertyName] = value = new PropertyValueCollection();
                return value;
            }
        }
    }

    public class PropertyValueCollection : CollectionBase
    {
        public object this[int index] { get { return List[index]; } set { List[index] = value; } }

        public int Add(object value) { return List.Add(value); }
    }
}
