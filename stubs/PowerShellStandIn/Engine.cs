// Stand-in for the engine of Windows PowerShell's System.Management.Automation: PowerShell,
// RunspaceInvoke and runspaces run commands and scripts through a table of cmdlets. The table holds
// a few built-in utility cmdlets; the host stand-ins (stubs/*StandIn.dll or .exe beside this assembly) add
// theirs through PowerShellStandIn.ICmdletModule. A command that no one added is an error, as in
// PowerShell.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Management.Automation.Runspaces;
using System.Threading.Tasks;
using PowerShellStandIn;

namespace System.Management.Automation
{
    public sealed class PSCommand
    {
        internal readonly List<List<CommandCall>> Statements = new List<List<CommandCall>> { new List<CommandCall>() };
        internal string Script;
        internal readonly Dictionary<string, object> ScriptParameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        internal CommandCall Last => Statements.Last().LastOrDefault();

        public void Clear()
        {
            Statements.Clear();
            Statements.Add(new List<CommandCall>());
            Script = null;
            ScriptParameters.Clear();
        }
    }

    public sealed class PowerShell : IDisposable
    {
        private volatile bool stopping;

        private PowerShell()
        {
        }

        public static PowerShell Create() => new PowerShell();

        public PSCommand Commands { get; set; } = new PSCommand();

        public PSDataStreams Streams { get; } = new PSDataStreams();

        public bool HadErrors => Streams.Error.Count > 0;

        public Runspace Runspace { get; set; }

        public PowerShell AddCommand(string cmdlet)
        {
            Commands.Statements.Last().Add(new CommandCall(cmdlet));
            return this;
        }

        public PowerShell AddParameter(string parameterName, object value)
        {
            if (Commands.Script != null && Commands.Last == null)
            {
                Commands.ScriptParameters[parameterName] = value;
            }
            else
            {
                Commands.Last.Parameters[parameterName] = value;
            }
            return this;
        }

        public PowerShell AddParameter(string parameterName) => AddParameter(parameterName, true);

        public PowerShell AddArgument(object value)
        {
            Commands.Last.Arguments.Add(value);
            return this;
        }

        public PowerShell AddScript(string script)
        {
            Commands.Script = script;
            return this;
        }

        public PowerShell AddStatement()
        {
            Commands.Statements.Add(new List<CommandCall>());
            return this;
        }

        public Collection<PSObject> Invoke()
        {
            var output = new Collection<PSObject>();
            foreach (PSObject item in Run())
            {
                output.Add(item);
            }
            return output;
        }

        public Collection<T> Invoke<T>()
        {
            return new Collection<T>(Run().Select(o => (T)o.BaseObject).ToList());
        }

        public IAsyncResult BeginInvoke<TInput, TOutput>(PSDataCollection<TInput> input, PSDataCollection<TOutput> output)
        {
            return Task.Run(() =>
            {
                foreach (PSObject item in Run())
                {
                    output.Add((TOutput)(object)item);
                }
            });
        }

        public PSDataCollection<PSObject> EndInvoke(IAsyncResult asyncResult)
        {
            ((Task)asyncResult).Wait();
            return new PSDataCollection<PSObject>();
        }

        public void Stop()
        {
            stopping = true;
        }

        public void Dispose()
        {
        }

        private List<PSObject> Run()
        {
            stopping = false;
            var output = new List<PSObject>();
            try
            {
                if (Commands.Script != null)
                {
                    output.AddRange(CmdletTable.RunScript(Commands.Script, Commands.ScriptParameters, Streams));
                }
                foreach (List<CommandCall> pipeline in Commands.Statements.Where(s => s.Count > 0))
                {
                    if (stopping)
                    {
                        throw new PipelineStoppedException();
                    }
                    output.AddRange(CmdletTable.RunPipeline(pipeline, Streams));
                }
            }
            catch (PipelineStoppedException)
            {
            }
            return output;
        }
    }

    public class PipelineStoppedException : Exception
    {
        public PipelineStoppedException() : base("The pipeline has been stopped.")
        {
        }
    }

    public class CommandNotFoundException : Exception
    {
        public CommandNotFoundException(string message) : base(message)
        {
        }
    }

    public class RunspaceInvoke : IDisposable
    {
        public RunspaceInvoke()
        {
        }

        public RunspaceInvoke(Runspace runspace)
        {
        }

        public Collection<PSObject> Invoke(string script)
        {
            using (PowerShell ps = PowerShell.Create())
            {
                return ps.AddScript(script).Invoke();
            }
        }

        public void Dispose()
        {
        }
    }
}

namespace System.Management.Automation.Runspaces
{
    public enum RunspaceState
    {
        BeforeOpen,
        Opening,
        Opened,
        Closed
    }

    public abstract class Runspace : IDisposable
    {
        public RunspaceState State { get; protected set; }

        public abstract void Open();

        public abstract void Close();

        public Pipeline CreatePipeline() => new Pipeline();

        public Pipeline CreatePipeline(string command)
        {
            Pipeline pipeline = CreatePipeline();
            pipeline.Commands.AddScript(command);
            return pipeline;
        }

        public void Dispose()
        {
            Close();
        }
    }

    internal sealed class LocalRunspace : Runspace
    {
        public override void Open() => State = RunspaceState.Opened;

        public override void Close() => State = RunspaceState.Closed;
    }

    public static class RunspaceFactory
    {
        public static Runspace CreateRunspace() => new LocalRunspace();

        public static Runspace CreateRunspace(RunspaceConfiguration runspaceConfiguration) => new LocalRunspace();
    }
}

namespace PowerShellStandIn
{
    using System;
    using System.Management.Automation;

