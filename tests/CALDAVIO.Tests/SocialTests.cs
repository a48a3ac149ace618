/*
 * Exercises Facebook and Twitter sign-in through the harness's scripted sign-in screen: name,
 * email and social user id, then allow or cancel. A first sign-in leads to the new-user dialogs,
 * which NewUser fills in. A second sign-in with the same social id goes straight to
 * NavigationDrawerActivity without adding a server user. Other tests cover a taken user name, an
 * empty-field alert, and cancelling, which stays on the landing screen.
 */
using System.Linq;
using Xunit;

namespace CALDAVIO.Tests
{
    public class SocialTests
    {
        // The new user's dialogs: a free user name, then the additional data with the birth date, gender and place.
        static string NewUser(App app, string userName, int gender) => app.Run("type et_userName " + userName, "tap btn_SaveValue",
            "tap et_birthDate", "type date 1990-05-17", "tap \"OK\"", "item et_gender " + gender, "tap ivGetLocation", "tap btn_SaveValue");

        /// <summary>
        /// Menu, footer and Yes log out; the returned screen shows which activity follows.
        /// </summary>
        static string LogOut(App app) => app.Run("tap Menu_IV", "tap footer_RL", "tap \"Yes\"");

        [Fact]
        public void AFacebookUserSignsUpWithTheirDataThenComesStraightBack()
        {
            using var app = new App();
            // The location is set before sign-up so ivGetLocation can store Elland Road, Leeds.
            app.Run("location 53.7778 -1.5721 Elland Road, Leeds", "tap iv_login_with_facebook", "type signin_name Sam Fan", "type signin_email sam@example.com", "type signin_user 10001");
            Assert.Contains("PopUpQuestions \"Please enter your team name", app.Run("tap signin_allow"));
            Assert.Contains("activity: NavigationDrawerActivity", NewUser(app, "samfc", 1));
            var user = app.State.Users.Single();
            // The date typed as 1990-05-17 is stored in month/day/year form, 05/17/1990.
            Assert.Equal(("facebook", "10001", "samfc", "sam@example.com", "Female", "Elland Road, Leeds", "05/17/1990"),
                (user.LoginType, user.SocialUserId, user.Username, user.Email, user.Gender, user.Location, user.Birthdate));
            Assert.Equal(user.UserId.ToString(), clsCommon.GetString(clsCommon.UserIDString));
            // Going home must not show an "another device" message for the user who has just
            // signed up.
            Assert.DoesNotContain("another device", app.Run("tap \"Cancel\"", "tap HomeLogo_IV"));
            Assert.Contains("activity: LandingActivity", LogOut(app));
            // A second Facebook sign-in needs no typing and leads straight to the main activity.
            Assert.Contains("activity: NavigationDrawerActivity", app.Run("tap iv_login_with_facebook"));
            Assert.Single(app.State.Users);
        }

        [Fact]
        public void ATwitterUserSignsUpWithTheirProfileThenComesStraightBack()
        {
            using var app = new App();
            app.Run("location 53.7778 -1.5721 Elland Road, Leeds", "tap iv_login_with_twitter", "type signin_name Jo Bloggs", "type signin_email jo@example.com", "type signin_user jobloggs");
            // The wait lets 3100 ms pass after allowing, as the Twitter steps in this file do each
            // time.
            app.Run("tap signin_allow", "wait 3100");
            string data = app.Run("type et_userName jofc", "tap btn_SaveValue");
            // The additional-data dialog comes prefilled with the Twitter name and email.
            Assert.Contains("EditText et_fullname \"Jo Bloggs\"", data);
            Assert.Contains("EditText et_emailaddress \"jo@example.com\"", data);
            Assert.Contains("activity: NavigationDrawerActivity", app.Run("tap et_birthDate", "type date 1990-05-17", "tap \"OK\"", "tap ivGetLocation", "tap btn_SaveValue"));
            var user = app.State.Users.Single();
            // No gender is picked in this flow, and the server stores Male.
            Assert.Equal(("twitter", "jofc", "Male"), (user.LoginType, user.Username, user.Gender));
            // The Twitter screen name, not the app user name, is kept locally.
            Assert.Equal("jobloggs", clsCommon.GetString(clsCommon.TwitterString));
            app.Run("tap \"Cancel\"");
            Assert.Contains("activity: LandingActivity", LogOut(app));
            Assert.Contains("activity: NavigationDrawerActivity", app.Run("tap iv_login_with_twitter", "type signin_user jobloggs", "tap signin_allow", "wait 3100"));
            Assert.Single(app.State.Users);
        }

        [Fact]
        public void ATakenUserNameAndAnEmptyFieldShowTheirAlerts()
        {
            using var app = new App();
            app.AddUser("ann");
            // A fresh social id signs in while "ann" already exists on the server.
            app.Run("tap iv_login_with_facebook", "type signin_user 10002", "tap signin_allow");
            Assert.Contains("Username already exists", app.Run("type et_userName ann", "tap btn_SaveValue"));
            Assert.Contains("tr_txtHeadText \"Additional Data Required\"", app.Run("tap \"OK\"", "type et_userName newfan", "tap btn_SaveValue"));
            // Saving the additional data with its fields left empty gives the Enter_Text alert,
            // and no user is created.
            Assert.Contains(clsMessage.Enter_Text, app.Run("tap btn_SaveValue"));
            Assert.Single(app.State.Users);
        }

        [Fact]
        public void CancellingSignInStaysOnTheLandingScreen()
        {
            using var app = new App();
            foreach (string network in new[] { "facebook", "twitter" })
            {
                // For each network, cancelling and waiting must leave the landing screen showing
                // with no dialog.
                string screen = app.Run("tap iv_login_with_" + network, "tap signin_cancel", "wait 3100");
                Assert.Contains("activity: LandingActivity", screen);
                Assert.DoesNotContain("dialog", screen);
            }
            Assert.Empty(app.State.Users);
        }
    }
}
