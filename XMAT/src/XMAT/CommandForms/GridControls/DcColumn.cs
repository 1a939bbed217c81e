/*
 * Text grid column whose rows use a DcEvaluator. When editing starts, the box's length and
 * accepted characters come from the evaluator's dynamic limits, IME input is turned off and
 * letters are forced to upper case.
 */
using System.Windows.Forms;
using System.Xml;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms.GridControls
{
    class DcColumn : FtbColumn
    {
        public DcColumn(XmlElement controlElement, XmlElement valueElement) : base(controlElement, valueElement)
        {
        }

        public override void ApplyEditingControlProperties(int rowIndex, FtbEditingControl ec)
        {
            // Base settings are applied first so that these limits override them.
            base.ApplyEditingControlProperties(rowIndex, ec);

            var evaluator = (DcEvaluator)GetCellEvaluator(rowIndex);
            ec.MaxLength = evaluator.GetMaxDigit(SourceElementType.DynamicLimitation);
            ec.ValidChars = evaluator.GetValidChars(SourceElementType.DynamicLimitation);
            ec.ImeMode = ImeMode.Disable;
            ec.CharacterCasing = CharacterCasing.Upper;
        }

        public override Evaluator CreateCellEvaluator(int rowIndex)
        {
            return new DcEvaluator(controlElement, GetCellValueElement(rowIndex), valueElement);
        }
    }
}
