/*
 * Integer grid column whose per-row evaluators are AttnEvaluator, with its upper bound taken from
 * the loaded document when the column is built.
 */
using System.Xml;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms.GridControls
{
	class AttnColumn : IntColumn
	{
		public AttnColumn(XmlElement controlElement, XmlElement valueElement)
			: base(controlElement, valueElement)
		{
			// Needs a loginPbxData/attn element under the document root, and its max overwrites
			// the value element's own max.
			var node = (XmlElement)valueElement.OwnerDocument.DocumentElement.SelectSingleNode(string.Format("{0}/{1}", "loginPbxData", "attn"));
			valueElement.SetAttribute("max", node.GetAttribute("max"));
		}

		public override Evaluator CreateCellEvaluator(int rowIndex)
		{
			return new AttnEvaluator(controlElement, GetCellValueElement(rowIndex), valueElement);
		}
	}
}
