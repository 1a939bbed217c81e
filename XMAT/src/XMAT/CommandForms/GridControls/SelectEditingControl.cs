/*
 * Drop-down-list combo box used as a grid editing control. Once IsInitialing is cleared, it
 * forwards selection changes to the grid's cell on-change processing. It also claims Escape for
 * itself and lets the grid apply its own style.
 */
using System;
using System.Windows.Forms;

namespace XMAT.CommandForms.GridControls {
    internal class SelectEditingControl : DataGridViewComboBoxEditingControl {
        /// <summary>
        /// Starts true and is not cleared here; while it is true, selection changes are ignored.
        /// </summary>
        public bool IsInitialing = true;

        public SelectEditingControl() {
            this.DropDownStyle = ComboBoxStyle.DropDownList;
            this.SelectedIndexChanged += new EventHandler(SelectEditingControl_SelectedIndexChanged);
        }

        public override bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey) {
            // Claims Escape so the combo box receives it instead of the grid.
            if ((keyData & Keys.Escape) == Keys.Escape) {
                return true;
            }

            return base.EditingControlWantsInputKey(keyData, dataGridViewWantsInputKey);
        }

        private void SelectEditingControl_SelectedIndexChanged(object sender, EventArgs e) {
            if (IsInitialing) {
                return;
            }

            var gridControlDGV = (GridControlDGV)EditingControlDataGridView;
            // The value passed is read from the owning column for the current row, not from this
            // editor's text.
            gridControlDGV.DoCellOnChangeProcess(
                gridControlDGV.CurrentCell.ColumnIndex,
                this.EditingControlRowIndex,
                ((IGridColumn)gridControlDGV.CurrentCell.OwningColumn).GetCellValue(gridControlDGV.CurrentRow.Index));
        }

        /// <summary>
        /// Replaces the default style copy with the grid's own styling of this editor.
        /// </summary>
        public override void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle) {
            ((GridControlDGV)EditingControlDataGridView).SetEditingControlStyle(this);
        }
    }
}
