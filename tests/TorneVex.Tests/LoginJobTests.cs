/*
 * Drives the mobile app through AppHarness the way a user would on LoginPage, by typing and
 * tapping, then waits for pages, for lines in Output or for state in AccountService and Shipping.
 * RestartAppAsync restarts within the same harness, so Output keeps accumulating and several
 * checks count occurrences with Split, where n occurrences give n + 1 parts. Code prompts are
 * answered either by swapping Console.In through ReadTheSentCode or through app.Answer. The busy
 * counter is static, so CountingBusy resets it and unhooks from MobileClient.OnLoading in a
 * finally block.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ElveRo;
using TorneVex.MobileApp.Services;
using TorneVex.MobileApp.Views;
using Xamarin.Forms;
using Xunit;

namespace TorneVex.Tests
{
    // Sign-in as the user does it on LoginPage, and the start that follows a saved sign-in.
    [Collection(AppHarness.Collection)]
    public class LoginJobTests
    {
        /// <summary>
        /// keepLoggedIn taps the CheckBox found by type alone, the box the restart cases rely on to
        /// keep the sign-in.
        /// </summary>
        static async Task SignIn(AppHarness app, string user, string password, bool keepLoggedIn = false)
        {
            await app.WaitForPage<LoginPage>();
            await app.Type("Email", user);
            await app.Type("Password", password);
            if (keepLoggedIn)
                await app.Tap(await app.Find<CheckBox>());
            await app.Tap("Login");
        }

        // The user answers the code prompt with the code the server has just sent.
        static void ReadTheSentCode(AppHarness app) => System.Console.SetIn(new SentCode(app));

        class SentCode : System.IO.TextReader
        {
            readonly AppHarness app;
            public SentCode(AppHarness app) => this.app = app;
            /// <summary>
            /// ReadLine asks the store each time it is called, so a prompt gets the code the store
            /// holds for MfaUser at that moment rather than one fixed at setup.
            /// </summary>
            public override string ReadLine() => app.Store.SentCode(AppHarness.MfaUser);
        }

        // The busy indicator MobileClient.OnLoading drives: shown by true, hidden by false.
        static int busy;
        /// <summary>
        /// Interlocked keeps the count right when OnLoading fires off the test thread; each true
        /// adds one and each false subtracts one, so a balanced sequence ends at 0.
        /// </summary>
        static void CountBusy(bool loading) => Interlocked.Add(ref busy, loading ? 1 : -1);

        // Runs the steps with the busy indicator counted from none.
        static async Task CountingBusy(System.Func<Task> steps)
        {
            // Reset before subscribing so counts from an earlier case do not carry over; removing
            // the handler in finally keeps a failing step from leaving it on the static event.
            busy = 0;
            MobileClient.OnLoading += CountBusy;
            try
            {
                await steps();
            }
            finally
            {
                MobileClient.OnLoading -= CountBusy;
            }
        }

        [Fact]
        public async Task Login_ShowsLoggingIn_ThenTheInbox_WithTheAccountAndShipmentsLoaded()
        {
            await using var app = await AppHarness.StartAsync();
            var box = app.Store.Accounts.Single(a => a.User == AppHarness.User).Box;
            // Clearing Submitted leaves these as the unsubmitted shipments the last assertions
            // expect in Shipping.OpenShipment and Shipping.OpenCheckShipment.
            box.Shipments[0].Submitted = null;
            box.CheckShipments[0].Submitted = null;
            await app.WaitForPage<LoginPage>();
            await app.Type("Email", AppHarness.User);
            await app.Type("Password", AppHarness.Password);
            var login = await app.Find<Button>("Login");

            // Clicking and checking in one main-thread call means the button must already read
            // Logging in..., with no Login button left, before the click handler first yields.
            var busy = await app.OnMain(() =>
            {
                login.SendClicked();
                return AppHarness.Shown<Button>("Logging in...").Any() && !AppHarness.Shown<Button>("Login").Any();
            });

            Assert.True(busy);
            await app.WaitForPage<InboxPage>();
            Assert.Equal(1042, AccountService.AccountInfo.AccountInfo.BoxNumber);
            Assert.Equal(box.Shipments[0].Id, Shipping.OpenShipment.Id);
            Assert.Equal(box.CheckShipments[0].Id, Shipping.OpenCheckShipment.Id);
            Assert.Equal(box.DepositAccounts.Select(a => a.id), Shipping.CheckAccounts.Select(a => a.id));
        }

        [Fact]
        public async Task WrongOrEmptyCredentials_ShowInvalidCredentials_AndStayOnLogin()
        {
            await using var app = await AppHarness.StartAsync();

            await SignIn(app, AppHarness.User, "wrong");
            await app.WaitForOutput("[Alert] Invalid credentials: Invalid username or password.");

            await app.Type("Password", "");
            await app.Tap("Login");
            // A length of 3 means a second alert appeared, this time for the empty password.
            await app.WaitUntil(() => app.Output.Split("Invalid credentials").Length == 3);

            // A field never typed in is empty too.
            await app.RestartAppAsync();
            await app.WaitForPage<LoginPage>();
            await app.Type("Password", AppHarness.Password);
            await app.Tap("Login");
            // The restarted app has a blank Email, and its alert is the third, giving 4 parts.
            await app.WaitUntil(() => app.Output.Split("Invalid credentials").Length == 4);

            // The failed attempts leave the app on LoginPage with the Login button back.
            await app.WaitForPage<LoginPage>();
            Assert.True(await app.OnMain(() => AppHarness.Shown<Button>("Login").Any()));
        }

        [Fact]
        public async Task SecondFactor_PromptsForTheSentCode_AndTheRightCodeShowsTheInbox()
        {
            await using var app = await AppHarness.StartAsync();
            ReadTheSentCode(app);
            await CountingBusy(async () =>
            {
                await SignIn(app, AppHarness.MfaUser, AppHarness.MfaPassword);

                await app.WaitForPage<InboxPage>();
                Assert.Contains("[Prompt] Multifactor Authentication: Enter the 6-digit code", app.Output);
                // Both the password and the code step hide the busy indicator again.
                await app.WaitUntil(() => Volatile.Read(ref busy) == 0);
            });
        }

        [Fact]
        public async Task SecondFactor_WrongCodeAlerts_AndAnEmptyAnswerEndsQuietly()
        {
            await using var app = await AppHarness.StartAsync();

            // This answer is queued for the next code prompt and is rejected with an alert.
            app.Answer("000000x");
            await SignIn(app, AppHarness.MfaUser, AppHarness.MfaPassword);
            await app.WaitForOutput("[Alert] Invalid credentials: The code is not valid.");

            app.Answer("");
            // The fields keep their text, so tapping Login again reaches a second prompt; the
            // empty answer ends it without an alert, which is why the [Alert] split still gives 2
            // parts.
            await app.Tap("Login");
            await app.WaitUntil(() => app.Output.Split("Multifactor Authentication").Length == 3);
            await app.WaitUntil(() => AppHarness.Shown<Button>("Login").Any());

            Assert.Equal(2, app.Output.Split("[Alert]").Length);
            await app.WaitForPage<LoginPage>();
        }

        [Fact]
        public async Task KeepMeLoggedIn_NextStartSignsInByItself()
        {
            await using var app = await AppHarness.StartAsync();
            await SignIn(app, AppHarness.User, AppHarness.Password, keepLoggedIn: true);
            await app.WaitForPage<InboxPage>();

            await app.RestartAppAsync();

            // The saved sign-in runs after the restart without any typing and sets
            // AccountService.Username.
            await app.WaitForPage<InboxPage>();
            Assert.Equal(AppHarness.User, AccountService.Username);
        }

        [Fact]
        public async Task WithoutKeepMeLoggedIn_NothingIsSaved_AndNextStartShowsLogin()
        {
            await using var app = await AppHarness.StartAsync();
            await SignIn(app, AppHarness.User, AppHarness.Password);
            await app.WaitForPage<InboxPage>();

            // Without the checkbox no credentials are stored, so the restart stops at LoginPage.
            Assert.False((await new MobileApp.Util.Credentials().CheckForSavedCredentials()).Exists);
            await app.RestartAppAsync();
            await app.WaitForPage<LoginPage>();
        }

        [Fact]
        public async Task KeptSecondFactorSignIn_RemembersTheDevice_SoNextStartAsksNoCode()
        {
            await using var app = await AppHarness.StartAsync();
            ReadTheSentCode(app);
            await SignIn(app, AppHarness.MfaUser, AppHarness.MfaPassword, keepLoggedIn: true);
            await app.WaitForPage<InboxPage>();

            await app.RestartAppAsync();

            await app.WaitForPage<InboxPage>();
            // Two parts means the code prompt appeared once, at the first sign-in, and not again
            // after the restart.
            Assert.Equal(2, app.Output.Split("Multifactor Authentication").Length);
        }

        [Fact]
        public async Task ForgotPassword_OpensTheRecoveryAddress()
        {
            await using var app = await AppHarness.StartAsync();
            await app.WaitForPage<LoginPage>();

            await app.Tap("Forgot Password?");

            // The tap writes a [Browser] line with the recovery address to Output.
            await app.WaitForOutput("[Browser] https://my.vendor.example/Account/ForgotAccountInfo");
        }

        [Fact]
        public async Task UnreachableServer_ShowsConnectionFailed_AndKeepsTheSavedSignIn()
        {
            await using var app = await AppHarness.StartAsync();
            await app.WaitForPage<LoginPage>();
            // Credentials are saved before the server is stopped, so the later check shows that a
            // failed connection leaves them in place.
            await new MobileApp.Util.Credentials().SaveCredentials(AppHarness.User, AppHarness.Password);
            await app.Server.StopAsync();
            await CountingBusy(async () =>
            {
                await SignIn(app, AppHarness.User, AppHarness.Password);

                await app.WaitForOutput("[Alert] Connection Failed");
                Assert.True((await new MobileApp.Util.Credentials().CheckForSavedCredentials()).Exists);
                // A count of 0 means every busy signal was matched by a hide after the failure.
                Assert.Equal(0, Volatile.Read(ref busy));
            });
        }
    }
}
