/*
 * A Value-column cell that edits through CdlAttributesDataGridViewEditingControl, hands that
 * control a per-cell IME mode and highlights the row while it is being edited.
 */
using System;
using System.Windows.Forms;
using XMAT.CommandForms;

namespace XMAT_Test
{
    class CdlAttributesDataGridViewTextBoxCell : DataGridViewTextBoxCell {
        public override Type EditType {
            // 編集時に表示するEditing Controlの型を返す
            get { return typeof(CdlAttributesDataGridViewEditingControl); }
        }
        /// <summary>
        /// Set per row by the grid from the attribute type and copied to the editor each time
        /// editing starts.
        /// </summary>
        public ImeMode ImeMode;
        
        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle) {
            // Set the value of the editing control to the current cell value.
            CdlAttributesDataGridViewEditingControl dataGridViewEditingControl =
                (CdlAttributesDataGridViewEditingControl)DataGridView.EditingControl;
            // Held true while the base call loads the cell value into the editor, so that text
            // change does not truncate the rows below.
            dataGridViewEditingControl.IsInitialing = true;
            
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            dataGridViewEditingControl.ImeMode = ImeMode;
            DataGridView.Rows[rowIndex].DefaultCellStyle.BackColor = XColors.ActiveControlBackColor;
            
            dataGridViewEditingControl.IsInitialing = false;
        }

        public override void DetachEditingControl() {
            // Restores the plain row colour before the base detaches the editor.
            DataGridView.Rows[RowIndex].DefaultCellStyle.BackColor = System.Drawing.SystemColors.Window;
            base.DetachEditingControl();
        }
    }
}
