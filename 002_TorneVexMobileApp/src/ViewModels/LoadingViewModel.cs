/*
 * Decides the first page after launch. When auto log-on is enabled and saved credentials exist, it
 * logs in and stores the response. It then loads account info, the open shipment, the open check
 * shipment and the deposit accounts before going to the inbox. Any other outcome goes to the login
 * page.
 */
using System;
using TorneVex.MobileApp.Services;
using TorneVex.Models.Api;
using TorneVex.Types.Models.Api;
using Acr.UserDialogs;
using Xamarin.Forms;

namespace TorneVex.MobileApp.ViewModels
{
    public class LoadingViewModel : BaseContentPageViewModel
    {
        public LoadingViewModel() : base(Acr.UserDialogs.UserDialogs.Instance)
        {
            LoadCommand = new Command(ExecuteLoad);
        }

        public Command LoadCommand { get; }

        async void ExecuteLoad()
        {
            if (DependencyService.Get<ICredentials>().ShouldAutoLogOn)
            {
                var creds = await DependencyService.Get<ICredentials>().CheckForSavedCredentials();
                if (creds.Exists)
                {
                    // The username is stored before the log-in attempt, so it stays set even when
                    // log-in fails.
                    AccountService.Username = creds.Username;

                    var login = await Services.LoginService.LogIn(creds.Username, creds.Password, true, null, creds.MFA);
                    if (login.State == LogInState.LoggedIn)
                    {
                        AccountService.LogInResponse = login;

                        // Each of these four calls is checked on its own; a failed one leaves its
                        // value unchanged and the flow goes on.
                        var r = await ElveRo.MobileClient.GetAccountInfo();
                        if (r.OK)
                        {
                            AccountService.AccountInfo = r.Content;
                        }

                        var openShip = await ElveRo.MobileClient.GetOpenShipment();
                        if (openShip.OK)
                        {
                            // Set before navigating to the inbox; InboxViewModel reads the open
                            // shipments when it is created.
                            Shipping.OpenShipment = openShip.Content;
                        }

                        var openCheckShip = await ElveRo.MobileClient.GetOpenCheckShipment();
                        if (openCheckShip.OK)
                        {
                            Shipping.OpenCheckShipment = openCheckShip.Content;
                        }

                        var checkAccounts = await ElveRo.MobileClient.GetDepositAccounts();
                        if (checkAccounts.OK)
                        {
                            Shipping.CheckAccounts = checkAccounts.Content;
                        }


                        await Shell.Current.GoToAsync("//InboxPage");

                        return;
                    }
                }
            }

            await Shell.Current.GoToAsync("//LoginPage");

        }
    }
}
