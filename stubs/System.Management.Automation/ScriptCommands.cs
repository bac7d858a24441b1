// Stand-in (not the maker's code): the commands and script functions the product's PowerShell
// scripts call, each doing its work on this machine.
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;

namespace System.Management.Automation.Runspaces
{
    internal static class ScriptCommands
    {
        internal delegate IEnumerable<object> Command(string[] args);

        internal static readonly Dictionary<string, Command> Table = new Dictionary<string, Command>(StringComparer.OrdinalIgnoreCase)
        {
            // The execution policy has no meaning here; scripts always run.
            { "Set-ExecutionPolicy", args => new object[0] },
            { "Get-SSLThumbprint", GetSslThumbprint },
        };

        // The thumbprint of the certificate the server at the URL presents, as colon-separated
        // hex pairs (the getThumbprint script's function).
        private static IEnumerable<object> GetSslThumbprint(string[] args)
        {
            ServicePointManager.CertificatePolicy = new AcceptAllPolicy();
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(args[0]);
            try
            {
                request.GetResponse().Close();
            }
            catch (WebException)
            {
            }
            X509Certificate certificate = request.ServicePoint.Certificate;
            if (certificate == null)
                return new object[0];
            return new object[] { Regex.Replace(certificate.GetCertHashString(), "(..(?!$))", "$1:") };
        }

        private class AcceptAllPolicy : ICertificatePolicy
        {
            public bool CheckValidationResult(ServicePoint sPoint, X509Certificate cert, WebRequest wRequest, int certProb) { return true; }
        }
    }
}
