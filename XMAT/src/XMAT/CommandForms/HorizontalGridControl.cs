/*
 * Hosts a HorizontalGridControlDGV under a bracketed title label and exposes it through IControl,
 * so the command form can set attributes, focus items, validate, and set or clear cell values. The
 * grid is transposed: each XML row element is a grid column, numbered in its header, and each
 * column definition is a grid row, labeled in its header. GetHorizontalGridFtbCell turns a value
 * element inside a row element into its cell, and most per-cell operations go through it.
 * Initialize starts focus tracking and chooses the first editable cell. SetDescendantLabelText
 * fills in all header texts.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using XMAT.CommandProcessors;
using XMAT.CommandForms.GridControls;
using XMAT.Properties;

namespace XMAT.CommandForms
{
    class HorizontalGridControl : XContainerPanel, IControl
    {
        private readonly XHeaderLabel titleLabel;
        private readonly HorizontalGridControlDGV dgv;
        private readonly XmlElement controlElement;
        private readonly XmlElement valueElement;
        private readonly ControlType controlClass;
        /// <summary>
        /// 0 when showRowIndex is "from0", otherwise 1. It affects only the column header numbers:
        /// with origin 1, grid column index 2 is headed "3".
        /// </summary>
        private readonly int rowIndexOrigin;
        private bool isFocused;

        public XmlElement ControlElement { get { return this.controlElement; } }

        public XmlElement ValueElement { get { return this.valueElement; } }

        public ControlType ControlClass { get { return this.controlClass; } }

        public HorizontalGridControl(XmlElement controlElement, XmlElement valueElement, CommandForm commandForm)
        {
            this.controlElement = controlElement;
            this.valueElement = valueElement;
            this.controlClass = CommandProcessor.IsKeyControl(controlElement) ? ControlType.KeyControl : ControlType.NonKeyControl;

            titleLabel = new XHeaderLabel() { BottomMarginFactor = 0 };
            // The title sits at the inner top-left corner. The grid's position is worked out later
            // in GetAssumedControlRectangleDictionary.
            titleLabel.Location = new Point(this.Padding.Left + titleLabel.Margin.Left, this.Padding.Top + titleLabel.Margin.Top);
            this.Controls.Add(titleLabel);

            dgv = new HorizontalGridControlDGV(controlElement, valueElement);
            dgv.Dock = DockStyle.None;
            this.Controls.Add(dgv);

            // Wrapping is on only for the exact value "always". Any other value, or no attribute,
            // leaves it off.
            this.Wrap = controlElement.GetAttribute("wrap") == "always";

            this.rowIndexOrigin = this.valueElement.GetAttribute("showRowIndex") == "from0" ? 0 : 1;
        }

        public string GetAttribute(string name)
        {
            return valueElement.GetAttribute(name);
        }

        public ValidateResult SetAttribute(string name, string value)
        {
            // Only visible and enabled can be changed. They are parsed with bool.TryParse, so
            // "True" and "false" are accepted and "1" is not. A rejected value leaves both the
            // control and the XML unchanged.
            switch (name)
            {
                case "visible":
                    bool visible;
                    if (!bool.TryParse(value, out visible))
                    {
                        return new ValidateResult(Resources.InvalidCharacterOrFormat);
                    }
                    this.Visible = visible;
                    break;
                case "enabled":
                    bool enabled;
                    if (!bool.TryParse(value, out enabled))
                    {
                        return new ValidateResult(Resources.InvalidCharacterOrFormat);
                    }
                    SetEnabled(enabled);
                    break;
                case "rowCount":
                    return new ValidateResult(Resources.ReadOnly);
                default:
                    return new ValidateResult(Resources.NoSpecifiedAttribute);
            }
            // Accepted values are written back to the value element, so GetAttribute later returns
            // what was set.
            this.valueElement.SetAttribute(name, value);
            return new ValidateResult();
        }

        /// <summary>
        /// Removes the grid from the tab order when disabled, then restyles every cell so that
        /// colors match the new state.
        /// </summary>
        public void SetEnabled(bool value)
        {
            dgv.IsEnabled = value;
            dgv.TabStop = value;
            for (int rowIndex = 0; rowIndex < dgv.RowCount; rowIndex++)
            {
                for (int columnIndex = 0; columnIndex < dgv.ColumnCount; columnIndex++)
                {
                    dgv.SetCellStyle(columnIndex, rowIndex, false);
                }
            }
        }

        public bool IsVisibleToAncestorContainer
        {
            get { return dgv.IsVisibleToAncestorContainer; }
        }

        public string LabelText
        {
            get { return this.titleLabel.Text; }
            // The setter wraps the text in brackets, so setting "Items" makes the getter return
            // "[Items]". The operation log shows this bracketed form.
            set { this.titleLabel.Text = string.Format("[{0}]", value); }
        }

        public void SetDescendantLabelText(CommandProcessor commandProcessor)
        {
            foreach (DataGridViewColumn column in dgv.Columns)
            {
                column.HeaderText = (column.Index + rowIndexOrigin).ToString();
            }
            dgv.AdjustAllColumnsWidth();

            // Grid row i is labeled from the i-th child of the columns element, so the rows are
            // expected to follow the column definitions in document order.
            XmlNodeList columnNodeList = controlElement.SelectNodes(string.Format("{0}/*", "columns"));
            foreach (DataGridViewRow row in dgv.Rows)
            {
                row.HeaderCell.Value = commandProcessor.GetLabelText((XmlElement)columnNodeList[row.Index]);
            }
            dgv.AdjustRowHeadersWidth();

            string topLeftHeaderCellLabel;
            // A top-left label that cannot be resolved is treated as a configuration error and
            // throws, so the control is never shown with a blank corner.
            if (commandProcessor.GetLabelText(valueElement.GetAttribute("topLeftHeaderCellLabel"), out topLeftHeaderCellLabel))
            {
                dgv.TopLeftHeaderCell.Value = topLeftHeaderCellLabel;
            }
            else
            {
                throw new ControlException(controlElement, string.Format("{0} element for @{1} not found", "label", "topLeftHeaderCellLabel"));
            }
        }

        public bool IsFocused
        {
            get { return isFocused; }
        }

        public void AppendOpLogText(ref List<string> opLogList, string nestString)
        {
            opLogList.Add(nestString + this.LabelText);
            // The first column is the top-left cell over the row labels. It is left aligned, while
            // the data columns are right aligned.
            List<string> headerList = new List<string>() { dgv.TopLeftHeaderCell.Value.ToString() };
            // This list runs parallel to headerList: two visible columns give headers [corner,
            // "1", "2"] and alignments [false, true, true].
            List<bool> isRightAlignedList = new List<bool>() { false };
            foreach (DataGridViewColumn column in dgv.Columns)
            {
                if (column.Visible)
                {
                    headerList.Add(column.HeaderCell.Value.ToString());
                    isRightAlignedList.Add(true);
                }
            }
            List<List<string>> dataList = new List<List<string>>();
            // Hidden rows and hidden columns are left out. A cell with a null Value is logged as
            // an empty string, and its evaluator is not asked for text.
            foreach (DataGridViewRow row in dgv.Rows)
            {
                if (row.Visible)
                {
                    List<string> data = new List<string>() { row.HeaderCell.Value.ToString() };
                    foreach (DataGridViewCell cell in row.Cells)
                    {
                        if (cell.OwningColumn.Visible)
                        {
                            Evaluator evaluator = dgv.GetCellEvaluator(cell);
                            data.Add(cell.Value == null ? string.Empty : evaluator.GetOpLogText());
                        }
                    }
                    dataList.Add(data);
                }
            }
            CommandProcessor.AppendTableStyleOpLogText(ref opLogList, nestString, isRightAlignedList, headerList, dataList);
        }

        public void Initialize()
        {
            dgv.Initialize();

            // isFocused follows whether focus is anywhere inside this panel, including inside the
            // grid, because Enter and Leave fire for the container.
            this.Enter += delegate
            {
                this.isFocused = true;
            };
            this.Leave += delegate
            {
                this.isFocused = false;
            };

            // The scan goes row by row, left to right, and stops at the first visible,
            // non-read-only cell. If every cell is hidden or read-only, the current cell is left
            // as it is.
            foreach (DataGridViewRow row in dgv.Rows)
            {
                foreach (DataGridViewCell cell in row.Cells)
                {
                    if (cell.Visible && !cell.ReadOnly)
                    {
                        dgv.CurrentCell = cell;
                        return;
                    }
                }
            }
        }

        protected override Dictionary<Control, Rectangle> GetAssumedControlRectangleDictionary(Size proposedSize, Dictionary<Control, int> controlPreferredHeightSpecifiedDictionary)
        {
            // The title is measured at the panel's inner width, which is the proposed width minus
            // borders, padding and the label's margins. For example, 400 - 4 - 10 - 6 gives 380. A
            // height of 0 lets the label choose its own height.
            Rectangle titleLabelRectangle = new Rectangle(titleLabel.Location, titleLabel.GetPreferredSize(new Size(proposedSize.Width - BorderDoubleSize.Width - this.Padding.Horizontal - titleLabel.Margin.Horizontal, 0)));
            Dictionary<Control, Rectangle> assumedControlRectangleDictionary = new Dictionary<Control, Rectangle>() {
                { titleLabel, titleLabelRectangle }
            };

            // The grid goes just below the title and its bottom margin, at the grid's own
            // preferred size, so the grid is not stretched to fit the panel.
            assumedControlRectangleDictionary.Add(dgv, new Rectangle(new Point(this.Padding.Left + dgv.Margin.Left, titleLabelRectangle.Bottom + titleLabel.Margin.Bottom + dgv.Margin.Top), dgv.PreferredSize));

            return assumedControlRectangleDictionary;
        }

        private HorizontalGridFtbCell GetHorizontalGridFtbCell(XmlElement cellValueElement)
        {
            XmlElement rowElement = cellValueElement.ParentNode as XmlElement;
            // Only values directly inside a row element with an integer index resolve to a cell.
            // Anything else returns null, and callers treat that as unsupported or ignore it.
            if (rowElement == null || rowElement.Name != "row")
            {
                return null;
            }
            int rowIndex;
            if (!int.TryParse(rowElement.GetAttribute("index"), out rowIndex))
            {
                return null;
            }
            // The index attribute is 1-based and picks the grid column, while the element name
            // picks the grid row. For example, a row with index "3" and the second column name
            // maps to dgv[2, 1].
            return (HorizontalGridFtbCell)dgv[int.Parse(rowElement.GetAttribute("index")) - 1, dgv.ColumnNameList.IndexOf(cellValueElement.Name)];
        }

        public void ShowLastToolTip()
        {
            // && binds tighter than ||, so the tooltip shows when the grid has focus and a current
            // cell, or when a cell is being edited.
            if (dgv.Focused && dgv.CurrentCell != null || dgv.IsCurrentCellInEditMode)
            {
                dgv.ShowCellToolTip(dgv.CurrentCell);
            }
        }

        public void FocusControlObject(XmlElement valueElementToFocus)
        {
            // Its own value element focuses the whole control. A cell value element focuses that
            // cell, and an element that cannot be resolved is silently ignored.
            if (this.ValueElement == valueElementToFocus)
            {
                this.CommandForm.FocusControlObject(this);
            }
            else
            {
                HorizontalGridFtbCell cell = GetHorizontalGridFtbCell(valueElementToFocus);
                if (cell != null)
                {
                    this.CommandForm.FocusControlObject(cell);
                }
            }
        }

        public void SetErrorMessage(XmlElement valueElementToSetErrorMessage, string message)
        {
            HorizontalGridFtbCell cell = GetHorizontalGridFtbCell(valueElementToSetErrorMessage);
            if (cell == null)
            {
                return;
            }
            // Besides showing the message, the cell's evaluator is set back to Changed.
            dgv.SetCellErrorMessage(cell, message);
            dgv.GetCellEvaluator(cell).Status = ControlStatus.Changed;
        }

        public void ClearErrorStatus()
        {
            this.dgv.ClearAllCellErrorStatus();
        }

        public ProcessResult DoValidateProcess()
        {
            // Old cell errors are cleared first, so after validation only the errors found in this
            // pass remain.
            ClearErrorStatus();
            return this.dgv.DoValidateAllCells();
        }

        public void FocusFirstCell()
        {
            foreach (DataGridViewRow row in dgv.Rows)
            {
                foreach (DataGridViewCell cell in row.Cells)
                {
                    if (cell.Visible && cell.OwningColumn.Visible && !cell.ReadOnly)
                    {
                        dgv.CurrentCell = cell;
                        return;
                    }
                }
            }
        }

        public void FocusFirstErrorCell()
        {
            foreach (DataGridViewRow row in dgv.Rows)
            {
                foreach (DataGridViewCell cell in row.Cells)
                {
                    // The search stops at the first cell with an error. A hidden error cell ends
                    // the search without moving focus.
                    if (dgv.GetCellEvaluator(cell).IsError)
                    {
                        if (cell.Visible)
                        {
                            dgv.CurrentCell = cell;
                            dgv.Focus();
                        }
                        return;
                    }
                }
            }
        }

        public ProcessResult DoSetCellValue(XmlNode cellValueNode, string value)
        {
            int rowIndex = GridControlDGV.GetRowIndex(cellValueNode);
            // A negative index means the node could not be placed in a row, and this is reported
            // as an exception result.
            if (rowIndex < 0)
            {
                return new ProcessResult(ProcessResultType.EXCEPTION, Resources.Process_SelectedNodeDoesNotSupported);
            }
            return DoSetCellValue(cellValueNode.Name, rowIndex, value);
        }

        /// <summary>
        /// rowIndex is used as the grid column index and columnName picks the grid row, following
        /// the transposed layout.
        /// </summary>
        public ProcessResult DoSetCellValue(string columnName, int rowIndex, string value)
        {
            DataGridViewCell cell = dgv[rowIndex, dgv.ColumnNameList.IndexOf(columnName)];
            Evaluator evaluator = dgv.GetCellEvaluator(cell);
            ValidateResult validateResult = evaluator.SetValue(value);
            // The status becomes Changed whether or not validation passed.
            evaluator.Status = ControlStatus.Changed;
            // A hard validation error keeps the old display text and marks the cell. A dynamic
            // validation error still shows the new value but stops before the on-change process.
            // Only a clean set clears the cell's error and runs the on-change process.
            if (validateResult.IsError && !validateResult.IsDynamicValidationError)
            {
                dgv.SetCellErrorMessage(cell, Resources.AbnormallyData);
                return new ProcessResult(ProcessResultType.VALIDATING_ERROR, validateResult.Message);
            }
            cell.Value = evaluator.GetDisplayValue(value);
            if (validateResult.IsDynamicValidationError)
            {
                dgv.SetCellErrorMessage(cell, Resources.AssociatedDataMightBeChanged);
                return new ProcessResult(ProcessResultType.ASSOCIATED_DATA_VALIDATING_ERROR, validateResult.Message);
            }
            dgv.ClearCellErrorMessage(cell);
            return dgv.DoCellOnChangeProcess(cell);
        }

        public ValidateResult SetDescendantAttribute(XmlAttribute attribute, string value)
        {
            // The target is chosen from the parent of the attribute's owner: a columns parent
            // means a column definition, and a row parent means a cell value. Any other parent is
            // rejected.
            bool isColumn = attribute.OwnerElement.ParentNode.Name == "columns";
            bool isRow = attribute.OwnerElement.ParentNode.Name == "row";
            ValidateResult validateResult;
            if (isColumn)
            {
                validateResult = dgv.SetColumnAttribute(attribute, value);
            }
            else if (isRow)
            {
                validateResult = dgv.SetCellAttribute(attribute, value);
            }
            else
            {
                validateResult = new ValidateResult(Resources.UnsupportedAttributeName);
            }
            return validateResult;
        }

        public ProcessResult DoClearCellValue(XmlNode valueNode)
        {
            HorizontalGridFtbCell cell = GetHorizontalGridFtbCell((XmlElement)valueNode);
            if (cell == null)
            {
                return new ProcessResult(ProcessResultType.EXCEPTION, Resources.Process_SelectedNodeDoesNotSupported);
            }
            // The evaluator is reset to its initial value, and the cell shows that value before
            // the on-change process runs, just as a user edit would.
            cell.Evaluator.Initialize();
            cell.Value = cell.Evaluator.GetDisplayValue();
            return dgv.DoCellOnChangeProcess(cell);
        }

        public ProcessResult DoPerformOnChangeProcess(XmlNode valueNode)
        {
            HorizontalGridFtbCell cell = GetHorizontalGridFtbCell((XmlElement)valueNode);
            if (cell == null)
            {
                return new ProcessResult(ProcessResultType.EXCEPTION, Resources.Process_SelectedNodeDoesNotSupported);
            }
            return dgv.DoCellOnChangeProcess(cell);
        }

        public ProcessResult DoPerformValidateProcess(XmlNode valueNode)
        {
            HorizontalGridFtbCell cell = GetHorizontalGridFtbCell((XmlElement)valueNode);
            if (cell == null)
            {
                return new ProcessResult(ProcessResultType.EXCEPTION, Resources.Process_SelectedNodeDoesNotSupported);
            }
            return dgv.DoCellValidateProcess(cell, true);
        }

        public string GetTextForSearchHelp()
        {
            if (dgv.CurrentCell == null)
            {
                return string.Empty;
            }
            // Returns the current cell's row header, which is the label of that row's column
            // definition, or an empty string when there is no current cell.
            return dgv.CurrentCell.OwningRow.HeaderCell.Value.ToString();
        }
    }
}
