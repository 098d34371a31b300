/*
 * Summary report shell shown with ReportShellView and preloaded with one SummaryHRDReport, which
 * the base shell selects on initialization as the first report.
 */
using Caliburn.PresentationFramework.ApplicationModel;
using PELVELIO.Presentation.Views;
using PELVELIO.Reporting;

namespace PELVELIO.Presentation.ViewModels {

    [View( typeof( ReportShellView ) )]
    class SummaryHRDReportShellViewModel : SummaryReportShellViewModel {
        public SummaryHRDReportShellViewModel() {
            Reports.Add( new LocalizedReportViewModel { LocalizedReport = new SummaryHRDReport() } );
        }
    }
}
