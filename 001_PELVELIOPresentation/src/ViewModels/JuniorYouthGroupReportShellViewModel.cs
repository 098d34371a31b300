/*
 * Activity report shell preloaded with one ongoing-activity report for the junior youth group
 * category, which the base shell selects on initialization as the first report.
 */
using PELVELIO.Domain.Models;
using PELVELIO.Reporting;

namespace PELVELIO.Presentation.ViewModels {
    class JuniorYouthGroupReportShellViewModel : ActivityReportShellViewModel {
        public JuniorYouthGroupReportShellViewModel() {

            Reports.Add( new LocalizedReportViewModel {
                LocalizedReport = new OngoingActivityReport( ActivityCategoryId.JuniorYouthGroup )
            } );
        }
    }
}
