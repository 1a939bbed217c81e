/*
 * An editable column for digit strings with * and #, whose cells are checked by an StnEvaluator
 * built for each row.
 */
using System.Windows.Forms;
using System.Xml;

using XMAT.CommandProcessors;

namespace XMAT.CommandForms.GridControls
{
    class StnColumn : FtbColumn
    {
        public StnColumn(System.Xml.XmlElement controlElement, System.Xml.XmlElement valueElement)
            : base(controlElement, valueElement)
        {
        }

        public override void ApplyEditingControlProperties(int rowIndex, FtbEditingControl ec)
        {
            base.ApplyEditingControlProperties(rowIndex, ec);

            StnEvaluator evaluator = (StnEvaluator)GetCellEvaluator(rowIndex);

            // The length cap is MaxStnDig from the row's evaluator. Input is limited to digits, *
            // and #, with the IME off.
            ec.MaxLength = evaluator.MaxStnDig;
            ec.ValidChars = @"0-9*#";
            ec.ImeMode = ImeMode.Disable;
        }

        public override Evaluator CreateCellEvaluator(int rowIndex)
        {
            return new StnEvaluator(controlElement, GetCellValueElement(rowIndex), valueElement);
        }
    }
}
