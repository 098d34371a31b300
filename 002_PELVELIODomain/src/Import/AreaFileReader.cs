/*
 * Unpacks a gzip-compressed tar archive into the import temp folder and gives the paths of the two
 * text files expected inside it. UnpackFile must run before those paths are used. It first
 * inflates the archive into a .tar file in the temp folder, then extracts that tar's entries next
 * to it. Dispose deletes the whole temp folder, including anything else in it, but only after an
 * unpack has finished.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Tar;
using StructureMap;

namespace PELVELIO.Domain.Import
{
    public class AreaFileReader : IDisposable
    {
        public bool FileUnpacked { get; private set; }

        private static string ImportTempFolder
        {
            get
            {
                // Resolved through the StructureMap container on every access, so the folder
                // follows whichever IDataPaths is registered.
                var dataPaths = ObjectFactory.GetInstance<IDataPaths>();
                return dataPaths.ImportTempFolder;
            }
        }

        public string LocalitiesCsvPath
        {
            get
            {
                // The archive is expected to contain its own Temp folder, so the extracted files
                // land in a Temp folder inside the import temp folder.
                return Path.Combine(ImportTempFolder, @"Temp\sttp_L.txt");
            }
        }

        public string IndividualsCsvPath
        {
            get
            {
                return Path.Combine(ImportTempFolder, @"Temp\sttp_M.txt");
            }
        }

        public void UnpackFile(string filePath)
        {
            if (!Directory.Exists(ImportTempFolder))
            {
               Directory.CreateDirectory(ImportTempFolder);
            }

            
            // Order matters: UnTar reads the .tar file that UnGzip writes, named after the archive
            // minus its last extension, so data.gz becomes data.tar.
            UnGzip(filePath); 
            UnTar(filePath);
            // Set only after both steps succeed; if either throws, Dispose leaves the temp folder
            // in place.
            FileUnpacked = true;
        }

        public void Dispose()
        {
            if(FileUnpacked && Directory.Exists(ImportTempFolder))
            {
                Directory.Delete(ImportTempFolder, true);
            }
        }

        private void UnTar(string filePath)
        {
            var fileName = Path.GetFileNameWithoutExtension(filePath) + ".tar";
            var basePath = Path.GetFullPath(ImportTempFolder);
            // The trailing separator stops a sibling folder whose name merely starts the same,
            // such as TempOther next to Temp, from passing the prefix test below.
            var basePrefix = basePath.EndsWith(Path.DirectorySeparatorChar.ToString())
                                 ? basePath
                                 : basePath + Path.DirectorySeparatorChar;
            using (var inputStream = new TarInputStream(File.OpenRead(Path.Combine(ImportTempFolder, fileName))))
            {
                TarEntry entry;
                while ((entry = inputStream.GetNextEntry()) != null)
                {
                    // Leading separators are stripped, so an entry named like an absolute path is
                    // placed under the base folder rather than replacing it in Path.Combine.
                    var entryName = entry.Name.Replace('/', Path.DirectorySeparatorChar)
                        .TrimStart(Path.DirectorySeparatorChar);
                    var destination = Path.GetFullPath(Path.Combine(basePath, entryName));
                    // GetFullPath has already resolved ".." segments, so an entry such as ../x
                    // resolves outside the folder and aborts the whole extraction.
                    if (!destination.StartsWith(basePrefix, StringComparison.OrdinalIgnoreCase))
                    {
                        throw new InvalidDataException("Archive entry lies outside the extraction folder: " + entry.Name);
                    }

                    if (entry.IsDirectory)
                    {
                        Directory.CreateDirectory(destination);
                        continue;
                    }

                    // Tar files may list a file before its folder's own entry, so the parent
                    // folder is created on demand.
                    var parentFolder = Path.GetDirectoryName(destination);
                    if (!Directory.Exists(parentFolder))
                    {
                        Directory.CreateDirectory(parentFolder);
                    }

                    using (var outStream = File.Create(destination))
                    {
                        inputStream.CopyEntryContents(outStream);
                    }
                }
            }
        }

        private void UnGzip(string filePath)
        {
            // A 4096-byte buffer is reused for every block copied from the decompressing stream.
            var data = new byte[4096];
            using (Stream inStream = new GZipInputStream(File.OpenRead(filePath)))
            {
                var fileName = Path.GetFileNameWithoutExtension(filePath) + ".tar";
                using (var outStream = File.Create(Path.Combine(ImportTempFolder,fileName)))
                {
                    StreamUtils.Copy(inStream, outStream, data);
                }
            }  
        }
    }
}
