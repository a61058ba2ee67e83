using System;
using System.Linq;
using Core.Logging;
using Core.Models;
using Core.Services;
using Core.Views;
using Stubs;
using Xam.Forms.Labs.Mvvm;
using Xamarin.Forms;
using Xunit;

namespace Core.Tests
{
    public class LoggingTests
    {
        public LoggingTests() => Phone.Init();

        [Fact]
        public void EntriesReachTheLogsTableWithTheirLevelAndOldOnesAreDropped()
        {
            Logger.Write("written");
            // This row goes straight into the table with a Time eleven days back, stored through
            // ToBinary in the same form the entry keeps.
            using (var db = DependencyService.Get<ISQLite>().GetConnection())
                db.Insert(new LogEntry("stale") { Time = DateTime.Now.AddDays(-11).ToBinary() });
            Logger.Trace("traced", "Tag");
            try
            {
                throw new InvalidOperationException("boom");
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, "Op");
            }

            using (var db = DependencyService.Get<ISQLite>().GetConnection())
            {
                var rows = db.Table<LogEntry>().ToList();
                // The stale row is expected to be gone after the later writes, while the fresh
                // entries remain.
                Assert.DoesNotContain(rows, e => e.Message == "stale");
                Assert.Contains(rows, e => e.Message == "written" && e.logLevel == LogLevelEnum.Info);
                // Trace puts the tag and a colon before the message and logs at Debug.
                Assert.Contains(rows, e => e.Message == "Tag: traced" && e.logLevel == LogLevelEnum.Debug);
                var error = rows.Single(e => e.Message == "Op: boom");
                Assert.Equal(LogLevelEnum.Error, error.logLevel);
                // Additional carries the stack trace, so it names this test method.
                Assert.Contains(nameof(EntriesReachTheLogsTableWithTheirLevelAndOldOnesAreDropped), error.Additional);
            }
        }

        [Fact]
        public void LoggingPageShowsOneLabelPerEntry()
        {
            var page = new LoggingPage();

            var labels = ((StackLayout)((ScrollView)page.Content).Content).Children.Cast<Label>().Select(l => l.Text);
            // The labels must match Logger.Logs one for one and in order, with the last one ending
            // in a fixed marker line.
            Assert.Equal(Logger.Logs, labels);
            Assert.EndsWith("-----------123----------", labels.Last());
        }

        [Fact]
        public void ViewLogPageOpensTheViewerWhoseButtonsShareClearAndClose()
        {
            // CreatePage uses the ContentPage-to-Vm mapping registered in Phone, so home's
            // BindingContext is a Vm.
            var home = ViewFactory.CreatePage<Vm>();
            var app = PhonePlatform.Start(new ExtendedNavigationPage(home));
            Logger.Write("for the viewer");

            ((Vm)home.BindingContext).OpenLog();

            var viewer = Assert.IsType<LogViewer>(app.MainPage.Navigation.ModalStack.Single());
            var logs = Assert.IsType<LoggingPageViewModel>(viewer.BindingContext);
            var grid = (Grid)viewer.Content;
            // Buttons are keyed by their text, so the lookups below fail if a caption changes.
            var buttons = ((StackLayout)grid.Children[1]).Children.Cast<Button>().ToDictionary(b => b.Text);
            // Grid children 0, 1 and 4 are taken as the close button, the button row and the list.
            var list = (ExtendedListView)grid.Children[4];
            Assert.Same(logs.LogData, list.ItemsSource);
            // Building a cell from the template and giving it the first entry checks the two label
            // bindings without rendering anything.
            var cell = (ExtendedViewCell)list.ItemTemplate.CreateContent();
            cell.BindingContext = logs.LogData.First();
            Assert.Equal(new[] { logs.LogData.First().DisplayCreated, "for the viewer" }, ((StackLayout)cell.View).Children.Cast<Label>().Select(l => l.Text));
            Assert.False(cell.CanSelect);
            Assert.Equal(Logger.Entries.Count, logs.LogData.Count);

            // Shared is cleared first because other tests share through the same stub.
            Phone.Shared.Clear();
            buttons["Share"].Command.Execute(null);
            // The shared text is expected to hold the level followed by the message.
            Assert.Contains("Info for the viewer", Phone.Shared.Single());

            buttons["Clear"].Command.Execute(null);
            Assert.Empty(logs.LogData);
            Assert.Empty(Logger.Entries);

            ((Button)grid.Children[0]).Command.Execute(null);
            // The close button must pop the viewer off the modal stack.
            Assert.Empty(app.MainPage.Navigation.ModalStack);
        }
    }
}
