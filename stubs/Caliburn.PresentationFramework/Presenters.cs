// Stand-in for Caliburn.PresentationFramework's presenters: the life of a presenter (initialize, activate, deactivate,
// shut down, close), and MultiPresenterManager, which holds several presenters, one of them current.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Caliburn.Core;
using Caliburn.PresentationFramework.ScreenConductors;

namespace Caliburn.PresentationFramework.ApplicationModel
{
    /// <summary>Something that a presenter manager holds.</summary>
    public interface ISubordinate
    {
        IPresenterManager Parent { get; set; }
    }

    public interface IPresenter : ISubordinate, INotifyPropertyChanged
    {
        string DisplayName { get; set; }
        void Activate();
        void Deactivate();
        bool CanShutdown();
        void Shutdown();
        void ViewLoaded(object view, object context);
    }

    /// <summary>Names the view of a model class and of the classes derived from it.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class ViewAttribute : Attribute
    {
        public ViewAttribute(Type viewType)
        {
            ViewType = viewType;
        }

        public Type ViewType { get; private set; }
    }

    /// <summary>Raises change notices only for Parent, IsActive, IsInitialized and DisplayName.</summary>
    public class Presenter : PropertyChangedBase, IPresenter
    {
        private string _displayName;
        private IPresenterManager _parent;
        private bool _isInitialized;
        private bool _isActive;
        private object _view;

        public virtual string DisplayName
        {
            get { return _displayName; }
            set
            {
                _displayName = value;
                NotifyOfPropertyChange("DisplayName");
            }
        }

        public IPresenterManager Parent
        {
            get { return _parent; }
            set
            {
                _parent = value;
                NotifyOfPropertyChange("Parent");
            }
        }

        public bool IsInitialized
        {
            get { return _isInitialized; }
            protected set
            {
                _isInitialized = value;
                NotifyOfPropertyChange("IsInitialized");
            }
        }

        public bool IsActive
        {
            get { return _isActive; }
            private set
            {
                _isActive = value;
                NotifyOfPropertyChange("IsActive");
            }
        }

        public void Initialize()
        {
            if (IsInitialized) return;
            OnInitialize();
            IsInitialized = true;
        }

        protected virtual void OnInitialize()
        {
        }

        public virtual void Activate()
        {
            Initialize();
            IsActive = true;
        }

        public virtual void Deactivate()
        {
            IsActive = false;
        }

        public virtual bool CanShutdown()
        {
            return true;
        }

        public virtual void Shutdown()
        {
            IsActive = false;
            OnShutdown();
        }

        protected virtual void OnShutdown()
        {
        }

        /// <summary>The view shown for this presenter: for a dialog, its window.</summary>
        public virtual void ViewLoaded(object view, object context)
        {
            _view = view;
        }

        /// <summary>Asks the manager that holds this presenter to close it; a dialog closes its window.</summary>
        public virtual void Close()
        {
            if (Parent != null)
                Parent.Shutdown(this, delegate { });
            else if (_view is Window)
                ((Window)_view).Close();
        }
    }

    public class MultiPresenterManager : Presenter, IPresenterManager
    {
        private readonly ObservableCollection<IPresenter> _presenters = new ObservableCollection<IPresenter>();
        private IPresenter _currentPresenter;
        private IPresenter _closing;

        public ObservableCollection<IPresenter> Presenters
        {
            get { return _presenters; }
        }

        public IPresenter CurrentPresenter
        {
            get { return _currentPresenter; }
            set
            {
                if (value != _currentPresenter) ChangeCurrentPresenterCore(value);
            }
        }

        /// <summary>Makes the presenter current: the one current until now is deactivated, the new one activated.</summary>
        protected virtual void ChangeCurrentPresenterCore(IPresenter newCurrent)
        {
            var old = _currentPresenter;
            _currentPresenter = newCurrent;
            if (old != null && old != newCurrent) old.Deactivate();
            if (newCurrent != null) newCurrent.Activate();
            NotifyOfPropertyChange("CurrentPresenter");
        }

        /// <summary>Opens the presenter, or the one already open that equals it, and makes it current.</summary>
        public void Open(IPresenter presenter, Action<bool> completed)
        {
            var open = _presenters.FirstOrDefault(p => p.Equals(presenter));
            if (open == null)
            {
                presenter.Parent = this;
                _presenters.Add(presenter);
                open = presenter;
            }
            ChangeCurrentPresenterCore(open);
            completed(true);
        }

        /// <summary>Closes one presenter that it holds, if that presenter can shut down; a neighbour becomes current.</summary>
        public void Shutdown(IPresenter presenter, Action<bool> completed)
        {
            if (presenter == _closing || !_presenters.Contains(presenter))
            {
                completed(true);
                return;
            }
            if (!presenter.CanShutdown())
            {
                completed(false);
                return;
            }
            _closing = presenter;
            if (presenter == _currentPresenter)
            {
                var index = _presenters.IndexOf(presenter);
                var next = _presenters.Count == 1 ? null : _presenters[index == 0 ? 1 : index - 1];
                ChangeCurrentPresenterCore(next);
            }
            _presenters.Remove(presenter);
            presenter.Shutdown();
            presenter.Parent = null;
            _closing = null;
            completed(true);
        }

        public override void Shutdown()
        {
            foreach (var presenter in _presenters.ToList())
                presenter.Shutdown();
            _presenters.Clear();
            base.Shutdown();
        }
    }
}

namespace Caliburn.PresentationFramework.ScreenConductors
{
    using Caliburn.PresentationFramework.ApplicationModel;

    /// <summary>Holds presenters: opens them and closes them.</summary>
    public interface IPresenterManager
    {
        void Open(IPresenter presenter, Action<bool> completed);
        void Shutdown(IPresenter presenter, Action<bool> completed);
    }
}

namespace Caliburn.PresentationFramework
{
    using Caliburn.PresentationFramework.ApplicationModel;
    using Caliburn.PresentationFramework.ScreenConductors;

    public static class PresenterManagerExtensions
    {
        public static void Open(this IPresenterManager manager, IPresenter presenter)
        {
            manager.Open(presenter, delegate { });
        }
    }
}
