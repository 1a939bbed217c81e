/*
 * An integer column whose cells use an InternalRtEvaluator per row, with IntColumn's alignment,
 * limits and number handling.
 */
using System.Xml;
using System.Windows.Forms;

using XMAT.CommandProcessors;

namespace XMAT.CommandForms.GridControls
{
	class InternalRtColumn : IntColumn
	{
		public InternalRtColumn(XmlElement controlElement, XmlElement valueElement)
			: base(controlElement, valueElement)
		{
		}

		public override Evaluator CreateCellEvaluator(int rowIndex)
		{
            return new InternalRtEvaluator(controlElement, GetCellValueElement(rowIndex), valueElement);
		}
	}
}
