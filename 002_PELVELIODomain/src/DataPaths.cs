/*
 * Builds the program's fixed file-system locations once, in the constructor. The database, restore
 * copy, search index and import temp folders sit under a PELVELIO folder in the user's roaming
 * application-data folder. The GPG folder sits beside the entry assembly's executable. These paths
 * are set once and then only read, but the backup file name is rebuilt from the local date on
 * every read.
 */
using System;
using System.IO;
using System.Reflection;

namespace PELVELIO.Domain
{
    public class DataPaths:IDataPaths
    {
        public DataPaths()
        {
            var applicationPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            DatabaseFolderPath = Path.Combine(applicationPath, "PELVELIO");
            DatabaseFilePath = Path.Combine(DatabaseFolderPath, "PELVELIO.sdf");
            DatabaseRestoreFilePath = Path.Combine(DatabaseFolderPath, "RESTORESRPI.sdf");
            IndexFolderPath = Path.Combine(DatabaseFolderPath, "Index");
            ImportTempFolder = Path.Combine(DatabaseFolderPath, "Temp");
            var entryAssembly = Assembly.GetEntryAssembly();
            // Assembly.GetEntryAssembly returns null when the process has no managed entry point,
            // and the next line would then throw.
            var installedLocation = Path.GetDirectoryName(entryAssembly.Location);
            GpgFolderPath = Path.Combine(installedLocation, "GPG");
        }
        public string DatabaseFolderPath { get; private set; }
        public string DatabaseFilePath { get; private set; }
        public string DatabaseRestoreFilePath { get; private set; }
        public string IndexFolderPath { get; private set; }
        public string GpgFolderPath { get; private set; }
        public string ImportTempFolder { get; private set; }
        public string BackupFileName
        {
            // Evaluated on each access, so two reads on either side of midnight give different
            // names; read it once when one name must be used for both writing and reporting.
            get { return "PELVELIO Backup " + DateTime.Now.ToString("yyyy-MM-dd") + ".srpib"; }
        }
    }
}
