/*
 * Shows a test window for a BatchCommandProcessor: each value field becomes one grid row, the user
 * types values and runs Get, Del or Set, and the result comes back in a message box. The Shown
 * handler runs the processor's init step and fills the rows in the order of
 * ValueElementToEvaluatorDictionary. doRecordAction relies on that same order, both when it sends
 * the values and when it reads them back after a Get. The Edit menu copies, pastes and clears the
 * Value column, and the Debug menu opens the processor's XML documents. The form owns the
 * processor and disposes it when it closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using XMAT;
using XMAT.CommandForms;
using XMAT.CommandProcessors;
using Util;
using System.Xml;

namespace XMAT_Test
{
    partial class BatchCommandProcessorTestForm : Form, XMAT.IFormSettingsStorable
    {
        /// <summary>
        /// Set once in the constructor and disposed in FormClosed, so the processor should not be
        /// used after this form closes.
        /// </summary>
        public readonly BatchCommandProcessor BatchCommandProcessor;
        /// <summary>
        /// Used only to register the XPath test windows this form opens.
        /// </summary>
        private readonly XMAT.MainForm mainForm;

        public BatchCommandProcessorTestForm(BatchCommandProcessor batchCommandProcessor, XMAT.MainForm mainForm)
        {
            InitializeComponent();
            this.Font = CommandForm.GetControlFont(this);
            this.recordRowDataGridView.GridColor = XColors.DataGridViewCellBorderColor;
            this.recordRowDataGridView.ColumnHeadersDefaultCellStyle.BackColor = XColors.DataGridViewColumnHeaderCellBackColor;
            this.recordRowDataGridView.ColumnHeadersDefaultCellStyle.Font = new Font(this.recordRowDataGridView.ColumnHeadersDefaultCellStyle.Font, FontStyle.Bold);
            this.recordRowDataGridView.Columns["ColumnId"].DefaultCellStyle.Font = new Font(this.recordRowDataGridView.DefaultCellStyle.Font, FontStyle.Bold);
            // if 引数 isOnline is true, visible is true.
            this.validateAndApplyRadioButton.Visible = batchCommandProcessor.IsOnline;

            BatchCommandProcessor = batchCommandProcessor;
            this.mainForm = mainForm;
            // Each action button is enabled only if the processor reports a common button element
            // for that action.
            this.getButton.Enabled = BatchCommandProcessor.HasCommonButtonElement(BatchCommandProcessor.RecordAction.Get);
            this.delButton.Enabled = BatchCommandProcessor.HasCommonButtonElement(BatchCommandProcessor.RecordAction.Del);
            this.setButton.Enabled = BatchCommandProcessor.HasCommonButtonElement(BatchCommandProcessor.RecordAction.Set);
        }

        /// <summary>
        /// Scrolls an entered cell into view. It is attached only at the end of the Shown handler,
        /// so it does not fire while the rows are being added.
        /// </summary>
        void recordRowDataGridView_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            // Header cells report index -1 and have no grid cell to scroll to.
            if (0 > e.ColumnIndex || 0 > e.RowIndex)
                return;
            DataGridViewCell currentCell = this.recordRowDataGridView[e.ColumnIndex, e.RowIndex];
            if (!currentCell.Displayed)
            {
                try
                {
                    this.recordRowDataGridView.FirstDisplayedCell = currentCell;
                }
                catch (System.InvalidOperationException)
                {
                    // 可視状態になることがないためinit.xmlで不可視と定義した行なら例外発生
                    // 識別子検索でValueElementを行う場合も発生するかもしれない
                }
            }
        }

        /// <summary>
        /// If the init step fails, the form reports the failure and closes, and FormClosed then
        /// disposes the processor, so no rows are ever built.
        /// </summary>
        private void BatchCommandProcessorTestForm_Shown(object sender, EventArgs e)
        {
            BatchCommandProcessor.BatchProcessResult batchProcessResult = BatchCommandProcessor.DoInitProcessElement();
            if (batchProcessResult.ProcessResultType != ProcessResultType.NORMAL_END)
            {
                MessageBox.Show(batchProcessResult.Message, "initProcess Failed", MessageBoxButtons.OK, DecideMessageBoxIconForBatchResult(batchProcessResult.MessageIcon, batchProcessResult.ProcessResultType));
                this.Close();
                return;
            }
            // The Index column and the row index are the same number, and doRecordAction later
            // sends values to the processor by this position.
            int index = 0;
            foreach (Evaluator evaluator in BatchCommandProcessor.ValueElementToEvaluatorDictionary.Values)
            {
                this.recordRowDataGridView.Rows.Add(
                    new object[]{
                        index.ToString(),
                        evaluator.GetLabelTextWithPath(BatchCommandProcessor.IsShortName),
                        evaluator.ControlElement.Name,
                        evaluator.GetToolTipText(true),
                        string.Empty});
                // Rows for key controls are shown in pink. doRecordAction resets every cell to
                // this row colour before each action.
                if (evaluator.IsKeyControl)
                    this.recordRowDataGridView.Rows[index].DefaultCellStyle.BackColor = Color.Pink;
                // The label's tooltip holds two lines, the full path of the control element and
                // then the full path of the value element.
                this.recordRowDataGridView["ColumnId", index].ToolTipText = string.Format("{0}\n{1}",
                    XmlUtil.GetNodeFullPath(evaluator.ControlElement), XmlUtil.GetNodeFullPath(evaluator.ValueElement));
                ++index;
            }
            // Subscribing after the loop means adding rows cannot trigger scrolling through this
            // handler.
            this.recordRowDataGridView.CellEnter += new DataGridViewCellEventHandler(recordRowDataGridView_CellEnter);
        }

        #region メニュー表示
        private void viewValuesXmlMenuItem_Click(object sender, EventArgs e)
        {
            // The values document is saved to a new temp .xml file and that copy is opened, while
            // the UI and resource documents open the file named by their BaseURI.
            string xmlFilePath = FileHandler.CreateRandomTempFile(".xml");
            BatchCommandProcessor.ValuesXml.Save(xmlFilePath);
            CommandForm.ViewXmlDocumentByRelatedApplication(xmlFilePath);
        }
        private void showXPathTestForm(XmlDocument xmlDocument)
        {
            // Each XPath window is registered with the main form under its Name, and that Name is
            // this form's Text.
            XPathTest.XPathTestForm xPathTestForm = new XPathTest.XPathTestForm(xmlDocument) { Text = string.Format("{0} XPathTestForm", this.Name), Name = this.Text };
            xPathTestForm.Show();
            mainForm.AppendChildItemToManage(xPathTestForm, xPathTestForm.Name);
        }
        private void viewValuesXmlTestMenuItem_Click(object sender, EventArgs e)
        {
            showXPathTestForm(BatchCommandProcessor.ValuesXml);
        }

        private void viewUiXMLMenuItem_Click(object sender, EventArgs e)
        {
            CommandForm.ViewXmlDocumentByRelatedApplication(new Uri(BatchCommandProcessor.UiXml.BaseURI).LocalPath);
        }
        private void viewUiXMLTestMenuItem_Click(object sender, EventArgs e)
        {
            showXPathTestForm(BatchCommandProcessor.UiXml);
        }

        private void viewResourceXMLMenuItem_Click(object sender, EventArgs e)
        {
            CommandForm.ViewXmlDocumentByRelatedApplication(new Uri(BatchCommandProcessor.ResourceXml.BaseURI).LocalPath);
        }
        private void viewResourceXMLTestMenuItem_Click(object sender, EventArgs e)
        {
            showXPathTestForm(BatchCommandProcessor.ResourceXml);
        }
        #endregion

        private void getButton_Click(object sender, EventArgs e)
        {
            doRecordAction(BatchCommandProcessor.RecordAction.Get);
        }
        private void delButton_Click(object sender, EventArgs e)
        {
            doRecordAction(BatchCommandProcessor.RecordAction.Del);
        }
        private void setButton_Click(object sender, EventArgs e)
        {
            doRecordAction(BatchCommandProcessor.RecordAction.Set);
        }
        /// <summary>
        /// Sends the Value column to the processor as a string array, one entry per row in order.
        /// An empty or null cell becomes string.Empty, so the array always has one entry for each
        /// row.
        /// </summary>
        private void doRecordAction(BatchCommandProcessor.RecordAction recordAction)
        {
            List<string> values = new List<string>();
            BatchCommandProcessor.BatchProcessResult batchProcessResult;
            foreach (DataGridViewRow row in this.recordRowDataGridView.Rows)
            {
                object cellValue = row.Cells["ColumnValue"].Value;
                values.Add((null == cellValue) ? string.Empty : cellValue.ToString());
                foreach (DataGridViewCell cell in row.Cells)
                {
                    // Clears any ControlLight greying left from an earlier Get, going back to the
                    // row's own colour (pink or default).
                    cell.Style.BackColor = row.DefaultCellStyle.BackColor;
                }
            }

            // The apply flag is true only when Validate&Apply is checked, so with ValidateOnly the
            // values are only validated. No progress callback or cancel check is passed.
            batchProcessResult = BatchCommandProcessor.ProcessRecord(recordAction, this.validateAndApplyRadioButton.Checked, values.ToArray(), string.Empty, (Action)null, (Func<bool>)null);
            this.toolStripStatusLabel.Text = BatchCommandProcessor.FormStatus.ToString();
            // An ErrorFieldIndex of -1 means no field failed. Any other value is a row index, so
            // row 3 sends the caret to the Value cell in the fourth row.
            if (batchProcessResult.ErrorFieldIndex > -1)
            {
                this.recordRowDataGridView.ClearSelection();
                this.recordRowDataGridView.CurrentCell = this.recordRowDataGridView["ColumnValue", batchProcessResult.ErrorFieldIndex];
                this.recordRowDataGridView.Focus();
            }

            // Values are refreshed only after a successful applied Get that leaves the form in the
            // assigned state. Validation alone or other actions leave the typed values as they
            // are.
            if (batchProcessResult.ProcessResultType == ProcessResultType.NORMAL_END
                && this.validateAndApplyRadioButton.Checked && recordAction == BatchCommandProcessor.RecordAction.Get
                && BatchCommandProcessor.FormStatus == FormStatusType.assigned)
            {
                // 表示されるvalueを再度更新
                Dictionary<XmlElement, Evaluator>.ValueCollection.Enumerator enumerator = BatchCommandProcessor.ValueElementToEvaluatorDictionary.Values.GetEnumerator();
                // The enumerator moves in step with the rows, which works only because Shown built
                // one row per evaluator in this same dictionary order.
                foreach (DataGridViewRow row in this.recordRowDataGridView.Rows)
                {
                    enumerator.MoveNext();
                    Evaluator evaluator = enumerator.Current;
                    DataGridViewCell cell = row.Cells["ColumnValue"];
                    cell.Value = string.Empty;
                    // A value that is hidden by an ancestor node stays empty and its whole row is
                    // greyed out.
                    if (evaluator.IsValueElementVisibleToAncestorNode(false))
                    {
                        cell.Value = enumerator.Current.Value;
                    }
                    else
                    {
                        foreach (DataGridViewCell valueCell in row.Cells)
                        {
                            valueCell.Style.BackColor = SystemColors.ControlLight;
                        }
                    }
                }
            }

            // 結果整形表示
            List<string> messageLines = new List<string>();
            // For example, a failed Set on row 3 reports "Result : Failed (VALIDATING_ERROR)" and
            // "Index : 3", plus a Message line if the processor gave one.
            messageLines.Add(string.Format("Result : {0} ({1})", (batchProcessResult.ProcessResultType == ProcessResultType.NORMAL_END) ? "Succeed" : "Failed", batchProcessResult.ProcessResultType));
            if (batchProcessResult.ErrorFieldIndex > -1)
                messageLines.Add(string.Format("Index : {0}", batchProcessResult.ErrorFieldIndex));
            if (!string.IsNullOrEmpty(batchProcessResult.Message))
                messageLines.Add(string.Format("Message : {0}", batchProcessResult.Message));
            MessageBox.Show(string.Join("\n", messageLines.ToArray()), string.Format("Result of {0} Process", recordAction), MessageBoxButtons.OK, DecideMessageBoxIconForBatchResult(batchProcessResult.MessageIcon, batchProcessResult.ProcessResultType));
        }

        /// <summary>
        /// On a normal end the processor's own icon choice is used, with None when no known icon is
        /// chosen. Cancel and validation errors give a warning icon, and any other result gives an
        /// error icon.
        /// </summary>
        public static MessageBoxIcon DecideMessageBoxIconForBatchResult(BatchCommandProcessor.MessageIcons icons, ProcessResultType batchProcessResultType)
        {
            switch (batchProcessResultType)
            {
                case ProcessResultType.NORMAL_END:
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
                case ProcessResultType.CANCELLED:
                case ProcessResultType.VALIDATING_ERROR:
                    return MessageBoxIcon.Exclamation;
                default:
                    return MessageBoxIcon.Hand;
            }
        }

        #region ClipBoard
        private void recordRowDataGridView_KeyDown(object sender, KeyEventArgs e)
        {
            DataGridViewCell currentCell = this.recordRowDataGridView.CurrentCell;
            if (null == currentCell)
                return;
            // Shift+Enter moves up one row in the same column. On the first row it does nothing,
            // but the key is still marked handled.
            if (e.KeyData == (Keys.Shift | Keys.Enter))
            {
                if (0 < currentCell.RowIndex)
                {
                    this.recordRowDataGridView.CurrentCell = this.recordRowDataGridView[currentCell.ColumnIndex, currentCell.RowIndex - 1];
                }
                e.Handled = true;
                return;
            }
            // Read-only columns and cells already being edited keep the grid's default key
            // handling.
            if (currentCell.OwningColumn.ReadOnly || this.recordRowDataGridView.IsCurrentCellInEditMode)
                return;

            switch (e.KeyCode)
            {
                case Keys.Back:
                    currentCell.Value = string.Empty;
                    // Backspace empties the cell and opens the editor without selecting text, so
                    // typing starts from an empty value. Delete only empties the cell.
                    this.recordRowDataGridView.BeginEdit(false);
                    e.Handled = true;
                    break;
                case Keys.Delete:
                    currentCell.Value = string.Empty;
                    e.Handled = true;
                    break;
                default:
                    break;
            }
        }

        private void copyValuesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Commits any edit in progress so that the copied text includes what was just typed.
            this.recordRowDataGridView.EndEdit();
            string[] values = new string[this.recordRowDataGridView.Rows.Count];
            foreach (DataGridViewRow row in this.recordRowDataGridView.Rows)
            {
                values[row.Index] = ((null == row.Cells["ColumnValue"].Value) ? string.Empty : (string)row.Cells["ColumnValue"].Value);
            }
            // Values are tab-joined in row order with a trailing newline, for example rows "a", ""
            // and "c" give "a\t\tc" followed by a newline, a single line that a paste here can
            // read back.
            Clipboard.SetText(string.Join("\t", values) + Environment.NewLine);
        }

        private void pasteValuesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.recordRowDataGridView.EndEdit();
            List<string> values = new List<string>();
            // Every clipboard line is appended to one flat list, so values spread over several
            // lines still fill the rows in order.
            foreach (List<string> lineValues in ClipboardUtil.GetClipBoardStringList())
            {
                values.AddRange(lineValues);
            }
            // Only the first min(rows, values) Value cells are written. Extra clipboard values are
            // dropped, and rows past the end of the list keep their current values.
            for (int i = 0; i < this.recordRowDataGridView.RowCount && i < values.Count; i++)
            {
                this.recordRowDataGridView.Rows[i].Cells["ColumnValue"].Value = values[i];
            }
        }

        private void clearValuesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Ends any edit first so the cell being edited is cleared too.
            this.recordRowDataGridView.EndEdit();
            foreach (DataGridViewRow row in this.recordRowDataGridView.Rows)
            {
                row.Cells["ColumnValue"].Value = string.Empty;
            }
        }
        #endregion

        #region IFormSettingsStorable メンバ

        public string FormSettingsID
        {
            // This prefixes "$" to the runtime type name, giving "$BatchCommandProcessorTestForm"
            // for an instance of this class.
            get { return "$" + GetType().Name; }
        }

        #endregion

        /// <summary>
        /// Disposes the processor passed to the constructor, and this also runs when the Shown
        /// handler closes the form after a failed init.
        /// </summary>
        private void BatchCommandProcessorTestForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (null != BatchCommandProcessor)
            {
                this.BatchCommandProcessor.Dispose();
            }
        }
   }
}
