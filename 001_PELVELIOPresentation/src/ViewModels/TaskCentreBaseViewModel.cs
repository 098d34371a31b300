/*
 * Lets an object supply a titled list of task menu sections. Also names every task centre, grouped
 * as Home, Records, Reports, Tools and Help, so their implicit integer values follow that order.
 */
using System.Collections.Generic;
using Caliburn.PresentationFramework.ApplicationModel;

namespace PELVELIO.Presentation.ViewModels
{
    internal interface ITaskMenuTarget
    {
        IList<TaskMenuSection> TaskMenuSections { get; }
        string TaskMenuTitle { get; }
    }

    public enum TaskCentre
    {
        HomeQuickStart,
        HomeSetupOptions,

        RecordsActivities,
        RecordsIndividuals,
        RecordsLocations,

        ReportsSummary,
        ReportsActivities,
        ReportsIndividuals,

        ToolsExportAndImport,
        ToolsBackupAndRestore,
        ToolsDataCollectionForms,

        HelpOverview,
        HelpGettingStarted,
        HelpReferenceGuide,
        HelpAbout

    }
}
