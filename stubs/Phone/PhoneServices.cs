// Stands in for the phone's part of Xamarin.Forms (what Forms.Init sets up on an Android phone): the platform
// services (runtime platform, main thread, timers, named sizes, app storage), the screen, the animation ticker
// and the system resources. Nothing is rendered.
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    sealed class PhoneServices : IPlatformServices
    {
        static readonly HttpClient http = new HttpClient();
        readonly MainThread main;

        public PhoneServices(MainThread main) => this.main = main;

        public bool IsInvokeRequired => !main.IsCurrent;

        /// <summary>
        /// Always Light here, whereas on Android the theme follows the system's night mode.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => main.Post(action);

        public Ticker CreateTicker() => new PhoneTicker(main);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input)
        {
            using (var md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(input))).Replace("-", "").ToLowerInvariant();
        }

        public string GetMD5Hash(string input) => GetHash(input);

        // Android's sizes, in scaled pixels.
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                default: return targetElementType == typeof(Button) ? 14 : 16;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
            http.GetStreamAsync(uri, cancellationToken);

        public IIsolatedStorageFile GetUserStoreForApplication() => new AppStorage();

        /// <summary>
        /// Only logs the URI; on Android it starts an activity that opens it.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.WriteLine("phone: open " + uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback) => main.StartTimer(interval, callback);

        public void QuitApplication() => main.Quit();

        // Nothing is drawn, so nothing native takes room.
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(Size.Zero);
    }

    // Drives animations from a main-thread timer, about 60 times a second while any runs.
    sealed class PhoneTicker : Ticker
    {
        readonly MainThread main;
        int generation;

        public PhoneTicker(MainThread main) => this.main = main;

        protected override void EnableTimer()
        {
            int mine = ++generation;
            main.StartTimer(TimeSpan.FromMilliseconds(16), () =>
            {
                if (mine != generation)
                    return false;
                SendSignals();
                return mine == generation;
            });
        }

        protected override void DisableTimer() => generation++;
    }

    // A phone screen of 1080 x 2340 pixels.
    sealed class PhoneScreen : DeviceInfo
    {
        /// <summary>
        /// Fixed sizes, unlike Android, where they come from the display's metrics.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 2340);

        public override Size ScaledScreenSize => new Size(1080 / ScalingFactor, 2340 / ScalingFactor);

        public override double ScalingFactor => 2.75;
    }

    // The platform's own styles: none are used by the app.
    sealed class SystemResources : ISystemResourcesProvider
    {
        /// <summary>
        /// An empty dictionary, whereas Android's provider fills it with the Device.Styles text
        /// styles.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    // The app's private storage, a folder under the user's local data.
    sealed class AppStorage : IIsolatedStorageFile
    {
        static readonly string root = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "phone-app-storage");

        static string Full(string path) => Path.Combine(root, path);

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(Full(path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) =>
            Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) =>
            OpenFileAsync(path, mode, access, FileShare.Read);

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
            Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }
}
