/*
 * Serves as the base for controls that edit a value in a single XTextBox inside a LabeledPanel.
 * The constructor builds the panel and calls the virtual CreateControlsIntoPanel, which creates
 * the text box and wires its events to the shared BasicControl handlers, so every text change
 * flows into change processing. Subclasses then set Evaluator, ValidChars and MaxLength, usually
 * from ApplyEditingControlProperties. Up and Down keys step the value through the evaluator, Enter
 * keeps invalid text selected, and Initialize sizes the box from the evaluator's MaxDisplayLength.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;

namespace XMAT.CommandForms.BasicControls
{
    /// <summary>
    /// テキストボックスで値を入力するコントロールの基底クラスです。内部にテキストボックスを持ちます。
    /// </summary>
    /// <remarks>
    /// <para>本コントロールは、 内部に使用するコントロールとして XTextBox クラスのインスタンスを持ちます。
    /// 要素ツリー中の位置によって、 本コントロールが basic control (制御要素または制限要素を兄弟要素として持つ) であることが規定されています。</para>
    /// <list type="bullet">
    /// <item type="Class" value="dec, hex, fpc, lgrt, lens" />
    /// </list>
    /// </remarks>
    /// <seealso cref="BasicControl"/>
    internal abstract class FtbInputControl : BasicControl
    {
        /// <summary>テキストボックスです。</summary>
        protected XTextBox TextBox { get; private set; }

        /// <summary>
        /// The panel holds the label and the text box and is what OuterControl returns.
        /// </summary>
        private LabeledPanel panel;

        /// <summary>入力可能文字です。</summary>
        protected virtual string ValidChars
        {
            // This forwards to TextBox, so it can only be used after CreateControlsIntoPanel has
            // run.
            get { return TextBox.ValidChars; }
            set { TextBox.ValidChars = value; }
        }

        #region コンストラクタ
        /// <summary>
        /// コンストラクタです。引数を Control クラスのコンストラクタに渡し、内部コントロールを作成します。
        /// </summary>
        /// <param name="controlElement">制御要素</param>
        /// <param name="valueElement">値要素</param>
        /// <param name="dynamicLimitationElement">動的制限要素</param>
        public FtbInputControl(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
            // 内部部品をつくる
            panel = new LabeledPanel();
            // This runs inside the base constructor, so TextBox already exists when a subclass
            // constructor body sets ValidChars or CharacterCasing.
            panel.Controls.Add(CreateControlsIntoPanel());
        }

        /// <summary>
        /// TextBox has a private setter, so an override must call this base method for TextBox to
        /// be assigned at all.
        /// </summary>
        protected virtual Control CreateControlsIntoPanel()
        {
            TextBox = new XTextBox();
            
            // イベントハンドラを追加する
            TextBox.GotFocus += new EventHandler(EditingControl_GotFocus);
            // Every edit, typed or set in code, raises TextChanged and reaches the value-changed
            // handler.
            TextBox.TextChanged += new EventHandler(EditingControl_ValueChanged);
            TextBox.PreviewKeyDown += new PreviewKeyDownEventHandler(EditingControl_PreviewKeyDown);
            // The local handler handles the arrow keys and then calls EditingControl_KeyDown
            // itself.
            TextBox.KeyDown += new KeyEventHandler(TextBox_KeyDown);
            TextBox.KeyPress += new KeyPressEventHandler(TextBox_KeyPress);
            TextBox.Validating += new System.ComponentModel.CancelEventHandler(EditingControl_Validating);
            TextBox.Leave += new EventHandler(EditingControl_Leave);

            return TextBox;
        }

        protected virtual void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyData)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Control | Keys.Up:
                case Keys.Control | Keys.Down:
                    // A read-only box, which is how SetEnabled(false) disables it, leaves the
                    // arrow keys unhandled.
                    if (!TextBox.ReadOnly)
                    {
                        // The evaluator computes the stepped value from the current text and the
                        // key combination. A null result leaves the text as it is.
                        string upDownControlValue = Evaluator.GetUpDownControlValue(TextBox.Text, e.KeyData);
                        if (upDownControlValue != null)
                        {
                            SetEditingControlValue(upDownControlValue);
                            TextBox.SelectAll();
                        }
                        // The key counts as consumed even when no step was possible.
                        e.Handled = true;
                    }
                    break;
            }
            // The shared handler runs for every key, including the arrows handled above.
            EditingControl_KeyDown(sender, e);

            // This is checked after the shared handler, so the error state reflects the
            // just-pressed Enter.
            if (e.KeyData == Keys.Enter && Evaluator.IsError)
            {
                // 有効な値が入力されるまで、入力された内容を破棄しないように、TextBoxを反転選択する
                TextBox.SelectAll();
            }
        }

        protected void TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Handling Enter when the value is valid suppresses the text box's beep. When the
            // value is invalid the key is left unhandled.
            if (e.KeyChar == '\r' && !Evaluator.IsError)
            {
                // ビープ音をならさない
                e.Handled = true;
            }
        }

        #endregion コンストラクタ

        /// <summary>
        /// 初期化します
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // The width is adjusted after base initialization, so it uses the evaluator's final
            // MaxDisplayLength.
            adjustWidth();
        }

        /// <summary>
        /// テキストボックスの幅を調整する
        /// </summary>
        private void adjustWidth()
        {
            int maxDisplayLength = Evaluator.MaxDisplayLength;
            // A negative MaxDisplayLength means the default width is kept.
            if (maxDisplayLength < 0)
            {
                return;
            }

            StringBuilder sb = new StringBuilder();
            // A wide sample character is repeated once per display position. With MaxDisplayLength
            // 4 and IME disabled, for example, "WWWW" is measured.
            string character = (TextBox.ImeMode == ImeMode.Disable) ? "W" : "一";
            for (int i = 0; i < maxDisplayLength; i++)
            {
                sb.Append(character);
            }

            // 文字列描画をするためのインスタンス
            using (Graphics graphics = TextBox.CreateGraphics())
            {
                // コントロールのサイズを設定
                // 少々マージンを付けておく
                SizeF size = graphics.MeasureString(sb.ToString(), TextBox.Font);
                // A 5-pixel margin is added to the measured width.
                TextBox.Width = (int)size.Width + 5;
            }

        }

        /// <summary>
        /// 空文字列でクリアします。
        /// </summary>
        public override void Clear()
        {
            // Clearing empties the text box.
            Clear(string.Empty);
        }

        #region コントロールバインド

        /// <summary>
        /// コントロールの外見を設定します
        /// </summary>
        public override void SetStyle()
        {
            // The back color goes to the text box and the label color to the panel.
            TextBox.BackColor = EditingControlBackColor;
            panel.SetLabelColor(LabelForeColor);
        }

        /// <summary>
        /// コントロールを取得します。
        /// </summary>        
        public override Control OuterControl
        {
            // The form places the labeled panel, not the bare text box.
            get { return panel; }
        }

        /// <summary>
        /// 内部コントロールに現在入力されている値を返す
        /// </summary>        
        /// <returns>入力値</returns>
        protected override string GetCurrentControlValue()
        {
            // 入力値を返す
            return TextBox.Text;
        }

        protected int MaxLength
        {
            // This forwards directly to the text box's maximum input length.
            get { return TextBox.MaxLength; }
            set { TextBox.MaxLength = value; }
        }

        /// <summary>
        /// 内部コントロールに値を設定する
        /// </summary>
        /// <param name="value">値要素に設定する値</param>
        protected override void SetEditingControlValue(string value)
        {
            // Setting Text raises TextChanged, which starts change processing.
            TextBox.Text = value;
        }

        #endregion コントロールバインド

        #region 属性
        /// <summary>
        /// コントロールのラベル文字列
        /// </summary>
        public override string LabelText
        {
            get
            {
                return panel.GetLabelText();
            }

            set
            {
                // パネルのテキスト設定
                panel.SetLabelText(value);
            }
        }

        /// <summary>
        /// コントロールの Enabled プロパティを設定します。
        /// </summary>        
        /// <param name="value">Enabled プロパティ値</param>
        public override void SetEnabled(bool value)
        {
            // Disabling makes the box read-only and removes it from the tab order instead of
            // setting Enabled.
            TextBox.ReadOnly = !value;
            TextBox.TabStop = value;

            base.SetEnabled(value);
        }
        #endregion 属性

        /// <summary>
        /// この入力コントロールの、EditingControlが自前で持つデフォルトの BackColor プロパティを取得します
        /// </summary>
        protected override Color EditingControlDefaultBackColor
        {
            get
            {
                // This is the colour treated as the text box's own default back colour.
                return SystemColors.Window;
            }
        }

        protected override void ShowEditingControlOnlyCore()
        {
            // Hiding the label leaves only the text box visible in the panel.
            panel.HideLabel();
        }
    }

}
