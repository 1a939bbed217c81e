/*
 * A grid that builds a signal's attribute list one row at a time. Initialize binds the signal's
 * request or response attributes and empties the grid. A value confirmed with Return goes through
 * OnAttributeValueValidated, which rebuilds signalAttributes from the rows up to the current one
 * and encodes them. AppendNextAttribute then adds a row for the next attribute that GetBytes
 * reports as required, or reports Complete when there is none. Editing any value removes every row
 * below it, so the list is rebuilt from that row on. A static history pre-fills values for
 * attribute names entered before.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using PbxCommunicator;
using PbxCommunicator.SignalProcessor;

namespace XMAT_Test {
    class SignalAttributesDataGridView : DataGridView
    {
        public enum ColumnName { Name, Type, Size, Value }
        public enum Status { Incomplete, Complete }
        protected Signal signal;
        protected SignalAttributes signalAttributes;
        private readonly bool isRsp;
        /// <summary>
        /// Both callbacks are invoked without a null check, so each must be supplied.
        /// </summary>
        private readonly Action<Status> statusReportAction;
        private readonly Action<DataGridViewCell> valueChangedReportAction;
        /// <summary>
        /// Last encoding returned by signalAttributes.GetBytes, replaced on every successful
        /// validation and append.
        /// </summary>
        public byte[] Bytes;
        /// <summary>
        /// Static, so values are shared across all grids in the process and outlive Initialize. It
        /// is keyed by attribute name, and a later value for the same name replaces the earlier
        /// one.
        /// </summary>
        private static Dictionary<string, string> attributeInputHistoryDictionary = new Dictionary<string, string>();

        public SignalAttributesDataGridView(bool isRsp, Action<Status> statusReportAction, Action<DataGridViewCell> valueChangedReportAction) {
            this.isRsp = isRsp;
            this.statusReportAction = statusReportAction;
            this.valueChangedReportAction = valueChangedReportAction;
            AllowUserToAddRows = false;                                     // ユーザによる行追加抑制
            AllowUserToDeleteRows = false;                                  // ユーザによる行削除抑制
            AllowUserToResizeColumns = false;                               // ユーザによるカラム幅変更を抑止
            AllowUserToResizeRows = false;                                  // ユーザによる行高さ変更を抑止
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells; // カラム幅の自動調整
            ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize; // カラムヘッダ高さの自動調整
            MultiSelect = false;                                            // 複数行選択: しない
            StandardTab = true;                                             // 標準的なタブキー動作
            RowHeadersVisible = false;                                      // 行ヘッダ非表示
            {
                // Columns are added in ColumnName order because cells are looked up by
                // (int)ColumnName.
                DataGridViewColumn c = new ReadonlyTextBoxColumn();
                c.HeaderCell.Value = ColumnName.Name.ToString();
                Columns.Add(c);
            }
            {
                DataGridViewColumn c = new ReadonlyTextBoxColumn();
                c.HeaderCell.Value = ColumnName.Type.ToString();
                Columns.Add(c);
            }
            {
                DataGridViewColumn c = new ReadonlyTextBoxColumn();
                c.HeaderCell.Value = ColumnName.Size.ToString();
                Columns.Add(c);
            }
            {
                DataGridViewColumn c = new DataGridViewTextBoxColumn();
                c.HeaderCell.Value = ColumnName.Value.ToString();
                // New rows get this cell type in the Value column, which AppendNextAttribute
                // relies on when it casts.
                c.CellTemplate = new CdlAttributesDataGridViewTextBoxCell();
                c.SortMode = DataGridViewColumnSortMode.NotSortable;
                Columns.Add(c);
            }
            Enter += CdlAttributesDataGridView_Enter;
        }

        private void CdlAttributesDataGridView_Enter(object sender, EventArgs e) {
            // Set on each Enter so that a focused cell starts editing at once; the current cell is
            // also scrolled into view.
            EditMode = DataGridViewEditMode.EditOnEnter; // セル編集は直接入力
            if (CurrentCell != null) {
                FirstDisplayedCell = CurrentCell;
            }
        }

        public void Initialize(Signal signal) {
            // A fixed-width font chosen by whether the thread culture is ja-JP.
            Font = new Font(Thread.CurrentThread.CurrentCulture.Name == "ja-JP" ? "ＭＳ ゴシック" : "Courier New", 9f);

            this.signal = signal;
            signalAttributes = isRsp ? this.signal.Response : this.signal.Request;
            // signal and signalAttributes are null until this runs, so Initialize must come before
            // the other methods. No row is added here; AppendNextAttribute does that.
            clearAttributes();
            this.Rows.Clear();
            statusReportAction(Status.Incomplete);
        }

        protected virtual void clearAttributes() {
            signalAttributes.Clear();
        }

        /// <summary>
        /// 属性値入力完了時処理
        /// </summary>
        public void OnAttributeValueValidated() {
            // Rebuilds from scratch: clear, drop the rows below the current one, then replay the
            // rows in order. For example, with rows A, B and C and the caret on B, C is removed, A
            // is set, then B, and the set is encoded.
            clearAttributes();
            if (CurrentCell.RowIndex != RowCount - 1) {
                OnAttributeValueChanged();
            }

            string attributeName;
            string attributeValue = string.Empty;

            for (int i = 0; i < CurrentCell.RowIndex; i++) {
                attributeName = Rows[i].Cells[(int)ColumnName.Name].FormattedValue.ToString();
                attributeValue = Rows[i].Cells[(int)ColumnName.Value].FormattedValue.ToString();
                signalAttributes[attributeName] = attributeValue;
            }

            attributeName = CurrentRow.Cells[(int)ColumnName.Name].FormattedValue.ToString();
            try {
                attributeValue = CurrentCell.FormattedValue.ToString();
                signalAttributes[attributeName] = attributeValue;
                AttributeRecord dummy;
                // GetBytes here checks the value. On SignalException the message is shown and the
                // method returns before the history update and the append, leaving the row in
                // place.
                Bytes = signalAttributes.GetBytes(out dummy);
            }
            catch (SignalException se) {
                MessageBox.Show(se.Message);
                return;
            }

            // Keyのattribute名でvalueのattributeの値を保存(attribute名が重複している場合、前のattributeの値を切り捨て)
            attributeInputHistoryDictionary[attributeName] = attributeValue;

            AppendNextAttribute();
        }

        public void AppendNextAttribute() {
            AttributeRecord requiredAttribute;
            // The out parameter names the next attribute still needed, or is null when the
            // attribute set is complete.
            Bytes = signalAttributes.GetBytes(out requiredAttribute);
            if (requiredAttribute == null) {
                statusReportAction(Status.Complete);
                return;
            }
            statusReportAction(Status.Incomplete);

            int newRowIndex = Rows.Add(new object[] {
                requiredAttribute.Name,
                requiredAttribute.AttributeType,
                requiredAttribute.Size
            });

            if (attributeInputHistoryDictionary.ContainsKey(requiredAttribute.Name)) {
                // Pre-fills a value entered earlier for an attribute of the same name, in this
                // grid or any other.
                Rows[newRowIndex].Cells[(int)ColumnName.Value].Value = attributeInputHistoryDictionary[requiredAttribute.Name];
            }

            CdlAttributesDataGridViewTextBoxCell valueCell = (CdlAttributesDataGridViewTextBoxCell)Rows[newRowIndex].Cells[(int)ColumnName.Value];
            // 属性タイプが文字列(メッセージ名、Privacy-Entry Number、Privacy-PIN Code)の場合、日本語を入力できる
            valueCell.ImeMode = (requiredAttribute.AttributeType == AttributeRecord.AttributeTypes.CHAR ||
                                 requiredAttribute.AttributeType == AttributeRecord.AttributeTypes.LCD_CHAR) ? ImeMode.NoControl : ImeMode.Disable;

            // 新しい属性入力欄を選択
            Rows[RowCount - 1].Cells[(int)ColumnName.Value].Selected = true;
        }

        public void AppendSignalAttributes(List<AttributeRecord> attributeRecordList) {
            // Only adds rows: signalAttributes and the status callback are left untouched, and
            // each parsed value is stored in the history.
            foreach (AttributeRecord attribute in attributeRecordList) {
                if (attribute.IsCommonAttribute) {
                    continue;
                }

                //  *FPC *Sigtype等共通属性を処理対象外としている
                Rows.Add(new object[] {
                    attribute.Name,
                    attribute.AttributeType,
                    attribute.Size,
                    attribute.ParsedValue
                });

                attributeInputHistoryDictionary[attribute.Name] = attribute.ParsedValue;
            }
        }

        public void OnAttributeValueChanged() {
            valueChangedReportAction(CurrentCell);
            // ii is never incremented: each pass removes the row right after the current one until
            // the current row is last. With 5 rows and the current row at index 1, three removals
            // take RowCount from 5 to 2.
            for (int ii = CurrentRow.Index; ii < RowCount - 1;) {
                DataGridViewRow nextRow = Rows[ii + 1];
                Rows.Remove(nextRow);
            }
        }

        /// <summary>
        /// Under Mono the Value cell edits through Mono's own DataGridViewTextBoxEditingControl in place of
        /// CdlAttributesDataGridViewEditingControl, so its Enter and text change are handled here as that control does.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData) {
            if (keyData == Keys.Return && IsCurrentCellInEditMode && EditingControl is DataGridViewTextBoxEditingControl) {
                // EndEdit commits the typed text so that OnAttributeValueValidated reads it, and
                // returning true stops the grid's own Return handling.
                EndEdit();
                OnAttributeValueValidated();
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        protected override void OnEditingControlShowing(DataGridViewEditingControlShowingEventArgs e) {
            base.OnEditingControlShowing(e);
            if (e.Control is DataGridViewTextBoxEditingControl) {
                // Removing before adding keeps at most one subscription when the same control is
                // shown again.
                e.Control.TextChanged -= editingControl_TextChanged;
                e.Control.TextChanged += editingControl_TextChanged;
            }
        }

        private void editingControl_TextChanged(object sender, EventArgs e) {
            OnAttributeValueChanged();
        }
    }
}
