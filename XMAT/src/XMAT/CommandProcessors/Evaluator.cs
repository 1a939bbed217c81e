using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.Windows.Forms;
using Util;
using XMAT.Properties;

namespace XMAT.CommandProcessors
{
	/// <summary>
	/// Base for the per-type checkers of one control value; the value lives in ValueElement's text
	/// and its status in ValueElement's "status" attribute, so the XML document is the only store.
	/// </summary>
	public abstract class Evaluator : IComparable
	{
		/**
		 *  <summary>Control (XML Element) to be evaluated</summary>
		 */
		public readonly XmlElement ControlElement;

		/**
		 *  <summary>Element that contains Value for ControlElement</summary>
		 */
		public readonly XmlElement ValueElement;

		/**
		 *  <summary>Element that contains Dynamic Limitation for ControlElement</summary>
		 */
		public readonly XmlElement DynamicLimitationElement;

		/**
		 *  <summary>Element that contains OnChange Process for ControlElement</summary>
		 */
		public readonly XmlElement OnChangeProcessElement;

		/**
		 *  <summary>Element that contains Validating Process for ControlElement</summary>
		 */
		public readonly XmlElement ValidatingProcessElement;

		/**
		 *  <summary>Element that contains Validated Process for ControlElement</summary>
		 */
		public readonly XmlElement ValidatedProcessElement;

		/// <summary>
		/// Always holds three entries in the order OnChange, Validating, Validated; any of them may
		/// be null when the control defines no such process.
		/// </summary>
		public readonly List<XmlElement> EventProcessElementList;

		/**
		 *  <summary>Short name of ControlElement that is used by the operator</summary>
		 */
		public readonly string ShortNameLabelText;

		/**
		 *  <summary>Regular name of ControlElement that is used by the operator</summary>
		 */
		public readonly string RegularNameLabelText;

		/// <summary>
		/// True when the value element sits directly under a parent whose controlType is "range".
		/// </summary>
		protected readonly bool IsRangePart;

		/// <summary>
		/// Only the "start" child of a range counts as the start part; any other child is treated
		/// as the end.
		/// </summary>
		protected readonly bool IsRangeStartPart;

		/**
		 *  <summary>Null or an error message that indicates present value of ControlElement is not valid.</summary>
		 */
		public string ErrorMessage;

		/**
		 *  <summary>True if that is in keyControls.xml, False if that is in controls.xml.</summary>
		 */
		private readonly bool isKeyControl;

		/**
		 *  <summary>Validates specified value on the limitation of the specified source element.</summary>
		 */
		protected abstract ValidateResult Validate(string value, SourceElementType sourceElementType);

		/**
		 *  <summary>Gets the tips of the attributes that are individual to the evaluator.</summary>
		 */
		protected abstract string GetIndividualToolTipText(bool forBatch);

		/// <summary>
		/// Longest text accepted for input, taken from the dynamic limitation.
		/// </summary>
		public abstract int MaxLength
		{
			get;
		}

		/// <summary>
		/// Longest text shown, taken from the control's own limits.
		/// </summary>
		public abstract int MaxDisplayLength
		{
			get;
		}

