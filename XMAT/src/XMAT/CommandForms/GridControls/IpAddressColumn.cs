/*
 * An editable column for dotted address text whose cells are checked by an IpAddressEvaluator
 * built for each row.
 */
using System.Xml;
using System.Windows.Forms;

using XMAT.CommandProcessors;

namespace XMAT.CommandForms.GridControls
{
    class IpAddressColumn : FtbColumn
    {
        public IpAddressColumn(XmlElement controlElement, XmlElement valueElement)
            : base(controlElement, valueElement)
        {
        }

        public override void ApplyEditingControlProperties(int rowIndex, FtbEditingControl ec)
        {
            base.ApplyEditingControlProperties(rowIndex, ec);

			IpAddressEvaluator evaluator = (IpAddressEvaluator)GetCellEvaluator(rowIndex);

			// The length cap comes from the row's evaluator. Typing is limited to digits and dots,
			// with the IME disabled.
			ec.MaxLength = evaluator.MaxLength;
			ec.ValidChars = "0-9.";
			ec.ImeMode = ImeMode.Disable;
        }

        public override Evaluator CreateCellEvaluator(int rowIndex)
        {
            return new IpAddressEvaluator(controlElement, GetCellValueElement(rowIndex), valueElement);
        }
    }
}
