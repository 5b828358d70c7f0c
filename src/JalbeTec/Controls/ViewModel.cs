using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace JalbeTec.Controls
{
    /// <summary>
    /// Base of the view models: raises PropertyChanged for a property named by an expression.
    /// </summary>
    public abstract class ViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged<T>(Expression<Func<T>> property)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(((MemberExpression)property.Body).Member.Name));
            }
        }
    }
}
