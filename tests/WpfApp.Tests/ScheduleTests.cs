using System.Linq;
using BriveDor.ViewModels.Scheduler;
using Xunit;

namespace WpfApp.Tests
{
    /// <summary>Job 8: the scheduler screen saves a backup set's schedule and reads it back.</summary>
    [Collection("WpfApp")]
    public class ScheduleTests
    {
        private readonly AppFixture app;

        public ScheduleTests(AppFixture app)
        {
            this.app = app;
        }

        [Fact]
        public void A_saved_weekly_schedule_is_shown_again_on_the_next_visit()
        {
            string name = app.BackupSet;
            string set = app.OnUi(() =>
            {
                SchedulerViewModel scheduler = new SchedulerViewModel();
                scheduler.InitializeSchedulerTabSettings(true);
                Assert.NotEmpty(scheduler.SelectedBackupSet);
                scheduler.IsMondayChecked = true;
                scheduler.IsThursdayChecked = true;
                scheduler.SaveChangesCommand.Execute(null);
                return scheduler.SelectedBackupSet;
            });
            // The service keeps the schedules (it writes the schedule file the screen reads).
            string days = null;
            AppFixture.WaitUntil(() =>
            {
                days = app.OnUi(() =>
                {
                    SchedulerViewModel again = new SchedulerViewModel();
                    again.InitializeSchedulerTabSettings(true, set);
                    return again.SelectedBackupSet + " " + again.IsMondayChecked + again.IsTuesdayChecked + again.IsThursdayChecked;
                });
                return days != set + " FalseFalseFalse";
            }, 30);
            Assert.Equal(set + " TrueFalseTrue", days);
        }
    }
}
