/*
 * Runs a form described by UI XML in batch mode, one data-file record at a time, with no user
 * interaction. LoadAndCreateXmlDocuments must run first. It strips display-only controls, builds
 * the values document with pre-sized grid rows, creates one evaluator per value element and
 * numbers those elements in enumeration order so that each number is a field position in a record.
 * ProcessRecord then pushes a record's string fields through setControlValues, which validates
 * them, runs their event processes and checks grid rows. If the caller asks to apply, it next runs
 * the Get, Del or Set common button process. The overridden process handlers replace dialogs,
 * option lists and operation logging with recorded messages, no-ops or errors. They also keep grid
 * rows that are hidden or removed in a separate retracted-rows area, so rows can be restored for
 * the next record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using System.Xml.XPath;
using PbxCommunicator;
using MenuNodeLib;
using PbxCommunicator.SignalProcessor;
using Util;
using XMAT;
using XMAT.Properties;

namespace XMAT.CommandProcessors
{
    /// <summary>
    /// Batch-mode processor; fields set while a record is loaded (messages, callbacks, operating
    /// row, field-setting flag) are overwritten on each ProcessRecord call, so one instance handles
    /// records one after another.
    /// </summary>
    public class BatchCommandProcessor : CommandProcessor
    {
        // define UI

        public enum MessageIcons
        {
            /// <summary>
            /// These lowercase names are the exact texts accepted from a message box's icon
            /// attribute, because DoShowMessageBoxProcess converts that text with a case-sensitive
            /// Enum.Parse.
            /// </summary>
            none,
            error,
            information,
            exclamation,
            question
        }

        /// <summary>
        /// Outcome of one batch step: the result type, the record field position to blame, a
        /// message and an icon that together let callers classify the record as error, warning or
        /// success.
        /// </summary>
        public class BatchProcessResult
        {
            public readonly ProcessResultType ProcessResultType;
            /// <summary>
            /// Position of the offending field in the record's values array, or -1 when the result
            /// points at no field.
            /// </summary>
            public readonly int ErrorFieldIndex;
            public readonly string Message;
            public readonly MessageIcons MessageIcon;

            /// <summary>
            /// Builds a result that blames no field, so ErrorFieldIndex is -1.
            /// </summary>
            public BatchProcessResult(ProcessResultType processResultType, string message, MessageIcons messageIcon)
            {
                this.ProcessResultType = processResultType;
                this.ErrorFieldIndex = -1;
                this.Message = message;
                this.MessageIcon = messageIcon;
            }

            /// <summary>
            /// Chains to the three-argument constructor first and then overwrites the -1 field
            /// index with the given position.
            /// </summary>
            public BatchProcessResult(ProcessResultType processResultType, int errorFieldIndex, string message, MessageIcons messageIcon)
                : this(processResultType, message, messageIcon)
            {
                this.ErrorFieldIndex = errorFieldIndex;
            }

            /// <summary>
            /// A record counts as failed either when processing did not end normally or when it
            /// ended normally but the last recorded message box carried the error icon; for example
            /// NORMAL_END with MessageIcons.error returns true.
            /// </summary>
            public bool IsError()
            {
                bool result = false;
                if (this.ProcessResultType != ProcessResultType.NORMAL_END) result = true;
                else if (this.MessageIcon == MessageIcons.error) result = true;
                return result;
            }

            /// <summary>
            /// Only a normal end with the exclamation icon is a warning; ProcessRecord produces
            /// exactly this pair when validation problems were recorded during button processing.
            /// </summary>
            public bool IsWarning()
            {
                bool result = false;
                if (this.ProcessResultType == ProcessResultType.NORMAL_END && this.MessageIcon == BatchCommandProcessor.MessageIcons.exclamation) result = true;
                return result;
            }
        }

        /// <summary>
        /// Get, Del and Set each map to a common button; Execute maps to none, so
        /// HasCommonButtonElement is false for it and setControlValues stops at the first non-key
        /// field for it, as for Get and Del.
        /// </summary>
        public enum RecordAction
        {
            Get,
            Del,
            Set,
            Execute
        }

        // define instance
        public static BatchCommandProcessor Create(MenuNode menuNode, PbxCommunicator.PBXConnection pbxConnection, PbxCommunicator.PBXInformation targetPbxInformation, DirectoryInfo directoryInfo, string name, string description, byte adoptiveFormatId, string lang, bool isShortName, PbxCommunicator.SignalProcessor.CDLProcessor cdlProcessor, bool isOnline)
        {
            // Chooses the concrete processor from the menu node's execute type; BatchListup gets a
            // null progress callback, and every other type is rejected with ArgumentException.
            switch (menuNode.Tag.ExecuteType)
            {
                case ExecuteType.Batch:
                    return new BatchCommandProcessor(pbxConnection, targetPbxInformation, directoryInfo, name, description, adoptiveFormatId, lang, isShortName, cdlProcessor, isOnline);
                case ExecuteType.BatchListup:
                    return new BatchListupCommandProcessor(pbxConnection, targetPbxInformation, directoryInfo, name, description, adoptiveFormatId, lang, isShortName, cdlProcessor, isOnline, (Action<int>)null);
                default:
                    throw new ArgumentException(string.Format("Unsupported execute type : {0}", menuNode.Tag.ExecuteType.ToString()));
            }
        }

        /// <summary>
        /// All three dictionaries start empty and are filled by LoadAndCreateXmlDocuments, so the
        /// instance cannot process records before that call succeeds.
        /// </summary>
        public BatchCommandProcessor(PbxCommunicator.PBXConnection pbxConnection, PbxCommunicator.PBXInformation targetPbxInformation, DirectoryInfo directoryInfo, string name, string description, byte adoptiveFormatId, string lang, bool isShortName, PbxCommunicator.SignalProcessor.CDLProcessor cdlProcessor, bool isOnline)
            : base(pbxConnection, targetPbxInformation, directoryInfo, name, description, adoptiveFormatId, lang, isShortName, cdlProcessor)
        {
            this.IsOnline = isOnline;

            this.ValueElementToEvaluatorDictionary = new Dictionary<XmlElement, Evaluator>();

            this.gridValueToControlElementDictionary = new Dictionary<XmlElement, XmlElement>();

            this.ValueElementToIndexDictionary = new Dictionary<XmlElement, int>();
        }

        /// <summary>
        /// Mode name handed to the base processor for batch execution.
        /// </summary>
        protected override string Mode { get { return "batch"; } }

        /// <summary>
        /// Attribute the base consults to decide whether a control is covered in batch mode.
        /// </summary>
        protected override string ModeCoverageAttributeName { get { return "modeCoverageBatch"; } }

        /// <summary>
        /// Stays null until LoadAndCreateXmlDocuments completes successfully, because it is built
        /// from the finished controls value node.
        /// </summary>
        public BatchDataFileFormatter BatchDataFileFormatter { get; protected set; }

        /// <summary>
        /// Process elements for the common Get, Del and Set buttons, looked up at load time; any of
        /// them is null when the UI XML lacks that button.
        /// </summary>
        private XmlElement getButtonControlElement;
        private XmlElement delButtonControlElement;
        private XmlElement setButtonControlElement;

        /// <summary>
        /// False for Execute, for a button the UI does not define, and before loading;
        /// ProcessCommonButton dereferences the element, so this check matters before applying a
        /// record.
        /// </summary>
        public virtual bool HasCommonButtonElement(RecordAction recordAction)
        {
            return this.getCommonButtonElement(recordAction) != null;
        }

        /// <summary>
        /// Fixed at construction; offline mode skips signal sending, synthesizes PBX data and marks
        /// batch-offline-omissible controls as omissible.
        /// </summary>
        public readonly bool IsOnline;

        /// <summary>
        /// Maps each value element to its evaluator; its enumeration order is the field order of a
        /// data record, used both for ValueElementToIndexDictionary and for walking fields in
        /// setControlValues.
        /// </summary>
        public readonly Dictionary<XmlElement, Evaluator> ValueElementToEvaluatorDictionary;

        /// <summary>
        /// Maps each grid value element to its UI control element, so UI-defined row limits and key
        /// columns can be consulted later.
        /// </summary>
        private readonly Dictionary<XmlElement, XmlElement> gridValueToControlElementDictionary;

        /// <summary>
        /// Not relate to UiXml XmlElement instances.
        /// </summary>
        protected readonly Dictionary<XmlElement, int> ValueElementToIndexDictionary;

        /// <summary>
        /// Parking area holding, per grid, a Rows element for rows taken out of the visible grid;
        /// null when the values document has no grid.
        /// </summary>
        private XmlElement retractedGridRowElement;

        /// <summary>
        /// True while setControlValues assigns record fields and false once the common button runs;
        /// it decides whether setNodeValue validation failures abort immediately or are only
        /// recorded, and whether onChange processes run.
        /// </summary>
        private bool isDataFileFieldsSetting;

        /// <summary>
        /// Read from the Assign element at load time; enables the row-manipulation processes and
        /// lets maxRowCount changes physically move rows.
        /// </summary>
        private bool isImproveGridHandling;

        /// <summary>
        /// Grid row that setCellValue writes into; appendRowValues and setRowValues set it for
        /// their nested processes and then restore the previous value, so nesting works.
        /// </summary>
        private XmlElement operatingControlValueElement;

        /// <summary>
        /// Stored from ProcessRecord's argument on every call so later processing can reach it.
        /// </summary>
        protected Action PauseIfNeededAction;

        /// <summary>
        /// Stored from ProcessRecord's argument on every call so later processing can reach it.
        /// </summary>
        protected Func<bool> IsAbortNeededFunc;

        /// <summary>
        /// int.MaxValue outside event processing; set to the current field position while that
        /// field's event processes run.
        /// </summary>
        protected int ProcessingValuesIndexInSetControlValues;

        /// <summary>
        /// Text of the most recent OK-style message box, reset to empty at the start of each record
        /// and reported in the record's result.
        /// </summary>
        protected string LatestShownMessage;

        /// <summary>
        /// Icon of the most recent OK-style message box; reset to none per record, and an error
        /// icon makes BatchProcessResult.IsError true.
        /// </summary>
        protected MessageIcons LatestShownMessageIcon;

        /// <summary>
        /// Resolves a record action to its button process element; Execute and any other value give
        /// null.
        /// </summary>
        private XmlElement getCommonButtonElement(RecordAction recordAction)
        {
            switch (recordAction)
            {
                case RecordAction.Get:
                    return this.getButtonControlElement;
                case RecordAction.Del:
                    return this.delButtonControlElement;
                case RecordAction.Set:
                    return this.setButtonControlElement;
                default:
                    return null;
            }
        }
        /// <summary>
        /// Both documents must load before anything else; the || short-circuits, so the error texts
        /// come from whichever load failed first.
        /// </summary>
        public virtual bool LoadAndCreateXmlDocuments(SysData sysData, out string errorCaption, out string errorText)
        {
            if (!this.LoadUIXmlDocument(out errorCaption, out errorText)
            || !this.LoadResourceXmlDocument(out errorCaption, out errorText))
            {
                return false;
            }

            // remove processes not control values
            string[] processTagNames = new string[] { "list", "button", "note", "colorBox" };
            // Lists, buttons, notes and colour boxes carry no field values, so they are removed
            // before the values document and evaluators are built and thus never take a record
            // field position.
            foreach (string tagName in processTagNames)
            {
                XmlNodeList nodes = this.UiXml.DocumentElement.SelectNodes(string.Format(".//{0}", tagName));
                foreach (XmlNode node in nodes)
                {
                    XmlNode parentNode = node.ParentNode;
                    if (parentNode != null)
                    {
                        parentNode.RemoveChild(node);
                    }
                }
            }

            // remove controls which are not for batch command in offline mode
            if (!this.IsOnline)
            {
                // Offline, every element whose batch-offline-omissible attribute parses as true is
                // marked omissible; bool.Parse throws on any text other than true or false.
                XmlNodeList attributeNodes = this.UiXml.DocumentElement.SelectNodes(string.Format("//@{0}", CommandProcessor.BatchOfflineOmissible));
                foreach (XmlAttribute attributeNode in attributeNodes)
                {
                    if (bool.Parse(attributeNode.Value))
                    {
                        attributeNode.OwnerElement.SetAttribute(CommandProcessor.Omissible, "true");
                    }
                }
            }

            // prepare initialization process in Ui/assign
            this.UiInitProcessElement = this.UiXml.DocumentElement.SelectSingleNode(string.Format("{0}/{1}", CommandProcessor.Assign, "initProcess")) as XmlElement;

            // The values document must exist before evaluators are created, because evaluator
            // creation looks up value elements by control id inside it.
            try
            {
                this.CreateValuesXmlDocument(sysData);
                this.CreateControlEvaluators();
                this.RemoveAccessKeyAmpersandFromCheckBoxSeriesLabelTextAttributes(this.ValuesControlsNode);
                // Radio-button style select evaluators also have the access-key ampersand stripped
                // from their labels, matching what was just done for check-box series labels.
                foreach (Evaluator evaluator in this.ValueElementToEvaluatorDictionary.Values)
                {
                    SelectEvaluator selectEvaluator = evaluator as SelectEvaluator;
                    if (selectEvaluator != null)
                    {
                        if (selectEvaluator.ControlElement.GetAttribute("style") == "radioButton")
                        {
                            selectEvaluator.RemoveAccessKeyAmpersandFromLabel();
                        }
                    }
                }

                // set default values
                {
                    // Every variable element with a non-empty default attribute starts with that
                    // default as its text; variables without one keep their text.
                    XmlNodeList nodes = this.ValuesVariablesNode.SelectNodes(".//*");
                    foreach(XmlElement node in nodes)
                    {
                        string defaultValue = node.GetAttribute("default");
                        if (!string.IsNullOrEmpty(defaultValue))
                        {
                            node.InnerText = defaultValue;
                        }
                    }
                }
            }
            catch (ControlException ex)
            {
                // A ControlException from evaluator creation becomes the error text (message plus
                // the offending control's XML) and its type name becomes the caption.
                errorText = string.Format("{0}\n{1}", ex.Message, ex.ControlElement.OuterXml);
                errorCaption = ex.GetType().Name;

                return false;
            }

            // Each value element gets its position in evaluator enumeration order, which is its
            // field number in a record; for example, a first key input gets 0 and the next element
            // gets 1.
            int i = 0;
            foreach (XmlElement valueElement in this.ValueElementToEvaluatorDictionary.Keys)
            {
                this.ValueElementToIndexDictionary.Add(valueElement, i);
                i++;
            }

            // The Get button sits under key controls, while Del and Set sit under non-key
            // controls.
            this.getButtonControlElement = this.UiXml.DocumentElement.SelectSingleNode(string.Format("{0}/{1}/{2}/{3}", CommandProcessor.Assign, CommandProcessor.KeyControls, CommandProcessor.CommonButtons, CommandProcessor.GetButton)) as XmlElement;
            this.delButtonControlElement = this.UiXml.DocumentElement.SelectSingleNode(string.Format("{0}/{1}/{2}/{3}", CommandProcessor.Assign, CommandProcessor.NonKeyControls, CommandProcessor.CommonButtons, CommandProcessor.DelButton)) as XmlElement;
            this.setButtonControlElement = this.UiXml.DocumentElement.SelectSingleNode(string.Format("{0}/{1}/{2}/{3}", CommandProcessor.Assign, CommandProcessor.NonKeyControls, CommandProcessor.CommonButtons, CommandProcessor.SetButton)) as XmlElement;

            // Records use the vertical-grid-row layout only when the UI root's batch data record
            // format attribute equals the vertical grid row value.
            this.BatchDataFileFormatter = new BatchDataFileFormatter(this.ValuesControlsNode.ChildNodes, this.UiXml.DocumentElement.GetAttribute(CommandProcessor.BatchDataRecordFormat) == CommandProcessor.VerticalGridRow);

            // The flag is true only when the Assign element's improve-grid-handling attribute is
            // exactly 'true'.
            this.isImproveGridHandling = CommandProcessor.EvaluateXPathAsBool(this.UiXml.DocumentElement, string.Format("{0}/@{1} = 'true'", CommandProcessor.Assign, CommandProcessor.ImproveGridHandlingInBatchMode));

            return true;
        }

        /// <summary>
        /// Key controls are processed before non-key controls, so key fields occupy the lowest
        /// record positions; setControlValues depends on this when it stops at the first non-key
        /// field.
        /// </summary>
        protected virtual void CreateControlEvaluators()
        {
            this.CreateControlEvaluators(this.UiXml.DocumentElement.SelectSingleNode(string.Format("{0}/{1}", CommandProcessor.Assign, CommandProcessor.KeyControls)), this.ValuesControlsNode);
            this.CreateControlEvaluators(this.UiXml.DocumentElement.SelectSingleNode(string.Format("{0}/{1}", CommandProcessor.Assign, CommandProcessor.NonKeyControls)), this.ValuesControlsNode);
        }

        /// <summary>
        /// Extends the base values document with an online flag, a controls subtree, pre-built grid
        /// rows and, when grids exist, the retracted-rows area.
        /// </summary>
        public override void CreateValuesXmlDocument(SysData sysData)
        {
            base.CreateValuesXmlDocument(sysData);

            // create controls element value element
            XmlElement valuesElement = this.ValuesXml.DocumentElement;
            // Stored as lowercase "true" or "false" so XPath expressions in process definitions
            // can test it as text.
            valuesElement.SetAttribute(CommandProcessor.Online, this.IsOnline.ToString().ToLower());
            this.ValuesControlsNode = valuesElement.AppendChild(this.ValuesXml.CreateElement(CommandProcessor.Controls));
            this.CreateControlsValueElement();

            // add rows grid value elements with max rows
            XmlNodeList gridValueElements = valuesElement.SelectNodes(string.Format(".//*[@{0}='{1}']", AttributeNames.CONTROL_TYPE, CommandProcessor.Grid));
            foreach (XmlElement gridValueElement in gridValueElements)
            {
                XmlNode rowsValueParentNode = gridValueElement.SelectSingleNode(CommandProcessor.Rows);
                int maxRowCount = int.Parse(gridValueElement.GetAttribute(CommandProcessor.MaxRowCount));
                for (int i = 1; i <= maxRowCount; i++)
                {
                    XmlElement rowValueElement = this.ValuesXml.CreateElement(CommandProcessor.Row);
                    rowValueElement.SetAttribute(CommandProcessor.Enabled, TrueValue);
                    rowValueElement.SetAttribute(CommandProcessor.Index, i.ToString());
                    foreach (XmlNode columnElement in gridValueElement.SelectSingleNode(CommandProcessor.Columns).ChildNodes)
                    {
                        XmlElement cellValueElement = rowValueElement.OwnerDocument.CreateElement(columnElement.Name);
                        cellValueElement.SetAttribute(CommandProcessor.Enabled, ((XmlElement)columnElement).GetAttribute(CommandProcessor.Enabled));
                        cellValueElement.SetAttribute(CommandProcessor.OutputToOpLog, TrueValue);
                        rowValueElement.AppendChild(cellValueElement);
                    }
                    rowsValueParentNode.AppendChild(rowValueElement);
                }
            }

            // create temporary removed rows element value element
            if (gridValueElements.Count > 0)
            {
                // One retracted container is created with a Rows child per grid, named after the
                // grid element, so hidden or surplus rows can later be moved there and back by
                // grid name.
                this.retractedGridRowElement = this.ValuesXml.CreateElement(CommandProcessor.RetractedGridRow);
                valuesElement.AppendChild(this.retractedGridRowElement);
                foreach (XmlNode gridValueElement in gridValueElements)
                {
                    XmlElement retractedGridValueElement = this.ValuesXml.CreateElement(gridValueElement.Name);
                    this.retractedGridRowElement.AppendChild(retractedGridValueElement);
                    retractedGridValueElement.AppendChild(this.ValuesXml.CreateElement(CommandProcessor.Rows));
                }
            }
        }

        /// <summary>
        /// Key control values are added first and every element then present under the controls
        /// node is flagged as a key control; non-key values are added afterwards, so they never
        /// receive the flag.
        /// </summary>
        protected virtual void CreateControlsValueElement()
        {
            XmlNode keyControlsNode = this.UiXml.DocumentElement.SelectSingleNode(string.Format("{0}/{1}", CommandProcessor.Assign, CommandProcessor.KeyControls));
            if (keyControlsNode != null)
            {
                this.AddValueNodes(keyControlsNode.ChildNodes, this.ValuesControlsNode);
            }
            XmlNodeList nodes = this.ValuesControlsNode.SelectNodes(".//*");
            foreach (XmlElement node in nodes)
            {
                node.SetAttribute(AttributeNames.IS_KEY_CONTROL, CommandProcessor.TrueValue);
            }
            XmlNode nonKeyControlsNode = this.UiXml.DocumentElement.SelectSingleNode(string.Format("{0}/{1}", CommandProcessor.Assign, CommandProcessor.NonKeyControls));
            if (nonKeyControlsNode != null)
            {
                this.AddValueNodes(nonKeyControlsNode.ChildNodes, this.ValuesControlsNode);
            }
        }

        /// <summary>
        /// Walks a control subtree recursively, creating evaluators and descending into containers
        /// with the container's value element as the new parent; a null subtree is ignored.
        /// </summary>
        protected void CreateControlEvaluators(XmlNode controlNode, XmlNode valueParentNode)
        {
            if (controlNode == null)
            {
                return;
            }

            foreach (XmlNode item in controlNode.ChildNodes)
            {
                XmlElement controlElement = item as XmlElement;
                if (controlElement == null)
                {
                    continue;
                }

                // Event-process children are handled by evaluators, not as controls, so they are
                // skipped before the id lookup.
                switch (item.Name)
                {
                    case "onChangeProcess":    // ignore
                    case "pageSelectedChangedProcess":  // ignore
                        continue;
                }

                XmlElement valueElement = null;

                // The value element is located by treating the control's id as a child step under
                // the current value parent; controls without an id leave it null.
                string id = controlElement.GetAttribute("id");
                if (id.Length > 0)
                {
                    valueElement = valueParentNode.SelectSingleNode(id) as XmlElement;
                }

                // Inputs reuse the current parent, containers recurse, group-like controls add
                // their own evaluator first and grids have dedicated builders; any unlisted
                // element name raises ControlException, which LoadAndCreateXmlDocuments reports.
                switch (item.Name)
                {
                    case "commonButtons":    // ignore
                    case "variable":    // ignore
                        break;
                    case "input":
                        {
                            this.createBasicControlEvaluators(item, valueParentNode);
                        }
                        break;
                    case "cdnGrid":
                        {
                            this.createBasicControlEvaluators(item, valueElement);
                        }
                        break;
                    case "group":
                    case "page":
                        {
                            this.CreateControlEvaluators(item, valueElement);
                        }
                        break;
                    case "checkBoxGroup":
                        {
                            this.ValueElementToEvaluatorDictionary.Add(valueElement, new CheckBoxGroupEvaluator(controlElement, valueElement, valueElement));
                            this.CreateControlEvaluators(item, valueElement);
                        }
                        break;
                    case "selectGroup":
                        {
                            this.ValueElementToEvaluatorDictionary.Add(valueElement, new SelectGroupEvaluator(controlElement, valueElement, valueElement));
                            foreach (XmlNode caseControlNode in controlElement.SelectNodes(CommandProcessor.Case))
                            {
                                this.CreateControlEvaluators(caseControlNode, valueElement);
                            }
                        }
                        break;
                    // A tab with validateAllPages true only gets evaluators for its pages; any
                    // other tab additionally gets a select-group evaluator for choosing the page.
                    case "tab":
                        {
                            // evaluators will be created from validateAllPages="true" only
                            if (controlElement.GetAttribute(CommandProcessor.ValidateAllPages) == CommandProcessor.TrueValue)
                            {
                                this.CreateControlEvaluators(item, valueElement);
                            }
                            else
                            {
                                this.ValueElementToEvaluatorDictionary.Add(valueElement, new SelectGroupEvaluator(controlElement, valueElement, valueElement));
                                this.CreateControlEvaluators(item, valueElement);
                            }
                        }
                        break;
                    case "grid":
                        {
                            this.createGridControlEvaluator(item, valueElement);
                        }
                        break;
                    case "horizontalGrid":
                        {
                            this.createHorizontalGridControlEvaluator(item, valueElement);
                        }
                        break;
                    case "tableGrid":
                        {
                            this.createTableGridControlEvaluator(item, valueElement);
                        }
                        break;
                    default:
                        throw new ControlException(item as XmlElement, Properties.Resources.UnsupportedControlElement);
                }
            }
        }

        /// <summary>
        /// Creates one evaluator per child control of an input; a range control instead yields two
        /// evaluators, for the first and last child of its value element, both driven by the
        /// range's first item control.
        /// </summary>
        private void createBasicControlEvaluators(XmlNode inputNode, XmlNode valueParentNode)
        {
            foreach (XmlNode item in inputNode.ChildNodes)
            {
                if (item.NodeType == XmlNodeType.Element)
                {
                    XmlElement controlElement = (XmlElement)item;
                    // For a range, the id comes from its first child control, because the range
                    // element itself is not what the value lookup is keyed on.
                    XmlElement valueElement = (XmlElement)valueParentNode.SelectSingleNode(item.Name == CommandProcessor.Range ? (((XmlElement)controlElement.SelectNodes("*")[0]).GetAttribute("id")) : controlElement.GetAttribute("id"));
                    switch (controlElement.Name)
                    {
                        case Range:
                            {
                                XmlElement itemControlElement = (XmlElement)item.SelectNodes("*")[0];
                                XmlElement itemValueElement = (XmlElement)valueElement.FirstChild;
                                this.ValueElementToEvaluatorDictionary.Add(itemValueElement, CommandProcessor.CreateBasicEvaluator(itemControlElement, itemValueElement, valueElement));
                                itemValueElement = (XmlElement)valueElement.LastChild;
                                this.ValueElementToEvaluatorDictionary.Add(itemValueElement, CommandProcessor.CreateBasicEvaluator(itemControlElement, itemValueElement, valueElement));
                            }
                            break;
                        default:
                            this.ValueElementToEvaluatorDictionary.Add(valueElement, CommandProcessor.CreateBasicEvaluator(controlElement, valueElement, valueElement));
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Cells are registered row by row, and within a row in column order, so for 2 rows of 3
        /// columns record positions run row 1 columns 1 to 3 and then row 2.
        /// </summary>
        private void createGridControlEvaluator(XmlNode controlNode, XmlNode valueNode)
        {
            this.gridValueToControlElementDictionary.Add((XmlElement)valueNode, (XmlElement)controlNode);
            XmlNodeList rowValueNodes = valueNode.SelectNodes(string.Format("{0}/{1}", CommandProcessor.Rows, CommandProcessor.Row));
            XmlNodeList columnValueNodes = valueNode.SelectSingleNode(CommandProcessor.Columns).SelectNodes("*");
            List<XmlNode> columnControlNodeList = new List<XmlNode>();
            // Column controls are gathered from key-column and then non-key-column children in
            // document order, and the n-th control is paired with the n-th column value element.
            foreach (XmlNode childNode in controlNode.SelectNodes("*"))
            {
                switch (childNode.Name)
                {
                    case CommandProcessor.KeyColumns:
                    case CommandProcessor.NonKeyColumns:
                        foreach (XmlNode columnControlNode in childNode.SelectNodes("*"))
                        {
                            columnControlNodeList.Add(columnControlNode);
                        }
                        break;
                }
            }
            foreach (XmlNode rowValueNode in rowValueNodes)
            {
                for (int columnIndex = 0; columnIndex < columnValueNodes.Count; columnIndex++)
                {
                    XmlElement cellValueElement = (XmlElement)rowValueNode.SelectSingleNode(string.Format("*[{0}]", columnIndex + 1));
                    this.ValueElementToEvaluatorDictionary.Add(cellValueElement, CommandProcessor.CreateBasicEvaluator((XmlElement)columnControlNodeList[columnIndex], cellValueElement, (XmlElement)columnValueNodes[columnIndex]));
                }
            }
        }

        /// <summary>
        /// Horizontal grids are registered column by column, so for 3 columns of 2 rows positions
        /// run column 1 rows 1 and 2, then column 2, and so on.
        /// </summary>
        private void createHorizontalGridControlEvaluator(XmlNode controlNode, XmlNode valueNode)
        {
            XmlNodeList columnControlNodes = controlNode.SelectSingleNode(CommandProcessor.Columns).SelectNodes("*");
            XmlNodeList columnValueNodes = valueNode.SelectSingleNode(CommandProcessor.Columns).SelectNodes("*");
            XmlNodeList rowValueNodes = valueNode.SelectSingleNode(CommandProcessor.Rows).SelectNodes(Row);
            foreach (int columnIndex in Enumerable.Range(0, columnControlNodes.Count))
            {
                foreach (XmlNode rowValueNode in rowValueNodes)
                {
                    var cellValueElement = (XmlElement)rowValueNode.ChildNodes[columnIndex];
                    this.ValueElementToEvaluatorDictionary.Add(cellValueElement, CommandProcessor.CreateBasicEvaluator((XmlElement)columnControlNodes[columnIndex], cellValueElement, (XmlElement)columnValueNodes[columnIndex]));
                }
            }
        }

        /// <summary>
        /// Every child of the table grid's value element is treated as a row, and each column
        /// control's id names the cell to bind inside it.
        /// </summary>
        private void createTableGridControlEvaluator(XmlNode controlNode, XmlNode valueNode)
        {
            XmlNodeList controlsColumnControlNodes = controlNode.SelectNodes(string.Format("{0}/{1}/*", CommandProcessor.Columns, CommandProcessor.Column));
            foreach (XmlElement rowValueNode in valueNode.ChildNodes)
            {
                foreach (XmlElement controlsColumnControlElement in controlsColumnControlNodes)
                {
                    XmlElement cellValueElement = (XmlElement)rowValueNode.SelectSingleNode(controlsColumnControlElement.GetAttribute("id"));
                    this.ValueElementToEvaluatorDictionary.Add(cellValueElement, CommandProcessor.CreateBasicEvaluator(controlsColumnControlElement, cellValueElement, cellValueElement));
                }
            }
        }

        /// <summary>
        /// Loads one record's fields and, if apply is true and loading ended normally, runs the
        /// common button for the action; without apply, only field loading and validation happen.
        /// </summary>
        public BatchProcessResult ProcessRecord(RecordAction recordAction, bool apply, string[] values, string additionalFilePath, Action pauseIfNeededAction, Func<bool> isAbortNeededFunc)
        {
            this.PauseIfNeededAction = pauseIfNeededAction;
            this.IsAbortNeededFunc = isAbortNeededFunc;
            BatchProcessResult result = this.setControlValues(recordAction, values);
            if (result.ProcessResultType == ProcessResultType.NORMAL_END && apply)
            {
                ProcessResult processResult = this.ProcessCommonButton(recordAction, additionalFilePath, pauseIfNeededAction, isAbortNeededFunc);
                switch (processResult.Type)
                {
                    case ProcessResultType.NORMAL_END:
                        // Validation failures recorded during button processing do not stop it;
                        // they turn a normal end into a warning pointing at the first recorded
                        // element's field position.
                        if (this.IsAbnormallyValidationErrorOccured || this.IsDynamicValidationErrorOccured)
                        {
                            int errorvalueIndex = this.ValueElementToIndexDictionary[this.ValidationErrorOccuredControlValueList[0]];
                            result = new BatchProcessResult(ProcessResultType.NORMAL_END, errorvalueIndex, this.IsAbnormallyValidationErrorOccured ? Resources.AbnormallyDataWasDetected : Resources.InvalidDataWasDetected, MessageIcons.exclamation);
                        }
                        else
                        {
                            result = new BatchProcessResult(processResult.Type, this.LatestShownMessage, this.LatestShownMessageIcon);
                        }
                        break;
                    case ProcessResultType.CANCELLED:
                        result = new BatchProcessResult(processResult.Type, this.LatestShownMessage, this.LatestShownMessageIcon);
                        break;
                    default:
                        // Any other outcome keeps the process message and is marked with the
                        // exclamation icon.
                        result = new BatchProcessResult(processResult.Type, processResult.Message, MessageIcons.exclamation);
                        break;
                }
            }

            // A focus element set by notifyInputError overrides the field index of whatever result
            // was chosen, provided that element has a record position.
            if (this.ControlValueElementToFocus != null && this.ValueElementToIndexDictionary.ContainsKey(this.ControlValueElementToFocus))
            {
                result = new BatchProcessResult(result.ProcessResultType, this.ValueElementToIndexDictionary[this.ControlValueElementToFocus], result.Message, result.MessageIcon);
            }

            return result;
        }

        /// <summary>
        /// Assigns record fields to evaluators in enumeration order, running each visible field's
        /// event processes, handling grid rows and range pairs, and finally checking grid key
        /// duplicates; the first problem returns a result naming its field position.
        /// </summary>
        private BatchProcessResult setControlValues(RecordAction recordAction, string[] values)
        {
            // The padded copy, filled with empty strings up to one entry per evaluator, is used
            // only for empty-row detection; values passed to evaluators still come from the
            // unpadded array.
            List<string> list = new List<string>(values);
            for (int i = values.Length; i < this.ValueElementToEvaluatorDictionary.Count; i++)
            {
                list.Add(string.Empty);
            }
            string[] valueArray = list.ToArray();

            this.LatestShownMessage = string.Empty;	// the message on the last shown message box
            this.LatestShownMessageIcon = MessageIcons.none;    // the icon on the last shown message box

            this.isDataFileFieldsSetting = true;

            // Clears process result data carried over from the previous record and marks the form
            // as not yet read.
            this.ClearProcessResultAdditionalData();
            this.FormStatus = FormStatusType.notReadYet;

            // Rows retracted while handling the previous record are first moved back to the end of
            // their grids, so every record starts from the full row set.
            if (this.retractedGridRowElement != null)
            {
                foreach (XmlNode gridRowElement in this.retractedGridRowElement.ChildNodes)
                {
                    XmlNode retractedRowsElement = gridRowElement.SelectSingleNode(CommandProcessor.Rows);
                    XmlNode gridRowsValueElement = this.ValuesXml.DocumentElement.SelectSingleNode(string.Format("{0}//{1}/{2}", CommandProcessor.Controls, gridRowElement.Name, CommandProcessor.Rows));
                    while (retractedRowsElement.HasChildNodes)
                    {
                        gridRowsValueElement.AppendChild(retractedRowsElement.FirstChild);
                    }
                }
            }
            // Every evaluator is reset before any value is assigned, so no field keeps a value
            // from the previous record.
            foreach (Evaluator evaluator in this.ValueElementToEvaluatorDictionary.Values)
            {
                evaluator.Initialize();
            }

            int valueArrayIndex = 0;

            ProcessResult processResult = new ProcessResult();

            // An explicit enumerator is used so whole grid blocks or rows can be skipped with
            // extra MoveNext calls.
            var enumerator = this.ValueElementToEvaluatorDictionary.GetEnumerator();
            // Collects evaluators, field positions and row elements of grid rows that will be
            // retracted at the end; later checks consult these to skip or reject rows.
            var validatingRowFieldEvaluatorListDictionary = new Dictionary<XmlElement, Evaluator>();
            var validatingRowIndexList = new List<int>();
            var validatingRowElementList = new List<XmlNode>();

            while (enumerator.MoveNext())
            {
                // Reset at the top of each field so the position is only meaningful while event
                // processes run.
                this.ProcessingValuesIndexInSetControlValues = int.MaxValue;

                Evaluator evaluator = enumerator.Current.Value;
                XmlElement valueElement = evaluator.ValueElement;

                // For every action except Set, loading stops at the first non-key field, so only
                // key fields are read; this relies on key evaluators being enumerated first.
                if (!evaluator.IsKeyControl && recordAction != BatchCommandProcessor.RecordAction.Set)
                {
                    break;
                }

                bool isAncestorToHorizontalGrid = valueElement.SelectSingleNode(string.Format("ancestor::*[@{0}='{1}']", AttributeNames.CONTROL_TYPE, CommandProcessor.HorizontalGrid)) != null;

                // non horizontal grid
                if (valueElement.ParentNode.Name == CommandProcessor.Row && !isAncestorToHorizontalGrid)
                {
                    // A cell's value element sits in a row, inside a Rows element, inside the
                    // grid's value element, hence three parent steps.
                    XmlElement gridValueElement = (XmlElement)valueElement.ParentNode.ParentNode.ParentNode;

                    // grid below
                    if (!Evaluator.IsValueElementVisibleToAncestorNode(gridValueElement, this.UiXml, true))
                    {
                        // When the grid is hidden, every row is queued for retraction and every
                        // cell consumes one record position; the enumerator then skips the
                        // remaining cells, for example 5 extra moves for 3 rows of 2 columns, and
                        // continue bypasses the normal position increment.
                        XmlNodeList rowValueElementList = gridValueElement.SelectNodes(string.Format("{0}/{1}", CommandProcessor.Rows, CommandProcessor.Row));
                        foreach (XmlNode rowValueElement in rowValueElementList)
                        {
                            validatingRowElementList.Add(rowValueElement);
                            foreach (XmlElement validatingValueElement in rowValueElement.ChildNodes)
                            {
                                validatingRowFieldEvaluatorListDictionary.Add(validatingValueElement, this.ValueElementToEvaluatorDictionary[validatingValueElement]);
                                validatingRowIndexList.Add(valueArrayIndex);
                                valueArrayIndex++;
                            }
                        }
                        int gridCellCount = rowValueElementList.Count * rowValueElementList[0].ChildNodes.Count;
                        for (int i = 1; i < gridCellCount; i++)
                        {
                            enumerator.MoveNext();
                        }
                        continue;
                    }
                    else
                    {
                        // grid start row
                        if (evaluator.ValueElement.ParentNode.FirstChild == valueElement)
                        {
                            // The row's first cell handles the row as a whole: its 1-based index
                            // and cell count drive the empty-row and row-order checks.
                            int rowIndex = int.Parse(evaluator.ValueElement.ParentNode.Attributes[CommandProcessor.Index].Value);
                            XmlNode rowValuesParentNode = evaluator.ValueElement.ParentNode;
                            int rowValueNodeCount = rowValuesParentNode.ChildNodes.Count;

                            // emty row
                            bool isEmptyRow = true;
                            // Only rows within the current maximum are examined. When every column
                            // is omissible the row is treated as filled, otherwise it is empty
                            // unless one of its fields is non-empty; for example fields "" and ""
                            // leave it empty.
                            if (rowIndex <= int.Parse(gridValueElement.GetAttribute(CommandProcessor.MaxRowCount)))
                            {
                                int colCount = evaluator.ValueElement.SelectNodes(string.Format("../../../{0}/*", CommandProcessor.Columns)).Count;
                                int omissibleColCount = evaluator.ValueElement.SelectNodes(string.Format("../../../{0}/*[@{1}='true']", CommandProcessor.Columns, CommandProcessor.Omissible)).Count;
                                isEmptyRow = !(colCount == omissibleColCount);
                                if (isEmptyRow)
                                {
                                    for (int i = valueArrayIndex; i < valueArrayIndex + rowValueNodeCount; i++)
                                    {
                                        if (!string.IsNullOrEmpty(valueArray[i]))
                                        {
                                            isEmptyRow = false;
                                            break;
                                        }
                                    }
                                }
                            }
                            if (isEmptyRow)
                            {
                                // An empty row within the minimum row count is an error at the
                                // row's first field; a later empty row is queued for retraction,
                                // its positions consumed and its remaining cells skipped.
                                if (rowIndex <= int.Parse(gridValueElement.GetAttribute(CommandProcessor.MinRowCount)))
                                {
                                    return new BatchProcessResult(ProcessResultType.VALIDATING_ERROR, valueArrayIndex, Resources.Grid_TooLessInputRow, this.LatestShownMessageIcon);
                                }
                                else
                                {
                                    validatingRowElementList.Add(rowValuesParentNode);
                                    foreach (XmlElement validatingValueElement in rowValuesParentNode.ChildNodes)
                                    {
                                        validatingRowFieldEvaluatorListDictionary.Add(validatingValueElement, this.ValueElementToEvaluatorDictionary[validatingValueElement]);
                                        validatingRowIndexList.Add(valueArrayIndex);
                                        valueArrayIndex++;
                                    }
                                    for (int i = 1; i < rowValueNodeCount; i++)
                                    {
                                        enumerator.MoveNext();
                                    }
                                    continue;
                                }
                            }
                            else if (rowIndex > 1 && validatingRowIndexList.Contains(valueArrayIndex - rowValueNodeCount))
                            {
                                // A filled row directly after a queued empty row is rejected,
                                // pointing at the empty row's first field; with 2-cell rows, an
                                // empty row at positions 4 and 5 followed by data at 6 reports
                                // position 4.
                                return new BatchProcessResult(ProcessResultType.VALIDATING_ERROR, valueArrayIndex - rowValueNodeCount, Resources.InsufficientValue, this.LatestShownMessageIcon);
                            }
                        }
                    }
                }

                // validate input row
                if (evaluator.IsValueElementVisibleToAncestorNode(true))
                {
                    // Only visible fields need a value; a record shorter than the position of a
                    // visible field fails as insufficient, while hidden fields simply consume
                    // their position.
                    if (valueArrayIndex >= values.Length)
                    {
                        return new BatchProcessResult(ProcessResultType.VALIDATING_ERROR, valueArrayIndex, Properties.Resources.InsufficientValue, this.LatestShownMessageIcon);
                    }
                    // A validation failure reports a dynamic or static validating error according
                    // to the evaluator's result.
                    ValidateResult validateResult = evaluator.SetValue(values[valueArrayIndex]);
                    if (validateResult.IsError)
                    {
                        return new BatchProcessResult(validateResult.IsDynamicValidationError ? ProcessResultType.VALIDATING_ERROR_DYNAMIC : ProcessResultType.VALIDATING_ERROR, valueArrayIndex, validateResult.Message, this.LatestShownMessageIcon);
                    }

                    evaluator.Status = ControlStatus.Validated;

                    try
                    {
                        // Each event process runs with the field's value element as context, and
                        // the first one that does not end normally stops the rest and fails the
                        // record.
                        this.ProcessingValuesIndexInSetControlValues = valueArrayIndex;
                        foreach (XmlElement eventProcessElement in evaluator.EventProcessElementList)
                        {
                            if (eventProcessElement != null && eventProcessElement.HasChildNodes)
                            {
                                processResult = this.DoProcess(eventProcessElement.ChildNodes, evaluator.ValueElement);

                                if (processResult.IsNotNormalEnd)
                                {
                                    break;
                                }
                            }
                        }

                        if (processResult.IsNotNormalEnd)
                        {
                            return new BatchProcessResult(processResult.Type, valueArrayIndex, processResult.Message, this.LatestShownMessageIcon);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception from event processing becomes an EXCEPTION result at this
                        // field.
                        return new BatchProcessResult(ProcessResultType.EXCEPTION, valueArrayIndex, ex.Message, this.LatestShownMessageIcon);
                    }

                    // validate after all successors processed
                    if (valueElement.Name == CommandProcessor.End)
                    {
                        // Range checks run on the end value after its event processes, with the
                        // start as the previous sibling: exactly one empty side is an error, and
                        // when both are set, digit evaluators must have matching digit counts and
                        // start must not compare above end.
                        XmlElement rangeStartValueElement = (XmlElement)valueElement.PreviousSibling;
                        bool isStartEmpty = string.IsNullOrEmpty(rangeStartValueElement.InnerText);
                        bool isEndEmpty = string.IsNullOrEmpty(valueElement.InnerText);
                        if (isStartEmpty != isEndEmpty)
                        {
                            return new BatchProcessResult(ProcessResultType.VALIDATING_ERROR, valueArrayIndex, Resources.Range_EitherAlone, this.LatestShownMessageIcon);
                        }
                        else if (!isStartEmpty)
                        {
                            Evaluator startEvaluator = this.ValueElementToEvaluatorDictionary[rangeStartValueElement];
                            DigitEvaluator digitEvaluator = startEvaluator as DigitEvaluator;
                            if (digitEvaluator != null && digitEvaluator.ValidateDigitNumberMatched(evaluator) == false)
                            {
                                return new BatchProcessResult(ProcessResultType.VALIDATING_ERROR, valueArrayIndex, Resources.Range_DigtNumberUnmatched, this.LatestShownMessageIcon);
                            }
                            if (startEvaluator.CompareTo(evaluator) > 0)
                            {
                                return new BatchProcessResult(ProcessResultType.VALIDATING_ERROR, valueArrayIndex, Resources.Range_ReverseCorrelation, this.LatestShownMessageIcon);
                            }
                        }
                    }
                }

                // Every field consumes one record position whether it was visible or not.
                valueArrayIndex++;
            }

            // Checks each grid that has key columns for rows with identical key cells; when the
            // action is not Set, the walk stops at the first grid outside key controls.
            foreach (XmlElement gridValueElement in this.gridValueToControlElementDictionary.Keys)
            {
                if (!XmlUtil.HasAncestorNode(this.gridValueToControlElementDictionary[gridValueElement], "keyControls") && recordAction != RecordAction.Set)
                {
                    break;
                }

                if (this.gridValueToControlElementDictionary[gridValueElement].SelectNodes("keyColumns").Count >= 1)
                {
                    XmlNodeList rowValueElementList = gridValueElement.SelectNodes(string.Format("{0}/{1}", CommandProcessor.Rows, CommandProcessor.Row));
                    List<List<Evaluator>> validatingRowKeyFieldEvaluatorListList = new List<List<Evaluator>>();
                    foreach (XmlNode rowValueElement in rowValueElementList)
                    {
                        List<Evaluator> validatingRowKeyFieldEvaluatorList = new List<Evaluator>();
                        foreach (XmlNode rowFieldValueNode in rowValueElement.ChildNodes)
                        {
                            // A row's key cells are its leading cells up to the first cell whose
                            // control is not a key column, matching the key-first column order
                            // used when evaluators were built.
                            Evaluator evaluator = this.ValueElementToEvaluatorDictionary[(XmlElement)rowFieldValueNode];
                            if (evaluator.ControlElement.ParentNode.Name != CommandProcessor.KeyColumns)
                            {
                                break;
                            }
                            else
                            {
                                validatingRowKeyFieldEvaluatorList.Add(evaluator);
                            }
                        }

                        // Rows without key cells and rows already queued for retraction are left
                        // out of the duplicate check.
                        if (validatingRowKeyFieldEvaluatorList.Count == 0)
                        {
                            continue;
                        }
                        else if (validatingRowFieldEvaluatorListDictionary.ContainsValue(validatingRowKeyFieldEvaluatorList[0]))
                        {
                            continue;
                        }
                        else
                        {
                            if (validatingRowKeyFieldEvaluatorListList.Count > 0)
                            {
                                // The current row must differ from every earlier row in at least
                                // one key column, where one empty and one filled cell counts as
                                // different; for example earlier "10","" against current "10",""
                                // is a duplicate, reported at the current row's first key field.
                                if (!validatingRowKeyFieldEvaluatorListList.TrueForAll(delegate(List<Evaluator> prevRowFieldEvaluatorList)
                                {
                                    for (int i = 0; i < prevRowFieldEvaluatorList.Count; i++)
                                    {
                                        Evaluator prevRowKeyFieldEvaluator = prevRowFieldEvaluatorList[i];
                                        Evaluator validatingRowKeyFieldEvaluator = validatingRowKeyFieldEvaluatorList[i];
                                        if (prevRowKeyFieldEvaluator.IsValueEmpty && validatingRowKeyFieldEvaluator.IsValueEmpty)
                                        {
                                            continue;
                                        }
                                        else if (!prevRowKeyFieldEvaluator.IsValueEmpty && validatingRowKeyFieldEvaluator.IsValueEmpty)
                                        {
                                            return true;
                                        }
                                        else if (prevRowKeyFieldEvaluator.IsValueEmpty && !validatingRowKeyFieldEvaluator.IsValueEmpty)
                                        {
                                            return true;
                                        }
                                        else if (prevRowKeyFieldEvaluator.CompareTo(validatingRowKeyFieldEvaluator) != 0)
                                        {
                                            return true;
                                        }
                                    }
                                    return false;
                                }))
                                {
                                    return new BatchProcessResult(ProcessResultType.VALIDATING_ERROR, this.ValueElementToIndexDictionary[validatingRowKeyFieldEvaluatorList[0].ValueElement], Resources.GridKeyValueDuplicated, this.LatestShownMessageIcon);
                                }
                            }
                            validatingRowKeyFieldEvaluatorListList.Add(validatingRowKeyFieldEvaluatorList);
                        }
                    }
                }
            }

            // retract the empty and hidden grid rows
            foreach (XmlNode validatedRowElement in validatingRowElementList)
            {
                // Queued empty or hidden rows are moved into the retracted area under their grid's
                // name and are restored at the start of the next record.
                retractedGridRowElement.SelectSingleNode(string.Format("{0}/{1}", validatedRowElement.ParentNode.ParentNode.Name, CommandProcessor.Rows)).AppendChild(validatedRowElement);
            }

            return new BatchCommandProcessor.BatchProcessResult(ProcessResultType.NORMAL_END, this.LatestShownMessage, this.LatestShownMessageIcon);
        }

        /// <summary>
        /// Clearing the field-setting flag first makes later setNodeValue validation failures be
        /// recorded rather than returned; the button's children run with the values root as
        /// context, so a button element must exist for the action.
        /// </summary>
        protected virtual ProcessResult ProcessCommonButton(RecordAction recordAction, string additionalFilePath, Action pauseIfNeededAction, Func<bool> isAbortNeededFunc)
        {
            this.isDataFileFieldsSetting = false;

            return this.DoProcess(this.getCommonButtonElement(recordAction).ChildNodes, this.ValuesXml.DocumentElement);
        }

        /// <summary>
        /// Returns the evaluator bound to the first node of the XPath result, or null when the
        /// result is not a node set, is empty, or its first node has no evaluator.
        /// </summary>
        private Evaluator EvaluateXPathAsEvaluator(XmlNode currentNode, string xpath)
        {
            object result = CommandProcessor.EvaluateXPath(currentNode, xpath);
            if (result is XPathNodeIterator)
            {
                XPathNodeIterator nodes = (XPathNodeIterator)result;
                if (nodes.Count > 0)
                {
                    XmlElement node = XmlUtil.GetNode(nodes) as XmlElement;
                    if (this.ValueElementToEvaluatorDictionary.ContainsKey(node))
                    {
                        return this.ValueElementToEvaluatorDictionary[node];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Offline, sending is skipped with a normal result. Online, when the target FPC is
        /// non-zero, differs from the connected PBX's and the element has no sendFpc, a deep clone
        /// gets sendFpc so the UI element is left unchanged; for example target 3 with connected 1
        /// sends with sendFpc 3.
        /// </summary>
        protected override ProcessResult DoSendSignalProcess(XmlElement processElement, XmlNode currentNode)
        {
            if (this.IsOnline)
            {
                byte fpc = this.TargetPbxInformation.Fpc;
                if (fpc > 0 && !processElement.HasAttribute("sendFpc") && fpc != this.LoginedPbxConnection.ConnectedPBX.Fpc)
                {
                    XmlElement sendSignalProcessElement = (XmlElement)processElement.CloneNode(true);
                    sendSignalProcessElement.SetAttribute("sendFpc", fpc.ToString());
                    return base.DoSendSignalProcess(sendSignalProcessElement, currentNode);
                }
                return base.DoSendSignalProcess(processElement, currentNode);
            }
            return new ProcessResult();
        }
        /// <summary>
        /// Offline, no PBX is read: a readPbxData entry for the evaluated FPC is built from the
        /// target PBX information, and only when none exists yet, so later processes find the data
        /// they query.
        /// </summary>
        protected override ProcessResult DoReadPbxDataProcess(XmlElement processElement, XmlNode currentNode)
        {
            if (this.IsOnline)
            {
                return base.DoReadPbxDataProcess(processElement, currentNode);
            }
            else
            {
                byte sendFpc = CommandProcessor.EvaluateSendFpc(processElement, currentNode);
                var pbxDataElement = (XmlElement)this.ValuesXml.DocumentElement.SelectSingleNode(CommandProcessor.PbxData);
                var readPbxDataElement = pbxDataElement.SelectSingleNode(string.Format("{0}[@{1}='{2}']", CommandProcessor.ReadPbxData, "fpc", sendFpc)) as XmlElement;
                if (readPbxDataElement == null)
                {
                    readPbxDataElement = this.ValuesXml.CreateElement(CommandProcessor.ReadPbxData);
                    CommandProcessor.SetPbxDataElement(readPbxDataElement, this.TargetPbxInformation, this.TargetPbxInformation.SysData, sendFpc, this.LoginedPbxConnection.TkExpansionEnabled);
                    pbxDataElement.AppendChild(readPbxDataElement);
                }
                return new ProcessResult();
            }
        }
        /// <summary>
        /// No dialog is shown. OK-only boxes record their evaluated message and icon for the
        /// record's result, and then the ok branch, or failing that the yes branch, runs as though
        /// chosen.
        /// </summary>
        protected override ProcessResult DoShowMessageBoxProcess(XmlElement processElement, XmlNode currentNode)
        {
            if (processElement.GetAttribute(CommandProcessor.Buttons) == "ok")
            {
                this.LatestShownMessage = CommandProcessor.EvaluateXPathAsString(currentNode, processElement.GetAttribute(CommandProcessor.Message));
                string icon = processElement.GetAttribute("icon");
                if (string.IsNullOrEmpty(icon))
                {
                    this.LatestShownMessageIcon = MessageIcons.none;
                }
                else
                {
                    this.LatestShownMessageIcon = (MessageIcons)Enum.Parse(typeof(MessageIcons), icon);
                }
            }

            // func subprocesses processes
            XmlNode onClickProcessElement = processElement.SelectSingleNode("ok");
            if (onClickProcessElement == null)
            {
                onClickProcessElement = processElement.SelectSingleNode("yes");
            }
            if (onClickProcessElement != null)
            {
                return this.DoRecursiveProcessList(onClickProcessElement.ChildNodes, currentNode);
            }
            else
            {
                return new ProcessResult();
            }
        }

        /// <summary>
        /// Validate-process requests do nothing in this processor and end normally.
        /// </summary>
        protected override ProcessResult DoPerformValidateProcessProcess(XmlElement processElement, XmlNode currentNode)
        {
            return new ProcessResult();
        }

        /// <summary>
        /// onChange-process requests do nothing in this processor and end normally.
        /// </summary>
        protected override ProcessResult DoPerformOnChangeProcessProcess(XmlElement processElement, XmlNode currentNode)
        {
            return new ProcessResult();
        }

        /// <summary>
        /// Clearing a control value does nothing in this processor and ends normally.
        /// </summary>
        protected override ProcessResult DoClearControlValueProcess(XmlElement processElement, XmlNode currentNode)
        {
            return new ProcessResult();
        }

        /// <summary>
        /// Builds the error text from the command, a ".process" suffix for object signals, STS and
        /// ERRN in hex only when either is non-zero, and the message; for example Sts 0x01 and Errn
        /// 0x0023 give "01:0023".
        /// </summary>
        protected override ProcessResult DoNotifyTransactionErrorProcess(XmlElement processElement, XmlNode currentNode)
        {
            SendSignalResult result = this.GetSendSignalResult(processElement, currentNode);
            return new TransactionErrorProcessResult(result, string.Format("{0}{1} {2} : {3}", result.Command, Signal.IsObjectSignal((ProcessIDs)Enum.Parse(typeof(ProcessIDs), result.Process)) ? "." + result.Process : string.Empty, result.Sts == 0x00 && result.Errn == 0x0000 ? string.Empty : string.Format("{0:X2}:{1:X4}", result.Sts, result.Errn), result.Message));
        }
        /// <summary>
        /// An empty evaluated message is treated as a definition error; otherwise a condition error
        /// carrying the message is returned.
        /// </summary>
        protected override ProcessResult DoNotifyConditionErrorProcess(XmlElement processElement, XmlNode currentNode)
        {
            string message = CommandProcessor.EvaluateXPathAsString(currentNode, processElement.GetAttribute(CommandProcessor.Message));
            if (string.IsNullOrEmpty(message))
            {
                throw new ProcessException(processElement, "The evaluation result of @message is empty.");
            }
            return new ProcessResult(ProcessResultType.CONDITION_ERROR, message);
        }
        /// <summary>
        /// Sets an element's value or an attribute chosen by the select XPath, validating through
        /// an evaluator when one is bound; an optional whenFailed child handles validation failures
        /// in place of throwing.
        /// </summary>
        protected override ProcessResult DoSetNodeValueProcess(XmlElement processElement, XmlNode currentNode)
        {
            // evaluate
            XmlNode resultNode = XmlUtil.GetNode(CommandProcessor.EvaluateXPathAsNodeIterator(currentNode, processElement.GetAttribute(CommandProcessor.Select)));
            if (resultNode == null)
            {
                throw new ProcessException(processElement, string.Format(Properties.Resources.Process_AttributeTargetNotFound, CommandProcessor.Select));
            }

            if (resultNode.NodeType != XmlNodeType.Element && resultNode.NodeType != XmlNodeType.Attribute)
            {
                throw new ProcessException(processElement, Properties.Resources.Process_SelectTargetIsNotElementOrAttribute);
            }

            // The value attribute is evaluated as XPath; when the debug attribute's XPath is true,
            // the resulting string is evaluated once more as XPath.
            string valueString = CommandProcessor.EvaluateXPathAsString(currentNode, processElement.GetAttribute(CommandProcessor.Value));
            string debug_evaluateValueTwice = processElement.GetAttribute("debug.evaluateValueTwice");
            if (!string.IsNullOrEmpty(debug_evaluateValueTwice) && CommandProcessor.EvaluateXPathAsBool(currentNode, debug_evaluateValueTwice))
            {
                valueString = CommandProcessor.EvaluateXPathAsString(currentNode, valueString);
            }

            XmlElement whenFailedElement = processElement.SelectSingleNode(CommandProcessor.WhenFailed) as XmlElement;

            ProcessResult result = new ProcessResult();
            ValidateResult validateResult = new ValidateResult();
            Evaluator evaluator = null;
            // Batch evaluators report failures through the shared handling below, base-level
            // evaluators throw on failure without whenFailed, variables accept only text content,
            // and any other element is rejected.
            if (resultNode.NodeType == XmlNodeType.Element)
            {
                var valueElement = (XmlElement)resultNode;
                if (this.ValueElementToEvaluatorDictionary.ContainsKey(valueElement))
                {
                    evaluator = this.ValueElementToEvaluatorDictionary[valueElement];
                    validateResult = evaluator.SetValue(valueString);
                }
                else if (this.EvaluatorDictionary.ContainsKey(valueElement))
                {
                    evaluator = this.EvaluatorDictionary[valueElement];
                    validateResult = evaluator.SetValue(valueString);
                    if (validateResult.IsError && whenFailedElement == null)
                    {
                        throw new ProcessException(processElement, validateResult.Message);
                    }
                }
                else if (XmlUtil.HasAncestorNode(resultNode, "variables"))
                {
                    foreach (XmlNode select in resultNode.ChildNodes)
                    {
                        if (select.NodeType != XmlNodeType.Text)
                        {
                            throw new ProcessException(processElement, Properties.Resources.Process_CannnotSetToSelectTarget);
                        }
                    }
                    valueElement.InnerText = valueString;
                }
                else
                {
                    throw new ProcessException(processElement, Properties.Resources.Process_CannnotSetToSelectTarget);
                }
                
                // During field loading a failure becomes a VALIDATING_ERROR result; during button
                // processing it only sets the flags and records the element, so ProcessRecord can
                // later report a warning.
                if (validateResult.IsError && whenFailedElement == null)
                {
                    if (!this.isDataFileFieldsSetting)
                    {
                        this.IsDynamicValidationErrorOccured = validateResult.IsDynamicValidationError;
                        this.IsAbnormallyValidationErrorOccured = !validateResult.IsDynamicValidationError;
                        this.ValidationErrorOccuredControlValueList.Add(valueElement);
                    }
                    else
                    {
                        result = new ProcessResult(ProcessResultType.VALIDATING_ERROR, validateResult.Message);
                    }
                }
            }
            else
            {
                // The visible, enabled and outputToOpLog attributes accept only boolean text and
                // store it lowercase; outputToOpLog is further limited to cells directly inside a
                // row of a Grid-typed control.
                var attributeNode = (XmlAttribute)resultNode;
                switch (attributeNode.Name)
                {
                    case CommandProcessor.Visible:
                    case CommandProcessor.Enabled:
                    case CommandProcessor.OutputToOpLog:
                        {
                            bool boolValue;
                            if (!bool.TryParse(valueString, out boolValue))
                            {
                                throw new ProcessException(processElement, Properties.Resources.InvalidCharacterOrFormat);
                            }
                            if (attributeNode.Name == CommandProcessor.OutputToOpLog)
                            {
                                if (!(attributeNode.OwnerElement.SelectSingleNode(string.Format("ancestor::*[@{0}='{1}']", AttributeNames.CONTROL_TYPE, CommandProcessor.Grid)) is XmlElement) || attributeNode.OwnerElement.ParentNode.Name != CommandProcessor.Row)
                                {
                                    throw new ProcessException(processElement, Properties.Resources.UnsupportedAttributeName);
                                }
                            }
                            attributeNode.Value = boolValue.ToString().ToLower();
                            break;
                        }
                    default:
                        {
                            string resultNodePath = XmlUtil.GetNodeFullPath(attributeNode.OwnerElement);
                            // Attributes of elements that have an evaluator are passed to that
                            // evaluator, and its validation failure throws unless whenFailed is
                            // present.
                            if (this.ValueElementToEvaluatorDictionary.ContainsKey(attributeNode.OwnerElement))
                            {
                                evaluator = this.ValueElementToEvaluatorDictionary[attributeNode.OwnerElement];
                                validateResult = evaluator.SetAttribute(attributeNode.Name, valueString);
                                if (validateResult.IsError && whenFailedElement == null)
                                {
                                    throw new ProcessException(processElement, validateResult.Message);
                                }
                            }
                            else if (this.EvaluatorDictionary.ContainsKey(attributeNode.OwnerElement))
                            {
                                evaluator = this.EvaluatorDictionary[attributeNode.OwnerElement];
                                validateResult = evaluator.SetAttribute(attributeNode.Name, valueString);
                                if (validateResult.IsError && whenFailedElement == null)
                                {
                                    throw new ProcessException(processElement, validateResult.Message);
                                }
                            }
                            else
                            {
                                // Row limits are checked against the UI's limits and the other
                                // current limit: minRowCount may not drop below the UI value or
                                // exceed the current maximum, and maxRowCount may not exceed the
                                // UI value or drop below the current minimum.
                                switch (attributeNode.Name)
                                {
                                    case CommandProcessor.MinRowCount:
                                        {
                                            int minRowCountValue;
                                            if (!int.TryParse(valueString, out minRowCountValue))
                                            {
                                                throw new ProcessException(processElement, Properties.Resources.InvalidCharacterOrFormat);
                                            }
                                            else if (minRowCountValue < int.Parse(this.gridValueToControlElementDictionary[attributeNode.OwnerElement].GetAttribute(attributeNode.Name)))
                                            {
                                                throw new ProcessException(processElement, Properties.Resources.Process_AttributeCannnotEnsmallThanUI);
                                            }
                                            else if (minRowCountValue > int.Parse(attributeNode.OwnerElement.GetAttribute(CommandProcessor.MaxRowCount)))
                                            {
                                                throw new ProcessException(processElement, Properties.Resources.TooLargerThanMaximum);
                                            }
                                        }
                                        break;
                                    case CommandProcessor.MaxRowCount:
                                        {
                                            int maxRowCountValue;
                                            if (!int.TryParse(valueString, out maxRowCountValue))
                                            {
                                                throw new ProcessException(processElement, Properties.Resources.InvalidCharacterOrFormat);
                                            }
                                            else if (maxRowCountValue > int.Parse(this.gridValueToControlElementDictionary[attributeNode.OwnerElement].GetAttribute(attributeNode.Name)))
                                            {
                                                throw new ProcessException(processElement, Properties.Resources.Process_AttributeCannnotEnlargeThanUI);
                                            }
                                            else if (maxRowCountValue < int.Parse(attributeNode.OwnerElement.GetAttribute(CommandProcessor.MinRowCount)))
                                            {
                                                throw new ProcessException(processElement, Properties.Resources.TooSmallerThanMinimum);
                                            }
                                            else
                                            {
                                                // With improved grid handling, a new maximum
                                                // physically resizes the visible row set; for
                                                // example a UI maximum of 10 lowered to 4 leaves 4
                                                // rows and retracts 6.
                                                if(this.isImproveGridHandling)
                                                {
                                                    this.divideGridRows(attributeNode.OwnerElement, maxRowCountValue);
                                                }
                                            }
                                        }
                                        break;
                                }

                                // Every attribute that passed the checks, including ones not
                                // listed, is stored with the evaluated text.
                                attributeNode.Value = valueString;
                            }
                        }
                        break;
                }
            }

            // With whenFailed, the failure message goes into the node its output-message XPath
            // selects and its children run, and their result becomes this process's result.
            if (validateResult.IsError && whenFailedElement != null)
            {
                XmlNode outputMessageVariableNode = XmlUtil.GetNode(CommandProcessor.EvaluateXPathAsNodeIterator(currentNode, whenFailedElement.GetAttribute(CommandProcessor.OutputMessageVariableNode)));
                if (outputMessageVariableNode == null)
                {
                    throw new ProcessException(processElement, string.Format(Properties.Resources.Process_AttributeTargetNotFound, CommandProcessor.OutputMessageVariableNode));
                }
                else
                {
                    outputMessageVariableNode.InnerText = validateResult.Message;
                    result = this.DoProcess(whenFailedElement.ChildNodes, currentNode);
                }
            }

            // When an evaluator was involved, the onChange outcome, if any, takes precedence over
            // the result computed so far.
            if (evaluator == null)
            {
                return result;
            }
            else
            {
                return this.PerformOnChangeProcessAfterSetNodeValue(evaluator, this.isDataFileFieldsSetting) ?? result;
            }
        }

        /// <summary>
        /// Outside field loading, the evaluator is marked changed and its onChange process runs
        /// with its value element as context; null means no onChange process ran.
        /// </summary>
        protected virtual ProcessResult PerformOnChangeProcessAfterSetNodeValue(Evaluator evaluator, bool isDataFileFieldsSetting)
        {
            if (!isDataFileFieldsSetting)
            {
                evaluator.Status = ControlStatus.Changed;

                if (evaluator.OnChangeProcessElement != null)
                {
                    return this.DoProcess(evaluator.OnChangeProcessElement.ChildNodes, evaluator.ValueElement);
                }
            }

            return null;
        }

        protected override ProcessResult DoRecursiveProcess(XmlElement processElement, XmlNode currentNode)
        {
            // Row manipulation processes are rejected as an EXCEPTION result unless improved grid
            // handling is enabled.
            switch (processElement.Name)
            {
                case CommandProcessor.AppendRowValues:
                case CommandProcessor.SetCellValue:
                case CommandProcessor.ClearRows:
                case CommandProcessor.SetRowValues:
                    if (!this.isImproveGridHandling)
                    {
                        return new ProcessResult(ProcessResultType.EXCEPTION, string.Format("ProcessException\n{0}\n{1}", Properties.Resources.Process_UnsupportedElement, processElement.OuterXml));
                    }
                    break;
            }
            
            ProcessResult result;
            try
            {
                result = base.DoRecursiveProcess(processElement, currentNode);
            }
            catch (ProcessException ex)
            {
                result = new ProcessResult(ProcessResultType.EXCEPTION, string.Format("{0}\n{1}\n{2}", ex.GetType().Name, ex.Message, ex.ProcessElement.OuterXml));
            }
            catch (PbxCommunicator.SignalProcessor.SignalExceptionLackAttribute ex)
            {
                result = new ProcessResult(ProcessResultType.EXCEPTION, string.Format("{0}\n{1}\n{2}", ex.GetType().Name, ex.Message, ex.AttributeRecord.ToString()));
            }
            catch (PbxCommunicator.SignalProcessor.SignalException ex)
            {
                result = new ProcessResult(ProcessResultType.EXCEPTION, string.Format("{0}\n{1}", ex.GetType().Name, ex.Message));
            }
            catch (XPathExceptionEx ex)
            {
                result = new ProcessResult(ProcessResultType.EXCEPTION, string.Format("{0}\n{1}\n{2}", ex.GetType().Name, ex.Message, ex.XPath));
            }

            return result;
        }

        /// <summary>
        /// The select must resolve to a node that is neither a Grid control nor inside one, and
        /// must map to a SelectEvaluator; anything else throws ProcessException.
        /// </summary>
        protected SelectEvaluator GetSelectEvaluator(XmlElement processElement, XmlNode currentNode)
        {
            XmlNode resultNode = CommandProcessor.EvaluateSelectAttributeValueAsNode(processElement, currentNode);
            if (resultNode == null || resultNode.SelectSingleNode(string.Format("ancestor-or-self::*[@{0}='{1}']", AttributeNames.CONTROL_TYPE, CommandProcessor.Grid)) != null)
            {
                throw new ProcessException(processElement, Properties.Resources.Process_SelectedNodeDoesNotSupported);
            }

            SelectEvaluator evaluator = this.EvaluateXPathAsEvaluator(currentNode, processElement.GetAttribute(CommandProcessor.Select)) as SelectEvaluator;
            if (evaluator == null)
            {
                throw new ProcessException(processElement, Properties.Resources.Process_SelectedNodeDoesNotSupported);
            }

            return evaluator;
        }

        /// <summary>
        /// Each select-option operation is rejected in this processor with a ProcessException
        /// carrying the process element.
        /// </summary>
        protected override void DoShowSelectOptionProcess(XmlElement processElement, XmlNode currentNode)
        {
            throw new ProcessException(processElement, Properties.Resources.Process_UnsupportedElement);
        }
        protected override void DoHideSelectOptionProcess(XmlElement processElement, XmlNode currentNode)
        {
            throw new ProcessException(processElement, Properties.Resources.Process_UnsupportedElement);
        }
        protected override void DoSetSelectOptionProcess(XmlElement processElement, XmlNode currentNode)
        {
            throw new ProcessException(processElement, Properties.Resources.Process_UnsupportedElement);
        }
        protected override void DoRemoveSelectOptionProcess(XmlElement processElement, XmlNode currentNode)
        {
            throw new ProcessException(processElement, Properties.Resources.Process_UnsupportedElement);
        }
        protected override void DoClearSelectOptionProcess(XmlElement processElement, XmlNode currentNode)
        {
            throw new ProcessException(processElement, Properties.Resources.Process_UnsupportedElement);
        }
        protected override void DoImportSelectOptionProcess(XmlElement processElement, XmlNode currentNode)
        {
            throw new ProcessException(processElement, Properties.Resources.Process_UnsupportedElement);
        }
        /// <summary>
        /// Takes the first retracted row of the selected grid, appends it after the visible rows
        /// and makes it the operating row for nested processes; adding fails once the visible rows
        /// reach maxRowCount.
        /// </summary>
        protected override ProcessResult DoAppendRowValuesProcess(XmlElement processElement, XmlNode currentNode)
        {
            var gridControlValueElement = currentNode.SelectSingleNode(processElement.GetAttribute(CommandProcessor.Select)) as XmlElement;
            if (gridControlValueElement == null)
            {
                return new ProcessResult(ProcessResultType.EXCEPTION, string.Format(Properties.Resources.Process_AttributeTargetNotFound, CommandProcessor.Select));
            }

            XmlNode rowsElemet = gridControlValueElement.SelectSingleNode(CommandProcessor.Rows);
            int maxRowCount = int.Parse(gridControlValueElement.GetAttribute(CommandProcessor.MaxRowCount));
            if (rowsElemet.ChildNodes.Count >= maxRowCount)
            {
                return new ProcessResult(ProcessResultType.EXCEPTION, Properties.Resources.Grid_RowAdditionTooMatch);
            }

            XmlElement currentElement = this.operatingControlValueElement;

            XmlNode retractedRowsElemet = this.retractedGridRowElement.SelectSingleNode(string.Format("{0}/{1}", gridControlValueElement.Name, CommandProcessor.Rows));
            this.operatingControlValueElement = (XmlElement)rowsElemet.AppendChild(retractedRowsElemet.FirstChild);

            ProcessResult result = this.DoRecursiveProcessList(processElement.ChildNodes, currentNode);

            // The previous operating row is restored so an enclosing row operation continues on
            // its own row.
            this.operatingControlValueElement = currentElement;
            
            return result;
        }
        /// <summary>
        /// The row attribute is used as an XPath step under the grid's Rows element to choose an
        /// existing row, which becomes the operating row for nested processes.
        /// </summary>
        protected override ProcessResult DoSetRowValuesProcess(XmlElement processElement, XmlNode currentNode)
        {
            var gridControlValueElement = currentNode.SelectSingleNode(processElement.GetAttribute(CommandProcessor.Select)) as XmlElement;
            if (gridControlValueElement == null)
            {
                return new ProcessResult(ProcessResultType.EXCEPTION, string.Format(Properties.Resources.Process_AttributeTargetNotFound, CommandProcessor.Select));
            }

            var gridRowValueElement = gridControlValueElement.SelectSingleNode(string.Format("{0}/{1}", CommandProcessor.Rows, processElement.GetAttribute(CommandProcessor.Row))) as XmlElement;
            if (gridRowValueElement == null)
            {
                return new ProcessResult(ProcessResultType.EXCEPTION, string.Format(Properties.Resources.Process_AttributeTargetNotFound, CommandProcessor.Row));
            }

            XmlElement currentElement = this.operatingControlValueElement;

            this.operatingControlValueElement = gridRowValueElement;

            ProcessResult result = this.DoRecursiveProcessList(processElement.ChildNodes, currentNode);

            this.operatingControlValueElement = currentElement;
            
            return result;
        }
        /// <summary>
        /// Writes one cell of the operating row. The column attribute is an XPath, evaluated first
        /// when evaluateColumn is true, and must match a node; the value is evaluated and wrapped
        /// in quotes, so 12 is passed on as the literal '12'.
        /// </summary>
        protected override ProcessResult DoSetCellValueProcess(XmlElement processElement, XmlNode currentNode)
        {
            if (this.operatingControlValueElement == null)
            {
                return new ProcessResult(ProcessResultType.EXCEPTION, Properties.Resources.Process_SetCellValueTargetNotFound);
            }

            string xpath = processElement.GetAttribute(CommandProcessor.Column);
            if (processElement.GetAttribute(CommandProcessor.EvaluateColumn) == CommandProcessor.TrueValue)
            {
                xpath = CommandProcessor.EvaluateXPathAsString(currentNode, xpath);
            }

            try
            {
                if (this.operatingControlValueElement.SelectSingleNode(xpath) == null)
                {
                    return new ProcessResult(ProcessResultType.EXCEPTION, string.Format(Properties.Resources.Process_AttributeTargetNotFound, CommandProcessor.Column));
                }
            }
            catch (System.Xml.XPath.XPathException ex)
            {
                // A malformed column XPath is rethrown as XPathExceptionEx so the expression
                // appears in the reported error.
                throw new XPathExceptionEx(xpath, ex.Message);
            }

            return this.PerformDoSetNodeValueProcess(xpath, "'" + CommandProcessor.EvaluateXPathAsString(currentNode, processElement.GetAttribute(CommandProcessor.Value)) + "'", this.operatingControlValueElement, processElement.SelectSingleNode(CommandProcessor.WhenFailed) as XmlElement);
        }
        /// <summary>
        /// Moves every visible row of the selected grid into its retracted area, taking the last
        /// first and prepending, so rows 1,2,3 end up in that order ahead of rows already
        /// retracted.
        /// </summary>
        protected override void DoClearRowsProcess(XmlElement processElement, XmlNode currentNode)
        {
            XmlNode gridControlValueElement = currentNode.SelectSingleNode(processElement.GetAttribute(CommandProcessor.Select));
            if (gridControlValueElement == null)
            {
                throw new ProcessException(processElement, string.Format(Properties.Resources.Process_AttributeTargetNotFound, CommandProcessor.Select));
            }

            XmlNode retractedRowsElemet = this.retractedGridRowElement.SelectSingleNode(string.Format("{0}/{1}", gridControlValueElement.Name, CommandProcessor.Rows));
            XmlNode rowsElemet = gridControlValueElement.SelectSingleNode(CommandProcessor.Rows);
            while (rowsElemet.HasChildNodes)
            {
                retractedRowsElemet.PrependChild(rowsElemet.LastChild);
            }
        }
        /// <summary>
        /// Reorders rows so that rows with equal values in the space-separated columns become
        /// adjacent. Groups follow the dictionary's enumeration of keys and rows keep their order
        /// within a group; for example keys A,B,A give the order 0,2,1.
        /// </summary>
        protected override void DoGroupRowsByCellValueProcess(XmlElement processElement, XmlNode currentNode)
        {
            var gridControlValueElement = XmlUtil.GetNode(CommandProcessor.EvaluateXPathAsNodeIterator(currentNode, processElement.GetAttribute(CommandProcessor.Select))) as XmlElement;
            if (gridControlValueElement == null)
            {
                throw new ProcessException(processElement, string.Format(Properties.Resources.Process_AttributeTargetNotFound, CommandProcessor.Select));
            }

            if (gridControlValueElement.GetAttribute(AttributeNames.CONTROL_TYPE) != CommandProcessor.Grid)
            {
                throw new ProcessException(processElement, Properties.Resources.Process_UnsupportedElement);
            }

            XmlNode columnValuesNode = gridControlValueElement.SelectSingleNode(CommandProcessor.Columns);
            List<string> columnNameList = new List<string>(processElement.GetAttribute(CommandProcessor.Column).Split(' '));
            foreach (string columnName in columnNameList)
            {
                if (columnValuesNode.SelectSingleNode(columnName) == null )
                {
                    throw new ProcessException(processElement, string.Format(Properties.Resources.Grid_ColumnNotFound, columnName));
                }
            }

            Dictionary<string, List<int>> columnToRowIndexListDictionary = new Dictionary<string, List<int>>();
            var rowsValueElement = gridControlValueElement.SelectSingleNode(CommandProcessor.Rows) as XmlElement;
            for (int i = 0; i < rowsValueElement.ChildNodes.Count; i++)
            {
                // The key joins the selected cells' texts with tabs, so a row with cells "1" and
                // "2" gets the key "1\t2".
                string key = string.Empty;
                foreach (string columnName in columnNameList)
                {
                    if(!string.IsNullOrEmpty(key))
                    {
                        key += "\t";
                    }
                    key +=  rowsValueElement.ChildNodes[i].SelectSingleNode(columnName).InnerText;
                }
                if (columnToRowIndexListDictionary.ContainsKey(key))
                {
                    columnToRowIndexListDictionary[key].Add(i);
                }
                else
                {
                    List<int> indexList = new List<int>();
                    indexList.Add(i);
                    columnToRowIndexListDictionary.Add(key, indexList);
                }
            }

            List<int> rowIndexList = new List<int>();
            foreach(List<int> values in columnToRowIndexListDictionary.Values)
            {
                foreach(var value in values)
                {
                    rowIndexList.Add(value);
                }
            }
            changeRowElementOrder(rowsValueElement, rowIndexList);
        }

        /// <summary>
        /// Row elements stay in place; their attributes, cell contents and cell attributes are
        /// snapshotted in the new order and written back, so evaluators bound to cells see the
        /// moved data. The order list needs one entry per row, and row indexes are renumbered from
        /// 1.
        /// </summary>
        private static void changeRowElementOrder(XmlElement rowsValueElement, List<int> rowOrderList)
        {
            List<Dictionary<string, string>> rowChildValueElementAttributeDictionaryList = new List<Dictionary<string, string>>();
            List<Dictionary<string, string>> rowChildValueElementInnerXmlDicctionaryList = new List<Dictionary<string, string>>();
            List<Dictionary<string, Dictionary<string, string>>> rowChildValueElementChildAttributeDictionaryList = new List<Dictionary<string, Dictionary<string, string>>>();
            // Everything is snapshotted before writing, because writing in place would overwrite
            // rows still to be read.
            foreach (int rowOrder in rowOrderList)
            {
                XmlElement rowValueElement = (XmlElement)rowsValueElement.ChildNodes[rowOrder];
                Dictionary<string, string> rowChildValueElementAttributeDictionary = new Dictionary<string, string>();
                rowChildValueElementAttributeDictionaryList.Add(rowChildValueElementAttributeDictionary);
                foreach (XmlAttribute rowChildValueAttribute in rowValueElement.Attributes)
                {
                    rowChildValueElementAttributeDictionary.Add(rowChildValueAttribute.Name, rowChildValueAttribute.Value);
                }
                Dictionary<string, string> rowChildValueElementInnerXmlDicctionary = new Dictionary<string, string>();
                rowChildValueElementInnerXmlDicctionaryList.Add(rowChildValueElementInnerXmlDicctionary);
                Dictionary<string, Dictionary<string, string>> rowChildValueElementChildAttributeDictionary = new Dictionary<string, Dictionary<string, string>>();
                rowChildValueElementChildAttributeDictionaryList.Add(rowChildValueElementChildAttributeDictionary);

                foreach(XmlElement cellValueElement in rowValueElement.SelectNodes("*"))
                {
                    rowChildValueElementInnerXmlDicctionary.Add(cellValueElement.Name, cellValueElement.InnerXml);
                    Dictionary<string, string> cellAttributes = new Dictionary<string, string>();
                    rowChildValueElementChildAttributeDictionary.Add(cellValueElement.Name, cellAttributes);
                    foreach(XmlAttribute attribute in cellValueElement.Attributes)
                    {
                        cellAttributes.Add(attribute.Name, attribute.Value);
                    }
                }
            }
            for (int i = 0; i < rowsValueElement.ChildNodes.Count; i++)
            {
                XmlElement rowValueElement = (XmlElement)rowsValueElement.ChildNodes[i];
                foreach (var pair in rowChildValueElementAttributeDictionaryList[i])
                {
                    rowValueElement.SetAttribute(pair.Key, pair.Value);
                }
                rowValueElement.SetAttribute(CommandProcessor.Index, (i + 1).ToString());
                int valueElementIndex = 0;
                foreach(XmlElement cellValueElement in rowValueElement.SelectNodes("*"))
                {
                    cellValueElement.InnerXml = rowChildValueElementInnerXmlDicctionaryList[i][cellValueElement.Name];
                    foreach(var pair in rowChildValueElementChildAttributeDictionaryList[i][cellValueElement.Name])
                    {
                        cellValueElement.SetAttribute(pair.Key, pair.Value);
                    }
                    valueElementIndex++;
                }
            }
        }

        /// <summary>
        /// Sorts rows by the listed columns through their evaluators: empty cells come first, equal
        /// keys keep their original order through the index tie-break, and descending reverses the
        /// whole list, empties included.
        /// </summary>
        protected override void DoSortRowsByCellValueProcess(XmlElement processElement, XmlNode currentNode)
        {
            var gridControlValueElement = XmlUtil.GetNode(CommandProcessor.EvaluateXPathAsNodeIterator(currentNode, processElement.GetAttribute(CommandProcessor.Select))) as XmlElement;
            if (gridControlValueElement == null)
            {
                throw new ProcessException(processElement, string.Format(Properties.Resources.Process_AttributeTargetNotFound, CommandProcessor.Select));
            }

            if (gridControlValueElement.GetAttribute(AttributeNames.CONTROL_TYPE) != CommandProcessor.Grid)
            {
                throw new ProcessException(processElement, Properties.Resources.Process_UnsupportedElement);
            }

            XmlNode columnValuesNode = gridControlValueElement.SelectSingleNode(CommandProcessor.Columns);
            List<string> columnNameList = new List<string>(processElement.GetAttribute(CommandProcessor.Column).Split(' '));
            foreach (string columnName in columnNameList)
            {
                if (columnValuesNode.SelectSingleNode(columnName) == null)
                {
                    throw new ProcessException(processElement, string.Format(Properties.Resources.Grid_ColumnNotFound, columnName));
                }
            }

            var rowsValueElement = (XmlElement)gridControlValueElement.SelectSingleNode(CommandProcessor.Rows);
            List<int> rowIndexList = new List<int>();
            for (int i = 0; i < rowsValueElement.ChildNodes.Count; i++)
            {
                rowIndexList.Add(i);
            }
            rowIndexList.Sort(delegate(int x, int y)
            {
                foreach (string columnName in columnNameList)
                {
                    Evaluator xEvaluator = this.ValueElementToEvaluatorDictionary[(XmlElement)rowsValueElement.ChildNodes[x].SelectSingleNode(columnName)];
                    Evaluator yEvaluator = this.ValueElementToEvaluatorDictionary[(XmlElement)rowsValueElement.ChildNodes[y].SelectSingleNode(columnName)];
                    if (string.IsNullOrEmpty(xEvaluator.Value))
                    {
                        if (string.IsNullOrEmpty(yEvaluator.Value))
                        {
                            continue;
                        }
                        return -1;
                    }
                    if (string.IsNullOrEmpty(yEvaluator.Value))
                    {
                        return 1;
                    }
                    int compared = xEvaluator.CompareTo(yEvaluator);
                    if (compared != 0)
                    {
                        return compared;
                    }
                }
                return x.CompareTo(y);
            });
            if (processElement.GetAttribute("order") == "descending")
            {
                rowIndexList.Reverse();
            }
            changeRowElementOrder(rowsValueElement, rowIndexList);
        }

        /// <summary>
        /// Runs the UI's init process with the default context; without one the result is a normal
        /// end carrying the latest recorded message.
        /// </summary>
        public BatchProcessResult DoInitProcessElement()
        {
            if (this.UiInitProcessElement == null || !this.UiInitProcessElement.HasChildNodes)
            {
                return new BatchProcessResult(ProcessResultType.NORMAL_END, this.LatestShownMessage, this.LatestShownMessageIcon);
            }

            ProcessResult processResult = this.DoProcess(this.UiInitProcessElement.ChildNodes);
            // Normal and cancelled ends report the latest recorded message box; any other end
            // reports the process message.
            if (processResult.Type == ProcessResultType.NORMAL_END || processResult.Type == ProcessResultType.CANCELLED)
            {
                return new BatchProcessResult(processResult.Type, this.LatestShownMessage, this.LatestShownMessageIcon);
            }
            return new BatchProcessResult(processResult.Type, processResult.Message, this.LatestShownMessageIcon);
        }

        /// <summary>
        /// Builds the data-file header rows; horizontal grid columns temporarily get one cloned
        /// child per row carrying that row's label texts for the formatter, and these children are
        /// removed afterwards.
        /// </summary>
        public List<List<string>> GetDataFileHeaderLabelRowList()
        {
            XmlNodeList horizontalGridValueNodes = this.ValuesControlsNode.SelectNodes(string.Format("//*[@{0}='{1}']", AttributeNames.CONTROL_TYPE, CommandProcessor.HorizontalGrid));

            // add row labels to the columns temporarily
            foreach (XmlNode horizontalGridValueNode in horizontalGridValueNodes)
            {
                XmlNodeList rowValueNodes = horizontalGridValueNode.SelectSingleNode(CommandProcessor.Rows).SelectNodes(CommandProcessor.Row);
                XmlNodeList columnValueNodes = horizontalGridValueNode.SelectSingleNode(CommandProcessor.Columns).SelectNodes("*");
                foreach (int columnIndex in Enumerable.Range(0, columnValueNodes.Count))
                {
                    XmlElement columnValueElement = columnValueNodes[columnIndex] as XmlElement;
                    foreach (XmlElement rowValueElement in rowValueNodes)
                    {
                        XmlElement labelElement = columnValueElement.AppendChild(columnValueElement.CloneNode(false)) as XmlElement;
                        labelElement.SetAttribute("shortNameLabelText", rowValueElement.GetAttribute("shortNameLabelText"));
                        labelElement.SetAttribute("regularNameLabelText", rowValueElement.GetAttribute("regularNameLabelText"));
                    }
                }
            }

            // The formatter receives the processor name, the target PBX type name and the
            // supported version text along with the labels.
            List<List<string>> headerLabelRowList = this.BatchDataFileFormatter.GetHeaderLabelRowList(this.Name, SystemInformationManager.GetPbxTypeName(this.TargetPbxInformation), SystemInformationManager.GetSupportVersionString(this.LoginedPbxConnection, this.LoginedPbxConnection.ConnectedPbxInformation, this));

            // remove the temporary row labels
            foreach (XmlNode horizontalGridValueNode in horizontalGridValueNodes)
            {
                foreach (XmlNode columnValueNode in horizontalGridValueNode.SelectSingleNode(CommandProcessor.Columns).SelectNodes("*"))
                {
                    while (columnValueNode.HasChildNodes)
                    {
                        columnValueNode.RemoveChild(columnValueNode.FirstChild);
                    }
                }
            }

            return headerLabelRowList;
        }

        /// <summary>
        /// In vertical-grid-row format one record line is split into several rows; otherwise the
        /// line is returned as a single row.
        /// </summary>
        public List<List<string>> GetFormattedBatchDataFileRecordRowList(List<string> oneLineFieldValueList)
        {
            if (this.BatchDataFileFormatter.IsDataFormatVerticalGridRow)
            {
                return this.BatchDataFileFormatter.GetVerticalGridRowFormattedRecordValuesRowList(oneLineFieldValueList);
            }
            return new List<List<string>>() { oneLineFieldValueList };
        }

        /// <summary>
        /// Delegates to the formatter, which also reports through lineIndex the line where the
        /// record was read.
        /// </summary>
        public List<string> ReadOneRecordFromBatchDataFile(BatchDataFileFormatter.DataFileReader dataFileReader, out int lineIndex)
        {
            return this.BatchDataFileFormatter.ReadDataFileRecord(dataFileReader, out lineIndex);
        }

        #region should be unsupported

        /// <summary>
        /// An empty evaluated message is a definition error. With a select, the selected value
        /// element becomes the focus element, so ProcessRecord reports its field position; either
        /// way a validating error is returned.
        /// </summary>
        protected override ProcessResult DoNotifyInputErrorProcess(XmlElement processElement, XmlNode currentNode)
        {
            string message = CommandProcessor.EvaluateXPathAsString(currentNode, processElement.GetAttribute(CommandProcessor.Message));
            if (string.IsNullOrEmpty(message))
            {
                throw new ProcessException(processElement, "The evaluation result of @message is empty.");
            }

            if (string.IsNullOrEmpty(processElement.GetAttribute(CommandProcessor.Select)))
            {
                return new ProcessResult(ProcessResultType.VALIDATING_ERROR, message);
            }
            else
            {
                XmlElement controlValueElement = CommandProcessor.EvaluateSelectAttributeValueAsNode(processElement, currentNode) as XmlElement;
                if (controlValueElement == null)
                {
                    throw new ProcessException(processElement, Properties.Resources.Process_SelectedNodeDoesNotSupported);
                }

                this.ControlValueElementToFocus = controlValueElement;

                return new ProcessResult(ProcessResultType.VALIDATING_ERROR, message);
            }
        }

        /// <summary>
        /// Operation log output does nothing in this processor.
        /// </summary>
        protected override void DoAppendControlValueToOpLogProcess(XmlElement processElement, XmlNode currentNode)
        {
        }

        /// <summary>
        /// Operation log lines are not written in this processor.
        /// </summary>
        protected override void DoAppendLineToOpLogProcess(XmlElement processElement, XmlNode currentNode)
        {
        }

        /// <summary>
        /// There is no operation log message to clear in this processor.
        /// </summary>
        protected override void DoClearOpLogMessageProcess(XmlElement processElement, XmlNode currentNode)
        {
        }

        /// <summary>
        /// There is no operation log to flush in this processor.
        /// </summary>
        protected override void DoFlushOpLogProcess(XmlElement processElement, XmlNode currentNode)
        {
        }

        /// <summary>
        /// Exporting a list display is rejected in this processor with a ProcessException.
        /// </summary>
        protected override ProcessResult DoExportListDisplayToDataFileProcess(XmlElement processElement, XmlNode currentNode)
        {
            throw new ProcessException(processElement, Properties.Resources.Process_UnsupportedElement);
        }
        #endregion

        /// <summary>
        /// First returns all retracted rows to the grid, then moves the surplus from the end back
        /// to the retracted area so rowCount rows stay visible; for example 3 visible plus 7
        /// retracted with rowCount 4 retracts 6. When rowCount exceeds the total, nothing is
        /// retracted.
        /// </summary>
        private void divideGridRows(XmlElement gridValueElement, int rowCount)
        {
            // for removing rows
            var rowValuesElement = (XmlElement)gridValueElement.SelectSingleNode(CommandProcessor.Rows);
            var retractedRowsElemet = (XmlElement)this.retractedGridRowElement.SelectSingleNode(string.Format("{0}/{1}", gridValueElement.Name, CommandProcessor.Rows));
            while (retractedRowsElemet.HasChildNodes)
            {
                rowValuesElement.AppendChild(retractedRowsElemet.FirstChild);
            }
            int removeCount = rowValuesElement.ChildNodes.Count - rowCount;
            for (int i = 0; i < removeCount; i++)
            {
                retractedRowsElemet.PrependChild(rowValuesElement.LastChild);
            }
        }
    }
}
