/*
 * Xamarin.Forms page whose constructor just builds the layout declared in its XAML.
 */
using Xamarin.Forms;

namespace Core.Views {
    public partial class LogViewer : ContentPage {
        public LogViewer() {
            InitializeComponent();
        }
    }
}
