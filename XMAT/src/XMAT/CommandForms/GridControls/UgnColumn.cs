/*
 * An integer column whose cells use a UgnEvaluator per row, following IntColumn's formatting
 * rules.
 */
using System.Xml;
using System.Windows.Forms;

using XMAT.CommandProcessors;

namespace XMAT.CommandForms.GridControls
{
	class UgnColumn : IntColumn
	{
		public UgnColumn(XmlElement controlElement, XmlElement valueElement)
			: base(controlElement, valueElement)
		{
		}

        public override Evaluator CreateCellEvaluator(int rowIndex)
		{

            return new UgnEvaluator(controlElement, GetCellValueElement(rowIndex), valueElement);
		}
	}
}
