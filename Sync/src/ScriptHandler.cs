using System.IO;

namespace Sync
{
    /// <summary>
    /// The client certificate sent with the account service's requests: the file
    /// ClientCertificate.pfx in the program folder, installed with the program.
    /// </summary>
    public static class ScriptHandler
    {
        private const string ClientCertificateFile = "ClientCertificate.pfx";

        public static byte[] GetClientCertificate()
        {
            return File.ReadAllBytes(Path.Combine(PathEngine.GetApplicationPath(), ClientCertificateFile));
        }
    }
}
