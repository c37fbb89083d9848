/*
 * Backs the login screen. The command runs a login; on success it loads account and shipping data
 * into the static services, saves or clears remembered credentials, then navigates to the inbox.
 * When the server asks for a second factor, the user is prompted and the login repeats with the
 * entered code, recursively, until a state other than two-factor comes back or the prompt is
 * dismissed. Failures and connection errors appear as alerts, and LoggingIn is raised for the
 * whole attempt so the view can show progress.
 */
using Acr.UserDialogs;
using System;
using Xamarin.Forms;

namespace TorneVex.MobileApp.ViewModels
{
    using Services;
    using System.Threading.Tasks;
    using TorneVex.Types.Models.Api;
    using ElveRo;


    public class LoginViewModel : BaseContentPageViewModel
    {
        #region Fields
        private string _username;
        private string password;
        private bool rememberMe;

        private bool loggingIn;
        #endregion
        #region Commands
        public Command LoginCommand { get; }
        #endregion
        #region Properties
        public string Username
        {
            get => _username;
            set
            {
                _username = value;
                OnPropertyChanged();
            }
        }

        public string Password
        {
            get => this.password;
            set
            {
                this.password = value;
                this.OnPropertyChanged();
            }
        }
        public bool RememberMe
        {
            get => rememberMe;
            set
            {
                rememberMe = value;
                OnPropertyChanged();
            }
        }
        #endregion
        #region Constructor

        public LoginViewModel() : base(UserDialogs.Instance)
        {
            LoginCommand = new Command(OnLoginClicked);
            // Evaluated once here, and ShowFaceIdButton raises no change notification.
            ShowFaceIdButton = !DependencyService.Get<ICredentials>().ShouldAutoLogOn;
        }
        #endregion

        #region Methods
        public bool LoggingIn
        {
            get => loggingIn;
            set
            {
                loggingIn = value;
                OnPropertyChanged();
            }
        }

        public bool ShowFaceIdButton { get; set; }

        private async void OnLoginClicked(object obj)
        {
            LoggingIn = true;
            await TryLogin();
            LoggingIn = false;
        }

        private async Task TryLogin(string twoFactorCode = null)
        {
            LoggingIn = true;

            // No mfa id is passed, so LoginService takes TryLogin on the first pass and
            // TryPasscode once a code has been entered.
            var result = await LoginService.LogIn(Username, Password, RememberMe, twoFactorCode);

            switch (result.State)
            {
                case LogInState.SUCCESS:

                    // The follow-up calls below run in sequence, and each stores its content only
                    // when OK. A failed call leaves the previous value in place and doesn't stop
                    // the login.
                    AccountService.LogInResponse = result;
                    AccountService.Username = Username;

                    var accountInfo = await MobileClient.GetAccountInfo();
                    if (accountInfo.OK)
                    {
                        AccountService.AccountInfo = accountInfo.Content;
                    }

                    var openShipment = await MobileClient.GetOpenShipment();
                    if (openShipment.OK)
                    {
                        Services.Shipping.OpenShipment = openShipment.Content;
                    }

                    var openCheckShipment = await MobileClient.GetOpenCheckShipment();
                    if (openCheckShipment.OK)
                    {
                        Services.Shipping.OpenCheckShipment = openCheckShipment.Content;
                    }
                    var depositAccounts = await MobileClient.GetDepositAccounts();
                    if (depositAccounts.OK)
                    {
                        Services.Shipping.CheckAccounts = depositAccounts.Content;
                    }


                    if (RememberMe)
                    {
                        // The MFA id is saved only when a code was entered in this attempt; for
                        // example, a plain password login with RememberMe saves the username and
                        // password with a null MFA.
                        await DependencyService.Get<Services.ICredentials>().SaveCredentials(Username, Password, string.IsNullOrEmpty(twoFactorCode) ? null : (Guid?)result.MFA);
                    }
                    else
                        DependencyService.Get<Services.ICredentials>().ClearSavedCredentials();

                    // An absolute Shell route, so the inbox replaces the navigation stack rather
                    // than being pushed on top of the login page.
                    await Shell.Current.GoToAsync("//InboxPage");
                    break;
                case LogInState.TWOFACTORNEEDED:
                    await TwoFactor(result);
                    break;
                case LogInState.FAIL:
                    await Dialogs.AlertAsync(result.Message ?? "", "Invalid credentials", "OK");
                    break;
                case LogInState.ERROR:
                    await Dialogs.AlertAsync(result.Message ?? "", "Connection Failed", "OK");
                    break;
            }

            // A nested TryLogin started from TwoFactor clears this before the outer call returns,
            // and the outer call then clears it again.
            LoggingIn = false;
        }

        private async Task TwoFactor(LogInResponse response)
        {
            var promptResult = await Dialogs.PromptAsync(response.Message, "Multifactor Authentication");

            // Dismissing the prompt or leaving the code blank ends the attempt without another
            // login call.
            if (promptResult.Ok && !string.IsNullOrEmpty(promptResult.Text))
            {
                await TryLogin(promptResult.Text);
            }
        }
        #endregion
    }

}
