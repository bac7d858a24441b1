using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using AdvanceBackup;
using AdvanceBackup.SQLServer;
using UserControls;

namespace SQLServer.Tests
{
    /// <summary>
    /// A window holding the client's server tab (AdvancedBackup) for the fixture's account, and
    /// the answers to the dialogs its screens open (a dialog nobody expects is cancelled and
    /// noted in Unexpected).
    /// </summary>
    public sealed class ServerTab : IDisposable
    {
        public readonly Form Window = new Form { ClientSize = new Size(800, 620) };
        public readonly AdvancedBackup Tab;
        public readonly List<string> Unexpected = new List<string>();
        public readonly List<ScheduleEventArgs> Scheduled = new List<ScheduleEventArgs>();
        private readonly System.Windows.Forms.Timer answerer = new System.Windows.Forms.Timer { Interval = 100 };
        private readonly List<Func<Form, bool>> answers = new List<Func<Form, bool>>();
        private readonly SqlFixture fixture;

        public ServerTab(SqlFixture fixture)
        {
            this.fixture = fixture;
            Tab = new AdvancedBackup
            {
                Dock = DockStyle.Fill,
                ApplicationDetails = new AppDetails { AppDataPath = fixture.AppPath, ExePath = fixture.ExePath, UserName = fixture.User }
            };
            Tab.LaunchSchedulerScreen += e => Scheduled.Add(e);
            Window.Controls.Add(Tab);
            Window.Show();
            Application.DoEvents();
            answerer.Tick += Answer;
            answerer.Start();
        }

        public SQLServerControl Screen
        {
            get { return Tab.SqlServerControl; }
        }

        /// <summary>Answers the next dialog of type T.</summary>
        public void Expect<T>(Action<T> answer) where T : Form
        {
            answers.Add(form =>
            {
                T dialog = form as T;
                if (dialog == null)
                    return false;
                answer(dialog);
                return true;
            });
        }

        /// <summary>Answers the next message box with the button given, noting its text.</summary>
        public void ExpectMessage(DialogResult button, List<string> texts = null)
        {
            Expect<MessageBoxForm>(box =>
            {
                if (texts != null)
                    texts.Add(Find<Label>(box, "lblMessage").Text);
                box.DialogResult = button;
            });
        }

        /// <summary>Signs in to the fixture's SQL Server in the SQL login dialog.</summary>
        public void ExpectLogin(string password = SqlFixture.Password)
        {
            Expect<SQLLogin>(login =>
            {
                Find<TextBox>(login, "txtServer").Text = fixture.Server;
                Find<TextBox>(login, "txtUserName").Text = SqlFixture.Login;
                Find<TextBox>(login, "txtPassword").Text = password;
                Find<Button>(login, "btnLogin").PerformClick();
            });
        }

        /// <summary>Chooses paths in the next browse dialog.</summary>
        public void ExpectBrowse(params string[] paths)
        {
            Expect<SystemBrowseDialog>(dialog =>
            {
                dialog.SelectedPaths.AddRange(paths);
                dialog.DialogResult = DialogResult.OK;
            });
        }

        private void Answer(object sender, EventArgs e)
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList())
            {
                int handler = answers.FindIndex(answer => answer(form));
                if (handler >= 0)
                {
                    answers.RemoveAt(handler);
                }
                else if (!(form is SQLLogin) || !form.UseWaitCursor)
                {
                    MessageBoxForm box = form as MessageBoxForm;
                    Unexpected.Add(form.GetType().Name + (box != null ? ": " + Find<Label>(box, "lblMessage").Text : string.Empty));
                    form.DialogResult = DialogResult.Cancel;
                }
            }
        }

        /// <summary>Runs the window until the condition holds (true) or the time is up (false).</summary>
        public bool WaitFor(Func<bool> condition, int seconds)
        {
            for (DateTime deadline = DateTime.Now.AddSeconds(seconds); DateTime.Now < deadline; Thread.Sleep(50))
            {
                Application.DoEvents();
                fixture.KeepSignedIn();
                if (condition())
                    return true;
            }
            return false;
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        public T Find<T>(string name) where T : Control
        {
            return Find<T>(Screen, name);
        }

        public void Dispose()
        {
            answerer.Stop();
            Window.Close();
            Window.Dispose();
        }
    }
}
