/*
 * Drives the profile screen through the App harness and checks what ends up in device preferences
 * and in the server state. The harness takes scripted UI commands and returns the screen text.
 * Profile creates a user, optionally gives it a 30-day pro subscription, logs in, cancels the
 * first dialog and opens drawer item 1. The unpaid test shows that edits appear on screen but a
 * save stores nothing. The paid test shows a save reaching both stores, and an uploaded center
 * logo being written back to a local file after logging out and in again.
 */
using System.Linq;
using Android.App;
using Android.Graphics;
using Android.Preferences;
using CALDAVIO.Server;
using Xunit;

namespace CALDAVIO.Tests
{
    public class ProfileTests
    {
        // The profile of a signed-in user; a paid one has a subscription the home screen finds.
        static App Profile(bool paid, out UserRecord user)
        {
            var app = new App();
            user = app.AddUser();
            // The subscription is created before LogIn, so it already exists on the server when
            // the user signs in.
            if (paid) app.State.SetSubscription(user.UserId, "pro", 30);
            app.LogIn();
            // Cancel dismisses the dialog shown after login; drawer item 1 then opens the profile
            // screen.
            app.Run("tap \"Cancel\"", "tap Menu_IV", "item left_drawer 1");
            return app;
        }

        [Fact]
        public void TogglesAndTextsChangeButAnUnpaidSaveGetsTheUpgradeAlertAndKeepsNothing()
        {
            // The user record is discarded because nothing here is checked on the server.
            using var app = Profile(false, out _);
            Assert.Contains("ToggleButton tb_caption_edit (on)", app.Run("tap tb_caption_edit"));
            Assert.Contains("TextView tv_caption_edit \"Up the Gunners\"", app.Run("tap iv_caption_edit", "type et_typeMessage Up the Gunners", "tap \"OK\""));
            Assert.Contains("TextView tv_hashtags \"#Home #League\"", app.Run("tap iv_hashtags", "tap cb_hashtag_hometeam", "tap cb_hashtag_league", "tap \"OK\""));
            Assert.Contains("CardView ccCCardView", app.Run("tap iv_default_color"));
            // Picking a grid colour must not open the search colour dialog.
            Assert.DoesNotContain("SearchColorDialogFragment", app.Run("item gv_colors 1"));
            // The save is refused with the upgrade alert, and the asserts below show that none of
            // the edits were written.
            Assert.Contains(clsMessage.Need_to_Upgrade, app.Run("tap btn_profile_save"));
            var prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            Assert.False(prefs.GetBoolean("profile_caption", false));
            Assert.Equal("", prefs.GetString("profile_caption_tv", ""));
            Assert.Equal("", clsCommon.GetString(clsCommon.DEFAULT_COLOR));
            // "No" closes the upgrade alert; the center logo edit is refused with the same alert.
            Assert.Contains(clsMessage.Need_to_Upgrade, app.Run("tap \"No\"", "tap iv_edit_center_logo"));
        }

        [Fact]
        public void APaidSaveStoresTheProfileHereAndOnTheServerAndALogoComesBackAtTheNextLogin()
        {
            using var app = Profile(true, out var user);
            // Sets a Twitter handle, turns on the default colour, picks grid colour 1 and
            // background 0, and only then saves.
            app.Run("tap iv_twitter", "type et_typeMessage @cityfc", "tap \"OK\"", "tap tb_default_color", "tap iv_default_color", "item gv_colors 1",
                "tap iv_default_back", "item rv_backgrounds 0");
            Assert.Contains("Successfully saved your settings.", app.Run("tap btn_profile_save"));
            // Grid colour 1 is stored as the hex string #e53935.
            Assert.Equal("#e53935", clsCommon.GetString(clsCommon.DEFAULT_COLOR));
            Assert.NotEqual("", clsCommon.GetString(clsCommon.DEFAULT_BACKGROUND));
            // Server records are read under State.Sync.
            lock (app.State.Sync) Assert.Equal("@cityfc", user.TwinterHandle);

            // OK closes the save confirmation. The picked photo is 40 by 30 pixels, so a width of
            // 40 identifies it in the upload and in the later local file.
            app.Run("tap \"OK\"", "tap iv_edit_center_logo", "pick " + app.Photo(40, 30));
            Assert.Equal("/images/adpositions/1_2.png", user.AdPosition2);
            lock (app.State.Sync) Assert.Equal(40, BitmapFactory.DecodeByteArray(app.State.Uploads["adpositions/1_2.png"], 0, app.State.Uploads["adpositions/1_2.png"].Length).Width);
            // Menu, footer and Yes log out, and the next LogIn signs the same user in again.
            app.Run("tap Menu_IV", "tap footer_RL", "tap \"Yes\"");
            app.LogIn();
            // The logo path is read from preferences after the new login and must point to a
            // centerLogo.png file holding the uploaded 40-pixel-wide image.
            string logo = PreferenceManager.GetDefaultSharedPreferences(Application.Context).GetString("profile_logo_center", "");
            Assert.EndsWith("centerLogo.png", logo);
            Assert.Equal(40, BitmapFactory.DecodeFile(logo).Width);
        }
    }
}
