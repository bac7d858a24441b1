/*
 * Polls a per-user propagation channel on a background thread and raises PropagationDataReceived
 * for each new decrypted payload. It does not derive from ChannelReadWrite. Instead it keeps one
 * HttpConnect and builds its URLs from the server address and ServerTime given to
 * StartPollingThread. Every request is a subscribe with seq=1, and a data reply with a new seq
 * goes straight to ParseData. When the server reports an authentication failure, the token is
 * refreshed once and polling resumes without the five-second wait.
 */
using System;
using GarviNix;
using System.Threading;
using GarviNix.Connect;
using RemoteManagement.RemoteManageUtil;
using System.Web;
using GarviNix.Utility;



namespace RemoteManagement.Channels
{
    public class PropagationChannel
    {
        /// <summary>
        /// ParseData passes false for forceupdate on every event.
        /// </summary>
        public delegate void PropagationDataReceivedHandler(string username, string data, bool forceupdate);
        public event PropagationDataReceivedHandler PropagationDataReceived;

        HttpConnect httpcall;
        Util objUtil;

        /// <summary>
        /// Read by the polling loop after each sleep.
        /// </summary>
        public bool Stop
        {
            get;
            set;
        }

        string username = string.Empty;
        string UsernameforChannel = string.Empty;
        /// <summary>
        /// username tags events and logs; channelusername forms the channel name.
        /// </summary>
        public PropagationChannel(string username, string channelusername, string apppath, string exepath)
        {
            this.username = username;
            this.UsernameforChannel = channelusername;
            this.httpcall = new HttpConnect(apppath, exepath);
            objUtil = new Util(apppath, exepath);
        }

        /// <summary>
        /// Every payload is traced, empty ones included; the event is raised only for non-empty
        /// text with at least one subscriber.
        /// </summary>
        private void ParseData(string httpcallOutData)
        {
            RemoteLog.Write_Trace("PropagationChannel: " + username + ":::" + httpcallOutData);

            if ((!string.IsNullOrEmpty(httpcallOutData))&& PropagationDataReceived != null)
            {
                PropagationDataReceived(username, httpcallOutData, false);
            }
        }

        /// <summary>
        /// The delegate captures serverIP and servertoken for the new thread; each call starts
        /// another thread.
        /// </summary>
        public void StartPollingThread(string serverIP, ServerTime servertoken)
        {
            try
            {
                Thread prgsthread = new Thread(
                    delegate()
                    {
                        StartPolling(serverIP, servertoken);
                    }
                    );
                prgsthread.Start();
            }
            catch (Exception)
            {
            }
        }

