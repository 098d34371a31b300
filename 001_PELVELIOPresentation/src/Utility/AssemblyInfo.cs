/*
 * The program's version and its release date (the assembly's description), as the About page shows them.
 */
using System.Reflection;

namespace PELVELIO.Presentation.Utility
{
    public static class AssemblyInfo
    {
        public static string AssemblyVersion
        {
            get { return typeof(AssemblyInfo).Assembly.GetName().Version.ToString(); }
        }

        public static string Description
        {
            get { return ((AssemblyDescriptionAttribute)typeof(AssemblyInfo).Assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false)[0]).Description; }
        }
    }
}
