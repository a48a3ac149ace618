/*
 * Tests the settings screen for each account tier: guest, free, pro and premier. Settings sets up
 * the tier and opens the settings entry of the drawer. Plugin.InAppBilling test hooks replace the
 * store's purchase and restore results for the billing tests. The tests cover the account panel,
 * toggles refused above the tier, toggles reaching the server, the stored time zone as applied to
 * fixture times, logout, and buying and restoring.
 */
using System;
using System.Globalization;
using System.Linq;
using Plugin.InAppBilling;
using Xunit;

namespace CALDAVIO.Tests
{
    public class SettingsTests
    {
        // Settings for a guest, a free user, or a user with a pro or premier subscription on the server.
        static App Settings(string tier)
        {
            var app = new App();
            // A guest skips login with btnSkip, so no user is created on the server.
            if (tier == "guest") app.Run("tap btnSkip");
            else
            {
                var user = app.AddUser();
                // Any tier other than free is passed straight to SetSubscription with 30 days,
                // before login.
                if (tier != "free") app.State.SetSubscription(user.UserId, tier, 30);
                app.LogIn();
            }
            // The settings entry is drawer item 2 for premier and item 3 for every other tier,
            // guest included.
            app.Run("tap \"Cancel\"", "tap Menu_IV", "item left_drawer " + (tier == "premier" ? 2 : 3));
            return app;
        }

        [Theory]
        [InlineData("guest", "Guest User", "Free")]
        [InlineData("free", "bob@example.com", "Free")]
        [InlineData("pro", "bob@example.com", "Pro")]
        [InlineData("premier", "bob@example.com", "Premier")]
        public void TheAccountPanelShowsTheUserAndTier(string tier, string email, string label)
        {
            using var app = Settings(tier);
            string screen = app.Run("screen");
            Assert.Contains("TextView tv_email \"" + email + "\"", screen);
            Assert.Contains("TextView tv_subscription \"" + label + "\"", screen);
            // Only a guest sees the login block, and the upgrade button shows exactly when the
            // label is Free, which covers guest and free.
            Assert.Equal(tier == "guest", screen.Contains("ll_guest_user_login"));
            Assert.Equal(label == "Free", screen.Contains("Button btn_upgrade"));
        }

        /// <summary>
        /// Each row pairs a tier with a toggle it may not change and the alert text expected; the
        /// toggle must still show as on after the refusal.
        /// </summary>
        [Theory]
        [InlineData("guest", "enable_adverts", "To use this feature you need to login")]
        [InlineData("free", "enable_adverts", "You must upgrade your profile to use this feature.")]
        [InlineData("pro", "enable_branding", "You must upgrade your profile to premium")]
        public void AToggleBeyondTheTierIsRefusedAndStaysOn(string tier, string toggle, string alert)
        {
            using var app = Settings(tier);
            string screen = app.Run("tap " + toggle);
            Assert.Contains(alert, screen);
            Assert.Contains("ToggleButton " + toggle + " (on)", screen);
        }

        [Fact]
        public void APaidTierSwitchesItsToggleAndTheServerGetsIt()
        {
            using var app = Settings("premier");
            // OK closes the dialog raised by the adverts tap before branding is tapped.
            app.Run("tap enable_adverts", "tap \"OK\"", "tap enable_branding");
            var user = app.State.Users.Single();
            // Both switched-off settings reach the server record as the string "0".
            lock (app.State.Sync) Assert.Equal(("0", "0"), (user.Adverts, user.CaldavioBranding));
        }

