using System.ComponentModel;
using Caliburn.PresentationFramework.ApplicationModel;
using PELVELIO.Domain.Import;
using PELVELIO.Presentation.LocalResources;
using PELVELIO.Presentation.Utility;

namespace PELVELIO.Presentation.ViewModels
{
    /// <summary>
    /// Imports an SRP 2.1 area file while the dialog shows its progress; Cancel stops it while the importer allows.
    /// When it is done the new locations are announced and the dialog closes; an error stays shown.
    /// </summary>
    internal class ExportImportViewModel : Presenter
    {
        private readonly string _areaFilePath;
        private Srp21Importer _importer;
        private int _progress;
        private bool _canCancel;
        private string _error;

        public ExportImportViewModel(string areaFilePath)
        {
            _areaFilePath = areaFilePath;
        }

        public override string DisplayName
        {
            get { return GlobalRes.ImportAreaFile; }
            set { }
        }

        public int Progress
        {
            get { return _progress; }
            private set
            {
                _progress = value;
                NotifyOfPropertyChange(() => Progress);
            }
        }

        public string Error
        {
            get { return _error; }
            private set
            {
                _error = value;
                NotifyOfPropertyChange(() => Error);
            }
        }

        /// <summary>Whether the importer allows a cancel now.</summary>
        public bool CanCancel
        {
            get { return _canCancel; }
            private set
            {
                _canCancel = value;
                NotifyOfPropertyChange(() => CanCancel);
            }
        }

        /// <summary>The import starts once the dialog has loaded, so that the dialog can close when it ends.</summary>
        public override void ViewLoaded(object view, object context)
        {
            base.ViewLoaded(view, context);
            _importer = new Srp21Importer(OnImportCompleted, OnProgressChanged);
            _importer.FromAreaFilePathAsync(_areaFilePath);
        }

        private void OnProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            Progress = e.ProgressPercentage;
            CanCancel = (bool)e.UserState;
        }

        private void OnImportCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            _importer = null;
            CanCancel = false;
            Mediator.Instance.NotifySubscribers(MediatorMessages.LocationAddUpdateDelete, null);
            if (e.Error != null)
                Error = e.Error.Message;
            else
                Close();
        }

        public void Cancel()
        {
            _importer.CancelImport();
        }

        public override bool CanShutdown()
        {
            return _importer == null;
        }
    }
}
