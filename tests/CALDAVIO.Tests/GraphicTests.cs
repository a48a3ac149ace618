/*
 * Drives the app through text commands given to App.Run, which returns the resulting screen as
 * text, and checks that text along with the values the app keeps in clsCommon. Each test starts
 * from App.Home and disposes the app at the end. The tests cover the path from each home tile to
 * its screen, field entry through the shared input dialog, background and logo picking with
 * preview and post, and the team sheet's saved data, row limits and name dialog.
 */
using System.Linq;
using CALDAVIO.Server;
using Xunit;

namespace CALDAVIO.Tests
{
    public class GraphicTests
    {
        /// <summary>
        /// Edits one field through the input dialog. Tapping the field opens the dialog, the text
        /// goes into txt_AlertInputBox, and OK commits it. Returns the screen after OK.
        /// </summary>
        static string Type(App app, string id, string text) => app.Run("tap " + id, "type txt_AlertInputBox " + text, "tap btn_Ok_InputBox");

        [Fact]
        public void EachTileOpensItsScreen()
        {
            using var app = App.Home();
            Assert.Contains("fragments: HomeFragment, ResultFragment", app.Run("tap rl_result"));
            Assert.Contains("fragments: HomeFragment, PlayerOfTheMatchFragment", app.Run("back", "tap rl_player_of_match"));
            Assert.Contains("fragments: HomeFragment, TeamSheetFragment", app.Run("back", "tap rl_team_sheet"));
            Assert.Contains("fragments: HomeFragment, NewsFlashFragment", app.Run("back", "tap rl_news_flash"));
            Assert.Contains("fragments: HomeFragment, GraphicsKitNewFragment", app.Run("back", "tap rl_graphics_kit", "tap btn_kit_new"));
            // One back leaves the New screen but stays on the kit buttons, so btn_kit_edit can be
            // tapped directly. Reaching the upgrade tile below takes two backs.
            string edit = app.Run("back", "tap btn_kit_edit");
            Assert.Contains("fragments: HomeFragment, GraphicsKitEdit", edit);
            Assert.Contains("ImageView iv_advt (" + clsCommon.Base_URL_ForAdsImg + "/images/adverts/top.png", edit);
            Assert.Contains("TextView \"Club Shops\"", app.Run("back", "back", "tap rl_upgrade"));
        }

        [Fact]
        public void EachFieldsInputSetsItsValueUpperCasedAndABlankEntryClearsIt()
        {
            using var app = App.Home();
            app.Run("tap rl_result");
            // Substring(3) drops the tv_ prefix, so tv_teamA is typed as teamAx and must be stored
            // as TEAMAX. The trailing x keeps every value different from its id.
            foreach (var id in new[] { "tv_teamA", "tv_home_score", "tv_teamB", "tv_away_score", "tv_result_score", "tv_date", "tv_custom_text" })
                Type(app, id, id.Substring(3) + "x");
            // The two arrays pair up by position, so this order of clsCommon fields must follow
            // the order of the ids in the loop.
            Assert.Equal(new[] { "TEAMAX", "HOME_SCOREX", "TEAMBX", "AWAY_SCOREX", "RESULT_SCOREX", "DATEX", "CUSTOM_TEXTX" },
                new[] { clsCommon.result_home_team, clsCommon.result_home_team_scores, clsCommon.result_away_team, clsCommon.result_away_team_scores,
                    clsCommon.result_score, clsCommon.result_date, clsCommon.result_custom_text });
            // A single space counts as blank. The field falls back to its bracketed placeholder
            // and the stored home team becomes the empty string.
            Assert.Contains("TextView tv_teamA [Home Team]", app.Run("tap tv_teamA", "type txt_AlertInputBox  ", "tap btn_Ok_InputBox"));
            Assert.Equal("", clsCommon.result_home_team);
            app.Run("back", "tap rl_player_of_match");
            foreach (var id in new[] { "tv_player_name", "tv_vs", "tv_date", "tv_time", "tv_custom_text" })
                Type(app, id, id.Substring(3));
            Assert.Equal(new[] { "PLAYER_NAME", "VS", "DATE", "TIME", "CUSTOM_TEXT" },
                new[] { clsCommon.pom_player_name, clsCommon.pom_vs, clsCommon.pom_date, clsCommon.pom_ko, clsCommon.pom_custom_text });
        }

        [Fact]
        public void AGraphicTakesABackgroundFromItsPickerAndALogoThenPreviewsWithoutEmptyFieldsAndPosts()
        {
            using var app = App.Home();
            app.Run("tap rl_result");
            Type(app, "tv_teamA", "arsenal");
            Assert.Contains("HomeFragment, ResultSelectBackgroundFragment", app.Run("tap iv_selected_background"));
            // Picking item 1 returns to the result screen with that background in ll_background,
            // reported as 1x1.
            string screen = app.Run("item rv_backgrounds 1");
            Assert.Contains("HomeFragment, ResultFragment", screen);
            Assert.Contains("LinearLayout ll_background (background 1x1)", screen);
            Assert.Contains("ImageView iv_logo (bitmap 64x48)", app.Run("tap iv_logo", "pick " + app.Photo()));
            Assert.NotNull(clsCommon.result_logo);
            screen = app.Run("tap btn_Create");
            Assert.Contains("ResultFragment, PreviewFragment", screen);
            Assert.Contains("TextView tv_teamA \"ARSENAL\"", screen);
            // Only tv_teamA was filled in this test, so the preview leaves out the empty tv_teamB
            // view.
            Assert.DoesNotContain("tv_teamB", screen);
            Assert.Contains("ResultFragment, PreparePostFragment", app.Run("back", "tap btn_share"));
        }

