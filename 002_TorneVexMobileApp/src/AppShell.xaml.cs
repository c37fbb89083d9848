/*
 * Sets up the app's Shell. The constructor loads the XAML layout, then maps each route name to a
 * page type so code elsewhere can navigate to those pages by name. A menu item handler logs out
 * through AccountPage. Every navigation is inspected before the base handling runs. When the inbox
 * tab is chosen while it is already showing, a message is broadcast that subscribers can act on.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TorneVex.MobileApp.Services;
using TorneVex.MobileApp.Views;
using Acr.UserDialogs;

namespace TorneVex.MobileApp
{
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            // Must run before anything touches elements declared in the XAML.
            InitializeComponent();

            // Route names are the strings passed to Shell navigation, and each name here matches
            // its page type's name; for example, navigating to "LoginPage" builds a LoginPage.
            Routing.RegisterRoute("LoadingPage", typeof(LoadingPage));
            Routing.RegisterRoute("LoginPage", typeof(LoginPage));
            Routing.RegisterRoute("FoldersPage", typeof(FoldersPage));
            Routing.RegisterRoute("ImageGalleryPage", typeof(ImageGalleryPage));
            Routing.RegisterRoute("EditAddressPage", typeof(EditAddressPage));
            Routing.RegisterRoute("ForwardingRequestPage", typeof(ForwardingRequestPage));
            Routing.RegisterRoute("AddressesPage", typeof(AddressesPage));
            Routing.RegisterRoute("CurrentShipmentPage", typeof(CurrentShipmentPage));
            Routing.RegisterRoute("ShipmentHistoryPage", typeof(ShipmentHistoryPage));
            Routing.RegisterRoute("UsagePage", typeof(UsagePage));
            Routing.RegisterRoute("PreferencesPage", typeof(PreferencesPage));
            Routing.RegisterRoute("ForwardingOptionsPage", typeof(ForwardingOptionsPage));
            Routing.RegisterRoute("CountryListPage", typeof(CountryListPage));
            Routing.RegisterRoute("ShipmentPage", typeof(ShipmentPage));
            Routing.RegisterRoute("EditShipmentPage", typeof(EditShipmentPage));
            Routing.RegisterRoute("ShipmentSubmittedPage", typeof(ShipmentSubmittedPage));
            Routing.RegisterRoute("ForwardingNavPage", typeof(ForwardingNavPage));

            // Check-related pages are registered the same way as the forwarding pages above.
            Routing.RegisterRoute("ChecksPage", typeof(ChecksPage));
            Routing.RegisterRoute("EditCheckAccountPage", typeof(EditCheckAccountPage));
            Routing.RegisterRoute("CheckImagesRequestPage", typeof(CheckImagesRequestPage));
            Routing.RegisterRoute("CheckDepositRequestPage", typeof(CheckDepositRequestPage));
            Routing.RegisterRoute("BanksPage", typeof(BanksPage));
            Routing.RegisterRoute("ChecksCurrentShipmentPage", typeof(ChecksCurrentShipmentPage));
            Routing.RegisterRoute("AddToCheckShipmentPage", typeof(AddToCheckShipmentPage));
            Routing.RegisterRoute("CheckAccountsPage", typeof(CheckAccountsPage));
            Routing.RegisterRoute("CheckShipmentHistoryPage", typeof(CheckShipmentHistoryPage));
            Routing.RegisterRoute("CheckShipmentPage", typeof(CheckShipmentPage));

            Routing.RegisterRoute("PackageReturnPage", typeof(PackageReturnPage));
        }

        /// <summary>
        /// This is async void because it is an event handler, so exceptions from the logout are not
        /// returned to any caller.
        /// </summary>
        async void OnMenuItemClicked(object sender, EventArgs e)
        {
            await AccountPage.LogOut();
        }

        protected override void OnNavigating(ShellNavigatingEventArgs args)
        {
            // The inbox tab's absolute route is compared as an exact string, so a target carrying
            // extra path or query text does not match.
            if (args.Target?.Location.ToString() == "//InboxPage")
            {
                // A target equal to the current location means the user selected the inbox while
                // already on it, such as by tapping its tab a second time.
                if (args.Target?.Location == args.Current?.Location)
                {
                    // The sender is the page on screen, so subscribers to "inboxTabTapped" on Page
                    // can react to the repeat tap.
                    MessagingCenter.Send<Page>(Shell.Current.CurrentPage, "inboxTabTapped");
                }
            }

            // This runs in every case, so the navigation itself is never cancelled here.
            base.OnNavigating(args);
        }

    }
}
