using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Xam.Forms.Labs.Mvvm
{
    /// <summary>
    /// Base view model: raises PropertyChanged, and is told when its page is shown and closed.
    /// </summary>
    public class ViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Set when a page is made for this view model.
        /// </summary>
        public ViewModelNavigation Navigation { get; set; }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Stores the value and raises PropertyChanged, unless it equals the current one.
        /// </summary>
        protected void SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return;
            field = value;
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Called once the page made for this view model is bound to it.
        /// </summary>
        public virtual void InitPage()
        {
        }

        /// <summary>
        /// Called when the page is removed from its navigation page.
        /// </summary>
        public virtual void HandleClose()
        {
        }
    }
}
