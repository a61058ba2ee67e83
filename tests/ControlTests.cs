/*
 * Exercises the custom views and value converters, with each test first running the shared host
 * set-up through Phone.Init. One test parses XAML using the Core namespaces to show that each
 * control's bindable properties can be set from markup. The others drive single controls in code:
 * list selection and renderer hooks, pressed-state opacity, table header and footer layout, phone
 * number formatting and the converters.
 */
using System;
using System.Globalization;
using System.Linq;
using Core.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xunit;

namespace Core.Tests
{
    public class ControlTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so the constructor forces the static host
        /// set-up before any control is created.
        /// </summary>
        public ControlTests() => Phone.Init();

        [Fact]
        public void ControlsLoadFromXaml()
        {
            var page = new ContentPage().LoadFromXaml(@"
<ContentPage xmlns='http://xamarin.com/schemas/2014/forms' xmlns:v='clr-namespace:Core.Views;assembly=Core' xmlns:c='clr-namespace:Core;assembly=Core'>
  <v:ExtendedStackLayout PressedStateEnabled='True' CornerRadius='4'>
    <v:ExtendedSearchBar IsNumeric='True' />
    <v:Line DrawTop='True' Thickness='2' />
    <v:Separator />
    <v:StatusBarCoverView />
    <v:ExtendedListView DisableScroll='True' />
    <c:ExtendedTableView>
      <TableRoot><TableSection><c:ExtendedSwitchCell TextColor='Red' /></TableSection></TableRoot>
    </c:ExtendedTableView>
  </v:ExtendedStackLayout>
</ContentPage>");

            var stack = (ExtendedStackLayout)page.Content;
            // Tuples compare element by element, so one assertion checks both parsed attributes,
            // with CornerRadius='4' arriving as 4.
            Assert.Equal((true, 4), (stack.PressedStateEnabled, stack.CornerRadius));
            Assert.True(((ExtendedSearchBar)stack.Children[0]).IsNumeric);
            // DrawLeft is not set in the markup, so its default of false is checked alongside the
            // two parsed values, and Thickness='2' becomes a uniform Thickness.
            Assert.Equal((true, false, new Thickness(2)), (((Line)stack.Children[1]).DrawTop, ((Line)stack.Children[1]).DrawLeft, ((Line)stack.Children[1]).Thickness));
            // Index 4 skips Separator and StatusBarCoverView at 2 and 3, which are only checked to
            // load.
            Assert.True(((ExtendedListView)stack.Children[4]).DisableScroll);
            Assert.Equal(Color.Red, ((ExtendedSwitchCell)((ExtendedTableView)stack.Children[5]).Root[0][0]).TextColor);
            Assert.Equal(Color.Transparent, new ExtendedTabbedPage().SelectedBackgroundColor);
        }

        [Fact]
        public void ListDropsTheSelectionWhenDisabledOrColouredAndHandsOnItsHooks()
        {
            var list = new ExtendedListView { ItemsSource = new[] { "a", "b" } };
            list.SelectedItem = "a";
            Assert.Equal("a", list.SelectedItem);
            // Once DisableSelection is on, setting SelectedItem to "b" leaves it null rather than
            // keeping "a".
            list.DisableSelection = true;
            list.SelectedItem = "b";
            Assert.Null(list.SelectedItem);
            // A SelectedColor on its own also drops the selection, even when SelectedItem is set
            // in the same initializer.
            var coloured = new ExtendedListView { ItemsSource = new[] { "a" }, SelectedColor = Color.Red, SelectedItem = "a" };
            Assert.Null(coloured.SelectedItem);

            // These calls come before any hook is assigned: they must not throw and must not be
            // replayed later, so the calls string only records the second pair.
            list.MoveItem(0, 1, 0, 2);
            list.Updating(true);
            var calls = "";
            list.RendererMoveItem = (fromSection, fromRow, toSection, toRow) => calls += $"move {fromSection}{fromRow}{toSection}{toRow};";
            list.RendererUpdating = updating => calls += $"updating {updating}";
            list.MoveItem(0, 1, 0, 2);
            list.Updating(true);
            // Arguments are joined without separators, so "0102" means from section 0 row 1 to
            // section 0 row 2.
            Assert.Equal("move 0102;updating True", calls);
        }

        [Fact]
        public void StackLayoutDimsOnTouchOnlyWhenEnabledWithPressedState()
        {
            var stack = new ExtendedStackLayout();
            // Without PressedStateEnabled, a touch leaves the opacity at 1.
            stack.OnTouchStart();
            Assert.Equal(1, stack.Opacity);
            stack.PressedStateEnabled = true;
            stack.OnTouchStart();
            Assert.Equal(0.5, stack.Opacity);
            stack.IsEnabled = false;
            // While the layout is disabled, touch end does not restore the opacity, so it stays at
            // 0.5 until a touch end arrives while enabled.
            stack.OnTouchEnd();
            Assert.Equal(0.5, stack.Opacity);
            stack.IsEnabled = true;
            stack.OnTouchEnd();
            Assert.Equal(1, stack.Opacity);
        }

        [Fact]
        public void TableLaysOutHeaderAndFooterAtFullWidthAndTheirHeight()
        {
            var table = new ExtendedTableView { Header = new BoxView { HeightRequest = 30 }, Footer = new BoxView { HeightRequest = 12 } };

            // With a 320 by 480 layout, header and footer are expected at the origin, 320 wide and
            // as tall as their HeightRequest.
            table.Layout(new Rectangle(0, 0, 320, 480));

            Assert.Same(table, table.Header.Parent);
            Assert.Equal(new Rectangle(0, 0, 320, 30), table.Header.Bounds);
            Assert.Equal(new Rectangle(0, 0, 320, 12), table.Footer.Bounds);
        }

        [Fact]
        public void PhoneNumbersAreFormattedByDigitCount()
        {
            // The expected text depends on how many digits remain once other characters are
            // stripped. Seven digits give 555-1234, eight give (555) 123-45, and eleven starting
            // with 1 drop the 1. Eleven starting with any other digit keep it as a + prefix, and
            // the five digits 12345 come back as 2345.
            Assert.Equal("555-1234", PhoneNumberConverter.PhoneNumber("555 1234"));
            Assert.Equal("(555) 123-45", PhoneNumberConverter.PhoneNumber("5551 2345"));
            Assert.Equal("(555) 123-4567", PhoneNumberConverter.PhoneNumber("1 (555) 123-4567"));
            Assert.Equal("+2 (555) 123-4567", PhoneNumberConverter.PhoneNumber("2-555-123-4567"));
            Assert.Equal("2345", PhoneNumberConverter.PhoneNumber("12-345"));
            // Null passed through Convert becomes an empty string.
            Assert.Equal("", new PhoneNumberConverter().Convert(null, typeof(string), null, CultureInfo.InvariantCulture));
        }

        [Fact]
        public void ConvertersFollowTheirComments()
        {
            var visibility = new VisibilityConverter();
            // Zero and false map to false, while a nonzero number, null and a non-empty string all
            // map to true.
            Assert.Equal(new object[] { false, true, false, true, true },
                new object[] { 0, 3, false, null, "text" }.Select(v => visibility.Convert(v, typeof(bool), null, CultureInfo.InvariantCulture)));

            var invert = new InvertBoolenConverter();
            Assert.Equal(false, invert.Convert(true, typeof(bool), null, CultureInfo.InvariantCulture));
            // A value that is not a bool passes through unchanged.
            Assert.Equal("text", invert.Convert("text", typeof(bool), null, CultureInfo.InvariantCulture));
            Assert.Equal(true, invert.ConvertBack(true, typeof(bool), null, CultureInfo.InvariantCulture));

            var images = new ImageSourceConverter();
            // A string with a non-file scheme becomes a UriImageSource, while plain names and file
            // URIs become FileImageSource with the text kept as given.
            Assert.Equal(new Uri("https://example.com/a.png"), ((UriImageSource)images.ConvertFromInvariantString("https://example.com/a.png")).Uri);
            Assert.Equal("icon.png", ((FileImageSource)images.ConvertFromInvariantString("icon.png")).File);
            Assert.Equal("file:///tmp/a.png", ((FileImageSource)images.ConvertFromInvariantString("file:///tmp/a.png")).File);
        }
    }
}
