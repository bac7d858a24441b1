// Stand-in for Windows PowerShell's System.Management.Automation (not the maker's code): a
// runspace that runs the product's generated scripts on this machine. It reads a script line by
// line: string assignments to variables, function definitions (skipped, their work is in
// ScriptCommands), and calls of the commands in ScriptCommands. Only the members the product
// calls are here.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text.RegularExpressions;

namespace System.Management.Automation
{
    public class PSObject
    {
        public PSObject(object obj) { BaseObject = obj; }

        public object BaseObject { get; private set; }

        public override string ToString() { return BaseObject == null ? string.Empty : BaseObject.ToString(); }
    }

    public class CommandNotFoundException : Exception
    {
        public CommandNotFoundException(string message) : base(message) { }
    }
}

namespace System.Management.Automation.Runspaces
{
    public class RunspaceConfiguration
    {
        public static RunspaceConfiguration Create() { return new RunspaceConfiguration(); }
    }

    public static class RunspaceFactory
    {
        public static Runspace CreateRunspace(RunspaceConfiguration configuration) { return new Runspace(); }
    }

    public class Runspace
    {
        internal readonly Dictionary<string, string> Variables = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        internal bool IsOpen;

        public void Open() { IsOpen = true; }

        public Pipeline CreatePipeline() { return new Pipeline(this); }

        // Runs script text and returns what it writes to the pipeline.
        internal Collection<PSObject> Run(string script)
        {
            if (!IsOpen)
                throw new InvalidOperationException("The runspace is not open.");
            var output = new Collection<PSObject>();
            int depth = 0;
            bool inHereString = false;
            foreach (string raw in script.Split('\n'))
            {
                string line = raw.Trim();
                if (inHereString)
                {
                    if (line.StartsWith("\"@"))
                        inHereString = false;
                    continue;
                }
                if (line.EndsWith("@\""))
                    inHereString = true;
                if (depth > 0 || Regex.IsMatch(line, @"^function\s", RegexOptions.IgnoreCase))
                {
                    depth += line.Split('{').Length - line.Split('}').Length;
                    continue;
                }
                if (line.Length == 0 || line.StartsWith("#") || inHereString)
                    continue;
                Match assign = Regex.Match(line, "^\\$(\\w+)\\s*=\\s*\"(.*)\"$");
                if (assign.Success)
                {
                    Variables[assign.Groups[1].Value] = assign.Groups[2].Value;
                    continue;
                }
                Match call = Regex.Match(line, @"^([A-Za-z]+-[A-Za-z]+)\s*(.*)$");
                if (!call.Success)
                    continue;
                ScriptCommands.Command command;
                if (!ScriptCommands.Table.TryGetValue(call.Groups[1].Value, out command))
                    throw new CommandNotFoundException("The term '" + call.Groups[1].Value + "' is not recognized as the name of a cmdlet, function, script file, or operable program.");
                var args = new List<string>();
                foreach (string token in call.Groups[2].Value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string value;
                    args.Add(token.StartsWith("$") && Variables.TryGetValue(token.Substring(1), out value) ? value : token.Trim('"', '\''));
                }
                foreach (object result in command(args.ToArray()))
                    output.Add(new PSObject(result));
            }
            return output;
        }
    }

    public class RunspaceInvoke
    {
        private readonly Runspace runspace;

        public RunspaceInvoke(Runspace runspace) { this.runspace = runspace; }

        public Collection<PSObject> Invoke(string script) { return runspace.Run(script); }
    }

    public class CommandParameterCollection : Collection<KeyValuePair<string, object>>
    {
        public void Add(string name, object value) { Add(new KeyValuePair<string, object>(name, value)); }
    }

    public class Command
    {
        public Command(string command) { CommandText = command; }

        public string CommandText { get; private set; }

        public CommandParameterCollection Parameters { get; } = new CommandParameterCollection();
    }

    public class CommandCollection : Collection<Command> { }

    public class Pipeline
    {
        private readonly Runspace runspace;

        internal Pipeline(Runspace runspace) { this.runspace = runspace; }

        public CommandCollection Commands { get; } = new CommandCollection();

        // Each command is a script file or script text; the output of the pipeline is the output
        // of its last command (the scripts the product runs take no pipeline input).
        public Collection<PSObject> Invoke()
        {
            Collection<PSObject> output = new Collection<PSObject>();
            foreach (Command command in Commands)
            {
                string text = command.CommandText;
                output = runspace.Run(File.Exists(text) ? File.ReadAllText(text) : text);
            }
            return output;
        }
    }
}
