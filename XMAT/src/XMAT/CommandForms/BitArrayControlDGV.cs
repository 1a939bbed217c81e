/*
 * Shows a row of bit flags as a two-row grid, with one column per CheckBoxEvaluator, an ON row
 * that stands for "1" and an OFF row that stands for "0". The row that matches each evaluator's
 * display value is painted red, so the grid reads like a set of toggles. Mouse clicks, and Up or
 * Down on an enabled column, route the new bit through SetBitValueAndPerformEventProcess. That
 * method stores it in the evaluator and runs the column's event processes. Left, Right, Enter and
 * Shift+Enter move between visible columns, landing on the cell that holds the current value.
 * DoValidateAllBits replays the display values of enabled, unvalidated columns through the same
 * path.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using XMAT.CommandProcessors;
using XMAT.Properties;

namespace XMAT.CommandForms
{
    class BitArrayControlDGV : XDataGridView
    {
        /// <summary>
        /// ProcessCmdKey swallows these exact key combinations before the grid sees them, which
        /// blocks the grid's own jumping, paging, edit, clear and cancel keys. The match covers the
        /// modifiers too, so Shift+Home is not in the list and falls through to the grid.
        /// </summary>
        private static readonly List<Keys> ignoreKeysList = new List<Keys>
        {
            Keys.Home,
            Keys.Home | Keys.Control,
            Keys.End,
            Keys.End | Keys.Control,
            Keys.PageUp,
            Keys.PageUp | Keys.Control,
            Keys.PageDown,
            Keys.PageDown | Keys.Control,
            Keys.Tab | Keys.Control,
            Keys.Tab | Keys.Shift | Keys.Control,
            Keys.Up | Keys.Control,
            Keys.Up | Keys.Alt,
            Keys.Down | Keys.Control,
            Keys.Down | Keys.Alt,
            Keys.Left | Keys.Control,
            Keys.Right | Keys.Control,
            Keys.F2,
            Keys.F4,
            Keys.Space,
            Keys.Escape,
            Keys.Back,
            Keys.Delete,
            Keys.Enter | Keys.Control,
            Keys.D0 | Keys.Control,
            Keys.NumPad0 | Keys.Control
        };
        private readonly XmlElement valueElement;
        private readonly List<CheckBoxEvaluator> checkBoxEvaluatorList;
        /// <summary>
        /// Grid-level enable flag, combined with each evaluator's IsEnabled. A column accepts
        /// changes only when both are true.
        /// </summary>
        private bool isEnabled = true;

        public BitArrayControlDGV(XmlElement valueElement, List<CheckBoxEvaluator> checkBoxEvaluatorList)
        {
            this.valueElement = valueElement;
            this.checkBoxEvaluatorList = checkBoxEvaluatorList;
            // Column widths follow the header text and users cannot resize them. Cells never enter
            // text editing, so values change only through clicks and the keys handled below.
            this.AllowUserToResizeColumns = false;
            this.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.ColumnHeader;
            this.EditMode = DataGridViewEditMode.EditProgrammatically;
            this.ReadOnly = true;
            this.ScrollBars = ScrollBars.None;

            this.CellFocusPen.Brush = Brushes.Aqua;

            // Column i holds evaluator i, and the index lookups throughout this class depend on
            // that order. Columns of invisible evaluators stay in the grid but are hidden, so
            // navigation skips them.
            foreach (CheckBoxEvaluator checkBoxEvaluator in this.checkBoxEvaluatorList)
            {
                DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn()
                {
                    Name = checkBoxEvaluator.ValueElement.Name,
                    SortMode = DataGridViewColumnSortMode.NotSortable,
                    Visible = checkBoxEvaluator.IsVisible,
                    Tag = checkBoxEvaluator
                };
                Columns.Add(column);
                column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            }

            // Row 0 is ON and maps to value "1", and row 1 is OFF and maps to "0". The click, key
            // and effective-cell logic all assume these two rows.
            Rows.Add();
            Rows.Add();
            Rows[0].HeaderCell.Value = "ON";
            Rows[1].HeaderCell.Value = "OFF";

            // On entry, focus goes to the value-holding cell of the current column. If there is no
            // current cell or it is hidden, the search starts from column 0 and takes the first
            // visible column.
            this.Enter += delegate
            {
                DataGridViewCell cell = getNextCellToFocus(this.CurrentCell == null || !this.CurrentCell.Visible ? 0 : this.CurrentCell.ColumnIndex);
                if (cell != null)
                {
                    this.CurrentCell = cell;
                }
            };
            this.CurrentCellChanged += delegate
            {
                // SetCellStyle(CurrentCell.ColumnIndex, CurrentCell.RowIndex, true)が正しく反映されないときがあるので、
                // FocusedChangedイベントハンドラでは何もせず、CurrentCellChangedで設定する
                if (this.CurrentCell != null)
                {
                    SetCellStyle(this.CurrentCell.ColumnIndex, this.CurrentCell.RowIndex, true);
                }
            };
            this.CellMouseClick += new DataGridViewCellMouseEventHandler(
                delegate (object sender, DataGridViewCellMouseEventArgs e)
                {
                    // Header cells have index -1 and are ignored. A click on a disabled column
                    // still restyles both rows and shows the tooltip, but it changes no value.
                    if (e.Button == MouseButtons.Left && e.ColumnIndex >= 0 && e.RowIndex >= 0)
                    {
                        if (isColumnEnabled(e.ColumnIndex))
                        {
                            // Clicking either row sets that row's bit: row 0 gives "1" and row 1
                            // gives "0", even when that bit is already set.
                            this.SetBitValueAndPerformEventProcess(this.checkBoxEvaluatorList[e.ColumnIndex], e.RowIndex == 0 ? "1" : "0");
                        }
                        this.SetCellStyle(e.ColumnIndex, e.RowIndex, true);
                        this.SetCellStyle(e.ColumnIndex, e.RowIndex == 0 ? 1 : 0, false);
                        ShowCellToolTip(this[e.ColumnIndex, e.RowIndex]);
                    }
                });
        }

        private bool isColumnEnabled(int columnIndex)
        {
            return this.isEnabled && checkBoxEvaluatorList[columnIndex].IsEnabled;
        }

        public override void Initialize()
        {
            base.Initialize();
            foreach (CheckBoxEvaluator checkBoxEvaluator in this.checkBoxEvaluatorList)
            {
                checkBoxEvaluator.Initialize();
            }
        }

        /// <summary>
        /// Setting this only stores the flag. Cell colors stay as they are until SetCellStyle is
        /// called again for each cell.
        /// </summary>
        public override bool IsEnabled
        {
            get { return this.isEnabled; }
            set { this.isEnabled = value; }
        }

        public override void ShowCellToolTip(DataGridViewCell cell)
        {
            if (this.CommandForm == null)
            {
                return;
            }
            if (!this.IsEnabled)
            {
                this.CommandForm.HideToolTip();
                return;
            }
            // The tooltip is always anchored under the OFF cell of the column, whichever row was
            // clicked. Screen bounds are turned into coordinates relative to Parent. For example,
            // a cell at X=500, Y=300, height 20 under a parent at X=400, Y=250 gives Point(100,
            // 70).
            DataGridViewCell cell1 = this[cell.OwningColumn.Index, 1];
            this.CommandForm.ShowToolTip(
                this.Parent, this.checkBoxEvaluatorList[cell.OwningColumn.Index],
                new Point(
                    cell1.AccessibilityObject.Bounds.X - this.Parent.AccessibilityObject.Bounds.X,
                    cell1.AccessibilityObject.Bounds.Y - this.Parent.AccessibilityObject.Bounds.Y + cell1.AccessibilityObject.Bounds.Height));
        }

        public override void SetCellStyle(int columnIndex, int rowIndex, bool isCurrentCell)
        {
            DataGridViewCell cell = this[columnIndex, rowIndex];
            // The value-holding cell is red whether or not the column is enabled. The other cell
            // is white when the control, the grid flag and the evaluator are all enabled, and the
            // system control color otherwise. The selection color copies the back color so that
            // selecting a cell does not hide these states.
            cell.Style.BackColor = cell == getEffectiveCell(columnIndex) ? Color.Red :
                this.Enabled && this.isEnabled && checkBoxEvaluatorList[columnIndex].IsEnabled ? Color.White :
                SystemColors.Control;
            cell.Style.SelectionBackColor = cell.Style.BackColor;
        }

        private DataGridViewCell getEffectiveCell(int columnIndex)
        {
            // Only a display value of exactly "0" selects the OFF row. Any other value, including
            // empty, counts as ON.
            return this[columnIndex, this.checkBoxEvaluatorList[columnIndex].GetDisplayValue() == "0" ? 1 : 0];
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (ignoreKeysList.Contains(keyData))
            {
                return true;
            }
            // Without a current cell there is no column to act on, so every key that is not
            // ignored goes to the base handler.
            if (this.CurrentCell == null)
            {
                return base.ProcessCmdKey(ref msg, keyData);
            }
            int columnIndex = this.CurrentCell.ColumnIndex;
            int rowIndex = this.CurrentCell.RowIndex;
            CheckBoxEvaluator checkBoxEvaluator = this.checkBoxEvaluatorList[columnIndex];
            bool canExecute = this.isEnabled && checkBoxEvaluator.IsEnabled;
            switch (keyData)
            {
                case Keys.Up:
                    // Up only acts from the OFF row of an enabled column. In every case the key is
                    // consumed, so focus never leaves the column vertically.
                    if (canExecute && rowIndex == 1)
                    {
                        SetBitValueAndPerformEventProcess(checkBoxEvaluator, "1");
                        this.CurrentCell = this[columnIndex, 0]; // 下の行から上の行に移動、次の項目には移動しない
                    }
                    return true;
                case Keys.Down:
                    if (canExecute && rowIndex == 0)
                    {
                        SetBitValueAndPerformEventProcess(checkBoxEvaluator, "0");
                        this.CurrentCell = this[columnIndex, 1]; // 上の行から下の行に移動、次の項目には移動しない
                    }
                    return true;
                case Keys.Left:
                    {
                        // Searches leftward from the neighbouring column for the nearest visible
                        // one. At the first column the key is consumed and nothing moves.
                        DataGridViewCell cell = getPreviousCellToFocus(columnIndex - 1);
                        if (cell != null)
                        {
                            this.CurrentCell = cell;
                        }
                    }
                    return true;
                case Keys.Enter | Keys.Shift:
                    {
                        DataGridViewCell cell = getPreviousCellToFocus(columnIndex - 1);
                        if (cell != null)
                        {
                            this.CurrentCell = cell;
                        }
                        else
                        {
                            // When no visible column lies to the left, a Tab keystroke is sent
                            // synchronously so that focus leaves the grid.
                            SendKeys.SendWait("{TAB}"); // 現在が最初の項目の場合は、前の項目に移動
                        }
                    }
                    return true;
                case Keys.Right:
                    {
                        DataGridViewCell cell = getNextCellToFocus(columnIndex + 1);
                        if (cell != null)
                        {
                            this.CurrentCell = cell;
                        }
                    }
                    return true;
                case Keys.Enter:
                    {
                        DataGridViewCell cell = getNextCellToFocus(columnIndex + 1);
                        if (cell != null)
                        {
                            this.CurrentCell = cell;
                        }
                        else
                        {
                            SendKeys.SendWait("{TAB}"); // 現在が最後の項目の場合は、次の項目に移動
                        }
                    }
                    return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Scans from columnIndex upward and returns the value-holding cell of the first visible
        /// column, or null if none remains. Starting at Columns.Count or beyond returns null at
        /// once.
        /// </summary>
        private DataGridViewCell getNextCellToFocus(int columnIndex)
        {
            for (; columnIndex < this.Columns.Count; columnIndex++)
            {
                if (this.Columns[columnIndex].Visible)
                {
                    return getEffectiveCell(columnIndex);
                }
            }
            return null;
        }

        /// <summary>
        /// Mirror of getNextCellToFocus: scans downward, so a starting index of -1 returns null at
        /// once.
        /// </summary>
        private DataGridViewCell getPreviousCellToFocus(int columnIndex)
        {
            for (; columnIndex >= 0; columnIndex--)
            {
                if (this.Columns[columnIndex].Visible)
                {
                    return getEffectiveCell(columnIndex);
                }
            }
            return null;
        }

        public ProcessResult SetBitValueAndPerformEventProcess(CheckBoxEvaluator checkBoxEvaluator, string value)
        {
            // The form is told about the change only when the new bit differs from the stored
            // Value, and it is told before the value is set.
            if (checkBoxEvaluator.Value != value)
            {
                this.CommandForm.ReflectControlValueChanged(this.Parent as IControl);
            }
            // The error text and status are reset before SetValue, so an error message returned
            // below comes only from this attempt.
            checkBoxEvaluator.ErrorMessage = string.Empty;
            checkBoxEvaluator.Status = ControlStatus.Changed; // 再入力された場合、ステータスをChangedに戻す
            if (checkBoxEvaluator.SetValue(value).IsError)
            {
                return new ProcessResult(ProcessResultType.VALIDATING_ERROR, checkBoxEvaluator.ErrorMessage);
            }
            // Each non-null event process runs in order against the evaluator's value element. The
            // first result that is not a normal end is stored as the error and returned, and the
            // remaining processes are skipped.
            foreach (XmlElement eventProcessElement in checkBoxEvaluator.EventProcessElementList)
            {
                if (eventProcessElement != null)
                {
                    ProcessResult onChangeProcessResult = this.CommandForm.CommandFormProcessor.DoProcess(eventProcessElement.ChildNodes, checkBoxEvaluator.ValueElement);
                    if (onChangeProcessResult.IsNotNormalEnd)
                    {
                        checkBoxEvaluator.ErrorMessage = onChangeProcessResult.Message;
                        return onChangeProcessResult;
                    }
                }
            }
            return new ProcessResult();
        }

        public ProcessResult DoValidateAllBits()
        {
            foreach (DataGridViewColumn column in this.Columns)
            {
                if (isColumnEnabled(column.Index))
                {
                    CheckBoxEvaluator checkBoxEvaluator = this.checkBoxEvaluatorList[column.Index];
                    // Disabled columns and columns whose evaluator is already Validated are
                    // skipped. The others have their current display value resubmitted, and the
                    // first failure stops the loop and is returned as a validating error.
                    if (checkBoxEvaluator.Status != ControlStatus.Validated && SetBitValueAndPerformEventProcess(checkBoxEvaluator, checkBoxEvaluator.GetDisplayValue()).IsNotNormalEnd)
                    {
                        return new ProcessResult(ProcessResultType.VALIDATING_ERROR, checkBoxEvaluator.ErrorMessage);
                    }
                }
            }
            return new ProcessResult();
        }
    }
}
