/*
 * An integer column whose cells use a TnEvaluator per row. Its upper bound is copied from a
 * document-level element when the column is built.
 */
using System.Xml;
using System.Windows.Forms;

using XMAT.CommandProcessors;

namespace XMAT.CommandForms.GridControls
{
	class TnColumn : IntColumn
	{
		public TnColumn(XmlElement controlElement, XmlElement valueElement)
			: base(controlElement, valueElement)
		{
            // 最大値の取得
            XmlElement topTn = (XmlElement)valueElement.OwnerDocument.DocumentElement.SelectSingleNode($"loginPbxData/tn");
            // Writes the max of loginPbxData/tn onto this column's value element, changing the
            // shared XML before any row evaluator reads it. The cast fails if that element is
            // missing.
            valueElement.SetAttribute("max", topTn.GetAttribute("max"));
        }

        public override Evaluator CreateCellEvaluator(int rowIndex)
		{
            return new TnEvaluator(controlElement, GetCellValueElement(rowIndex), valueElement);
		}
	}
}
