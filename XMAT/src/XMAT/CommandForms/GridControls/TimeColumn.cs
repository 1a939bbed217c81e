/*
 * Text grid column for times with TimeEvaluator cells. The editor accepts digits and colons,
 * capped at the length of the display format, which depends on whether seconds are shown.
 */
using System.Windows.Forms;
using System.Xml;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms.GridControls
{
	class TimeColumn : FtbColumn
	{
		public TimeColumn(XmlElement controlElement, XmlElement valueElement) : base(controlElement, valueElement)
		{
		}

		public override void ApplyEditingControlProperties(int rowIndex, FtbEditingControl ec)
		{
			base.ApplyEditingControlProperties(rowIndex, ec);

			var evaluator = (TimeEvaluator) GetCellEvaluator(rowIndex);
			ec.MaxLength = TimeEvaluator.GetDisplayFormat(evaluator.IsShowSecond).Length;
			ec.ValidChars = @"0-9:";
		}

		public override Evaluator CreateCellEvaluator(int rowIndex)
		{
			return new TimeEvaluator(controlElement, GetCellValueElement(rowIndex), valueElement);
		}
	}
}
