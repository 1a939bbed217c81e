/*
 * A details-view list control that shows one row per PBX name from a PbxDataController and sorts
 * the rows by the clicked column. SetPbxDataController must be called before Initialize, which
 * fills the rows. When MainForm.IsDebugFunctionEnabled is set, Initialize also adds IP address and
 * ping columns and pings TCP/IP entries asynchronously. SelectLastLoginAccount then selects the
 * row matching the saved last-login setting, falling back to the first row. The nested
 * PbxListViewSorter holds the sort column and direction that column clicks change.
 */
using PbxCommunicator.DataController;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using XMAT.Properties;

namespace XMAT
{
    /// <summary>
    /// Listビューのカスタムコントロール
    /// </summary>
    public class PbxListView : ForcedSelectItemListView
    {
        /// <summary>
        /// Kept as a typed field so OnColumnClick can set Column on the same instance that is
        /// assigned to ListViewItemSorter.
        /// </summary>
        private PbxListViewSorter pbxListViewItemSorter = null;

        //PBXデータコントローラ
        private PbxDataController pbxDataController = null;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PbxListView() : base()
        {
            this.pbxListViewItemSorter = new PbxListViewSorter();
            // Once assigned, every Sort call orders rows by this sorter's current column and
            // direction.
            this.ListViewItemSorter = this.pbxListViewItemSorter;

            this.View = View.Details;
            this.HideSelection = false;
            // Single, full-row selection whose highlight stays visible when the control loses
            // focus.
            this.MultiSelect = false;
            this.FullRowSelect = true;
        }

        /// <summary>
        /// カラムクリック時の設定
        /// </summary>
        /// <param name="e"></param>
        protected override void OnColumnClick(ColumnClickEventArgs e)
        {
            base.OnColumnClick(e);

            // Setting Column flips the direction on a repeat click, and Sort must follow to apply
            // that new state to the rows.
            this.pbxListViewItemSorter.Column = e.Column;
            this.Sort();
        }

        /// <summary>
        /// PBXデータコントローラの設定
        /// </summary>
        /// <param name="pbxDataController">アカウントリストビューに表示するPBXデータコントローラ</param>
        public void SetPbxDataController(PbxDataController pbxDataController)
        {
            this.pbxDataController = pbxDataController;
        }

        /// <summary>
        /// 表示内容の初期化
        /// </summary>
        public void Initialize()
        {
            //列のヘッダ情報設定として、現在の項目をクリアする
            this.Items.Clear();

            //列挙されているリストアイテムをアイテム追加する
            foreach (string name in this.pbxDataController.PbxNameArray)
            {
                // Name is set to the PBX name so the debug pass below can fetch each row by key
                // through Items[name].
                this.Items.Add(new ListViewItem() { Name = name, Text = name });
            }

            //デバッグ用として、Pingテストを行って結果を表示対応
            if (MainForm.IsDebugFunctionEnabled == true)
            {
                // Each row gets two subitems below to fill these two columns.
                this.Columns.Add("IP Address");
                this.Columns.Add("ping");

                //カラムサイズを復元
                this.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);

                foreach (string name in this.pbxDataController.PbxNameArray)
                {
                    var pbxItem = this.pbxDataController.GetPbxData(name);
                    var item = this.Items[name];
                    // Without this the row's style would be used and each subitem's own ForeColor
                    // would be ignored.
                    item.UseItemStyleForSubItems = false;

                    // The gray "-" defaults remain for rows whose connection type is not TCP/IP or
                    // TCP/IPv6.
                    var ipAddrSubItem = new ListViewItem.ListViewSubItem() { Text = "-", ForeColor = Color.Gray };
                    item.SubItems.Add(ipAddrSubItem);
                    var pingStatusSubItem = new ListViewItem.ListViewSubItem() { Text = "-", ForeColor = Color.Gray };
                    item.SubItems.Add(pingStatusSubItem);

                    //接続タイプに合わせてIPアドレスを置き換える
                    var connectType = (ConnectionType)Enum.Parse(typeof(ConnectionType), pbxItem.ConnectType);

                    // ConnectType is parsed by name into ConnectionType, and Enum.Parse throws if
                    // the string names no member; only the two TCP types get an address and a
                    // ping.
                    if (connectType == ConnectionType.TcpIp || connectType == ConnectionType.TcpIpv6)
                    {
                        ipAddrSubItem.Text = connectType == ConnectionType.TcpIp
                            ? pbxItem.IpAddress : pbxItem.Ipv6Address;
                        ipAddrSubItem.ForeColor = Color.Black;

                        pingStatusSubItem.Text = "Pinging...";
                        pingStatusSubItem.ForeColor = Color.Black;

                        var ping = new Ping();
                        // The reply can arrive after the control is gone, so the handler checks
                        // IsDisposed before touching the subitems.
                        ping.PingCompleted += (object sender, PingCompletedEventArgs e) =>
                        {
                            if (this.IsDisposed == false)
                            {
                                // Shows the reply status, else the error type and message joined
                                // by " : ", else "-"; only a Success reply is blue and everything
                                // else is red.
                                pingStatusSubItem.Text = e.Reply != null ? e.Reply.Status.ToString()
                                    : e.Error != null ? string.Join(" : ", e.Error.GetType().Name, e.Error.Message) : "-";

                                if (e.Reply != null && e.Reply.Status == IPStatus.Success)
                                {
                                    pingStatusSubItem.ForeColor = Color.Blue;
                                }
                                else
                                {
                                    pingStatusSubItem.ForeColor = Color.Red;
                                }

                                // 送信完了後にカラム幅調整
                                this.AutoResizeColumn(1, ColumnHeaderAutoResizeStyle.ColumnContent);
                            }
                        };

                        // Exceptions thrown by SendAsync itself are shown in the row in red
                        // instead of leaving Initialize.
                        try
                        {
                            // 非同期でpingを打つ。
                            ping.SendAsync(ipAddrSubItem.Text, null);
                        }
                        catch (Exception e)
                        {
                            pingStatusSubItem.Text = string.Join(" : ", e.GetType().Name, e.Message);
                            pingStatusSubItem.ForeColor = Color.Red;
                        }
                    }
                }

                //カラムサイズを復元
                this.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
            }
        }

