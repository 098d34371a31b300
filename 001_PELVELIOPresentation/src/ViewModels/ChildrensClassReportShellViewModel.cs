/*
 * Activity report shell preloaded with one ongoing-activity report for the children's class
 * category, which the base shell selects on initialization as the first report.
 */
using PELVELIO.Domain.Models;
using PELVELIO.Reporting;

namespace PELVELIO.Presentation.ViewModels {
    internal class ChildrensClassReportShellViewModel : ActivityReportShellViewModel {
        public ChildrensClassReportShellViewModel() {

            Reports.Add( new LocalizedReportViewModel {
                LocalizedReport = new OngoingActivityReport( ActivityCategoryId.ChildrensClass )
            } );
        }
    }
}
