/*
 * Text grid column for dates. Each row gets a DateEvaluator, and the editing box accepts only
 * digits and hyphens, up to the length of the evaluator's date format string.
 */
using System.Windows.Forms;
using System.Xml;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms.GridControls
{
	class DateColumn : FtbColumn
	{
		public DateColumn(XmlElement controlElement, XmlElement valueElement) : base(controlElement, valueElement)
		{
		}

		public override void ApplyEditingControlProperties(int rowIndex, FtbEditingControl ec)
		{
			base.ApplyEditingControlProperties(rowIndex, ec);

			var evaluator = (DateEvaluator)GetCellEvaluator(rowIndex);
			ec.MaxLength = evaluator.DateTimeFormat.Length;
			ec.ValidChars = @"0-9\-";
		}

		public override Evaluator CreateCellEvaluator(int rowIndex)
		{
			return new DateEvaluator(controlElement, GetCellValueElement(rowIndex), valueElement);
		}
	}
}
