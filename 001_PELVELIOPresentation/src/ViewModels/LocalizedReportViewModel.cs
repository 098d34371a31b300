/*
 * Exposes a localized report to the view and passes through its display name, giving null while no
 * report is set.
 */
using PELVELIO.Reporting;

namespace PELVELIO.Presentation.ViewModels
{
    internal class LocalizedReportViewModel : SimpleViewModel
    {
        public ILocalizedReport LocalizedReport { get; set; }

        public string DisplayName
        {
            get { return LocalizedReport != null ? LocalizedReport.DisplayName : null; }
        }
    }
}
