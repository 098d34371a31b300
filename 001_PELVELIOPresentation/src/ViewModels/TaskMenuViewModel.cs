using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Caliburn.PresentationFramework.ApplicationModel;
using Caliburn.PresentationFramework.Filters;

namespace PELVELIO.Presentation.ViewModels
{
    /// <summary>
    /// A menu entry in the Task Pane.
    /// </summary>
    public partial class TaskMenuItem
    {
        /// <summary>
        /// Caption of the menu
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        /// The action to execute when the menu is clicked.
        /// </summary>
        public Action Action { get; set; }

        /// <summary>
        /// Tests whether or not the menu can execute.
        /// </summary>
        public Func<bool> CanExecute { get; set; }

        [Preview("CanExecuteAction")]
        public void ExecuteAction()
        {
            if(Action != null)
            { 
                Action();
            }
        }

        public bool CanExecuteAction()
        {
            return CanExecute == null || CanExecute();
        }
    }

    /// <summary>
    /// A section in the Task Pane.
    /// </summary>
    public partial class TaskMenuSection
    {
        private readonly IList<TaskMenuItem> _menuItems = new List<TaskMenuItem>();
        private bool _visibility = true;
        /// <summary>
        /// The section's title
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// The section's description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Is description visible?
        /// </summary>
        public bool DescriptionVisibility
        {
            get
            {
                return Description != null;
            }
        }

        public bool Visibility
        {
            get { return _visibility; }
            set { _visibility = value;}
        }


        /// <summary>
        /// A list of menu items that belong to this section.
        /// </summary>
        public IList<TaskMenuItem> MenuItems
        {
            get { return _menuItems; }
        }
    }

    /// <summary>
    /// Displays the various option for a target object.
    /// </summary>
    class TaskMenuViewModel : Presenter
    {
        private ObservableCollection<TaskMenuSection> _menuSections;
        private ITaskMenuTarget _taskMenuTarget;

        public override string DisplayName
        {
            get
            {
                return Target != null ? Target.TaskMenuTitle : null;
            }
        }


        /// <summary>
        /// The sections of menu that is avaliable for the Target's current state
        /// </summary>
        public ObservableCollection<TaskMenuSection> MenuSections
        {
            get
            {
                return _menuSections;
            }
            set
            {
                _menuSections = value;
                NotifyOfPropertyChange(() => MenuSections);
            }
        }

        /// <summary>
        /// The ITaskMenuTarget that this user control should render the menu for
        /// </summary>
        public ITaskMenuTarget Target
        {
            get
            {
                return _taskMenuTarget;
            }
            set
            {
                _taskMenuTarget = value;
                NotifyOfPropertyChange(() => Target);
                NotifyOfPropertyChange(() => DisplayName);
                
                if(value == null)
                {
                    MenuSections = new ObservableCollection<TaskMenuSection>();
                    return;
                }

                MenuSections = new ObservableCollection<TaskMenuSection>(_taskMenuTarget.TaskMenuSections);
            }

        }
    }
}
