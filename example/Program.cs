// The host's part, as a phone app's platform project and App class do it, then a short tour of Core.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Core;
using Core.Logging;
using Core.Services;
using Core.Views;
using SQLite;
using Stubs;
using Xam.Forms.Labs.Mvvm;
using Xamarin.Forms;

// The backend listens on a free local port; await using stops it when the program ends.
await using var backend = await Backend.StartAsync();
Console.WriteLine($"backend: {backend.Url}");

PhonePlatform.Init();
// Holds the SQLite database file, so each run starts with an empty log.
var dataFolder = Directory.CreateTempSubdirectory("core-example").FullName;
DependencyService.RegisterSingleton<IDeviceId>(new DeviceId());
DependencyService.RegisterSingleton<ILocalize>(new Localizer());
DependencyService.RegisterSingleton<IAnalytics>(new Analytics());
// Logger looks up ISQLite on its first write and stores nothing until it is found, so registration
// must come before Logger.Write.
DependencyService.RegisterSingleton<ISQLite>(new Database(dataFolder));
DependencyService.RegisterSingleton<IShareService>(new ShareService());

// The constructor makes itself BaseConfig.Instance, so the new object needs no variable.
new ExampleConfig(backend.Url);
AppVersion.SetVersion("1.2.3", 45);
Console.WriteLine($"version: {AppVersion.GetVersion()}, base url: {BaseConfig.Instance.BaseUrl}");

// CreatePage looks the page type up by view model type, so an unregistered view model would throw
// KeyNotFoundException there.
ViewFactory.Register<ContentPage, HomeViewModel>();
var home = ViewFactory.CreatePage<HomeViewModel>();
var app = PhonePlatform.Start(new ExtendedNavigationPage(home));
Console.WriteLine($"main page: {app.MainPage.GetType().Name} showing {home.BindingContext.GetType().Name}");

var api = new ApiClient();
Console.WriteLine($"device id: {api.DeviceId}");
var posted = await api.PostAsync<Note>("notes/1", new Note { Text = "Hello from Core" });
var fetched = await api.GetAsync<Note>("notes/1");
Console.WriteLine($"REST: POST {(int)posted.StatusCode}, GET {(int)fetched.StatusCode} -> \"{fetched.Data?.Text}\"");
// Nothing was stored at notes/2, so the backend answers 404 with "not found: " and the path as the
// body, which ends up in APIException.Content.
var missing = await api.GetAsync<Note>("notes/2");
Console.WriteLine($"REST: GET missing -> {(int)missing.StatusCode}, Success {missing.Success}, body \"{missing.APIException?.Content}\"");

Logger.Write("example started");
// With the tag the stored message reads "Example: a debug line" at Debug level; Logs is oldest
// first, so Last() returns it.
Logger.Trace("a debug line", "Example");
Console.WriteLine($"log: {Logger.Logs.Count} lines, the last: {Logger.Logs.Last()}");

((HomeViewModel)home.BindingContext).ShowLog();
// The log viewer was pushed modally, so it is the last page on the modal stack.
var viewer = (LogViewer)app.MainPage.Navigation.ModalStack.Last();
var logs = (LoggingPageViewModel)viewer.BindingContext;
// LogData holds the entries reversed, so First() is the newest, the trace line.
Console.WriteLine($"log viewer: {viewer.Title}, {logs.LogData.Count} entries, newest: {logs.LogData.First().DisplayCreated} {logs.LogData.First().Message}");
// Joins Logger.Logs with newlines and hands the text to the registered ShareService.
logs.CopyCommand.Execute(null);
logs.CloseCommand.Execute(null);
Console.WriteLine($"log viewer closed: {app.MainPage.Navigation.ModalStack.Count} modal pages left");

class Note
{
    public string Text { get; set; }
}

class ExampleConfig : BaseConfig
{
    readonly string server;

    public ExampleConfig(string server)
    {
        this.server = server;
        Instance = this;
        Environment = ConfigEnvironment.Development;
    }

    public override string BaseKey => "Example";

    protected override void SetEnvironment(ConfigEnvironment env)
    {
        _environment = env;
        BaseUrl = $"{server}/{env.ToString().ToLowerInvariant()}/api/";
        StorageUrl = $"{server}/storage/";
    }
}

class HomeViewModel : CoreViewModel
{
    public HomeViewModel()
    {
        Title = "Home";
    }

    /// <summary>
    /// Lets code outside the view model open the log viewer.
    /// </summary>
    public void ShowLog() => ViewLogPage();
}

class DeviceId : IDeviceId
{
    public string GetUniqueDeviceId() => Environment.MachineName;
}

class Localizer : ILocalize
{
    public CultureInfo GetCurrentCultureInfo() => CultureInfo.CurrentUICulture;
    public void SetLocale() { }
}

class Analytics : IAnalytics
{
    public void SendView(string screenName) => Console.WriteLine($"analytics: view {screenName}");
}

/// <summary>
/// Each GetConnection call opens a new connection to a file in the given folder.
/// </summary>
class Database(string folder) : ISQLite
{
    public SQLiteConnection GetConnection(string dbName = "applicationDb.db3") => new(Path.Combine(folder, dbName));
}

class ShareService : IShareService
{
    /// <summary>
    /// Counts lines by splitting on '\n', which also holds for "\r\n" line ends.
    /// </summary>
    public void Share(string text) => Console.WriteLine($"share: {text.Split('\n').Length} lines handed to the platform");
}
