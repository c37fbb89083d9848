/*
 * Drives the signed-in app through the Account tab and log-out against the in-process server, then
 * checks both what the pages show and what the server's mailbox and session hold afterwards. Each
 * test signs in through AppHarness, optionally with replaced account flags or with "keep me logged
 * in" ticked, and taps its way to a page. It then waits on labels, printed console lines or server
 * state. Dialog answers are queued with Answer before the tap that raises the dialog. The push
 * token from the Firebase plugin links the app's registration to the server's device list.
 */
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using ElveRo;
using Plugin.FirebasePushNotification;
using TorneVex.MobileApp.Views;
using Xamarin.Forms;
using Xunit;

namespace TorneVex.Tests
{
    // The Account tab, its settings and log-out, and the push registration of the signed-in device.
    [Collection(AppHarness.Collection)]
    public class AccountJobTests
    {
        /// <summary>
        /// When flags are given, they replace the account's AccountTypeInfo.Flags on the server
        /// before sign-in; null leaves the seeded account as it is.
        /// </summary>
        static Task<AppHarness> SignedIn(bool keepLoggedIn = false, string[] accountFlags = null) =>
            AppHarness.SignInAsync(accountFlags == null ? null : box => box.AccountTypeInfo.Flags = accountFlags, keepLoggedIn);

        /// <summary>
        /// Polls on the main thread until the shown label with that x:Name has exactly this text;
        /// no such label keeps it waiting until the harness times out.
        /// </summary>
        static Task WaitForLabel(AppHarness app, string name, string text) =>
            app.WaitUntil(() => AppHarness.Shown<Label>(name).SingleOrDefault()?.Text == text);

        [Fact]
        public async Task AccountTab_ShowsTheAccount_ItsUsageWithRollover_AddressesAndVersion()
        {
            await using var app = await SignedIn();

            await app.TapTab("Account");
            await app.WaitForPage<AccountPage>();

            await WaitForLabel(app, "lblPageScans", "13/50");
            await WaitForLabel(app, "lblEnvelopeScans", "14/40");
            await WaitForLabel(app, "lblRolloverPageScans", "10/10");
            await WaitForLabel(app, "lblRolloverEnvelopeScans", "5/5");
            var texts = await app.Texts();
            Assert.Contains(AppHarness.User, texts);
            Assert.Contains("Alex Morgan", texts);
            Assert.Contains("1042", texts);
            Assert.Contains("Premium", texts);
            Assert.Contains("Alex Morgan\n500 Harbor Boulevard #1042\nSpringfield, IL 62702", texts);
            Assert.Contains("Alex Morgan\n500 Harbor Boulevard, Dock B #1042\nSpringfield, IL 62702", texts);
            Assert.Contains("My mail address", texts);
            Assert.Contains("App version: " + typeof(MobileApp.App).Assembly.GetName().Version, texts);
        }

        [Fact]
        public async Task WithoutRollover_AllUsageCountsAgainstTheMonth_AndNoRolloverShows()
        {
            // With only the MailACheck flag there is no rollover, so the expected counts are the
            // sums of the seeded usage: 13 + 10 = 23 pages and 14 + 5 = 19 envelopes.
            await using var app = await SignedIn(accountFlags: new[] { "MailACheck" });

            await app.TapTab("Account");

            await WaitForLabel(app, "lblPageScans", "23/50");
            await WaitForLabel(app, "lblEnvelopeScans", "19/40");
            Assert.Empty(await app.FindAll<Label>("lblRolloverPageScans"));
        }

        [Fact]
        public async Task Billing_OpensTheBillingAddress()
        {
            await using var app = await SignedIn();
            await app.TapTab("Account");
            await app.WaitForPage<AccountPage>();

            await app.Tap("Billing");

            await app.WaitForOutput("[Browser] " + MobileClient.ServiceUrl + "/Account/BillingRedirect");
        }

