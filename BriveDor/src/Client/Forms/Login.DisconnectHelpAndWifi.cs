/*
 * Handles the login window's close, disconnect, help, account-switch and Wi-Fi passthrough
 * interactions. Disconnect clears the signed-in state, reads the saved account's settings from INI
 * profiles under the common folder, and rebuilds either the SSO panel or the normal login panel
 * with the saved user name locked. pictDisconnect_MouseUp lets Disconnect run only once
 * reindexing, backup and restore have finished or been terminated through the open Main_UI form.
 * The Wi-Fi handlers authenticate a device, then a chosen network, and on success replay a
 * disconnect and a login using credentials captured before the disconnect. The handlers share form
 * fields such as bAutoLogin, IsItSSO, currentLoginSource and bWifiPassthroughSuccess.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Backup;
using Client.Common;
using Client.Extension;
using Client.BriveDor;
using Client.Remote;
using Client.Utility;
using CSAES256;
using GarviNix;
using GarviNix.AppResource;
using GarviNix.Utility;
using GarviNix.Wifi;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Sync;
using UserControls;
using UserControls.Utility;

namespace Client.Forms
{
	public partial class Login : Form
	{
		/// <summary>
		/// Left-click on the close picture. In "PrivateKey" mode, closing means the login never
		/// completed, so the user is asked to confirm and the whole process is then ended; in any
		/// other mode the form is only hidden.
		/// </summary>
		private void pict_close_MouseUp(object sender, MouseEventArgs e)
		{
			try
			{
				new GlobalOperation();
				if (e.Button == MouseButtons.Left)
				{
					if (g_strWindowType == "PrivateKey")
					{
						if (MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_LOGINNOTSUCCESSFUL"), "", MessageBoxFormButtons.YesNo) == DialogResult.Yes)
						{
							// Stops this thread's message loop and then terminates the current
							// process outright.
							Application.ExitThread();
							Process.GetCurrentProcess().Kill();
							Application.Exit();
						}
					}
					else
					{
						Hide();
					}
				}
			}
			catch (Exception ex)
			{
				objUtil.Write_Trace("Error in Login.pict_close_MouseUp: " + ex.Message);
			}
		}

		/// <summary>
		/// Reached through Alt+F4. It decides on the bLogedin flag of the shared UserDetails object
		/// rather than on the window type: not logged in asks for confirmation and exits the
		/// application, logged in only hides the form.
		/// </summary>
		private void CloseForm()
		{
			try
			{
				if (!UserDetails.GetUserDetailsObj().bLogedin)
				{
					if (MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_LOGINNOTSUCCESSFUL"), "", MessageBoxFormButtons.YesNo) == DialogResult.Yes)
					{
						Application.Exit();
					}
				}
				else
				{
					Hide();
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// IsDisconnected is set before the button check, so any mouse button marks it. The checks
		/// run in a fixed order: reindexing, then running backup or restore, then
		/// CheckforOperationComplete. Disconnect runs only after all three pass.
		/// </summary>
		private void pictDisconnect_MouseUp(object sender, MouseEventArgs e)
		{
			GlobalOperation globalOperation = new GlobalOperation();
			GarviNix.Utility.Util util = new GarviNix.Utility.Util(globalOperation.sLogPath, globalOperation.sEXEPath);
			IsDisconnected = true;
			try
			{
				bAutoLogin = false;
				if (e.Button != MouseButtons.Left)
				{
					return;
				}
				Main_UI main_UI = (Main_UI)Application.OpenForms["Main_UI"];
				// If reindexing is unfinished, the user must agree to stop it. Agreeing writes "2"
				// to terminate_reindex.txt in the current user's IDTEMP folder, and declining
				// abandons the disconnect.
				if (!Main_UI.m_OperComplete.IsReindexingComplete)
				{
					if (MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_STOPREINDEXING"), "", MessageBoxFormButtons.YesNo) == DialogResult.Yes)
					{
						util.WriteFile(globalOperation.sAppPath + GarviNix.Utility.Util.CurrentUser(globalOperation.sAppPath) + "\\IDTEMP\\", "terminate_reindex.txt", "2", Encoding.Unicode);
					}
					else
					{
						return;
					}
				}
				// While a restore or backup is running, or the local backup is incomplete, this
				// form is hidden so the main UI can ask to terminate operations. If
				// TerminateAllOperations returns false, the disconnect stops and the form stays
				// hidden.
				if (Main_UI.bRestoreIsRunning || Main_UI.bBackupIsRunning || !Main_UI.m_OperComplete.IsLocalBackupComplete)
				{
					Hide();
					if (!main_UI.TerminateAllOperations())
					{
						return;
					}
					Show();
				}
				// Final gate: a false result hides the form and skips Disconnect entirely.
				if (!main_UI.CheckforOperationComplete())
				{
					Hide();
					return;
				}
				Disconnect(main_UI);
				main_UI.restoreCount = 0;
				// For an account flagged as a Google account the user name stays locked and only
				// the password box is cleared and enabled. The flag is read from the folder of the
				// saved account key, the same key Disconnect uses.
				string strAccount = "";
				util.ReadUserProfile(globalOperation.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref strAccount);
				util.ReadUserProfile(globalOperation.sAppPath + IBCOMMON + "\\" + strAccount + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ISGOOGLEACCOUNT", ref IsItGoogleAccount);
				if (IsItGoogleAccount.Trim() == "1")
				{
					textBox_Username.Enabled = false;
					textBox_Password.Text = "";
					textBox_Password.Enabled = true;
				}
				else
				{
					util.Write_Trace("[GSign] : Not able to clear the Google Username & Password");
				}
			}
			catch (Exception ex)
			{
				util.Write_Trace("Error in Login.pictDisconnect_MouseUp: " + ex.Message);
			}
		}

		/// <summary>
		/// LinkArea(0, 0) makes no part of the message clickable, so an earlier link range does not
		/// carry over to the new text.
		/// </summary>
		public void SetErrorMessage(string msg)
		{
			lblMessage_Loginfrm.Text = msg;
			lblMessage_Loginfrm.LinkArea = new LinkArea(0, 0);
			lblMessage_Loginfrm.Show();
		}

		/// <summary>
		/// Resets the login state and the main UI's name label, then reads from the common INI:
		/// EmailUserName, UserName and StatusKey. It also reads the per-account ISSSOACCOUNT from
		/// the app path and RemoteLogout from the log path. These values decide which panel is
		/// shown, what it is prefilled with, and whether the form is shown at the end.
		/// </summary>
		public void Disconnect(Main_UI m_mainUI)
		{
			string userName = string.Empty;
			string sUserName = string.Empty;
			string sLogin = string.Empty;
			string text = string.Empty;
			string sOutput = string.Empty;
			GlobalOperation globalOperation = new GlobalOperation();
			GarviNix.Utility.Util util = new GarviNix.Utility.Util(globalOperation.sLogPath, globalOperation.sEXEPath, GarviNix.Utility.Util.StripSpecialChars(GarviNix.Utility.Util.GetCurrentProfilename()));
			try
			{
				SetUserDetails("", "", "", false, false);
				UserDetails.GetUserDetailsObj().bDeviceList = false;
				SetLogin(false);
				m_mainUI.SetUserName(LocalizationUtility.GetLocalizedMessage("MSG_LOGIN_URACCT"));
				panel_DisConnect.Visible = false;
				panel_PrivateKey.Visible = false;
				flowLoginConnecting.Visible = false;
				sso_Progress.Visible = false;
				userName = "";
				util.ReadUserProfile(globalOperation.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "EmailUserName", ref userName);
				sUserName = "";
				util.ReadUserProfile(globalOperation.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref sUserName);
				// Falls back to the plain account name when no email is stored, e.g. EmailUserName
				// "" and UserName "abc123" displays "abc123".
				if (userName.Trim() == "")
				{
					userName = sUserName;
				}
				util.ReadUserProfile(globalOperation.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "StatusKey", ref sLogin);
				util.ReadUserProfile(globalOperation.sAppPath + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ISSSOACCOUNT", ref IsItSSO);
				util.ReadUserProfile(globalOperation.sLogPath + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "RemoteLogout", ref sOutput);
				base.Size = new Size(375, 255);
				// An SSO account gets the SSO panel with its user name locked. Every other account
				// gets the normal login panel.
				if (IsItSSO == "1")
				{
					ssoPanel.Parent.Visible = true;
					ssoPanel.Visible = true;
					ssoPanel.Location = new Point(10, 17);
					sso_UserName.Text = userName;
					sso_UserName.Enabled = false;
					InitialPanelSettings("SSO", "");
				}
				else
				{
					// The normal panel is moved to the SSO panel's location so both modes appear
					// in the same place.
					panel_Login_Lgn.Parent.Visible = true;
					panel_Login_Lgn.Location = ssoPanel.Location;
					panel_Login_Lgn.Size = new Size(375, 255);
					panel_Login_Lgn.Visible = true;
					lblSwitchAcc.Visible = true;
					// The saved password comes from a file named after the account, inside that
					// account's folder under the log path, and is decrypted with DecryptPwd.
					util.Read_File(globalOperation.sLogPath + IBCOMMON + "\\" + sUserName.Trim() + "\\", sUserName.Trim() + ".txt", ref text);
					text = GarviNix.Utility.Util.DecryptPwd(text);
					textBox_Username.Text = userName;
					textBox_Username.Enabled = false;
					// The password is prefilled only when StatusKey is "1" or missing and
					// RemoteLogout is not "1". For example, StatusKey "" with RemoteLogout "0"
					// prefills it, while RemoteLogout "1" always leaves it blank.
					if ((sLogin == "1" || string.IsNullOrEmpty(sLogin)) && !(sOutput == "1"))
					{
						textBox_Password.Text = text;
					}
					else
					{
						textBox_Password.Text = "";
					}
					// A name containing "@" is treated as an email. Auto-login is turned off, and
					// the combo shows the name only if it already holds entries; otherwise the
					// combo is emptied.
					if (textBox_Username.Text.Contains("@"))
					{
						bAutoLogin = false;
						if (cmbUserNames.Items.Count > 0)
						{
							cmbUserNames.Text = textBox_Username.Text;
						}
					}
					else
					{
						cmbUserNames.Items.Clear();
						cmbUserNames.Text = "";
					}
					InitialPanelSettings("Login", "");
				}
				m_mainUI.LoginLocation(this);
				UpdateSaveStatus?.Invoke(this, new GarviNix.Utility.Util.UpdateStatusEventArgs(false));
				util.ReadUserProfile(globalOperation.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref sUserName);
				// The form is shown here only after a remote logout; otherwise its visibility is
				// left to the caller.
				if (sOutput == "1")
				{
					Show();
				}
			}
			catch (Exception ex)
			{
				util.Write_Trace("Disconnect: " + ex.Message);
			}
			finally
			{
				// Placed in finally so the restore counter is zeroed even when any step above
				// throws.
				m_mainUI.restoreCount = 0;
			}
		}

		private void pic_ShowBW_MouseUp(object sender, MouseEventArgs e)
		{
			try
			{
				if (e.Button == MouseButtons.Left)
				{
					pic_ShowBWClick();
				}
			}
			catch (Exception ex)
			{
				objUtil.Write_Trace("Error in Login.pic_ShowBW_MouseUp: " + ex.Message);
			}
		}

		/// <summary>
		/// Disables the controls of whichever panel is visible while Login_Click runs on the UI
		/// thread, then re-enables them. This stops a second login from starting mid-attempt. The
		/// picture below the buttons is moved down to fill the space.
		/// </summary>
		private void btnLogin_Click(object sender, EventArgs e)
		{
			try
			{
				if (ssoPanel.Visible)
				{
					sso_UserName.Enabled = false;
					normalLogin.Enabled = false;
					ssoLoginBtn.Visible = false;
					ssoSignup.Enabled = false;
					pictureBox4.Top = normalLogin.Bottom + 18;
					ssoSignup.Top = pictureBox4.Bottom + 15;
					edit_SSOUser.Enabled = false;
					bAutoLogin = false;
				}
				else
				{
					btnLogin_Lgn.Visible = false;
					lbl_SSO.Enabled = false;
					lblForgotPassword_Lgn.Enabled = false;
					pnlSignInOptions.Enabled = false;
					lblSwitchAcc.Enabled = false;
					pictureBox3.Top = ((lbl_SSO.Visible ? (lbl_SSO.Bottom + 15) : (lbl_SSO.Bottom + 18)));
					pnlSignInOptions.Top = pictureBox3.Bottom + 6;
					bAutoLogin = false;
					// For a Google sign-in, the typed user name, password and suggestions are
					// cleared and the boxes locked.
					if (currentLoginSource == LoginSource.FROM_GOOGLE_LOGIN)
					{
						cmbUserNames.Items.Clear();
						textBox_Username.Clear();
						textBox_Password.Clear();
						textBox_Username.Enabled = false;
						textBox_Password.Enabled = false;
					}
					else
					{
						textBox_Username.Enabled = true;
						textBox_Password.Enabled = true;
					}
				}
				base.Size = new Size(375, 255);
				checkBox_RememberMe_Lgn.Enabled = false;
				// An SSO or Google source is kept; any other source is rewritten as
				// FROM_LOGIN_BUTTON before Login_Click receives it.
				currentLoginSource = ((currentLoginSource == LoginSource.FROM_SSO_LOGIN || currentLoginSource == LoginSource.FROM_GOOGLE_LOGIN) ? currentLoginSource : LoginSource.FROM_LOGIN_BUTTON);
				Login_Click(currentLoginSource);
				checkBox_RememberMe_Lgn.Enabled = true;
				if (ssoPanel.Visible)
				{
					sso_UserName.Enabled = true;
					normalLogin.Enabled = true;
					ssoLoginBtn.Visible = true;
					ssoSignup.Enabled = true;
				}
				else
				{
					btnLogin_Lgn.Visible = true;
					btnLogin_Lgn.Enabled = true;
					lblForgotPassword_Lgn.Enabled = true;
					pnlSignInOptions.Enabled = true;
					lblSwitchAcc.Enabled = true;
					// The SSO link is re-enabled only when APP_ID is "1". Clearing ActiveControl
					// removes focus from every box.
					lbl_SSO.Enabled = APP_ID == "1";
					ActiveControl = null;
				}
			}
			catch (Exception ex)
			{
				objUtil.Write_Trace("Error in Login.btnLogin_Click: " + ex.Message);
			}
		}

		private void mnu_Paste_Click(object sender, EventArgs e)
		{
			PasswordPaste(textBox_Password);
		}

		private void mnu_pvtPaste_Click(object sender, EventArgs e)
		{
			PasswordPaste(textBox_PvtKey);
		}

		/// <summary>
		/// Any picture other than "ssoHelp" opens HelpURL plus the LoginLink resource, and only
		/// when both are non-empty. "ssoHelp" opens HelpURL plus "sso_login.htm" without that
		/// check.
		/// </summary>
		private void pictHelp_Click(object sender, EventArgs e)
		{
			try
			{
				if ((sender as PictureBox).Name != "ssoHelp")
				{
					if (!string.IsNullOrEmpty(ResourceDictionary.Resources.GetResource("LoginLink")) && !string.IsNullOrEmpty(GarviNix.Utility.Util.HelpURL))
					{
						Process.Start(GarviNix.Utility.Util.HelpURL + ResourceDictionary.Resources.GetResource("LoginLink"));
					}
				}
				else
				{
					Process.Start(GarviNix.Utility.Util.HelpURL + "sso_login.htm");
				}
			}
			catch (Exception ex)
			{
				objUtil.Write_Trace("Error in Login.pictHelp_Click: " + ex.Message);
			}
		}

		/// <summary>
		/// Swaps in the pressed icon; the MouseUp and MouseLeave handlers restore the normal one.
		/// </summary>
		private void pictHelp_MouseDown(object sender, MouseEventArgs e)
		{
			try
			{
				pictHelp.Image = Backup.Properties.Resources.ide_ico_helpsm_clk;
			}
			catch
			{
			}
		}

		/// <summary>
		/// Restores the normal icon and then opens help by the same rules as pictHelp_Click. The
		/// inner try logs failures from Process.Start, and the outer try silences errors from the
		/// image swap.
		/// </summary>
		private void pictHelp_MouseUp(object sender, MouseEventArgs e)
		{
			try
			{
				pictHelp.Image = Backup.Properties.Resources.ide_ico_helpsm_nor;
				try
				{
					if ((sender as PictureBox).Name != "ssoHelp")
					{
						if (!string.IsNullOrEmpty(ResourceDictionary.Resources.GetResource("LoginLink")) && !string.IsNullOrEmpty(GarviNix.Utility.Util.HelpURL))
						{
							Process.Start(GarviNix.Utility.Util.HelpURL + ResourceDictionary.Resources.GetResource("LoginLink"));
						}
					}
					else
					{
						Process.Start(GarviNix.Utility.Util.HelpURL + "sso_login.htm");
					}
				}
				catch (Exception ex)
				{
					objUtil.Write_Trace("Error in Login.pictHelp_Click: " + ex.Message);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Changes pictHelp's icon, and sets the tooltip on ssoHelp only while the SSO panel is
		/// visible.
		/// </summary>
		private void ssoHelp_MouseHover(object sender, EventArgs e)
		{
			try
			{
				pictHelp.Image = Backup.Properties.Resources.ide_ico_helpsm_ovr;
				if (ssoPanel.Visible)
				{
					toolTips.SetToolTip(ssoHelp, ToolTips.GetLocalizationString("MSG_ONLINE_HELP"));
				}
			}
			catch
			{
			}
		}

		private void ssoHelp_MouseLeave(object sender, EventArgs e)
		{
			try
			{
				pictHelp.Image = Backup.Properties.Resources.ide_ico_helpsm_nor;
			}
			catch
			{
			}
		}

		private void ssoHelp_MouseDown(object sender, MouseEventArgs e)
		{
			try
			{
				pictHelp.Image = Backup.Properties.Resources.ide_ico_helpsm_clk;
			}
			catch
			{
			}
		}

		/// <summary>
		/// Same sequence as pictHelp_MouseUp; since the sender here is named "ssoHelp", the SSO
		/// help page is opened.
		/// </summary>
		private void ssoHelp_MouseUp(object sender, MouseEventArgs e)
		{
			try
			{
				pictHelp.Image = Backup.Properties.Resources.ide_ico_helpsm_nor;
				try
				{
					if ((sender as PictureBox).Name != "ssoHelp")
					{
						if (!string.IsNullOrEmpty(ResourceDictionary.Resources.GetResource("LoginLink")) && !string.IsNullOrEmpty(GarviNix.Utility.Util.HelpURL))
						{
							Process.Start(GarviNix.Utility.Util.HelpURL + ResourceDictionary.Resources.GetResource("LoginLink"));
						}
					}
					else
					{
						Process.Start(GarviNix.Utility.Util.HelpURL + "sso_login.htm");
					}
				}
				catch (Exception ex)
				{
					objUtil.Write_Trace("Error in Login.pictHelp_Click: " + ex.Message);
				}
			}
			catch
			{
			}
		}

		private void pictHelp_MouseHover(object sender, EventArgs e)
		{
			try
			{
				pictHelp.Image = Backup.Properties.Resources.ide_ico_helpsm_ovr;
				if (ssoPanel.Visible)
				{
					toolTips.SetToolTip(ssoHelp, ToolTips.GetLocalizationString("MSG_ONLINE_HELP"));
				}
			}
			catch
			{
			}
		}

		private void pictHelp_MouseLeave(object sender, EventArgs e)
		{
			try
			{
				pictHelp.Image = Backup.Properties.Resources.ide_ico_helpsm_nor;
			}
			catch
			{
			}
		}

		/// <summary>
		/// Returns true for any name without "@". For an email, ExecutePost runs on a worker thread
		/// while this thread pumps messages every 2 ms until it finishes. The result is then read
		/// from m_EmailUserName.
		/// </summary>
		private bool GetAssociatedUsername(string sUserName, bool bIsAutoLogin)
		{
			string input = string.Empty;
			try
			{
				if (sUserName.Contains("@"))
				{
					if (!ValidateMailId(sUserName))
					{
						return false;
					}
					input = "";
					Thread thread = new Thread(delegate
					{
						ExecutePost(sUserName.Trim(), bIsAutoLogin);
					});
					thread.Start();
					do
					{
						Thread.Sleep(2);
						Application.DoEvents();
					}
					while (thread.IsAlive);
					input = m_EmailUserName;
					// An empty reply, "invalid characters in email", an "error: " prefix, "not
					// found" or "too many rows" each return false.
					if (string.IsNullOrEmpty(input))
					{
						return false;
					}
					if (input.ToLowerInvariant().Contains("invalid characters in email"))
					{
						return false;
					}
					input = input.Replace("\n", "").Trim();
					input = input.Replace("\r", "").Trim();
					if (input.ToLowerInvariant().StartsWith("error: ") || input.Trim().ToLowerInvariant().Contains("not found") || input.Trim().ToLowerInvariant().Contains("too many rows"))
					{
						if (input.Trim().ToLowerInvariant().Contains("not found"))
						{
							input = string.Empty;
							return false;
						}
						if (input.Trim().ToLowerInvariant().Contains("too many rows"))
						{
							input = string.Empty;
							return false;
						}
						return false;
					}
					// For applications 3 and 4 the reply must start with "success:"; for
					// applications 1 and 2 any non-empty reply is accepted. The prefix is then
					// removed case-sensitively.
					if (!string.IsNullOrEmpty(input) && input.ToLowerInvariant().StartsWith("success:") && (UserDetails.IDRIVEAPPLICATION == 4 || UserDetails.IDRIVEAPPLICATION == 3) || (!string.IsNullOrEmpty(input) && (UserDetails.IDRIVEAPPLICATION == 1 || UserDetails.IDRIVEAPPLICATION == 2)))
					{
						input = input.Replace("Success:", "");
						input = input.Trim();
						string[] separator = new string[3] { "\r", "\n", " " };
						// The reply is split on CR, LF and spaces. For example, "Success: a b"
						// gives ["a","b"], which fills the combo, selects "a", places it over the
						// user name box and returns true. A single name falls through to true and
						// leaves the combo untouched.
						string[] array = input.Split(separator, StringSplitOptions.RemoveEmptyEntries);
						if (array.Length > 1 && !input.ToLowerInvariant().Contains("invalid characters in email"))
						{
							cmbUserNames.Items.Clear();
							cmbUserNames.Text = "";
							string[] array2 = array;
							foreach (string item in array2)
							{
								cmbUserNames.Items.Add(item);
							}
							cmbUserNames.Text = cmbUserNames.Items[0].ToString();
							cmbUserNames.Top = textBox_Username.Top;
							cmbUserNames.Visible = true;
							return true;
						}
					}
				}
				return true;
			}
			catch (Exception)
			{
				// Any exception, including one from ValidateMailId or the combo updates, is
				// reported as false.
				return false;
			}
		}

		/// <summary>
		/// Reads LTRYTIME_ or PTRYTIME_ followed by the user name, stored as
		/// month/day/year/hour/minute/second. It returns the minutes elapsed since then, with now
		/// truncated to whole seconds. For example, a stored 10:00:00 and a current 10:07:30 on the
		/// same day return 7.5. With no stored value, the current time is written and 0 is
		/// returned.
		/// </summary>
		public double GetLoginFailedBlockTime(string sUsername, bool bIsPvtKey)
		{
			GlobalOperation globalOperation = new GlobalOperation();
			GarviNix.Utility.Util util = new GarviNix.Utility.Util(globalOperation.sAppPath, globalOperation.sEXEPath);
			try
			{
				string sRetVal = string.Empty;
				if (!bIsPvtKey)
				{
					util.ReadUserProfile(globalOperation.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LTRYTIME_" + sUsername, ref sRetVal);
				}
				else
				{
					util.ReadUserProfile(globalOperation.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PTRYTIME_" + sUsername, ref sRetVal);
				}
				if (!string.IsNullOrEmpty(sRetVal))
				{
					string[] array = sRetVal.Split("/".ToCharArray());
					if (array.Length >= 5)
					{
						// The fields are taken by position: index 2 is the year, 0 the month, 1
						// the day, and 3 to 5 hour, minute and second.
						DateTime lastTry = new DateTime(int.Parse(GarviNix.Utility.Util.ConvertToType("Int32", array[2])), int.Parse(GarviNix.Utility.Util.ConvertToType("Int32", array[0])), int.Parse(GarviNix.Utility.Util.ConvertToType("Int32", array[1])), int.Parse(GarviNix.Utility.Util.ConvertToType("Int32", array[3])), int.Parse(GarviNix.Utility.Util.ConvertToType("Int32", array[4])), int.Parse(GarviNix.Utility.Util.ConvertToType("Int32", array[5])));
						return (new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second) - lastTry).TotalMinutes;
					}
				}
				// Month and day are zero-padded and the year has four digits, while the time parts
				// are not padded. Because reading splits on "/", padding does not affect parsing.
				util.WriteUserProfile(globalOperation.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, (bIsPvtKey ? "PTRYTIME_" : "LTRYTIME_") + sUsername, DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00") + "/" + DateTime.Now.Year.ToString("0000") + "/" + DateTime.Now.Hour + "/" + DateTime.Now.Minute + "/" + DateTime.Now.Second);
				return 0.0;
			}
			catch (Exception ex)
			{
				util.Write_Trace("GetTimeForLastSupportMail: " + ex.Message);
				return 0.0;
			}
		}

		private void lblSwitchAcc_Click(object sender, EventArgs e)
		{
		}

		private void pictDisconnect_Click(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Asks for confirmation with a warning formatted with the product name; only Yes switches
		/// the account.
		/// </summary>
		private void lblSwitchAcc_MouseUp(object sender, MouseEventArgs e)
		{
			try
			{
				MessageBoxForm messageBoxForm = new MessageBoxForm();
				messageBoxForm.SetMessage(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_USER_SWITCH_WARNING"), GarviNix.Utility.Util.ProductName), "YesNo");
				if (messageBoxForm.ShowDialog() == DialogResult.Yes)
				{
					SwitchAccount();
				}
			}
			catch (Exception ex)
			{
				objUtil.Write_Trace("GetTimeForLastSupportMail: " + ex.Message);
			}
		}

		/// <summary>
		/// Clears and unlocks both credential boxes and hides the switch link. It writes "3" to
		/// SCH_TERM_FILE under the app path and shows the SSO link only when APP_ID is "1".
		/// </summary>
		private void SwitchAccount()
		{
			lblMessage_Loginfrm.Text = "";
			textBox_Username.Text = "";
			textBox_Username.Focus();
			textBox_Username.Enabled = true;
			textBox_Password.Text = "";
			textBox_Password.Enabled = true;
			lblSwitchAcc.Visible = false;
			GlobalOperation globalOperation = new GlobalOperation();
			objUtil.WriteintoUTF8file(globalOperation.sAppPath, SCH_TERM_FILE, "3", true);
			lbl_SSO.Visible = APP_ID == "1";
			lbl_SSO.Enabled = true;
		}

		/// <summary>
		/// Hides both progress indicators and marks the form as disconnected without touching the
		/// saved account state.
		/// </summary>
		public void Disconnect_Cancel()
		{
			try
			{
				flowLoginConnecting.Visible = false;
				sso_Progress.Visible = false;
				IsDisconnected = true;
			}
			catch (Exception ex)
			{
				objUtil.Write_Trace("Disconnect_Cancel: " + ex.Message);
			}
		}

		/// <summary>
		/// SuppressKeyPress stops the default Alt+F4 close, so CloseForm decides whether to exit or
		/// hide.
		/// </summary>
		private void Login_KeyDown(object sender, KeyEventArgs e)
		{
			try
			{
				if (e.KeyCode == Keys.F4 && e.Alt)
				{
					e.SuppressKeyPress = true;
					CloseForm();
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// The window is resized both before and after the panel setup, then positioned relative to
		/// the open Main_UI form.
		/// </summary>
		private void ShowWifiScreen(string sScreenType)
		{
			ResetSetWinSizes();
			InitialPanelSettings(sScreenType, "");
			ResetSetWinSizes();
			((Main_UI)Application.OpenForms["Main_UI"]).LoginLocation(this);
		}

		private void lblWifiLabel_Click(object sender, EventArgs e)
		{
			try
			{
				ShowWifiScreen("WifiScreen1");
			}
			catch
			{
			}
		}

		/// <summary>
		/// Screen 2 also refreshes the network list under a wait cursor and resizes once more for
		/// the filled list.
		/// </summary>
		private void lblWifiLabel22_Click(object sender, EventArgs e)
		{
			try
			{
				ShowWifiScreen("WifiScreen2");
				base.Cursor = Cursors.WaitCursor;
				RefreshWifiList();
				base.Cursor = Cursors.Default;
				ResetSetWinSizes();
			}
			catch
			{
			}
		}

		/// <summary>
		/// Authenticates the device with trimmed credentials. Success moves to screen 2 with a
		/// fresh list; failure shows a message. The Wi-Fi user name is then remembered for
		/// autocomplete whether or not authentication worked.
		/// </summary>
		private void btnWifiConnect1_Lgn_Click(object sender, EventArgs e)
		{
			try
			{
				ResetSetWinSizes();
				lblWifiConnecting1_Lgn.Show();
				pictWifiConnecting1_Lgn.Show();
				if (objWifiPass.AuthenticateWifiDevice(txtWifiUsername.Text.Trim(), txtWifiPassword.Text.Trim()))
				{
					ShowWifiScreen("WifiScreen2");
					RefreshWifiList();
				}
				else
				{
					lblMessage_Loginfrm.Text = "Authentication failed.";
					lblMessage_Loginfrm.LinkArea = new LinkArea(0, 0);
					lblMessage_Loginfrm.Show();
					SetWinSizeProper();
				}
				lblWifiConnecting1_Lgn.Hide();
				pictWifiConnecting1_Lgn.Hide();
				try
				{
					string value = string.Empty;
					GlobalOperation globalOperation = new GlobalOperation();
					objUtil.ReadFromIni(globalOperation.sLogPath + IBCOMMON + "\\", "AutoComp.ini", "AppLoginWifi", "UserName", ref value);
					List<string> list = new List<string>(value.Split(new string[1] { "," }, StringSplitOptions.RemoveEmptyEntries));
					if (!list.Contains(txtWifiUsername.Text))
					{
						// Names are stored comma-separated in AutoComp.ini. For example, "a,b"
						// plus "c" becomes "a,b,c", and an empty list plus "c" becomes ",c", which
						// is trimmed to "c" when written. Splitting with RemoveEmptyEntries also
						// drops the leading comma from the suggestions.
						value = value + "," + txtWifiUsername.Text;
						objUtil.WriteIntoIni(globalOperation.sLogPath + IBCOMMON + "\\", "AutoComp.ini", "AppLoginWifi", "UserName", value.Trim(','));
					}
					txtWifiUsername.Invalidate();
					if (!string.IsNullOrEmpty(value.Trim(',')))
					{
						string[] value2 = value.Split(new string[1] { "," }, StringSplitOptions.RemoveEmptyEntries);
						AutoCompleteStringCollection autoCompleteStringCollection = new AutoCompleteStringCollection();
						autoCompleteStringCollection.AddRange(value2);
						txtWifiUsername.AutoCompleteCustomSource = autoCompleteStringCollection;
					}
					list.Clear();
				}
				catch
				{
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// The user name (the box, or the saved UserName when empty) and the password are captured
		/// first, because the disconnect replayed below rewrites both boxes.
		/// </summary>
		private void btnWifiConnect2_Lgn_Click(object sender, EventArgs e)
		{
			string sRetVal = string.Empty;
			GlobalOperation globalOperation = new GlobalOperation();
			objUtil.ReadUserProfile(globalOperation.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref sRetVal);
			objUtil.ReadUserProfile(globalOperation.sAppPath + IBCOMMON + "\\" + sRetVal + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ISSSOACCOUNT", ref IsItSSO);
			string userName = ((textBox_Username.Text == "") ? sRetVal : textBox_Username.Text);
			string password = textBox_Password.Text;
			try
			{
				ResetSetWinSizes();
				lblWifiConnecting2_Lgn.Show();
				pictWifiConnecting2_Lgn.Show();
				// The device is re-authenticated only when no earlier passthrough succeeded, and
				// here the values are not trimmed.
				if (!bWifiPassthroughSuccess)
				{
					objWifiPass.AuthenticateWifiDevice(txtWifiUsername.Text, txtWifiPassword.Text);
				}
				WifiSSIDDetails wifiSSIDDetails = (WifiSSIDDetails)listBox_WifiList.SelectedValue;
				// A non-empty local IP is treated as successful network authentication.
				string localIP = objWifiPass.AuthenticateWifiNetwork(wifiSSIDDetails.SSID, wifiSSIDDetails.MACID, txtWifiNetworkPassword.Text.Trim());
				if (!string.IsNullOrEmpty(localIP))
				{
					objUtil.Write_Trace("Device is mapped to local IP: " + localIP);
					// Replays a left mouse-up on the disconnect button to run the full disconnect
					// path, then restores the captured credentials.
					MouseEventArgs mouseArgs = new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);
					pictDisconnect_MouseUp(null, mouseArgs);
					textBox_Username.Text = userName;
					textBox_Password.Text = password;
					// Follows the disable, login and re-enable sequence of btnLogin_Click. The
					// source is chosen from ISSSOACCOUNT, and the sign-in options are offset by 10
					// instead of 6.
					LoginSource source = LoginSource.FROM_LOGIN_BUTTON;
					if (IsItSSO == "1")
					{
						source = LoginSource.FROM_SSO_LOGIN;
						sso_UserName.Enabled = false;
						normalLogin.Enabled = false;
						ssoLoginBtn.Visible = false;
						ssoSignup.Enabled = false;
						pictureBox4.Top = normalLogin.Bottom + 18;
						ssoSignup.Top = pictureBox4.Bottom + 15;
						edit_SSOUser.Enabled = false;
						bAutoLogin = false;
					}
					else
					{
						btnLogin_Lgn.Visible = false;
						lbl_SSO.Enabled = false;
						lblForgotPassword_Lgn.Enabled = false;
						pnlSignInOptions.Enabled = false;
						lblSwitchAcc.Enabled = false;
						pictureBox3.Top = ((lbl_SSO.Visible ? (lbl_SSO.Bottom + 15) : (lbl_SSO.Bottom + 18)));
						pnlSignInOptions.Top = pictureBox3.Bottom + 10;
						bAutoLogin = false;
					}
					checkBox_RememberMe_Lgn.Enabled = false;
					Login_Click(source);
					checkBox_RememberMe_Lgn.Enabled = true;
					if (IsItSSO == "1")
					{
						sso_UserName.Enabled = true;
						normalLogin.Enabled = true;
						ssoLoginBtn.Visible = true;
						ssoSignup.Enabled = true;
					}
					else
					{
						btnLogin_Lgn.Visible = true;
						btnLogin_Lgn.Enabled = true;
						lblForgotPassword_Lgn.Enabled = true;
						pnlSignInOptions.Enabled = true;
						lblSwitchAcc.Enabled = true;
						lbl_SSO.Enabled = APP_ID == "1";
					}
					// Set before connecting, so later clicks skip device authentication; it is
					// cleared on failure so the next attempt re-authenticates.
					bWifiPassthroughSuccess = true;
					objWifiPass.ConnectToSelectedWifiNetwork(wifiSSIDDetails.SSID, txtWifiNetworkPassword.Text.Trim());
				}
				else
				{
					lblMessage_Loginfrm.Text = "Authentication failed.";
					lblMessage_Loginfrm.LinkArea = new LinkArea(0, 0);
					lblMessage_Loginfrm.Show();
					SetWinSizeProper();
					bWifiPassthroughSuccess = false;
				}
				lblWifiConnecting2_Lgn.Hide();
				pictWifiConnecting2_Lgn.Hide();
			}
			catch
			{
			}
		}
	}
}
