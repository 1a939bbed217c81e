/*
 * Opens a file or folder with its associated application, tests whether a file's bytes fit
 * Shift_JIS or BOM-marked UTF-16, and makes unique temporary files. Before opening,
 * getActualExistingFileSystemInfoPath may redirect a system-drive path into VirtualStore. It uses
 * static fields computed once at type initialization, so a marker file added later has no effect
 * until restart. GetRandomTempFileName builds on CreateRandomTempFile.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace Util {
    public static class FileHandler {

        /// <summary>
        /// インストールフォルダがユーザーによりインストールされているか(StandardUserModeファイルが入っているか)どうかを返す
        /// </summary>
        public static readonly bool IsInstalledInStandardUserMode = File.Exists(Path.Combine(Application.StartupPath, "StandardUserMode"));
        /// <summary>
        /// ディレクトリ "VirtualStore" のパスを返す
        /// </summary>
        public static readonly string VirtualStorePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "VirtualStore");
        /// <summary>
        /// システムドライブのルートパスを返す
        /// </summary>
        private static readonly string systemDriveRootPath = Path.GetPathRoot(Path.GetFullPath(Environment.GetFolderPath(Environment.SpecialFolder.SystemX86) + Path.DirectorySeparatorChar));

        /// <summary>
        /// 引数 fileSystemInfo に示すファイルやディレクトリを関連付けされた適切なアプリケーションで開く。
        /// </summary>
        /// <param name="fileSystemInfo"></param>
        public static void ShowFileOrDirectoryInRelatedApplication(FileSystemInfo fileSystemInfo) {
            // Mono on Linux never starts the desktop's opener for a document (Access denied): xdg-open is started directly there.
            if (Environment.OSVersion.Platform == PlatformID.Unix) { System.Diagnostics.Process.Start("xdg-open", "\"" + getActualExistingFileSystemInfoPath(fileSystemInfo) + "\""); return; }
            // On other platforms the path itself is started, letting the shell choose the
            // application or open a folder view.
            System.Diagnostics.Process.Start(getActualExistingFileSystemInfoPath(fileSystemInfo));
        }

        /// <summary>
        /// 存在する実際のパスを返す。システムフォルダなどに対し標準ユーザモードでインストールされた場合は "VirtualStore" 内にファイルが作られる。
        /// 実際のパスに無い場合は、引数の値をそのまま返す
        /// </summary>
        /// <param name="sourceFileSystemInfo"></param>
        private static string getActualExistingFileSystemInfoPath(FileSystemInfo sourceFileSystemInfo) {
            string filePath = sourceFileSystemInfo.FullName;
            // Only paths on the system drive, such as under C:\, can be redirected; the prefix
            // test is a case-sensitive StartsWith.
            if (!filePath.StartsWith(systemDriveRootPath)) {
                return filePath;
            }
            if (!IsInstalledInStandardUserMode) {
                return filePath;
            }
            // Drops everything up to the first separator and places the rest under VirtualStore.
            // Example: C:\Program Files\App\log.txt becomes <VirtualStorePath>\Program
            // Files\App\log.txt.
            var virtualStoreSourceFilePath = Path.Combine(VirtualStorePath, filePath.Substring(filePath.IndexOf(Path.DirectorySeparatorChar) + 1));
            // The redirect is used only when a file or directory really exists there.
            if (!Directory.Exists(virtualStoreSourceFilePath) && !File.Exists(virtualStoreSourceFilePath)) {
                return filePath;
            }
            return virtualStoreSourceFilePath;
        }

        /// <summary>
        /// 引数が Shift_JIS と判別いた場合は true を返す
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static bool IsFileEncodingShiftJis(string filePath) {
            // Returns false at the first byte that cannot stand alone or form a valid pair, so an
            // empty or all-ASCII file counts as Shift_JIS.
            using (var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read)) {
                while (true) {
                    int value = fs.ReadByte();
                    if (value == -1) {
                        return true;
                    }
                    if (0 <= value && value <= 0x7F) {
                        continue;
                    } else if (0xA1 <= value && value <= 0xDF) {
                        continue;
                    } else if ((0x81 <= value && value <= 0x9F) || (0xE0 <= value && value < 0xFC)) {
                        var value2 = fs.ReadByte();
                        if (0x40 <= value2 && value2 <= 0x7E) {
                            continue;
                        } else if (0x80 <= value2 && value2 <= 0xFC) {
                            continue;
                        }
                    }
                    // Reached by bytes 0x80, 0xA0 and 0xFC–0xFF, and by a lead byte with a bad or
                    // missing trail.
                    return false;
                }
            }
        }

        /// <summary>
        /// 引数が UTF16(Byte_OrderMark 付き) と判別いた場合は true を返す
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static bool IsFileEncodingUtf16(string filePath) {
            using (var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read)) {
                // An even length also guarantees that every later two-byte read finds both bytes.
                if (fs.Length < sizeof(ushort) || fs.Length % sizeof(ushort) != 0) {
                    return false;
                }
                using (var br = new BinaryReader(fs)) {
                    Func<ushort> readUshort;
                    // BinaryReader reads little-endian, so 0xFEFF means the file starts FF FE and
                    // stays little-endian. 0xFFFE means FE FF, and later units are rebuilt high
                    // byte first.
                    var firstValue = br.ReadUInt16();
                    switch (firstValue) {
                        case 0xFEFF:
                            readUshort = () => br.ReadUInt16();
                            break;
                        case 0xFFFE:
                            readUshort = () => (ushort)(br.ReadByte() << 8 | br.ReadByte());
                            break;
                        default:
                            return false;
                    }
                    while (fs.Position < fs.Length) {
                        var value = readUshort();
                        if (value >= 0x0000 && value <= 0xD7FF) {
                            continue;
                        }
                        if (value >= 0xE000 && value <= 0xFFFF) {
                            continue;
                        }
                        // A high surrogate must be followed by a low surrogate 0xDC00–0xDFFF; a
                        // lone low surrogate falls to false below.
                        if (value >= 0xD800 && value <= 0xDBFF) {
                            if (fs.Position + sizeof(ushort) > fs.Length) {
                                return false;
                            }
                            var value2 = readUshort();
                            if (value2 < 0xDC00 || value2 > 0xDFFF) {
                                return false;
                            }
                            continue;
                        }
                        return false;
                    }
                }
            }
            // A file holding only the BOM also passes.
            return true;
        }

        /// <summary>
        /// ランダムな一時ファイル名を生成する。
        /// 生成が完了したらすぐにこのメソッド内でファイルを作成する
        /// </summary>
        /// <param name="extension"></param>
        /// <returns></returns>
        public static string CreateRandomTempFile(string extension = "") {
            string filePath = null;
            Exception lastException = null;
            var tempPath = new DirectoryInfo(Path.Combine(Path.GetTempPath(), "PCPro"));
            tempPath.Create();
            for (int index = 0; index < 1000; index++) {
                // The extension is appended as given, so the caller supplies the dot, e.g. ".csv".
                filePath = Path.Combine(tempPath.FullName, string.Format("{0}_{1}{2}", Path.GetRandomFileName(), DateTime.Now.ToString("yyyyMMddHHmmssffff"), extension));
                try {
                    // CreateNew throws IOException if the name exists, sending the loop to another
                    // try. The stream closes on return, leaving an empty file.
                    using (new FileStream(filePath, FileMode.CreateNew)) {
                        return filePath;
                    }
                } catch (IOException ex) {
                    lastException = ex;
                }
            }
            // After 1000 failed attempts the last IOException is rethrown; other exception types
            // leave at once.
            throw lastException;
        }

        /// <summary>
        /// tempファイル名を生成し、ファイルの参照を消す
        /// </summary>
        /// <param name="extension"></param>
        /// <returns></returns>
        public static string GetRandomTempFileName(string extension = "") {
            // The file is created and then deleted; if the delete fails, the empty file stays.
            var filePath = CreateRandomTempFile(extension);
            try {
                File.Delete(filePath);
            } catch (IOException) {
                // 無視
            }
            return filePath;
        }
    }
}
