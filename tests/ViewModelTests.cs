using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using System.Threading.Tasks;
using Stubs;
using Xam.Forms.Labs.Mvvm;
using Xamarin.Forms;
using Xunit;

namespace Core.Tests
{
    public class ViewModelTests
    {
        public ViewModelTests() => Phone.Init();

        class Strings : ResourceManager
        {
            /// <summary>
            /// Only "Yes" and "farewell" resolve here; returning null for any other name lets the
            /// lookup fall through.
            /// </summary>
            public override string GetString(string name, CultureInfo culture) => name == "Yes" ? "Yep" : name == "farewell" ? "Bye" : null;
        }

        [Fact]
        public void KeysResolveThroughTheTranslatorThenAddedManagersThenCommonStrings()
        {
            // Lookup runs through the translator first, then the added resource managers, then the
            // built-in common strings, and finally falls back to the key itself.
            CoreViewModel.SetTranslator(new Translator { ["greeting"] = "Hi" });
            TranslateCommon.AddResourceManager(new Strings());

            Assert.Equal("Hi", CoreViewModel.L("greeting"));
            Assert.Equal("Bye", CoreViewModel.L("farewell"));
            // "Yes" is missing from this translator, so it comes from Strings as "Yep".
            Assert.Equal("Yep", CoreViewModel.L("Yes"));
            // "cancel" is in neither the translator nor Strings, so the common strings supply
            // "Cancel".
            Assert.Equal("Cancel", CoreViewModel.L("cancel"));
            Assert.Equal("no.such.key", CoreViewModel.L("no.such.key"));
            Assert.Equal("OK", Localize.GetString(TranslateCommon.ResourceId, "alertOK"));
        }

        [Fact]
        public async Task DialogsShowTranslatedTextsAndGiveBackThePressedAnswer()
        {
            CoreViewModel.SetTranslator(new Translator { ["title"] = "Titre", ["Yes"] = "Oui", ["one"] = "Un" });
            PhonePlatform.Start(new ContentPage());

            PhonePlatform.Press = "Oui";
            Assert.True(await CoreViewModel.DisplayYesNoQuestion("title", "body"));
            Assert.Equal(new[] { "Titre", "body", "Oui", "No" }, PhonePlatform.Shown);

            PhonePlatform.Press = "Un";
            // The tapped translated text maps back to its key "one", untranslated "two" is shown
            // as is, and the null destruction button stays null.
            Assert.Equal("one", await CoreViewModel.DisplayActions("title", "cancel", null, "one", "two"));
            Assert.Equal(new[] { "Titre", "Cancel", null, "Un", "two" }, PhonePlatform.Shown);

            // With no press, the action sheet returns the cancel key and the prompt returns false.
            PhonePlatform.Press = null;
            Assert.Equal("cancel", await CoreViewModel.DisplayActions("title", "cancel", null, "one"));
            Assert.False(await CoreViewModel.DisplayAlertPrompt("title", "body"));
            // skipTranslate shows the title and body as given, with no cancel button and the OK
            // button left as the key alertOK.
            await CoreViewModel.DisplayAlert("title", "body", skipTranslate: true);
            Assert.Equal(new[] { "title", "body", null, "alertOK" }, PhonePlatform.Shown);
        }

        [Fact]
        public void PropertyStoreRaisesOnlyForChangesAfterTheFirstSet()
        {
            var vm = new Vm();
            var raised = new List<string>();
            vm.PropertyChanged += (sender, e) => raised.Add(e.PropertyName);

            // The first set of Name raises nothing, a repeat of the same value raises nothing, and
            // the change to "b" raises. Title raises on its first set but not on the repeat, and
            // setting Name to null counts as a change.
            vm.Name = "a";
            vm.Name = "a";
            vm.Name = "b";
            vm.Title = "T";
            vm.Title = "T";
            Assert.Equal("b", vm.Name);
            vm.Name = null;

            Assert.Null(vm.Name);
            Assert.Equal(new[] { "Name", "Title", "Name" }, raised);
        }

        [Fact]
        public void CommandsAreBuiltOncePerMemberName()
        {
            var vm = new Vm();
            Assert.Same(vm.Save, vm.Save);
            vm.Save.Execute(null);
            // Save ran once, and Guarded cannot execute until Pick sets Name.
            Assert.False(vm.Guarded.CanExecute(null));
            vm.Pick.Execute("picked");
            Assert.True(vm.Guarded.CanExecute(null));
            Assert.Equal(("picked", 1), (vm.Name, vm.Saved));
        }

        [Fact]
        public void PageViewsAreSentOnInitPageAndRefreshAndUiActionsRun()
        {
            Phone.Views.Clear();
            var vm = new Vm();
            // InitPage sends the class name while Title is unset, and Refresh then sends the
            // title.
            vm.InitPage();
            vm.Title = "Home";
            vm.Refresh();
            var ran = false;
            vm.RunOnUIThread(() => ran = true);

            Assert.Equal(new[] { "Vm", "Home" }, Phone.Views);
            Assert.True(ran);
        }

        [Fact]
        public async Task PoppingAPageClosesItsViewModelAndRefreshesTheOneBelow()
        {
            var root = ViewFactory.CreatePage<Vm>();
            var top = ViewFactory.CreatePage<Vm>();
            var navigation = new ExtendedNavigationPage(root);
            PhonePlatform.Start(navigation);
            await navigation.PushAsync(top);

            // Popping calls HandleClose on the popped page's view model and Refresh on the one now
            // shown, never the other way round.
            await navigation.PopAsync();

            Assert.Equal((1, 0), (((Vm)top.BindingContext).Closed, ((Vm)top.BindingContext).Refreshed));
            Assert.Equal((0, 1), (((Vm)root.BindingContext).Closed, ((Vm)root.BindingContext).Refreshed));
        }

        [Fact]
        public async Task HandleBackPressedTrueConsumesTheBackPress()
        {
            var top = ViewFactory.CreatePage<Vm>();
            var navigation = new ExtendedNavigationPage(ViewFactory.CreatePage<Vm>());
            PhonePlatform.Start(navigation);
            await navigation.PushAsync(top);

            ((Vm)top.BindingContext).ConsumeBack = true;
            // A consuming view model makes SendBackButtonPressed return true and keeps the top
            // page.
            Assert.True(navigation.SendBackButtonPressed());
            Assert.Same(top, navigation.CurrentPage);

            ((Vm)top.BindingContext).ConsumeBack = false;
            // When the press is not consumed, it pops the top page.
            navigation.SendBackButtonPressed();
            Assert.NotSame(top, navigation.CurrentPage);
        }
    }
}
