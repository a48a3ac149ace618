/*
 * Tests the team sheet screen, opened as drawer item 2 from App.Home, for a signed-in user and for
 * a guest. Type edits a row through the input-box dialog. Names collects every tv_item_value text
 * on a screen, so a reopened sheet can be compared in row order. The tests build and save a sheet
 * and compare the server's TeamSheets record with the redrawn screen. They also check that drags
 * cannot move rows out of the player range, and that a guest gets the login prompt and no sheet.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace CALDAVIO.Tests
{
    public class TeamTests
    {
        /// <summary>
        /// Passing logIn false opens the screen as a guest.
        /// </summary>
        static App ManageTeam(bool logIn = true)
        {
            var app = App.Home(logIn);
            app.Run("tap Menu_IV", "item left_drawer 2");
            return app;
        }

        /// <summary>
        /// edit can carry a #n suffix, as in whichisEditEnabled#4, to aim at one row.
        /// </summary>
        static string Type(App app, string edit, string text) => app.Run("tap " + edit, "type txt_AlertInputBox " + text, "tap btn_Ok_InputBox");

        // The names on the sheet's rows, from the team's name on.
        static string Names(string screen) => string.Join(",", Regex.Matches(screen, "tv_item_value \"([^\"]+)\"").Select(m => m.Groups[1].Value));

        [Fact]
        public void AUsersSheetIsCreatedFilledChangedAndReopenedAsSaved()
        {
            using var app = ManageTeam();
            // Adding a row before the first save is refused until the sheet has been saved.
            Assert.Contains("Please save your team sheet first.", app.Run("tap whichisButton"));
            app.Run("tap \"OK\"");
            Type(app, "whichisEditEnabled#0", "City FC");
            app.Run("tap btn_save", "tap whichisButton");
            Type(app, "whichisEditEnabled#4", "Ann");
            app.Run("tap whichisButton");
            Type(app, "whichisEditEnabled#5", "Ben");
            Type(app, "whichisEditEnabled#6", "Dee");
            Type(app, "whichisEditEnabled#4", "Anna");
            // Besides the row edits, this switches Anna's email toggle, deletes via row #1 and
            // adds another row, filled with Cal below.
            app.Run("tap btn_compose_email#4", "tap iv_del#1", "tap whichisButton");
            Type(app, "whichisEditEnabled#5", "Cal");
            // The badge picked here shows as a 64x48 bitmap in the Petrol view after reopening.
            app.Run("drag rv_team_sheet 7 8", "tap whichisADDTeamBadge", "pick " + app.Photo(), "tap btn_save");
            var sheet = app.State.TeamSheets.Single();
            Assert.Equal("City FC", sheet.TeamName);
            Assert.Equal("Cal,Anna", string.Join(",", sheet.Players.Select(p => p.Name)));
            Assert.Equal("Dee", sheet.Subs.Single().Name);
            Assert.NotEqual("", sheet.TeamBadge);
            string screen = app.Run("tap HomeLogo_IV", "tap Menu_IV", "item left_drawer 2");
            // Names lists the team name first, then the players in order, then the subs.
            Assert.Equal("City FC,Cal,Anna,Dee", Names(screen));
            Assert.Contains("ImageView Petrol (bitmap 64x48)", screen);
            // The search starts at Anna's row, so this checks that Anna's email toggle stayed off
            // after the tap on #4.
            Assert.Contains("ToggleButton btn_compose_email (off)", screen.Substring(screen.IndexOf("\"Anna\"")));
        }

        [Fact]
        public void PlayersAreDraggedOnlyAmongThemselves()
        {
            using var app = ManageTeam();
            // The sheet is put straight into server state for user 1; reopening from home loads
            // it.
            app.State.TeamSheets.Add(new Server.TeamSheetRecord { TeamSheetId = 1, UserId = 1, TeamName = "City FC" });
            app.State.TeamSheets[0].Players.AddRange(new[] { new Server.SheetName { Id = 1, Name = "Ann" }, new Server.SheetName { Id = 2, Name = "Ben" } });
            app.State.TeamSheets[0].Subs.Add(new Server.SheetName { Id = 3, Name = "Dee" });
            app.Run("tap HomeLogo_IV", "tap Menu_IV", "item left_drawer 2");
            // Each drag that would leave the player rows is answered with the row staying put: 8
            // to 10, 7 to 6, and the team-name row 0 to 1.
            Assert.Contains("drag: row 8 moved to 8", app.Run("drag rv_team_sheet 8 10"));
            Assert.Contains("drag: row 7 moved to 7", app.Run("drag rv_team_sheet 7 6"));
            Assert.Contains("drag: row 0 moved to 0", app.Run("drag rv_team_sheet 0 1"));
            Assert.Equal("Ann,Ben", string.Join(",", app.State.TeamSheets[0].Players.Select(p => p.Name)));
        }

        [Fact]
        public void AGuestGetsTheLoginPrompt()
        {
            using var app = ManageTeam(logIn: false);
            // Newlines in the message appear as a literal \n in the screen text, so they are
            // escaped before matching.
            Assert.Contains(clsMessage.Need_To_Login.Replace("\n", "\\n"), app.Run("screen"));
            Assert.Empty(app.State.TeamSheets);
        }
    }
}
