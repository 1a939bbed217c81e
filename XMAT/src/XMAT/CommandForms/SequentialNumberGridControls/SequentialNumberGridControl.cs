using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using System.Linq;
using System.Xml;

using XMAT.CommandProcessors;
using XMAT.Properties;

namespace XMAT.CommandForms.SequentialNumberGridControls {
    /// <summary>
    /// Control which shows sequential numbers in a grid.
    /// </summary>
    internal class SequentialNumberGridControl : XContainerPanel, IControl {
        /// <summary>
        /// Label to show the title of this control.
        /// </summary>
        private readonly XHeaderLabel titleLabel;

        /// <summary>
        /// Data grid view to show numbers.
        /// </summary>
        private readonly SequentialNumberGridControlDGV dgv;

        /// <summary>
        /// Panel which contains custom buttons.
        /// </summary>
        private readonly FlowLayoutPanel customButtonsPanel;

        /// <summary>
        /// Command form node.
        /// </summary>
        private readonly CommandForm commandForm;

        /// <summary>
        /// Number of columns for dgv.
        /// </summary>
        public readonly int ColumnCount;

        /// <summary>
        /// Default color value as fore-color.
        /// </summary>
        protected readonly string defaultForeColorValue;

        /// <summary>
        /// Default color value as back-color.
        /// </summary>
        protected readonly string defaultBackColorValue;

        /// <summary>
        /// Whether row count is changing or not.
        /// </summary>
        private bool isRowCountChanging;

        /// <summary>
        /// Clicked process node.
        /// </summary>
        private readonly XmlNode clickedProcessNode;

        /// <summary>
        /// Element of this control.
        /// </summary>
        private XmlElement controlElement;

        /// <summary>
        /// Element of the value under this control.
        /// </summary>
        private XmlElement valueElement;

        /// <summary>
        /// Minimum integer.
        /// </summary>
        private int minNumber {
            // The attribute is parsed on every read, so a missing or non-numeric "min" throws
            // FormatException here rather than at load time.
            get { return (int.Parse(valueElement.GetAttribute("min"))); }
            set { valueElement.SetAttribute("min", value.ToString()); }
        }

        /// <summary>
        /// Maximum integer.
        /// </summary>
        private int maxNumber {
            get { return (int.Parse(valueElement.GetAttribute("max"))); }
            set { valueElement.SetAttribute("max", value.ToString()); }
        }

        /// <summary>
        /// Class of this control.
        /// </summary>
        private readonly ControlType controlClass;

        /// <summary>
        /// Text of label which expresses the key of this control.
        /// </summary>
        private string labelText;

        /// <summary>
        /// Whether row count is changing or not.
        /// </summary>
        public bool IsRowCountChanging {
            get { return isRowCountChanging; }
        }

        /// <summary>
        /// List of option of fore-color.
        /// </summary>
        protected readonly List<ColorOption> foreColorOptionList = new List<ColorOption>();

        /// <summary>
        /// List of option of back-color.
        /// </summary>
        protected readonly List<ColorOption> backColorOptionList = new List<ColorOption>();

