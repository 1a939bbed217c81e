/*
 * An integer column whose cells use a TkEvaluator per row, following IntColumn's formatting rules.
 */
using System.Xml;
using System.Windows.Forms;

using XMAT.CommandProcessors;

namespace XMAT.CommandForms.GridControls
{
	class TkColumn : IntColumn
	{
		public TkColumn(XmlElement controlElement, XmlElement valueElement)
			: base(controlElement, valueElement)
		{
		}

		public override Evaluator CreateCellEvaluator(int rowIndex)
		{
            return new TkEvaluator(controlElement, GetCellValueElement(rowIndex), valueElement);
		}
	}
}
