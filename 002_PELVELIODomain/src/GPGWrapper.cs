using System;
using System.Data.SqlServerCe;
using System.Diagnostics;
using System.IO;
using StructureMap;

namespace PELVELIO.Domain
{
    /// <summary>
    /// Backs the database up into a file encrypted with the GnuPG program of the GPG folder (symmetric, in batch mode),
    /// and takes a backup back as the restore file that the next start swaps in. An old backup, a plain database,
    /// is taken as it is.
    /// </summary>
    public class GPGWrapper
    {
        private const string Passphrase = "PELVELIO";

        private readonly IDataPaths _dataPaths = ObjectFactory.GetInstance<IDataPaths>();

        public void Encrypt(string outputFile)
        {
            RunGpg(string.Format("--output \"{0}\" --symmetric \"{1}\"", outputFile, _dataPaths.DatabaseFilePath));
        }

        public void Decrypt(string inputFile)
        {
            var restoreFile = _dataPaths.DatabaseRestoreFilePath;
            if (File.Exists(restoreFile))
                File.Delete(restoreFile);

            if (!IsEncrypted(inputFile))
            {
                CheckDatabase(inputFile);
                File.Copy(inputFile, restoreFile);
                return;
            }
            try
            {
                RunGpg(string.Format("--output \"{0}\" --decrypt \"{1}\"", restoreFile, inputFile));
            }
            catch
            {
                if (File.Exists(restoreFile))
                    File.Delete(restoreFile);
                throw;
            }
        }

        /// <summary>OpenPGP data starts with a packet tag (high bit set) or with an ASCII armour line.</summary>
        private static bool IsEncrypted(string file)
        {
            var head = new byte[14];
            using (var stream = File.OpenRead(file))
                stream.Read(head, 0, head.Length);
            return (head[0] & 0x80) != 0 || System.Text.Encoding.ASCII.GetString(head) == "-----BEGIN PGP";
        }

        private static void CheckDatabase(string file)
        {
            using (var connection = new SqlCeConnection("Data Source = " + file))
            {
                connection.Open();
                new SqlCeCommand("SELECT COUNT(*) FROM [individuals]", connection).ExecuteScalar();
            }
        }

        private void RunGpg(string arguments)
        {
            var startInfo = new ProcessStartInfo(Path.Combine(_dataPaths.GpgFolderPath, "gpg.exe"), "--batch --yes --passphrase-fd 0 " + arguments)
                                {
                                    UseShellExecute = false,
                                    CreateNoWindow = true,
                                    RedirectStandardInput = true,
                                    RedirectStandardError = true
                                };
            using (var gpg = Process.Start(startInfo))
            {
                gpg.StandardInput.WriteLine(Passphrase);
                gpg.StandardInput.Close();
                var error = gpg.StandardError.ReadToEnd();
                gpg.WaitForExit();
                if (gpg.ExitCode != 0)
                    throw new IOException("GnuPG failed: " + error.Trim());
            }
        }
    }
}
