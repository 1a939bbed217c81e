/*
 * An integer column whose cells use an LgrtEvaluator per row, following IntColumn's formatting
 * rules.
 */
using System.Xml;
using System.Windows.Forms;

using XMAT.CommandProcessors;

namespace XMAT.CommandForms.GridControls
{
	class LgrtColumn : IntColumn
	{
		public LgrtColumn(XmlElement controlElement, XmlElement valueElement)
			: base(controlElement, valueElement)
		{
		}

		public override Evaluator CreateCellEvaluator(int rowIndex)
		{
            return new LgrtEvaluator(controlElement, GetCellValueElement(rowIndex), valueElement);
		}
	}
}
