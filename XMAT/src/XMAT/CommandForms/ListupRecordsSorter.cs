/*
 * Sorts a tab-separated record file on disk without loading all of it into memory. It first sorts
 * blocks of 501 lines in memory and writes them back as sorted runs. It then runs natural two-way
 * merge passes through two side files until one run remains. RecordColumnType gives each column
 * its key flag and value type. ListupRecordRow parses a line into typed values and orders rows
 * column by column, and RecordRowReader streams rows and finds where each run ends. The column
 * type list must have one entry per tab field of every line.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using XMAT.CommandProcessors;


namespace XMAT.CommandForms
{
    /// <summary>
    /// Describes one tab-separated column: whether it belongs to the key and how its text is parsed
    /// for comparison.
    /// </summary>
    public class RecordColumnType
    {
        public readonly bool IsKey;
        public readonly RecordColumnValueType ValueType;
        public readonly Dictionary<char, char> CharConversionDictionaryForCompare;

        public RecordColumnType(System.Xml.XmlElement columnValueElement, bool isKey, RecordColumnValueType valueType)
        {
            this.IsKey = isKey;
            this.ValueType = valueType;

            // Only DcValue columns get a character conversion table, built from the element's
            // charOrder and validChars attributes; for every other type it stays null.
            this.CharConversionDictionaryForCompare = valueType != RecordColumnValueType.DcValue ? null :
                    DigitEvaluator.GetCharConversionDictionaryForCompare(
                        columnValueElement.GetAttribute("charOrder"), columnValueElement.GetAttribute("validChars"));
        }
    }

    /// <summary>
    /// One parsed line; rows order by their non-Visible columns in column order.
    /// </summary>
    public class ListupRecordRow : IComparable
    {
        public readonly string[] SplittedRowTextArray;
        private readonly List<RecordColumnType> recordColumnTypeList;
        /// <summary>
        /// Lines up index for index with ValueList and ComparableValueList; Visible columns are
        /// left out of all three.
        /// </summary>
        private readonly List<RecordColumnValueType> recordColumnValueTypeListWithoutVisibleColumn = new List<RecordColumnValueType>();
        public readonly List<string> ValueList = new List<string>();
        public readonly List<IComparable> ComparableValueList = new List<IComparable>();

        public ListupRecordRow(string rowText, List<RecordColumnType> recordColumnTypeList)
        {
            this.recordColumnTypeList = recordColumnTypeList;

            // The split must give exactly one field per column, e.g. three columns and "a\tb"
            // throws; a trailing tab adds an extra empty field and throws too.
            SplittedRowTextArray = rowText.Split('\t');
            if (SplittedRowTextArray.Length != recordColumnTypeList.Count)
            {
                throw new ApplicationException("The number of fields is not fit in the number of rows.");
            }

            for (int i = 0; i < recordColumnTypeList.Count; i++)
            {
                var recordColumnValueType = recordColumnTypeList[i].ValueType;
                IComparable comparableValue = null;
                var cell = SplittedRowTextArray[i];

                switch (recordColumnValueType)
                {
                    // Visible columns are skipped completely, so they play no part in ordering.
                    case RecordColumnValueType.Visible:
                        continue;

                    case RecordColumnValueType.StringValue:
                        comparableValue = cell;
                        break;

                    case RecordColumnValueType.IntValue:
                        long intValue;
                        // Text that does not parse as a long stays null, and null sorts before any
                        // value, e.g. an empty cell sorts first.
                        if (long.TryParse(cell, out intValue))
                        {
                            comparableValue = intValue;
                        }
                        break;

                    case RecordColumnValueType.HexValue:
                        ulong hexValue;
                        // Hex is read without a prefix: "1F" gives 31, while "0x1F" fails and
                        // stays null.
                        if (ulong.TryParse(cell, NumberStyles.HexNumber, null, out hexValue))
                        {
                            comparableValue = hexValue;
                        }
                        break;

                    case RecordColumnValueType.DcValue:
                        // The cell is mapped through the column's table so that the ordinal
                        // compare in CompareTo follows the column's own character order.
                        comparableValue = DigitEvaluator.GetStringForCompare(cell, recordColumnTypeList[i].CharConversionDictionaryForCompare);
                        break;
                }

                this.recordColumnValueTypeListWithoutVisibleColumn.Add(recordColumnValueType);
                this.ValueList.Add(cell);
                this.ComparableValueList.Add(comparableValue);
            }
        }

        /// <summary>
        /// Key columns must come first: the scan stops at the first non-key column. With IsKey
        /// flags [true, true(Visible), false, true], only field 0 is returned; Visible key fields
        /// are skipped without ending the scan.
        /// </summary>
        public List<string> GetKeyColumnValueList()
        {
            var keyColumnValueList = new List<string>();

            for (int i = 0; i < SplittedRowTextArray.Length; i++)
            {
                var recordColumnType = this.recordColumnTypeList[i];
                if (!recordColumnType.IsKey)
                {
                    break;
                }

                if (recordColumnType.ValueType != RecordColumnValueType.Visible)
                {
                    keyColumnValueList.Add(SplittedRowTextArray[i]);
                }
            }

            return keyColumnValueList;
        }

        /// <summary>
        /// Walks the comparable values in column order and returns the first non-zero difference. A
        /// null value sorts below a set one, and two nulls count as equal. Both rows must come from
        /// the same column type list; anything that is not a ListupRecordRow, null included, throws
        /// ArgumentException.
        /// </summary>
        public int CompareTo(object value)
        {
            if (value is ListupRecordRow)
            {
                var arg = (ListupRecordRow)value;

                for (int i = 0; i < this.ComparableValueList.Count; i++)
                {
                    IComparable comparableArgValue = arg.ComparableValueList[i];
                    IComparable comparableValue = this.ComparableValueList[i];

                    if (comparableArgValue == null)
                    {
                        if (comparableValue != null)
                        {
                            // null は必ず小さい扱いになる
                            return 1;
                        }
                    }
                    else
                    {
                        if (comparableValue == null)
                        {
                            return -1;
                        }
                        else
                        {
                            // DcValue strings compare ordinally on their converted form, other
                            // strings use culture-aware string.Compare, and long or ulong values
                            // use their own CompareTo.
                            int diff = comparableValue is string ?
                                    this.recordColumnValueTypeListWithoutVisibleColumn[i] == RecordColumnValueType.DcValue ?
                                            string.CompareOrdinal((string)comparableValue, (string)comparableArgValue) :
                                            string.Compare((string)comparableValue, (string)comparableArgValue) :
                                    comparableValue.CompareTo(comparableArgValue);
                            if (diff != 0)
                            {
                                return diff;
                            }
                        }
                    }
                }

                return 0;
            }
            else
            {
                throw new ArgumentException();
            }
        }
    }

    /// <summary>
    /// Sorts a record file in place with a block sort followed by file-based merge passes.
    /// </summary>
    static class ListupRecordsSorter
    {
        public static void Sort(List<RecordColumnType> recordColumnTypeList, FileInfo recordFileInfo)
        {
            // ブロック単位のソートと 2-Way マージソートとを組み合わせる
            sortSomeItemsInBlock(recordColumnTypeList, recordFileInfo);
            // The block pass cuts the run count before merging, e.g. 2000 lines become at most
            // four sorted runs of 501, 501, 501 and 497, so only a few merge passes are needed.
            mergeSort(recordColumnTypeList, recordFileInfo);
        }

        private static void sortSomeItemsInBlock(List<RecordColumnType> recordColumnTypeList, FileInfo recordFileInfo)
        {
            // 全ての行をメモリ上に保持すると大量のメモリが必要になるので、
            // 段階的ソートの第一段階として、一定件数ずつソートして保存する。

            var writeFileInfo = new FileInfo(recordFileInfo.FullName + ".tmp");
            // Sorted blocks go to a ".tmp" file next to the original and later replace it.
            using (var writer = writeFileInfo.CreateText())
            {
                var recordRowList = new List<ListupRecordRow>();
                using (var reader = recordFileInfo.OpenText())
                {
                    string readerText;
                    do
                    {
                        readerText = reader.ReadLine();
                        if (readerText != null)
                        {
                            recordRowList.Add(new ListupRecordRow(readerText, recordColumnTypeList));
                        }
                        // Flushes once the list passes 500 rows, so blocks hold 501 rows, and
                        // flushes again at end of file; an empty final list writes nothing.
                        if (readerText == null || recordRowList.Count > 500)
                        {
                            recordRowList.Sort();
                            foreach (var record in recordRowList)
                            {
                                writer.WriteLine(string.Join("\t", record.SplittedRowTextArray));
                            }
                            recordRowList.Clear();
                        }
                    }
                    while (readerText != null);
                }
            }
            // The original is deleted first because FileInfo.MoveTo does not overwrite an existing
            // file.
            recordFileInfo.Delete();
            writeFileInfo.MoveTo(recordFileInfo.FullName);
        }

        /// <summary>
        /// Each pass splits the file's ascending runs alternately into "&lt;name&gt;1" and
        /// "&lt;name&gt;2", then merges them pair by pair back into the original and counts the
        /// runs written. The loop ends when one run or none is left, e.g. an empty file ends after
        /// a single pass with a count of 0.
        /// </summary>
        private static void mergeSort(List<RecordColumnType> recordColumnTypeList, FileInfo recordFileInfo)
        {
            int runCount;
            var file1Info = new FileInfo(recordFileInfo.FullName + "1");
            var file2Info = new FileInfo(recordFileInfo.FullName + "2");

            do
            {
                // ラン単位で file1, file2 へ交互に分割
                Application.DoEvents();

                var foldingReader = new RecordRowReader(recordFileInfo.OpenText(), recordColumnTypeList);

                var writer1 = file1Info.CreateText();
                var writer2 = file2Info.CreateText();

                while (true)
                {
                    if (!foldingReader.HasCurrentItem)
                    {
                        break;
                    }
                    // Runs alternate between the two files; when the next run starts no lower than
                    // where the last one ended, it joins that run when read back, so runs can
                    // merge together.
                    foldingReader.CopyRunItemsToWriter(writer1);
                    if (!foldingReader.HasCurrentItem)
                    {
                        break;
                    }
                    foldingReader.CopyRunItemsToWriter(writer2);
                }
                foldingReader.Close();
                writer1.Close();
                writer2.Close();

                var reader1 = new RecordRowReader(file1Info.OpenText(), recordColumnTypeList);
                var reader2 = new RecordRowReader(file2Info.OpenText(), recordColumnTypeList);

                TextWriter writer = recordFileInfo.CreateText();

                // file1, file2 のランをマージしながら元のファイルへ書き出す
                runCount = 0;
                // Takes the lower current row until that reader's run ends, then copies the rest
                // of the other reader's run; on equal rows reader2's row goes first.
                while (reader1.HasCurrentItem && reader2.HasCurrentItem)
                {
                    RecordRowReader currentReader, opposingReader;
                    do
                    {
                        var reader1LessThanReader2 = reader1.CurrentItem.CompareTo(reader2.CurrentItem) < 0;
                        currentReader = reader1LessThanReader2 ? reader1 : reader2;
                        opposingReader = reader1LessThanReader2 ? reader2 : reader1;
                        currentReader.CopyCurrentItemToWriter(writer);
                    }
                    while (!currentReader.IsEndOfRun);
                    opposingReader.CopyRunItemsToWriter(writer);
                    runCount++;
                }

                // Leftover runs are copied as they are and still counted, e.g. three runs in file1
                // and two in file2 give a count of 3, so another pass follows.
                while (reader1.HasCurrentItem)
                {
                    reader1.CopyRunItemsToWriter(writer);
                    runCount++;
                }
                reader1.Close();

                while (reader2.HasCurrentItem)
                {
                    reader2.CopyRunItemsToWriter(writer);
                    runCount++;
                }
                reader2.Close();
                writer.Close();
            }
            while (runCount > 1);

            file1Info.Delete();
            file2Info.Delete();
        }

        #region 2-Way マージソート関連のクラス

        /// <summary>
        /// Reads one row ahead and keeps the row before it, so a run ends where the next row is
        /// lower than the one just written.
        /// </summary>
        private class RecordRowReader
        {
            private TextReader reader;
            private ListupRecordRow lastItem;
            private ListupRecordRow currentItem;
            private List<RecordColumnType> recordColumnTypeList;

            public RecordRowReader(TextReader reader, List<RecordColumnType> recordColumnTypeList)
            {
                this.reader = reader;
                this.recordColumnTypeList = recordColumnTypeList;
                // Reads the first row at once so that HasCurrentItem and CurrentItem are valid
                // right after construction.
                readNextItem();
            }

            public ListupRecordRow CurrentItem
            {
                get
                {
                    return this.currentItem;
                }
            }

            public bool HasCurrentItem
            {
                get
                {
                    return this.currentItem != null;
                }
            }

            private void readNextItem()
            {
                this.lastItem = this.currentItem;
                var recordText = this.reader.ReadLine();
                this.currentItem = recordText == null ? null : new ListupRecordRow(recordText, this.recordColumnTypeList);
            }

            public void Close()
            {
                this.reader.Close();
            }

            public bool IsEndOfRun
            {
                get
                {
                    // Equal rows stay in the same run; this is checked only after at least one row
                    // has been copied, because a null lastItem would make CompareTo throw.
                    return !HasCurrentItem || this.currentItem.CompareTo(this.lastItem) < 0;
                }
            }

            public void CopyCurrentItemToWriter(TextWriter writer)
            {
                writer.WriteLine(string.Join("\t", this.currentItem.SplittedRowTextArray));
                this.readNextItem();
            }

            /// <summary>
            /// Always copies at least one row, so callers must check HasCurrentItem before calling
            /// it.
            /// </summary>
            public void CopyRunItemsToWriter(TextWriter writer)
            {
                do
                {
                    this.CopyCurrentItemToWriter(writer);
                } while (!this.IsEndOfRun);
            }
        }
        #endregion
    }
}
