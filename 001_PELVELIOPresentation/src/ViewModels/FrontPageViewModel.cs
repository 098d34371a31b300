/*
 * Defines the front-page work panes: an about page, backup and restore, data-collection PDF forms,
 * the reference guide, export and import, and getting started. Each class sets its TaskCentre in
 * its constructor and inherits the finder task menu from WorkPaneViewModel, and some of them
 * insert an introductory section above that menu. Actions get services from the StructureMap
 * ObjectFactory, mostly IDialogManager for file pickers, messages and PDFs. The getting-started
 * page opens other panes by sending OpenViewModel through the Mediator. Each of these panes closes
 * itself when it is deactivated.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Input;
using PELVELIO.Domain;
using PELVELIO.Domain.Models;
using PELVELIO.Presentation.LocalResources;
using PELVELIO.Presentation.Utility;
using StructureMap;

namespace PELVELIO.Presentation.ViewModels
{
    internal partial class FrontPageViewModel : WorkPaneViewModel
    {
        #region Members

        /// <summary>
        /// Returns true for every subclass, because none of them overrides it.
        /// </summary>
        public bool IsFrontPage
        {
            get { return true; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Front pages are not kept once they lose focus. The IsActive guard skips panes that are
        /// already inactive, and base deactivation runs before Close, so a deactivated front page
        /// is closed rather than left in the background.
        /// </summary>
        public override void Deactivate()
        {
            if (IsActive)
            {
                base.Deactivate();
                Close();
            }
        }

        #endregion
    }

    /// <summary>
    /// Read-only text for the about page, built from GlobalRes resources and assembly metadata.
    /// </summary>
    internal class AboutViewModel : FrontPageViewModel
    {

        public AboutViewModel()
        {
            TaskCentre = TaskCentre.HelpAbout;
        }

        #region IPresenter Overrides

        public override string DisplayName
        {
            get { return GlobalRes.AboutTitle; }
            set
            {
            }
        }

        public override string TaskMenuTitle
        {
            get { return GlobalRes.About; }
        }

        #endregion

        #region Public Properties

        public string Version
        {
            // The two values are joined directly, so any separator has to be part of the Version
            // resource string.
            get { return GlobalRes.Version + AssemblyInfo.AssemblyVersion; }
        }

        public string Organization
        {
            get { return GlobalRes.EvvaNor; }
        }

        public string Product
        {
            get { return GlobalRes.SRPInstitute; }
        }

        /// <summary>
        /// Parses the assembly description as a date in the current culture and shows only the full
        /// month name and year. ToTitleCase capitalises the month for cultures that write month
        /// names in lower case. DateTime.Parse throws FormatException when the description is not a
        /// date, so the description must hold a date that can be parsed.
        /// </summary>
        public string Date
        {
            get
            {
                return
                    CultureInfo.CurrentCulture.TextInfo.ToTitleCase(
                        DateTime.Parse(AssemblyInfo.Description).ToString("MMMM yyyy"));
            }
        }

        public string CopyRight
        {
            get { return GlobalRes.CopyrightELSATIA; }
        }

        #endregion
    }

    internal class BackupRestoreViewModel : FrontPageViewModel
    {

        public BackupRestoreViewModel()
        {
            TaskCentre = TaskCentre.ToolsBackupAndRestore;
        }

        public override string DisplayName
        {
            get { return GlobalRes.BackupAndRestore; }
        }

        /// <summary>
        /// Calls base first so the finder section exists, then inserts the reminder at index 0 so
        /// it appears above that section.
        /// </summary>
        protected override void OnInitializeTaskMenu()
        {
            base.OnInitializeTaskMenu();

            TaskMenuSections.Insert(0, new TaskMenuSection
                                       {
                                           Title = GlobalRes.Reminder,
                                           Description = GlobalRes.BackupRestoreDescription
                                       }
                );
        }

        /// <summary>
        /// Asks for a target path and has GPGWrapper encrypt to it. Cancelling the save dialog does
        /// nothing.
        /// </summary>
        public void Backup()
        {
            string filePath;
            IDialogManager dlgMgr = ObjectFactory.GetInstance<IDialogManager>();
            IDataPaths dataPaths = ObjectFactory.GetInstance<IDataPaths>();

            if (dlgMgr.ShowSaveFileDialog(GlobalRes.BackupDatabase, dataPaths.BackupFileName, GlobalRes.PELVELIOBackupFilterNew, out filePath))
            {
                // Removes any earlier file so nothing from a previous backup stays at the chosen
                // path before encryption writes there.
                if (File.Exists(filePath))
                    File.Delete(filePath);
                // Saves the current rebuild-index flag and forces it on for the encryption. The
                // finally block restores the saved value even if Encrypt throws; in that case the
                // exception propagates and no success message is shown.
                bool rebuild = SchemaInfo.GetRebuildIndex();
                SchemaInfo.SetRebuildIndex(true);
                try
                {
                    GPGWrapper gpg = new GPGWrapper();
                    gpg.Encrypt(filePath);
                }
                finally
                {
                    SchemaInfo.SetRebuildIndex(rebuild);
                }
                // With {0} as a newline, the message is the success text, then two newlines, then
                // the chosen path on its own line.
                dlgMgr.ShowMessage(String.Format(GlobalRes.BackupDatabaseSuccessful + "{0}{0}{1}", "\n", filePath), 
                                   GlobalRes.BackupDatabase, MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        /// <summary>
        /// Goes ahead only after OK on the lose-changes warning and after a file is chosen; the
        /// open filter accepts both old and new backup formats. After decryption the application
        /// restarts, so Application.Current must implement IRestartable, or the cast throws
        /// InvalidCastException.
        /// </summary>
        public void Restore()
        {
            IDialogManager dlgMgr = ObjectFactory.GetInstance<IDialogManager>();
            MessageBoxResult res = dlgMgr.ShowMessage(GlobalRes.RestoreLoseChangesPrompt, GlobalRes.RestoreDatabase, MessageBoxButton.OKCancel, MessageBoxImage.Warning);
            if (res == MessageBoxResult.OK)
            {
                string file;
                if (dlgMgr.ShowOpenFileDialog(GlobalRes.RestoreDatabase, GlobalRes.PELVELIOBackupFilterOldAndNew, out file))
                {
                    GPGWrapper gpg = new GPGWrapper();
                    gpg.Decrypt(file);
                    dlgMgr.ShowMessage(GlobalRes.RestoreRestartingPrompt, GlobalRes.RestoreDatabase, MessageBoxButton.OK, MessageBoxImage.Warning);
                    ((IRestartable)(Application.Current)).Restart();
                }
            }
        }
    }

    internal class DataCollectionFormsViewModel : FrontPageViewModel
    {
        private IDialogManager _dialogManager;

        public DataCollectionFormsViewModel()
        {
            TaskCentre = TaskCentre.ToolsDataCollectionForms;
        }

        public override string DisplayName
        {
            get { return GlobalRes.DataCollectionForms; }
        }

        /// <summary>
        /// Resolved on first use and cached, so every form method on this view model shares one
        /// dialog manager instance.
        /// </summary>
        private IDialogManager DialogManager
        {
            get
            {
                if (_dialogManager == null)
                {
                    _dialogManager = ObjectFactory.GetInstance<IDialogManager>();
                }

                return _dialogManager;
            }
        }

        /// <summary>
        /// The six form methods differ only in which resource-named PDF they pass to OpenPdf.
        /// </summary>
        public void OpenChildrensClassActivityForm()
        {
            DialogManager.OpenPdf(GlobalRes.File_ChildrensClassActivities);
        }

        public void OpenJuniorYouthGroupActivityForm()
        {
            DialogManager.OpenPdf(GlobalRes.File_JuniorYouthGroupActivities);
        }

        public void OpenStudyCircleActivityForm()
        {
            DialogManager.OpenPdf(GlobalRes.File_StudyCircleActivities);
        }

        public void OpenChildrensClassParticipantsForm()
        {
            DialogManager.OpenPdf(GlobalRes.File_ChildrensClassParticipants);
        }

        public void OpenJuniorYouthGroupParticipantsForm()
        {
            DialogManager.OpenPdf(GlobalRes.File_JuniorYouthGroupParticipants);
        }

        public void OpenStudyCircleParticipantsForm()
        {
            DialogManager.OpenPdf(GlobalRes.File_StudyCircleParticipants);
        }
    }

    internal class ReferenceGuideViewModel : FrontPageViewModel
    {
        public ReferenceGuideViewModel()
        {
            TaskCentre = TaskCentre.HelpReferenceGuide;
        }

        public override string DisplayName
        {
            get { return GlobalRes.ReferenceGuide; }
        }

        /// <summary>
        /// Resolves a new dialog manager on each call instead of caching one.
        /// </summary>
        public void OpenHelp()
        {
            IDialogManager dlg = ObjectFactory.GetInstance<IDialogManager>();
            dlg.OpenPdf(GlobalRes.File_Help);
        }
    }

    internal class ExportImportFrontPageViewModel : FrontPageViewModel
    {
        public ExportImportFrontPageViewModel()
        {
            TaskCentre = TaskCentre.ToolsExportAndImport;
        }

        /// <summary>
        /// Unlike the getting-started method of the same name, this one picks a file itself and
        /// passes its path to a 400 by 180 modal ExportImportViewModel. Cancelling the picker skips
        /// the dialog.
        /// </summary>
        public void ImportSRPFile()
        {
            string pelvelioFile;
            IDialogManager dialogManager = ObjectFactory.GetInstance<IDialogManager>();
            if (dialogManager.ShowOpenFileDialog(GlobalRes.ImportAreaFile, GlobalRes.ImportAreaFilesExtension, out pelvelioFile))
            {
                dialogManager.ShowModalDialog(new ExportImportViewModel(pelvelioFile), 400, 180);
            }
        }

        /// <summary>
        /// Follows the same order as backup and restore: the base finder section is added first,
        /// then the getting-started description is inserted at the top.
        /// </summary>
        protected override void OnInitializeTaskMenu()
        {
            base.OnInitializeTaskMenu();

            TaskMenuSections.Insert(0, new TaskMenuSection
                {
                    Title = GlobalRes.GettingStarted,
                    Description = GlobalRes.ImportExportDescription
                }
                );
        }

        public override string DisplayName
        {
            get { return GlobalRes.ExportAndImportTitle; }
        }

    }

    internal class GettingStartedPageViewModel : FrontPageViewModel
    {
        #region Members

        public GettingStartedPageViewModel()
        {
            TaskCentre = TaskCentre.HelpGettingStarted;
        }

        public override string DisplayName
        {
            get { return GlobalRes.GettingStartedTitle; }
        }

        #endregion

        #region Open Other Workpanels

        /// <summary>
        /// Created once and cached in _searchCommand. Each run ignores its parameter and calls this
        /// class's ImportSRPFile, which moves to the export and import pane rather than opening a
        /// file dialog.
        /// </summary>
        public ICommand ImportSRPFileCommand
        {
            get
            {
                if (_searchCommand == null)
                    _searchCommand = new RelayCommand(param => this.ImportSRPFile());
                return _searchCommand;
            }
        }

        /// <summary>
        /// Each navigation method builds a new view model and broadcasts it with OpenViewModel; the
        /// Mediator's subscribers decide how it is shown.
        /// </summary>
        public void ConfigureSetupOptions()
        {
            Mediator.Instance.NotifySubscribers(MediatorMessages.OpenViewModel, new SetupOptionsViewModel());
        }

        public void ImportSRPFile()
        {
            Mediator.Instance.NotifySubscribers(MediatorMessages.OpenViewModel, new ExportImportFrontPageViewModel());
        }

        public void NewActivity()
        {
            Mediator.Instance.NotifySubscribers(MediatorMessages.OpenViewModel, new ActivityFormFrontPageViewModel());
        }

        public void NewIndividual()
        {
            Mediator.Instance.NotifySubscribers(MediatorMessages.OpenViewModel, new IndividualFormFrontPageViewModel());
        }

        public void NewLocation()
        {
            Mediator.Instance.NotifySubscribers(MediatorMessages.OpenViewModel, new LocationFormFrontPageViewModel());
        }

        #endregion

        #region Members

        private ICommand _searchCommand;

        #endregion
        
    }
}
