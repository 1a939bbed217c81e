using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using XMAT.Properties;

namespace XMAT
{
    /// <summary>
    /// 一括処理の明細ログを仮想モードで表示するDataGridView。
    /// 明細ログファイルを開いたまま（ロックして）先頭分を読み込み、残りは ReadAllRecords で読み込む。
    /// 処理、結果、メッセージ種別の列は値で絞り込める。
    /// </summary>
    public class DataGridViewVirtualMode : DataGridView
    {
        /// <summary>
        /// 列の位置（明細ログの項目順）
        /// </summary>
        private enum DetailColumn
        {
            /// <summary>
            /// ParseRecord puts the fixed log items at these indexes and Params right after them,
            /// at DetailLogFixedColumnCount. The members before Params must match that count and
            /// order.
            /// </summary>
            Date = 0,
            Time,
            Line,
            Process,
            Result,
            ErrParamNo,
            MessageKind,
            Message,
            Params,
        }

        /// <summary>
        /// DoInitialReadingで読み込むレコード数
        /// </summary>
        private const int InitialReadingRecordCount = 100;

        /// <summary>
        /// This lock guards logReader, records and visibleRecordIndexes between the UI thread and
        /// ReadAllRecords on a background thread.
        /// </summary>
        private readonly object lockObject = new object();
        /// <summary>読み込んだレコード（列毎の値）</summary>
        private readonly List<object[]> records = new List<object[]>();
        /// <summary>絞り込み後に表示するレコードの位置</summary>
        private List<int> visibleRecordIndexes = new List<int>();
        /// <summary>明細ログの読み込み</summary>
        private StreamReader logReader;
        /// <summary>入力項目名（先頭が"*"はキー項目）</summary>
        private string[] paramNames = new string[0];
        private string filePath;
        private string rowNo;

        public DataGridViewVirtualMode()
        {
            this.VirtualMode = true;
        }

        /// <summary>
        /// 明細ログの列を作成する
        /// </summary>
        public void AddColumns()
        {
            this.Columns.Add(DetailColumn.Date.ToString(), Resources.LogDetailClmnDate);
            this.Columns.Add(DetailColumn.Time.ToString(), Resources.LogDetailClmnTime);
            this.Columns.Add(DetailColumn.Line.ToString(), Resources.LogDetailClmnLine);
            this.Columns.Add(DetailColumn.Process.ToString(), Resources.LogDetailClmnProcess);
            this.Columns.Add(DetailColumn.Result.ToString(), Resources.LogDetailClmnResult);
            this.Columns.Add(DetailColumn.ErrParamNo.ToString(), Resources.LogDetailClmnErrParamNo);
            this.Columns.Add(DetailColumn.MessageKind.ToString(), Resources.LogDetailClmnMessageKind);
            this.Columns.Add(DetailColumn.Message.ToString(), Resources.LogDetailClmnMessage);
            this.Columns.Add(DetailColumn.Params.ToString(), string.Empty);
            // Params holds a BatchProcLogParam array, not a string. It is kept hidden and never
            // gets a filter header.
            this.Columns[(int)DetailColumn.Params].Visible = false;

            this.Columns[(int)DetailColumn.Line].ToolTipText = Resources.LogDetailClmnToolTipLine;
            this.Columns[(int)DetailColumn.Line].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            this.Columns[(int)DetailColumn.ErrParamNo].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;

            // Only these string columns get filter headers, so the string casts in IsRecordVisible
            // and GetColumnValues hold.
            foreach (DetailColumn filterColumn in new DetailColumn[] { DetailColumn.Process, DetailColumn.Result, DetailColumn.MessageKind })
            {
                DataGridViewColumn column = this.Columns[(int)filterColumn];
                column.HeaderCell = new DataGridViewVirtualModeAutoFilterColumnHeaderCell(column.HeaderCell);
            }
            foreach (DataGridViewColumn column in this.Columns)
            {
                // The rows stay in log order. A visible row maps to records only through
                // visibleRecordIndexes.
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
                column.HeaderCell.Style.WrapMode = DataGridViewTriState.False;
            }
            this.Columns[(int)DetailColumn.Message].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        }

        /// <summary>
        /// 読み込む明細ログを設定する
        /// </summary>
        /// <param name="rowNo">ログの順番</param>
        /// <param name="filePath">明細ログのパス</param>
        public void SetFilePath(string rowNo, string filePath)
        {
            // This closes the file and drops loaded records. Nothing is read until
            // DoInitialReading.
            DisposeLogReader();
            this.rowNo = rowNo;
            this.filePath = filePath;
        }

