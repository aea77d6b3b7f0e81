/*
 * Base class for view models that raise PropertyChanged. CallerMemberName fills in the calling
 * property's name when none is given. SetProperty writes a backing field and raises the event only
 * when the value actually changes.
 */
using System;
using System.ComponentModel;
using Windows.Foundation.Metadata;

namespace Peldevio.AOI.SPC
{
    /// <summary>
    /// Provides data to subscribers when a property changes.
    /// </summary>
    [WebHostHiddenAttribute]
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetProperty<T>(ref T storage, T value,
            [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // Uses object.Equals, so two nulls or equal values count as unchanged. In that case no
            // event is raised and the method returns false.
            if (object.Equals(storage, value)) return false;
            storage = value;
            this.OnPropertyChanged(propertyName);
            return true;
        }

        protected void OnPropertyChanged(
            [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // Copying the handler to a local first keeps the null check and the call on the same
            // delegate, even if a subscriber detaches in between.
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
