using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace RenneVan
{
    public class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Stores the value and tells the bindings, unless it is unchanged. The name defaults to the
        /// calling property's name.
        /// </summary>
        protected bool setProperty<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            return true;
        }
    }
}
