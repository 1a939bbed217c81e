/*
 * A read-only text column whose cells are ReadonlyTextCell and whose values are read and written
 * through the plain cell Value. The value element decides between sizing to content and a fixed
 * width.
 */
using System;
using System.Xml;
using System.Windows.Forms;

using XMAT.CommandProcessors;

namespace XMAT.CommandForms.GridControls
{
    class ReadonlyTextColumn : ReadonlyTextColumnBase, IGridColumn
    {
        /// <summary>
        /// Width in pixels given to the column when the value element does not ask for auto sizing.
        /// </summary>
        const int maxWidth = 200;

        public ReadonlyTextColumn(XmlElement controlElement, XmlElement valueElement) : base(controlElement, valueElement)
        {
            CellTemplate = new ReadonlyTextCell();

            // Only the exact string "true" sizes the column to all cells. A missing attribute or
            // any other text gives a fixed width of 200.
            if (valueElement.GetAttribute("autoSize") == "true")
            {
                AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            }
            else
            {
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                Width = maxWidth;
            }
        }

        public override string GetCellValue(int rowIndex)
        {
            // Reads Value rather than the edited value, since these cells are not edited. Null
            // yields an empty string.
            object value = DataGridView[Index, rowIndex].Value;
            if (value == null)
            {
                return string.Empty;
            }

            return value.ToString();
        }

        public override void SetCellValue(int rowIndex, string value)
        {
            DataGridView[Index, rowIndex].Value = value;
        }

        public override Evaluator CreateCellEvaluator(int rowIndex)
        {
            // The evaluator starts out marked Validated, because these cells take no user input to
            // check.
            return new ReadonlyTextEvaluator(controlElement, GetCellValueElement(rowIndex), valueElement)
            {
                Status = ControlStatus.Validated
            };
        }
    }
}
