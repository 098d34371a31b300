// Stand-in for the GnuPG program that the GPG folder holds on Windows (gpg.exe): runs the system's gpg with the same
// arguments, taking a passphrase from the caller (loopback), and gives back its exit code. Input and error output
// are the caller's own. The system's gpg is the first gpg.exe or gpg on the PATH outside this stand-in's own folder.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace GnuPG
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var systemGpg = FindSystemGpg();
            if (systemGpg == null)
            {
                Console.Error.WriteLine("gpg: no GnuPG program on the PATH");
                return 2;
            }
            var arguments = string.Join(" ", new[] { "--pinentry-mode", "loopback" }.Concat(args).Select(Quote));
            using (var gpg = Process.Start(new ProcessStartInfo(systemGpg, arguments) { UseShellExecute = false }))
            {
                gpg.WaitForExit();
                return gpg.ExitCode;
            }
        }

        /// <summary>
        /// A bare "gpg" would be looked for first in the folder of the program that starts it on Windows, which is this
        /// stand-in's own: the path is worked out here instead, so that it never starts itself.
        /// </summary>
        private static string FindSystemGpg()
        {
            var ownFolder = Folder(AppDomain.CurrentDomain.BaseDirectory);
            return (Environment.GetEnvironmentVariable("PATH") ?? "").Split(Path.PathSeparator)
                .Select(folder => folder.Trim('"'))
                .Where(folder => folder.Length > 0 && !string.Equals(Folder(folder), ownFolder, StringComparison.OrdinalIgnoreCase))
                .SelectMany(folder => new[] { "gpg.exe", "gpg" }.Select(name => Path.Combine(folder, name)))
                .FirstOrDefault(File.Exists);
        }

        private static string Folder(string path)
        {
            return Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        private static string Quote(string argument)
        {
            return "\"" + argument.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }
    }
}
