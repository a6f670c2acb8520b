/*
 * Adds an ExtractToDirectory overload that can overwrite existing files, creating each entry's
 * directory before extracting it.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace Scout.Infrastructure
{
    public static class ZipArchiveExtensions
    {
        /// <summary>
        /// ExtractToDirectory через .NET не позволяет указывать, будем ли мы перезаписывать файл, если он существует, поэтому реализуем его вручную
        /// </summary>
        public static void ExtractToDirectory(this ZipArchive archive, string destinationDirectoryName, bool overwrite)
        {
            if (!overwrite)
            {
                // Without overwrite, the framework's own extraction is used unchanged.
                archive.ExtractToDirectory(destinationDirectoryName);
                return;
            }
            // The trailing separator stops a sibling path from passing the prefix test. With root
            // "C:\out\" the path "C:\output\a.txt" fails, while a bare "C:\out" would match.
            var rootPath = Path.GetFullPath(destinationDirectoryName).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            foreach (var file in archive.Entries)
            {
                // записи, ведущие за пределы целевого каталога, пропускаются
                if (!Path.GetFullPath(Path.Combine(destinationDirectoryName, file.FullName)).StartsWith(rootPath, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                var directory = Path.GetDirectoryName(file.FullName);
                // Entries at the archive root have an empty directory name and need no directory
                // created.
                if (directory != "")
                {
                    var directoryPath = Path.Combine(destinationDirectoryName, directory);
                    if (!Directory.Exists(directoryPath))
                    {                    
                        Directory.CreateDirectory(directoryPath);
                    }
                }

                var completeFileName = Path.Combine(destinationDirectoryName, file.FullName);
                // An entry whose name ends in a separator is a directory entry with an empty file
                // name. It only gets its directory created above.
                if (Path.GetFileName(completeFileName) != "")
                {
                    file.ExtractToFile(completeFileName, true);
                }
            }
        }
    }
}
