/*
 * Lays out an XML-described grid of child controls under a title label, and writes the grid as a
 * table into an operation log. Children arrive through AppendChildItem keyed by logical column and
 * row. The row orientation decides whether those indexes map straight to layout columns and rows
 * or are swapped. GetAssumedControlRectangleDictionary computes each child's rectangle from the
 * widest and tallest visible members, and LayoutWithinSpecifiedSize applies those rectangles and
 * the matching visibility. SetAttribute validates, applies and records "visible" and "enabled" on
 * the value element that GetAttribute reads back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;
using XMAT.CommandProcessors;
using XMAT.CommandForms.BasicControls;

namespace XMAT.CommandForms
{
    class TableGridControl : XContainerPanel, IControl
    {
        public TableGridControl(XmlElement controlElement, XmlElement valueElement)
        {
            this.controlElement = controlElement;
            this.valueElement = valueElement;

            // ControlType åˆæœŸå€¤
            controlClass = CommandProcessor.IsKeyControl(controlElement) ? ControlType.KeyControl : ControlType.NonKeyControl;

            // 列ヘッダ表示有無を判定（リストアップタブ用）
            XmlAttribute showRowIndexAttribute = controlElement.SelectSingleNode(string.Format("{0}/@{1}", "repeatingRows", "showRowIndex")) as XmlAttribute;
            // The row index column counts as shown unless the repeatingRows element carries
            // showRowIndex exactly "false"; a missing attribute or any other text leaves it on.
            isRowHeaderLabelShowing = showRowIndexAttribute == null || showRowIndexAttribute.Value != "false";

            // è¿½åŠ è¡ŒãŒã©ã¡ã‚‰æ–¹å‘ã‹
            rowOrientation = controlElement.GetAttribute("rowOrientation") == "vertical" ? Orientation.Vertical : Orientation.Horizontal;

            // ãã®ä»–ã®ãƒ—ãƒ­ãƒ‘ãƒ†ã‚£åˆæœŸå€¤
            BorderStyle = BorderStyle.Fixed3D;
            // Only the exact value "always" turns wrapping on; any other value or a missing
            // attribute leaves it off.
            Wrap = controlElement.GetAttribute("wrap") == "always";

            // These two handlers are the only writers of isFocused, so IsFocused reflects whether
            // focus is currently inside this panel.
            Enter += (sender, e) => isFocused = true;
            Leave += (sender, e) => isFocused = false;

            // ä»¥ä¸‹ã€ã‚¿ã‚¤ãƒˆãƒ«ãƒ©ãƒ™ãƒ«ã‚’ç”Ÿæˆ
            titleLabel = new XHeaderLabel();
            titleLabel.BottomMarginFactor = 3;
            // The title is placed at the top-left inside the padding; the layout pass reads this
            // location back and starts the first grid row below the label.
            titleLabel.Location = new Point(Padding.Left + titleLabel.Margin.Left, Padding.Top + titleLabel.Margin.Top);
            Controls.Add(titleLabel);
        }

        private readonly XmlElement controlElement;
        public XmlElement ControlElement { get { return controlElement; } }

        /// <summary>
        /// Holds the attribute state that SetAttribute writes and GetAttribute reads, separate from
        /// the definition in controlElement.
        /// </summary>
        private readonly XmlElement valueElement;
        public XmlElement ValueElement { get { return valueElement; } }

        /// <summary>
        /// Set once in the constructor and read only by AppendOpLogText, where it makes the first
        /// column and row group count as the row index header.
        /// </summary>
        private readonly bool isRowHeaderLabelShowing;

        public string GetAttribute(string name)
        {
            return valueElement.GetAttribute(name);
        }
        
        /// <summary>
        /// å„å±æ€§å€¤ã‚’è¨­å®šã™ã‚‹
        /// </summary>
        /// <param name="name">å±æ€§å</param>
        /// <param name="value">å±æ€§å€¤</param>
        public ValidateResult SetAttribute(string name, string value)
        {
            // Only "visible" and "enabled" are accepted. bool.TryParse ignores case and
            // surrounding whitespace, so " TRUE " applies. On a parse failure or an unknown name,
            // the method returns before valueElement is touched, so the stored attribute never
            // disagrees with the applied state.
            switch (name)
            {
                case "visible":
                    bool visible;
                    if (!bool.TryParse(value, out visible)) return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
                    Visible = visible;
                    break;
                case "enabled":
                    bool enabled;
                    if (!bool.TryParse(value, out enabled)) return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
                    SetEnabled(enabled);
                    break;
                default:
                    return new ValidateResult(Properties.Resources.NoSpecifiedAttribute);
            }

            // å±æ€§ã‚’å°‚ç”¨å±æ€§é ˜åŸŸã«åæ˜ 
            valueElement.SetAttribute(name, value);

            // 戻り値セレクト
            return new ValidateResult();
        }

        // ControlTypeï¼ˆä¸»ã®Gridã®ClickãŒæ•´åˆæ€§ãƒã‚§ãƒƒã‚¯ãªã—ã§æœ€å¾Œã«ã‚­ãƒ¼å…¥åŠ›ã•ã‚ŒãŸã‚³ãƒ³ãƒˆãƒ­ãƒ¼ãƒ«ã‹ã‚’åˆ¤æ–­ã™ã‚‹ãŸã‚ä¸å¯æ¬ ï¼‰ã‚’ä¸ãˆãŸã„ãŒã€æœ¬ã‚¯ãƒ©ã‚¹ã®æˆ¦ç•¥ä¸Šé›£ã—ã„ã®æœ€åˆã«åˆ¤åˆ¥ã—ã¦ãŠã
        private readonly ControlType controlClass;
        public ControlType ControlClass { get { return controlClass; } }
        
        /// <summary>
        /// ã‚³ãƒ³ãƒ†ãƒŠã‚’å«ã‚ä¸Šä½ã®éšå±¤ã§IsVisibleãŒfalseã«ãªã‚‰ãªã„ã‚ˆã†ã«ã™ã‚‹
        /// </summary>
        public bool IsVisibleToAncestorContainer
        {
            get
            {
                if (!Visible) return false;
                // Returns false when this panel or any container from the grandparent upward is
                // hidden; the loop stops once it reaches the outermost container.
                for (var ancestor = Parent; ancestor != null; ancestor = ancestor.Parent)
                {
                    if (ancestor.Parent == null) break;
                    if (!ancestor.Parent.Visible) return false;
                }
                return true;
            }
        }

        /// <summary>
        /// emulator testã®ãŸã‚ã®Helper Method
        /// </summary>
        public void SetEnabled(bool value)
        {
            // A child ends up enabled only if the grid is being enabled and the child's own value
            // element has "enabled" exactly "true". Passing false disables every child and clears
            // error messages on BasicControl children; children without IControl are not touched.
            foreach (var childItem in childLogicalIndexAndItemlDictionary.Values)
            {
                if (childItem.AsIControl != null) childItem.AsIControl.SetEnabled(value && childItem.AsIControl.ValueElement.GetAttribute("enabled") == "true");
                if (!value)
                {
                    var basicControl = childItem.AsIControl as BasicControl;
                    if (basicControl != null) basicControl.ClearErrorMessage();
                }
            }
        }


        /// <summary>
        /// ã‚¿ã‚¤ãƒˆãƒ«ãƒ©ãƒ™ãƒ«ã®ãƒ†ã‚­ã‚¹ãƒˆã‚’è¨­å®šã™ã‚‹
        /// </summary>
        public string LabelText
        {
            get { return titleLabel.Text; }
            // The value is stored wrapped in brackets, so setting "Items" makes the getter return
            // "[Items]" and the two do not round-trip.
            set { titleLabel.Text = string.Format("[{0}]", value); }
        }
        private readonly XHeaderLabel titleLabel;

        public bool IsFocused { get { return isFocused; } }
        private bool isFocused;


        /// <summary>
        /// Computes rectangles in two passes over the same children: one pass groups by layout
        /// column to fix x offsets, and the other groups by layout row to fix y offsets. Only
        /// controls judged visible get a rectangle. The height dictionary argument is not read
        /// here.
        /// </summary>
        protected override Dictionary<Control, Rectangle> GetAssumedControlRectangleDictionary(Size proposedSize, Dictionary<Control, int> controlPreferredHeightSpecifiedDictionary)
        {
            var controlRectangles = new Dictionary<Control, Rectangle>();

            // タイトルラベル
            var titleLabelRectangle = new Rectangle(titleLabel.Location, titleLabel.GetPreferredSize(new Size(proposedSize.Width - BorderDoubleSize.Width - Padding.Horizontal - titleLabel.Margin.Horizontal, 0)));
            controlRectangles.Add(titleLabel, titleLabelRectangle);

            // xã€yä¿æŒç”¨ï¼ˆåº§æ¨™ã§ã¯ãªãã€åˆ—å¹…ã€è¡Œé«˜ã€‚å¾Œã«ã‚ªãƒ•ã‚»ãƒƒãƒˆå€¤ã‚’è¨ˆç®—ã™ã‚‹æ§‹é€ ä¸Šã€ä½ç½®ã¨ã—ã¦å³å¯†ã«ä¿æŒã§ããªã„ï¼‰
            var controlLocations = new Dictionary<Control, Point>();

            var controlsVisibleDictionary = new Dictionary<Control, bool>();
            // A working copy of visibility, so header decisions below can change a child's
            // visibility for this layout without setting Control.Visible.
            foreach (var childItem in childLogicalIndexAndItemlDictionary.Values) controlsVisibleDictionary.Add(childItem.Control, childItem.Control.Visible);

            // åˆ—å¹…ã‚’æ±ºã‚ã‚‹
            int logicalColumnStart = Padding.Left;
            foreach (var columnItems in childLogicalIndexAndItemlDictionary.Values.GroupBy(e => e.LayoutColumnIndex))
            {
                // When the first item of a column group has no IControl, it is treated as that
                // column's header label. The header is kept visible only if some later item in the
                // group is visible and has a positive preferred width, so a column with no visible
                // content collapses to zero width.
                if (columnItems.First().AsIControl == null) controlsVisibleDictionary[columnItems.First().Control] = columnItems.Skip(1).ToList().Any(childItem => childItem.Control.Visible && childItem.Control.PreferredSize.Width > 0);

                var validItems = columnItems.Where(childItem => controlsVisibleDictionary[childItem.Control]);
                // The column width is the largest preferred width among visible members, or 0 when
                // none remain. Hidden controls therefore take no space but still get a location.
                int logiclColumnWidth = validItems.Count() == 0 ? 0 : validItems.Max(childItem => childItem.Control.PreferredSize.Width);

                // ã¾ãšxä½ç½®ã‚’ä»£å…¥ã—ã€ãã‚Œãã‚Œã®è¦ç´ ã®æœ€çµ‚çš„ãªåº§æ¨™ã®æ±ºå®šã‚’å¾Œã«å§”ã­ã‚‹
                foreach (var columnItem in columnItems)
                {
                    // The offset uses the control's current Width rather than its preferred width.
                    // For example, a column width of 80 and a control width of 50 give a shortage
                    // of 30, so "center" shifts the control by 15 and "right" shifts it by 30; any
                    // other value keeps it at the left.
                    int shortageWidth = logiclColumnWidth - columnItem.Control.Width;
                    // ã“ã“ã§ã®æŒ‡å®šãŒå„ªå…ˆã•ã‚Œã‚‹ã€ãƒ‡ã‚£ãƒ•ã‚©ãƒ«ãƒˆã¯å·¦æƒãˆ
                    int relativeX = 0;
                    switch (columnItem.HorizontalAlignment)
                    {
                        case "center":
                            relativeX = shortageWidth / 2;
                            break;
                        case "right":
                            relativeX = shortageWidth;
                            break;
                    }
                    // Only x is known here, so y is left at 0 and is replaced in the row pass;
                    // this Add also throws if a control appears in two column groups.
                    controlLocations.Add(columnItem.Control, new Point(logicalColumnStart + relativeX, 0));
                }
                logicalColumnStart += logiclColumnWidth;
            }

            // è¡Œé«˜ã‚’æ±ºã‚ã‚‹
            int logicalRowStart = titleLabelRectangle.Bottom + titleLabel.Margin.Bottom;
            foreach (var rowItems in childLogicalIndexAndItemlDictionary.Values.GroupBy(e => e.LayoutRowIndex))
            {
                // Same header rule as for columns, but using preferred height. A row header with
                // no visible, non-zero-height content in its row is hidden, and this decision can
                // override the one made in the column pass.
                if (rowItems.First().AsIControl == null) controlsVisibleDictionary[rowItems.First().Control] = rowItems.Skip(1).ToList().Any(childItem => childItem.Control.Visible && childItem.Control.PreferredSize.Height > 0);

                var validItems = rowItems.Where(childItem => controlsVisibleDictionary[childItem.Control]);
                int logicalRowHeight = validItems.Count() == 0 ? 0 : validItems.Max(childItem => childItem.Control.PreferredSize.Height);

                // ã¾ãšyä½ç½®ã‚’ä»£å…¥ã—ã€ãã‚Œãã‚Œã®è¦ç´ ã®æœ€çµ‚çš„ãªåº§æ¨™ã®æ±ºå®šã‚’å¾Œã«å§”ã­ã‚‹
                foreach (var rowItem in rowItems)
                {
                    // For example, a row height of 30 and a control height of 20 give a shortage
                    // of 10, so "center" moves the control down 5 and "bottom" moves it down 10;
                    // top alignment is the default.
                    int shortageHeight = logicalRowHeight - rowItem.Control.Height;
                    // ã“ã“ã§ã®æŒ‡å®šãŒå„ªå…ˆã•ã‚Œã‚‹ã€ãƒ‡ã‚£ãƒ•ã‚©ãƒ«ãƒˆã¯ä¸Šæƒãˆ
                    int relativeY = 0;
                    switch (rowItem.VerticalAlignment)
                    {
                        case "center":
                            relativeY = shortageHeight / 2;
                            break;
                        case "bottom":
                            relativeY = shortageHeight;
                            break;
                    }
                    controlLocations[rowItem.Control] = new Point(controlLocations[rowItem.Control].X, logicalRowStart + relativeY);
                }
                logicalRowStart += logicalRowHeight;
            }

            // æœ€çµ‚Rectangleã®é…åˆ—
            foreach (var controlAndLocationPair in controlLocations) if (controlsVisibleDictionary[controlAndLocationPair.Key]) controlRectangles.Add(controlAndLocationPair.Key, new Rectangle(controlAndLocationPair.Value, controlAndLocationPair.Key.PreferredSize));

            return controlRectangles;
        }

        public override void LayoutWithinSpecifiedSize(Size size)
        {
            // The height dictionary is passed as null because the rectangle computation above
            // never reads it.
            var controlRectangles = GetAssumedControlRectangleDictionary(size, null);
            Size = GetPreferredSize(size, controlRectangles);
            foreach (Control control in Controls)
            {
                // A control is shown exactly when the computed rectangles include it, which also
                // covers the title label because it is always added there.
                var visible = controlRectangles.ContainsKey(control);
                if (control.Visible != visible) control.Visible = visible;
            }
            // Bounds are assigned only when they differ, so children already in place are left
            // untouched.
            foreach (var item in controlRectangles) if (item.Key.Bounds != item.Value) item.Key.Bounds = item.Value;
        }


        // ({X, Y})
        private readonly Dictionary<Point, ChildItem> childLogicalIndexAndItemlDictionary = new Dictionary<Point, ChildItem>();
        /// <summary>
        /// Holds one grid child together with the layout coordinates and alignment it was
        /// registered with.
        /// </summary>
        private class ChildItem
        {
            public readonly IControl AsIControl;
            public readonly BasicControl AsBasicControl;
            public readonly Control Control;
            public readonly int LayoutColumnIndex;
            public readonly int LayoutRowIndex;
            public readonly string HorizontalAlignment;
            public readonly string VerticalAlignment;

            public ChildItem(object control, int layoutColumnIndex, int layoutRowIndex, string horizontalAlignment, string verticalAlignment)
            {
                AsIControl = control as IControl;
                AsBasicControl = control as BasicControl;
                // A BasicControl is placed through its OuterControl. Any other object must be a
                // Control, or the cast throws.
                Control = AsBasicControl == null ? (Control)control : AsBasicControl.OuterControl;
                LayoutColumnIndex = layoutColumnIndex;
                LayoutRowIndex = layoutRowIndex;
                HorizontalAlignment = horizontalAlignment;
                VerticalAlignment = verticalAlignment;
            }
        }

        /// <summary>
        /// å­ã®ç™»éŒ²ï¼ˆj_expandçµŒç”±ã®ã¿ä½¿ç”¨ï¼‰
        /// </summary>
        /// <param name="logicalColumnIndex">å­ã®è«–ç†åˆ—ç•ªå·</param>
        /// <param name="logicalRowIndex">å­ã®è«–ç†è¡Œç•ªå·</param>
        /// <param name="control">å­</param>
        public void AppendChildItem(object control, string labelId, int logicalColumnIndex, int logicalRowIndex, string horizontalAlignment, string verticalAlignment)
        {
            // A non-empty labelId requires the control to be an XHeaderLabel, or the cast throws;
            // an ID used twice for the same label also throws.
            if (!string.IsNullOrEmpty(labelId)) headerControlAndIdDictionary.Add((XHeaderLabel)control, labelId);
            // With vertical orientation, the logical indexes are used as layout column and row as
            // given. Otherwise they are swapped, so logical (2, 5) is laid out in column 5, row 2.
            var childItem = new ChildItem(control, rowOrientation == Orientation.Vertical ? logicalColumnIndex : logicalRowIndex, rowOrientation == Orientation.Vertical ? logicalRowIndex : logicalColumnIndex, horizontalAlignment, verticalAlignment);
            Controls.Add(childItem.Control);
            // Dictionary.Add throws on a duplicate logical position, so each (column, row) pair
            // can be registered once only.
            childLogicalIndexAndItemlDictionary.Add(new Point(logicalColumnIndex, logicalRowIndex), childItem);
        }


        /// <summary>
        /// HXML ã®ãƒ©ãƒ™ãƒ« ID ã‹ã‚‰å–å¾—ã—ãŸãƒ†ã‚­ã‚¹ãƒˆã®è¡¨ç¤ºã‚’æœ€æ–°ã®çŠ¶æ…‹ã«æ›´æ–°ã—ã¾ã™ã€‚
        /// </summary>
        public void UpdateChildLabelText()
        {
            // The cast assumes the panel is hosted on a CommandForm. Each registered header label
            // is re-read from the form's processor by its ID and overwrites the label's text.
            var form = (CommandForm)FindForm();
            foreach (var item in headerControlAndIdDictionary)
            {
                string text;
                form.CommandFormProcessor.GetLabelText(item.Value, out text);
                item.Key.Text = text;
            }
        }

        private readonly Dictionary<XHeaderLabel, string> headerControlAndIdDictionary = new Dictionary<XHeaderLabel, string>();

        private readonly Orientation rowOrientation;


        /// <summary>
        /// ã“ã®ãƒ†ãƒ¼ãƒ–ãƒ«ãŒæ“ä½œãƒ­ã‚°ã§å‚ç…§ã•ã‚Œã‚‹éš›ã®åˆ†ã‹ã‚Šã‚„ã™ã„ãƒ†ãƒ¼ãƒ–ãƒ«ãƒ¬ãƒ™ãƒ«ã®ãƒ­ã‚°æ›¸å¼
        /// </summary>
        public void AppendOpLogText(ref List<string> opLogList, string nestString)
        {
            // æœ€åˆã®æƒ…å ±
            opLogList.Add(string.Format("{0}{1}", nestString, LabelText));

            // ã©ã‚“ãªåˆ—ã‹ã‚‰å‡ºåŠ›ã™ã¹ãã‹ã‚’æ±ºã‚ã‚‹ã€‚
            int initialColumnIndex = isRowHeaderLabelShowing ? 1 : 0;
            var validColumnIndexes = new List<int>();

            // ã‚³ãƒ³ãƒˆãƒ­ãƒ¼ãƒ«ä¸€ã¤ã§ã‚‚visibleãŒ true ã§ã‚ã‚‹åˆ—ãŒã‚ã‚‹ã‹
            foreach (var columnItems in childLogicalIndexAndItemlDictionary.GroupBy(kvp => kvp.Key.X).Skip(initialColumnIndex))
            {
                if (columnItems.ToList().Any(kvp => kvp.Value.AsBasicControl != null && kvp.Value.AsBasicControl.GetAttribute("visible") == "true")) validColumnIndexes.Add(columnItems.Key);
            }

            // ã©ã‚“ãªè¡Œã‹ã‚‰å‡ºåŠ›ã™ã¹ãã‹ã‚’æ±ºã‚ã‚‹ã€‚
            if (validColumnIndexes.Count == 0) return;
            var validRowIndexes = new List<int>();

            // ã‚³ãƒ³ãƒˆãƒ­ãƒ¼ãƒ«ä¸€ã¤ã§ã‚‚visibleãŒ true ã§ã‚ã‚‹è¡ŒãŒã‚ã‚‹ã‹
            var groups = childLogicalIndexAndItemlDictionary.GroupBy(kvp => kvp.Key.Y);
            foreach (var rowItems in groups.Skip(initialColumnIndex))
            {
                if (rowItems.Skip(initialColumnIndex).Any(kvp => kvp.Value.AsBasicControl != null && kvp.Value.AsBasicControl.GetAttribute("visible") == "true")) validRowIndexes.Add(rowItems.Key);
            }

            if (validRowIndexes.Count == 0) return;

            // Added last, but later code only tests membership, so the position in the list does
            // not matter.
            if (isRowHeaderLabelShowing) validColumnIndexes.Add(0);
            var isIntValues = new List<bool>();
            var columnValues = new List<string>();
            // Header texts come from the first row group, and each column's number type comes from
            // its cell in the last row group. A cell without IControl counts as an integer column.
            foreach (var columnItems in groups.Take(1))
            {
                foreach (var headerItem in columnItems)
                {
                    if (validColumnIndexes.Contains(headerItem.Key.X))
                    {
                        var item = childLogicalIndexAndItemlDictionary[new Point(headerItem.Key.X, groups.Last().Key)];
                        isIntValues.Add(item.AsIControl == null || ListupCommandFormProcessor.GetRecordColumnValueType(item.AsIControl.ControlElement.Name) == RecordColumnValueType.IntValue);
                        columnValues.Add(headerItem.Value.Control.Text);
                    }
                }
            }

            // データ値。
            var rowValues = new List<List<string>>();
            // Data rows skip the first group, which holds the headers, and only rows and columns
            // found visible above are included.
            foreach (var rowItems in groups.Skip(1))
            {
                if (!validRowIndexes.Contains(rowItems.Key)) continue;
                var rowValueList = new List<string>();
                rowValues.Add(rowValueList);
                foreach (var rowItem in rowItems)
                {
                    if (!validColumnIndexes.Contains(rowItem.Key.X)) continue;
                    var basicControl = rowItem.Value.AsBasicControl;
                    if (basicControl == null)
                    {
                        rowValueList.Add(rowItem.Value.Control.Text);
                        continue;
                    }
                    // A BasicControl whose visible attribute is "false" contributes an empty cell,
                    // keeping the row aligned with the header columns; plain controls contribute
                    // their Text.
                    rowValueList.Add(basicControl.GetAttribute("visible") == "false" ? string.Empty : basicControl.Evaluator.GetOpLogText());
                }
            }
            // Table formatting of headers, types and rows is handed to the shared CommandProcessor
            // helper.
            CommandProcessor.AppendTableStyleOpLogText(ref opLogList, nestString, isIntValues, columnValues, rowValues);
        }

        public void Initialize()
        {
        }

        public void FocusControlObject(XmlElement valueElement)
        {
            // The match is by reference, so only the exact element held by this panel moves focus
            // here.
            if (ValueElement == valueElement)
            {
                this.CommandForm.FocusControlObject(this);
            }
        }

        public ProcessResult DoValidateProcess() {
            // Returns a new default result without checking any child.
            return new ProcessResult();
        }

        public void SetErrorMessage(XmlElement valueElement, string message)
        {
        }
    }
}
