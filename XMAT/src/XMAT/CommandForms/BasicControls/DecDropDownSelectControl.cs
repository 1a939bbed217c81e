/*
 * Lets the user pick an integer from a drop-down that lists every value between the evaluator's
 * dynamic-limitation minimum and maximum. The constructor chooses the evaluator from the control
 * element's name, rejects ranges wider than MaxDefferenceCount, fills the list through the virtual
 * RefreshComboBoxItems, and wraps the combo box in a bordered panel inside a LabeledPanel. A
 * selection change reaches DoOnChangeProcess, which first copies the combo box text into the bound
 * value element and then runs the base processing. Setting min or max re-checks the width of the
 * range, rebuilds the list and marks the status Changed.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using XMAT.CommandProcessors;
using Util;

namespace XMAT.CommandForms.BasicControls
{
    /// <summary>
    /// 10 進数選択ドロップダウンを使用する基本コントロールです。数値をドロップダウン リストから選択させます。
    /// <para>0 埋めオプションが有効な場合は、ドロップダウン リストの文字列を最大値の桁数まで 0 で埋めます。</para>
    /// </summary>
    /// <para>本コントロールは、内部に使用するコントロールとして XDropDownComboBox クラスのインスタンスを持ちます。<br></br>
    /// 要素ツリー中の位置によって、本コントロールが <b>basic control</b> (制御要素または制限要素を兄弟要素として持つ) であることが規定されています。</para>
    /// <list type="bullet">
    /// <item type="Class" value="dec, subnetMask, ipV6SubnetMask" />
    /// </list>
    /// <seealso cref="BasicControl" />
    internal class DecDropDownSelectControl : BasicControl
    {
        /// <summary>
        /// パネル
        /// EditingControlをいれます
        /// </summary>
        LabeledPanel panel;

        /// <summary>
        /// コンボボックス
        /// DecDropDownSelectControl中で用いられ、10進数のリストを持ちます
        /// </summary>
        protected XDropDownComboBox comboBox;

        /// <summary>
        /// Evaluator
        /// </summary>
        protected readonly IntEvaluator intEvaluator;

        /// <summary>
        /// 最大数は100です
        /// </summary>
        protected virtual int MaxDefferenceCount { get { return 100; } }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="controlElement">制御要素</param>
        /// <param name="valueElement">値要素</param>
        /// <param name="dynamicLimitationElement">動的制限要素</param>
        public DecDropDownSelectControl(XmlElement controlElement,
                                XmlElement valueElement,
                                XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
            // サブネットマスク、10進かを取得
            switch (controlElement.Name)
            {
                // The element name chooses the evaluator subtype. Any name other than these three
                // throws, so the control exists only for dec, subnetMask and ipV6SubnetMask
                // elements.
                case "dec": intEvaluator = new DecEvaluator(controlElement, valueElement, dynamicLimitationElement); break;
                case "subnetMask": intEvaluator = new SubnetMaskEvaluator(controlElement, valueElement, dynamicLimitationElement); break;
                case "ipV6SubnetMask": intEvaluator = new IpV6SubnetMaskEvaluator(controlElement, valueElement, dynamicLimitationElement); break;
                default: throw new ControlException(controlElement, "?");
            }

            // Assigning Evaluator makes the base class validate and track status with the same
            // object that intEvaluator refers to.
            Evaluator = intEvaluator;

            // The limit is virtual: 100 here and 129 in the IPv6 subclass. For example, min 0 and
            // max 100 gives a difference of 100, which is accepted and yields 101 items, while max
            // 101 is rejected.
            if (intEvaluator.GetMaxValue(SourceElementType.DynamicLimitation) - intEvaluator.GetMinValue(SourceElementType.DynamicLimitation) > MaxDefferenceCount)
            {
                throw new ControlException(controlElement, Properties.Resources.DecDropDownOutOfRange);
            }

            // XComboBoxのインスタンスを作り、Evaluatorから入力可能な値のリストを取得し、
            // リストボックスに入力可能値の文字列化結果を表示する値リストを作る。
            comboBox = new XDropDownComboBox();

            // Because the method is virtual, a subclass override runs here before the subclass
            // constructor body. An override can therefore rely only on intEvaluator and comboBox,
            // which are already set.
            RefreshComboBoxItems();

            
            // 枠線付きComboBoxを収容するパネル
            panel = new LabeledPanel();
            // The bordered combo box sits inside the labeled panel, and the panel is what
            // OuterControl exposes to the form.
            panel.Controls.Add(new ComboBoxBorderPanel(comboBox));
            
            // イベントハンドラを追加する
            comboBox.SelectedIndexChanged += new EventHandler(EditingControl_ValueChanged);
            // These handlers route key, focus and validation events to the shared BasicControl
            // handlers, as the text-box controls also do.
            comboBox.PreviewKeyDown += new PreviewKeyDownEventHandler(EditingControl_PreviewKeyDown);
            comboBox.Validating += new System.ComponentModel.CancelEventHandler(EditingControl_Validating);
            comboBox.KeyDown += new KeyEventHandler(EditingControl_KeyDown);
            comboBox.GotFocus += new System.EventHandler(EditingControl_GotFocus);
            comboBox.Leave += new System.EventHandler(EditingControl_Leave);
        }

        /// <summary>
        /// コンボボックスの先頭の値でクリアします。
        /// </summary>
        public override void Clear()
        {
            // Item 0 is the minimum here and the maximum in the descending IPv6 subclass. The list
            // always has at least one entry, because the loop includes both ends of the range.
            Clear(comboBox.Items[0].ToString());
        }

        /// <summary>
        /// コントロールが変更された場合にコントロールの値を更新します。
        /// </summary>
        /// <returns>評価結果</returns>
        public override ProcessResult DoOnChangeProcess()
        {
            // 値をバインドされている要素に適用し
            UpdateValueFromEditingControl();

            // ひきつづき基底クラスのDoOnChangeProcess
            return base.DoOnChangeProcess();
        }

        /// <summary>
        /// コンボボックスに表示用文字列を設定します。
        /// </summary>
        protected virtual void RefreshComboBoxItems()
        {
            // Plain "D" applies no padding, so 7 becomes "7".
            string format = "D";

            // The "as" cast yields null for the subnet-mask evaluators, so zero padding can only
            // apply to a DecEvaluator.
            DecEvaluator decEvaluator = intEvaluator as DecEvaluator;
            if (decEvaluator != null && decEvaluator.ZeroPadding)
            {
                // The digit count for the maximum is appended to the format. With a width of 3,
                // for example, i.ToString("D3") turns 7 into "007".
                format = "D" + ZeroPaddingValueConverter.GetPaddingDigitFromMaxValue( intEvaluator.GetMaxValue(SourceElementType.DynamicLimitation) );
            }

            // A Graphics object for the combo box is needed to measure item text in its font. The
            // using block disposes it afterwards.
            using (Graphics graphics = comboBox.CreateGraphics())
            {
                // This holds the widest measured item so far. The combo box width is then fitted
                // to that widest item.
                float maxWidth = 0;

                // Clearing first lets SetAttribute call this method again without appending
                // duplicate items.
                comboBox.Items.Clear();
                // ConboBox項目を、"小さい数→大きい数"の順に作っていく
                for (long i = intEvaluator.GetMinValue(SourceElementType.DynamicLimitation);
                     i <= intEvaluator.GetMaxValue(SourceElementType.DynamicLimitation); i++)
                {
                    // Items are added in ascending order, so item 0 is the minimum.
                    comboBox.Items.Add(i.ToString(format));
                    maxWidth = Math.Max(maxWidth, graphics.MeasureString(i.ToString(), comboBox.Font).Width);
                }

                // The width is rounded up and the drop-down button width is added. A widest item
                // of 17.3 px, for example, gives 18 plus the button width.
                comboBox.Width = (int)Math.Ceiling(maxWidth) + WindowsAPI.ComboBoxDropDownButtonWidth;
            }


            // 初回モードに入る準備
            comboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// 内部コントロールに現在入力されている値を返します。
        /// </summary>
        protected override string GetCurrentControlValue()
        {
            // 入力値を返す
            return comboBox.Text;
        }

        /// <summary>
        /// 内部コントロールに値を設定する
        /// </summary>
        /// <param name="value">値要素に設定する値</param>
        override protected void SetEditingControlValue(string value)
        {
            // Setting Text selects the matching list entry when the value is one of the formatted
            // items.
            comboBox.Text = value;
        }

        /// <summary>
        /// コントロールを取得します。
        /// </summary>        
        override public Control OuterControl
        {
            // The form places the labeled panel, not the bare combo box.
            get { return panel; }
        }

        /// <summary>
        /// コントロールの初期化メソッドです。 
        /// </summary>
        public override void Initialize()
        {
            // 値がデフォルトで有効な値の場合のみ、
            // 基底クラスの初期化を行う
            if (intEvaluator.HasDefaultValue)
            {
                // When the value element has a default, the normal base initialization runs.
                // Otherwise the first list item is stored through SetValue, and the base
                // DoOnChangeProcess is called directly, skipping this class's extra
                // UpdateValueFromEditingControl step.
                base.Initialize();
            }
            // 値がデフォルトで無効な値の場合、リストで先頭の値を設定する
            else
            {
                // 値要素にリストで先頭の値を設定
                SetValue(comboBox.Items[0].ToString());

                // 基底クラスのDoOnChangeProcess()を呼ぶ
                base.DoOnChangeProcess();
            }
        }

        /// <summary>
        /// コントロールのラベル文字列
        /// </summary>
        public override string LabelText
        {
            get
            {
                // The label text lives in the panel, so reading and writing both go through it.
                return panel.GetLabelText();
            }

            set
            {
                // パネルのテキスト設定
                panel.SetLabelText(value);
            }
        }

        /// <summary>
        /// コントロールに属性を設定します。
        /// 下記の属性を設定可能です。<br></br>
        /// ●min：入力可能値の下限値<br></br>
        /// ●max：入力可能値の上限値<br></br>
        /// 
        /// </summary>
        /// <param name="name">属性名</param>
        /// <param name="value">属性値</param>
        public override ValidateResult SetAttribute(string name, string value)
        {
            // 基底クラスのバリデーションが成功で無い場合はそのバリデーションの結果を返す。
            ValidateResult results = base.SetAttribute(name, value);
            // A base error is returned unchanged, and the evaluator is left untouched.
            if (results.IsError)
            {
                return results;
            }

            switch (name)
            {
                case "min":
                // Both bounds follow the same path, because either one changes the set of
                // selectable values.
                case "max":
                    // 属性をEvaluatorに反映させる
                    results = intEvaluator.SetAttribute(name, value);

                    // The list is rebuilt only when the evaluator accepted the new bound.
                    if (!results.IsError)
                    {
                        // This is the same width limit that the constructor enforces, applied to
                        // the updated bounds.
                        if (intEvaluator.GetMaxValue(SourceElementType.DynamicLimitation) - intEvaluator.GetMinValue(SourceElementType.DynamicLimitation) > MaxDefferenceCount)
                        {
                            // A new error result with the InvalidValue resource message is
                            // returned in place of the evaluator's result.
                            return new ValidateResult(Properties.Resources.InvalidValue);
                        }

                        // Evaluatorの状況を元にエディッティングコントロールのプロパティを変更する
                        ApplyEditingControlProperties();

                        // 属性に変更があったため変更された現表示がDropDownComboboxの入力状態で表示されるようにしておく
                        RefreshComboBoxItems();
                        // Rebuilding the list resets the selection to item 0. Changed status makes
                        // later processing treat the value as modified.
                        Evaluator.Status = ControlStatus.Changed;
                    }// results.IsError
                    break;

                default:
                    // 何もしない
                    break;
            }

            // This is either the base result or the evaluator's result for min and max.
            return results;
        }

        /// <summary>
        /// コントロールの Enabled プロパティを設定します。
        /// </summary>        
        /// <param name="value">Enabled プロパティ値</param>
        public override void SetEnabled(bool value)
        {
            // The inner combo box is enabled or disabled before the base class applies its own
            // handling.
            comboBox.Enabled = value;
            base.SetEnabled(value);
        }


        /// <summary>
        /// コントロールの外見を変更します
        /// </summary>
        public override void SetStyle()
        {
            // The inner combo box takes the computed back color, and the panel label takes the
            // label fore color.
            comboBox.BackColor = EditingControlBackColor;
            panel.SetLabelColor(LabelForeColor);
        }

        /// <summary>
        /// この入力コントロールの、EditingControlが自前で持つデフォルトの BackColor プロパティを取得します
        /// </summary>
        protected override Color EditingControlDefaultBackColor
        {
            get
            {
                // This is the colour treated as the combo box's own default back colour.
                return SystemColors.Window;
            }
        }

        protected override void ShowEditingControlOnlyCore()
        {
            // Hiding the label leaves only the combo box visible in the panel.
            panel.HideLabel();
        }
    }
}
