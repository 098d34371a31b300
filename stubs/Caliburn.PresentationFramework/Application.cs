// Stand-in for Caliburn.PresentationFramework's window manager and application class: a model's view shown in a
// window (a dialog owned by the main window), and an application that builds its container, then shows its root model.
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using Caliburn.PresentationFramework.Invocation;
using Caliburn.PresentationFramework.Views;
using Microsoft.Practices.ServiceLocation;

namespace Caliburn.PresentationFramework.ApplicationModel
{
    public interface IWindowManager
    {
        void Show(object rootModel, object context, Action<ISubordinate, Action> handleShutdownModel);
        bool? ShowDialog(object rootModel, object context, Action<ISubordinate, Action> handleShutdownModel);
    }

    public static class WindowManagerExtensions
    {
        public static bool? ShowDialog(this IWindowManager windowManager, object rootModel)
        {
            return windowManager.ShowDialog(rootModel, null, null);
        }
    }

    public class DefaultWindowManager : IWindowManager
    {
        private readonly IViewStrategy _viewStrategy;
        private readonly IBinder _binder;

        public DefaultWindowManager(IViewStrategy viewStrategy, IBinder binder)
        {
            _viewStrategy = viewStrategy;
            _binder = binder;
        }

        public virtual void Show(object rootModel, object context, Action<ISubordinate, Action> handleShutdownModel)
        {
            CreateWindow(rootModel, false, context, handleShutdownModel).Show();
        }

        public virtual bool? ShowDialog(object rootModel, object context, Action<ISubordinate, Action> handleShutdownModel)
        {
            return CreateWindow(rootModel, true, context, handleShutdownModel).ShowDialog();
        }

        /// <summary>
        /// The window of the model's view, bound to the model. A presenter is activated, learns its window when it has
        /// loaded, is asked whether it can shut down when the window closes, and is shut down once it has closed.
        /// </summary>
        protected virtual Window CreateWindow(object rootModel, bool isDialog, object context, Action<ISubordinate, Action> handleShutdownModel)
        {
            var view = _viewStrategy.GetView(rootModel, context);
            _binder.Bind(rootModel, view, context);
            var window = view as Window ?? new Window { Content = view, SizeToContent = SizeToContent.WidthAndHeight };
            window.DataContext = rootModel;
            if (isDialog && Application.Current != null && Application.Current.MainWindow != window)
                window.Owner = Application.Current.MainWindow;
            var presenter = rootModel as IPresenter;
            if (presenter != null)
            {
                presenter.Activate();
                window.Loaded += delegate { presenter.ViewLoaded(window, context); };
                window.Closing += (sender, e) => { if (!presenter.CanShutdown()) e.Cancel = true; };
                window.Closed += delegate { presenter.Shutdown(); };
            }
            return window;
        }
    }

    /// <summary>An application whose container serves the window manager, and whose root model is shown at start.</summary>
    public abstract class CaliburnApplication : Application
    {
        protected CaliburnApplication()
        {
            DispatcherExecutor.Use(Dispatcher);
            Container = CreateContainer();
        }

        public IServiceLocator Container { get; private set; }

        protected abstract IServiceLocator CreateContainer();

        protected virtual object CreateRootModel()
        {
            return null;
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            var rootModel = CreateRootModel();
            if (rootModel != null)
                Container.GetInstance<IWindowManager>().Show(rootModel, null, null);
        }
    }
}

namespace Caliburn.PresentationFramework.Invocation
{
    using Caliburn.Core.Invocation;

    /// <summary>Change notices and other work for the user interface run on the dispatcher's thread.</summary>
    public static class DispatcherExecutor
    {
        public static void Use(Dispatcher dispatcher)
        {
            Execute.InitializeWithExecutor(action =>
            {
                if (dispatcher.CheckAccess()) action();
                else dispatcher.Invoke(action);
            });
        }
    }
}
