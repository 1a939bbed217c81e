/*
 * Integer grid column that only swaps in an LpEvaluator for each row, built from the column XML
 * and that row's value element.
 */
using System.Xml;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms.GridControls
{
	class LpColumn : IntColumn
	{
		public LpColumn(XmlElement controlElement, XmlElement valueElement) : base(controlElement, valueElement)
		{
		}

		public override Evaluator CreateCellEvaluator(int rowIndex)
		{
			return new LpEvaluator(controlElement, GetCellValueElement(rowIndex), valueElement);
		}

	}
}
