using System.IO;
using System.Linq;
using BriveDor.ViewModels.EVSOperations;
using BriveDor.ViewModels.Restore;
using BriveDor.ViewModels.ViewModelServices;
using Xunit;

namespace WpfApp.Tests
{
    /// <summary>Job 7: searching the account's backed-up files from the restore screen.</summary>
    [Collection("WpfApp")]
    public class RestoreSearchTests
    {
        private readonly AppFixture app;

        public RestoreSearchTests(AppFixture app)
        {
            this.app = app;
        }

        [Fact]
        public void A_search_lists_the_matching_backed_up_files()
        {
            object shell = app.Shell;
            string stored = Path.Combine(app.EngineRoot, app.User, "home", "Minutes");
            Directory.CreateDirectory(stored);
            File.WriteAllText(Path.Combine(stored, "meeting_minutes.txt"), "minutes");
            File.WriteAllText(Path.Combine(stored, "agenda.txt"), "agenda");
            RestoreViewModel screen = app.RestoreScreen;
            app.OnUi(() => screen.SearchCommand.Execute("minutes"));
            RestoreGridViewModel grid = screen.RestoreOnlineTreeVM;
            AppFixture.WaitUntil(() => !grid.IsSearchInProgress, 30);
            Assert.Contains(grid.SearchResultList, item => item.Name.EndsWith("meeting_minutes.txt"));
            Assert.DoesNotContain(grid.SearchResultList, item => item.Name.EndsWith("agenda.txt"));
        }
    }
}
