/*
 * Navigation bar sub-item that carries a work pane and a front-page flag; opening it publishes
 * that work pane through the mediator.
 */
using Caliburn.PresentationFramework.ApplicationModel;

using PELVELIO.Presentation.Utility;

namespace PELVELIO.Presentation.ViewModels
{
    public class NavigationBarSubItemViewModel : Presenter
    {
        /// <summary>
        /// Starts true.
        /// </summary>
        private bool _isInFrontPageMode = true;

        public WorkPaneViewModel WorkPane { get; set; }

        public bool IsInFrontPageMode
        {
            get { return _isInFrontPageMode; }
            set
            {
                _isInFrontPageMode = value;
                // The notification is raised even when the value does not change.
                NotifyOfPropertyChange(() => IsInFrontPageMode);
            }
        }

        public void OpenTaskCentre()
        {
            Mediator.Instance.NotifySubscribers(MediatorMessages.OpenViewModel, WorkPane);
        }
    }
}
