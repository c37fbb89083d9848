/*
 * Code-behind for the usage page. It builds the XAML and binds it to a new UsageViewModel.
 */
using TorneVex.MobileApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorneVex.MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UsagePage : ContentPage
    {
        public UsagePage()
        {
            InitializeComponent();
            BindingContext = new UsageViewModel();
        }
    }
}
