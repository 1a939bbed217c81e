/*
 * A combo-box column whose items and label-to-value mapping come from a SelectValueConverter built
 * from the control and value elements. The constructor fills the items and sizes the column to the
 * widest visible label plus the drop-down button. It also gives the SelectCell template the first
 * label as its default. Cells store display labels: GetCellValue maps the shown label back to its
 * raw value, and SetCellValue refuses labels the converter does not know.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

using XMAT.CommandProcessors;
using Util;

namespace XMAT.CommandForms.GridControls
{
	class SelectColumn : DataGridViewComboBoxColumn, IGridColumn
	{
		protected readonly XmlElement controlElement;
		protected readonly XmlElement valueElement;
		/// <summary>
		/// Shared by item building, reading and writing, so labels and raw values always map the
		/// same way.
		/// </summary>
		protected readonly SelectValueConverter SelectValueConverter;

		public SelectColumn(XmlElement controlElement, XmlElement valueElement)
		{
			this.controlElement = controlElement;
			this.valueElement = valueElement;
			Name = controlElement.GetAttribute("id");
			SortMode = DataGridViewColumnSortMode.NotSortable;

            this.SelectValueConverter = new SelectValueConverter(controlElement, valueElement);

			CellTemplate = new SelectCell()
			{
				FlatStyle = FlatStyle.Flat
			};

			// Must run last, because it needs both the converter and the SelectCell template set
			// above.
			RefleshComboBoxItems();
		}

		private void RefleshComboBoxItems()
		{
			DataGridViewComboBoxCell comboBoxCell = (DataGridViewComboBoxCell)CellTemplate;
			// A new editing control is created only to supply the Graphics object and Font used to
			// measure labels.
			DataGridViewComboBoxEditingControl editControl = new DataGridViewComboBoxEditingControl();
			using(Graphics graphics = editControl.CreateGraphics())
			{
				float maxWidth = 0.0f;

                Items.Clear();
                // The converter must return at least one visible label, because the first one
                // becomes the template's default value.
                List<string> displayValueList = this.SelectValueConverter.GetVisibleDisplayValueList();
                foreach (string item in displayValueList)
                {
                    Items.Add(item);
                    // Each label width is floored before the maximum is taken, so widths 41.7 and
                    // 58.2 give 58.
                    maxWidth = Math.Max(maxWidth, (int)Math.Floor(graphics.MeasureString(item, editControl.Font).Width));
                }
                // With a widest label of 58, the column becomes 58 plus the drop-down button
                // width.
                this.Width = (int)Math.Ceiling(maxWidth) + WindowsAPI.ComboBoxDropDownButtonWidth;

                // Chageされないケースが有るので、Optionの1つ目の値をセットしておく
                comboBoxCell.Value = displayValueList[0];
			}
		}

		public string GetCellValue(int rowIndex)
		{
            // Reads the label currently shown, including an uncommitted drop-down choice, and
            // converts it to its raw value.
            string str = DataGridView[Index, rowIndex].EditedFormattedValue.ToString();
            return this.SelectValueConverter.GetRawValue(str).ToString();
        }

		public virtual void SetCellValue(int rowIndex, string label)
		{
            // A negative raw value means no option matches the label. It is refused with the
            // resource message before anything is written, and a known label is stored as the
            // label itself.
            if (this.SelectValueConverter.GetRawValue(label) < 0)
            {
                throw new ApplicationException(Properties.Resources.Select_CorrespondOptionNotFound);
            }

			((GridControlDGV)DataGridView)[Index, rowIndex].Value = label;
		}

		public bool IsKeyColumn
		{
			get
			{
				return controlElement.HasAncestorNode("keyColumns");
			}
		}

		public bool IsNonKeyColumn
		{
			get
			{
				return controlElement.HasAncestorNode("nonKeyColumns");
			}
		}

		/// <summary>
		/// Not overridable here, unlike SetCellValue. Every cell of this column gets a
		/// SelectEvaluator.
		/// </summary>
		public Evaluator CreateCellEvaluator(int rowIndex)
		{
			return new SelectEvaluator(controlElement, GetCellValueElement(rowIndex), valueElement);
		}

		public XmlElement GetCellValueElement(int rowIndex)
		{
            return ((GridControlDGV)DataGridView).GetCellValueElement(Index, rowIndex);
		}

		public string LabelText
		{
			get
			{
				return HeaderCell.Value.ToString();
			}
			set
			{
				HeaderCell.Value = value;
			}
		}

		public Evaluator GetCellEvaluator(int rowIndex)
		{
			return ((GridControlDGV)DataGridView).GetCellEvaluator(Index, rowIndex);
		}
	}
}
