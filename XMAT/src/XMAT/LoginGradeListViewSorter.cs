/*
 * Sorts the rows of a ListView that holds login grade entries by one of three columns, and serves
 * as the IComparer a ListView uses for its item order. Setting Column picks the sort key and the
 * direction: a new column starts ascending, and the same column again flips it. Compare casts both
 * arguments to ListViewItem and reads sub-items by the enum value as index, so each row needs
 * sub-items 0 to 2. Ties on the chosen column fall through to the other columns.
 */
using System.Collections;
using System.Windows.Forms;

namespace XMAT
{
	/// <summary>
	/// ログイン権限情報リストビュー並び替えクラス
	/// </summary>
	public class LoginGradeListViewSorter : IComparer
	{
		/// <summary>
		/// ヘッダ列
		/// </summary>
		public enum HeaderColumn
		{
            /// <summary>
            /// 権限
            /// </summary>
            LoginGrade = 0,
            /// <summary>
            /// ﾃﾞｰﾀ格納番号
            /// </summary>
            DataMemory = 1,
            /// <summary>
            /// SV8300操作
            /// </summary>
            Exist = 2,
        }

		#region フィールド

		/// <summary>
		/// ヘッダ列
		/// </summary>
		private LoginGradeListViewSorter.HeaderColumn _column;
		/// <summary>
		/// 並び順
		/// </summary>
		private System.Windows.Forms.SortOrder _order;

		#endregion

		#region コンストラクタ

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public LoginGradeListViewSorter()
		{
            // Until Column is first set, rows sort ascending by data storage number.
            _column = LoginGradeListViewSorter.HeaderColumn.DataMemory;
			_order = System.Windows.Forms.SortOrder.Ascending;
		}

		#endregion

		#region プロパティ

		/// <summary>
		/// ソートする列
		/// </summary>
		public LoginGradeListViewSorter.HeaderColumn Column
		{
			// Each assignment has an effect, even with the current value: assigning DataMemory
			// twice from the initial state gives Descending, then Ascending.
			set
			{
				if(_column == value)
				{
					//同じ列が選択された時は、順序を反転する
					if(_order == System.Windows.Forms.SortOrder.Ascending)
					{
						_order = System.Windows.Forms.SortOrder.Descending;
					}
					else
					{
						_order = System.Windows.Forms.SortOrder.Ascending;
					}
				}
				else
				{
					//違う列が選択された時、順序は昇順
					_order = System.Windows.Forms.SortOrder.Ascending;
				}

				//新しい列の値を設定する
				_column = value;
			}
			get
			{
				return _column;
			}
		}

		#endregion

		#region メソッド

		/// <summary>
		/// 行の並び替えをするために必要な比較を行う
		/// </summary>
		/// <param name="x">比較しようとする最初のオブジェクト</param>
		/// <param name="y">比較しようとする 2 番目のオブジェクト</param>
		/// <returns>
		/// xが yより小さい場合は、負の整数。
		/// xが yと等しい場合は、0。
		/// xが yより大きい場合は、正の整数。
		/// </returns>
		public int Compare(object x, object y)
		{
			//キャストして、ListViewItemに変換する
			ListViewItem itemx = (ListViewItem)x;
			ListViewItem itemy = (ListViewItem)y;

			//それぞれの項目を取得する
			string itemresultx;
			string itemresulty;

			// The enum value is also the sub-item index, so LoginGrade reads sub-item 0,
			// DataMemory 1 and Exist 2.
			switch (_column)
			{
                case HeaderColumn.LoginGrade:
                    // Right-aligns the grade to two characters, so "3" becomes " 3" and is
                    // compared at the same width as "10".
                    itemresultx = string.Format("{0, 2}", itemx.SubItems[(int)_column].Text);
                    itemresulty = string.Format("{0, 2}", itemy.SubItems[(int)_column].Text);
                    break;
                case HeaderColumn.Exist:
                    // Only presence counts: non-empty text maps to "1" and empty to "2", so in
                    // ascending order rows with a value come first.
                    itemresultx = (string.IsNullOrEmpty(itemx.SubItems[(int)_column].Text)) ? "2" : "1";
                    itemresulty = (string.IsNullOrEmpty(itemy.SubItems[(int)_column].Text)) ? "2" : "1";
                    break;
                case HeaderColumn.DataMemory:
                default:
                    // Storage numbers are compared as raw text, with no padding.
                    itemresultx = itemx.SubItems[(int)_column].Text;
                    itemresulty = itemy.SubItems[(int)_column].Text;
                    break;
            }

			//文字列として比較する
			int result = string.Compare(itemresultx, itemresulty);

            //結果が0の時はログイン権限同士で比較する
            if (result == 0)
            {
                // Tie-breaks run only when the chosen column is equal, and their result is never
                // negated, so in Descending order tied rows still follow ascending secondary
                // order.
                switch (_column)
                {
                    case HeaderColumn.LoginGrade:
                        itemresultx = itemx.SubItems[(int)HeaderColumn.DataMemory].Text;
                        itemresulty = itemy.SubItems[(int)HeaderColumn.DataMemory].Text;
                        result = string.Compare(itemresultx, itemresulty);
                        break;
                    case HeaderColumn.DataMemory:
                        // The grade is padded here in the same way as when it is the main column.
                        itemresultx = string.Format("{0, 2}", itemx.SubItems[(int)HeaderColumn.LoginGrade].Text);
                        itemresulty = string.Format("{0, 2}", itemy.SubItems[(int)HeaderColumn.LoginGrade].Text);
                        result = string.Compare(itemresultx, itemresulty);
                        break;
                    case HeaderColumn.Exist:
                        itemresultx = itemx.SubItems[(int)HeaderColumn.DataMemory].Text;
                        itemresulty = itemy.SubItems[(int)HeaderColumn.DataMemory].Text;
                        result = string.Compare(itemresultx, itemresulty);
                        //結果が0の時はデータ格納番号同士で比較する
                        if(result == 0)
                        {
                            // Reached only when both the Exist state and the storage number are
                            // equal; the grade is the last key.
                            itemresultx = string.Format("{0, 2}", itemx.SubItems[(int)HeaderColumn.LoginGrade].Text);
                            itemresulty = string.Format("{0, 2}", itemy.SubItems[(int)HeaderColumn.LoginGrade].Text);
                            result = string.Compare(itemresultx, itemresulty);
                        }
                        break;
                    default:
                        break;
                }
            }
            //降順の時は結果を反転させる
            else if (_order == System.Windows.Forms.SortOrder.Descending)
            {
                // Reverses only the main column's result; a nonzero tie-break result is returned
                // unchanged.
                result = (-result);
            }

			return result;
		}

		#endregion
	}
}
