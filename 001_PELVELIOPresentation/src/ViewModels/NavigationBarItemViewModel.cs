/*
 * Navigation bar entry holding a list of sub-items, one of which is selected. Opening the task
 * centre publishes the selected sub-item's work pane through the mediator.
 */
using System.Collections.ObjectModel;
using System.Linq;

using Caliburn.PresentationFramework.ApplicationModel;

using PELVELIO.Presentation.Utility;

namespace PELVELIO.Presentation.ViewModels
{
    public class NavigationBarItemViewModel : Presenter
    {
        /// <summary>
        /// Read-only reference; the list is changed only through its contents.
        /// </summary>
        private readonly ObservableCollection<NavigationBarSubItemViewModel> _subItems =
            new ObservableCollection<NavigationBarSubItemViewModel>();

        private NavigationBarSubItemViewModel _selectedSubItem;


        public ObservableCollection<NavigationBarSubItemViewModel> SubItems
        {
            get { return _subItems; }
        }

        public NavigationBarSubItemViewModel SelectedSubItem
        {
            get { return _selectedSubItem; }
            set
            {
                // Null is ignored, so once an item is selected the selection cannot be cleared,
                // and no notification is raised.
                if (value != null)
                {
                    _selectedSubItem = value;
                    NotifyOfPropertyChange(() => SelectedSubItem);
                }
            }
        }

        public void OpenTaskCentre()
        {
            // Throws NullReferenceException if no sub-item has been selected yet.
            Mediator.Instance.NotifySubscribers(MediatorMessages.OpenViewModel, SelectedSubItem.WorkPane);
        }

        public void AddSubItem(string displayName, WorkPaneViewModel taskCentre)
        {
            SubItems.Add(new NavigationBarSubItemViewModel {DisplayName = displayName, WorkPane = taskCentre});
        }

        public void AddDefaultSubItem(string displayName, WorkPaneViewModel taskCentre)
        {
            AddSubItem(displayName, taskCentre);
            // Last() is the item that AddSubItem has just appended.
            SelectedSubItem = SubItems.Last();
        }
    }
}