        [Fact]
        public void TheNewsFlashBackgroundComesFromTheStripOrTheGallery()
        {
            using var app = App.Home();
            // A strip item is reported as 1x1 and a gallery photo as 64x48, so the two sizes tell
            // the two sources apart.
            Assert.Contains("LinearLayout ll_background (background 1x1)", app.Run("tap rl_news_flash", "item lv_background_list 0"));
            Assert.Contains("LinearLayout ll_background (background 64x48)", app.Run("tap iv_selected_background", "pick " + app.Photo()));
        }

        [Fact]
        public void TheTeamSheetLoadsTheUsersSavedSheetWithItsActiveNamesAndFields()
        {
            using var app = App.Home(logIn: true);
            var sheet = new TeamSheetRecord { TeamSheetId = 1, UserId = 1, TeamName = "City FC", ManagerName = "Pep", ManagerActive = "0", HomeAddress = "Main Road" };
            sheet.Players.Add(new SheetName { Id = 1, Name = "Ann" });
            sheet.Players.Add(new SheetName { Id = 2, Name = "Ben", Active = 0 });
            sheet.Players.Add(new SheetName { Id = 3, Name = "Cal" });
            sheet.Subs.Add(new SheetName { Id = 4, Name = "Dee" });
            // The record is added under the state's Sync lock before the tap, so the screen's
            // fetch finds it for the logged-in user with UserId 1.
            lock (app.State.Sync) app.State.TeamSheets.Add(sheet);
            string screen = app.Run("tap rl_team_sheet");
            Assert.Contains("TextView tv_team_name \"CITY FC\"", screen);
            Assert.Contains("TextView tv_location \"MAIN ROAD\"", screen);
            // Because ManagerActive is "0", the manager field shows its placeholder even though a
            // name is saved.
            Assert.Contains("TextView tv_manager [Manager]", screen);
            // Names come out upper-cased, with players before subs. The player whose Active is 0
            // is left out, so three of the four names appear.
            Assert.Equal("ANN,CAL,DEE", string.Join(",", System.Text.RegularExpressions.Regex.Matches(screen, "tvName \"([^\"]+)\"").Select(m => m.Groups[1].Value)));
        }

        [Fact]
        public void ThePlayerAndSubListsStopAtTheirLimits()
        {
            using var app = App.Home();
            app.Run("tap rl_team_sheet");
            // The list starts with one row, so MaxPlayers - 1 add taps fill it. With a limit of
            // 11, that is 10 taps.
            for (int i = 1; i < Fragments.TeamSheetFragment.MaxPlayers; i++) app.Run("tap ivBtn#0");
            Assert.Equal(Fragments.TeamSheetFragment.MaxPlayers, clsCommon.TeamsheetPlayerList.Count);
            Assert.Contains("Maximum number of items reached.", app.Run("tap ivBtn#0"));
            Assert.Equal(11, clsCommon.TeamsheetPlayerList.Count);
            // Once the player list is full, the subs list's first add button has index MaxPlayers
            // among the ivBtn views. The limit alert is dismissed before that button is tapped.
            string subs = "ivBtn#" + Fragments.TeamSheetFragment.MaxPlayers;
            app.Run("tap \"OK\"");
            for (int i = 1; i < Fragments.TeamSheetFragment.MaxSubs; i++) app.Run("tap " + subs);
            Assert.Contains("Maximum number of items reached.", app.Run("tap " + subs));
            Assert.Equal(7, clsCommon.TeamsheetSubList.Count);
        }

        [Fact]
        public void AnAddTapAfterANameIsRemovedAddsOneRow()
        {
            using var app = App.Home();
            // One row plus an add gives two. Confirming the second row's dialog with no text
            // removes it, leaving one. The final add must bring the count back to exactly two.
            string screen = app.Run("tap rl_team_sheet", "tap ivBtn#0", "tap tvName#1", "tap alertInputOk", "tap ivBtn#0");
            Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(screen, @"tvName \[Player Name\]").Count);
        }

        [Fact]
        public void ANameDialogClosedWithBackOpensAgain()
        {
            using var app = App.Home();
            // Closing the dialog with back must not stop it from opening on the next tap. The
            // typed name is then stored as entered, not upper-cased.
            app.Run("tap rl_team_sheet", "tap tvName#0", "back", "tap tvName#0", "type alertInputText Ann", "tap alertInputOk");
            Assert.Equal("Ann", clsCommon.TeamsheetPlayerList[0].value);
        }
    }
}
