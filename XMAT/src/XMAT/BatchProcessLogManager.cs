/*
 * Writes batch-processing logs into a per-run work folder, packs that folder into a timestamped
 * zip, and later lists, unpacks, reads, exports and deletes those zips for display. Writing runs
 * in order: InitializeCurrentLogDirectory picks a free folder and resets state, OutputLogHeader
 * sets the mode, OutputLog and the detail-log methods add content, and CompLogFiles zips and
 * removes the folder. Log.txt is rebuilt in full from currentLogRows on each change, while detail
 * logs are appended one record at a time. Reading unzips a log into a temp folder and hands rows
 * to a BackgroundWorker in batches, pausing until the display side clears InLogShowing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using XMAT.Properties;

namespace XMAT
{
    /// <summary>
    /// 一括処理ログの出力と参照を管理するクラス
    /// </summary>
    /// <remarks>
    /// ログは {ログフォルダ}/{yyyyMMdd}/{yyyyMMddHHmmss}[_{E}{W}].zip に圧縮して保存する。
    /// 書き込み中は同名の作業フォルダに Log.txt（ファイル一覧のログ）と
    /// {順番}_{コマンド}_Result.txt（レコード毎の明細ログ）を出力し、CompLogFiles で圧縮する。
    /// </remarks>
    public class BatchProcessLogManager
    {
        /// <summary>
        /// 明細ログの入力値（1項目分）
        /// </summary>
        public class BatchProcLogParam
        {
            public readonly bool IsKey;
            public readonly string Name;
            public readonly string InputValue;
            public readonly string ResponseValue;

            public BatchProcLogParam(bool isKey, string name, string inputValue, string responseValue)
            {
                this.IsKey = isKey;
                this.Name = name;
                this.InputValue = inputValue;
                this.ResponseValue = responseValue;
            }
        }

        /// <summary>ファイル一覧のログファイル名</summary>
        private const string LogFileName = "Log.txt";
        /// <summary>明細ログファイル名の書式（順番、コマンド名）</summary>
        private const string DetailLogFileNameFormat = "{0}_{1}_Result.txt";
        /// <summary>日付フォルダ名の書式</summary>
        private const string DateFolderNameFormat = "yyyyMMdd";
        /// <summary>ログ名の書式（先頭14文字）</summary>
        private const string LogNameFormat = "yyyyMMddHHmmss";
        /// <summary>ログ名の後ろに付けるエラー、ワーニングの印</summary>
        private const string ErrorMark = "E";
        private const string WarningMark = "W";
        /// <summary>明細ログの固定列数（日付、時刻、行、判定、結果、エラー項目番号、メッセージ種別、メッセージ）</summary>
        internal const int DetailLogFixedColumnCount = 8;
        /// <summary>ログ読み込み時に1回で通知する行数</summary>
        private const int ReadLogReportRowCount = 100;

        /// <summary>
        /// ログの保存先フォルダ
        /// </summary>
        public readonly string LogDirectoryPath;
        /// <summary>
        /// ログ参照時の展開先フォルダ
        /// </summary>
        private readonly string readLogRootPath;
        /// <summary>
        /// 書き込み中のログの作業フォルダ
        /// </summary>
        private string currentLogDirectoryPath;
        /// <summary>
        /// 書き込み中のログの処理モード
        /// </summary>
        private string currentLogMode;
        /// <summary>
        /// 書き込み中のログの行（順番毎に最新の内容）
        /// </summary>
        private readonly SortedDictionary<int, string[]> currentLogRows = new SortedDictionary<int, string[]>();
        /// <summary>
        /// 表示中のログの排他用Mutex
        /// </summary>
        private Mutex showLogMutex;
        /// <summary>
        /// Volatile because ReadLog polls this on the worker thread while the display side clears
        /// it from another thread, so each read must see the latest value.
        /// </summary>
        private volatile bool inLogShowing;

        /// <summary>
        /// 既定のログフォルダ（起動フォルダの Log/BatchProcess）を使う
        /// </summary>
        public BatchProcessLogManager()
            : this(Path.Combine(Path.Combine(Application.StartupPath, "Log"), "BatchProcess"))
        {
        }

        /// <summary>
        /// The read root sits under the system temp folder and is the same for every instance; the
        /// log folder itself is not created here, because Directory.CreateDirectory in
        /// InitializeCurrentLogDirectory creates any missing parents.
        /// </summary>
        public BatchProcessLogManager(string logDirectoryPath)
        {
            this.LogDirectoryPath = logDirectoryPath;
            this.readLogRootPath = Path.Combine(Path.GetTempPath(), "XMAT_BatchProcessLog");
        }

        #region Properties

        /// <summary>
        /// 読み込んだログが反映(Apply)のログの場合はtrue
        /// </summary>
        public bool VisibleApplyColumn { get; private set; }

        /// <summary>
        /// 読み込んだ行を表示中はtrue（表示側でfalseに戻すまで次の行を通知しない）
        /// </summary>
        public bool InLogShowing
        {
            get { return inLogShowing; }
            set { inLogShowing = value; }
        }

        /// <summary>
        /// 読み込んだログの展開先フォルダ
        /// </summary>
        public string ReadLogWarkDir { get; private set; }

        /// <summary>
        /// 表示言語（"jp" または "en"）
        /// </summary>
        public string CurrentCulture
        {
            // Any culture name other than exactly ja-JP, including a neutral "ja", yields "en".
            get { return Thread.CurrentThread.CurrentCulture.Name == "ja-JP" ? "jp" : "en"; }
        }

        #endregion

        #region Writer

        /// <summary>
        /// 一括ログのカレントディレクトリを初期化する
        /// </summary>
        public void InitializeCurrentLogDirectory()
        {
            // The folder name has one-second resolution, so the loop below keeps polling until
            // neither a work folder nor a finished zip for the current second exists.
            DateTime now = DateTime.Now;
            string dateFolderPath = Path.Combine(LogDirectoryPath, now.ToString(DateFolderNameFormat));
            // 同じ秒に開始したログとは名前が重なるので、秒が変わるまで待つ
            while (Directory.Exists(Path.Combine(dateFolderPath, now.ToString(LogNameFormat)))
                || (Directory.Exists(dateFolderPath) && Directory.GetFiles(dateFolderPath, now.ToString(LogNameFormat) + "*.zip").Length > 0))
            {
                Thread.Sleep(100);
                now = DateTime.Now;
                // Recomputed inside the loop because the wait can cross midnight into a new date
                // folder.
                dateFolderPath = Path.Combine(LogDirectoryPath, now.ToString(DateFolderNameFormat));
            }
            this.currentLogDirectoryPath = Path.Combine(dateFolderPath, now.ToString(LogNameFormat));
            Directory.CreateDirectory(this.currentLogDirectoryPath);
            // Clearing mode and rows keeps the previous run's lines out of the new Log.txt.
            this.currentLogMode = string.Empty;
            this.currentLogRows.Clear();
        }

        /// <summary>
        /// ログのヘッダ（処理モード）を出力する
        /// </summary>
        public void OutputLogHeader(string mode)
        {
            // Needs InitializeCurrentLogDirectory first, since WriteLogFile writes into
            // currentLogDirectoryPath; after this call Log.txt holds only the mode and column-name
            // lines.
            this.currentLogMode = mode;
            this.currentLogRows.Clear();
            WriteLogFile();
        }

        /// <summary>
        /// ファイル毎のログを出力する。同じ順番のファイルのログは最新の内容で置き換える。
        /// </summary>
        public void OutputLog(string order, string dataFilePath, string dataFileName, string command, string destFpc,
            string process, string status, string record, string check, string apply, string error, string message, string interval)
        {
            // The order string becomes the sort key, so a non-numeric order throws
            // FormatException, rows sort numerically ("10" after "2"), and a repeated order
            // replaces the earlier row. The 13 values line up with the 13 column names in
            // WriteLogFile.
            this.currentLogRows[int.Parse(order)] = new string[] {
                order, dataFilePath, dataFileName, command, destFpc, process, status, record, check, apply, error, message, interval };
            WriteLogFile();
        }

        /// <summary>
        /// Log.txt を書き直す（1行目：処理モード、2行目：列名、以降：ファイル毎の行）
        /// </summary>
        private void WriteLogFile()
        {
            List<string> lines = new List<string>();
            lines.Add(Escape(this.currentLogMode));
            lines.Add(JoinLogLine(new string[] {
                Resources.LogClmnOrder, Resources.LogClmnDataFilePath, Resources.LogClmnDataFileName, Resources.LogClmnCommand,
                Resources.LogClmnDestFpc, Resources.LogClmnProcess, Resources.LogClmnStatus, Resources.LogClmnRecord,
                Resources.LogClmnCheck, Resources.LogClmnApply, Resources.LogClmnError, Resources.LogClmnMessage, Resources.Interval }));
            foreach (string[] row in this.currentLogRows.Values)
            {
                lines.Add(JoinLogLine(row));
            }
            File.WriteAllLines(Path.Combine(this.currentLogDirectoryPath, LogFileName), lines.ToArray(), BatchProcessor.BatchFileEncoding);
        }

        /// <summary>
        /// 明細ログのヘッダ（列名と入力項目名）を出力する
        /// </summary>
        public void OutputDetailLogHeader(string order, string command, string[] valueElementNames)
        {
            // These eight fixed columns are the ones counted by DetailLogFixedColumnCount; the
            // item names follow them.
            List<string> header = new List<string>(new string[] {
                Resources.LogDetailClmnDate, Resources.LogDetailClmnTime, Resources.LogDetailClmnLine, Resources.LogDetailClmnProcess,
                Resources.LogDetailClmnResult, Resources.LogDetailClmnErrParamNo, Resources.LogDetailClmnMessageKind, Resources.LogDetailClmnMessage });
            header.AddRange(valueElementNames);
            // WriteAllText replaces any earlier detail log for the same order and command, so
            // calling this again restarts that log.
            File.WriteAllText(GetDetailLogPath(this.currentLogDirectoryPath, order, command),
                JoinLogLine(header.ToArray()) + Environment.NewLine, BatchProcessor.BatchFileEncoding);
        }

        /// <summary>
        /// レコードに付随するファイル（諸元表レポート等）の作業フォルダ内のパス（拡張子なし）を取得する
        /// </summary>
        public string GetWritingLogWorkDirPathWith(int order, string command, int line)
        {
            // The caller adds the extension; because the path is inside the work folder, a file
            // written there is packed by CompLogFiles together with the logs.
            return Path.Combine(this.currentLogDirectoryPath, string.Format("{0}_{1}_{2}", order, command, line));
        }

        /// <summary>
        /// レコード毎の明細ログを出力する
        /// </summary>
        /// <param name="errorFieldIndex">エラー項目の位置（0始まり）。ログには1始まりの項目番号で出力する。</param>
        /// <param name="inputValues">入力値（項目毎）</param>
        /// <param name="resultValues">実行成功時の結果（無い場合はnull）</param>
        public void OutputDetailLog(string order, string command, string line, string process, string result,
            string errorFieldIndex, string messageKind, string message, string[] inputValues, string[] resultValues)
        {
            DateTime now = DateTime.Now;
            int index;
            // Converts a 0-based position to a 1-based item number, e.g. "3" becomes "4";
            // non-numeric text such as an empty string passes through unchanged.
            string errorParamNo = int.TryParse(errorFieldIndex, out index) ? (index + 1).ToString() : errorFieldIndex;

            List<string> items = new List<string>(new string[] {
                now.ToString("d"), now.ToString("T"), line, process, result, errorParamNo, messageKind, message });
            items.AddRange(inputValues);
            if (resultValues != null)
            {
                // Result values, when given, follow the input values on the same line.
                items.AddRange(resultValues);
            }
            // AppendAllText creates the file when no header was written, so the line is kept even
            // then.
            File.AppendAllText(GetDetailLogPath(this.currentLogDirectoryPath, order, command),
                JoinLogLine(items.ToArray()) + Environment.NewLine, BatchProcessor.BatchFileEncoding);
        }

        /// <summary>
        /// 作業フォルダを圧縮してログを確定する。ファイル名に結果の印を付ける。
        /// </summary>
        public void CompLogFiles(BatchProcLogResult result)
        {
            DirectoryInfo workDir = new DirectoryInfo(this.currentLogDirectoryPath);
            // The zip goes beside the work folder in the date folder, e.g. a stamp folder with an
            // error result becomes "{stamp}_E.zip".
            string zipPath = Path.Combine(workDir.Parent.FullName, string.Format("{0}{1}.zip", workDir.Name, GetResultMark(result)));

            // CreateNew throws if the zip already exists; the per-second wait in
            // InitializeCurrentLogDirectory keeps stamps distinct.
            using (FileStream stream = new FileStream(zipPath, FileMode.CreateNew))
            using (ZipArchive archive = new ZipArchive(stream, ZipArchiveMode.Create))
            {
                // Only the top-level files are packed, each as a flat entry named by its file
                // name.
                foreach (FileInfo file in workDir.GetFiles())
                {
                    ZipArchiveEntry entry = archive.CreateEntry(file.Name);
                    using (Stream entryStream = entry.Open())
                    using (FileStream fileStream = file.OpenRead())
                    {
                        fileStream.CopyTo(entryStream);
                    }
                }
            }
            // Runs only after the archive is closed; if packing throws, the work folder is left in
            // place.
            workDir.Delete(true);
        }

        private static string GetResultMark(BatchProcLogResult result)
        {
            // Error and warning give "_EW", warning only gives "_W", neither gives an empty string
            // so the zip is just the stamp.
            string mark = (result.HasError ? ErrorMark : string.Empty) + (result.HasWarning ? WarningMark : string.Empty);
            return mark.Length > 0 ? "_" + mark : string.Empty;
        }

        #endregion

        #region Reader

        /// <summary>
        /// ログフォルダからログツリーのノードを作成する（日付フォルダ、その下にログ。新しい順）
        /// </summary>
        public void MakeLogNodes(out LogTreeViewNode[] logNodes)
        {
            List<LogTreeViewNode> nodes = new List<LogTreeViewNode>();
            DirectoryInfo logDir = new DirectoryInfo(LogDirectoryPath);
            if (logDir.Exists)
            {
                DirectoryInfo[] dateDirs = logDir.GetDirectories();
                // yyyyMMdd names sort the same way ordinally as chronologically, so reversing the
                // ordinal order lists the newest date first.
                Array.Sort(dateDirs, (a, b) => string.CompareOrdinal(b.Name, a.Name));
                foreach (DirectoryInfo dateDir in dateDirs)
                {
                    DateTime date;
                    // Folders whose names are not a yyyyMMdd date are ignored.
                    if (!DateTime.TryParseExact(dateDir.Name, DateFolderNameFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                    {
                        continue;
                    }
                    LogTreeViewNode dateNode = new LogTreeViewNode(
                        new BatchProcessLogNodeTag(LogTreeViewNode.NodeType.Folder, dateDir.FullName, string.Empty, string.Empty),
                        date.ToString("d"), dateDir.Name);

                    FileInfo[] logFiles = dateDir.GetFiles("*.zip");
                    // Every valid zip name begins with the 14-digit stamp, so reverse ordinal
                    // order lists the newest run first.
                    Array.Sort(logFiles, (a, b) => string.CompareOrdinal(b.Name, a.Name));
                    foreach (FileInfo logFile in logFiles)
                    {
                        string name = Path.GetFileNameWithoutExtension(logFile.Name);
                        DateTime dateTime;
                        // Names shorter than 14 characters or whose first 14 characters are not a
                        // valid stamp are skipped.
                        if (name.Length < LogNameFormat.Length
                            || !DateTime.TryParseExact(name.Substring(0, LogNameFormat.Length), LogNameFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime))
                        {
                            continue;
                        }
                        // The rest of the name, e.g. "_EW", is tested for each letter, so the
                        // order of the marks does not matter.
                        string mark = name.Substring(LogNameFormat.Length);
                        BatchProcLogResult result = new BatchProcLogResult();
                        if (mark.Contains(ErrorMark)) result.DetectError();
                        if (mark.Contains(WarningMark)) result.DetectWarning();

                        // Rounds up to whole kilobytes: 1 byte shows 1 KB, 1024 bytes 1 KB, 1025
                        // bytes 2 KB, an empty file 0 KB.
                        string size = string.Format("{0:#,##0} KB", (logFile.Length + 1023) / 1024);
                        dateNode.Nodes.Add(new LogTreeViewNode(
                            new BatchProcessLogNodeTag(LogTreeViewNode.NodeType.File, dateDir.FullName, logFile.FullName, size, result),
                            string.Format("{0} ({1})", dateTime.ToString("T"), size), name));
                    }
                    // Date folders without any recognised zip are left out of the tree.
                    if (dateNode.Nodes.Count > 0)
                    {
                        nodes.Add(dateNode);
                    }
                }
            }
            logNodes = nodes.ToArray();
        }

        /// <summary>
        /// ログ参照時の展開先フォルダを取得する
        /// </summary>
        /// <param name="logFolderPath">ログファイルのあるフォルダ</param>
        /// <param name="logName">ログファイル名（拡張子なし）</param>
        public string GetReadLogWorkDir(string logFolderPath, string logName)
        {
            // Gives {temp}/XMAT_BatchProcessLog/{date folder name}/{log name}; only the last
            // segment of the folder path is used.
            return Path.Combine(Path.Combine(this.readLogRootPath, Path.GetFileName(logFolderPath)), logName);
        }

        /// <summary>
        /// 表示するログの展開先を他の参照と排他する
        /// </summary>
        public void WaitShowLogMutex(string logFolderName, string logName)
        {
            // Releasing first means one instance holds at most one of these mutexes.
            ReleaseShowLogMutex();
            // A named mutex is shared across processes, so every viewer of the same log waits
            // here, since they all extract into the same folder from GetReadLogWorkDir.
            this.showLogMutex = new Mutex(false, string.Format("XMAT_BatchProcessLog_{0}_{1}", logFolderName, logName));
            try
            {
                // WaitOne has no timeout and blocks until the current holder releases the mutex.
                this.showLogMutex.WaitOne();
            }
            catch (AbandonedMutexException)
            {
                // 前の所有者が解放せずに終了した場合も所有権は得られる
            }
        }

        /// <summary>
        /// 表示していたログの排他を解除する
        /// </summary>
        public void ReleaseShowLogMutex()
        {
            if (this.showLogMutex != null)
            {
                // ReleaseMutex throws unless the calling thread owns the mutex, so this must run
                // on the thread that called WaitShowLogMutex.
                this.showLogMutex.ReleaseMutex();
                this.showLogMutex.Dispose();
                this.showLogMutex = null;
            }
        }

        /// <summary>
        /// ログを展開して読み込み、ファイル毎の行（13項目の配列のリスト）を進捗として通知する
        /// </summary>
        public void ReadLog(BackgroundWorker worker, string logFilePath, string readLogWorkDir)
        {
            if (Directory.Exists(readLogWorkDir))
            {
                // Removes an earlier extraction so stale files cannot mix with this log's files.
                Directory.Delete(readLogWorkDir, true);
            }
            Directory.CreateDirectory(readLogWorkDir);
            // FileShare.Read lets other readers open the zip at the same time.
            using (ZipArchive archive = new ZipArchive(new FileStream(logFilePath, FileMode.Open, FileAccess.Read, FileShare.Read), ZipArchiveMode.Read))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    using (Stream entryStream = entry.Open())
                    using (FileStream fileStream = new FileStream(Path.Combine(readLogWorkDir, entry.Name), FileMode.Create))
                    {
                        entryStream.CopyTo(fileStream);
                    }
                }
            }
            // Set after extraction so the display side can open the detail logs from this folder.
            this.ReadLogWarkDir = readLogWorkDir;

            string[] lines = File.ReadAllLines(Path.Combine(readLogWorkDir, LogFileName), BatchProcessor.BatchFileEncoding);
            // The Apply column is shown only when the mode line equals the ModeApply resource
            // text.
            this.VisibleApplyColumn = lines.Length > 0 && Unescape(lines[0]) == Resources.ModeApply;

            List<string[]> rows = new List<string[]>();
            // Starts at 2 to skip the mode and header lines; a log with only those two lines
            // reports nothing.
            for (int i = 2; i < lines.Length; i++)
            {
                rows.Add(SplitLogLine(lines[i]));
                // Rows go out in batches, e.g. 250 rows give 100, 100 and then 50, the last
                // flushed by the final-line check.
                if (rows.Count == ReadLogReportRowCount || i == lines.Length - 1)
                {
                    // 表示側が行を取り込むまで待つ
                    this.InLogShowing = true;
                    worker.ReportProgress(0, rows);
                    // Waits in 1 ms steps; the display side must set InLogShowing to false after
                    // taking the rows, or this loop never ends.
                    while (this.InLogShowing)
                    {
                        Thread.Sleep(1);
                    }
                    // A new list is made so the reported list stays with the display side and is
                    // not changed afterwards.
                    rows = new List<string[]>();
                }
            }
        }

        /// <summary>
        /// 明細ログのパスを取得する
        /// </summary>
        public static string GetDetailLogPath(string logWorkDir, string order, string command)
        {
            return Path.Combine(logWorkDir, string.Format(DetailLogFileNameFormat, order, command));
        }

        /// <summary>
        /// ログをエクスポートする（圧縮されたログをそのまま保存する）
        /// </summary>
        public bool ExportLog(LogTreeViewNode node, string exportFilePath, out string errorMessage)
        {
            errorMessage = string.Empty;
            try
            {
                // Overwrites an existing target and copies the zip unchanged.
                File.Copy(node.Tag.FilePath, exportFilePath, true);
            }
            catch (Exception ex)
            {
                errorMessage = string.Format("{0}\n\n{1}", Resources.MessageFailedExportLog, ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// ログを削除する。ログが無くなった日付フォルダも削除する。
        /// </summary>
        public bool DeleteLogs(List<LogTreeViewNode> nodes, out string errorMessage)
        {
            errorMessage = string.Empty;
            bool succeeded = true;
            foreach (LogTreeViewNode node in nodes)
            {
                try
                {
                    // Deletion continues with the next node after a failure; errorMessage keeps
                    // only the last failure's text.
                    File.Delete(node.Tag.FilePath);
                    DirectoryInfo folder = new DirectoryInfo(node.Tag.FolderPath);
                    // The date folder is removed only when nothing at all is left in it, including
                    // a run's work folder.
                    if (folder.Exists && folder.GetFileSystemInfos().Length == 0)
                    {
                        folder.Delete();
                    }
                }
                catch (Exception ex)
                {
                    errorMessage = string.Format("{0}\n\n{1}", Resources.MessageFailedDeleteLog, ex.Message);
                    succeeded = false;
                }
            }
            return succeeded;
        }

        #endregion

        #region Log line format

        /// <summary>
        /// ログの1行をタブ区切りで作る（タブ、改行、\ はエスケープする）
        /// </summary>
        internal static string JoinLogLine(string[] items)
        {
            // Null items become empty; e.g. a value holding a tab is written as a backslash
            // followed by "t", so no raw tab appears inside a field.
            string[] escaped = new string[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                escaped[i] = Escape(items[i]);
            }
            return string.Join("\t", escaped);
        }

        /// <summary>
        /// タブ区切りのログの1行を項目に分ける
        /// </summary>
        internal static string[] SplitLogLine(string line)
        {
            // Splitting on raw tabs is sound because Escape never leaves a raw tab inside a field.
            string[] items = line.Split('\t');
            for (int i = 0; i < items.Length; i++)
            {
                items[i] = Unescape(items[i]);
            }
            return items;
        }

        private static string Escape(string value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            // Backslashes are doubled first so the backslashes added by later replacements are not
            // doubled again; e.g. C:\x becomes C:\\x.
            return value.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        private static string Unescape(string value)
        {
            StringBuilder sb = new StringBuilder(value.Length);
            for (int i = 0; i < value.Length; i++)
            {
                // A backslash at the very end is kept as-is; a pair of backslashes gives one, and
                // an unknown pair such as "\q" gives "q".
                if (value[i] == '\\' && i + 1 < value.Length)
                {
                    i++;
                    switch (value[i])
                    {
                        case 't': sb.Append('\t'); break;
                        case 'r': sb.Append('\r'); break;
                        case 'n': sb.Append('\n'); break;
                        default: sb.Append(value[i]); break;
                    }
                }
                else
                {
                    sb.Append(value[i]);
                }
            }
            return sb.ToString();
        }

        #endregion
    }
}
