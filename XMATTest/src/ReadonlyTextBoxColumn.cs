/*
 * A text column the user can neither edit nor sort, used for Name, Type and Size.
 */
using System.Windows.Forms;

namespace XMAT_Test
{
    class ReadonlyTextBoxColumn : DataGridViewTextBoxColumn
    {
        public ReadonlyTextBoxColumn() {
            ReadOnly = true;
            SortMode = DataGridViewColumnSortMode.NotSortable;
        }
    }
}
