/*
 * An editable hex text column whose cells are checked by a HexEvaluator built for each row.
 */
using System.Xml;
using System.Windows.Forms;

using XMAT.CommandProcessors;

namespace XMAT.CommandForms.GridControls
{
	class HexColumn : FtbColumn
	{
		public HexColumn(XmlElement controlElement, XmlElement valueElement)
			: base(controlElement, valueElement)
		{
		}

        public override void ApplyEditingControlProperties(int rowIndex, FtbEditingControl ec)
        {
            base.ApplyEditingControlProperties(rowIndex, ec);

            // The cast requires the row's evaluator to be the HexEvaluator made by
            // CreateCellEvaluator.
            HexEvaluator evaluator = (HexEvaluator)GetCellEvaluator(rowIndex);
            ec.ValidChars = "0-9A-Fa-f";
            // Two hex digits per byte, so a ByteSize of 4 allows 8 characters. Typed letters are
            // forced to upper case.
            ec.MaxLength = evaluator.ByteSize * 2;
            ec.CharacterCasing = CharacterCasing.Upper;
        }

		public override Evaluator CreateCellEvaluator(int rowIndex)
		{
            return new HexEvaluator(controlElement, GetCellValueElement(rowIndex), valueElement);
		}
	}
}
