// The start: the phone's part and no more. It runs TorneVex.MobileApp.App on the phone stand-in (stubs/Phone)
// and prints each page Shell shows, until stopped. SERVICE_URL in the environment points the app at its server.
using System;
using Phone;
using Xamarin.Forms;

namespace Example
{
    static class Program
    {
        static void Main()
        {
            Handset.Run(() =>
            {
                var app = new TorneVex.MobileApp.App();
                Watch(app.MainPage);
                app.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == nameof(Application.MainPage))
                        Watch(app.MainPage);
                };
                return app;
            });
        }

        static void Watch(Page mainPage)
        {
            if (mainPage is Shell shell)
                shell.Navigated += (sender, e) =>
                {
                    var page = shell.CurrentPage;
                    Console.WriteLine($"page: {page?.GetType().Name} \"{page?.Title}\" ({e.Current?.Location})");
                };
        }
    }
}
