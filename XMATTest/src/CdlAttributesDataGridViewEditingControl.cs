/*
 * A text box that edits the grid's Value cells and passes each edit back to the hosting
 * SignalAttributesDataGridView. OnPreviewKeyDown claims Return so that OnKeyDown receives it.
 * OnKeyDown then ends the edit and asks the grid to validate the value and append the next row.
 * Every text change marks the cell dirty. Once IsInitialing is false, a text change also makes the
 * grid drop all rows below the current one. The hosting cell sets IsInitialing around its own
 * initialization, so the value loaded into the editor is not treated as a user edit.
 */
using System;
using System.Windows.Forms;
using XMAT.CommandForms;

namespace XMAT_Test
{
    internal class CdlAttributesDataGridViewEditingControl : TextBox, IDataGridViewEditingControl
    {
        private DataGridView dataGridView;
        private int rowIndex;
        private bool isValueChanged;

        /// <summary>
        /// 値入力は不可です。
        /// </summary>
        public bool IsInitialing = true;

        public CdlAttributesDataGridViewEditingControl() {
            BackColor = XColors.ActiveControlBackColor;
            Dock = DockStyle.Fill;
            Anchor = AnchorStyles.Left;
        }

        /// <summary>
        /// Casts the host grid, so the control only works inside a SignalAttributesDataGridView;
        /// any other grid throws InvalidCastException here.
        /// </summary>
        private SignalAttributesDataGridView cdlAttributeDataGridView {
            get { return (SignalAttributesDataGridView)this.dataGridView; }
        }

        protected override void OnTextChanged(EventArgs e) {
            // The cell is marked dirty before the IsInitialing check, so even the loaded value
            // counts as a pending change for the grid.
            isValueChanged = true;
            EditingControlDataGridView.NotifyCurrentCellDirty(true);
            base.OnTextChanged(e);

            if (IsInitialing) {
                return;
            }
            cdlAttributeDataGridView.OnAttributeValueChanged();
        }

        protected override void OnValidated(EventArgs e) {
            base.OnValidated(e);
        }

        protected override void OnKeyDown(KeyEventArgs e) {
            if (e.KeyCode == Keys.Return) {
                // Handled stops the text box from processing Return itself, and EndEdit commits
                // the text so that the grid's validation reads it from the cell.
                e.Handled = true;
                dataGridView.EndEdit();
                cdlAttributeDataGridView.OnAttributeValueValidated();
            }
            else {
                base.OnKeyDown(e);
            }
        }

        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e) {
            if (e.KeyCode == Keys.Return) {
                // Makes Return an input key, so it reaches OnKeyDown instead of being taken by the
                // grid as a dialog key.
                e.IsInputKey = true;
            }
            else {
                base.OnPreviewKeyDown(e);
            }
        }

        #region 【IDataGridViewEditingControl実装部】

        #region properties

        public virtual object EditingControlFormattedValue {
            get { return Text; }
            set { Text = (string)value; }
        }

        #endregion
        #region methods

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context) {
            return EditingControlFormattedValue;
        }

        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle) {
        }

        public int EditingControlRowIndex {
            get { return rowIndex; }
            set { rowIndex = value; }
        }

        public bool EditingControlWantsInputKey(Keys key, bool dataGridViewWantsInputKey) {
            // Masking with KeyCode drops modifiers, so Shift+Tab also goes to the grid. Left stays
            // in the box unless the caret is at the start. Right goes to the grid only at the end
            // of the text or when the whole text is selected; for example, with Text "AB" and
            // SelectionStart 2, Right goes to the grid.
            switch (key & Keys.KeyCode) {
                case Keys.Tab:
                case Keys.Prior:
                case Keys.Next:
                case Keys.Up:
                case Keys.Down:
                    return false;
                case Keys.Left:
                    return SelectionStart != 0;
                case Keys.Right:
                    return SelectionStart != Text.Length && !(SelectionStart == 0 && SelectionLength == Text.Length);
                default:
                    return true;
            }
        }

        public void PrepareEditingControlForEdit(bool selectAll) {
        }

        #endregion
        #region properties

        public bool RepositionEditingControlOnValueChange {
            get { return false; }
        }

        public DataGridView EditingControlDataGridView {
            get { return dataGridView; }
            set { this.dataGridView = value; }
        }

        public bool EditingControlValueChanged {
            get { return isValueChanged; }
            set { isValueChanged = value; }
        }

        public Cursor EditingPanelCursor {
            get { return base.Cursor; }
        }

        #endregion

        #endregion
    }
}
