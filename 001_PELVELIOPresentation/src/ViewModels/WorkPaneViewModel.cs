/*
 * Base class for work panes that carry a task menu and a task-centre value. On initialization it
 * builds a default find-existing-records section with three items, which open the activity,
 * individual and location finders as 300 by 550 modal dialogs. Subclasses add to the menu by
 * overriding OnInitializeTaskMenu. On shutdown it takes the menu apart, so a later build starts
 * from an empty section list.
 */
using System;
using System.Collections.Generic;
using Caliburn.PresentationFramework.ApplicationModel;
using PELVELIO.Presentation.LocalResources;
using PELVELIO.Presentation.Utility;
using StructureMap;

namespace PELVELIO.Presentation.ViewModels
{
    public class WorkPaneViewModel : Presenter, ITaskMenuTarget
    {
        /// <summary>
        /// Read-only and returned directly by TaskMenuSections, so subclasses and menu hosts change
        /// this same list in place instead of replacing it.
        /// </summary>
        private readonly IList<TaskMenuSection> _menuSections =
            new List<TaskMenuSection>();

        private TaskCentre _taskCentre;

        public WorkPaneViewModel()
        {
        }

        /// <summary>
        /// Raises a property-change notification on every set, even when the value is unchanged.
        /// </summary>
        public TaskCentre TaskCentre
        {
            get { return _taskCentre; }
            set
            {
                _taskCentre = value;
                NotifyOfPropertyChange(() => TaskCentre);
            }
        }

        #region ITaskMenuTarget Members

        /// <summary>
        /// Defaults to DisplayName; AboutViewModel overrides it with a separate label.
        /// </summary>
        public virtual string TaskMenuTitle
        {
            get { return DisplayName; }
        }

        public IList<TaskMenuSection> TaskMenuSections
        {
            get { return _menuSections; }
        }

        #endregion

        public void OpenActivityFinder()
        {
            var activityFinder = FinderHostViewModel.CreateActivityFinderHost(FinderMode.Open);
            var dialogManager = ObjectFactory.GetInstance<IDialogManager>();
            dialogManager.ShowModalDialog(activityFinder, 300, 550);
        }

        public void OpenIndividualFinder()
        {
            var individualFinder = FinderHostViewModel.CreateIndividualFinderHost(FinderMode.Open);
            var dialogManager = ObjectFactory.GetInstance<IDialogManager>();
            dialogManager.ShowModalDialog(individualFinder, 300, 550);
        }

        public void OpenLocationFinder()
        {
            var locationFinder = FinderHostViewModel.CreateLocationFinderHost(FinderMode.Open);
            var dialogManager = ObjectFactory.GetInstance<IDialogManager>();
            dialogManager.ShowModalDialog(locationFinder, 300, 550);
        }

        /// <summary>
        /// Base initialization runs first, then the menu is built, so any override of
        /// OnInitializeTaskMenu runs as part of initialization.
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();
            OnInitializeTaskMenu();
        }

        /// <summary>
        /// Nulls each item's Action and CanExecute, then empties the item and section lists and
        /// resets IsInitialized to false. Without this clearing, another call to
        /// OnInitializeTaskMenu would append a second finder section beside the first.
        /// </summary>
        protected override void OnShutdown()
        {
            //clear all those lambdas!
            foreach (TaskMenuSection taskMenu in TaskMenuSections)
            {
                foreach (TaskMenuItem menuItem in taskMenu.MenuItems)
                {
                    menuItem.Action = null;
                    menuItem.CanExecute = null;
                }
                taskMenu.MenuItems.Clear();
            }
            TaskMenuSections.Clear();
            IsInitialized = false;
        }

        protected virtual void OnInitializeTaskMenu()
        {
            TaskMenuSection menuSection = new TaskMenuSection {Title = GlobalRes.FindExistingRecords};
            menuSection.MenuItems.Add(new TaskMenuItem { Caption = GlobalRes.ActivityFinder, Action = () => OpenActivityFinder() });
            menuSection.MenuItems.Add(new TaskMenuItem { Caption = GlobalRes.IndividualFinder, Action = () => OpenIndividualFinder() });
            menuSection.MenuItems.Add(new TaskMenuItem { Caption = GlobalRes.LocationFinder, Action = () => OpenLocationFinder() });

            TaskMenuSections.Add(menuSection);
        }


    }
}
