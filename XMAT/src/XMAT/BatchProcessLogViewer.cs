/*
 * Shows batch-process logs in a form with a log tree, a grid of log rows, a virtual-mode detail
 * grid and a grid of the parameters of one detail row, and runs export, delete and refresh on the
 * selected tree nodes. Opening a level-1 tree node reads that log through BatchProcessLogManager
 * on backgroundWorkerReadLogs, whose progress batches become rows of logDataTable. Opening a log
 * row then reads its detail file into dataGridViewDetailLog, and each detail selection rebuilds
 * inputValueLogDataTable. Every read is started and then waited for in a loop that sleeps and
 * calls Application.DoEvents, so the caller goes on only after the worker's completion handler has
 * run. SetDisplayState(Processing) comes before such work and SetDisplayState(Idle) after it,
 * because Processing disables the menus, grids, tree and close box, and IsBusy makes FormClosing
 * cancel. The parameter panel moves between Hide, UnLock and Lock states, and a thread-pool timer
 * hides an unlocked panel once the cursor leaves it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.IO.Packaging;
using System.Windows.Forms;

using NativeMethods;

using XMAT.CommandForms;
using XMAT.Properties;

using MessageBoxHelper = MessageBoxGenerator.FormMessageBox;

namespace XMAT
{
    public partial class BatchProcessLogViewer : System.Windows.Forms.Form
    {
        #region Private Members

        /// <summary>
        /// Supplies the tree nodes and does the reading, export, delete, work-directory lookup and
        /// show-log mutex for this form. It is set once in the constructor.
        /// </summary>
        private readonly BatchProcessLogManager LogManager;

        /// <summary>
        /// Top-level nodes built by the last MakeLogTree. RefreshLogTree keeps the previous array
        /// so that it can restore expansion by node name after rebuilding.
        /// </summary>
        private LogTreeViewNode[] logNodes;

        /// <summary>
        /// Log node whose rows are in dataGridViewLogs, painted Aqua in the tree. RefreshLogTree
        /// finds it again by name in the rebuilt tree or sets it to null, and null makes
        /// RefreshLogGrids leave the grids empty.
        /// </summary>
        private LogTreeViewNode currentNode;
        /// <summary>
        /// One-based position of the log row whose detail is shown, and 0 when none is shown.
        /// ReadDetailLog uses currentLogOrder - 1 as the binding-source index, so row 0 is order 1.
        /// </summary>
        private int currentLogOrder;

        /// <summary>
        /// Anchor and end of a Shift-click range in the tree. The range only takes effect when both
        /// are top-level nodes.
        /// </summary>
        private LogTreeViewNode rangeStartNode;
        private LogTreeViewNode rangeEndNode;

        /// <summary>
        /// Backing table of dataGridViewLogs, bound through bindingSourceLog. Its columns are all
        /// strings, in DgvClmnLog order.
        /// </summary>
        private DataTable logDataTable;
        /// <summary>
        /// Backing table of dataGridViewInputValue, refilled from the selected detail row on each
        /// detail selection change.
        /// </summary>
        private DataTable inputValueLogDataTable;

        /// <summary>
        /// Polls the cursor position while the parameter panel is unlocked. It is null whenever no
        /// timer runs, and toolStripCommandParametersVertical_Leave tests that null.
        /// </summary>
        private System.Threading.Timer commandParameterTimer;

        /// <summary>
        /// Current parameter panel state. It is written only by SetVisibleCommandParameter, so the
        /// layout and check marks stay in step with it.
        /// </summary>
        private CommandParameterVisibleState commandParameterVisibleState;

        /// <summary>
        /// Idle or Processing, as last set by SetDisplayState. IsBusy reads it.
        /// </summary>
        private DisplayState displayState;

        /// <summary>
        /// Maps each grid to the action that shows its tooltip. SetToolTip walks the entries and
        /// runs the first one whose grid qualifies.
        /// </summary>
        private readonly Dictionary<DataGridView, Action> dataGridViewAndShowToolTipActionDictionary;
   
        #endregion

        #region Public Properties

        /// <summary>
        /// 本フォームがビジー状態かを取得します。
        /// </summary>
        public bool IsBusy
        {
            // True while a read is in progress (Processing) or while the abort button is visible,
            // which is the whole time a collective export runs. FormClosing uses it to refuse
            // closing.
            get
            {
                // エクスポート処理も表示状態として扱う
                if (displayState != DisplayState.Idle || toolStripDropDownButtonAbort.Visible)
                {
                    return true;
                }

                return false;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        /// <param name="logManager">ログ管理</param>
        public BatchProcessLogViewer(BatchProcessLogManager logManager)
        {
            // Runs first because every control that the rest of the constructor touches is created
            // here.
            InitializeComponent();

            // メンバ初期化
            LogManager = logManager;

            // 列の自動生成を行わない
            this.dataGridViewLogs.AutoGenerateColumns = false;
            // Automatic column generation is off for all three grids, so the only columns are the
            // ones AddColumns creates at Load.
            this.dataGridViewDetailLog.AutoGenerateColumns = false;
            this.dataGridViewInputValue.AutoGenerateColumns = false;

            // The tables must exist before they are given to the binding sources below.
            InitializeDataTable();

            // BindingSource
            this.dataGridViewLogs.DataSource = this.bindingSourceLog;
            // The log grid and input-value grid are bound to tables. The detail grid is not bound:
            // it is a virtual-mode grid that reads its own file.
            bindingSourceLog.DataSource = logDataTable;
            // Set again at Load after the columns exist.
            this.dataGridViewInputValue.DataSource = this.bindingSourceInputValueLog;
            bindingSourceInputValueLog.DataSource = inputValueLogDataTable;

            //「...」ボタンを表示して上位階層に移動可能とする
            this.menuStrip.CanOverflow = true;

            //QuickPROの実行データファイルが存在しない場合はボタンの有効チェックを行わない
            this.toolStripDataFile.Visible = MainForm.IsListupCommandDataForQuickProExists;

            //パスデータファイル一括出力用メニュー非表示
            this.toolStripButtonCollectivelyExportListupData.Visible = false;
            // Both collective export entries stay hidden until ReadLogs finds .pld files in the
            // work directory of a read log.
            this.toolStripMenuItemCollectivelyExportListupData.Visible = false;

            //諸元表レポート閲覧ボタン非表示
            this.toolStripButtonOpenListupReport.Visible = false;
            // The report entries and their separator appear only when a selected EXECUTE detail
            // row has a matching .pld file.
            this.toolStripMenuItemOpenListupReport.Visible = false;
            this.toolStripSeparator3.Visible = false;

            //ステータスバー初期化
            this.toolStripStatusLabel.Text = string.Empty;
            this.toolStripStatusLabelElapsed.Text = string.Empty;
            this.toolStripStatusLabelProgress.Text = string.Empty;
            // The abort button is shown only while a collective export runs, and IsBusy treats its
            // visibility as busy.
            this.toolStripDropDownButtonAbort.Visible = false;

            //ToolTip用dictionaryの作成
            this.dataGridViewAndShowToolTipActionDictionary = new Dictionary<DataGridView, Action>{
                {this.dataGridViewLogs, ShowToolTipOnDataGridViewLogs},                
                {this.dataGridViewDetailLog, ShowToolTipOnDataGridViewDetailLog},
                {this.dataGridViewInputValue, ShowToolTipOnDataGridViewInputValue}
            };
            // The tooltip is placed relative to screen positions, so it is recomputed whenever the
            // form moves.
            this.LocationChanged += (sender, e) => { SetToolTip(); };
            // Each of the three grids re-evaluates the tooltip on size, focus, selection and
            // scroll changes, because any of these can change which row is current or where it is
            // drawn.
            foreach (var dataGridView in this.dataGridViewAndShowToolTipActionDictionary.Keys)
            {
                dataGridView.SizeChanged += (sender, e) => { SetToolTip(); };
                dataGridView.GotFocus += (sender, e) => { SetToolTip(); };
                dataGridView.LostFocus += (sender, e) => { SetToolTip(); };
                dataGridView.SelectionChanged += (sender, e) => { SetToolTip(); };
                dataGridView.Scroll += (sender, e) => { SetToolTip(); };
            }
        }

        #endregion

        #region Form Event Handlers

        /// <summary>
        /// フォームのロード時の処理を行います。
        /// </summary>
        private void BatchProcessLogViewer_Load(object sender, EventArgs e)
        {
            // The title resource is a format string that takes the tool title as its argument.
            this.Text = string.Format(Properties.Resources.TitleLogManager,
                                       Properties.Resources.TitleBatchProcessTool);

            // The tree must exist before AddColumns, and the columns must exist before the grids
            // are rebound just below.
            MakeLogTree();
            AddColumns();
            // Mono binds grid columns by DataPropertyName only when the data source is set, so it is set again after the columns.
            this.dataGridViewLogs.DataSource = null;
            this.dataGridViewLogs.DataSource = this.bindingSourceLog;
            this.dataGridViewInputValue.DataSource = null;
            this.dataGridViewInputValue.DataSource = this.bindingSourceInputValueLog;

            // SaveFileDialogの設定
            this.saveFileDialog.Title = Properties.Resources.SaveFileDialogLogTitle;
            // Log exports are written as zip archives, so the save dialog filter is set to zip
            // files.
            this.saveFileDialog.Filter = Properties.Resources.FileFilterZip;
        }

        /// <summary>
        /// フォーム表示後の処理を行います。
        /// </summary>
        private void BatchProcessLogViewer_Shown(object sender, EventArgs e)
        {
            // Assigning the saved values to the menu check marks raises their CheckedChanged
            // handlers when the values differ from the designer default of checked, and those
            // handlers apply the panel state and the tooltip.
            SetLastFormSetting();

            // Idle状態に設定
            SetDisplayState(DisplayState.Idle);

            // The tree gets focus first because nothing is loaded into the grids yet.
            treeViewLog.Focus();
        }

        /// <summary>
        /// フォームが閉じられるときの処理を行います。
        /// </summary>
        private void BatchProcessLogViewer_FormClosing(object sender, FormClosingEventArgs e)
        {
            // 処理中は閉じることが出来ないようにする
            if (this.IsBusy)
            {
                // Closing is cancelled rather than allowed while a read or an export is running.
                e.Cancel = true;
                return;
            }

            //コマンドパラメータ表示用タイマを消去
            this.DisposeCommandParameterTimer();

            // Lockでのログ参照を解放
            dataGridViewDetailLog.DisposeLogReader();

            // The settings are saved last, after the timer and the detail file reader are
            // released.
            SaveFormSettings();
        }

        #endregion

        #region File Menu, Button Event Handlers

        /// <summary>
        /// log出力メニュー押下イベント
        /// </summary>
        private void ExportLogToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ExportLog();
        }

        /// <summary>
        /// ログ削除メニュー押下済みイベント
        /// </summary>
        private void deleteLogsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DeleteLogs();
        }

        /// <summary>
        /// クローズメニュー押下イベント
        /// </summary>
        private void closeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// infutValueToolStripMenuItem用のチェックボックスの状態変更イベント
        /// </summary>
        private void inputValueToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            // Checked locks the parameter panel open and unchecked hides it, using the same path
            // as the panel's own toolbar button.
            this.SetVisibleCommandParameterFmCheckBoxChanged(this.cmdParamsToolStripMenuItem.Checked);
        }

        /// <summary>
        /// 更新メニュー押下イベント
        /// </summary>
        private void refreshToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The focused control is found before Processing disables the tree and grids, so that
            // focus can be given back afterwards.
            Control currentActiveControl = GetActiveControl(this.ActiveControl);

            // RefreshLogTree and RefreshLogGrids run with the form in Processing, so the user
            // cannot act on the tree while it is rebuilt.
            SetDisplayState(DisplayState.Processing);

            RefreshLogTree();
            RefreshLogGrids();

            SetDisplayState(DisplayState.Idle);

            // Idle has just recomputed export and delete from the selection, and these two calls
            // then force both off after a refresh.
            SetExportLogEnabled(false);
            SetDeleteEnabled(false);

            // 更新前と同じコントロールにFocusを設定する
            currentActiveControl.Focus();
        }

        /// <summary>
        /// ヘルプメニュー押下済みイベント
        /// </summary>
        private void bpHelpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Help is shared with the main form.
            MainForm.ShowHelp();
        }

        /// <summary>
        /// ログエクスポートボタン押下イベント
        /// </summary>
        private void toolStripButtonExportLog_Click(object sender, EventArgs e)
        {
            // Same export path as the File menu item and the context menu item.
            ExportLog();
        }

        /// <summary>
        /// ログ削除ボタン押下イベント
        /// </summary>
        private void toolStripButtonDeleteLogs_Click(object sender, EventArgs e)
        {
            // Same delete path as the File menu item and the context menu item.
            DeleteLogs();
        }

        /// <summary>
        /// ログエクスポートメニュー押下済みイベント
        /// </summary>
        private void exportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ExportLog();
        }

        /// <summary>
        /// ログ削除メニュー押下済みイベント
        /// </summary>
        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DeleteLogs();
        }

        #endregion

        #region Log Tree View Event Handlers

        /// <summary>
        /// A collapsed node takes the closed-folder image, for both normal and selected display.
        /// </summary>
        private void treeViewLog_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            // Close時のアイコンに変更
            e.Node.ImageIndex = e.Node.SelectedImageIndex = (int)LogTreeViewNode.LogNodeImage.FolderClosed;
        }

        /// <summary>
        /// An expanded node takes the open-folder image.
        /// </summary>
        private void treeViewLog_AfterExpand(object sender, TreeViewEventArgs e)
        {
            // Open時のアイコンに変更
            e.Node.ImageIndex = e.Node.SelectedImageIndex = (int)LogTreeViewNode.LogNodeImage.FolderOpened;
        }

        /// <summary>
        /// Export and delete are recomputed on every selection change before the range logic runs.
        /// </summary>
        private void treeViewLog_AfterSelect(object sender, TreeViewEventArgs e)
        {
            SetExportLogState();
            SetDeleteLogsState();

            // Shift-selecting a top-level node expands every top-level node between the anchor and
            // the newly selected node.
            if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
            {
                rangeEndNode = (LogTreeViewNode)e.Node;
                // The range is applied only when both ends are top-level nodes; with a level-1
                // node at either end nothing is expanded.
                if (rangeStartNode != null &&
                    rangeEndNode != null &&
                    rangeStartNode.Level == 0 && rangeEndNode.Level == 0)
                {
                    LogTreeViewNode upNode, downNode;

                    // The two ends are put in tree order, so it does not matter which way the user
                    // extended the selection.
                    if (rangeStartNode.Index < rangeEndNode.Index)
                    {
                        upNode = rangeStartNode;
                        downNode = rangeEndNode;
                    }
                    else
                    {
                        upNode = rangeEndNode;
                        downNode = rangeStartNode;
                    }

                    // The loop stops before downNode.Index. For an anchor at index 2 and a
                    // Shift-click at index 5 it expands the nodes at 2, 3 and 4.
                    for (int idx = upNode.Index; idx < downNode.Index; idx++)
                    {
                        treeViewLog.Nodes[idx].Expand();
                    }
                }
            }
            else if ((Control.ModifierKeys & Keys.Control) != Keys.Control)
            {
                // A plain click moves the anchor. A Ctrl-click leaves the anchor where it was.
                rangeStartNode = (LogTreeViewNode)e.Node;
            }
        }

        /// <summary>
        /// Keeps export and delete in step with SelectedNodes on mouse clicks as well as on
        /// selection changes.
        /// </summary>
        private void treeViewLog_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            SetExportLogState();
            SetDeleteLogsState();
        }

        /// <summary>
        /// Only level-1 nodes are logs. Double-clicking a top-level node reads nothing.
        /// </summary>
        private void treeViewLog_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // ログノードダブルクリック
            if (e.Node.Level == 1)
            {
                ReadLogs((LogTreeViewNode)e.Node);
            }
        }

        private void treeViewLog_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Enter
                List<LogTreeViewNode> selectedNodes = ((LogTreeView)sender).SelectedNodes;
                // Enter opens a log only when exactly one node is selected and that node is at
                // level 1.
                if (selectedNodes.Count == 1)
                {
                    LogTreeViewNode node = selectedNodes[0];
                    if (node.Level == 1)
                    {
                        ReadLogs(node);
                    }
                }
            }
        }

        #endregion

        #region Log Grid (Log) Event Handlers

        //ログ読み込み処理
        private void backgroundWorkerReadLogs_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a thread-pool thread. currentNode is set on the UI thread before
            // RunWorkerAsync and is not changed while the wait loop runs.
            BackgroundWorker worker = (BackgroundWorker)sender;
            DoWorkArgs args = (DoWorkArgs)e.Argument;
            string readLogWorkDir = (string)args.Data;

            // The manager reports progress through this worker, and ProgressChanged casts each
            // UserState to a List<string[]>.
            LogManager.ReadLog(worker, currentNode.Tag.FilePath, readLogWorkDir);
        }

        /// <summary>
        /// Runs on the UI thread, dispatched by the DoEvents calls in ReadLogs' wait loop, so rows
        /// are added while the read is still going.
        /// </summary>
        private void backgroundWorkerReadLogs_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // ログ参照画面を開いたタイミングでは適用列有効を判定しないため、ログ読み込み毎にここで判定する
            if (LogManager.VisibleApplyColumn)
            {
                // The Apply column's visibility is decided on every progress batch because the
                // manager only knows after reading whether the log has that column.
                this.dataGridViewLogs.Columns[(int)DgvClmnLog.Apply].Visible = true;
            }
            else
            {
                this.dataGridViewLogs.Columns[(int)DgvClmnLog.Apply].Visible = false;
            }

            // Each array holds one log row by source position: 1 to 6 go to the path, name,
            // command, FPC, process and status columns, 11 to Message and 12 to Interval. Every
            // array needs at least 13 entries.
            foreach (string[] items in (List<string[]>)e.UserState)
            {
                DataRow dr = logDataTable.NewRow();
                dr[DgvClmnLog.DataFilePath.ToString()] = items[1];
                dr[DgvClmnLog.DataFileName.ToString()] = items[2];
                dr[DgvClmnLog.Command.ToString()] = items[3];
                dr[DgvClmnLog.DestFpc.ToString()] = items[4];
                dr[DgvClmnLog.Process.ToString()] = items[5];
                dr[DgvClmnLog.Status.ToString()] = items[6];
                dr[DgvClmnLog.Message.ToString()] = items[11];
                dr[DgvClmnLog.Interval.ToString()] = items[12];
                // Only positions 0, 7, 8, 9 and 10 (Order, Record, Check, Apply, Error) pass the
                // filter. A value that parses as an int is stored with thousands separators, so
                // "12345" becomes "12,345", and anything else is stored unchanged.
                for (int i = 0; i <= 11; i++)
                {
                    if ((i != (int)DgvClmnLog.Order)
                        && (i != (int)DgvClmnLog.Error)
                        && (i != (int)DgvClmnLog.Record)
                        && (i != (int)DgvClmnLog.Check)
                        && (i != (int)DgvClmnLog.Apply)
                        )
                    {
                        continue;
                    }

                    string num = items[i];
                    int n;
                    if ( !string.IsNullOrEmpty(num) && int.TryParse(num, out n))
                    {
                        // dr[i] is indexed by column position, which matches the enum value
                        // because InitializeDataTable adds the columns in DgvClmnLog order.
                        dr[i] = n.ToString("#,##0");
                    }
                    else
                    {
                        dr[i] = items[i];
                    }
                }
                // Adding the row raises the grid's RowsAdded, where the row colours are set from
                // its status.
                logDataTable.Rows.Add(dr);
            }

            // Cleared once this batch's rows are in the table.
            LogManager.InLogShowing = false;
        }

        /// <summary>
        /// Runs on the UI thread before the wait loop in ReadLogs sees IsBusy turn false.
        /// </summary>
        private void backgroundWorkerReadLogs_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A failed read still leaves whatever rows arrived before the failure, and the column
            // sizing below still runs.
            if (e.Error != null)
            {
                // ログの読み込みに失敗しました。
                MessageBox.Show(this, Resources.MessageFailedReadLog, Resources.DialogTitleError,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // メッセージ列のサイズを文字列数に合わせて初期化する．
            dataGridViewLogs.AutoResizeColumn((int)DgvClmnLog.Message, DataGridViewAutoSizeColumnMode.DisplayedCells);

            // 取得するデータファイルの名称がステータスバーに残ってしまっている問題
            this.toolStripStatusLabel.Text = string.Empty;

        }

        /// <summary>
        /// Colours each new row from its Status text. Red means error, orange means warning and
        /// blue means aborted, each with a lighter variant for the selected row.
        /// </summary>
        private void dataGridViewLogs_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            for (int i = e.RowIndex, n = e.RowIndex + e.RowCount; i < n; i++)
            {
                // Status is read from the grid cell, so the cell value must be set when the row is
                // added.
                string status = this.dataGridViewLogs[(int)DgvClmnLog.Status, i].Value.ToString();
                Color foreColor = this.getLogsForeColor(status, false);
                Color selectionForeColor = this.getLogsForeColor(status, true);
                foreach (DataGridViewCell cell in this.dataGridViewLogs.Rows[i].Cells)
                {
                    cell.Style.ForeColor = foreColor;
                    cell.Style.SelectionForeColor = selectionForeColor;
                }
            }
        }

        /// <summary>
        /// Header double-clicks (RowIndex -1) are ignored.
        /// </summary>
        private void dataGridViewLogs_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // A negative row index means the header row.
            if (e.RowIndex < 0)
            {
                return;
            }

            ReadDetailLog(dataGridViewLogs.Rows[e.RowIndex]);
        }

        private void dataGridViewLogs_KeyDown(object sender, KeyEventArgs e)
        {
            // Enterキーを認識する
            if (e.KeyCode == Keys.Return)
            {
                // With nothing selected, Enter is left to the grid's default handling.
                if (((DataGridView)sender).SelectedRows.Count == 0)
                {
                    return;
                }

                // Marking the key handled stops the grid's default Enter behaviour of moving down
                // a row before the detail is read.
                e.Handled = true;
                ReadDetailLog(((DataGridView)sender).SelectedRows[0]);
            }
        }

        //デバイダーダブルクリック時のサイズ調整
        private void dataGridViewLogs_ColumnDividerDoubleClick(object sender,
            DataGridViewColumnDividerDoubleClickEventArgs e)
        {
            e.Handled = true; // Default doing AutoResize AllCells.
            // Sizes the column to its cells, then widens it so that the header has room for its
            // filter button.
            ResizeDgvLogColumn(dataGridViewLogs, e.ColumnIndex);
        }

        #endregion

        #region Log Grid (Detail Log) Event Handlers
        
        /// <summary>
        /// Runs on a thread-pool thread. ReadDetailLog has already called DoInitialReading on the
        /// UI thread, and this reads the rest of the records.
        /// </summary>
        private void backgroundWorkerReadDetailLog_DoWork(object sender, DoWorkEventArgs e)
        {
            // InitialReadingにてDGVで読み込み完了分はOK
            dataGridViewDetailLog.ReadAllRecords();
        }

        /// <summary>
        /// Runs on the UI thread before the waiting loop ends, whether the read came from
        /// ReadDetailLog or from a filter change.
        /// </summary>
        private void backgroundWorkerReadDetailLog_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                // ログの読み込みに失敗しました。
                MessageBox.Show(this, Resources.MessageFailedReadLog, Resources.DialogTitleError,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // 取得するデータファイルの名称がステータスバーに残ってしまっている問題
            this.toolStripStatusLabel.Text = string.Empty;
        }

        /// <summary>
        /// Each detail selection rebuilds the parameter table, then decides whether the result
        /// column shows, then marks the referenced parameter row. The colouring needs the rows
        /// built first.
        /// </summary>
        private void dataGridViewDetailLog_SelectionChanged(object sender, EventArgs e)
        {
            SetInputValueLogToDataTable();
            SetVisibleInputValueColumn();
            SetInputValueRowColor();

            //諸元表レポート閲覧ボタンの表示判定
            this.toolStripButtonOpenListupReport.Visible = false;
            this.toolStripMenuItemOpenListupReport.Visible = false;
            this.toolStripSeparator3.Visible = false;
            // The report check needs exactly one selected row in both grids, because the file name
            // combines values from each.
            if ( (this.dataGridViewDetailLog.SelectedRows.Count == 1)
                && (this.dataGridViewLogs.SelectedRows.Count == 1))
            {
                //対象行がPROの場合
                var processTypeCellValue = this.dataGridViewDetailLog.SelectedRows[0].Cells[3].Value.ToString();
                // Only rows whose process column equals the upper-cased EXECUTE name can have a
                // report.
                if (processTypeCellValue == BatchProcessor.ProcessType.Execute.ToString().ToUpper())
                {
                    var rowNo = this.dataGridViewLogs.SelectedRows[0].Cells[(int)DgvClmnLog.Order].Value;
                    var command = this.dataGridViewLogs.SelectedRows[0].Cells[(int)DgvClmnLog.Command].Value;
                    var paramNo = this.dataGridViewDetailLog.SelectedRows[0].Cells[2].Value;


                    // The name is "{order}_{command}_{detail column 2}.pld" in the work directory
                    // of the current log. For order "3", command "X" and column value "7" it is
                    // "3_X_7.pld".
                    var listupReportDataFilePath = Path.Combine(this.LogManager.ReadLogWarkDir
                        , string.Format("{0}_{1}_{2}.pld", rowNo, command, paramNo));
                    // The path is kept in the button's Tag because OpenListupReportForm reads it
                    // from there, for both the button and the View menu item.
                    if (File.Exists(listupReportDataFilePath))
                    {
                        //諸元表レポートデータファイルが存在する場合は、ファイルパスをToolStripButton.Tagで保持しておく
                        this.toolStripButtonOpenListupReport.Tag = listupReportDataFilePath;

                        //諸元表レポート閲覧ボタンを表示
                        this.toolStripButtonOpenListupReport.Visible = true;
                        this.toolStripSeparator3.Visible = true;
                        //ファイルメニュー
                        this.toolStripMenuItemOpenListupReport.Visible = true;
                    }
                }
            }
        }

        /// <summary>
        /// Enter on a detail row jumps to the parameter it refers to, opens the parameter panel and
        /// moves focus there.
        /// </summary>
        private void dataGridViewDetailLog_KeyDown(object sender, KeyEventArgs e)
        {
            // Enterキーを認識する
            if (e.KeyCode == Keys.Return)
            {
                if (((DataGridView)sender).SelectedRows.Count == 0)
                {
                    return;
                }

                e.Handled = true;
                // 入力値一覧の該当行にカーソル移動
                DataGridViewRow selectedRow = ((DataGridView)sender).SelectedRows[0];
                int paramNo;
                // Column 5 holds a one-based parameter number. A value of 3 selects input row
                // index 2 and scrolls it to the top; a value that is not a number skips the jump.
                if (selectedRow.Cells[5].Value != null &&
                    int.TryParse(selectedRow.Cells[5].Value.ToString(),
                    out paramNo))
                {
                    // The row index is paramNo - 1, so the number must lie inside the parameter
                    // table rebuilt by the selection change.
                    dataGridViewInputValue.CurrentCell
                        = dataGridViewInputValue.Rows[paramNo - 1].Cells[(int)DgvClmnInputValueLog.ParamNo];
                    dataGridViewInputValue.FirstDisplayedScrollingRowIndex 
                        = dataGridViewInputValue.CurrentCell.RowIndex;
                }

                // The panel is locked open, which also checks the View menu item and the toolbar
                // button.
                SetVisibleCommandParameterFmCheckBoxChanged(true);
                dataGridViewInputValue.Focus();
            }
        }

        /// <summary>
        /// Same jump and panel lock as Enter, for a double-clicked data row; a header double-click
        /// (RowIndex -1) returns early.
        /// </summary>
        private void dataGridViewDetailLog_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
            {
                return;
            }

            // 入力値一覧の該当行にカーソル移動
            DataGridViewRow selectedRow = ((DataGridView)sender).Rows[e.RowIndex];
            int paramNo;
            if (selectedRow.Cells[5].Value != null &&
                int.TryParse(selectedRow.Cells[5].Value.ToString(),
                out paramNo))
            {
                dataGridViewInputValue.CurrentCell
                    = dataGridViewInputValue.Rows[paramNo - 1].Cells[(int)DgvClmnInputValueLog.ParamNo];
                dataGridViewInputValue.FirstDisplayedScrollingRowIndex 
                    = dataGridViewInputValue.CurrentCell.RowIndex;
            }

            SetVisibleCommandParameterFmCheckBoxChanged(true);
            dataGridViewInputValue.Focus();
        }

        #endregion

        #region Log Grid (Detail Log) Event Handlers (Input Value)

        /// <summary>
        /// The toolbar button and the View menu item are kept in step by
        /// SetVisibleCommandParameter. Unchecking the button hides the panel and unchecks the menu
        /// item, whose handler runs the same path again; it stops because both items already hold
        /// the value.
        /// </summary>
        private void toolStripButton_CheckedChanged(object sender, EventArgs e)
        {
            this.SetVisibleCommandParameterFmCheckBoxChanged(this.toolStripButton.Checked);
        }

        //コマンドパラメータが表示されている時は、隠れる際のタイマ起動用フォーカスイベント。
        private void toolStripButtonInputValue_MouseHover(object sender, EventArgs e)
        {
            // The vertical strip is hidden in the Lock state, so a hover can only come from Hide
            // or UnLock, and it shows the panel without locking it.
            SetVisibleCommandParameter(CommandParameterVisibleState.UnLock);
            //マウスカーソルがコマンドパラメータ一覧の外に出たかを1秒ごとに判断する
            CreateCommandParameterTimer(/* dueTime: */0, /* period: */1000);
        }

        //水平分割のパネル用フォーカス取得時イベント
        private void toolStripCommandParametersVertical_Enter(object sender, EventArgs e)
        {
            // Gaining keyboard focus on the strip opens a hidden panel unlocked. An unlocked or
            // locked panel is left as it is.
            if(this.commandParameterVisibleState == CommandParameterVisibleState.Hide)
            {
                SetVisibleCommandParameter(CommandParameterVisibleState.UnLock);
            }
        }

        //水平分割のパネル用のフォーカス消失イベント
        private void toolStripCommandParametersVertical_Leave(object sender, EventArgs e)
        {
            // With a timer running, the timer decides by the cursor position, so losing focus
            // hides the panel only when no timer exists.
            if ((this.commandParameterTimer == null) &&
                (this.commandParameterVisibleState == CommandParameterVisibleState.UnLock))
            {
                this.SetVisibleCommandParameter(CommandParameterVisibleState.Hide);
            }
        }

        #endregion

        #region Log Grid (Detail Log) Event Handlers (Filter)

        /// <summary>
        /// Subscribed in AddColumns for each filterable detail header. A filter change rereads all
        /// detail records on the worker while the form is in Processing.
        /// </summary>
        void dataGridViewDetailLog_UpdateFilter(object sender, EventArgs e)
        {
            this.toolStripStatusLabel.Text = Resources.StatusReading;
            this.SetDisplayState(DisplayState.Processing);
            this.backgroundWorkerReadDetailLog.RunWorkerAsync();
            // IsBusy turns false only when the completion callback runs on the UI thread, which
            // needs DoEvents here. Sleep(1) keeps the loop from spinning at full speed.
            bool working = true;
            while (working)
            {
                working = this.backgroundWorkerReadDetailLog.IsBusy;
                System.Threading.Thread.Sleep(1);
                Application.DoEvents();
            }
            this.SetDisplayState(DisplayState.Idle);
        }
        #endregion

        #region Output Command Data For QuickPRO

        private void toolStripButtonOpenListupReport_Click(object sender, EventArgs e)
        {
            this.OpenListupReportForm();
        }

        private void toolStripButtonCollectivelyExportListupData_Click(object sender, EventArgs e)
        {
            this.CollectivelyExportListupDataFile();
        }

        #endregion

        #region Status Bar
        /// <summary>
        /// The export's abort check reads this button's Enabled, so disabling it is the whole abort
        /// signal. No is the default answer.
        /// </summary>
        private void toolStripDropDownButtonAbort_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(
                    Resources.MessageConfirmAbort,
                    Text,
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button2) != DialogResult.Yes)
            {
                return;
            }

            // The button stays disabled until the next export enables it again.
            toolStripDropDownButtonAbort.Enabled = false;
            if (toolStripDropDownButtonAbort.Visible)
            {
                toolStripStatusLabel.Text = Resources.ExportStatusAborting;
            }
        }
        #endregion

        #region Customize Menu, Button Event Handlers
        //ToolTip表示判定：表示メニュー「ツールチップで詳細表示」
        private void toolStripMenuItemToolTip_CheckedChanged(object sender, EventArgs e)
        {
            // Turning tooltips off hides any current tip, and turning them on shows one for the
            // focused grid at once.
            this.SetToolTip();
        }
        #endregion

        #region Enum

        /// <summary>
        /// Processing disables most of the form and its close box; Idle enables them again.
        /// </summary>
        private enum DisplayState
        {
            Idle,
            Processing,
        }

        #region DgvClmnLog

        /// <summary>
        /// Each value is both the column position in logDataTable and in the grid, and the code
        /// indexes both with (int) casts, so the order here, in InitializeDataTable and in
        /// AddColumns must stay the same. The grid stops at Message; Interval exists only in the
        /// table.
        /// </summary>
        private enum DgvClmnLog
        {
            /// <summary>
            /// 順番
            /// </summary>
            Order = 0,
            /// <summary>
            /// データファイルのフルパス
            /// </summary>
            DataFilePath,
            /// <summary>
            /// データファイル名
            /// </summary>
            DataFileName,
            /// <summary>
            /// コマンド名
            /// </summary>
            Command,
            /// <summary>
            /// 対象FPC
            /// </summary>
            DestFpc,
            /// <summary>
            /// 処理
            /// </summary>
            Process,
            /// <summary>
            /// ステータス
            /// </summary>
            Status,
            /// <summary>
            /// 処理件数
            /// </summary>
            Record,
            /// <summary>
            /// エラー件数(明示照合内容通り)
            /// </summary>
            Check,
            /// <summary>
            /// 処理(適用)件数
            /// </summary>
            Apply,
            /// <summary>
            /// エラー件数
            /// </summary>
            Error,
            /// <summary>
            /// 実行時メッセージ
            /// </summary>
            Message,
            /// <summary>
            /// 処理時間
            /// </summary>
            Interval,

        }

        #endregion

        #region DgvClmnInputValueLog

        /// <summary>
        /// Column positions of inputValueLogDataTable and of dataGridViewInputValue, in the same
        /// order as the columns are added to both.
        /// </summary>
        private enum DgvClmnInputValueLog
        {
            /// <summary>
            ///Key
            /// </summary>
            IsKey = 0,
            /// <summary>
            /// 入力順
            /// </summary>
            ParamNo,
            /// <summary>
            /// 登録番号
            /// </summary>
            Name,
            /// <summary>
            /// 入力値
            /// </summary>
            InputValue,
            /// <summary>
            /// 結果値
            /// </summary>
            ResponseValue,
        }
        #endregion

        /// <summary>
        /// Hide collapses the panel and shows the vertical strip. UnLock shows the panel and keeps
        /// the strip, so the timer or Leave can hide it again. Lock shows the panel, hides the
        /// strip and checks both toggles.
        /// </summary>
        private enum CommandParameterVisibleState
        {
            Hide = 0,
            UnLock = 1,
            Lock = 2
        }

        #endregion

        #region Delegate

        /// <summary>
        /// Lets the timer callback re-enter HideUnlockCommandParameter on the UI thread through
        /// Invoke.
        /// </summary>
        private delegate void HideUnlockCommandParameterDelegate();

        #endregion

        #region Private Methods

        /// <summary>
        /// ログ表示用のデータテーブルを初期化する
        /// </summary>
        private void InitializeDataTable()
        {
            // Logs
            logDataTable = new DataTable();
            // Every log column is a string so that the formatted numbers from ProgressChanged can
            // be stored as they are.
            logDataTable.Columns.Add(DgvClmnLog.Order.ToString(), typeof(string));
            logDataTable.Columns.Add(DgvClmnLog.DataFilePath.ToString(), typeof(string));
            logDataTable.Columns.Add(DgvClmnLog.DataFileName.ToString(), typeof(string));
            logDataTable.Columns.Add(DgvClmnLog.Command.ToString(), typeof(string));
            logDataTable.Columns.Add(DgvClmnLog.DestFpc.ToString(), typeof(string));
            logDataTable.Columns.Add(DgvClmnLog.Process.ToString(), typeof(string));
            logDataTable.Columns.Add(DgvClmnLog.Status.ToString(), typeof(string));
            logDataTable.Columns.Add(DgvClmnLog.Record.ToString(), typeof(string));
            logDataTable.Columns.Add(DgvClmnLog.Check.ToString(), typeof(string));
            logDataTable.Columns.Add(DgvClmnLog.Apply.ToString(), typeof(string));
            logDataTable.Columns.Add(DgvClmnLog.Error.ToString(), typeof(string));
            logDataTable.Columns.Add(DgvClmnLog.Message.ToString(), typeof(string));
            logDataTable.Columns.Add(DgvClmnLog.Interval.ToString(), typeof(string));

            // Detail log
            inputValueLogDataTable = new DataTable();
            // ParamNo is an int column; the string that SetInputValueLogToDataTable assigns is
            // converted by the DataTable on assignment.
            inputValueLogDataTable.Columns.Add(DgvClmnInputValueLog.IsKey.ToString(), typeof(bool));
            inputValueLogDataTable.Columns.Add(DgvClmnInputValueLog.ParamNo.ToString(), typeof(int));
            inputValueLogDataTable.Columns.Add(DgvClmnInputValueLog.Name.ToString(), typeof(string));
            inputValueLogDataTable.Columns.Add(DgvClmnInputValueLog.InputValue.ToString(), typeof(string));
            inputValueLogDataTable.Columns.Add(DgvClmnInputValueLog.ResponseValue.ToString(), typeof(string));
        }

        /// <summary>
        /// Logsの表示色を取得する
        /// </summary>
        private Color getLogsForeColor(string statusString, bool isSelected)
        {
            // Each check is a substring test against localized status texts, so one status can set
            // more than one flag.
            BatchProcLogResult result = new BatchProcLogResult();

            if (this.isErrorStatus(statusString))
            {
                result.DetectError();
            }
            if (this.isWarningStatus(statusString))
            {
                result.DetectWarning();
            }
            // A status containing both a failure text and the aborted text sets both flags and
            // still comes out red, because GetForeColor checks errors first.
            if (statusString.Contains(Resources.Aborted))
            {
                result.DetectAbort();
            }

            return GetForeColor(result, isSelected);
        }

        /// <summary>
        /// 大域的な表示色を返す
        /// </summary>
        public static Color GetForeColor(BatchProcLogResult result, bool isSelected)
        {
            // Priority is error, then warning, then aborted, then the system text colour. Public
            // and static because it is also used for tree nodes from their stored results.
            if (result.HasError)
            {
                return isSelected ? Color.Pink : Color.Red;
            }

            if (result.HasWarning)
            {
                return isSelected ? Color.Gold : Color.DarkOrange;
            }

            if (result.HasAborted)
            {
                return isSelected ? Color.LightBlue : Color.Blue;
            }

            // With no flag set, the normal window text colours are used.
            return isSelected ? SystemColors.HighlightText : SystemColors.WindowText;
        }



        /// <summary>
        /// ログツリーを作成する
        /// </summary>
        private void MakeLogTree()
        {
            // The manager builds the nodes and hands them back through out, and they become the
            // whole top level of the tree.
            LogManager.MakeLogNodes(out logNodes);
            treeViewLog.Nodes.AddRange(logNodes);
            foreach (LogTreeViewNode node in treeViewLog.Nodes)
            {
                // Colours every level-1 log node below each top-level node.
                SetNodeForeColor(node);
            }
        }

        /// <summary>
        /// 表示状態を設定する
        /// </summary>
        private void SetDisplayState(DisplayState state)
        {
            // Sets displayState first, because the export and delete checks and IsBusy read the
            // state.
            displayState = state;

            switch (state)
            {
                case DisplayState.Idle:
                    this.fileToolStripMenuItem.Enabled = true;
                    this.viewToolStripMenuItem.Enabled = true;
                    this.refreshToolStripMenuItem.Enabled = true;
                    // Export and delete come back from the selection instead of simply being
                    // enabled.
                    this.SetExportLogState();
                    this.SetDeleteLogsState();
                    this.treeViewLog.Enabled = true;
                    // A grid whose table or rows are empty stays disabled, as the Clear methods
                    // left it.
                    if (logDataTable.Rows.Count > 0)
                    {
                        this.dataGridViewLogs.Enabled = true;
                    }
                    if (dataGridViewDetailLog.Rows.Count > 0)
                    {
                        this.dataGridViewDetailLog.Enabled = true;
                    }
                    if (inputValueLogDataTable.Rows.Count > 0)
                    {
                        this.dataGridViewInputValue.Enabled = true;
                    }
                    // Balances the SuspendLayout done in the Processing case.
                    this.dataGridViewLogs.ResumeLayout();
                    this.dataGridViewDetailLog.ResumeLayout();
                    this.dataGridViewInputValue.ResumeLayout();

                    this.toolStripDataFile.Enabled = true;
                    this.toolStripDetail.Enabled = true;
                    // Close可能
                    NativeMethods.NativeMethodWrapper.EnabledCloseMenu(Handle, true);
                    break;

                case DisplayState.Processing:
                    this.fileToolStripMenuItem.Enabled = false;
                    this.viewToolStripMenuItem.Enabled = false;
                    this.refreshToolStripMenuItem.Enabled = false;
                    this.toolStripButtonExportLog.Enabled = false;
                    this.toolStripButtonDeleteLogs.Enabled = false;
                    this.treeViewLog.Enabled = false;
                    // Layout is suspended while the grids are refilled and resumed when the state
                    // returns to Idle.
                    this.dataGridViewLogs.SuspendLayout();
                    this.dataGridViewDetailLog.SuspendLayout();
                    this.dataGridViewInputValue.SuspendLayout();
                    this.dataGridViewLogs.Enabled = false;
                    this.dataGridViewDetailLog.Enabled = false;
                    this.dataGridViewInputValue.Enabled = false;

                    this.toolStripDataFile.Enabled = false;
                    this.toolStripDetail.Enabled = false;
                    // Close不能
                    NativeMethods.NativeMethodWrapper.EnabledCloseMenu(Handle, false);
                    break;
            }
        }

        /// <summary>
        /// ログのエクスポート有効状態を設定する
        /// </summary>
        private void SetExportLogState()
        {
            // Export is enabled only when the tree has nodes and at least one is selected.
            // SetDeleteLogsState applies the same rule to delete.
            if (treeViewLog.Nodes.Count > 0)
            {
                if (treeViewLog.SelectedNodes.Count > 0)
                {
                    SetExportLogEnabled(true);
                }
                else
                {
                    SetExportLogEnabled(false);
                }
            }
            else
            {
                SetExportLogEnabled(false);
            }
        }

        /// <summary>
        /// ログの削除有効状態を設定する
        /// </summary>
        private void SetDeleteLogsState()
        {
            // Same rule as SetExportLogState, applied to the delete entries.
            if (treeViewLog.Nodes.Count > 0)
            {
                if (treeViewLog.SelectedNodes.Count > 0)
                {
                    SetDeleteEnabled(true);
                }
                else
                {
                    SetDeleteEnabled(false);
                }
            }
            else
            {
                SetDeleteEnabled(false);
            }
        }

        /// <summary>
        /// ログのエクスポート有効状態を設定する
        /// </summary>
        /// <param name="enabled">有効状態</param>
        private void SetExportLogEnabled(bool enabled)
        {
            // The File menu item, the tree's toolbar button and the context menu item always
            // change together.
            this.exportLogToolStripMenuItem.Enabled = enabled;
            toolStripButtonExportLog.Enabled = enabled;
            this.exportToolStripMenuItem.Enabled = enabled;
        }

        /// <summary>
        /// ログの削除有効状態を設定する
        /// </summary>
        /// <param name="enabled">有効状態</param>
        private void SetDeleteEnabled(bool enabled)
        {
            // The three delete entries always change together.
            this.deleteLogsToolStripMenuItem.Enabled = enabled;
            toolStripButtonDeleteLogs.Enabled = enabled;
            this.deleteToolStripMenuItem.Enabled = enabled;
        }

        /// <summary>
        /// コマンドパラメータ表示可否状態を変更する
        /// </summary>
        private void SetVisibleCommandParameter(CommandParameterVisibleState state)
        {
            // Setting Checked here raises the CheckedChanged handlers of both toggles, which call
            // back into this method with the same state; the repeated call changes nothing, so it
            // raises no further events.
            this.commandParameterVisibleState = state;

            switch(state)
            {
                // The panel is collapsed and only the vertical strip stays as a handle to open it
                // again.
                case CommandParameterVisibleState.Hide:
                    this.toolStripCommandParametersVertical.Visible = true;
                    this.splitContainerDetail.Panel2Collapsed = true;
                    this.cmdParamsToolStripMenuItem.Checked = false;
                    this.toolStripButton.Checked = false;
                    break;

                // The panel is shown but unchecked, so hovering or focusing the strip does not
                // turn the View menu check on.
                case CommandParameterVisibleState.UnLock:
                    this.toolStripCommandParametersVertical.Visible = true;
                    this.splitContainerDetail.Panel2Collapsed = false;
                    this.cmdParamsToolStripMenuItem.Checked = false;
                    this.toolStripButton.Checked = false;
                    break;

                // The strip is hidden because a locked panel is closed through the toggles, not
                // through the strip.
                case CommandParameterVisibleState.Lock:
                    this.toolStripCommandParametersVertical.Visible = false;
                    this.splitContainerDetail.Panel2Collapsed = false;
                    this.cmdParamsToolStripMenuItem.Checked = true;
                    this.toolStripButton.Checked = true;
                    break;
            }
        }

        /// <summary>
        /// ログのエクスポート処理を行う
        /// </summary>
        private void ExportLog()
        {
            // Each selected node gets its own save dialog. Cancelling skips only that node, and
            // the first failed export stops the remaining ones.
            if (treeViewLog.SelectedNodes.Count == 0)
            {
                return;
            }

            foreach (LogTreeViewNode node in treeViewLog.SelectedNodes)
            {
                // The default name is the parent's name, then the first 14 characters of the node
                // name with "_" inserted after the eighth, then ".zip". A parent "P" and a name
                // starting "aaaaaaaabbbbbb" give "P_aaaaaaaa_bbbbbb.zip". The node needs a parent
                // and a name of at least 14 characters.
                string dateTime = node.Name.Substring(0, 14);
                saveFileDialog.FileName = string.Format("{0}_{1}{2}",
                                                        node.Parent.Name, dateTime.Insert(8, "_"), ".zip");
                // The dialog remembers the last name, so FileName is set again for every node.
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    string errorMessage = string.Empty;
                    // On failure the manager fills errorMessage, which is shown as is.
                    if (!LogManager.ExportLog(node, saveFileDialog.FileName, out errorMessage))
                    {
                        MessageBox.Show(this, errorMessage, Properties.Resources.DialogTitleError,
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// ログを削除する
        /// </summary>
        private void DeleteLogs()
        {
            // Deletes all selected nodes after one confirmation whose default is No, then rebuilds
            // the tree and grids and picks a node near the deleted ones.
            if (treeViewLog.SelectedNodes.Count == 0)
            {
                return;
            }

            // The focused control is taken before the message box, which would otherwise be the
            // active window.
            Control currentActiveControl = GetActiveControl(this.ActiveControl);

            // 削除確認
            if (MessageBox.Show(this, Properties.Resources.MessageConfirmDeleteLogs, Properties.Resources.DialogTitleQuestion, 
                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
            {
                return;
            }

            // 削除処理
            List<LogTreeViewNode> selectedNodes = treeViewLog.SelectedNodes;
            string errorMessage = string.Empty;

            // A failed delete is reported, but the refresh below still runs so that the tree shows
            // what remains on disk.
            if (!LogManager.DeleteLogs(selectedNodes, out errorMessage))
            {
                MessageBox.Show(this, errorMessage, Properties.Resources.DialogTitleError, 
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // 更新する
            SetDisplayState(DisplayState.Processing);
            // Same refresh sequence as the Refresh menu item.
            RefreshLogTree();
            RefreshLogGrids();
            SetDisplayState(DisplayState.Idle);

            // 同じ日付直下のログノードを選択状態にする
            LogTreeViewNode firstNode = treeViewLog.SelectedNodes[0];
            // If the first selected node's parent still exists, the child at the same index is
            // selected, or the last child when fewer remain. For index 2 with two children left,
            // index 1 is selected.
            if (treeViewLog.Nodes.ContainsKey(firstNode.Parent.Name))
            {
                LogTreeViewNode parentNode = (LogTreeViewNode)firstNode.Parent;
                LogTreeViewNode currentParentNode = (LogTreeViewNode)treeViewLog.Nodes[parentNode.Name];
                if (currentParentNode.Nodes.Count > firstNode.Index)
                {
                    treeViewLog.SelectedNode = currentParentNode.Nodes[firstNode.Index];
                }
                else
                {
                    treeViewLog.SelectedNode 
                        = currentParentNode.Nodes[currentParentNode.Nodes.Count - 1];
                }
            }
            else if (treeViewLog.Nodes.Count > 0)
            {
                // When the parent is gone, the first top-level node is selected.
                treeViewLog.SelectedNode = treeViewLog.Nodes[0];
            }
            // Focus goes back to where it was before the confirmation.
            currentActiveControl.Focus();
        }

        /// <summary>
        /// ログツリーを更新する
        /// </summary>
        private void RefreshLogTree()
        {
            // The old array is kept because Clear detaches its nodes but they still report whether
            // they were expanded.
            LogTreeViewNode[] previousLogNodes = logNodes;

            // Clearing first avoids adding the new nodes beside the old ones.
            treeViewLog.Nodes.Clear();
            MakeLogTree();

            // 詳細ログを作成する前に展開情報を復元する
            foreach (LogTreeViewNode node in logNodes)
            {
                foreach (LogTreeViewNode previousNode in previousLogNodes)
                {
                    // Matching is by node name, so a node that kept its name keeps its expanded
                    // state.
                    if (node.Name == previousNode.Name && previousNode.IsExpanded)
                    {
                        node.Expand();
                    }
                }
            }

            // ステータス更新対象を参照した後の最新状態に更新する
            if (currentNode != null)
            {
                // The current log is looked up under every top-level node, so it is found again
                // even if its parent's position changed.
                foreach (TreeNode node in treeViewLog.Nodes)
                {
                    if (node.Nodes.ContainsKey(currentNode.Name))
                    {
                        currentNode = (LogTreeViewNode)node.Nodes[currentNode.Name];
                        SetCurrentNodeBackColor();
                        return;
                    }
                }
                // No match means the current log was deleted, and RefreshLogGrids then shows
                // nothing.
                currentNode = null;
            }
        }

        /// <summary>
        /// ロググリッドを更新する
        /// </summary>
        private void RefreshLogGrids()
        {
            // 一旦表示をクリアする
            ClearAllLogs();

            // The same log is read again, and its detail is read for the same row position when a
            // detail was open.
            if (currentNode != null)
            {
                // Readlogを更新
                ReadLogs();

                // currentLogOrder is not reset here, so the detail of row currentLogOrder - 1 is
                // reread and highlighted again.
                if (currentLogOrder > 0)
                {
                    // 詳細ログを更新する
                    ChangeCurrentLogBackColor(currentLogOrder - 1);
                    ReadDetailLog();
                }
            }
        }

        /// <summary>
        /// 現在ノードの背景色を設定する
        /// </summary>
        private void SetCurrentNodeBackColor()
        {
            // Resets the background of the descendants of every top-level node, then paints the
            // current log Aqua. Top-level nodes themselves are not reset.
            foreach (TreeNode node in treeViewLog.Nodes)
            {
                ClearNodeBackColor((LogTreeViewNode)node);
            }
            // currentNode must be non-null when this is called.
            currentNode.BackColor = Color.Aqua;
        }

        /// <summary>
        /// ノードの背景色をクリアする
        /// </summary>
        /// <param name="parentNode">親ノード</param>
        private void ClearNodeBackColor(LogTreeViewNode parentNode)
        {
            // Recursion covers every depth below the given node.
            foreach (TreeNode node in parentNode.Nodes)
            {
                node.BackColor = SystemColors.Window;
                ClearNodeBackColor((LogTreeViewNode)node);
            }
        }

        /// <summary>
        /// カレントログの背景色を変更する
        /// </summary>
        /// <param name="rowIndex">対象行</param>
        private void ChangeCurrentLogBackColor(int rowIndex)
        {
            // An empty grid is left alone; otherwise rowIndex must be a valid row.
            if (dataGridViewLogs.Rows.Count <= 0)
            {
                return;
            }

            // Only backgrounds are reset; the status foreground colours from RowsAdded stay.
            foreach (DataGridViewRow row in dataGridViewLogs.Rows)
            {
                foreach (DataGridViewCell cell in row.Cells)
                {
                    cell.Style.BackColor = SystemColors.Window;
                }
            }

            // The row whose detail is shown is painted Aqua.
            foreach (DataGridViewCell cell in dataGridViewLogs.Rows[rowIndex].Cells)
            {
                cell.Style.BackColor = Color.Aqua;
            }
        }

        /// <summary>
        /// ノードの文字色を設定する
        /// </summary>
        /// <param name="parentNode">親ノード</param>
        private void SetNodeForeColor(LogTreeViewNode parentNode)
        {
            // Only level-1 nodes get status colours from their stored result; nodes at other
            // levels keep their default colour, but the recursion still visits their children.
            foreach (TreeNode node in parentNode.Nodes)
            {
                LogTreeViewNode logNode = (LogTreeViewNode)node;
                // Level is the node's depth in the tree, so this test is the same whatever node
                // the call started from.
                if (node.Level == 1)
                {
                    logNode.ForeColor = GetForeColor(logNode.Tag.Result, false);
                    logNode.SelectionForeColor = GetForeColor(logNode.Tag.Result, true);
                }
                SetNodeForeColor(logNode);
            }
        }

        /// <summary>
        /// すべてのログの表示をクリアする
        /// </summary>
        private void ClearAllLogs()
        {
            // Clears the log rows, the detail rows and the parameter rows together, so no grid is
            // left showing data from another log.
            ClearLogs();
            ClearDetailLog();
            ClearInputValueLog();
        }

        /// <summary>
        /// ログの表示をクリアする
        /// </summary>
        private void ClearLogs()
        {
            // Emptying the table also empties the bound grid.
            logDataTable.Rows.Clear();
            dataGridViewLogs.Enabled = false;
            // A filter left on the grid would otherwise also apply to the next log.
            DataGridViewAutoFilter.DataGridViewAutoFilterColumnHeaderCell.RemoveFilter(dataGridViewLogs);
        }

        /// <summary>
        /// ログ詳細の表示をクリアする
        /// </summary>
        private void ClearDetailLog()
        {
            // Rows are cleared on the grid itself because it is not bound to a table.
            dataGridViewDetailLog.Rows.Clear();
            dataGridViewDetailLog.Enabled = false;
            // ファイル読み込みのロックを解放する
            dataGridViewDetailLog.DisposeLogReader();
            // The detail filter is dropped so the next detail file starts unfiltered.
            dataGridViewDetailLog.RemoveFilter();
        }

        /// <summary>
        /// ログ入力値の表示をクリアする
        /// </summary>
        private void ClearInputValueLog()
        {
            // The table is emptied and the grid disabled until a detail selection fills it again.
            inputValueLogDataTable.Rows.Clear();
            dataGridViewInputValue.Enabled = false;
        }

        /// <summary>
        /// フォーム設定を読み込む
        /// </summary>
        private void SetLastFormSetting()
        {
            // 初期状態（指定してない時）
            Properties.Settings.Default.Reload();

            //infutValueToolStripMenuItem用のチェックボックスの状態
            cmdParamsToolStripMenuItem.Checked = Properties.Settings.Default.BPLogInputValueVisible;
            //toolStripMenuItemToolTip用のチェックボックスの状態
            toolStripMenuItemToolTip.Checked = Properties.Settings.Default.BPLogShowToolTip;
            
        }

        /// <summary>
        /// フォーム設定を保存する
        /// </summary>
        private void SaveFormSettings()
        {
            //終了状態記録
            Properties.Settings.Default.BPLogInputValueVisible = cmdParamsToolStripMenuItem.Checked;
            // Written on close and read back when the form is next shown.
            Properties.Settings.Default.BPLogShowToolTip = toolStripMenuItemToolTip.Checked;

            // アプリケーション設定 保存
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// アクティブコントロールを取得する
        /// </summary>
        /// <remarks>ContainerControl なコントロールのみ</remarks>
        private Control GetActiveControl(Control top)
        {
            // Descends through nested containers to the innermost active control. For the form,
            // then a SplitContainer, then a grid inside it, the grid is returned.
            Control activeControl = top;

            // Only ContainerControl exposes ActiveControl, so the descent stops at the first
            // control that is not one.
            if (top is ContainerControl)
            {
                ContainerControl container = (ContainerControl)top;
                activeControl = GetActiveControl(container.ActiveControl);
            }

            // A container with no active control returns the container itself, so the result is
            // never null when top is not null.
            return activeControl ?? top;
        }

        /// <summary>
        /// ロググリッドのカラムを作成する
        /// </summary>
        private void AddColumns()
        {
            //ログ一覧列定義
            this.dataGridViewLogs.Columns.Add(DgvClmnLog.Order.ToString(), Properties.Resources.LogClmnOrder);
            this.dataGridViewLogs.Columns.Add(DgvClmnLog.DataFilePath.ToString(), Properties.Resources.LogClmnDataFilePath);
            this.dataGridViewLogs.Columns.Add(DgvClmnLog.DataFileName.ToString(), Properties.Resources.LogClmnDataFileName);
            this.dataGridViewLogs.Columns.Add(DgvClmnLog.Command.ToString(), Properties.Resources.LogClmnCommand);
            this.dataGridViewLogs.Columns.Add(DgvClmnLog.DestFpc.ToString(), Properties.Resources.LogClmnDestFpc);
            this.dataGridViewLogs.Columns.Add(DgvClmnLog.Process.ToString(), Properties.Resources.LogClmnProcess);
            this.dataGridViewLogs.Columns.Add(DgvClmnLog.Status.ToString(), Properties.Resources.LogClmnStatus);
            this.dataGridViewLogs.Columns.Add(DgvClmnLog.Record.ToString(), Properties.Resources.LogClmnRecord);
            this.dataGridViewLogs.Columns.Add(DgvClmnLog.Check.ToString(), Properties.Resources.LogClmnCheck);
            this.dataGridViewLogs.Columns.Add(DgvClmnLog.Apply.ToString(), Properties.Resources.LogClmnApply);
            this.dataGridViewLogs.Columns.Add(DgvClmnLog.Error.ToString(), Properties.Resources.LogClmnError);
            // Message is the last grid column; no grid column is added for Interval, so casts from
            // DgvClmnLog address grid columns only from Order to Message.
            this.dataGridViewLogs.Columns.Add(DgvClmnLog.Message.ToString(), Properties.Resources.LogClmnMessage);

            // Header tooltips are set on the four count columns.
            this.dataGridViewLogs.Columns[(int)DgvClmnLog.Record].ToolTipText
                = Properties.Resources.LogClmnToolTipRecord;
            this.dataGridViewLogs.Columns[(int)DgvClmnLog.Check].ToolTipText
                = Properties.Resources.LogClmnToolTipCheck;
            this.dataGridViewLogs.Columns[(int)DgvClmnLog.Apply].ToolTipText
                = Properties.Resources.LogClmnToolTipApply;
            this.dataGridViewLogs.Columns[(int)DgvClmnLog.Error].ToolTipText
                = Properties.Resources.LogClmnToolTipError;

            // DataPropertyName ties each grid column to the table column of the same enum name,
            // which is what the rebinding at Load relies on.
            this.dataGridViewLogs.Columns[(int)DgvClmnLog.Order].DataPropertyName = DgvClmnLog.Order.ToString();
            this.dataGridViewLogs.Columns[(int)DgvClmnLog.DataFilePath].DataPropertyName
                = DgvClmnLog.DataFilePath.ToString();
            this.dataGridViewLogs.Columns[(int)DgvClmnLog.DataFileName].DataPropertyName
                = DgvClmnLog.DataFileName.ToString();
            this.dataGridViewLogs.Columns[(int)DgvClmnLog.Command].DataPropertyName = DgvClmnLog.Command.ToString();
            this.dataGridViewLogs.Columns[(int)DgvClmnLog.DestFpc].DataPropertyName = DgvClmnLog.DestFpc.ToString();
            this.dataGridViewLogs.Columns[(int)DgvClmnLog.Process].DataPropertyName = DgvClmnLog.Process.ToString();
            this.dataGridViewLogs.Columns[(int)DgvClmnLog.Status].DataPropertyName = DgvClmnLog.Status.ToString();
            this.dataGridViewLogs.Columns[(int)DgvClmnLog.Record].DataPropertyName = DgvClmnLog.Record.ToString();
            this.dataGridViewLogs.Columns[(int)DgvClmnLog.Check].DataPropertyName = DgvClmnLog.Check.ToString();
            this.dataGridViewLogs.Columns[(int)DgvClmnLog.Apply].DataPropertyName = DgvClmnLog.Apply.ToString();
            this.dataGridViewLogs.Columns[(int)DgvClmnLog.Error].DataPropertyName = DgvClmnLog.Error.ToString();
            this.dataGridViewLogs.Columns[(int)DgvClmnLog.Message].DataPropertyName
                = DgvClmnLog.Message.ToString();

            // フィルタした列ヘッダーを描画する最低限の幅を必要とするように独自のヘッダーセルを使う
            this.dataGridViewLogs.Columns[(int)DgvClmnLog.DestFpc].HeaderCell 
                = new DataGridViewAutoFilter.DataGridViewAutoFilterColumnHeaderCell(
                    this.dataGridViewLogs.Columns[(int)DgvClmnLog.DestFpc].HeaderCell);
            // Process and Status get the same filter header as DestFpc.
            this.dataGridViewLogs.Columns[(int)DgvClmnLog.Process].HeaderCell 
                = new DataGridViewAutoFilter.DataGridViewAutoFilterColumnHeaderCell(
                    this.dataGridViewLogs.Columns[(int)DgvClmnLog.Process].HeaderCell);
            this.dataGridViewLogs.Columns[(int)DgvClmnLog.Status].HeaderCell 
                = new DataGridViewAutoFilter.DataGridViewAutoFilterColumnHeaderCell(
                    this.dataGridViewLogs.Columns[(int)DgvClmnLog.Status].HeaderCell);
            
            // Widths are chosen by the manager's culture string, and only "jp" picks the first
            // set.
            bool isJapanCulture = (LogManager.CurrentCulture == "jp");
            
            // All log columns are unsortable with unwrapped headers.
            foreach (DataGridViewColumn dgvClmn in this.dataGridViewLogs.Columns)
            {
                dgvClmn.SortMode = DataGridViewColumnSortMode.NotSortable;
                dgvClmn.HeaderCell.Style.WrapMode = DataGridViewTriState.False;                      
            }                        

            //カラムのデフォルト幅設定 
            if ( isJapanCulture )
            {
                // Widths for the "jp" culture, in pixels.
                this.dataGridViewLogs.Columns[(int)DgvClmnLog.Order].Width = 40;
                this.dataGridViewLogs.Columns[(int)DgvClmnLog.DataFilePath].Width = 95;
                this.dataGridViewLogs.Columns[(int)DgvClmnLog.DataFileName].Width = 90;
                this.dataGridViewLogs.Columns[(int)DgvClmnLog.Command].Width = 50;
                this.dataGridViewLogs.Columns[(int)DgvClmnLog.DestFpc].Width = 75;
                this.dataGridViewLogs.Columns[(int)DgvClmnLog.Process].Width = 65;
                this.dataGridViewLogs.Columns[(int)DgvClmnLog.Status].Width = 110;
                this.dataGridViewLogs.Columns[(int)DgvClmnLog.Record].Width = 50;
                this.dataGridViewLogs.Columns[(int)DgvClmnLog.Check].Width = 50;
                
                this.dataGridViewLogs.Columns[(int)DgvClmnLog.Apply].Width = 50;
                this.dataGridViewLogs.Columns[(int)DgvClmnLog.Error].Width = 50;

                this.dataGridViewLogs.Columns[(int)DgvClmnLog.Message].Width = 65;

            }
            else
            {
                // Widths for every other culture.
                this.dataGridViewLogs.Columns[(int)DgvClmnLog.Order].Width = 45;
                this.dataGridViewLogs.Columns[(int)DgvClmnLog.DataFilePath].Width = 90;
                this.dataGridViewLogs.Columns[(int)DgvClmnLog.DataFileName].Width = 90;
                this.dataGridViewLogs.Columns[(int)DgvClmnLog.Command].Width = 60;
                this.dataGridViewLogs.Columns[(int)DgvClmnLog.DestFpc].Width = 70;
                this.dataGridViewLogs.Columns[(int)DgvClmnLog.Process].Width = 65;
                this.dataGridViewLogs.Columns[(int)DgvClmnLog.Status].Width = 130;
                this.dataGridViewLogs.Columns[(int)DgvClmnLog.Record].Width = 50;
                this.dataGridViewLogs.Columns[(int)DgvClmnLog.Check].Width = 50;
                
                this.dataGridViewLogs.Columns[(int)DgvClmnLog.Apply].Width = 50;
                this.dataGridViewLogs.Columns[(int)DgvClmnLog.Error].Width = 50;

                this.dataGridViewLogs.Columns[(int)DgvClmnLog.Message].Width = 55;
            }
            
            // Order, DestFpc and the four count columns hold numbers and are right-aligned.
            this.dataGridViewLogs.Columns[(int)DgvClmnLog.Order].DefaultCellStyle.Alignment
                = DataGridViewContentAlignment.MiddleRight;
            this.dataGridViewLogs.Columns[(int)DgvClmnLog.DestFpc].DefaultCellStyle.Alignment
                = DataGridViewContentAlignment.MiddleRight;
            this.dataGridViewLogs.Columns[(int)DgvClmnLog.Record].DefaultCellStyle.Alignment
                = DataGridViewContentAlignment.MiddleRight;
            this.dataGridViewLogs.Columns[(int)DgvClmnLog.Check].DefaultCellStyle.Alignment
                = DataGridViewContentAlignment.MiddleRight;
            this.dataGridViewLogs.Columns[(int)DgvClmnLog.Apply].DefaultCellStyle.Alignment
                = DataGridViewContentAlignment.MiddleRight;
            this.dataGridViewLogs.Columns[(int)DgvClmnLog.Error].DefaultCellStyle.Alignment
                = DataGridViewContentAlignment.MiddleRight;


            //明細ログのカラム作成
            this.dataGridViewDetailLog.AddColumns();
            // Every filterable header of the detail grid reports filter changes to
            // dataGridViewDetailLog_UpdateFilter.
            foreach( DataGridViewColumn column in this.dataGridViewDetailLog.Columns )
            {
                if( column.HeaderCell is DataGridViewVirtualMode.DataGridViewVirtualModeAutoFilterColumnHeaderCell )
                {
                    ((DataGridViewVirtualMode.DataGridViewVirtualModeAutoFilterColumnHeaderCell)column.HeaderCell)
                    .UpdateFilter += new EventHandler(dataGridViewDetailLog_UpdateFilter);
                }
            }
            

            //入力値一覧列定義
            this.dataGridViewInputValue.Columns.Add(DgvClmnInputValueLog.IsKey.ToString(),
                DgvClmnInputValueLog.IsKey.ToString());
            // Columns are added in DgvClmnInputValueLog order so that index casts match the table.
            this.dataGridViewInputValue.Columns.Add(DgvClmnInputValueLog.ParamNo.ToString(),
                Properties.Resources.LogInputValueClmnParamNo);
            this.dataGridViewInputValue.Columns.Add(DgvClmnInputValueLog.Name.ToString(),
                Properties.Resources.LogInputValueClmnName);
            this.dataGridViewInputValue.Columns.Add(DgvClmnInputValueLog.InputValue.ToString(),
                Properties.Resources.LogInputValueClmnInputValue);
            this.dataGridViewInputValue.Columns.Add(DgvClmnInputValueLog.ResponseValue.ToString(),
                Properties.Resources.LogInputValueClmnResultValue);

            //カラムのデータプロパティ設定
            this.dataGridViewInputValue.Columns[(int)DgvClmnInputValueLog.IsKey].Visible = false;
            // IsKey is bound but hidden.
            this.dataGridViewInputValue.Columns[(int)DgvClmnInputValueLog.IsKey].DataPropertyName
                 = DgvClmnInputValueLog.IsKey.ToString();
            this.dataGridViewInputValue.Columns[(int)DgvClmnInputValueLog.ParamNo].DataPropertyName 
                = DgvClmnInputValueLog.ParamNo.ToString();
            this.dataGridViewInputValue.Columns[(int)DgvClmnInputValueLog.Name].DataPropertyName 
                = DgvClmnInputValueLog.Name.ToString();
            this.dataGridViewInputValue.Columns[(int)DgvClmnInputValueLog.InputValue].DataPropertyName
                = DgvClmnInputValueLog.InputValue.ToString();
            this.dataGridViewInputValue.Columns[(int)DgvClmnInputValueLog.ResponseValue].DataPropertyName
                = DgvClmnInputValueLog.ResponseValue.ToString();
            
            foreach (DataGridViewColumn dgvClmn in this.dataGridViewInputValue.Columns)
            {
                dgvClmn.SortMode = DataGridViewColumnSortMode.NotSortable;
                dgvClmn.HeaderCell.Style.WrapMode = DataGridViewTriState.False;                      
            }                        

            //カラムのデフォルト幅設定 
            if ( isJapanCulture )
            {

                // The hidden IsKey column takes its minimum width in both cultures.
                this.dataGridViewInputValue.Columns[(int)DgvClmnInputValueLog.IsKey].Width = this.dataGridViewInputValue.Columns[(int)DgvClmnInputValueLog.IsKey].MinimumWidth;
                this.dataGridViewInputValue.Columns[(int)DgvClmnInputValueLog.ParamNo].Width = 40;
                this.dataGridViewInputValue.Columns[(int)DgvClmnInputValueLog.Name].Width = 40;
                
                this.dataGridViewInputValue.Columns[(int)DgvClmnInputValueLog.InputValue].Width = 60;
                this.dataGridViewInputValue.Columns[(int)DgvClmnInputValueLog.ResponseValue].Width = 60;
                
            } else
            {
                this.dataGridViewInputValue.Columns[(int)DgvClmnInputValueLog.IsKey].Width = this.dataGridViewInputValue.Columns[(int)DgvClmnInputValueLog.IsKey].MinimumWidth;
                this.dataGridViewInputValue.Columns[(int)DgvClmnInputValueLog.ParamNo].Width = 40;
                this.dataGridViewInputValue.Columns[(int)DgvClmnInputValueLog.Name].Width = 40;
                
                this.dataGridViewInputValue.Columns[(int)DgvClmnInputValueLog.InputValue].Width = 75;
                this.dataGridViewInputValue.Columns[(int)DgvClmnInputValueLog.ResponseValue].Width = 75;
            }
            
            // Only the parameter number is right-aligned.
            this.dataGridViewInputValue.Columns[(int)DgvClmnInputValueLog.ParamNo].DefaultCellStyle.Alignment 
                = DataGridViewContentAlignment.MiddleRight;
        }

        /// <summary>
        /// ロググリッドのカラムを調整する
        /// </summary>
        /// <param name="dgv">データグリッドビュー</param>
        /// <param name="columnIndex">カラムインデックス</param>
        /// <remarks>
        /// オートフィルタを含む場合は、ヘッダーに表示されるフィルタ付き表示幅の最小値に広げます。
        /// </remarks>
        private void ResizeDgvLogColumn(DataGridView dgv, int columnIndex)
        {
            // AllCells sizing first, then the header's filter width as a floor. If cells need 60
            // and the header needs 75, the column ends at 75.
            dgv.AutoResizeColumn(columnIndex, DataGridViewAutoSizeColumnMode.AllCells);
            if (dgv.Columns[columnIndex].HeaderCell 
                is DataGridViewAutoFilter.DataGridViewAutoFilterColumnHeaderCell)
            {
                // Only auto-filter headers have a required width; other columns keep their
                // auto-sized width.
                if (dgv.Columns[columnIndex].Width
                    < ((DataGridViewAutoFilter.DataGridViewAutoFilterColumnHeaderCell)dgv.Columns[columnIndex].HeaderCell).GetNeedWidth(dgv))
                {
                    dgv.Columns[columnIndex].Width 
                        = ((DataGridViewAutoFilter.DataGridViewAutoFilterColumnHeaderCell)dgv.Columns[columnIndex].HeaderCell).GetNeedWidth(dgv);
                }
            }
        }

        /// <summary>
        /// ログを読み込んで表示する
        /// </summary>
        private void ReadLogs(LogTreeViewNode node)
        {
            // Opening a log clears all three grids and forgets the open detail row before reading.
            SetDisplayState(DisplayState.Processing);

            ClearAllLogs();
            // Zero tells RefreshLogGrids that no detail row is open.
            currentLogOrder = 0;
            currentNode = node;
            // The new current node is painted Aqua and every other node below the top level is
            // reset.
            SetCurrentNodeBackColor();

            //パスデータファイル一括出力
            this.toolStripButtonCollectivelyExportListupData.Visible = false;
            // The collective export and report entries are hidden until the new log's files are
            // checked.
            this.toolStripMenuItemCollectivelyExportListupData.Visible = false;
            //ファイルメニュー
            this.toolStripMenuItemOpenListupReport.Visible = false;
            //諸元表レポート閲覧ボタンを非表示
            this.toolStripButtonOpenListupReport.Visible = false;
            //セパレータを非表示
            this.toolStripSeparator3.Visible = false;

            // The shared reader uses currentNode, which is set just above.
            ReadLogs();

            SetDisplayState(DisplayState.Idle);

            // Focus moves to the log grid so that Enter can open a row's detail at once.
            this.dataGridViewLogs.Focus();
        }

        /// <summary>
        /// ログを読み込んで表示する
        /// </summary>
        private void ReadLogs()
        {
            // A read already in progress is not started again.
            if (backgroundWorkerReadLogs.IsBusy)
            {
                return;
            }

            // Any mutex held for a previous log is released before the one for this log is taken.
            LogManager.ReleaseShowLogMutex();
        
            // The date folder is the name of the directory that contains the log file.
            FileInfo fileInfo = new FileInfo(currentNode.Tag.FilePath);
            string dateFolderName = fileInfo.Directory.Name;
            // The work directory is found from the file's directory and its name without
            // extension, and its last path segment is used as the log name.
            String readLogWorkDir = LogManager.GetReadLogWorkDir(fileInfo.DirectoryName, Path.GetFileNameWithoutExtension(fileInfo.Name));

            DirectoryInfo readLogWorkDirInfo = new DirectoryInfo(readLogWorkDir);
            String logName = readLogWorkDirInfo.Name;

            // Takes the show-log mutex for this date folder and log name.
            LogManager.WaitShowLogMutex(dateFolderName, logName);

            this.toolStripStatusLabel.Text = Resources.StatusReading;

            // 再描画する
            this.statusStrip.Refresh();

            DoWorkArgs args = new DoWorkArgs(readLogWorkDir);
            // The work directory goes to DoWork through DoWorkArgs.Data.
            this.backgroundWorkerReadLogs.RunWorkerAsync(args);
            bool working = true;
            // DoEvents lets ProgressChanged add rows and lets the completion callback run; IsBusy
            // turns false only inside that callback.
            while (working)
            {
                working = this.backgroundWorkerReadLogs.IsBusy;
                System.Threading.Thread.Sleep(1);
                Application.DoEvents();
            }

            //パスデータファイル閲覧ボタンを表示または非表示
            System.IO.FileInfo[] listupCommandDataFileList = readLogWorkDirInfo.GetFiles("*.pld");
            // The entries show only when the work directory holds at least one .pld file after the
            // read.
            bool visible = (listupCommandDataFileList.Length > 0);
            this.toolStripButtonCollectivelyExportListupData.Visible = visible;
            this.toolStripMenuItemCollectivelyExportListupData.Visible = visible;
            // The file array is kept in Tag for CollectivelyExportListupDataFile.
            this.toolStripButtonCollectivelyExportListupData.Tag = listupCommandDataFileList;
        }

        /// <summary>
        /// ステータスがエラーか確認する
        /// </summary>
        private bool isErrorStatus(string status)
        {
            // Error is a substring match on either the localized failure text or the
            // error-detected text.
            return status.Contains(Resources.Failed) ||
                status.Contains(Resources.ErrorDetected);
        }

        /// <summary>
        /// ステータスが警告か確認する
        /// </summary>
        private bool isWarningStatus(string status)
        {
            // Warning is a substring match on any of three localized texts.
            return status.Contains(Resources.WarningDetected) ||
                status.Contains(Resources.AbnormallyDataWasDetectedAbbr) || 
                status.Contains(Resources.InvalidDataWasDetectedAbbr);
        }

        /// <summary>
        /// 明細ログを読み込んで表示する
        /// </summary>
        private void ReadDetailLog(DataGridViewRow currentRow)
        {
            // The form stays in Processing for the whole read, then the detail grid takes focus.
            SetDisplayState(DisplayState.Processing);
            // Index is 0-based and currentLogOrder is 1-based, so row 0 gives order 1 and binding
            // index 0.
            this.currentLogOrder = currentRow.Index + 1;
            ChangeCurrentLogBackColor(currentLogOrder - 1);
            ReadDetailLog();
            SetDisplayState(DisplayState.Idle);

            this.dataGridViewDetailLog.Focus();
        }

        /// <summary>
        /// 明細ログを読み込んで表示する
        /// </summary>
        private void ReadDetailLog()
        {
            // A detail read already in progress is not started again.
            if (backgroundWorkerReadDetailLog.IsBusy)
            {
                return;
            }

            // The old detail and its parameters are cleared before the new file is opened.
            ClearDetailLog();
            ClearInputValueLog();

            this.toolStripStatusLabel.Text = Resources.StatusReading;

            // 再描画
            this.statusStrip.Refresh();

            // Takes the grid's row at order minus 1, through the binding source, so that a filter or
            // sort is followed. The detail path is built from the work
            // directory, that row's Order text and its command.
            object[] items = ((DataRowView)bindingSourceLog[currentLogOrder - 1]).Row.ItemArray;
            // The Order value is the text stored in the table, the same text that
            // dataGridViewDetailLog_SelectionChanged uses for the report name.
            string rowNo = items.GetValue((int)DgvClmnLog.Order).ToString();
            string command = items.GetValue((int)DgvClmnLog.Command).ToString();
            // The manager builds the detail path from the work directory, the row number text and
            // the command.
            string filePath 
                = BatchProcessLogManager.GetDetailLogPath(LogManager.ReadLogWarkDir, rowNo, command);
            // ファイルが存在する場合のみ読み込む
            if (File.Exists(filePath))
            {
                // A missing detail file leaves the grid empty with no message.
                this.dataGridViewDetailLog.SetFilePath(rowNo,filePath);
                try
                {
                    // The first records are read on the UI thread and the rest on the worker. A
                    // FileNotFoundException from either call is caught below; a failure inside the
                    // worker is reported by its completion handler.
                    dataGridViewDetailLog.DoInitialReading();
                    backgroundWorkerReadDetailLog.RunWorkerAsync();
                    bool working = true;
                    while (working)
                    {
                        working = this.backgroundWorkerReadDetailLog.IsBusy;
                        System.Threading.Thread.Sleep(1);
                        Application.DoEvents();
                    }
                }
                catch (FileNotFoundException)
                {
                    // ファイルが開けないなら「読み込みに失敗しました。」のメッセージを出力する
                    MessageBox.Show(this, Resources.MessageFailedReadLog, Resources.DialogTitleError,
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

            }
            // The reading status is cleared whether or not a file was found.
            this.toolStripStatusLabel.Text = string.Empty;
        }

        /// <summary>
        /// 入力値一覧にセットする
        /// </summary>
        private void SetInputValueLogToDataTable()
        {
            // The table is cleared before anything is checked, so with no selected detail row the
            // parameter grid ends empty.
            ClearInputValueLog();
            if (this.dataGridViewDetailLog.SelectedRows.Count == 0)
            {
                return;
            }
            this.dataGridViewInputValue.SuspendLayout();
            // Column 8 of a detail row holds the BatchProcLogParam array for that row.
            BatchProcessLogManager.BatchProcLogParam[] values
                = (BatchProcessLogManager.BatchProcLogParam[])this.dataGridViewDetailLog.SelectedRows[0].Cells[8].Value;

            // Numbers are assigned in array order from 1, so three parameters get 1, 2 and 3. The
            // detail grid's Enter jump relies on this numbering.
            int paramNo = 0;
            foreach (BatchProcessLogManager.BatchProcLogParam value in values)
            {
                paramNo++;
                DataRow dr = inputValueLogDataTable.NewRow();
                dr[DgvClmnInputValueLog.IsKey.ToString()] = value.IsKey;
                dr[DgvClmnInputValueLog.ParamNo.ToString()] = paramNo.ToString();
                dr[DgvClmnInputValueLog.Name.ToString()] = value.Name;
                dr[DgvClmnInputValueLog.InputValue.ToString()] = value.InputValue;
                dr[DgvClmnInputValueLog.ResponseValue.ToString()] = value.ResponseValue;
                inputValueLogDataTable.Rows.Add(dr);
            }
            // The grid is enabled only if at least one parameter was added; otherwise it stays
            // disabled from the clear above.
            if (inputValueLogDataTable.Rows.Count > 0)
            {
                this.dataGridViewInputValue.Enabled = true;
            }
            this.dataGridViewInputValue.ResumeLayout();
        }

        /// <summary>
        /// 入力値一覧行の背景色と文字色を設定する
        /// </summary>
        private void SetInputValueRowColor()
        {
            // Nothing is coloured when there are no parameter rows or no selected detail row.
            if (this.dataGridViewInputValue.Rows.Count == 0 || 
                this.dataGridViewDetailLog.SelectedRows.Count == 0)
            {
                return;
            }

            // 行オブジェクトを初期化する
            foreach (DataGridViewRow row in this.dataGridViewInputValue.Rows)
            {
                // Tag and colours are reset on every row because the table was refilled for the
                // new selection.
                row.Tag = null;
                foreach (DataGridViewCell cell in row.Cells)
                {
                    cell.Style.BackColor = SystemColors.Window;
                    cell.Style.ForeColor = SystemColors.ControlText;
                    cell.Style.SelectionForeColor = SystemColors.HighlightText;
                }
            }

            // エラーがあれば参照対象セルの文字色を変更する
            DataGridViewRow selectedDetailRow = this.dataGridViewDetailLog.SelectedRows[0];
            // Column 5 is the one-based parameter number the detail row refers to; with no number
            // no row is marked.
            object item = selectedDetailRow.Cells[5].Value;
            int num;
            if (item == null || !int.TryParse(item.ToString(), out num))
            {
                return;
            }

            // The referenced row (number 2 gives index 1) turns red, which
            // ShowToolTipOnDataGridViewInputValue reads to choose a warning icon.
            foreach (DataGridViewCell cell in this.dataGridViewInputValue.Rows[num - 1].Cells)
            {
                cell.Style.ForeColor = Color.Red;
                cell.Style.SelectionForeColor = Color.Pink;
            }
            // The detail message from column 7 goes into the row's Tag, and the input-value
            // tooltip appends it.
            this.dataGridViewInputValue.Rows[num - 1].Tag
                = selectedDetailRow.Cells[7].Value.ToString();
        }

        /// <summary>
        /// 処理結果が正常終了か判定する
        /// </summary>
        /// <param name="result">処理結果</param>
        public static bool StartsWithNormalEnd(string result)
        {
            // A result counts as normal when it starts with the localized normal-end text.
            return result.StartsWith(Resources.DataStatusNormalEnd);
        }

        /// <summary>
        /// コマンドパラメータ表示用タイマのコールバック
        /// </summary>
        private void CommandParameterTimerCallbackDelegate(object state)
        {
            // Runs on a thread-pool thread, which is why HideUnlockCommandParameter marshals
            // itself to the UI thread.
            HideUnlockCommandParameter();
        }

        /// <summary>
        /// マウスカーソルがコマンドパラメータ一覧の外にあれば、ロックされていないコマンドパラメータ一覧を隠す
        /// </summary>
        private void HideUnlockCommandParameter()
        {
            // Off the UI thread the method re-enters itself through Invoke, so the checks below
            // always run on the UI thread.
            if (this.InvokeRequired)
            {
                // An Invoke after the form's handle is gone throws, and the catch ignores any
                // exception so the timer thread does not fail.
                try
                {
                    HideUnlockCommandParameterDelegate hideDelegate
                        = new HideUnlockCommandParameterDelegate(HideUnlockCommandParameter);
                    this.Invoke(hideDelegate);
                }
                catch
                {
                    // フォーム破棄後の呼び出しは無視する
                }
                return;
            }

            try
            {
                // While the cursor stays over the panel or strip the timer keeps running. Once it
                // leaves, the timer stops, and an unlocked panel is hidden while a locked one
                // stays.
                if (!IsPointInPanelArea(Control.MousePosition))
                {
                    this.DisposeCommandParameterTimer();
                    // Only an unlocked panel is hidden; if a toggle locked it meanwhile it stays
                    // open.
                    if (this.commandParameterVisibleState == CommandParameterVisibleState.UnLock)
                    {
                        this.SetVisibleCommandParameter(CommandParameterVisibleState.Hide);
                    }
                }
            }
            catch (ObjectDisposedException)
            {
                // フォーム破棄後の呼び出しは無視する
            }
        }

        /// <summary>
        /// 指定位置がコマンドパラメータ一覧の領域内か判定する
        /// </summary>
        /// <param name="mousePoint">スクリーン座標</param>
        private bool IsPointInPanelArea(Point mousePoint)
        {
            // Builds rectangles from the Location and Size of Panel2 and of the vertical strip,
            // and tests the cursor against either.
            Rectangle panelArea = new Rectangle(this.splitContainerDetail.Panel2.Location,
                                                this.splitContainerDetail.Panel2.Size);
            Rectangle verticalToolStripArea = new Rectangle(this.toolStripCommandParametersVertical.Location,
                                                            this.toolStripCommandParametersVertical.Size);
            // The screen position is converted to the client coordinates of splitContainerDetail
            // before the test.
            Point clientPoint = this.splitContainerDetail.PointToClient(mousePoint);
            if (panelArea.Contains(clientPoint) || verticalToolStripArea.Contains(clientPoint))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// コマンドパラメータ表示用タイマを作成する
        /// </summary>
        private void CreateCommandParameterTimer(int dueTime, int period)
        {
            // Any existing timer is disposed first, so at most one timer calls back at a time.
            this.DisposeCommandParameterTimer();
            System.Threading.TimerCallback callback
                = new System.Threading.TimerCallback(CommandParameterTimerCallbackDelegate);
            // With dueTime 0 the first callback comes at once, then one every period milliseconds.
            this.commandParameterTimer = new System.Threading.Timer(callback, null, dueTime, period);
        }

        /// <summary>
        /// コマンドパラメータ表示用タイマを消去する
        /// </summary>
        private void DisposeCommandParameterTimer()
        {
            // Setting the field to null marks that no timer runs, which the strip's Leave handler
            // checks.
            if (this.commandParameterTimer != null)
            {
                this.commandParameterTimer.Dispose();
                this.commandParameterTimer = null;
            }
        }

        /// <summary>
        /// 処理に応じて入力値一覧の結果値列の表示状態を設定する
        /// </summary>
        private void SetVisibleInputValueColumn()
        {
            // The result column is hidden for input-check and EXECUTE rows and shown for any other
            // process type in column 3.
            if (this.dataGridViewDetailLog.SelectedRows.Count == 0)
            {
                return;
            }

            try
            {
                string processType = this.dataGridViewDetailLog.SelectedRows[0].Cells[3].Value.ToString();
                bool visible;
                // The process text is compared exactly with the localized input-check text and the
                // upper-cased EXECUTE name.
                if (processType == Resources.InputCheck ||
                    processType == BatchProcessor.ProcessType.Execute.ToString().ToUpper())
                {
                    visible = false;
                }
                else
                {
                    visible = true;
                }
                this.dataGridViewInputValue.Columns[(int)DgvClmnInputValueLog.ResponseValue].Visible = visible;
            }
            catch (InvalidOperationException)
            {
            }
            catch (ArgumentOutOfRangeException)
            {
            }
        }

        /// <summary>
        /// fMCheckBoxChanged 値に応じて入力値一覧の表示状態を変更する
        /// </summary>
        private void SetVisibleCommandParameterFmCheckBoxChanged(bool isChecked)
        {
            // LockUp/LockDownボタンからメニュー項目状態を変更した際に、
            // DisposeCommandParameterTimer()が呼ばれると動作がおかしくなるので、
            // 先に呼ぶように修正
            this.DisposeCommandParameterTimer();

            // Checked means locked open; unchecked means hidden, not unlocked.
            if (isChecked)
            {
                this.SetVisibleCommandParameter(CommandParameterVisibleState.Lock);
            }
            else
            {
                this.SetVisibleCommandParameter(CommandParameterVisibleState.Hide);
            }
        }

        /// <summary>
        /// 諸元表レポートフォームを開く
        /// </summary>
        private void OpenListupReportForm()
        {
            // The path comes from the button's Tag, set by the last detail selection that found a
            // report file.
            string listupReportDataFilePath = this.toolStripButtonOpenListupReport.Tag.ToString();
            if (File.Exists(listupReportDataFilePath))
            {
                try
                {
                    // The .pld file is opened as a System.IO.Packaging package and given to the
                    // report form. Any exception is shown with the open-failed message.
                    using (Package package = Package.Open(listupReportDataFilePath, FileMode.Open))
                    {
                        //諸元表レポートフォームを開く
                        new XMAT.CommandForms.ListupReportForm(package).Show();
                    }
                }
                catch (Exception ex)
                {
                    MessageDialog.ShowError(
                        this,
                        string.Format("{0}\n\n{1}", Resources.OpenFileFailedMessage, ex.Message),
                        this.Text);
                }
            }
        }

        /// <summary>
        /// パスデータファイルの一括エクスポート処理を行います。
        /// </summary>
        private void CollectivelyExportListupDataFile()
        {
            // The three status texts are cleared before the settings dialog appears.
            toolStripStatusLabel.Text = string.Empty;
            toolStripStatusLabelElapsed.Text = string.Empty;
            toolStripStatusLabelProgress.Text = string.Empty;

            // Nothing is exported unless the settings dialog returns OK.
            using (ExportSettingsForm dialog = new ExportSettingsForm(false, string.Empty))
            {
                // 設定ダイアログが開かれたらエクスポートを実施する
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                // A new worker is made for each export, so its handlers attach only once.
                BackgroundWorker worker = new BackgroundWorker();

                // エクスポート処理を開始する
                worker.DoWork += (workerSender, workerArgs) =>
                {
                    // The file list comes from the Tag set by ReadLogs. The call gets the form, an
                    // abort check, a progress callback and the dialog, and its bool result tells
                    // finished from aborted.
                    workerArgs.Result = ListupReportForm.ExportListupDataFile(
                        this,
                        (FileInfo[])toolStripButtonCollectivelyExportListupData.Tag,
                        () =>
                        {
                            // Abort is requested once the abort button has been disabled by its
                            // click handler.
                            return !toolStripDropDownButtonAbort.Enabled;
                        },
                        (elapsed, progress) =>
                        {
                            // The export reports elapsed time and progress as ready-made strings
                            // for the two status labels.
                            toolStripStatusLabelElapsed.Text = elapsed;
                            toolStripStatusLabelProgress.Text = progress;
                        },
                    dialog);
                };

                // エクスポート処理が完了したときの処理。
                worker.RunWorkerCompleted += (completedSender, completedArgs) =>
                {
                    // IO and access errors are shown in the status bar and a message box; the form
                    // then returns to Idle as for a normal end.
                    if (completedArgs.Error is IOException ||
                        completedArgs.Error is UnauthorizedAccessException)
                    {
                        toolStripStatusLabel.Text = Resources.Listup_FailedInExport;
                        new MessageBoxHelper(this).Show(
                            string.Format("{0}\n\n{1}", Resources.Listup_FailedInExport, completedArgs.Error.Message),
                            Text,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error,
                            MessageBoxDefaultButton.Button1);
                    }
                    else if (completedArgs.Error != null)
                    {
                        // Any other error is rethrown on the UI thread, so the Idle reset below is
                        // skipped.
                        throw completedArgs.Error;
                    }
                    else
                    {
                        // true from the export means it ran to the end; false means it stopped on
                        // an abort.
                        toolStripStatusLabel.Text = (bool)completedArgs.Result ?
                            Resources.ExportStatusDone :
                            Resources.ExportStatusAborted;
                    }

                    // Hiding the abort button clears the second condition of IsBusy, so the form
                    // can close again.
                    SetDisplayState(DisplayState.Idle);
                    toolStripDropDownButtonAbort.Visible = false;
                    toolStripButtonCollectivelyExportListupData.Visible = true;
                    toolStripMenuItemCollectivelyExportListupData.Visible = true;
                };

                // Processing is set before the abort button appears, so both of IsBusy's
                // conditions hold during the export.
                this.SetDisplayState(DisplayState.Processing);
                toolStripStatusLabel.Text = Resources.ExportStatusDoing;
                toolStripDropDownButtonAbort.Visible = true;
                // Enabled is set again because an abort in an earlier export left the button
                // disabled.
                toolStripDropDownButtonAbort.Enabled = true;
                // Unlike the reads, the export is not waited for; this method returns while the
                // worker runs.
                worker.RunWorkerAsync();
            }
        }
        #endregion

        #region Private Methods [ToolTip]
        /// <summary>
        /// Set ToolTip
        /// </summary>
        private void SetToolTip()
        {
            // With tooltips turned on, the first grid in dictionary order that qualifies shows its
            // tip; with none qualifying, or with tooltips off, any tip is hidden.
            if (this.toolStripMenuItemToolTip.Checked)
            {
                foreach (var dataGridViewAndShowToolTipAction in this.dataGridViewAndShowToolTipActionDictionary)
                {
                    var dataGridView = dataGridViewAndShowToolTipAction.Key;
                    // The grid must hold focus, be visible and enabled, and have a current row on
                    // screen, because the tip is placed under that row.
                    if (dataGridView.ContainsFocus &&
                        dataGridView.Visible &&
                        dataGridView.Enabled &&
                        dataGridView.CurrentRow != null &&
                        dataGridView.CurrentRow.Displayed)
                    {
                        dataGridViewAndShowToolTipAction.Value();
                        return;
                    }
                }
            }
            // Reached when tooltips are off or no grid qualifies.
            this.HideToolTip();
        }

        /// <summary>
        /// Show ToolTip
        /// </summary>
        /// <param name="dataGridView">DataGridView</param>
        /// <param name="toolTipIcon">ToolTipIcon</param>
        /// <param name="title">title(Substitute message)</param>
        /// <param name="text">text(Regular message)</param>
        private void ShowToolTip(DataGridView dataGridView, ToolTipIcon toolTipIcon, string title, string text)
        {
            // Each line is capped at 64 characters: a longer line keeps its first 61 and gets
            // "...", so a 70-character line becomes 61 characters plus the ellipsis.
            const string ellipsis = "...";
            this.toolTip.RemoveAll();
            // All earlier tips are removed and the grid's own tip is set empty before the new one
            // is shown.
            this.toolTip.SetToolTip(dataGridView, string.Empty);
            this.toolTip.ToolTipTitle = title;
            // None becomes Info.
            this.toolTip.ToolTipIcon = (toolTipIcon == ToolTipIcon.None) ? ToolTipIcon.Info : toolTipIcon;
            var toolTipText = string.Empty;

            // CRLF is turned into LF first, so text with either line ending splits into the same
            // lines.
            foreach (var value in text.Replace(Environment.NewLine, "\n").Split('\n'))
            {
                // A line of exactly 64 characters is kept whole; only longer lines are cut.
                bool isLongerThan64 = value.Length > 64;
                toolTipText += string.Format(
                     "{0}{1}{2}",
                     (toolTipText.Length > 0) ? Environment.NewLine : string.Empty,
                     isLongerThan64 ? value.Substring(0, 64 - ellipsis.Length) : value,
                     isLongerThan64 ? ellipsis : string.Empty);
            }
            // The current row's rectangle and the parent's client area are both taken in screen
            // coordinates, and their difference gives the tip position in the parent. A row at
            // (300,200) with height 21 under a parent starting at (250,100) puts the tip at
            // (50,121).
            Rectangle dataGridViewSurroundingRectangle = dataGridView.RectangleToScreen(dataGridView.GetRowDisplayRectangle(dataGridView.CurrentRow.Index, false));
            Rectangle tabSurroundingRectangle = dataGridView.Parent.RectangleToScreen(dataGridView.Parent.ClientRectangle);
            // A single space is passed instead of an empty string so that a tip is still shown.
            this.toolTip.Show(toolTipText.Length == 0 ? " " : toolTipText,
                dataGridView.Parent,
                new Point(dataGridViewSurroundingRectangle.X - tabSurroundingRectangle.X,
                    dataGridViewSurroundingRectangle.Y - tabSurroundingRectangle.Y
                        + dataGridViewSurroundingRectangle.Height));
        }

        /// <summary>
        /// Hide ToolTip
        /// </summary>
        private void HideToolTip()
        {
            // RemoveAll removes every tip the tooltip component holds.
            this.toolTip.RemoveAll();
        }

        /// <summary>
        /// Show ToolTip on DataGridView(Logs)
        /// </summary>
        private void ShowToolTipOnDataGridViewLogs()
        {
            // The status becomes the title, and the message becomes the body or the no-message
            // text.
            var status = this.dataGridViewLogs.CurrentRow.Cells[(int)DgvClmnLog.Status].Value.ToString();
            var regularMessage = this.dataGridViewLogs.CurrentRow.Cells[(int)DgvClmnLog.Message].Value.ToString();
            // The icon follows the same error and warning checks that colour the row.
            ShowToolTip(this.dataGridViewLogs,
                (isErrorStatus(status))
                    ? ToolTipIcon.Error
                    : (isWarningStatus(status) ? ToolTipIcon.Warning : ToolTipIcon.None),
                status,
                (regularMessage.Length == 0) ? Resources.NoMessage : regularMessage);
        }

        /// <summary>
        /// Show ToolTip on DataGridView(DetailLog)
        /// </summary>
        private void ShowToolTipOnDataGridViewDetailLog()
        {
            // The icon is chosen by comparing column 6 with the localized information, error and
            // warning dialog titles; any other value gives None, which ShowToolTip shows as Info.
            var status = this.dataGridViewDetailLog.CurrentRow.Cells[6].Value.ToString();
            var toolTipIcon = ToolTipIcon.None;
            // The comparison is exact, not a substring match as in the log grid.
            if (status == Resources.DialogTitleInformation)
            {
                toolTipIcon = ToolTipIcon.Info;
            }
            else if (status == Resources.DialogTitleError)
            {
                toolTipIcon = ToolTipIcon.Error;
            }
            else if (status == Resources.DialogTitleWarning)
            {
                toolTipIcon = ToolTipIcon.Warning;
            }
            // Column 7 is the body and column 4 the title.
            var regularMessage = this.dataGridViewDetailLog.CurrentRow.Cells[7].Value.ToString();
            ShowToolTip(this.dataGridViewDetailLog,
                toolTipIcon,
                this.dataGridViewDetailLog.CurrentRow.Cells[4].Value.ToString(),
                (regularMessage.Length == 0) ? Resources.NoMessage : regularMessage);
        }

        /// <summary>
        /// Show ToolTip on DataGridView(InputValue)
        /// </summary>
        private void ShowToolTipOnDataGridViewInputValue()
        {
            // The body lists the input value, then the result value while that column is visible,
            // then a blank line and the detail message for a marked row.
            var regularMessages = new List<string>();
            var inputValue = this.dataGridViewInputValue.CurrentRow.Cells[(int)DgvClmnInputValueLog.InputValue].Value.ToString();
            // An empty input value is shown as the no-input text instead of an empty label.
            regularMessages.Add((inputValue.Length == 0)
                                    ? Resources.NoInputValue
                                    : string.Format("{0} : {1}",
                                        Resources.LogInputValueClmnInputValue,
                                        inputValue));
            // The result line follows the column, which SetVisibleInputValueColumn hides for
            // input-check and EXECUTE rows.
            if (this.dataGridViewInputValue.Columns[(int)DgvClmnInputValueLog.ResponseValue].Visible)
            {
                var responseValue = this.dataGridViewInputValue.CurrentRow.Cells[(int)DgvClmnInputValueLog.ResponseValue].Value.ToString();
                regularMessages.Add((responseValue.Length == 0)
                                        ? Resources.NoResultValue
                                        : string.Format("{0} : {1}",
                                            Resources.LogInputValueClmnResultValue,
                                            responseValue));
            }
            // Only the row that SetInputValueRowColor marked has a Tag.
            if (this.dataGridViewInputValue.CurrentRow.Tag != null)
            {
                regularMessages.Add(string.Empty);
                regularMessages.Add(this.dataGridViewInputValue.CurrentRow.Tag.ToString());
            }
            // The Name cell gives the title, and its red foreground, set for the referenced row,
            // gives a warning icon.
            var cell = this.dataGridViewInputValue.CurrentRow.Cells[(int)DgvClmnInputValueLog.Name];
            ShowToolTip(this.dataGridViewInputValue,
                (cell.Style.ForeColor == Color.Red) ? ToolTipIcon.Warning : ToolTipIcon.None,
                cell.Value.ToString(),
                string.Join(Environment.NewLine, regularMessages));
        }
        #endregion
    }
}
