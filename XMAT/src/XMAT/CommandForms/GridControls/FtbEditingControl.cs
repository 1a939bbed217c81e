/*
 * Provides a text-box editor for DataGridView cells that writes each text change straight into the
 * hosting grid's data and lets arrow keys step the value. The grid supplies itself and the row
 * index through the interface properties. Every text change marks the cell dirty and, once
 * IsInitialing is false, stores the text and runs the grid's on-change processing. The route
 * depends on whether the grid is a GridControlDGV, CdnGridControlDGV or HorizontalGridControlDGV.
 * Up and Down ask the matching Evaluator for a replacement text, which then flows through the same
 * text-change path.
 */
using System;
using System.Windows.Forms;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms.GridControls
{
    internal class FtbEditingControl : XTextBox, IDataGridViewEditingControl
    {
        //implements IDataGridViewEditingControl
        protected DataGridView DataGridView;
        protected bool ValueChanged;
        /// <summary>
        /// Starts true; while it stays true, text changes only mark the cell dirty and never reach
        /// the grid's data or on-change processing.
        /// </summary>
        public bool IsInitialing = true;

        public FtbEditingControl()
        {
            //テンキーでの数字の入力をできるようする
            TabStop = false;
            // Arrow keys reach this handler only because EditingControlWantsInputKey keeps them
            // from the grid.
            KeyDown += new KeyEventHandler(FtbEditingControl_KeyDown);
        }

        //4.4
        //矢印キーによるupdown処理
        protected virtual void FtbEditingControl_KeyDown(object sender, KeyEventArgs e)
        {
            // Until the grid assigns itself through EditingControlDataGridView, keys get only
            // default text-box handling.
            if (DataGridView == null) return;

            switch (e.KeyData)
            {
                case Keys.Escape:
                    // EndEdit commits the current text rather than discarding it.
                    DataGridView.EndEdit();
                    e.Handled = true;
                    break;
                case Keys.Up:
                case Keys.Down:
                case Keys.Control | Keys.Up:
                case Keys.Control | Keys.Down:
                    // The evaluator comes from a different source for each grid type.
                    Evaluator evaluator;
                    if (DataGridView is GridControlDGV)
                    {
                        // rowIndex is the value the grid set through EditingControlRowIndex.
                        evaluator = ((GridControlDGV)DataGridView).GetCellEvaluator(DataGridView.CurrentCell.ColumnIndex, rowIndex);
                    }
                    else if (DataGridView is CdnGridControlDGV)
                    {
                        evaluator = ((CdnDataGridViewRow)DataGridView.CurrentRow).Evaluator;
                    }
                    else if (DataGridView is HorizontalGridControlDGV)
                    {
                        evaluator = ((HorizontalGridControlDGV)DataGridView).GetCellEvaluator(DataGridView.CurrentCell);
                    }
                    else
                    {
                        // Any other grid type leaves the key unhandled and the text unchanged.
                        break;
                    }
                    // A null result means the evaluator offers no new value, so the text stays as
                    // typed.
                    string value = evaluator.GetUpDownControlValue(Text, e.KeyData);
                    if (value != null)
                    {
                        // Assigning Text raises OnTextChanged, so the stepped value is stored and
                        // processed like typed input; SelectAll makes the next keystroke replace
                        // it.
                        Text = value;
                        SelectAll();
                    }
                    // Marked handled so the caret does not move and the grid does not change row.
                    e.Handled = true;
                    break;
            }
        }


        protected override void OnTextChanged(EventArgs e)
        {
            // The cell is marked dirty before base raises TextChanged, so handlers already see a
            // dirty cell.
            ValueChanged = true;
            EditingControlDataGridView.NotifyCurrentCellDirty(true);

            base.OnTextChanged(e);

            //foreachループで一項目ずつ処理するチェク
            if (IsInitialing) return;

            //編集セルのvalueがそのまま値となる
            DataGridViewCell cell = EditingControlDataGridView.CurrentCell;
            // Each branch stores Text in the grid's data before running the on-change step, so
            // that step sees the new value.
            if (EditingControlDataGridView is GridControlDGV)
            {
                ((IGridColumn)EditingControlDataGridView.Columns[cell.ColumnIndex]).SetCellValue(cell.RowIndex, Text);
                ((GridControlDGV)EditingControlDataGridView).DoCellOnChangeProcess(cell.ColumnIndex, cell.RowIndex, Text);
            }
            else if (EditingControlDataGridView is CdnGridControlDGV)
            {
                CdnDataGridViewRow dgvrow = (CdnDataGridViewRow)EditingControlDataGridView.CurrentRow;
                dgvrow.SetDataCellValue(Text);
                dgvrow.DoOnChangeProcess();

            }
            else if (EditingControlDataGridView is HorizontalGridControlDGV)
            {
                HorizontalGridControlDGV grid = (HorizontalGridControlDGV)EditingControlDataGridView;
                grid.SetCellValue(EditingControlDataGridView.CurrentCell, Text);
                grid.DoCellOnChangeProcess(EditingControlDataGridView.CurrentCell);
            }
        }


        #region IDataGridViewEditingControl メンバ

        public virtual object EditingControlFormattedValue
        {
            get { return Text; }
            // A non-string value throws InvalidCastException here.
            set { Text = (string)value; }
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return EditingControlFormattedValue;
        }

        /// <summary>
        /// The supplied cell style is ignored; the grid decides the look of this control.
        /// </summary>
        public virtual void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            ((XDataGridView)EditingControlDataGridView).SetEditingControlStyle(this);
        }

        private int rowIndex;
        public int EditingControlRowIndex
        {
            get
            {
                return rowIndex;
            }
            set
            {
                rowIndex = value;
            }
        }

        public bool EditingControlWantsInputKey(Keys key, bool dataGridViewWantsInputKey)
        {
            // Masking drops modifiers, so Shift+Tab becomes Tab and returns false, leaving cell
            // navigation to the grid.
            Keys keyCode = key & Keys.KeyCode;
            if (keyCode == Keys.Tab || keyCode == Keys.Return)
                return false;

            return true;
        }

        /// <summary>
        /// Nothing is prepared here, and selectAll is ignored.
        /// </summary>
        public void PrepareEditingControlForEdit(bool selectAll)
        {
        }

        public bool RepositionEditingControlOnValueChange
        {
            get { return false; }
        }

        public DataGridView EditingControlDataGridView
        {
            get
            {
                return DataGridView;
            }
            set
            {
                DataGridView = value;
            }
        }

        public bool EditingControlValueChanged
        {
            get
            {
                return ValueChanged;
            }
            set
            {
                ValueChanged = value;
            }
        }

        public Cursor EditingPanelCursor
        {
            get { return Cursor; }
        }

        #endregion

    }
}
