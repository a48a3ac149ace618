/*
 * Covers the free-form Create template for a guest. It checks the upgrade pop-up and its
 * never-again choice, and the background from the strip, the full list or a photo. It also checks
 * badges and the league logo from the image search or a photo, typed texts and the date, then
 * preview and share. The Create helper opens the tile and answers the pop-up with Not now, so
 * every test but the first starts on the template, and one test calls the static name helper
 * without any app.
 */
using Xunit;

namespace CALDAVIO.Tests
{
    public class CreateTests
    {
        // The Create tile for a guest, the upgrade pop-up answered "Not now".
        static App Create()
        {
            var app = new App();
            app.Run("tap btnSkip", "tap \"Cancel\"", "tap rl_create", "tap \"Not now\"");
            return app;
        }

        [Fact]
        public void TheUpgradePopUpOffersNotNowUpgradeAndNeverAgain()
        {
            using var app = new App();
            Assert.Contains("title \"Upgrade\"", app.Run("tap btnSkip", "tap \"Cancel\"", "tap rl_create"));
            // Upgrade opens the upgrade screen above the template.
            Assert.Contains("CreateTemplateFragment, UpdateFinalFragment", app.Run("tap \"Upgrade\""));
            // The pop-up comes back on the next visit, since only the never-again choice stops it.
            Assert.Contains("title \"Upgrade\"", app.Run("tap HomeLogo_IV", "tap rl_create"));
            app.Run("tap \"Dont show this message again\"");
            // The choice is stored as the text "true" under DontShowAnyMoreForUpgrade, after which
            // the tile opens without the pop-up.
            Assert.Equal("true", clsCommon.GetString("DontShowAnyMoreForUpgrade"));
            Assert.DoesNotContain("title \"Upgrade\"", app.Run("tap HomeLogo_IV", "tap rl_create"));
        }

        [Fact]
        public void TheBackgroundComesFromTheStripFromAllBackgroundsAndFromAPickedImage()
        {
            using var app = Create();
            // Item 2 of the strip applies the server's 1x1 background.
            Assert.Contains("LinearLayout ll_background (background 1x1)", app.Run("item lv_background_list 2"));
            string screen = app.Run("tap iv_selected_background", "tap \"Show all backgrounds\"");
            Assert.Contains("CreateTemplateFragment, ChooseBackgroundFragment", screen);
            // Only the text after rv_backgrounds is searched, so the match is the full list's
            // third entry, not the strip's.
            Assert.Contains("#2 ImageView (" + clsCommon.Base_URL_ForAdsImg + "/images/backgrounds/3.png", screen.Substring(screen.IndexOf("RecyclerView rv_backgrounds")));
            Assert.Contains("LinearLayout ll_background (background 64x48)", app.Run("tap btn_photo_library", "pick " + app.Photo()));
            screen = app.Run("tap iv_selected_background", "tap \"Show all backgrounds\"", "item rv_backgrounds 0");
            Assert.DoesNotContain("ChooseBackgroundFragment", screen);
            Assert.Contains("LinearLayout ll_background (background 1x1)", screen);
            // Choosing from the full list closes it and makes the template the current fragment
            // again.
            Assert.IsType<CreateTemplateFragment>(clsCommon.CurrentActiveFragment);
        }

        [Fact]
        public void BadgesAndTheLeagueLogoComeFromTheImageSearchOrAPickedImage()
        {
            using var app = Create();
            string screen = app.Run("tap ll_teamA", "tap \"Image Search\"", "type et_image_search arsenal", "key et_image_search search");
            // The typed word is searched with the sport and the word badge appended: arsenal
            // becomes "arsenal football badge".
            Assert.Contains("imageKeyWords \"arsenal football badge\"", screen);
            Assert.DoesNotContain("chelsea", screen);
            screen = app.Run("item gv_images 0");
            Assert.Contains("ImageView iv_teamA (bitmap 1x1)", screen);
            Assert.Contains("AutofitTextView tv_teamA \"Arsenal\"", screen);
            // A term with no result brings up the no-data alert.
            Assert.Contains(clsMessage.NO_DATA, app.Run("tap ll_teamB", "tap \"Image Search\"", "type et_image_search hockey", "key et_image_search search"));
            app.Run("tap \"OK\"", "back", "wait 2100");
            // The 64x48 photo ends up as a 48x48 badge.
            Assert.Contains("ImageView iv_teamB (bitmap 48x48)", app.Run("tap ll_teamB", "tap \"Use photo library\"", "pick " + app.Photo()));
            Assert.Contains("ImageView iv_League (bitmap 1x1)", app.Run("tap iv_League", "tap \"Image Search\"", "type et_image_search premier", "key et_image_search search", "item gv_images 0"));
        }

