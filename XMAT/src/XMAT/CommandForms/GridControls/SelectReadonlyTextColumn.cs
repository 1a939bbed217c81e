/*
 * A read-only column that shows option labels. Cells hold the label text, and GetCellValue maps it
 * back to the raw value through a SelectValueConverter built from the same XML elements.
 */
using System;
using System.Xml;
using System.Windows.Forms;

using XMAT.CommandProcessors;

namespace XMAT.CommandForms.GridControls
{
    class SelectReadonlyTextColumn : ReadonlyTextColumnBase, IGridColumn
    {
        protected readonly SelectValueConverter SelectValueConverter;
        public SelectReadonlyTextColumn(XmlElement controlElement, XmlElement valueElement)
            : base(controlElement, valueElement)
        {
			// Used only when reading values back; writing stores labels directly.
			SelectValueConverter = new SelectValueConverter(controlElement, valueElement);
            CellTemplate = new SelectReadonlyTextCell();
        }

        public override string GetCellValue(int rowIndex)
        {
            // The shown label is converted to its raw value, which is the form returned to
            // callers.
            string str = DataGridView[Index, rowIndex].EditedFormattedValue.ToString();
            return SelectValueConverter.GetRawValue(str).ToString();
        }

        /// <summary>
        /// Unlike SelectColumn, the label is stored without checking it against the options.
        /// </summary>
        public override void SetCellValue(int rowIndex, string label)
        {
            ((GridControlDGV)DataGridView)[Index, rowIndex].Value = label;
        }

        public override Evaluator CreateCellEvaluator(int rowIndex)
        {
            return new SelectEvaluator(controlElement, GetCellValueElement(rowIndex), valueElement);
        }
    }
}
