// Stand-in for WMI's System.Management: scopes, paths, queries, objects, classes and searchers,
// only the members the product calls. A namespace is answered by a provider (WmiStandIn.IWmiProvider)
// found in the *StandIn.dll files beside this assembly, e.g. root\virtualization\v2 by the Hyper-V
// stand-in; root\cimv2 and root\default by this machine's own provider (Management.cs). Any other
// namespace throws NotImplementedException, as Mono's System.Management does. A scope that names a
// computer reaches it only when it is this machine.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using WmiStandIn;

[assembly: AssemblyVersion("4.0.0.0")]

namespace System.Management
{
    public enum TextFormat
    {
        Mof,
        CimDtd20,
        WmiDtd20
    }

    public enum ImpersonationLevel
    {
        Default,
        Anonymous,
        Identify,
        Impersonate,
        Delegate
    }

    public enum AuthenticationLevel
    {
        Default,
        None,
        Connect,
        Call,
        Packet,
        PacketIntegrity,
        PacketPrivacy,
        Unchanged
    }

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

    public class ObjectGetOptions
    {
    }

    public class InvokeMethodOptions
    {
    }

    public class ManagementException : SystemException
    {
        public ManagementException()
        {
        }

        public ManagementException(string message) : base(message)
        {
        }
    }

    public class ManagementScope
    {
        public ManagementScope(string path) : this(path, null)
        {
        }

        public ManagementScope(string path, ConnectionOptions options) : this(new ManagementPath(path), options)
        {
        }

        public ManagementScope(ManagementPath path, ConnectionOptions options)
        {
            Path = path;
            Options = options ?? new ConnectionOptions();
            NamespacePath = Providers.NamespaceOf(path.Path);
        }

        public ManagementPath Path { get; set; }

        public ConnectionOptions Options { get; set; }

        internal string NamespacePath { get; }

        public void Connect()
        {
            Providers.For(this);
        }
    }

    public class ManagementPath
    {
        public ManagementPath()
        {
        }

        public ManagementPath(string path)
        {
            Path = path;
        }

        public string Path { get; set; }

        public string ClassName => Providers.ClassOf(Path);

        /// <summary>The path without its server and namespace ("Class.Key=\"value\"").</summary>
        public string RelativePath => (Path ?? string.Empty).Contains(":") ? Path.Substring(Path.IndexOf(':') + 1) : Path;

        public override string ToString() => Path;
    }

    public class ObjectQuery
    {
        public ObjectQuery(string query)
        {
            QueryString = query;
        }

        public string QueryString { get; set; }
    }

    public class PropertyData
    {
        private readonly ManagementBaseObject owner;

        internal PropertyData(ManagementBaseObject owner, string name)
        {
            this.owner = owner;
            Name = name;
        }

        public string Name { get; }

        public object Value
        {
            get => owner[Name];
            set => owner[Name] = value;
        }
    }

    public class PropertyDataCollection : ICollection
    {
        private readonly ManagementBaseObject owner;

        internal PropertyDataCollection(ManagementBaseObject owner)
        {
            this.owner = owner;
        }

        public int Count => owner.Values.Count;
        public bool IsSynchronized => false;
        public object SyncRoot => this;

        public PropertyData this[string propertyName] => owner.Values.ContainsKey(propertyName) ? new PropertyData(owner, propertyName) : throw new ManagementException("Not found");

        public void CopyTo(Array array, int index) => owner.Values.Keys.Select(k => new PropertyData(owner, k)).ToArray().CopyTo(array, index);

        public PropertyDataEnumerator GetEnumerator() => new PropertyDataEnumerator(owner.Values.Keys.Select(k => new PropertyData(owner, k)).ToList());

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public class PropertyDataEnumerator : IEnumerator
        {
            private readonly List<PropertyData> items;
            private int index = -1;

            internal PropertyDataEnumerator(List<PropertyData> items)
            {
                this.items = items;
            }

            public PropertyData Current => items[index];
            object IEnumerator.Current => Current;
            public bool MoveNext() => ++index < items.Count;
            public void Reset() => index = -1;
        }
    }

