using TorneVex.MobileApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorneVex.MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingPage : ContentPage
    {
        private readonly LoadingViewModel viewModel;

        public LoadingPage()
        {
            InitializeComponent();
            BindingContext = viewModel = new LoadingViewModel();
        }

        /// <summary>
        /// The first page Shell shows: it restores a saved session or moves on to the login page.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            viewModel.LoadCommand.Execute(null);
        }
    }
}
