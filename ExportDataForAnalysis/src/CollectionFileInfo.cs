/*
 * Finds the folders that may hold the program's log files and indexes those that contain data. The
 * static constructor gathers candidate base paths, each with a display label at the same index:
 * the 32-bit Program Files install folder, the install folder read from the registry, and each
 * user profile's VirtualStore copy of it. Each candidate that exists and is not yet seen is
 * scanned once and kept only if the scan reports alias names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Collections.Concurrent;
using Microsoft.Win32;

namespace ExportDataForAnalysis
{
    public static class CollectionFileInfo
    {
        /// <summary>
        /// Stays null when the registry gives no usable install path, because it is set only in
        /// that branch.
        /// </summary>
        public static readonly FileInfo VersionFileInfo;
        public static readonly Dictionary<string, CollectionFileInfoEachBasePath> BasePathLogFilesDictionary = new Dictionary<string, CollectionFileInfoEachBasePath>();  // 収集対象ベースパス→実在ファイルパス；ディレクトリを一度しかスキャンしないようにする
        public static readonly Dictionary<string, string> BasePathLabelDictionary = new Dictionary<string, string>();  // 収集対象ベースパス→ラベル

        private const string PCPRO_USER_MODE_INSTALL_DIRECTORY_NAME = "SV9500 PCPro(User Mode)";
        public const string VIRTUAL_STORE_PATH = @"AppData\Local\VirtualStore";

        static CollectionFileInfo()
        {
            string x86FolderPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
            var basePathList = new List<string>() { Path.Combine(x86FolderPath, PCPRO_USER_MODE_INSTALL_DIRECTORY_NAME) };
            var basePathDescriptionList = new List<string>() { Path.Combine("Program Files", PCPRO_USER_MODE_INSTALL_DIRECTORY_NAME) };

            // An exception here stops gathering candidates but keeps those already added, and each
            // path and its label are added together.
            try
            {
                string installedPath = GetPCProInstalledPath();
                if (!string.IsNullOrEmpty(installedPath))
                {
                    basePathList.Add(installedPath);

                    string rootPath = GetFolderPathFromDriveRoot(installedPath);
                    basePathDescriptionList.Add(string.IsNullOrEmpty(rootPath) ? "(Drive Root)" : rootPath);

                    VersionFileInfo = new FileInfo(Path.Combine(installedPath, "Bin", "version"));
                }

                // The parent of the current profile folder is the folder that holds every profile,
                // for example C:\Users, so each subfolder counts as one user.
                var userProfileDirectoryInfo = new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile))).Parent;
                if (userProfileDirectoryInfo.Exists)
                {
                    foreach (var userDirectoryInfo in userProfileDirectoryInfo.EnumerateDirectories())
                    {
                        // 仮想化対象のディレクトリについてはProgram Filesを仮想的にアクセスしていると捉え、Program Files→VirtualStore
                        basePathList.Add(Path.Combine(userProfileDirectoryInfo.FullName, userDirectoryInfo.Name, VIRTUAL_STORE_PATH, GetFolderPathFromDriveRoot(x86FolderPath), PCPRO_USER_MODE_INSTALL_DIRECTORY_NAME));
                        basePathDescriptionList.Add(Path.Combine(@"Users", userDirectoryInfo.Name, PCPRO_USER_MODE_INSTALL_DIRECTORY_NAME));
                    }
                }
            }
            catch
            {
                // MEMO: security操作に失敗。スルー
            }

            foreach (int i in Enumerable.Range(0, basePathList.Count))
            {
                string path = basePathList[i];
                // Checking for the key avoids a duplicate-key exception when the registry path
                // equals the Program Files path.
                if (!BasePathLogFilesDictionary.ContainsKey(path) && Directory.Exists(path))
                {
                    var item = new CollectionFileInfoEachBasePath(path);
                    // A folder whose scan finds no alias names gets no entry in either dictionary.
                    if (item.SeemsPbxAliasNames.Count() > 0)
                    {
                        BasePathLogFilesDictionary.Add(path, item);
                        BasePathLabelDictionary.Add(path, basePathDescriptionList[i]);
                    }
                }
            }

        }

        public static string GetPCProInstalledPath()
        {
            const string regName = @"HKEY_LOCAL_MACHINE\SOFTWARE\CALTETIX\IMXMAT\1.0";
            const string valueName = "OpLogPath";

            var opLogPath = (string)Registry.GetValue(regName, valueName, null);
            if (!string.IsNullOrEmpty(opLogPath))
            {
                var diOpLogPath = new DirectoryInfo(opLogPath);
                if (diOpLogPath.Exists)
                {
                    // The install root is two levels above the log folder, so D:\App\Log\Op gives
                    // D:\App. A missing value or folder gives an empty string.
                    return diOpLogPath.Parent.Parent.FullName;
                }
            }

            return string.Empty;
        }

        public static string GetFolderPathFromDriveRoot(string fullName)
        {
            // Drops everything up to the first separator, so C:\Program Files (x86) gives Program
            // Files (x86) and C:\ gives an empty string. A string with no separator comes back
            // unchanged.
            return fullName.Substring(fullName.IndexOf(Path.DirectorySeparatorChar) + 1);
        }
    }
}
