// Stand-in for the older runspace API of Windows PowerShell's System.Management.Automation that
// the VMware part uses (RunspaceConfiguration, Runspace.CreatePipeline, Pipeline, Command), run
// on the engine of Engine.cs; and the getThumbprint script, which reads the certificate of an
// HTTPS server. Only the members the product calls.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using PowerShellStandIn;

namespace System.Management.Automation.Runspaces
{
    public sealed class RunspaceConfiguration
    {
        public static RunspaceConfiguration Create() => new RunspaceConfiguration();
    }

    public sealed class CommandParameterCollection : Collection<KeyValuePair<string, object>>
    {
        public void Add(string name, object value) => Add(new KeyValuePair<string, object>(name, value));
    }

    public sealed class Command
    {
        public Command(string command)
        {
            CommandText = command;
        }

        public string CommandText { get; }

        public CommandParameterCollection Parameters { get; } = new CommandParameterCollection();
    }

    public sealed class CommandCollection : Collection<Command>
    {
    }

    public static class RunspacePipelines
    {
        public static Pipeline CreatePipeline(this Runspace runspace) => new Pipeline();
    }

    /// <summary>
    /// Runs its commands in turn, each a cmdlet or a script file, and returns the output of the
    /// last (the scripts the product pipes take no pipeline input).
    /// </summary>
    public sealed class Pipeline
    {
        internal Pipeline()
        {
        }

        public CommandCollection Commands { get; } = new CommandCollection();

        public Collection<PSObject> Invoke()
        {
            Collection<PSObject> output = new Collection<PSObject>();
            foreach (Command command in Commands)
            {
                using (PowerShell ps = PowerShell.Create())
                {
                    if (File.Exists(command.CommandText))
                        ps.AddScript(File.ReadAllText(command.CommandText));
                    else
                        ps.AddCommand(command.CommandText);
                    foreach (KeyValuePair<string, object> parameter in command.Parameters)
                        ps.AddParameter(parameter.Key.TrimStart('-'), parameter.Value);
                    output = ps.Invoke();
                }
            }
            return output;
        }
    }
}

namespace PowerShellStandIn
{
    /// <summary>
    /// The script getThumbprint writes: it defines Get-SSLThumbprint and calls it on
    /// "https://host"; the output is the SHA-1 hash of the certificate the server presents, as
    /// colon-separated hex pairs.
    /// </summary>
    internal sealed class ThumbprintScript : ICmdletModule
    {
        public void Register(CmdletTable table) => table.AddScript("Get-SSLThumbprint", Run);

        private static IEnumerable<object> Run(CommandCall call)
        {
            string url = Regex.Match(call.GetString("Script", 0) ?? string.Empty, "\"(https://[^\"]+)\"").Groups[1].Value;
            ServicePointManager.CertificatePolicy = new AcceptAllPolicy();
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            try
            {
                request.GetResponse().Close();
            }
            catch (WebException)
            {
                // the script goes on silently; the certificate is known once connected
            }
            X509Certificate certificate = request.ServicePoint.Certificate;
            return certificate == null ? Enumerable.Empty<object>() : new object[] { Regex.Replace(certificate.GetCertHashString(), "(..(?!$))", "$1:") };
        }

        private sealed class AcceptAllPolicy : ICertificatePolicy
        {
            public bool CheckValidationResult(ServicePoint sPoint, X509Certificate cert, WebRequest wRequest, int certProb) => true;
        }
    }
}
