/*
 * Code-behind for the login screen: it loads the XAML layout, binds it to a new LoginViewModel,
 * and sends sign-up and forgot-password taps to external web pages in the system browser.
 */
using TorneVex.MobileApp.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorneVex.MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        public LoginPage()
        {
            InitializeComponent();
            // Each page instance gets its own view model, so login state is not shared between
            // pages.
            BindingContext = new LoginViewModel();
        }

        /// <summary>
        /// Wired from the XAML, so it must keep the event-handler signature, which is why it is
        /// async void.
        /// </summary>
        async void OnSignUpTapped(object sender, System.EventArgs e)
        {
            await Browser.OpenAsync("https://vendor.example/pricing");
        }

        async void OnForgotPasswordTapped(object sender, System.EventArgs e)
        {
            await Browser.OpenAsync("https://my.vendor.example/Account/ForgotAccountInfo");
        }
    }
}
