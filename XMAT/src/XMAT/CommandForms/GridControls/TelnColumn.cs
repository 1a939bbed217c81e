/*
 * An editable column for digit strings with * and #, whose cells are checked by a TelnEvaluator
 * built for each row.
 */
using System.Xml;
using System.Windows.Forms;

using XMAT.CommandProcessors;

namespace XMAT.CommandForms.GridControls
{
    class TelnColumn : FtbColumn
    {
        public TelnColumn(XmlElement controlElement, XmlElement valueElement)
            : base(controlElement, valueElement)
        {
        }

        public override void ApplyEditingControlProperties(int rowIndex, FtbEditingControl ec)
        {
            base.ApplyEditingControlProperties(rowIndex, ec);

			TelnEvaluator evaluator = (TelnEvaluator)GetCellEvaluator(rowIndex);
			ec.ValidChars = "0-9*#";
            // The length cap is the evaluator's maximum digit count for the DynamicLimitation
            // source.
            ec.MaxLength = evaluator.GetMaxDigit(SourceElementType.DynamicLimitation);
            ec.ImeMode = ImeMode.Disable;
        }

        public override Evaluator CreateCellEvaluator(int rowIndex)
        {
            return new TelnEvaluator(controlElement, GetCellValueElement(rowIndex), valueElement);
        }
    }
}
