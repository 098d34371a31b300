/*
 * Configures the generic finder view to search individuals through five search parameters, in a
 * fixed order. Results are produced by the base CommonFind, using the Individual and
 * IndividualSearchResultViewModel type arguments. Opening a result publishes a new
 * IndividualFormViewModel through the mediator.
 */
using System.Collections.ObjectModel;

using Caliburn.PresentationFramework.ApplicationModel;

using PELVELIO.Domain.Models;
using PELVELIO.Presentation.LocalResources;
using PELVELIO.Presentation.Utility;
using PELVELIO.Presentation.Views;

namespace PELVELIO.Presentation.ViewModels
{
    [View(typeof(FinderView))]
    internal class IndividualFinderViewModel : FinderViewModel
    {
        public IndividualFinderViewModel()
        {
            // The order of this list is the order in which the parameters are offered to the user.
            SearchParameters = new ObservableCollection<PELVELIO.Presentation.ViewModels.Finders.ISearchParameter>
                                   {
                                       new IndividualNameSearch(), new IndividualLocalitySearch(),
                                       new IndividualAddressSearch(), new IndividualAgeCategorySearch(),
                                       new IndividualActivityTypeSearch()
                                   };
        }

        public override string DisplayName
        {
            get { return IndividualRes.FinderTitle; }
        }

        public override string ParameterTitle
        {
            get { return IndividualRes.FindPersonBy; }
        }

        public override string SearchStringTitle
        {
            // Null when no search parameter is selected.
            get { return SelectedSearchParameter != null ? SelectedSearchParameter.ParamDescription : null; }
        }

        public override string HeaderResultString
        {
            get { return IndividualRes.NameIndividual; }
        }

        public override string HeaderResultSubstring
        {
            get
            {
                // The header columns line up with the three parts of
                // IndividualSearchResultViewModel.ResultSubstring: gender, age category and
                // enrolled status.
                return IndividualRes.Gender + GlobalRes.Slash + IndividualRes.AgeCategoryFinder + GlobalRes.Slash +
                       IndividualRes.RegisteredBahaiNoColon;
            }
        }

        public override void Find()
        {
            CommonFind<Individual, IndividualSearchResultViewModel>();
        }

        public override void OpenSelectedResult()
        {
            // Does nothing when no result is selected.
            if (SelectedResult != null)
            {
                // The form receives only the entity Id.
                Mediator.Instance.NotifySubscribers(MediatorMessages.OpenViewModel,
                                                    new IndividualFormViewModel(SelectedResult.Entity.Id));
            }
        }
    }
}
