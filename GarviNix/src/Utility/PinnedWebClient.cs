using System;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace GarviNix.Utility
{
    // WebClient that validates the server certificate through HttpConnect's pinning check
    // and traces any certificate that fails validation.
    public class PinnedWebClient : WebClient
    {
        private readonly Connect.HttpConnect httpConnect;
        private readonly string host;
        private readonly Util objUtil;

        public PinnedWebClient(Connect.HttpConnect httpConnect, string host, Util objUtil)
        {
            this.httpConnect = httpConnect;
            this.host = host;
            this.objUtil = objUtil;
        }

        /// <summary>
        /// The callback is set per request, so only this client's requests use the pinning check.
        /// Validation uses the host given at construction, not address.Host; returning false fails
        /// the request.
        /// </summary>
        protected override WebRequest GetWebRequest(Uri address)
        {
            // The cast requires an http or https address; other schemes yield a different request
            // type.
            HttpWebRequest request = (HttpWebRequest)base.GetWebRequest(address);
            request.ServerCertificateValidationCallback = delegate (object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors sslPolicyErrors)
            {
                bool accepted = httpConnect.ValidateServerCertificate(host, cert, chain, sslPolicyErrors, false);
                if (!accepted)
                {
                    objUtil.Write_Trace("PinnedWebClient: certificate failed validation for " + host);
                }
                return accepted;
            };
            return request;
        }
    }
}
