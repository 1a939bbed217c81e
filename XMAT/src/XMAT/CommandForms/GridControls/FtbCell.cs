/*
 * A text-box grid cell that owns the evaluator its column builds for its row and edits through
 * FtbEditingControl. Initialize fetches that evaluator and shows its display value. When editing
 * begins, InitializeEditingControl resets the editing control and lets the column apply its
 * per-row input limits before the text is set.
 */
using System;
using System.Windows.Forms;

using XMAT.CommandProcessors;

namespace XMAT.CommandForms.GridControls
{
    class FtbCell : DataGridViewTextBoxCell, IGridCell
    {
        Evaluator evaluator;

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            FtbEditingControl ec = (FtbEditingControl)DataGridView.EditingControl;
            
            // IsInitialing stays raised through the whole setup, so the editing control can tell
            // these programmatic changes from user typing. It is lowered only at the end.
            ec.IsInitialing = true;

            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);

            // The grid reuses one editing control across cells. Clear drops what the previous cell
            // left before the column applies this row's limits.
            ec.Clear();
            ((FtbColumn)DataGridView.Columns[ColumnIndex]).ApplyEditingControlProperties(RowIndex, ec);
            ec.Text = initialFormattedValue == null ? string.Empty : initialFormattedValue.ToString();

            ec.IsInitialing = false;
        }

        public override Type EditType
        {
            get
            {
                return typeof(FtbEditingControl);
            }
        }

        /// <summary>
        /// The evaluator reference is carried over to the copy, so both cells share one evaluator
        /// object.
        /// </summary>
        public override object Clone()
        {
            FtbCell cell = base.Clone() as FtbCell;
            if (cell != null)
            {
                cell.evaluator = this.evaluator;
            }

            return cell;
        }

        public Evaluator Evaluator
        {
            get { return evaluator; }
            protected set { evaluator = value; }
        }

        /// <summary>
        /// Reads OwningColumn and RowIndex, so the cell must already sit in a grid row. The owning
        /// column must implement IGridColumn, or the cast throws.
        /// </summary>
        public virtual void Initialize()
        {
            evaluator = ((IGridColumn)OwningColumn).CreateCellEvaluator(RowIndex);
            Value = evaluator.GetDisplayValue();
        }

        /// <summary>
        /// Passes the attribute straight to the evaluator, so Initialize must have run first;
        /// otherwise evaluator is null.
        /// </summary>
        public ValidateResult SetAttribute(string name, string value)
        {
            return evaluator.SetAttribute(name, value);
        }
    }
}
