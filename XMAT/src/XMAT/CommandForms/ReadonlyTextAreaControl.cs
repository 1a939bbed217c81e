/*
 * A read-only rich text panel for a command form that gathers appended text into numbered records,
 * lets the user step between records, save the text to a file or clear it, and writes its state
 * back into the value XML element. The constructor reads colour options and flags from the control
 * and value elements, then builds the title label, the tool strip, the rich text box and an
 * optional custom buttons panel. AppendControlText stores each record's start offset and
 * first-part length in two parallel lists. showRecord uses those lists to scroll to a record and
 * select it, and the SelectionChanged handler maps the caret back to a record number. A flag stops
 * the record spinner's ValueChanged handler from calling showRecord again when the spinner is
 * updated by a selection change, so the two handlers do not loop.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms
{
	class ReadonlyTextAreaControl : XContainerPanel, IControl
	{
		#region IControl メンバ

		readonly XmlElement controlElement;
		public XmlElement ControlElement
		{
			get { return this.controlElement; }
		}

		readonly XmlElement valueElement;
		public XmlElement ValueElement
		{
			get { return this.valueElement; }
		}

		readonly ControlType controlClass;
		public ControlType ControlClass
		{
			get { return this.controlClass; }
		}

		public void Initialize()
		{
		}

		#region 属性

		public string LabelText
		{
			get
			{
				return this.titleLabel.Text;
			}
			set
			{
				this.titleLabel.Text = value;
			}
		}

		bool isFocused = false;
		public bool IsFocused
		{
			get { return this.isFocused; }
		}

		public void SetErrorMessage(XmlElement valueElement, string message)
		{
		}

		/// <summary>
		/// The valueElement argument plays no part here; focus always goes to the rich text box
		/// through the CommandForm property.
		/// </summary>
		public void FocusControlObject(XmlElement valueElement)
		{
			this.CommandForm.FocusControlObject(this.richTextBox);
		}

		public void AppendOpLogText(ref List<string> opLogList, string nestString)
		{
		}

		public string GetAttribute(string name)
		{
			return this.ValueElement.GetAttribute(name);
		}
		/// <summary>
		/// Only the title, the save and clear buttons and the custom buttons panel are toggled; the
		/// rich text box and the record navigator controls keep their state.
		/// </summary>
		public void SetEnabled(bool value)
		{
			this.titleLabel.Enabled = value;
			this.saveFileButton.Enabled = value;
			this.clearButton.Enabled = value;
			this.customButtonsPanel.Enabled = value;
		}

		/// <summary>
		/// Accepts only "visible", "enabled" and "recordIndex", and stores the raw value in the
		/// value element only after it parses. recordIndex is one-based: "3" calls showRecord(2).
		/// An out-of-range index is still stored, but showRecord ignores it.
		/// </summary>
		public virtual ValidateResult SetAttribute(string name, string value)
		{
			switch (name)
			{
				case "visible":
					bool visible = false;
					if (!bool.TryParse(value, out visible)) return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
					this.Visible = visible;
					break;

				case "enabled":
					bool enabled = false;
					if (!bool.TryParse(value, out enabled)) return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
					this.SetEnabled(enabled);
					break;

				case "recordIndex":
					int recordIndex = 0;
					if (!int.TryParse(value, out recordIndex)) return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
					this.showRecord(recordIndex - 1);
					break;

				default:
					return new ValidateResult(Properties.Resources.NoSpecifiedAttribute);
			}

			this.ValueElement.SetAttribute(name, value);

			return new ValidateResult();
		}

		/// <summary>
		/// Returns false if this panel is hidden, or if any ancestor from the grandparent upward is
		/// hidden; the loop stops at the first control that has no parent.
		/// </summary>
		public bool IsVisibleToAncestorContainer
		{
			get
			{
				if (!this.Visible) return false;

				for (Control parent = this.Parent; parent != null; parent = parent.Parent)
				{
					if (parent.Parent == null) break;

					if (!parent.Parent.Visible) return false;
				}

				return true;
			}
		}

		#endregion 属性

		#endregion IControl メンバ

		readonly CommandForm commandForm;
		readonly XHeaderLabel titleLabel;
		FlowLayoutPanel toolFlowLayoutPanel;
		readonly XRichTextBox richTextBox;
		readonly Font richTextBoxDefaultFont;

		XButton saveFileButton;
		XNumericUpDown currentRecordNumericUpDown;
		XHeaderLabel recordCountLabel;
		XButton clearButton;

		readonly FlowLayoutPanel customButtonsPanel;

		/// <summary>
		/// Maps the string form of each ColorOption value to its colour; AppendControlText looks up
		/// its foreColor argument here.
		/// </summary>
		readonly Dictionary<string, Color> foreColorDictionary = new Dictionary<string, Color>();
		/// <summary>
		/// Character offset in the text box at which each record starts; the list is in ascending
		/// order because records are only appended.
		/// </summary>
		readonly List<int> recordPositionList = new List<int>();
		/// <summary>
		/// Parallel to recordPositionList: the length of the text passed with beginRecord, which is
		/// the span showRecord selects.
		/// </summary>
		readonly List<int> recordFirstPartLengthList = new List<int>();
		/// <summary>
		/// Running total of the newlines added through AppendControlText; it is reported as the
		/// "newLineCount" attribute.
		/// </summary>
		int newLineCount = 0;
		/// <summary>
		/// Set while SelectionChanged updates the record spinner, so the spinner's ValueChanged
		/// handler skips showRecord and does not move the selection again.
		/// </summary>
		bool currentRecordValueChangingBySelectionChanged = false;

		public ReadonlyTextAreaControl(XmlElement controlElement, XmlElement valueElement, CommandForm commandForm)
			: base(true, true)
		{
			this.controlElement = controlElement;
			this.valueElement = valueElement;
			this.controlClass = XMAT.CommandProcessors.CommandProcessor.IsKeyControl(controlElement) ? ControlType.KeyControl : ControlType.NonKeyControl;

			this.commandForm = commandForm;

			// Dictionary.Add throws ArgumentException if two colour options share the same value
			// string.
			foreach (ColorOption colorOption in ColorOption.RetrieveColorOption(valueElement, "foreColorOption"))
			{
				this.foreColorDictionary.Add(colorOption.Value.ToString(), colorOption.Color);
			}

			#region Maximum8500Control
			this.AutoSize = false;

			this.Padding = new Padding(3);

			this.BorderStyle = BorderStyle.Fixed3D;

			this.Wrap = true;

			// isFocused follows Enter and Leave on the whole panel, so focus on any child counts.
			this.Enter += delegate { this.isFocused = true; };
			this.Leave += delegate { this.isFocused = false; };

			this.titleLabel = new XHeaderLabel();
			this.titleLabel.Location = new Point(this.Padding.Left + this.titleLabel.Margin.Left, this.Padding.Top + this.titleLabel.Margin.Top);
			#endregion Maximum8500Control

			#region 上側コントロール
			// Must run after titleLabel exists, because the tool panel is placed under
			// titleLabel.Bottom.
			this.createTopToolItemsControl(controlElement);
			#endregion 上側コントロール

			// HideSelection is false, so the record highlight made by showRecord stays visible
			// after focus leaves the box.
			this.richTextBox = new XRichTextBox()
			{
				BackColor = SystemColors.Window,
				HideSelection = false,
				ReadOnly = true,
				ScrollBars = RichTextBoxScrollBars.ForcedBoth,
				LanguageOption = RichTextBoxLanguageOptions.AutoFontSizeAdjust,
				WordWrap = false
			};
			// Kept so that AppendControlText can reset SelectionFont after a bold or underlined
			// append.
			this.richTextBoxDefaultFont = CommandForm.GetControlFont(this.richTextBox);
			this.richTextBox.Font = this.richTextBoxDefaultFont;
			
			this.richTextBox.SelectionChanged += delegate 
			{
				this.currentRecordValueChangingBySelectionChanged = true;

				// Picks the last record starting at or before the caret. With starts [0, 40, 95]
				// and SelectionStart 50, the index is 1 and the spinner shows 2. A caret before
				// every record, or no records at all, shows 0.
				int recordIndex = this.recordPositionList.FindLastIndex(delegate(int recordPosition) { return recordPosition <= this.richTextBox.SelectionStart; });
				this.currentRecordNumericUpDown.Value = recordIndex == -1 ? 0 : recordIndex + 1;

				this.currentRecordValueChangingBySelectionChanged = false;
			};

			this.customButtonsPanel = new FlowLayoutPanel();

			// The buttons node is optional. Without it the panel stays empty, and layout leaves it
			// out because none of its controls is visible.
			XmlNode basicControlsElement = this.controlElement.SelectSingleNode("buttons");
			if (basicControlsElement != null)
			{
				commandForm.CreateBasicControls(basicControlsElement, this.valueElement.SelectSingleNode("buttons"), this.customButtonsPanel);

				// A layout change in the buttons panel is passed up to the parent so the container
				// can resize.
				this.customButtonsPanel.Layout += delegate(Object sender, LayoutEventArgs e)
				{
					CommandForm.PerformParentLayout(this, e);
				};
			}

			#region Maximum8500Control
			// 子コントロールを登録
			this.Controls.AddRange(new Control[] { this.titleLabel, this.toolFlowLayoutPanel, this.richTextBox, this.customButtonsPanel });
			#endregion Maximum8500Control
		}

		/// <summary>
		/// Builds the tool strip. The save button, the record navigator and the clear button are
		/// always created, but each is added only when its attribute on controlElement is "true".
		/// </summary>
		void createTopToolItemsControl(XmlElement controlElement)
		{
			// 子コントロールのために flowLayoutPanel を自動生成して
			this.toolFlowLayoutPanel = new FlowLayoutPanel()
			{
				BorderStyle = BorderStyle.FixedSingle,
				WrapContents = false
			};
			this.toolFlowLayoutPanel.Location = new Point(this.Padding.Left + this.toolFlowLayoutPanel.Margin.Left, this.titleLabel.Bottom + this.toolFlowLayoutPanel.Margin.Top);

			ToolTip toolTip = new ToolTip();

			this.saveFileButton = new XButton()
			{
				AutoSize = true,
				AutoSizeMode = AutoSizeMode.GrowAndShrink,
				FlatStyle = FlatStyle.Flat,
				ImageList = new ImageList()
				{
					TransparentColor = Color.Magenta,
					Images = { Properties.Resources.Save }
				},
				ImageIndex = 0
			};
			this.saveFileButton.FlatAppearance.BorderSize = 0;
			this.saveFileButton.Click += delegate
			{
				using (SaveFileDialog sfd = new SaveFileDialog())
				{
					// The default file name is built from the connected PBX name, the form name
					// and the current time.
					sfd.FileName = CommandProcessor.GetFileNameFrom(this.commandForm.CommandFormProcessor.LoginedPbxConnection.ConnectedPBX.PbxName, this.commandForm.Name, DateTime.Now);

					bool allowSaveFileAsRtf = this.valueElement.GetAttribute("allowSaveFileAsRtf") == "true";
					sfd.Filter = allowSaveFileAsRtf ? string.Join("|", new string[] { Properties.Resources.FileFilterRichText, Properties.Resources.FileFilterText }) : Properties.Resources.FileFilterText;
					sfd.RestoreDirectory = true;

					if (sfd.ShowDialog() == DialogResult.OK)
					{
						try
						{
							this.richTextBox.SaveFile(sfd.FileName, allowSaveFileAsRtf && sfd.FilterIndex == 1 ? RichTextBoxStreamType.RichText : RichTextBoxStreamType.PlainText);
						}
						catch (Exception exception)
						{
							// A failed save is shown to the user and is not rethrown.
							MessageBox.Show(string.Format("{0}\r\n{1}", Properties.Resources.FailedInSaveFile, exception.Message), Properties.Resources.ErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
					}
				}
			};
			toolTip.SetToolTip(this.saveFileButton, Properties.Resources.SaveToFile);
			if (controlElement.GetAttribute("saveButton") == "true") this.toolFlowLayoutPanel.Controls.Add(this.saveFileButton);

			XButton firstRecordButton = new XButton()
			{
				AutoSize = true,
				AutoSizeMode = AutoSizeMode.GrowAndShrink,
				FlatStyle = FlatStyle.Flat,
				Image = Properties.Resources.DataContainer_MoveFirstHS
			};
			firstRecordButton.FlatAppearance.BorderSize = 0;
			firstRecordButton.Click += delegate { this.showRecord(0); };
			toolTip.SetToolTip(firstRecordButton, Properties.Resources.ToFirstRecord);

			XButton previousRecordButton = new XButton()
			{
				AutoSize = true,
				AutoSizeMode = AutoSizeMode.GrowAndShrink,
				FlatStyle = FlatStyle.Flat,
				Image = Properties.Resources.DataContainer_MovePreviousHS
			};
			previousRecordButton.FlatAppearance.BorderSize = 0;
			// The spinner value is one-based, so value - 2 is the zero-based index of the previous
			// record. On record 1 this gives -1, which showRecord ignores.
			previousRecordButton.Click += delegate { this.showRecord((int)this.currentRecordNumericUpDown.Value - 2); };
			toolTip.SetToolTip(previousRecordButton, Properties.Resources.ToPreviousRecord);

			// Minimum and Maximum both start at 0; AppendControlText and ClearControlTexts keep
			// Maximum equal to the record count.
			this.currentRecordNumericUpDown = new XNumericUpDown()
			{
				Anchor = AnchorStyles.Left,
				AutoSize = false,
				Width = 80,
				Minimum = decimal.Zero,
				Maximum = decimal.Zero,
				TextAlign = HorizontalAlignment.Right,
				ThousandsSeparator = true
			};
			this.currentRecordNumericUpDown.ValueChanged += delegate(Object sender, EventArgs e)
			{
				// Each spinner change is written to the recordIndex attribute, whether the user or
				// SelectionChanged caused it.
				this.valueElement.SetAttribute("recordIndex", this.currentRecordNumericUpDown.Value.ToString());

				if (!this.currentRecordValueChangingBySelectionChanged) this.showRecord((int)this.currentRecordNumericUpDown.Value - 1);
			};

			this.recordCountLabel = new XHeaderLabel()
			{
				Anchor = AnchorStyles.Left,
				Text = "0"
			};

			XButton nextRecordButton = new XButton()
			{
				AutoSize = true,
				AutoSizeMode = AutoSizeMode.GrowAndShrink,
				FlatStyle = FlatStyle.Flat,
				Image = Properties.Resources.DataContainer_MoveNextHS
			};
			nextRecordButton.FlatAppearance.BorderSize = 0;
			// The one-based current value is also the zero-based index of the next record; past
			// the last record showRecord ignores it.
			nextRecordButton.Click += delegate { this.showRecord((int)this.currentRecordNumericUpDown.Value); };
			toolTip.SetToolTip(nextRecordButton, Properties.Resources.ToNextRecord);

			XButton lastRecordButton = new XButton()
			{
				AutoSize = true,
				AutoSizeMode = AutoSizeMode.GrowAndShrink,
				FlatStyle = FlatStyle.Flat,
				Image = Properties.Resources.DataContainer_MoveLastHS
			};
			lastRecordButton.FlatAppearance.BorderSize = 0;
			lastRecordButton.Click += delegate { this.showRecord(this.recordPositionList.Count - 1); };
			toolTip.SetToolTip(lastRecordButton, Properties.Resources.ToLastRecord);

			if (controlElement.GetAttribute("recordNavigator") == "true") this.toolFlowLayoutPanel.Controls.AddRange(
				new Control[]
				{
					firstRecordButton, 
					previousRecordButton,
					this.currentRecordNumericUpDown,
					new XHeaderLabel() { Anchor = AnchorStyles.Left, Text = " / " },
					this.recordCountLabel,
					nextRecordButton,
					lastRecordButton,
				});

			this.clearButton = new XButton()
			{
				AutoSize = true,
				AutoSizeMode = AutoSizeMode.GrowAndShrink,
				FlatStyle = FlatStyle.Flat,
				Image = Properties.Resources.Delete
			};
			this.clearButton.FlatAppearance.BorderSize = 0;
			this.clearButton.Click += delegate { this.ClearControlTexts(); };
			toolTip.SetToolTip(this.clearButton, Properties.Resources.Clear);
			if (controlElement.GetAttribute("clearButton") == "true") this.toolFlowLayoutPanel.Controls.Add(this.clearButton);

			// An empty tool panel is hidden, and GetAssumedControlRectangleDictionary then places
			// the text box directly under the title.
			if (this.toolFlowLayoutPanel.Controls.Count == 0)
			{
				this.toolFlowLayoutPanel.Visible = false;
			}
			else
			{
				foreach (Control control in this.toolFlowLayoutPanel.Controls)
				{
					control.Margin = Padding.Empty;
					control.Anchor = AnchorStyles.Left;
				}
			}
		}

		#region Maximum8500Control から移植
		/// <summary>
		/// Appends textBoxText to textBox.
		/// </summary>
		public void AppendControlText(string text, bool bold, bool underline, string foreColor, int newLineCount, bool beginRecord)
		{
			// Bold or underline applies only to this append, because SelectionFont is reset to the
			// default font after the text is added.
			FontStyle fontStyle = FontStyle.Regular;
			if (bold) fontStyle |= FontStyle.Bold;
			if (underline) fontStyle |= FontStyle.Underline;
			if (fontStyle != FontStyle.Regular) this.richTextBox.SelectionFont = new Font(this.richTextBox.Font, fontStyle);

			Color color;
			// An unknown foreColor key leaves the selection colour as it was, which is the default
			// colour after any earlier append.
			if (this.foreColorDictionary.TryGetValue(foreColor, out color)) this.richTextBox.SelectionColor = color;

			if (beginRecord)
			{
				// The record starts at the text length before this append, so its offset is where
				// this text begins.
				this.recordPositionList.Add(this.richTextBox.TextLength);
				this.recordFirstPartLengthList.Add(text.Length);
			}

			// A relayout is needed when the number of digits in the count changes while the
			// navigator is shown. Going from 999 to 1000 records compares "999" (3) with "1000"
			// (4), so the result is true.
			bool needParentDockingRelayout = this.recordCountLabel.Parent != null && this.recordCountLabel.Text.Length != this.recordPositionList.Count.ToString().Length;

			this.currentRecordNumericUpDown.Maximum = this.recordPositionList.Count;
			this.recordCountLabel.Text = this.recordPositionList.Count.ToString("N0");

			this.richTextBox.AppendText(text);

			// The reset comes before the newlines, so they and later text use the default font and
			// colour.
			this.richTextBox.SelectionFont = this.richTextBoxDefaultFont;
			this.richTextBox.SelectionColor = Control.DefaultForeColor;

			// Adds newLineCount line breaks; 0 adds none, and a negative count makes
			// Enumerable.Range throw.
			foreach (int l in Enumerable.Range(0, newLineCount)) this.richTextBox.AppendText(Environment.NewLine);

			this.newLineCount += newLineCount;

			this.updateValuesXmlInformation();

			// Resizes the tool panel to its preferred size so the wider or narrower count label
			// fits.
			if (needParentDockingRelayout) this.currentRecordNumericUpDown.Parent.Size = this.currentRecordNumericUpDown.Parent.PreferredSize;
		}

		/// <summary>
		/// Clears textBox contents.
		/// </summary>
		public void ClearControlTexts()
		{
			this.recordPositionList.Clear();
			this.recordFirstPartLengthList.Clear();

			this.newLineCount = 0;

			this.richTextBox.Clear();

			// Lowering Maximum to 0 also brings the spinner value down to 0. The ValueChanged
			// handler then stores recordIndex "0", and its showRecord(-1) call does nothing.
			this.currentRecordNumericUpDown.Maximum = this.recordPositionList.Count;
			this.recordCountLabel.Text = this.recordPositionList.Count.ToString();

			if(this.currentRecordNumericUpDown.Parent != null) this.currentRecordNumericUpDown.Parent.Size = this.currentRecordNumericUpDown.Parent.PreferredSize;

			this.updateValuesXmlInformation();
		}

		/// <summary>
		/// Publishes the text length, the newline total and the record count as attributes of the
		/// value element; both append and clear call it last.
		/// </summary>
		void updateValuesXmlInformation()
		{
			this.valueElement.SetAttribute("textLength", this.richTextBox.TextLength.ToString());
			this.valueElement.SetAttribute("newLineCount", this.newLineCount.ToString());
			this.valueElement.SetAttribute("recordCount", this.recordPositionList.Count.ToString());
		}

		/// <summary>
		/// recordIndex is zero-based; out-of-range values, including any value when there are no
		/// records, return without change.
		/// </summary>
		void showRecord(int recordIndex)
		{
			if (recordIndex < 0 || recordIndex >= this.recordPositionList.Count) return;

			this.richTextBox.DeselectAll();

			// First puts the caret at the start of the next record, or at the end of the text for
			// the last record, and scrolls there, so the whole record tends to come into view.
			// With starts [0, 40, 95], index 1 scrolls to 95 first.
			this.richTextBox.SelectionStart = this.recordPositionList.Count > recordIndex + 1 ? this.recordPositionList[recordIndex + 1] : this.richTextBox.TextLength;
			this.richTextBox.ScrollToCaret();

			// Then selects only the record's first part and scrolls back to its start. Index 1
			// with a first-part length of 12 selects characters 40 to 51.
			this.richTextBox.Select(this.recordPositionList[recordIndex], this.recordFirstPartLengthList[recordIndex]);
			this.richTextBox.ScrollToCaret();
		}

		/// <summary>
		/// Stacks the title, the visible tool panel, the text box and the buttons panel top to
		/// bottom, then gives any spare proposed height to the text box.
		/// </summary>
		protected override Dictionary<Control, Rectangle> GetAssumedControlRectangleDictionary(Size proposedSize, Dictionary<Control, int> controlPreferredHeightSpecifiedDictionary)
		{
			Dictionary<Control, Rectangle> controlRectangleDictionary = new Dictionary<Control, Rectangle>();

			// まずはコントロールを上から順次その左上座標から描画
			int controlMaximumWidth = proposedSize.Width - this.BorderDoubleSize.Width - this.Padding.Horizontal;

			Rectangle titleLabelRectangle = new Rectangle(this.titleLabel.Location, this.titleLabel.GetPreferredSize(new Size(controlMaximumWidth - this.titleLabel.Margin.Horizontal, 0)));
			controlRectangleDictionary.Add(this.titleLabel, titleLabelRectangle);

			if (this.toolFlowLayoutPanel.Visible) controlRectangleDictionary.Add(this.toolFlowLayoutPanel, new Rectangle(new Point(this.Padding.Left + this.toolFlowLayoutPanel.Margin.Left, titleLabelRectangle.Bottom + this.titleLabel.Margin.Bottom + this.toolFlowLayoutPanel.Margin.Top), this.toolFlowLayoutPanel.PreferredSize));

			// The text box starts 200 high. Its width is 300 while the form sizes itself to its
			// preferred size, and otherwise fills the available width with a minimum of 300.
			Rectangle richTextBoxRectangle = new Rectangle(this.Padding.Left + this.richTextBox.Margin.Left, (this.toolFlowLayoutPanel.Visible ? controlRectangleDictionary[this.toolFlowLayoutPanel].Bottom + this.toolFlowLayoutPanel.Margin.Bottom : titleLabelRectangle.Bottom + this.titleLabel.Margin.Bottom) + this.richTextBox.Margin.Top, this.commandForm.IsFormSizingToPreferred ? 300 : Math.Max(300, controlMaximumWidth - this.richTextBox.Margin.Horizontal), 200);
			controlRectangleDictionary.Add(this.richTextBox, richTextBoxRectangle);

			Rectangle buttonsPanelRectangle = Rectangle.Empty;
			if (this.customButtonsPanel.Controls.Cast<Control>().Any(delegate(Control control) { return control.Visible; }))
			{
				// The buttons panel is sized for a width equal to the rightmost edge placed so
				// far, plus right padding and border.
				buttonsPanelRectangle = new Rectangle
				(
					new Point(this.Padding.Left + this.customButtonsPanel.Margin.Left, richTextBoxRectangle.Bottom + this.richTextBox.Margin.Bottom + this.customButtonsPanel.Margin.Top),
					this.customButtonsPanel.GetPreferredSize
					(
						new Size
						(
							controlRectangleDictionary.Max
							(
								delegate(KeyValuePair<Control, Rectangle> kvp) { return kvp.Value.Right + kvp.Key.Margin.Right; }
							) + this.Padding.Right + this.BorderSize.Width,
							0
						)
					)
				);

				controlRectangleDictionary.Add(this.customButtonsPanel, buttonsPanelRectangle);
			}

			// If the proposed height is 500 and the preferred height is 420, the text box grows by
			// 80 and the buttons panel moves down 80. A proposed height at or below the preferred
			// height changes nothing.
			int heightDiff = proposedSize.Height - this.GetPreferredSize(proposedSize, controlRectangleDictionary).Height;
			if (heightDiff > 0)
			{
				controlRectangleDictionary[this.richTextBox] = new Rectangle(richTextBoxRectangle.X, richTextBoxRectangle.Y, richTextBoxRectangle.Width, richTextBoxRectangle.Height + heightDiff);

				if (controlRectangleDictionary.ContainsKey(this.customButtonsPanel)) controlRectangleDictionary[this.customButtonsPanel] = new Rectangle(buttonsPanelRectangle.X, buttonsPanelRectangle.Y + heightDiff, buttonsPanelRectangle.Width, buttonsPanelRectangle.Height);
			}

			return controlRectangleDictionary;
		}
		#endregion Maximum8500Control から移植
	}
}
