/*
 * A drop-down column of subnet mask labels. Options come from SubnetMaskEvaluator for the bit
 * range given by the value element's min and max attributes. The option list is kept so labels map
 * to mask bits. GetCellValue returns the mask bit count of the shown label, and SetCellValue
 * accepts only listed labels but stores the label itself.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

using XMAT.CommandProcessors;

namespace XMAT.CommandForms.GridControls
{
    class SubnetMaskColumn : DecDropDownColumn
    {
        /// <summary>
        /// Filled by RefleshComboBoxItems. Items holds the same labels in the same order, and
        /// lookups here use exact label matches.
        /// </summary>
        List<SubnetMaskOption> subnetMaskOptionList;

        public SubnetMaskColumn(XmlElement controlElement, XmlElement valueElement)
            : base(controlElement, valueElement)
        {
            // The template must be a SubnetMaskSelectCell, so each cell's Initialize can cast and
            // refresh a SubnetMaskEvaluator.
            CellTemplate = new SubnetMaskSelectCell()
            {
                FlatStyle = FlatStyle.Flat
            };

            subnetMaskOptionList = new List<SubnetMaskOption>();

            RefleshComboBoxItems();

            // Chageされないケースが有るので、Optionの1つ目の値をセットしておく
            CellTemplate.Value = Items[0];
        }

        public override void RefleshComboBoxItems()
        {
            Items.Clear();

            // min and max must both be integer attributes, because int.Parse throws if either is
            // missing or not a number.
            subnetMaskOptionList = SubnetMaskEvaluator.GetSubnetMaskOptionList(int.Parse(valueElement.GetAttribute("min")), int.Parse(valueElement.GetAttribute("max")));

            foreach (SubnetMaskOption option in subnetMaskOptionList)
            {
                Items.Add(option.Label);
            }
        }

        public override Evaluator CreateCellEvaluator(int rowIndex)
        {
            return new SubnetMaskEvaluator(controlElement, GetCellValueElement(rowIndex), valueElement);
        }

        /// <summary>
        /// Returns the MaskBit of the option whose label exactly equals the shown text, e.g. "24".
        /// Text matching no option throws ApplicationException.
        /// </summary>
        public override string GetCellValue(int rowIndex)
        {
            string label = this.DataGridView[Index, rowIndex].EditedFormattedValue.ToString();
            foreach (SubnetMaskOption option in subnetMaskOptionList)
            {
                if (label == option.Label)
                {
                    return option.MaskBit.ToString();
                }
            }
            throw new ApplicationException();

        }

        public override void SetCellValue(int rowIndex, string label)
        {
            // value only records whether a match was found. The cell keeps the label, not the mask
            // bit.
            string value = string.Empty;
            foreach (SubnetMaskOption option in subnetMaskOptionList)
            {
                if (label == option.Label)
                {
                    value = option.MaskBit.ToString();
                    break;
                }
            }

            if (string.IsNullOrEmpty(value))
            {
                throw new ApplicationException(Properties.Resources.Select_CorrespondOptionNotFound);
            }
            ((GridControlDGV)DataGridView)[Index, rowIndex].Value = label;
        }
    }
}
