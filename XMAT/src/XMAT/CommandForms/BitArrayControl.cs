/*
 * Shows a group of bit values as one titled panel: a header label with a grid below it
 * (BitArrayControlDGV) that has one column per bit and two rows. The constructor pairs each "bit"
 * child of the control element with the child of the value element at the same position and wraps
 * each pair in a CheckBoxEvaluator. It then gives the whole list to the grid, so grid column i and
 * evaluator i refer to the same bit, and every lookup below depends on that. Bit values and bit
 * attributes change through DoSetNodeValue and SetDescendantAttribute. Each finds the matching
 * column, writes through the grid or the evaluator, and then restyles that column's two cells.
 * Whole-control "visible" and "enabled" are applied to the panel and also stored on the value
 * element.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using XMAT.CommandProcessors;
using XMAT.Properties;

namespace XMAT.CommandForms
{
    /// <summary>
    /// ビットコントロールを表現するコントロールを表現するためのクラス
    /// IControlインタフェースを実装する
    /// </summary>
    internal class BitArrayControl : XContainerPanel, IControl
    {
        private readonly XmlElement controlElement;
        private readonly XmlElement valueElement;
        private readonly XHeaderLabel titleLabel;
        private readonly BitArrayControlDGV dgv;
        private readonly CommandForm commandForm;
        /// <summary>
        /// One evaluator per bit, in bit-element order; a list index equals the grid column index
        /// used by every method here.
        /// </summary>
        private readonly List<CheckBoxEvaluator> checkBoxEvaluatorList = new List<CheckBoxEvaluator>();

        /// <summary>
        /// ビットコントロールのインスタンスを生成する
        /// </summary>
        /// <param name="controlElement">制御情報を持ったXML要素</param>
        /// <param name="valueElement">制御状態情報を持ったXML要素</param>
        /// <param name="commandForm">親となるコマンドフォーム</param>
        public BitArrayControl(XmlElement controlElement, XmlElement valueElement, CommandForm commandForm)
        {
            this.controlElement = controlElement;
            this.valueElement = valueElement;
            this.commandForm = commandForm;
            controlClass = CommandProcessor.IsKeyControl(controlElement) ? ControlType.KeyControl : ControlType.NonKeyControl;

            // bit要素ごとに評価クラスを生成する
            XmlNodeList bitNodeList = controlElement.SelectNodes("bit");
            // Value children are matched to bit elements only by position, not by name, so the
            // i-th child of valueElement must belong to the i-th bit element.
            XmlNodeList bitValueNodeList = valueElement.SelectNodes("*");
            for (int i = 0; i < bitNodeList.Count; i++)
            {
                XmlElement bitElement = (XmlElement)bitNodeList[i];
                XmlElement bitValueElement = (XmlElement)bitValueNodeList[i];
                // The same bit value element is passed both as the evaluator's value element and
                // as its dynamic limitation element.
                checkBoxEvaluatorList.Add(new CheckBoxEvaluator(bitElement, bitValueElement, bitValueElement));
            }

            AutoSize = false;
            ResizeRedraw = true;
            // Wrapping is on only when the attribute is exactly "always"; any other text, or no
            // attribute, leaves it off.
            Wrap = controlElement.GetAttribute("wrap") == "always";

            // Enter and Leave on this container keep isFocused, which backs the IsFocused
            // property.
            Enter += (sender, e) => { isFocused = true; };
            Leave += (sender, e) => { isFocused = false; };

            titleLabel = new XHeaderLabel() { BottomMarginFactor = 0d };
            // The title sits at the top-left, inside Padding and its own Margin;
            // GetAssumedControlRectangleDictionary reuses this location and lays out the grid
            // beneath it.
            titleLabel.Location = new Point(Padding.Left + titleLabel.Margin.Left, Padding.Top + titleLabel.Margin.Top);
            Controls.Add(titleLabel);

            // The grid receives the same evaluator list, so evaluator state changed here or in the
            // grid is seen by both.
            dgv = new BitArrayControlDGV(valueElement, checkBoxEvaluatorList);
            Controls.Add(dgv);
        }

        /// <summary>
        /// 表示する列ヘッダを得る
        /// </summary>
        /// <returns></returns>
        public string GetCurrentColumnHeaderText()
        {
            // Without a current cell there is no column to name, so an empty string is returned.
            if (dgv.CurrentCell == null) { return string.Empty; }
            return dgv.CurrentCell.OwningColumn.HeaderText;
        }

        /// <summary>
        /// 親コントロールから呼び出され、制御値属性要素を対象とした値設定を行う
        /// </summary>
        /// <param name="targetNode">値設定を行う制御値属性要素</param>
        /// <param name="newValue">設定する値</param>
        /// <returns>制御値設定の結果（設定対象が無い場合は EXCEPTION を返却）</returns>
        public ProcessResult DoSetNodeValue(XmlNode targetNode, string newValue)
        {
            // Columns are scanned in order, and the target node is compared by reference with each
            // bit's value element; the first match is the only one handled.
            for (int i = 0; i < dgv.Columns.Count; ++i)
            {
                CheckBoxEvaluator evaluator = checkBoxEvaluatorList[i];

                if (targetNode == evaluator.ValueElement)
                {
                    // The grid writes the bit value and runs the related event processing; its
                    // result is passed back unchanged.
                    ProcessResult res = dgv.SetBitValueAndPerformEventProcess(evaluator, newValue);

                    // Rows 0 and 1 of the changed column are both restyled so that both cells
                    // reflect the new state.
                    dgv.SetCellStyle(i, 0, false);
                    dgv.SetCellStyle(i, 1, false);

                    return res;
                }
            }

            // Reached only when no bit's value element is the target node; the result type is
            // EXCEPTION, with the message formatted using the name "select".
            return new ProcessResult(ProcessResultType.EXCEPTION, string.Format(Resources.Process_InvalidAttributeValue, "select"));
        }

        /// <summary>
        /// 各ビットの制御値要素が持つ属性の値を設定する
        /// </summary>
        /// <param name="attribute">設定対象の属性</param>
        /// <param name="newValue">設定する値</param>
        /// <returns>設定の結果</returns>
        public ValidateResult SetDescendantAttribute(XmlAttribute attribute, string newValue)
        {
            // Finds the column whose evaluator owns the attribute's element (reference
            // comparison); only that column is changed.
            foreach (DataGridViewColumn c in dgv.Columns)
            {
                CheckBoxEvaluator evaluator = checkBoxEvaluatorList[c.Index];

                if (evaluator.ValueElement == attribute.OwnerElement)
                {
                    // Every attribute handled here must parse as a boolean ("true" or "false",
                    // case-insensitive); anything else returns a failing result before any value
                    // is written.
                    if (!bool.TryParse(newValue, out bool booleanValue))
                    { return new ValidateResult(string.Format(Resources.Process_InvalidAttributeValue, attribute.Name)); }

                    ValidateResult result = new ValidateResult();
                    switch (attribute.Name)
                    {
                        case "visible":
                            // The new text is applied only when it differs from the stored text.
                            // The column's visibility then follows the parsed value, and layout is
                            // redone only while this control is visible.
                            if (attribute.Value != newValue)
                            {
                                attribute.Value = newValue;
                                c.Visible = booleanValue;
                                if (Visible) { PerformLayout(); }
                            }
                            break;
                        case "enabled":
                            // "enabled" is written to the attribute as given; the column itself is
                            // not changed here, only restyled below.
                            attribute.Value = newValue;
                            break;
                        default:
                            // Every other attribute name is handed to the bit's evaluator, and its
                            // validation result is returned.
                            result = evaluator.SetAttribute(attribute.Name, newValue);
                            break;
                    }

                    dgv.SetCellStyle(c.Index, 0, false);
                    dgv.SetCellStyle(c.Index, 1, false);
                    return result;
                }
            }

            // No bit owns the attribute's element, so an exception is thrown rather than a failing
            // result returned.
            throw new ApplicationException();
        }

        /// <summary>
        /// 現在のセルのビットのヘッダ文字列を得る
        /// </summary>
        /// <returns></returns>
        public string GetCurrentBitHeaderText()
        {
            if (dgv.CurrentCell != null) { return dgv.CurrentCell.OwningColumn.HeaderText; }
            return string.Empty;
        }

        /// <summary>
        /// 子コントロールの配置領域を求める
        /// </summary>
        /// <param name="proposedSize"></param>
        /// <param name="controlPreferredHeightSpecifiedDictionary"></param>
        /// <returns></returns>
        protected override Dictionary<Control, Rectangle> GetAssumedControlRectangleDictionary(Size proposedSize, Dictionary<Control, int> controlPreferredHeightSpecifiedDictionary)
        {
            // The label is measured against the width left after the doubled border, horizontal
            // padding and label margins (for example 300 − 4 − 6 − 6 = 284), with height 0 so the
            // label chooses its own height.
            Rectangle titleRectangle = new Rectangle(titleLabel.Location,
                                                     titleLabel.GetPreferredSize(new Size(proposedSize.Width - BorderDoubleSize.Width - Padding.Horizontal - titleLabel.Margin.Horizontal, 0)));

            Dictionary<Control, Rectangle> rectangleDictionary = new Dictionary<Control, Rectangle>() { { titleLabel, titleRectangle } };
            // The grid goes below the title, offset by the label's bottom margin and the grid's
            // top margin, at the grid's preferred size; proposedSize does not constrain it.
            rectangleDictionary.Add(dgv, new Rectangle(new Point(Padding.Left + dgv.Margin.Left, titleRectangle.Bottom + titleLabel.Margin.Bottom + dgv.Margin.Top),
                                                       dgv.PreferredSize));
            return rectangleDictionary;
        }

        /// <summary>
        /// 制御情報を持ったXML要素にアクセスするためのプロパティ
        /// </summary>
        public XmlElement ControlElement { get { return controlElement; } }

        /// <summary>
        /// 制御状態情報を持ったXML要素にアクセスするためのプロパティ 
        /// </summary>
        public XmlElement ValueElement { get { return valueElement; } }

        /// <summary>
        /// このコントロールが保持する要素（属性名）から、属性値を取得する
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public string GetAttribute(string name) { return valueElement.GetAttribute(name); }

        /// <summary>
        /// このコントロールが保持する要素（属性名）に、属性値を設定する
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        public ValidateResult SetAttribute(string name, string value)
        {
            // Only "visible" and "enabled" are accepted, and both must parse as booleans. The
            // value element's attribute is written only after the control's state has been
            // changed. Any other name returns NoSpecifiedAttribute without writing anything.
            bool booleanValue;
            switch (name)
            {
                case "visible":
                    if (!bool.TryParse(value, out booleanValue))
                    { return new ValidateResult(Resources.InvalidCharacterOrFormat); }
                    Visible = booleanValue;
                    break;
                case "enabled":
                    if (!bool.TryParse(value, out booleanValue))
                    { return new ValidateResult(Resources.InvalidCharacterOrFormat); }
                    SetEnabled(booleanValue);
                    break;
                default:
                    return new ValidateResult(Resources.NoSpecifiedAttribute);
            }
            valueElement.SetAttribute(name, value);
            return new ValidateResult();
        }

        /// <summary>
        /// このコントロールのコントロール分類を得るためのプロパティ
        /// </summary>
        public ControlType ControlClass { get { return controlClass; } }
        private readonly ControlType controlClass;

        /// <summary>
        /// このコントロールがその祖先を構成するコンテナにおいて可視になっているかどうか
        /// </summary>
        public bool IsVisibleToAncestorContainer
        {
            get
            {
                // An invisible control is reported as hidden without looking at any ancestor.
                if (!Visible) { return false; }

                Control p = Parent;

                // The walk tests ancestors from the grandparent up to the topmost control, and the
                // direct parent's own Visible is never tested. For this → A → B → Form, only B and
                // Form are checked. With no parent the result is true.
                while (p != null)
                {
                    if (p.Parent == null) { break; } // 最上位(form)の一つ前でループ終了

                    if (!p.Parent.Visible) { return false; } // 直下の親コンテナの一つ上からrootの一つ前で見て、親が見えなければそこでfalse
                    p = p.Parent;
                }
                return true;
            }
        }

        /// <summary>
        /// このコントロールの有効状態を設定する
        /// </summary>
        /// <param name="value"></param>
        public void SetEnabled(bool value)
        {
            // Disabling also takes the grid out of the tab order. Every cell is then restyled so
            // that it shows the new state. Nothing is written to XML here; SetAttribute does that.
            dgv.IsEnabled = value;
            dgv.TabStop = value;

            for (int row = 0; row < dgv.RowCount; row++)
            {
                for (int column = 0; column < dgv.ColumnCount; column++)
                { dgv.SetCellStyle(column, row, false); }
            }
        }

        /// <summary>
        /// このコントロールが表示するラベル文字列にアクセスするためのプロパティ
        /// </summary>
        public string LabelText
        {
            get { return titleLabel.Text; }
            set
            {
                // The stored title is the value wrapped in brackets ("Mode" becomes "[Mode]"), so
                // the getter returns the bracketed text, which AppendOpLogText also uses.
                titleLabel.Text = string.Format("[{0}]", value);

                foreach (DataGridViewColumn c in dgv.Columns)
                { c.HeaderText = commandForm.GetLabelText(checkBoxEvaluatorList[c.Index].ControlElement); }

                if (Visible) { PerformLayout(); }
            }
        }

        /// <summary>
        /// このコントロールがフォーカスを持つかどうかを調べるためのプロパティ
        /// </summary>
        public bool IsFocused { get { return isFocused; } }
        private bool isFocused;

        /// <summary>
        /// オペレーションログを生成するためのメソッド
        /// ネスト構造を考慮した文字列を ref パラメータ経由で渡された List文字列に追加する
        /// </summary>
        /// <param name="opLogList"></param>
        /// <param name="nestString"></param>
        public void AppendOpLogText(ref List<string> opLogList, string nestString)
        {
            // The log starts with the nest string and the bracketed title, followed by a one-row
            // table that has one left-aligned column for each visible bit.
            opLogList.Add(nestString + LabelText);

            List<string> columnHeaderList = new List<string>();

            // チェックボックスをテーブル形式にして ON / OFF 表示する
            List<bool> isRightAlignedList = new List<bool>();

            List<List<string>> twoDimentionalCellList = new List<List<string>>() { new List<string>() };

            foreach (DataGridViewColumn c in dgv.Columns)
            {
                if (!c.Visible) { continue; }

                columnHeaderList.Add(c.HeaderText);
                isRightAlignedList.Add(false);

                // A bit shows "ON " (padded to three characters like "OFF") when its display value
                // is "1"; any other value shows "OFF".
                twoDimentionalCellList[0].Add(checkBoxEvaluatorList[c.Index].GetDisplayValue() == "1" ? "ON " : "OFF");
            }

            CommandProcessor.AppendTableStyleOpLogText(ref opLogList, nestString, isRightAlignedList, columnHeaderList, twoDimentionalCellList);
        }

        /// <summary>
        /// 自コントロールが持つデータグリッドビュー（子）を初期化するためのメソッド
        /// </summary>
        public void Initialize() { dgv.Initialize(); }

        /// <summary>
        /// 指定した制御値要素に対応するコントロールもしくはセルにフォーカスを移す
        /// </summary>
        /// <param name="valueElement"></param>
        public void FocusControlObject(XmlElement valueElement)
        {
            // If the whole control's value element is requested, the control itself is focused;
            // otherwise a matching bit cell is selected.
            if (ValueElement == valueElement)
            {
                CommandForm.FocusControlObject(this);
                return;
            }

            foreach (DataGridViewColumn c in dgv.Columns)
            {
                if (!c.Visible) { continue; }

                CheckBoxEvaluator evaluator = checkBoxEvaluatorList[c.Index];
                if (evaluator.ValueElement == valueElement)
                {
                    // The selected cell is in row 1 when the bit's display value is "0" and in row
                    // 0 otherwise. Hidden columns are skipped, and if nothing matches, nothing
                    // changes.
                    dgv.CurrentCell = dgv[c.Index, evaluator.GetDisplayValue() == "0" ? 1 : 0];
                    return;
                }
            }
        }

        /// <summary>
        /// エラーのある最初のセルにフォーカスを移す
        /// </summary>
        public void FocusFirstErrorCell()
        {
            foreach (DataGridViewColumn c in dgv.Columns)
            {
                if (!c.Visible) { continue; }

                CheckBoxEvaluator evaluator = checkBoxEvaluatorList[c.Index];

                // The first visible bit with an error gets the same row choice as in
                // FocusControlObject, and the grid receives focus; hidden bits are never focused.
                if (evaluator.IsError)
                {
                    dgv.CurrentCell = dgv[c.Index, evaluator.GetDisplayValue() == "0" ? 1 : 0];
                    dgv.Focus();
                    return;
                }
            }
        }

        /// <summary>
        /// 全ビットの検証処理を行う
        /// </summary>
        /// <returns></returns>
        public ProcessResult DoValidateProcess()
        {return dgv.DoValidateAllBits();}

        /// <summary>
        /// このコントロールではエラーメッセージを設定しない
        /// </summary>
        /// <param name="valueElement"></param>
        /// <param name="message"></param>
        public void SetErrorMessage(XmlElement valueElement, string message) { }
    }
}
