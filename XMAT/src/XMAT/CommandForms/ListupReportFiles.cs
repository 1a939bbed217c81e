/*
 * Tracks the up to five files behind one listup report: a data XML, a regular record TSV with its
 * positions file, and an optional alternate TSV and positions pair. Instances come from explicit
 * file infos, from copying another instance into the report directory, or from extracting a
 * package written by WritePackageFile, where each part sits under commandName/ListupData/fileName.
 * CreateRecordReader chooses which record pair to read, and DeleteFiles removes whichever files
 * still exist.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Web;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms {
    public class ListupReportFiles {
        #region Const
        /// <summary>
        /// These names are both the part file names written into the package and the keys the
        /// package constructor matches on.
        /// </summary>
        private const string LISTUP_DATA_XML_FILE_NAME = "listupData.xml";
        private const string REGULAR_RECORD_TSV_FILE_NAME = "records.tsv";
        private const string REGULAR_RECORD_POSITIONS_DAT_FILE_NAME = "recordPositions.dat";
        private const string ALT_RECORD_TSV_FILE_NAME = "records alt.tsv";
        private const string ALT_RECORD_POSITIONS_DAT_FILE_NAME = "recordPositions alt.dat";
        #endregion
        #region Static Methods

        /// <summary>
        /// Copies into the report directory and overwrites existing files; with commandName "A" and
        /// nombreFormat "_2" the targets are A_2.xml, A.records_2.tsv and A.recordPositions_2.dat.
        /// The alternate pair is copied only when the source alternate TSV still exists on disk;
        /// otherwise both alternate fields of the result are null.
        /// </summary>
        public static ListupReportFiles CopyAndCreate(ListupReportFiles sourceListupReportFiles, string commandName, string nombreFormat) {
            FileInfo copiedListupDataXmlFileInfo = sourceListupReportFiles.ListupDataXmlFileInfo.CopyTo(
                    Path.Combine(ListupCommandFormProcessor.ListupReportFilesDirectoryInfo.FullName, $"{commandName}{nombreFormat}.xml"), true);

            FileInfo copiedRegularRecordsTsvFileInfo = sourceListupReportFiles.RegularRecordsTsvFileInfo.CopyTo(
                    Path.Combine(ListupCommandFormProcessor.ListupReportFilesDirectoryInfo.FullName, $"{commandName}.records{nombreFormat}.tsv"), true);
            FileInfo copiedRegularRecordPositionsDatFileInfo = sourceListupReportFiles.RegularRecordPositionsDatFileInfo.CopyTo(
                    Path.Combine(ListupCommandFormProcessor.ListupReportFilesDirectoryInfo.FullName, $"{commandName}.recordPositions{nombreFormat}.dat"), true);

            FileInfo copiedAltRecordsTsvFileInfo = null, copiedAltRecordPositionsDatFileInfo = null;
            if (sourceListupReportFiles.AltRecordsTsvFileInfo != null) {
                // Refresh drops the cached file state so that Exists reflects the disk now rather
                // than when the FileInfo was first read.
                sourceListupReportFiles.AltRecordsTsvFileInfo.Refresh();

                if (sourceListupReportFiles.AltRecordsTsvFileInfo.Exists) {
                    copiedAltRecordsTsvFileInfo = sourceListupReportFiles.AltRecordsTsvFileInfo.CopyTo(
                            Path.Combine(ListupCommandFormProcessor.ListupReportFilesDirectoryInfo.FullName, $"{commandName}.records alt{nombreFormat}.tsv"), true);
                    copiedAltRecordPositionsDatFileInfo = sourceListupReportFiles.AltRecordPositionsDatFileInfo.CopyTo(
                            Path.Combine(ListupCommandFormProcessor.ListupReportFilesDirectoryInfo.FullName, $"{commandName}.recordPositions alt{nombreFormat}.dat"), true);
                }
            }

            return new ListupReportFiles(copiedListupDataXmlFileInfo, copiedRegularRecordsTsvFileInfo,
                copiedRegularRecordPositionsDatFileInfo, copiedAltRecordsTsvFileInfo, copiedAltRecordPositionsDatFileInfo);
        }
        #endregion

        /// <summary>
        /// The alternate fields are null when there is no alternate pair, and the code reading them
        /// checks the alternate TSV for null before use.
        /// </summary>
        public readonly FileInfo ListupDataXmlFileInfo, RegularRecordsTsvFileInfo, RegularRecordPositionsDatFileInfo, AltRecordsTsvFileInfo, AltRecordPositionsDatFileInfo;

        public ListupReportFiles(FileInfo listupDataXmlFileInfo, FileInfo regularRecordsTsvFileInfo, FileInfo regularRecordPositionsDatFileInfo,
            FileInfo altRecordsTsvFileInfo, FileInfo altRecordPositionsDatFileInfo) {
            this.ListupDataXmlFileInfo = listupDataXmlFileInfo;
            this.RegularRecordsTsvFileInfo = regularRecordsTsvFileInfo;
            this.RegularRecordPositionsDatFileInfo = regularRecordPositionsDatFileInfo;
            this.AltRecordsTsvFileInfo = altRecordsTsvFileInfo;
            this.AltRecordPositionsDatFileInfo = altRecordPositionsDatFileInfo;
        }

        /// <summary>
        /// Extracts each recognised part of the package to a new temporary file; parts with other
        /// file names are skipped, and any expected file that is absent stays null. commandName is
        /// taken from the last recognised part and stays empty when none match.
        /// </summary>
        public ListupReportFiles(Package sourcePackage, out string commandName) {
            commandName = String.Empty;

            Dictionary<string, FileInfo> fileNameToFileInfoDictionary = new Dictionary<string, FileInfo>() {
                {LISTUP_DATA_XML_FILE_NAME, null },
                {REGULAR_RECORD_TSV_FILE_NAME, null }, {REGULAR_RECORD_POSITIONS_DAT_FILE_NAME, null },
                {ALT_RECORD_TSV_FILE_NAME, null }, {ALT_RECORD_POSITIONS_DAT_FILE_NAME, null }
            };

            foreach (PackagePart part in sourcePackage.GetParts()) {
                // A part URI such as /Sales/ListupData/records.tsv is URL-decoded and split into
                // "", "Sales", "ListupData" and "records.tsv", so index 1 is the command name and
                // index 3 the file name.
                string[] partUriStringArray = HttpUtility.UrlDecode(part.Uri.ToString()).Split('/');
                string targetFileName = partUriStringArray[3];

                if (fileNameToFileInfoDictionary.Keys.Contains(targetFileName)) {
                    commandName = partUriStringArray[1];

                    FileInfo fileInfo = new FileInfo(Util.FileHandler.CreateRandomTempFile(""));
                    using (var packageStream = part.GetStream()) {
                        using (var tempFileStream = new FileStream(fileInfo.FullName, FileMode.Create)) {
                            var sourcePackagePartBuffer = new byte[1000];

                            int bytesRead = 0;
                            // Copies in chunks of 1000 bytes until Read returns 0 at the end of
                            // the stream.
                            while ((bytesRead = packageStream.Read(sourcePackagePartBuffer, 0, sourcePackagePartBuffer.Length)) > 0) {
                                tempFileStream.Write(sourcePackagePartBuffer, 0, bytesRead);
                            }
                        }
                    }
                    fileNameToFileInfoDictionary[targetFileName] = fileInfo;
                }
            }
            this.ListupDataXmlFileInfo = fileNameToFileInfoDictionary[LISTUP_DATA_XML_FILE_NAME];
            this.RegularRecordsTsvFileInfo = fileNameToFileInfoDictionary[REGULAR_RECORD_TSV_FILE_NAME];
            this.RegularRecordPositionsDatFileInfo = fileNameToFileInfoDictionary[REGULAR_RECORD_POSITIONS_DAT_FILE_NAME];

            // Every key was pre-added with null, so these lookups always succeed and yield null
            // when the package had no alternate part.
            fileNameToFileInfoDictionary.TryGetValue(ALT_RECORD_TSV_FILE_NAME, out this.AltRecordsTsvFileInfo);
            fileNameToFileInfoDictionary.TryGetValue(ALT_RECORD_POSITIONS_DAT_FILE_NAME, out this.AltRecordPositionsDatFileInfo);
        }

        public ListupReportForm.RecordReader CreateRecordReader(bool forBatchFormat) {
            // Batch format always reads the regular pair; otherwise the alternate pair is used
            // when its TSV exists. Exists here is the value FileInfo cached at its last refresh.
            if (forBatchFormat || AltRecordsTsvFileInfo == null || !AltRecordsTsvFileInfo.Exists) {
                return new ListupReportForm.RecordReader(this.RegularRecordsTsvFileInfo, this.RegularRecordPositionsDatFileInfo);
            } else {
                return new ListupReportForm.RecordReader(this.AltRecordsTsvFileInfo, this.AltRecordPositionsDatFileInfo);
            }
        }

        /// <summary>
        /// Each file is tried separately, so one failed delete does not stop the rest.
        /// </summary>
        public void DeleteFiles() {
            List<FileInfo> fileInfoList = new List<FileInfo>();
            fileInfoList.Add(this.ListupDataXmlFileInfo);
            fileInfoList.Add(this.RegularRecordsTsvFileInfo);
            fileInfoList.Add(this.RegularRecordPositionsDatFileInfo);
            fileInfoList.Add(this.AltRecordsTsvFileInfo);
            fileInfoList.Add(this.AltRecordPositionsDatFileInfo);
            foreach (FileInfo fileInfo in fileInfoList) {
                try {
                    if (fileInfo != null) {
                        fileInfo.Refresh();
                        if (fileInfo.Exists) {
                            fileInfo.Delete();
                        }
                    }
                } catch {//ファイルの削除に失敗しても実害ないのでエラーだけ無視しておく。
                }
            }
        }

        public void WritePackageFile(string packageFilePath, string commandNameString) {
            // FileMode.Create replaces any existing package at that path.
            using (Package packageFile = Package.Open(packageFilePath, FileMode.Create)) {
                appendListupDataPackagePart(packageFile, commandNameString, this.ListupDataXmlFileInfo.FullName, LISTUP_DATA_XML_FILE_NAME, "text/xml");
                appendListupDataPackagePart(packageFile, commandNameString, this.RegularRecordsTsvFileInfo.FullName, REGULAR_RECORD_TSV_FILE_NAME, "text/plain");
                appendListupDataPackagePart(packageFile, commandNameString, this.RegularRecordPositionsDatFileInfo.FullName, REGULAR_RECORD_POSITIONS_DAT_FILE_NAME, "application/octet-stream");
                this.AltRecordsTsvFileInfo?.Refresh();
                // Alternate parts are written only when their TSV exists, which matches what the
                // package constructor treats as optional.
                if (this.AltRecordsTsvFileInfo != null && this.AltRecordsTsvFileInfo.Exists) {
                    appendListupDataPackagePart(packageFile, commandNameString, this.AltRecordsTsvFileInfo.FullName, ALT_RECORD_TSV_FILE_NAME, "text/plain");
                    appendListupDataPackagePart(packageFile, commandNameString, this.AltRecordPositionsDatFileInfo.FullName, ALT_RECORD_POSITIONS_DAT_FILE_NAME, "application/octet-stream");
                }
            }
        }

        private static void appendListupDataPackagePart(Package targetPackage, string commandNameString, string sourceFilePath, string targetFileName, string contentType) {
            // The part path commandName/ListupData/fileName is the layout that the package
            // constructor splits apart when reading the package back.
            Util.ZipHandler.AppendPackagePart(targetPackage, sourceFilePath, contentType, $"{commandNameString}/ListupData/{targetFileName}");
        }
    }
}