        /// <summary>
        /// Initializes a new instance of the SequentialNumberGridControl class.
        /// </summary>
        /// <param name="controlElement">Element of this control.</param>
        /// <param name="valueElement">Element of the value under this control.</param>
        /// <param name="commandForm">Command form which contains this control.</param>
        public SequentialNumberGridControl(XmlElement controlElement, XmlElement valueElement, CommandForm commandForm) {
            this.controlElement = controlElement;
            this.valueElement = valueElement;
            this.commandForm = commandForm;

            this.Wrap = this.valueElement.GetAttribute("wrap") == "always";

            this.controlClass = CommandProcessor.IsKeyControl(this.controlElement) ? ControlType.KeyControl : ControlType.NonKeyControl;

            this.foreColorOptionList = ColorOption.RetrieveColorOption(this.valueElement, "foreColorOption");
            // The first option of each list is the default colour for every number; when the list
            // is empty, that colour is not used at all.
            this.defaultForeColorValue = (this.foreColorOptionList.Count > 0) ? this.foreColorOptionList[0].Value.ToString() : null;

            this.backColorOptionList = ColorOption.RetrieveColorOption(this.valueElement, "backColorOption");
            this.defaultBackColorValue = (this.backColorOptionList.Count > 0) ? this.backColorOptionList[0].Value.ToString() : null;

            this.Padding = new Padding(3);
            this.BorderStyle = BorderStyle.Fixed3D;
            this.ResizeRedraw = true;

            this.titleLabel = new XHeaderLabel() { BottomMarginFactor = 0 };
            this.Controls.Add(this.titleLabel);

            this.dgv = new SequentialNumberGridControlDGV(controlElement, valueElement) { Dock = DockStyle.None };
            this.Controls.Add(this.dgv);
            this.dgv.BringToFront();
            this.dgv.GotFocus += delegate(object sender, EventArgs e) { this.IsFocused = true; };
            this.dgv.Validated += delegate(object sender, EventArgs e) { this.IsFocused = false; };

            this.clickedProcessNode = controlElement.SelectSingleNode("clickedProcess");
            // Click, double click and Space all run the same action, and only when the control
            // declares a clickedProcess.
            if (this.clickedProcessNode != null) {
                this.dgv.CellClick += delegate(object sender, DataGridViewCellEventArgs e) { this.doClickedProcess(); };
                this.dgv.CellDoubleClick += delegate(object sender, DataGridViewCellEventArgs e) { this.doClickedProcess(); };
                this.dgv.KeyUp += delegate(object sender, KeyEventArgs e) { if (e.KeyData == Keys.Space) { this.doClickedProcess(); } };
            }

            var buttonsElem = this.controlElement.SelectSingleNode("buttons");
            if (buttonsElem != null) {
                this.customButtonsPanel = new FlowLayoutPanel();
                this.Controls.Add(this.customButtonsPanel);
                this.commandForm.CreateBasicControls(buttonsElem, this.valueElement.SelectSingleNode("buttons"), this.customButtonsPanel);
                this.customButtonsPanel.Layout += delegate(object sender, LayoutEventArgs e) { CommandForm.PerformParentLayout(this, e); };
            }

            // A missing or non-numeric "columnCount" makes the constructor throw; a value of zero
            // would make the grid build divide by zero.
            this.ColumnCount = int.Parse(controlElement.GetAttribute("columnCount"));
        }

        /// <summary>
        /// Gets element of this control.
        /// </summary>
        public XmlElement ControlElement {
            get { return this.controlElement; }
        }

        /// <summary>
        /// Gets element of the value under this control.
        /// </summary>
        public XmlElement ValueElement {
            get { return this.valueElement; }
        }

        /// <summary>
        /// Gets the value of the specified attribute of this control.
        /// </summary>
        /// <param name="name">Attribute name.</param>
        /// <returns>Attribute value.</returns>
        public string GetAttribute(string name) {
            return this.ValueElement.GetAttribute(name);
        }

        /// <summary>
        /// Sets the value of the specified attribute of this control.
        /// </summary>
        /// <param name="name">Attribute name to set.</param>
        /// <param name="value">Attribute value to set.</param>
        /// <returns>Validation result.</returns>
        public ValidateResult SetAttribute(string name, string value) {
            bool boolValue;
            int intValue;
            switch (name) {
                case "visible":
                    if (!bool.TryParse(value, out boolValue)) {
                        return new ValidateResult(Resources.InvalidCharacterOrFormat);
                    }
                    this.Visible = boolValue;
                    break;
                case "enabled":
                    if (!bool.TryParse(value, out boolValue)) {
                        return new ValidateResult(Resources.InvalidCharacterOrFormat);
                    }
                    this.SetEnabled(boolValue);
                    break;
                case "min":
                    if (!int.TryParse(value, out intValue)) {
                        return new ValidateResult(Resources.InvalidCharacterOrFormat);
                    }
                    this.minNumber = intValue;
                    // Changing either end of the range rebuilds every cell and number element.
                    this.setDgvAndValuesElementByRange();
                    break;
                case "max":
                    if (!int.TryParse(value, out intValue)) {
                        return new ValidateResult(Resources.InvalidCharacterOrFormat);
                    }
                    this.maxNumber = intValue;
                    this.setDgvAndValuesElementByRange();
                    break;
                case "columnCount":
                case "foreColorOption":
                case "backColorOption":
                    // These attributes are fixed when the control is built and can only be read.
                    return new ValidateResult(Resources.ReadOnly);
                default:
                    return new ValidateResult(Resources.NoSpecifiedAttribute);
            }
            this.ValueElement.SetAttribute(name, value);
            return new ValidateResult();
        }

