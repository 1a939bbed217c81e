/*
 * Edits the batch records of one command processor in a grid, loads them from and saves them to
 * tab-separated data files, and runs each non-comment row through the processor as a delete or set
 * action. The processor is fixed for the form's lifetime: it supplies the enabled buttons, help
 * text, file header and record formatting, and it judges each record. Results from a run are kept
 * in two parallel lists that the result list view is rebuilt from, filtered by three category
 * check boxes. A one-based numeric up-down and four move buttons stay in step with the grid's
 * current row.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using XMAT.CommandForms;
using XMAT.CommandProcessors;
using XMAT.Properties;

namespace XMAT
{
    public partial class BatchEditorForm : Form
    {
        private readonly BatchCommandProcessor batchCommandProcessor;
        private readonly EditorDataGridView editorDataGridView;
        /// <summary>
        /// Parallel to batchProcessRowIndexList: entry i of both describes the same processed
        /// record, so the two are always cleared and appended together.
        /// </summary>
        private readonly List<BatchCommandProcessor.BatchProcessResult> batchProcessResultList;
        /// <summary>
        /// Zero-based grid row index of each processed record, read back by
        /// refreshResultListViewItems and, through the list view text, by
        /// resultListView_SelectedIndexChanged.
        /// </summary>
        private readonly List<int> batchProcessRowIndexList = new List<int>();

        public BatchEditorForm(BatchCommandProcessor batchCommandProcessor)
        {
            this.batchCommandProcessor = batchCommandProcessor;

            this.batchProcessResultList = new List<BatchCommandProcessor.BatchProcessResult>();

            this.InitializeComponent();

            // Both secondary panes start hidden; the result pane and the help pane are later shown
            // by the CheckOnClick menu items or, for results, after a run.
            this.topSplitContainer.Panel2Collapsed = true;
            this.innerSplitContainer.Panel2Collapsed = true;

            // Each action button is enabled only when the processor reports a common button
            // element for that action.
            this.delButton.Enabled = this.batchCommandProcessor.HasCommonButtonElement(BatchCommandProcessor.RecordAction.Del);
            this.setButton.Enabled = this.batchCommandProcessor.HasCommonButtonElement(BatchCommandProcessor.RecordAction.Set);
            // When this panel is hidden, the designer's default leaves validateOnlyRadioButton
            // checked, so every run is a validation without the interval sleep.
            this.actionFlowLayoutPanel.Visible = batchCommandProcessor.IsOnline;

            this.editorDataGridView = new EditorDataGridView(batchCommandProcessor);
            this.editorDataGridView.Dock = DockStyle.Fill;
            this.editorDataGridView.TabIndex = 1;
            // The grid is built in code and added to Panel1.
            this.innerSplitContainer.Panel1.Controls.Add(this.editorDataGridView);
            // Bringing the Fill-docked grid to the front makes WinForms lay it out after the other
            // docked panels, so it takes only the space they leave.
            this.editorDataGridView.BringToFront();

            // 項目変更時に背景を変更する為、イベント登録
            this.editorDataGridView.CurrentCellChanged += new EventHandler(editorDataGridView_CurrentCellChanged);

            // ボタン実行間隔設定部分の初期化
            this.editorDataGridView.RowsAdded += editorDataGridView_RowsAdded;
            this.editorDataGridView.RowsRemoved += editorDataGridView_RowsRemoved;

            // 背景色変更処理
            this.editorDataGridView.CellValueChanged += editorDataGridView_CellValueChanged;

            // The interval is stored per command name; a missing value becomes 0, and a stored
            // value above the control's Maximum (100000 in the designer) is clamped, because
            // assigning a Value outside the range throws. Example: a stored 250000 becomes 100000.
            uint? interval = BatchProcessor.GetInterval(this.batchCommandProcessor.Name);
            decimal intervalDecimal = interval == null ? 0 : interval.Value;
            if (intervalDecimal > intervalNumericUpDown.Maximum)
            {
                intervalDecimal = intervalNumericUpDown.Maximum;
            }
            this.intervalNumericUpDown.Value = intervalDecimal;

            this.helpContentTextBox.Lines = this.batchCommandProcessor.GetHelpText();
        }

        /// <summary>
        /// Only the first column decides whether a row is a comment. If its text starts with "//",
        /// the whole row turns light gray; otherwise every cell returns to its column's default
        /// colour, which also clears error highlighting left by a run. Example: "//note" is a
        /// comment, but " //note" with a leading space is not.
        /// </summary>
        private void editorDataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // 先頭ならば
            if (e.ColumnIndex == 0)
            {
                // コメント行かどうか取得
                bool isComment = false;
                var data = this.editorDataGridView[e.ColumnIndex, e.RowIndex].Value;
                if ((data != null) && data.ToString().StartsWith("//"))
                {
                    isComment = true;
                }

                // 同一行の色を変える
                foreach (DataGridViewCell cell in this.editorDataGridView.Rows[e.RowIndex].Cells)
                {
                    cell.Style.BackColor =
                        // コメント行ならば
                        isComment ? Color.LightGray
                        // そうでないならば
                        : cell.OwningColumn.DefaultCellStyle.BackColor;
                }
            }
        }

        /// <summary>
        /// RowCount includes the placeholder new row once AllowUserToAddRows is on, so the label
        /// and the up-down Maximum count it too.
        /// </summary>
        private void updateRowsCount()
        {
            this.recordsRowCountLabel.Text = " / " + this.editorDataGridView.RowCount;
            this.currentRowIndexNumericUpDown.Maximum = this.editorDataGridView.RowCount;
        }

        private void editorDataGridView_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            this.updateRowsCount();
        }

        private void editorDataGridView_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            this.updateRowsCount();
        }

        /// <summary>
        /// Shows the current row one-based; the ValueChanged handler then calls setCurrentCell with
        /// the row that is already current.
        /// </summary>
        private void editorDataGridView_CurrentCellChanged(object sender, EventArgs e)
        {
            if (this.editorDataGridView.CurrentCell != null)
            {
                this.currentRowIndexNumericUpDown.Value = this.editorDataGridView.CurrentRow.Index + 1;
            }
        }

        /// <summary>
        /// The processor's init step runs once the form is visible. On error its message is shown
        /// with the mapped icon and the form closes; row entry is enabled only after init succeeds.
        /// </summary>
        private void BatchEditorForm_Shown(object sender, EventArgs e)
        {
            BatchCommandProcessor.BatchProcessResult result = this.batchCommandProcessor.DoInitProcessElement();
            if (result.IsError())
            {
                MessageBox.Show(
                    result.Message,
                    "initProcess Failed",
                    MessageBoxButtons.OK,
                    BatchEditorForm.ParseMessageBoxIconString(result.MessageIcon));

                this.Close();
                return;
            }

            this.editorDataGridView.AllowUserToAddRows = true;
            this.editorDataGridView.Focus();
        }

        /// <summary>
        /// Maps the processor's icon kinds to MessageBoxIcon; any value not listed, including none,
        /// gives MessageBoxIcon.None.
        /// </summary>
        public static MessageBoxIcon ParseMessageBoxIconString(BatchCommandProcessor.MessageIcons icons)
        {
            switch (icons)
            {
                case BatchCommandProcessor.MessageIcons.information:
                    return MessageBoxIcon.Asterisk;

                case BatchCommandProcessor.MessageIcons.error:
                    return MessageBoxIcon.Hand;

                case BatchCommandProcessor.MessageIcons.exclamation:
                    return MessageBoxIcon.Exclamation;

                case BatchCommandProcessor.MessageIcons.question:
                    return MessageBoxIcon.Question;

                default:
                    return MessageBoxIcon.None;
            }
        }

        private void pasteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.editorDataGridView.PasteStringsAsRectangle();
        }

        private void pasteAsSingleStrandedToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.editorDataGridView.PasteStringsAsSingleStranded();
        }

        /// <summary>
        /// Out-of-range indices are ignored, so moving previous from the first row (index -1) or
        /// next from the last does nothing. The current column is kept, or column 0 is used when
        /// there is no current cell, and the grid scrolls only when the target cell is off screen.
        /// </summary>
        private void setCurrentCell(int rowIndex)
        {
            // EOFならば
            if (rowIndex >= editorDataGridView.RowCount || rowIndex < 0)
            {
                return;
            }

            // 列インデックスを取得する
            int columnIndex = this.editorDataGridView.CurrentCell == null ? 0 : this.editorDataGridView.CurrentCell.ColumnIndex;

            // フォーカス移動
            this.editorDataGridView.CurrentCell = this.editorDataGridView[columnIndex, rowIndex];
            if (!this.editorDataGridView.CurrentCell.Displayed)
            {
                this.editorDataGridView.FirstDisplayedCell = this.editorDataGridView.CurrentCell;
            }
        }

        private void currentRowIndexNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            // The up-down is one-based and the grid is zero-based.
            this.setCurrentCell((int)this.currentRowIndexNumericUpDown.Value - 1);
        }

        private void moveFirstButton_Click(object sender, EventArgs e)
        {
            this.setCurrentCell(0);
        }

        private void movePreviousButton_Click(object sender, EventArgs e)
        {
            // Value is the current row plus one, so Value - 2 is the previous row. Example: Value
            // 3 means row 2 is current, and this goes to row 1.
            this.setCurrentCell((int)this.currentRowIndexNumericUpDown.Value - 2);
        }

        private void moveNextButton_Click(object sender, EventArgs e)
        {
            // Value, being one-based, is already the zero-based index of the next row.
            this.setCurrentCell((int)this.currentRowIndexNumericUpDown.Value);
        }

        private void moveLastButton_Click(object sender, EventArgs e)
        {
            this.setCurrentCell(this.editorDataGridView.RowCount - 1);
        }

        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Commits any pending cell edit before the grid is cleared.
            this.editorDataGridView.EndEdit();

            if (this.openFileDialog.ShowDialog() == DialogResult.OK)
            {
                // 現時点でのEditorDataGridView上のデータを消去する
                this.editorDataGridView.Rows.Clear();
                this.resultShowToolStripMenuItem.Checked = false;

                try
                {
                    this.loadDataFile(this.openFileDialog.FileName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// The caller has already cleared the grid, so a header, command-name or seek failure
        /// leaves it empty after the message. Results from an earlier run are dropped first because
        /// their row indices would no longer match the new rows. Exceptions from reading propagate
        /// to openToolStripMenuItem_Click, which shows their message.
        /// </summary>
        private void loadDataFile(string filePath)
        {
            // 格納リストを空にする
            this.batchProcessResultList.Clear();
            this.batchProcessRowIndexList.Clear();
            this.refreshResultListViewItems();
            this.resetResultCheckBoxString();

            List<string> dataRow = new List<string>();

            // The using block disposes the reader on every return path, including the early
            // returns after a message.
            using (BatchDataFileFormatter.DataFileReader reader = new BatchDataFileFormatter.DataFileReader(this.openFileDialog.FileName))
            {
                //  ヘッダーを読み込む。
                BatchDataFileFormatter.HeaderInformation headerInformation = BatchDataFileFormatter.ReadDataFileStreamHeaderInformation(reader);
                if (headerInformation == null)
                {
                    MessageBox.Show("Invalid data file.");
                    return;
                }

                //  コマンド名が異なったら終了する
                if (this.batchCommandProcessor.Name != headerInformation.Command)
                {
                    MessageBox.Show("Command name unmatched.");
                    return;
                }

                // 1レコード目の位置まで移動する
                if (!BatchDataFileFormatter.SeekDataFileStreamToFirstRecord(reader))
                {
                    MessageBox.Show("Invalid data file.");
                    return;
                }

                // Each record returned by the processor becomes one grid row, with fields in
                // column order; a null return, whether at end of data or on an error, ends the
                // load silently.
                while (true)
                {
                    // 1レコード分のフィールドを取り込んだリストを取得する
                    int lineIndex;
                    dataRow = this.batchCommandProcessor.ReadOneRecordFromBatchDataFile(reader, out lineIndex);
                    if (dataRow == null)
                    {
                        // ERROR発生時、ダイアログは表示しない
                        break;
                    }

                    this.editorDataGridView.Rows.Add(dataRow.ToArray());
                }
            }
        }

        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Commits a pending edit so the cell being edited is saved with its new value.
            this.editorDataGridView.EndEdit();

            this.saveFileDialog.FileName = this.batchCommandProcessor.Name;

            if (this.saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    this.writeDataFile(this.saveFileDialog.FileName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// new StreamWriter(path) creates the file or overwrites it. The processor's header rows
        /// are written first, then each real grid row, with null cells written as empty strings.
        /// The processor may turn one record into several output lines, each tab-joined. Example:
        /// cells "a", null, "c" are passed as ["a", "", "c"].
        /// </summary>
        private void writeDataFile(string filePath)
        {
            using (StreamWriter writer = new StreamWriter(filePath))
            {
                foreach (var row in this.batchCommandProcessor.GetDataFileHeaderLabelRowList())
                {
                    writer.WriteLine(string.Join("\t", row.ToArray()));
                }

                foreach (DataGridViewRow gridRow in this.editorDataGridView.Rows)
                {
                    if (!gridRow.IsNewRow)
                    {
                        List<string> cellValueList = new List<string>();

                        foreach (DataGridViewCell cell in gridRow.Cells)
                        {
                            cellValueList.Add((cell.Value == null) ? string.Empty : cell.Value.ToString());
                        }

                        foreach (var row in this.batchCommandProcessor.GetFormattedBatchDataFileRecordRowList(cellValueList))
                        {
                            writer.WriteLine(string.Join("\t", row.ToArray()));
                        }
                    }
                }
            }
        }

        private void delButton_Click(object sender, EventArgs e)
        {
            this.doProcessAllRecords(BatchCommandProcessor.RecordAction.Del);
        }

        private void setButton_Click(object sender, EventArgs e)
        {
            this.doProcessAllRecords(BatchCommandProcessor.RecordAction.Set);
        }

        /// <summary>
        /// Runs the action over every row on the UI thread, so the form does not respond until the
        /// loop ends. The result pane is hidden first; PerformClick on the CheckOnClick item both
        /// unchecks it and runs its Click handler. Update repaints once before the blocking loop
        /// starts.
        /// </summary>
        private void doProcessAllRecords(BatchCommandProcessor.RecordAction recordAction)
        {
            this.editorDataGridView.EndEdit();

            this.resultListView.Items.Clear();
            this.batchProcessResultList.Clear();
            this.batchProcessRowIndexList.Clear();
            if (this.resultShowToolStripMenuItem.Checked)
            {
                this.resultShowToolStripMenuItem.PerformClick();
            }
            this.Update();

            int normalEndCount = 0;
            int informationCount = 0;
            int errorCount = 0;

            List<string> values = new List<string>();

            // Error text is cleared on every row, including the new row, before that row is
            // skipped, so marks from an earlier run never remain.
            foreach (DataGridViewRow gridRow in this.editorDataGridView.Rows)
            {
                // DataGridViewRow.ErrorText : 行の汎用検証エラー情報を含むテキストを取得または設定します。
                gridRow.ErrorText = string.Empty;
                foreach (var cell in gridRow.Cells)
                {
                    // ErrorText : セルのエラー情報のテキストを取得または設定します。
                    ((DataGridViewCell)cell).ErrorText = string.Empty;
                }

                if (gridRow.IsNewRow)
                {
                    // 新規行は処理しない
                    continue;
                }

                values.Clear();
                foreach (DataGridViewCell cell in gridRow.Cells)
                {
                    values.Add((cell.Value == null) ? String.Empty : cell.Value.ToString());
                }

                // DataGridView 行の処理
                if (!values[0].StartsWith("//"))
                {
                    // コメント行ではない場合

                    foreach (DataGridViewCell cell in gridRow.Cells)
                    {
                        cell.Style.BackColor = cell.OwningColumn.DefaultCellStyle.BackColor;
                    }

                    // バッチ処理
                    bool isOnline = this.validateAndApplyRadioButton.Checked;
                    BatchCommandProcessor.BatchProcessResult commandResult =
                        this.batchCommandProcessor.ProcessRecord(recordAction, isOnline, values.ToArray(), string.Empty, null, null);
                    string message = commandResult.Message;
                    // A non-negative ErrorFieldIndex marks the failing cell and prefixes the row
                    // message. Example: index 2 with message "bad" gives the row error text "2 :
                    // bad".
                    if (commandResult.ErrorFieldIndex >= 0)
                    {
                        DataGridViewCell cell = gridRow.Cells[commandResult.ErrorFieldIndex];
                        cell.Style.BackColor = XColors.ActiveErrorControlBackColor;
                        cell.ErrorText = commandResult.Message;
                        message = commandResult.ErrorFieldIndex + " : " + message;
                    }

                    gridRow.ErrorText = message;

                    this.batchProcessResultList.Add(commandResult);
                    this.batchProcessRowIndexList.Add(gridRow.Index);

                    // normalEnd,information,errorのカウントアップ
                    switch (commandResult.ProcessResultType)
                    {
                        case ProcessResultType.NORMAL_END:
                            switch (commandResult.MessageIcon)
                            {
                                case BatchCommandProcessor.MessageIcons.none:
                                    ++normalEndCount;
                                    break;

                                case BatchCommandProcessor.MessageIcons.information:
                                    ++informationCount;
                                    break;

                                default:
                                    ++errorCount;
                                    break;
                            }
                            break;

                        default:
                            ++errorCount;
                            break;
                    }

                    // オンラインコマンドの場合は、コマンド発行の間隔を置く
                    if (isOnline)
                    {
                        // The pause between applied records is the interval in milliseconds, taken
                        // from the up-down when each record finishes.
                        Thread.Sleep((int)this.intervalNumericUpDown.Value);
                    }
                }
            }

            // Base labels are restored before the counts are appended, so repeated runs do not
            // stack suffixes. Example: with 3 normal results the label reads the resource text
            // followed by " : 3".
            this.resetResultCheckBoxString();
            this.resultNormalEndCheckBox.Text += string.Format(" : {0}", normalEndCount);
            this.resultInformationCheckBox.Text += string.Format(" : {0}", informationCount);
            this.resultErrorCheckBox.Text += string.Format(" : {0}", errorCount);

            this.refreshResultListViewItems();
            if (!this.resultShowToolStripMenuItem.Checked)
            {
                this.resultShowToolStripMenuItem.PerformClick();
            }
        }

        /// <summary>
        /// Also called when a file loads, which removes the counts from the last run.
        /// </summary>
        private void resetResultCheckBoxString()
        {
            this.resultNormalEndCheckBox.Text = Resources.DataStatusNormalEnd;
            this.resultInformationCheckBox.Text = Resources.DialogTitleInformation;
            this.resultErrorCheckBox.Text = Resources.DialogTitleError;
        }

        private void resultCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            this.refreshResultListViewItems();
        }

        /// <summary>
        /// Rebuilds the list view from both parallel lists and skips results whose category check
        /// box is cleared. Image indexes 0, 1 and 2 match the OK, error and information images in
        /// the designer's image list.
        /// </summary>
        private void refreshResultListViewItems()
        {
            this.resultListView.Items.Clear();

            for (int i = 0; i < this.batchProcessResultList.Count; i++)
            {
                var result = this.batchProcessResultList[i];

                int imageIndex;
                switch (result.ProcessResultType)
                {
                    case ProcessResultType.NORMAL_END:
                        switch (result.MessageIcon)
                        {
                            case BatchCommandProcessor.MessageIcons.none:
                                if (!this.resultNormalEndCheckBox.Checked)
                                {
                                    continue;
                                }
                                imageIndex = 0;
                                break;

                            case BatchCommandProcessor.MessageIcons.information:
                                if (!this.resultInformationCheckBox.Checked)
                                {
                                    continue;
                                }
                                imageIndex = 2;
                                break;

                            default:
                                if (!this.resultErrorCheckBox.Checked)
                                {
                                    continue;
                                }
                                imageIndex = 1;
                                break;
                        }
                        break;

                    default:
                        if (!this.resultErrorCheckBox.Checked)
                        {
                            continue;
                        }
                        imageIndex = 1;
                        break;
                }

                // Columns are the icon, the grid row index of the record, the error field
                // index (blank if none), the result type and the message.
                var item = new ListViewItem(string.Empty, imageIndex);
                item.SubItems.Add(this.batchProcessRowIndexList[i].ToString());
                item.SubItems.Add(result.ErrorFieldIndex >= 0 ? result.ErrorFieldIndex.ToString() : string.Empty);
                item.SubItems.Add(result.ProcessResultType.ToString());
                item.SubItems.Add(result.Message);
                this.resultListView.Items.Add(item);
            }

            // Empty lists are sized to their headers so the columns do not shrink to nothing.
            this.resultListView.AutoResizeColumns(this.resultListView.Items.Count > 0
                ? ColumnHeaderAutoResizeStyle.ColumnContent
                : ColumnHeaderAutoResizeStyle.HeaderSize);
        }

        /// <summary>
        /// Selecting one result moves the grid to its record. The row index is read back from the
        /// list view text and ignored if it no longer fits the grid, for example after rows were
        /// removed since the run.
        /// </summary>
        private void resultListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.resultListView.SelectedItems.Count != 1)
            {
                return;
            }

            ListViewItem item = this.resultListView.SelectedItems[0];

            int rowIndex;
            if (!int.TryParse(item.SubItems[1].Text, out rowIndex) || rowIndex >= this.editorDataGridView.RowCount)
            {
                return;
            }

            int columnIndex = 0;
            // When the error column is blank, TryParse fails and sets columnIndex to 0, so the
            // first cell of the row is selected.
            int.TryParse(item.SubItems[2].Text, out columnIndex);

            this.editorDataGridView.ClearSelection();
            this.editorDataGridView.CurrentCell = this.editorDataGridView[columnIndex, rowIndex];
        }

        private void helpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The item is CheckOnClick, so Checked has already toggled when Click runs and the
            // pane follows it.
            this.innerSplitContainer.Panel2Collapsed = !this.helpToolStripMenuItem.Checked;
        }

        private void resultShowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The same applies to the result pane; doProcessAllRecords drives this handler through
            // PerformClick.
            this.topSplitContainer.Panel2Collapsed = !this.resultShowToolStripMenuItem.Checked;
        }
    }
}
