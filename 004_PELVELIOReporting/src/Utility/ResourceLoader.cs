/*
 * Opens embedded resource streams from an assembly given by name, by Assembly instance or by a
 * type inside it. The two latter overloads reduce their argument to the simple assembly name and
 * call the string overload.
 */
using System;
using System.IO;
using System.Reflection;

namespace PELVELIO.Reporting.Utility
{
    public static class ResourceLoader
    {
        public static Stream GetEmbeddedFile(string assemblyName, string fileName)
        {
            try
            {
                Assembly assembly = System.Reflection.Assembly.Load(assemblyName);
                // The manifest name is the assembly name, a dot, then fileName: assembly A with
                // Reports.X.rdlc looks up A.Reports.X.rdlc.
                Stream stream = assembly.GetManifestResourceStream(
                    assemblyName + "." + fileName);

                if (stream == null) {
                    throw new Exception("Could not locate embedded resource " +
                        "'" + fileName + "' in assembly " +
                        "'" + assemblyName + "'");
                }

                return stream;
            }
            catch (Exception e)
            {
                // Every failure, including the not-found case just above, is rethrown as a plain
                // Exception whose message begins with the assembly name.
                throw new Exception(assemblyName + ": " + e.Message);
            }

        }

        public static Stream GetEmbeddedFile(Assembly assembly, string fileName)
        {
            string assemblyName = assembly.GetName().Name;
            return GetEmbeddedFile(assemblyName, fileName);
        }

        public static Stream GetEmbeddedFile(Type type, string fileName)
        {
            string assemblyName = type.Assembly.GetName().Name;
            return GetEmbeddedFile(assemblyName, fileName);
        }
    }
}