        [Fact]
        public void AChosenTimeZoneIsStoredAndTheFixtureTimesFollowIt()
        {
            using var app = Settings("free");
            string zone = app.Run("tap iv_timezone");
            // Takes the label of row 3 in the time zone list so the same label can be expected on
            // the settings screen after choosing that row.
            string label = System.Text.RegularExpressions.Regex.Match(zone, "#3 TextView text1 \"([^\"]+)\"").Groups[1].Value;
            Assert.Contains("TextView tv_timezone \"" + label + "\"", app.Run("item lvtimezone 3"));
            // The stored id is resolved with FindSystemTimeZoneById, so it must be a system time
            // zone id.
            var timeZone = TimeZoneInfo.FindSystemTimeZoneById(clsCommon.GetString(clsCommon.TimezoneId));
            // The expected time is the first seed fixture's kick-off minus one hour, converted
            // from UTC to the chosen zone. For example, 15:00 UTC becomes 14:00, which shows as
            // 16:00 in a UTC+2 zone.
            string kickOff = TimeZoneInfo.ConvertTime(app.State.KickOff(app.State.Seed.fixtures[0]).AddHours(-1), TimeZoneInfo.Utc, timeZone).ToString("HH:mm");
            Assert.Contains("TextView tv_time \"" + kickOff + "\"", app.Run("tap HomeLogo_IV", "tap rl_calendar"));
        }

        [Fact]
        public void LogOutAsksThenOpensLogin()
        {
            using var app = Settings("free");
            Assert.Contains(clsMessage.Logout_Confirmation, app.Run("tap btn_Logout"));
            Assert.Contains("activity: LoginActivity", app.Run("tap btn_yes"));
            // Logging out leaves the stored user id empty.
            Assert.Equal("", clsCommon.GetString(clsCommon.UserIDString));
        }

        [Fact]
        public void OnThisDeviceBuyingProFailsAndRestoreFindsNothing()
        {
            using var app = Settings("free");
            // With no test purchase result set, buying ends in the billing-unavailable alert.
            Assert.Contains("Billing seems to be unavailable", app.Run("tap btn_upgrade", "tap btn_pro_package", "tap btnUpgradeNow"));
            Assert.Contains("No Plan Purchased", app.Run("tap \"OK\"", "back", "tap btn_restore_package"));
            // Neither the failed purchase nor the restore adds a subscription on the server.
            Assert.Empty(app.State.Subscriptions);
        }

        [Fact]
        public void WithThePurchaseMadeBuyingProMakesTheUserProHereAndOnTheServer()
        {
            using var app = Settings("free");
            // Every purchase request now succeeds with the requested product id, stamped with the
            // current UTC time.
            InAppBillingImplementation.SetPurchaseResultForTest((id, type) => new InAppBillingPurchase { ProductId = id, State = PurchaseState.Purchased, TransactionDateUtc = DateTime.UtcNow });
            string screen = app.Run("tap btn_upgrade", "tap btn_pro_package", "tap btnUpgradeNow");
            Assert.Contains("fragments: ManageProfileFragment", screen);
            // The server holds a 30-day pro subscription under key 1.
            lock (app.State.Sync) Assert.Equal(("pro", 30), (app.State.Subscriptions[1].Stype, app.State.Subscriptions[1].Days));
            Assert.Equal("true", clsCommon.GetString("isPaid"));
            // Once the user is pro, the first drawer row offers the premium version.
            Assert.Contains("#0 TextView text1 \"GET PREMIUM VERSION\"", app.Run("tap Menu_IV"));
        }

        [Theory]
        [InlineData(10, 20)]
        [InlineData(31, 0)]
        public void RestoreGivesWhatIsLeftOfThe30Days(int daysAgo, int daysLeft)
        {
            using var app = Settings("free");
            InAppBillingImplementation.SetPurchasesForTest(ItemType.InAppPurchase,
                new InAppBillingPurchase { ProductId = clsCommon.SUBSCRIPTION_PLAN_PRO, State = PurchaseState.Restored, TransactionDateUtc = DateTime.UtcNow.AddDays(-daysAgo).AddMinutes(-1) });
            app.Run("tap btn_upgrade", "tap btn_restore_package");
            lock (app.State.Sync)
                Assert.Equal(daysLeft, app.State.Subscriptions.TryGetValue(1, out var sub) ? sub.Days : 0);
        }
    }
}
