// Stand-in for the GnuPG program that the GPG folder holds on Windows (gpg.exe): runs the system's gpg with the same
// arguments, taking a passphrase from the caller (loopback), and gives back its exit code. Input and error output
// are the caller's own.
using System;
using System.Diagnostics;
using System.Linq;

namespace GnuPG
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var arguments = string.Join(" ", new[] { "--pinentry-mode", "loopback" }.Concat(args).Select(Quote));
            using (var gpg = Process.Start(new ProcessStartInfo("gpg", arguments) { UseShellExecute = false }))
            {
                gpg.WaitForExit();
                return gpg.ExitCode;
            }
        }

        private static string Quote(string argument)
        {
            return "\"" + argument.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }
    }
}
