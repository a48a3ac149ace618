/*
 * Tests the fixture calendar for a guest and a paid user. It covers the Today, Tomorrow, This week
 * and Next week filters, text search with a spinner choosing the field, a fixture's graphic and
 * its scheduling, and special events. Listed turns a dump into the comma-joined home teams in
 * screen order and writes each special event as event plus the number in its banner file, so one
 * string compares a whole list.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace CALDAVIO.Tests
{
    public class FixtureTests
    {
        // The calendar tile for a guest, who starts on Today.
        static App Calendar()
        {
            // A guest lands on the Today filter.
            var app = new App();
            app.Run("tap btnSkip", "tap \"Cancel\"", "tap rl_calendar");
            return app;
        }

        // The home teams listed, special events as their banner's file.
        static string Listed(string screen) => string.Join(",", Regex.Matches(screen, "tv_team1 \"([^\"]+)\"|events/(\\d+)_banner").Select(m => m.Groups[1].Success ? m.Groups[1].Value : "event" + m.Groups[2].Value));

        [Fact]
        public void EachFilterListsTheFixturesOfItsRange()
        {
            using var app = Calendar();
            Assert.Equal("Arsenal", Listed(app.Run("screen")));
            Assert.Equal("Liverpool", Listed(app.Run("tap rl_Tomorrow")));
            // This week holds the Today and Tomorrow fixtures plus Celtic's and special event 5.
            Assert.Equal("Arsenal,Liverpool,Celtic,event5", Listed(app.Run("tap rl_Thisweek")));
            Assert.Equal("Bath", Listed(app.Run("tap rl_Nextweek")));
        }

        [Fact]
        public void AFreeUserAskingForAllGetsTheUpgradeAlertAndAPaidUserSeesAll()
        {
            using (var free = Calendar())
            {
                // The dump shows the alert's line breaks escaped as \n, so the message is compared
                // in that form.
                Assert.Contains(clsMessage.Need_to_Upgrade_new.Replace("\n", "\\n"), free.Run("tap tv_free_user"));
                // The #1 suffix taps the second view labelled Upgrade.
                Assert.Contains("EventListFragment, UpdateFinalFragment", free.Run("tap \"Upgrade\"#1"));
            }
            using var app = new App();
            var user = app.AddUser();
            // A pro subscription set on the server before login makes this user paid.
            app.State.SetSubscription(user.UserId, "pro", 30);
            app.LogIn();
            // Cancel answers the follow-us dialog, and the paid list runs past next week's Bath to
            // Leeds United.
            Assert.Equal("Arsenal,Liverpool,Celtic,event5,Bath,Leeds United", Listed(app.Run("tap \"Cancel\"", "tap rl_calendar")));
        }

        [Fact]
        public void FixturesAreSearchedByTeamLeagueOrSportAndANoMatchShowsNoData()
        {
            using var app = Calendar();
            app.Run("tap rl_Thisweek");
            // A team search matches the away side too, so the match is listed under its home team
            // Celtic.
            Assert.Equal("Celtic", Listed(app.Run("type tv_select rangers", "key tv_select search")));
            // Spinner item 1 matches the text against league names.
            Assert.Equal("Arsenal,Liverpool", Listed(app.Run("type tv_select premier league", "item spinner_select 1")));
            // Item 2 searches by sport, and no rugby fixture falls this week.
            Assert.Contains(clsMessage.NO_DATA, app.Run("type tv_select rugby", "item spinner_select 2"));
            Assert.Equal("Bath", Listed(app.Run("tap \"OK\"", "tap rl_Nextweek")));
        }

        [Fact]
        public void AFixturesGraphicShowsItsTeamsTakesANewBackgroundAndGoesOnToPost()
        {
            using var app = Calendar();
            string screen = app.Run("item list_Event 0", "tap \"Not now\"");
            Assert.Contains("EventListFragment, ScheduleDetailsFragment", screen);
            Assert.Contains("AutofitTextView tv_teamA \"Arsenal\"", screen);
            Assert.Contains("AutofitTextView tv_teamB \"Chelsea\"", screen);
            Assert.Contains("ImageView iv_League (bitmap 1x1)", screen);
            Assert.Contains("ImageView iv_teamA (bitmap 1x1)", screen);
            Assert.Equal("@Arsenal", clsCommon.HomeTwitter);
            var before = clsCommon.SelectedBackground;
            app.Run("item lv_background_list 0");
            // NotSame compares references, so any newly built background passes.
            Assert.NotSame(before, clsCommon.SelectedBackground);
            // Sharing with Facebook checked and then scheduling offers a reminder two hours before
            // the event.
            Assert.Contains("TextView twohour \"2 hours before event\"", app.Run("tap btn_share", "tap cb_facebook", "tap btn_schedule"));
        }

        [Fact]
        public void OnADeviceWithABuddhistCalendarTomorrowsFixtureIsListedAndScheduledOnItsDay()
        {
            var culture = CultureInfo.CurrentCulture;
            // th-TH formats dates with the Thai Buddhist calendar, whose year differs from the
            // Gregorian one.
            CultureInfo.CurrentCulture = new CultureInfo("th-TH");
            App app;
            try
            {
                app = Calendar();
                Assert.Equal("Liverpool", Listed(app.Run("tap rl_Tomorrow")));
                app.Run("item list_Event 0", "tap \"Not now\"", "tap btn_share", "tap cb_facebook", "tap btn_schedule", "tap twohourtoggle", "tap btnPublish");
            }
            finally { CultureInfo.CurrentCulture = culture; }
            // The alarm must fall on tomorrow's Gregorian date, showing the schedule was not built
            // from the Buddhist year.
            using (app) Assert.Contains("alarm 0: RtcWakeup at " + DateTime.Today.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), PostTests.Alarms(app, 1));
        }

        [Fact]
        public void ASpecialEventKeepsItsBackground()
        {
            using var app = Calendar();
            // Item 3 of this week's list is the special event, after Arsenal, Liverpool and
            // Celtic.
            app.Run("tap rl_Thisweek", "item list_Event 3", "tap \"Not now\"");
            var background = clsCommon.SelectedBackground;
            Assert.Contains("This feature is not available for special events", app.Run("tap iv_selected_background"));
            Assert.Contains("This feature is not available for special events", app.Run("tap \"OK\"", "item lv_background_list 0"));
            // Same confirms the very background object is kept.
            Assert.Same(background, clsCommon.SelectedBackground);
        }
    }
}
