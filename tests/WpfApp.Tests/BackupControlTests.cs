using System;
using System.IO;
using System.Windows.Input;
using BriveDor.ViewModels.Backup;
using GarviNix.Utility;
using Xunit;
using BackupControlType = GarviNix.Utility.Util.BackupControlType;

namespace WpfApp.Tests
{
    /// <summary>Job 5: a running backup paused, resumed and stopped from the backup screen's progress.</summary>
    [Collection("WpfApp")]
    public class BackupControlTests
    {
        private const int Files = 3000;
        private readonly AppFixture app;

        public BackupControlTests(AppFixture app)
        {
            this.app = app;
        }

        private int Stored()
        {
            string root = Path.Combine(app.EngineRoot, app.User.ToLowerInvariant());
            return Directory.Exists(root) ? Directory.GetFiles(root, "f*.txt", SearchOption.AllDirectories).Length : 0;
        }

        /// <summary>The count of stored files once it holds still for three seconds.</summary>
        private int Settled()
        {
            int count = -1;
            for (int before = -2; count != before; System.Threading.Thread.Sleep(3000))
            {
                before = count;
                count = Stored();
            }
            return count;
        }

        [Fact]
        public void A_running_backup_is_paused_resumed_and_stopped()
        {
            // An account of its own and a set of its own (the service keeps a set's content by
            // its name): many files, beside the tests, as the backup leaves out the temporary folder.
            BriveDor.ViewModels.ShellViewModel shell = app.Shell;
            app.OnUi(() => shell.LogoutCommand.Execute(null));
            app.SignedOut();
            shell = app.Shell;
            string many = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WpfAppTests_many_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(many);
            try
            {
                for (int i = 0; i < Files; i++)
                    File.WriteAllText(Path.Combine(many, "f" + i + ".txt"), new string('x', 20000));
                string set = "WpfAppTests_" + Guid.NewGuid().ToString("N");
                app.Settings.WriteBackupSetXML(set, app.User, BackupSetType.Default);
                app.Settings.WriteBackupSetContent(set, app.User, new[] { many + "\\" });
                BackupGridViewModel grid = app.OnUi(() => new BackupGridViewModel(BackupControlType.ONLINE, set));
                // The progress panel's view model (internal: the program's own view binds it).
                Type type = typeof(BackupGridViewModel).Assembly.GetType("BriveDor.ViewModels.Backup.ProgressViewModel");
                object progress = type.GetProperty("Instance").GetValue(null);
                ICommand pause = (ICommand)type.GetProperty("PauseCommand").GetValue(progress);
                app.OnUi(() => grid.BackupNowCommand.Execute(null));
                AppFixture.WaitUntil(() => Stored() > 0, 60);

                app.OnUi(() => pause.Execute(null));
                Assert.True((bool)type.GetProperty("IsBackupPaused").GetValue(progress));
                int paused = Settled();
                Assert.True(paused < Files, "paused at " + paused);

                app.OnUi(() => pause.Execute(null));
                AppFixture.WaitUntil(() => Stored() > paused, 30);

                app.OnUi(() => ((ICommand)type.GetProperty("StopProgressCommand").GetValue(progress)).Execute(null));
                int stopped = Settled();
                Assert.True(stopped < Files, "stopped at " + stopped);
            }
            finally
            {
                app.OnUi(() => shell.LogoutCommand.Execute(null));
                app.SignedOut();
                try { Directory.Delete(many, true); } catch (IOException) { }
            }
        }
    }
}
