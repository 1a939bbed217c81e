/*
 * An integer column whose cells use an RtEvaluator per row, following IntColumn's formatting
 * rules.
 */
using System.Xml;
using System.Windows.Forms;

using XMAT.CommandProcessors;

namespace XMAT.CommandForms.GridControls
{
	class RtColumn : IntColumn
	{
		public RtColumn(XmlElement controlElement, XmlElement valueElement)
			: base(controlElement, valueElement)
		{
		}

		public override Evaluator CreateCellEvaluator(int rowIndex)
		{
            return new RtEvaluator(controlElement, GetCellValueElement(rowIndex), valueElement);
		}
	}
}
