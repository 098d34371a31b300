// Stand-in for Caliburn.Core's PropertyChangedBase and Execute: change notices by name or by property expression,
// raised through Execute.OnUIThread.
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using Caliburn.Core.Invocation;

namespace Caliburn.Core
{
    public class PropertyChangedBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyOfPropertyChange(string propertyName)
        {
            Execute.OnUIThread(() =>
            {
                var handler = PropertyChanged;
                if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
            });
        }

        public void NotifyOfPropertyChange<TProperty>(Expression<Func<TProperty>> property)
        {
            NotifyOfPropertyChange(((MemberExpression)property.Body).Member.Name);
        }
    }
}

namespace Caliburn.Core.Invocation
{
    /// <summary>Runs an action on the user interface's thread; until an application names that thread, on the caller's.</summary>
    public static class Execute
    {
        private static Action<Action> _executor = action => action();

        public static void InitializeWithExecutor(Action<Action> executor)
        {
            _executor = executor;
        }

        public static void OnUIThread(Action action)
        {
            _executor(action);
        }
    }
}
