/*
 * Orders ListView rows of a user list by one chosen column, falling back to other columns when
 * values tie. Setting Column records which subitem to compare and flips or resets the direction.
 * Compare reads that shared state on every call, so set Column before the list is re-sorted.
 */
using System;
using System.Windows.Forms;

namespace XMAT
{
    public class UserListViewSorter:System.Collections.IComparer
    {
        /// <summary>
        /// Each value doubles as the subitem index read from a row, so the order must match the
        /// ListView's column order.
        /// </summary>
        public enum HeaderColumn
        {
            UserId = 0,
            DataMemory = 1,
            LoginGrade = 2
        }

        private HeaderColumn _column;
        private SortOrder _order;

        public UserListViewSorter()
        {
            // A new sorter starts on DataMemory ascending without going through the setter.
            _column = HeaderColumn.DataMemory;
            _order = SortOrder.Ascending;
        }

        public HeaderColumn Column
        {
            get { return _column; }
            set 
            {
                // Picking the same column again flips the direction, and picking another column
                // always starts ascending. For example, setting UserId twice from the default
                // gives UserId descending.
                if (_column == value)
                {
                    if (_order == SortOrder.Ascending)
                    {
                        _order = SortOrder.Descending;
                    }
                    else
                    {
                        _order = SortOrder.Ascending;
                    }
                }
                else
                {
                    _order = SortOrder.Ascending;
                }
                _column = value;
            }
        }

        public int Compare(object x, object y)
        {
            ListViewItem lvi_x;
            ListViewItem lvi_y;

            // Throws if the list holds anything but ListViewItem, and indexing throws if a row has
            // fewer subitems than the column index.
            lvi_x = (ListViewItem)x;
            lvi_y = (ListViewItem)y;

            string x_compare = lvi_x.SubItems[(int)_column].Text;
            string y_compare = lvi_y.SubItems[(int)_column].Text;
            int compareRet;

            if(_column == HeaderColumn.LoginGrade)
            {
                byte temp;

                // Text that is not a whole number from 0 to 255, such as empty or "300", sorts as
                // 0. Numeric order puts "7" before "25", which a text comparison would reverse.
                if(!byte.TryParse(x_compare,out temp))
                {
                    x_compare = "0";
                }

                if(!byte.TryParse(y_compare, out temp))
                {
                    y_compare = "0";
                }

                compareRet = byte.Parse(x_compare).CompareTo(byte.Parse(y_compare));
            }
            else
            {
                // Other columns use a culture-sensitive text comparison.
                compareRet = String.Compare(x_compare, y_compare);
            }

            // Tie-breaks return from inside this block before the descending step, so secondary
            // columns stay ascending whatever the current order.
            if (compareRet == 0)
            {
                switch (_column)
                {
                    //２次カラム：1番目はDataMemory
                    case HeaderColumn.UserId:
                        x_compare = lvi_x.SubItems[(int)HeaderColumn.DataMemory].Text;
                        y_compare = lvi_y.SubItems[(int)HeaderColumn.DataMemory].Text;
                        compareRet = String.Compare(x_compare, y_compare);
                        return compareRet;
                    
                    //２次カラム：1番目はUserId
                    case HeaderColumn.DataMemory:
                        x_compare = lvi_x.SubItems[(int)HeaderColumn.UserId].Text;
                        y_compare = lvi_y.SubItems[(int)HeaderColumn.UserId].Text;
                        compareRet = String.Compare(x_compare, y_compare);
                        return compareRet;
                    
                    //２次カラム：1番目はDataMemory、２番目はUserId
                    case HeaderColumn.LoginGrade:
                    default:
                        x_compare = lvi_x.SubItems[(int)HeaderColumn.DataMemory].Text;
                        y_compare = lvi_y.SubItems[(int)HeaderColumn.DataMemory].Text;
                        compareRet = String.Compare(x_compare, y_compare);
                        
                        if (compareRet != 0)
                        {
                            return compareRet;
                        }
                        x_compare = lvi_x.SubItems[(int)HeaderColumn.UserId].Text;
                        y_compare = lvi_y.SubItems[(int)HeaderColumn.UserId].Text;
                        compareRet = String.Compare(x_compare, y_compare);
                        return compareRet;
                }
            }
            // Only a difference in the primary column reaches this point, so only that result is
            // reversed.
            if (_order == SortOrder.Descending)
            {
                compareRet = -compareRet;
            }
            return compareRet;
        }
    }
}
