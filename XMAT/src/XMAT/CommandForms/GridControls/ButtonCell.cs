/*
 * Flat grid button cell that holds its own evaluator, which the owning column creates for the
 * cell's row in Initialize. Clone copies the evaluator reference, so copies share it until they
 * are initialized.
 */
using System.Windows.Forms;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms.GridControls {
    internal class ButtonCell : DataGridViewButtonCell, IGridCell {
        private Evaluator evaluator;

        public ButtonCell() {
            this.Value = string.Empty;
            FlatStyle = FlatStyle.Flat;
        }

        public override object Clone() {
            ButtonCell cell = base.Clone() as ButtonCell;
            if (cell != null) {
                cell.evaluator = evaluator;
            }
            return cell;
        }

        public Evaluator Evaluator {
            get {
                return evaluator;
            }
        }

        public void Initialize() {
            evaluator = ((IGridColumn)OwningColumn).CreateCellEvaluator(RowIndex);
        }

        public ValidateResult SetAttribute(string name, string value) {
            return evaluator.SetAttribute(name, value);
        }
    }
}
