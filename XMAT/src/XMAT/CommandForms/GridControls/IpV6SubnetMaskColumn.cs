/*
 * Subnet prefix drop-down that lists integers from max down to min, so the largest prefix comes
 * first, and gives its cells an IpV6SubnetMaskEvaluator.
 */
using System.Windows.Forms;
using System.Xml;

using XMAT.CommandProcessors;

namespace XMAT.CommandForms.GridControls
{
	class IpV6SubnetMaskColumn : DecDropDownColumn
	{

		public IpV6SubnetMaskColumn(XmlElement controlElement, XmlElement valueElement)
			: base(controlElement, valueElement)
		{
			// This replaces the template from the base constructor with this cell type, so the
			// list is refilled and Items[0], here max, becomes the new template's value.
			CellTemplate = new IpV6SubnetMaskSelectCell()
			{
				FlatStyle = FlatStyle.Flat
			};

			RefleshComboBoxItems();
			CellTemplate.Value = Items[0];
		}

		public override void RefleshComboBoxItems()
		{
			Items.Clear();

			int min = int.Parse(valueElement.GetAttribute("min"));
			int max = int.Parse(valueElement.GetAttribute("max"));

			for (int i = max; i >= min; i--)
			{
				Items.Add(i.ToString());
			}
		}

		public override Evaluator CreateCellEvaluator(int rowIndex)
		{
			return new IpV6SubnetMaskEvaluator(controlElement, GetCellValueElement(rowIndex), valueElement);
		}
	}

	class IpV6SubnetMaskSelectCell : SelectCell
	{
		public override void Initialize()
		{
			// Unlike DecDropDownCell, no minimum is forced when there is no default; the
			// evaluator's display value is shown as it is.
			this.evaluator = ((IGridColumn)this.OwningColumn).CreateCellEvaluator(this.RowIndex);
			this.Value = this.evaluator.GetDisplayValue();
		}
	}
}
