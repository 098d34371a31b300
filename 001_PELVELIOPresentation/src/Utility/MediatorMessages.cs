/*
 * Names the messages for change notices on locations, individuals and activities, for opening
 * detail views, screens and report pages, and for task menu commands. Members take implicit
 * integer values in declaration order, so inserting one renumbers every member after it.
 */
namespace PELVELIO.Presentation.Utility
{
    internal enum MediatorMessages
    {
        //Pervasive
        LocationAddUpdateDelete,
        IndividualUpdated,
        IndividualDeleted,
        ActivityAddUpdateDelete,
        
        //OpenDetailView
        OpenLocation,
        OpenIndividual,
        OpenActivity,

        //Other Screens
        OpenStudyCircle,
        OpenJuniorYouthGroup,
        OpenChildrensClass,

        OpenViewModel,

        //Report Locations
        OpenSummaryReportFrontPage,
        OpenActivityReportFrontPage,
        OpenIndividualReportFrontPage,
        
        /// <summary>
        /// Shell members come after the front pages, and the summary report has one extra member
        /// for each of the three activity types.
        /// </summary>
        OpenSummaryReportShell,
        OpenSummaryJuniorYouthGroupReport,
        OpenSummaryChildrensClassReport,
        OpenSummaryStudyCircleReport,

        OpenActivityReportShell,
        OpenIndividualReportShell,

        //Current Tasks menu
        OpenTaskCentreFrontPage,
        FocusTaskCentreNavigationItem,
        RefreshTaskMenu
    }
}