        /// <summary>
        /// Gets class type of this control.
        /// </summary>
        public ControlType ControlClass {
            get { return this.controlClass; }
        }

        /// <summary>
        /// Gets flag whether this control is visible to ancestor containers.
        /// </summary>
        public bool IsVisibleToAncestorContainer {
            get {
                // Check whether this control is visible independent on ancestors.
                if (!this.Visible) {
                    return false;
                }
                // Search with ancestor tree whether this control is visible.
                for (Control ancestor = this.Parent; ancestor != null; ancestor = ancestor.Parent) {
                    // Break when ancestor is root.
                    if (ancestor.Parent == null) {
                        break;
                    }
                    // Return false when ancestor is invisible.
                    if (!ancestor.Parent.Visible) {
                        return false;
                    }
                }
                // Return true here.
                return true;
            }
        }

        /// <summary>
        /// Changes enabling state.
        /// </summary>
        /// <param name="value">Flag to set.</param>
        public void SetEnabled(bool value) {
            this.dgv.IsEnabled = value;
            this.dgv.TabStop = value;

            if (this.customButtonsPanel != null) {
                this.customButtonsPanel.Enabled = value;
            }

            // Every cell's style is reapplied so the colours match the new enabled state.
            for (int rowIndex = 0; rowIndex < this.dgv.RowCount; rowIndex++) {
                for (int columnIndex = 0; columnIndex < this.dgv.ColumnCount; columnIndex++) {
                    this.dgv.SetCellStyle(columnIndex, rowIndex, value);
                }
            }
        }

        /// <summary>
        /// Gets text of label which express the key of this control.
        /// </summary>
        public string LabelText {
            get { return this.labelText; }
            set {
                labelText = value;
                this.titleLabel.Text = string.Format("[{0}]", value);
            }
        }

        /// <summary>
        /// Gets flag whether this control is focused.
        /// </summary>
        public bool IsFocused {
            get;
            protected set;
        }
        #region OpLog

        /// <summary>
        /// Adds operation log text to the given text list.
        /// </summary>
        /// <param name="opLogList">Text list to which the log text is added.</param>
        /// <param name="nestString">Nest string.</param>
        public void AppendOpLogText(ref List<string> opLogList, string nestString) {
            opLogList.Add(string.Format("{0}[{1}]", nestString, this.labelText));

            // The first column shows the number with a title; one more untitled column is added
            // for each colour option list that exists, matching what GetToolTipTextArray returns.
            List<bool> colTitleVisibleList = new List<bool>() { true };
            if (this.defaultForeColorValue != null) { colTitleVisibleList.Add(false); }
            if (this.defaultBackColorValue != null) { colTitleVisibleList.Add(false); }

            List<List<string>> dgvRowList = new List<List<string>>();
            foreach (DataGridViewRow row in this.dgv.Rows) {
                foreach (DataGridViewCell cell in row.Cells) {
                    // Empty trailing cells in the last row are skipped, so the log has one entry
                    // per number.
                    if (cell.Value != null) {
                        List<string> strList = new List<string>();
                        strList.Add(cell.Value.ToString());

                        string[] toolTipStrings = this.GetToolTipTextArray(cell);
                        if (toolTipStrings != null) {
                            strList.AddRange(toolTipStrings);
                        }

                        dgvRowList.Add(strList);
                    }
                }
            }

            CommandProcessor.AppendTableStyleOpLogText(ref opLogList, nestString, colTitleVisibleList, null, dgvRowList);
        }
        #endregion

