using System;
using System.Xml;
using XMAT.CommandProcessors;
using XMAT.Properties;
using System.Windows.Forms;
using System.Drawing;

namespace XMAT.CommandForms.BasicControls
{
    /// <summary>
    /// 時分秒入力のためのコントロールです。内部に DateTimePicker を持ちます。
    /// 時:分:秒を保持するために使用します。
    /// <example>
    /// <code>
    /// <![CDATA[
    /// <time hour="23" minute="59" second="00">
    /// ]]>
    /// </code>
    /// </example>
    /// </summary>
    /// <remarks>
    /// <list type="bullet">
    /// <item type="XmlElement" value="control.xml">
    /// <example>
    /// 要素<br></br>
    /// 時分秒入力のためのコントロールの定義です。内部に DateTimePicker というコントロールを持ちます。
    /// 下記の例は、 時分秒入力のためのコントロールの定義を含む画面定義の記述例です。<br></br>
    /// ~~~~~~~~~~~~~~~~~~~~~~~{.html}<br></br>
    /// <command name="event hoge">
    /// ～～～～～～<br></br>
    /// <time hour="23" minute="59" second="00" />
    /// ～～～～～～<br></br>
    /// </command>
    /// ~~~~~~~~~~~~~~~~~~~~~~~<br></br><br></br>
    /// 下記の画像は、 時分秒入力のためのコントロールが使用されている画面イメージです。<br></br>
    /// <img src="../../docs/xreference/Image/TimeInput.png" />
    /// </example>
    /// </item>
    /// </list>
    /// </remarks>
    /// <seealso cref="DateTimeInputControl" />
    internal class TimeInputControl : DateTimeInputControl
    {
        /// <summary>
        /// 時間入力Evaluator
        /// </summary>
        private TimeEvaluator timeEvaluator;

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="controlElement">制御要素</param>
        /// <param name="valueElement">値要素</param>
        /// <param name="dynamicLimitationElement">動的制限要素</param>
        public TimeInputControl(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
            // Evaluatorを置き換えます
            timeEvaluator = new TimeEvaluator(controlElement, valueElement, valueElement);
            // The time evaluator replaces the base one so validation and formatting follow the
            // hour, minute and second rules.
            Evaluator = timeEvaluator;

            // Hour, minute and second come from the control attributes, so the evaluator must
            // exist before the picker value is set.
            dateTimePicker.Value = timeEvaluator.DateTime;
            dateTimePicker.Format = DateTimePickerFormat.Custom;
            dateTimePicker.CustomFormat = timeEvaluator.DateTimeFormat;
            // A time has no calendar to drop down, so spin buttons are always used.
            dateTimePicker.ShowUpDown = true;  // 常にUpDownを装着する

            // 文字列描画するためのインスタンス
            using (Graphics graphics = dateTimePicker.CreateGraphics())
            {
                // コントロールのサイズを計算値でセット
                dateTimePicker.Width = (int)graphics.MeasureString(dateTimePicker.Text, dateTimePicker.Font).Width + 20;
            }
        }

        /// <summary>
        /// 初期化します
        /// </summary>
        public override void Initialize()
        {
            // An omitted value element is filled with the evaluator's default time after base
            // initialisation.
            base.Initialize();

            // 値要素が省略されている場合はデフォルト値を入れる
            ValueElement.InnerText = timeEvaluator.GetDisplayValue();
        }

        /// <summary>
        /// クリアします
        /// </summary>
        public override void Clear()
        {
            // Clearing restores the default time, since the picker cannot hold an empty value.
            Clear(timeEvaluator.GetDisplayValue());
        }

        /// <summary>
        /// 内部コントロールに現在入力されている値を返します。
        /// </summary>        
        /// <returns>
        /// 現在の内部コントロールの入力値
        /// </returns>
        protected override string GetCurrentControlValue()
        {
            // 入力値を返す
            return dateTimePicker.Value.ToString(timeEvaluator.DateTimeFormat);
        }

        /// <summary>
        /// コントロールに属性を設定します。
        /// 下記の属性を設定可能です。<br></br>
        /// ●hour：基本値の時<br></br>
        /// ●minute：基本値の分<br></br>
        /// ●second：基本値の秒<br></br>
        /// </summary>
        /// <param name="name">属性名</param>
        /// <param name="value">属性値</param>
        /// <returns></returns>
        public override ValidateResult SetAttribute(string name, string value)
        {
            // 属性読込
            ValidateResult results = base.SetAttribute(name, value);
            // On a base validation error the picker and status are left untouched.
            if (results.IsError)
            {
                return results;
            }

            // 属性で変更があった場合にdateTimePickerに反映しValue更新で状態Changedとする
            if (name == "hour" || name == "minute" || name == "second")
            {
                // Only hour, minute or second attributes update the picker from the evaluator.
                dateTimePicker.Value = timeEvaluator.DateTime;
                // Changed status forces the new time to be revalidated and written back.
                this.Evaluator.Status = ControlStatus.Changed;
            }

            return results;
        }

        /// <summary>
        /// コントロールの Enabled プロパティを設定します。
        /// </summary>        
        /// <param name="value">Enabled プロパティ値</param>
        public override void SetEnabled(bool value)
        {
            this.dateTimePicker.Enabled = value;

            base.SetEnabled(value);
        }

    }
}
