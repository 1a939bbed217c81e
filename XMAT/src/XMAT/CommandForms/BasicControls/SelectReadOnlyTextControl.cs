/*
 * Shows the selected option of a SelectEvaluator as a bordered read-only label and offers no way
 * to pick another option. The label shows the option's label text, and the value is read back by
 * mapping that text to its option value. Visibility changes are refused: ShowOption and HideOption
 * return an exception-type result. After each option change, CorrectSelection brings the stored
 * value and the label into step. It keeps the current option when its label can be shown, and
 * otherwise falls back to the first visible option, or to empty text.
 */
using System.Xml;
using System.Windows.Forms;
using System.Drawing;
using Util;
using XMAT.CommandProcessors;
using XMAT.Properties;

namespace XMAT.CommandForms.BasicControls
{
    class SelectReadOnlyTextControl : SelectControl
    {
        // Panel variables.
        private LabeledPanel panel;

        // EditingControl variables.
        System.Windows.Forms.Label valueLabel;

        public SelectReadOnlyTextControl(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
            this.valueLabel = new Label();
            this.valueLabel.BorderStyle = BorderStyle.FixedSingle;
            this.valueLabel.AutoSize = true;
            // A minimum width of 30 pixels keeps the bordered box visible when no option is shown.
            this.valueLabel.MinimumSize = new Size(30, 0);
            this.valueLabel.Padding = new Padding(2, 2, 2, 3);
            this.valueLabel.Margin = new Padding(3);
            this.valueLabel.UseMnemonic = false;
            this.valueLabel.UseCompatibleTextRendering = true;

            this.panel = new LabeledPanel();
            this.panel.Controls.Add(this.valueLabel);
        }

        public override Control OuterControl
        {
            get { return this.panel; }
        }

        protected override string GetCurrentControlValue()
        {
            // Null results when the label text matches no option, for example when it was emptied
            // because no option is visible.
            int value = this.SelectEvaluator.GetOptionValue(this.valueLabel.Text);

            if (value >= 0) return value.ToString();
            else return null;
        }

        public override ProcessResult ShowOption(int value)
        {
            // An exception-type result is returned and the options are left untouched.
            return new ProcessResult(ProcessResultType.EXCEPTION, Resources.Select_CannotSetVisibleToReadonlyStyle);
        }

        public override ProcessResult HideOption(int value)
        {
            return new ProcessResult(ProcessResultType.EXCEPTION, Resources.Select_CannotSetVisibleToReadonlyStyle);
        }

        protected override void SelectOptionValue(string value)
        {
            this.valueLabel.Text = this.SelectEvaluator.GetOptionLabel(value);
        }

        public override string LabelText
        {
            get { return this.panel.GetLabelText(); }
            set { this.panel.SetLabelText(value); }
        }

        protected override Color EditingControlDefaultBackColor
        {
            get { return Control.DefaultBackColor; }
        }

        #region implementation of SelectControl

        protected override void CorrectSelection()
        {
            // Starts from the stored value and its display label; a null label sends the method to
            // the fallback below.
            string newValue = this.SelectEvaluator.Value;
            string newLabel = this.SelectEvaluator.GetDisplayValue();

            // selectされているvalueが所属しているlabelをvisibleにしているかどうか
            // されているならNULLが返る
            if (newLabel == null)
            {
                // Empty value and label are the defaults and stay in place when no option is
                // visible.
                newValue = string.Empty;
                newLabel = string.Empty;

                // 最初にvisibleに設定されているvalue属性値を取得
                foreach (var option in this.SelectEvaluator.GetVisibleOptionValueLabelDictionary())
                {
                    newValue = option.Key.ToString();
                    newLabel = option.Value;
                    break;
                }
            }

            // The value and label are written directly rather than through SetValue, so no
            // validation or change handling runs here.
            this.SelectEvaluator.ValueElement.InnerText = newValue;
            this.valueLabel.Text = newLabel;
        }

        #endregion

        public override void SetOption(int value, string label, bool changeStatusByValueChanged)
        {
            // Captured before adding; change processing runs only if no option was visible before,
            // because then CorrectSelection moved the value onto an option.
            bool hasVisibleOptions = (this.SelectEvaluator.GetVisibleOptionLabelList().Count > 0);
            base.SetOption(value, label, changeStatusByValueChanged);
            this.CorrectSelection();
            if (changeStatusByValueChanged && !hasVisibleOptions) this.DoOnChangeProcess();
        }

        public override void RemoveOption(int value, bool changeStatusByValueChanged)
        {
            // Example: with option 2 current, removing 2 matches hiddenValue, so CorrectSelection
            // falls back and change processing runs; removing another option runs none.
            int hiddenValue = this.SelectEvaluator.GetOptionValue(this.SelectEvaluator.GetDisplayValue());
            base.RemoveOption(value, changeStatusByValueChanged);
            this.CorrectSelection();
            if (changeStatusByValueChanged && value == hiddenValue) this.DoOnChangeProcess();
        }

        public override void ClearOptions(bool changeStatusByValueChanged)
        {
            // Change processing runs only if some option was visible before clearing, because only
            // then did the shown selection change.
            bool hasVisibleOptions = (this.SelectEvaluator.GetVisibleOptionLabelList().Count > 0);
            base.ClearOptions(changeStatusByValueChanged);
            this.CorrectSelection();
            if (changeStatusByValueChanged & hasVisibleOptions) this.DoOnChangeProcess();
        }

        public override void ImportOptions(XmlNodeList optionList)
        {
            base.ImportOptions(optionList);
            // The stored value is emptied before CorrectSelection recomputes the value and label
            // from the imported options.
            this.SelectEvaluator.ValueElement.InnerText = string.Empty;
            this.CorrectSelection();
            // Change processing always runs after an import.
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
