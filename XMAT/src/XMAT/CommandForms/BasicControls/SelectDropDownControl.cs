/*
 * Presents a SelectEvaluator's visible options as a drop-down combo box inside a labeled panel.
 * The items are rebuilt from the evaluator's visible labels after every option change. The current
 * value is read back by mapping the shown text to its option value, or null when the text matches
 * no option. Option changes follow one order: capture the current value, change the evaluator,
 * rebuild the items, re-set the captured value if it is still visible, then let CorrectSelection
 * fall back to the first visible option or an empty value. Event handlers are attached only in
 * Initialize.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;
using Util;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms.BasicControls
{
    class SelectDropDownControl : SelectControl
    {
        // Panel variables.
        LabeledPanel panel;

        private XDropDownComboBox comboBox;

        public SelectDropDownControl(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
            // Initialize Label
            this.panel = new LabeledPanel();

            // Initialize ComboBox
            this.comboBox = new XDropDownComboBox();
            // The items are filled here, so the box holds the visible labels from construction on.
            this.RefleshComboBoxItems();

            this.panel.Controls.Add(new ComboBoxBorderPanel(this.comboBox));
        }

        public override void Initialize()
        {
            base.Initialize();
            // The handlers are attached only after base.Initialize, so setting the starting value
            // there does not reach EditingControl_ValueChanged.
            comboBox.SelectedIndexChanged += new EventHandler(EditingControl_ValueChanged);
            comboBox.Validating += new System.ComponentModel.CancelEventHandler(EditingControl_Validating);
            comboBox.PreviewKeyDown += new PreviewKeyDownEventHandler(EditingControl_PreviewKeyDown);
            comboBox.KeyDown += new KeyEventHandler(EditingControl_KeyDown);
            comboBox.GotFocus += new System.EventHandler(EditingControl_GotFocus);
            comboBox.Leave += new System.EventHandler(EditingControl_Leave);
        }

        public override Control OuterControl
        {
            get { return this.panel; }
        }

        protected override string GetCurrentControlValue()
        {
            // The displayed label is mapped back to its value; text that is not among the options
            // gives a negative value and therefore null.
            int value = this.SelectEvaluator.GetOptionValue(this.comboBox.Text);

            if (value >= 0) return value.ToString();
            else return null;
        }

        private void RefleshComboBoxItems()
        {
            // Clearing first rebuilds the list from scratch, so hidden or removed options drop out
            // and the order follows the evaluator's visible label list.
            this.comboBox.Items.Clear();

            foreach (string label in this.SelectEvaluator.GetVisibleOptionLabelList())
            {
                this.comboBox.Items.Add(label);
            }
            this.comboBox.AdjustWidth();
        }

        public override ProcessResult ShowOption(int value)
        {
            // 表示するoptionが現在の値だった場合、HIDDENにしないと処理に失敗するため、先にHIDDENの値を取得しておく
            int hiddenValue = this.SelectEvaluator.GetOptionValue(this.SelectEvaluator.GetDisplayValue());

            this.SelectEvaluator.SetOptionVisible(value, true);
            this.RefleshComboBoxItems();
            // Re-setting the captured value after the rebuild selects it again among the refreshed
            // items.
            this.SetValue(hiddenValue.ToString()); // waitを発生させないための空セット
            // If the combo box still has no selected item, CorrectSelection moves to the first
            // visible option.
            this.CorrectSelection();
            // Change processing always runs after showing an option, even when the value stayed
            // the same.
            this.DoOnChangeProcess();
            return new ProcessResult();
        }

        public override ProcessResult HideOption(int value)
        {
            // 表示するoptionが現在の値だった場合、HIDDENにしないと処理に失敗するため、先にHIDDENの値を取得しておく
            int hiddenValue = this.SelectEvaluator.GetOptionValue(this.SelectEvaluator.GetDisplayValue());

            this.SelectEvaluator.SetOptionVisible(value, false);
            this.RefleshComboBoxItems();

            // 表示中かつ、hideするときであれば、セットを一回やり直す
            // hideしなかったときは以下の処理は実行する意味が無いので回避
            if (this.SelectEvaluator.IsOptionVisible(hiddenValue))
            {
                this.SetValue(hiddenValue.ToString());
            }
            else
            {
                this.CorrectSelection();
            }
            this.DoOnChangeProcess();
            return new ProcessResult();
        }

        protected override void SelectOptionValue(string value)
        {
            // The combo box is driven by label text, so the value is turned into its label before
            // it is shown.
            this.comboBox.Text = this.SelectEvaluator.GetOptionLabel(value);
        }

        public override string LabelText
        {
            get { return this.panel.GetLabelText(); }
            set { this.panel.SetLabelText(value); }
        }

        public override void SetEnabled(bool value)
        {
            // The combo box itself is enabled or disabled before the base handles the rest.
            this.comboBox.Enabled = value;
            base.SetEnabled(value);
        }

        public override void SetStyle()
        {
            this.comboBox.BackColor = this.EditingControlBackColor;
            this.panel.SetLabelColor(this.LabelForeColor);
        }

        protected override Color EditingControlDefaultBackColor
        {
            get { return SystemColors.Window; }
        }

        #region implementation of SelectControl

        protected override void CorrectSelection()
        {
            // A selected item means the shown label is among the visible items, so there is
            // nothing to correct.
            if (this.comboBox.SelectedIndex >= 0) return;
            foreach (var option in this.SelectEvaluator.GetVisibleOptionValueLabelDictionary())
            {
                this.SetValue(option.Key.ToString());
                return; // 最先の Option を取得したらやめる
            }
            // With no visible options the stored value is emptied, so it refers to no option.
            this.SelectEvaluator.ValueElement.InnerText = string.Empty;
        }

        #endregion

        public override void SetOption(int value, string label, bool changeStatusByValueChanged)
        {
            // 表示するoptionが現在の値だった場合、HIDDENにしないと処理に失敗するため、先にHIDDENの値を取得しておく
            int hiddenValue = this.SelectEvaluator.GetOptionValue(this.SelectEvaluator.GetDisplayValue());

            // update dictionary
            base.SetOption(value, label, changeStatusByValueChanged);
            this.RefleshComboBoxItems();

            bool valueChanged = false;
            // If the value from before the change is still visible, it is set again and marked as
            // handled, which skips the extra change processing below.
            if (this.SelectEvaluator.IsOptionVisible(hiddenValue))
            {
                this.SetValue(hiddenValue.ToString());
                valueChanged = true;
            }
            this.CorrectSelection();

            // Change processing runs only when the caller asked for it and the earlier value was
            // not set again; then CorrectSelection has picked a fallback option.
            if (changeStatusByValueChanged && !valueChanged) this.DoOnChangeProcess();
        }

        public override void RemoveOption(int value, bool changeStatusByValueChanged)
        {
            // 表示するoptionが現在の値だった場合、HIDDENにしないと処理に失敗するため、先にHIDDENの値を取得しておく
            int hiddenValue = this.SelectEvaluator.GetOptionValue(this.SelectEvaluator.GetDisplayValue());

            // update dictionary
            base.RemoveOption(value, changeStatusByValueChanged);
            this.RefleshComboBoxItems();

            bool valueChanged = false;
            // Same order as SetOption: the earlier value survives the removal only if it was not
            // the removed option.
            if (this.SelectEvaluator.IsOptionVisible(hiddenValue))
            {
                this.SetValue(hiddenValue.ToString());
                valueChanged = true;
            }
            this.CorrectSelection();

            if (changeStatusByValueChanged && !valueChanged) this.DoOnChangeProcess();
        }

        public override void ClearOptions(bool changeStatusByValueChanged)
        {
            // Records whether any option was visible before clearing; only then did the selection
            // really change and need change processing.
            bool valueChanged = (this.SelectEvaluator.GetVisibleOptionLabelList().Count > 0);
            base.ClearOptions(changeStatusByValueChanged);

            this.RefleshComboBoxItems();
            this.CorrectSelection();
            if (changeStatusByValueChanged & valueChanged) this.DoOnChangeProcess();
        }

        public override void ImportOptions(XmlNodeList optionList)
        {
            base.ImportOptions(optionList);
            this.RefleshComboBoxItems();
            // Emptying the value drops the old selection. CorrectSelection then starts from the
            // imported list, picking its first visible option or leaving the value empty.
            this.SelectEvaluator.ValueElement.InnerText = string.Empty;
            this.CorrectSelection();
            // Change processing always runs after an import, whether or not the value differs from
            // before.
            this.DoOnChangeProcess();
        }

        #region Responding for requested messages

        protected override void ShowEditingControlOnlyCore()
        {
            this.panel.HideLabel();
        }

        #endregion
    }
}