        private void StartPolling(string serverIP, ServerTime servertoken)
        {
            // Channel name is channel user + "_prop", URL-encoded for the old API and encrypted
            // for the new one.
            string cname = RemoteUtil.RunOldAPI ? HttpUtility.UrlEncode(UsernameforChannel + "_prop") : GarviNix.Utility.Util.EncryptContent(UsernameforChannel + "_prop");
            // In the old layout subdata begins the query string. In the new layout it follows
            // "API_ID=" + subapi in the URL, so it starts with "&".
            string seperator = RemoteUtil.RunOldAPI ? "?" : "&";
            string subdata = string.Format(seperator + WebManageConstants.CNAME + "={0}&" + WebManageConstants.SEQ + "=1", cname);

            long seq = 0;
            string operation = string.Empty;
            string returndata = string.Empty;
            string subapi = RemoteUtil.RunOldAPI ? WebManageConstants.OLDSUB : RemoteUtil.GetAPICommand(WebManageConstants.SUB);
            // Proxy status is read once, when polling starts.
            bool proxyStatus = objUtil.GetProxyStatus();

            // Never reset, so a polling run refreshes the token at most once.
            int cntretry = 1;
            try
            {
                do
                {
                    if (RemoteUtil.RunOldAPI)
                    {
                        // Old layout: serverIP + "/" as base, subapi as path, POST or GET by
                        // UseHttps.
                        this.httpcall.HttpWebManagePost(serverIP + "/", subapi, subdata + "&" + WebManageConstants.ST + "=" + servertoken.Token, proxyStatus, RemoteUtil.UseHttps ? "POST" : "GET", ref returndata);
                    }
                    else
                    {
                        // New layout always uses GET. For server "h:p" the request is
                        // "h:p/{ENTRYPOINT}?{API_ID}=" + subapi +
                        // "&{CNAME}=name&{SEQ}=1&{CON}=1&{ST}=token".
                        this.httpcall.HttpWebManagePost(serverIP + "/" + WebManageConstants.ENTRYPOINT + "?" + WebManageConstants.API_ID + "=", subapi, subdata + "&" + WebManageConstants.CON + "=1&" + WebManageConstants.ST + "=" + servertoken.Token, proxyStatus, "GET", ref returndata);
                    }

                    if (!string.IsNullOrEmpty(returndata))
                    {
                        operation = Util.GetJsonAttribValue(WebManageConstants.TYPE, returndata);
                        if (operation.ToLowerInvariant() == WebManageConstants.DATA || operation.ToLowerInvariant() == WebManageConstants.OLDDATA)
                        {
                            // Only a seq different from the last one is delivered, so a repeated
                            // reply is not raised twice.
                            long tempSeq = Convert.ToInt64(Util.ConvertToType("int64", Util.GetJsonAttribValue(WebManageConstants.SEQ, returndata)));
                            if (tempSeq != seq)
                            {
                                string contentdata = Util.GetJsonAttribValue(WebManageConstants.CONTENT, returndata);
                                seq = tempSeq;
                                ParseData(GarviNix.Utility.Util.DecryptContent(contentdata));
                            }
                        }
                        else if (operation.ToLowerInvariant() == WebManageConstants.OK || operation.ToLowerInvariant() == WebManageConstants.NOOP)
                        {
                            // Takes the server's seq if present and keeps subscribing.
                            string operationseq = Util.GetJsonAttribValue(WebManageConstants.SEQ, returndata);
                            if (!string.IsNullOrEmpty(operationseq))
                            {
                                seq = Convert.ToInt64(Util.ConvertToType("int64", operationseq));
                            }
                            subdata = string.Format(seperator + WebManageConstants.CNAME + "={0}&" + WebManageConstants.SEQ + "=1", cname);
                            subapi = RemoteUtil.RunOldAPI ? WebManageConstants.OLDSUB : RemoteUtil.GetAPICommand(WebManageConstants.SUB);
                        }
                        else if (operation.ToLowerInvariant() == WebManageConstants.USER_AUTHENTICATION_FAILED)
                        {
                            this.objUtil.Write_Trace("Propagation channel: auth failed  serverip= " + serverIP);
                            
                            // "h:8080" splits into ["h", "8080"]. Without a port, or with extra
                            // colons, the length is not 2 and no refresh happens.
                            string[] serverPort = serverIP.Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                            if (serverPort.Length == 2 && cntretry > 0)
                            {
                                // Refreshes the shared ServerTime; later requests read the new
                                // servertoken.Token.
                                servertoken.StartServerTime(serverPort[0], serverPort[1], false);
                                
                                // continue in a do-while jumps to the Stop test, so polling
                                // resumes with the refreshed token without the sleep.
                                cntretry--;
                                // continue skips the sleep, so polling goes on at once with the
                                // refreshed token.
                                continue;
                            }
                        }
                    }

                    // Each pass that does not retry waits five seconds.
                    Thread.Sleep(5 * 1000);
                } while (!this.Stop);
            }
            catch (Exception)
            {
            }
            finally
            {
                // Logged however the loop ends.
                RemoteLog.Write_Trace(username + "   propagation stopped");
            }
        }
    }
}
