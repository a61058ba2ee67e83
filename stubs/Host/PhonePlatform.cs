// Stand-in for the phone platform (no Xamarin.Forms platform runs here): the smallest host that
// lets Xamarin.Forms run in a console program and in tests. Main-thread calls run at once,
// OpenUri is recorded, sizes are measured plainly, and alerts and action sheets are answered with
// the button that Press names, as a person pressing it would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Stubs
{
    public static class PhonePlatform
    {
        static readonly object subscriber = new object();
        static bool started;

        public static List<Uri> OpenedUris { get; } = new List<Uri>();

        /// <summary>
        /// The texts of the last alert or action sheet: its title, an alert's message, then its buttons.
        /// </summary>
        public static List<string> Shown { get; } = new List<string>();

        /// <summary>
        /// The text of the button pressed on the next alerts and action sheets; null presses cancel.
        /// </summary>
        public static string Press { get; set; }

        /// <summary>
        /// Sets up Xamarin.Forms, as a platform project's start does; later calls do nothing.
        /// </summary>
        public static void Init()
        {
            if (started)
                return;
            started = true;
            Device.PlatformServices = new Services();
            DependencyService.Register<ISystemResourcesProvider, Resources>();
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, (page, alert) =>
            {
                Show(alert.Title, alert.Message, alert.Accept, alert.Cancel);
                alert.SetResult(Press != null && Press == alert.Accept);
            });
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName, (page, sheet) =>
            {
                Show(sheet.Title, sheet.Cancel, sheet.Destruction);
                Shown.AddRange(sheet.Buttons);
                sheet.SetResult(Press ?? sheet.Cancel);
            });
        }

        /// <summary>
        /// Shows mainPage as the main page of a new Application, with the platform enabled on it.
        /// </summary>
        public static Application Start(Page mainPage)
        {
            Init();
            var app = new Application();
            app.MainPage = mainPage;
            typeof(VisualElement).GetProperty("IsPlatformEnabled").SetValue(mainPage, true);
            return app;
        }

        static void Show(params string[] texts)
        {
            Shown.Clear();
            Shown.AddRange(texts);
        }

        class Resources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        class Services : IPlatformServices
        {
            public bool IsInvokeRequired => false;
            public string RuntimePlatform => "Stub";
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action) => action();
            public Ticker CreateTicker() => new StubTicker();
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));
            public string GetMD5Hash(string input) => GetHash(input);
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
            public Color GetNamedColor(string name) => Color.Default;
            public void OpenUriAction(Uri uri) => OpenedUris.Add(uri);
            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => { if (!callback()) timer.Dispose(); }, null, interval, interval);
            }
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new System.Net.Http.HttpClient().GetStreamAsync(uri, cancellationToken);
            public IIsolatedStorageFile GetUserStoreForApplication() => new AppStore();
            public void QuitApplication() { }
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(Math.Min(widthConstraint, 100), Math.Min(heightConstraint, 20)));
        }

        /// <summary>
        /// The app's own storage, in a folder of the temp directory.
        /// </summary>
        class AppStore : IIsolatedStorageFile
        {
            static readonly string root = Directory.CreateTempSubdirectory("phone-store").FullName;

            static string Full(string path) => Path.Combine(root, path);
            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult<DateTimeOffset>(File.GetLastWriteTimeUtc(Full(path)));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }

        class StubTicker : Ticker
        {
            protected override void EnableTimer() { }
            protected override void DisableTimer() { }
        }
    }
}
