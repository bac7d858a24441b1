// Stand-in for Windows PowerShell (not its code): the getThumbprint script of the VMware part,
// which reads the certificate of an HTTPS server; it runs through the pipeline of Hosting.cs.
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using PowerShellStandIn;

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
