/*
 * A free-text column whose length, allowed characters, IME use and casing all come from the
 * TextEvaluator built for each row.
 */
using System.Windows.Forms;
using System.Xml;

using XMAT.CommandProcessors;

namespace XMAT.CommandForms.GridControls
{
	class TextColumn : FtbColumn
	{
		public TextColumn(XmlElement controlElement, XmlElement valueElement)
			: base(controlElement, valueElement)
		{
		}

		public override void ApplyEditingControlProperties(int rowIndex, FtbEditingControl ec)
		{
			base.ApplyEditingControlProperties(rowIndex, ec);

			TextEvaluator evaluator = (TextEvaluator)GetCellEvaluator(rowIndex);
			// All three limits are read for the DynamicLimitation source. The byte count from
			// GetMaxBytes becomes the text box's character limit.
			ec.MaxLength = evaluator.GetMaxBytes(SourceElementType.DynamicLimitation);
			ec.ValidChars = (evaluator).GetValidChars(SourceElementType.DynamicLimitation);
			// The IME is left to the user only when the evaluator allows it. Otherwise it stays
			// disabled, as the base set it.
			ec.ImeMode = evaluator.GetIsImeEnable(SourceElementType.DynamicLimitation) ? ImeMode.NoControl : ImeMode.Disable;
			// Casing is only ever switched to upper. When IsUpperCase is false, the Normal casing
			// from the base remains.
			if (evaluator.IsUpperCase)
			{
				ec.CharacterCasing = CharacterCasing.Upper;
			}
		}

		public override Evaluator CreateCellEvaluator(int rowIndex)
		{
            return new TextEvaluator(controlElement, GetCellValueElement(rowIndex), valueElement);
		}
	}
}
