/*
 * Lets the user choose an IPv6 prefix length from a drop-down, reusing DecDropDownSelectControl
 * with three changes. The list runs from the maximum down to the minimum, the allowed range
 * difference is 129, and an address attribute is accepted. The constructor widens the combo box to
 * fit the control element's maximum, since the overridden RefreshComboBoxItems does not size it.
 * Dynamic-validation errors from the base attribute handling mark the status Changed and show the
 * error message.
 */
using System.Drawing;
using System.Xml;
using XMAT.CommandProcessors;
using Util;
using System;

namespace XMAT.CommandForms.BasicControls
{
    /// <summary>
    /// IPv6 サブネットマスク（プレフィックス長）を選択するドロップダウンコントロールです。
    /// </summary>
    /// <remarks>
    /// <para>min, max 属性に加えて address 属性を設定できます。</para>
    /// <example>
    /// <code>
    /// <![CDATA[
    /// <ipV6SubnetMask address="prefix_address" />
    /// ]]>
    /// </code>
    /// </example>
    /// </remarks>
    /// <seealso cref="DecDropDownSelectControl" />
    internal class IpV6SubnetMaskSelectControl: DecDropDownSelectControl
    {
        /// <summary>
        /// IPv6サブネットマスク数Evaluator
        /// </summary>
        private readonly IpV6SubnetMaskEvaluator ipV6SubnetMaskEvaluator;

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="controlElement">制御要素</param>
        /// <param name="valueElement">値要素</param>
        /// <param name="dynamicLimitationElement">制限要素</param>
        public IpV6SubnetMaskSelectControl(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
            // The base constructor created an IpV6SubnetMaskEvaluator only for an element named
            // ipV6SubnetMask, so this cast relies on that name.
            ipV6SubnetMaskEvaluator = (IpV6SubnetMaskEvaluator)intEvaluator;

            using (Graphics graphics = comboBox.CreateGraphics())
            {
                // The width comes from the control element's maximum, not the dynamic limit. A
                // maximum of 128, for example, measures "128" and adds the drop-down button width.
                comboBox.Width = (int)Math.Ceiling(graphics.MeasureString(intEvaluator.GetMaxValue(SourceElementType.Control).ToString(), comboBox.Font).Width) + WindowsAPI.ComboBoxDropDownButtonWidth;
            }
        }

        /// <summary>
        /// コンボボックスに表示用文字列を設定します。
        /// </summary>
        protected override void RefreshComboBoxItems()
        {
            // ドロップダウンコントロールの値を削除します。
            comboBox.Items.Clear();

            // 大きい数から順にドロップダウンコントロールアイテムに追加します。
            for (long i = intEvaluator.GetMinValue(SourceElementType.DynamicLimitation),
                    max = intEvaluator.GetMaxValue(SourceElementType.DynamicLimitation);
                    max >= i; max--)
            {
                // Only the local max is decremented, so min 0 and max 128 add 128 down to 0, which
                // is 129 items. Item 0 is the maximum, so Clear resets to it.
                comboBox.Items.Add(max);
            }

            // 最初のドロップダウンコントロールアイテムを画面表示している値とします。
            comboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// min, max 属性の差の上限は129です。
        /// </summary>
        protected override int MaxDefferenceCount { get { return 129; } }


        /// <summary>
        /// コントロールに属性を設定します。<br></br>
        /// address, min, max 属性をサポートします。
        /// </summary>
        /// <param name="name">属性名</param>
        /// <param name="value">属性値</param>
        /// <returns>属性値設定結果</returns>
        public override ValidateResult SetAttribute(string name, string value)
        {
            // For min and max, the base has already applied the attribute to this same evaluator,
            // checked the range and rebuilt the list through the override below.
            ValidateResult results = base.SetAttribute(name, value);

            if (results.IsError)
            {
                // A dynamic-limitation violation marks the value Changed and shows the message,
                // yet the error is still returned.
                if (results.IsDynamicValidationError)
                {
                    ipV6SubnetMaskEvaluator.Status = ControlStatus.Changed;
                    SetErrorMessage(results.Message);
                }
                return results;
            }

            switch (name)
            {
                case "address":
                    // 属性をEvaluatorに反映させる
                    results = ipV6SubnetMaskEvaluator.SetAttribute(name, value);
                    // The displayed value is refreshed from the evaluator after any address
                    // change.
                    SetEditingControlValue(ipV6SubnetMaskEvaluator.GetDisplayValue());
                    break;
                case "min":
                case "max":
                    // 属性をEvaluatorに反映させる
                    results = ipV6SubnetMaskEvaluator.SetAttribute(name, value);
                    // The list is rebuilt only when the evaluator accepted the bound.
                    if (!results.IsError)
                    {
                        // 属性に変更があったため変更された現表示がDropDownComboboxの入力状態で表示されるようにしておく
                        RefreshComboBoxItems();
                        // The rebuild resets the selection, so the status is marked Changed.
                        Evaluator.Status = ControlStatus.Changed;

                    }
                    break;
                default:
                    // 何もしない
                    break;
            }

            return results;
        }
    }
}
