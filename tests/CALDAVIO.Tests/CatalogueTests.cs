/*
 * Walks the template path from the Home tile through the sport, country and league grids to the
 * team screen, the ready template, its background, preview and share. It also covers league
 * favourites and three backend endpoints called directly over HTTP. TeamScreen stops on the team
 * screen for a guest or a freshly logged-in user, and Template then picks both teams, a date and a
 * time and presses Go. Assertions read the dump Run returns, the server's State while holding its
 * Sync lock, and static values in clsCommon.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Xunit;

namespace CALDAVIO.Tests
{
    public class CatalogueTests
    {
        // Home tile, Football, England, Premier League: the team screen.
        static App TeamScreen(bool logIn = false)
        {
            // A logged-in user replaces the guest skip, and either way the follow-us dialog is
            // cancelled before the template tile is tapped.
            var app = new App();
            if (logIn) { app.AddUser(); app.LogIn(); } else app.Run("tap btnSkip");
            // Grid positions choose the path: sports item 1 is Football, countries item 0 England,
            // leagues item 1 Premier League, as the page title in the first test confirms.
            app.Run("tap \"Cancel\"", "tap rl_template", "item gridSports 1", "item gridCountry 0", "item gridLeague 1");
            return app;
        }

        /// <summary>
        /// Picks team rows #1 and #2, which the first test shows are Arsenal and Chelsea, and sets
        /// 19 December 2026 at 15:00 through the pickers. It then presses Go and declines the
        /// upgrade offer, returning the template screen.
        /// </summary>
        static string Template(App app) => app.Run("tap rl_HomeTeam", "tap tv_listname#1", "tap rl_AwayTeam", "tap tv_listname#2",
            "tap rl_Date", "type date 2026-12-19", "tap \"OK\"", "tap rl_Time", "type time 15:00", "tap \"OK\"", "tap btn_go", "tap \"Not now\"");

        [Fact]
        public void SportCountryLeagueTeamsDateAndTimeMakeTheTemplate()
        {
            using var app = TeamScreen();
            Assert.Contains("tv_PageTitle \"Football: England: Premier League\"", app.Run("screen"));
            string screen = Template(app);
            Assert.Contains("fragments: HomeFragment, SelectSportsFragment, SelectTeamFragment, TemplateReadyFragment", screen);
            Assert.Contains("AutofitTextView tv_teamA \"Arsenal\"", screen);
            Assert.Contains("AutofitTextView tv_teamB \"Chelsea\"", screen);
            Assert.Contains("TextView tv_time \"15:00\"", screen);
            // The date reads as weekday, ordinal day and month, with no year: 2026-12-19 becomes
            // Saturday 19TH December.
            Assert.Contains("TextView tv_date \"Saturday 19TH December\"", screen);
            Assert.Contains("ImageView iv_League (bitmap 1x1)", screen);
            Assert.Contains("ImageView iv_advt (" + clsCommon.Base_URL_ForAdsImg + "/images/adverts/top.png", screen);
            // SelectedDateTime keeps the picked values as yyyy-MM-dd HH:mm.
            Assert.Equal("2026-12-19 15:00", clsCommon.SelectedDateTime);
            // Guest team selections are logged on the server under this event name, and the log
            // list is read while holding State.Sync.
            lock (app.State.Sync)
                Assert.Contains("select_team_guest_android", app.State.Logs.Select(l => l.EventName));
        }

        [Fact]
        public void GoAsksForHomeTeamAwayTeamDateAndTimeInThatOrder()
        {
            using var app = TeamScreen();
            // Each Go with a field still empty shows that field's message. OK dismisses it and
            // filling the field moves on, which fixes the order as home team, away team, date,
            // time.
            Assert.Contains(clsMessage.Select_HomeTeam, app.Run("tap btn_go"));
            Assert.Contains(clsMessage.Select_AwayTeam, app.Run("tap \"OK\"", "tap rl_HomeTeam", "tap tv_listname#1", "tap btn_go"));
            Assert.Contains(clsMessage.Enter_Date, app.Run("tap \"OK\"", "tap rl_AwayTeam", "tap tv_listname#2", "tap btn_go"));
            // Confirming the date picker without typing still satisfies the date rule, so only the
            // time is missing.
            Assert.Contains(clsMessage.Enter_Time, app.Run("tap \"OK\"", "tap rl_Date", "tap \"OK\"", "tap btn_go"));
            // With no time set, dismissing the last alert leaves the team screen and the template
            // never opens.
            Assert.DoesNotContain("TemplateReadyFragment", app.Run("tap \"OK\""));
        }

        [Fact]
        public void TheResultToggleTakesAResultInPlaceOfTheTime()
        {
            using var app = TeamScreen();
            // With the toggle on, the time row takes free text, and saving it empty is refused.
            Assert.Contains(clsMessage.Enter_Text, app.Run("tap time_or_result", "tap rl_Time", "tap btnSave"));
            Assert.Contains("TextView tv_Time \"2-1\"", app.Run("tap \"OK\"", "type et_input 2-1", "tap btnSave"));
        }

        [Fact]
        public void ASportIsSearchedByNameAndNoMatchShowsNoData()
        {
            using var app = new App();
            app.Run("tap btnSkip", "tap \"Cancel\"", "tap rl_template");
            // The search key runs the match on a partial name, keeping Rugby and dropping
            // Football.
            string screen = app.Run("type tv_select rug", "key tv_select search");
            Assert.Contains("tv_league_name \"Rugby\"", screen);
            Assert.DoesNotContain("tv_league_name \"Football\"", screen);
            // refresh gridSports reruns the search with the new text. No match brings up the
            // no-data alert, and after OK the grid shows no sports.
            Assert.Contains(clsMessage.NO_DATA, app.Run("type tv_select hockey", "refresh gridSports"));
            Assert.DoesNotContain("tv_league_name", app.Run("tap \"OK\""));
        }

        [Fact]
        public void ATeamSearchFindsTeamsOfOtherLeaguesOfTheSportOnly()
        {
            using var app = TeamScreen();
            // The team picker's search reaches beyond the chosen league, finding a team listed
            // under another league of the same sport.
            string screen = app.Run("tap rl_HomeTeam", "type et_option_search barc", "key et_option_search search");
            Assert.Contains("tv_listname \"Barcelona\"", screen);
            Assert.Contains("tv_HomeTeam \"Barcelona\"", app.Run("tap tv_listname#0"));
            // A fragment that matches no team of this sport leaves the picker's instruction text
            // in place of rows.
            Assert.Contains("Simply select Home Team and Away Team", app.Run("tap rl_AwayTeam", "type et_option_search bath", "key et_option_search search"));
        }

        [Fact]
        public void ALeagueTeamFoundBySearchShowsItsLogoAndIsPicked()
        {
            using var app = TeamScreen();
            // Rows appear as the text is typed, before the search key, each with its logo URL on
            // the local server.
            Assert.Contains("iv_logo (" + clsCommon.Base_URL_ForAdsImg + "/images/teams/chelsea.png", app.Run("tap rl_HomeTeam", "type et_option_search chel"));
            string screen = app.Run("key et_option_search search", "tap tv_listname#0");
            // Picking a row closes the picker, so its search field is gone from the dump.
            Assert.DoesNotContain("et_option_search", screen);
            Assert.Contains("tv_HomeTeam \"Chelsea\"", screen);
        }

        [Fact]
        public void TheLeagueCountryAndSportScreensStillRefreshWhenBackReturnsToThem()
        {
            using var app = TeamScreen();
            // The #1 suffix addresses the second tv_select in the dump. After back, the league
            // grid's search still refreshes, leaving only Championship.
            string screen = app.Run("back", "type tv_select#1 champ", "refresh gridLeague");
            Assert.Contains("txtLeagueName \"Championship\"", screen);
            Assert.DoesNotContain("txtLeagueName \"Premier League\"", screen);
            screen = app.Run("back", "type tv_select#1 spa", "refresh gridCountry");
            Assert.Contains("txtCountryName \"Spain\"", screen);
            Assert.DoesNotContain("txtCountryName \"England\"", screen);
            // A calendar visit and another back come before the sport search, which still
            // refreshes.
            screen = app.Run("back", "tap rl_calendar", "back", "type tv_select rug", "refresh gridSports");
            Assert.Contains("tv_league_name \"Rugby\"", screen);
            Assert.DoesNotContain("tv_league_name \"Football\"", screen);
        }

        [Fact]
        public void TheBackgroundChangesFromAPickedImageAndFromTheServersList()
        {
            using var app = TeamScreen();
            Template(app);
            string photo = app.Photo();
            Assert.Contains("[Show all backgrounds]", app.Run("tap iv_selected_background"));
            // app.Photo writes a 64x48 image, and the background taking that size shows the picked
            // file was used.
            Assert.Contains("LinearLayout ll_background (background 64x48)", app.Run("tap \"Use photo library\"", "pick " + photo));
            // Item 1 of the server's strip replaces it with that entry's 1x1 image.
            string screen = app.Run("item lv_background_list 1");
            Assert.Contains("LinearLayout ll_background (background 1x1)", screen);
            Assert.Contains("#1 ImageView (" + clsCommon.Base_URL_ForAdsImg + "/images/backgrounds/2.png", screen);
            // The server lists three active backgrounds, so no fourth file appears; the last test
            // counts the same three.
            Assert.DoesNotContain("backgrounds/4.png", screen);
        }

        [Fact]
        public void PreviewShowsTheCaptureAfterAPickBackClosesItAndShareOpensThePostScreen()
        {
            using var app = TeamScreen();
            Template(app);
            // Backing out of the photo picker without choosing leaves the template as it was.
            app.Run("tap iv_selected_background", "tap \"Use photo library\"", "back");
            // The wait gives the preview time to show its capture before the dump is taken.
            string screen = app.Run("tap btn_Create", "wait 600");
            Assert.Contains("TemplateReadyFragment, PreviewFragment", screen);
            Assert.Contains("ImageView (bitmap 1080x1920)", screen);
            Assert.Contains("tv_teamA_final \"Arsenal\"", screen);
            Assert.Contains("tv_teamB_final \"Chelsea\"", screen);
            // back closes only the preview, leaving the template on top with six entries on the
            // back stack.
            Assert.Contains("SelectTeamFragment, TemplateReadyFragment (back stack 6)", app.Run("back"));
            Assert.Contains("TemplateReadyFragment, PreparePostFragment", app.Run("tap btn_share"));
            // The post screen's capture is read from the live fragment on the top activity rather
            // than from the dump.
            var post = ((AndroidX.Fragment.App.FragmentActivity)app.Device.TopActivity).SupportFragmentManager.Fragments.OfType<PreparePostFragment>().Single();
            Assert.Equal(1080, post.CaptureImage.Width);
        }

        [Fact]
        public void AGuestsStarAsksForLoginAndAUsersFavouritesAreListedAndUnmarked()
        {
            // A guest who taps a league's star is asked to log in instead.
            using (var guest = TeamScreen())
                Assert.Contains("To use this feature you need to login", guest.Run("back", "tap ivFav#1"));
            using var app = TeamScreen(logIn: true);
            Assert.Contains("ivFav (drawable/favourite_icon_click)", app.Run("back", "tap ivFav#1"));
            // The pair is user 1, since AddUser numbers users from one, and league "1", the
            // Premier League's ID as text.
            lock (app.State.Sync) Assert.Equal((1, "1"), app.State.Favourites.Single());
            string screen = app.Run("tap Setting_IV");
            Assert.Contains("tv_PageTitle \"Favourite Leagues\"", screen);
            // The dump holds the favourites page above the league grid, so cutting from its title
            // to the next page title keeps only the favourites.
            string favourites = screen.Substring(screen.IndexOf("Favourite Leagues"));
            Assert.Contains("txtLeagueName \"Premier League\"", favourites.Substring(0, favourites.IndexOf("tv_PageTitle")));
            Assert.DoesNotContain("txtLeagueName \"Championship\"", favourites.Substring(0, favourites.IndexOf("tv_PageTitle")));
            // Unmarking the only favourite empties the list, shows the no-data alert and removes
            // the server record.
            Assert.Contains(clsMessage.NO_DATA, app.Run("tap ivFav#0"));
            lock (app.State.Sync) Assert.Empty(app.State.Favourites);
        }

        [Fact]
        public void TheServerListsCountriesWithALeagueInTheSportAndActiveBackgroundsOnly()
        {
            using var app = new App();
            using var http = new HttpClient();
            // Posts name=value fields plus the app's apikey to the same base URL the app uses, and
            // returns the body as text.
            string Post(string endpoint, params string[] fields) => http.PostAsync(clsCommon.Base_URL + endpoint, new FormUrlEncodedContent(
                fields.Select(f => f.Split('=')).Select(p => new KeyValuePair<string, string>(p[0], p[1])).Append(new KeyValuePair<string, string>("apikey", clsCommon.APIKEY))))
                .Result.Content.ReadAsStringAsync().Result;
            // Sport 2 with an empty name lists every country that has a league in that sport.
            string rugby = Post("searchCountriesByNameAgainstSportId", "sportId=2", "countryName=");
            Assert.Contains("\"Country\":\"England\"", rugby);
            Assert.DoesNotContain("Scotland", rugby);
            Assert.Equal("[]", Post("searchCountriesByNameAgainstSportId", "sportId=2", "countryName=spa"));
            Assert.Equal("[]", Post("getLeagueBySportIdAndCountryId", "sportsId=2", "CountryId=3", "name="));
            // Splitting on the ID field name yields one more piece than there are entries, hence
            // the minus one.
            Assert.Equal(3, Post("getFlyerBackgroundList").Split("flyerBackgroundId").Length - 1);
            // An unknown league ID is refused even for a user the server holds.
            Assert.Contains("League not found", Post("updateFavLeague", "userId=" + app.AddUser().UserId, "leagueId=99", "isFav=1"));
        }
    }
}