        /// <summary>
        /// Initializes this control.
        /// </summary>
        public void Initialize() {
            this.dgv.Initialize();

            for (int columnIndex = 0; columnIndex < this.ColumnCount; columnIndex++) {
                var column = new DataGridViewTextBoxColumn();
                column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;

                // With no colour options, the selection colours are set to plain window colours so
                // a selected cell does not look highlighted.
                if (this.defaultForeColorValue == null) {
                    column.DefaultCellStyle.SelectionForeColor = SystemColors.WindowText;
                }

                if (this.defaultBackColorValue == null) {
                    column.DefaultCellStyle.SelectionBackColor = Color.White;
                }

                this.dgv.Columns.Add(column);
            }

            // Columns must exist before this call, because the grid build places cells by column
            // index.
            this.setDgvAndValuesElementByRange();
        }

        /// <summary>
        /// Sets rows of dgv and number elements accordance with current condition.
        /// </summary>
        private void setDgvAndValuesElementByRange() {
            // Existing number elements are dropped first so the XML always holds exactly one
            // element per number in the current range; any colour set on a number is lost whenever
            // min or max changes.
            foreach (XmlElement numberElement in this.valueElement.SelectNodes("number").Cast<XmlElement>().ToList()) {
                this.valueElement.RemoveChild(numberElement);
            }

            // The flag makes SetCellStyle in the grid return at once while rows are cleared and
            // rebuilt, when cells and their tags do not yet match the number elements.
            this.isRowCountChanging = true;
            this.dgv.Rows.Clear();

            int minValue = this.minNumber;
            int maxValue = this.maxNumber;
            int cellWidth;
            using(Graphics graphics = dgv.CreateGraphics()) {
                // The width is measured on the maximum with one extra digit appended, which leaves
                // room for padding; with a minimum that is wider as text, such as a large negative
                // number, the cell may be too narrow.
                cellWidth = (int)Math.Ceiling(graphics.MeasureString((maxValue.ToString() + "1"), this.Font).Width);
            }
            foreach (var obj in this.dgv.Columns) { ((DataGridViewColumn)obj).Width = cellWidth; }

            // The range is inclusive: min 5 and max 12 give 8 numbers, so with 3 columns rows 0
            // and 1 are full and row 2 holds 11 and 12 in its first two cells. If max is below
            // min, no rows or number elements are created.
            for (int i = 0; i <= (maxValue - minValue); i++) {
                var value = i + minValue;

                XmlElement numberElement = this.ValueElement.OwnerDocument.CreateElement("number");
                numberElement.SetAttribute("index", value.ToString());

                if (this.defaultForeColorValue != null) {
                    numberElement.SetAttribute("foreColor", this.defaultForeColorValue);
                }

                if (this.defaultBackColorValue != null) {
                    numberElement.SetAttribute("backColor", this.defaultBackColorValue);
                }

                this.valueElement.AppendChild(numberElement);

                // Numbers fill the grid row by row: number i goes to column i % ColumnCount of row
                // i / ColumnCount, and a new row is added only when a row starts.
                int columnIndex = i % this.ColumnCount;
                if (columnIndex == 0) { this.dgv.Rows.Add(); }

                int rowIndex = i / this.ColumnCount;
                var cell = this.dgv.Rows[rowIndex].Cells[columnIndex];
                cell.Value = value;
                // The tag links the cell to its number element; click handling, focusing and
                // styling find the element through it.
                cell.Tag = numberElement;
            }

            // Parent layout is requested only while visible, so the panel resizes to the new
            // number of rows.
            if (this.Visible) { this.Parent.PerformLayout(); }

            this.isRowCountChanging = false;

            // Trailing cells in the last row have no number and take the grid background colour so
            // they look empty.
            foreach (DataGridViewRow row in this.dgv.Rows) {
                foreach (DataGridViewColumn column in this.dgv.Columns) {
                    var cell = this.dgv[column.Index, row.Index];
                    if (cell.Value == null) { cell.Style.BackColor = this.dgv.BackgroundColor; }
                }
            }

            // Reapplying the default colour to every number runs SetCellColor, which paints each
            // cell and keeps the XML and the display the same.
            foreach (XmlElement numberElement in this.valueElement.SelectNodes("number")) {
                if (this.defaultForeColorValue != null) {
                    this.SetCellColor(numberElement.Attributes["foreColor"], this.defaultForeColorValue);
                }

                if (this.defaultBackColorValue != null) {
                    this.SetCellColor(numberElement.Attributes["backColor"], this.defaultBackColorValue);
                }
            }
        }

