/*
 * Holds an ordered list of data files in a grid and runs a batch job over them on a
 * BackgroundWorker. Each row keeps the file's full path in its Tag, next to the command name read
 * from the file header, a destination FPC and a process type. Users fill the list by adding files
 * or loading a tab-separated order file, then reorder it or save it back. Starting a mode turns
 * the rows into BatchProcessFile objects whose Order is the row position plus one. It then builds
 * a BatchProcessor and runs it in the background. Each progress report carries one of those
 * objects, which is mapped back to its row through Order. Pause and abort act on the same
 * BatchProcessor instance through its NeedPause and NeedAbort flags.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

using PbxCommunicator;
using PbxCommunicator.SignalProcessor;

using XMAT.CommandProcessors;
using XMAT.Properties;

namespace XMAT
{
    /// <summary>
    /// 一括処理ツールのウィンドウ。
    /// 追加されたデータファイルを順番に、オフラインチェック、オンラインチェックまたは反映で BatchProcessor に処理させる。
    /// </summary>
    public class BatchProcessForm : Form
    {
        /// <summary>
        /// 列の位置（ログの列と同じ並び）
        /// </summary>
        private enum FileColumn
        {
            /// <summary>
            /// Cells are indexed by (int)FileColumn, and column widths are applied by position, so
            /// these values must follow the order in which InitializeComponent adds the columns.
            /// For example, Process is 5, the sixth column, which is the combo box column.
            /// </summary>
            Order = 0,
            DataFilePath,
            DataFileName,
            Command,
            DestFpc,
            Process,
            Status,
            Record,
            Check,
            Apply,
            Error,
            Message,
        }

        /// <summary>
        /// These values are stored only to pass to each new BatchProcessor. logManager also
        /// supplies the directory for the log viewer, and pbxConnection may be null, in which case
        /// AddDataFiles falls back to FPC 1.
        /// </summary>
        private readonly PBXConnection pbxConnection;
        private readonly string lang;
        private readonly bool isShortName;
        private readonly CDLProcessor prereleaseCdlProcessor;
        private readonly BatchProcessLogManager logManager;

        private readonly ToolStrip toolStrip = new ToolStrip();
        private readonly ToolStripButton openOrderFileButton = new ToolStripButton();
        private readonly ToolStripButton saveOrderFileButton = new ToolStripButton();
        private readonly ToolStripButton addFileButton = new ToolStripButton();
        private readonly ToolStripButton removeFileButton = new ToolStripButton();
        private readonly ToolStripButton clearFilesButton = new ToolStripButton();
        private readonly ToolStripButton moveUpButton = new ToolStripButton();
        private readonly ToolStripButton moveDownButton = new ToolStripButton();
        private readonly ToolStripButton offlineCheckButton = new ToolStripButton();
        private readonly ToolStripButton onlineCheckButton = new ToolStripButton();
        private readonly ToolStripButton applyButton = new ToolStripButton();
        private readonly ToolStripButton pauseButton = new ToolStripButton();
        private readonly ToolStripButton abortButton = new ToolStripButton();
        private readonly ToolStripButton logButton = new ToolStripButton();
        /// <summary>
        /// Each row's Tag holds the full data file path, and the DataFilePath and DataFileName
        /// cells only show it split. SaveOrderFile and StartBatchProcess read the path from Tag,
        /// not from the cells.
        /// </summary>
        private readonly DataGridView dataGridViewFiles = new DataGridView();
        private readonly StatusStrip statusStrip = new StatusStrip();
        private readonly ToolStripStatusLabel modeStatusLabel = new ToolStripStatusLabel();
        private readonly ToolStripStatusLabel statusLabel = new ToolStripStatusLabel();
        private readonly OpenFileDialog openDataFileDialog = new OpenFileDialog();
        private readonly OpenFileDialog openOrderFileDialog = new OpenFileDialog();
        private readonly SaveFileDialog saveOrderFileDialog = new SaveFileDialog();
        /// <summary>
        /// Progress and completion events are raised on the UI thread that started the worker,
        /// which is why their handlers write to the grid and labels directly.
        /// </summary>
        private readonly BackgroundWorker backgroundWorker = new BackgroundWorker();

        /// <summary>
        /// 実行中の一括処理
        /// </summary>
        private BatchProcessor batchProcessor;
        /// <summary>
        /// 実行中（最後に実行した）一括処理のファイル
        /// </summary>
        private List<BatchProcessFile> batchProcessFileList = new List<BatchProcessFile>();

        /// <summary>
        /// 一括処理中はtrue
        /// </summary>
        public bool IsBusy
        {
            // StartBatchProcess, the pause and abort handlers and FormClosing all check this, so
            // only one run can exist at a time.
            get { return backgroundWorker.IsBusy; }
        }

        /// <summary>
        /// 最後に実行した一括処理の結果
        /// </summary>
        public BatchProcessor.BatchProcessResult LastResult { get; private set; }

        public BatchProcessForm(PBXConnection pbxConnection, string lang, bool isShortName,
                                CDLProcessor prereleaseCdlProcessor, BatchProcessLogManager logManager)
        {
            this.pbxConnection = pbxConnection;
            this.lang = lang;
            this.isShortName = isShortName;
            this.prereleaseCdlProcessor = prereleaseCdlProcessor;
            this.logManager = logManager;

            InitializeComponent();
            // Sets the idle state: file and mode buttons enabled, pause and abort disabled, and
            // only DestFpc and Process editable.
            SetRunningState(false);
        }

        /// <summary>
        /// 画面を作成する
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();

            this.Name = "BatchProcessForm";
            this.Text = Resources.TitleBatchProcessTool;
            this.ClientSize = new Size(1100, 400);
            this.StartPosition = FormStartPosition.WindowsDefaultLocation;

            SetButton(openOrderFileButton, Resources.OpenFileDialogOrderFileTitle, Resources.OpenFile, openOrderFileButton_Click);
            SetButton(saveOrderFileButton, Resources.SaveFileDialogOrderFileTitle, Resources.Save, saveOrderFileButton_Click);
            SetButton(addFileButton, Resources.OpenFileDialogDataFileTitle, Resources.OpenFolder, addFileButton_Click);
            SetButton(removeFileButton, Resources.GridRemoveRow, Resources.DeleteRow, removeFileButton_Click);
            SetButton(clearFilesButton, Resources.Clear, null, clearFilesButton_Click);
            SetButton(moveUpButton, Resources.GridMoveRowToUp, Resources.MoveRowUp, moveUpButton_Click);
            SetButton(moveDownButton, Resources.GridMoveToRowDown, Resources.MoveRowDown, moveDownButton_Click);
            SetButton(offlineCheckButton, Resources.ModeOfflineCheck, null, offlineCheckButton_Click);
            SetButton(onlineCheckButton, Resources.ModeOnlineCheck, null, onlineCheckButton_Click);
            SetButton(applyButton, Resources.ModeApply, null, applyButton_Click);
            SetButton(pauseButton, Resources.Button_Pause, null, pauseButton_Click);
            SetButton(abortButton, Resources.Button_Abort, Resources.Abort, abortButton_Click);
            SetButton(logButton, string.Format(Resources.TitleLogManager, Resources.TitleBatchProcessTool), null, logButton_Click);
            offlineCheckButton.ToolTipText = Resources.ToolTipMessageOfflineCheck;
            onlineCheckButton.ToolTipText = Resources.ToolTipMessageOnlineCheck;
            applyButton.ToolTipText = Resources.ToolTipMessageApply;

            // ボタンが1行に収まらない場合は折り返す
            toolStrip.LayoutStyle = ToolStripLayoutStyle.Flow;
            toolStrip.Items.AddRange(new ToolStripItem[] {
                openOrderFileButton, saveOrderFileButton, new ToolStripSeparator(),
                addFileButton, removeFileButton, clearFilesButton, moveUpButton, moveDownButton, new ToolStripSeparator(),
                offlineCheckButton, onlineCheckButton, applyButton, new ToolStripSeparator(),
                pauseButton, abortButton, new ToolStripSeparator(),
                logButton });

            dataGridViewFiles.Dock = DockStyle.Fill;
            dataGridViewFiles.AllowUserToAddRows = false;
            dataGridViewFiles.AllowUserToDeleteRows = false;
            dataGridViewFiles.AllowUserToResizeRows = false;
            dataGridViewFiles.RowHeadersVisible = false;
            dataGridViewFiles.MultiSelect = false;
            dataGridViewFiles.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridViewFiles.EditMode = DataGridViewEditMode.EditOnEnter;

            dataGridViewFiles.Columns.Add(FileColumn.Order.ToString(), Resources.LogClmnOrder);
            dataGridViewFiles.Columns.Add(FileColumn.DataFilePath.ToString(), Resources.LogClmnDataFilePath);
            dataGridViewFiles.Columns.Add(FileColumn.DataFileName.ToString(), Resources.LogClmnDataFileName);
            dataGridViewFiles.Columns.Add(FileColumn.Command.ToString(), Resources.LogClmnCommand);
            dataGridViewFiles.Columns.Add(FileColumn.DestFpc.ToString(), Resources.LogClmnDestFpc);
            DataGridViewComboBoxColumn processColumn = new DataGridViewComboBoxColumn();
            processColumn.Name = FileColumn.Process.ToString();
            processColumn.HeaderText = Resources.LogClmnProcess;
            foreach (BatchProcessor.ProcessType processType in new BatchProcessor.ProcessType[] {
                BatchProcessor.ProcessType.Set, BatchProcessor.ProcessType.Del, BatchProcessor.ProcessType.Execute, BatchProcessor.ProcessType.Skip })
            {
                processColumn.Items.Add(processType.ToString().ToUpper());
            }
            dataGridViewFiles.Columns.Add(processColumn);
            dataGridViewFiles.Columns.Add(FileColumn.Status.ToString(), Resources.LogClmnStatus);
            dataGridViewFiles.Columns.Add(FileColumn.Record.ToString(), Resources.LogClmnRecord);
            dataGridViewFiles.Columns.Add(FileColumn.Check.ToString(), Resources.LogClmnCheck);
            dataGridViewFiles.Columns.Add(FileColumn.Apply.ToString(), Resources.LogClmnApply);
            dataGridViewFiles.Columns.Add(FileColumn.Error.ToString(), Resources.LogClmnError);
            dataGridViewFiles.Columns.Add(FileColumn.Message.ToString(), Resources.LogClmnMessage);
            foreach (DataGridViewColumn column in dataGridViewFiles.Columns)
            {
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
                // 対象FPCと処理だけ編集できる
                column.ReadOnly = !(column.Index == (int)FileColumn.DestFpc || column.Index == (int)FileColumn.Process);
            }
            foreach (FileColumn numberColumn in new FileColumn[] { FileColumn.Order, FileColumn.DestFpc, FileColumn.Record, FileColumn.Check, FileColumn.Apply, FileColumn.Error })
            {
                dataGridViewFiles.Columns[(int)numberColumn].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            }
            dataGridViewFiles.Columns[(int)FileColumn.Record].ToolTipText = Resources.LogClmnToolTipRecord;
            dataGridViewFiles.Columns[(int)FileColumn.Check].ToolTipText = Resources.LogClmnToolTipCheck;
            dataGridViewFiles.Columns[(int)FileColumn.Apply].ToolTipText = Resources.LogClmnToolTipApply;
            dataGridViewFiles.Columns[(int)FileColumn.Error].ToolTipText = Resources.LogClmnToolTipError;
            int[] widths = { 45, 150, 150, 70, 60, 80, 150, 55, 55, 55, 55, 100 };
            for (int i = 0; i < widths.Length; i++)
            {
                dataGridViewFiles.Columns[i].Width = widths[i];
            }
            dataGridViewFiles.Columns[(int)FileColumn.Message].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewFiles.CellValidating += dataGridViewFiles_CellValidating;

            statusLabel.Text = Resources.StatusNotYetExecuted;
            statusStrip.Items.AddRange(new ToolStripItem[] { modeStatusLabel, statusLabel });

            openDataFileDialog.Title = Resources.OpenFileDialogDataFileTitle;
            openDataFileDialog.Filter = Resources.FileFilterText;
            openDataFileDialog.Multiselect = true;
            openOrderFileDialog.Title = Resources.OpenFileDialogOrderFileTitle;
            openOrderFileDialog.Filter = Resources.FileFilterText;
            saveOrderFileDialog.Title = Resources.SaveFileDialogOrderFileTitle;
            saveOrderFileDialog.Filter = Resources.FileFilterText;

            backgroundWorker.WorkerReportsProgress = true;
            backgroundWorker.WorkerSupportsCancellation = true;
            backgroundWorker.DoWork += backgroundWorker_DoWork;
            backgroundWorker.ProgressChanged += backgroundWorker_ProgressChanged;
            backgroundWorker.RunWorkerCompleted += backgroundWorker_RunWorkerCompleted;

            this.Controls.Add(dataGridViewFiles);
            this.Controls.Add(toolStrip);
            this.Controls.Add(statusStrip);
            this.FormClosing += BatchProcessForm_FormClosing;

            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private static void SetButton(ToolStripButton button, string text, Image image, EventHandler click)
        {
            button.Text = text;
            button.Image = image;
            // A button without an image shows text only, such as Clear and the three mode buttons.
            button.DisplayStyle = image == null ? ToolStripItemDisplayStyle.Text : ToolStripItemDisplayStyle.ImageAndText;
            button.Click += click;
        }

        #region Event Handlers

        private void BatchProcessForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // 一括処理中は閉じない
            if (IsBusy)
            {
                e.Cancel = true;
            }
        }

        private void openOrderFileButton_Click(object sender, EventArgs e)
        {
            if (openOrderFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                // If any line is invalid, OpenOrderFile returns false before touching the grid, so
                // the current list stays as it was.
                if (!OpenOrderFile(openOrderFileDialog.FileName))
                {
                    MessageBox.Show(this, Resources.MessageOrderFileInvalid, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private void saveOrderFileButton_Click(object sender, EventArgs e)
        {
            if (saveOrderFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                if (!SaveOrderFile(saveOrderFileDialog.FileName))
                {
                    MessageBox.Show(this, Resources.MessageFailedSaveOrderFile, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private void addFileButton_Click(object sender, EventArgs e)
        {
            if (openDataFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                // The chosen files are appended after the existing rows; none are replaced.
                AddDataFiles(openDataFileDialog.FileNames);
            }
        }

        private void removeFileButton_Click(object sender, EventArgs e)
        {
            if (dataGridViewFiles.CurrentRow == null)
            {
                return;
            }
            dataGridViewFiles.Rows.RemoveAt(dataGridViewFiles.CurrentRow.Index);
            // Renumbering keeps each Order cell equal to the row's position after the rows below
            // shift up.
            RenumberOrders();
        }

        private void clearFilesButton_Click(object sender, EventArgs e)
        {
            if (dataGridViewFiles.Rows.Count == 0)
            {
                return;
            }
            if (MessageBox.Show(this, Resources.MessageConfirmClearFileList, Text, MessageBoxButtons.YesNo,
                                MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                // Runs only after the user confirms; No is the default button.
                dataGridViewFiles.Rows.Clear();
            }
        }

        private void moveUpButton_Click(object sender, EventArgs e)
        {
            // -1 moves up and 1 moves down; MoveCurrentRow ignores moves past either end.
            MoveCurrentRow(-1);
        }

        private void moveDownButton_Click(object sender, EventArgs e)
        {
            MoveCurrentRow(1);
        }

        private void offlineCheckButton_Click(object sender, EventArgs e)
        {
            StartBatchProcess(Resources.ModeOfflineCheck);
        }

        private void onlineCheckButton_Click(object sender, EventArgs e)
        {
            StartBatchProcess(Resources.ModeOnlineCheck);
        }

        private void applyButton_Click(object sender, EventArgs e)
        {
            // 反映はPBXのデータを変更するので確認する
            if (MessageBox.Show(this, Resources.MessageConfirmExecute, Text, MessageBoxButtons.YesNo,
                                MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
            {
                return;
            }
            // The mode string passed here is the one StartBatchProcess compares against, to decide
            // whether to apply and whether to go online.
            StartBatchProcess(Resources.ModeApply);
        }

        private void pauseButton_Click(object sender, EventArgs e)
        {
            // Does nothing when no run is active, including before the first run, when
            // batchProcessor is still null.
            if (batchProcessor == null || !IsBusy)
            {
                return;
            }
            // The flag lives on the shared batchProcessor. The label always shows what the next
            // click will do, so while paused it reads Resume.
            batchProcessor.NeedPause = !batchProcessor.NeedPause;
            pauseButton.Text = batchProcessor.NeedPause ? Resources.Button_Resume : Resources.Button_Pause;
        }

        private void abortButton_Click(object sender, EventArgs e)
        {
            if (batchProcessor == null || !IsBusy)
            {
                return;
            }
            // 確認の間は処理を止めておき、中止するならキャンセルしてから止めるのをやめる
            batchProcessor.NeedAbort = true;
            // No is the default button. NeedAbort stays true while the dialog is open.
            if (MessageBox.Show(this, Resources.MessageConfirmAbort, Text, MessageBoxButtons.YesNo,
                                MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                // CancelAsync only sets CancellationPending on the worker. NeedPause is cleared so
                // a paused run is not left paused after cancellation is requested.
                backgroundWorker.CancelAsync();
                batchProcessor.NeedPause = false;
                pauseButton.Text = Resources.Button_Pause;
                // Both buttons are disabled so cancellation cannot be requested twice.
                // SetRunningState(false) restores them when the worker completes.
                abortButton.Enabled = false;
                pauseButton.Enabled = false;
                statusLabel.Text = Resources.MessageWaitStopProcess;
            }
            // Reset whether the user answered Yes or No.
            batchProcessor.NeedAbort = false;
        }

        private void logButton_Click(object sender, EventArgs e)
        {
            // The viewer gets its own BatchProcessLogManager for the same log directory, so it
            // does not share state with logManager.
            new BatchProcessLogViewer(new BatchProcessLogManager(logManager.LogDirectoryPath)).Show();
        }

        private void dataGridViewFiles_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            byte fpc;
            // Only DestFpc is checked. The text must parse as a byte, so "0" to "255" pass, while
            // "256", "-1" or "abc" are rejected and cancelling keeps the user in the cell. This
            // lets StartBatchProcess use byte.Parse on the value.
            if (e.ColumnIndex == (int)FileColumn.DestFpc && !byte.TryParse(Convert.ToString(e.FormattedValue), out fpc))
            {
                MessageBox.Show(this, Resources.InvalidFpc, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                e.Cancel = true;
            }
        }

        #endregion

        #region Files

        /// <summary>
        /// データファイルを一覧の最後に追加する。コマンド名はデータファイルのヘッダから読む。
        /// </summary>
        public void AddDataFiles(string[] filePaths)
        {
            // New rows target the connected PBX's FPC when its information is available, and FPC 1
            // otherwise.
            byte destFpc = (pbxConnection != null && pbxConnection.ConnectedPbxInformation != null) ? pbxConnection.ConnectedPbxInformation.Fpc : (byte)1;
            bool errorFileAdded = false;
            foreach (string filePath in filePaths)
            {
                // A file whose header cannot be read is still added, with an empty command.
                // However many files fail, one warning is shown after the loop.
                string command = ReadCommandName(filePath);
                if (command == null)
                {
                    errorFileAdded = true;
                }
                AddFileRow(filePath, command ?? string.Empty, destFpc, BatchProcessor.ProcessType.Set);
            }
            if (errorFileAdded)
            {
                MessageBox.Show(this, Resources.MessageErrorFileAdded, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// データファイルのヘッダからコマンド名を読む（読めない場合はnull）
        /// </summary>
        private static string ReadCommandName(string filePath)
        {
            try
            {
                // The reader is disposed by using. Any exception, such as a missing or unreadable
                // file, ends in null.
                using (BatchDataFileFormatter.DataFileReader reader = new BatchDataFileFormatter.DataFileReader(filePath))
                {
                    BatchDataFileFormatter.HeaderInformation header = BatchDataFileFormatter.ReadDataFileStreamHeaderInformation(reader);
                    // A header with an empty command is treated the same as an unreadable one.
                    return (header == null || string.IsNullOrEmpty(header.Command)) ? null : header.Command;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        private void AddFileRow(string filePath, string command, byte destFpc, BatchProcessor.ProcessType process)
        {
            // Rows.Add() appends and returns the new index, so the third row gets Order "3".
            int index = dataGridViewFiles.Rows.Add();
            DataGridViewRow row = dataGridViewFiles.Rows[index];
            row.Tag = filePath;
            row.Cells[(int)FileColumn.Order].Value = (index + 1).ToString();
            row.Cells[(int)FileColumn.DataFilePath].Value = Path.GetDirectoryName(filePath);
            row.Cells[(int)FileColumn.DataFileName].Value = Path.GetFileName(filePath);
            row.Cells[(int)FileColumn.Command].Value = command;
            row.Cells[(int)FileColumn.DestFpc].Value = destFpc.ToString();
            // The process is stored as upper-case text such as "SET" to match the combo box items.
            // Every place that parses it back ignores case.
            row.Cells[(int)FileColumn.Process].Value = process.ToString().ToUpper();
        }

        private void RenumberOrders()
        {
            foreach (DataGridViewRow row in dataGridViewFiles.Rows)
            {
                // Order is rewritten from the row's current position, for example "1", "2", "3"
                // after any removal or move.
                row.Cells[(int)FileColumn.Order].Value = (row.Index + 1).ToString();
            }
        }

        private void MoveCurrentRow(int offset)
        {
            if (dataGridViewFiles.CurrentRow == null)
            {
                return;
            }
            int index = dataGridViewFiles.CurrentRow.Index;
            int newIndex = index + offset;
            // Moving the first row up or the last row down does nothing.
            if (newIndex < 0 || newIndex >= dataGridViewFiles.Rows.Count)
            {
                return;
            }
            DataGridViewRow row = dataGridViewFiles.Rows[index];
            dataGridViewFiles.Rows.RemoveAt(index);
            // The same row object is inserted again, so its Tag and cell values move with it.
            dataGridViewFiles.Rows.Insert(newIndex, row);
            RenumberOrders();
            // The current cell follows the moved row, so repeated clicks keep moving the same
            // file.
            dataGridViewFiles.CurrentCell = dataGridViewFiles.Rows[newIndex].Cells[(int)FileColumn.DataFileName];
        }

        /// <summary>
        /// 順番ファイルを読み込み、一覧を置き換える。
        /// 順番ファイルは1行に1ファイルで「処理 TAB 対象FPC TAB データファイルのパス」。
        /// </summary>
        public bool OpenOrderFile(string orderFilePath)
        {
            List<string[]> entries = new List<string[]>();
            try
            {
                // Every line is checked before the grid is changed, and blank lines are skipped.
                // For example, "set<TAB>12<TAB>path" is read as process Set, FPC 12 and the given
                // path.
                foreach (string line in File.ReadAllLines(orderFilePath))
                {
                    if (line.Length == 0)
                    {
                        continue;
                    }
                    string[] items = line.Split('\t');
                    BatchProcessor.ProcessType process;
                    byte fpc;
                    // A line is rejected if it does not have exactly three fields, if its FPC is
                    // not a byte, or if its process text is not a ProcessType name (case ignored).
                    // The Error process type is also rejected.
                    if (items.Length != 3 || !byte.TryParse(items[1], out fpc)
                        || !Enum.TryParse(items[0], true, out process) || process == BatchProcessor.ProcessType.Error)
                    {
                        return false;
                    }
                    entries.Add(items);
                }
            }
            catch (Exception)
            {
                return false;
            }

            // After validation the list is replaced. The Parse calls below repeat checks that
            // already passed, so they do not throw. Files with unreadable headers get an empty
            // command, with no warning here.
            dataGridViewFiles.Rows.Clear();
            foreach (string[] items in entries)
            {
                string command = ReadCommandName(items[2]);
                AddFileRow(items[2], command ?? string.Empty, byte.Parse(items[1]),
                           (BatchProcessor.ProcessType)Enum.Parse(typeof(BatchProcessor.ProcessType), items[0], true));
            }
            return true;
        }

        /// <summary>
        /// 一覧を順番ファイルに保存する
        /// </summary>
        public bool SaveOrderFile(string orderFilePath)
        {
            // EndEdit commits a cell that is still being edited, so its new value is saved.
            dataGridViewFiles.EndEdit();
            List<string> lines = new List<string>();
            foreach (DataGridViewRow row in dataGridViewFiles.Rows)
            {
                // Each line uses the same layout OpenOrderFile reads: process text, FPC, then the
                // full path from Tag.
                lines.Add(string.Format("{0}\t{1}\t{2}", row.Cells[(int)FileColumn.Process].Value,
                                        row.Cells[(int)FileColumn.DestFpc].Value, row.Tag));
            }
            try
            {
                // Encoding.UTF8 writes a byte order mark, which File.ReadAllLines recognises when
                // the file is opened again.
                File.WriteAllLines(orderFilePath, lines.ToArray(), Encoding.UTF8);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        #endregion

        #region Batch Process

        /// <summary>
        /// 一覧のファイルの一括処理を開始する
        /// </summary>
        /// <param name="mode">処理モード（ModeOfflineCheck, ModeOnlineCheck, ModeApply）</param>
        private void StartBatchProcess(string mode)
        {
            // Does nothing while a run is active or when the list is empty.
            if (IsBusy || dataGridViewFiles.Rows.Count == 0)
            {
                return;
            }
            // Commits any edit in progress so the last typed FPC or chosen process is used.
            dataGridViewFiles.EndEdit();

            batchProcessFileList = new List<BatchProcessFile>();
            foreach (DataGridViewRow row in dataGridViewFiles.Rows)
            {
                string filePath = (string)row.Tag;
                BatchProcessor.ProcessType process = (BatchProcessor.ProcessType)Enum.Parse(
                    typeof(BatchProcessor.ProcessType), Convert.ToString(row.Cells[(int)FileColumn.Process].Value), true);
                // Order is row.Index + 1, which ProgressChanged turns back into a row index. The
                // grid is read-only during the run, so row positions stay valid until it ends.
                batchProcessFileList.Add(new BatchProcessFile(row.Index + 1, Path.GetDirectoryName(filePath), Path.GetFileName(filePath),
                    Convert.ToString(row.Cells[(int)FileColumn.Command].Value), process,
                    byte.Parse(Convert.ToString(row.Cells[(int)FileColumn.DestFpc].Value))));
                // Clears the result columns, Status through Message, so results from the previous
                // run do not remain.
                for (int i = (int)FileColumn.Status; i <= (int)FileColumn.Message; i++)
                {
                    row.Cells[i].Value = string.Empty;
                }
            }

            // Apply sets needApply and isOnline. OnlineCheck sets only isOnline. OfflineCheck sets
            // neither.
            bool needApply = (mode == Resources.ModeApply);
            bool isOnline = (mode != Resources.ModeOfflineCheck);
            batchProcessor = new BatchProcessor(pbxConnection, lang, isShortName, isOnline, prereleaseCdlProcessor, needApply,
                                                batchProcessFileList, logManager, new SystemInformationManager(), mode);

            modeStatusLabel.Text = mode;
            statusLabel.Text = Resources.StatusInBatchProcessing;
            SetRunningState(true);
            // needApply is the worker's argument, and DoWork uses it to choose between the two
            // BatchProcessor methods.
            backgroundWorker.RunWorkerAsync(needApply);
        }

        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = (BackgroundWorker)sender;
            // The returned value becomes e.Result, which RunWorkerCompleted casts to
            // BatchProcessResult. An exception thrown here reaches the completion handler as
            // e.Error.
            e.Result = (bool)e.Argument
                ? batchProcessor.ExecuteBatchProcessValidateAndApply(worker)
                : batchProcessor.ExecuteBatchProcessValidateOnly(worker);
        }

        private void backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            BatchProcessFile bpFile = (BatchProcessFile)e.UserState;
            // A report for the file with Order 3 updates row index 2.
            DataGridViewRow row = dataGridViewFiles.Rows[bpFile.Order - 1];
            row.Cells[(int)FileColumn.Command].Value = bpFile.CmdName;
            row.Cells[(int)FileColumn.Status].Value = bpFile.StatusString;
            row.Cells[(int)FileColumn.Record].Value = bpFile.RecordCountString;
            row.Cells[(int)FileColumn.Check].Value = bpFile.CheckedRecordCountString;
            row.Cells[(int)FileColumn.Apply].Value = bpFile.AppliedRecordCountString;
            row.Cells[(int)FileColumn.Error].Value = bpFile.ErrorRecordCountString;
            // A file-level Message takes priority, and the current record's message is shown only
            // when Message is empty.
            row.Cells[(int)FileColumn.Message].Value = string.IsNullOrEmpty(bpFile.Message) ? bpFile.CurrentRecordMessage : bpFile.Message;

            // 表示の更新が終わったことを一括処理に知らせる
            bpFile.NeedWaitForUpdateProgress = false;
        }

        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The buttons are restored first, so the window is usable whatever the outcome,
            // including an exception.
            SetRunningState(false);
            if (e.Error != null)
            {
                // An exception from the worker is recorded as Failed and its message is shown.
                LastResult = BatchProcessor.BatchProcessResult.Failed;
                statusLabel.Text = Resources.StatusBatchProcessFailed;
                MessageBox.Show(this, e.Error.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            LastResult = (BatchProcessor.BatchProcessResult)e.Result;
            switch (LastResult)
            {
                case BatchProcessor.BatchProcessResult.Succeeded:
                    statusLabel.Text = Resources.StatusBatchProcessSucceeded;
                    MessageBox.Show(this, Resources.MessageBatchProcessComplete, Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    break;
                case BatchProcessor.BatchProcessResult.Aborted:
                    statusLabel.Text = Resources.StatusBatchProcessAborted;
                    MessageBox.Show(this, Resources.MessageBatchProcessAborted, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    break;
                // Any result other than Succeeded or Aborted shows the completion message together
                // with advice to check the log, using an error icon.
                default:
                    statusLabel.Text = Resources.StatusBatchProcessFailed;
                    MessageBox.Show(this, string.Format("{0}\n{1}", Resources.MessageBatchProcessComplete, Resources.MessageRecommendConfirmLog),
                                    Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
            }
        }

        /// <summary>
        /// 実行中と停止中でボタンの有効状態を切り替える
        /// </summary>
        private void SetRunningState(bool running)
        {
            // Pause and abort are left out of this list because they are enabled exactly when
            // these buttons are not.
            foreach (ToolStripItem item in new ToolStripItem[] { openOrderFileButton, saveOrderFileButton, addFileButton, removeFileButton,
                clearFilesButton, moveUpButton, moveDownButton, offlineCheckButton, onlineCheckButton, applyButton, logButton })
            {
                item.Enabled = !running;
            }
            pauseButton.Enabled = running;
            abortButton.Enabled = running;
            // The label goes back to Pause so a new run never starts showing Resume.
            pauseButton.Text = Resources.Button_Pause;
            // While running, the whole grid is read-only. Column-level flags are applied again
            // afterwards so that only DestFpc and Process become editable, the same rule
            // InitializeComponent uses.
            dataGridViewFiles.ReadOnly = running;
            if (!running)
            {
                foreach (DataGridViewColumn column in dataGridViewFiles.Columns)
                {
                    column.ReadOnly = !(column.Index == (int)FileColumn.DestFpc || column.Index == (int)FileColumn.Process);
                }
            }
        }

        #endregion
    }
}