        /// <summary>
        /// 最後にログインしたアカウントを選択状態に設定する
        /// </summary>
        public void SelectLastLoginAccount()
        {
            // With no rows, nothing is selected and the saved setting is not read.
            if (this.Items.Count > 0)
            {
                // 最後にログインに成功したアカウント
                Settings.Default.Reload();
                // Reload runs first so the value most recently saved is read instead of an
                // in-memory copy.
                string lastLoginAccount = Settings.Default.LastLoginAcount;

                // 初期状態として、先頭要素を選択しておく
                this.Items[0].Selected = true;
                // The first row is selected up front so a row stays selected when nothing matches;
                // with MultiSelect off, a later match replaces it.
                this.Items[0].Focused = true;

                foreach (ListViewItem item in this.Items)
                {
                    if (item.Text.Equals(lastLoginAccount))
                    {
                        this.Items[item.Index].Selected = true;
                        this.Items[item.Index].Focused = true;
                        this.EnsureVisible(item.Index);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// リストアイテム部の整列対応クラス
        /// </summary>
        public class PbxListViewSorter : IComparer
        {
            //ソートを行っているカラム
            private int _column = 0;
            //ソートの方向(Ascending:昇順、Descending:降順)
            private SortOrder _order = SortOrder.Ascending;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            public PbxListViewSorter()
            {
                this._column = 0;
                this._order = SortOrder.Ascending;
            }

            /// <summary>
            /// ソートしているカラムの取得/設定
            /// </summary>
            public int Column
            {
                get { return _column; }
                set
                {
                    // A repeat click on the current column flips the direction, and a new column
                    // always starts Ascending. Since the sorter starts on column 0, clicking
                    // column 0 first gives Descending, and then clicking column 1 gives Ascending.
                    if (_column == value)
                    {
                        //反対のソート順に設定
                        if (_order == SortOrder.Ascending)
                            _order = SortOrder.Descending;
                        else
                            _order = SortOrder.Ascending;
                    }
                    else
                    {
                        //昇順に設定
                        _order = SortOrder.Ascending;
                    }

                    _column = value;
                }
            }

            /// <summary>
            /// 指定された2つの項目を比較し、X が Y の前に現れるかまたは Y が X の前に現れるかを示す符号付き整数を返します
            /// </summary>
            /// <param name="x">最初に比較する項目。</param>
            /// <param name="y">2 番目に比較する項目。</param>
            /// <returns>x が y より前なら負の値、等しければ 0、後なら正の値</returns>
            public int Compare(object x, object y)
            {
                ListViewItem lvItemX = (ListViewItem)x;
                ListViewItem lvItemY = (ListViewItem)y;

                // Rows are compared by subitem text with string.Compare, so numbers and addresses
                // sort as text, e.g. "10" before "9".
                string text_x = lvItemX.SubItems[_column].Text;
                string text_y = lvItemY.SubItems[_column].Text;

                int result = string.Compare(text_x, text_y);

                // Descending order simply negates the ascending result.
                if (_order == SortOrder.Descending)
                    result = -result;

                return result;
            }
        }
    }
}
