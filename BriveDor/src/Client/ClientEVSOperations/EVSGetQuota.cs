using System;
using System.Windows.Forms;
using Client.Forms;
using Client.Utility;
using GarviNix.AppResource;
using GarviNix.Utility;
using UserControls.Utility;

namespace Client.ClientEVSOperations
{
    /// <summary>
    /// The account's used and total space: the engine's quota (--get-quota, or --quota-fromfile
    /// at most every five minutes), kept in the account's settings (TQUOTA, EVSUSEDQUOTA,
    /// USPACEBYTES, QUOTALIMIT) and shown in the main window's quota label. An encryption key
    /// that fails verification sends the user to the key screen.
    /// </summary>
    public class EVSGetQuota
    {
        private readonly string IBCOMMON;
        private readonly string IBWINSERVERINI;
        private readonly string IBWINIDRIVEINI;
        private readonly string ELMERAIDRIVE;

        public EVSGetQuota()
        {
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
            IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
        }

        public void cont_GetQuota(bool bQuotaFrom)
        {
            GlobalOperation globalOp = new GlobalOperation();
            Util objUtil = new Util(globalOp.sLogPath, globalOp.sEXEPath);
            if (!Main_UI.m_OperComplete.IsGetQuotaComplete)
                return;
            Main_UI.m_OperComplete.IsGetQuotaComplete = false;
            try
            {
                globalOp.OpType = "getquotasize";
                if (bQuotaFrom)
                {
                    double minutes = MinutesSinceQuotaFrom(globalOp, objUtil);
                    if (minutes >= 5 || minutes == 0)
                    {
                        globalOp.OpType = "getquotasizefrom";
                        objUtil.WriteUserProfile(globalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, globalOp.sUsername + "_QuotaFrom", DateTime.Now.ToString("MM/dd/yyyy/H/m/s").Replace('-', '/'));
                    }
                    else
                        bQuotaFrom = false;
                }
                string sVerificationCheck = string.Empty;
                string output = Run(globalOp, objUtil, "GetQuota", ref sVerificationCheck);
                if (sVerificationCheck.Trim().ToLowerInvariant() == "encryption verification failed")
                {
                    Main_UI mainUI = (Main_UI)Application.OpenForms["Main_UI"];
                    if (mainUI != null)
                        mainUI.BeginInvoke(new MethodInvoker(() => mainUI.ShowPrivateKeyScreen(mainUI.frmLogin, globalOp.sUsername, globalOp.sPassword, true, true)));
                    return;
                }
                string total = Attribute(output, bQuotaFrom ? null : "totalquota");
                string used = Attribute(output, bQuotaFrom ? "quota_used" : "usedquota");
                if (bQuotaFrom && used.Contains(" "))
                    used = used.Substring(0, used.LastIndexOf(' ')).Trim();
                if (!string.IsNullOrEmpty(total))
                    WriteServer(objUtil, globalOp, "TQUOTA", total);
                if (!string.IsNullOrEmpty(used))
                {
                    WriteServer(objUtil, globalOp, "EVSUSEDQUOTA", used);
                    WriteServer(objUtil, globalOp, "USPACEBYTES", used);
                }
                RSyncQuotaDisplay("QuotaFromFile", string.Empty);
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("EVSGetQuota.cont_GetQuota: " + ex.Message);
            }
            finally
            {
                Main_UI.m_OperComplete.IsGetQuotaComplete = true;
            }
        }

