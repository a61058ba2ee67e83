using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Xam.Forms.Labs.Mvvm
{
    /// <summary>
    /// Makes pages for view models, from the page type registered for each view model type.
    /// </summary>
    public static class ViewFactory
    {
        static readonly Dictionary<Type, Type> pageTypes = new Dictionary<Type, Type>();

        public static void Register<TPage, TViewModel>() where TPage : Page where TViewModel : ViewModel
        {
            pageTypes[typeof(TViewModel)] = typeof(TPage);
        }

        /// <summary>
        /// Makes the page registered for TViewModel and a new view model, binds the two, gives the
        /// view model the page's navigation and calls InitPage.
        /// </summary>
        public static Page CreatePage<TViewModel>() where TViewModel : ViewModel, new()
        {
            var viewModel = new TViewModel();
            var page = (Page)Activator.CreateInstance(pageTypes[typeof(TViewModel)]);
            page.BindingContext = viewModel;
            viewModel.Navigation = new ViewModelNavigation(page.Navigation);
            viewModel.InitPage();
            return page;
        }
    }
}
