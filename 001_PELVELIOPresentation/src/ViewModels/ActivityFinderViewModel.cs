/*
 * Provides the activity search screen on the shared finder view. The constructor supplies three
 * search parameters, and the base class puts its placeholder option in front of them. The
 * overrides supply the titles and column headers. Find passes the selected parameter's search to
 * CommonFind, which wraps each ActivitySeries hit in an ActivitySearchResultViewModel, and
 * OpenSelectedResult sends the chosen entity on through the mediator.
 */
using System.Collections.ObjectModel;
using Caliburn.PresentationFramework.ApplicationModel;
using PELVELIO.Domain.Models;
using PELVELIO.Presentation.Utility;
using PELVELIO.Presentation.ViewModels.Finders;
using PELVELIO.Presentation.Views;
using ActivityRes=PELVELIO.Presentation.LocalResources.ActivityRes;
using GlobalRes=PELVELIO.Presentation.LocalResources.GlobalRes;

namespace PELVELIO.Presentation.ViewModels
{
    [Caliburn.PresentationFramework.ApplicationModel.View(typeof(FinderView))]
    class ActivityFinderViewModel : FinderViewModel
    {
        public ActivityFinderViewModel()
        {
            // Assigning through the SearchParameters setter matters: the base setter inserts a
            // SelectItemSearchOption at index 0. The list therefore ends up with four entries
            // (placeholder, locality, type, facilitator), and the placeholder counts as no
            // selection.
            SearchParameters = new ObservableCollection<ISearchParameter>
                                                 {
                                                     new ActivityLocalitySearch(), 
                                                     new TypeSearch(), 
                                                     new FacilitatorSearch() 
                                                 };
        }

        public override string ParameterTitle
        {
            get { return ActivityRes.FindActivityBy; }
        }

        public override string SearchStringTitle
        {
            get
            {
                if (SelectedSearchParameter != null)
                {
                    return SelectedSearchParameter.ParamDescription;
                }
                return null;
            }
        }

        public override string DisplayName
        {
            get { return ActivityRes.FinderTitle; }
        }

        public override string HeaderResultString
        {
            get
            {
                return ActivityRes.ActivityName;
            }
        }

        public override string HeaderResultSubstring
        {
            get
            {
                // Joins the facilitator, start date and status labels with the Slash resource
                // between each pair, giving one header string for the secondary line of each
                // result.
                return ActivityRes.FacilitatorName + GlobalRes.Slash + ActivityRes.StartDateFinder + GlobalRes.Slash + ActivityRes.StatusFinder;
            }
        }

        public override void Find()
        {
            CommonFind<ActivitySeries, ActivitySearchResultViewModel>();
        }

        public override void OpenSelectedResult()
        {
            if (SelectedResult != null)
            {
                // When nothing is selected, nothing is sent. Otherwise the payload of the
                // OpenActivity message is the underlying entity, not the result wrapper.
                Mediator.Instance.NotifySubscribers(MediatorMessages.OpenActivity, SelectedResult.Entity);
            }
        }
    }
}
