/*
 * Checks the post screen reached after creating a graphic. The tests cover sharing now to
 * installed or missing apps, the caption built from profile settings, and scheduled posts, whose
 * alarms and database rows are read back. Two helpers reach the post screen, one without a fixture
 * and one with a chosen fixture, so the schedule options count either from now or back from
 * kick-off. Publishing runs on its own thread, so Alarms polls before any assertion.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Preferences;
using SQLite;
using Xunit;

namespace CALDAVIO.Tests
{
    public class PostTests
    {
        // The post screen for the Create screen's graphic (no fixture).
        static App PostScreen()
        {
            var app = new App();
            // Skips the landing screen, dismisses its prompt, opens Create, declines the next
            // prompt, then taps share.
            app.Run("tap btnSkip", "tap \"Cancel\"", "tap rl_create", "tap \"Not now\"", "tap btn_share");
            return app;
        }

        // The post screen for the catalogue's Arsenal v Chelsea, Saturday 19 December 2026 at 15:00.
        static App FixturePostScreen()
        {
            var app = new App();
            // Picks a sport, country and league from their grids, then the second and third team
            // rows. It sets the date and time with their pickers before creating and sharing.
            app.Run("tap btnSkip", "tap \"Cancel\"", "tap rl_template", "item gridSports 1", "item gridCountry 0", "item gridLeague 1",
                "tap rl_HomeTeam", "tap tv_listname#1", "tap rl_AwayTeam", "tap tv_listname#2", "tap rl_Date", "type date 2026-12-19", "tap \"OK\"",
                "tap rl_Time", "type time 15:00", "tap \"OK\"", "tap btn_go", "tap \"Not now\"", "tap btn_share");
            return app;
        }

        // Publish stores the rows and sets the alarms on a thread of its own.
        internal static string Alarms(App app, int count)
        {
            string alarms = app.Run("alarms");
            // Polls up to 50 times, 100 ms apart, until the alarm numbered count - 1 appears; for
            // count 3 it waits for alarm 2. After about 5 s it returns the last text anyway, and
            // the caller's assertion reports it.
            for (int i = 0; i < 50 && !alarms.Contains("alarm " + (count - 1) + ":"); i++) { Thread.Sleep(100); alarms = app.Run("alarms"); }
            return alarms;
        }

        [Fact]
        public void ShareNowAsksForANetworkThenReachesTheInstalledAppsOrTheirNotInstalledPaths()
        {
            using var app = PostScreen();
            // With no network ticked, share now only shows a toast.
            Assert.Contains("toast: Please choose at least one option", app.Run("tap btn_share_now"));
            string screen = app.Run("type et_caption Match day", "tap cb_facebook", "tap cb_instagram", "tap btn_share_now");
            Assert.Contains("toast: Facebook App not Installed", screen);
            Assert.Contains("outside: VIEW http://play.google.com/store/apps/details?id=com.instagram.android", screen);
            // Back leaves the store page. Once both apps are installed, each one gets a SEND with
            // its own image type.
            screen = app.Run("back", "install com.facebook.katana", "install com.instagram.android", "tap btn_share_now");
            Assert.Contains("outside: SEND type=image/* package=com.facebook.katana", screen);
            Assert.Contains("outside: SEND type=image/jpeg package=com.instagram.android", screen);
            // The caption and network choices are saved, with Facebook ticked as "1" and Twitter
            // unticked as "0".
            Assert.Equal("Match day", clsCommon.GetString("facebookPostText"));
            Assert.Equal("1", clsCommon.GetFacebookPostCheck());
            Assert.Equal("0", clsCommon.GetTwitterPostCheck());
        }

        [Fact]
        public void TheCaptionFillsTheProfilesHashtagsAndHandlesFromTheFixture()
        {
            using var app = FixturePostScreen();
            // The profile settings are written after the post screen has opened, so back and share
            // reopen it to build the caption again.
            PreferenceManager.GetDefaultSharedPreferences(Application.Context).Edit()
                .PutBoolean("profile_caption", true).PutString("profile_caption_tv", "Up the Gunners")
                .PutBoolean("profile_hashtags", true).PutString("profile_hashtags_tv", "#Home #Away #League")
                .PutBoolean("twitter_handle", true).PutString("twitter_hashtag", "@Home @Away").Commit();
            // The caption is the profile caption followed by the hashtags. #Home, #Away and
            // #League are replaced by the fixture's names with their spaces removed. The Twitter
            // handles do not appear.
            Assert.Contains("EditText et_caption \"Up the Gunners #Arsenal #Chelsea #PremierLeague\"", app.Run("back", "tap btn_share"));
        }

        [Fact]
        public void ScheduledHoursBeforeTheFixtureStoreARowPerNetworkAndTheirAlarmPostsThem()
        {
            using var app = FixturePostScreen();
            string screen = app.Run("tap cb_facebook", "tap cb_twitter", "tap btn_schedule");
            Assert.Contains("TextView twohour \"2 hours before event\"", screen);
            screen = app.Run("tap twohourtoggle", "tap fourhourtoggle", "tap sixhourtoggle", "tap btnPublish");
            Assert.Contains("toast: " + clsMessage.Schedule_Success, screen);
            Assert.Contains("SchedulePostFragment, HomeFragment", screen);
            string alarms = Alarms(app, 3);
            // Kick-off at 15:00 minus 2, 4 and 6 hours gives alarms at 13:00, 11:00 and 09:00,
            // numbered in the order the toggles were tapped.
            Assert.Contains("alarm 0: RtcWakeup at 2026-12-19 13:00:00", alarms);
            Assert.Contains("alarm 1: RtcWakeup at 2026-12-19 11:00:00", alarms);
            Assert.Contains("alarm 2: RtcWakeup at 2026-12-19 09:00:00", alarms);
            using (var connection = new SQLiteConnection(clsCommon.DataBasePath))
                Assert.Equal("f,t,f,t,f,t", string.Join(",", connection.Query<Helper.AlarmReceiver.ScheduledShare>("select type from tblShare order by id").Select(r => r.type)));
            // Firing alarm 0 posts both networks for that hour. Twitter is now installed and gets
            // a SEND; Facebook is not and gives a toast.
            screen = app.Run("install com.twitter.android", "fire 0");
            Assert.Contains("outside: SEND type=image/* package=com.twitter.android", screen);
            Assert.Contains("toast: Facebook App not Installed", screen);
        }

        [Fact]
        public void WithoutAFixtureTheOptionsCountFromNowAndAChosenDateAndTimeIsKept()
        {
            using var app = PostScreen();
            // Without a fixture, the same options count from now.
            Assert.Contains("TextView twohour \"2 hours from now\"", app.Run("tap cb_twitter", "tap btn_schedule"));
            string screen = app.Run("tap datetoggle", "type date 2026-12-24", "tap \"OK\"", "type time 18:30", "tap \"OK\"");
            Assert.Contains("TextView tick \"24/12/2026 18:30\"", screen);
            // The time is taken before publishing, so the alarm may land in this minute or in the
            // next one if a minute boundary passes. Both are accepted.
            DateTime inTwoHours = DateTime.Now.AddHours(2);
            app.Run("tap twohourtoggle", "tap btnPublish");
            string alarms = Alarms(app, 2);
            Assert.True(alarms.Contains("RtcWakeup at " + inTwoHours.ToString("yyyy-MM-dd HH:mm")) || alarms.Contains("RtcWakeup at " + inTwoHours.AddMinutes(1).ToString("yyyy-MM-dd HH:mm")), alarms);
            Assert.Contains("RtcWakeup at 2026-12-24 18:30:00", alarms);
        }

        [Fact]
        public void ATimeChosenAfterTheDatePickerIsCancelledIsKeptForToday()
        {
            using var app = PostScreen();
            DateTime today = DateTime.Today;
            // Cancelling the date picker still lets a time be chosen, and that time is kept for
            // today.
            string screen = app.Run("tap cb_twitter", "tap btn_schedule", "tap datetoggle", "tap \"Cancel\"", "type time 18:30", "tap \"OK\"");
            Assert.Contains("TextView tick \"" + today.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) + " 18:30\"", screen);
            app.Run("tap btnPublish");
            Assert.Contains("RtcWakeup at " + today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " 18:30:00", Alarms(app, 1));
        }

        [Fact]
        public void AChosenDateAndTimeIsKeptOnADeviceWithABuddhistCalendar()
        {
            var culture = CultureInfo.CurrentCulture;
            // th-TH uses the Thai Buddhist calendar by default, which numbers years 543 ahead of
            // the Gregorian calendar. The culture applies only while the screen is built and the
            // post is published.
            CultureInfo.CurrentCulture = new CultureInfo("th-TH");
            App app;
            try
            {
                app = PostScreen();
                app.Run("tap cb_twitter", "tap btn_schedule", "tap datetoggle", "type date 2026-12-24", "tap \"OK\"", "type time 18:30", "tap \"OK\"", "tap btnPublish");
            }
            finally { CultureInfo.CurrentCulture = culture; }
            // The alarm must still fall on 2026-12-24 at 18:30, the date and time that were typed.
            using (app) Assert.Contains("alarm 0: RtcWakeup at 2026-12-24 18:30:00", Alarms(app, 1));
        }
    }
}
