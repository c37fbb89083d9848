/*
 * Hosts a tabbed page whose content is defined in its XAML, compiled at build time; the
 * constructor only loads that layout through InitializeComponent.
 */
using TorneVex.MobileApp.ViewModels;
using TorneVex.MobileApp.Views;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

using TabbedPage = Xamarin.Forms.TabbedPage;

namespace TorneVex.MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForwardingPage : TabbedPage
    {
        ForwardingViewModel viewModel;

        public ForwardingPage()
        {
            InitializeComponent();
        }
    }
}
