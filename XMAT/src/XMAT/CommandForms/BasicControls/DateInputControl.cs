using System;
using System.Xml;
using XMAT.CommandProcessors;
using XMAT.Properties;
using System.Windows.Forms;
using System.Drawing;

namespace XMAT.CommandForms.BasicControls
{
    /// <summary>
    /// 年月日入力のためのコントロールです。内部に XDateTimePicker を持ちます。
    /// であるコントロールのバック クラス XDateTimePicker のサブクラスであり、 基本年月日を保持するために使用します。
    /// <example>
    /// <code>
    /// <![CDATA[
    /// <date year="2005" upperYear="2010" lowerYear="2000" month="2" day="1" >
    /// ]]>
    /// </code>
    /// </example>
    /// </summary>
    /// <remarks>
    /// <list type="bullet">
    /// <item type="XmlElement" value="control.xml">
    /// <example>
    /// 要素<br></br>
    /// 年月日入力のためのコントロールの定義です。内部に XDateTimePicker というコントロールを持ちます。
    /// であるコントロールのバック クラス XDateTimePicker というコントロールのサブクラスであり、 基本年月日を保持するために使用します。
    /// 下記の例は、 年月日入力のためのコントロールの定義を含む画面定義の記述例です。<br></br>
    /// ~~~~~~~~~~~~~~~~~~~~~~~{.html}<br></br>
    /// <command name="event hoge">
    /// ～～～～～～<br></br>
    /// <date year="2005" upperYear="2010" lowerYear="2000" month="2" day="1" />
    /// ～～～～～～<br></br>
    /// </command>
    /// ~~~~~~~~~~~~~~~~~~~~~~~<br></br><br></br>
    /// 下記の画像は、 年月日入力のためのコントロールが使用されている画面イメージです。<br></br>
    /// <img src="../../docs/xreference/Image/DateInput.png" />
    /// </example>
    /// </item>
    /// </list>
    /// </remarks>
    /// <seealso cref="DateTimeInputControl" />
    internal class DateInputControl : DateTimeInputControl
    {
        /// <summary>
        /// 日付入力Evaluator
        /// </summary>
        private DateEvaluator dateEvaluator;

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="controlElement">制御要素</param>
        /// <param name="valueElement">値要素</param>
        /// <param name="dynamicLimitationElement">動的制限要素</param>
        public DateInputControl(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
            // Evaluatorを置き換えます
            dateEvaluator = new DateEvaluator(controlElement, valueElement, valueElement);
            // The base constructor already set an evaluator; replacing it here makes all later
            // base-class validation and display go through the date rules.
            Evaluator = dateEvaluator;

            // The picker value is taken from the evaluator's year, month and day attributes, so
            // the evaluator must be built before this line.
            dateTimePicker.Value = dateEvaluator.DateTime;
            dateTimePicker.Format = DateTimePickerFormat.Custom;
            // With no day shown, the drop-down calendar would offer a day choice the format hides,
            // so up-down spin buttons are used instead.
            dateTimePicker.ShowUpDown = !dateEvaluator.IsShowDay;  // 日が表示されていない場合には、UpDownを装着する
            // The width below is measured from the picker's text, so the custom format must be set
            // before measuring.
            dateTimePicker.CustomFormat = DateEvaluator.GetDisplayFormat(dateEvaluator.IsShowDay, true);

            // 文字列描画するためのインスタンス
            using (Graphics graphics = dateTimePicker.CreateGraphics())
            {
                // コントロールのサイズを計算値でセット
                dateTimePicker.Width = (int)graphics.MeasureString(dateTimePicker.Text, dateTimePicker.Font).Width + Util.WindowsAPI.ComboBoxDropDownButtonWidth;
            }
        }

        /// <summary>
        /// 初期化します
        /// </summary>
        public override void Initialize()
        {
            // The value element is overwritten after base initialisation, so an omitted value
            // always ends up holding the evaluator's default date text.
            base.Initialize();

            // 値要素が省略されている場合はデフォルト値を入れる
            ValueElement.InnerText = dateEvaluator.GetDisplayValue();
        }

        /// <summary>
        /// クリアします
        /// </summary>
        public override void Clear()
        {
            // Clearing restores the evaluator's default date rather than an empty string, since a
            // date picker cannot show an empty value.
            Clear(dateEvaluator.GetDisplayValue());
        }

        /// <summary>
        /// コントロールにストアードプロパティをバインドします。
        /// また、内部コントロールの属性設定も行います。
        /// </summary>
        public override void ApplyEditingControlProperties()
        {
            // 内部コントロールに入力可能値のレンジをセット
            dateTimePicker.MinDate = dateEvaluator.GetMinDate(SourceElementType.DynamicLimitation);
            // The range comes from the dynamic limitation element, so it is reapplied on every
            // call rather than fixed at construction.
            dateTimePicker.MaxDate = dateEvaluator.GetMaxDate(SourceElementType.DynamicLimitation);

            // The range is set before the base call so that any base logic that pushes the current
            // value into the picker sees the new bounds.
            base.ApplyEditingControlProperties();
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
            return dateTimePicker.Value.ToString(dateEvaluator.DateTimeFormat);
        }

        /// <summary>
        /// コントロールに属性を設定します。
        /// 下記の属性を設定可能です。<br></br>
        /// ●year： 基本値の年<br></br>
        /// ●lowerYear：入力可能年月日の範囲の下限値となる年<br></br>
        /// ●upperYear：入力可能年月日の範囲の上限値となる年<br></br>
        /// ●month：基本値の月<br></br>
        /// ●day：基本値の日<br></br>
        /// </summary>
        /// <param name="name">属性名</param>
        /// <param name="value">属性値</param>
        /// <returns></returns>
        public override ValidateResult SetAttribute(string name, string value)
        {
            // 属性読込
            ValidateResult results = base.SetAttribute(name, value);
            // A failed base validation returns at once, leaving the picker and status unchanged.
            if (results.IsError)
            {
                return results;
            }

            // 属性で変更があった場合にdateTimePickerに反映しValue更新で状態Changedとする
            if (name == "year" || name == "upperYear" || name == "lowerYear" || name == "month" || name == "day")
            {
                // Only date-part attributes move the picker; setting Value raises a change that
                // later processing treats as an edit.
                dateTimePicker.Value = dateEvaluator.DateTime;
                // Marking the status Changed forces revalidation of the new value even if the user
                // never touched the picker.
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
