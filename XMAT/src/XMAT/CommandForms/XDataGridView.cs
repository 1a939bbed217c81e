/*
 * Abstract grid base for command forms. It sets up single-cell selection with keystroke/F2 editing
 * and tracks focus and cell events to restyle cells through SetCellStyle and show tooltips through
 * ShowCellToolTip, which subclasses implement. Tooltip refreshes after scrolling or form resizing
 * are deferred to the next Paint by a flag. The focused current cell gets a self-drawn dotted
 * frame, a left click makes a cell current at once, and Ctrl+0 key-downs are swallowed. Preferred
 * size is derived from the row counts, and Initialize must be called once the grid sits on a
 * CommandForm.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using Util;

namespace XMAT.CommandForms
{
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "<保留中>")]
    abstract class XDataGridView : DataGridView
    {
        /// <summary>
        /// Not set in this class. While true, GotFocus shows no tooltip.
        /// </summary>
        protected bool IsLeavingByKeyDown;
        /// <summary>
        /// Set by scrolling and by resizing the form; the next Paint consumes it and clears it.
        /// </summary>
        private bool isUpdateToolTipNeeded;
        /// <summary>
        /// True between the Enter and Leave events.
        /// </summary>
        protected bool IsEntered;
        /// <summary>
        /// Dotted black pen used by OnCellPainting for the focus frame.
        /// </summary>
        protected readonly Pen CellFocusPen;
        /// <summary>
        /// True only while DisplayCurrentCell assigns FirstDisplayedCell, so handlers can tell that
        /// scroll apart from one started by the user.
        /// </summary>
        protected bool IsDisplayedCellChanging { get; private set; }
        /// <summary>
        /// Cached lazily by the CommandForm property.
        /// </summary>
        private CommandForm commandForm;

        public XDataGridView()
        {
            Font = CommandForm.GetControlFont(this);
            BorderStyle = BorderStyle.FixedSingle;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            AllowUserToResizeRows = false;
            StandardTab = true;
            MultiSelect = false;
            SelectionMode = DataGridViewSelectionMode.CellSelect;

            EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
            // Starts with no current cell, so no cell shows as selected.
            CurrentCell = null;
            // Selected cells keep the normal text color instead of the system highlight.
            DefaultCellStyle.SelectionForeColor = DefaultForeColor;
            DefaultCellStyle.SelectionBackColor = Color.Empty;
            ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.False;
            RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;

            CellFocusPen = new Pen(Brushes.Black) {DashStyle = DashStyle.Dot};

            Enter += XDataGridView_Enter;
            GotFocus += XDataGridView_GotFocus;
            Validated += XDataGridView_Validated;
            LostFocus += XDataGridView_LostFocus;
            Leave += XDataGridView_Leave;
            CurrentCellChanged += XDataGridView_CurrentCellChanged;
            CellEnter += XDataGridView_CellEnter;
            CellBeginEdit += XDataGridView_CellBeginEdit;
            CellValidated += XDataGridView_CellValidated;
            CellLeave += XDataGridView_CellLeave;
            EnabledChanged += XDataGridView_EnabledChanged;
            Scroll += XDataGridView_Scroll;
            Paint += XDataGridView_Paint;
        }

        public virtual void Initialize()
        {
            // Reads CommandForm when subscribing, so the grid must already be inside a
            // CommandForm; otherwise the property is null and the subscription throws.
            CommandForm.SizeChanged += (_, __) => isUpdateToolTipNeeded = true;
        }

        /// <summary>
        /// By default equals MaxRowCount, which defaults to RowCount, so the preferred height tries
        /// to show every row.
        /// </summary>
        protected virtual int MinimumDisplayRowCount
        {
            get
            {
                return MaxRowCount;
            }
        }

        protected virtual int MaxRowCount
        {
            get
            {
                return RowCount;
            }
        }

        protected CommandForm CommandForm
        {
            get
            {
                // FindForm gives null before the grid is on a form or when the form is not a
                // CommandForm; null is not cached as found, so the lookup is retried on the next
                // read.
                if (commandForm == null)
                {
                    commandForm = FindForm() as CommandForm;
                }

                return commandForm;
            }
        }

        private void XDataGridView_Enter(object sender, EventArgs e)
        {
            IsEntered = true;
            DisplayCurrentCell();
        }
        private void XDataGridView_GotFocus(object sender, EventArgs e)
        {
            if (!IsLeavingByKeyDown && CurrentCell != null)
            {
                ShowCellToolTip(CurrentCell);
            }
        }
        private void XDataGridView_Validated(object sender, EventArgs e)
        {
            if (CurrentCell != null)
            {
                // After validation the current cell is restyled as not current and any selection
                // is cleared.
                SetCellStyle(CurrentCell.ColumnIndex, CurrentCell.RowIndex, false);
            }

            ClearSelection();
        }
        private void XDataGridView_LostFocus(object sender, EventArgs e)
        {
            // The tooltip is cleared only when no cell is being edited.
            if (!IsCurrentCellInEditMode)
            {
                CommandForm.ClearToolTip();
            }
        }
        private void XDataGridView_Leave(object sender, EventArgs e)
        {
            IsEntered = false;
        }
        private void XDataGridView_CurrentCellChanged(object sender, EventArgs e)
        {
            // Skips scrolling and tooltips while the grid is hidden, when there is no current
            // cell, or when the cell's column is hidden.
            if (Visible && CurrentCell != null && CurrentCell.OwningColumn.Visible)
            {
                DisplayCurrentCell();
                ShowCellToolTip(CurrentCell);
            }
        }
        private void XDataGridView_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            // An index of -1 means a header cell, which gets no tooltip or styling.
            if (e.ColumnIndex > -1 && e.RowIndex > -1)
            {
                ShowCellToolTip(this[e.ColumnIndex, e.RowIndex]);
                SetCellStyle(e.ColumnIndex, e.RowIndex, true);
            }
        }
        private void XDataGridView_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            SetCellStyle(e.ColumnIndex, e.RowIndex, true);
        }
        private void XDataGridView_CellValidated(object sender, DataGridViewCellEventArgs e)
        {
            SetCellStyle(e.ColumnIndex, e.RowIndex, false);
        }
        private void XDataGridView_CellLeave(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex > -1 && e.RowIndex > -1)
            {
                SetCellStyle(e.ColumnIndex, e.RowIndex, false);
                CommandForm.HideToolTip();
            }
        }
        private void XDataGridView_EnabledChanged(object sender, EventArgs e)
        {
            // Scroll bars are re-enabled in both states, so a disabled grid can still be scrolled.
            VerticalScrollBar.Enabled = true;
            HorizontalScrollBar.Enabled = true;

            if (Enabled)
            {
                // On enabling, a resize pass is forced so the layout is recalculated.
                OnResize(new EventArgs());
            }

            // Every cell is restyled: enabled cells through SetCellStyle as non-current, disabled
            // cells with control-colored backgrounds and grey text on button cells.
            for (int columnIndex = 0; columnIndex < ColumnCount; columnIndex++)
            {
                for (int rowIndex = 0; rowIndex < RowCount; rowIndex++)
                {
                    if (Enabled)
                    {
                        SetCellStyle(columnIndex, rowIndex, false);
                    }
                    else
                    {
                        DataGridViewCell cell = this[columnIndex, rowIndex];
                        cell.Style.BackColor = SystemColors.Control;
                        cell.Style.SelectionBackColor = SystemColors.Control;

                        if (cell is DataGridViewButtonCell)
                        {
                            cell.Style.ForeColor = SystemColors.GrayText;
                        }
                    }
                }
            }

            Refresh();
        }
        private void XDataGridView_Scroll(object sender, ScrollEventArgs e)
        {
            isUpdateToolTipNeeded = true;
        }
        private void XDataGridView_Paint(object sender, PaintEventArgs e)
        {
            if (isUpdateToolTipNeeded)
            {
                // Only acts while the grid or its editing control has focus. The tooltip is shown
                // if the current cell is still on screen after the scroll or resize, and hidden
                // otherwise.
                if ((Focused || IsCurrentCellInEditMode) && CurrentCell != null)
                {
                    if (CurrentCell.Displayed)
                    {
                        ShowCellToolTip(CurrentCell);
                    }
                    else
                    {
                        CommandForm.HideToolTip();
                    }
                }

                isUpdateToolTipNeeded = false;
            }
        }

        public void SetEditingControlStyle(Control editingControl)
        {
            DataGridViewCellStyle cellStyle = CurrentCell.Style;
            editingControl.Font = cellStyle.Font;
            editingControl.ForeColor = cellStyle.ForeColor;
            editingControl.BackColor = cellStyle.BackColor;
        }

        public virtual bool IsEnabled
        {
            get
            {
                return EditMode == DataGridViewEditMode.EditOnKeystrokeOrF2;
            }
            set
            {
                EditMode = value ? DataGridViewEditMode.EditOnKeystrokeOrF2 : DataGridViewEditMode.EditProgrammatically;
            }
        }

        public abstract void SetCellStyle(int columnIndex, int rowIndex, bool isCurrentCell);
        public abstract void ShowCellToolTip(DataGridViewCell cell);

        /// <summary>
        /// Scans forward in row-major order from the cell to the right of the given one, skipping
        /// read-only or hidden cells and columns. Returns null when none is found. Example: with 3
        /// columns, starting at column 2 of row 0 the scan starts at column 3, finds nothing there,
        /// and continues at column 0 of row 1.
        /// </summary>
        protected DataGridViewCell GetNextObjectiveCell(DataGridViewCell cell)
        {
            int columnIndex = cell.ColumnIndex + 1;

            for (int rowIndex = cell.RowIndex; rowIndex < RowCount; rowIndex++)
            {
                while (columnIndex < ColumnCount)
                {
                    if (!this[columnIndex, rowIndex].ReadOnly
                        && this[columnIndex, rowIndex].Visible
                        && !Columns[columnIndex].ReadOnly
                        && Columns[columnIndex].Visible)
                    {
                        return this[columnIndex, rowIndex];
                    }

                    columnIndex++;
                }

                columnIndex = 0;
            }

            return null;
        }

        /// <summary>
        /// Scans backward from the cell to the left, skipping hidden rows entirely and read-only or
        /// hidden columns and read-only cells. After each visible row it continues from the last
        /// column of the row above, and it returns null when it passes row 0.
        /// </summary>
        protected DataGridViewCell GetPreviousObjectiveCell(DataGridViewCell cell)
        {
            int columnIndex = cell.ColumnIndex - 1;

            for (int rowIndex = cell.RowIndex; rowIndex >= 0; rowIndex--)
            {
                if (Rows[rowIndex].Visible)
                {
                    while (columnIndex >= 0)
                    {
                        if (!this[columnIndex, rowIndex].ReadOnly && !Columns[columnIndex].ReadOnly && Columns[columnIndex].Visible)
                        {
                            return this[columnIndex, rowIndex];
                        }

                        columnIndex--;
                    }

                    columnIndex = ColumnCount - 1;
                }
            }

            return null;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Only key-down messages are filtered; every other message goes straight to the base.
            if (msg.Msg != (int)WindowsAPI.WindowMessages.WM_KEYDOWN && msg.Msg != (int)WindowsAPI.WindowMessages.WM_SYSKEYDOWN)
            {
                return base.ProcessCmdKey(ref msg, keyData);
            }

            // Ctrl+0 from either the main keyboard or the number pad is consumed, so the grid
            // takes no action for it.
            if (keyData == (Keys.D0 | Keys.Control) || keyData == (Keys.NumPad0 | Keys.Control))
            {
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        public void DisplayCurrentCell()
        {
            // Scrolls only when the current cell is off screen and the grid is taller than its
            // column headers and wider than its row headers plus 3 pixels, leaving room to show a
            // cell.
            if (CurrentCell != null && !CurrentCell.Displayed && Height > ColumnHeadersHeight && Width > RowHeadersWidth + 3)
            {
                IsDisplayedCellChanging = true;

                try
                {
                    // Assigning FirstDisplayedCell can throw InvalidOperationException, for
                    // example during layout; the exception is ignored and the view stays where it
                    // is.
                    FirstDisplayedCell = CurrentCell;
                }
                catch (InvalidOperationException)
                {
                }

                IsDisplayedCellChanging = false;
            }
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            // The base size is computed without constraint and used as the content size.
            Size size = base.GetPreferredSize(Size.Empty);

            if (ScrollBars == ScrollBars.None)
            {
                // Without scroll bars, the scroll bar widths, heights and margins are removed from
                // the content size, and 2 pixels are added back.
                return new Size(size.Width - VerticalScrollBar.Margin.Horizontal - VerticalScrollBar.Width + 2, size.Height - HorizontalScrollBar.Margin.Vertical - HorizontalScrollBar.Height + 2);
            }
            else
            {
                DataGridViewColumn column = Columns.Cast<DataGridViewColumn>().FirstOrDefault(c => c.Visible);
                // Height taken up by the frame, the column headers when shown, and the horizontal
                // scroll bar.
                int nonCellExtraHeight = WindowsAPI.FrameBorderHeight + (ColumnHeadersVisible ? ColumnHeadersHeight : 0) + (HorizontalScrollBar == null ? 0 : HorizontalScrollBar.Height);
                // Every row is assumed to be as tall as row 0's header cell; with no rows the
                // height is 0.
                int cellHeight = RowCount > 0 ? Rows[0].HeaderCell.Size.Height : 0;

                // Width: the proposed width capped at the content width, but never less than the
                // row headers plus the first visible column. Height: the proposed height kept
                // between minimum and maximum rows, for example extra 30, row 20, minimum 3,
                // maximum 10 and proposed 100 gives max(90, 100) = 100, then min(100, 230) = 100.
                return new Size(
                    Math.Max((RowHeadersVisible ? RowHeadersWidth : 0) + (column == null ? 0 : column.Width), Math.Min(proposedSize.Width, size.Width)),
                    Math.Min(Math.Max(nonCellExtraHeight + Math.Min(MinimumDisplayRowCount, MaxRowCount) * cellHeight, proposedSize.Height), nonCellExtraHeight + MaxRowCount * cellHeight)
                );
            }
        }

        protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
        {
            // Only the current cell of the focused grid is painted here; every other cell uses
            // default painting.
            if (!Focused || e.ColumnIndex < 0 || e.RowIndex < 0 || CurrentCell != this[e.ColumnIndex, e.RowIndex])
            {
                base.OnCellPainting(e);
                return;
            }

            // Focus以外のPaintPartsを再現する
            e.Paint(e.ClipBounds, e.PaintParts ^ DataGridViewPaintParts.Focus);
            // 自分でFocus枠を表示する
            e.Graphics.DrawRectangle(CellFocusPen, e.CellBounds.X, e.CellBounds.Y, e.CellBounds.Width - 2, e.CellBounds.Height - 2);
            // Marks the cell as painted so the base does not draw its own focus rectangle on top.
            e.Handled = true;
        }

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case (int)WindowsAPI.WindowMessages.WM_LBUTTONDOWN:
                    // The low 16 bits of LParam hold the x coordinate and the high 16 bits hold y.
                    int xy = m.LParam.ToInt32();
                    HitTestInfo hitTestInfo = HitTest(xy & 0xFFFF, (int)((xy & 0xFFFF0000) >> 16));

                    // A click on a data cell makes it current before the base handles the click;
                    // clicks elsewhere only pass through to the base.
                    if (hitTestInfo.Type == DataGridViewHitTestType.Cell)
                    {
                        CurrentCell = this[hitTestInfo.ColumnIndex, hitTestInfo.RowIndex];
                    }
                    break;
            }

            base.WndProc(ref m);
        }
    }
}
