/*
 * An integer column whose cells use a MaidEvaluator per row and whose writes go through that
 * evaluator's display form.
 */
using System;
using System.Xml;
using System.Windows.Forms;

using XMAT.CommandProcessors;

namespace XMAT.CommandForms.GridControls
{
	class MaidColumn : IntColumn
	{
		public MaidColumn(XmlElement controlElement, XmlElement valueElement)
			: base(controlElement, valueElement)
		{
		}

		public override Evaluator CreateCellEvaluator(int rowIndex)
		{
            return new MaidEvaluator(controlElement, GetCellValueElement(rowIndex), valueElement);
		}

		public override void SetCellValue(int rowIndex, string value)
		{
			// Unlike IntColumn, the text is not parsed here. The row's evaluator turns it into its
			// display form, and that form is what is stored.
			DataGridView[Index, rowIndex].Value = GetCellEvaluator(rowIndex).GetDisplayValue(value);
		}

	}
}
