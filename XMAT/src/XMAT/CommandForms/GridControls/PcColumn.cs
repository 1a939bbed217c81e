/*
 * An integer column whose cells use a PcEvaluator per row, following IntColumn's formatting rules.
 */
using System.Xml;
using System.Windows.Forms;

using XMAT.CommandProcessors;

namespace XMAT.CommandForms.GridControls
{
	class PcColumn : IntColumn
	{
		public PcColumn(XmlElement controlElement, XmlElement valueElement)
			: base(controlElement, valueElement)
		{
		}

		public override Evaluator CreateCellEvaluator(int rowIndex)
		{

			return new PcEvaluator(controlElement, GetCellValueElement(rowIndex), valueElement);
		}
	}
}
