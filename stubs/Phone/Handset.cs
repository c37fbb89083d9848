// Stands in for the phone that runs a Xamarin.Forms app (on Android: Forms.Init, the activity that loads the
// Application, and the renderers that show its pages). It sets Device.PlatformServices and the system
// resources, creates the Application, sends its start, shows its MainPage (Shell content is created as a
// renderer would) and pumps the main thread. Nothing is rendered: the pages live as an element tree.
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    public static class Handset
    {
        static readonly object gate = new object();
        static MainThread main;

        // Starts the app on the calling thread, which becomes the main thread, and runs until the app quits.
        public static void Run(Func<Application> createApp)
        {
            lock (gate)
            {
                if (main != null)
                    throw new InvalidOperationException("The phone runs already.");
                main = Boot();
            }
            main.Post(async () => await Launch(createApp));
            main.Loop();
        }

        // Starts the app on the phone's own main thread (made on first use) and returns it once it has started.
        // A second start replaces the app that runs, as a fresh launch does.
        public static Task<Application> Start(Func<Application> createApp)
        {
            lock (gate)
            {
                if (main == null)
                {
                    var booted = Boot();
                    var thread = new System.Threading.Thread(booted.Loop) { IsBackground = true, Name = "phone main" };
                    thread.Start();
                    main = booted;
                }
            }
            return InvokeAsync(() => Launch(createApp));
        }

        static MainThread Boot()
        {
            var thread = new MainThread();
            Device.PlatformServices = new PhoneServices(thread);
            Device.Info = new PhoneScreen();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            return thread;
        }

        static async Task<Application> Launch(Func<Application> createApp)
        {
            var old = Application.Current;
            if (old != null)
            {
                // A fresh launch: the old app's popups, pages and message subscriptions are gone.
                while (PopupNavigation.Instance.PopupStack.Count > 0)
                    await PopupNavigation.Instance.PopAsync(false);
                old.PropertyChanging -= OnMainPageChanging;
                old.PropertyChanged -= OnMainPageChanged;
                Hide(old.MainPage);
                old.PageAppearing -= OnPageAppearing;
                old.PageDisappearing -= OnPageDisappearing;
                typeof(MessagingCenter).GetMethod("ClearSubscribers", BindingFlags.NonPublic | BindingFlags.Static)
                    .Invoke(null, null);
            }
            var app = createApp();
            Application.Current = app;
            app.PropertyChanging += OnMainPageChanging;
            app.PropertyChanged += OnMainPageChanged;
            app.PageAppearing += OnPageAppearing;
            app.PageDisappearing += OnPageDisappearing;
            app.SendStart();
            Show(app.MainPage);
            return app;
        }

        static void OnMainPageChanging(object sender, PropertyChangingEventArgs e)
        {
            if (e.PropertyName == nameof(Application.MainPage))
                Hide(((Application)sender).MainPage);
        }

        static void OnMainPageChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Application.MainPage))
                Show(((Application)sender).MainPage);
        }

        static void Show(Page page)
        {
            if (page is Shell shell)
            {
                shell.PropertyChanged += OnShellStateChanged;
                CreateShellContent(shell);
            }
            page?.SendAppearing();
        }

        static void Hide(Page page)
        {
            if (page is Shell shell)
                shell.PropertyChanged -= OnShellStateChanged;
            page?.SendDisappearing();
        }

        // As the TabbedPage's renderer does while the TabbedPage is shown, the inner page the user leaves disappears
        // and the one tapped appears (the TabbedPage passes its own appearing on to its current page).
        static void OnPageAppearing(object sender, Page page)
        {
            if (page is TabbedPage tabs)
            {
                tabs.PropertyChanging += OnInnerTabChanging;
                tabs.PropertyChanged += OnInnerTabChanged;
            }
        }

        static void OnPageDisappearing(object sender, Page page)
        {
            if (page is TabbedPage tabs)
            {
                tabs.PropertyChanging -= OnInnerTabChanging;
                tabs.PropertyChanged -= OnInnerTabChanged;
            }
        }

        static void OnInnerTabChanging(object sender, PropertyChangingEventArgs e)
        {
            if (e.PropertyName == nameof(TabbedPage.CurrentPage))
                ((TabbedPage)sender).CurrentPage?.SendDisappearing();
        }

        static void OnInnerTabChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(TabbedPage.CurrentPage))
                ((TabbedPage)sender).CurrentPage?.SendAppearing();
        }

        // As Shell's renderer does, the content of the item Shell now shows is made when it is first shown
        // (Shell raises Navigated once that content has appeared).
        static void OnShellStateChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Shell.CurrentState))
                main.Post(() => CreateShellContent((Shell)sender));
        }

        static void CreateShellContent(Shell shell)
        {
            if (shell.CurrentItem?.CurrentItem?.CurrentItem is IShellContentController content)
                content.GetOrCreateContent();
        }

        // The page the user sees: the top popup, else the page Shell (or the main page) shows.
        public static Page CurrentPage
        {
            get
            {
                var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
                if (popup != null)
                    return popup;
                var page = Application.Current?.MainPage;
                if (page is Shell shell)
                    return shell.CurrentPage;
                var modal = page?.Navigation.ModalStack.LastOrDefault();
                if (modal != null)
                    return modal;
                return page is NavigationPage navigation ? navigation.CurrentPage : page;
            }
        }

        public static Task<T> InvokeAsync<T>(Func<T> function) => InvokeAsync(() => Task.FromResult(function()));

        public static Task InvokeAsync(Func<Task> function) => InvokeAsync(async () => { await function(); return true; });

        // Runs the function on the main thread; its awaits continue there too.
        public static Task<T> InvokeAsync<T>(Func<Task<T>> function)
        {
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Main.Post(async () =>
            {
                try { done.SetResult(await function()); }
                catch (Exception e) { done.SetException(e); }
            });
            return done.Task;
        }

        // Lets the main thread work until the condition (read on the main thread) holds. It fails when the
        // time is up or when an exception reached the main thread meanwhile.
        public static async Task WaitUntil(Func<bool> condition, TimeSpan? timeout = null)
        {
            var end = DateTime.UtcNow + (timeout ?? TimeSpan.FromSeconds(15));
            while (true)
            {
                var crashes = Main.TakeCrashes();
                if (crashes.Count > 0)
                    throw new AggregateException("The app failed on the main thread.", crashes);
                if (await InvokeAsync(condition))
                    return;
                if (DateTime.UtcNow > end)
                {
                    var page = await InvokeAsync(() => CurrentPage);
                    throw new TimeoutException("The condition did not hold in time; the phone shows " +
                        (page == null ? "no page" : page.GetType().Name + " \"" + page.Title + "\""));
                }
                await Task.Delay(20);
            }
        }

        static MainThread Main => main ?? throw new InvalidOperationException("The phone has not started.");
    }
}