    public class ManagementBaseObject : IDisposable
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        internal string ClassName { get; set; }

        public object this[string propertyName]
        {
            get => Values.TryGetValue(propertyName, out object value) ? value : string.Equals(propertyName, "__CLASS", StringComparison.OrdinalIgnoreCase) ? ClassName : throw new ManagementException("Not found: " + ClassName + "." + propertyName);
            set => Values[propertyName] = value;
        }

        public PropertyDataCollection Properties => new PropertyDataCollection(this);

        /// <summary>The system properties: __CLASS.</summary>
        public PropertyDataCollection SystemProperties => new PropertyDataCollection(new ManagementBaseObject { ClassName = ClassName, Values = { ["__CLASS"] = ClassName } });

        public object GetPropertyValue(string propertyName) => this[propertyName];

        /// <summary>The object as embedded-instance text: CIM-XML for CimDtd20/WmiDtd20, else MOF.</summary>
        public string GetText(TextFormat format)
        {
            var text = new StringBuilder();
            if (format == TextFormat.Mof)
            {
                text.Append("instance of ").Append(ClassName).Append("\n{\n");
                foreach (var pair in Values)
                {
                    text.Append('\t').Append(pair.Key).Append(" = \"").Append(pair.Value).Append("\";\n");
                }
                return text.Append("};").ToString();
            }
            text.Append("<INSTANCE CLASSNAME=\"").Append(ClassName).Append("\">");
            foreach (var pair in Values.Where(p => p.Value != null))
            {
                if (pair.Value is Array array && !(pair.Value is byte[]))
                {
                    text.Append("<PROPERTY.ARRAY NAME=\"").Append(pair.Key).Append("\"><VALUE.ARRAY>");
                    foreach (object item in array)
                    {
                        text.Append("<VALUE>").Append(Escape(item)).Append("</VALUE>");
                    }
                    text.Append("</VALUE.ARRAY></PROPERTY.ARRAY>");
                }
                else
                {
                    text.Append("<PROPERTY NAME=\"").Append(pair.Key).Append("\"><VALUE>").Append(Escape(pair.Value)).Append("</VALUE></PROPERTY>");
                }
            }
            return text.Append("</INSTANCE>").ToString();
        }

        private static string Escape(object value)
        {
            string text = value is bool b ? (b ? "TRUE" : "FALSE") : Convert.ToString(value, Globalization.CultureInfo.InvariantCulture);
            return Security.SecurityElement.Escape(text);
        }

        public void Dispose()
        {
        }

