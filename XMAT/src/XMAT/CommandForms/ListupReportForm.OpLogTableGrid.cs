/*
 * Turns one table-grid control, described by an XML column element and a shared value-field
 * enumerator, into text lines of an exported report. writeTableGridControlContent builds header
 * labels and right-alignment flags from the header row. It then reads each cell's value from
 * valueFieldsEnumerator, advancing it in step with the cells. Finally it writes the grid either as
 * separated values or as a styled table via CommandProcessor.AppendTableStyleOpLogText.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using XMAT.CommandProcessors;

using System.Runtime.CompilerServices;
using System.Linq;
using System.Xml;
using System.Xml.Xsl;
using System.Windows.Forms.Integration;
using System.Printing;

namespace XMAT.CommandForms
{
    /// <summary>
    /// ListupCommandProcessorの処理によって生成されたレポートをグリッド形式でまとめて
    /// 表示する。
    /// </summary>
    public partial class ListupReportForm : Form, IFormSettingsStorable
    {
        #region ExportedTextReportファイルのマルチフォーマット出力関係
        private partial class OpLogTextReportExporter : ListupReportForm.TextReportExporter
        {
            private void writeTableGridControlContent(XmlElement columnElement, string label, bool visible)
            {
                XmlElement headerRowElement = (XmlElement)columnElement.FirstChild;
                // A non-empty short name on the header row means every row gets an extra leading
                // column holding its own short name, so both lists gain one entry here and in each
                // row.
                bool hasShortHeader = headerRowElement.GetAttribute("shortNameLabelText").Length > 0;
                List<string> headerStringList = new List<string>();
                List<bool> isRightAlignedList = new List<bool>();

                if (hasShortHeader)
                {
                    headerStringList.Add(columnElement.GetAttribute("topLeftHeaderCellShortNameLabelText"));
                    isRightAlignedList.Add(true);
                }
                foreach (XmlElement headerCellElement in headerRowElement)
                {
                    // Key columns are marked with a leading "*", so a key column labelled "ID"
                    // becomes "*ID".
                    headerStringList.Add(string.Format("{0}{1}",
                        headerCellElement.GetAttribute("isKeyColumn") == "true" ? "*" : string.Empty,
                        headerCellElement.GetAttribute("shortNameLabelText")));
                    // Only integer-valued columns are right-aligned; this list stays index-aligned
                    // with headerStringList.
                    isRightAlignedList.Add(
                        ListupCommandFormProcessor.GetRecordColumnValueType(
                            headerCellElement.GetAttribute("controlType")) == RecordColumnValueType.IntValue);
                }
                List<List<string>> cellStringListList = new List<List<string>>();   // Row Area
                foreach (XmlElement rowElement in columnElement.ChildNodes)
                {
                    System.Collections.Generic.List<string> cells = new List<string>();
                    if (hasShortHeader)//ShortHeaderがある場合は[xx]の形でShortHeaderを出力
                    {
                        cells.Add(string.Format("[{0}]", rowElement.GetAttribute("shortNameLabelText")));
                    }
                    bool hasValueInRow = false;
                    foreach (XmlElement cellElement in rowElement)
                    {
                        // Each cell consumes a flag field, an optional raw field and a display
                        // field; e.g. "T","12" yields "12", while "F","12" yields an empty cell.
                        bool hasValue = valueFieldsEnumerator.Current == "T";
                        valueFieldsEnumerator.MoveNext();
                        hasValueInRow |= hasValue;
                        if (HasRawField(cellElement))
                        {
                            valueFieldsEnumerator.MoveNext();
                        }
                        cells.Add(hasValue ? valueFieldsEnumerator.Current : string.Empty);
                        valueFieldsEnumerator.MoveNext();
                    }
                    // Rows whose cells all have the flag unset are dropped from the output.
                    if (hasValueInRow)
                    {
                        cellStringListList.Add(cells);
                    }
                }
                // The return comes after the reading loop so the enumerator is advanced past this
                // grid's fields even when the grid is hidden, keeping later controls aligned with
                // their values.
                if (visible == false)
                {
                    return;
                }
                writeNestedLine("[" + label + "]");
                if (gridIsSepratedValues)
                {
                    writeNestedLine(headerStringList.ToArray());
                    cellStringListList.ForEach(s => writeNestedLine(s.ToArray()));
                }
                else
                {
                    List<string> styleText = new List<string>();
                    // The styled path takes the alignment flags, which the separated-values path
                    // ignores.
                    CommandProcessor.AppendTableStyleOpLogText(ref styleText, string.Empty, isRightAlignedList, headerStringList, cellStringListList);
                    styleText.ForEach(outputString => writeNestedLine(outputString));
                }
            }
        }
        #endregion
    }
}
