/*
 * Presents a SelectEvaluator's options as a group of radio buttons under a header label. Each
 * button keeps its option value in Tag and its label in Text. Buttons are created for the visible
 * options at construction and import, hidden or shown in place by HideOption and ShowOption, and
 * removed by RemoveOption and ClearOptions. The checked button gives the current value, and
 * CorrectSelection moves to the first visible option when no visible button is checked. Buttons
 * from the constructor get their event handlers in Initialize, while buttons added later get them
 * when they are created.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;
using Util;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms.BasicControls
{
    class SelectRadioButtonControl : SelectControl
    {
        private readonly XGroupPanel groupPanel;
        private readonly XHeaderLabel headerLabel;

        public SelectRadioButtonControl(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
            // Buttons are created only for options visible at construction; ones shown later are
            // toggled, or created if missing, by ShowOption.
            this.groupPanel = new XGroupPanel(false);
            this.headerLabel = new XHeaderLabel();
            this.groupPanel.HeaderPanel.Controls.Add(this.headerLabel);

            foreach (var pair in this.SelectEvaluator.GetVisibleOptionValueLabelDictionary())
            {
                this.createAndPlaceRadioButton(pair.Key, pair.Value);
            }

            // valueElement に空文字が入った場合の対応済
            this.UpdateValueFromEditingControl();
        }

        /// <summary>
        /// Tag holds the option value as a boxed int, and every other method unboxes it with (int),
        /// so only ints may be stored there.
        /// </summary>
        private RadioButton createAndPlaceRadioButton(int value, string label)
        {
            // newラベルのタブオーダーを最後にする
            RadioButton newButton = new RadioButton();
            newButton.Text = label;
            newButton.AutoSize = true;
            newButton.Tag = value;
            this.groupPanel.BodyPanel.Controls.Add(newButton);

            return newButton;
        }

        public override void Initialize()
        {
            // base.Initialize runs before the handlers are attached, so checking the starting
            // button there does not raise CheckedChanged into the change handler.
            base.Initialize();

            // groupPanelを介してイベントをSelectControlに渡す。

            // radioButton
            foreach (RadioButton radioButton in this.groupPanel.BodyPanel.Controls)
            {
                this.registerEventHandlersToRadioButton(radioButton);
            }
            // Validation is hooked on the body panel rather than on each button, so one check
            // covers the whole group.
            this.groupPanel.BodyPanel.Validating += new System.ComponentModel.CancelEventHandler(EditingControl_Validating);
        }

        private void registerEventHandlersToRadioButton(RadioButton radioButton)
        {
            radioButton.CheckedChanged += new EventHandler(this.radioButton_CheckedChanged);
            radioButton.PreviewKeyDown += new PreviewKeyDownEventHandler(EditingControl_PreviewKeyDown);
            radioButton.KeyDown += new KeyEventHandler(EditingControl_KeyDown);
            radioButton.GotFocus += new System.EventHandler(EditingControl_GotFocus);
            radioButton.Leave += new System.EventHandler(EditingControl_Leave);
        }

        private void radioButton_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton radioButton = (RadioButton)sender;
            // Checking one button unchecks another, which raises CheckedChanged on both; only the
            // newly checked button forwards the event, so each change is reported once.
            if (radioButton.Checked)
            {
                this.EditingControl_ValueChanged(sender, e);
            }
        }

        public override Control OuterControl
        {
            get { return this.groupPanel; }
        }

        protected override string GetCurrentControlValue()
        {
            foreach (RadioButton button in this.groupPanel.BodyPanel.Controls)
            {
                if (button.Checked)
                {
                    // The boxed int in Tag is unboxed and turned into the decimal string the
                    // evaluator stores.
                    return ((int)button.Tag).ToString();
                }
            }

            // Null means no button is checked, for example before any selection or after all
            // buttons were cleared.
            return null;
        }

        public override ProcessResult ShowOption(int value)
        {
            this.SelectEvaluator.SetOptionVisible(value, true);

            bool found = false;
            foreach (RadioButton radioButton in this.groupPanel.BodyPanel.Controls)
            {
                // A button that already exists is only made visible again. A missing button, one
                // never created or removed earlier, is created with its label from the evaluator.
                if ((int)radioButton.Tag == value)
                {
                    radioButton.Visible = true;
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                RadioButton newButton = this.createAndPlaceRadioButton(value, this.SelectEvaluator.GetOptionLabel(value.ToString()));
                this.registerEventHandlersToRadioButton(newButton);
            }
            this.CorrectSelection();

            // 表示し忘れを防ぐ
            this.groupPanel.PerformLayout();
            // Change processing always runs, even if the selection stayed the same.
            this.DoOnChangeProcess();
            return new ProcessResult();
        }

        public override ProcessResult HideOption(int value)
        {
            this.SelectEvaluator.SetOptionVisible(value, false);

            foreach (RadioButton radioButton in this.groupPanel.BodyPanel.Controls)
            {
                if ((int)radioButton.Tag == value)
                {
                    radioButton.Visible = false;
                    break;
                }
            }
            // A button that was checked when it was hidden stays checked but invisible;
            // CorrectSelection treats it as not visible and selects the first visible option.
            this.CorrectSelection();

            // 表示し忘れを防ぐ
            this.groupPanel.PerformLayout();
            this.DoOnChangeProcess();
            return new ProcessResult();
        }

        protected override void SelectOptionValue(string value)
        {
            // Buttons are matched by label, not by Tag. When labels repeat, the first matching
            // button is checked; when no button shows the label, nothing changes.
            string label = this.SelectEvaluator.GetOptionLabel(value);
            foreach (RadioButton radioButton in this.groupPanel.BodyPanel.Controls)
            {
                if (radioButton.Text == label)
                {
                    radioButton.Checked = true;
                    return;
                }
            }
        }

        public override string LabelText
        {
            get { return this.headerLabel.Text; }
            set { this.headerLabel.Text = value; }
        }

        public override void SetEnabled(bool value)
        {
            this.groupPanel.BodyPanel.Enabled = value;
            base.SetEnabled(value);
        }

        public override void SetStyle()
        {
            // radioButton
            foreach (Control control in this.groupPanel.BodyPanel.Controls)
            {
                RadioButton radioButton = control as RadioButton;
                if (radioButton != null)
                {
                    // Only the checked button gets the editing back colour, and the rest keep the
                    // default, which highlights the selection.
                    radioButton.BackColor = (radioButton.Checked ? this.EditingControlBackColor : Control.DefaultBackColor);
                }
            }

            this.groupPanel.ForeColor = this.LabelForeColor;
        }

        protected override Color EditingControlDefaultBackColor
        {
            get { return Control.DefaultBackColor; }
        }

        #region implementation of SelectControl

        protected override void CorrectSelection()
        {
            foreach (RadioButton radioButton in this.groupPanel.BodyPanel.Controls)
            {
                // A checked button counts only while its option is visible, so a button hidden
                // while checked is corrected.
                if (this.SelectEvaluator.IsOptionVisible((int)radioButton.Tag) && radioButton.Checked) return;
            }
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
            // Captured before the option is added. Change processing later runs only if no option
            // was visible before, because then CorrectSelection has moved the value onto an
            // option.
            bool hasVisibleOptions = (this.SelectEvaluator.GetVisibleOptionLabelList().Count > 0);

            // update dictionary
            base.SetOption(value, label, changeStatusByValueChanged);

            bool newElement = true;
            foreach (RadioButton radioButton in this.groupPanel.BodyPanel.Controls)
            {
                if ((int)radioButton.Tag == value)
                {
                    // radioButtonの data の変更
                    newElement = false;
                    // For an existing value only the label text changes, so its checked state is
                    // kept.
                    radioButton.Text = label;
                    break;
                }
            }
            if (newElement)
            {
                RadioButton radioButton = this.createAndPlaceRadioButton(value, label);

                this.registerEventHandlersToRadioButton(radioButton);
            }
            this.groupPanel.PerformLayout();

            this.CorrectSelection();

            if (changeStatusByValueChanged && !hasVisibleOptions) this.DoOnChangeProcess();
        }

        public override void RemoveOption(int value, bool changeStatusByValueChanged)
        {
            // 表示するoptionが現在の値だった場合、HIDDENにしないようにするため、先に値を取得しておく
            int hiddenValue = this.SelectEvaluator.GetOptionValue(this.SelectEvaluator.GetDisplayValue());

            base.RemoveOption(value, changeStatusByValueChanged);

            foreach (RadioButton radioButton in this.groupPanel.BodyPanel.Controls)
            {
                if ((int)radioButton.Tag == value)
                {
                    // The loop breaks right after removing, so the enumeration does not go on over
                    // the changed collection.
                    this.groupPanel.BodyPanel.Controls.Remove(radioButton);
                    break;
                }
            }
            this.groupPanel.PerformLayout();

            this.CorrectSelection();

            if (changeStatusByValueChanged && value == hiddenValue) this.DoOnChangeProcess();
        }

        public override void ClearOptions(bool changeStatusByValueChanged)
        {
            bool valueChanged = (this.SelectEvaluator.GetVisibleOptionLabelList().Count > 0);
            base.ClearOptions(changeStatusByValueChanged);
            // With every button gone, CorrectSelection finds no checked button and falls back to
            // the evaluator's visible options or an empty value.
            this.groupPanel.BodyPanel.Controls.Clear();
            this.groupPanel.PerformLayout();
            this.CorrectSelection();
            if (changeStatusByValueChanged & valueChanged) this.DoOnChangeProcess();
        }

        public override void ImportOptions(XmlNodeList optionList)
        {
            // The old buttons go first, so the new buttons are built only from the imported
            // visible options.
            this.groupPanel.BodyPanel.Controls.Clear();

            base.ImportOptions(optionList);
            foreach (var pair in this.SelectEvaluator.GetVisibleOptionValueLabelDictionary())
            {
                RadioButton radioButton = this.createAndPlaceRadioButton(pair.Key, pair.Value);
                this.registerEventHandlersToRadioButton(radioButton);
            }
            this.groupPanel.PerformLayout();

            // The new buttons are all unchecked, so after the value is emptied CorrectSelection
            // selects the first visible option, or leaves the value empty.
            this.SelectEvaluator.ValueElement.InnerText = string.Empty;
            this.CorrectSelection();
            this.DoOnChangeProcess();
        }

        #region Responding for requested messages

        protected override void ShowEditingControlOnlyCore()
        {
            // The header label is shrunk to zero size with no margin, which hides the caption
            // while it stays in the panel.
            this.headerLabel.AutoSize = false;
            this.headerLabel.Size = Size.Empty;
            this.headerLabel.Margin = Padding.Empty;
        }

        #endregion
    }
}
