/*
 * An editable digits-only column whose cells are checked by a LensEvaluator built for each row.
 */
using System.Xml;
using System.Windows.Forms;

using XMAT.CommandProcessors;

namespace XMAT.CommandForms.GridControls
{
    class LensColumn : FtbColumn
    {
        public LensColumn(XmlElement controlElement, XmlElement valueElement)
            : base(controlElement, valueElement)
        {
        }

        public override void ApplyEditingControlProperties(int rowIndex, FtbEditingControl ec)
        {
            base.ApplyEditingControlProperties(rowIndex, ec);

            LensEvaluator evaluator = (LensEvaluator)GetCellEvaluator(rowIndex);
            // The row's ExcludeLevel flag picks the length: 5 digits when set and 6 otherwise, so
            // the limit can differ from row to row.
            ec.MaxLength = evaluator.ExcludeLevel ? 5 : 6;
            ec.ValidChars = "0-9";
        }

        public override Evaluator CreateCellEvaluator(int rowIndex)
        {
            return new LensEvaluator(controlElement, GetCellValueElement(rowIndex), valueElement);
        }

    }
}
