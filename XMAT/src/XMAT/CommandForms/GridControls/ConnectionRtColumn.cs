/*
 * Integer grid column that differs from IntColumn only in giving each row a ConnectionRtEvaluator
 * built from the column XML and that row's value element.
 */
using System.Windows.Forms;
using System.Xml;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms.GridControls
{
	class ConnectionRtColumn : IntColumn
	{
		public ConnectionRtColumn(XmlElement controlElement, XmlElement valueElement) : base(controlElement, valueElement)
		{
		}

		public override Evaluator CreateCellEvaluator(int rowIndex)
		{
			return new ConnectionRtEvaluator(controlElement, GetCellValueElement(rowIndex), valueElement);
		}
	}
}