        [Fact]
        public async Task Preferences_ShowTheServersSettings_AndAChangeIsSavedAndReadBack()
        {
            await using var app = await SignedIn();
            await app.TapTab("Account");
            await app.WaitForPage<AccountPage>();
            await app.Tap("Settings");
            await app.WaitForPage<PreferencesPage>();
            // Both boxes are waited for first, so the checks below do not run before the page
            // shows the settings.
            await app.WaitUntil(() => AppHarness.Shown<CheckBox>().Count() == 2);
            Assert.All(await app.FindAll<CheckBox>(), box => Assert.True(box.IsChecked));

            // A tap flips the first box's IsChecked. The wait then reads the server's mailbox, so
            // the change must have reached the server and not only the page.
            await app.Tap((await app.FindAll<CheckBox>())[0]);

            await app.WaitUntil(() => app.Box.NotificationSettings.PushNewMail == false);
            Assert.True(app.Box.NotificationSettings.PushTaskComplete);
            // After leaving and reopening the page, the false, true pair must be the kept setting
            // read back, not the box's old state.
            await app.Back();
            await app.WaitForPage<AccountPage>();
            await app.Tap("Settings");
            await app.WaitForPage<PreferencesPage>();
            await app.WaitUntil(() => AppHarness.Shown<CheckBox>().Count() == 2);
            Assert.Equal(new[] { false, true }, (await app.FindAll<CheckBox>()).Select(b => b.IsChecked));
        }

        [Fact]
        public async Task LogOut_AfterTheConfirmation_RemovesTheDevice_ForgetsTheSignIn_AndEndsTheSession()
        {
            // Keep me logged in saves the sign-in, so the test can check that log-out forgets it.
            await using var app = await SignedIn(keepLoggedIn: true);
            var token = CrossFirebasePushNotification.Current.Token;
            await app.WaitUntil(() => app.Box.Devices.Contains(token));
            await app.TapTab("Account");
            await app.WaitForPage<AccountPage>();

            // An empty answer declines the confirmation, so the page, the registered device and
            // the session must all stay.
            app.Answer("");
            await app.Tap("Logout");
            await app.WaitForOutput("[Confirm] Log out: Are you sure you want to log out?");
            Assert.True(await app.OnMain(() => Phone.Handset.CurrentPage is AccountPage));
            Assert.Contains(token, app.Box.Devices);
            Assert.True((await MobileClient.GetAccountInfo()).OK);

            // "y" confirms, so the second tap carries the log-out through.
            app.Answer("y");
            await app.Tap("Logout");

            await app.WaitForPage<LoginPage>();
            await app.WaitForOutput("[Toast] Logged out.");
            Assert.DoesNotContain(token, app.Box.Devices);
            Assert.False((await new MobileApp.Util.Credentials().CheckForSavedCredentials()).Exists);
            Assert.Equal(HttpStatusCode.Unauthorized, (await MobileClient.GetAccountInfo()).Status);
        }

        [Fact]
        public async Task LogoutMenuItem_LogsOutTheSameWay()
        {
            await using var app = await SignedIn();
            var token = CrossFirebasePushNotification.Current.Token;
            await app.WaitUntil(() => app.Box.Devices.Contains(token));

            app.Answer("y");
            await app.TapFlyout("Logout");

            await app.WaitForPage<LoginPage>();
            Assert.DoesNotContain(token, app.Box.Devices);
            Assert.Equal(HttpStatusCode.Unauthorized, (await MobileClient.GetAccountInfo()).Status);
        }

        [Fact]
        public async Task OpeningTheInbox_RegistersThePushToken()
        {
            await using var app = await SignedIn();
            var token = CrossFirebasePushNotification.Current.Token;

            Assert.False(string.IsNullOrEmpty(token));
            // SequenceEqual also checks that the token is listed only once and that no other
            // device is registered.
            await app.WaitUntil(() => app.Box.Devices.SequenceEqual(new[] { token }));
        }
    }
}
