using System;
using System.Net;

namespace AgentDynamicSetup
{
    /// <summary>
    /// Extends WebClient so every request gets a configurable timeout. HTTP requests also share one
    /// cookie container across calls, so cookies set by earlier responses are sent with later
    /// requests.
    /// </summary>
    public class WebClientExt : WebClient
    {
        private int _timeout;

        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest request = base.GetWebRequest(address);
            if (request is HttpWebRequest)
            {
                ((HttpWebRequest)request).CookieContainer = _cookieContainer;
            }
            // Applied to every request type. The value is in milliseconds.
            request.Timeout = _timeout;
            return request;
        }
        // Initialize cookie container
        private CookieContainer _cookieContainer = new CookieContainer();

        // Expose cookie container so the cookies can be persisted for next time
        public CookieContainer GetCookieContainer()
        {
            return _cookieContainer;
        }
        public int Timeout { get { return _timeout; } set { _timeout = value; } }
        public WebClientExt()
        {
            // Defaults to 60000 ms, which is 60 seconds.
            _timeout = 60000;
        }
        public WebClientExt(int timeout)
        {
            _timeout = timeout;
        }
    }
}
