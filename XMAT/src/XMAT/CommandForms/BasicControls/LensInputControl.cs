using System.Xml;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms.BasicControls
{
    /// <summary>
    /// ランプ番号入力のためのコントロールです。内部にテキストボックスを持ちます。
    /// <example>
    /// <code>
    /// <![CDATA[
    /// <lens mg="0" unit="0" group="0" level="0" maxMg="7">0</lens>
    /// ]]>
    /// </code>
    /// </example>
    /// </summary>
    /// <remarks>
    /// <list type="bullet">
    /// <item type="XmlElement" value="control.xml">
    /// <example>
    /// 要素<br></br>
    /// ランプ番号入力のためのコントロールの定義です。内部にテキストボックスを持ちます。
    /// 下記の例は、 ランプ番号入力のためのコントロールの定義を含む画面定義の記述例です。<br></br>
    /// ~~~~~~~~~~~~~~~~~~~~~~~{.html}<br></br>
    /// <command name="event get">
    /// ～～～～～～<br></br>
    /// <lens mg="0" unit="0" group="0" level="0" maxMg="7">0</lens>
    /// ～～～～～～<br></br>
    /// </command>
    /// ~~~~~~~~~~~~~~~~~~~~~~~<br></br><br></br>
    /// 下記の画像は、 ランプ番号入力のためのコントロールが使用されている画面イメージです。<br></br>
    /// <img src="../../docs/xreference/Image/LensInput.png" />
    /// </example>
    /// </item>
    /// </list>
    /// </remarks>
    /// <seealso cref="FtbInputControl" />
    internal class LensInputControl : FtbInputControl
    {
        /// <summary>
        /// Lensコントロール変換Evaluator
        /// </summary>
        private readonly LensEvaluator lensEvaluator;

        #region コンストラクタ
         /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="controlElement">制御要素</param>
        /// <param name="valueElement">値要素</param>
        /// <param name="dynamicLimitationElement">動的制限要素</param>
        public LensInputControl(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
            // Evaluatorを置き換えます
            lensEvaluator = new LensEvaluator(controlElement, valueElement, valueElement);
            // The lens evaluator replaces the base one and supplies the length and display form.
            Evaluator = lensEvaluator;
        }

        #endregion コンストラクタ

        #region コントロールバインド
        /// <summary>
        /// コントロールにストアードプロパティをバインドします。
        /// また、内部コントロールの属性設定も行います。
        /// </summary>
        public override void ApplyEditingControlProperties()
        {
            MaxLength = lensEvaluator.MaxLength;
            // ランプ番号入力用の文字セット（10進文字列）
            ValidChars = "0-9";

            base.ApplyEditingControlProperties();
        }

        #endregion コントロールバインド

        #region 属性
        /// <summary>
        /// コントロールに属性を設定します。
        /// </summary>
        /// <param name="name">属性名</param>
        /// <param name="value">属性値</param>
        public override ValidateResult SetAttribute(string name, string value)
        {
            // "name"と"value"から内部形式を作り、エレメントの属性に反映させる
            // resultsはバリデーションの結果
            // もしエラーだったらその結果を返す

            ValidateResult results = base.SetAttribute(name, value);
            // Dynamic-limitation errors go on to the handling below instead of returning.
            if (results.IsError && !results.IsDynamicValidationError)
            {
                return results;
            }

            // name属性に応じて処理する
            switch (name)
            {
                case "mg":
                case "unit":
                case "group":
                case "level":
                    if (results.IsDynamicValidationError)
                    {
                        // 値に制限違反がある場合は状態を変更し、値要素も置き換える
                        lensEvaluator.Status = ControlStatus.Changed;
                        // If a limit is broken, the value element is rewritten from the evaluator.
                        SetValue(lensEvaluator.Value);
                    }
                    else
                    {
                        // Otherwise only the displayed text is refreshed.
                        SetEditingControlValue(lensEvaluator.GetDisplayValue());
                    }
                    
                    break;
                case "maxMg":
                    // 入力可能範囲が変わるためプロパティを再設定する
                    ApplyEditingControlProperties();
                    Evaluator.Status = ControlStatus.Changed;
                    break;
                default:
                    // 何もしない
                    break;
            }

            // 最終的に正常であったケースだけでなく なんらかのErrorが生じた場合でも、その状態を設定した値が戻る。
            return results;
        }

        #endregion 属性

    }
}
