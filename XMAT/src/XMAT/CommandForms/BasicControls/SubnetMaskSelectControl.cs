/*
 * Drop-down for choosing a subnet mask length from options built by a SubnetMaskEvaluator. The
 * value is the mask bit count of the option whose label the combo box shows. Setting the min or
 * max attribute rebuilds the option list and marks the control changed, while setting address
 * refreshes the shown value. A dynamic validation error from the base marks the control changed
 * and shows the message. Without a default, Initialize takes the first option.
 */
using System;
using System.Xml;
using XMAT.CommandProcessors;
using Util;

namespace XMAT.CommandForms.BasicControls
{
    class SubnetMaskSelectControl : DecDropDownSelectControl
    {
        protected SubnetMaskEvaluator subnetMaskEvaluator
        {
            // The inherited intEvaluator is cast on every access, so it must hold a
            // SubnetMaskEvaluator or an InvalidCastException is thrown.
            get { return (SubnetMaskEvaluator)this.intEvaluator; }
        }

        public SubnetMaskSelectControl(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
            using (var graphics = this.comboBox.CreateGraphics())
            {
                // "/31(255.255.255.255)なども表示できるサイズにしておく
                int width = (int)graphics.MeasureString(string.Format(SubnetMaskOption.LabelFormat, 31, 255, 255, 255, 255), this.comboBox.Font).Width + WindowsAPI.ComboBoxDropDownButtonWidth;
                this.comboBox.Width = width;
            }
        }

        protected override void RefreshComboBoxItems()
        {
            // The evaluator rebuilds its option list first, so the items match the current min and
            // max.
            this.subnetMaskEvaluator.RefreshOptionList();

            this.comboBox.Items.Clear();
            foreach (var option in this.subnetMaskEvaluator.SubnetMaskOptionList)
            {
                this.comboBox.Items.Add(option.Label);
            }
            // The first option is selected after every rebuild, replacing any earlier selection.
            this.comboBox.SelectedIndex = 0;
        }

        protected override string GetCurrentControlValue()
        {
            foreach (var option in this.subnetMaskEvaluator.SubnetMaskOptionList)
            {
                // Options are matched by label text, and the first match gives the mask bit count.
                if (this.comboBox.Text == option.Label) return option.MaskBit.ToString();
            }

            // リストに選択された値が存在しない！
            throw new ApplicationException();
        }

        public override void Initialize()
        {
            // default値が存在する場合
            if (this.subnetMaskEvaluator.HasDefaultValue)
            {
                base.Initialize();
                return;
            }
            else
            {
                // 先頭の Option を用いる
                SubnetMaskOption option = this.subnetMaskEvaluator.SubnetMaskOptionList[0];
                this.SetValue(option.MaskBit.ToString());
                this.DoOnChangeProcess();
            }
        }

        public override ValidateResult SetAttribute(string name, string value)
        {
            ValidateResult result = base.SetAttribute(name, value);
            // Base errors end the method early. Only dynamic validation errors also mark the
            // control changed and show the message; other errors are returned as they are.
            if (result.IsError)
            {
                if (result.IsDynamicValidationError)
                {
                    this.subnetMaskEvaluator.Status = ControlStatus.Changed;
                    this.SetErrorMessage(result.Message);
                }
                return result;
            }

            switch (name)
            {
                case "address":
                    result = this.subnetMaskEvaluator.SetAttribute(name, value);
                    // The display is refreshed from the evaluator whether or not it accepted the
                    // address.
                    this.SetEditingControlValue(this.subnetMaskEvaluator.GetDisplayValue());
                    break;

                case "min":
                case "max":
                    result = this.subnetMaskEvaluator.SetAttribute(name, value);
                    // Only an accepted min or max rebuilds the list and marks the control changed;
                    // a rejected one leaves the list as it was.
                    if (!result.IsError)
                    {
                        this.RefreshComboBoxItems();
                        this.Evaluator.Status = ControlStatus.Changed;
                    }
                    break;

                default:
                    // Other attribute names keep the base's result.
                    break;
            }

            return result;
        }
    }
}