        public override string ToString() => ClassName;
    }

    public class ManagementObject : ManagementBaseObject
    {
        public ManagementObject()
        {
        }

        public ManagementObject(string path) : this(new ManagementScope(Providers.NamespaceOf(path)), new ManagementPath(path), null)
        {
        }

        public ManagementObject(ManagementScope scope, ManagementPath path, ObjectGetOptions options)
        {
            Scope = scope;
            Path = path;
            ClassName = path?.ClassName;
        }

        public ManagementPath Path { get; internal set; }

        public ManagementScope Scope { get; internal set; }

        /// <summary>Reads the object's current properties from the provider.</summary>
        public void Get()
        {
            ManagementBaseObject current = Providers.For(Scope).Get(Path.Path) ?? throw new ManagementException("Not found: " + Path.Path);
            Values.Clear();
            foreach (var pair in current.Values)
            {
                Values[pair.Key] = pair.Value;
            }
            ClassName = current.ClassName;
        }

        public ManagementObjectCollection GetRelated(string relatedClass)
        {
            return GetRelated(relatedClass, null, null, null, null, null, false, null);
        }

        public ManagementObjectCollection GetRelated(string relatedClass, string relationshipClass, string relationshipQualifier, string relatedQualifier,
            string relatedRole, string thisRole, bool classDefinitionsOnly, EnumerationOptions options)
        {
            return new ManagementObjectCollection(Providers.For(Scope).Related(this, relatedClass, relationshipClass));
        }

        public ManagementObjectCollection GetRelationships(string relationshipClass)
        {
            return new ManagementObjectCollection(Providers.For(Scope).Relationships(this, relationshipClass));
        }

        public ManagementBaseObject GetMethodParameters(string methodName)
        {
            return new ManagementBaseObject { ClassName = "__PARAMETERS" };
        }

        public ManagementBaseObject InvokeMethod(string methodName, ManagementBaseObject inParameters, InvokeMethodOptions options)
        {
            return Providers.For(Scope).Invoke(this, methodName, inParameters ?? new ManagementBaseObject());
        }

        /// <summary>The method with its arguments in order (in-parameters "0", "1" ... for the provider); returns its ReturnValue.</summary>
        public object InvokeMethod(string methodName, object[] args)
        {
            var inParameters = new ManagementBaseObject { ClassName = "__PARAMETERS" };
            for (int i = 0; i < args.Length; i++)
            {
                inParameters[i.ToString()] = args[i];
            }
            return InvokeMethod(methodName, inParameters, null)["ReturnValue"];
        }

        public new void Dispose()
        {
        }
    }

    public class ManagementClass : ManagementObject
    {
        public ManagementClass(string path) : this(new ManagementScope(path.Contains(":") ? Providers.NamespaceOf(path) : @"root\cimv2"), new ManagementPath(Providers.ClassOf(path)), null)
        {
        }

        public ManagementClass(ManagementScope scope, ManagementPath path, ObjectGetOptions options) : base(scope, path, options)
        {
            ClassName = path.Path;
        }

        public ManagementObject CreateInstance()
        {
            return new ManagementObject { Scope = Scope, ClassName = ClassName };
        }

        public ManagementObjectCollection GetInstances()
        {
            return new ManagementObjectCollection(Providers.For(Scope).Instances(ClassName));
        }
    }

    public class EnumerationOptions
    {
    }

    public class ManagementObjectCollection : ICollection, IDisposable
    {
        private readonly List<ManagementBaseObject> items;

        internal ManagementObjectCollection(IEnumerable<ManagementBaseObject> items)
        {
            this.items = items.ToList();
        }

        public int Count => items.Count;
        public bool IsSynchronized => false;
        public object SyncRoot => this;

        public void CopyTo(Array array, int index) => items.ToArray().CopyTo(array, index);

        public ManagementObjectEnumerator GetEnumerator() => new ManagementObjectEnumerator(items);

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Dispose()
        {
        }

        public class ManagementObjectEnumerator : IEnumerator, IDisposable
        {
            private readonly List<ManagementBaseObject> items;
            private int index = -1;

            internal ManagementObjectEnumerator(List<ManagementBaseObject> items)
            {
                this.items = items;
            }

            public ManagementBaseObject Current => items[index];
            object IEnumerator.Current => Current;
            public bool MoveNext() => ++index < items.Count;
            public void Reset() => index = -1;

            public void Dispose()
            {
            }
        }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        private readonly ManagementScope scope;
        private readonly string query;

        public ManagementObjectSearcher(string queryString) : this(@"root\cimv2", queryString)
        {
        }

        public ManagementObjectSearcher(string scope, string queryString) : this(new ManagementScope(scope), new ObjectQuery(queryString))
        {
        }

        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query)
        {
            this.scope = scope;
            this.query = query.QueryString;
        }

        public ManagementObjectCollection Get()
        {
            IWmiProvider provider = Providers.For(scope);
            Match associators = Regex.Match(query, @"^\s*ASSOCIATORS\s+OF\s+\{(.+)\}\s+WHERE\s+AssocClass\s*=\s*(\w+)\s*$", RegexOptions.IgnoreCase);
            if (associators.Success)
            {
                var source = new ManagementObject(scope, new ManagementPath(associators.Groups[1].Value), null);
                source.Get();
                return new ManagementObjectCollection(provider.Related(source, null, associators.Groups[2].Value));
            }
            Match select = Regex.Match(query, @"^\s*SELECT\s+.+?\s+FROM\s+(\w+)(?:\s+WHERE\s+(.+?))?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!select.Success)
            {
                throw new ManagementException("Invalid query: " + query);
            }
            Func<ManagementBaseObject, bool> where = select.Groups[2].Success ? Wql.Condition(select.Groups[2].Value) : o => true;
            return new ManagementObjectCollection(provider.Instances(select.Groups[1].Value).Where(where));
        }

        public void Dispose()
        {
        }
    }
}

