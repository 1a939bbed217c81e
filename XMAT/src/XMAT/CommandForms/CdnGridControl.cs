/*
 * Shows a list of CDN rows in a grid, each row pairing one child element of the control definition
 * with the child element at the same position in the value XML, plus a quick-edit strip that edits
 * one row at a time. The constructor builds the title, the quick-edit group and the grid and fills
 * the rows; Initialize must then be called once to size the quick-edit controls and attach every
 * event handler. The numeric up-down holds the 1-based current row and is the shared selection:
 * grid cell moves and combo selections write into it, and its ValueChanged refreshes the combo,
 * the text box and the grid's current cell. Quick-edit validation goes through the row's
 * evaluator, writes the value into the row and restyles the matching grid cell.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Drawing;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms
{
    class CdnGridControl : XContainerPanel, IControl
    {
        #region Members
        /// <summary>
        /// Definition element whose element children give one grid row each, in document order.
        /// </summary>
        private readonly XmlElement controlElement;
        public XmlElement ControlElement { get { return controlElement; } }
        /// <summary>
        /// Value element holding each row's data child and the attributes written by SetAttribute.
        /// </summary>
        private readonly XmlElement valueElement;
        public XmlElement ValueElement { get { return valueElement; } }
        private readonly ControlType controlClass;
        public ControlType ControlClass { get { return controlClass; } }
        
        /// <summary>
        /// Set and cleared by the Enter and Leave handlers attached in Initialize, so it stays
        /// false until Initialize has run.
        /// </summary>
        private bool isFocused = false;

        private readonly XHeaderLabel titleLabel;
        private XGroupPanel quickEditGroupPanel;
        private XNumericUpDown quickEditCdnNumericUpDown;
        private XDropDownComboBox quickEditFuncComboBox;
        private LabeledPanel quickEditDataPanel;
        private XTextBox quickEditDataTextBox;

        private readonly CdnGridControlDGV dgv;
        #endregion

        public CdnGridControl(XmlElement controlElement, XmlElement valueElement, CommandForm commandForm) : base(false, true)
        {
            this.controlElement = controlElement;
            this.valueElement = valueElement;
            this.controlClass = CommandProcessor.IsKeyControl(controlElement) ? ControlType.KeyControl : ControlType.NonKeyControl;

            this.Padding = new Padding(3);
            this.BorderStyle = BorderStyle.Fixed3D;

            titleLabel = new XHeaderLabel() { BottomMarginFactor = 0 };
            Controls.Add(titleLabel);

            // createQuickGroupPanel also stores the panel in the field of the same name, which the
            // layout code and ShowLastToolTip read.
            var quickEditGroupPanel = createQuickGroupPanel();
            Controls.Add(quickEditGroupPanel);

            dgv = new CdnGridControlDGV(controlElement, valueElement);
            Controls.Add(dgv);

            // Only the exact attribute value "always" turns wrapping on; any other value or a
            // missing attribute leaves it off.
            Wrap = controlElement.GetAttribute("wrap") == "always";

            // Rows are added here, before Initialize, so that initializeQuickEditControls can size
            // the up-down and fill the combo from them.
            appendCdnRows();
        }

        #region QuickEdit
        private XGroupPanel createQuickGroupPanel()
        {
            quickEditGroupPanel = new XGroupPanel();
            var quickEditTitleLabel = new XHeaderLabel();
            quickEditTitleLabel.Text = string.Format("[{0}]", Properties.Resources.QuickEdit);
            quickEditGroupPanel.HeaderPanel.Controls.Add(quickEditTitleLabel);

            var panelCdn = new LabeledPanel();
            panelCdn.SetLabelText(CdnGridControlDGV.ColumnNames.CDN.ToString());
            quickEditCdnNumericUpDown = new XNumericUpDown();
            // Auto sizing is off because the width is set by AdjustSize in
            // initializeQuickEditControls, once Maximum is known.
            quickEditCdnNumericUpDown.AutoSize = false;
            quickEditCdnNumericUpDown.ImeMode = ImeMode.Disable;
            panelCdn.Controls.Add(quickEditCdnNumericUpDown);
            quickEditGroupPanel.BodyPanel.Controls.Add(panelCdn);

            var panelFunc = new LabeledPanel();
            panelFunc.SetLabelText(CdnGridControlDGV.ColumnNames.FUNC.ToString());
            quickEditFuncComboBox = new XDropDownComboBox();
            quickEditFuncComboBox.GotFocus += (sender, e) => { quickEditFuncComboBox.BackColor = XColors.ActiveControlBackColor; };
            quickEditFuncComboBox.LostFocus += (sender, e) => { quickEditFuncComboBox.BackColor = SystemColors.Window; };
            panelFunc.Controls.Add(new ComboBoxBorderPanel(quickEditFuncComboBox));
            quickEditGroupPanel.BodyPanel.Controls.Add(panelFunc);

            quickEditDataPanel = new LabeledPanel();
            quickEditDataPanel.SetLabelText(CdnGridControlDGV.ColumnNames.DATA.ToString());
            quickEditDataTextBox = new XTextBox();
            quickEditDataPanel.Controls.Add(quickEditDataTextBox);
            quickEditGroupPanel.BodyPanel.Controls.Add(quickEditDataPanel);

            return quickEditGroupPanel;
        }
        #endregion

        /// <summary>
        /// Pairs the i-th element child of the control element with the i-th element child of the
        /// value element; "*" skips text and comment nodes, so the value element is expected to
        /// have a data element at every position the control element has.
        /// </summary>
        private void appendCdnRows()
        {
            var funcNodes = ControlElement.SelectNodes("*");
            var dataNodes = ValueElement.SelectNodes("*");
            for (int i = 0; i < funcNodes.Count; i++)
            {
                dgv.Rows.Add(new CdnDataGridViewRow((XmlElement)funcNodes[i], (XmlElement)dataNodes[i]));
            }
        }

        /// <summary>
        /// Copies the grid rows into a new list on every read, so list index i is grid row i and
        /// up-down value i+1; handlers call it often and each call allocates.
        /// </summary>
        public List<CdnDataGridViewRow> CdnRowList
        {
            get
            {
                var rowList = new List<CdnDataGridViewRow>();
                foreach (CdnDataGridViewRow row in dgv.Rows) { rowList.Add(row); }
                return rowList;
            }
        }

        public string GetAttribute(string name)
        {
            return this.valueElement.GetAttribute(name);
        }
        /// <summary>
        /// Accepts only "visible" and "enabled", parsed with bool.TryParse (so "true" or "FALSE"
        /// pass); on a parse failure or another name the value element is left untouched, and on
        /// success the raw string, such as "True", is stored as given.
        /// </summary>
        public ValidateResult SetAttribute(string name, string value)
        {
            bool boolValue;
            switch (name)
            {
                case "visible":
                    if (!bool.TryParse(value, out boolValue))
                    {
                        return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
                    }
                    base.Visible = boolValue;
                    break;
                case "enabled":
                    if (!bool.TryParse(value, out boolValue))
                    {
                        return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
                    }
                    this.SetEnabled(boolValue);
                    break;
                default:
                    return new ValidateResult(Properties.Resources.NoSpecifiedAttribute);
            }
            this.valueElement.SetAttribute(name, value);
            return new ValidateResult();
        }

        /// <summary>
        /// Restyles every grid cell and then the quick-edit text box; setQuickEditDataStyle must
        /// run after ReadOnly is changed because it picks its colors from ReadOnly.
        /// </summary>
        public void SetEnabled(bool value)
        {
            dgv.IsEnabled = value;
            dgv.TabStop = value;
            for (int r = 0; r < dgv.RowCount; r++)
            {
                for (int c = 0; c < dgv.ColumnCount; c++)
                {
                    dgv.SetCellStyle(c, r, false);
                }
            }
            quickEditDataTextBox.ReadOnly = !value;
            quickEditDataTextBox.TabStop = value;
            setQuickEditDataStyle(false, false);
        }

        public bool IsVisibleToAncestorContainer { get { return dgv.IsVisibleToAncestorContainer; } }

        public string LabelText
        {
            get { return titleLabel.Text; }
            // The getter returns the bracketed text, so setting "Cdn" makes LabelText read
            // "[Cdn]", and AppendOpLogText logs it with the brackets.
            set { titleLabel.Text = string.Format("[{0}]", value); }
        }

        public bool IsFocused
        {
            get { return isFocused; }
        }


        /// <summary>
        /// Writes the title line, then one table of visible columns only: header text, a
        /// right-aligned flag per column taken from the MiddleRight default style, and each row's
        /// visible cell values with null shown as an empty string.
        /// </summary>
        public void AppendOpLogText(ref List<string> opLogList, string nestString)
        {
            opLogList.Add(nestString + LabelText);

            var headerNameList = new List<string>();
            var isRightAlignedList = new List<bool>();
            foreach (DataGridViewColumn column in dgv.Columns)
            {
                if (column.Visible)
                {
                    headerNameList.Add(column.HeaderCell.Value.ToString());
                    isRightAlignedList.Add(column.DefaultCellStyle.Alignment == DataGridViewContentAlignment.MiddleRight);
                }
            }

            var rowListList = new List<List<string>>();
            foreach (DataGridViewRow row in dgv.Rows)
            {
                var itemList = new List<string>();
                foreach (DataGridViewCell cell in row.Cells)
                {
                    if (cell.OwningColumn.Visible)
                    {
                        itemList.Add(cell.Value == null ? string.Empty : cell.Value.ToString());
                    }
                }
                rowListList.Add(itemList);
            }
            CommandProcessor.AppendTableStyleOpLogText(ref opLogList, nestString, isRightAlignedList, headerNameList, rowListList);
        }
        #region IControl Members

        /// <summary>
        /// Order matters: the up-down's Minimum and Maximum are set before its ValueChanged handler
        /// is attached, so that setup does not trigger updateQuickEditContents. Each call attaches
        /// another set of handlers, so it is meant to run once.
        /// </summary>
        public void Initialize()
        {
            dgv.Initialize();

            initializeQuickEditControls();

            this.Enter += (sender, e) => { isFocused = true; };
            this.Leave += (sender, e) => { isFocused = false; };

            dgv.CurrentCellChanged += dgv_CurrentCellChanged;
            dgv.CellValidated += dgv_CellValidated;

            quickEditCdnNumericUpDown.ValueChanged += quickEditCdnNumericUpDown_ValueChanged;
            quickEditCdnNumericUpDown.Validated += quickEditCdnNumericUpDown_Validated;
            quickEditFuncComboBox.SelectedIndexChanged += quickEditFuncComboBox_SelectedIndexChanged;
            quickEditFuncComboBox.KeyDown += quickEditFuncComboBox_KeyDown;
            quickEditDataTextBox.GotFocus += quickEditDataTextBox_GotFocus;
            quickEditDataTextBox.KeyDown += quickEditDataTextBox_KeyDown;
            quickEditDataTextBox.TextChanged += quickEditDataTextBox_TextChanged;
            quickEditDataTextBox.LostFocus += quickEditDataTextBox_LostFocus;

            // Setting the grid's current cell runs dgv_CurrentCellChanged, which moves the up-down
            // and through it fills the quick-edit strip for the first row.
            if (CdnRowList.Count > 0)
            {
                dgv.CurrentCell = CdnRowList[0].DataCell;
            }
        }

        /// <summary>
        /// Sets the up-down range to 1..row count, lists the FUNC values of visible rows only, and
        /// scans every row, hidden ones included, for the smallest and largest control value an
        /// evaluator allows.
        /// </summary>
        private void initializeQuickEditControls()
        {
            var cdnRowList = CdnRowList;

            quickEditCdnNumericUpDown.Minimum = 1;
            quickEditCdnNumericUpDown.Maximum = cdnRowList.Count;
            quickEditCdnNumericUpDown.AdjustSize();

            quickEditFuncComboBox.Items.Clear();
            foreach (CdnDataGridViewRow row in cdnRowList)
            {
                if (row.Visible)
                {
                    quickEditFuncComboBox.Items.Add(row.FuncCell.Value);
                }
            }
            quickEditFuncComboBox.AdjustWidth();

            long min = long.MaxValue;
            long max = long.MinValue;
            foreach (CdnDataGridViewRow row in cdnRowList)
            {
                min = Math.Min(min, row.Evaluator.GetMinValue(SourceElementType.Control));
                max = Math.Max(max, row.Evaluator.GetMaxValue(SourceElementType.Control));
            }
            // A minus sign is allowed only when some row accepts a negative value; otherwise
            // digits only.
            if (min < 0) { quickEditDataTextBox.ValidChars = "-0-9"; }
            else { quickEditDataTextBox.ValidChars = "0-9"; }

            // The text box is made wide enough for the widest maximum plus 5 pixels; for example a
            // largest maximum of 65535 measures the string "65535". With no rows, max stays
            // long.MinValue and that string is measured.
            using (Graphics g = quickEditDataTextBox.CreateGraphics())
            {
                int textBoxWidth = (int)g.MeasureString(max.ToString(), quickEditDataTextBox.Font).Width + 5;
                quickEditDataTextBox.Width = textBoxWidth;
            }
        }

        /// <summary>
        /// Refreshes the strip first, then moves the grid to the chosen row while keeping the
        /// current column (column 0 when there is no current cell); a hidden target cell leaves the
        /// grid selection where it is.
        /// </summary>
        void quickEditCdnNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            updateQuickEditContents();

            var index = (int)quickEditCdnNumericUpDown.Value - 1;
            if (index < dgv.RowCount)
            {
                var cell = dgv[dgv.CurrentCell == null ? 0 : dgv.CurrentCell.ColumnIndex, index];
                if (cell.Visible)
                {
                    dgv.CurrentCell = cell;
                }
            }
        }

        /// <summary>
        /// If the user cleared the up-down text, the display is put back to the current Value when
        /// focus leaves.
        /// </summary>
        void quickEditCdnNumericUpDown_Validated(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(quickEditCdnNumericUpDown.Text))
            {
                quickEditCdnNumericUpDown.Text = quickEditCdnNumericUpDown.Value.ToString();
            }
        }

        /// <summary>
        /// Reads the 1-based up-down value as a row index, e.g. value 3 selects combo entry 2 and
        /// row 2's data text. Setting SelectedIndex raises the combo handler, which writes back the
        /// same number.
        /// </summary>
        private void updateQuickEditContents()
        {
            var index = (int)quickEditCdnNumericUpDown.Value - 1;
            quickEditFuncComboBox.SelectedIndex = index;
            var currentCdnRow = CdnRowList[index];
            quickEditDataTextBox.Text = currentCdnRow.DataCell.Value == null ? string.Empty : currentCdnRow.DataCell.Value.ToString();
            // MaxLength comes from the row's evaluator, so each row limits input to its own
            // display length.
            quickEditDataTextBox.MaxLength = currentCdnRow.Evaluator.MaxDisplayLength;

            setQuickEditDataStyle(false, currentCdnRow.Evaluator.IsError);

            // When the grid sits on another row, it is not moved now; the data cell is recorded so
            // the grid jumps there the next time it is entered.
            if (dgv.CurrentRow.Index != currentCdnRow.Index)
            {
                dgv.CurrentCellOnNextEnter = currentCdnRow.DataCell;
            }
        }


        /// <summary>
        /// Return and Shift+Return are both turned into a plain {TAB}, so both move focus forward,
        /// and the key is marked handled so the combo does not act on it.
        /// </summary>
        void quickEditFuncComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Return || e.KeyData == (Keys.Return | Keys.Shift))
            {
                SendKeys.SendWait("{TAB}");
                e.Handled = true;
            }
        }

        void quickEditFuncComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            quickEditCdnNumericUpDown.Value = quickEditFuncComboBox.SelectedIndex + 1;
        }

        /// <summary>
        /// Return in an editable box validates first and colors the result; Shift+Return then goes
        /// back to the combo whatever the outcome, plain Return goes to the up-down on success or
        /// selects all text on failure. In a read-only box Return only moves focus.
        /// </summary>
        void quickEditDataTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                if (!quickEditDataTextBox.ReadOnly)
                {
                    var result = validateQuickEditDataTextBox();
                    setQuickEditDataStyle(true, result.IsNotNormalEnd);

                    if (e.Shift) { quickEditFuncComboBox.Focus(); return; }

                    if (result.IsNormalEnd)
                    {
                        quickEditCdnNumericUpDown.Focus();
                    }
                    else
                    {
                        quickEditDataTextBox.SelectAll();
                    }
                    return;
                }
                if (e.Shift) { quickEditFuncComboBox.Focus(); return; }
                quickEditCdnNumericUpDown.Focus();
                return;
            }
            // Up and Down, with or without Ctrl, ask the current grid row's evaluator for a
            // stepped value; a null answer leaves the text alone, and the key is consumed either
            // way while the box is editable.
            switch (e.KeyData)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Up | Keys.Control:
                case Keys.Down | Keys.Control:
                    if ((dgv.CurrentRow != null) && (!quickEditDataTextBox.ReadOnly))
                    {
                        var controlValue = ((CdnDataGridViewRow)dgv.CurrentRow).Evaluator.GetUpDownControlValue(quickEditDataTextBox.Text, e.KeyData);
                        if (controlValue != null)
                        {
                            quickEditDataTextBox.Text = controlValue;
                            quickEditDataTextBox.SelectAll();
                        }
                        e.Handled = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Shows the current row's evaluator tooltip and highlights the box, using the error color
        /// when that row is in error.
        /// </summary>
        private void quickEditDataTextBox_GotFocus(object sender, EventArgs e)
        {
            var currentCdnRow = CdnRowList[getCdnIndex()];
            CommandForm.ShowToolTip(quickEditDataTextBox, currentCdnRow.Evaluator);
            setQuickEditDataStyle(true, currentCdnRow.Evaluator.IsError);
        }

        /// <summary>
        /// Any change while the box is enabled, including text set by updateQuickEditContents when
        /// it differs, marks the row Changed so the next validation is not skipped.
        /// </summary>
        void quickEditDataTextBox_TextChanged(object sender, EventArgs e)
        {
            if (quickEditDataTextBox.Enabled)
            {
                CdnRowList[getCdnIndex()].Evaluator.Status = ControlStatus.Changed;
            }
        }

        void quickEditDataTextBox_LostFocus(object sender, EventArgs e)
        {
            setQuickEditDataStyle(false, CdnRowList[getCdnIndex()].Evaluator.IsError);
            CommandForm.HideToolTip();
        }

        /// <summary>
        /// Converts the 1-based up-down value to a 0-based index into CdnRowList.
        /// </summary>
        private int getCdnIndex()
        {
            return quickEditCdnNumericUpDown.IntValue - 1;
        }

        /// <summary>
        /// Skips work and returns a default result when the row is already Validated. A validation
        /// error shows the message as a tooltip and returns VALIDATING_ERROR without touching the
        /// cell; otherwise the text is written into the row, the row's own process runs, and the
        /// grid cell and tooltip are refreshed.
        /// </summary>
        private ProcessResult validateQuickEditDataTextBox()
        {
            var result = new ProcessResult();
            var currentCdnRow = CdnRowList[getCdnIndex()];
            if (currentCdnRow.Evaluator.Status == ControlStatus.Validated) { return result; }
            var validateResult = currentCdnRow.Evaluator.Validate(quickEditDataTextBox.Text);
            if (validateResult.IsError)
            {
                CommandForm.ShowToolTip(quickEditDataTextBox, currentCdnRow.Evaluator.GetToolTipText(false), validateResult.Message);
                return new ProcessResult(ProcessResultType.VALIDATING_ERROR, validateResult.Message);
            }
            currentCdnRow.DoSetDataValue(quickEditDataTextBox.Text);
            result = currentCdnRow.DoValidateProcess(true);

            dgv.SetCellStyle(currentCdnRow.DataCell.ColumnIndex, currentCdnRow.Index, false);
            CommandForm.ShowToolTip(quickEditDataTextBox, currentCdnRow.Evaluator);
            return result;
        }
        #endregion

        /// <summary>
        /// Scrolls the new current cell into view when it is off screen, then moves the up-down to
        /// its row, which refreshes the strip through ValueChanged.
        /// </summary>
        void dgv_CurrentCellChanged(object sender, EventArgs e)
        {
            if (dgv.CurrentRow != null)
            {
                if (!dgv.CurrentCell.Displayed) { dgv.FirstDisplayedCell = dgv.CurrentCell; }
                if (dgv.CurrentRow.Index > -1)
                {
                    quickEditCdnNumericUpDown.Value = dgv.CurrentRow.Index + 1;
                }
            }
        }

        /// <summary>
        /// Refreshes the strip only when the validated cell is on the row it shows, e.g. row index
        /// 2 while the up-down reads 3.
        /// </summary>
        void dgv_CellValidated(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex + 1 == quickEditCdnNumericUpDown.IntValue)
            {
                updateQuickEditContents();
            }
        }

        /// <summary>
        /// The XPath matches an enabled="false" attribute on the value element or any ancestor; if
        /// there is one, nothing is checked and a default result is returned. Otherwise visible
        /// rows are processed in order and the first not-normal result stops the loop and is
        /// returned.
        /// </summary>
        public ProcessResult DoValidateAllCdns()
        {
            ProcessResult result = new ProcessResult();
            if (valueElement.SelectNodes("ancestor-or-self::*/@enabled[.='false']").Count > 0) { return result; }
            foreach (CdnDataGridViewRow row in CdnRowList)
            {
                if (!row.Visible) { continue; }
                result = row.DoValidateProcess(false);
                if (result.IsNotNormalEnd) { break; }
            }
            return result;
        }

        /// <summary>
        /// Moves the grid and focus to the first visible row whose evaluator is in error; with
        /// none, focus is unchanged.
        /// </summary>
        public void FocusFirstErrorCell()
        {
            foreach (CdnDataGridViewRow row in CdnRowList)
            {
                if (row.Evaluator.IsError && row.Visible)
                {
                    dgv.CurrentCell = row.DataCell;
                    dgv.Focus();
                    return;
                }
            }
        }

        /// <summary>
        /// Resetting every row to Changed clears the Validated shortcut in
        /// validateQuickEditDataTextBox, so each row is checked again on its next validation.
        /// </summary>
        public void ClearAllCdnStatus()
        {
            foreach (CdnDataGridViewRow row in CdnRowList)
            {
                row.ClearDataCellErrorMessage();
                row.Evaluator.Status = ControlStatus.Changed;
            }
        }

        /// <summary>
        /// Returns the combo's displayed text, which follows the up-down's current row.
        /// </summary>
        public string GetCurrentCdnFuncString()
        {
            return quickEditFuncComboBox.Text;
        }

        /// <summary>
        /// Rewrites each combo item from its row's FUNC cell at the row's own index, then refits
        /// the width; an empty combo is left as is.
        /// </summary>
        public void DoUpdateLabelTextPostProcess()
        {
            if (quickEditFuncComboBox.Items.Count == 0) { return; }
            foreach (CdnDataGridViewRow row in CdnRowList)
            {
                quickEditFuncComboBox.Items[row.Index] = row.FuncCell.Value.ToString();
            }
            quickEditFuncComboBox.AdjustWidth();
        }

        /// <summary>
        /// A read-only box always gets the default control colors; an editable one gets error or
        /// normal text color, and a highlighted background only while focused. The DATA label
        /// copies the text color.
        /// </summary>
        private void setQuickEditDataStyle(bool isFocused, bool isError)
        {
            if (quickEditDataTextBox.ReadOnly)
            {
                quickEditDataTextBox.ForeColor = Control.DefaultForeColor;
                quickEditDataTextBox.BackColor = Control.DefaultBackColor;
            }
            else
            {
                quickEditDataTextBox.ForeColor = isError ? XColors.ErrorLabelForeColor : XColors.LabelForeColor;
                quickEditDataTextBox.BackColor = isFocused ? (isError ? XColors.ActiveErrorControlBackColor : XColors.ActiveControlBackColor) : SystemColors.Window;
            }
            quickEditDataPanel.SetLabelColor(quickEditDataTextBox.ForeColor);
        }

        /// <summary>
        /// Re-shows the grid tooltip for the current cell.
        /// </summary>
        public void ShowLastToolTip()
        {
            if (quickEditGroupPanel.ContainsFocus)  { return; }
            // Tooltips are shown again only for the DATA column, and never while focus is inside
            // the quick-edit strip.
            if ((dgv.CurrentCell == null) || (dgv.CurrentCell.ColumnIndex != (int)CdnGridControlDGV.ColumnNames.DATA)) { return; }
            dgv.ShowCellToolTip(dgv.CurrentCell);
        }



        /// <summary>
        /// Acts only when the passed element is this control's own value element; any other element
        /// is ignored.
        /// </summary>
        public void FocusControlObject(XmlElement valueElement)
        {
            if (this.ValueElement == valueElement) { this.CommandForm.FocusControlObject(this); return; }
        }




        public void SetErrorMessage(XmlElement valueElement, string message)
        {

        }




        /// <summary>
        /// Stacks title, quick-edit group and grid from top to bottom inside the border and
        /// padding, each offered at least the width of the ones above it, so the grid is never
        /// narrower than the title or the strip.
        /// </summary>
        protected override Dictionary<Control, Rectangle> GetAssumedControlRectangleDictionary(Size proposedSize, Dictionary<Control, int> controlPreferredHeightSpecifiedDictionary)
        {
            var dic = new Dictionary<Control, Rectangle>();

            var w = (proposedSize.Width - BorderDoubleSize.Width - Padding.Horizontal);
            var titleRect = new Rectangle(
                new Point(Padding.Left + titleLabel.Margin.Left, Padding.Top + titleLabel.Margin.Top),
                titleLabel.GetPreferredSize(new Size(w - titleLabel.Margin.Horizontal, 0))
            );
            dic.Add(titleLabel, titleRect);

            var quickEditRect = new Rectangle(
                new Point(Padding.Left + quickEditGroupPanel.Margin.Left, titleRect.Bottom + titleLabel.Margin.Bottom + quickEditGroupPanel.Margin.Top),
                quickEditGroupPanel.GetPreferredSize(new Size(Math.Max(titleRect.Width, w - quickEditGroupPanel.Margin.Horizontal), 0))
            );
            dic.Add(quickEditGroupPanel, quickEditRect);

            var dgvRect = new Rectangle(
                new Point(Padding.Left + dgv.Margin.Left, quickEditRect.Bottom + quickEditGroupPanel.Margin.Bottom + dgv.Margin.Top),
                dgv.GetPreferredSize(new Size(Math.Max(titleRect.Width, Math.Max(quickEditRect.Width, w - dgv.Margin.Horizontal)), 0))
            );
            dic.Add(dgv, dgvRect);

            var totalPreferredSize = GetPreferredSize(proposedSize, dic);

            // Spare height goes to the grid only: with a proposed height of 400 and a total of
            // 300, the grid is offered 100 more pixels, and its rectangle grows only if its
            // preferred height for that size is larger than before.
            var addHeight = proposedSize.Height - totalPreferredSize.Height;
            if (addHeight > 0)
            {
                var newDgvRect = new Rectangle(dgvRect.X, dgvRect.Y, dgvRect.Width, addHeight + dgvRect.Height);
                var realDgvSize = dgv.GetPreferredSize(newDgvRect.Size);
                if (realDgvSize.Height > dgvRect.Height)
                {
                    dic[dgv] = new Rectangle(dgvRect.X, dgvRect.Y, dgvRect.Width, realDgvSize.Height);
                }
            }
            return dic;
        }
    }
}
