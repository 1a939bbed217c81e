/*
 * An integer column whose cells use a MixedRtEvaluator per row, following IntColumn's formatting
 * rules.
 */
using System.Xml;
using System.Windows.Forms;

using XMAT.CommandProcessors;

namespace XMAT.CommandForms.GridControls
{
	class MixedRtColumn : IntColumn
	{
		public MixedRtColumn(XmlElement controlElement, XmlElement valueElement)
			: base(controlElement, valueElement)
		{
		}

        public override Evaluator CreateCellEvaluator(int rowIndex)
		{
            return new MixedRtEvaluator(controlElement, GetCellValueElement(rowIndex), valueElement);
		}
	}
}
