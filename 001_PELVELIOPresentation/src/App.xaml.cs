/*
 * Wires the application together before anything is shown. CreateContainer registers the services
 * in StructureMap and publishes that container through the common service locator. CreateRootModel
 * then brings up persistence and the full-text index and returns the shell's view model. Restart
 * starts a new process of the same executable and then shuts this one down. The App instance
 * itself is registered as IRestartable, so any resolved IRestartable calls back into this object.
 */
using System.Diagnostics;
using Caliburn.PresentationFramework.ApplicationModel;
using Caliburn.PresentationFramework.DefaultConventions;
using Caliburn.PresentationFramework.Views;
using Microsoft.Practices.ServiceLocation;
using PELVELIO.Domain;
using PELVELIO.Presentation.Utility;
using PELVELIO.Presentation.ViewModels;
using StructureMap;
using StructureMap.ServiceLocatorAdapter;

namespace PELVELIO.Presentation
{
    /// <summary>
    /// Starts the program: registers the services, starts the persistence layer and the full-text index, then shows
    /// the shell as the main window. A restart starts the program anew and closes this one.
    /// </summary>
    public partial class App : CaliburnApplication, IRestartable
    {
        /// <summary>
        /// Set to true only by Restart, just before Shutdown, so it is already true while the
        /// shutdown runs.
        /// </summary>
        public bool Restarting { get; set; }

        public void Restart()
        {
            Restarting = true;
            // The new process is started before this one shuts down.
            Process.Start(ResourceAssembly.Location);
            Shutdown();
        }

        protected override IServiceLocator CreateContainer()
        {
            ObjectFactory.Initialize(x =>
            {
                x.For<IDataPaths>().Use<DataPaths>();
                x.For<IDialogManager>().Use<DialogManager>();
                // Registers this App instance itself, so every request for IRestartable gets the
                // running application.
                x.For<IRestartable>().Use(this);
                x.For<IViewStrategy>().Use<DefaultViewStrategy>();
                x.For<IBinder>().Use<DefaultBinder>();
                // The WindowManager is built by a factory lambda, so its view strategy and binder
                // come from the registrations above.
                x.For<IWindowManager>().Use(c => new WindowManager(c.GetInstance<IViewStrategy>(), c.GetInstance<IBinder>()));
            });
            var container = new StructureMapServiceLocator(ObjectFactory.Container);
            // After this call, ServiceLocator.Current returns this same container.
            ServiceLocator.SetLocatorProvider(() => container);
            return container;
        }

        protected override object CreateRootModel()
        {
            bool restored;
            // The persistence layer must start first, because its out flag tells InitializeIndex
            // how to start the index.
            Initializer.InitializePersistenceLayer(out restored);
            IndexManager.InitializeIndex(restored);
            return new ShellViewModel();
        }
    }
}
