using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;

using System.Linq;

using XMAT.CommandProcessors;
using XMAT.Properties;

namespace XMAT.CommandForms.SequentialNumberGridControls {
    /// <summary>
    /// Data gride view of sequential number grid control.
    /// </summary>
    internal class SequentialNumberGridControlDGV : XDataGridView {
        /// <summary>
        /// Initializes a new instance of the SequentialNumberGridControlDGV class.
        /// </summary>
        /// <param name="controlElement">Element of the owner control.</param>
        /// <param name="valueElement">Element of the value under the owner control.</param>
        public SequentialNumberGridControlDGV(XmlElement controlElement, XmlElement valueElement) {
            this.ScrollBars = ScrollBars.None;
            this.ColumnHeadersVisible = false;
            this.AllowUserToResizeColumns = false;
            this.RowHeadersVisible = false;
            this.ReadOnly = true;
        }

        /// <summary>
        /// Shows tool tip for the current cell.
        /// </summary>
        /// <param name="cell">Target cell.</param>
        public override void ShowCellToolTip(DataGridViewCell cell) {
            try {
                var parent = (SequentialNumberGridControl)this.Parent;
                string[] toolTipStrings = parent.GetToolTipTextArray(cell);

                if (toolTipStrings == null) {
                    this.CommandForm.HideToolTip();
                    return;
                }

                // The tooltip is placed just below the cell, with the position relative to the
                // owning control.
                var cellBounds = cell.AccessibilityObject.Bounds;
                int left = cellBounds.X - this.Parent.AccessibilityObject.Bounds.X;
                int top = cellBounds.Y - this.Parent.AccessibilityObject.Bounds.Y + cellBounds.Height;
                this.CommandForm.ShowToolTip(parent, string.Join(Environment.NewLine, toolTipStrings), string.Empty, new Point(left, top));
                return;
            }
            catch (NullReferenceException) {
                this.CommandForm.HideToolTip();
                return;
            }
        }

        /// <summary>
        /// Sets style of specified cell.
        /// </summary>
        /// <param name="columnIndex">Target column index.</param>
        /// <param name="rowIndex">Target row index.</param>
        /// <param name="isCurrentCell">Whether the cell should be treated as current cell or not.</param>
        public override void SetCellStyle(int columnIndex, int rowIndex, bool isCurrentCell) {
            var sequentialControl = this.Parent as SequentialNumberGridControl;
            if (sequentialControl != null) {
                // Styling is skipped while the owner rebuilds its rows, because cells and number
                // elements do not match yet.
                if (sequentialControl.IsRowCountChanging) { return; }

                DataGridViewCell cell = this[columnIndex, rowIndex];

                XmlElement numberElement = cell.Tag as XmlElement;
                // Cells without a number blend into the background, even when selected.
                if (numberElement == null) {
                    cell.Style.BackColor = this.BackgroundColor;
                    cell.Style.SelectionBackColor = this.BackgroundColor;
                    return;
                }

                var foreColorAttribute = numberElement.GetAttributeNode("foreColor");
                if (foreColorAttribute != null) {
                    // Reapplying the stored colour through the owner repaints the cell from the
                    // XML and keeps both the same.
                    sequentialControl.SetDescendantAttribute(foreColorAttribute, foreColorAttribute.InnerText);
                }

                var backColorAttribute = numberElement.GetAttributeNode("backColor");
                if (backColorAttribute != null) {
                    sequentialControl.SetDescendantAttribute(backColorAttribute, backColorAttribute.InnerText);
                }
                return;
            }
        }
    }
}
