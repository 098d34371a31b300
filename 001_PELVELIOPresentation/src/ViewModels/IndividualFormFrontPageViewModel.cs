/*
 * Front page for individual records: it builds a new, empty individual form and places a creation
 * section at the top of the task menu.
 */
using PELVELIO.Presentation.LocalResources;
using PELVELIO.Presentation.Utility;

namespace PELVELIO.Presentation.ViewModels
{
    internal class IndividualFormFrontPageViewModel : FrontPageViewModel
    {
        public IndividualFormFrontPageViewModel()
        {
            TaskCentre = TaskCentre.RecordsIndividuals;
        }

        public void OpenNewIndividual()
        {
            // A new form view model is created on each call.
            Mediator.Instance.NotifySubscribers(MediatorMessages.OpenViewModel,
                                                new IndividualFormViewModel());
        }


        protected override void OnInitializeTaskMenu()
        {
            base.OnInitializeTaskMenu();
            //create section
            var currentSec = new TaskMenuSection
                                 {
                                     Title = GlobalRes.CreatingNewRecords,
                                     Description = GlobalRes.CreatingNewIndividualsDescription
                                 };
            // Inserting at index 0, after the base has built its sections, puts this section ahead
            // of them.
            TaskMenuSections.Insert(0, currentSec);
        }

        public override string DisplayName
        {
            get { return GlobalRes.InstituteRecordsTitle; }
        }

        public override string TaskMenuTitle
        {
            get { return GlobalRes.Individuals; }
        }
    }
}
