using System;
using System.IO;
using System.IO.Packaging;

namespace Util
{
    using System.IO.Compression;

    /// <summary>
    /// Package.Open requires WindowsBase.dll, which is included in .NET Framework 3.0 or later.
    /// </summary>
    public static class ZipHandler
    {
        /// <summary>
        /// Adds one file as a compressed part whose name is packagePartPath; a second call with the
        /// same path fails because the package already holds that part.
        /// </summary>
        public static void AppendPackagePart(Package targetPackage, string sourceFilePath, string contentType, string packagePartPath)
        {
            var uri = PackUriHelper.CreatePartUri(new Uri(packagePartPath, UriKind.Relative));

            // Create PackagePart.
            PackagePart part = targetPackage.CreatePart(uri, contentType, CompressionOption.Normal);

            // The part stream is not disposed here; its contents are written out when the package
            // is closed.
            var stream = part.GetStream();

            using (var fileStream = new FileStream(sourceFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                var buffer = new byte[1000];
                
                int readSize;
                while ((readSize = fileStream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    stream.Write(buffer, 0, readSize);
                }
            }
        }

        public static void Compress(FileInfo zipFileInfo, DirectoryInfo directoryInfo)
        {
            using (Package writePackage = Package.Open(zipFileInfo.FullName, System.IO.FileMode.Create))
            {
                // Only the top-level files are packed; subfolders and their contents are not
                // included.
                foreach (var fileInfo in directoryInfo.GetFiles())
                {
                    // The file name alone becomes the part URI, so names must be valid relative
                    // URIs.
                    AppendPackagePart(writePackage, fileInfo.FullName, predictContentType(fileInfo), fileInfo.Name);
                }
            }
        }

        public static void Uncompress(FileInfo sourceFileInfo, DirectoryInfo destDirectoryInfo)
        {
            using (Package sourcePackage = Package.Open(sourceFileInfo.FullName, System.IO.FileMode.Open))
            {
                foreach (var part in sourcePackage.GetParts())
                {
                    // Part URIs are escaped and start with '/', so they are unescaped and the
                    // leading slash is removed to get a path under the destination.
                    var extractFile = new FileInfo(Path.Combine(destDirectoryInfo.FullName, Uri.UnescapeDataString(part.Uri.ToString()).TrimStart('/')));

                    // Rejects a part whose resolved path leaves the destination folder, for
                    // example through "..".
                    if (!IsInsideDirectory(extractFile, destDirectoryInfo))
                    {
                        throw new IOException("Package part path is outside the destination directory: " + part.Uri);
                    }

                    extractFile.Directory.Create();

                    var readStream = part.GetStream();
                    // FileMode.Create overwrites any existing file with the same name.
                    using (var fileStream = new FileStream(extractFile.FullName, FileMode.Create))
                    {
                        byte[] buffer = new byte[1000];
                        int readSize;
                        while ((readSize = readStream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            fileStream.Write(buffer, 0, readSize);
                        }
                    }
                }
            }
        }

        private static bool IsInsideDirectory(FileInfo fileInfo, DirectoryInfo directoryInfo)
        {
            var basePath = directoryInfo.FullName;
            // Appending a separator keeps "C:\out" from matching a sibling such as
            // "C:\output\a.txt".
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) && !basePath.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }
            return fileInfo.FullName.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Maps only a few extensions; everything else is packed as binary.
        /// </summary>
        private static string predictContentType(FileInfo fileInfo)
        {
            switch (fileInfo.Extension.ToLower())
            {
                case ".txt":
                case ".tsv":
                case ".log":
                    return "text/plain";
                case ".xml":
                    return "text/xml";
                case ".html":
                    return "text/html";
                default:
                    return "application/octet-stream";
            }
        }
    }
}
