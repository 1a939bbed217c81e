using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DataGridViewAutoFilter
{
    /// <summary>
    /// ドロップダウンボタンで列の値を選んで絞り込む列ヘッダーセル。
    /// DataSourceがBindingSourceのDataGridViewでは、BindingSource.Filterで絞り込む。
    /// </summary>
    public class DataGridViewAutoFilterColumnHeaderCell : DataGridViewColumnHeaderCell
    {
        /// <summary>
        /// すべての行を表示する項目
        /// </summary>
        protected const string AllItemText = "(All)";
        /// <summary>
        /// ドロップダウンボタンの幅
        /// </summary>
        private const int DropDownButtonWidth = 16;
        /// <summary>
        /// ボタンと文字の余白
        /// </summary>
        private const int DropDownButtonMargin = 3;

        /// <summary>
        /// 絞り込む値（nullはすべて）
        /// </summary>
        private string filterValue;
        /// <summary>
        /// 列ヘッダーのクリックを受けているDataGridView
        /// </summary>
        private DataGridView clickEventDataGridView;
        /// <summary>
        /// 表示中のドロップダウン
        /// </summary>
        private ContextMenuStrip dropDown;

        /// <summary>
        /// 絞り込む値（nullはすべて）
        /// </summary>
        public string FilterValue
        {
            get { return filterValue; }
        }

        /// <summary>
        /// base.Clone creates derived header cells through this parameterless constructor, so it
        /// has to stay.
        /// </summary>
        public DataGridViewAutoFilterColumnHeaderCell()
        {
        }

        /// <summary>
        /// 元のヘッダーセルの設定を引き継いでインスタンスを初期化します。
        /// </summary>
        public DataGridViewAutoFilterColumnHeaderCell(DataGridViewColumnHeaderCell oldHeaderCell)
        {
            this.ContextMenuStrip = oldHeaderCell.ContextMenuStrip;
            this.ErrorText = oldHeaderCell.ErrorText;
            this.Tag = oldHeaderCell.Tag;
            this.ToolTipText = oldHeaderCell.ToolTipText;
            this.Value = oldHeaderCell.Value;
            this.ValueType = oldHeaderCell.ValueType;
            // Style is copied only when the old cell has one, because reading Style on a cell
            // without one creates an empty style.
            if (oldHeaderCell.HasStyle)
            {
                this.Style = oldHeaderCell.Style;
            }
        }

        public override object Clone()
        {
            DataGridViewAutoFilterColumnHeaderCell cell = (DataGridViewAutoFilterColumnHeaderCell)base.Clone();
            cell.filterValue = this.filterValue;
            // The clone belongs to no grid yet. Leaving this null makes its first Paint subscribe
            // to the new grid's header clicks. A copied value would match in Paint, so the clone
            // would never subscribe.
            cell.clickEventDataGridView = null;
            cell.dropDown = null;
            return cell;
        }

        /// <summary>
        /// ヘッダー文字とドロップダウンボタンの表示に必要な列幅を取得します。
        /// </summary>
        public int GetNeedWidth(DataGridView dataGridView)
        {
            // The font is chosen in this order: the cell's own style, then the grid's column
            // header style, then the grid font.
            Font font = (HasStyle && Style.Font != null) ? Style.Font
                : (dataGridView.ColumnHeadersDefaultCellStyle.Font ?? dataGridView.Font);
            Size textSize = TextRenderer.MeasureText(Convert.ToString(Value), font);
            // The width is the text plus the button plus four margins. For example, 60 px of text
            // gives 60 + 16 + 12 = 88.
            return textSize.Width + DropDownButtonWidth + DropDownButtonMargin * 4;
        }

        /// <summary>
        /// DataGridViewのすべての絞り込みを解除します。
        /// </summary>
        public static void RemoveFilter(DataGridView dataGridView)
        {
            foreach (DataGridViewColumn column in dataGridView.Columns)
            {
                DataGridViewAutoFilterColumnHeaderCell cell = column.HeaderCell as DataGridViewAutoFilterColumnHeaderCell;
                // The value is cleared directly instead of through SetFilter, so no per-column
                // OnFilterChanged runs. One RemoveFilter and one Invalidate cover all columns.
                if (cell != null)
                {
                    cell.filterValue = null;
                }
            }
            BindingSource bindingSource = dataGridView.DataSource as BindingSource;
            if (bindingSource != null)
            {
                bindingSource.RemoveFilter();
            }
            dataGridView.Invalidate();
        }

        /// <summary>
        /// 絞り込む値を設定し、絞り込みを行います。
        /// </summary>
        /// <param name="value">絞り込む値（nullはすべて）</param>
        protected void SetFilter(string value)
        {
            // The value is stored first, because both the repaint (pushed button) and
            // OnFilterChanged read it.
            this.filterValue = value;
            if (DataGridView != null)
            {
                DataGridView.InvalidateCell(this);
            }
            OnFilterChanged();
        }

        /// <summary>
        /// 絞り込み条件をBindingSourceに反映します。列毎の条件をANDで結びます。
        /// </summary>
        protected virtual void OnFilterChanged()
        {
            BindingSource bindingSource = DataGridView == null ? null : DataGridView.DataSource as BindingSource;
            if (bindingSource == null)
            {
                return;
            }
            List<string> conditions = new List<string>();
            foreach (DataGridViewColumn column in DataGridView.Columns)
            {
                DataGridViewAutoFilterColumnHeaderCell cell = column.HeaderCell as DataGridViewAutoFilterColumnHeaderCell;
                if (cell != null && cell.filterValue != null)
                {
                    // The column name is bracketed and single quotes are doubled, so O'Neil
                    // becomes [Name] = 'O''Neil'. An empty filter value matches only empty values.
                    conditions.Add(string.Format("[{0}] = '{1}'", column.DataPropertyName, cell.filterValue.Replace("'", "''")));
                }
            }
            // When no column filters, the filter is removed rather than set to an empty string.
            if (conditions.Count == 0)
            {
                bindingSource.RemoveFilter();
            }
            else
            {
                bindingSource.Filter = string.Join(" AND ", conditions.ToArray());
            }
        }

        /// <summary>
        /// ドロップダウンに並べる値（表示中の行の値、重複なし）を取得します。
        /// </summary>
        protected virtual List<string> GetFilterValues()
        {
            List<string> values = new List<string>();
            BindingSource bindingSource = DataGridView == null ? null : DataGridView.DataSource as BindingSource;
            if (bindingSource == null)
            {
                return values;
            }
            // bindingSource.List holds only rows that pass the current filter, so the values
            // offered depend on the other columns' filters.
            foreach (object item in bindingSource.List)
            {
                PropertyDescriptor property = TypeDescriptor.GetProperties(item)[OwningColumn.DataPropertyName];
                if (property == null)
                {
                    continue;
                }
                // A null property value becomes an empty string, so it is listed together with
                // empty values.
                string value = Convert.ToString(property.GetValue(item));
                if (!values.Contains(value))
                {
                    values.Add(value);
                }
            }
            values.Sort(StringComparer.CurrentCulture);
            return values;
        }

        /// <summary>
        /// ドロップダウンを表示し、選ばれた値で絞り込みます。
        /// </summary>
        public void ShowDropDownList()
        {
            dropDown = new ContextMenuStrip();
            // The handlers use this local, so they act on this menu even after a later call
            // replaces the dropDown field.
            ContextMenuStrip shownDropDown = dropDown;
            DataGridView owner = DataGridView;
            List<string> values = GetFilterValues();
            // A null at the head stands for the "(All)" item, which clears this column's filter.
            values.Insert(0, null);
            foreach (string value in values)
            {
                // An empty value gets a single space as its label, so its item is not empty text
                // and stays apart from "(All)".
                ToolStripMenuItem item = new ToolStripMenuItem(value == null ? AllItemText : (value.Length == 0 ? " " : value));
                item.Checked = (value == this.filterValue);
                // Each click handler keeps its own copy of the value.
                string itemValue = value;
                item.Click += (sender, e) =>
                {
                    // The menu is closed before filtering, so the repaint and rebinding happen
                    // with the menu gone.
                    shownDropDown.Close();
                    SetFilter(itemValue);
                };
                shownDropDown.Items.Add(item);
            }
            shownDropDown.Closed += (sender, e) =>
            {
                // The field is cleared only if no newer dropdown has replaced it.
                if (dropDown == shownDropDown)
                {
                    dropDown = null;
                }
                // Dispose is posted to run after this Closed handler has returned, not inside the
                // strip's own event.
                owner.BeginInvoke((MethodInvoker)shownDropDown.Dispose);
            };

            // Row index -1 is the column header. The menu opens under the header's left edge.
            Rectangle cellBounds = owner.GetCellDisplayRectangle(ColumnIndex, -1, false);
            shownDropDown.Show(owner, new Point(cellBounds.Left, cellBounds.Bottom));
        }

        /// <summary>
        /// ドロップダウンボタンの位置（セル内の座標）を取得します。
        /// </summary>
        private Rectangle GetDropDownButtonBounds(Size cellSize)
        {
            // The button height is capped by the cell height less both margins. For a 20 px high
            // cell: min(16, 14) = 14 high, y = (20 - 14) / 2 = 3, x = width - 19.
            int height = Math.Min(DropDownButtonWidth, cellSize.Height - DropDownButtonMargin * 2);
            return new Rectangle(cellSize.Width - DropDownButtonWidth - DropDownButtonMargin,
                                 (cellSize.Height - height) / 2, DropDownButtonWidth, height);
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates dataGridViewElementState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            // 列ヘッダーのクリックは DataGridView のイベントで受ける（セルのマウスイベントは列ヘッダーでは呼ばれない環境がある）
            if (DataGridView != clickEventDataGridView)
            {
                // The click subscription follows the grid that paints this cell, and the old grid
                // is unsubscribed. A header that is never painted does not react to clicks.
                if (clickEventDataGridView != null)
                {
                    clickEventDataGridView.ColumnHeaderMouseClick -= DataGridView_ColumnHeaderMouseClick;
                }
                clickEventDataGridView = DataGridView;
                if (clickEventDataGridView != null)
                {
                    clickEventDataGridView.ColumnHeaderMouseClick += DataGridView_ColumnHeaderMouseClick;
                }
            }

            // 文字がボタンに重ならないように右側を空ける
            cellStyle.Padding = new Padding(cellStyle.Padding.Left, cellStyle.Padding.Top,
                DropDownButtonWidth + DropDownButtonMargin * 2, cellStyle.Padding.Bottom);
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, dataGridViewElementState, value, formattedValue,
                errorText, cellStyle, advancedBorderStyle, paintParts);

            // The button is drawn only when content background is painted and the cell is wider
            // than the 22 px reserved for it.
            if ((paintParts & DataGridViewPaintParts.ContentBackground) != 0 && cellBounds.Width > DropDownButtonWidth + DropDownButtonMargin * 2)
            {
                Rectangle button = GetDropDownButtonBounds(cellBounds.Size);
                button.Offset(cellBounds.Location);
                // 絞り込み中は押された状態で描く
                ControlPaint.DrawComboButton(graphics, button, this.filterValue == null ? ButtonState.Normal : ButtonState.Pushed);
            }
        }

        /// <summary>
        /// 列ヘッダーのクリックでドロップダウンボタンが押されたらドロップダウンを表示する
        /// </summary>
        private void DataGridView_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Every filter header in the grid receives every header click. Only a left click on
            // this column, from the grid the cell now belongs to, is handled.
            if (e.ColumnIndex != ColumnIndex || e.Button != MouseButtons.Left || DataGridView != sender)
            {
                return;
            }
            // e.X and e.Y are relative to the cell, so only the cell size is needed to place the
            // button.
            Rectangle cellBounds = DataGridView.GetCellDisplayRectangle(ColumnIndex, -1, false);
            if (GetDropDownButtonBounds(cellBounds.Size).Contains(e.X, e.Y))
            {
                ShowDropDownList();
            }
        }
    }
}
