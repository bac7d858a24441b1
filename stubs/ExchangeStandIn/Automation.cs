// Stand-in for the Windows PowerShell 5.1 hosting types of System.Management.Automation (not
// Microsoft's code): only the members the product calls. A pipeline's text or commands go to
// Shell, a small reader of "cmdlet -Param value | Where-Object { $_.Prop -eq value }" lines,
// whose cmdlets are the snap-ins added to the RunspaceConfiguration (here: the Exchange stand-in).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ExchangeStandIn;

namespace System.Management.Automation
{
    public class PSSnapInException : Exception
    {
        public PSSnapInException(string message) : base(message) { }
    }

    public class CommandNotFoundException : Exception
    {
        public CommandNotFoundException(string message) : base(message) { }
    }

    public class PSMemberInfo
    {
        public PSMemberInfo(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public object Value { get; set; }
    }

    public class PSPropertyInfo : PSMemberInfo
    {
        public PSPropertyInfo(string name, object value) : base(name, value) { }
    }

    public class PSMemberInfoCollection<T> : IEnumerable<T> where T : PSMemberInfo
    {
        private readonly List<T> members = new List<T>();

        internal void Add(T member) { members.Add(member); }

        /// <summary>The member of that name (any case), or null.</summary>
        public T this[string name] => members.FirstOrDefault(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase));

        public IEnumerator<T> GetEnumerator() { return members.GetEnumerator(); }
        Collections.IEnumerator Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class PSObject
    {
        public PSObject(object baseObject, IEnumerable<KeyValuePair<string, object>> properties = null)
        {
            BaseObject = baseObject;
            foreach (var property in properties ?? Enumerable.Empty<KeyValuePair<string, object>>())
            {
                Properties.Add(new PSPropertyInfo(property.Key, property.Value));
                Members.Add(new PSMemberInfo(property.Key, property.Value));
            }
        }

        public object BaseObject { get; }
        public PSMemberInfoCollection<PSPropertyInfo> Properties { get; } = new PSMemberInfoCollection<PSPropertyInfo>();
        public PSMemberInfoCollection<PSMemberInfo> Members { get; } = new PSMemberInfoCollection<PSMemberInfo>();

        public override string ToString() { return BaseObject?.ToString() ?? ""; }
    }

    public class PowerShell : IDisposable
    {
        private readonly Runspaces.Pipeline pipeline = Runspaces.RunspaceFactory.CreateRunspace().CreatePipeline();

        public static PowerShell Create() { return new PowerShell(); }

        public PowerShell AddCommand(string cmdlet)
        {
            pipeline.Commands.Add(new Runspaces.Command(cmdlet));
            return this;
        }

        public Collection<PSObject> Invoke() { return pipeline.Invoke(); }

        public void Dispose() { }
    }
}

namespace System.Management.Automation.Runspaces
{
    public class RunspaceConfiguration
    {
        internal readonly List<string> SnapIns = new List<string>();

        public static RunspaceConfiguration Create() { return new RunspaceConfiguration(); }

        /// <summary>Adds a snap-in that this machine has; otherwise warning holds why not.</summary>
        public void AddPSSnapIn(string name, out PSSnapInException warning)
        {
            warning = null;
            if (Shell.HasSnapIn(name)) SnapIns.Add(name);
            else warning = new PSSnapInException("The Windows PowerShell snap-in '" + name + "' is not installed on this computer.");
        }
    }

    public static class RunspaceFactory
    {
        public static Runspace CreateRunspace() { return new Runspace(new RunspaceConfiguration()); }

        public static Runspace CreateRunspace(RunspaceConfiguration configuration) { return new Runspace(configuration); }
    }

    public class Runspace : IDisposable
    {
        private readonly RunspaceConfiguration configuration;

        internal Runspace(RunspaceConfiguration configuration) { this.configuration = configuration; }

        public void Open() { }

        public Pipeline CreatePipeline() { return new Pipeline(configuration); }

        public Pipeline CreatePipeline(string command)
        {
            Pipeline pipeline = CreatePipeline();
            pipeline.Commands.AddScript(command);
            return pipeline;
        }

        public void Dispose() { }
    }

    public class Pipeline : IDisposable
    {
        private readonly RunspaceConfiguration configuration;

        internal Pipeline(RunspaceConfiguration configuration) { this.configuration = configuration; }

        public CommandCollection Commands { get; } = new CommandCollection();

        /// <summary>Runs the commands one after the other, each one's output piped into the next.</summary>
        public Collection<PSObject> Invoke()
        {
            var shell = new Shell(configuration.SnapIns);
            List<PSObject> output = new List<PSObject>();
            foreach (Command command in Commands)
                output = command.IsScript
                    ? shell.Run(command.CommandText, output)
                    : shell.Run(command.CommandText, command.Parameters.ToDictionary(p => p.Name, p => p.Value, StringComparer.OrdinalIgnoreCase), new List<object>(), output);
            return new Collection<PSObject>(output);
        }

        public void Dispose() { }
    }

    public class CommandCollection : Collection<Command>
    {
        public void AddScript(string scriptContents) { Add(new Command(scriptContents, true)); }
    }

    public class Command
    {
        public Command(string command) : this(command, false) { }

        public Command(string command, bool isScript)
        {
            CommandText = command;
            IsScript = isScript;
        }

        public string CommandText { get; }
        public bool IsScript { get; }
        public CommandParameterCollection Parameters { get; } = new CommandParameterCollection();
    }

    public class CommandParameter
    {
        public CommandParameter(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public object Value { get; }
    }

    public class CommandParameterCollection : Collection<CommandParameter>
    {
        public void Add(string name, object value) { Add(new CommandParameter(name, value)); }
    }
}