        /// <summary>
        /// Shows the quota kept in the account's settings ("QuotaFromFile"), with usedQuota as the
        /// used space when it is given.
        /// </summary>
        public void RSyncQuotaDisplay(string method, string usedQuota)
        {
            GlobalOperation globalOp = new GlobalOperation();
            Util objUtil = new Util(globalOp.sLogPath, globalOp.sEXEPath);
            try
            {
                string total = ReadServer(objUtil, globalOp, "TQUOTA");
                string used = string.IsNullOrEmpty(usedQuota) ? ReadServer(objUtil, globalOp, "USPACEBYTES") : usedQuota;
                string text;
                int percentage = 0;
                long usedBytes, totalBytes;
                if (long.TryParse(used, out usedBytes) && long.TryParse(total, out totalBytes) && totalBytes > 0)
                {
                    percentage = (int)(usedBytes * 100 / totalBytes);
                    text = string.Format(LocalizationUtility.GetLocalizedMessage("MSG_OF_USED"), Util.FormatSize(usedBytes), Util.FormatSize(totalBytes));
                }
                else if (long.TryParse(total, out totalBytes))
                    text = LocalizationUtility.GetLocalizedMessage("MSG_TOT_QUOTA") + Util.FormatSize(totalBytes);
                else
                    text = LocalizationUtility.GetLocalizedMessage("MSG_CALC_QUOTA");

                string plan = ReadServer(objUtil, globalOp, "PLAN");
                bool limit = percentage >= 100 && plan.Trim().ToLowerInvariant() == "unpaid";
                WriteServer(objUtil, globalOp, "QUOTALIMIT", limit ? "1" : "0");

                Main_UI mainUI = (Main_UI)Application.OpenForms["Main_UI"];
                if (mainUI == null)
                    return;
                mainUI.BeginInvoke(new MethodInvoker(() =>
                {
                    mainUI.lbl_Quota.Text = text;
                    mainUI.pic_QuotaAlert.Visible = percentage >= 100;
                }));
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("EVSGetQuota.RSyncQuotaDisplay(" + method + "): " + ex.Message);
            }
        }

        /// <summary>
        /// Lists the account's top folder to check the signed-in user's key: the engine's error
        /// text ("encryption verification failed"), or empty when the key is right.
        /// </summary>
        public string cont_GetAuthList_ForThinClient()
        {
            GlobalOperation globalOp = new GlobalOperation();
            Util objUtil = new Util(globalOp.sLogPath, globalOp.sEXEPath);
            globalOp.OpType = "authlist";
            globalOp.sSourcePath = "/";
            string sVerificationCheck = string.Empty;
            Run(globalOp, objUtil, "AuthList", ref sVerificationCheck);
            return sVerificationCheck.Trim().ToLowerInvariant();
        }

        private string Run(GlobalOperation globalOp, Util objUtil, string name, ref string sVerificationCheck)
        {
            ExecuteThread.PrepareFiles(globalOp, objUtil, name);
            ExecuteThread execute = new ExecuteThread();
            string output = string.Empty;
            if (execute.ThreadInterface(globalOp, new GlobalType.SearchMethods(), new GlobalType.RenameDetail(), ref sVerificationCheck) && string.IsNullOrEmpty(sVerificationCheck))
                objUtil.ReadUTF8file(globalOp.sAppPath + "\\" + globalOp.sLocalTemp + "\\", execute.sOutData, ref output, 0);
            sVerificationCheck = sVerificationCheck ?? string.Empty;
            return output ?? string.Empty;
        }

        private static string Attribute(string output, string name)
        {
            return string.IsNullOrEmpty(name) ? string.Empty : Util.GetAttributeValue(name + "=\"", output) ?? string.Empty;
        }

        private double MinutesSinceQuotaFrom(GlobalOperation globalOp, Util objUtil)
        {
            string stamp = string.Empty;
            objUtil.ReadUserProfile(globalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, globalOp.sUsername + "_QuotaFrom", ref stamp);
            string[] parts = stamp.Split('/');
            try
            {
                if (parts.Length < 6)
                    return 0;
                DateTime last = new DateTime(int.Parse(parts[2]), int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[3]), int.Parse(parts[4]), int.Parse(parts[5]));
                return (DateTime.Now - last).TotalMinutes;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        private string ReadServer(Util objUtil, GlobalOperation globalOp, string key)
        {
            string value = string.Empty;
            objUtil.ReadUserProfile(globalOp.sLogPath + IBCOMMON + "\\" + globalOp.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, key, ref value);
            return value ?? string.Empty;
        }

        private void WriteServer(Util objUtil, GlobalOperation globalOp, string key, string value)
        {
            objUtil.WriteUserProfile(globalOp.sLogPath + IBCOMMON + "\\" + globalOp.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, key, value);
        }
    }
}