namespace WmiStandIn
{
    using System;
    using System.Management;

    /// <summary>Answers one WMI namespace; found in the *StandIn.dll files beside this assembly.</summary>
    public interface IWmiProvider
    {
        bool Serves(string wmiNamespace);

        IEnumerable<ManagementBaseObject> Instances(string className);

        /// <summary>The object at a path (as made by WmiObjects.Create); null when it is gone.</summary>
        ManagementBaseObject Get(string path);

        IEnumerable<ManagementBaseObject> Related(ManagementObject source, string relatedClass, string relationshipClass);

        IEnumerable<ManagementBaseObject> Relationships(ManagementObject source, string relationshipClass);

        ManagementBaseObject Invoke(ManagementObject target, string methodName, ManagementBaseObject inParameters);
    }

    /// <summary>Builds the objects a provider hands out.</summary>
    public static class WmiObjects
    {
        public static ManagementObject Create(string wmiNamespace, string className, string keyName, string keyValue, IDictionary<string, object> values)
        {
            string path = "\\\\" + Environment.MachineName + "\\" + wmiNamespace + ":" + className + "." + keyName + "=\"" + keyValue.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
            var result = new ManagementObject(new ManagementScope(wmiNamespace), new ManagementPath(path), null);
            foreach (var pair in values)
            {
                result[pair.Key] = pair.Value;
            }
            result["__PATH"] = path;
            return result;
        }

        public static ManagementBaseObject Output(IDictionary<string, object> values)
        {
            var result = new ManagementBaseObject { ClassName = "__PARAMETERS" };
            foreach (var pair in values)
            {
                result[pair.Key] = pair.Value;
            }
            return result;
        }

        /// <summary>The key value in a path made by Create.</summary>
        public static string KeyOf(string path)
        {
            Match m = Regex.Match(path ?? string.Empty, "\\.\\w+=\"(.*)\"$");
            return m.Success ? m.Groups[1].Value.Replace("\\\"", "\"").Replace("\\\\", "\\") : string.Empty;
        }

        /// <summary>The values of an embedded instance given as CIM-XML text (the form GetText makes).</summary>
        public static Dictionary<string, string> ParseEmbedded(string text)
        {
            var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (Match m in Regex.Matches(text ?? string.Empty, "<PROPERTY NAME=\"(\\w+)\"[^>]*><VALUE>(.*?)</VALUE></PROPERTY>"))
            {
                values[m.Groups[1].Value] = System.Net.WebUtility.HtmlDecode(m.Groups[2].Value);
            }
            return values;
        }
    }

    internal static class Providers
    {
        private static readonly Lazy<List<IWmiProvider>> all = new Lazy<List<IWmiProvider>>(Load);

        internal static string NamespaceOf(string path)
        {
            string value = (path ?? string.Empty).Split(':')[0].TrimStart('\\');
            if (value.StartsWith(".\\") || (!value.StartsWith("root", StringComparison.OrdinalIgnoreCase) && value.Contains("\\root")))
            {
                value = value.Substring(value.IndexOf("root", StringComparison.OrdinalIgnoreCase));
            }
            return value.Length == 0 ? @"root\cimv2" : value;
        }

        internal static string ClassOf(string path)
        {
            string value = path ?? string.Empty;
            int colon = value.IndexOf(':');
            value = colon >= 0 ? value.Substring(colon + 1) : value;
            int dot = value.IndexOf('.');
            return dot >= 0 ? value.Substring(0, dot) : value;
        }

