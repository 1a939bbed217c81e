/*
 * Tracks the progress and outcome of one data file in a batch run: where it sits in the order, its
 * location, command, process type and destination, a lifecycle status, and record counters.
 * Callers move Status through the stages and update the counters. StatusString turns the status
 * into a localized label, adding an error, warning or data-detection note taken from the flags and
 * the error count. IsCompleted uses the status, and whether an apply stage is expected, to decide
 * when the file is finished. SetCurrentRecordErrorDetected records the current record's error
 * state and feeds the error count that ExistCheckOrApplyError and ExistFileError read.
 */
using System;
using MenuNodeLib;
using XMAT.CommandProcessors;

namespace XMAT {
    /// <summary>
    /// Holds mutable per-file state with no locking, so concurrent readers and writers must
    /// coordinate outside this class.
    /// </summary>
    public class BatchProcessFile {
        /// <summary>
        /// Most stages have an in-progress, succeeded, failed and aborted value, and the int values
        /// follow declaration order (Skipped is 0, Pause is 22). Reordering members changes those
        /// numbers and the groupings used by the switches below.
        /// </summary>
        public enum BatchProcessStatus : int {
            /// <summary>スキップされた状態</summary>
            Skipped,
            /// <summary>待機中</summary>
            Waite,
            /// <summary>ファイルチェック中</summary>
            FileChecking,
            /// <summary>ファイルチェック成功</summary>
            FileCheckSucceeded,
            /// <summary>ファイルチェック失敗</summary>
            FileCheckFailed,
            /// <summary>ファイルチェック中断</summary>
            FileCheckAbort,
            /// <summary>条件チェック中</summary>
            ConditionChecking,
            /// <summary>条件チェック成功</summary>
            ConditionCheckSucceeded,
            /// <summary>条件チェック失敗</summary>
            ConditionCheckFailed,
            /// <summary>条件チェック中断</summary>
            ConditionCheckAbort,
            /// <summary>初期化処理中</summary>
            Initializing,
            /// <summary>初期化処理成功</summary>
            InitializeSucceeded,
            /// <summary>初期化処理失敗</summary>
            InitializeFailed,
            /// <summary>初期化処理中断</summary>
            InitializeAbort,
            /// <summary>データチェック中</summary>
            DataChecking,
            /// <summary>入力チェック成功</summary>
            DataCheckSucceeded,
            /// <summary>入力チェック失敗</summary>
            DataCheckFailed,
            /// <summary>入力チェック中断</summary>
            CheckAbort,
            /// <summary>反映処理中</summary>
            Applying,
            /// <summary>反映処理成功</summary>
            ApplySucceeded,
            /// <summary>反映処理失敗</summary>
            ApplyFailed,
            /// <summary>反映処理中断</summary>
            ApplyAbort,
            /// <summary>保留(後で処理する)</summary>
            Pause
        };

        /// <summary>
        /// Position of this file within the batch, fixed at construction.
        /// </summary>
        public readonly int Order;
        public readonly string DataFilePath;
        public readonly string DataFileName;
        /// <summary>
        /// Full path built once in the constructor from DataFilePath and DataFileName; it is not
        /// recomputed.
        /// </summary>
        public readonly string DataFile;
        public readonly BatchProcessor.ProcessType Process;
        public readonly byte DestFpc; 
        private BatchProcessFile.BatchProcessStatus status;
        private string cmdName;
        private MenuNode targetNode;
        /// <summary>
        /// Null until a value is assigned; the constructor clears it explicitly.
        /// </summary>
        private uint? interval;
        private int recordCount; /* -1:Unknown */
        private int checkedRecordCount; /* -1:Unknown */
        private int appliedRecordCount; /* -1:Unknown */
        private int errorRecordCount; /* -1:Unknown */
        /// <summary>
        /// Starts at 0 in the constructor and is only stored and returned here.
        /// </summary>
        private int lineIndex;
        private string message;
        /// <summary>
        /// Overwritten by every SetCurrentRecordErrorDetected call, so it reflects only the most
        /// recent record.
        /// </summary>
        private bool currentRecordErrorDetected;
        /// <summary>
        /// Write-only from outside; read only by IsCompleted, and only when the status is Skipped.
        /// </summary>
        private bool isSkipCompleted;
        private string currentRecordMessage;
        private bool needWaitForUpdateProgress;
        /// <summary>
        /// Checked by StatusString for ApplySucceeded, below the abnormal-data flag and above the
        /// warning flag.
        /// </summary>
        private bool isDynamicValidatingErrorOccured;     // 動的動作変更項目エラー
        private bool isAbnormallyValidatingErrorOccured;  // 異常データ検出項目エラー
        /// <summary>
        /// Public field never assigned in this class, so it keeps the bool default of false unless
        /// a caller sets it.
        /// </summary>
        public bool IsSingleLineColumnHeader;

