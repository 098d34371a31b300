using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace PELVELIO.Presentation.ViewModels
{
    /// <summary>
    /// A view model that is not a presenter: a row, an option or a part of a form. Disposing it lets go of the
    /// handlers of its change notices.
    /// </summary>
    public class SimpleViewModel : INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyOfPropertyChange<TProperty>(Expression<Func<TProperty>> property)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(((MemberExpression)property.Body).Member.Name));
        }

        public virtual void Dispose()
        {
            PropertyChanged = null;
        }
    }
}