        [Fact]
        public void TeamNamesFollowTheImagesFileName()
        {
            // The name is what follows the last underscore, with folder and extension removed:
            // 12_Arsenal.png gives Arsenal, 4_old_Rangers.jpg gives Rangers, and Celtic.png, with
            // no underscore, stays whole.
            Assert.Equal("Arsenal", clsCommon.GetTeamNameFromFile("http://127.0.0.1/images/library/12_Arsenal.png"));
            Assert.Equal("Rangers", clsCommon.GetTeamNameFromFile("4_old_Rangers.jpg"));
            Assert.Equal("Celtic", clsCommon.GetTeamNameFromFile("Celtic.png"));
        }

        [Fact]
        public void TextsAreUpperCasedABlankEntryResetsThePlaceholderAndTheDateReadsAsADay()
        {
            using var app = Create();
            // Typed text is shown upper-cased.
            Assert.Contains("tv_custom_text \"GO TEAM\"", app.Run("tap ll_customtext", "type txt_AlertInputBox go team", "tap btn_Ok_InputBox"));
            // Confirming an empty box brings back the placeholder in the hint text size, which the
            // next assertion compares with the dimension resource.
            Assert.Contains("tv_custom_text \"ADD TEXT HERE\"", app.Run("wait 2100", "tap ll_customtext", "tap btn_Ok_InputBox"));
            Assert.Equal(app.Device.TopActivity.Resources.GetDimension(Resource.Dimension.textCustomSizeHint), app.Device.TopActivity.FindViewById<Android.Widget.TextView>(Resource.Id.tv_custom_text).TextSize);
            Assert.Contains("tv_teamB \"ROVERS\"", app.Run("tap ll_teamNameB", "type txt_AlertInputBox rovers", "tap btn_Ok_InputBox"));
            Assert.Contains("tv_time \"3-0\"", app.Run("tap ll_time", "type txt_AlertInputBox 3-0", "tap btn_Ok_InputBox"));
            // The day carries an English ordinal: 1st, 11th for the teens, 22nd.
            Assert.Contains("tv_date \"Saturday 1st March\"", app.Run("tap ll_date", "type date 2025-03-01", "tap \"OK\""));
            Assert.Contains("tv_date \"Tuesday 11th March\"", app.Run("wait 2100", "tap ll_date", "type date 2025-03-11", "tap \"OK\""));
            Assert.Contains("tv_date \"Saturday 22nd March\"", app.Run("wait 2100", "tap ll_date", "type date 2025-03-22", "tap \"OK\""));
        }

        [Fact]
        public void PreviewHidesTheEmptyPlaceholdersAndShareOpensThePostScreen()
        {
            using var app = Create();
            // Only team A's name is filled, so the custom text and team B name stay placeholders.
            string screen = app.Run("tap ll_teamNameA", "type txt_AlertInputBox city", "tap btn_Ok_InputBox", "tap btn_Create", "wait 600");
            Assert.Contains("CreateTemplateFragment, PreviewFragment", screen);
            Assert.Contains("tv_teamA_final \"CITY\"", screen);
            // Placeholders left empty are removed from the preview.
            Assert.DoesNotContain("ll_customtext", screen);
            Assert.DoesNotContain("ll_teamNameB", screen);
            Assert.Contains("CreateTemplateFragment, PreparePostFragment", app.Run("back", "tap btn_share"));
        }
    }
}
