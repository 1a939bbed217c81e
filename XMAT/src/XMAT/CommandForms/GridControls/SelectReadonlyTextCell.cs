/*
 * A read-only cell for option columns. It builds the row's evaluator, checks through the cast that
 * it is a SelectEvaluator, and shows its display value.
 */
using System.Windows.Forms;

using XMAT.CommandProcessors;

namespace XMAT.CommandForms.GridControls
{
    class SelectReadonlyTextCell : ReadonlyTextCell
    {
        public override void Initialize()
        {
            ReadOnly = true;
            evaluator = ((IGridColumn)OwningColumn).CreateCellEvaluator(RowIndex);
            SelectEvaluator selectEvaluator = (SelectEvaluator)evaluator;

            Value = evaluator.GetDisplayValue();
        }
    }
}