		/**
		 *  <summary>Constructor</summary>
		 *  <param name="controlElement">Control (XML Element) to be evaluated</param>
		 *  <param name="valueElement">Element that contains Value for ControlElement</param>
		 *  <param name="dynamicLimitationElement">Element that contains Dynamic Limitation for ControlElement</param>
		 */
		public Evaluator(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
		{
			ControlElement = controlElement;
			ValueElement = valueElement;
			DynamicLimitationElement = dynamicLimitationElement;
			// Fixed at construction; moving the element later does not change it.
			isKeyControl = XmlUtil.HasAncestorNode(controlElement, "keyControls");

			//	<OnChangeProcess>, <ValidatingProcess>, <ValidatedProcess>
			OnChangeProcessElement = controlElement.SelectSingleNode("onChangeProcess") as XmlElement;
			ValidatingProcessElement = controlElement.SelectSingleNode("validatingProcess") as XmlElement;
			ValidatedProcessElement = controlElement.SelectSingleNode("validatedProcess") as XmlElement;

			EventProcessElementList = new List<XmlElement>(new XmlElement[] {
				OnChangeProcessElement,
				ValidatingProcessElement,
				ValidatedProcessElement,
			});

			XmlElement sourceElement;

			// Grid rows carry no labels of their own, so the labels are read from the matching
			// column under the grid's "columns" element, three levels up.
			if (valueElement.ParentNode.Name == "row") {

				sourceElement = valueElement.SelectSingleNode(
						string.Format("../../../{0}/{1}",
								"columns",
								valueElement.Name)) as XmlElement;
			}
			else {

				sourceElement = valueElement;
			}

			ShortNameLabelText = sourceElement.GetAttribute("shortNameLabelText");
			RegularNameLabelText = sourceElement.GetAttribute("regularNameLabelText");

			// The cast assumes the parent is an element, which holds for any value element below
			// the document root.
			IsRangePart =
					((XmlElement) valueElement.ParentNode).GetAttribute("controlType") == "range";
			IsRangeStartPart = IsRangePart && valueElement.Name == "start";

			// Runs last because Initialize is virtual and overrides read the limitation and value
			// elements assigned above; a subclass field initializer has run, but its constructor
			// body has not.
			Initialize();
		}

		/**
		 *  <summary>Initialize value and status</summary>
		 */
		public virtual void Initialize()
		{
			// A default is stored through SetValue, so it is validated and the partial values are
			// filled; without a default the text is just cleared.
			if (HasDefaultValue) {

				SetValue(DefaultValue);
			}
			else {

				ValueElement.InnerText = string.Empty;
			}

			// Set after the value so a default never leaves the control looking already set.
			Status = ControlStatus.NotSet;
		}

		/**
		 *  <summary>Accesses Value for ControlElement.</summary>
		 *  <value>String of XML element of Value</value>
		 */
		public virtual string Value
		{
			get
			{
				return ValueElement.InnerText;
			}
			protected set
			{
				ValueElement.InnerText = value;
			}
		}

		/**
		 *  <summary>Whether has error</summary>
		 *  <value>True if present value of ControlElement is not valid, False if valid.</value>
		 */
		public bool IsError
		{
			get
			{
				return !string.IsNullOrEmpty(ErrorMessage);
			}
		}

		/**
		 *  <summary>Sets text value in prior validating. And validates.</summary>
		 *  <param name="value">Text to set</param>
		 *  <returns>null if validate OK, error message if validate NG</returns>
		 *  <remarks>
		 *   value will be set invariably.
		 *   However, return terms when value is not inside limitation, <c>value</c> is judged as Error.
		 *  </remarks>
		 */
		public virtual ValidateResult SetValue(string value)
		{
			// The control limits are checked first; a value outside them is not stored at all and
			// ErrorMessage is left as it was.
			ValidateResult result = Validate(value, SourceElementType.Control);

			if (!result.IsError) {

				Value = value;
				SetPartialValues();

				// A value inside the control limits but outside the dynamic limitation is still
				// stored, and is reported with the flag set in the ValidateResult copy and
				// recorded in ErrorMessage.
				result = Validate(value, SourceElementType.DynamicLimitation);
				if (result.IsError) {

					result = new ValidateResult(result, true);
					ErrorMessage = result.Message;
				}
				else {

					ErrorMessage = null;
				}
			}

			return result;
		}

		/**
		 *  <summary>Gets display text</summary>
		 */
		public virtual string GetDisplayValue()
		{
			return Value;
		}

		/// <summary>
		/// Hook for subclasses that pad or reformat a raw value; the base returns it unchanged.
		/// </summary>
		public virtual string GetDisplayValue(string value)
		{
			return value;
		}

		public virtual string GetOpLogText()
		{
			return GetDisplayValue();
		}

		/**
		 *  <summary>Validates specified value on limitation.</summary>
		 *  <param name="value">String to validate limitation</param>
		 *  <returns>null if value is OK, error message if value is NG</returns>
		 */
		public ValidateResult Validate(string value)
		{
			// Checks against the dynamic limitation only, never against the control limits.
			return Validate(value, SourceElementType.DynamicLimitation);
		}

		/**
		 *  <summary>Sets the attribute of limitation.</summary>
		 *  <param name="name">Name of the attribute</param>
		 *  <param name="value">Value of the attribute</param>
		 *  <returns>null if value is OK, error message if value is NG</returns>
		 *  <remarks>
		 *   If the attribute value outside the limitation, the attribute value does not change and
		 *   the return value becomes an error message.
		 *  </remarks>
		 */
		public virtual ValidateResult SetAttribute(string name, string value)
		{
			// "omissible" is reported as read only; any other name is unsupported in the base.
			if (name == "omissible") {

				return new ValidateResult(Resources.ReadOnly);
			}

			return new ValidateResult(Resources.UnsupportedAttributeName);
		}

		/**
		 *  <summary>Sets the value of subordinate to suit the parent's value.</summary>
		 */
		protected virtual void SetPartialValues()
		{
		}

		/**
		 *  <summary>Whether furnishing a default value</summary>
		 *  <value>True if furnishing a default value, False if not furnishing.</value>
		 */
		public bool HasDefaultValue
		{
			get
			{
				// Throws NullReferenceException if the evaluator was built without a dynamic
				// limitation element.
				return DynamicLimitationElement.HasAttribute("default");
			}
		}

		/**
		 *  <summary>Accesses default value to set if value does not exist.</summary>
		 *  <exception cref="System.ApplicationException">if default value does not exist.</exception>
		 *  <value>String of default value</value>
		 */
		public string DefaultValue
		{
			get
			{
				if (HasDefaultValue) {

					return DynamicLimitationElement.GetAttribute("default");
				}
				else {

					throw new ApplicationException();
				}
			}
		}

		/**
		 *  <summary>Returns display-enabled condition.</summary>
		 *  <remarks>
		 *   However false for not-display-enabled, but self-editable, whether externally there is no colorchange.
		 *  </remarks>
		 *  <value>True if enabled, False if disabled</value>
		 */
		public bool IsEnabled
		{
			get
			{
				// A missing attribute means enabled; a value that is not "true" or "false" makes
				// bool.Parse throw.
				return !ValueElement.HasAttribute("enabled") ||
					 bool.Parse(ValueElement.GetAttribute("enabled"));
			}
		}

		/**
		 *  <summary>Returns whether can be displayed or not.</summary>
		 *  <value>True if visible, False if invisible</value>
		 */
		public bool IsVisible
		{
			get
			{
				return !ValueElement.HasAttribute("visible") ||
					 bool.Parse(ValueElement.GetAttribute("visible"));
			}
		}

		/**
		 *  <summary>Returns if can be omissible or not.</summary>
		 *  <value>True if omissible, False if not omissible</value>
		 */
		public bool IsOmissible
		{
			get
			{
				// Missing means not omissible, the opposite of the enabled and visible defaults.
				return DynamicLimitationElement.HasAttribute("omissible") &&
					 bool.Parse(DynamicLimitationElement.GetAttribute("omissible"));
			}
		}

		/**
		 *  <summary>Whether keyControls.</summary>
		 *  <value>True if that is in keyControls.xml, False if that is in controls.xml.</value>
		 */
		public bool IsKeyControl
		{
			get
			{
				return isKeyControl;
			}
		}

		/**
		 *  <summary>Gets the tips of all attributes that limits value.</summary>
		 *  <value>Full text of the tips</value>
		 */
		public string GetToolTipText(bool forBatch)
		{
			// The individual tip comes first and the omissible note, if any, on the next line.
			List<string> text = new List<string>();
			text.Add(GetIndividualToolTipText(forBatch));

			if (IsOmissible) {

				text.Add(Resources.ToolTipOmissible);
			}
			return string.Join("\n", text.ToArray());
		}

		/**
		 *  <summary>Element of pbxData in referring loginData file (login.xml)</summary>
		 */
		protected XmlElement ValuesLoginPbxElement
		{
			get
			{
				return (XmlElement) DynamicLimitationElement.OwnerDocument.DocumentElement.SelectSingleNode(
						string.Format("{0}",
								"loginPbxData"));
			}
		}

		/// <summary>
		/// Evaluates the control's "fpc" XPath from the value element; an empty attribute or any
		/// evaluation failure gives null.
		/// </summary>
		protected XmlNode EvaluateFpcRefNode()
		{
			string evaluateString = ControlElement.GetAttribute("fpc");

			if (string.IsNullOrEmpty(evaluateString)) {

				return null;
			}

			try {

				return XmlUtil.GetNode(
						CommandProcessor.EvaluateXPathAsNodeIterator(ValueElement, evaluateString));
			}
			catch {
				return null;
			}
		}

		/// <summary>
		/// Finds the limitation for the current FPC under pbxData/readPbxData; null when the FPC
		/// node is missing, its control is shown but not yet Validated, or the text is not a number
		/// from 0 to 253.
		/// </summary>
		protected XmlElement GetPbxDataChildLimitationElement(string limitationElementName = null)
		{
			if (limitationElementName == null)
				limitationElementName = ControlElement.Name;

			XmlNode controlNode = EvaluateFpcRefNode();
			if (controlNode == null) {

				return null;
			}

			XmlElement controlElement = controlNode as XmlElement;
			if (controlElement != null) {

				if (XmlUtil.HasAncestorNode(controlElement, "controls")) {

					// The status test only applies to an FPC control that has a status and is
					// displayed and enabled; a hidden FPC control is used as it stands.
					if (controlElement.HasAttribute("status") &&
							IsValueElementVisibleToAncestorNode(
								controlElement, ControlElement.OwnerDocument, true)) {

						if (controlElement.GetAttribute("status") != ControlStatus.Validated.ToString()) {

							return null;
						}
					}
				}
			}

			byte fpc;
			// byte.TryParse already rejects anything outside 0 to 255, so the next test only has
			// to cut off 254 and 255.
			if (!byte.TryParse(controlNode.InnerText, out fpc)) {

				return null;
			}

			if (fpc > FpcEvaluator.MAX_VALUE) {

				return null;
			}

			return (XmlElement) DynamicLimitationElement.OwnerDocument.DocumentElement.SelectSingleNode(
					string.Format("{0}/{1}[@{2}='{3}']/{4}",
							"pbxData",
							"readPbxData",
							"fpc",
							fpc,
							limitationElementName));
		}

		/**
		 *  <summary>Accesses of ControlElement's state attribute.</summary>
		 *  <value>ControlStatus of ControlElement's state</value>
		 */
		public virtual ControlStatus Status
		{
			get
			{
				// Throws if the "status" attribute is missing or is not a ControlStatus name.
				return (ControlStatus) Enum.Parse(typeof (ControlStatus), ValueElement.GetAttribute("status"));
			}
			set
			{
				ValueElement.SetAttribute("status", value.ToString());
			}
		}

		protected XmlElement GetLimitationSourceElement(SourceElementType sourceElementType)
		{
			// Control means the fixed limits in the control definition; any other type reads the
			// dynamic limitation element.
			return sourceElementType == SourceElementType.Control ? ControlElement : DynamicLimitationElement;
		}

		/**
		 *  <summary>Compares texts of value.</summary>
		 *  <param name="other">Control to compare</param>
		 *  <returns>True if equal, False if not equal</returns>
		 */
		public virtual int CompareTo(object other)
		{
			// Compares the text ordinally-by-culture, so "10" sorts before "9"; subclasses holding
			// numbers override this.
			return Value.CompareTo(((Evaluator) other).Value);
		}

		public XmlElement GetEventProcessElement(string elementName)
		{
			return (XmlElement) ControlElement.SelectSingleNode(elementName);
		}

		/// <summary>
		/// Builds a path of labels from the value element up to the child of the document element,
		/// e.g. "Trunk/Start" for the start of a range labelled Trunk.
		/// </summary>
		public string GetLabelTextWithPath(bool isShortName)
		{
			var text = new List<string>();
			string LabelTextAttributeName = (isShortName ? "shortNameLabelText" : "regularNameLabelText");

			//	for UP loop
			for (
					//	set up of UP loop
					XmlElement endNode = ValueElement.OwnerDocument.DocumentElement,
							node = ValueElement;

					//	exit condition of UP loop
					node != null && node.ParentNode != endNode;

					//	traverse to parent of path
					node = node.ParentNode as XmlElement){

				//	get LabelText of the current node
				string text_element = node.GetAttribute(LabelTextAttributeName);

				XmlElement parentNode = (XmlElement) node.ParentNode;
				if (parentNode.GetAttribute("controlType") == "range") {

					// Range children are labelled by position, not by their own attributes.
					text_element =
							 (node.Name == "start" ? Resources.Range_Start : Resources.Range_End);
				}

				//	if a grid row
				if (parentNode.Name == "row") {

					// row, rows, then the grid element that holds both "rows" and "columns".
					XmlElement gridNode = (XmlElement) node.ParentNode.ParentNode.ParentNode;
					XmlElement columnNode = gridNode.SelectSingleNode(
							string.Format("{0}/{1}", "columns", node.Name)) as XmlElement;

					//	switch gridStyle
					switch (gridNode.GetAttribute("controlType")) {
					case "grid":

						//	{shortNameLabelText | regularNameLabelText} of grid column
						text_element = columnNode.GetAttribute(LabelTextAttributeName);

						//	switch showRowIndex
						switch (gridNode.GetAttribute("showRowIndex")) {

						// Row index attributes are taken as 1-based, so "from0" prints one less,
						// e.g. index "3" gives "[2]".
						case "from0":	//	Subtract 1

							//	# of grid row (== <row>)
							text_element += string.Format("[{0}]", int.Parse(parentNode.GetAttribute("index")) - 1);

							break;

						case "from1":	//	Print as it is

							//	# of grid row (== <row>)
							text_element +=	string.Format("[{0}]", parentNode.GetAttribute("index"));

							break;
						}

						break;

					case "horizontalGrid":

						text_element = string.Format("{0}/{1}",
														columnNode.GetAttribute(LabelTextAttributeName),
														parentNode.GetAttribute(LabelTextAttributeName));

						// Skips the row and rows levels; the loop step then moves to the grid
						// itself, since the row label is already in this entry.
						node = parentNode.ParentNode as XmlElement;

						break;
					}
				}
				//	if a tableGrid field
				else if (((XmlElement) parentNode.ParentNode).GetAttribute("controlType") == "tableGrid") {

					string gridKeyText = parentNode.GetAttribute("shortNameLabelText");

					//	if key text is not empty
					if (!string.IsNullOrEmpty(gridKeyText)) {

						//	append bracketted key text at tail
						text_element = string.Format("{0}[{1}]", text_element, gridKeyText);
					}

					// Skips the key element so its label is not added a second time.
					node = parentNode;
				}

				//	add up path elements
				if (!string.IsNullOrEmpty(text_element)) {

					text.Add(text_element);
				}
			}

			// Labels are collected from leaf to root, so they are reversed to read from the top.
			text.Reverse();

			//	assemble LabelText
			return string.Join("/", text.ToArray());
		}

		/**
		 *  <summary>Returns whether can be displayed (enabled and visible) or not
		 *  to all ancestor nodes by displayed check (enabled and visible) of ancestor node.</summary>
		 *  <param name="isConsiderDisabledAsInvisible">True if considering a disabled control as a invisible
		 *  in this method, False if considering a disabled control as a visible in this method</param>
		 *  <value>True if displayed (enabled and visible) to all ancestor nodes, False if not</value>
		 */
		public virtual bool IsValueElementVisibleToAncestorNode(bool isConsiderDisabledAsInvisible)
		{
			return IsValueElementVisibleToAncestorNode(ValueElement, ControlElement.OwnerDocument, isConsiderDisabledAsInvisible);
		}

		/**
		 *  <summary>Returns whether can be displayed (enabled and visible) or not
		 *  to all ancestor nodes by displayed check (enabled and visible) of ancestor node.</summary>
		 *  <param name="valueElement">Source Element</param>
		 *  <param name="controlDocument">Control Document</param>
		 *  <param name="isConsiderDisabledAsInvisible">True if considering a disabled control as a invisible
		 *  in this method, False if considering a disabled control as a visible in this method</param>
		 *  <value>True if displayed (enabled and visible) to all ancestor nodes, False if not</value>
		 */
		public static bool IsValueElementVisibleToAncestorNode(
				XmlElement valueElement, XmlDocument controlDocument, bool isConsiderDisabledAsInvisible)
		{
			// For a range part the check starts at the range element, so the start and end share
			// one visibility.
			for (
					XmlNode node =
						((XmlElement) valueElement.ParentNode).GetAttribute("controlType") == "range" ?
							valueElement.ParentNode : valueElement;
					node.Name != "controls";				//	exit from <controls> to root element
					node = node.ParentNode) {

				XmlElement element = (XmlElement) node;

				bool visibility;

				//	if checked status of CanTouch
				if (isConsiderDisabledAsInvisible) {

					//	check of displayed status of CanTouch is disabled
					if (!bool.TryParse(element.GetAttribute("enabled"), out visibility) || !visibility) {

						return false;
					}
				}

				XmlElement parent = (XmlElement) element.ParentNode;

				if (parent.Name == "row") {

					if (XmlUtil.HasAncestorNode(valueElement, "retractedGridRow")) {

						return false;
					}

					XmlElement columnNode =
							(XmlElement) element.SelectSingleNode(
									string.Format("../../../{0}/*[name()='{1}']",
											"columns",
											element.Name));

					//	check of displayed status of CanTouch
					//	if checked status of CanTouch
					if (isConsiderDisabledAsInvisible) {

						//	check of displayed status of CanTouch is disabled
						if (!bool.TryParse(columnNode.GetAttribute("enabled"), out visibility) ||
								!visibility) {

							return false;
						}
					}

					// In grids visibility is taken from the column, and a missing attribute counts
					// as hidden.
					if (!bool.TryParse(columnNode.GetAttribute("visible"), out visibility) || !visibility) {

						return false;
					}

					// Jumps to rows so the loop step lands on the grid element.
					node = node.ParentNode.ParentNode;
				}
				else {
					//	check of displayed status of CanTouch
					if (!bool.TryParse(element.GetAttribute("visible"), out visibility) || !visibility) {

						return false;
					}

					//	judge specified style
					switch (parent.GetAttribute("controlType")) {

					case "selectGroup":

						//	same behavior with XmlPathRadioButtonSelectGroup
						XmlElement sourceNode = GetCorrespondingControlElement(element, controlDocument);
						if (sourceNode == null) {

							return false;
						}

						// The case value is a space separated list; the group's current value must
						// be one of its entries.
						var values = new List<string>(((XmlElement)XmlUtil.GetAncestorNode(sourceNode, "case")).GetAttribute("value").Split(
								new char[] {' '},
								StringSplitOptions.RemoveEmptyEntries));
						if (values.IndexOf(parent.GetAttribute("value")) < 0) {

							return false;
						}

						break;

					case ("checkBoxGroup"):
						//	same behavior with XmlPathCheckBoxGroup

						if (parent.GetAttribute("value") != parent.GetAttribute("onValue")) {

							return false;
						}

						break;

					case "page":

						XmlElement pagesNode = parent.ParentNode as XmlElement;
						// When all pages are validated, a control on a page that is not shown
						// still counts as displayed.
						if (pagesNode.GetAttribute("validateAllPages") == "false" &&
								pagesNode.GetAttribute("value") != parent.GetAttribute("value")) {

							return false;
						}

						break;
					}

					XmlElement gridNode = parent.ParentNode as XmlElement;
					if (gridNode != null && gridNode.GetAttribute("controlType") == "tableGrid") {

						// Skips the key level, as GetLabelTextWithPath does.
						node = parent;
					}
				}
			}

			return true;
		}

		/**
		 *  <summary>Gets the corresponding element of controls.xml.</summary>
		 *  <param name="valueElement">Value element (element of login.xml, vMachinesetInfo.xml)</param>
		 *  <param name="controlDocument">Control Document</param>
		 *  <returns>The corresponding element of controls.xml</returns>
		 *  <remarks>
		 *  The form of ValueElement is subject to the following limitations.
		 *  Following example, <c>ValueElement</c> is <c>&lt;day&gt;</c>.
		 *   <code>
		 *    &lt;data id="date"&gt;
		 *      &lt;year&gt;...&lt;/year&gt;
		 *      &lt;separater&gt;/&lt;/separater&gt;
		 *      &lt;month&gt;...&lt;/month&gt;
		 *      &lt;separater&gt;/&lt;/separater&gt;
		 *      &lt;day&gt;...&lt;/day&gt;
		 *     &lt;/data&gt;
		 *   </code>
		 *  <code>valueElement</code> exists between &lt;data id="..."&gt; and &lt;/data&gt;.
		 *  </remarks>
		 */
		public static XmlElement GetCorrespondingControlElement(
				XmlElement valueElement, XmlDocument controlDocument)
		{
			//	get map of ValueElement
			var text = new List<string>();

			// Row and rows levels are left out because controls.xml holds one definition per
			// column, not per row.
			for (XmlNode node = valueElement;
					 node.ParentNode != valueElement.OwnerDocument.DocumentElement;
					 node = node.ParentNode) {

				switch (node.Name) {

				case "rows":
				case "row":

					break;

				default:

					//	add to route
					text.Add(node.Name);
					break;
				}
			}
			text.Reverse();

			//	assemble path string from text array
			var evaluateString = new StringBuilder(".");

			foreach (string element in text) {

				// Each step uses "//", so an id may be matched at any depth below the previous
				// match; the first match wins.
				evaluateString.Append(string.Format("//*[@{0}='{1}']", "id", element));
			}

			return controlDocument.DocumentElement.SelectSingleNode(evaluateString.ToString()) as
					XmlElement;
		}

		/**
		 *  <summary>Determines whether and element which is in loginData or setting value
		 *  is target of storing to op-logging file.</summary>
		 *  <returns>True if target to output, False if not</returns>
		 */
		public bool IsValueElementOutputOpLogToAncestorNode()
		{
			// Only outputToOpLog attributes holding another value exclude the element; missing
			// attributes allow output.
			return ValueElement.SelectSingleNode(
					string.Format("ancestor-or-self::*[@{0}!='true']", "outputToOpLog")) == null;
		}

		public bool IsValueEmpty
		{
			get
			{
				return string.IsNullOrEmpty(Value);
			}
		}

		public virtual string GetNormalizedValue(string rawValue)
		{
			return rawValue;
		}

		public virtual string GetMinControlValue()
		{
			return null;
		}

		public virtual string GetMaxControlValue()
		{
			return null;
		}

		public virtual string GetCalculatedControlValue(string baseValue, int delta)
		{
			return null;
		}

		/// <summary>
		/// Returns null when disabled, when no min or max is known, or for keys other than the four
		/// handled.
		/// </summary>
		public string GetUpDownControlValue(string baseValue, Keys keyData)
		{
			if (!IsEnabled) {

				return null;
			}

			string minValue = GetMinControlValue();
			string maxValue = GetMaxControlValue();
			if (minValue == null || maxValue == null) {

				return null;
			}

			minValue = GetNormalizedValue(minValue);
			maxValue = GetNormalizedValue(maxValue);
			string normalizedBaseValue = GetNormalizedValue(baseValue);

			string calculatedValue = null;

			switch (keyData) {

			case Keys.Up:

				// With an empty box Up starts at the minimum and Down at the maximum; at a limit a
				// single step wraps to the other limit.
				if (baseValue.Length == 0) {

					calculatedValue = minValue;
				}
				else {

					calculatedValue =
							(normalizedBaseValue == maxValue ? minValue : GetCalculatedControlValue(normalizedBaseValue, 1));
				}
				break;

			case Keys.Down:

				if (baseValue.Length == 0) {

					calculatedValue = maxValue;
				}
				else {

					calculatedValue =
							(normalizedBaseValue == minValue ? maxValue : GetCalculatedControlValue(baseValue, -1));
				}
				break;

			case (Keys.Control | Keys.Up):

				// Ctrl+Up and Ctrl+Down jump straight to the maximum and minimum.
				calculatedValue = maxValue;
				break;

			case (Keys.Control | Keys.Down):

				calculatedValue = minValue;
				break;
			}

			if (calculatedValue != null) {

				return GetDisplayValue(calculatedValue);
			}
			else {

				return null;
			}
		}

		public virtual IEnumerable<string> GetValuesForListupAll()
		{
			// A range part yields only its own end: the minimum for the start, the maximum for the
			// end.
			if (IsRangePart) {

				yield return IsRangeStartPart ? GetMinControlValue() : GetMaxControlValue();
			}
			else {

				foreach (string value in GetValuesForListupAllExceptRange()) {

					yield return value;
				}
			}
		}

		protected virtual IEnumerable<string> GetValuesForListupAllExceptRange()
		{
			string value = GetMinControlValue();
			if (value == null) {

				// Without a minimum a single null is yielded, not an empty sequence.
				yield return null;
			}
			else {

				yield return value;

				string maxValue = GetMaxControlValue();
				// Steps up by one from the minimum, skipping values that fail validation, until
				// the maximum is reached or a step returns null.
				do {

					value = GetCalculatedControlValue(value, 1);

					if (!Validate(value).IsError) {

						yield return value;
					}
				} while (value != null && GetNormalizedValue(value) != GetNormalizedValue(maxValue));
			}
		}
	}
}
