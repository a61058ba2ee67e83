using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Core;
using Core.Helpers;
using Core.Services;
using SQLite;
using Stubs;
using Xam.Forms.Labs.Mvvm;
using Xamarin.Forms;
using Xunit;

// Xamarin.Forms keeps global state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Core.Tests
{
    /// <summary>
    /// The host's part, as a platform project does it: the platform stand-in, the services that
    /// Core asks for and a configuration pointing at the backend stand-in.
    /// </summary>
    static class Phone
    {
        /// <summary>
        /// Static field initializers run before the static constructor body, so Backend.Url is
        /// ready when TestConfig is built.
        /// </summary>
        public static readonly Backend Backend = Backend.StartAsync().GetAwaiter().GetResult();
        public static readonly List<string> Views = new(), Shared = new();
        public static readonly DeviceIds DeviceId = new();
        /// <summary>
        /// One temporary folder per run holds every database file, so connections opened with the
        /// same name see the same data.
        /// </summary>
        public static readonly string Folder = Directory.CreateTempSubdirectory("core-tests").FullName;

        static Phone()
        {
            PhonePlatform.Init();
            DependencyService.RegisterSingleton<IAnalytics>(new Analytics());
            DependencyService.RegisterSingleton<IShareService>(new ShareService());
            DependencyService.RegisterSingleton<IDeviceId>(DeviceId);
            DependencyService.RegisterSingleton<ILocalize>(new Localizer());
            DependencyService.RegisterSingleton<ISQLite>(new Database());
            DependencyService.RegisterSingleton<IPermissionService>(new Permissions());
            ViewFactory.Register<ContentPage, Vm>();
            // The TestConfig constructor assigns itself to Instance, so the new object is kept
            // without a variable.
            new TestConfig(Backend.Url);
        }

        /// <summary>
        /// Runs the set-up above once.
        /// </summary>
        public static void Init()
        {
        }

        public class DeviceIds : IDeviceId
        {
            /// <summary>
            /// Tests set Next to choose the id that GetUniqueDeviceId returns.
            /// </summary>
            public string Next;
            public string GetUniqueDeviceId() => Next;
        }

        class Analytics : IAnalytics
        {
            public void SendView(string screenName) => Views.Add(screenName);
        }

        class ShareService : IShareService
        {
            public void Share(string text) => Shared.Add(text);
        }

        class Localizer : ILocalize
        {
            public CultureInfo GetCurrentCultureInfo() => CultureInfo.InvariantCulture;
            public void SetLocale() { }
        }

        class Database : ISQLite
        {
            /// <summary>
            /// Each call opens a new connection to a file under Folder, and the callers dispose it.
            /// </summary>
            public SQLiteConnection GetConnection(string dbName = "applicationDb.db3") => new(Path.Combine(Folder, dbName));
        }

        class Permissions : IPermissionService
        {
            /// <summary>
            /// TrueForAll returns true for an empty list, and otherwise only when every requested
            /// permission is Location.
            /// </summary>
            public bool RequestPermissions(params ePermission[] permissions) => System.Array.TrueForAll(permissions, HasPermission);
            public bool HasPermission(ePermission permission) => permission == ePermission.Location;
        }
    }

    class TestConfig : BaseConfig
    {
        public TestConfig(string server)
        {
            Instance = this;
            BaseUrl = server + "/api/";
            StorageUrl = server + "/storage/";
        }

        public override string BaseKey => "Tests";

        /// <summary>
        /// Stores the value with no switching, so reading Environment gives back what was set.
        /// </summary>
        protected override void SetEnvironment(ConfigEnvironment env) => _environment = env;
    }

    class Translator : Dictionary<string, string>, ITranslate
    {
        /// <summary>
        /// Unknown keys come back as the key itself.
        /// </summary>
        public string GetLocalizedString(string key) => TryGetValue(key, out var text) ? text : key;
    }

    class Vm : CoreViewModel
    {
        /// <summary>
        /// Counters for how often each override or command ran.
        /// </summary>
        public int Closed, Refreshed, Saved;
        public bool ConsumeBack;

        public string Name
        {
            get => GetProperty<string>("Name");
            set => SetProperty("Name", value);
        }

        /// <summary>
        /// Commands are built once per member name, so every get of Save returns the same Command.
        /// </summary>
        public Command Save => GetCommand(() => Saved++);
        public Command Pick => GetCommand<string>(name => Name = name);
        /// <summary>
        /// Guarded can execute only after Name has been set.
        /// </summary>
        public Command Guarded => GetCommand(() => Saved++, () => Name != null);

        public override void HandleClose() => Closed++;
        public override void Refresh()
        {
            Refreshed++;
            // Calling the base keeps the page view that Refresh sends, as the page-view test
            // expects.
            base.Refresh();
        }
        /// <summary>
        /// Returning true tells the navigation page that the back press was handled.
        /// </summary>
        public override bool HandleBackPressed(Page page) => ConsumeBack;
        public void OpenLog() => ViewLogPage();
    }
}
