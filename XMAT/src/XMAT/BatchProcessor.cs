/*
 * Runs a batch of data files against PBX commands on a BackgroundWorker, in two passes over the
 * file list. The first pass checks each file's existence and header. It then finds the file's
 * command in the menu trees, builds a BatchCommandProcessor, reads the command's interval and
 * counts the records. The second pass runs only when every first-pass step succeeded: it
 * initialises each file and checks every record, and in the apply variant it then processes each
 * record with the file's action. Each step reports status through UpdateStatusAndReportProgress
 * and polls the pause and abort flags, which callers set through the public properties while the
 * worker sleeps in short loops. Per-file rows and per-record detail lines go to
 * BatchProcessLogManager, and the log is compressed at the end. LoadInterval must have filled the
 * static interval document before the condition checks run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

using MenuNodeLib;
using PbxCommunicator;
using PbxCommunicator.DataController;
using PbxCommunicator.SignalProcessor;

using XMAT.CommandProcessors;
using static XMAT.CommandProcessors.BatchDataFileFormatter;
using XMAT.Properties;

namespace XMAT
{
    /// <summary>
    /// 一括処理の実行処理を行うクラス
    /// </summary>
    public class BatchProcessor
    {
        /// <summary>
        /// 一括処理ファイルの文字コード
        /// </summary>
        public static Encoding BatchFileEncoding = Encoding.Unicode;
        /// <summary>
        /// MaxRecordCountが未設定または不正値の場合に設定されるデフォルト値
        /// </summary>
        public const int DefaultMaxRecordCount = 150000;
        /// <summary>
        /// 一時停止をチェックするためのSleepの値
        /// </summary>
        public const int PauseSleepTimerValue = 500;
        /// <summary>
        /// 中止をチェックするためのSleepの値
        /// </summary>
        public const int SleepTimerValue = 1;
        /// <summary>
        /// 登録データ件数の上限値
        /// </summary>
        public readonly int MaxRecordCount;
        /// <summary>
        /// インターバルタイム設定XMLドキュメント
        /// </summary>
        private static XmlDocument intervalXml = new XmlDocument();

        /// <summary>
        /// 実行結果を示す定数値だよん
        /// </summary>
        public enum BatchProcessResult
        {
            /// <summary>
            /// Each step of both Execute methods overwrites the run result with its own value
            /// whenever that value is not Succeeded. The returned value is therefore the last
            /// failure or abort seen, not the most severe one.
            /// </summary>
            Succeeded = 0,
            Failed = 1,
            Aborted = 2
        }

        /// <summary>
        /// 処理の種別だよん
        /// </summary>
        public enum ProcessType
        {
            /// <summary>
            /// Skip files go through SkipProcess with no checks. Error has no case in the action
            /// switches, so a file of this type fails in ExecuteConditionCheck with the
            /// cannot-execute-process message.
            /// </summary>
            Set = 0,
            Del = 1,
            Execute = 2,
            Skip = 3,
            Error = 4
        }

        /// <summary>
        /// PBXとの通信に使用するPBXConnectionクラス
        /// </summary>
        private readonly PbxCommunicator.PBXConnection PbxConnection;
        /// <summary>
        /// Application's language
        /// </summary>
        private readonly string Lang;
        /// <summary>
        /// Whether or not to display the short name
        /// </summary>
        private readonly bool IsShortName;
        /// <summary>
        /// プリリリースメニュー用のCDLFileクラス
        /// </summary>
        private readonly CDLProcessor prereleaseCdlProcessor;
        /// <summary>
        /// 一時停止状態を指示するフラグ
        /// </summary>
        private bool needPause;
        /// <summary>
        /// 中止を指示するフラグ
        /// </summary>
        private bool needAbort;
        /// <summary>
        /// レコードエラーを検出した場合に一時停止する場合はtrue
        /// </summary>
        private bool needPauseRecordErrorDetected;
        /// <summary>
        /// ファイルエラーを検出した場合に一時停止する場合はtrue
        /// </summary>
        private bool needPauseFileErrorDetected;
        /// <summary>
        /// プログレス値が更新されるまで待つ場合はtrue
        /// </summary>
        private bool waitProgressChanged;
        /// <summary>
        /// 反映(Apply)を行う場合はtrue
        /// </summary>
        private readonly bool NeedApply;
        /// <summary>
        /// オンライン編集かどうか
        /// </summary>
        private readonly bool IsOnline;
        /// <summary>
        /// 処理を行っているファイル番号
        /// </summary>
        private int processingOrder;
        /// <summary>
        /// 一括ログの出力管理クラス
        /// </summary>
        private BatchProcessLogManager logManager;
        /// <summary>
        /// 一括処理実行前に一時停止を行う場合はtrue
        /// </summary>
        public bool NeedPause
        {
            // DoPause loops while this is true, sleeping 500 ms and reporting Pause status on each
            // pass. Clearing it lets the worker continue within about half a second.
            get { return needPause; }
            set { needPause = value; }
        }
        /// <summary>
        /// 一括処理実行前に中止を行う場合はtrue
        /// </summary>
        public bool NeedAbort
        {
            // While this is true, CheckAbort, the record-counting loop and SkipProcess spin every
            // millisecond and re-report the current status. A step returns Aborted only if the
            // worker's CancellationPending is set once the flag is cleared; the flag alone ends
            // nothing.
            get { return needAbort; }
            set { needAbort = value; }
        }
        /// <summary>
        /// レコードエラーを検出した場合に一時停止を行う場合はtrue
        /// </summary>
        public bool NeedPauseErrorDetected
        {
            // Read only in ExecuteApply. After a record error it holds the worker until
            // waitProgressChanged is cleared through WaitProgressChanged.
            set { needPauseRecordErrorDetected = value; }
        }
        /// <summary>
        /// ファイルエラーを検出した場合に一時停止を行う場合はtrue
        /// </summary>
        public bool NeedPauseFileErrorDetected
        {
            // Read only in ExecuteBatchProcessValidateAndApply, after a file's second-pass steps
            // end with a file error.
            set { needPauseFileErrorDetected = value; }
        }
        /// <summary>
        /// プログレスバーを更新する場合はtrue、進行を止める場合はfalse
        /// </summary>
        public bool WaitProgressChanged
        {
            // Setting false releases the 1 ms sleep loops that wait on this flag after a record or
            // file error. The worker sets it true itself before waiting, so callers only need to
            // clear it.
            set { waitProgressChanged = value; }
        }

        /// <summary>
        /// エラー終了したファイルが有る場合はtrue
        /// </summary>
        public bool IsErrorDetected
        {
            get
            {
                // Computed on every read by scanning all files. getTotalResult uses it to build
                // the result passed to CompLogFiles.
                foreach (BatchProcessFile bpf in batchProcessFileList)
                {
                    if (bpf.ExistFileError) { return true; }
                }
                return false;
            }
        }

        /// <summary>
        /// ワーニング終了したファイルが有る場合はtrue
        /// </summary>
        public bool IsWarningDetected
        {
            get
            {
                // Same scan as IsErrorDetected, but for warnings. ExecuteInputCheck and
                // ExecuteApply set ExistFileWarning on a file whenever a record result is a
                // warning.
                foreach (BatchProcessFile bpf in batchProcessFileList)
                {
                    if (bpf.ExistFileWarning) { return true; }
                }
                return false;
            }
        }

        /// <summary>
        /// 一括処理ファイル管理クラスのリスト
        /// </summary>
        private List<BatchProcessFile> batchProcessFileList = new List<BatchProcessFile>();

        /// <summary>
        /// 処理モード文字列
        /// </summary>
        public readonly string ProcessingModeString;
        private SystemInformationManager deviceInfoManager;

        /// <summary>
        /// BatchProcessor
        /// </summary>
        /// <param name="pbxConnection"></param>
        /// <param name="lang"></param>
        /// <param name="isShortName"></param>
        /// <param name="isOnline"></param>
        /// <param name="prereleaseCdlProcessor"></param>
        /// <param name="needApply"></param>
        /// <param name="batchProcessFileList"></param>
        /// <param name="logManager"></param>
        /// <param name="deviceInfoManager"></param>
        /// <param name="processingMode"></param>
        public BatchProcessor(PbxCommunicator.PBXConnection pbxConnection, string lang, bool isShortName, bool isOnline,
                CDLProcessor prereleaseCdlProcessor, bool needApply, List<BatchProcessFile> batchProcessFileList,
                BatchProcessLogManager logManager, SystemInformationManager deviceInfoManager, string processingMode)
        {
            // The list is stored by reference, not copied, so the caller's list is the one this
            // class walks and updates.
            this.PbxConnection = pbxConnection;
            this.Lang = lang;
            this.IsShortName = isShortName;
            this.IsOnline = isOnline;
            this.prereleaseCdlProcessor = prereleaseCdlProcessor;
            this.NeedApply = needApply;
            this.batchProcessFileList = batchProcessFileList;
            this.logManager = logManager;
            this.deviceInfoManager = deviceInfoManager;

            // Both control flags start cleared, so a run begins unpaused and unheld unless a
            // caller sets them after construction.
            this.waitProgressChanged = false;
            this.needPause = false;
            this.needAbort = false;
            this.ProcessingModeString = processingMode;

            // The limit starts at the default and is replaced only by a positive integer from
            // Settings/QuickPro/MaxRecordCount. For example "200000" gives 200000, while "0",
            // "-5", "abc", a value outside int range or a missing node leave 150000.
            this.MaxRecordCount = DefaultMaxRecordCount;
            if (MainForm.PCProSettingsXmlDocument != null)
            {
                // クイックPROの件数制限値が設定されていて数値が正の整数値の場合はクイックPROの件数制限値を代入
                XmlNode maxRecordCountNode = MainForm.PCProSettingsXmlDocument.SelectSingleNode(@"Settings/QuickPro/MaxRecordCount");
                // numericは数値 >= 1 でないとならない
                int maxRecordCount = 0;
                if (maxRecordCountNode != null && int.TryParse(maxRecordCountNode.InnerText, out  maxRecordCount) && maxRecordCount > 0)
                {
                    this.MaxRecordCount = maxRecordCount;
                }
            }
        }

        /// <summary>
        /// ファイルの結果を集計し、トータルの結果を求める
        /// </summary>
        /// <returns></returns>
        private BatchProcLogResult getTotalResult()
        {
            // トータルの処理結果をreturnする
            BatchProcLogResult processResult = new BatchProcLogResult();
            // エラーがあったらセット
            if (this.IsErrorDetected) processResult.DetectError();
            // ワーニングがあったらセット
            if (this.IsWarningDetected) processResult.DetectWarning();
            // A run with both error and warning files gets a result marked with both. With
            // neither, the result is a fresh, unmarked BatchProcLogResult.
            return processResult;
        }

        /// <summary>
        /// バリデートだけ行う、一括処理を実行する
        /// </summary>
        /// <param name="worker"></param>
        /// <returns></returns>
        public BatchProcessResult ExecuteBatchProcessValidateOnly(BackgroundWorker worker)
        {
            // 一括ログのカレントディレクトリを初期化
            logManager.InitializeCurrentLogDirectory();
            // The header with the processing mode is written before any file row, so the first
            // pass's rows follow it directly.
            logManager.OutputLogHeader(ProcessingModeString);

            // バッチファイル一覧取得中のStatus
            foreach (BatchProcessFile bpFile in batchProcessFileList)
                UpdateStatusAndReportProgress(worker, bpFile, BatchProcessFile.BatchProcessStatus.Waite);

            // Example: file 1 Failed and then file 2 Aborted returns Aborted, while the reverse
            // order returns Failed. Any non-Succeeded value also blocks the second pass.
            BatchProcessResult result = BatchProcessResult.Succeeded;
            
            // First pass: every file is checked even after an earlier one fails, so one run logs
            // all file and condition problems at once.
            foreach (BatchProcessFile bpFile in batchProcessFileList)
            {
                // 処理中のファイルIDを代入
                processingOrder = bpFile.Order;
                BatchProcessResult batchProcessResult = BatchProcessResult.Succeeded;

                // Skip処理、ファイル、条件チェック
                if (bpFile.Process == ProcessType.Skip)
                {
                    // false leaves IsSkipCompleted unset. The second pass calls SkipProcess again
                    // with true once all checks have passed.
                    batchProcessResult = SkipProcess(worker, bpFile, false);
                    if (batchProcessResult != BatchProcessResult.Succeeded)
                    {
                        result = batchProcessResult;
                    }
                }
                else
                {
                    // The condition check needs CmdName and IsSingleLineColumnHeader, which only a
                    // successful file check sets, so it runs only after that check succeeds.
                    batchProcessResult = ExecuteFileCheck(worker, bpFile);
                    if (batchProcessResult != BatchProcessResult.Succeeded)
                    {
                        result = batchProcessResult;
                    }
                    if (batchProcessResult == BatchProcessResult.Succeeded)
                    {
                        batchProcessResult = ExecuteConditionCheck(worker, bpFile);
                        if (batchProcessResult != BatchProcessResult.Succeeded)
                        {
                            result = batchProcessResult;
                        }
                    }
                }

                // バリデーションのログ
                logManager.OutputLog(
                    bpFile.Order.ToString(),
                    bpFile.DataFilePath,
                    bpFile.DataFileName,
                    bpFile.CmdName,
                    bpFile.DestFpc.ToString(),
                    bpFile.Process.ToString().ToUpper(),
                    string.Empty,
                    bpFile.RecordCountString,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    Convert.ToString(bpFile.Interval)
                );
            }

            // 処理中なら
            if (result == BatchProcessResult.Succeeded)
            {
                // データ読み込み
                foreach (BatchProcessFile bpFile in batchProcessFileList)
                {
                    // 処理中のファイルIDを代入
                    processingOrder = bpFile.Order;

                    // Skip処理ではないなら処理中
                    if (bpFile.Process == ProcessType.Skip)
                    {
                        // The return value is discarded here, so a cancellation while marking a
                        // skip does not change the run result.
                        SkipProcess(worker, bpFile, true);
                    }
                    else
                    {
                        BatchProcessResult batchProcessResult = BatchProcessResult.Succeeded;
                        // Initialisation uses the BatchCommandProcessor stored on the file by
                        // ExecuteConditionCheck. That is why this pass is entered only when every
                        // first-pass step succeeded.
                        batchProcessResult = ExecuteInitialize(worker, bpFile);
                        if (batchProcessResult != BatchProcessResult.Succeeded)
                        {
                            result = batchProcessResult;
                        }
                        if (batchProcessResult == BatchProcessResult.Succeeded)
                        {
                            // Input check runs only after a successful initialise for this file. A
                            // failure does not stop later files from being initialised and
                            // checked.
                            batchProcessResult = ExecuteInputCheck(worker, bpFile);
                            if (batchProcessResult != BatchProcessResult.Succeeded)
                            {
                                result = batchProcessResult;
                            }
                        }
                    }

                    // 実行結果ログ
                    logManager.OutputLog(
                        bpFile.Order.ToString(),
                        bpFile.DataFilePath,
                        bpFile.DataFileName,
                        bpFile.CmdName,
                        bpFile.DestFpc.ToString(),
                        bpFile.Process.ToString().ToUpper(),
                        bpFile.StatusString,
                        bpFile.RecordCountString,
                        bpFile.CheckedRecordCountString,
                        bpFile.AppliedRecordCountString,
                        bpFile.ErrorRecordCountString,
                        ReplaceLineFeedToSpace(bpFile.Message),
                        Convert.ToString(bpFile.Interval)
                    );
                }
            }
            else
            {
                // 実行結果ログ
                foreach (BatchProcessFile bpFile in batchProcessFileList)
                {
                    // 実行結果ログ
                    logManager.OutputLog(
                        bpFile.Order.ToString(),
                        bpFile.DataFilePath,
                        bpFile.DataFileName,
                        bpFile.CmdName,
                        bpFile.DestFpc.ToString(),
                        bpFile.Process.ToString().ToUpper(),
                        bpFile.StatusString,
                        bpFile.RecordCountString,
                        bpFile.CheckedRecordCountString,
                        bpFile.AppliedRecordCountString,
                        bpFile.ErrorRecordCountString,
                        ReplaceLineFeedToSpace(bpFile.Message),
                        Convert.ToString(bpFile.Interval)
                    );
                }
            }
            // ログの圧縮
            logManager.CompLogFiles(getTotalResult());

            // The log files are compressed before returning, whichever branch ran, using the error
            // and warning state gathered across all files.
            return result;
        }

        /// <summary>
        /// バリデートと反映を行う、一括処理を実行する
        /// </summary>
        /// <param name="worker"></param>
        /// <returns></returns>
        public BatchProcessResult ExecuteBatchProcessValidateAndApply(BackgroundWorker worker)
        {
            // 一括ログのカレントディレクトリを初期化
            logManager.InitializeCurrentLogDirectory();

            // Every file is set to the waiting status before any check, so the progress view shows
            // the whole list from the start.
            foreach (BatchProcessFile bpFile in batchProcessFileList)
                UpdateStatusAndReportProgress(worker, bpFile, BatchProcessFile.BatchProcessStatus.Waite);

            // 初期化時、入力値チェック時、反映時のすべての処理が成功していれば 0
            // 致命的なエラーが有ったり、処理が途中で止まっていれば 1
            // 処理がユーザーにより中止されていれば 2
            BatchProcessResult result = BatchProcessResult.Succeeded;

            // The header is written after the waiting statuses have been reported and before any
            // per-file row.
            logManager.OutputLogHeader(ProcessingModeString);

            // First pass, identical to the validate-only run: skips are marked, other files get
            // file and condition checks, and later files are checked even after a failure.
            foreach (BatchProcessFile bpFile in batchProcessFileList)
            {
                // 処理中のファイルIDを代入
                processingOrder = bpFile.Order;
                BatchProcessResult batchProcessResult = BatchProcessResult.Succeeded;

                // Skip処理、ファイル、条件チェック
                if (bpFile.Process == ProcessType.Skip)
                {
                    batchProcessResult = SkipProcess(worker, bpFile, false);
                    if (batchProcessResult != BatchProcessResult.Succeeded)
                    {
                        result = batchProcessResult;
                    }
                }
                else
                {
                    batchProcessResult = ExecuteFileCheck(worker, bpFile);
                    if (batchProcessResult != BatchProcessResult.Succeeded)
                    {
                        result = batchProcessResult;
                    }
                    if (batchProcessResult == BatchProcessResult.Succeeded)
                    {
                        batchProcessResult = ExecuteConditionCheck(worker, bpFile);
                        if (batchProcessResult != BatchProcessResult.Succeeded)
                        {
                            result = batchProcessResult;
                        }
                    }
                }

                // バリデーションのログ
                logManager.OutputLog(
                        bpFile.Order.ToString(),
                        bpFile.DataFilePath,
                        bpFile.DataFileName,
                        bpFile.CmdName,
                        bpFile.DestFpc.ToString(),
                        bpFile.Process.ToString().ToUpper(),
                        string.Empty,
                        bpFile.RecordCountString,
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        Convert.ToString(bpFile.Interval)
                    );
            }

            // 処理中なら
            if (result == BatchProcessResult.Succeeded)
            {
                // Second pass: initialise, input check and apply run in that order for each file,
                // each only if the one before it succeeded. Later files are still attempted after
                // a failure.
                foreach (BatchProcessFile bpFile in batchProcessFileList)
                {
                    // 処理中のファイルIDを代入
                    processingOrder = bpFile.Order;

                    // Skip処理ではないなら処理中
                    if (bpFile.Process == ProcessType.Skip)
                    {
                        SkipProcess(worker, bpFile, true);
                    }
                    else
                    {
                        BatchProcessResult batchProcessResult = BatchProcessResult.Succeeded;
                        // Each second-pass step clears or resets its own message and counts first,
                        // so the logged row shows only what the latest step left.
                        batchProcessResult = ExecuteInitialize(worker, bpFile);
                        if (batchProcessResult != BatchProcessResult.Succeeded)
                        {
                            result = batchProcessResult;
                        }

                        if (batchProcessResult == BatchProcessResult.Succeeded)
                        {
                            batchProcessResult = ExecuteInputCheck(worker, bpFile);
                            if (batchProcessResult != BatchProcessResult.Succeeded)
                            {
                                result = batchProcessResult;
                            }
                        }

                        if (batchProcessResult == BatchProcessResult.Succeeded)
                        {
                            // Apply reopens the data file from the first record and processes
                            // every record again. It does not reuse the outcomes of the input
                            // check.
                            batchProcessResult = ExecuteApply(worker, bpFile);
                            if (batchProcessResult != BatchProcessResult.Succeeded)
                            {
                                result = batchProcessResult;
                            }
                        }
                    }

                    // The file's row is written as soon as its steps finish, before any pause for
                    // a file error, so the log already shows the failure while the worker waits.
                    logManager.OutputLog(
                            bpFile.Order.ToString(),
                            bpFile.DataFilePath,
                            bpFile.DataFileName,
                            bpFile.CmdName,
                            bpFile.DestFpc.ToString(),
                            bpFile.Process.ToString().ToUpper(),
                            bpFile.StatusString,
                            bpFile.RecordCountString,
                            bpFile.CheckedRecordCountString,
                            bpFile.AppliedRecordCountString,
                            bpFile.ErrorRecordCountString,
                            ReplaceLineFeedToSpace(bpFile.Message),
                            Convert.ToString(bpFile.Interval)
                        );

                    // The pause on a file error happens only when the list has more entries than
                    // this file's Order, and not once the worker has cancellation pending.
                    if (batchProcessFileList.Count > bpFile.Order)
                    {
                        if ((bpFile.ExistFileError) && (!worker.CancellationPending))
                        {
                            if (needPauseFileErrorDetected == true)
                            {
                                // The flag is raised here and cleared through the
                                // WaitProgressChanged setter. Until then the worker sleeps in 1 ms
                                // steps and the next file does not start.
                                waitProgressChanged = true;
                                while (waitProgressChanged == true)
                                {
                                    System.Threading.Thread.Sleep(SleepTimerValue);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // 中止データをまとめて出力
                foreach (BatchProcessFile bpFile in batchProcessFileList)
                {
                    // Because the second pass was not run, each row shows the status and counts
                    // the file had after the first pass, or the waiting status for files that step
                    // never reached.
                    logManager.OutputLog(
                        bpFile.Order.ToString(),
                        bpFile.DataFilePath,
                        bpFile.DataFileName,
                        bpFile.CmdName,
                        bpFile.DestFpc.ToString(),
                        bpFile.Process.ToString().ToUpper(),
                        bpFile.StatusString,
                        bpFile.RecordCountString,
                        bpFile.CheckedRecordCountString,
                        bpFile.AppliedRecordCountString,
                        bpFile.ErrorRecordCountString,
                        ReplaceLineFeedToSpace(bpFile.Message),
                        Convert.ToString(bpFile.Interval)
                    );
                }
            }

            // ログの圧縮
            logManager.CompLogFiles(getTotalResult());

            // The log is compressed before returning, as in the validate-only run.
            return result;
        }

        /// <summary>
        /// ファイルチェックの一括処理を実行する
        /// </summary>
        private BatchProcessResult ExecuteFileCheck(BackgroundWorker worker, BatchProcessFile batchProcessFile)
        {
            // Clears any message from an earlier run, so a successful check logs an empty message.
            batchProcessFile.Message = string.Empty;

            try
            {
                // Pause is honoured before the abort check, so a paused worker keeps reporting
                // Pause and looks for cancellation only after it resumes.
                DoPause(worker, batchProcessFile);

                // On cancellation the file ends as FileCheckAbort without the file being touched.
                if (CheckAbort(worker, batchProcessFile, BatchProcessFile.BatchProcessStatus.FileChecking))
                {
                    this.UpdateStatusAndReportProgress(worker, batchProcessFile, BatchProcessFile.BatchProcessStatus.FileCheckAbort);
                    return BatchProcessResult.Aborted;
                }

                this.UpdateStatusAndReportProgress(worker, batchProcessFile, BatchProcessFile.BatchProcessStatus.FileChecking);

                // ファイルの存在チェック
                if (!File.Exists(batchProcessFile.DataFile))
                {
                    // A missing file fails with the not-exist message and is never opened.
                    this.UpdateStatusAndReportProgress(worker, batchProcessFile, BatchProcessFile.BatchProcessStatus.FileCheckFailed);
                    batchProcessFile.Message = Resources.MessageFileNotExist;
                    return BatchProcessResult.Failed;
                }

                // ファイルの形式チェック
                using (DataFileReader file = new DataFileReader(batchProcessFile.DataFile))
                {
                    // A null header means the file could not be read as a batch data file, so it
                    // fails with the invalid-format message.
                    HeaderInformation hInfo = BatchDataFileFormatter.ReadDataFileStreamHeaderInformation(file);
                    if (hInfo == null)
                    {
                        this.UpdateStatusAndReportProgress(worker, batchProcessFile, BatchProcessFile.BatchProcessStatus.FileCheckFailed);
                        batchProcessFile.Message = Resources.MessageFileFormatInvalid;
                        return BatchProcessResult.Failed;
                    }

                    // A header with an empty or absent command name fails the same way as an
                    // unreadable header, because the command is needed to find the menu node
                    // later.
                    if (string.IsNullOrEmpty(hInfo.Command))
                    {
                        this.UpdateStatusAndReportProgress(worker, batchProcessFile, BatchProcessFile.BatchProcessStatus.FileCheckFailed);
                        batchProcessFile.Message = Resources.MessageFileFormatInvalid;
                        return BatchProcessResult.Failed;
                    }

                    // CmdName is stored before the single-line check, so the row shows the command
                    // even when that check rejects the file.
                    batchProcessFile.CmdName = hInfo.Command;
                    // With the setting on, a file whose column header is not single-line is
                    // rejected here. With it off, the opposite mismatch is caught in
                    // ExecuteConditionCheck, once the command's vertical grid row count is known.
                    if (Settings.Default.BPAlwaysTreatRecrodAsSingleLine && !hInfo.IsSingleLineColumnHeader)
                    {
                        this.UpdateStatusAndReportProgress(worker, batchProcessFile, BatchProcessFile.BatchProcessStatus.FileCheckFailed);
                        batchProcessFile.Message = Resources.MessageRecordIsNotSingleLine;
                        return BatchProcessResult.Failed;
                    }
                    batchProcessFile.IsSingleLineColumnHeader = hInfo.IsSingleLineColumnHeader;
                }
                this.UpdateStatusAndReportProgress(worker, batchProcessFile, BatchProcessFile.BatchProcessStatus.FileCheckSucceeded);
                return BatchProcessResult.Succeeded;
            }
            catch (FileNotFoundException)
            {
                // A FileNotFoundException raised while opening or reading gives the same message
                // as the existence check.
                this.UpdateStatusAndReportProgress(worker, batchProcessFile, BatchProcessFile.BatchProcessStatus.FileCheckFailed);
                batchProcessFile.Message = Resources.MessageFileNotExist;
                return BatchProcessResult.Failed;
            }
            catch (Exception ex)
            {
                // Any other exception fails the file, and the exception text becomes its message.
                this.UpdateStatusAndReportProgress(worker, batchProcessFile, BatchProcessFile.BatchProcessStatus.FileCheckFailed);
                batchProcessFile.Message = ex.Message;
                return BatchProcessResult.Failed;
            }
        }

        /// <summary>
        /// 条件チェックの一括処理を実行する
        /// </summary>
        private BatchProcessResult ExecuteConditionCheck(BackgroundWorker worker, BatchProcessFile batchProcessFile)
        {
            try
            {
                // Pause is honoured first, then the abort check, matching the order used in
                // ExecuteFileCheck.
                DoPause(worker, batchProcessFile);

                if (CheckAbort(worker, batchProcessFile, BatchProcessFile.BatchProcessStatus.ConditionChecking))
                {
                    this.UpdateStatusAndReportProgress(worker, batchProcessFile, BatchProcessFile.BatchProcessStatus.ConditionCheckAbort);
                    return BatchProcessResult.Aborted;
                }

                this.UpdateStatusAndReportProgress(worker, batchProcessFile, BatchProcessFile.BatchProcessStatus.ConditionChecking);

                // Offline, the connection's current PBX information is used as is. Online, it is
                // read afresh for the file's DestFpc, so each file can target a different
                // destination.
                PBXInformation pbxInfo = PbxConnection.ConnectedPbxInformation;
                if (IsOnline)
                {
                    pbxInfo = new PBXInformation(batchProcessFile.DestFpc, true);
                    string readFailedMessage = string.Empty;
                    // A read that does not end with normalEnd fails the file, using the message
                    // returned by the read.
                    if (pbxInfo.Read(PbxConnection, out readFailedMessage, true) != PbxCommunicator.SendResultType.normalEnd)
                    {
                        this.UpdateStatusAndReportProgress(worker, batchProcessFile, BatchProcessFile.BatchProcessStatus.ConditionCheckFailed);
                        batchProcessFile.Message = readFailedMessage;
                        return BatchProcessResult.Failed;
                    }
                    // IsSupported rejects models whose type name is unknown and SR-MGC takeover
                    // cases.
                    if (!IsSupported(pbxInfo))
                    {
                        this.UpdateStatusAndReportProgress(worker, batchProcessFile, BatchProcessFile.BatchProcessStatus.ConditionCheckFailed);
                        batchProcessFile.Message = string.Format(Resources.MessageBatchProcessorNotSupportSpecifyPbx, Resources.TitleBatchProcessTool, batchProcessFile.DestFpc);
                        return BatchProcessResult.Failed;
                    }
                }
                // MakeMenuNodes may fill hiddenMenuNode. Those hidden nodes are searched only when
                // the visible trees lack the command.
                MenuNode hiddenMenuNode = null;
                MenuNode[] menuNodes = MakeMenuNodes(PbxConnection, pbxInfo, ref hiddenMenuNode);

                batchProcessFile.TargetNode = GetTargetCommandNode(menuNodes, batchProcessFile.CmdName);

                // Hidden child nodes are searched in order, and the first one that contains the
                // command wins.
                if (batchProcessFile.TargetNode == null && hiddenMenuNode != null)
                {
                    foreach (MenuNode node in hiddenMenuNode.Nodes)
                    {
                        batchProcessFile.TargetNode = node.GetCommandNode(batchProcessFile.CmdName);
                        if (batchProcessFile.TargetNode != null) { break; }
                    }
                }

                // A command missing from both the visible and hidden trees, under this model and
                // account filter, fails with the cannot-execute-command message.
                if (batchProcessFile.TargetNode == null)
                {
                    this.UpdateStatusAndReportProgress(worker, batchProcessFile, BatchProcessFile.BatchProcessStatus.ConditionCheckFailed);
                    batchProcessFile.Message = Resources.MessageCannotExecutedCommand;
                    return BatchProcessResult.Failed;
                }

                // The command's XML directory comes from the node's folder; see
                // GetXmlCommandDirectoryInfo for how absolute and relative folders are told apart.
                DirectoryInfo xmlCommandsDirInfo = GetXmlCommandDirectoryInfo(batchProcessFile.TargetNode);
                
                // The format id comes from the menu-based conversion. Prerelease commands override
                // it with 255 and use the prerelease CDL processor given to the constructor; all
                // others use Signal.DefaultCdlProcessor.
                byte formatId = MainForm.GetConvertedFormatIdByEclipseMenu(PbxConnection, pbxInfo, batchProcessFile.CmdName, pbxInfo.SysData.FormatId);

                if (batchProcessFile.TargetNode.Tag.IsPrerelease)
                {
                    formatId = 255;
                }

                CDLProcessor cdlProcessor;
                if (batchProcessFile.TargetNode.Tag.IsPrerelease)
                {
                    cdlProcessor = this.prereleaseCdlProcessor;
                }
                else
                {
                    cdlProcessor = Signal.DefaultCdlProcessor;
                }

                // The processor is stored on the file and reused by the record counting below and
                // by the initialise, input check and apply steps.
                batchProcessFile.BatchCommandProcessor = BatchCommandProcessor.Create(batchProcessFile.TargetNode, PbxConnection, pbxInfo, xmlCommandsDirInfo, batchProcessFile.CmdName, MainForm.GetDescriptionText(batchProcessFile.TargetNode), formatId, this.Lang, this.IsShortName, cdlProcessor, this.IsOnline);

                string dataField;
                string message;
                // A load failure reports the message returned by the processor. dataField is not
                // read afterwards.
                if (!batchProcessFile.BatchCommandProcessor.LoadAndCreateXmlDocuments(pbxInfo.SysData, out dataField, out message))
                {
                    this.UpdateStatusAndReportProgress(worker, batchProcessFile, BatchProcessFile.BatchProcessStatus.ConditionCheckFailed);
                    batchProcessFile.Message = message;
                    return BatchProcessResult.Failed;
                }

                // GetInterval returns null when Interval.xml was not loaded or has no Timespan
                // root, or when the chosen value is not an unsigned integer within int range. Any
                // of these fails the file.
                batchProcessFile.Interval = GetInterval(batchProcessFile.CmdName);

                if (!batchProcessFile.Interval.HasValue)
                {
                    this.UpdateStatusAndReportProgress(worker, batchProcessFile, BatchProcessFile.BatchProcessStatus.ConditionCheckFailed);
                    batchProcessFile.Message = Resources.InvalidInterval;
                    return BatchProcessResult.Failed;
                }

                // Maps the file's process type to a record action and requires the command to have
                // the matching common button. Types with no mapping keep hasButton false and fail
                // without asking the processor.
                bool hasButton = true;
                // 処理側はRecrodAction型、コマンド側BatchProcessFileのProcess型
                BatchCommandProcessor.RecordAction processAction = BatchCommandProcessor.RecordAction.Get;

                switch (batchProcessFile.Process)
                {
                    case ProcessType.Set: processAction = BatchCommandProcessor.RecordAction.Set; break;
                    case ProcessType.Del: processAction = BatchCommandProcessor.RecordAction.Del; break;
                    case ProcessType.Execute: processAction = BatchCommandProcessor.RecordAction.Execute; break;
                    default: hasButton = false; break;
                }
                // The processor is asked only when a mapping exists, so a type with no mapping
                // fails without that lookup.
                hasButton = hasButton ? batchProcessFile.BatchCommandProcessor.HasCommonButtonElement(processAction) : hasButton;
                if (!hasButton)
                {
                    this.UpdateStatusAndReportProgress(worker, batchProcessFile, BatchProcessFile.BatchProcessStatus.ConditionCheckFailed);
                    batchProcessFile.Message = Resources.MessageCannotExecuteProcess;
                    return BatchProcessResult.Failed;
                }

                // When records may span lines, a command with vertical grid rows needs a
                // multi-line header, so a file with a single-line header is rejected. This
                // rejection reports FileCheckFailed status.
                if (!Settings.Default.BPAlwaysTreatRecrodAsSingleLine && 0 < batchProcessFile.BatchCommandProcessor.BatchDataFileFormatter.VerticalGridRowCount && batchProcessFile.IsSingleLineColumnHeader)
                {
                    this.UpdateStatusAndReportProgress(worker, batchProcessFile, BatchProcessFile.BatchProcessStatus.FileCheckFailed);
                    batchProcessFile.Message = Resources.MessageRecordIsNotMultiLine;
                    return BatchProcessResult.Failed;
                }

                // ファイルレコード数の確認
                using (DataFileReader file = new DataFileReader(batchProcessFile.DataFile))
                {
                    // Counting reads every record through the processor, so the whole file is
                    // scanned before the count limit is applied.
                    BatchDataFileFormatter.SeekDataFileStreamToFirstRecord(file);
                    batchProcessFile.RecordCount = 0;
                    while (true)
                    {
                        DoPause(worker, batchProcessFile);
                        // Holds while the abort flag is up, re-reporting ConditionChecking every
                        // millisecond. Cancellation is checked right after.
                        while (needAbort)
                        {
                            this.UpdateStatusAndReportProgress(worker, batchProcessFile, BatchProcessFile.BatchProcessStatus.ConditionChecking);
                            System.Threading.Thread.Sleep(SleepTimerValue);
                        }

                        // Checked before every record, so cancellation stops counting partway
                        // through the file.
                        if (worker.CancellationPending)
                        {
                            this.UpdateStatusAndReportProgress(worker, batchProcessFile, BatchProcessFile.BatchProcessStatus.ConditionCheckAbort);
                            return BatchProcessResult.Aborted;
                        }

                        // Progress is reported at counts 0, 10000, 20000 and so on, which limits
                        // progress updates on large files.
                        if (batchProcessFile.RecordCount % 10000 == 0)
                        {
                            this.UpdateStatusAndReportProgress(worker, batchProcessFile, BatchProcessFile.BatchProcessStatus.ConditionChecking);
                        }

                        int lineIndex;
                        // A null record marks the end of the data. The line index is not used
                        // while counting.
                        List<string> record = batchProcessFile.BatchCommandProcessor.ReadOneRecordFromBatchDataFile(file, out lineIndex);
                        if (record == null)
                        {
                            break;
                        }
                        batchProcessFile.AddRecordCount();
                    }
                  
                    // Example with the default limit: 150000 records pass and 150001 fail. A file
                    // with a header but no records fails with the no-record message.
                    if (batchProcessFile.RecordCount == 0)
                    {
                        this.UpdateStatusAndReportProgress(worker, batchProcessFile, BatchProcessFile.BatchProcessStatus.ConditionCheckFailed);
                        batchProcessFile.Message = Resources.MessageErrorRecordNotExist;
                        return BatchProcessResult.Failed;
                    }
                    else if (batchProcessFile.RecordCount > this.MaxRecordCount)
                    {
                        this.UpdateStatusAndReportProgress(worker, batchProcessFile, BatchProcessFile.BatchProcessStatus.ConditionCheckFailed);
                        batchProcessFile.Message = string.Format(Resources.MessageErrorRecordExceedMaxCount, this.MaxRecordCount);
                        return BatchProcessResult.Failed;
                    }
                }

                // Success leaves the file with CmdName, TargetNode, BatchCommandProcessor,
                // Interval and RecordCount set, which the second pass relies on.
                this.UpdateStatusAndReportProgress(worker, batchProcessFile, BatchProcessFile.BatchProcessStatus.ConditionCheckSucceeded);
                return BatchProcessResult.Succeeded;
            }
            catch (Exception ex)
            {
                // Any exception, including one from reading records, fails the file and keeps the
                // exception text.
                this.UpdateStatusAndReportProgress(worker, batchProcessFile, BatchProcessFile.BatchProcessStatus.ConditionCheckFailed);
                batchProcessFile.Message = ex.Message;
                return BatchProcessResult.Failed;
            }
        }

        /// <summary>
        /// Runs the command's initial processing element for one file. It needs the processor
        /// created by ExecuteConditionCheck and returns Aborted, Failed or Succeeded, each with the
        /// matching status.
        /// </summary>
        private BatchProcessResult ExecuteInitialize(BackgroundWorker worker, BatchProcessFile batchProcessFile)
        {
            batchProcessFile.Message = string.Empty;

            try
            {
                DoPause(worker, batchProcessFile);

                if (CheckAbort(worker, batchProcessFile,
                    BatchProcessFile.BatchProcessStatus.Initializing))
                {
                    this.UpdateStatusAndReportProgress(worker, batchProcessFile,
                        BatchProcessFile.BatchProcessStatus.InitializeAbort);
                    return BatchProcessResult.Aborted;
                }

                this.UpdateStatusAndReportProgress(worker, batchProcessFile,
                    BatchProcessFile.BatchProcessStatus.Initializing);

                // An error result puts the processor's own message on the file before the failed
                // status is reported.
                BatchCommandProcessor.BatchProcessResult result = batchProcessFile.BatchCommandProcessor.DoInitProcessElement();

                // 異常終了した場合はエラーを表示する
                if (result.IsError())
                {
                    // エラー内容をコマンドで作った情報で上書きする
                    batchProcessFile.Message = result.Message;
                    this.UpdateStatusAndReportProgress(worker, batchProcessFile,
                        BatchProcessFile.BatchProcessStatus.InitializeFailed);
                    return BatchProcessResult.Failed;
                }

                this.UpdateStatusAndReportProgress(worker, batchProcessFile,
                    BatchProcessFile.BatchProcessStatus.InitializeSucceeded);
            }
            catch (Exception ex)
            {
                // An exception fails initialisation, and its text becomes the file's message.
                batchProcessFile.Message = ex.Message;

                this.UpdateStatusAndReportProgress(worker, batchProcessFile,
                    BatchProcessFile.BatchProcessStatus.InitializeFailed);
                return BatchProcessResult.Failed;
            }
            return BatchProcessResult.Succeeded;
        }

        private BatchProcessResult ExecuteInputCheck(BackgroundWorker worker, BatchProcessFile batchProcessFile)
        {
            // Counts and validation flags are reset, so the input check starts its tallies from
            // zero.
            batchProcessFile.Message = string.Empty;
            batchProcessFile.CheckedRecordCount = 0;
            batchProcessFile.AppliedRecordCount = 0;
            batchProcessFile.ErrorRecordCount = 0;
            batchProcessFile.IsDynamicValidatingErrorOccured = false;
            batchProcessFile.IsAbnormallyValidatingErrorOccured = false;

            try
            {
                // Detail log column names come from the evaluators in dictionary order, and key
                // controls get a leading asterisk: a key control labelled X becomes "*X". The same
                // order is used for each record's input values.
                List<string> valueElementNameList = new List<string>();

                foreach (Evaluator evaluator in batchProcessFile.BatchCommandProcessor.ValueElementToEvaluatorDictionary.Values)
                {
                    string label = evaluator.GetLabelTextWithPath(true);
                    valueElementNameList.Add(string.Format("{0}{1}", evaluator.IsKeyControl ? "*" : string.Empty, label));
                }
                this.logManager.OutputDetailLogHeader(batchProcessFile.Order.ToString(), batchProcessFile.CmdName, valueElementNameList.ToArray());
                using (DataFileReader file = new DataFileReader(batchProcessFile.DataFile))
                {
                    BatchDataFileFormatter.SeekDataFileStreamToFirstRecord(file);
                    while (true)
                    {
                        // レコードエラーがあるかどうかのフラグをクリア
                        batchProcessFile.SetCurrentRecordErrorDetected(false);
                        // 読み込んだレコードの行数
                        int lineIndex;
                        // Reads the next record and the data-file line it started on. The line
                        // index also names the work directory for this record's log.
                        List<string> record = batchProcessFile.BatchCommandProcessor.ReadOneRecordFromBatchDataFile(file, out lineIndex);
                        batchProcessFile.LineIndex = lineIndex;
                        if (record == null)
                        {
                            break;
                        }

                        // Pause and abort checks are wrapped as delegates so that ProcessRecord
                        // can also call them while a record is being processed.
                        Action doPause = new Action(() =>
                        {
                            DoPause(worker, batchProcessFile);
                        });
                        doPause.Invoke();

                        Func<bool> checkAbort = new Func<bool>(() =>
                        {
                            return CheckAbort(worker, batchProcessFile,
                                                BatchProcessFile.BatchProcessStatus.DataChecking);
                        });

                        // On abort the status is set directly and the loop stops. Aborted is
                        // reported only after the reader is closed.
                        if (checkAbort.Invoke())
                        {
                            batchProcessFile.Status = BatchProcessFile.BatchProcessStatus.CheckAbort;
                            break;
                        }

                        UpdateStatusAndReportProgress(worker, batchProcessFile,
                                BatchProcessFile.BatchProcessStatus.DataChecking);

                        // Only Set and Del change the action, so a file of any other type, such as
                        // Execute, is validated as Get.
                        BatchCommandProcessor.RecordAction batchRecordAction = BatchCommandProcessor.RecordAction.Get;
                        switch (batchProcessFile.Process)
                        {
                            case BatchProcessor.ProcessType.Set: batchRecordAction = BatchCommandProcessor.RecordAction.Set; break;
                            case BatchProcessor.ProcessType.Del: batchRecordAction = BatchCommandProcessor.RecordAction.Del; break;
                        }
                        // The second argument is false here. ExecuteApply passes NeedApply for its
                        // Get call and true for the main action.
                        BatchCommandProcessor.BatchProcessResult result =
                            batchProcessFile.BatchCommandProcessor.ProcessRecord(batchRecordAction, false, record.ToArray(),
                                                             logManager.GetWritingLogWorkDirPathWith(
                                                                this.processingOrder, batchProcessFile.BatchCommandProcessor.Name,
                                                                lineIndex),
                                                                doPause, checkAbort);

                        // The flags are combined with OR, so an error on any record keeps them set
                        // for the whole file.
                        batchProcessFile.IsDynamicValidatingErrorOccured |= batchProcessFile.BatchCommandProcessor.IsDynamicValidationErrorOccured;
                        batchProcessFile.IsAbnormallyValidatingErrorOccured |= batchProcessFile.BatchCommandProcessor.IsAbnormallyValidationErrorOccured;

                        // Every record the processor returns a result for is counted as checked,
                        // whether it passed or failed.
                        batchProcessFile.AddCheckedRecordCount();

                        // An error marks only the current record. The file's result is decided
                        // after the loop from ExistCheckOrApplyError.
                        if (result.IsError())
                        {
                            batchProcessFile.SetCurrentRecordErrorDetected(true);
                        }
                        if (result.IsWarning())
                        {
                            batchProcessFile.ExistFileWarning = true;
                        }

                        UpdateStatusAndReportProgress(worker, batchProcessFile, BatchProcessFile.BatchProcessStatus.DataChecking);

                        // Line breaks are flattened so the message fits on one detail log line.
                        batchProcessFile.CurrentRecordMessage = ReplaceLineFeedToSpace(result.Message);

                        // Values are aligned to the evaluator columns; see GetInputValues for what
                        // happens when the counts differ.
                        string[] inputValues = GetInputValues(batchProcessFile.BatchCommandProcessor, record);
                        // An ErrorFieldIndex of -1 or less is written as an empty column. No
                        // result values are written for a validation-only line.
                        logManager.OutputDetailLog(
                            batchProcessFile.Order.ToString(),                                 // バッチファイル番号[ファイル一覧に基づく]
                            batchProcessFile.CmdName,                                          // コマンド名
                            batchProcessFile.LineIndex.ToString(),                             // 一括ファイル行
                            XMAT.Properties.Resources.InputCheck,                              // 判定
                            getResultString(batchRecordAction, result, batchProcessFile.BatchCommandProcessor),                       // 処理結果(詳細)
                            result.ErrorFieldIndex > -1 ? result.ErrorFieldIndex.ToString() : string.Empty,
                            GetMessageKindString(result.MessageIcon, result.ProcessResultType), // メッセージ種別
                            batchProcessFile.CurrentRecordMessage,                             // メッセージ
                            inputValues,
                            null);
                    }
                }
                // An abort found inside the loop is reported now, after the reader is closed, and
                // takes precedence over any record errors.
                if (batchProcessFile.Status == BatchProcessFile.BatchProcessStatus.CheckAbort)
                {
                    UpdateStatusAndReportProgress(worker, batchProcessFile,
                            BatchProcessFile.BatchProcessStatus.CheckAbort);
                    return BatchProcessResult.Aborted;
                }

                // Any record error makes the whole file fail, even though all of its records were
                // still checked and logged.
                if (batchProcessFile.ExistCheckOrApplyError)
                {

                    UpdateStatusAndReportProgress(worker, batchProcessFile,
                        BatchProcessFile.BatchProcessStatus.DataCheckFailed);
                    return BatchProcessResult.Failed;
                }
                UpdateStatusAndReportProgress(worker, batchProcessFile,
                    BatchProcessFile.BatchProcessStatus.DataCheckSucceeded);
                return BatchProcessResult.Succeeded;
            }
            catch (Exception ex)
            {
                // An exception ends the check, the file fails, and the records not yet read are
                // neither counted nor logged.
                UpdateStatusAndReportProgress(worker, batchProcessFile,
                    BatchProcessFile.BatchProcessStatus.DataCheckFailed);
                batchProcessFile.Message = ex.Message;
                return BatchProcessResult.Failed;
            }
        }

        /// <summary>
        /// Processes every record of one file with the file's action. It runs Get first when the
        /// command has a Get button, and sleeps for the file's interval after each record.
        /// </summary>
        private BatchProcessResult ExecuteApply(BackgroundWorker worker, BatchProcessFile batchProcessFile)
        {
            batchProcessFile.Message = string.Empty;
            try
            {
                using (DataFileReader file = new DataFileReader(batchProcessFile.DataFile))
                {
                    BatchDataFileFormatter.SeekDataFileStreamToFirstRecord(file);
                    while (true)
                    {
                        // Raised at the start of each record so that, after a record error with
                        // pause-on-error enabled, the wait below holds until the setter clears it.
                        waitProgressChanged = true;
                        // レコードエラーがあるかどうかのフラグをクリア
                        batchProcessFile.SetCurrentRecordErrorDetected(false);
                        // 読み込んだレコードの行数
                        int lineIndex;
                        // Records are read again from the top of the file, and the line index keys
                        // the record's work log directory, as in the input check.
                        List<string> record = batchProcessFile.BatchCommandProcessor.ReadOneRecordFromBatchDataFile(file, out lineIndex);
                        batchProcessFile.LineIndex = lineIndex;
                        if (record == null)
                        {
                            break;
                        }

                        Action doPause = new Action(() =>
                        {
                            DoPause(worker, batchProcessFile);
                        });
                        // The pause is honoured before the abort check for each record. The same
                        // delegates are handed to ProcessRecord for checks during the record.
                        doPause.Invoke();

                        Func<bool> checkAbort = new Func<bool>(() =>
                        {
                            return CheckAbort(worker, batchProcessFile,BatchProcessFile.BatchProcessStatus.Applying);
                        });

                        // On abort the loop stops before this record is processed. Aborted is
                        // reported after the reader is closed.
                        if (checkAbort.Invoke())
                        {
                            batchProcessFile.Status = BatchProcessFile.BatchProcessStatus.ApplyAbort;
                            break;
                        }

                        UpdateStatusAndReportProgress(worker, batchProcessFile,
                            BatchProcessFile.BatchProcessStatus.Applying);

                        // Getボタンが有る場合は、入力値チェックを先に行う
                        BatchCommandProcessor.BatchProcessResult getResult = null;
                        // With a Get button, Get runs first with NeedApply as the second argument
                        // and is logged as GET. An error from it skips the main action for this
                        // record.
                        if (batchProcessFile.BatchCommandProcessor.HasCommonButtonElement(BatchCommandProcessor.RecordAction.Get))
                        {
                            getResult = batchProcessFile.BatchCommandProcessor.ProcessRecord(
                                            BatchCommandProcessor.RecordAction.Get, NeedApply, record.ToArray(),
                                            this.logManager.GetWritingLogWorkDirPathWith(this.processingOrder, batchProcessFile.BatchCommandProcessor.Name, lineIndex),
                                            doPause, checkAbort);

                            batchProcessFile.IsDynamicValidatingErrorOccured |= batchProcessFile.BatchCommandProcessor.IsDynamicValidationErrorOccured;
                            batchProcessFile.IsAbnormallyValidatingErrorOccured |= batchProcessFile.BatchCommandProcessor.IsAbnormallyValidationErrorOccured;

                            // A warning from Get marks the file, even if the main action later
                            // succeeds.
                            if (getResult.IsWarning())
                            {
                                batchProcessFile.ExistFileWarning = true;
                            }
                            batchProcessFile.CurrentRecordMessage = ReplaceLineFeedToSpace(getResult.Message);

                            string[] inputValues = GetInputValues(batchProcessFile.BatchCommandProcessor, record);

                            // Which result values are written depends on the action and the form
                            // status; see GetResultValueString.
                            List<string> stringList = GetResultValueString(BatchCommandProcessor.RecordAction.Get, batchProcessFile.BatchCommandProcessor);

                            // 入力値チェックのログを出力する
                            // Okボタンが無くGetボタンの場合は、実行成功時の結果 = Get
                            // Okボタンがある場合は、実行成功時の結果 = Ok
                            logManager.OutputDetailLog(
                                batchProcessFile.Order.ToString(),                                 // バッチファイル番号
                                batchProcessFile.CmdName,                                          // コマンド名
                                batchProcessFile.LineIndex.ToString(),                             // 一括ファイル行
                                XMAT.CommandProcessors.BatchCommandProcessor.RecordAction.Get.ToString().ToUpper(),     // 判定
                                getResultString(BatchCommandProcessor.RecordAction.Get, getResult, batchProcessFile.BatchCommandProcessor), // 処理結果(詳細)
                                getResult.ErrorFieldIndex > -1 ? getResult.ErrorFieldIndex.ToString() : string.Empty,
                                GetMessageKindString(getResult.MessageIcon, getResult.ProcessResultType), // メッセージ種別
                                batchProcessFile.CurrentRecordMessage,                             // メッセージ
                                inputValues,                                                       // 入力値
                                stringList.ToArray());                                             // 実行成功時の結果
                        }

                        // 入力値チェックで失敗していない場合
                        BatchCommandProcessor.RecordAction batchRecordAction = BatchCommandProcessor.RecordAction.Get;
                        // Runs when there was no Get or the Get did not fail. The action stays Get
                        // for process types other than Set, Del and Execute.
                        if (getResult == null || !getResult.IsError())
                        {
                            switch (batchProcessFile.Process)
                            {
                                case BatchProcessor.ProcessType.Set: batchRecordAction = BatchCommandProcessor.RecordAction.Set; break;
                                case BatchProcessor.ProcessType.Del: batchRecordAction = BatchCommandProcessor.RecordAction.Del; break;
                                case BatchProcessor.ProcessType.Execute: batchRecordAction = BatchCommandProcessor.RecordAction.Execute; break;
                            }

                            // getResult is replaced by the main action's result, so when the main
                            // action runs, the error checks below refer to it.
                            getResult = batchProcessFile.BatchCommandProcessor.ProcessRecord(
                                            batchRecordAction, true, record.ToArray(),
                                            this.logManager.GetWritingLogWorkDirPathWith(this.processingOrder, batchProcessFile.BatchCommandProcessor.Name, lineIndex),
                                            doPause, checkAbort);

                            // Validation flags from both calls are combined with OR, so an error
                            // from either one keeps them set for the file.
                            batchProcessFile.IsDynamicValidatingErrorOccured |= batchProcessFile.BatchCommandProcessor.IsDynamicValidationErrorOccured;
                            batchProcessFile.IsAbnormallyValidatingErrorOccured |= batchProcessFile.BatchCommandProcessor.IsAbnormallyValidationErrorOccured;

                            if (getResult.IsWarning())
                            {
                                batchProcessFile.ExistFileWarning = true;
                            }
                            batchProcessFile.CurrentRecordMessage = ReplaceLineFeedToSpace(getResult.Message);

                            // 入力値チェックのログを出力する
                            string[] inputValues = GetInputValues(batchProcessFile.BatchCommandProcessor, record);
                            // The result columns reflect the evaluators' values after the main
                            // action.
                            List<string> stringList = GetResultValueString(batchRecordAction, batchProcessFile.BatchCommandProcessor);

                            // 入力値チェックのログを出力する
                            logManager.OutputDetailLog(
                                batchProcessFile.Order.ToString(),                                 // バッチファイル番号
                                batchProcessFile.CmdName,                                          // コマンド名
                                batchProcessFile.LineIndex.ToString(),                             // 一括ファイル行
                                batchRecordAction.ToString().ToUpper(),                            // 判定
                                getResultString(batchRecordAction, getResult, batchProcessFile.BatchCommandProcessor), // 処理結果(詳細)
                                getResult.ErrorFieldIndex > -1 ? getResult.ErrorFieldIndex.ToString() : string.Empty,
                                GetMessageKindString(getResult.MessageIcon, getResult.ProcessResultType), // メッセージ種別
                                batchProcessFile.CurrentRecordMessage,                             // メッセージ
                                inputValues,                                                       // 入力値
                                stringList.ToArray());                                             // 実行成功時の結果
                        }

                        // 反映したらカウントアップ
                        batchProcessFile.AddAppliedRecordCount();

                        // The applied count has already risen for every record that reached this
                        // point, including records whose Get or main action failed. The error is
                        // flagged here.
                        if (getResult.IsError())
                        {
                            batchProcessFile.SetCurrentRecordErrorDetected(true);
                        }

                        UpdateStatusAndReportProgress(worker, batchProcessFile,
                            BatchProcessFile.BatchProcessStatus.Applying);

                        // The worker holds after a record error only when pause-on-record-error is
                        // enabled, until the WaitProgressChanged setter clears the flag raised at
                        // the top of the loop.
                        if (getResult.IsError() && needPauseRecordErrorDetected)
                        {
                            while (waitProgressChanged) System.Threading.Thread.Sleep(SleepTimerValue);
                        }

                        // Sleeps the command's interval in milliseconds after every record,
                        // including failed ones. The value was range-checked by GetInterval during
                        // the condition check, so the int cast keeps it. Example: 500 waits half a
                        // second per record.
                        System.Threading.Thread.Sleep((int)batchProcessFile.Interval.Value);
                    }
                }
                // An abort found in the loop is reported after the reader closes and takes
                // precedence over any record errors.
                if (batchProcessFile.Status == BatchProcessFile.BatchProcessStatus.ApplyAbort)
                {
                    UpdateStatusAndReportProgress(worker, batchProcessFile,
                        BatchProcessFile.BatchProcessStatus.ApplyAbort);
                    return BatchProcessResult.Aborted;
                }

                // Any record error fails the whole file, even though all of its records were
                // processed and logged.
                if (batchProcessFile.ExistCheckOrApplyError)
                {
                    UpdateStatusAndReportProgress(worker, batchProcessFile,
                        BatchProcessFile.BatchProcessStatus.ApplyFailed);
                    return BatchProcessResult.Failed;
                }
                UpdateStatusAndReportProgress(worker, batchProcessFile,
                    BatchProcessFile.BatchProcessStatus.ApplySucceeded);
                return BatchProcessResult.Succeeded;
            }
            catch (Exception ex)
            {
                // An exception ends the apply, and the records not yet read are left unprocessed.
                UpdateStatusAndReportProgress(worker, batchProcessFile,
                    BatchProcessFile.BatchProcessStatus.ApplyFailed);
                batchProcessFile.Message = ex.Message;
                return BatchProcessResult.Failed;
            }
        }

        /// <summary>
        /// Marks a skipped file without reading it. It still honours pause, the abort flag and
        /// cancellation, and records whether the skip belongs to the second pass.
        /// </summary>
        private BatchProcessResult SkipProcess(BackgroundWorker worker, BatchProcessFile batchProcessFile, bool isComplete)
        {
            batchProcessFile.Message = string.Empty;

            try
            {
                DoPause(worker, batchProcessFile);

                // Holds while the abort flag is up, reporting Skipped every millisecond.
                while (needAbort)
                {
                    this.UpdateStatusAndReportProgress(worker, batchProcessFile, BatchProcessFile.BatchProcessStatus.Skipped);
                    System.Threading.Thread.Sleep(SleepTimerValue);
                }

                // Cancellation returns Aborted but still leaves the file with Skipped status.
                if (worker.CancellationPending)
                {
                    UpdateStatusAndReportProgress(worker, batchProcessFile,
                            BatchProcessFile.BatchProcessStatus.Skipped);
                    return BatchProcessResult.Aborted;
                }

                // true only when called from the second pass, which runs after all first-pass
                // checks succeeded.
                batchProcessFile.IsSkipCompleted = isComplete;

                UpdateStatusAndReportProgress(worker, batchProcessFile,
                        BatchProcessFile.BatchProcessStatus.Skipped);
                return BatchProcessResult.Succeeded;

            }
            catch (Exception ex)
            {
                // On an exception only the message is set, and the status stays as last reported.
                batchProcessFile.Message = ex.Message;
                return BatchProcessResult.Failed;
            }
        }

        /// <summary>
        /// Hands one status change to the progress handler. It waits while the file's
        /// NeedWaitForUpdateProgress flag is set, then sets the status, raises the flag and calls
        /// ReportProgress with percent 0 and the file as user state. The flag is not cleared here,
        /// so each call for a file waits until the previous report's flag has been cleared.
        /// </summary>
        private void UpdateStatusAndReportProgress(BackgroundWorker worker, BatchProcessFile batchProcessFile,
                                                   BatchProcessFile.BatchProcessStatus status)
        {
            // プログレスの更新要求が終わるまで待つ
            while (batchProcessFile.NeedWaitForUpdateProgress) System.Threading.Thread.Sleep(SleepTimerValue);
            // ステータスを変更
            batchProcessFile.Status = status;
            // フラグを上げる
            batchProcessFile.NeedWaitForUpdateProgress = true;
            // プログレス更新要求を出す
            worker.ReportProgress(0, batchProcessFile);
        }

        /// <summary>
        /// Builds the result columns for a detail log line from the evaluators' current values, in
        /// dictionary order.
        /// </summary>
        private List<string> GetResultValueString(BatchCommandProcessor.RecordAction action, BatchCommandProcessor batchCommandProcessor)
        {
            List<string> stringList = new List<string>();

            // Non-key values are wanted after Set, and after Get only when the form status is
            // assigned. For Del, Execute or an unassigned Get, only key values are considered.
            bool doMarkInputErrorBodyCell = false;
            switch (action)
            {
                case BatchCommandProcessor.RecordAction.Get:
                    if (batchCommandProcessor.FormStatus == FormStatusType.assigned)
                    {
                        doMarkInputErrorBodyCell = true;
                    }
                    break;
                case BatchCommandProcessor.RecordAction.Set:
                    doMarkInputErrorBodyCell = true;
                    break;
            }

            foreach (Evaluator evaluator in batchCommandProcessor.ValueElementToEvaluatorDictionary.Values)
            {
                // キー項目以外で値を出力しない場合はここで終了する
                if (!doMarkInputErrorBodyCell && !evaluator.IsKeyControl)
                {
                    // When non-key values are not wanted, the loop stops at the first non-key
                    // evaluator. Only the key evaluators before it produce columns, and any key
                    // evaluators after it are left out.
                    break;
                }

                // When either visibility or output-log check on the evaluator fails, an empty
                // string is written instead, so there is still one column per evaluator
                // considered.
                stringList.Add(evaluator.IsValueElementVisibleToAncestorNode(false) &&
                                    evaluator.IsValueElementOutputOpLogToAncestorNode() ?
                                    evaluator.Value : string.Empty);
            }

            return stringList;
        }

        /// <summary>
        /// Maps a command result to the localised message kind through a MessageBoxIcon. This kind
        /// text fills the message-kind column of each detail log line.
        /// </summary>
        public string GetMessageKindString(BatchCommandProcessor.MessageIcons icons, ProcessResultType batchProcessResultType)
        {
            MessageBoxIcon msgIcon = DecideMessageBoxIconForBatchResult(icons, batchProcessResultType);
            return GetMessageKindString(msgIcon);
        }

        /// <summary>
        /// The command's icon counts only on a normal end. Both validating error kinds always give
        /// Exclamation, and every other result type gives Hand. Example: NORMAL_END with question
        /// gives Question, while TRANSACTION_ERROR with information gives Hand.
        /// </summary>
        public static MessageBoxIcon DecideMessageBoxIconForBatchResult(BatchCommandProcessor.MessageIcons icons, ProcessResultType batchProcessResultType)
        {
            MessageBoxIcon msgIcon;

            // CommandProcessorで返ってきたアイコン情報をシステム標準のアイコンに合わせる
            switch (batchProcessResultType)
            {
                case ProcessResultType.NORMAL_END:
                    switch (icons)
                    {
                        case BatchCommandProcessor.MessageIcons.information: msgIcon = MessageBoxIcon.Asterisk; break;
                        case BatchCommandProcessor.MessageIcons.error: msgIcon = MessageBoxIcon.Hand; break;
                        case BatchCommandProcessor.MessageIcons.exclamation: msgIcon = MessageBoxIcon.Exclamation; break;
                        case BatchCommandProcessor.MessageIcons.question: msgIcon = MessageBoxIcon.Question; break;
                        default: msgIcon = MessageBoxIcon.None; break;
                    }
                    break;

                case ProcessResultType.VALIDATING_ERROR:
                case ProcessResultType.ASSOCIATED_DATA_VALIDATING_ERROR:
                    msgIcon = MessageBoxIcon.Exclamation;
                    break;

                default:
                    msgIcon = MessageBoxIcon.Hand;
                    break;
            }

            return msgIcon;
        }

        /// <summary>
        /// In Windows Forms, Asterisk, Hand and Exclamation share values with Information, Error
        /// and Warning, so those names reach the same cases. None and unlisted values give an empty
        /// string.
        /// </summary>
        private string GetMessageKindString(MessageBoxIcon msgIcon)
        {
            switch (msgIcon)
            {
                case MessageBoxIcon.None: return string.Empty;
                case MessageBoxIcon.Asterisk: return Resources.DialogTitleInformation;
                case MessageBoxIcon.Hand: return Resources.DialogTitleError;
                case MessageBoxIcon.Exclamation: return Resources.DialogTitleWarning;
                case MessageBoxIcon.Question: return Resources.DialogTitleQuestion;
                default: return string.Empty;
            }
        }

        /// <summary>
        /// 処理結果(詳細)の文字列を取得する
        /// </summary>
        /// <param name="action"></param>
        /// <param name="result"></param>
        /// <param name="commandProcessor"></param>
        /// <returns></returns>
        private string getResultString(BatchCommandProcessor.RecordAction action, BatchCommandProcessor.BatchProcessResult result, BatchCommandProcessor commandProcessor)
        {
            // NORMAL_END with an error icon is reported as other error. A normal Get on an
            // unassigned form gets the no-data text appended in parentheses after the normal-end
            // text.
            switch (result.ProcessResultType)
            {
                case ProcessResultType.NORMAL_END:
                    {
                        string resString;
                        if (result.MessageIcon == BatchCommandProcessor.MessageIcons.error)
                        {
                            resString = Resources.ResultOtherError; // Result.txtには短縮された後の文言ではなく、正規の文言を表記する
                        }
                        else
                        {
                            resString = Resources.DataStatusNormalEnd; // 同様
                            if (action == BatchCommandProcessor.RecordAction.Get && commandProcessor.FormStatus == FormStatusType.notAssigned)
                            {
                                resString = resString + "(" + Resources.NoData + ")";
                            }
                        }
                        return resString;
                    }
                // Both validating error kinds share the input-error text. Unknown result types
                // fall back to the exception text.
                case ProcessResultType.VALIDATING_ERROR:
                    return Resources.ResultInputError;
                case ProcessResultType.ASSOCIATED_DATA_VALIDATING_ERROR:
                    return Resources.ResultInputError;
                case ProcessResultType.TRANSACTION_ERROR:
                    return Resources.ResultCommandError;
                case ProcessResultType.CONDITION_ERROR:
                    return Resources.ResultConditionError;
                case ProcessResultType.CANCELLED:
                    return Resources.DataStatusCancelEnd;
                case ProcessResultType.EXCEPTION:
                    return Resources.Exception;
                default:
                    return Resources.Exception;
            }
        }

        /// <summary>
        /// Builds menu trees limited to the batch and batch-listup execute types for the PBX type
        /// and format id of the given information.
        /// </summary>
        public static MenuNode[] MakeMenuNodes(PBXConnection pbxConnection, PBXInformation pbxInformation, ref MenuNode hiddenMenuNode)
        {
            ExecuteType[] showExecuteTypes = new MenuNodeLib.ExecuteType[] { MenuNodeLib.ExecuteType.Batch, MenuNodeLib.ExecuteType.BatchListup };
            FilterConditionContainsExecuteType filterCondition;

            // Without a login, or for a manager account, no command bitmap is applied. Other
            // accounts are limited to their CommandBitmap.
            if (!pbxConnection.Logined || pbxConnection.loginAccount.IsManager)
            {
                filterCondition = new FilterConditionContainsExecuteType(
                    FilterCondition.ApplicationKind.BatchProcessor,
                    pbxInformation.UsedPbxType, (uint)pbxInformation.SysData.FormatId, showExecuteTypes);
            }
            else
            {
                filterCondition = new FilterConditionContainsExecuteType(
                    FilterCondition.ApplicationKind.BatchProcessor,
                    pbxInformation.UsedPbxType, (uint)pbxInformation.SysData.FormatId, pbxConnection.loginAccount.CommandBitmap, showExecuteTypes);
            }

            // Both the normal and the prerelease menu data controllers are passed, so prerelease
            // commands can be found too. Hidden nodes come back through the ref parameter.
            MenuControllerFilterExecuteType menuController = new MenuControllerFilterExecuteType(
                MainForm.MenuDataController, MainForm.PrereleaseMenuDataController, filterCondition);

            return menuController.MakeMenuNodes(ref hiddenMenuNode);
        }

        public static MenuNode GetTargetCommandNode(MenuNode[] menuNodes, string cmdName)
        {
            MenuNode targetNode = null;

            // Returns the first match in array order. It returns null when nothing matches,
            // including for an empty array.
            foreach (MenuNode menuNode in menuNodes)
            {
                targetNode = menuNode.GetCommandNode(cmdName);
                if (targetNode != null) { break; }
            }

            return targetNode;
        }

        public static DirectoryInfo GetXmlCommandDirectoryInfo(MenuNode menuNode)
        {
            DirectoryInfo xmlCommandsDirInfo;
            // パスにドライブ名が入っていたら絶対パスを使用し、それ以外は起動パスからの相対パスを使用する
            if (menuNode.Tag.Folder.Contains(System.IO.Path.VolumeSeparatorChar.ToString()))
            {
                xmlCommandsDirInfo = new DirectoryInfo(menuNode.Tag.Folder);
            }
            else
            {
                xmlCommandsDirInfo = new DirectoryInfo(Application.StartupPath + string.Format(@"/../UI/{0}", menuNode.Tag.Folder));
            }
            return xmlCommandsDirInfo;
        }

        /// <summary>
        /// Interval.xmlを読み込む。
        /// </summary>
        /// <returns></returns>
        public static bool LoadInterval()
        {
            // Reads Interval.xml from the UI directory beside the startup folder into the shared
            // static document. Any exception while opening or parsing returns false.
            string settingPath = string.Format(@"{0}/../UI/Interval.xml", Application.StartupPath);
            try
            {
                // The document is replaced before loading, so after a failed load the earlier
                // content is no longer used.
                intervalXml = new XmlDocument();
                using (XmlReader xmlReader = XmlReader.Create(settingPath))
                {
                    intervalXml.Load(xmlReader);
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 引数で指定したコマンド名のIntervalTime値を取得する。
        /// </summary>
        /// <param name="targetCmdName"></param>
        /// <returns></returns>
        public static uint? GetInterval(string targetCmdName)
        {
            string intervalString = string.Empty;

            // Returns null when there is no Timespan root, which includes the case where no load
            // has succeeded and the document is still empty.
            XmlNode timespanNode = intervalXml.SelectSingleNode("Timespan");

            if (timespanNode == null)
            {
                return null;
            }

            // The command name is inserted into the XPath as is. A matching Command element's
            // value child takes precedence over the default attribute.
            XmlNode valueNode = timespanNode.SelectSingleNode(string.Format("Command[@name='{0}']/value", targetCmdName));
            if (valueNode != null)
            {
                intervalString = valueNode.InnerText;
            }
            else
            {
                // With neither a matching Command element nor a default attribute, the interval is
                // 0, meaning no wait between records.
                if (timespanNode.Attributes["default"] == null)
                {
                    intervalString = "0";
                }
                else
                {
                    intervalString = ((XmlElement)timespanNode).GetAttribute("default");
                }
            }

            uint? interval = null;
            try
            {
                // Example: "300" gives 300. "-1", "abc" or an empty value throw and give null.
                // "3000000000" parses as uint but exceeds int.MaxValue and gives null, because
                // ExecuteApply casts the value to int.
                interval = uint.Parse(intervalString);
                if (interval > int.MaxValue)
                {
                    interval = null;
                }

            }
            catch (Exception)
            {
                interval = null;
            }

            return interval;
        }

        /// <summary>
        /// 改行コードをスペースに変換
        /// </summary>
        /// <param name="targetString"></param>
        /// <returns></returns>
        public static string ReplaceLineFeedToSpace(string targetString)
        {
            // Carriage returns are removed and line feeds become spaces, so "a\r\nb" becomes "a b"
            // and a log field stays on one line.
            return targetString.Replace("\r", string.Empty).Replace("\n", " ");
        }

        public static bool IsSupported(PBXInformation pbxInfo)
        {
            // Both checks depend only on the given information. The condition check calls this
            // after reading that information for the file's destination.
            if (SystemInformationManager.GetPbxTypeName(pbxInfo) == SystemInformationManager.StrUnknown)
            {
                // 機種名が取得できない機種はサポートしていない
                return false;
            }

            if (pbxInfo.IsSrMgc)
            {
                // SR-MGC takeover
                return false;
            }

            return true;
        }

        /// <summary>
        /// 一時停止状態の制御
        /// </summary>
        /// <param name="worker">ディスパッチャ</param>
        /// <param name="batchProcessRecord">実行中の作業一覧レコード情報</param>
        private void DoPause(BackgroundWorker worker, BatchProcessFile batchProcessRecord)
        {
            // Blocks the worker while paused, reporting Pause and sleeping 500 ms per pass. The
            // record's status therefore stays Pause until the caller's next report.
            while (this.needPause)
            {
                UpdateStatusAndReportProgress(worker, batchProcessRecord,
                            BatchProcessFile.BatchProcessStatus.Pause);
                System.Threading.Thread.Sleep(PauseSleepTimerValue);
            }
        }

        /// <summary>
        /// 中止状態の制御
        /// </summary>
        /// <param name="worker">ディスパッチャ</param>
        /// <param name="batchProcessRecord">実行中の作業一覧レコード情報</param>
        /// <param name="status">ステータスの現在値</param>
        /// <returns></returns>
        private bool CheckAbort(BackgroundWorker worker, BatchProcessFile batchProcessRecord,
                                                    BatchProcessFile.BatchProcessStatus status)
        {
            // Blocks while needAbort is set, re-reporting the given status every millisecond. It
            // then returns true only if the worker has cancellation pending.
            while (this.needAbort)
            {
                UpdateStatusAndReportProgress(worker, batchProcessRecord, status);
                System.Threading.Thread.Sleep(SleepTimerValue);
            }

            if (worker.CancellationPending)
            {
                return true;
            }

            return false;
        }

        private string[] GetInputValues(BatchCommandProcessor batchCommandProcessor, List<string> oneRecordValuesList)
        {
            // 表示用のテキストボックスの数を取得
            int valueElementsCount = batchCommandProcessor.ValueElementToEvaluatorDictionary.Values.Count;

            // テキストボックスの数分の配列を準備
            string[] valuesArray = new string[valueElementsCount];

            // 値の数とテキストボックスの数が異なる場合は少ない方に合わせる
            int length = oneRecordValuesList.Count < valueElementsCount ? oneRecordValuesList.Count : valueElementsCount;

            // 準備した配列にコピー
            oneRecordValuesList.CopyTo(0, valuesArray, 0, length);

            return valuesArray;
        }
    }
}