        private BatchCommandProcessor batchCommandProcessor;
        public BatchCommandProcessor BatchCommandProcessor {
            get { return batchCommandProcessor; }
            set { batchCommandProcessor = value; }
        }
        public BatchProcessFile.BatchProcessStatus Status {
            get { return status; }
            set { status = value; }
        }

        /// <summary>
        /// Returns a localized label for the current status. Outcome states use "{stage} {outcome}"
        /// joined by one space, and some add a parenthesized note. A status value outside the enum
        /// falls to default and yields an empty string.
        /// </summary>
        public string StatusString {
            get {
                switch (status) {
                    case BatchProcessStatus.Waite:
                        return Properties.Resources.StateWaiting;
                    case BatchProcessStatus.FileChecking:
                        return Properties.Resources.StateCheckingFile;
                    case BatchProcessStatus.FileCheckSucceeded:
                        return String.Format("{0} {1}", Properties.Resources.FileCheck, Properties.Resources.Succeeded);
                    case BatchProcessStatus.FileCheckFailed:
                        return String.Format("{0} {1}", Properties.Resources.FileCheck, Properties.Resources.Failed);
                    case BatchProcessStatus.FileCheckAbort:
                        return String.Format("{0} {1}", Properties.Resources.FileCheck, Properties.Resources.Aborted);
                    case BatchProcessStatus.ConditionChecking:
                        return Properties.Resources.StateNowCheckingCondition;
                    case BatchProcessStatus.ConditionCheckSucceeded:
                        return String.Format("{0} {1}", Properties.Resources.ConditionCheck, Properties.Resources.Succeeded);
                    case BatchProcessStatus.ConditionCheckFailed:
                        return String.Format("{0} {1}", Properties.Resources.ConditionCheck, Properties.Resources.Failed);
                    case BatchProcessStatus.ConditionCheckAbort:
                        return String.Format("{0} {1}", Properties.Resources.ConditionCheck, Properties.Resources.Aborted);
                    case BatchProcessStatus.Initializing:
                        return Properties.Resources.StateInitializing;
                    case BatchProcessStatus.InitializeSucceeded:
                        return String.Format("{0} {1}", Properties.Resources.Initialize, Properties.Resources.Succeeded);
                    case BatchProcessStatus.InitializeFailed:
                        return String.Format("{0} {1}", Properties.Resources.Initialize, Properties.Resources.Failed);
                    case BatchProcessStatus.InitializeAbort:
                        return String.Format("{0} {1}", Properties.Resources.Initialize, Properties.Resources.Aborted);
                    case BatchProcessStatus.DataChecking:
                        return Properties.Resources.StateNowCheckingInput;
                    case BatchProcessStatus.DataCheckSucceeded:
                        // For a successful input check, only a warning can be noted, because
                        // errors would have produced DataCheckFailed.
                        string checkResult = String.Format("{0} {1}", Properties.Resources.InputCheck, Properties.Resources.Succeeded);
                        if (ExistFileWarning) {
                            checkResult = checkResult + "(" + Properties.Resources.WarningDetected + ")";
                        }
                        return checkResult;
                    case BatchProcessStatus.DataCheckFailed:
                        return String.Format("{0} {1}", Properties.Resources.InputCheck, Properties.Resources.Failed);
                    case BatchProcessStatus.CheckAbort:
                        // An abort notes at most one suffix: a detected error wins over a warning.
                        // Errors can come from the error count even though CheckAbort is not a
                        // failed state.
                        string checkAbortTitle = String.Format("{0} {1}", Properties.Resources.InputCheck, Properties.Resources.Aborted);
                        if (ExistFileError) {
                            checkAbortTitle = checkAbortTitle + "(" + Properties.Resources.ErrorDetected + ")";
                        }
                        else if (ExistFileWarning) {
                            checkAbortTitle = checkAbortTitle + "(" + Properties.Resources.WarningDetected + ")";
                        }
                        return checkAbortTitle;
                    case BatchProcessStatus.Applying:
                        return Properties.Resources.StateApplying;
                    case BatchProcessStatus.ApplySucceeded:
                        // Only one suffix is added, in priority order: abnormal data, then invalid
                        // dynamic data, then warning. For example, with both the abnormal flag and
                        // ExistFileWarning true, only the abnormal-data abbreviation appears.
                        string applyResult = String.Format("{0} {1}", Properties.Resources.Apply, Properties.Resources.Succeeded);
                        if (this.isAbnormallyValidatingErrorOccured) {
                            applyResult = applyResult + "(" + Properties.Resources.AbnormallyDataWasDetectedAbbr + ")";
                        }
                        else if (this.isDynamicValidatingErrorOccured) {
                            applyResult = applyResult + "(" + Properties.Resources.InvalidDataWasDetectedAbbr + ")";
                        }
                        else if (ExistFileWarning) {
                            applyResult = applyResult + "(" + Properties.Resources.WarningDetected + ")";
                        }
                        return applyResult;
                    case BatchProcessStatus.ApplyFailed:
                        return String.Format("{0} {1}", Properties.Resources.Apply, Properties.Resources.Failed);
                    case BatchProcessStatus.ApplyAbort:
                        // Same error-before-warning precedence as the input-check abort label.
                        string applyAbortTitle = String.Format("{0} {1}", Properties.Resources.Apply, Properties.Resources.Aborted);
                        if (ExistFileError) {
                            applyAbortTitle = applyAbortTitle + "(" + Properties.Resources.ErrorDetected + ")";
                        }
                        else if (ExistFileWarning) {
                            applyAbortTitle = applyAbortTitle + "(" + Properties.Resources.WarningDetected + ")";
                        }
                        return applyAbortTitle;
                    case BatchProcessStatus.Skipped:
                        return Properties.Resources.StateSkipped;
                    case BatchProcessStatus.Pause:
                        return Properties.Resources.StatePause;
                    // Reached only for int values cast into the enum that match no member.
                    default:
                        return String.Empty;
                }
            }
        }

