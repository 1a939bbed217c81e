/*
 * Shows an editable three-column grid in which each row has two read-only label cells and one data
 * cell checked by that row's evaluator. The constructor builds the columns. Initialize hooks the
 * validation and enter handlers and sizes the data column from the rows present at that moment.
 * Cell validation, the Return keys and Back/Delete all go through the row's validate or change
 * process, then refresh the cell style and tooltip from the evaluator's error message.
 * CurrentCellOnNextEnter and the inherited IsLeavingByKeyDown flag are shared state: one carries a
 * target cell into the next focus entry, the other stops validation while the grid moves the
 * current cell itself.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Util;
using XMAT;
using XMAT.CommandForms;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms
{
    class CdnGridControlDGV : XDataGridView
    {
        /// <summary>
        /// Each name is used as both column name and header text. Each value equals its column
        /// index because the constructor adds the columns in this order, so casts such as
        /// (int)ColumnNames.DATA index Columns and cells directly.
        /// </summary>
        public enum ColumnNames
        {
            CDN,
            FUNC,
            DATA
        }

        /// <summary>
        /// ProcessCmdKey handles only these two messages (plain and Alt-modified key presses) and
        /// passes every other message to the base class.
        /// </summary>
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_SYSKEYDOWN = 0x0104;

        /// <summary>
        /// Consumed once: the Enter handler makes it current on the next focus entry and then
        /// clears it to null.
        /// </summary>
        public DataGridViewCell CurrentCellOnNextEnter = null;

        private readonly XmlElement controlElement;
        private readonly XmlElement valueElement;

        public CdnGridControlDGV(XmlElement controlElement, XmlElement valueElement)
        {
            this.controlElement = controlElement;
            this.valueElement = valueElement;

            // Columns size to their content, except DATA, which opts out below and gets a fixed
            // width from adjustDataColumnWidth.
            AllowUserToResizeColumns = false;
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            RowHeadersVisible = false;
            Margin = new Padding(3);

            // CDN
            DataGridViewTextBoxColumn cdnColumn = new DataGridViewTextBoxColumn();
            cdnColumn.Name = ColumnNames.CDN.ToString();
            cdnColumn.HeaderText = ColumnNames.CDN.ToString();
            // CDN and FUNC are read-only with a light background, so the DATA column is the only
            // one that accepts input.
            cdnColumn.ReadOnly = true;
            cdnColumn.DefaultCellStyle.BackColor = SystemColors.ControlLight;
            cdnColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            cdnColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            cdnColumn.HeaderCell.Style.Font = CommandForm.GetControlFont(this, CommandForm.LabelFontStyle);
            Columns.Add(cdnColumn);

            // FUNC
            DataGridViewTextBoxColumn funcColumn = new DataGridViewTextBoxColumn();
            funcColumn.Name = ColumnNames.FUNC.ToString();
            funcColumn.HeaderText = ColumnNames.FUNC.ToString();
            funcColumn.ReadOnly = true;
            funcColumn.DefaultCellStyle.BackColor = SystemColors.ControlLight;
            funcColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            funcColumn.HeaderCell.Style.Font = CommandForm.GetControlFont(this, CommandForm.LabelFontStyle);
            Columns.Add(funcColumn);

            // DATA
            DataGridViewTextBoxColumn dataColumn = new DataGridViewTextBoxColumn();
            dataColumn.Name = ColumnNames.DATA.ToString();
            dataColumn.HeaderText = ColumnNames.DATA.ToString();
            dataColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            dataColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            // Every row's data cell is created from this template.
            dataColumn.CellTemplate = new CdnDataGridViewCell();
            dataColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            dataColumn.HeaderCell.Style.Font = CommandForm.GetControlFont(this, CommandForm.LabelFontStyle);
            Columns.Add(dataColumn);
        }

        protected override int MinimumDisplayRowCount
        {
            get
            {
                return 10;
            }
        }

        /// <summary>
        /// The handlers are attached here rather than in the constructor. Each call adds them
        /// again, so this should run once.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            CellValidating += CdnGridControlDGV_CellValidating;
            Enter += CdnGridControlDGV_Enter;

            adjustDataColumnWidth();
        }

        private void adjustDataColumnWidth()
        {
            // The enum value is the column index, matching the order in which the constructor adds
            // the columns.
            DataGridViewColumn dataColumn = Columns[(int)ColumnNames.DATA];
            using (Graphics g = CreateGraphics())
            {
                // The header's preferred width is the lower bound, so the header text is not
                // clipped.
                int headerMinWidth = dataColumn.GetPreferredWidth(DataGridViewAutoSizeColumnMode.ColumnHeader, true);
                int maxDisplayLength = 0;
                int cellMinWidth = 0;

                // The foreach casts every row to CdnDataGridViewRow, so a row of any other type
                // throws InvalidCastException.
                foreach (CdnDataGridViewRow row in Rows)
                {
                    maxDisplayLength = Math.Max(maxDisplayLength, row.Evaluator.MaxDisplayLength);
                }
                // Builds a string of maxDisplayLength zeros as the widest expected value. For
                // example, a maximum of 5 gives "00000", whose measured width plus two frame
                // borders is compared with the header width, and the larger one wins.
                string displayMaxString = string.Empty;
                for (int i = 0; i < maxDisplayLength; i++)
                {
                    displayMaxString += "0";
                }
                cellMinWidth = (int)Math.Ceiling(g.MeasureString(displayMaxString, Font).Width) + (WindowsAPI.FrameBorderWidth) * 2;
                dataColumn.Width = Math.Max(headerMinWidth, cellMinWidth);
            }
        }

        private void CdnGridControlDGV_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // Validation is skipped when the grid is hidden or disabled, when the cell is not in
            // DATA, or while focus or the displayed cell is changing. It is also skipped while
            // IsLeavingByKeyDown is set, because the Return handling in ProcessCmdKey has already
            // validated before it moves the cell.
            if (Visible && Enabled && !IsLeavingByKeyDown && e.ColumnIndex == (int)ColumnNames.DATA && !CommandForm.IsFocusChanging && !IsDisplayedCellChanging)
            {
                ((CdnDataGridViewRow)Rows[e.RowIndex]).DoValidateProcess(false); // disabled ValidatingEvent, bacause if exception is occured, data grid view will cause ArgumentException that cannot catch.
                // The tooltip and style are refreshed only while the grid has focus, so validation
                // caused from elsewhere does not pop up a tooltip.
                if (Focused)
                {
                    ShowCellToolTip(this[e.ColumnIndex, e.RowIndex]);
                    SetCellStyle(e.ColumnIndex, e.RowIndex, false);
                }
            }
        }

        private void CdnGridControlDGV_Enter(object sender, EventArgs e)
        {
            if (CurrentCellOnNextEnter != null)
            {
                CurrentCell = CurrentCellOnNextEnter;
                CurrentCellOnNextEnter = null;
            }
        }

        /// <summary>
        /// Checks the grid's own Visible flag and then every ancestor from the grandparent up to
        /// the root. The loop tests parent.Parent, so the direct parent's own flag is never read.
        /// For a grid in a panel on a tab page in a form, the tab page and the form are checked.
        /// </summary>
        public bool IsVisibleToAncestorContainer
        {
            get
            {
                if (!Visible)
                {
                    return false;
                }
                for (Control parent = this.Parent; parent != null; parent = parent.Parent)
                {
                    if (parent.Parent == null)
                    {
                        break;
                    }
                    else
                    {
                        if (!parent.Parent.Visible)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
        }

        public override void SetCellStyle(int columnIndex, int rowIndex, bool isCurrentCell)
        {
            DataGridViewCell cell = this[columnIndex, rowIndex];

            // A disabled grid shows every cell in plain control colours, with no error or active
            // highlight.
            if (!base.IsEnabled)
            {
                cell.Style.ForeColor = DefaultCellStyle.ForeColor;
                cell.Style.BackColor = SystemColors.Control;
                cell.Style.SelectionForeColor = cell.Style.ForeColor;
                cell.Style.SelectionBackColor = cell.Style.BackColor;
                return;
            }

            bool isError = false;
            if (columnIndex == (int)ColumnNames.DATA)
            {
                // Only DATA cells can show an error, and only when the row's evaluator holds a
                // non-empty message.
                isError = !String.IsNullOrEmpty(((CdnDataGridViewRow)Rows[rowIndex]).Evaluator.ErrorMessage);
            }

            cell.Style.ForeColor = isError ? Color.Red : DefaultCellStyle.ForeColor;
            cell.Style.SelectionForeColor = cell.Style.ForeColor;

            if (cell.ReadOnly)
            {
                cell.Style.BackColor = SystemColors.Control;
            }
            else
            {
                // The active background is used only when the grid has been entered and this is
                // the current cell. Both operands are bools, so & gives the same result as &&.
                if (IsEntered & isCurrentCell)
                {
                    cell.Style.BackColor = isError ? XColors.ActiveErrorControlBackColor : XColors.ActiveControlBackColor;
                }
                else
                {
                    cell.Style.BackColor = this.Enabled ? DefaultCellStyle.BackColor : SystemColors.Control;
                }
            }
            // Selection colours copy the normal ones, so a selected cell looks the same as an
            // unselected one and only the error or active colours stand out.
            cell.Style.SelectionBackColor = cell.Style.BackColor;

            // An editor that is already open is coloured directly, along with its panel, so it
            // matches the style just set on the cell.
            if (isCurrentCell && cell.IsInEditMode)
            {
                Control editingControl = EditingControl;
                if (editingControl != null)
                {
                    editingControl.ForeColor = cell.Style.SelectionForeColor;
                    editingControl.BackColor = cell.Style.SelectionBackColor;
                    if (EditingPanel != null)
                    {
                        EditingPanel.BackColor = cell.Style.SelectionBackColor;
                    }
                }
            }
        }

        public override void ShowCellToolTip(DataGridViewCell cell)
        {
            // The cast comes before the read-only check, so the cell's row must be a
            // CdnDataGridViewRow even for cells that get no tooltip.
            Evaluator evaluator = ((CdnDataGridViewRow)cell.OwningRow).Evaluator;
            if (!IsEnabled || cell.ReadOnly)
            {
                CommandForm.HideToolTip();
                return;
            }
            try
            {
                // Positions are taken relative to the parent from accessibility bounds. Combo box
                // cells get the tooltip at their right edge, and all other cells get it below.
                int x = cell.AccessibilityObject.Bounds.X - this.Parent.AccessibilityObject.Bounds.X;
                int y = cell.AccessibilityObject.Bounds.Y - this.Parent.AccessibilityObject.Bounds.Y;
                if (cell is DataGridViewComboBoxCell)
                {
                    x = x + cell.AccessibilityObject.Bounds.Width;
                }
                else
                {
                    y = y + cell.AccessibilityObject.Bounds.Height;
                }
                CommandForm.ShowToolTip(Parent, evaluator, new Point(x, y));
            }
            catch (NullReferenceException)
            {
                // A missing parent or bounds hides the tooltip instead of throwing.
                CommandForm.HideToolTip();
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (msg.Msg != WM_KEYDOWN && msg.Msg != WM_SYSKEYDOWN)
            {
                return base.ProcessCmdKey(ref msg, keyData);
            }

            if (CurrentCell == null)
            {
                return base.ProcessCmdKey(ref msg, keyData);
            }

            if (!IsEnabled)
            {
                return base.ProcessCmdKey(ref msg, keyData);
            }

            CdnDataGridViewRow row = (CdnDataGridViewRow)CurrentRow;
            // Decides whether Back/Delete and Return get the special data-cell handling below.
            bool isDataCell = CurrentCell == row.DataCell;

            if (keyData == Keys.Back || keyData == Keys.Delete)
            {
                // Outside edit mode, Back or Delete clears the cell and the evaluator's XML value,
                // runs the change process, and opens the editor with its content selected.
                // Returning true consumes the key.
                if (isDataCell && !IsCurrentCellInEditMode && !CurrentCell.ReadOnly)
                {
                    CurrentCell.Value = string.Empty;
                    row.Evaluator.ValueElement.InnerText = string.Empty;
                    row.DoOnChangeProcess();
                    BeginEdit(true);
                    return true;
                }
            }

            if (isDataCell)
            {
                if (keyData == Keys.Return || keyData == (Keys.Return | Keys.Shift))
                {
                    // Return and Shift+Return validate first. On a failed result, plain Return
                    // restyles the cell and stays on it, while Shift+Return goes on to move back.
                    ProcessResult result = row.DoValidateProcess(false); // disabled ValidatingEvent, bacause if exception is occured, data grid view will cause ArgumentException that cannot catch.
                    ShowCellToolTip(CurrentCell);
                    if (result.IsNotNormalEnd && keyData == Keys.Return)
                    {
                        SetCellStyle(CurrentCell.ColumnIndex, CurrentCell.RowIndex, true);
                        return true;
                    }
                }

                if (keyData == Keys.Return) // Target cell is last row
                {
                    // On the last row, if no editable cell lies to the left of the current one,
                    // Return on an empty cell sends Tab to leave the grid instead of moving within
                    // it.
                    if (CurrentRow.Index == RowCount - 1 && !CurrentCell.OwningColumn.ReadOnly && !CurrentRow.ReadOnly && !CurrentCell.ReadOnly)
                    {
                        bool isFirstCell = true;
                        for (int i = CurrentCell.ColumnIndex - 1; i >= 0; i--)
                        {
                            if (!CurrentRow.Cells[i].ReadOnly)
                            {
                                isFirstCell = false;
                                break;
                            }
                        }
                        if (isFirstCell)
                        {
                            bool isEmpty = false;
                            if (CurrentCell.Value == null || string.IsNullOrEmpty(CurrentCell.Value.ToString()))
                            {
                                isEmpty = true;
                            }

                            if (isEmpty)
                            {
                                SendKeys.SendWait("{TAB}");
                                return true;
                            }
                        }
                    }
                }
            }

            switch (keyData)
            {
                case Keys.Return:
                    {
                        // The flag is set around the cell change so that
                        // CdnGridControlDGV_CellValidating skips validation that has already been
                        // done. If there is no next cell, Tab leaves the grid.
                        DataGridViewCell nextCell = GetNextObjectiveCell(CurrentCell);
                        if (nextCell != null)
                        {
                            IsLeavingByKeyDown = true;
                            CurrentCell = nextCell;
                            IsLeavingByKeyDown = false;
                        }
                        else
                        {
                            SendKeys.SendWait("{TAB}");
                        }
                        return true;
                    }
                case Keys.Return | Keys.Shift:
                    {
                        // Mirrors the Return case, moving backwards to the previous objective
                        // cell.
                        DataGridViewCell previousCell = GetPreviousObjectiveCell(CurrentCell);
                        if (previousCell != null)
                        {
                            IsLeavingByKeyDown = true;
                            CurrentCell = previousCell;
                            IsLeavingByKeyDown = false;
                        }
                        else
                        {
                            SendKeys.SendWait("{TAB}");
                        }
                        return true;
                    }
                default:
                    return base.ProcessCmdKey(ref msg, keyData);
            }
        }
    }
}
