using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xam.Forms.Labs.Mvvm
{
    /// <summary>
    /// A view model's navigation, through the page made for it.
    /// </summary>
    public class ViewModelNavigation
    {
        readonly INavigation navigation;

        public ViewModelNavigation(INavigation navigation)
        {
            this.navigation = navigation;
        }

        /// <summary>
        /// Pushes, modally, a page made by ViewFactory for a new TViewModel.
        /// </summary>
        public Task PushModalAsync<TViewModel>() where TViewModel : ViewModel, new()
        {
            return navigation.PushModalAsync(ViewFactory.CreatePage<TViewModel>());
        }

        public Task PopModalAsync()
        {
            return navigation.PopModalAsync();
        }
    }
}
