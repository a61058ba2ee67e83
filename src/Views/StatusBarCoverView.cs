/*
 * Adds nothing to ExtendedView, so only its distinct type sets it apart.
 */
using Xamarin.Forms;
namespace Core.Views {
    public class StatusBarCoverView : ExtendedView {
        public StatusBarCoverView() : base() {
        }
    }
}
