/*
 * Implements a button that runs its definition's child nodes through DoProcess on the UI thread,
 * against its own value element. It first reports itself to ReflectControlValueChanged, so on an
 * AssignCommandForm a key-class button resets the form to notReadYet.
 */
using System;
using System.Windows.Forms;
using System.Xml;

using XMAT.CommandProcessors;

namespace XMAT.CommandForms
{
    /// <summary>
    /// 入力画面・文字列入力画面を操作するボタンクラス
    /// </summary>
    class InputButtonControl : ButtonControl, IControl
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="controlNode">コマンドの制御定義要素に含まれる"control"ノード</param>
        public InputButtonControl(XmlNode controlNode, XmlNode valueNode, XmlElement dynamicLimitationElement)
            : base(controlNode, valueNode)
        {
        }

        /// <summary>
        /// この入力画面・文字列入力画面ボタンの制御定義Nodeの子ノードをDoProcessメソッドへ渡して処理を実行させる。
        /// </summary>
        protected override void ButtonControl_Click(object sender, EventArgs e)
        {
            CommandForm.ReflectControlValueChanged(this);

            CommandForm.DoProcess(controlElement.ChildNodes, valueElement);
        }
    }
}