        /// <summary>
        /// 明細ログを開き、先頭のレコードを読み込んで表示する
        /// </summary>
        public void DoInitialReading()
        {
            DisposeLogReader();
            // With FileShare.Read the file stays locked against writers until DisposeLogReader or
            // Dispose.
            this.logReader = new StreamReader(new FileStream(this.filePath, FileMode.Open, FileAccess.Read, FileShare.Read),
                                              BatchProcessor.BatchFileEncoding);
            string header = this.logReader.ReadLine();
            if (header != null)
            {
                string[] headerItems = BatchProcessLogManager.SplitLogLine(header);
                // The header items after the fixed items are parameter names. With 8 fixed items
                // and 11 header items there are 3 names. A shorter header gives none.
                this.paramNames = new string[Math.Max(0, headerItems.Length - BatchProcessLogManager.DetailLogFixedColumnCount)];
                Array.Copy(headerItems, BatchProcessLogManager.DetailLogFixedColumnCount, this.paramNames, 0, this.paramNames.Length);
            }
            // Only the first 100 records are read here. ReadAllRecords continues from the same
            // reader position.
            ReadRecords(InitialReadingRecordCount);
            ApplyFilter();
        }

        /// <summary>
        /// 残りのレコードを読み込み、絞り込みを反映して表示する（バックグラウンドから呼ばれる）
        /// </summary>
        public void ReadAllRecords()
        {
            // int.MaxValue reads to the end of the file. The lock is held for the whole read, so
            // cell value requests on the UI thread wait until it ends.
            ReadRecords(int.MaxValue);
            // ApplyFilter sets RowCount, so it must run on the UI thread. Invoke waits for it to
            // finish.
            if (this.InvokeRequired)
            {
                this.Invoke((MethodInvoker)ApplyFilter);
            }
            else
            {
                ApplyFilter();
            }
        }

        /// <summary>
        /// 絞り込みを解除する
        /// </summary>
        public void RemoveFilter()
        {
            foreach (DataGridViewColumn column in this.Columns)
            {
                DataGridViewVirtualModeAutoFilterColumnHeaderCell cell = column.HeaderCell as DataGridViewVirtualModeAutoFilterColumnHeaderCell;
                if (cell != null)
                {
                    // ClearFilter raises no UpdateFilter, so the rows are rebuilt once, below.
                    cell.ClearFilter();
                }
            }
            ApplyFilter();
        }

        /// <summary>
        /// 明細ログの読み込みを終了し、ファイルのロックを解放する
        /// </summary>
        public void DisposeLogReader()
        {
            // 行を消している間も表示中のレコードを参照できるように、先に行を消す
            this.RowCount = 0;
            lock (this.lockObject)
            {
                if (this.logReader != null)
                {
                    this.logReader.Dispose();
                    this.logReader = null;
                }
                // The list is replaced rather than cleared, in the same way ApplyFilter swaps in a
                // new list.
                this.records.Clear();
                this.visibleRecordIndexes = new List<int>();
            }
        }

        /// <summary>
        /// 明細ログから指定件数までレコードを読み込む
        /// </summary>
        private void ReadRecords(int maxCount)
        {
            lock (this.lockObject)
            {
                if (this.logReader == null)
                {
                    return;
                }
                for (int count = 0; count < maxCount; count++)
                {
                    string line = this.logReader.ReadLine();
                    // End of file stops early. The reader stays open, so the file stays locked.
                    if (line == null)
                    {
                        break;
                    }
                    this.records.Add(ParseRecord(BatchProcessLogManager.SplitLogLine(line)));
                }
            }
        }

        /// <summary>
        /// 明細ログの1行を列毎の値にする。入力値と結果値は入力項目毎のBatchProcLogParamにまとめる。
        /// </summary>
        private object[] ParseRecord(string[] items)
        {
            int fixedCount = BatchProcessLogManager.DetailLogFixedColumnCount;
            object[] values = new object[fixedCount + 1];
            for (int i = 0; i < fixedCount; i++)
            {
                // Missing items become empty strings, so the string casts and filter comparisons
                // never see null.
                values[i] = i < items.Length ? items[i] : string.Empty;
            }
            BatchProcessLogManager.BatchProcLogParam[] logParams = new BatchProcessLogManager.BatchProcLogParam[this.paramNames.Length];
            for (int i = 0; i < this.paramNames.Length; i++)
            {
                int inputIndex = fixedCount + i;
                // After the fixed items come all input values, then all response values, each in
                // parameter order. For example, with 8 fixed items and 3 params, param 1 has its
                // input at 9 and its response at 12.
                int responseIndex = fixedCount + this.paramNames.Length + i;
                // A leading "*" marks a key item and is removed from the name.
                bool isKey = this.paramNames[i].StartsWith("*");
                logParams[i] = new BatchProcessLogManager.BatchProcLogParam(
                    isKey,
                    isKey ? this.paramNames[i].Substring(1) : this.paramNames[i],
                    inputIndex < items.Length ? items[inputIndex] : string.Empty,
                    responseIndex < items.Length ? items[responseIndex] : string.Empty);
            }
            values[(int)DetailColumn.Params] = logParams;
            return values;
        }

