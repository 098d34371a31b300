/*
 * Backs the setup options page. ShowWelcome reads and writes the ShowWelcome application setting,
 * and ReIndex sets a rebuild-index flag and then tells the user through a dialog manager resolved
 * from StructureMap.
 */
using Caliburn.PresentationFramework.ApplicationModel;
using PELVELIO.Domain.Models;
using PELVELIO.Presentation.LocalResources;
using PELVELIO.Presentation.Properties;
using PELVELIO.Presentation.Utility;
using StructureMap;
using System.Windows;

namespace PELVELIO.Presentation.ViewModels
{
    class SetupOptionsViewModel : FrontPageViewModel
    {
        public SetupOptionsViewModel()
        {
            TaskCentre = TaskCentre.HomeSetupOptions;
        }

        public bool ShowWelcome
        {
            get
            {
                return Settings.Default.ShowWelcome;
            }
            set
            {
                Settings.Default.ShowWelcome = value;
                // Saved on every change, so the new value persists without a separate save step.
                Settings.Default.Save();
                NotifyOfPropertyChange(() => ShowWelcome);
            }

        }

        public void ReIndex()
        {
            // Only the rebuild flag is set here; no indexing runs in this method before the
            // message is shown.
            SchemaInfo.SetRebuildIndex(true); 
            var dialog = ObjectFactory.GetInstance<IDialogManager>();
            dialog.ShowMessage(GlobalRes.ReIndexOnRestart, GlobalRes.ReIndex, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        public override string DisplayName
        {
            get
            {
                return GlobalRes.SetupOptionsTitle;
            }
        }
    }
}
