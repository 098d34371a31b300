using Caliburn.PresentationFramework.ApplicationModel;
using Caliburn.PresentationFramework.DefaultConventions;
using Caliburn.PresentationFramework.ScreenConductors;
using PELVELIO.Domain.Models;

namespace PELVELIO.Presentation.ViewModels
{
    /// <summary>
    /// ViewModel for the TaskPane view.
    /// </summary>
    internal class TaskPaneViewModel : Presenter
    {
        private TaskMenuViewModel _taskMenu;
        private FinderHostViewModel _individualFinder;
        private FinderHostViewModel _activityFinder;
        private FinderHostViewModel _locationFinder; 

        /// <summary>
        /// The TaskMenu that will display a menu for Target (if it implements ITaskMenuTarget)
        /// </summary>
        public TaskMenuViewModel TaskMenu
        {
            get
            {
                return _taskMenu;
            }
            private set
            {
                _taskMenu = value;
                NotifyOfPropertyChange(() => TaskMenu);
            }
        }

        public FinderHostViewModel IndividualFinder
        {
            get
            {
                if (_individualFinder == null)
                {
                    _individualFinder = FinderHostViewModel.CreateIndividualFinderHost(FinderMode.Open);
                }
                return _individualFinder;
            }
        }

        public FinderHostViewModel ActivityFinder
        {
            get
            {
                if (_activityFinder == null)
                {
                    _activityFinder = FinderHostViewModel.CreateActivityFinderHost(FinderMode.Open);
                }
                return _activityFinder;
            }
        }

        public FinderHostViewModel LocationFinder
        {
            get
            {
                if (_locationFinder == null)
                {
                    _locationFinder = FinderHostViewModel.CreateLocationFinderHost(FinderMode.Open);
                }
                return _locationFinder;
            }
        }
        
        /// <summary>
        /// Refreshes the task menu that is displayed for the given target.
        /// </summary>
        /// <param name="target"></param>
        public void RefreshTaskMenu(ITaskMenuTarget target)
        {
            
            if (TaskMenu == null)
            {   //if viewmodel is new
                if (target != null)
                {
                    TaskMenu = new TaskMenuViewModel() { Target = target };
                }
                
                return;
            }

            //if viewmodel already has target, but new target is null
            if(target != null)
            {
                TaskMenu.Target = target;
                return;
            }

            TaskMenu = null;

        }
    }
}
