/*
 * Base class for bindable objects that raise PropertyChanged when a setter stores a new value, so
 * bound views refresh.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Windows.Foundation.Metadata;
using Windows.UI.Core;
using Windows.UI.Xaml;

namespace Peldevio
{
   [WebHostHidden]
   public abstract class BindableBase : INotifyPropertyChanged
   {
      public event PropertyChangedEventHandler PropertyChanged;

      /// <summary>
      /// Returns false and raises no event when object.Equals finds the old and new values equal;
      /// CallerMemberName fills in the calling property's name.
      /// </summary>
      protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
      {
         if (Equals(storage, value)) return false;

         storage = value;
         OnPropertyChanged(propertyName);
         return true;
      }

      protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
      {
         // Copying the event to a local first means a handler removed after the null check cannot
         // cause a null reference on the call.
         var handler = PropertyChanged;
         if(handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
      }
   }
}
