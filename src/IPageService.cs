/*
 * Contract for replacing the application's main Xamarin.Forms page with the page given.
 */
using Xamarin.Forms;

namespace Core
{
    public interface IPageService
    {
        void SetMainPage(Page page);     
    }
}