    /// <summary>One command of a pipeline: its name, named parameters, positional arguments and the input piped in.</summary>
    public sealed class CommandCall
    {
        public CommandCall(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public Dictionary<string, object> Parameters { get; } = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public List<object> Arguments { get; } = new List<object>();

        public List<PSObject> Input { get; internal set; } = new List<PSObject>();

        /// <summary>The named parameter, else the positional argument at position, else null.</summary>
        public object Get(string name, int position = -1)
        {
            if (Parameters.TryGetValue(name, out object value))
            {
                return value is PSObject ps && !(ps.BaseObject is PSObject) && !ReferenceEquals(ps.BaseObject, ps) ? ps.BaseObject : value;
            }
            return position >= 0 && position < Arguments.Count ? Arguments[position] : null;
        }

        public string GetString(string name, int position = -1) => Get(name, position)?.ToString();

        public bool Has(string name) => Parameters.ContainsKey(name);
    }

    /// <summary>Runs one command; what it returns goes down the pipeline; an exception becomes an error record.</summary>
    public delegate IEnumerable<object> CmdletHandler(CommandCall call);

    /// <summary>A host stand-in that adds cmdlets; found in the *StandIn.dll and *StandIn.exe files beside this assembly.</summary>
    public interface ICmdletModule
    {
        void Register(CmdletTable table);
    }

    public sealed class CmdletTable
    {
        private static readonly Lazy<CmdletTable> instance = new Lazy<CmdletTable>(Load);
        private readonly Dictionary<string, CmdletHandler> cmdlets = new Dictionary<string, CmdletHandler>(StringComparer.OrdinalIgnoreCase);
        private readonly List<KeyValuePair<string, CmdletHandler>> scripts = new List<KeyValuePair<string, CmdletHandler>>();
        private readonly Dictionary<string, Func<bool>> snapIns = new Dictionary<string, Func<bool>>(StringComparer.OrdinalIgnoreCase);

        public void Add(string name, CmdletHandler handler) => cmdlets[name] = handler;

        /// <summary>A snap-in that RunspaceConfiguration.AddPSSnapIn finds while installed() holds.</summary>
        public void AddSnapIn(string name, Func<bool> installed) => snapIns[name] = installed;

        internal static bool HasSnapIn(string name) => instance.Value.snapIns.TryGetValue(name, out Func<bool> installed) && installed();

        /// <summary>A script with its own logic, known by a piece of its text; its param() values come as parameters.</summary>
        public void AddScript(string marker, CmdletHandler handler) => scripts.Add(new KeyValuePair<string, CmdletHandler>(marker, handler));

        private static CmdletTable Load()
        {
            var table = new CmdletTable();
            BuiltinCmdlets.Register(table);
            var modules = AppDomain.CurrentDomain.GetAssemblies().ToList();
            foreach (string file in new[] { "*StandIn.dll", "*StandIn.exe" }.SelectMany(pattern => System.IO.Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, pattern)))
            {
                string name = System.IO.Path.GetFileNameWithoutExtension(file);
                if (!modules.Any(a => a.GetName().Name == name))
                {
                    modules.Add(System.Reflection.Assembly.LoadFrom(file));
                }
            }
            foreach (Type type in modules.SelectMany(SafeTypes).Where(t => typeof(ICmdletModule).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface))
            {
                ((ICmdletModule)Activator.CreateInstance(type)).Register(table);
            }
            return table;
        }

        private static IEnumerable<Type> SafeTypes(System.Reflection.Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (System.Reflection.ReflectionTypeLoadException)
            {
                return Enumerable.Empty<Type>();
            }
        }

        internal static IEnumerable<PSObject> RunScript(string script, Dictionary<string, object> parameters, PSDataStreams streams)
        {
            foreach (var known in instance.Value.scripts.Where(s => script.IndexOf(s.Key, StringComparison.OrdinalIgnoreCase) >= 0))
            {
                var call = new CommandCall("<script>");
                call.Arguments.Add(script);
                foreach (var p in parameters)
                {
                    call.Parameters[p.Key] = p.Value;
                }
                return Execute(known.Value, call, streams);
            }
            var output = new List<PSObject>();
            foreach (List<CommandCall> pipeline in ScriptParser.Parse(script))
            {
                output.AddRange(RunPipeline(pipeline, streams));
            }
            return output;
        }

        internal static IEnumerable<PSObject> RunPipeline(List<CommandCall> pipeline, PSDataStreams streams, List<PSObject> input = null)
        {
            List<PSObject> data = input ?? new List<PSObject>();
            foreach (CommandCall call in pipeline)
            {
                foreach (string key in call.Parameters.Keys.ToList())
                {
                    if (call.Parameters[key] is ScriptParser.SubExpression sub)
                    {
                        call.Parameters[key] = RunPipeline(sub.Pipeline, streams).FirstOrDefault();
                    }
                }
                call.Input = data;
                if (!instance.Value.cmdlets.TryGetValue(call.Name, out CmdletHandler handler))
                {
                    streams.Error.Add(new ErrorRecord(new CommandNotFoundException("The term '" + call.Name + "' is not recognized as the name of a cmdlet."),
                        "CommandNotFoundException", ErrorCategory.ObjectNotFound, call.Name));
                    return new List<PSObject>();
                }
                data = Execute(handler, call, streams);
            }
            return data;
        }

        private static List<PSObject> Execute(CmdletHandler handler, CommandCall call, PSDataStreams streams)
        {
            var output = new List<PSObject>();
            try
            {
                foreach (object item in handler(call) ?? Enumerable.Empty<object>())
                {
                    output.Add(PSObject.AsPSObject(item));
                }
            }
            catch (Exception ex) when (!(ex is PipelineStoppedException))
            {
                streams.Error.Add(new ErrorRecord(ex, call.Name, ErrorCategory.InvalidOperation, null));
            }
            return output;
        }
    }
}
