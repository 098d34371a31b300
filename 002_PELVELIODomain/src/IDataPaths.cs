/*
 * Exposes read-only string paths for database, restore, index, Gpg, import-temp and backup
 * storage; no setters are declared.
 */
namespace PELVELIO.Domain
{
    public interface IDataPaths
    {
        string DatabaseFolderPath { get; }

        string DatabaseFilePath { get; }

        string DatabaseRestoreFilePath { get; }

        string IndexFolderPath { get; }

        string GpgFolderPath { get; }

        string ImportTempFolder { get; }

        string BackupFileName { get; }
    }
}
