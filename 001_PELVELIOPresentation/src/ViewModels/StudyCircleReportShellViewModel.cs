/*
 * Activity report shell preloaded with one ongoing-activity report for the study circle category,
 * which the base shell selects on initialization as the first report.
 */
using PELVELIO.Domain.Models;
using PELVELIO.Reporting;

namespace PELVELIO.Presentation.ViewModels {
    class StudyCircleReportShellViewModel : ActivityReportShellViewModel {
        public StudyCircleReportShellViewModel() {

            Reports.Add( new LocalizedReportViewModel {
                LocalizedReport = new OngoingActivityReport( ActivityCategoryId.StudyCircle )
            } );
        }
    }
}
