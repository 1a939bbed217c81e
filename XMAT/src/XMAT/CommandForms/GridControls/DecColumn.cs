/*
 * Integer grid column with DecEvaluator cells. On write it stores the evaluator's display form of
 * the value rather than the raw string.
 */
using System.Windows.Forms;
using System.Xml;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms.GridControls
{
	class DecColumn : IntColumn
	{
		public DecColumn(XmlElement controlElement, XmlElement valueElement) : base(controlElement, valueElement)
		{
		}

		public override Evaluator CreateCellEvaluator(int rowIndex)
		{
			return new DecEvaluator(controlElement, GetCellValueElement(rowIndex), valueElement);
		}

		public override void SetCellValue(int rowIndex, string value)
		{
			this.DataGridView[this.Index, rowIndex].Value = GetCellEvaluator(rowIndex).GetDisplayValue(value);
		}
	}
}