        /// <summary>
        /// Focuses specified control object.
        /// </summary>
        /// <param name="valueElement">Element of target control object.</param>
        public void FocusControlObject(XmlElement valueElement) {
            // This assumes the control sits on a CommandForm; the cast fails otherwise.
            var commandForm = (CommandForm)this.FindForm();
            if (valueElement == this.valueElement) {
                commandForm.FocusControlObject(this.dgv);
                return;
            }

            foreach (DataGridViewRow row in this.dgv.Rows) {
                foreach (DataGridViewCell cell in row.Cells) {
                    if (valueElement == cell.Tag as XmlElement) {
                        // Setting the current cell goes through Invoke so it runs on the control's
                        // UI thread.
                        this.Invoke(new MethodInvoker(() => { dgv.CurrentCell = cell; }));
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Sets error message of specified control object.
        /// </summary>
        /// <param name="valueElement">Element of target control object.</param>
        /// <param name="message">Set error message.</param>
        public void SetErrorMessage(XmlElement valueElement, string message) {
        }

        #region Set Descendant Value
        /// <summary>
        /// Sets value to the specified descendant.
        /// </summary>
        /// <param name="attribute">Attribute of target descendant.</param>
        /// <param name="value">Attribute value to set.</param>
        /// <returns>Validation result.</returns>
        public ValidateResult SetDescendantAttribute(XmlAttribute attribute, string value) {
            ValidateResult result;
            switch (attribute.Name) {
                case "foreColor":
                    result = this.SetCellColor(attribute, value);
                    break;

                case "backColor":
                    result = this.SetCellColor(attribute, value);
                    break;

                default:
                    result = new ValidateResult(Resources.UnsupportedAttributeName);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Sets color to the specified cell.
        /// </summary>
        /// <param name="attribute">Cell like attribute of color value.</param>
        /// <param name="value">Value to set.</param>
        /// <returns>Validation result.</returns>
        protected ValidateResult SetCellColor(XmlAttribute attribute, string value) {
            int intValue;
            if (!int.TryParse(value, out intValue)) {
                return new ValidateResult(Resources.InvalidCharacterOrFormat);
            }

            // Any attribute not named "foreColor" is treated as a back colour.
            List<ColorOption> optionList = (attribute.Name == "foreColor") ? this.foreColorOptionList : this.backColorOptionList;
            ColorOption selectedOption = null;
            foreach (ColorOption option in optionList) {
                if (option.Value == intValue) {
                    selectedOption = option;
                    break;
                }
            }

            // Only values listed among the options are accepted, so a cell can never show a colour
            // outside the option list.
            if (selectedOption == null) {
                return new ValidateResult(string.Format(Resources.Process_InvalidAttributeValue, "value"));
            }

            // The attribute is written only after validation succeeds, so a rejected value leaves
            // both the XML and the cell unchanged.
            attribute.Value = value;

            // The cell position comes from the element's "index" minus the current minimum, using
            // the same row-by-row layout as the grid build; index 11 with min 5 and 3 columns is
            // cell (0, 2).
            int index = int.Parse(attribute.OwnerElement.GetAttribute("index")) - this.minNumber;
            var cell = this.dgv[index % this.ColumnCount, index / this.ColumnCount];

            if (attribute.Name == "foreColor") {
                cell.Style.ForeColor = selectedOption.Color;
                cell.Style.SelectionForeColor = selectedOption.Color;
            } else {
                cell.Style.BackColor = selectedOption.Color;
                cell.Style.SelectionBackColor = selectedOption.Color;
            }

            return new ValidateResult();
        }
        #endregion

        /// <summary>
        /// Gets text list of tool tip to show.
        /// </summary>
        /// <param name="cell">Target cell.</param>
        /// <returns>Tool tip text list.</returns>
        public string[] GetToolTipTextArray(DataGridViewCell cell) {
            if (cell.Value == null) {
                return null;
            }

            List<string> toolTipStrings = new List<string>();
            // This assumes the number elements are in grid order, which holds because
            // setDgvAndValuesElementByRange appends them in that same order.
            int index = (cell.RowIndex * this.ColumnCount) + (cell.ColumnIndex);
            XmlElement numberElement = this.valueElement.SelectNodes("number")[index] as XmlElement;

            // A colour line is added only when options exist for that colour, which matches the
            // columns that AppendOpLogText adds.
            if (this.defaultForeColorValue != null) {
                int color = int.Parse(numberElement.GetAttribute("foreColor"));
                foreach (ColorOption colorOption in this.foreColorOptionList) {
                    if (colorOption.Value == color) {
                        toolTipStrings.Add(colorOption.Label);
                        break;
                    }
                }
            }

            if (this.defaultBackColorValue != null) {
                int color = int.Parse(numberElement.GetAttribute("backColor"));
                foreach (ColorOption colorOption in this.backColorOptionList) {
                    if (colorOption.Value == color) {
                        toolTipStrings.Add(colorOption.Label);
                        break;
                    }
                }
            }

            return toolTipStrings.ToArray();
        }

        /// <summary>
        /// Do clicked process.
        /// </summary>
        /// <returns>Process result.</returns>
        private ProcessResult doClickedProcess() {
            ProcessResult result = new ProcessResult();

            // A disabled grid, or a click on an empty trailing cell with no tag, runs nothing and
            // returns an empty result.
            if (!this.dgv.IsEnabled || (this.dgv.CurrentCell == null)) {
                return result;
            }

            XmlElement numberElement = this.dgv.CurrentCell.Tag as XmlElement;
            if (numberElement == null) {
                return result;
            }

            result = this.commandForm.DoProcess(this.clickedProcessNode.ChildNodes, numberElement);
            // The tooltip is shown again so it reflects any colour the action changed.
            this.dgv.ShowCellToolTip(this.dgv.CurrentCell);

            return result;
        }

        /// <summary>
        /// Gets layout dictinary which contains all control children value.
        /// </summary>
        /// <param name="proposedSize">The constraining size this control should conform to. When one of the dimensions is zero,
        /// the preferred size is calculated with an unbounded constraint on that dimension, and the method will return a value
        /// that has one dimension constrained and other unconstrained(; specified by the zero value).
        /// </param>
        /// <returns>Layout rectangle dictionary of children.</returns>
        protected override Dictionary<Control, Rectangle> GetAssumedControlRectangleDictionary(
            Size proposedSize, Dictionary<Control, int> controlPreferredHeightSpecifiedDictionary) {
            var layoutDictionary = new Dictionary<Control, Rectangle>();

            var availableSize = new Size(
                proposedSize.Width - this.BorderDoubleSize.Width - this.Padding.Horizontal, 0);

            var titlePoint = new Point(
                this.Padding.Left + this.titleLabel.Margin.Left,
                this.Padding.Top + this.titleLabel.Margin.Top);
            var titleSize = this.titleLabel.GetPreferredSize(
                new Size(availableSize.Width - this.titleLabel.Margin.Horizontal, 0));
            var titleRectangle = new Rectangle(titlePoint, titleSize);
            layoutDictionary.Add(this.titleLabel, titleRectangle);

            var dgvSize = this.dgv.PreferredSize;
            var dgvRectangle = new Rectangle(
                this.Padding.Left + this.dgv.Margin.Left,
                titleRectangle.Bottom + this.titleLabel.Margin.Bottom + this.dgv.Margin.Top,
                dgvSize.Width, dgvSize.Height);
            layoutDictionary.Add(this.dgv, dgvRectangle);

            if (this.customButtonsPanel != null) {
                layoutDictionary.Add(this.customButtonsPanel, new Rectangle(
                    new Point(
                        this.Padding.Left + this.customButtonsPanel.Margin.Left,
                        dgvRectangle.Bottom + this.dgv.Margin.Bottom + this.customButtonsPanel.Margin.Top),
                    this.customButtonsPanel.GetPreferredSize(new Size(
                        availableSize.Width - this.customButtonsPanel.Margin.Horizontal, 0))));
            }

            return layoutDictionary;
        }
    }
}
