/*
 * Base for selection controls whose choices are value and label pairs held in a SelectEvaluator.
 * The option edits (SetOption, RemoveOption, ClearOptions, ImportOptions) only update the
 * evaluator here. Subclasses override them to rebuild their widgets afterwards and to act on
 * changeStatusByValueChanged, which this class ignores. The widget works with labels while the
 * evaluator stores integer values, so SetEditingControlValue turns a label into its value before
 * the subclass selects it. Initialize uses the default attribute when there is one, and otherwise
 * picks the first visible option.
 */
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using Util;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms.BasicControls
{
    abstract class SelectControl : BasicControl
    {
        //read only領域
        protected readonly SelectEvaluator SelectEvaluator;

        public abstract ProcessResult ShowOption(int value);
        public abstract ProcessResult HideOption(int value);

        protected abstract void SelectOptionValue(string value);
        protected abstract void CorrectSelection();

        public SelectControl(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
            this.SelectEvaluator = new SelectEvaluator(controlElement, valueElement, dynamicLimitationElement);
            this.Evaluator = this.SelectEvaluator;
        }

        public override void Clear()
        {
            // Clearing goes to the first visible label; with no visible options the base Clear is
            // not called at all.
            List<string> visibleLabels = this.SelectEvaluator.GetVisibleOptionLabelList();
            if (visibleLabels.Count > 0) this.Clear(visibleLabels[0]);
        }

        public override ProcessResult DoOnChangeProcess()
        {
            // The widget's current selection is pulled into the value first, so the base change
            // processing sees the new value.
            this.UpdateValueFromEditingControl();

            return base.DoOnChangeProcess();
        }

        public virtual void SetOption(int value, string label, bool changeStatusByValueChanged)
        {
            this.SelectEvaluator.SetOption(value, label);
        }

        public virtual void RemoveOption(int value, bool changeStatusByValueChanged)
        {
            this.SelectEvaluator.RemoveOption(value);
        }

        public virtual void ClearOptions(bool changeStatusByValueChanged)
        {
            this.SelectEvaluator.ClearOptions();
        }

        public virtual void ImportOptions(XmlNodeList optionList)
        {
            this.SelectEvaluator.ImportOptions(optionList);
        }

        protected override void SetEditingControlValue(string label)
        {
            // A negative value means the label matches no option; in that case the widget keeps
            // its present selection.
            int value = this.SelectEvaluator.GetOptionValue(label);
            if (value >= 0) this.SelectOptionValue(value.ToString());
        }

        public override void Initialize()
        {
            // default値が存在する場合
            if (this.ValueElement.HasAttribute("default"))
            {
                base.Initialize();
                return;
            }

            // default値が存在しない場合、LabelのListbox先頭を選択する
            foreach (var option in this.SelectEvaluator.GetVisibleOptionValueLabelDictionary())
            {
                // Only the first entry the evaluator yields is used; with no visible options the
                // loop body never runs and the value stays unchanged.
                base.SetValue(option.Key.ToString());
                base.DoOnChangeProcess();
                break; // 最先の Option を取得したらやめる
            }
        }
    }
}