        public string CmdName {
            get { return cmdName; }
            set { cmdName = value; }
        }
        public MenuNode TargetNode {
            get { return targetNode; }
            set { targetNode = value; }
        }
        public uint? Interval {
            get { return interval; }
            set { interval = value; }
        }
        public int RecordCount {
            get { return recordCount; }
            set { recordCount = value; }
        }
        /// <summary>
        /// Any negative count, including the -1 "unknown" marker, shows as an empty string; 0 shows
        /// as "0".
        /// </summary>
        public string RecordCountString {
            get {
                if (recordCount < 0) {
                    return String.Empty;
                }
                return recordCount.ToString();
            }
        }
        /// <summary>
        /// Increments the raw value. A counter still at -1 reads 0 after one call, so counting from
        /// zero requires the count to be assigned 0 first. The same holds for the other Add
        /// methods.
        /// </summary>
        public void AddRecordCount() {
            this.recordCount++;
        }
        public int CheckedRecordCount {
            get { return checkedRecordCount; }
            set { checkedRecordCount = value; }
        }
        public string CheckedRecordCountString {
            get {
                if (checkedRecordCount < 0) {
                    return String.Empty;
                }
                return checkedRecordCount.ToString();
            }
        }
        public void AddCheckedRecordCount() {
            this.checkedRecordCount++;
        }
        public int AppliedRecordCount {
            get { return appliedRecordCount; }
            set { appliedRecordCount = value; }
        }
        public string AppliedRecordCountString {
            get {
                if (appliedRecordCount < 0) {
                    return String.Empty;
                }
                return appliedRecordCount.ToString();
            }
        }
        public void AddAppliedRecordCount() {
            this.appliedRecordCount++;
        }
        public int ErrorRecordCount {
            get { return errorRecordCount; }
            set { errorRecordCount = value; }
        }
        public string ErrorRecordCountString {
            get {
                if (errorRecordCount < 0) {
                    return String.Empty;
                }
                return errorRecordCount.ToString();
            }
        }
        public int LineIndex {
            get { return lineIndex; }
            set { lineIndex = value; }
        }
        public string Message {
            get { return message; }
            set { message = value; }
        }
        /// <summary>
        /// チェック処理あるいは反映処理中にエラーが検出されているかどうかを返します。
        /// </summary>
        public bool ExistCheckOrApplyError {
            // True only for a count above zero, so both the unknown marker -1 and 0 mean no error.
            get {
                if (this.errorRecordCount > 0) {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// カレントレコードのエラーが検出されているかどうかを返します。
        /// 0.0　エラーが検出されなかった場合は、Falseを返します。
        /// 0.1　エラーが検出された場合は、Trueを返します。
        /// </summary>
        public bool CurrentRecordErrorDetected {
            get {
                return currentRecordErrorDetected;
            }
        }
        /// <summary>
        /// ファイルのチェック処理あるいは反映処理中にエラーが検出されているかどうかを返します。
        /// 検証結果がOKの場合でも、エラーデータをスキップしている場合は、Trueを返します。
        /// </summary>
        public bool ExistFileError {
            // Any failed stage status counts as a file error. Otherwise the error count decides,
            // so aborted, in-progress or succeeded states still report an error once
            // errorRecordCount is above zero. For example, ApplySucceeded with errorRecordCount 2
            // returns true.
            get {
                bool fileError = false;
                switch (this.status) {
                    case BatchProcessStatus.FileCheckFailed:
                    case BatchProcessStatus.ConditionCheckFailed:
                    case BatchProcessStatus.InitializeFailed:
                    case BatchProcessStatus.DataCheckFailed:
                    case BatchProcessStatus.ApplyFailed:
                        fileError = true;
                        break;
                    default:
                        break;
                }
                
                // 初期化処理および検証処理を通過していれば
                if (!fileError) {
                    // エラーデータが検出されているかどうかを確認する
                    fileError = ExistCheckOrApplyError;                    
                }
                return fileError;
            }
        }
        /// <summary>
        /// ファイルのチェック処理あるいは反映処理結果が警告ありかどうか。
        /// </summary>
        public bool ExistFileWarning { get; set; }
        /// <summary>
        /// Lets a skipped file count as finished in IsCompleted; there is no getter.
        /// </summary>
        public bool IsSkipCompleted {
            set { this.isSkipCompleted = value; }
        }
        public string CurrentRecordMessage {
            get { return currentRecordMessage; }
            set { currentRecordMessage = value; }
        }
        /// <summary>
        /// Only stored here; whatever acts on it lives with the caller.
        /// </summary>
        public bool NeedWaitForUpdateProgress {
            get { return needWaitForUpdateProgress; }
            set { needWaitForUpdateProgress = value; }
        }

        /// <summary>
        /// 動的動作変更項目を入力した場合は、Trueを設定する。
        /// </summary>
        public bool IsDynamicValidatingErrorOccured {
            get { return isDynamicValidatingErrorOccured; }
            set { isDynamicValidatingErrorOccured = value; }
        }
        /// <summary>
        /// 異常データ判定項目を入力した場合は、Trueを設定する。
        /// </summary>
        public bool IsAbnormallyValidatingErrorOccured {
            get { return isAbnormallyValidatingErrorOccured; }
            set { isAbnormallyValidatingErrorOccured = value; }
        }

        /// <summary>
        /// Initializes identity fields once and resets all progress state: status Waite, every
        /// counter -1, lineIndex 0, flags false. currentRecordMessage and the command processor are
        /// left null.
        /// </summary>
        public BatchProcessFile(
            int order, 
            string dataFilePath, 
            string dataFileName, 
            string cmdName, 
            BatchProcessor.ProcessType process,
            byte destFpc
        ) {
            this.Order = order;
            this.DataFilePath = dataFilePath;
            this.DataFileName = dataFileName;
            // Path.Combine throws on a null argument, and returns dataFileName unchanged if that
            // name is already a rooted path.
            this.DataFile = System.IO.Path.Combine(this.DataFilePath, this.DataFileName);
            this.CmdName = cmdName;
            this.Process = process;
            this.DestFpc = destFpc;

            // Every new file starts as waiting, which StatusString shows with the waiting label.
            this.status = BatchProcessStatus.Waite;
            this.targetNode = null;
            this.interval = null;
            // All four counters start at -1 so their string forms stay empty until a stage assigns
            // a real count.
            this.recordCount = -1;
            this.checkedRecordCount = -1;
            this.appliedRecordCount = -1;
            this.errorRecordCount = -1;
            this.lineIndex = 0;
            this.message = String.Empty;
            this.currentRecordErrorDetected = false;
            this.isSkipCompleted = false;
            this.isDynamicValidatingErrorOccured = false;
            this.isAbnormallyValidatingErrorOccured = false;
            this.ExistFileWarning = false;
        }

        /// <summary>
        /// 完了しているかどうかを取得します。
        /// </summary>
        /// <param name="needApply">反映処理を行うかどうかを取得します。</param>
        private bool IsCompleted(bool needApply) {
            bool isCompleted = false;
            // Failed file and condition checks are not final in either branch; only the public
            // overload can treat them as complete.
            if (needApply) {
                switch (this.status) {
                    case BatchProcessStatus.Skipped:
                    case BatchProcessStatus.Waite:
                    case BatchProcessStatus.FileChecking:
                    case BatchProcessStatus.FileCheckSucceeded:
                    case BatchProcessStatus.FileCheckFailed:
                    case BatchProcessStatus.FileCheckAbort:
                    case BatchProcessStatus.ConditionChecking:
                    case BatchProcessStatus.ConditionCheckSucceeded:
                    case BatchProcessStatus.ConditionCheckFailed:
                    case BatchProcessStatus.ConditionCheckAbort:
                    case BatchProcessStatus.Initializing:
                    case BatchProcessStatus.InitializeSucceeded:
                    case BatchProcessStatus.InitializeAbort:
                    case BatchProcessStatus.DataChecking:
                    case BatchProcessStatus.DataCheckSucceeded:
                    case BatchProcessStatus.CheckAbort:
                    case BatchProcessStatus.Applying:
                    case BatchProcessStatus.ApplyAbort:
                    case BatchProcessStatus.Pause:
                        isCompleted = false;
                        break;
                    case BatchProcessStatus.InitializeFailed:
                    case BatchProcessStatus.DataCheckFailed:
                    case BatchProcessStatus.ApplySucceeded:
                    case BatchProcessStatus.ApplyFailed:
                        isCompleted = true;
                        break;
                    default:
                        break;
                }
            }
            else {
                switch (this.status) {
                    case BatchProcessStatus.Skipped:
                    case BatchProcessStatus.Waite:
                    case BatchProcessStatus.FileChecking:
                    case BatchProcessStatus.FileCheckSucceeded:
                    case BatchProcessStatus.FileCheckFailed:
                    case BatchProcessStatus.FileCheckAbort:
                    case BatchProcessStatus.ConditionChecking:
                    case BatchProcessStatus.ConditionCheckSucceeded:
                    case BatchProcessStatus.ConditionCheckFailed:
                    case BatchProcessStatus.ConditionCheckAbort:
                    case BatchProcessStatus.Initializing:
                    case BatchProcessStatus.InitializeSucceeded:
                    case BatchProcessStatus.InitializeAbort:
                    case BatchProcessStatus.DataChecking:
                    case BatchProcessStatus.CheckAbort:
                    case BatchProcessStatus.Pause:
                        isCompleted = false;
                        break;
                    case BatchProcessStatus.InitializeFailed:
                    case BatchProcessStatus.DataCheckSucceeded:
                    case BatchProcessStatus.DataCheckFailed:
                        isCompleted = true;
                        break;
                    default:
                        break;
                }
            }
            // Runs after both switches. A Skipped file counts as complete only if IsSkipCompleted
            // was set; otherwise it stays false in either mode.
            if (this.status == BatchProcessStatus.Skipped && this.isSkipCompleted) {
                isCompleted = true;
            }
            return isCompleted;
        }
        /// <summary>
        /// 反映処理をともに行うかどうかの値と、初回チェック時点の失敗をバッチ処理対象として処理を継続するかどうか
        /// </summary>
        /// <param name="needApply">反映処理を行うかどうか。</param>
        /// <param name="containsInitialCheckFailed">初回チェック時点の失敗をファイル完了とみなすかどうか。</param>
        public bool IsCompleted(bool needApply, bool containsInitialCheckFailed) {
            // Starts from the stage-based result and can only turn it to true, never back to
            // false.
            bool isCompleted = this.IsCompleted(needApply);
            // When the flag is set, a failure in the initial file or condition check also ends the
            // file. For example, FileCheckFailed returns false with the flag off and true with it
            // on.
            if (containsInitialCheckFailed) {
                switch (this.status) {
                    case BatchProcessStatus.FileCheckFailed:
                    case BatchProcessStatus.ConditionCheckFailed:
                        isCompleted = true;
                        break;
                    default:
                        break;
                }
            }
            return isCompleted;
        }
        /// <summary>
        /// カレントレコードに対するエラー検出に関する結果を設定します。
        /// </summary>
        /// <param name="errorDetected">再度エラーを検出したかどうか。</param>
        public void SetCurrentRecordErrorDetected(bool errorDetected) {
            // Each call replaces the flag, so passing false clears an earlier record's error
            // without changing the count.
            this.currentRecordErrorDetected = errorDetected;

            // 再度エラーを検出した場合は、エラーの検出数を+1する。
            if (errorDetected) {
                this.errorRecordCount++;
            }
        }
    }
}
