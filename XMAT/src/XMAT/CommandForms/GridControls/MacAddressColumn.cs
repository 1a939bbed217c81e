/*
 * An editable column for hyphen-separated hex address text whose cells are checked by a
 * MacAddressEvaluator built for each row.
 */
using System.Xml;
using System.Windows.Forms;

using XMAT.CommandProcessors;

namespace XMAT.CommandForms.GridControls
{
	class MacAddressColumn : FtbColumn
	{
		public MacAddressColumn(XmlElement controlElement, XmlElement valueElement)
			: base(controlElement, valueElement)
		{
		}

        public override void ApplyEditingControlProperties(int rowIndex, FtbEditingControl ec)
        {
            base.ApplyEditingControlProperties(rowIndex, ec);

			MacAddressEvaluator evaluator = (MacAddressEvaluator)GetCellEvaluator(rowIndex);

			// The length cap comes from the row's evaluator. Input is limited to hex digits and
			// hyphens, with the IME off and letters forced to upper case.
			ec.MaxLength = evaluator.MaxLength;
			ec.ValidChars = @"0-9A-Fa-f\-";
			ec.ImeMode = ImeMode.Disable;
			ec.CharacterCasing = CharacterCasing.Upper;
        }

        public override Evaluator CreateCellEvaluator(int rowIndex)
        {
            return new MacAddressEvaluator(controlElement, GetCellValueElement(rowIndex), valueElement);
        }
	}
}
