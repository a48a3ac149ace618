/*
 * Covers the home screen and its navigation drawer by feeding commands to App.Run and reading the
 * screen text it returns. Some tests also read or change the backend data held in app.State,
 * always under its Sync lock. The tests check each drawer row for guests and logged-in users,
 * back-button behaviour, the banner slider and admin adverts, one-time prompts, and the session
 * and subscription checks made on returning home. They also cover the notification list and its
 * time zone, push messages, contact and legal pages, the review link and usage logging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Xunit;

namespace CALDAVIO.Tests
{
    public class MainScreenTests
    {
        [Theory]
        [InlineData(false, "UpdateFinalFragment|ManageProfileFragment|ManageTeamFragment|SettingsFragment|To use this feature you need to login|ContactUsFragment|TermsFragment|PrivacyPolicyFragment|Write Review")]
        [InlineData(true, "UpdateFinalFragment|ManageProfileFragment|ManageTeamFragment|SettingsFragment|PushNotificationFragment|ContactUsFragment|TermsFragment|PrivacyPolicyFragment|Write Review")]
        public void EachDrawerRowOpensItsScreen(bool logIn, string screens)
        {
            using var app = App.Home(logIn);
            string[] expected = screens.Split('|');
            // Row 0's label depends on the login: guests see UPGRADE NOW and logged-in users see
            // GET PRO VERSION.
            Assert.Contains(logIn ? "#0 TextView text1 \"GET PRO VERSION\"" : "#0 TextView text1 \"UPGRADE NOW\"", app.Run("tap Menu_IV"));
            for (int row = 0; row < expected.Length; row++)
            {
                string screen = app.Run("tap Menu_IV", "item left_drawer " + row);
                Assert.Contains(expected[row], screen);
                // A row that opened a dialog is closed with back, and a row that opened a screen
                // returns through the logo. This way every iteration starts again from home.
                app.Run(screen.Contains("dialog") ? "back" : "tap HomeLogo_IV");
            }
        }

        [Fact]
        public void BackFromNotificationsGoesHomeAndBackOnHomeLeavesTheAppInTheBackground()
        {
            using var app = App.Home(true);
            // Row 4 opens notifications for a logged-in user. Back from there leaves HomeFragment
            // alone with a back stack of 1, and a second back sends the app to the background.
            Assert.Contains("fragments: HomeFragment (back stack 1)", app.Run("tap Menu_IV", "item left_drawer 4", "back"));
            Assert.Contains("the app is in the background", app.Run("back"));
        }

        [Fact]
        public void BackOnAHomeReachedFromAnotherScreenGoesBackToThatScreen()
        {
            using var app = App.Home(false);
            // Going from Settings to home through the logo gives a back stack of 2, so back on
            // home returns to Settings instead of leaving the app.
            Assert.Contains("fragments: SettingsFragment (back stack 2)", app.Run("tap Menu_IV", "item left_drawer 3", "tap HomeLogo_IV", "back"));
        }

        [Fact]
        public void HomeSlidesTheBannersAndKeepsTheAdminAdverts()
        {
            using var app = App.Home(false);
            string screen = app.Run("screen");
            // The slider starts on the first of three banners. Once banners have loaded, the
            // default banner image is not shown.
            Assert.Contains("ViewPager viewPager (page 1 of 3)", screen);
            Assert.Contains("/images/home/banner1.png", screen);
            Assert.DoesNotContain("iv_home_banner_default_img", screen);
            // The admin adverts are kept in clsCommon.adminAds, in position order 1 to 4.
            Assert.Equal(new[] { "1", "2", "3", "4" }, clsCommon.adminAds.Select(a => a.position));
            // Waiting 4.1 s passes the slider's first move at 4 s, so the slider shows page 2.
            Assert.Contains("ViewPager viewPager (page 2 of 3)", app.Run("wait 4100"));
        }

        [Fact]
        public void BannersThatComeAfterTheFirstSlideStillSlide()
        {
            using var app = new App();
            app.State.DelayMs = 2500; // a slow network: the banners come after the slider's first move at 4 s
            // Skip and Cancel reach home while the banner request is still held back by the delay.
            app.Run("tap btnSkip", "tap \"Cancel\"");
            // The delay is cleared so the remaining requests in this test answer at once.
            app.State.DelayMs = 0;
            // The 10.1 s wait covers the 4 s move made before any banners existed. Reaching page 2
            // shows the slider keeps moving once the banners arrive.
            Assert.Contains("ViewPager viewPager (page 2 of 3)", app.Run("wait 10100"));
        }

        [Fact]
        public void FollowUsOpensTwitterOnceAndIsNotAskedAgain()
        {
            using var app = new App();
            Assert.Contains("outside: VIEW https://twitter.com/matchgraphics", app.Run("tap btnSkip", "tap \"Follow\""));
            // Once Follow has been accepted, returning home must not show the prompt again.
            Assert.DoesNotContain("title \"Follow\"", app.Run("tap HomeLogo_IV"));
        }

        [Fact]
        public void ALoginOnAnotherDeviceSendsThisSessionToLogin()
        {
            using var app = App.Home(true);
            // At first, returning home checks the session and finds no conflict.
            Assert.DoesNotContain("another device", app.Run("tap HomeLogo_IV"));
            using var http = new HttpClient();
            // A login is posted straight to the backend with the app's API key, as if from another
            // device. EnsureSuccessStatusCode throws if the server refuses it.
            http.PostAsync(clsCommon.Base_URL + "login", new FormUrlEncodedContent(new Dictionary<string, string>
                { ["apikey"] = clsCommon.APIKEY, ["username"] = "bob", ["password"] = "secret123" })).Result.EnsureSuccessStatusCode();
            // The next return home checks the session again and now shows the message. Its Ok
            // button sends the user to LoginActivity.
            Assert.Contains("You are login into another device", app.Run("tap HomeLogo_IV"));
            Assert.Contains("activity: LoginActivity", app.Run("tap \"Ok\""));
        }

        [Fact]
        public void APaidFlagWithoutASubscriptionIsClearedAndTheFreeMenuShows()
        {
            using var app = App.Home(true);
            // A stored paid flag with no subscription behind it is reset to "false" on the next
            // return home, so the menu shows the free label.
            clsCommon.SaveString("isPaid", "true");
            app.Run("tap HomeLogo_IV");
            Assert.Equal("false", clsCommon.GetString("isPaid"));
            Assert.Contains("#0 TextView text1 \"GET PRO VERSION\"", app.Run("tap Menu_IV"));
        }

        [Fact]
        public void TheNotificationListShowsTheUsersAndAllUsersNotificationsOrNoData()
        {
            using var app = App.Home(true);
            app.State.AddNotification(1, "Team sheet saved", "Your team sheet is ready.", Server.BackendState.Now.AddHours(-1));
            string screen = app.Run("tap Menu_IV", "item left_drawer 4");
            Assert.Contains("tv_title \"Team sheet saved\"", screen);
            // The welcome notification is not added in this test. Its presence shows that
            // notifications meant for all users are listed next to the user's own.
            Assert.Contains("tv_title \"Welcome to CALDAVIO\"", screen);
            lock (app.State.Sync) app.State.Notifications.Clear();
            // With the backend list emptied, a pull-to-refresh shows the no-data message instead
            // of rows.
            Assert.Contains(clsMessage.NO_DATA, app.Run("refresh ptr_view"));
        }

        [Fact]
        public void TheNotificationListShowsTheServerTimeInTheDeviceZoneOrTheChosenOne()
        {
            using var app = App.Home(true);
            DateTime at = Server.BackendState.Now.AddHours(-2); // server time, UTC+1
            app.State.AddNotification(1, "Team sheet saved", "Your team sheet is ready.", at);
            string Shown(TimeZoneInfo zone)
            {
                // Server time is one hour ahead of UTC, so one hour is taken off before converting
                // from UTC into the shown zone. For example, 14:00 server time is 13:00 UTC and
                // appears as 03:00:PM in a UTC+2 zone.
                DateTime time = TimeZoneInfo.ConvertTime(at.AddHours(-1), TimeZoneInfo.Utc, zone);
                // The expected text is month-day-year, then an escaped \n as two characters, then
                // a 12-hour time with the AM/PM mark after a colon.
                return "tv_push_dateTime \"" + time.ToString("MM-dd-yyyy") + "\\n" + time.ToString("hh:mm:tt") + "\"";
            }
            Assert.Contains(Shown(TimeZoneInfo.Local), app.Run("tap Menu_IV", "item left_drawer 4"));
            // Picking row 3 of the time zone list in settings stores its id under
            // clsCommon.TimezoneId. The list then uses that zone instead of the device zone.
            app.Run("tap HomeLogo_IV", "tap Menu_IV", "item left_drawer 3", "tap iv_timezone", "item lvtimezone 3");
            var chosen = TimeZoneInfo.FindSystemTimeZoneById(clsCommon.GetString(clsCommon.TimezoneId));
            Assert.Contains(Shown(chosen), app.Run("tap Menu_IV", "item left_drawer 4"));
        }

        [Fact]
        public void APushedMessageBecomesANotificationThatOpensTheList()
        {
            using var app = App.Home(true);
            // A push with a title and a body is posted as notification 0, and opening that
            // notification shows the notification list.
            Assert.Contains("notification 0: \"Match day\" \"Kick-off at 3\"", app.Run("push title=\"Match day\" body=\"Kick-off at 3\""));
            Assert.Contains("fragments: PushNotificationFragment", app.Run("open 0"));
        }

        [Fact]
        public void APushWithOnlyDataPostsNothingAndDoesNotCrash()
        {
            using var app = App.Home(false);
            // A push that carries only data, with no title or body, must neither crash the app nor
            // post a notification.
            string screen = app.Run("push kind=news");
            Assert.DoesNotContain("CRASH", screen);
            Assert.DoesNotContain("notification 0", screen);
        }

        [Fact]
        public void ContactUsRowsOpenMailWebAndSocialApps()
        {
            using var app = App.Home(false);
            app.Run("tap Menu_IV", "item left_drawer 5");
            Assert.Contains("outside: SEND type=message/rfc822", app.Run("tap email_layout"));
            Assert.Contains("outside: VIEW " + clsCommon.WebAddress, app.Run("tap web_layout"));
            Assert.Contains("outside: VIEW " + clsCommon.Facebook_Url, app.Run("tap facebook_layout"));
            Assert.Contains("outside: VIEW " + clsCommon.Twitter_Url, app.Run("tap twitter_layout"));
            Assert.Contains("outside: VIEW " + clsCommon.Instagram_Url, app.Run("tap instagram_layout"));
        }

        [Fact]
        public void TermsAndPrivacyShowTheirAssetPages()
        {
            using var app = App.Home(false);
            // Drawer rows 6 and 7 load local asset pages into their web views.
            Assert.Contains("WebView webview_terms (file:///android_asset/CALDAVIO_Terms.html", app.Run("tap Menu_IV", "item left_drawer 6"));
            Assert.Contains("WebView webview_privacy (file:///android_asset/CALDAVIO_Privacy.html", app.Run("back", "tap Menu_IV", "item left_drawer 7"));
        }

        [Fact]
        public void WriteReviewOpensTheStoreOrElseItsWebPage()
        {
            using var app = App.Home(false);
            // With no store app installed, Rate it opens the store's web page. After the store
            // package is installed, the same tap uses a market URI.
            Assert.Contains("outside: VIEW https://play.google.com/store/apps/details?id=com.soldarix.caldavio", app.Run("tap Menu_IV", "item left_drawer 8", "tap \"Rate it\""));
            app.Run("install com.android.vending");
            Assert.Contains("outside: VIEW market://details?id=com.soldarix.caldavio", app.Run("tap Menu_IV", "item left_drawer 8", "tap \"Rate it\""));
        }

        [Fact]
        public void OpeningAScreenLogsItsUsageEvent()
        {
            using var app = App.Home(false);
            app.Run("tap rl_template");
            // A guest opening the template screen logs this event name. The log list is read under
            // the Sync lock like other backend data.
            lock (app.State.Sync) Assert.Contains("select_sports_guest_android", app.State.Logs.Select(l => l.EventName));
        }
    }
}
