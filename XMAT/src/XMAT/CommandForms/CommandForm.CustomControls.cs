/*
 * Shows XML-described tabular data transposed in a DataGridView: each XML row element becomes a
 * grid column and each XML column element becomes a grid row. The grid's constructor builds one
 * Evaluator per XML cell, keyed by Point(XML column, XML row), and uses these evaluators to build
 * the columns and rows; each cell then takes its evaluator on Initialize. Evaluators supply
 * display text, edit limits and error state, and store the accepted input. Validation runs from
 * CellValidating, from Enter and Shift+Enter in ProcessCmdKey, or from DoValidateAllCells. It
 * calls the evaluator's SetValue, then the XML validating and validated process scripts through
 * CommandForm. An evaluator's Status, Changed or Validated, lets an unchanged cell skip validation
 * until an edit, an attribute change or a forced call resets it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using XMAT.CommandProcessors;
using XMAT.CommandForms.GridControls;
namespace XMAT.CommandForms
{
    #region Horizontal Grid Control
    /// <summary>
    /// Horizontal Grid Control (DataGridViewType)
    /// </summary>
    class HorizontalGridControlDGV : XDataGridView
    {
        /// <summary>
        /// 'control' Element of Horizontal Grid Control
        /// </summary>
        private readonly XmlElement controlElement = null;
        /// <summary>
        /// 'value' Element of Horizontal Grid Control
        /// </summary>
        private readonly XmlElement valueElement = null;

        /// <summary>
        /// Column NodeList of 'control' Element of Horizontal Grid Control
        /// </summary>
        private readonly XmlNodeList controlColumnNodeList = null;
        /// <summary>
        /// Column NodeList of 'value' Element of Horizontal Grid Control
        /// </summary>
        private readonly XmlNodeList valuesColumnNodeList = null;

        /// <summary>
        /// Cell Evaluator Dictionary of Horizontal Grid Control
        /// </summary>
        private readonly Dictionary<Point, Evaluator> evaluatorDictionary = null;
        /// <summary>
        /// Names List of Column XML Element of Horizontal Grid Control Value Element
        /// </summary>
        public readonly List<String> ColumnNameList = null;

        /// <summary>
        /// Constructor of HorizontalGridControlDGV
        /// </summary>
        /// <param name="controlElement">'control' element</param>
        /// <param name="valueElement">'value' element</param>
        public HorizontalGridControlDGV(XmlElement controlElement, XmlElement valueElement)
        {
            // Define Member Variables
            this.controlElement = controlElement;
            this.valueElement = valueElement;
            // The n-th element of control/columns and the n-th element of value/columns together
            // describe grid row n. The value element must have a "columns" child, or
            // SelectSingleNode returns null and the constructor throws NullReferenceException.
            this.controlColumnNodeList = this.controlElement.SelectSingleNode("columns").SelectNodes("*");
            this.valuesColumnNodeList = this.valueElement.SelectSingleNode("columns").SelectNodes("*");
            ColumnNameList = new List<String>();
            // The names are kept in document order, so an XML column element's name can be turned
            // back into its grid row index with IndexOf, as SetColumnAttribute and
            // SetCellAttribute do.
            foreach (XmlElement XmlColumnElement in this.valuesColumnNodeList) ColumnNameList.Add(XmlColumnElement.Name);

            this.TopLeftHeaderCell.Style.Font = CommandForm.GetControlFont(this, CommandForm.LabelFontStyle);
            this.AllowUserToResizeColumns = false;
            // Column widths can't be dragged by the user; they are set in code by
            // AdjustAllColumnsWidth.
            this.ScrollBars = ScrollBars.None;

            // Create Evaluator Instance = createEvaluatorDictionary
            this.evaluatorDictionary = this.createEvaluatorDictionary();

            // Prepare Columns
            this.createColumns();
            // Prepare Rows
            this.createRows();

            // Initialize
            foreach (DataGridViewRow row in this.Rows)
            {
                // createEvaluatorDictionary, createColumns and createRows must run in that order:
                // columns filter the finished dictionary, and rows need the columns to create
                // their cells. The cast to HorizontalGridFtbCell holds because every column's
                // CellTemplate is one. Initialize then binds each cell to its evaluator and loads
                // its display value.
                foreach (HorizontalGridFtbCell cell in row.Cells)
                {
                    cell.Initialize();
                }
            }

            // Add Event Handler
            this.CellFormatting += new DataGridViewCellFormattingEventHandler(this.HorizontalGridControlDGV_CellFormatting);
        }

        /// <summary>
        /// Cell Formatting Event Handler
        /// </summary>
        /// <param name="sender">Object that set this event</param>
        /// <param name="e">Event arguments</param>
        private void HorizontalGridControlDGV_CellFormatting(Object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Header cells have index -1 and no evaluator, so they keep the default formatting.
            if (e.ColumnIndex < 0 || e.RowIndex < 0) return;

            if (e.Value != null)
            {
                // The raw value is turned into display text by the cell's evaluator. Setting
                // FormattingApplied tells the grid that no further formatting is needed. Null
                // values get the default formatting.
                e.Value = this.GetCellEvaluator(this[e.ColumnIndex, e.RowIndex]).GetDisplayValue(e.Value.ToString());
                e.FormattingApplied = true;
            }
        }

        /// <summary>
        /// 各項目の Evaluator を作成する
        /// </summary>
        /// <returns>Evaluator Dictionary</returns>
        private Dictionary<Point, Evaluator> createEvaluatorDictionary()
        {
            // Keys are Point(X = position among the value column elements, Y = position among the
            // row elements). For example, the third column of the second row element gets Point(2,
            // 1). Grid cells are transposed against this key (see GetCellEvaluator).
            Dictionary<Point, Evaluator> cellsEvaluatorDic = new Dictionary<Point, Evaluator>();

            // Rows
            XmlNodeList xmlRowNodeList = this.valueElement.SelectSingleNode("rows").SelectNodes("row");

            Int32 rowIndex = 0;
            // A row's child nodes are matched to the column lists by position, so they must line
            // up one-to-one with the column elements. A non-element node at that position gives
            // the evaluator a null value element.
            foreach (XmlElement xmlRowElem in xmlRowNodeList)
            {
                // Columns
                Int32 columnIndex = 0;
                foreach (XmlElement valueColumnElement in this.valuesColumnNodeList)
                {
                    Evaluator evaluator;

                    // controlType picks the evaluator class. Each evaluator receives the control
                    // column element at the same position, the row's value element and the value
                    // column element. Any other controlType throws ApplicationException, which
                    // aborts the grid's construction.
                    switch (valueColumnElement.GetAttribute("controlType"))
                    {
                        case "dec":
                            evaluator
                                = new DecEvaluator(
                                    this.controlColumnNodeList[columnIndex] as XmlElement,
                                    xmlRowElem.ChildNodes[columnIndex] as XmlElement,
                                    valueColumnElement
                                );
                            break;
                        case "hex":
                            evaluator
                                = new HexEvaluator(
                                    this.controlColumnNodeList[columnIndex] as XmlElement,
                                    xmlRowElem.ChildNodes[columnIndex] as XmlElement,
                                    valueColumnElement
                                );
                            break;
                        case "readonlyText":
                            evaluator
                                = new ReadonlyTextEvaluator(
                                    this.controlColumnNodeList[columnIndex] as XmlElement,
                                    xmlRowElem.ChildNodes[columnIndex] as XmlElement,
                                    valueColumnElement
                                );
                            break;
                        default:
                            throw new ApplicationException();
                    }

                    // Each (columnIndex, rowIndex) pair occurs once in this double loop, so Add
                    // never meets a duplicate key.
                    cellsEvaluatorDic.Add(new Point(columnIndex, rowIndex), evaluator);

                    columnIndex++;
                }
                rowIndex++;
            }

            return cellsEvaluatorDic;
        }

        /// <summary>
        /// Preparation of Columns
        /// </summary>
        private void createColumns()
        {
            this.Columns.Clear();
            // rowCount sets the number of grid columns, one per XML row, independently of how many
            // row elements exist. Int32.Parse throws if the attribute is missing or not a number.
            Int32 rowCount = Int32.Parse(this.valueElement.GetAttribute("rowCount"));

            // Each grid column receives the evaluators whose Y equals its index, that is, every
            // cell of one XML row. For example, column 1 gets all evaluators of the second row
            // element.
            foreach (Int32 columnIndex in Enumerable.Range(0, rowCount))
            {
                // Columns
                HorizontalGridFtbColumn col = new HorizontalGridFtbColumn(this.evaluatorDictionary.
                    Where(kvp => kvp.Key.Y == columnIndex).
                    Select(kvp => kvp.Value)
                );

                // Header columns
                col.HeaderCell.Style.Font = CommandForm.GetControlFont(this);
                col.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;

                this.Columns.Add(col);
            }

            // AdjustAllColumnsWidth reads the last column, so rowCount must be at least 1 at this
            // point.
            this.AdjustAllColumnsWidth();
        }

        /// <summary>
        /// Preparation of Rows
        /// </summary>
        private void createRows()
        {
            // There is one grid row per control column element. Row i is configured from the i-th
            // value column element, so the value list needs at least as many entries as the
            // control list.
            this.RowCount = this.controlColumnNodeList.Count;
            foreach (DataGridViewRow row in this.Rows)
            {
                row.HeaderCell.Style.Font = CommandForm.GetControlFont(this, CommandForm.LabelFontStyle);
                XmlElement rowValuesElement = this.valuesColumnNodeList[row.Index] as XmlElement;

                // The two flags have opposite defaults. A row is visible unless visible is exactly
                // "false", but editable only if enabled is exactly "true", so a missing enabled
                // attribute makes the row read-only. readonlyText rows are read-only whatever
                // enabled says.
                row.Visible = (rowValuesElement.GetAttribute("visible") != "false") ? true : false;
                row.ReadOnly
                    = ((rowValuesElement.GetAttribute("enabled") != "true")
                    || (rowValuesElement.GetAttribute("controlType") == "readonlyText"))
                    ? true : false;
            }
        }

        /// <summary>
        /// Initialization
        /// </summary>
        public override void Initialize()
        {
            // The CellValidating handler is attached here, not in the constructor, so automatic
            // cell validation starts only after Initialize has been called.
            base.Initialize();

            // Add Event Handler
            this.CellValidating += new DataGridViewCellValidatingEventHandler(this.HorizontalGridControlDGV_CellValidating);
        }

        /// <summary>
        /// RowHeader(project name according to) width is adjusted
        /// </summary>
        public void AdjustRowHeadersWidth()
        {
            // The result is the larger of the top-left header text width and the widest row header
            // text plus 16, then plus 10 margin. For example, a header of 50 px and a widest row
            // name of 70 px give max(50, 86) + 10 = 96. Every row header must have a value, since
            // ToString is called on it.
            Int32 topLeftTextWidth = (this.TopLeftHeaderCell.Value == null)
                ? 0
                : TextRenderer.MeasureText(this.TopLeftHeaderCell.Value.ToString(), this.TopLeftHeaderCell.Style.Font).Width;

            Int32 maxRowNameWidth = 0;
            foreach (DataGridViewRow row in this.Rows)
            {
                maxRowNameWidth = Math.Max(
                    maxRowNameWidth,
                    TextRenderer.MeasureText(row.HeaderCell.Value.ToString(), row.HeaderCell.Style.Font).Width);
            }
            maxRowNameWidth += 16;		// width of up-and-down arrow button

            this.RowHeadersWidth = Math.Max(topLeftTextWidth, maxRowNameWidth) + 10;
        }

        /// <summary>
        /// Width of all columns are adjusted to minimum column size
        /// </summary>
        public void AdjustAllColumnsWidth()
        {
            // The last column's preferred width is applied to every column, so all columns end up
            // equally wide.
            Int32 maxWidth = ((Columns[Columns.Count - 1]) as HorizontalGridFtbColumn).GetPreferredWidth();
            foreach (HorizontalGridFtbColumn column in this.Columns)
            {
                column.Width = maxWidth;
            }

            // A parent's layout is performed only when the grid is already placed in one; during
            // construction Parent is normally still null.
            if (this.Parent != null)
            {
                CommandForm.PerformParentLayout(this.Parent);
            }
        }

        /// <summary>
        /// Display of the ToolTip
        /// </summary>
        /// <param name="cell">Processed cell</param>
        public override void ShowCellToolTip(DataGridViewCell cell)
        {
            // Without an owning CommandForm there is nowhere to show or hide a tip.
            if (this.CommandForm == null) return;
            
            if (cell.ReadOnly)
            {
                this.CommandForm.HideToolTip();
            }
            else
            {
                try
                {
                    // Accessibility bounds are screen coordinates, so subtracting the parent's
                    // bounds gives a position relative to Parent. Combo box cells put the tip to
                    // the right of the cell, others put it below. For example, a text cell at
                    // (300,200), 80×20, in a parent at (100,150) gives (200, 70).
                    Int32 x = cell.AccessibilityObject.Bounds.X - this.Parent.AccessibilityObject.Bounds.X;
                    Int32 y = cell.AccessibilityObject.Bounds.Y - this.Parent.AccessibilityObject.Bounds.Y;
                    if (cell is DataGridViewComboBoxCell) x += cell.AccessibilityObject.Bounds.Width;
                    else y += cell.AccessibilityObject.Bounds.Height;

                    this.CommandForm.ShowToolTip(
                        this.Parent, this.GetCellEvaluator(cell),
                        new Point(x, y));
                }
                catch (NullReferenceException)
                {
                    // A missing object on the way, such as a null Parent, hides the tip instead of
                    // raising an error.
                    this.CommandForm.HideToolTip();
                }
            }
        }

        /// <summary>
        /// Setting of the cell color
        /// </summary>
        /// <param name="columnIndex">Column index</param>
        /// <param name="rowIndex">Row index</param>
        /// <param name="isCurrentCell">Current cell or not</param>
        public override void SetCellStyle(Int32 columnIndex, Int32 rowIndex, Boolean isCurrentCell)
        {
            DataGridViewCell cell = this[columnIndex, rowIndex];

            // If this table is disabled
            if (!this.IsEnabled)
            {
                // A disabled grid uses fixed colors for every cell. The selection colors copy them
                // so that a selected cell shows no highlight.
                cell.Style.ForeColor = DefaultCellStyle.ForeColor;
                cell.Style.BackColor = SystemColors.Control;
                cell.Style.SelectionForeColor = cell.Style.ForeColor;
                cell.Style.SelectionBackColor = cell.Style.BackColor;
                return;
            }

            // The error flag comes from the evaluator, so it follows whatever SetCellErrorMessage
            // last stored there.
            Boolean isError = this.GetCellEvaluator(cell).IsError;

            // foreColor
            cell.Style.ForeColor = (isError) ? Color.Red : DefaultCellStyle.ForeColor;
            // Selection colors mirror the state colors so that the grid's selection highlight
            // never hides the error or current-cell coloring.
            cell.Style.SelectionForeColor = cell.Style.ForeColor;

            // backColor
            if (cell.ReadOnly)                  // If it is readonly, always the same color
            {
                cell.Style.BackColor = SystemColors.Control;
            }
            else if (isCurrentCell)             // If it is current cell
            {
                cell.Style.BackColor = (isError) ? XColors.ActiveErrorControlBackColor : XColors.ActiveControlBackColor;
            }
            else                                // Other
            {
                // This checks Control.Enabled, which is separate from the IsEnabled flag tested at
                // the top.
                cell.Style.BackColor = (this.Enabled) ? DefaultCellStyle.BackColor : SystemColors.Control;
            }
            cell.Style.SelectionBackColor = cell.Style.BackColor;


            // While a cell is being edited, the hosted editing control and its panel draw over the
            // cell, so they are given the same colors.
            if (isCurrentCell
                && cell.IsInEditMode)
            {
                // on Editing
                Control editControl = this.EditingControl;
                if (editControl != null)
                {
                    editControl.ForeColor = cell.Style.SelectionForeColor;
                    editControl.BackColor = cell.Style.SelectionBackColor;

                    if (this.EditingPanel != null) this.EditingPanel.BackColor = cell.Style.SelectionBackColor;
                }
            }
        }

        /// <summary>
        /// Whether all parent are Visible as for own control or not
        /// </summary>
        public Boolean IsVisibleToAncestorContainer
        {
            get
            {
                if (!this.Visible) return false;

                // The loop reads this control's own Visible and then the Visible of each ancestor
                // from the grandparent up to the topmost control. The direct parent's own flag is
                // read by none of these checks.
                for (Control ctrl = this.Parent; ctrl != null; ctrl = ctrl.Parent)
                {
                    if (ctrl.Parent == null) break;
                    if (!ctrl.Parent.Visible) return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Get 'Evaluator' of specified cell
        /// </summary>
        /// <param name="cell"></param>
        /// <returns></returns>
        public Evaluator GetCellEvaluator(DataGridViewCell cell)
        {
            // The key is transposed: the grid row index is the XML column (X) and the grid column
            // index is the XML row (Y). For example, the cell in grid column 0, row 2 maps to
            // Point(2, 0). A cell without an entry throws KeyNotFoundException.
            return this.evaluatorDictionary[new Point(cell.RowIndex, cell.ColumnIndex)];
        }

        /// <summary>
        /// Cell value of the designation is defined and the graphic is displayed
        /// </summary>
        /// <param name="cell">Processed cell</param>
        /// <param name="value">Setup value</param>
        public void SetCellValue(DataGridViewCell cell, String value)
        {
            // Only the displayed value is set here; SetValue is not called. Input that fails
            // Validate leaves the cell blank instead of showing the rejected text.
            Evaluator evaluator = this.GetCellEvaluator(cell);

            // Validate
            ValidateResult validateResult = evaluator.Validate(value);

            cell.Value = !validateResult.IsError
                ? evaluator.GetDisplayValue(value)
                : String.Empty;
        }

        /// <summary>
        /// Process at OnChange
        /// </summary>
        /// <param name="cell">Processed cell</param>
        /// <returns>ControlOperationResult</returns>
        public ProcessResult DoCellOnChangeProcess(DataGridViewCell cell)
        {
            Evaluator cellEvaluator = this.GetCellEvaluator(cell);

            // Changed clears any Validated state, so the next DoCellValidateProcess runs fully
            // instead of returning early.
            cellEvaluator.Status = ControlStatus.Changed;

            // The form is told through the parent control; the "as" cast gives null if the parent
            // is not an IControl.
            this.CommandForm.ReflectControlValueChanged(this.Parent as IControl);

            // A missing or empty onChange element returns a default ProcessResult without running
            // anything.
            if (cellEvaluator.OnChangeProcessElement == null || !cellEvaluator.OnChangeProcessElement.HasChildNodes)
            {
                return new ProcessResult();
            }
            else
            {
                // The script's child nodes run with this cell's value element as their context.
                return this.CommandForm.DoProcess(cellEvaluator.OnChangeProcessElement.ChildNodes, cellEvaluator.ValueElement);
            }
        }

        /// <summary>
        /// Validating Event Handler
        /// </summary>
        /// <param name="sender">Object that executes this operation</param>
        /// <param name="e">Event arguments</param>
        private void HorizontalGridControlDGV_CellValidating(Object sender, DataGridViewCellValidatingEventArgs e)
        {
            // IsLeavingByKeyDown is set by ProcessCmdKey while Enter or Shift+Enter moves the
            // current cell, after it has already validated that cell, so the second validation is
            // skipped. The event is never cancelled: an invalid value does not keep focus in the
            // cell and shows only through the error color and message.
            if (this.Visible && this.Enabled
                && !this.IsLeavingByKeyDown
                && !this.CommandForm.IsFocusChanging
                && !this.IsDisplayedCellChanging)
            {
                // Processing of validate
                this.DoCellValidateProcess(this[e.ColumnIndex, e.RowIndex], false);
                // The cell is restyled as not current because focus is leaving it.
                if (this.Focused) this.SetCellStyle(e.ColumnIndex, e.RowIndex, false);
            }
        }

        /// <summary>
        /// Setup of an error message
        /// </summary>
        /// <param name="cell">Processed cell</param>
        /// <param name="errorMessage">Error message</param>
        public void SetCellErrorMessage(DataGridViewCell cell, String errorMessage)
        {
            this.GetCellEvaluator(cell).ErrorMessage = errorMessage;
            // The cell is restyled at once so that its colors follow the new message. It is styled
            // as the current cell only when the grid has focus and the cell is CurrentCell.
            this.SetCellStyle(cell.ColumnIndex, cell.RowIndex, this.Focused && cell == this.CurrentCell);			// Reflection of a cell color
        }

        /// <summary>
        /// Clearing of an error state
        /// </summary>
        public void ClearAllCellErrorStatus()
        {
            foreach (DataGridViewRow row in this.Rows)
            {
                foreach (HorizontalGridFtbCell cell in row.Cells)
                {
                    // Only cells in error are touched. Their status becomes Changed because the
                    // error is removed without a new check, so the next validation must run again.
                    if (cell.Evaluator.IsError)
                    {
                        this.ClearCellErrorMessage(cell);
                        cell.Evaluator.Status = ControlStatus.Changed;
                    }
                }
            }
        }

        /// <summary>
        /// Clearing of an error message
        /// </summary>
        /// <param name="cell">Processed cell</param>
        public void ClearCellErrorMessage(DataGridViewCell cell)
        {
            // Clearing of an error message
            this.SetCellErrorMessage(cell, String.Empty);
        }

        /// <summary>
        /// Process in DataGridView cell Validate
        /// </summary>
        /// <param name="cell">Processed cell</param>
        /// <param name="isForced">Force validate</param>
        /// <returns>ControlOperationResult</returns>
        public ProcessResult DoCellValidateProcess(DataGridViewCell cell, Boolean isForced)
        {
            // A default result is what readonly, disabled and already-validated cells return.
            ProcessResult result = new ProcessResult();

            Evaluator cellEvaluator = this.GetCellEvaluator(cell);

            // isForced makes an already validated cell go through the whole process again.
            if (isForced) cellEvaluator.Status = ControlStatus.Changed;		// If forcibly

            // A Validated cell skips everything and returns a default result until an edit, an
            // attribute change or isForced sets it back to Changed.
            if (cellEvaluator.Status == ControlStatus.Validated)
            {
                return result;
            }

            // A stale error is cleared before the checks, so a read-only or disabled cell always
            // ends up with no error shown.
            this.ClearCellErrorMessage(cell);

            // Is Readonly ?
            if (cell.ReadOnly || cell.OwningColumn.ReadOnly || this.valueElement.SelectNodes(
                "ancestor-or-self::*/@enabled[.='false']").Count > 0)
            {
                // Read-only cells, cells in read-only columns, and cells where the value element
                // or any ancestor has enabled='false' return a default result. Their input is not
                // stored and their status is not set to Validated.
                return result;
            }

            // Setting of a value
            ValidateResult vr = cellEvaluator.SetValue(
                (cell.EditedFormattedValue == null) ? String.Empty : cell.EditedFormattedValue.ToString());

            // When SetValue rejects the input, its message is shown on the cell and returned as a
            // VALIDATING_ERROR. The XML process scripts are then not run.
            if (vr.IsError)
            {
                this.SetCellErrorMessage(cell, vr.Message);
                return new ProcessResult(ProcessResultType.VALIDATING_ERROR, vr.Message);
            }

            // Validating process
            if (cellEvaluator.ValidatingProcessElement != null)
            {
                // The validating script runs before the validated script. An abnormal end of
                // either one puts its message on the cell and stops the chain, so the cell stays
                // unvalidated.
                result = this.CommandForm.DoProcess(cellEvaluator.ValidatingProcessElement.ChildNodes, cellEvaluator.ValueElement);
                if (result.IsNotNormalEnd)
                {
                    this.SetCellErrorMessage(cell, result.Message);
                    return result;
                }
            }

            // Validated process
            if (cellEvaluator.ValidatedProcessElement != null)
            {
                result = this.CommandForm.DoProcess(cellEvaluator.ValidatedProcessElement.ChildNodes, cellEvaluator.ValueElement);
                if (result.IsNotNormalEnd)
                {
                    this.SetCellErrorMessage(cell, result.Message);
                    return result;
                }
            }

            // normal end
            if (result.IsNormalEnd) cellEvaluator.Status = ControlStatus.Validated;

            // The error is cleared again after both scripts, which also repaints the cell in its
            // no-error colors.
            this.ClearCellErrorMessage(cell);

            return result;
        }

        /// <summary>
        /// WndProc
        /// </summary>
        /// <param name="msg">Windows message</param>
        /// <param name="keyData">Key data</param>
        /// <returns>Message processed or not</returns>
        protected override Boolean ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Window message filter
            if (msg.Msg != (int)Util.WindowsAPI.WindowMessages.WM_KEYDOWN && msg.Msg != (int)Util.WindowsAPI.WindowMessages.WM_SYSKEYDOWN)
            {
                // Only key-down messages are filtered; everything else, including key-up, goes to
                // the base handling unchanged.
                return base.ProcessCmdKey(ref msg, keyData);
            }

            // Cursor in table, do nothing outside
            if (this.CurrentCell == null) return base.ProcessCmdKey(ref msg, keyData);

            // If disabled
            if (!this.IsEnabled) return base.ProcessCmdKey(ref msg, keyData);

            /*--------------------------------------------------*/
            /* Keyboard processing (from here) */
            /*--------------------------------------------------*/

            // Back / Delete clears the current cell and starts editing
            if (keyData == Keys.Back || keyData == Keys.Delete)
            {
                // Back or Delete on a cell that is not being edited empties both the displayed
                // value and the XML value text. It runs the onChange process and starts editing
                // with the content selected. In edit mode, or on a read-only cell, the key falls
                // through to the default branch below.
                if (!this.IsCurrentCellInEditMode && !this.CurrentCell.ReadOnly)
                {
                    this.CurrentCell.Value = String.Empty;
                    this.GetCellEvaluator(this.CurrentCell).ValueElement.InnerText = String.Empty;
                    this.DoCellOnChangeProcess(this.CurrentCell);
                    this.BeginEdit(true);

                    return true;
                }
            }

            // Enter / Shift+Enter validates the current cell
            if (keyData == Keys.Enter
                || keyData == (Keys.Enter | Keys.Shift))
            {
                // Enter and Shift+Enter validate the current cell first and refresh its tooltip so
                // that any error message shows.
                ProcessResult result = this.DoCellValidateProcess(this.CurrentCell, false);
                this.ShowCellToolTip(this.CurrentCell);
                // Only a plain Enter is held back by an error, keeping the cursor on the cell.
                // Shift+Enter still moves backward.
                if (result.IsNotNormalEnd && keyData == Keys.Enter)
                {
                    // Surely display it as a current cell
                    this.SetCellStyle(this.CurrentCell.ColumnIndex, this.CurrentCell.RowIndex, true);
                    // Do not move
                    return true;
                }
            }

            // If it left the last row, it transfers to the next thing
            if (keyData == Keys.Enter
                && this.CurrentRow.Index == this.RowCount - 1
                && !this.CurrentCell.OwningColumn.ReadOnly
                && !this.CurrentRow.ReadOnly
                && !this.CurrentCell.ReadOnly)
            {
                // Does everything by the left remain by the Read Only?
                Boolean isAllLeftReadonly = true;
                // This scans the cells to the left in the same row. These are the earlier XML rows
                // of the same XML column.
                for (Int32 colIndex = this.CurrentCell.ColumnIndex - 1; colIndex >= 0; colIndex--)
                {
                    if (!this.CurrentRow.Cells[colIndex].ReadOnly)
                    {
                        isAllLeftReadonly = false;
                        break;
                    }
                }
                if (isAllLeftReadonly)
                {
                    Boolean isEmpty = false;
                    if (this.CurrentCell.Value == null || String.IsNullOrEmpty(this.CurrentCell.Value.ToString())) isEmpty = true;
                    if (isEmpty)
                    {
                        // An empty, editable cell in the last grid row, with only read-only cells
                        // to its left, sends TAB, so focus leaves the grid instead of moving
                        // inside it.
                        SendKeys.SendWait("{TAB}");
                        return true;
                    }
                }
            }

            // Move to the next / previous cell
            switch (keyData)
            {
                case Keys.Enter:
                    // The flag is set only around the CurrentCell assignment, so the
                    // CellValidating raised by the move skips the cell that was just validated.
                    // With no next cell, TAB moves focus out of the grid.
                    DataGridViewCell nextCell = this.GetNextObjectiveCell(this.CurrentCell);
                    if (nextCell != null)
                    {
                        this.IsLeavingByKeyDown = true;
                        this.CurrentCell = nextCell;
                        this.IsLeavingByKeyDown = false;
                    }
                    else SendKeys.SendWait("{TAB}");
                    // Returning true marks the key as handled, so the grid's own Enter handling
                    // does not also run.
                    return true;
                case Keys.Enter | Keys.Shift:
                    // This mirrors the Enter case, but moves backward to the previous cell.
                    DataGridViewCell prevCell = this.GetPreviousObjectiveCell(this.CurrentCell);
                    if (prevCell != null)
                    {
                        this.IsLeavingByKeyDown = true;
                        this.CurrentCell = prevCell;
                        this.IsLeavingByKeyDown = false;
                    }
                    else SendKeys.SendWait("{TAB}");
                    return true;
                default:
                    return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        /// <summary>
        /// Validate all cells
        /// </summary>
        /// <returns>ControlOperationResult</returns>
        public ProcessResult DoValidateAllCells()
        {
            // If the value element or any ancestor has enabled='false', nothing is validated and a
            // normal result is returned.
            if (this.valueElement.SelectNodes(
                "ancestor-or-self::*/@enabled[.='false']").Count > 0)
            {
                return new ProcessResult();
            }

            Boolean errorFound = false;

            // Every visible cell is validated without stopping at the first error, so all faulty
            // cells get marked. The caller gets one generic input error message.
            foreach (DataGridViewRow row in this.Rows)
            {
                foreach (HorizontalGridFtbCell cell in row.Cells)
                {
                    if (cell.Visible)
                    {
                        if (this.DoCellValidateProcess(cell, false).IsNotNormalEnd) errorFound = true;
                    }
                }
            }

            if (errorFound) return new ProcessResult(ProcessResultType.VALIDATING_ERROR, Properties.Resources.InputErrorMessage);
            else return new ProcessResult();
        }

        #region Attribute Setting
        /// <summary>
        /// Control property value setting
        /// </summary>
        /// <param name="attribute">Setting Destination</param>
        /// <param name="value">Value</param>
        /// <returns>ValidateResult</returns>
        public ValidateResult SetColumnAttribute(XmlAttribute attribute, String value)
        {
            // The attribute's owner must be a value column element whose name is in
            // ColumnNameList; its position there is the grid row index.
            DataGridViewRow row = this.Rows[this.ColumnNameList.IndexOf(attribute.OwnerElement.Name)];
            ValidateResult result = new ValidateResult();

            Boolean temp = false;

            switch (attribute.Name)
            {
                case "visible":
                    // Boolean.TryParse accepts "true" or "false" in any letter case. Any other
                    // value returns an error and leaves both the row and the attribute unchanged.
                    if (!Boolean.TryParse(value, out temp))
                    {
                        return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
                    }
                    row.Visible = temp;
                    attribute.Value = value;
                    // Widths are recomputed whenever a row's visibility changes.
                    this.AdjustAllColumnsWidth();
                    break;
                case "enabled":
                    if (!Boolean.TryParse(value, out temp))
                    {
                        return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
                    }
                    // If it is not Readonly
                    if (attribute.OwnerElement.GetAttribute("controlType") != "readonlyText")
                    {
                        row.ReadOnly = !temp;
                    }
                    attribute.Value = value;

                    // Every cell of the row loses its error, is marked Changed so that it is
                    // validated again, and is repainted as not current.
                    foreach (HorizontalGridFtbCell cell in row.Cells)
                    {
                        this.ClearCellErrorMessage(cell);
                        cell.Evaluator.Status = ControlStatus.Changed;
                        this.SetCellStyle(cell.ColumnIndex, cell.RowIndex, false);
                    }
                    break;
                default:
                    // Any other attribute goes to the evaluator of the row's cell in grid column
                    // 0, which is the first XML row. An error returns before any cell is touched.
                    result = this.GetCellEvaluator(this[0, row.Index])
                        .SetAttribute(attribute.Name, value);
                    if (result.IsError) return result;

                    foreach (HorizontalGridFtbCell cell in row.Cells)
                    {
                        this.ClearCellErrorMessage(cell);
                        cell.Evaluator.Status = ControlStatus.Changed;
                    }
                    this.AdjustAllColumnsWidth();
                    break;
            }

            return result;
        }

        /// <summary>
        /// Control property value setting
        /// </summary>
        /// <param name="attribute">Setting Destination</param>
        /// <param name="value">Value</param>
        /// <returns>ValidateResult</returns>
        public ValidateResult SetCellAttribute(XmlAttribute attribute, String value)
        {
            Int32 colIndex = this.ColumnNameList.IndexOf(attribute.OwnerElement.Name);
            // The parent row element's index attribute counts from 1, so index="3" gives row index
            // 2.
            Int32 rowIndex = Int32.Parse((attribute.OwnerElement.ParentNode as XmlElement).GetAttribute("index")) - 1;

            // The indexer takes (column, row), so the XML row index picks the grid column and the
            // XML column index picks the grid row.
            HorizontalGridFtbCell cell = this[rowIndex, colIndex] as HorizontalGridFtbCell;

            Evaluator cellEvaluator = this.GetCellEvaluator(cell);

            ValidateResult result = new ValidateResult();

            // Only hex cells accept attributes here, and only bit, bit_le and dec. Anything else
            // returns UnsupportedAttributeName.
            if (cellEvaluator is HexEvaluator)
            {
                switch (attribute.Name)
                {
                    case "bit":
                    case "bit_le":
                    case "dec":
                        result = cell.SetAttribute(attribute.Name, value);
                        // A dynamic validation error still counts as applied: the cell is marked
                        // Changed and redisplayed from the evaluator. It then gets a warning that
                        // associated data might be changed, and its onChange process is not run. A
                        // clean result clears the error and runs onChange.
                        if (!result.IsError || (result.IsError && result.IsDynamicValidationError))
                        {
                            cellEvaluator.Status = ControlStatus.Changed;
                            cell.Value = cellEvaluator.GetDisplayValue();
                            if (result.IsDynamicValidationError)
                            {
                                this.SetCellErrorMessage(cell, Properties.Resources.AssociatedDataMightBeChanged);
                            }
                            else
                            {
                                this.ClearCellErrorMessage(cell);
                                this.DoCellOnChangeProcess(cell);
                            }
                        }
                        break;
                    default:
                        result = new ValidateResult(Properties.Resources.UnsupportedAttributeName);
                        break;
                }
            }
            else
            {
                result = new ValidateResult(Properties.Resources.UnsupportedAttributeName);
            }

            return result;
        }
        #endregion
    }

    /// <summary>
    /// DataGridViewTextBoxColumn for Horizontal Data Gird
    /// </summary>
    class HorizontalGridFtbColumn : DataGridViewTextBoxColumn
    {
        /// <summary>
        /// List of Evaluator of cell for each row
        /// </summary>
        private readonly List<Evaluator> evaluatorList = null;

        /// <summary>
        /// Constructor of HorizontalGridFtbCell
        /// </summary>
        public HorizontalGridFtbColumn(IEnumerable<Evaluator> evaluators)
        {
            // The evaluators are copied into the column's own list.
            this.evaluatorList = new List<Evaluator>(evaluators);

            // Sorting is disabled because evaluator lookup depends on each row's RowIndex;
            // reordering rows would pair cells with the wrong XML column.
            this.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.CellTemplate = new HorizontalGridFtbCell();
        }

        /// <summary>
        /// CellTemplate
        /// </summary>
        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            set
            {
                // Only HorizontalGridFtbCell templates, or null, are accepted; any other type
                // throws ApplicationException. The grid casts each of its cells to this type.
                if (value != null && !(value is HorizontalGridFtbCell))
                {
                    throw new ApplicationException();
                }
                base.CellTemplate = value;
            }
        }

        /// <summary>
        /// EditingControl setting
        /// </summary>
        /// <param name="rowIndex">Row index</param>
        /// <param name="ec">EditingControl</param>
        public virtual void ApplyEditingControlProperties(Int32 rowIndex, FtbEditingControl ec)
        {
            // These are the column-wide editing defaults.
            // HorizontalGridFtbCell.InitializeEditingControl applies them first, then overrides
            // some per evaluator.
            ec.ImeMode = System.Windows.Forms.ImeMode.Disable;
            ec.PasswordChar = '\0';
            ec.CharacterCasing = CharacterCasing.Normal;
            ec.TextAlign = HorizontalAlignment.Right;
        }

        /// <summary>
        /// Width of the minimum column
        /// </summary>
        /// <returns>width</returns>
        public Int32 GetPreferredWidth()
        {
            // The result starts from the grid's own AllCells measurement of this column and can
            // only grow from there.
            Int32 width = this.GetPreferredWidth(DataGridViewAutoSizeColumnMode.AllCells, false);

            foreach (DataGridViewRow row in this.DataGridView.Rows)
            {
                HorizontalGridFtbCell cell = (row.Cells[this.Index] as HorizontalGridFtbCell);
                // Read-only text cells are left out; every other cell needs room for its longest
                // possible input.
                if (!(cell.Evaluator is ReadonlyTextEvaluator))
                {
                    Evaluator e = cell.Evaluator;
                    // The sample has MaxDisplayLength + 1 characters of "1". For example, a length
                    // of 4 measures "11111" in the grid font, plus the cell's horizontal padding.
                    StringBuilder sb = new StringBuilder("1");		// blank for up-and-down arrow button or margin
                    foreach (Int32 i in Enumerable.Range(0, e.MaxDisplayLength)) sb.Append("1");

                    width = Math.Max(width, TextRenderer.MeasureText(sb.ToString(), this.DataGridView.Font).Width
                        + cell.Style.Padding.Horizontal);
                }
            }

            return width;
        }
    }

    /// <summary>
    /// DataGridViewTextboxCell for Horizontal Grid Data
    /// </summary>
    class HorizontalGridFtbCell : DataGridViewTextBoxCell
    {
        /// <summary>
        /// Evaluator
        /// </summary>
        private Evaluator evaluator = null;

        /// <summary>
        /// Initialization of an editing control
        /// </summary>
        /// <param name="rowIndex">Row index</param>
        /// <param name="initialFormattedValue">Initial value</param>
        /// <param name="dataGridViewCellStyle">Cell Style</param>
        public override void InitializeEditingControl(Int32 rowIndex, Object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            // The cast relies on EditType, which makes the grid create a FtbEditingControl.
            FtbEditingControl ec = (FtbEditingControl)this.DataGridView.EditingControl;
            // IsInitialing stays true for the whole setup and is reset at the end.
            ec.IsInitialing = true;
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            ec.Clear();

            // Setting of a control
            (this.DataGridView.Columns[this.ColumnIndex] as HorizontalGridFtbColumn)
                .ApplyEditingControlProperties(this.RowIndex, ec);

            // The column defaults are applied before the text, alignment and length limit are set
            // here, so the cell's own settings win. MaxLength comes from the cell's evaluator.
            ec.Text = (initialFormattedValue == null) ? String.Empty : initialFormattedValue.ToString();
            ec.TextAlign = HorizontalAlignment.Right;
            ec.MaxLength = this.evaluator.MaxLength;

            // Integer cells take their allowed characters from the evaluator. Hex cells allow only
            // hex digits and force upper case, replacing the Normal casing set by the column.
            if (this.evaluator is IntEvaluator)
            {
                ec.ValidChars = (this.evaluator as IntEvaluator).ValidChars;
            }
            else if (this.evaluator is HexEvaluator)
            {
                ec.ValidChars = "0-9A-Fa-f";
                ec.CharacterCasing = CharacterCasing.Upper;
            }
            ec.IsInitialing = false;
        }

        /// <summary>
        /// Acquisition of EditingControl type
        /// </summary>
        public override Type EditType
        {
            get
            {
                // DataGridView creates the editing control from this type when a cell of this
                // class enters edit mode.
                return typeof(FtbEditingControl);
            }
        }

        /// <summary>
        /// Clone
        /// </summary>
        /// <returns>Clone</returns>
        public override Object Clone()
        {
            // DataGridView makes new cells by cloning the column's CellTemplate, and the evaluator
            // reference is copied along. The template has no evaluator, so new cells hold null
            // until Initialize assigns theirs.
            HorizontalGridFtbCell hgfCell = base.Clone() as HorizontalGridFtbCell;
            // Evaluator setting
            if (hgfCell != null)
            {
                hgfCell.evaluator = this.evaluator;
            }

            return hgfCell;
        }

        /// <summary>
        /// Getter/ Setter for Evaluator
        /// </summary>
        public Evaluator Evaluator
        {
            get { return this.evaluator; }
            protected set
            {
                this.evaluator = value;
            }
        }

        /// <summary>
        /// Initialization
        /// </summary>
        public void Initialize()
        {
            // The cell must already sit in a HorizontalGridControlDGV with valid row and column
            // indexes, since its evaluator is looked up by position.
            this.evaluator = (this.DataGridView as HorizontalGridControlDGV).GetCellEvaluator(this);

            this.Style.Alignment = DataGridViewContentAlignment.MiddleRight;

            // The initial display value comes from the evaluator's stored XML value.
            this.Value = this.evaluator.GetDisplayValue();
        }

        /// <summary>
        /// Setting of Attribute
        /// </summary>
        /// <param name="name">Name of attribute</param>
        /// <param name="value">Value</param>
        /// <returns></returns>
        public ValidateResult SetAttribute(String name, String value)
        {
            // The evaluator decides whether the attribute is accepted; SetCellAttribute then
            // updates the status and display.
            return this.evaluator.SetAttribute(name, value);
        }
    }
    #endregion
}
