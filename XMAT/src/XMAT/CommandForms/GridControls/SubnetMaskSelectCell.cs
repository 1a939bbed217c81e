/*
 * A subnet-mask select cell whose Initialize refreshes the SubnetMaskEvaluator's option list
 * before reading the display value. SelectCell, by contrast, reads the display value directly.
 */
using System.Windows.Forms;

using XMAT.CommandProcessors;

namespace XMAT.CommandForms.GridControls
{
    class SubnetMaskSelectCell : SelectCell
    {
        public override void Initialize()
        {
            evaluator = ((IGridColumn)OwningColumn).CreateCellEvaluator(RowIndex);
            SubnetMaskEvaluator subnetMaskEvaluator = (SubnetMaskEvaluator)evaluator;

            subnetMaskEvaluator.RefreshOptionList();
            Value = subnetMaskEvaluator.GetDisplayValue();
        }
    }
}
