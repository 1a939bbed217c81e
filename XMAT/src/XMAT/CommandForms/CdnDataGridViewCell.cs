/*
 * Supplies the grid cell used for data values: when editing starts, it sets up the grid's shared
 * FtbEditingControl from the evaluator of the current CdnDataGridViewRow. The evaluator gives the
 * length limit and allowed characters, and the text is right-aligned.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms
{
    internal class CdnDataGridViewCell : DataGridViewTextBoxCell
    {
        public CdnDataGridViewCell()
            : base()
        {
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            // IsInitialing stays true through the base setup, Clear and every property change
            // below, and is reset only at the end. The limits come from DataGridView.CurrentRow,
            // not from rowIndex, so the row being edited must be the current row.
            GridControls.FtbEditingControl ctl = (GridControls.FtbEditingControl)DataGridView.EditingControl;
            ctl.IsInitialing = true;
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            ctl.Clear();
            DecEvaluator evaluator = ((CdnDataGridViewRow)DataGridView.CurrentRow).Evaluator;

            ctl.ImeMode = ImeMode.Disable;
            ctl.PasswordChar = '\0';
            ctl.CharacterCasing = CharacterCasing.Normal;
            ctl.MaxLength = evaluator.MaxLength;
            ctl.ValidChars = evaluator.ValidChars;
            ctl.Text = initialFormattedValue == null ? string.Empty : initialFormattedValue.ToString();
            ctl.TextAlign = HorizontalAlignment.Right;

            ctl.IsInitialing = false;
        }


        public override Type EditType
        {
            get
            {
                return typeof(GridControls.FtbEditingControl);
            }
        }

    }
}