        /// <summary>The provider of a scope's namespace; a scope naming another computer than this one is refused.</summary>
        internal static IWmiProvider For(ManagementScope scope)
        {
            string path = scope.Path.Path ?? string.Empty;
            string server = path.StartsWith("\\\\") ? path.Substring(2).Split('\\')[0] : ".";
            if (server != ".")
            {
                bool local = string.Equals(server, "localhost", StringComparison.OrdinalIgnoreCase) || string.Equals(server, Environment.MachineName, StringComparison.OrdinalIgnoreCase);
                if (!local && System.Net.IPAddress.TryParse(server, out System.Net.IPAddress address))
                {
                    local = System.Net.IPAddress.IsLoopback(address) || System.Net.Dns.GetHostAddresses(System.Net.Dns.GetHostName()).Contains(address);
                }
                if (!local)
                {
                    throw new System.Runtime.InteropServices.COMException("The RPC server is unavailable. (WMI stand-in: only this machine answers)");
                }
                Console.Error.WriteLine("WMI stand-in: " + scope.NamespacePath + " on \\\\" + server + (scope.Options.Username == null ? "" : " as " + scope.Options.Username));
            }
            return For(scope.NamespacePath);
        }

        internal static IWmiProvider For(string wmiNamespace)
        {
            return all.Value.FirstOrDefault(p => p.Serves(wmiNamespace)) ?? throw new NotImplementedException("WMI namespace " + wmiNamespace + " is not available in this stand-in");
        }

        private static List<IWmiProvider> Load()
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies().ToList();
            foreach (string file in System.IO.Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*StandIn.dll"))
            {
                string name = System.IO.Path.GetFileNameWithoutExtension(file);
                if (!assemblies.Any(a => a.GetName().Name == name))
                {
                    assemblies.Add(Assembly.LoadFrom(file));
                }
            }
            return assemblies.SelectMany(a =>
            {
                try
                {
                    return a.GetTypes();
                }
                catch (ReflectionTypeLoadException)
                {
                    return new Type[0];
                }
            }).Where(t => typeof(IWmiProvider).IsAssignableFrom(t) && !t.IsInterface && !t.IsAbstract).Select(t => (IWmiProvider)Activator.CreateInstance(t)).ToList();
        }
    }

    /// <summary>WQL conditions: Prop = 'value' (also != and &lt;&gt;, numbers unquoted), AND, OR, parentheses.</summary>
    internal static class Wql
    {
        internal static Func<ManagementBaseObject, bool> Condition(string text)
        {
            List<string> tokens = Regex.Matches(text, @"'(?:\\.|[^'\\])*'|<>|!=|=|\(|\)|[^\s()=!<>']+").Cast<Match>().Select(m => m.Value).ToList();
            int position = 0;
            return Or(tokens, ref position);
        }

        private static Func<ManagementBaseObject, bool> Or(List<string> tokens, ref int position)
        {
            Func<ManagementBaseObject, bool> left = And(tokens, ref position);
            while (position < tokens.Count && tokens[position].Equals("OR", StringComparison.OrdinalIgnoreCase))
            {
                position++;
                Func<ManagementBaseObject, bool> a = left, b = And(tokens, ref position);
                left = o => a(o) || b(o);
            }
            return left;
        }

        private static Func<ManagementBaseObject, bool> And(List<string> tokens, ref int position)
        {
            Func<ManagementBaseObject, bool> left = Term(tokens, ref position);
            while (position < tokens.Count && tokens[position].Equals("AND", StringComparison.OrdinalIgnoreCase))
            {
                position++;
                Func<ManagementBaseObject, bool> a = left, b = Term(tokens, ref position);
                left = o => a(o) && b(o);
            }
            return left;
        }

        private static Func<ManagementBaseObject, bool> Term(List<string> tokens, ref int position)
        {
            if (tokens[position] == "(")
            {
                position++;
                Func<ManagementBaseObject, bool> inner = Or(tokens, ref position);
                position++;
                return inner;
            }
            string property = tokens[position];
            bool equal = tokens[position + 1] == "=";
            string literal = tokens[position + 2];
            position += 3;
            string expected = literal.StartsWith("'") ? Regex.Replace(literal.Substring(1, literal.Length - 2), @"\\(.)", "$1") : literal;
            return o => o.Values.TryGetValue(property, out object actual) &&
                string.Equals(Convert.ToString(actual, System.Globalization.CultureInfo.InvariantCulture), expected, StringComparison.OrdinalIgnoreCase) == equal;
        }
    }
}
