/*
 * Drives the sign-up, login, forgotten-password, guest and logout flows through the console
 * device. Each result is checked in up to three places: the screen text Run returns, the backend's
 * in-memory State, and the values clsCommon stores on the device. Each test builds its own App and
 * disposes it. The validation tests fill one form step by step and dismiss each alert with
 * buttonOk before the next submit, so each message shows which rule is checked before which.
 */
using System.Linq;
using Xunit;

namespace CALDAVIO.Tests
{
    public class AccountTests
    {
        [Fact]
        public void SignUpCreatesTheUserAndCloseOpensLogin()
        {
            using var app = new App();
            // btn_sign_up on the landing screen opens the form and btn_signup submits it. Run
            // returns only the dump after its last command, which here is the result dialog.
            string screen = app.Run("tap btn_sign_up", "type et_emailid ann@example.com", "type et_username ann", "type et_password secret123", "tap btn_signup");
            Assert.Contains("txt_dia_title \"Notification\"", screen);
            Assert.Contains("Your account has been created successfully", screen);
            // Single also fails if the user was stored twice.
            Assert.Equal("ann@example.com", app.State.Users.Single(u => u.Username == "ann").Email);
            Assert.Contains("activity: LoginActivity", app.Run("tap btn_close"));
        }

        [Fact]
        public void SignUpShowsTheFirstRuleThatFailsThenTheServersRefusal()
        {
            using var app = new App();
            app.AddUser("ann");
            app.Run("tap btn_sign_up");
            Assert.Contains(clsMessage.Enter_Email, app.Run("tap btn_signup"));
            // The password is already too short here, yet the email message wins, so the email
            // format is checked before the password length.
            Assert.Contains(clsMessage.Enter_Valid_Email, app.Run("tap buttonOk", "type et_emailid ann@", "type et_password short", "tap btn_signup"));
            // The short password is still typed, but the missing username is reported first.
            Assert.Contains(clsMessage.Enter_UserName, app.Run("tap buttonOk", "type et_emailid ann2@example.com", "tap btn_signup"));
            Assert.Contains(clsMessage.Password_Length, app.Run("tap buttonOk", "type et_username ann", "tap btn_signup"));
            // Every local rule passes now, so the refusal comes from the server because AddUser
            // already holds that username. The count below shows nothing was added.
            Assert.Contains("Username already exists", app.Run("tap buttonOk", "type et_password secret123", "tap btn_signup"));
            Assert.Single(app.State.Users);
        }

        [Fact]
        public void LogInStoresTheUserAndOpensTheMainScreen()
        {
            using var app = new App();
            var user = app.AddUser();
            string screen = app.LogIn();
            Assert.Contains("activity: NavigationDrawerActivity", screen);
            Assert.Contains("fragments: HomeFragment", screen);
            // GetString reads the values the login stored on the device, and the numeric ID is
            // compared as text.
            Assert.Equal(user.UserId.ToString(), clsCommon.GetString(clsCommon.UserIDString));
            Assert.Equal("bob@example.com", clsCommon.GetString(clsCommon.UserEmailString));
            Assert.Equal("bob", clsCommon.GetString(clsCommon.UserNameString));
        }

        [Fact]
        public void LogInShowsTheFirstRuleThatFailsThenTheServersRefusal()
        {
            using var app = new App();
            app.AddUser();
            app.Run("tap btn_login");
            // The first tap on btn_login went from landing to the login screen, and this second
            // tap submits the empty form.
            Assert.Contains(clsMessage.Enter_UserName, app.Run("tap btn_login"));
            Assert.Contains(clsMessage.Enter_Password, app.Run("tap buttonOk", "type et_username bob", "tap btn_login"));
            // A six-character password still fails the length rule. The nine-character wrong
            // password below passes it and is refused by the server.
            Assert.Contains(clsMessage.Password_Length, app.Run("tap buttonOk", "type et_password secret", "tap btn_login"));
            string screen = app.Run("tap buttonOk", "type et_password wrongpass", "tap btn_login");
            Assert.Contains("Invalid username or password", screen);
            Assert.Contains("activity: LoginActivity", screen);
        }

        [Fact]
        public void ForgotPasswordSendsTheEmailAndShowsTheResetMessage()
        {
            using var app = new App();
            app.AddUser();
            string screen = app.Run("tap btn_login", "tap tv_forget_password", "type et_emailid bob@example.com", "tap btn_verify");
            Assert.Contains(clsMessage.CALDAVIO_email_reset, screen);
            // The server keeps exactly one reset request, holding the typed email.
            Assert.Equal("bob@example.com", app.State.PasswordResets.Single().Email);
        }

        [Fact]
        public void ForgotPasswordKeepsTheDialogOnABadEmailAndShowsTheServersRefusal()
        {
            using var app = new App();
            // No user is added, so the server holds no account for any email typed here.
            app.Run("tap btn_login", "tap tv_forget_password");
            Assert.Contains(clsMessage.Enter_Email, app.Run("tap btn_verify"));
            Assert.Contains(clsMessage.Enter_Valid_Email, app.Run("tap buttonOk", "type et_emailid nobody", "tap btn_verify"));
            // Dismissing the alert leaves the forgot-password dialog and its verify button on
            // screen.
            Assert.Contains("btn_verify", app.Run("tap buttonOk"));
            Assert.Contains("No account found", app.Run("type et_emailid nobody@example.com", "tap btn_verify"));
        }

        [Fact]
        public void SkipOpensTheMainScreenAsAGuest()
        {
            using var app = new App();
            // Cancel answers the follow-us dialog on the main screen, and Menu_IV opens the menu
            // whose footer offers login to a guest.
            string screen = app.Run("tap btnSkip", "tap \"Cancel\"", "tap Menu_IV");
            Assert.Contains("fragments: HomeFragment", screen);
            Assert.Contains("#0 TextView text1 \"UPGRADE NOW\"", screen);
            Assert.Contains("tv_logout \"LOG IN / SIGN UP\"", screen);
            Assert.Contains("activity: LandingActivity", app.Run("tap footer_RL"));
        }

        [Fact]
        public void LogOutAsksThenClearsTheUserAndOpensLanding()
        {
            using var app = new App();
            app.AddUser();
            app.LogIn();
            string screen = app.Run("tap \"Cancel\"", "tap Menu_IV", "tap footer_RL");
            Assert.Contains("tv_header \"Confirmation\"", screen);
            Assert.Contains("activity: LandingActivity", app.Run("tap \"Yes\""));
            // Once logout has cleared them, GetString2 gives null for both keys.
            Assert.Null(clsCommon.GetString2(clsCommon.UserIDString));
            Assert.Null(clsCommon.GetString2(clsCommon.UserEmailString));
        }

        [Fact]
        public void TheNewPushTokenIsStoredAndSentWithTheNextLogin()
        {
            using var app = new App();
            var user = app.AddUser();
            // Starting the device already stored a push token before any login.
            string token = clsCommon.GetString(clsCommon.DEVICE_TOKEN);
            Assert.False(string.IsNullOrEmpty(token));
            app.LogIn();
            // Login sends that token, and the server keeps it as both Udid and Token.
            Assert.Equal(token, user.Udid);
            Assert.Equal(token, user.Token);
        }
    }
}