        /// <summary>
        /// 絞り込みを反映して行数を設定する
        /// </summary>
        private void ApplyFilter()
        {
            List<int> indexes = new List<int>();
            lock (this.lockObject)
            {
                for (int i = 0; i < this.records.Count; i++)
                {
                    if (IsRecordVisible(this.records[i]))
                    {
                        indexes.Add(i);
                    }
                }
            }
            // 行を消してから表示するレコードを入れ替える
            this.RowCount = 0;
            lock (this.lockObject)
            {
                this.visibleRecordIndexes = indexes;
            }
            this.RowCount = indexes.Count;
            this.Invalidate();
        }

        private bool IsRecordVisible(object[] record)
        {
            foreach (DataGridViewColumn column in this.Columns)
            {
                DataGridViewVirtualModeAutoFilterColumnHeaderCell cell = column.HeaderCell as DataGridViewVirtualModeAutoFilterColumnHeaderCell;
                // Both sides are strings, so this compares values. A record is shown only if it
                // matches every filtered column.
                if (cell != null && cell.FilterValue != null && (string)record[column.Index] != cell.FilterValue)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 列の値（重複なし、読み込み済みの全レコードから）を取得する
        /// </summary>
        private List<string> GetColumnValues(int columnIndex)
        {
            List<string> values = new List<string>();
            lock (this.lockObject)
            {
                foreach (object[] record in this.records)
                {
                    // Values come from all loaded records, so other columns' filters do not narrow
                    // the list. Records read later add values only when the list is opened again.
                    string value = (string)record[columnIndex];
                    if (!values.Contains(value))
                    {
                        values.Add(value);
                    }
                }
            }
            values.Sort(StringComparer.CurrentCulture);
            return values;
        }

        protected override void OnCellValueNeeded(DataGridViewCellValueEventArgs e)
        {
            lock (this.lockObject)
            {
                // Rows outside the current index list get no value, for example while RowCount is
                // being changed.
                if (e.RowIndex >= 0 && e.RowIndex < this.visibleRecordIndexes.Count)
                {
                    e.Value = this.records[this.visibleRecordIndexes[e.RowIndex]][e.ColumnIndex];
                }
            }
            base.OnCellValueNeeded(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.logReader != null)
            {
                this.logReader.Dispose();
                this.logReader = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 仮想モードの明細ログ用の絞り込み列ヘッダーセル。値を選ぶと UpdateFilter を通知する。
        /// </summary>
        public class DataGridViewVirtualModeAutoFilterColumnHeaderCell : DataGridViewAutoFilter.DataGridViewAutoFilterColumnHeaderCell
        {
            /// <summary>
            /// 絞り込みが変更された
            /// </summary>
            public event EventHandler UpdateFilter;

            public DataGridViewVirtualModeAutoFilterColumnHeaderCell()
            {
            }

            public DataGridViewVirtualModeAutoFilterColumnHeaderCell(DataGridViewColumnHeaderCell oldHeaderCell)
                : base(oldHeaderCell)
            {
            }

            /// <summary>
            /// 通知せずに絞り込みを解除する
            /// </summary>
            internal void ClearFilter()
            {
                // The handler is detached while clearing, so SetFilter still repaints the cell but
                // raises no UpdateFilter. It is put back afterwards.
                EventHandler handler = UpdateFilter;
                UpdateFilter = null;
                SetFilter(null);
                UpdateFilter = handler;
            }

            /// <summary>
            /// The grid is not bound to a BindingSource, so filtering is left to whoever handles
            /// UpdateFilter.
            /// </summary>
            protected override void OnFilterChanged()
            {
                if (UpdateFilter != null)
                {
                    UpdateFilter(this, EventArgs.Empty);
                }
            }

            protected override List<string> GetFilterValues()
            {
                // This works only while the cell belongs to a DataGridViewVirtualMode. As a nested
                // class it can call the private GetColumnValues.
                return ((DataGridViewVirtualMode)DataGridView).GetColumnValues(ColumnIndex);
            }
        }
    }
}
