// Stand-in for the Windows PowerShell 5.1 hosting types of System.Management.Automation that older
// hosts use: RunspaceConfiguration with its snap-ins, Runspace.CreatePipeline, Pipeline and Command.
// A pipeline runs through the same cmdlet table as PowerShell and RunspaceInvoke; a snap-in is
// installed when a host stand-in declared it so (CmdletTable.AddSnapIn). As in PowerShell, an error
// ends Pipeline.Invoke with its exception.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PowerShellStandIn;

namespace System.Management.Automation
{
    public class PSSnapInException : Exception
    {
        public PSSnapInException(string message) : base(message)
        {
        }
    }
}

namespace System.Management.Automation.Runspaces
{
    public sealed class RunspaceConfiguration
    {
        private RunspaceConfiguration()
        {
        }

        public static RunspaceConfiguration Create() => new RunspaceConfiguration();

        /// <summary>Adds a snap-in that this machine has; otherwise warning tells why not.</summary>
        public void AddPSSnapIn(string name, out PSSnapInException warning)
        {
            warning = CmdletTable.HasSnapIn(name) ? null : new PSSnapInException("The Windows PowerShell snap-in '" + name + "' is not installed on this computer.");
        }
    }

    public sealed class Pipeline : IDisposable
    {
        internal Pipeline()
        {
        }

        public CommandCollection Commands { get; } = new CommandCollection();

        /// <summary>Runs the commands one after the other, each one's output piped into the next.</summary>
        public Collection<PSObject> Invoke()
        {
            var streams = new PSDataStreams();
            List<PSObject> output = new List<PSObject>();
            foreach (Command command in Commands)
            {
                Dictionary<string, object> parameters = command.Parameters.ToDictionary(p => p.Name.TrimStart('-'), p => p.Value, StringComparer.OrdinalIgnoreCase);
                if (command.IsScript || System.IO.File.Exists(command.CommandText))
                {
                    string script = command.IsScript ? command.CommandText : System.IO.File.ReadAllText(command.CommandText);
                    output = CmdletTable.RunScript(script, parameters, streams).ToList();
                }
                else
                {
                    var call = new CommandCall(command.CommandText);
                    foreach (var parameter in parameters)
                    {
                        call.Parameters[parameter.Key] = parameter.Value;
                    }
                    output = CmdletTable.RunPipeline(new List<CommandCall> { call }, streams, output).ToList();
                }
                if (streams.Error.Count > 0)
                {
                    throw streams.Error[0].Exception;
                }
            }
            return new Collection<PSObject>(output);
        }

        public void Dispose()
        {
        }
    }

    public sealed class CommandCollection : Collection<Command>
    {
        public void AddScript(string scriptContents) => Add(new Command(scriptContents, true));
    }

    public sealed class Command
    {
        public Command(string command) : this(command, false)
        {
        }

        public Command(string command, bool isScript)
        {
            CommandText = command;
            IsScript = isScript;
        }

        public string CommandText { get; }

        public bool IsScript { get; }

        public CommandParameterCollection Parameters { get; } = new CommandParameterCollection();
    }

    public sealed class CommandParameter
    {
        public CommandParameter(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public object Value { get; }
    }

    public sealed class CommandParameterCollection : Collection<CommandParameter>
    {
        public void Add(string name, object value) => Add(new CommandParameter(name, value));
    }
}
