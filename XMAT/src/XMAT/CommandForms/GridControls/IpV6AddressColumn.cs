/*
 * Text grid column for IPv6 addresses. Each row uses an IpV6AddressEvaluator, and the editor
 * accepts only hex digits and colons, up to the evaluator's MaxLength, with IME input disabled.
 */
using System.Windows.Forms;
using System.Xml;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms.GridControls
{
    class IpV6AddressColumn : FtbColumn
    {
        public IpV6AddressColumn(XmlElement controlElement, XmlElement valueElement) : base(controlElement, valueElement)
        {
        }

        public override void ApplyEditingControlProperties(int rowIndex, FtbEditingControl ec)
        {
            base.ApplyEditingControlProperties(rowIndex, ec);

            var evaluator = (IpV6AddressEvaluator)GetCellEvaluator(rowIndex);
            ec.MaxLength = evaluator.MaxLength;
            // Hex letters of both cases are accepted, since this column applies no upper-casing.
            ec.ValidChars = @"0-9a-fA-F:";
            ec.ImeMode = ImeMode.Disable;
        }

        public override Evaluator CreateCellEvaluator(int rowIndex)
        {
            return new IpV6AddressEvaluator(controlElement, GetCellValueElement(rowIndex), valueElement);
        }
    }
}
