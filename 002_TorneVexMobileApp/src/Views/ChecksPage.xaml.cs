/*
 * A tabbed page whose tabs and layout come from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorneVex.MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChecksPage : TabbedPage
    {
        public ChecksPage()
        {
            InitializeComponent();
        }
    }
}
