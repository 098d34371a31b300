/*
 * Runs an area-file import on a BackgroundWorker. The worker unpacks the archive, loads the
 * locality and individual tables, then maps geographies and then individuals inside one
 * ActiveRecord session and transaction. The mappers report each row through ReportProgress, which
 * increases the imported count. The count's setter turns it into a percentage and raises
 * ProgressChanged with the cancel flag as user state. The mappers check for cancellation on every
 * row, and a cancel rolls the whole transaction back.
 */
using System.ComponentModel;
using Castle.ActiveRecord;
using PELVELIO.Domain.Models;

namespace PELVELIO.Domain.Import
{
    public class Srp21Importer
    {
        private readonly BackgroundWorker _backgroundWorker;
        private int _importedItemCount;
        private bool _canCancel;

        private int TotalItemCount { get; set; }
        private int ImportedItemCount
        {
            get { return _importedItemCount; }
            set
            {
                _importedItemCount = value;
                // The denominator is padded by a fiftieth so that row progress stays below 100
                // until the final report. For example, 1000 rows give 1000/1020, reported as 98.
                var additionalItems = TotalItemCount/50;
                var percentage = (float) _importedItemCount/(TotalItemCount + additionalItems);
                var percent = (int)(percentage*100);
                _backgroundWorker.ReportProgress(percent, CanCancel);
            }
        }
        private bool CanCancel
        {
            get { return _canCancel; }
            set
            {
                _canCancel = value;
                // Assigning the count to itself reruns its setter, so a change of the cancel flag
                // is reported at once.
                ImportedItemCount = ImportedItemCount;
            }
        }


        public Srp21Importer(RunWorkerCompletedEventHandler completedHandler, ProgressChangedEventHandler progressHandler)
        {
            _backgroundWorker = new BackgroundWorker { WorkerReportsProgress = true };
            _backgroundWorker.RunWorkerCompleted += completedHandler;
            _backgroundWorker.ProgressChanged += progressHandler;
            _backgroundWorker.WorkerSupportsCancellation = true;
        }

        public void FromAreaFilePathAsync(string path)
        {
            // Removing before adding keeps exactly one DoWork subscription across repeated calls.
            // RunWorkerAsync throws InvalidOperationException if the worker is still busy.
            _backgroundWorker.DoWork -= DoWork;
            _backgroundWorker.DoWork += DoWork;
            _backgroundWorker.RunWorkerAsync(path);
        }

        public void CancelImport()
        {
            
            _backgroundWorker.CancelAsync();
            // The running handler keeps going until a mapper sees the pending cancellation on its
            // next row.
            _backgroundWorker.DoWork -= DoWork;
        }

        private void DoWork(object sender, DoWorkEventArgs e)
        {
            using (var areaFileReader = new AreaFileReader())
            {
                areaFileReader.UnpackFile((string)e.Argument);
                
                var localitiesTable = CsvToDataTable.Load(areaFileReader.LocalitiesCsvPath);
                var individualTable = CsvToDataTable.Load(areaFileReader.IndividualsCsvPath);
                // TotalItemCount must be set before ImportedItemCount, because the count's setter
                // divides by it.
                TotalItemCount = localitiesTable.Rows.Count + individualTable.Rows.Count;
                ImportedItemCount = 0;
                CanCancel = true;
                using(new SessionScope())
                using (var transaction = new TransactionScope())
                {
                    var geoMapper = new GeographiesMapper();
                    geoMapper.MapDataTable(localitiesTable, ReportProgress);
                    // Flushing writes the new geographies so that the individual mapper's location
                    // queries can find them.
                    transaction.Flush();

                    var indMapper = new IndividualsMapper();
                    indMapper.MapDataTable(individualTable, ReportProgress);
                    // Checked once, after both mappers. A cancel during geographies also stops the
                    // individual mapper on its first row, because ReportProgress then returns
                    // false.
                    if (_backgroundWorker.CancellationPending)
                    {
                        // The rollback undoes the geographies as well as the individuals.
                        transaction.VoteRollBack();
                        e.Cancel = true;
                    }
                    CanCancel = false;
                }
            }
            // Runs after a cancel too, so 100 is always reported when DoWork finishes without
            // throwing.
            ReportCompleted();
        }

        private void ReportCompleted()
        {
            _backgroundWorker.ReportProgress(100, CanCancel);
        }

        private bool ReportProgress(int numAddedItems)
        {
            ImportedItemCount += numAddedItems;
            return !_backgroundWorker.CancellationPending;
        }
    }
}
