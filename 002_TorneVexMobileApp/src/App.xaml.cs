using TorneVex.MobileApp.Services;
using TorneVex.MobileApp.Util;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]
// The icons are FontAwesome code points drawn with these aliases. The font files are not in this
// project; where they are missing the platform falls back to its default font.
[assembly: ExportFont("fa-solid-900.otf", Alias = FontAwesome.FontAwesomeFonts.Solid)]
[assembly: ExportFont("fa-regular-400.otf", Alias = FontAwesome.FontAwesomeFonts.Regular)]

namespace TorneVex.MobileApp
{
    public partial class App : Application
    {
        /// <summary>
        /// The themes IAppTheme.SetAppTheme can apply.
        /// </summary>
        public enum Theme { Light, Dark }

        public App()
        {
            InitializeComponent();

            DependencyService.Register<ICredentials, Credentials>();
            DependencyService.Register<IFileService, FileService>();

            MainPage = new AppShell();
        }
    }
}
