/*
 * Shows the signed-in account's page-scan and envelope-scan usage against its limits, the mail and
 * package addresses, and the app version, and handles navigation, billing, support and log-out.
 * Usage comes from AccountService.AccountInfo, so SetUsage first draws the cached data and then
 * redraws once GetAccountInfo has stored a fresh server response. LogOut is static so the Shell
 * menu can also use it.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Plugin.FirebasePushNotification;
using ElveRo;
using TorneVex.MobileApp.Services;
using TorneVex.MobileApp.ViewModels;
using TorneVex.Models;
using TorneVex.Types.Models.Api.accountInfoResponses;
using TorneVex.Types.Models.Requests;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorneVex.MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountPage : ContentPage
    {
        private AccountViewModel viewModel;

        public AccountPage()
        {
            BindingContext = viewModel = new AccountViewModel();
            InitializeComponent();

            // AddMonths keeps the result inside the next month even when today's day number is
            // missing there, so the label always names the following month.
            lblUsageResets.Text = $"Usage resets {DateTime.Now.AddMonths(1):MMMM} 1st";
        }

        protected override void OnAppearing()
        {
            // Drawing the cached info first fills the page at once, and GetAccountInfo is started
            // without awaiting, so it redraws only when the server replies.
            SetUsage();
            GetAccountInfo();
            BindingContext = null;
            // Clearing and then replacing the view model forces every binding to re-read from a
            // new AccountViewModel on each appearance.
            BindingContext = viewModel = new AccountViewModel();
        }

        private async Task GetAccountInfo()
        {
            var response = await MobileClient.GetAccountInfo();
            if (response.OK)
            {
                // The response is cached before the redraw, because SetUsage reads only from
                // AccountService.
                AccountService.AccountInfo = response.Content;
                SetUsage();
            }
        }

        private void SetUsage()
        {
            var result = AccountService.AccountInfo;
            int pageScans;
            int incoming;
            // With rollover, usage is filled from the rollover allowance first and only the
            // remainder counts against the normal limits. For example, a rollover limit of 50 and
            // 80 page scans give 50 rollover and 30 regular.
            if (result.AccountTypeInfo.Flags.Contains(AccountTypeFlags.RolloverScans.ToString()))
            {
                rolloverContainer.IsVisible = true;
                
                // Only the first UsageData entry is used, and First throws if the list is empty.
                var rolloverScans = Math.Min(result.AccountUsage.AccountLimits.RolloverPageScanLimit, result.AccountUsage.UsageData.First().PageScans);
                var rolloverIncoming = Math.Min(result.AccountUsage.AccountLimits.RolloverIncomingLimit, result.AccountUsage.UsageData.First().Incoming);
                pageScans = result.AccountUsage.UsageData.First().PageScans - rolloverScans;
                incoming = result.AccountUsage.UsageData.First().Incoming - rolloverIncoming;

                lblRolloverPageScans.Text = $"{rolloverScans}/{result.AccountTypeInfo.AccountLimits.RolloverPageScanLimit}";
                // Zero usage shows an empty bar without dividing, so a zero limit with no usage
                // does not produce a NaN progress value.
                progressRolloverPageScans.Progress = (rolloverScans > 0) ? (rolloverScans / (double)result.AccountTypeInfo.AccountLimits.RolloverPageScanLimit) : 0;

                lblRolloverEnvelopeScans.Text = $"{rolloverIncoming}/{result.AccountTypeInfo.AccountLimits.RolloverIncomingLimit}";
                progressRolloverEnvelopeScans.Progress = (rolloverIncoming > 0) ? (rolloverIncoming / (double)result.AccountTypeInfo.AccountLimits.RolloverIncomingLimit) : 0;
            }
            else
            {
                pageScans = result.AccountUsage.UsageData.First().PageScans;
                incoming = result.AccountUsage.UsageData.First().Incoming;
            }

            mailAddress.Text = result.HowToAddress.Mail.FirstOrDefault();

            packageAddress.Text = result.HowToAddress.Packages;
            // The separate package address row is shown only when it differs from the first mail
            // address. Otherwise the XAML visibility is left unchanged.
            if (result.HowToAddress.Packages != result.HowToAddress.Mail.FirstOrDefault())
            {
                lblMailAddress.Text = "My mail address";
                lblPackageAddress.IsVisible = true;
                packageAddress.IsVisible = true;
            }

            lblPageScans.Text = $"{pageScans}/{result.AccountTypeInfo.AccountLimits.PageScanLimit}";
            progressPageScans.Progress = (pageScans > 0) ? (pageScans / (double)result.AccountTypeInfo.AccountLimits.PageScanLimit) : 0;

            lblEnvelopeScans.Text = $"{incoming}/{result.AccountTypeInfo.AccountLimits.IncomingLimit}";
            progressEnvelopeScans.Progress = (incoming > 0) ? (incoming / (double)result.AccountTypeInfo.AccountLimits.IncomingLimit) : 0;

            // The support button is shown only on iOS.
            btnSupport.IsVisible = Device.RuntimePlatform == Device.iOS;

            lblVersion.Text = "App version: " + VersionTracking.CurrentVersion;
        }

        private async void ListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            await Shell.Current.GoToAsync(((AccountViewModel.Link) e.SelectedItem).Route);
        }

        private async void Toolbar_Preferences_Clicked(object sender, EventArgs e)
        {
            await Shell.Current.GoToAsync(nameof(PreferencesPage));
        }

        private async void Toolbar_LogOut_Clicked(object sender, EventArgs e) => await LogOut();

        /// <summary>
        /// The log-out of the Account page and of the Shell's Logout menu item.
        /// </summary>
        internal static async Task LogOut()
        {
            if (await UserDialogs.Instance.ConfirmAsync("Are you sure you want to log out?", "Log out"))
            {
                // The device is unregistered only when a push token exists. The removal request is
                // sent while the client is still logged in, because MobileClient.LogOut runs last.
                if (!string.IsNullOrEmpty(CrossFirebasePushNotification.Current.Token))
                {
                    await MobileClient.DeviceRemove(new DeviceRemoveRequest
                    {
                        DeviceToken = CrossFirebasePushNotification.Current.Token
                    });
                }

                LoginService.ClearSavedCredentials();
                // Replacing MainPage with a new AppShell discards the existing navigation stack.
                Application.Current.MainPage = new AppShell();
                UserDialogs.Instance.Toast("Logged out.");
                AccountService.LoggedIn = false;
                MobileClient.LogOut();
            }
        }

        private async void Button_Support_Clicked(object sender, EventArgs e)
        {
            // The view model's box number is put in the message body, so support can see which
            // mailbox is writing.
            var message = "Mailbox: " + viewModel.BoxNumber + "\r\n";
            await Browser.OpenAsync(new Uri("https://bcrw.apple.com/sms:open?service=iMessage&recipient=urn:biz:YOUR_BUSINESS_CHAT_ID&body=" + message), BrowserLaunchMode.External);
        }

        private async void Toolbar_Billing_Clicked(object sender, EventArgs e)
        {
            // The billing page opens in the browser that the system prefers, using a redirect URL
            // supplied by the client.
            await Browser.OpenAsync(new Uri(MobileClient.BillingRedirectUrl), BrowserLaunchMode.SystemPreferred);
        }
    }
}
