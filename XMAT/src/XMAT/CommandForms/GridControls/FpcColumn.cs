/*
 * Integer grid column that only replaces the cell evaluator, giving each row an FpcEvaluator over
 * that row's value element.
 */
using System.Windows.Forms;
using System.Xml;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms.GridControls
{
	class FpcColumn : IntColumn
	{
		public FpcColumn(XmlElement controlElement, XmlElement valueElement) : base(controlElement, valueElement)
		{
		}

		public override Evaluator CreateCellEvaluator(int rowIndex)
		{
			return new FpcEvaluator(controlElement, GetCellValueElement(rowIndex), valueElement);
		}
	}
}
