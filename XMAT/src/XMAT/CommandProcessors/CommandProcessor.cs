/*
 * Interprets commands that are defined in XML. It loads a UI definition and a resource definition,
 * each chosen by format id and checked against a schema, and builds from them a working values
 * document. It then walks the process elements of the UI definition and sends each one, by element
 * name, to a handler that reads or changes that values document. LoadUIXmlDocument and
 * LoadResourceXmlDocument must run before CreateValuesXmlDocument, and DoProcess needs ValuesXml
 * to exist. The handlers share ValuesXml with its variables, evaluators, signals and pbxData
 * children, plus EvaluatorDictionary, a stack of signals being sent and a stack of open text
 * writers. Break, continue and cancel travel back up as ProcessResult values, while errors travel
 * as ProcessException or XPathExceptionEx, and subclasses supply the mode and the control-facing
 * handlers.
 */
namespace XMAT.CommandProcessors {
    using MessageBoxGenerator;
    using PbxCommunicator;
    using PbxCommunicator.SignalProcessor;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Windows.Forms;
    using System.Xml;
    using System.Xml.Linq;
    using System.Xml.Schema;
    using System.Xml.XPath;
    using Util;
    using XMAT;
    using XMAT.CommandForms;
    using XMAT.Properties;

    public abstract partial class CommandProcessor : IDisposable {
        // Member Fields
        private readonly Stack<PbxCommunicator.SignalProcessor.Signal> currentSignalStack = new Stack<PbxCommunicator.SignalProcessor.Signal>();
        /// <summary>
        /// Connection used to send signals and to read PBX data. Its PBX name becomes the alias
        /// folder in data file paths, and its FPC and TK expansion flag are written into
        /// loginPbxData.
        /// </summary>
        public readonly PBXConnection LoginedPbxConnection;
        /// <summary>
        /// PBX the command targets. Its Fpc becomes destFpc on the pbxData element, and its details
        /// fill loginPbxData through SetPbxDataElement.
        /// </summary>
        protected readonly PBXInformation TargetPbxInformation;
        /// <summary>
        /// Folder holding the command's UI and resource XML files. The first character of its name
        /// replaces the first character of Name when the UI file prefix and the help lookup key are
        /// built.
        /// </summary>
        public readonly DirectoryInfo DirectoryInfo;
        public readonly string Name;
        public readonly string Description;
        /// <summary>
        /// Upper bound for choosing versioned files. GetAdoptiveXmlFileInfo takes the highest
        /// numeric suffix that does not exceed it, resource filter blocks compare their fid start
        /// values with it, and new signals and hex conversions receive it.
        /// </summary>
        public readonly byte AdoptiveFormatId;
        /// <summary>
        /// When true, GetLabelText(id, out text) and updateValuesStringElements prefer a label's
        /// shortName child over its language text. The flag is also written to the values root as a
        /// lowercase shortName attribute.
        /// </summary>
        public bool IsShortName;
        /// <summary>
        /// Name of the language child element read by every label, string, data, option and help
        /// lookup. For example, a value of jp makes labels read labels/label/jp.
        /// </summary>
        public readonly string Lang;
        /// <summary>
        /// Passed on to the named-type hex conversions and written to the values root as
        /// extensionLang.
        /// </summary>
        protected readonly Util.ExtensionLangController.Lang ExtentionLang;
        public readonly CDLProcessor CDLProcessor;
        /// <summary>
        /// Backing field for FormStatus. The setter keeps it equal to the formStatus attribute on
        /// the values root.
        /// </summary>
        private FormStatusType formStatus;
        /// <summary>
        /// Set by LoadUIXmlDocument and read through HasAssignKeyControls. It stays false until the
        /// UI file has been loaded.
        /// </summary>
        private bool hasAssignKeyControls;
        /// <summary>
        /// Messages collected during a run for the caller. ClearProcessResultAdditionalData empties
        /// this list together with the other per-run result fields.
        /// </summary>
        public readonly List<string> ShownMessageList;
        /// <summary>
        /// Value elements whose validation failed during a run. The list is emptied by
        /// ClearProcessResultAdditionalData.
        /// </summary>
        public readonly List<XmlElement> ValidationErrorOccuredControlValueList;
        /// <summary>
        /// Control values gathered for the operation log during a run. The list is emptied by
        /// ClearProcessResultAdditionalData.
        /// </summary>
        public readonly List<string> CustomOpLogControlValueList;
        /// <summary>
        /// Pairs of a values-root attribute name and a date/time format string. Before every
        /// process element, DoRecursiveProcessList writes the current time in each format under the
        /// paired name.
        /// </summary>
        private readonly List<KeyValuePair<string, string>> nowNodeNameAndFormatList;
        /// <summary>
        /// Static, so a single switch governs breakpoint handling in every CommandProcessor
        /// instance. DoRecursiveProcessList checks it before each element and creates or disposes
        /// DebugForm to match.
        /// </summary>
        public static bool BreakpointEnabled;
        /// <summary>
        /// Created the first time an element runs with breakpoints on, and reused while they stay
        /// on. It is disposed and cleared at the next element after BreakpointEnabled turns false,
        /// and also disposed by Dispose.
        /// </summary>
        protected DebugForm DebugForm;
        /// <summary>
        /// Value element that a focusControl process asked to focus. DoProcess clears it at the
        /// start of each top-level run, so after a run it holds only a request made during that
        /// run.
        /// </summary>
        public XmlElement ControlValueElementToFocus;

        /// <summary>
        /// First line of the file named version in the application startup folder, read once by the
        /// static constructor. An empty file leaves it null.
        /// </summary>
        protected static readonly string PcproVersionString;
        /// <summary>
        /// Root folder for command data files. The constructor resolves it, and
        /// GetCommandDataFilePath builds every non-dialog path under it.
        /// </summary>
        private readonly DirectoryInfo commandDataDirectoryInfo;
        /// <summary>
        /// Empty until the first debug.writeTrace element picks a file in a dialog. After that,
        /// every later trace from this instance appends to the same file.
        /// </summary>
        private string traceFilePath = string.Empty;
        /// <summary>
        /// Writers opened by nested saveTextFile elements. The top writer is the one that
        /// writeTextFileLine writes to, and DoSaveTextFileProcess pushes and pops it around its
        /// body.
        /// </summary>
        private Stack<StreamWriter> saveTextFileStreamStack = new Stack<StreamWriter>();

        /// <summary>
        /// Runs once, before the class is first used. If the version file cannot be opened, the
        /// failure surfaces as a TypeInitializationException on that first use.
        /// </summary>
        static CommandProcessor() {
            using (StreamReader stream = File.OpenText(Path.Combine(Application.StartupPath, "version"))) {
                PcproVersionString = stream.ReadLine();
            }
        }
        /// <summary>
        /// Stores the arguments, creates empty collections and XML documents, and resolves the
        /// CommandData folder. It loads nothing: LoadUIXmlDocument and LoadResourceXmlDocument must
        /// follow, and ValuesXml stays null until CreateValuesXmlDocument runs.
        /// </summary>
        public CommandProcessor(PBXConnection pbxConnection, PBXInformation pbxInformation, DirectoryInfo directoryInfo, string name, string description, byte adoptiveFormatId, string lang, bool isShortName, CDLProcessor cdlProcessor) {
            // Each pair maps an attribute name on the values root to the format used to render the
            // current time for it. For example, nowHM receives the time in TimeEvaluator's format
            // without the seconds flag. Building the pairs from a dictionary literal makes
            // duplicate names fail at construction.
            this.nowNodeNameAndFormatList = new Dictionary<string, string>() { 
                { "nowDateTime", TimeSpanEvaluator.DateTimeFormat },
                { "nowYMDW", DateEvaluator.GetDisplayFormat(true, true) },    
                { "nowYMD", DateEvaluator.GetDisplayFormat(true, false) },    
                { "nowYM", DateEvaluator.GetDisplayFormat(false, false) },     
                { "nowHMS", TimeEvaluator.GetDisplayFormat(true) },    
                { "nowHM", TimeEvaluator.GetDisplayFormat(false) },    
            }.ToList();
            this.LoginedPbxConnection = pbxConnection;
            this.TargetPbxInformation = pbxInformation;
            this.DirectoryInfo = directoryInfo;
            this.Name = name;
            this.Description = description;
            this.AdoptiveFormatId = adoptiveFormatId;
            this.Lang = lang;
            this.IsShortName = isShortName;
            this.CDLProcessor = cdlProcessor;
            this.ExtentionLang = CDLProcessor.ExtentionLang;
            // Keys are value elements inside ValuesXml, and each value is the evaluator that
            // interprets that element. CreateValuesXmlDocument and withLocalEvaluator blocks fill
            // it, and compare looks evaluators up in it.
            this.EvaluatorDictionary = new Dictionary<XmlElement, Evaluator>();
            this.ShownMessageList = new List<string>();
            this.ValidationErrorOccuredControlValueList = new List<XmlElement>();
            this.CustomOpLogControlValueList = new List<string>();

            // The first candidate is a CommandData folder two levels above the command directory.
            // If that does not exist, the fallback is a CommandData folder one level above the
            // application base directory, and the fallback is used without an existence check.
            string parentDirectoryPath = directoryInfo.FullName + @"\..\..\CommandData";
            if (!Directory.Exists(parentDirectoryPath)) {
                parentDirectoryPath = AppDomain.CurrentDomain.BaseDirectory + @"\..\CommandData";
            }
            this.commandDataDirectoryInfo = new DirectoryInfo(parentDirectoryPath);

            // Both documents start empty and are filled in place by the Load methods. References
            // to UiXml and ResourceXml taken now therefore stay valid after loading.
            this.UiXml = new XmlDocument();
            this.ResourceXml = new XmlDocument();
        }

        // ===== Member Properties ====
        public static string CurrentCultureElementName {
            // Only the exact culture name ja-JP maps to jp. Every other culture yields en.
            get {
                return Thread.CurrentThread.CurrentCulture.Name == "ja-JP" ? "jp" : "en";
            }
        }

        /// <summary>
        /// Holds the command's UI definition after LoadUIXmlDocument has loaded, pruned and
        /// annotated it. Procedures called by callProcedure are looked up here under
        /// /ui/procedures.
        /// </summary>
        public XmlDocument UiXml { get; protected set; }

        public XmlElement UiInitProcessElement { get; protected set; }
        public XmlElement UiBackgroundProcessElement { get; protected set; }
        public XmlElement UiExitProcessElement { get; protected set; }

        public XmlDocument ResourceXml { get; protected set; }

        public XmlDocument ValuesXml { get; protected set; }

        public XmlNode ValuesVariablesNode { get; protected set; }

        public XmlNode ValuesEvaluatorsNode { get; protected set; }

        public XmlNode ValuesControlsNode { get; protected set; }

        public XmlNode ValuesSignalsNode { get; protected set; }

        /// <summary>
        /// Assigning this property also writes the status onto the values root, where XPath in
        /// process definitions can read it. Because of that, it can only be set after
        /// CreateValuesXmlDocument has created ValuesXml.
        /// </summary>
        public FormStatusType FormStatus {
            get {
                return this.formStatus;
            }
            set {
                // Enum names are stored as written by ToString. An XPath test therefore compares
                // against the exact member name.
                this.formStatus = value;
                this.ValuesXml.DocumentElement.SetAttribute("formStatus", value.ToString());
            }
        }

        /// <summary>
        /// True when the UI root has an assign element with a keyControls child, as found by
        /// LoadUIXmlDocument.
        /// </summary>
        public bool HasAssignKeyControls {
            get {
                return this.hasAssignKeyControls;
            }
        }

        /// <summary>
        /// Maps value elements to evaluators. Lookups use the element object itself, so a clone or
        /// re-imported copy of a value element has no entry.
        /// </summary>
        public Dictionary<XmlElement, Evaluator> EvaluatorDictionary { get; protected set; }
        /// <summary>
        /// These three flags can be set only by this class and its subclasses. They report run
        /// outcomes to the caller and are reset by ClearProcessResultAdditionalData.
        /// </summary>
        public bool IsDynamicValidationErrorOccured { get; protected set; }
        public bool IsAbnormallyValidationErrorOccured { get; protected set; }
        public bool IsSetStatusMessageFromProcessElement { get; protected set; }
        /// <summary>
        /// Resets everything a previous run left for the caller to inspect: messages, validation
        /// flags, the list of failing controls, the focus target and the operation log values.
        /// ValuesXml and EvaluatorDictionary are left unchanged.
        /// </summary>
        public void ClearProcessResultAdditionalData() {
            this.ShownMessageList.Clear();
            this.IsDynamicValidationErrorOccured = false;
            this.IsAbnormallyValidationErrorOccured = false;
            this.IsSetStatusMessageFromProcessElement = false;
            this.ValidationErrorOccuredControlValueList.Clear();
            this.ControlValueElementToFocus = null;
            this.CustomOpLogControlValueList.Clear();
        }

        // ===== Abstract Properties ====
        protected abstract string Mode { get; }
        /// <summary>
        /// Name of the UI attribute that marks elements outside this mode's coverage.
        /// LoadUIXmlDocument removes every element on which this attribute equals false.
        /// </summary>
        protected abstract string ModeCoverageAttributeName { get; }

        // ===== Abstract Methods ====
        protected abstract ProcessResult DoShowMessageBoxProcess(XmlElement processElement, XmlNode currentNode);
        /// <summary>
        /// Handlers implemented by subclasses and called from DoRecursiveProcess. Those returning
        /// ProcessResult can end the enclosing process list with a result that is not a normal end.
        /// Several are wrapped in an action there, so they run through InvokeToOperateControl when
        /// InvokeRequired is true.
        /// </summary>
        protected abstract ProcessResult DoPerformValidateProcessProcess(XmlElement processElement, XmlNode currentNode);
        protected abstract ProcessResult DoPerformOnChangeProcessProcess(XmlElement processElement, XmlNode currentNode);
        protected abstract ProcessResult DoClearControlValueProcess(XmlElement processElement, XmlNode currentNode);
        protected abstract ProcessResult DoNotifyInputErrorProcess(XmlElement processElement, XmlNode currentNode);
        protected abstract ProcessResult DoNotifyTransactionErrorProcess(XmlElement processElement, XmlNode currentNode);
        protected abstract ProcessResult DoNotifyConditionErrorProcess(XmlElement processElement, XmlNode currentNode);
        protected abstract ProcessResult DoSetNodeValueProcess(XmlElement processElement, XmlNode currentNode);

        /// <summary>
        /// The select option handlers return nothing. They can change the flow of a process list
        /// only by throwing.
        /// </summary>
        protected abstract void DoShowSelectOptionProcess(XmlElement processElement, XmlNode currentNode);
        protected abstract void DoHideSelectOptionProcess(XmlElement processElement, XmlNode currentNode);
        protected abstract void DoSetSelectOptionProcess(XmlElement processElement, XmlNode currentNode);
        protected abstract void DoRemoveSelectOptionProcess(XmlElement processElement, XmlNode currentNode);
        protected abstract void DoClearSelectOptionProcess(XmlElement processElement, XmlNode currentNode);
        protected abstract void DoImportSelectOptionProcess(XmlElement processElement, XmlNode currentNode);

        /// <summary>
        /// Row and list handlers. The append, set and export variants can report a result that is
        /// not a normal end; the others can change the flow only by throwing.
        /// </summary>
        protected abstract ProcessResult DoAppendRowValuesProcess(XmlElement processElement, XmlNode currentNode);
        protected abstract ProcessResult DoSetRowValuesProcess(XmlElement processElement, XmlNode currentNode);
        protected abstract ProcessResult DoSetCellValueProcess(XmlElement processElement, XmlNode currentNode);
        protected abstract void DoClearRowsProcess(XmlElement processElement, XmlNode currentNode);
        protected abstract void DoGroupRowsByCellValueProcess(XmlElement processElement, XmlNode currentNode);
        protected abstract void DoSortRowsByCellValueProcess(XmlElement processElement, XmlNode currentNode);
        protected abstract ProcessResult DoExportListDisplayToDataFileProcess(XmlElement processElement, XmlNode currentNode);

        /// <summary>
        /// Operation log handlers. Only appendControlValueToOpLog is wrapped in an action in
        /// DoRecursiveProcess; the other three always run on the calling thread.
        /// </summary>
        protected abstract void DoAppendControlValueToOpLogProcess(XmlElement processElement, XmlNode currentNode);
        protected abstract void DoAppendLineToOpLogProcess(XmlElement processElement, XmlNode currentNode);
        protected abstract void DoClearOpLogMessageProcess(XmlElement processElement, XmlNode currentNode);
        protected abstract void DoFlushOpLogProcess(XmlElement processElement, XmlNode currentNode);

        // ===== Virtual Methods ====
        // (If forcibly interrupted, false is returned.)
        public virtual bool LoadUIXmlDocument(out string errorCaption, out string errorText) {
            errorCaption = string.Empty;
            errorText = string.Empty;

            // The file prefix is the first character of the directory name followed by Name
            // without its first character. For example, directory Abc and Name xyz give the prefix
            // Ayz, so files named like Ayz_3.xml are searched.
            char directiryKey = this.DirectoryInfo.Name[0];
            FileInfo xmlFileInfo = CommandProcessor.GetAdoptiveXmlFileInfo(directiryKey + this.Name.Substring(1), this.DirectoryInfo, this.AdoptiveFormatId);
            // No file with a suffix at or below the format id exists. errorCaption stays empty in
            // this case and only errorText is filled.
            if (xmlFileInfo == null) {
                errorText = string.Format("The UI XML file of specified FID:{0} or less is not found.", this.AdoptiveFormatId);
                return false;
            }
            string xmlFilePath = xmlFileInfo.FullName;
            // The schema is read from the UI folder beside the startup folder, so UI.xsd must ship
            // there.
            string xsdFilePath = string.Format(@"{0}/../UI/UI.xsd", Application.StartupPath);
            if (!CommandProcessor.LoadAndValidateXmlDocument(this.UiXml, xmlFilePath, xsdFilePath, out errorCaption, out errorText)) {
                return false;
            }

            bool removedCompleted = false;
            while (true) {
                // Searches again after each removal, so every pass sees the current tree. Removing
                // an element also removes any marked elements nested inside it.
                XmlElement removeElement = this.UiXml.DocumentElement.SelectSingleNode(string.Format(".//*[@{0}='false']", this.ModeCoverageAttributeName)) as XmlElement;
                if (removeElement == null) {
                    break;
                }
                removeElement.ParentNode.RemoveChild(removeElement);
                removedCompleted = true;
            }
            // When anything was removed, the pruned tree is saved to a temporary file and
            // validated again into a throwaway document. Removals that break the schema are thus
            // reported, with the text (after modeCoverage) appended to the caption.
            if (removedCompleted) {
                string removedUiXmlTempFilePath = FileHandler.CreateRandomTempFile(".xml");
                this.UiXml.Save(removedUiXmlTempFilePath);
                try {
                    if (!CommandProcessor.LoadAndValidateXmlDocument(new XmlDocument(), removedUiXmlTempFilePath, xsdFilePath, out errorCaption, out errorText)) {
                        errorCaption += "(after modeCoverage)";
                        return false;
                    }
                } finally {
                    try {
                        // The temporary file is deleted whatever the outcome. Only IOException
                        // from the delete is swallowed.
                        File.Delete(removedUiXmlTempFilePath);
                    } catch (IOException) {
                    }
                }
            }

            //Resource setting of common controls
            foreach (string id in new string[] { "getButton", "setButton", "delButton", "executeButton" }) {
                // Each common button that appears once gets a fixed id and a localized label. An
                // absent button is skipped, and two or more of the same kind throw.
                XmlNodeList controlList = this.UiXml.DocumentElement.SelectNodes("//commonButtons/" + id);
                if (controlList.Count == 1) {
                    XmlElement element = (XmlElement)controlList[0];
                    string attrId = string.Empty;
                    string attrLabel = string.Empty;
                    switch (id) {
                        case "getButton":
                            attrId = "GET";
                            attrLabel = Resources.Button_Get;
                            break;
                        case "setButton":
                            attrId = "SET";
                            attrLabel = Resources.Button_Set;
                            break;
                        case "delButton":
                            attrId = "DEL";
                            attrLabel = Resources.Button_Del;
                            break;
                        case "executeButton":
                            attrId = "EXECUTE";
                            attrLabel = Resources.Button_Excetute;
                            break;
                    }
                    // The fixed ids GET, SET, DEL and EXECUTE overwrite any id the definition
                    // gave. The later value elements are named after these fixed ids.
                    element.SetAttribute("id", attrId);
                    element.SetAttribute("label", attrLabel);
                } else if (controlList.Count > 1) {
                    // The exception points at the first duplicate found, and the message names the
                    // button kind.
                    throw new ControlException((XmlElement)controlList[0], string.Format(Resources.CommonButtonDuplicated, id));
                }
            }

            //Set onValue attribute and offValue attribute of bits.
            foreach (XmlElement bit in this.UiXml.DocumentElement.SelectNodes(string.Format("//{0}/{1}", "bitArray", "bit"))) {
                // Every bit inside a bitArray gets onValue 1 and offValue 0, overwriting any
                // values the definition gave. Bits therefore always carry 1 and 0 as their on and
                // off values.
                bit.SetAttribute("onValue", "1");
                bit.SetAttribute("offValue", "0");
            }

            // The path is relative to the root, so only an assign element directly under the root
            // counts.
            this.hasAssignKeyControls = this.UiXml.DocumentElement.SelectSingleNode(string.Format("{0}/{1}", "assign", "keyControls")) != null;

            // Each controls element directly under maintenance is numbered from 0 in document
            // order through an index attribute. The third one, for example, gets index 2.
            XmlNode maintenance = this.UiXml.DocumentElement.SelectSingleNode("maintenance");
            if (maintenance != null) {
                XmlNodeList controlsList = maintenance.SelectNodes("controls");
                for (int i = 0; i < controlsList.Count; i++) {
                    ((XmlElement)controlsList[i]).SetAttribute("index", i.ToString());
                }
            }

            return true;
        }
        /// <summary>
        /// Loads the resource file chosen by format id and validates it against resource.xsd. It
        /// then expands every import element from generic files and rewrites tooltip content into
        /// display text. It returns false with caption and text when a file cannot be found, read
        /// or validated.
        /// </summary>
        public virtual bool LoadResourceXmlDocument(out string errorCaption, out string errorText) {
            errorCaption = string.Empty;
            errorText = string.Empty;

            // Resource files are named resource_<n>.xml, with the same rule of taking the highest
            // suffix not above the format id.
            FileInfo xmlFileInfo = CommandProcessor.GetAdoptiveXmlFileInfo("resource", this.DirectoryInfo, this.AdoptiveFormatId);
            if (xmlFileInfo == null) {
                errorText = string.Format("The resource XML file of specified FID:{0} or less is not found.", this.AdoptiveFormatId);
                return false;
            }
            string xmlFilePath = xmlFileInfo.FullName;
            // The schema comes from the UI folder beside the startup folder, the same location as
            // UI.xsd.
            string xsdFilePath = string.Format(@"{0}/../UI/resource.xsd", Application.StartupPath);

            if (!CommandProcessor.LoadAndValidateXmlDocument(this.ResourceXml, xmlFilePath, xsdFilePath, out errorCaption, out errorText)) {
                return false;
            }

            // Merge generic files.
            while (true) {
                // Repeats until no import element remains anywhere in the document. Imported
                // content that itself contains import elements is therefore expanded as well.
                XmlElement importElement = this.ResourceXml.SelectSingleNode(string.Format("//{0}", "import")) as XmlElement;
                if (importElement == null) {
                    break;
                }
                XmlDocument genericDocument = new XmlDocument();
                try {
                    // The generic file path is <parent of the command directory>/<fileName>.xml.
                    // Load failures derived from SystemException become the error caption (the
                    // exception type name) and the error text.
                    genericDocument.Load(string.Format(@"{0}/../{1}.xml", this.DirectoryInfo.FullName, importElement.GetAttribute("fileName")));
                } catch (SystemException exception) {
                    errorCaption = exception.GetType().Name;
                    errorText = exception.Message;
                    return false;
                }
                while (true) {
                    // Each filter element is replaced by the children of the last fid child whose
                    // numeric start does not exceed the format id. For example, fid starts 1, 5
                    // and 9 with format id 7 keep the contents of the fid with start 5. If no fid
                    // qualifies, the filter is replaced by nothing.
                    XmlElement filterElement = genericDocument.SelectSingleNode(string.Format("//{0}", "filter")) as XmlElement;
                    if (filterElement == null) {
                        break;
                    }
                    XmlNode newNode = genericDocument.CreateDocumentFragment();
                    foreach (XmlElement fidElement in filterElement.SelectNodes("fid")) {
                        int start;
                        // A start value that is missing or not an integer disqualifies that fid. A
                        // qualifying fid replaces whatever an earlier one put into the fragment.
                        if (int.TryParse(fidElement.GetAttribute("start"), out start) && start <= this.AdoptiveFormatId) {
                            // Clears the previous winner's children, so only the last qualifying
                            // fid survives.
                            newNode.RemoveAll();
                            foreach (XmlNode childNode in fidElement.ChildNodes) {
                                newNode.AppendChild(childNode.CloneNode(true));
                            }
                        }
                    }
                    // The filter is replaced by the fragment's children, not by the fragment
                    // element itself, so the kept content sits where the filter was.
                    filterElement.ParentNode.ReplaceChild(newNode, filterElement);
                }
                // The select attribute is an XPath run against the processed generic document.
                // Each hit is copied deeply and inserted before the import element, which keeps
                // document order, and the import element is removed afterwards.
                foreach (XmlNode selectedNode in genericDocument.SelectNodes(importElement.GetAttribute("select"))) {
                    importElement.ParentNode.InsertBefore(this.ResourceXml.ImportNode(selectedNode, true), importElement);
                }
                importElement.ParentNode.RemoveChild(importElement);
            }

            // Tooltip rewriting runs after all imports, so imported tooltips are rewritten too.
            replaceResourceToolTipElement();

            return true;
        }
        /// <summary>
        /// Turns structured tooltip content into display strings in place. Label references get
        /// text attributes, and range, ranges, validChars and effectiveDigits elements get their
        /// text rebuilt from their attributes. It throws ControlException when a tooltip label id
        /// matches no labels/label element.
        /// </summary>
        private void replaceResourceToolTipElement() {
            string xpath = string.Format("//{0}//{1}", "toolTip", "label");
            foreach (XmlNode labelNode in this.ResourceXml.SelectNodes(xpath)) {
                XmlElement labelElement = (XmlElement)labelNode;
                // Searches the labels table under the resource root for the id given on the
                // tooltip's label element.
                XmlNode label = this.ResourceXml.DocumentElement.SelectSingleNode(string.Format("{0}/{1}[@id='{2}']", "labels", "label", labelElement.GetAttribute("id")));
                if (label == null) {
                    throw new ControlException(labelElement, Resources.LabelElementNotFound);
                }

                // shortName is copied only when the label has one. The jp and en children are read
                // unconditionally after that.
                XmlNode shortNameNode = label.SelectSingleNode("shortName");
                if (shortNameNode != null) {
                    labelElement.SetAttribute("shortName", shortNameNode.InnerText);
                }
                labelElement.SetAttribute("jp", label.SelectSingleNode("jp").InnerText);
                labelElement.SetAttribute("en", label.SelectSingleNode("en").InnerText);
            }

            xpath = string.Format("//{0}", "toolTip");
            foreach (XmlNode tooltip in this.ResourceXml.SelectNodes(xpath)) {
                // Inside tooltips, each range and effectiveDigits element gets min-max as its
                // text; for example, min 1 and max 99 give 1-99. Only the child nodes are
                // replaced, so the min and max attributes stay for the passes below.
                foreach (XmlNode renewalTargetNode in tooltip.SelectNodes(".//*")) {
                    if (renewalTargetNode.NodeType == XmlNodeType.Element) {
                        XmlElement renewalTargetElement = (XmlElement)renewalTargetNode;
                        switch (renewalTargetElement.Name) {
                            case "range":
                            case "effectiveDigits":
                                renewalTargetElement.InnerText = string.Format(
                                    "{0}-{1}",
                                    renewalTargetElement.GetAttribute("min"),
                                    renewalTargetElement.GetAttribute("max")
                                );
                                break;
                        }
                    }
                }
            }

            // Joins the range children of each ranges element into a comma-separated list, writing
            // a single value when min equals max. For example, ranges 1–5 and 7–7 become the range
            // prefix, a colon, then 1-5, 7.
            xpath = string.Format("//{0}", "ranges");
            foreach (XmlNode ranges in this.ResourceXml.SelectNodes(xpath)) {
                StringBuilder rangesStringBuilder = new StringBuilder();
                foreach (XmlNode node in ranges) {
                    if (node.NodeType == XmlNodeType.Element && node.Name == "range") {
                        if (rangesStringBuilder.Length > 0) {
                            rangesStringBuilder.Append(", ");
                        }
                        XmlElement rangeElement = (XmlElement)node;
                        string min = rangeElement.GetAttribute("min");
                        string max = rangeElement.GetAttribute("max");
                        if (min != max) {
                            rangesStringBuilder.Append(string.Format("{0}-{1}", min, max));
                        } else {
                            rangesStringBuilder.Append(string.Format("{0}", min));
                        }
                    }
                }
                // RemoveAll also drops the element's attributes, so the ranges element ends up
                // holding only the display text.
                ranges.RemoveAll();
                ranges.InnerText = string.Format("{0} : {1}", Resources.ToolTipRange, rangesStringBuilder.ToString());
            }

            // A charRange contributes from-to, and a charList contributes each of its
            // space-separated tokens. For example, the range a to z plus the list _ - gives a-z,
            // _, -.
            xpath = string.Format("//{0}", "validChars");
            foreach (XmlNode validChars in this.ResourceXml.SelectNodes(xpath)) {
                List<string> charList = new List<string>();
                foreach (XmlNode node in validChars) {
                    if (node.NodeType == XmlNodeType.Element) {
                        XmlElement charElement = (XmlElement)node;
                        if (node.Name == "charRange") {
                            charList.Add(string.Format("{0}-{1}", charElement.GetAttribute("from"), charElement.GetAttribute("to")));
                        } else if (node.Name == "charList") {
                            // RemoveEmptyEntries makes runs of spaces act as one separator, so
                            // they add no empty entries.
                            string[] orgCharList = charElement.GetAttribute("list").Split(
                                new char[] { ' ' },
                                StringSplitOptions.RemoveEmptyEntries
                            );
                            charList.AddRange(orgCharList);
                        }
                    }
                }
                validChars.RemoveAll();
                validChars.InnerText = string.Format("{0} : {1}", Resources.ToolTipValidCharacters, String.Join(", ", charList.ToArray()));
            }

            // This pass covers effectiveDigits elements anywhere in the resource, not only those
            // inside tooltips. Each one becomes the digits prefix, a colon and min-max, for
            // example 1-4.
            xpath = string.Format("//{0}", "effectiveDigits");
            foreach (XmlNode digitsNode in this.ResourceXml.SelectNodes(xpath)) {
                XmlElement digitsElement = (XmlElement)digitsNode;
                string digitsText = string.Format(
                    "{0} : {1}-{2}",
                    Resources.ToolTipEffectiveDigits,
                    digitsElement.GetAttribute("min"),
                    digitsElement.GetAttribute("max")
                );
                digitsElement.RemoveAll();
                digitsElement.InnerText = digitsText;
            }
        }
        /// <summary>
        /// Builds ValuesXml from scratch using UiXml, ResourceXml and the given system data: root
        /// attributes, variables, signals, strings, language data, option lists, PBX data,
        /// evaluators and struct layouts. Both source documents must be loaded first.
        /// ValuesVariablesNode, ValuesSignalsNode and ValuesEvaluatorsNode are repointed into the
        /// new document.
        /// </summary>
        public virtual void CreateValuesXmlDocument(SysData sysData) {
            // Regularize.
            this.ValuesXml = new XmlDocument();
            XmlNode valuesNode = this.ValuesXml.AppendChild(this.ValuesXml.CreateElement("values"));
            XmlElement valuesElement = (XmlElement)valuesNode;
            // IsModifiable later reads this attribute with bool.Parse. The UI root must therefore
            // carry true or false for that property to work.
            valuesElement.SetAttribute("modifiable", this.UiXml.DocumentElement.GetAttribute("modifiable"));
            valuesElement.SetAttribute("shortName", this.IsShortName.ToString().ToLower());
            valuesElement.SetAttribute("lang", this.Lang);
            valuesElement.SetAttribute("extensionLang", this.ExtentionLang.ToString());
            valuesElement.SetAttribute("mode", this.Mode);
            // online is always written as true here. In shown code, the pbx-facing flag on the
            // root is set only at this point.
            valuesElement.SetAttribute("online", "true");

            // Variables declared in the UI become value elements here. Later processes such as
            // appendVariableNode, withLocalVariable and importElementFromDataFile may change only
            // nodes at or under this element.
            this.ValuesVariablesNode = valuesNode.AppendChild(this.ValuesXml.CreateElement("variables"));
            XmlNode uiVariablesNode = this.UiXml.DocumentElement.SelectSingleNode("variables");
            if (uiVariablesNode != null) {
                AddValueNodes(uiVariablesNode.ChildNodes, this.ValuesVariablesNode);
            }

            // Stays empty until sendSignal adds one child per signal name (or output name).
            this.ValuesSignalsNode = valuesNode.AppendChild(this.ValuesXml.CreateElement("signals"));

            // The strings element must exist before updateValuesStringElements runs, because that
            // method looks it up and empties it.
            valuesNode.AppendChild(this.ValuesXml.CreateElement("strings"));
            updateValuesStringElements();

            // Copy the specified language resources.
            if (this.ResourceXml.DocumentElement.SelectSingleNode("data") != null) {
                XmlNode dataNode = valuesNode.AppendChild(this.ValuesXml.CreateElement("data"));
                XmlNode data = this.ResourceXml.DocumentElement.SelectSingleNode(string.Format("{0}/{1}", "data", this.Lang));
                if (data != null) {
                    foreach (XmlNode dataChildNode in data.ChildNodes) {
                        dataNode.AppendChild(this.ValuesXml.ImportNode(dataChildNode, true));
                    }
                }
                XmlNode commonData = this.ResourceXml.DocumentElement.SelectSingleNode(string.Format("{0}/{1}", "data", "common"));
                if (commonData != null) {
                    foreach (XmlNode dataChildNode in commonData.ChildNodes) {
                        dataNode.AppendChild(this.ValuesXml.ImportNode(dataChildNode, true));
                    }
                }
            }

            // Each selectOption becomes an element named by its id, holding option elements with a
            // value attribute and the Lang text. An option without a Lang child fails with a
            // NullReferenceException.
            XmlElement selectOptionsElement = this.ResourceXml.DocumentElement.SelectSingleNode("selectOptions") as XmlElement;
            if (selectOptionsElement != null) {
                XmlNode selectOptions = valuesNode.AppendChild(this.ValuesXml.CreateElement("selectOptions"));
                foreach (XmlNode selectOptionElement in selectOptionsElement.SelectNodes("selectOption")) {
                    // The option list id becomes an element name, so it must be a valid XML name.
                    XmlNode selectOption = selectOptions.AppendChild(this.ValuesXml.CreateElement(selectOptionElement.Attributes["id"].Value));
                    foreach (XmlNode optionElement in selectOptionElement.SelectNodes("option")) {
                        XmlElement option = selectOption.AppendChild(this.ValuesXml.CreateElement("option")) as XmlElement;
                        string value = optionElement.Attributes["value"].Value;
                        option.SetAttribute("value", value);
                        option.InnerText = ((XmlElement)optionElement.SelectSingleNode(this.Lang)).InnerText;
                    }
                }
            }
            // Color box options follow the same layout as select options and also copy foreColor
            // and backColor. All three attributes must be present on each source option.
            XmlElement colorBoxOptionsElement = this.ResourceXml.DocumentElement.SelectSingleNode("colorBoxOptions") as XmlElement;
            if (colorBoxOptionsElement != null) {
                XmlNode colorBoxOptions = valuesNode.AppendChild(this.ValuesXml.CreateElement("colorBoxOptions"));
                foreach (XmlNode colorBoxOptionElement in colorBoxOptionsElement.SelectNodes("colorBoxOption")) {
                    XmlNode colorBoxOption = colorBoxOptions.AppendChild(this.ValuesXml.CreateElement(colorBoxOptionElement.Attributes["id"].Value));
                    foreach (XmlNode optionElement in colorBoxOptionElement.SelectNodes("option")) {
                        XmlElement option = colorBoxOption.AppendChild(this.ValuesXml.CreateElement("option")) as XmlElement;
                        option.SetAttribute("value", optionElement.Attributes["value"].Value);
                        option.SetAttribute("foreColor", optionElement.Attributes["foreColor"].Value);
                        option.SetAttribute("backColor", optionElement.Attributes["backColor"].Value);
                        option.InnerText = ((XmlElement)optionElement.SelectSingleNode(this.Lang)).InnerText;
                    }
                }
            }
            // Color options follow the same layout and copy a single color attribute.
            XmlElement colorOptionsElement = this.ResourceXml.DocumentElement.SelectSingleNode("colorOptions") as XmlElement;
            if (colorOptionsElement != null) {
                XmlNode colorOptions = valuesNode.AppendChild(this.ValuesXml.CreateElement("colorOptions"));
                foreach (XmlNode colorOptionElement in colorOptionsElement.SelectNodes("colorOption")) {
                    XmlNode colorOption = colorOptions.AppendChild(this.ValuesXml.CreateElement(colorOptionElement.Attributes["id"].Value));
                    foreach (XmlNode optionElement in colorOptionElement.SelectNodes("option")) {
                        XmlElement option = colorOption.AppendChild(this.ValuesXml.CreateElement("option")) as XmlElement;
                        option.SetAttribute("value", optionElement.Attributes["value"].Value);
                        option.SetAttribute("color", optionElement.Attributes["color"].Value);
                        option.InnerText = ((XmlElement)optionElement.SelectSingleNode(this.Lang)).InnerText;
                    }
                }
            }

            // Only destFpc is written here. readPbxData later adds readPbxData children and a
            // result child to this element.
            XmlElement pbxDataElement = (XmlElement)valuesNode.AppendChild(valuesNode.OwnerDocument.CreateElement("pbxData"));
            pbxDataElement.SetAttribute("destFpc", this.TargetPbxInformation.Fpc.ToString());

            // loginPbxData describes the target PBX as seen through the logged-in connection,
            // using that connection's FPC and TK expansion flag.
            SetPbxDataElement(
                valuesNode.AppendChild(valuesNode.OwnerDocument.CreateElement("loginPbxData")) as XmlElement,
                this.TargetPbxInformation,
                sysData,
                this.LoginedPbxConnection.AsydlFpc,
                this.LoginedPbxConnection.TkExpansionEnabled
            );

            // Value elements for evaluator definitions go here. Each one also gets an entry in
            // EvaluatorDictionary below.
            this.ValuesEvaluatorsNode = valuesNode.AppendChild(this.ValuesXml.CreateElement("evaluators"));

            XmlNode evaluatorsNode = this.UiXml.DocumentElement.SelectSingleNode("evaluators");
            if (evaluatorsNode != null) {
                AddValueNodes(evaluatorsNode.ChildNodes, this.ValuesEvaluatorsNode);

                // For each evaluator definition, the value element with the matching id gets a
                // basic evaluator, and that element serves as both the value and the dynamic
                // limitation. Two definitions with the same id resolve to the same value element,
                // and the second Add then throws.
                foreach (XmlElement evaluator in evaluatorsNode.SelectNodes("*")) {
                    XmlElement value = (XmlElement)this.ValuesEvaluatorsNode.SelectSingleNode(evaluator.GetAttribute("id"));
                    Evaluator basicEvaluator = CreateBasicEvaluator(evaluator, value, value);
                    this.EvaluatorDictionary.Add(value, basicEvaluator);
                }
            }

            // Every struct except the template container becomes an element named by its id.
            // Variable children are expanded by makeStructVariableNode, and templateStruct
            // children stamp out copies of a template struct at bit offsets.
            XmlNode structsNode = this.UiXml.DocumentElement.SelectSingleNode("structs");
            if (structsNode != null) {
                XmlNode parentNode = valuesNode.AppendChild(this.ValuesXml.CreateElement("structs"));
                foreach (XmlNode structNode in structsNode.SelectNodes(string.Format("*[name() != '{0}']", "template"))) {
                    string structId = ((XmlElement)structNode).GetAttribute("id");
                    XmlElement structElement = this.ValuesXml.CreateElement(structId);
                    foreach (XmlNode childNode in structNode.ChildNodes) {
                        string childName = childNode.Name;
                        if (childName == "variable") {
                            makeStructVariableNode(childNode, structElement);
                        } else if (childName == "templateStruct") {
                            string templateName = childNode.Attributes["name"].Value;
                            // The name, start and repeat attributes are required, and the numbers
                            // must parse as unsigned integers.
                            uint templateStartBitPos = uint.Parse(childNode.Attributes["start"].Value);
                            uint templateRepeat = uint.Parse(childNode.Attributes["repeat"].Value);
                            XmlNode templateStruct = this.UiXml.DocumentElement.SelectSingleNode(string.Format("{0}/{1}/{2}[@{3}='{4}']", "structs", "template", "struct", "id", templateName));
                            if (templateStruct == null) {
                                throw new ControlException((XmlElement)childNode, string.Format(Resources.Process_AttributeTargetNotFound, "name"));
                            }
                            uint templateSize = 0;
                            string outputNodeName = templateName;
                            XmlElement templateStructElement = (XmlElement)templateStruct;
                            if (((XmlElement)childNode).HasAttribute("outputNodeName")) {
                                outputNodeName = childNode.Attributes["outputNodeName"].Value;
                            }
                            // A template without a size adds nothing to the offset between copies,
                            // so more than one repeat is rejected.
                            if (templateStructElement.HasAttribute("size")) {
                                templateSize = uint.Parse(templateStruct.Attributes["size"].Value);
                            } else {
                                if (templateRepeat > 1) {
                                    throw new ControlException((XmlElement)childNode, Resources.CannotUseNotUnspecifiedSizeTemplateStruct);
                                }
                            }
                            // Copy k, counting from 0, starts at start + size × k; for example,
                            // start 16, size 8 and repeat 3 give offsets 16, 24 and 32. Index
                            // attributes 1 to repeat are added only when repeat is above 1.
                            for (uint readCount = 0; readCount < templateRepeat; readCount++) {
                                XmlElement templateElement = this.ValuesXml.CreateElement(outputNodeName);
                                if (templateRepeat > 1) {
                                    templateElement.SetAttribute("index", (readCount + 1).ToString());
                                }
                                XmlNode templateParentNode = structElement.AppendChild(templateElement);

                                uint reappearBitPos = templateStartBitPos + templateSize * readCount;
                                foreach (XmlNode templateChildNode in templateStruct.ChildNodes) {
                                    makeStructVariableNode(templateChildNode, templateParentNode, reappearBitPos);
                                }
                            }
                        }
                    }
                    parentNode.AppendChild(structElement);
                }
            }
        }
        /// <summary>
        /// Expands one variable definition into repeat value nodes placed end to end, each shifted
        /// by the bit width of the first. For example, start 4, end 7 and repeat 3 with seek 16
        /// give bits 20–23, 24–27 and 28–31. A start after the end throws ControlException.
        /// </summary>
        private void makeStructVariableNode(XmlNode variableNode, XmlNode valuesParentNode, uint seekBitPos = 0) {
            uint repeat = uint.Parse(variableNode.Attributes["repeat"].Value);
            uint start = uint.Parse(variableNode.Attributes["start"].Value) + seekBitPos;
            uint end = uint.Parse(variableNode.Attributes["end"].Value) + seekBitPos;
            if (start > end) {
                throw new ControlException((XmlElement)variableNode, Resources.Range_ReverseCorrelation);
            }
            // The width counts both ends, so start 4 and end 7 give 4 bits.
            uint rangeWidth = end - start + 1;
            for (uint loop = 0; loop < repeat; loop++) {
                // Each copy is an unattached clone. The repeat attribute is removed so it is not
                // copied onto the value element, while the index, start and end attributes are
                // copied.
                XmlNode cloned = variableNode.Clone();
                if (repeat > 1) {
                    ((XmlElement)cloned).SetAttribute("index", (loop + 1).ToString());
                }
                ((XmlElement)cloned).RemoveAttribute("repeat");
                cloned.Attributes["start"].Value = (start + rangeWidth * loop).ToString();
                cloned.Attributes["end"].Value = (end + rangeWidth * loop).ToString();
                // SelectNodes with a dot wraps the single clone in a node list. AddValueNodes then
                // creates the value element named by the variable's id, with the shifted start and
                // end attributes.
                AddValueNodes(cloned.SelectNodes("."), valuesParentNode);
            }
        }
        /// <summary>
        /// Mirrors a list of UI control definitions into value elements under parentNode, recursing
        /// into containers. Each control becomes an element named by its id, carrying the control's
        /// attributes (except id), a controlType and label text. input and commonButtons wrappers
        /// contribute only their children, and text nodes and onChangeProcess children are skipped.
        /// </summary>
        protected void AddValueNodes(XmlNodeList controlNodeList, XmlNode parentNode) {
            foreach (XmlNode controlNode in controlNodeList) {
                if (controlNode.NodeType == XmlNodeType.Element && controlNode.Name != "onChangeProcess") {
                    XmlElement controlElement = (XmlElement)controlNode;
                    bool wasGroup = false;
                    // The listed names are containers. They either pass their children through or
                    // get a value element of their own with child values, built below.
                    switch (controlElement.Name) {
                        case "input":
                        case "group":
                        case "cdnGrid":
                        case "checkBoxGroup":
                        case "selectGroup":
                        case "grid":
                        case "horizontalGrid":
                        case "list":
                        case "tab":
                        case "page":
                        case "commonButtons":
                        case "sequentialNumberGrid":
                        case "bitArray":
                        case "tableGrid":
                        case "readonlyTextArea":
                        case "imagePanel": {
                                wasGroup = true;
                                break;
                            }
                        // A range control yields one value element named by its first child's id,
                        // holding start and end children. Both copy that child's attributes and
                        // control type. When the child has no label, both fall back to the value
                        // element's name as label id.
                        case "range": {
                                XmlElement controlChild = (XmlElement)controlElement.SelectSingleNode("*");
                                string valueId = controlChild.GetAttribute("id");
                                // Only the range branch checks for an existing sibling with the
                                // same name. Other controls with a repeated id simply add another
                                // element of that name.
                                if (parentNode.SelectSingleNode(valueId) != null) {
                                    throw new ControlException(controlElement, Resources.SamePathControlDuplicated);
                                }
                                XmlElement rangeValueElement = this.ValuesXml.CreateElement(valueId);
                                CommandProcessor.CopyControlAttributesToValueAttributes(controlChild, rangeValueElement);
                                parentNode.AppendChild(rangeValueElement);

                                XmlElement childStart = this.ValuesXml.CreateElement("start");
                                CommandProcessor.CopyControlAttributesToValueAttributes(controlChild, childStart);
                                childStart.SetAttribute("controlType", controlChild.Name);
                                rangeValueElement.AppendChild(childStart);
                                XmlElement childEnd = this.ValuesXml.CreateElement("end");
                                CommandProcessor.CopyControlAttributesToValueAttributes(controlChild, childEnd);
                                childEnd.SetAttribute("controlType", controlChild.Name);
                                rangeValueElement.AppendChild(childEnd);

                                if (!controlChild.HasAttribute("label")) {
                                    childStart.SetAttribute("label", rangeValueElement.Name);
                                    childEnd.SetAttribute("label", rangeValueElement.Name);
                                }

                                rangeValueElement.SetAttribute("controlType", controlElement.Name);
                                appendLabelTextToValueElement(controlElement, rangeValueElement);
                                // Skips the generic value element creation below, because the
                                // range value element is already complete.
                                continue;
                            }
                    }
                    // input and commonButtons have no value element of their own. Their children
                    // are added directly to the current parent.
                    if (wasGroup) {
                        switch (controlElement.Name) {
                            case "input":
                            case "commonButtons": {
                                    AddValueNodes(controlElement.ChildNodes, parentNode);
                                    continue;
                                }
                        }
                    }

                    // The generic path is used by leaf controls and by every container except
                    // input, commonButtons and range. The control id becomes the element name, so
                    // it must be a valid XML name.
                    string controlId = controlElement.GetAttribute("id");
                    XmlElement valueElement = this.ValuesXml.CreateElement(controlId);
                    CommandProcessor.CopyControlAttributesToValueAttributes(controlElement, valueElement);
                    valueElement.SetAttribute("controlType", controlElement.Name);
                    parentNode.AppendChild(valueElement);
                    appendLabelTextToValueElement(controlElement, valueElement);
                    // A value of -1 means no row numbering; the grid branches below set it to 0 or
                    // 1.
                    int showRowOffset = -1;

                    if (wasGroup) {
                        switch (controlElement.Name) {
                            case "group":
                            case "checkBoxGroup":
                            case "page":
                            case "cdnGrid":
                            case "bitArray": {
                                    AddValueNodes(controlElement.ChildNodes, valueElement);
                                    break;
                                }
                            // The controls of every case are added as siblings under the one
                            // selectGroup value element, whichever case is active.
                            case "selectGroup": {
                                    foreach (XmlNode caseElement in controlElement.SelectNodes("case")) {
                                        AddValueNodes(caseElement.ChildNodes, valueElement);
                                    }
                                    break;
                                }
                            // Column value elements serve as templates for rows. Key columns come
                            // first and are marked isKeyColumn, then the non-key columns follow,
                            // and rows starts empty. A grid with neither column group throws.
                            case "grid": {
                                    XmlElement valueColumns = valueElement.OwnerDocument.CreateElement("columns");
                                    valueElement.AppendChild(valueColumns);
                                    XmlNode keyColumns = controlElement.SelectSingleNode("keyColumns");
                                    XmlNode nonKeyColumns = controlElement.SelectSingleNode("nonKeyColumns");
                                    if (keyColumns == null && nonKeyColumns == null) {
                                        throw new ControlException(controlElement, Resources.Grid_AllColumnsOmitted);
                                    }
                                    if (keyColumns != null) {
                                        AddValueNodes(keyColumns.ChildNodes, valueColumns);
                                        foreach (XmlElement valueColumnElement in valueColumns.ChildNodes) {
                                            valueColumnElement.SetAttribute("isKeyColumn", "true");
                                        }
                                    }
                                    if (nonKeyColumns != null) {
                                        AddValueNodes(nonKeyColumns.ChildNodes, valueColumns);
                                    }
                                    valueElement.AppendChild(valueElement.OwnerDocument.CreateElement("rows"));
                                    break;
                                }
                            // Unlike a grid, a horizontal grid gets its rows here: rowCount of
                            // them, each holding one empty enabled element per column. The index
                            // attribute always counts from 1. The labels add a bracketed row
                            // number to the top-left header text.
                            case "horizontalGrid": {
                                    XmlElement valueColumns = valueElement.OwnerDocument.CreateElement("columns");
                                    valueElement.AppendChild(valueColumns);
                                    AddValueNodes(controlElement.SelectSingleNode("columns").ChildNodes, valueColumns);

                                    // create rows
                                    string topLeftShortNameText = string.Empty;
                                    string topLeftRegularNameText = string.Empty;
                                    // The found flag is ignored. When the header label id is
                                    // missing, the row labels become just the bracketed number.
                                    GetLabelText(controlElement.GetAttribute("topLeftHeaderCellLabel"), out topLeftRegularNameText, out topLeftShortNameText);
                                    XmlNode rows = valueElement.AppendChild(valueElement.OwnerDocument.CreateElement("rows"));
                                    // showRowIndex from0 numbers row labels from 0; any other
                                    // value numbers them from 1. With header text Port and from0,
                                    // the third row is labelled Port[2].
                                    showRowOffset = controlElement.GetAttribute("showRowIndex") == "from0" ? 0 : 1;
                                    foreach (int rowIndex in Enumerable.Range(0, int.Parse(controlElement.GetAttribute("rowCount")))) {
                                        XmlElement row = rows.AppendChild(valueElement.OwnerDocument.CreateElement("row")) as XmlElement;
                                        row.SetAttribute("index", (rowIndex + 1).ToString());
                                        row.SetAttribute("shortNameLabelText", string.Format("{0}[{1}]", topLeftShortNameText, rowIndex + showRowOffset));
                                        row.SetAttribute("regularNameLabelText", string.Format("{0}[{1}]", topLeftRegularNameText, rowIndex + showRowOffset));
                                        foreach (XmlElement valueColumnElement in valueColumns.ChildNodes) {
                                            XmlElement rowChildValueElement = valueElement.OwnerDocument.CreateElement(valueColumnElement.Name);
                                            rowChildValueElement.SetAttribute("enabled", "true");
                                            row.AppendChild(rowChildValueElement);
                                        }
                                    }
                                    break;
                                }
                            // A list must have columns. Its rows start empty, like a grid's.
                            case "list": {
                                    XmlElement valueColumns = valueElement.OwnerDocument.CreateElement("columns");
                                    valueElement.AppendChild(valueColumns);
                                    XmlNode columns = controlElement.SelectSingleNode("columns");
                                    if (columns == null) {
                                        throw new ControlException(controlElement, Resources.Grid_ColumnsOmitted);
                                    }
                                    AddValueNodes(columns.ChildNodes, valueColumns);
                                    valueElement.AppendChild(valueElement.OwnerDocument.CreateElement("rows"));
                                    break;
                                }
                            // Only page children of a tab become values. Each page's label text
                            // comes from the tab's select conversion in
                            // appendLabelTextToValueElement.
                            case "tab": {
                                    AddValueNodes(controlElement.SelectNodes("page"), valueElement);
                                    break;
                                }
                            // Rows come from labelingRows/labelingRow when present, named by their
                            // ids and labelled from the resource. Otherwise repeatingRows supplies
                            // rowCount rows named repeatingRow1, repeatingRow2 and so on. Each row
                            // gets its own copy of the controls under columns/column.
                            case "tableGrid": {
                                    XmlNodeList labelingRowControls = controlElement.SelectNodes(string.Format("{0}/{1}", "labelingRows", "labelingRow"));
                                    int repeating_row_count = labelingRowControls.Count;
                                    if (repeating_row_count == 0) {
                                        XmlElement repeatingRowControl = controlElement.SelectSingleNode("repeatingRows") as XmlElement;
                                        repeating_row_count = int.Parse(repeatingRowControl.GetAttribute("rowCount"));
                                        switch (repeatingRowControl.GetAttribute("showRowIndex")) {
                                            case "from0":
                                                showRowOffset = 0;
                                                break;
                                            case "from1":
                                                showRowOffset = 1;
                                                break;
                                        }
                                    }
                                    // The same column controls are expanded into every row, so
                                    // each row has its own value elements with identical names.
                                    XmlNodeList columns = controlElement.SelectNodes(string.Format("{0}/{1}/*", "columns", "column"));
                                    bool hasLabelingRow = labelingRowControls.Count > 0;
                                    for (int index = 0; index < repeating_row_count; index++) {
                                        // Labelling rows and repeating rows are exclusive. When
                                        // any labelling row exists, the repeatingRows element is
                                        // not read at all.
                                        string rowName = (hasLabelingRow) ? ((XmlElement)labelingRowControls[index]).GetAttribute("id") : "repeatingRow" + (index + 1);
                                        XmlElement rowElement = (XmlElement)valueElement.AppendChild(valueElement.OwnerDocument.CreateElement(rowName));
                                        rowElement.SetAttribute("index", (index + 1).ToString());
                                        string regularNameLabelText = string.Empty;
                                        string shortNameLabelText = string.Empty;
                                        if (hasLabelingRow) {
                                            GetLabelText(((XmlElement)labelingRowControls[index]).GetAttribute("id"), out regularNameLabelText, out shortNameLabelText);
                                        } else if (showRowOffset != -1) {
                                            // Only showRowIndex from0 or from1 produces labels.
                                            // For example, from1 with three rows gives labels 1, 2
                                            // and 3; any other value leaves the labels empty.
                                            shortNameLabelText = regularNameLabelText = (index + showRowOffset).ToString();
                                        }
                                        rowElement.SetAttribute("shortNameLabelText", shortNameLabelText);
                                        rowElement.SetAttribute("regularNameLabelText", regularNameLabelText);
                                        AddValueNodes(columns, rowElement);
                                    }
                                    break;
                                }
                            // The text area counters start at zero. They are read and updated
                            // elsewhere as text is appended.
                            case "readonlyTextArea": {
                                    valueElement.SetAttribute("textLength", "0");
                                    valueElement.SetAttribute("recordCount", "0");
                                    valueElement.SetAttribute("newLineCount", "0");
                                    valueElement.SetAttribute("recordIndex", "0");
                                    break;
                                }
                            // The value elements come from the panel's grandchildren, one level
                            // below its direct child containers.
                            case "imagePanel": {
                                    valueElement.SetAttribute("transparentColor", controlElement.GetAttribute("transparentColor"));
                                    AddValueNodes(controlElement.SelectNodes("*/*"), valueElement);
                                    break;
                                }
                        }
                        // Any container value except input and commonButtons gets a buttons child,
                        // holding its button values, when its definition has a buttons element.
                        XmlNode controlButtons = controlElement.SelectSingleNode("buttons");
                        if (controlButtons != null) {
                            XmlElement valueButtons = valueElement.OwnerDocument.CreateElement("buttons");
                            valueElement.AppendChild(valueButtons);
                            AddValueNodes(controlButtons.ChildNodes, valueButtons);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Copies every attribute except id, overwriting attributes of the same name already on the
        /// value element. The id is skipped because, at every call here, it has already become the
        /// value element's name.
        /// </summary>
        public static void CopyControlAttributesToValueAttributes(XmlElement controlElement, XmlElement valueElement) {
            foreach (XmlAttribute attribute in controlElement.Attributes) {
                if (attribute.Name != "id") {
                    valueElement.SetAttribute(attribute.Name, attribute.Value);
                }
            }
        }
        /// <summary>
        /// Adds regularNameLabelText and shortNameLabelText to a value element. Buttons, notes,
        /// variables and image panels get none. A page gets the display text of its value through
        /// the parent's select conversion. Grids also get top-left header texts before the normal
        /// label, and a missing label throws ControlException.
        /// </summary>
        private void appendLabelTextToValueElement(XmlElement controlElement, XmlElement valueElement) {
            switch (controlElement.Name) {
                case "getButton":
                case "setButton":
                case "delButton":
                case "executeButton":
                case "note":
                case "variable":
                case "imagePanel": {
                        // No proccess.
                        return;
                    }
                case "page": {
                        // Uses the parents of both the control and the value element. The page
                        // value element must therefore already be attached, which AddValueNodes
                        // ensures by appending before it calls this method.
                        string displayValue = new SelectValueConverter((XmlElement)controlElement.ParentNode, (XmlElement)valueElement.ParentNode).GetDisplayValue(controlElement.GetAttribute("value"));
                        valueElement.SetAttribute("regularNameLabelText", displayValue);
                        valueElement.SetAttribute("shortNameLabelText", displayValue);
                        return; // Process ends.
                    }
                case "grid":
                case "horizontalGrid":
                case "tableGrid": {
                        string shortNameText;
                        string regularNameText;
                        GetLabelText(controlElement.GetAttribute("topLeftHeaderCellLabel"), out regularNameText, out shortNameText);
                        valueElement.SetAttribute("topLeftHeaderCellRegularNameLabelText", regularNameText);
                        valueElement.SetAttribute("topLeftHeaderCellShortNameLabelText", shortNameText);
                        break;
                    }
            }
            // Evaluator definitions, whether global or local, get no label text and need no label
            // in the resource.
            if (controlElement.ParentNode.Name == "evaluators" || controlElement.ParentNode.Name == "withLocalEvaluator") {
                // Label is not appended.
                return;
            }
            // Without a label attribute, the value element's name (the control id) is used as the
            // label id.
            string labelId = valueElement.GetAttribute("label");
            if (string.IsNullOrEmpty(labelId)) {
                labelId = valueElement.Name;
            }
            string regularNameText0;
            string shortNameText0;
            // The three-argument GetLabelText is used, so the result always has both texts. The
            // short text falls back to the regular one, whatever IsShortName says.
            if (!GetLabelText(labelId, out regularNameText0, out shortNameText0)) {
                throw new ControlException(controlElement, Resources.LabelElementNotFound);
            }
            valueElement.SetAttribute("regularNameLabelText", regularNameText0);
            valueElement.SetAttribute("shortNameLabelText", shortNameText0);
        }
        /// <summary>
        /// Returns one display label for a control, honouring IsShortName through the id-based
        /// overload. Buttons and notes return their label attribute unchanged, and pages return the
        /// fixed text PAGE. Any other control is looked up by its label attribute or id, and a miss
        /// throws ControlException.
        /// </summary>
        public string GetLabelText(XmlElement controlElement) {
            switch (controlElement.Name) {
                case "getButton":
                case "setButton":
                case "delButton":
                case "executeButton":
                case "note":
                    return controlElement.GetAttribute("label");
                case "page":
                    return "PAGE";
            }
            string id = controlElement.GetAttribute("label");
            if (string.IsNullOrEmpty(id)) {
                id = controlElement.GetAttribute("id");
            }
            string result;
            if (GetLabelText(id, out result)) {
                return result;
            }
            throw new ControlException(controlElement, Resources.LabelElementNotFound);
        }
        /// <summary>
        /// Looks up labels/label with the given id. When IsShortName is on and a shortName exists
        /// it wins; otherwise the Lang child is used. The method returns false only when no label
        /// has that id, and a label without a Lang child fails with a NullReferenceException.
        /// </summary>
        public bool GetLabelText(string id, out string text) {
            text = string.Empty;
            XmlNode labelElement = this.ResourceXml.DocumentElement.SelectSingleNode(string.Format("{0}/{1}[@{2}='{3}']", "labels", "label", "id", id));
            if (labelElement == null) {
                return false;
            }
            if (this.IsShortName) {
                XmlNode shortNameElement = labelElement.SelectSingleNode("shortName");
                if (shortNameElement != null) {
                    text = ((XmlElement)shortNameElement).InnerText;
                    return true;
                }
            }
            text = ((XmlElement)labelElement.SelectSingleNode(this.Lang)).InnerText;
            return true;
        }
        /// <summary>
        /// Returns both forms at once. The regular text comes from the Lang child, and the short
        /// text is the shortName child or, when there is none, the regular text.
        /// </summary>
        public bool GetLabelText(string id, out string regularNameText, out string shortNameText) {
            regularNameText = string.Empty;
            shortNameText = string.Empty;
            XmlNode labelElement = this.ResourceXml.DocumentElement.SelectSingleNode(string.Format("{0}/{1}[@{2}='{3}']", "labels", "label", "id", id));
            if (labelElement == null) {
                return false;
            }
            regularNameText = ((XmlElement)labelElement.SelectSingleNode(this.Lang)).InnerText;
            XmlNode shortNameElement = labelElement.SelectSingleNode("shortName");
            if (shortNameElement != null) {
                shortNameText = ((XmlElement)shortNameElement).InnerText;
            } else {
                shortNameText = regularNameText;
            }
            return true;
        }
        /// <summary>
        /// Rebuilds the strings element of ValuesXml from the resource strings in the current
        /// language. Each string id becomes an element whose text joins literal text and referenced
        /// labels, then is trimmed. For example, Press, a label reference resolving to OK, and then
        /// continue gives Press OK continue with the spacing of the source.
        /// </summary>
        public void updateValuesStringElements() {
            // ValuesXml must already contain the strings element, so CreateValuesXmlDocument has
            // to have run.
            XmlNode stringsElement = this.ValuesXml.DocumentElement.SelectSingleNode("strings");
            stringsElement.RemoveAll();
            string xpath = string.Format("{0}/{1}/{2}", "strings", "string", this.Lang);
            foreach (XmlNode stringNode in this.ResourceXml.DocumentElement.SelectNodes(xpath)) {
                string valueName = ((XmlElement)stringNode.ParentNode).GetAttribute("id");
                XmlElement valueElement = this.ValuesXml.CreateElement(valueName);
                StringBuilder contents = new StringBuilder();
                // Walks child nodes in order, so literal text and label references keep their
                // original sequence.
                foreach (XmlNode stringChildNode in stringNode.SelectNodes("./node()")) {
                    if (stringChildNode.NodeType == XmlNodeType.Element && stringChildNode.Name == "label") {
                        XmlNode label = this.ResourceXml.DocumentElement.SelectSingleNode(string.Format("{0}/{1}[@{2}='{3}']", "labels", "label", "id", ((XmlElement)stringChildNode).GetAttribute("id")));
                        // A referenced label must exist; a missing id fails with a
                        // NullReferenceException. The short name is used only when IsShortName is
                        // on and the label has one.
                        XmlNode shortName = label.SelectSingleNode("shortName");
                        if (this.IsShortName && shortName != null) {
                            contents.Append(shortName.InnerXml);
                        } else {
                            contents.Append(label.SelectSingleNode(this.Lang).InnerXml);
                        }
                    } else {
                        contents.Append(stringChildNode.InnerText);
                    }
                }
                // Trim removes leading and trailing whitespace, including line breaks left by
                // indentation in the resource file.
                valueElement.InnerText = contents.ToString().Trim();
                stringsElement.AppendChild(valueElement);
            }
        }
        /// <summary>
        /// Writes a snapshot of PBX and system data onto the given element. Scalar attributes come
        /// first, then child elements for ranges, the phpbi value in three notations, effective lp
        /// indexes, processor mount flags and, for geographic redundancy, MGC data. It is used for
        /// loginPbxData and for each readPbxData entry.
        /// </summary>
        protected static void SetPbxDataElement(XmlElement pbxDataElement, PBXInformation pbxInformation, SysData sysData, byte fpc, bool tkExpansionEnabled) {

            // Create minimum and maximum values for controls
            XmlDocument pbxDataElementOwnerDocument = pbxDataElement.OwnerDocument;
            pbxDataElement.SetAttribute("type", pbxInformation.PbxType.ToString());
            pbxDataElement.SetAttribute("subType", pbxInformation.PbxSubType.ToString());
            pbxDataElement.SetAttribute("platform", pbxInformation.PbxPlatform.ToString());
            pbxDataElement.SetAttribute("platformSubType", pbxInformation.PbxPlatFormSubType.ToString());
            pbxDataElement.SetAttribute("superMcMg", pbxInformation.SuperMcMgMode.ToString());
            pbxDataElement.SetAttribute("fid", sysData.FormatId.ToString());
            pbxDataElement.SetAttribute("imatIssue", pbxInformation.ImatIssueString);
            pbxDataElement.SetAttribute("fpc", fpc.ToString());
            pbxDataElement.SetAttribute("ncnSrv", pbxInformation.NcnSrv.ToString());
            // Boolean attributes are lowercased, so XPath can compare them with 'true' or 'false'.
            pbxDataElement.SetAttribute("hotelMotel", sysData.IsHotelMotel.ToString().ToLower());
            pbxDataElement.SetAttribute("srMgc", pbxInformation.IsSrMgc.ToString().ToLower());
            // pbusOverIp is true whenever the numeric field is non-zero.
            pbxDataElement.SetAttribute("pbusOverIp", (sysData.PbusOverIp != 0).ToString().ToLower());
            pbxDataElement.SetAttribute("releaseType", pbxInformation.ReleaseType.ToString());
            pbxDataElement.SetAttribute("officeName", sysData.OfficeName);
            // accountName is read from the static SysData.PbxConnection, not from the
            // pbxInformation or sysData arguments.
            pbxDataElement.SetAttribute("accountName", SysData.PbxConnection.ConnectedPBX.PbxName);
            pbxDataElement.SetAttribute("tkExpandable", tkExpansionEnabled.ToString().ToLower());
            pbxDataElement.SetAttribute("lp", sysData.SelfNodeLp.ToString());
            pbxDataElement.SetAttribute("dualable", sysData.Dualable.ToString().ToLower());
            pbxDataElement.SetAttribute("dualed", sysData.Dualed.ToString().ToLower());
            pbxDataElement.SetAttribute("processorClass", sysData.PbxProcessorClass);
            pbxDataElement.SetAttribute("unitToBeRedundant", pbxInformation.UnitToBeRedundant);
            pbxDataElement.SetAttribute("monitorGuestsFromHost", pbxInformation.MonitorGuestsFromHost.ToString().ToLower());
            pbxDataElement.SetAttribute("geographicRedundancy", sysData.IsGeographicRedundancy.ToString().ToLower());
            pbxDataElement.SetAttribute("cloudType", pbxInformation.CloudType);
            // Extension number
            XmlElement tnElement = pbxDataElementOwnerDocument.CreateElement("tn");
            tnElement.SetAttribute("min", SysData.MinTn.ToString());
            tnElement.SetAttribute("max", sysData.MaxTn.ToString());
            pbxDataElement.AppendChild(tnElement);
            // Extension number for registration
            XmlElement attnElement = pbxDataElementOwnerDocument.CreateElement("attn");
            attnElement.SetAttribute("min", SysData.MinAttn.ToString());
            attnElement.SetAttribute("max", sysData.MaxAttn.ToString());
            pbxDataElement.AppendChild(attnElement);
            // Phantom number
            XmlElement stnElement = pbxDataElementOwnerDocument.CreateElement("stn");
            stnElement.SetAttribute("minDig", sysData.MinStnDig.ToString());
            stnElement.SetAttribute("maxDig", sysData.MaxStnDig.ToString());
            // For each digit count from MIN_STN_DIG to MAX_STN_DIG, the attribute digNEnabled says
            // whether a string of that many zeros passes IsStnDigValid. For example, the count 4
            // probes the string 0000.
            for (int i = SysData.MIN_STN_DIG; i <= SysData.MAX_STN_DIG; i++) { // Number of up to 6 digits is supported
                stnElement.SetAttribute(string.Format("dig{0}Enabled", i), sysData.IsStnDigValid(string.Empty.PadLeft(i, '0')).ToString().ToLower());
            }
            pbxDataElement.AppendChild(stnElement);
            // External groups
            XmlElement rtElement = pbxDataElementOwnerDocument.CreateElement("rt");
            rtElement.SetAttribute("min", SysData.MinExtRt.ToString());
            rtElement.SetAttribute("max", sysData.AdjustedMaxExtRt.ToString());
            pbxDataElement.AppendChild(rtElement);
            // Groups
            XmlElement mgElement = pbxDataElementOwnerDocument.CreateElement("mg");
            mgElement.SetAttribute("min", SysData.MinMg.ToString());
            mgElement.SetAttribute("max", sysData.AdjustedMaxMg.ToString());
            pbxDataElement.AppendChild(mgElement);
            // PHPBI
            XmlElement phpbiElement = pbxDataElementOwnerDocument.CreateElement("phpbi");
            // The element text is two uppercase hex digits, dec holds the decimal value and bit
            // holds eight binary digits. For example, the value 10 gives 0A, 10 and 00001010.
            phpbiElement.InnerText = sysData.Phpbi.ToString("X2");
            phpbiElement.SetAttribute("dec", sysData.Phpbi.ToString());
            phpbiElement.SetAttribute("bit", Convert.ToString(sysData.Phpbi, 2).PadLeft(8, '0'));
            pbxDataElement.AppendChild(phpbiElement);
            // LP
            XmlElement lpsElement = pbxDataElementOwnerDocument.CreateElement("lps");
            // Indexes 0 to 30 are probed (31 values), and each effective one becomes an lp child
            // in ascending order.
            foreach (int lpIndex in Enumerable.Range(0, 31)) {
                if (sysData.IsLpEffectiveValue(lpIndex)) {
                    XmlElement lpElement = pbxDataElementOwnerDocument.CreateElement("lp");
                    lpElement.SetAttribute("index", lpIndex.ToString());
                    lpsElement.AppendChild(lpElement);
                }
            }
            // Each lp gets maxMg equal to the next effective index minus 1, and the last one gets
            // 31. For example, effective indexes 0, 8 and 20 give maxMg 7, 19 and 31.
            foreach (XmlElement lpElement in lpsElement.SelectNodes("lp")) {
                XmlElement node = lpElement.NextSibling as XmlElement;
                lpElement.SetAttribute(
                    "maxMg",
                    node != null
                        ? (int.Parse(node.GetAttribute("index")) - 1).ToString()
                        : "31"
                );
            }
            pbxDataElement.AppendChild(lpsElement);
            // System setting information mounted by PBX processor
            XmlElement processorSystemMounts = pbxDataElementOwnerDocument.CreateElement("processorSystemMounts");
            // Every processor enum value gets a child. Names starting with lp become lp elements
            // with the numeric suffix as index; for example, lp12 gives index 12.
            // PbxProcessorSystemMounts must hold two flags for every enum value.
            foreach (SysData.PbxProcessors processor in Enum.GetValues(typeof(SysData.PbxProcessors))) {
                bool wasLp = processor.ToString().StartsWith("lp");
                XmlElement processorSystemMount = pbxDataElementOwnerDocument.CreateElement(wasLp ? "lp" : processor.ToString());
                processorSystemMount.SetAttribute("system0", sysData.PbxProcessorSystemMounts[processor][0].ToString().ToLower());
                processorSystemMount.SetAttribute("system1", sysData.PbxProcessorSystemMounts[processor][1].ToString().ToLower());
                if (wasLp) {
                    // The suffix after lp must be numeric, because it is parsed for the
                    // effectiveness check.
                    string index = processor.ToString().Substring("lp".Length);
                    processorSystemMount.SetAttribute("index", index);
                    processorSystemMount.SetAttribute("effective", sysData.IsLpEffectiveValue(int.Parse(index)).ToString().ToLower());
                } else {
                    processorSystemMount.SetAttribute("effective", "true");
                }
                // Only the processor equal to sysData.PbxProcessor is marked self; the others get
                // no self attribute.
                if (processor == sysData.PbxProcessor) {
                    processorSystemMount.SetAttribute("self", "true");
                }
                processorSystemMounts.AppendChild(processorSystemMount);
            }
            pbxDataElement.AppendChild(processorSystemMounts);

            // The geograInfo element is written only for geographic redundancy. XPath tests on it
            // must therefore allow for its absence.
            if (sysData.IsGeographicRedundancy) {
                XmlElement geograInfo = pbxDataElementOwnerDocument.CreateElement("geograInfo");
                geograInfo.SetAttribute("mgcKind", sysData.GeograInfo.SelfMgcData.MgcKind.ToString());
                geograInfo.SetAttribute("operatingMode", sysData.GeograInfo.SelfMgcData.OperatingMode.ToString());
                XmlElement office = pbxDataElementOwnerDocument.CreateElement("officeDataChangeRegulation");
                // Each MGC in the office data change regulation list becomes an mgc child, keeping
                // list order.
                foreach (SysData.GeographicRedundancyInfomation.MgcData oaMGCData in sysData.GeograInfo.OfficeDataChangeRegulationList) {
                    XmlElement mgcInfo = pbxDataElementOwnerDocument.CreateElement("mgc");
                    mgcInfo.SetAttribute("mgcKind", oaMGCData.MgcKind.ToString());
                    mgcInfo.SetAttribute("operatingMode", oaMGCData.OperatingMode.ToString());
                    office.AppendChild(mgcInfo);
                }
                geograInfo.AppendChild(office);

                geograInfo.SetAttribute("selfMgcNumber", sysData.GeograInfo.SelfMgcData.MgcNumberString);
                pbxDataElement.AppendChild(geograInfo);
            }
        }
        public bool IsModifiable {
            get {
                // Parses the modifiable attribute copied from the UI root. It must be exactly true
                // or false in a form bool.Parse accepts.
                return bool.Parse(this.ValuesXml.DocumentElement.GetAttribute("modifiable"));
            }
        }
        /// <summary>
        /// Maps a control element name to its evaluator type. Each case constructs the evaluator
        /// and jumps to the button case, which returns it. The name button itself returns null, and
        /// any unlisted name throws ControlException.
        /// </summary>
        public static Evaluator CreateBasicEvaluator(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement) {
            Evaluator evaluator = null;
            switch (controlElement.Name) {
                case "tn": {
                        evaluator = new TnEvaluator(controlElement, valueElement, dynamicLimitationElement);
                        goto case "button";
                    }
                case "stn": {
                        evaluator = new StnEvaluator(controlElement, valueElement, dynamicLimitationElement);
                        goto case "button";
                    }
                case "ugn": {
                        evaluator = new UgnEvaluator(controlElement, valueElement, dynamicLimitationElement);
                        goto case "button";
                    }
                case "teln": {
                        evaluator = new TelnEvaluator(controlElement, valueElement, dynamicLimitationElement);
                        goto case "button";
                    }
                case "dc": {
                        evaluator = new DcEvaluator(controlElement, valueElement, dynamicLimitationElement);
                        goto case "button";
                    }
                case "fpc": {
                        evaluator = new FpcEvaluator(controlElement, valueElement, dynamicLimitationElement);
                        goto case "button";
                    }
                case "rt": {
                        evaluator = new RtEvaluator(controlElement, valueElement, dynamicLimitationElement);
                        goto case "button";
                    }
                case "internalRt": {
                        evaluator = new InternalRtEvaluator(controlElement, valueElement, dynamicLimitationElement);
                        goto case "button";
                    }
                case "lgrt": {
                        evaluator = new LgrtEvaluator(controlElement, valueElement, dynamicLimitationElement);
                        goto case "button";
                    }
                case "mixedRt": {
                        evaluator = new MixedRtEvaluator(controlElement, valueElement, dynamicLimitationElement);
                        goto case "button";
                    }
                case "connectionRt": {
                        evaluator = new ConnectionRtEvaluator(controlElement, valueElement, dynamicLimitationElement);
                        goto case "button";
                    }
                case "pc": {
                        evaluator = new PcEvaluator(controlElement, valueElement, dynamicLimitationElement);
                        goto case "button";
                    }
                case "maid": {
                        evaluator = new MaidEvaluator(controlElement, valueElement, dynamicLimitationElement);
                        goto case "button";
                    }
                case "lens": {
                        evaluator = new LensEvaluator(controlElement, valueElement, dynamicLimitationElement);
                        goto case "button";
                    }
                case "date": {
                        evaluator = new DateEvaluator(controlElement, valueElement, dynamicLimitationElement);
                        goto case "button";
                    }
                case "time": {
                        evaluator = new TimeEvaluator(controlElement, valueElement, dynamicLimitationElement);
                        goto case "button";
                    }
                case "timeSpan": {
                        // The timeSpan evaluator receives valueElement in the third position,
                        // where the other cases pass dynamicLimitationElement.
                        evaluator = new TimeSpanEvaluator(controlElement, valueElement, valueElement);
                        goto case "button";
                    }
                case "ipAddress": {
                        evaluator = new IpAddressEvaluator(controlElement, valueElement, dynamicLimitationElement);
                        goto case "button";
                    }
                case "ipV6Address": {
                        evaluator = new IpV6AddressEvaluator(controlElement, valueElement, dynamicLimitationElement);
                        goto case "button";
                    }
                case "subnetMask": {
                        evaluator = new SubnetMaskEvaluator(controlElement, valueElement, dynamicLimitationElement);
                        goto case "button";
                    }
                case "ipV6SubnetMask": {
                        evaluator = new IpV6SubnetMaskEvaluator(controlElement, valueElement, dynamicLimitationElement);
                        goto case "button";
                    }
                case "macAddress": {
                        evaluator = new MacAddressEvaluator(controlElement, valueElement, dynamicLimitationElement);
                        goto case "button";
                    }
                case "attn": {
                        evaluator = new AttnEvaluator(controlElement, valueElement, dynamicLimitationElement);
                        goto case "button";
                    }
                case "lp": {
                        evaluator = new LpEvaluator(controlElement, valueElement, dynamicLimitationElement);
                        goto case "button";
                    }
                case "tk": {
                        evaluator = new TkEvaluator(controlElement, valueElement, dynamicLimitationElement);
                        goto case "button";
                    }
                case "dec": {
                        evaluator = new DecEvaluator(controlElement, valueElement, dynamicLimitationElement);
                        goto case "button";
                    }
                case "hex": {
                        evaluator = new HexEvaluator(controlElement, valueElement, dynamicLimitationElement);
                        goto case "button";
                    }
                case "select": {
                        evaluator = new SelectEvaluator(controlElement, valueElement, dynamicLimitationElement);
                        goto case "button";
                    }
                case "text": {
                        evaluator = new TextEvaluator(controlElement, valueElement, dynamicLimitationElement);
                        goto case "button";
                    }
                case "readonlyText": {
                        evaluator = new ReadonlyTextEvaluator(controlElement, valueElement, dynamicLimitationElement);
                        goto case "button";
                    }
                case "checkBox": {
                        evaluator = new CheckBoxEvaluator(controlElement, valueElement, dynamicLimitationElement);
                        goto case "button";
                    }
                case "note": {
                        evaluator = new NoteEvaluator(controlElement, valueElement, dynamicLimitationElement);
                        goto case "button";
                    }
                case "colorBox": {
                        evaluator = new ColorBoxEvaluator(controlElement, valueElement, dynamicLimitationElement);
                        goto case "button";
                    }
                default:
                    throw new ControlException(controlElement, Resources.UnsupportedControlElement);
                // Also reached directly for a control named button, in which case no evaluator was
                // created and null is returned.
                case "button":
                    return evaluator;
            }
        }
        /// <summary>
        /// Finds the help entry whose commandName matches the key LoadUIXmlDocument builds from the
        /// directory initial and Name, and splits its Lang text on line feeds. A missing entry
        /// yields one line holding the not-found message.
        /// </summary>
        public string[] GetHelpText() {
            XmlNode sourceNode = this.ResourceXml.DocumentElement.SelectSingleNode(
                string.Format(
                    "helps/help[@commandName='{0}']/{1}",
                    this.DirectoryInfo.Name[0] + this.Name.Substring(1),
                    this.Lang
                )
            );
            if (sourceNode == null) {
                return new string[] { Resources.HelpElementNotFound };
            }
            // Leading and trailing blank lines from indentation in the resource stay in the result
            // as empty or whitespace entries.
            return sourceNode.InnerText.Split(new char[] { '\n' });
        }
        /// <summary>
        /// Renders a text table into opLogList, each line prefixed by nestString: a border, an
        /// optional header with a second border, one line per row, and a closing border. For
        /// columns No and Name with the row 1, abc, the lines are +----+------+, | No | Name |, the
        /// border again, | 1  | abc  | and the border.
        /// </summary>
        public static void AppendTableStyleOpLogText(ref List<string> opLogList, string nestString, List<bool> isColumnRightAlignList, List<string> columnStringList, List<List<string>> rowStringListList) {
            List<int> widthList = new List<int>();
            // Without a header, widths start at 0 and the number of columns comes from
            // isColumnRightAlignList. Every row must have at least that many cells.
            if (columnStringList == null) {
                for (int i = 0; i < isColumnRightAlignList.Count; i++) {
                    widthList.Add(0);
                }
            } else {
                foreach (string columnString in columnStringList) {
                    widthList.Add(getOpLogTextWidth(columnString));
                }
            }
            // Widths are the largest display width per column across the header and all rows, so
            // every row is padded to the widest cell.
            for (int rowIndex = 0; rowIndex < rowStringListList.Count; rowIndex++) {
                for (int columnIndex = 0; columnIndex < widthList.Count; columnIndex++) {
                    widthList[columnIndex] = Math.Max(widthList[columnIndex], getOpLogTextWidth(rowStringListList[rowIndex][columnIndex]));
                }
            }
            // Each column contributes a dash on each side of its width plus a plus sign, matching
            // the space, text, space and bar of the content lines.
            StringBuilder sb = new StringBuilder("+");
            foreach (int width in widthList) {
                sb.Append("-");
                for (int i = 0; i < width; i++) {
                    sb.Append("-");
                }
                sb.Append("-+");
            }
            string divideLine = sb.ToString();
            opLogList.Add(nestString + divideLine);
            if (columnStringList != null) {
                sb = new StringBuilder("|");
                for (int columnIndex = 0; columnIndex < widthList.Count; columnIndex++) {
                    sb.Append(" ");
                    string text = columnStringList[columnIndex];
                    // PadLeft and PadRight count characters, not display width, so the target is
                    // reduced by the number of wide glyphs. For example, width 6 and a text of 2
                    // wide glyphs pad to 4 characters, which display as 6.
                    int padLength = widthList[columnIndex] - GetWideGlyphCharCount(text);
                    sb.Append(isColumnRightAlignList[columnIndex] ? text.PadLeft(padLength) : text.PadRight(padLength));
                    sb.Append(" |");
                }
                opLogList.Add(nestString + sb.ToString());
                opLogList.Add(nestString + divideLine);
            }
            for (int rowIndex = 0; rowIndex < rowStringListList.Count; rowIndex++) {
                sb = new StringBuilder("|");
                for (int columnIndex = 0; columnIndex < widthList.Count; columnIndex++) {
                    sb.Append(" ");
                    string text = rowStringListList[rowIndex][columnIndex];
                    int padLength = widthList[columnIndex] - GetWideGlyphCharCount(text);
                    sb.Append(isColumnRightAlignList[columnIndex] ? text.PadLeft(padLength) : text.PadRight(padLength));
                    sb.Append(" |");
                }
                opLogList.Add(nestString + sb.ToString());
            }
            opLogList.Add(nestString + divideLine);
        }
        /// <summary>
        /// A wide glyph counts as two columns: one for its character and one added by
        /// GetWideGlyphCharCount.
        /// </summary>
        private static int getOpLogTextWidth(string s) {
            return s.Length + CommandProcessor.GetWideGlyphCharCount(s);
        }
        /// <summary>
        /// Counts characters above code 127 whose rendered width in the default control font
        /// exceeds that of the letter a. ASCII characters never count. The result is what the table
        /// and padding code add to lengths to get display widths.
        /// </summary>
        public static int GetWideGlyphCharCount(string s) {
            int widthExtention = 0;
            foreach (char c in s) {
                if (c > 127) {
                    // Each non-ASCII character triggers two text measurements through
                    // TextRenderer.
                    if (TextRenderer.MeasureText("a", CommandForm.ControlDefaultBaseFont).Width < TextRenderer.MeasureText(c.ToString(), CommandForm.ControlDefaultBaseFont).Width) {
                        widthExtention++;
                    }
                }
            }
            return widthExtention;
        }
        /// <summary>
        /// Removes access-key markers in two passes. First, a parenthesised ampersand and one
        /// character is dropped whole; then every ampersand followed by a character becomes that
        /// character, and a trailing lone ampersand disappears. For example, Save(&amp;S) becomes
        /// Save, &amp;Open becomes Open, and A&amp;&amp;B becomes A&amp;B.
        /// </summary>
        public static string GetAccessKeyRemovedString(string mnemonicIncludedString) {
			return Regex.Replace(
				Regex.Replace(mnemonicIncludedString, @"\(&.{1}\)", (match) => string.Empty),
				@"&(.?)", (match) => string.IsNullOrEmpty(match.Groups[1].Value) ? string.Empty : match.Groups[1].Value == "&" ? "&" : match.Groups[1].Value);
        }
        /// <summary>
        /// Removes access-key markers from the label text attributes of checkBox and checkBoxGroup
        /// values under baseNode. Values that lie inside a grid or tableGrid value are left
        /// untouched.
        /// </summary>
        protected void RemoveAccessKeyAmpersandFromCheckBoxSeriesLabelTextAttributes(XmlNode baseNode) {
            foreach (XmlAttribute shortOrRegularNameLabelText in baseNode.SelectNodes(string.Format(".//*[@{0}='{1}' or @{0}='{2}']/@*[name()='{3}' or name()='{4}']", "controlType", "checkBox", "checkBoxGroup", "shortNameLabelText", "regularNameLabelText"))) {
                if (shortOrRegularNameLabelText.SelectNodes(string.Format("ancestor::*[@{0}='{1}' or @{0}='{2}']", "controlType", "grid", "tableGrid")).Count == 0) {
                    shortOrRegularNameLabelText.Value = CommandProcessor.GetAccessKeyRemovedString(shortOrRegularNameLabelText.Value);
                }
            }
        }

        // For some EvaluateXPathAs Method
        public static string EvaluateXPathAsString(XmlNode currentNode, string xpath) {
            // Turns any XPath result into one string. A node set must hold exactly one node; a
            // text node gives its text, a node with children gives the text of its first child
            // only, and a childless node gives an empty string. For example, selecting a in
            // <a>x<b>y</b></a> gives x.
            object result = CommandProcessor.EvaluateXPath(currentNode, xpath);
            string strResult = string.Empty;
            if (result is XPathNodeIterator) {
                XPathNodeIterator iterator = result as XPathNodeIterator;
                // Count is taken on the iterator before any node is read, so a zero or multiple
                // match throws before the text is taken.
                if (iterator.Count < 1) {
                    throw new XPathExceptionEx(xpath, Resources.XPath_NodeNotFound);
                } else if (iterator.Count > 1) {
                    throw new XPathExceptionEx(xpath, Resources.XPath_MultipleNodeFound);
                }
                XmlNode node = XmlUtil.GetNode(iterator);
                if (node == null) {
                    throw new XPathExceptionEx(xpath, Resources.XPath_NodeNotFound);
                }
                if (node.NodeType == XmlNodeType.Text) {
                    strResult = node.InnerText;
                } else if (node.HasChildNodes) {
                    // An attribute node has its value as its only child, so selecting @name yields
                    // the attribute value.
                    strResult = node.FirstChild.InnerText;
                } else {
                    strResult = string.Empty;
                }
            } else if (result is string) {
                // A string result from a function such as concat is returned as it is.
                strResult = (string)result;
            } else if (result is double) {
                // Numbers are formatted with the current culture, so a fractional result may use a
                // comma as the decimal separator.
                strResult = result.ToString();
            } else if (result is bool) {
                // Booleans are lowercased to true or false, the same spelling this class writes
                // into attributes.
                strResult = ((bool)result).ToString().ToLower();
            }
            return strResult;
        }
        /// <summary>
        /// Only a result that is already boolean is accepted. A bare node set or string is not
        /// converted, so a test needs an expression such as boolean(x) or x='1'. An empty
        /// expression evaluates to an empty string and therefore throws.
        /// </summary>
        public static bool EvaluateXPathAsBool(XmlNode currentNode, string xpath) {
            object result = CommandProcessor.EvaluateXPath(currentNode, xpath);
            if (result is Boolean) {
                return (Boolean)result;
            } else {
                throw new XPathExceptionEx(xpath, Resources.XPath_EvaluateResultIsNotBool);
            }
        }
        /// <summary>
        /// A numeric result that is NaN, as from number('abc'), is rejected with its own message.
        /// </summary>
        public static double EvaluateXPathAsDouble(XmlNode currentNode, string xpath) {
            object result = CommandProcessor.EvaluateXPath(currentNode, xpath);
            if (result is double) {
                double value = (double)result;
                if (double.IsNaN(value)) {
                    throw new XPathExceptionEx(xpath, string.Format("Evaluation result of \"{0}\" is NaN.", xpath));
                }
                return value;
            } else {
                throw new XPathExceptionEx(xpath, string.Format("Evaluation result of \"{0}\" is not as double.", xpath));
            }
        }
        /// <summary>
        /// The double is cast to int, which truncates toward zero; for example, 2.9 becomes 2 and
        /// -2.9 becomes -2.
        /// </summary>
        public static int EvaluateXPathAsInt(XmlNode currentNode, string xpath) {
            object result = CommandProcessor.EvaluateXPath(currentNode, xpath);
            if (result is double) {
                double value = (double)result;
                if (double.IsNaN(value)) {
                    throw new XPathExceptionEx(xpath, string.Format("Evaluation result of \"{0}\" is NaN.", xpath));
                }
                return (int)value;
            } else {
                throw new XPathExceptionEx(xpath, string.Format("Evaluation result of \"{0}\" is not as int.", xpath));
            }
        }
        /// <summary>
        /// A string result is treated as an XPath expression and evaluated once more, so an
        /// expression can compute the path to select. For example, concat('variables/', 'x')
        /// selects variables/x. An empty expression yields an empty string both times and throws.
        /// </summary>
        public static XPathNodeIterator EvaluateXPathAsNodeIterator(XmlNode currentNode, string xpath) {
            object result = CommandProcessor.EvaluateXPath(currentNode, xpath);
            if (result is XPathNodeIterator) {
                return (XPathNodeIterator)result;
            }
            if (result is string) {
                result = CommandProcessor.EvaluateXPath(currentNode, result.ToString());
                if (result is XPathNodeIterator) {
                    return (XPathNodeIterator)result;
                }
            }
            throw new XPathExceptionEx(xpath, Resources.XPath_EvaluateResultIsNotNodeSet);
        }
        /// <summary>
        /// Takes the first node of the iterator, so a multi-node result is not rejected here. An
        /// empty result throws.
        /// </summary>
        public static XmlNode EvaluateXPathAsSingleNode(XmlNode currentNode, string xpath) {
            XmlNode node = XmlUtil.GetNode(CommandProcessor.EvaluateXPathAsNodeIterator(currentNode, xpath));
            if (node == null) {
                throw new XPathExceptionEx(xpath, Resources.XPath_EvaluateResultIsNotNode);
            }
            return node;
        }
        /// <summary>
        /// Narrows the single node to an element. A matched attribute or text node throws with its
        /// own message.
        /// </summary>
        public static XmlElement EvaluateXPathAsSingleElement(XmlNode currentNode, string xpath) {
            XmlElement element = CommandProcessor.EvaluateXPathAsSingleNode(currentNode, xpath) as XmlElement;
            if (element == null) {
                throw new XPathExceptionEx(xpath, Resources.XPath_EvaluateResultIsNotElement);
            }
            return element;
        }
        /// <summary>
        /// Evaluates relative to currentNode with no namespace or variable context. A null or empty
        /// expression yields an empty string without evaluation, and syntax errors become
        /// XPathExceptionEx carrying the expression.
        /// </summary>
        public static object EvaluateXPath(XmlNode currentNode, string xpath) {
            object result = null;
            XPathNavigator navigator = currentNode.CreateNavigator();
            if (string.IsNullOrEmpty(xpath)) {
                result = string.Empty;
            } else {
                try {
                    result = navigator.Evaluate(xpath);
                } catch (XPathException ex) {
                    throw new XPathExceptionEx(xpath, ex.Message);
                }
            }
            return result;
        }
        /// <summary>
        /// Evaluates value to a string and, when padOrientation is set, pads it to padTotalWidth
        /// with padChar: on the left for left, on the right for any other orientation. For example,
        /// value '42', padChar '0', width 5 and left give 00042.
        /// </summary>
        protected static string EvaluateValueWithPadding(XmlElement processElement, XmlNode currentNode) {
            string strResult = CommandProcessor.EvaluateXPathAsString(currentNode, processElement.GetAttribute("value"));
            string padOrientation = processElement.GetAttribute("padOrientation");
            if (padOrientation.Length == 0) {
                return strResult;
            }

            // padChar and padTotalWidth are XPath expressions, so literals need quotes. The
            // padding character must evaluate to exactly one character.
            string padChar = CommandProcessor.EvaluateXPathAsString(currentNode, processElement.GetAttribute("padChar"));
            if (padChar.Length != 1) {
                throw new ProcessException(processElement, string.Format(Resources.Process_InvalidAttributeValue, "padChar"));
            }
            int totalWidth;
            if (!int.TryParse(CommandProcessor.EvaluateXPathAsString(currentNode, processElement.GetAttribute("padTotalWidth")), out totalWidth)) {
                throw new ProcessException(processElement, string.Format(Resources.Process_InvalidAttributeValue, "padTotalWidth"));
            }
            // considerGlyphWidth must be a boolean expression whenever padding is requested. An
            // absent attribute evaluates to an empty string and throws.
            if (CommandProcessor.EvaluateXPathAsBool(currentNode, processElement.GetAttribute("considerGlyphWidth"))) {
                // Reduces the target by the wide-glyph count, so the padded text fills the
                // requested number of display columns.
                totalWidth -= CommandProcessor.GetWideGlyphCharCount(strResult);
                // When wide glyphs alone exceed the width, the value is returned unpadded.
                if (totalWidth < 0) {
                    return strResult;
                }
            }
            return (padOrientation == "left") ? strResult.PadLeft(totalWidth, padChar[0]) : strResult.PadRight(totalWidth, padChar[0]);
        }
        public static bool IsKeyControl(XmlElement controlElement) {
            return XmlUtil.HasAncestorNode(controlElement, "keyControls");
        }
        /// <summary>
        /// Shorthand for the select attribute. It returns the first selected node or throws a
        /// ProcessException that names select.
        /// </summary>
        protected static XmlNode EvaluateSelectAttributeValueAsNode(XmlElement processElement, XmlNode currentNode) {
            return CommandProcessor.EvaluateAttributeValueAsNode(processElement, currentNode, "select");
        }
        /// <summary>
        /// Both the missing-node error and the not-a-node-set error arise here. Only the
        /// missing-node case is reported against the process element.
        /// </summary>
        protected static XmlNode EvaluateAttributeValueAsNode(XmlElement processElement, XmlNode currentNode, string attributeName) {
            XmlNode node = XmlUtil.GetNode(CommandProcessor.EvaluateXPathAsNodeIterator(currentNode, processElement.GetAttribute(attributeName)));
            if (node == null) {
                throw new ProcessException(processElement, string.Format(Resources.Process_AttributeTargetNotFound, attributeName));
            }
            return node;
        }
        /// <summary>
        /// Joins the alias, the command name, a yyyyMMdd date and an HHmmss time with single
        /// spaces. Names for the same alias and command therefore sort in time order.
        /// </summary>
        public static string GetFileNameFrom(string aliasName, string commandName, DateTime dateTime) {
            return string.Format("{0} {1} {2} {3}", aliasName, commandName, dateTime.ToString("yyyyMMdd"), dateTime.ToString("HHmmss"));
        }
        /// <summary>
        /// Loads xmlFilePath into xmlDocument, validating against a schema with no target
        /// namespace, ignoring whitespace and parsing DTDs. A missing file, a parse error or a
        /// schema violation returns false, with the exception type name as caption and its message
        /// as text.
        /// </summary>
        public static bool LoadAndValidateXmlDocument(XmlDocument xmlDocument, string xmlFilePath, string xsdFilePath, out string errorCaption, out string errorText) {
            errorCaption = string.Empty;
            errorText = string.Empty;
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.Schemas.Add(string.Empty, xsdFilePath);
            settings.ValidationType = ValidationType.Schema;
            settings.IgnoreWhitespace = true;
            // DTDs are parsed and external references are resolved through XmlUrlResolver, so
            // entities and schemas referenced by relative URL load from disk.
            settings.DtdProcessing = DtdProcessing.Parse;
            settings.XmlResolver = new XmlUrlResolver();
            XmlReader reader = null;
            try {
                reader = XmlReader.Create(xmlFilePath, settings);
            } catch (FileNotFoundException ex) {
                errorCaption = ex.GetType().Name;
                errorText = ex.Message;
                return false;
            }
            // The reader is closed in every case after loading, whether the load succeeds or
            // fails.
            try {
                xmlDocument.Load(reader);
            } catch (XmlException ex) {
                errorCaption = ex.GetType().Name;
                errorText = ex.Message;
                return false;
            } catch (XmlSchemaValidationException ex) {
                errorCaption = ex.GetType().Name;
                errorText = ex.Message;
                return false;
            } finally {
                reader.Close();
            }
            // The second validation runs on the loaded document. Any event it raises is thrown as
            // ApplicationException to the caller instead of being returned as false.
            xmlDocument.Validate(
                new ValidationEventHandler(
                    delegate(object sender, ValidationEventArgs e) {
                        throw new ApplicationException(e.Message);
                    }
                )
            );
            return true;
        }
        /// <summary>
        /// Returns the file with the highest numeric suffix not above adoptiveFormatId, or null
        /// when none qualifies. For example, files x_1.xml, x_3.xml and x_7.xml with id 5 give
        /// x_3.xml.
        /// </summary>
        public static FileInfo GetAdoptiveXmlFileInfo(string fileNamePrefix, DirectoryInfo directoryInfo, byte adoptiveFormatId) {
            SortedDictionary<byte, FileInfo> xmlFileInfos = CommandProcessor.GetXmlFileInfos(fileNamePrefix, directoryInfo);
            FileInfo lastFileInfo = null;
            foreach (byte fileNameFormatId in xmlFileInfos.Keys) {
                // Keys come from a SortedDictionary in ascending order, so the first key above the
                // limit ends the search.
                if (fileNameFormatId > adoptiveFormatId) {
                    break;
                }
                lastFileInfo = xmlFileInfos[fileNameFormatId];
            }
            return lastFileInfo;
        }
        public static SortedDictionary<byte, FileInfo> GetXmlFileInfos(string fileNamePrefix, DirectoryInfo directoryInfo) {
            // The prefix is escaped, so characters such as dots or brackets in it match literally.
            string pattern = string.Format(@"^{0}_(\d+).xml$", Regex.Escape(fileNamePrefix));
            SortedDictionary<byte, FileInfo> xmlFileInfos = new SortedDictionary<byte, FileInfo>();
            foreach (FileInfo fileInfo in directoryInfo.GetFiles()) {
                Match match = Regex.Match(fileInfo.Name, pattern);
                if (match.Success) {
                    // Keys are bytes, so a suffix above 255 makes byte.Parse throw. Two names that
                    // parse to the same number, such as x_5.xml and x_05.xml, make Add throw.
                    xmlFileInfos.Add(byte.Parse(match.Groups[1].Value), fileInfo);
                }
            }
            return xmlFileInfos;
        }
        /// <summary>
        /// Shows a Yes/No error box with the summary, the exception message and a retry question.
        /// It returns true only for Yes.
        /// </summary>
        protected bool ConfirmRetryWhenExceptionOccured(string summary, Exception exception) {
            return MessageBox.Show(string.Format("{0}\n{1}\n\n{2}", summary, exception.Message, Resources.ConfirmRetry), Resources.ErrorTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Hand) == DialogResult.Yes;
        }
        // For file access Process
        private ProcessResult DoImportElementFromDataFileProcess(XmlElement processElement, XmlNode currentNode) {

            // Aquisition of node data read target
            XPathNodeIterator parentEvaluateResult = CommandProcessor.EvaluateXPathAsNodeIterator(currentNode, processElement.GetAttribute("parent"));
            // More than one parent is an error, while zero is reported separately below as not
            // found.
            if (parentEvaluateResult.Count > 1) {
                throw new ProcessException(processElement, Resources.XPath_MultipleNodeFound);
            }
            XmlNode parentNode = XmlUtil.GetNode(parentEvaluateResult);
            if (parentNode == null) {
                throw new ProcessException(processElement, string.Format(Resources.Process_AttributeTargetNotFound, "parent"));
            }
            if (parentNode.NodeType != XmlNodeType.Element) {
                throw new ProcessException(processElement, string.Format(Resources.Process_CannotSpecifyExceptElement, "parent"));
            }
            // If it is not a descendant node of the variables element, reject it.
            if (!XmlUtil.HasAncestorOrSelfNode(parentNode, "variables")) {
                throw new ProcessException(processElement, Resources.Process_CannotSpecifyExceptVariablesDecsendants);
            }

            // Processing when failed
            XmlElement whenFailedElement = processElement.SelectSingleNode("whenFailed") as XmlElement;

            // Set whether to specify the file path by the user.
            bool dialogEnabled = processElement.GetAttribute("fileLocation") == "UserSpecifies";

            // Set File Filter
            string filter = string.Empty;
            Encoding fileEncoding = null;
            // xml reads UTF-8, tsv reads the culture's ANSI code page, and unicode tsv reads
            // UTF-16. filter later tells the XML branch from the text branch.
            switch (processElement.GetAttribute("fileType")) {
                case "xml": {
                        fileEncoding = Encoding.UTF8;
                        filter = Resources.FileFilterXml;
                        break;
                    }
                case "tsv": {
                        fileEncoding = Encoding.GetEncoding(Thread.CurrentThread.CurrentCulture.Name == "ja-JP" ? 932 : 1252); //Shift JIS : Windows Western
                        filter = Resources.FileFilterText;
                        break;
                    }
                case "unicode tsv": {
                        fileEncoding = Encoding.Unicode;
                        filter = Resources.FileFilterText;
                        break;
                    }
            }

            string maxRowCountAttributeValue = processElement.GetAttribute("maxRowCount");
            // A missing maxRowCount means no limit. The limit is enforced only when it evaluates
            // above zero, so zero or a negative value also disables it.
            int maxRowCount = string.IsNullOrEmpty(maxRowCountAttributeValue) ? -1 : CommandProcessor.EvaluateXPathAsInt(currentNode, maxRowCountAttributeValue);

            XmlDocument xmlDocument = new XmlDocument();

            // Load file
            while (true) {
                // Every pass rebuilds the path and reruns all steps. A confirmed retry starts the
                // whole load again from the path.
                try {
                    // For UserSpecifies the result is a bare name without extension, which becomes
                    // the dialog's suggested file name.
                    string filePath = GetCommandDataFilePath(processElement, currentNode);
                    if (dialogEnabled) {
                        using (OpenFileDialog fileDialog = new OpenFileDialog() {
                            FileName = filePath,
                            Filter = filter,
                            RestoreDirectory = true
                        }) {
                            DialogResult result = DialogResult.None;
                            // The dialog is shown through InvokeToOperateControl, which in this
                            // class simply calls the delegate.
                            InvokeToOperateControl(
                                delegate() {
                                    result = fileDialog.ShowDialog();
                                }
                            );
                            if (result != DialogResult.OK) {
                                XmlElement whenCancelledElement = processElement.SelectSingleNode("whenCancelled") as XmlElement;
                                // A cancelled dialog is not a failure; it runs whenCancelled, or
                                // returns normally when there is none.
                                return (whenCancelledElement == null) ? new ProcessResult() : DoRecursiveProcessList(whenCancelledElement.ChildNodes, currentNode);
                            }
                            filePath = fileDialog.FileName;
                        }
                    }
                    // Output of the file path
                    XmlAttribute outputFilePathVariableNodeAttribute = processElement.GetAttributeNode("outputFilePathVariableNode");
                    // The path is written to the node before the existence check, so it is
                    // recorded even when the file turns out to be absent.
                    if (outputFilePathVariableNodeAttribute != null) {
                        XmlNode outputFilePathVariableNode = XmlUtil.GetNode(CommandProcessor.EvaluateXPathAsNodeIterator(currentNode, outputFilePathVariableNodeAttribute.Value));
                        if (outputFilePathVariableNode == null) {
                            throw new ProcessException(processElement, string.Format(Resources.Process_AttributeTargetNotFound, outputFilePathVariableNodeAttribute.Name));
                        }
                        outputFilePathVariableNode.InnerText = filePath;
                    }
                    // A missing file imports nothing and returns normally, without running
                    // whenFailed.
                    if (!File.Exists(filePath)) {
                        return new ProcessResult();
                    }
                    if (filter == Resources.FileFilterXml) {
                        xmlDocument.Load(filePath);
                        // The file's root element is deep-copied into ValuesXml and appended as
                        // the last child of parent.
                        parentNode.AppendChild(this.ValuesXml.ImportNode(xmlDocument.DocumentElement, true));
                    } else {
                        bool fileTypeMatch = true;
                        // Shift JIS and UTF-16 files are checked for their encoding. Code page
                        // 1252 has no case here, so its files are always accepted.
                        switch (fileEncoding.CodePage) {
                            case 932: { // Shift JIS
                                    fileTypeMatch = FileHandler.IsFileEncodingShiftJis(filePath);
                                    break;
                                }
                            case 1200: { // UTF16
                                    fileTypeMatch = FileHandler.IsFileEncodingUtf16(filePath);
                                    break;
                                }
                        }
                        if (!fileTypeMatch) {
                            throw new ApplicationException(string.Format(Resources.Process_FileCharCodeUnmatched, fileEncoding.EncodingName));
                        }
                        int rowCount;
                        // With a limit, a first pass counts the non-comment lines and fails as
                        // soon as the count exceeds maxRowCount, before anything is appended. For
                        // example, a limit of 2 fails on the third data line.
                        if (maxRowCount > 0) {
                            rowCount = 0;
                            foreach (string line in File.ReadLines(filePath, fileEncoding)) {
                                if (!line.StartsWith("//")) {
                                    rowCount++;
                                    if (rowCount > maxRowCount) {
                                        throw new ApplicationException(string.Format(Resources.Process_BeyondTheSpecifiedNumberOfRows, Path.GetFileName(filePath), maxRowCount));
                                    }
                                }
                            }
                        }
                        // index counts every line from 1, comment lines included.
                        rowCount = 1;
                        foreach (string line in File.ReadLines(filePath, fileEncoding)) {
                            bool isComment = line.StartsWith("//");
                            XmlElement valueRow = parentNode.AppendChild(this.ValuesXml.CreateElement(isComment ? "commentRow" : "row")) as XmlElement;
                            valueRow.SetAttribute("index", rowCount.ToString());
                            int columnCount = 1;
                            // A comment line drops its leading // before splitting. For example,
                            // //a<tab>b becomes a commentRow with cells a and b.
                            string targetLine = isComment ? line.Substring(2) : line;
                            // An empty line, or a bare //, yields a row with no cells but still
                            // uses an index.
                            if (targetLine.Length > 0) {
                                foreach (string columnString in targetLine.Split(new char[] { '\t' })) {
                                    XmlElement valueCell = valueRow.AppendChild(this.ValuesXml.CreateElement("cell")) as XmlElement;
                                    valueCell.SetAttribute("index", columnCount.ToString());
                                    valueCell.InnerText = columnString;
                                    columnCount++;
                                }
                            }
                            rowCount++;
                        }
                    }
                    return new ProcessResult();
                } catch (Exception ex) {
                    // In batch mode no prompt appears and the failure goes straight to whenFailed
                    // or the exception.
                    if (this.Mode != "batch" && this.ConfirmRetryWhenExceptionOccured(Resources.FailedInImportFile, ex)) {
                        continue;
                    }
                    // Without whenFailed, the error is rethrown as a ProcessException against this
                    // element, carrying only the message.
                    if (whenFailedElement == null) {
                        throw new ProcessException(processElement, ex.Message);
                    }
                    return DoRecursiveProcessList(whenFailedElement.ChildNodes, currentNode);
                }
            }
        }
        /// <summary>
        /// Writes the single element selected by from to an XML file, or its child rows to a
        /// tab-separated file with one line per child and one field per grandchild. An optional
        /// headerFrom element's children are written first. A fixed path gets its folder created,
        /// and outputFilePathVariableNode is set only when the user picked the file.
        /// </summary>
        private ProcessResult DoExportElementToDataFileProcess(XmlElement processElement, XmlNode currentNode) {

            // Aquisition of node data read target
            XPathNodeIterator fromEvaluateResult = CommandProcessor.EvaluateXPathAsNodeIterator(currentNode, processElement.GetAttribute("from"));
            // As with import, more than one match is an error and zero is reported separately as
            // not found.
            if (fromEvaluateResult.Count > 1) {
                throw new ProcessException(processElement, Resources.XPath_MultipleNodeFound);
            }
            XmlNode fromNode = XmlUtil.GetNode(fromEvaluateResult);
            if (fromNode == null) {
                throw new ProcessException(processElement, string.Format(Resources.Process_AttributeTargetNotFound, "from"));
            }
            if (fromNode.NodeType != XmlNodeType.Element) {
                throw new ProcessException(processElement, string.Format(Resources.Process_CannotSpecifyExceptElement, "from"));
            }

            // Processing when failed
            XmlElement whenFailedElement = processElement.SelectSingleNode("whenFailed") as XmlElement;

            // Set whether to specify the file path by the user.
            bool dialogEnabled = processElement.GetAttribute("fileLocation") == "UserSpecifies";

            // Set File Filter
            string filter = processElement.GetAttribute("fileType") == "xml" ? Resources.FileFilterXml : Resources.FileFilterText;
            // The XML snapshot is taken before the dialog opens, so changes made later are not
            // included, and a retry writes the same snapshot.
            XmlDocument xmlDocument = null;
            List<XmlNodeList> contentsNodeListList = new List<XmlNodeList>();
            if (filter == Resources.FileFilterXml) {
                xmlDocument = new XmlDocument();
                xmlDocument.AppendChild(xmlDocument.ImportNode(fromNode, true));
            } else {
                // The header rows are written before the data rows and use the same per-child
                // layout.
                XmlAttribute headerFromAttribute = processElement.GetAttributeNode("headerFrom");
                if (headerFromAttribute != null) {
                    XmlNode headerFrom = XmlUtil.GetNode(CommandProcessor.EvaluateXPathAsNodeIterator(currentNode, headerFromAttribute.Value));
                    if (headerFrom == null) {
                        throw new ProcessException(processElement, string.Format(Resources.Process_AttributeTargetNotFound, headerFromAttribute.Name));
                    }
                    // The node lists are captured once here and reused on every retry.
                    contentsNodeListList.Add(headerFrom.SelectNodes("*"));
                }
                contentsNodeListList.Add(fromNode.SelectNodes("*"));
            }
            Encoding fileEncoding = null;
            // Encodings match the import process: UTF-8 for xml, the culture's ANSI code page for
            // tsv, and UTF-16 for unicode tsv.
            switch (processElement.GetAttribute("fileType")) {
                case "xml": {
                        fileEncoding = Encoding.UTF8;
                        filter = Resources.FileFilterXml;
                        break;
                    }
                case "tsv": {
                        fileEncoding = Encoding.GetEncoding(Thread.CurrentThread.CurrentCulture.Name == "ja-JP" ? 932 : 1252); //Shift JIS : Windows Western
                        filter = Resources.FileFilterText;
                        break;
                    }
                case "unicode tsv": {
                        fileEncoding = Encoding.Unicode;
                        filter = Resources.FileFilterText;
                        break;
                    }
            }

            // Save file
            while (true) {
                try {
                    // For a fixed location, the path under CommandData is used directly and the
                    // dialog branch is skipped.
                    string filePath = GetCommandDataFilePath(processElement, currentNode);
                    if (dialogEnabled) {
                        using (SaveFileDialog fileDialog = new SaveFileDialog() {
                            FileName = filePath,
                            Filter = filter,
                            RestoreDirectory = true
                        }) {
                            DialogResult result = DialogResult.None;
                            InvokeToOperateControl(
                                delegate() {
                                    result = fileDialog.ShowDialog();
                                }
                            );
                            // A cancelled dialog runs whenCancelled, or returns normally when
                            // there is none, and does not count as a failure.
                            if (result != DialogResult.OK) {
                                XmlElement whenCancelledElement = processElement.SelectSingleNode("whenCancelled") as XmlElement;
                                return (whenCancelledElement == null) ? new ProcessResult() : DoRecursiveProcessList(whenCancelledElement.ChildNodes, currentNode);
                            }
                            filePath = fileDialog.FileName;
                        }
                        // For result of processing user selects file path
                        XmlAttribute outputFilePathVariableNodeAttribute = processElement.GetAttributeNode("outputFilePathVariableNode");
                        // The chosen path is recorded only in the dialog branch; a fixed path is
                        // never written back.
                        if (outputFilePathVariableNodeAttribute != null) {
                            XmlNode outputFilePathVariableNode = XmlUtil.GetNode(CommandProcessor.EvaluateXPathAsNodeIterator(currentNode, outputFilePathVariableNodeAttribute.Value));
                            if (outputFilePathVariableNode == null) {
                                throw new ProcessException(processElement, string.Format(Resources.Process_AttributeTargetNotFound, outputFilePathVariableNodeAttribute.Name));
                            }
                            outputFilePathVariableNode.InnerText = filePath;
                        }
                    } else {
                        // When the path is specified, even if there is no directory, a file can be saved because it is created automatically.
                        string directoryPath = Path.GetDirectoryName(filePath);
                        if (!Directory.Exists(directoryPath)) {
                            Directory.CreateDirectory(directoryPath);
                        }
                    }

                    if (filter == Resources.FileFilterXml) {
                        // Write in XML
                        using (XmlTextWriter xmlTextWriter = new XmlTextWriter(filePath, fileEncoding)) {
                            // Indented formatting makes the saved XML one element per line.
                            xmlTextWriter.Formatting = Formatting.Indented;
                            xmlDocument.Save(xmlTextWriter);
                        }
                    } else {
                        // Write in TSV
                        using (StreamWriter textWriter = new StreamWriter(filePath, false, fileEncoding)) {
                            // Files are always overwritten, never appended, because the
                            // StreamWriter is opened with append set to false.
                            foreach (XmlNodeList contentsNodeList in contentsNodeListList) {
                                foreach (XmlElement rowElement in contentsNodeList) {
                                    // Rows whose comment attribute is exactly true get a leading
                                    // //, the marker import treats as a comment line.
                                    if (rowElement.GetAttribute("comment") == "true") {
                                        textWriter.Write("//");
                                    }
                                    List<string> cellTexts = new List<string>();
                                    foreach (XmlNode columnNode in rowElement.SelectNodes("*")) {
                                        cellTexts.Add(columnNode.InnerText);
                                    }
                                    // Each child element of a row becomes one tab-separated field.
                                    // A row without children writes an empty line, or only // when
                                    // it is a comment.
                                    textWriter.WriteLine(string.Join("\t", cellTexts));
                                }
                            }
                        }
                    }
                    return new ProcessResult();
                } catch (Exception ex) {
                    if (this.Mode != "batch" && this.ConfirmRetryWhenExceptionOccured(Resources.FailedInExportFile, ex)) {
                        continue;
                    }
                    if (whenFailedElement == null) {
                        throw new ProcessException(processElement, ex.Message);
                    }
                    return DoRecursiveProcessList(whenFailedElement.ChildNodes, currentNode);
                }
            }
        }
        /// <summary>
        /// Deletes the resolved data file when it exists; a missing file counts as success.
        /// Failures follow the same retry, whenFailed or throw path as import and export.
        /// </summary>
        private ProcessResult DoRemoveDataFileProcess(XmlElement processElement, XmlNode currentNode) {

            // Processing when failed
            XmlElement whenFailedElement = processElement.SelectSingleNode("whenFailed") as XmlElement;

            // Delete file
            while (true) {
                try {
                    string filePath = GetCommandDataFilePath(processElement, currentNode);
                    if (File.Exists(filePath)) {
                        File.Delete(filePath);
                    }
                    return new ProcessResult();
                } catch (Exception ex) {
                    if (this.Mode != "batch" && this.ConfirmRetryWhenExceptionOccured(Resources.FailedInDeleteFile, ex)) {
                        continue;
                    }
                    if (whenFailedElement == null) {
                        throw new ProcessException(processElement, ex.Message);
                    }
                    return DoRecursiveProcessList(whenFailedElement.ChildNodes, currentNode);
                }
            }
        }
        /// <summary>
        /// Builds a data file path from fileName plus .xml or .txt and from fileLocation.
        /// CommandData/ places it in the CommandData folder, the AliasName forms add the PBX name
        /// and optionally the command Name, and UserSpecifies returns just the bare name. For
        /// example, list as tsv under CommandData/AliasName/CommandName/ gives
        /// &lt;CommandData&gt;\&lt;PbxName&gt;\&lt;Name&gt;\list.txt.
        /// </summary>
        protected string GetCommandDataFilePath(XmlElement processElement, XmlNode currentNode) {
            string fileName = processElement.GetAttribute("fileName");
            // fileName is literal unless evaluateFileName is true, in which case it is an XPath
            // expression and literals need quotes.
            if (processElement.GetAttribute("evaluateFileName") == "true") {
                fileName = CommandProcessor.EvaluateXPathAsString(currentNode, fileName);
            }
            // Any fileType other than xml, including both tsv kinds, gets .txt.
            fileName += processElement.GetAttribute("fileType") == "xml" ? ".xml" : ".txt";
            string parentDirectoryPath = this.commandDataDirectoryInfo.FullName;
            switch (processElement.GetAttribute("fileLocation")) {
                case "CommandData/": {
                        return Path.Combine(parentDirectoryPath, fileName);
                    }
                case "CommandData/AliasName/":
                case "CommandData/AliasName/CommandName/": {
                        break;
                    }
                case "UserSpecifies": {
                        // Strips the extension just added and any folder part, leaving a name to
                        // suggest in a file dialog.
                        return Path.GetFileNameWithoutExtension(fileName);
                    }
                default:
                    // A missing or unknown fileLocation throws ArgumentException without a
                    // message. The callers' catch blocks turn it into a retry prompt or
                    // whenFailed.
                    throw new ArgumentException();
            }
            // The alias folder is the name of the PBX connected through the login connection.
            parentDirectoryPath = Path.Combine(parentDirectoryPath, this.LoginedPbxConnection.ConnectedPBX.PbxName);
            if (processElement.GetAttribute("fileLocation") == "CommandData/AliasName/CommandName/") {
                parentDirectoryPath = Path.Combine(parentDirectoryPath, this.Name);
            }
            return Path.Combine(parentDirectoryPath, fileName);
        }
        // For pseudo destructor Process
        private ProcessResult DoWithLocalVariableProcess(XmlElement processElement, XmlNode currentNode) {
            // Runs the children other than localVariable with variables/locals holding the
            // declared variables, then restores whatever locals element existed before, so nested
            // blocks shadow outer locals. If the body throws, the restore step is skipped.
            XmlNodeList locals = processElement.SelectNodes("localVariable");
            Dictionary<XmlElement, string> evaluatedResult = new Dictionary<XmlElement, string>();
            foreach (XmlElement local in locals) {
                // All values are evaluated before the outer locals are detached, so an initializer
                // can read them. For example, an inner x declared as variables/locals/x + 1 gets 2
                // when the outer x is 1.
                evaluatedResult.Add(local, CommandProcessor.EvaluateXPathAsString(currentNode, local.GetAttribute("value")));
            }

            // Exclusion of existing variables
            XmlNode old = this.ValuesVariablesNode.SelectSingleNode("locals");
            // The outer locals element is detached, not deleted, so the same object can be
            // reattached afterwards.
            if (old != null) {
                this.ValuesVariablesNode.RemoveChild(old);
            }
            // Add and delete a newly defined value to ValuesXml/variables
            XmlNode localsNode = this.ValuesVariablesNode.AppendChild(this.ValuesXml.CreateElement("locals"));
            foreach (XmlElement local in locals) {
                // Each name becomes an element name, so it must be a valid XML name. A repeated
                // name adds a second element of that name.
                localsNode.AppendChild(this.ValuesXml.CreateElement(local.GetAttribute("name"))).InnerText = evaluatedResult[local];
            }
            // Process sub node Perform process
            ProcessResult processResult = DoRecursiveProcessList(processElement.SelectNodes(string.Format("*[name()!='{0}']", "localVariable")), currentNode);
            // The inner locals are removed before the outer ones return. The outer element is
            // reattached at the end of variables rather than at its old position.
            this.ValuesVariablesNode.RemoveChild(localsNode);
            if (old != null) {
                this.ValuesVariablesNode.AppendChild(old);
            }
            return processResult;
        }
        /// <summary>
        /// Temporarily installs the children that have an id as evaluators under evaluators/locals,
        /// and runs the children without an id as processes. Afterwards it removes them and
        /// reinstates any outer locals together with their dictionary entries. Outer entries are
        /// set aside first, so each value element has one entry at a time.
        /// </summary>
        private ProcessResult DoWithLocalEvaluatorProcess(XmlElement processElement, XmlNode currentNode) {
            // Exclusion of existing evaluators
            Dictionary<XmlElement, Evaluator> oldEvaluatorDictionary = new Dictionary<XmlElement, Evaluator>();

            XmlNode oldEvaluatorNode = this.ValuesEvaluatorsNode.SelectSingleNode("locals");
            if (oldEvaluatorNode != null) {
                foreach (XmlElement valueElement in oldEvaluatorNode.ChildNodes) {
                    // Every outer local value element must have a dictionary entry; the indexer
                    // throws otherwise.
                    oldEvaluatorDictionary.Add(valueElement, this.EvaluatorDictionary[valueElement]);
                    this.EvaluatorDictionary.Remove(valueElement);
                }
                this.ValuesEvaluatorsNode.RemoveChild(oldEvaluatorNode);
            }

            XmlNodeList localEvaluatorElements = processElement.SelectNodes(string.Format("*[@{0}]", "id"));

            // Temporarily add the local evaluators.
            XmlNode localEvaluatorValuesNode = this.ValuesEvaluatorsNode.AppendChild(this.ValuesEvaluatorsNode.OwnerDocument.CreateElement("locals"));
            // These definitions sit under withLocalEvaluator, so AddValueNodes adds no label text
            // and needs no label resources for them.
            AddValueNodes(localEvaluatorElements, localEvaluatorValuesNode);

            // Create corresponding evaluators for new evaluators.
            foreach (XmlElement evaluateElement in localEvaluatorElements) {
                // The value element is found by id among the new locals. Ids repeated within one
                // block resolve to the same element, and the second Add then throws.
                XmlElement evaluateValueElement = localEvaluatorValuesNode.SelectSingleNode(evaluateElement.GetAttribute("id")) as XmlElement;
                Evaluator evaluator = CommandProcessor.CreateBasicEvaluator(evaluateElement, evaluateValueElement, evaluateValueElement);
                this.EvaluatorDictionary.Add(evaluateValueElement, evaluator);
            }

            // Execute the child nodes without an id as processes
            XmlNodeList processElements = processElement.SelectNodes(string.Format("*[string-length(@{0})=0]", "id"));
            // The selection matches children whose id is absent or empty. Break, continue and
            // cancel results from the body are returned to the caller after cleanup.
            ProcessResult processResult = DoRecursiveProcessList(processElements, currentNode);

            // Delete new evaluator from EvaluatorDictionary
            foreach (XmlElement localValueElement in localEvaluatorValuesNode.ChildNodes) {
                // Removes entries for every current child of locals, including any the body may
                // have added there.
                this.EvaluatorDictionary.Remove(localValueElement);
            }
            this.ValuesEvaluatorsNode.RemoveChild(localEvaluatorValuesNode);
            // To return to the original
            if (oldEvaluatorNode != null) {
                // The outer locals element and its evaluators return together, restoring the state
                // from before the block.
                this.ValuesEvaluatorsNode.AppendChild(oldEvaluatorNode);
                foreach (KeyValuePair<XmlElement, Evaluator> entry in oldEvaluatorDictionary) {
                    this.EvaluatorDictionary.Add(entry.Key, entry.Value);
                }
            }
            return processResult;
        }
        /// <summary>
        /// No effect in this class; subclasses that host controls override it.
        /// </summary>
        protected virtual void DoGetControlText(XmlElement processElement, XmlNode currentNode) {
            // No process
        }
        /// <summary>
        /// No effect in this class; subclasses that show a status bar override it.
        /// </summary>
        protected virtual void DoSetStatusMessageProcess(XmlElement processElement, XmlNode currentNode) {
            // No process
        }
        /// <summary>
        /// Always false here, so DoRecursiveProcess calls wrapped actions directly on the current
        /// thread.
        /// </summary>
        protected virtual bool InvokeRequired {
            get {
                return false;
            }
        }
        /// <summary>
        /// Runs the delegate synchronously on the calling thread. Subclasses can override it to
        /// marshal the delegate onto a UI thread.
        /// </summary>
        protected virtual void InvokeToOperateControl(Action controlOperationAction) {
            controlOperationAction();
        }
        // For implementation of the IDisposable interface
        public void Dispose() {
            // The form is disposed through InvokeToOperateControl, so a subclass can do it on the
            // thread that owns it.
            this.InvokeToOperateControl(
                delegate() {
                    if (this.DebugForm != null) {
                        this.DebugForm.Dispose();
                    }
                }
            );
        }

        // ===== Member Methods ====
        // For process element process
        public ProcessResult DoProcess(XmlNodeList processNodeList) {
            // Node acquisition of the root element of ValuesXml
            return this.DoProcess(processNodeList, this.ValuesXml.DocumentElement);
        }
        /// <summary>
        /// Every top-level run clears ControlValueElementToFocus, so only a focusControl from this
        /// run is reported. Nested lists go through DoRecursiveProcessList and leave it alone.
        /// </summary>
        public virtual ProcessResult DoProcess(XmlNodeList processNodeList, XmlNode currentNode) {
            this.ControlValueElementToFocus = null;
            return DoRecursiveProcessList(processNodeList, currentNode);
        }
        /// <summary>
        /// Runs the element nodes in order, skipping text and comment nodes, and stops at the first
        /// result that is not a normal end. That result is returned so loops and callers can react
        /// to break, continue, cancel or exception results. An empty list returns a normal result.
        /// </summary>
        public ProcessResult DoRecursiveProcessList(XmlNodeList processNodeList, XmlNode currentNode) {
            ProcessResult result = new ProcessResult();
            foreach (XmlNode processNode in processNodeList) {
                // Only elements are processes; whitespace, text and comments between them are
                // ignored.
                if (processNode.NodeType == XmlNodeType.Element) {

                    // Obtain the current time and assign it to the attribute of the element node of ValuesXml.
                    DateTime nowTime = DateTime.Now;
                    // One timestamp feeds every format, so the now attributes written for the same
                    // element describe the same instant.
                    XmlElement storeElement = this.ValuesXml.DocumentElement;
                    this.nowNodeNameAndFormatList.ForEach(
                        delegate(KeyValuePair<string, string> keyValuePair) {
                            storeElement.SetAttribute(keyValuePair.Key, nowTime.ToString(keyValuePair.Value));
                        }
                    );

					var processElement = (XmlElement)processNode;

					// Breakpoint
					if (CommandProcessor.BreakpointEnabled) {
						// With breakpoints on, the first element opens the debug form modally
						// before anything runs, for setting breakpoints. Later elements reuse that
						// form.
						if (this.DebugForm == null) {
							this.InvokeToOperateControl(
								delegate () {
									this.DebugForm = new DebugForm(this.UiXml, this.ValuesXml);
									this.DebugForm.SetCurrentNode(processElement, currentNode);
									this.DebugForm.SetTitle(this.Name, "Breakpoint settings");
									this.DebugForm.ShowDialog();
								}
							);
						}
						var isStopped = false;
						// While stepping, every element stops. Otherwise an element stops only
						// when debug.breakEnabled is true and its optional condition holds.
						if (this.DebugForm.IsStepping) {
							isStopped = true;
						} else if (processElement.GetAttribute("debug.breakEnabled") == "true") {
							var condition = processElement.GetAttribute("debug.breakCondition");
							// An empty condition means an unconditional break.
							if (string.IsNullOrEmpty(condition)) {
								isStopped = true;
							} else {
								try {
									// The condition is evaluated in the element's own context, so
									// relative paths work as they do in the process.
									isStopped = EvaluateXPathAsBool(currentNode, condition);
								} catch (XPathException) {
									// A condition that throws XPathException shows a message and
									// then breaks anyway.
									MessageBox.Show($"Invalid condition : {condition}");
									isStopped = true;
								}
							}
						}
						if (isStopped) {
							this.InvokeToOperateControl(
								delegate () {
									this.DebugForm.SetCurrentNode(processElement, currentNode);
									this.DebugForm.SetTitle(this.Name, $"Breaking in {processElement.Name}");
									// The form opens only when it is not already showing.
									if (!this.DebugForm.Visible) {
										this.DebugForm.ShowDialog();
									}
								}
							);
						}
					} else if (this.DebugForm != null) {
						// Turning breakpoints off disposes the form at the next element. A later
						// enable therefore opens the settings dialog afresh.
						this.DebugForm.Dispose();
						this.DebugForm = null;
					}
					// Each element's result replaces the previous one, so the last normal result
					// is returned when the loop ends.
					result = DoRecursiveProcess(processElement, currentNode);
                    if (result.IsNotNormalEnd) {
                        break;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Dispatches on the element name. Control-facing handlers are wrapped in an action and
        /// sent to the debug.nop case, which runs it through InvokeToOperateControl when
        /// InvokeRequired is true, and directly otherwise. Other handlers run immediately and jump
        /// there just to return result. Unknown names throw ProcessException.
        /// </summary>
        protected virtual ProcessResult DoRecursiveProcess(XmlElement processElement, XmlNode currentNode) {
            ProcessResult result = new ProcessResult();
            Action action = null;
            switch (processElement.Name) {

				// Debug support
				case "debug.assert": {
						// Assertion failures throw rather than returning a result, so they end the
						// whole run unless a caller catches them.
						action = delegate () {
							this.DoAssertProcess(processElement, currentNode);
						};
						goto case "debug.nop";
					}
				case "debug.showDebugInformation": {
						action = delegate () {
							// The form is created even when test is false; it is only shown when
							// test is true.
							using (var informationForm = new XmlInformationForm(this.Name, EvaluateXPathAsString(currentNode, processElement.GetAttribute("message")), "debug.showDebugInformation", this.UiXml, this.ValuesXml, processElement)) {
								if (EvaluateXPathAsBool(currentNode, processElement.GetAttribute("test"))) {
									informationForm.ShowDialog();
								}
							}
						};
						goto case "debug.nop";
					}
				case "debug.getNodeOuterXml": {
						// A missing node here becomes an exception-type result rather than a
						// thrown exception.
						action = () => {
							result = this.DoGetNodeOuterXmlProcess(processElement, currentNode);
						};
						goto case "debug.nop";
					}
				case "debug.writeTrace": {
						action = delegate () {
							this.DoWriteTraceProcess(processElement, currentNode);
						};
						goto case "debug.nop";
					}

				// Standard processes
				case "cancelProcess": {
						// Cancel returns at once. DoRecursiveProcessList stops, and loops pass the
						// result on instead of absorbing it.
						return new ProcessResult(ProcessResultType.CANCELLED);
					}
				case "if": {
						result = this.DoIfProcess(processElement, currentNode);
						goto case "debug.nop";
					}
				// The branching and looping processes run unwrapped, because their bodies dispatch
				// each child through this same method.
				case "choose": { result = this.DoChooseProcess(processElement, currentNode); goto case "debug.nop"; }
				case "switch": { result = this.DoSwitchProcess(processElement, currentNode); goto case "debug.nop"; }
				case "compare": {
						result = this.DoCompareProcess(processElement, currentNode);
						goto case "debug.nop";
					}
				// The notify handlers run through the action path, so a subclass that needs
				// InvokeRequired gets them on its UI thread.
				case "notifyInputError": {
						action = delegate () {
							result = this.DoNotifyInputErrorProcess(processElement, currentNode);
						};
						goto case "debug.nop";
					}
				case "focusControl": {
						action = delegate () {
							result = this.DoFocusControlProcess(processElement, currentNode);
						};
						goto case "debug.nop";
					}
				case "notifyTransactionError": {
						action = delegate () {
							result = this.DoNotifyTransactionErrorProcess(processElement, currentNode);
						};
						goto case "debug.nop";
					}
				case "notifyConditionError": {
						action = delegate () {
							result = this.DoNotifyConditionErrorProcess(processElement, currentNode);
						};
						goto case "debug.nop";
					}
				// sendSignal is not wrapped. It makes its own InvokeToOperateControl calls around
				// the steps that build and fill the values, while the transmission runs on the
				// calling thread.
				case "sendSignal": {
						result = this.DoSendSignalProcess(processElement, currentNode);
						goto case "debug.nop";
					}
				// setParameter needs a signal on the stack, so it only works inside a sendSignal's
				// setRequest or getResponse.
				case "setParameter": {
						this.DoSetParameterProcess(processElement, currentNode);
						goto case "debug.nop";
					}
				// readPbxData is not wrapped; its read from the PBX runs on the calling thread.
				case "readPbxData": {
						result = this.DoReadPbxDataProcess(processElement, currentNode);
						goto case "debug.nop";
					}
				// setNodeValue is handled by the subclass. PerformDoSetNodeValueProcess routes
				// other processes through the same handler.
				case "setNodeValue": {
						action = delegate () {
							result = this.DoSetNodeValueProcess(processElement, currentNode);
						};
						goto case "debug.nop";
					}
				case "setNodeValueWithPadding": {
						action = delegate () {
							result = this.DoSetNodeValueWithPaddingProcess(processElement, currentNode);
						};
						goto case "debug.nop";
					}
				// Tag values live in the tag attribute of any selected element, not only under
				// variables.
				case "setTagValue": {
						this.DoSetTagValueProcess(processElement, currentNode);
						goto case "debug.nop";
					}
				case "setMessageFromSignalResponseStatus": {
						action = delegate () {
							result = this.DoSetMessageFromSignalResponseStatusProcess(processElement, currentNode);
						};
						goto case "debug.nop";
					}
				// Procedures run in the caller's context, so break, continue or cancel inside them
				// can affect the caller's loop.
				case "callProcedure": {
						result = this.DoCallProcedureProcess(processElement, currentNode);
						goto case "debug.nop";
					}
				// Message boxes are not wrapped here; the subclass handler is responsible for its
				// own threading.
				case "showMessageBox": {
						result = this.DoShowMessageBoxProcess(processElement, currentNode);
						goto case "debug.nop";
					}
				// Loops absorb break and continue results from their bodies; other results that
				// are not a normal end pass through.
				case "foreach": {
						result = this.DoForeachProcess(processElement, currentNode);
						goto case "debug.nop";
					}
				case "for": {
						result = this.DoForProcess(processElement, currentNode);
						goto case "debug.nop";
					}
				case "while": {
						result = this.DoWhileProcess(processElement, currentNode);
						goto case "debug.nop";
					}
				case "doWhile": {
						result = this.DoDoWhileProcess(processElement, currentNode);
						goto case "debug.nop";
					}
				// setFormStatus runs through the action path and sets FormStatus, which also
				// updates the values root.
				case "setFormStatus": {
						action = delegate () {
							this.DoSetFormStatusProcess(processElement, currentNode);
						};
						goto case "debug.nop";
					}
				// The select option handlers return nothing, so result stays normal after them.
				case "showSelectOption": {
						action = delegate () {
							this.DoShowSelectOptionProcess(processElement, currentNode);
						};
						goto case "debug.nop";
					}
				case "hideSelectOption": {
						action = delegate () {
							this.DoHideSelectOptionProcess(processElement, currentNode);
						};
						goto case "debug.nop";
					}
				case "setSelectOption": {
						action = delegate () {
							this.DoSetSelectOptionProcess(processElement, currentNode);
						};
						goto case "debug.nop";
					}
				case "removeSelectOption": {
						action = delegate () {
							this.DoRemoveSelectOptionProcess(processElement, currentNode);
						};
						goto case "debug.nop";
					}
				case "clearSelectOption": {
						action = delegate () {
							this.DoClearSelectOptionProcess(processElement, currentNode);
						};
						goto case "debug.nop";
					}
				case "importSelectOption": {
						action = delegate () {
							this.DoImportSelectOptionProcess(processElement, currentNode);
						};
						goto case "debug.nop";
					}
				// Appending and setting rows run unwrapped, while setting a single cell goes
				// through the action path.
				case "appendRowValues": {
						result = this.DoAppendRowValuesProcess(processElement, currentNode);
						goto case "debug.nop";
					}
				case "setRowValues": {
						result = this.DoSetRowValuesProcess(processElement, currentNode);
						goto case "debug.nop";
					}
				case "setCellValue": {
						action = delegate () {
							result = this.DoSetCellValueProcess(processElement, currentNode);
						};
						goto case "debug.nop";
					}
				case "clearRows": {
						action = delegate () {
							this.DoClearRowsProcess(processElement, currentNode);
						};
						goto case "debug.nop";
					}
				case "groupRowsByCellValue": {
						action = delegate () {
							this.DoGroupRowsByCellValueProcess(processElement, currentNode);
						};
						goto case "debug.nop";
					}
				case "sortRowsByCellValue": {
						action = delegate () {
							this.DoSortRowsByCellValueProcess(processElement, currentNode);
						};
						goto case "debug.nop";
					}
				// These end the current list at once. The nearest foreach, for, while or doWhile
				// turns them back into a normal result; outside a loop they reach the caller.
				case "break": {
						return new ProcessResult(ProcessResultType.BROAK);
					}
				case "continue": {
						return new ProcessResult(ProcessResultType.CONTINUED);
					}
				// Validation and onChange are run through the subclass, which sets the error flags
				// reported after the run.
				case "performValidateProcess": {
						action = delegate () {
							result = this.DoPerformValidateProcessProcess(processElement, currentNode);
						};
						goto case "debug.nop";
					}
				case "performOnChangeProcess": {
						action = delegate () {
							result = this.DoPerformOnChangeProcessProcess(processElement, currentNode);
						};
						goto case "debug.nop";
					}
				// Both network address calculations return normally on unparsable input and write
				// no output.
				case "calcNetworkAddress": {
						action = delegate () {
							result = this.DoCalcNetworkAddressProcess(processElement, currentNode);
						};
						goto case "debug.nop";
					}
				case "calcIpV6NetworkAddress": {
						action = delegate () {
							result = this.DoCalcIpV6NetworkAddressProcess(processElement, currentNode);
						};
						goto case "debug.nop";
					}
				case "clearControlValue": {
						action = delegate () {
							result = this.DoClearControlValueProcess(processElement, currentNode);
						};
						goto case "debug.nop";
					}
				// sleep runs unwrapped with no abort check; subclasses can override DoSleepProcess
				// with one.
				case "sleep": {
						result = this.DoSleepProcess(processElement, currentNode);
						goto case "debug.nop";
					}
				// The three variable-tree processes accept only targets at or under the variables
				// element.
				case "appendVariableNode": {
						this.DoAppendVariableNodeProcess(processElement, currentNode);
						goto case "debug.nop";
					}
				case "removeVariableNode": {
						this.DoRemoveVariableNodeProcess(processElement, currentNode);
						goto case "debug.nop";
					}
				case "cloneToVariableElement": {
						this.DoCloneToVariableElementProcess(processElement, currentNode);
						goto case "debug.nop";
					}
				// The file processes handle their own retries and whenFailed children, so they
				// return a result rather than throwing for file errors.
				case "importElementFromDataFile": {
						result = this.DoImportElementFromDataFileProcess(processElement, currentNode);
						goto case "debug.nop";
					}
				case "exportElementToDataFile": {
						result = this.DoExportElementToDataFileProcess(processElement, currentNode);
						goto case "debug.nop";
					}
				case "exportListDisplayToDataFile": {
						result = DoExportListDisplayToDataFileProcess(processElement, currentNode);
						goto case "debug.nop";
					}
				case "removeDataFile": {
						result = this.DoRemoveDataFileProcess(processElement, currentNode);
						goto case "debug.nop";
					}
				// Both local scopes restore the outer state after their body returns, and return
				// the body's result.
				case "withLocalVariable": {
						result = this.DoWithLocalVariableProcess(processElement, currentNode);
						goto case "debug.nop";
					}
				case "withLocalEvaluator": {
						result = this.DoWithLocalEvaluatorProcess(processElement, currentNode);
						goto case "debug.nop";
					}
				// appendControlValueToOpLog runs through the action path; the other three
				// operation log processes always run on the calling thread.
				case "appendControlValueToOpLog": {
						action = delegate () {
							this.DoAppendControlValueToOpLogProcess(processElement, currentNode);
						};
						goto case "debug.nop";
					}
				case "appendLineToOpLog": {
						this.DoAppendLineToOpLogProcess(processElement, currentNode);
						goto case "debug.nop";
					}
				case "clearOpLogMessage": {
						this.DoClearOpLogMessageProcess(processElement, currentNode);
						goto case "debug.nop";
					}
				case "flushOpLog": {
						this.DoFlushOpLogProcess(processElement, currentNode);
						goto case "debug.nop";
					}
				// getControlText and setStatusMessage do nothing unless a subclass overrides them.
				case "getControlText": {
						action = delegate () {
							this.DoGetControlText(processElement, currentNode);
						};
						goto case "debug.nop";
					}
				case "setStatusMessage": {
						this.DoSetStatusMessageProcess(processElement, currentNode);
						goto case "debug.nop";
					}
				// saveTextFile opens a writer for its body. writeTextFileLine fails when no
				// saveTextFile is open around it.
				case "saveTextFile": {
						action = () => {
							result = this.DoSaveTextFileProcess(processElement, currentNode);
						};
						goto case "debug.nop";
					}
				case "writeTextFileLine": {
						result = this.DoWriteTextFileLineProcess(processElement, currentNode);
						goto case "debug.nop";
					}
				// These three handlers throw in this class and work only in subclasses that
				// override them.
				case "appendTextToReadonlyTextArea": {
						action = () => {
							result = DoAppendTextToReadonlyTextAreaProcess(processElement, currentNode);
						};
						goto case "debug.nop";
					}
				case "showProgress": {
						action = () => {
							result = DoShowProgressProcess(processElement, currentNode);
						};
						goto case "debug.nop";
					}
				// Hex conversions write straight into the output node's text, without going
				// through setNodeValue.
				case "convertFromHex": {
						result = DoConvertFromHexProcess(processElement, currentNode);
						goto case "debug.nop";
					}
				case "convertToHex": {
						result = DoConvertToHexProcess(processElement, currentNode);
						goto case "debug.nop";
					}
				case "performButtonClick": {
						action = () => {
							DoPerformButtonClickProcess(processElement, currentNode);
						};
						goto case "debug.nop";
					}
				// searchValueElement, analyzeHexStruct and reverseString run unwrapped and return
				// nothing, so result stays normal.
				case "searchValueElement": {
						DoSearchValueElement(processElement, currentNode);
						goto case "debug.nop";
					}
				case "analyzeHexStruct": {
						DoAnalyzeHexStruct(processElement, currentNode);
						goto case "debug.nop";
					}
				case "reverseString": {
						DoReverseString(processElement, currentNode);
						goto case "debug.nop";
					}

				// Any name not matched above, including misspelt ones, throws here.
				default:
					throw new ProcessException(processElement, Resources.Process_UnsupportedElement);
				// Also accepts a literal debug.nop element, which does nothing and returns a
				// normal result.
				case "debug.nop": {
						if (action != null) {
							// Only wrapped handlers reach InvokeToOperateControl. Unwrapped cases
							// have already run on the calling thread before the jump.
							if (this.InvokeRequired) {
								this.InvokeToOperateControl(action);
							} else {
								action();
							}
						}
						return result;
					}
			}
        }
        /// <summary>
        /// Runs the then or else child list depending on test; only the first child of that name
        /// counts. A missing branch returns a normal result, and the body's result, including break
        /// or cancel, is returned unchanged.
        /// </summary>
        private ProcessResult DoIfProcess(XmlElement processElement, XmlNode currentNode) {
            XmlNode processNode;
            if (CommandProcessor.EvaluateXPathAsBool(currentNode, processElement.GetAttribute("test"))) {
                processNode = processElement.SelectSingleNode("then");
            } else {
                processNode = processElement.SelectSingleNode("else");
            }
            if (processNode != null) {
                return DoRecursiveProcessList(processNode.ChildNodes, currentNode);
            }
            return new ProcessResult();
        }
        /// <summary>
        /// Runs the first when whose test is true, or the first otherwise reached before any true
        /// when, then stops scanning. Children are examined in document order, so an otherwise
        /// placed before a when wins over it.
        /// </summary>
        private ProcessResult DoChooseProcess(XmlElement processElement, XmlNode currentNode) {
            ProcessResult processResult = new ProcessResult();
            foreach (XmlNode whenNode in processElement.ChildNodes) {
                if (whenNode.NodeType == XmlNodeType.Element) {
                    bool isExiting = false;
                    switch (whenNode.Name) {
                        case "when": {
                                XmlElement whenElement = whenNode as XmlElement;
                                // A false test leaves isExiting false and moves on to the next
                                // sibling.
                                if (!CommandProcessor.EvaluateXPathAsBool(currentNode, whenElement.GetAttribute("test"))) {
                                    break;
                                }
                                isExiting = true;
                                processResult = DoRecursiveProcessList(whenElement.ChildNodes, currentNode);
                                break;
                            }
                        case "otherwise": {
                                processResult = DoRecursiveProcessList(whenNode.ChildNodes, currentNode);
                                isExiting = true;
                                break;
                            }
                    }
                    // Once a branch has run, the remaining siblings are not tested.
                    if (isExiting) {
                        break;
                    }
                }
            }
            return processResult;
        }
        /// <summary>
        /// Compares the string value of test with each case's value list and runs the first
        /// matching case, or the first default reached. Each item is an XPath expression, so
        /// literals need quotes. For example, a value list holding '1' and '2' matches the test
        /// results 1 and 2.
        /// </summary>
        private ProcessResult DoSwitchProcess(XmlElement processElement, XmlNode currentNode) {
            ProcessResult processResult = new ProcessResult();
            string evaluateResult = CommandProcessor.EvaluateXPathAsString(currentNode, processElement.GetAttribute("test"));
            foreach (XmlNode caseElement in processElement.ChildNodes) {
                if (caseElement.NodeType == XmlNodeType.Element) {
                    bool isExiting = false;
                    switch (caseElement.Name) {
                        case "case": {
                                // The value list is split on every single space, even inside
                                // quotes, so a quoted literal cannot contain a space. Two adjacent
                                // spaces give an empty item, which matches an empty test result.
                                foreach (string value in ((XmlElement)caseElement).GetAttribute("value").Split(new char[] { ' ' })) {
                                    string caseValue = CommandProcessor.EvaluateXPathAsString(currentNode, value);
                                    if (evaluateResult != caseValue) {
                                        continue;
                                    }
                                    isExiting = true;
                                    processResult = DoRecursiveProcessList(caseElement.ChildNodes, currentNode);
                                    break;
                                }
                                break;
                            }
                        // A default matches unconditionally at its position, so cases after it are
                        // never checked.
                        case "default": {
                                processResult = DoRecursiveProcessList(caseElement.ChildNodes, currentNode);
                                isExiting = true;
                                break;
                            }
                    }
                    if (isExiting) {
                        break;
                    }
                }
            }
            return processResult;
        }
        /// <summary>
        /// Compares the evaluators bound to the from and to value elements. Both must be registered
        /// in EvaluatorDictionary, of the same evaluator class and distinct from each other.
        /// operator picks the check; for example, lessThan holds when CompareTo returns a negative
        /// number.
        /// </summary>
        private ProcessResult DoCompareProcess(XmlElement processElement, XmlNode currentNode) {
            XmlElement fromEvaluateResult = CommandProcessor.EvaluateXPathAsSingleElement(currentNode, processElement.GetAttribute("from"));
            Evaluator fromEvaluator;
            // A from element without a registered evaluator, such as a plain variable, is
            // rejected.
            if (!this.EvaluatorDictionary.TryGetValue(fromEvaluateResult, out fromEvaluator)) {
                throw new ProcessException(processElement, string.Format(Resources.Process_InvalidAttributeValue, "from"));
            }
            XmlElement toEvaluateResult = CommandProcessor.EvaluateXPathAsSingleElement(currentNode, processElement.GetAttribute("to"));
            Evaluator toEvaluator;
            if (!this.EvaluatorDictionary.TryGetValue(toEvaluateResult, out toEvaluator)) {
                throw new ProcessException(processElement, string.Format(Resources.Process_InvalidAttributeValue, "to"));
            }
            // Types are compared by class name only.
            if (fromEvaluator.GetType().Name != toEvaluator.GetType().Name) {
                throw new ProcessException(processElement, Resources.Process_TypeUnmatched);
            }
            if (fromEvaluator == toEvaluator) {
                throw new ProcessException(processElement, Resources.Process_SameEvaluatorHasBeenSpecified);
            }
            int compareResult = 0;
            try {
                // When CompareTo throws, MainForm.IsDebugFunctionEnabled decides the outcome: with
                // it set the error is raised, otherwise both branches are skipped and a normal
                // result is returned.
                compareResult = fromEvaluator.CompareTo(toEvaluator);
            } catch (Exception) {
                if (MainForm.IsDebugFunctionEnabled) {
                    throw new ProcessException(processElement, Resources.Process_InvalidEvaluatorValue);
                } else {
                    return new ProcessResult();
                }
            }
            Func<bool> isConditionMet = null;
            // operator is evaluated as XPath, so literals need quotes, as in 'lessThan'. An
            // unknown value throws.
            switch (CommandProcessor.EvaluateXPathAsString(currentNode, processElement.GetAttribute("operator"))) {
                case "lessThan": {
                        isConditionMet = () => {
                            return compareResult < 0;
                        };
                        break;
                    }
                case "lessThanOrEqual": {
                        isConditionMet = () => {
                            return compareResult <= 0;
                        };
                        break;
                    }
                case "equal": {
                        isConditionMet = () => {
                            return compareResult == 0;
                        };
                        break;
                    }
                case "notEqual": {
                        isConditionMet = () => {
                            return compareResult != 0;
                        };
                        break;
                    }
                case "greaterThanOrEqual": {
                        isConditionMet = () => {
                            return compareResult >= 0;
                        };
                        break;
                    }
                case "greaterThan": {
                        isConditionMet = () => {
                            return compareResult > 0;
                        };
                        break;
                    }
            }
            if (isConditionMet == null) {
                throw new ProcessException(processElement, string.Format(Resources.Process_InvalidAttributeValue, "operator"));
            }
            // Only the first then or else child is used, and a missing one returns a normal
            // result.
            XmlNode thenOrElseNode = processElement.SelectSingleNode(isConditionMet() ? "then" : "else");
            if (thenOrElseNode != null) {
                return DoRecursiveProcessList(thenOrElseNode.ChildNodes, currentNode);
            }
            return new ProcessResult();
        }
        /// <summary>
        /// Reads the IPv4 text of the element selected by ipAddress and a prefix length from
        /// subnetMask. It writes the network address through setNodeValue into outputIpAddress and
        /// tags the source element with addressType network, broadcast or host. Unparsable input
        /// returns normally, with addressType removed and no output.
        /// </summary>
        private ProcessResult DoCalcNetworkAddressProcess(XmlElement processElement, XmlNode currentNode) {
            ProcessResult result = new ProcessResult();
            string ipAddressPath = processElement.GetAttribute("ipAddress");
            // The selected node must be an element; an attribute or text node fails the cast.
            XmlElement ipAddressValue = (XmlElement)XmlUtil.GetNode(CommandProcessor.EvaluateXPathAsNodeIterator(currentNode, ipAddressPath));
            if (ipAddressValue == null) {
                throw new ProcessException(processElement, Resources.InvalidIpAddressPath);
            }
            // addressType is cleared first, so a failed calculation leaves no stale
            // classification.
            ipAddressValue.RemoveAttribute("addressType");
            int subnetMaskLength;
            // subnetMask is an XPath expression whose string value must be an integer prefix
            // length.
            if (!int.TryParse(CommandProcessor.EvaluateXPathAsString(currentNode, processElement.GetAttribute("subnetMask")), out subnetMaskLength)) {
                return result;
            }
            bool isNetworkAddress;
            bool isBroadcastAddress;
            // A null result means the calculation failed, so nothing is written and the attribute
            // stays removed.
            byte[] networkBytes = IpAddressEvaluator.CalcNetworkAddressBytes(ipAddressValue.InnerText, subnetMaskLength, out isNetworkAddress, out isBroadcastAddress);
            if (networkBytes == null) {
                return result;
            }
            // The dotted address is wrapped in single quotes, the XPath string-literal form this
            // class passes to PerformDoSetNodeValueProcess.
            string calcedIpAddress = string.Format("'{0}.{1}.{2}.{3}'", networkBytes[0], networkBytes[1], networkBytes[2], networkBytes[3]);
            string outputAddressType = (isNetworkAddress) ? "network" : ((isBroadcastAddress) ? "broadcast" : "host");
            ipAddressValue.SetAttribute("addressType", outputAddressType);
            // outputIpAddress is a path, passed as the select attribute of a transient
            // setNodeValue.
            PerformDoSetNodeValueProcess(processElement.GetAttribute("outputIpAddress"), calcedIpAddress, currentNode);
            return new ProcessResult();
        }
        private ProcessResult DoCalcIpV6NetworkAddressProcess(XmlElement processElement, XmlNode currentNode) {
            string ipAddress = CommandProcessor.EvaluateXPathAsString(currentNode, processElement.GetAttribute("ipAddress"));
            // An address that IpV6AddressConverter cannot split into sections returns normally
            // without output.
            if (IpV6AddressConverter.ToSections(ipAddress) == null) {
                return new ProcessResult();
            }

            int subnetMaskLength;
            if (!int.TryParse(CommandProcessor.EvaluateXPathAsString(currentNode, processElement.GetAttribute("subnetMask")), out subnetMaskLength)) {
                return new ProcessResult();
            }
            // The network bytes are converted back to text and written as a quoted literal, as in
            // the IPv4 case.
            byte[] networkBytes = IpV6AddressEvaluator.CalcNetworkAddressBytes(ipAddress, subnetMaskLength);
            PerformDoSetNodeValueProcess(processElement.GetAttribute("outputIpAddress"), string.Format("'{0}'", IpV6AddressConverter.ToString(networkBytes)), currentNode);
            return new ProcessResult();
        }
        /// <summary>
        /// Selects one node and writes its OuterXml as a quoted literal into outputNodeName through
        /// setNodeValue. When nothing is selected, it returns an exception-type result instead of
        /// throwing.
        /// </summary>
        private ProcessResult DoGetNodeOuterXmlProcess(XmlElement processElement, XmlNode currentNode) {
            var processResult = new ProcessResult();

			// Get the selected node
			XmlNode selectedNode = XmlUtil.GetNode(CommandProcessor.EvaluateXPathAsNodeIterator(currentNode, processElement.GetAttribute("select")));
			if (selectedNode == null) {
				return new ProcessResult(ProcessResultType.EXCEPTION, Resources.InvalidValue);
			}

			// The whole markup, including child elements, is stored as text, so later XPath sees
			// it as a string rather than as nodes.
			PerformDoSetNodeValueProcess(processElement.GetAttribute("outputNodeName"), $"'{selectedNode.OuterXml}'", currentNode);

            return processResult;
        }
        /// <summary>
        /// Waits about millisecond ms in 50 ms slices, pumping Windows messages between slices.
        /// abortConsiderFunc, when given, is polled each slice and ends the wait with CANCELLED.
        /// Zero or a negative value returns at once.
        /// </summary>
        protected virtual ProcessResult DoSleepProcess(XmlElement processElement, XmlNode currentNode, Func<bool> abortConsiderFunc = null) {
            // millisecond is an XPath expression; its string value must parse as a long integer.
            string millisecondString = CommandProcessor.EvaluateXPathAsString(currentNode, processElement.GetAttribute("millisecond"));
            long millisecond;
            if (!long.TryParse(millisecondString, out millisecond)) {
                throw new ProcessException(processElement, Resources.Process_InvalidMillisecond);
            }

            var stopwatch = new Stopwatch();
            stopwatch.Start();
            // The wait rounds up to the next slice; for example, 120 ms ends after about 150 ms.
            while (stopwatch.ElapsedMilliseconds < millisecond) {
                if (abortConsiderFunc != null && abortConsiderFunc()) {
                    return new ProcessResult(ProcessResultType.CANCELLED);
                } else {
                    Thread.Sleep(50);
                    // DoEvents lets queued window messages, including input, run while the process
                    // waits.
                    Application.DoEvents();
                }
            }
            return new ProcessResult();
        }
        /// <summary>
        /// Builds a setNodeValue element in ValuesXml that is never attached and hands it to the
        /// subclass handler. Other processes thereby get the same assignment behaviour. value is
        /// passed as an XPath expression, and an optional whenFailed is deep-copied in as a child.
        /// </summary>
        public ProcessResult PerformDoSetNodeValueProcess(string selectPath, string value, XmlNode currentNode, XmlElement whenFailedElement = null) {
            XmlElement element = this.ValuesXml.CreateElement("setNodeValue");
            element.SetAttribute("select", selectPath);
            element.SetAttribute("value", value);
            // The whenFailed element is imported into ValuesXml, since it comes from UiXml.
            if (whenFailedElement != null) {
                element.AppendChild(this.ValuesXml.ImportNode(whenFailedElement, true));
            }
            return DoSetNodeValueProcess(element, currentNode);
        }
        /// <summary>
        /// The signal currently being sent. null when no signal is being sent.
        /// </summary>
        protected PbxCommunicator.SignalProcessor.Signal CurrentSignal {
            // Returns the top of the stack, so nested sendSignal elements inside setRequest or
            // getResponse see the innermost signal.
            get {
                if (this.currentSignalStack.Count > 0) {
                    return this.currentSignalStack.Peek();
                }
                return null;
            }
        }
        /// <summary>
        /// Creates a signal, lets setRequest children fill it, sends it, and stores the request,
        /// response and result under signals. It then runs getResponse children while the signal is
        /// still current. A result from setRequest that is not a normal end pops the signal and is
        /// returned before sending.
        /// </summary>
        protected virtual ProcessResult DoSendSignalProcess(XmlElement processElement, XmlNode currentNode) {
            XmlElement currentSignalValuesElement = null;
            ProcessResult processResult = null;
            // Creating the signal and its values element happens through InvokeToOperateControl,
            // so a subclass can do it on its UI thread.
            this.InvokeToOperateControl(
                delegate() {
                    // The signal name is literal and must be known to CDLSignalIndexDictionary.
                    string signalName = processElement.GetAttribute("name");
                    if (!this.CDLProcessor.CDLSignalIndexDictionary.ContainsKey(signalName)) {
                        throw new ProcessException(processElement, string.Format(Resources.Process_SignalNotFound, signalName));
                    }
                    // process is parsed as a ProcessIDs member name; an unknown name throws
                    // ArgumentException.
                    ProcessIDs processID = (ProcessIDs)Enum.Parse(typeof(ProcessIDs), processElement.GetAttribute("process"));
                    // An empty sendFpc means FPC 0. Otherwise the value must parse as a byte no
                    // greater than FpcEvaluator.MAX_VALUE.
                    string sendFpcString = CommandProcessor.EvaluateXPathAsString(currentNode, processElement.GetAttribute("sendFpc"));
                    if (!string.IsNullOrEmpty(sendFpcString)) {
                        byte sendFpc;
                        if (!byte.TryParse(sendFpcString, out sendFpc) || sendFpc > FpcEvaluator.MAX_VALUE) {
                            throw new ProcessException(processElement, Resources.Process_IllegalSendFpc);
                        }
                    }
                    // outputNodeName lets the same signal be stored under several names, for
                    // example to keep two responses side by side.
                    string nameOfSignalValueElement = signalName;
                    if (processElement.HasAttribute("outputNodeName")) {
                        nameOfSignalValueElement = CommandProcessor.EvaluateXPathAsString(currentNode, processElement.GetAttribute("outputNodeName"));
                    }
                    // An earlier element with the same name is replaced, so signals/<name> always
                    // holds the latest exchange.
                    currentSignalValuesElement = this.ValuesSignalsNode.SelectSingleNode(nameOfSignalValueElement) as XmlElement;
                    if (currentSignalValuesElement != null) {
                        this.ValuesSignalsNode.RemoveChild(currentSignalValuesElement);
                    }
                    currentSignalValuesElement = this.ValuesSignalsNode.AppendChild(this.ValuesXml.CreateElement(nameOfSignalValueElement)) as XmlElement;
                    currentSignalValuesElement.SetAttribute("name", signalName);
                    // Process-method-independent parameters are set at the initial creation time.
                    this.currentSignalStack.Push(new PbxCommunicator.SignalProcessor.Signal(signalName, processID, (string.IsNullOrEmpty(sendFpcString) ? (byte)0 : byte.Parse(sendFpcString)), this.AdoptiveFormatId, this.CDLProcessor));
                    // The values element records the signal's format id and process, which later
                    // substitutionSignalName lookups read back.
                    currentSignalValuesElement.SetAttribute("fid", this.CurrentSignal.FormatID.ToString());
                    currentSignalValuesElement.SetAttribute("process", processID.ToString());
                }
            );
            // setRequest children typically contain setParameter elements, which append to the
            // signal now on top of the stack.
            XmlNode setRequestNode = processElement.SelectSingleNode("setRequest");
            if (setRequestNode != null) {
                processResult = DoRecursiveProcessList(setRequestNode.ChildNodes, currentNode);
                if (processResult.IsNotNormalEnd) {
                    this.currentSignalStack.Pop();
                    return processResult;
                }
            }
            // The transmission runs on the calling thread, outside InvokeToOperateControl, and
            // blocks until the signal's send result is set.
            this.LoginedPbxConnection.SendSignalByCurrentThread(this.CurrentSignal);
            this.InvokeToOperateControl(
                delegate() {
                    // Set each transmission/reception value.
                    XmlElement signalTransmissionImportedElement = (XmlElement)this.ValuesXml.ImportNode(this.CurrentSignal.RequestValuesElement, true);
                    // The copies have their attributes stripped, so only their child structure is
                    // stored.
                    signalTransmissionImportedElement.RemoveAllAttributes();
                    this.appendIndividualPartStatusErrorMessages(signalTransmissionImportedElement);
                    currentSignalValuesElement.AppendChild(signalTransmissionImportedElement);
                    XmlElement signalResponseImportedElement = (XmlElement)this.ValuesXml.ImportNode(this.CurrentSignal.ResponseValuesElement, true);
                    signalResponseImportedElement.RemoveAllAttributes();
                    // Header fields such as format id and status data are written only when a
                    // response was actually received.
                    if (Signal.IsResponseReceived(this.CurrentSignal.SendResult)) {
                        signalResponseImportedElement.SetAttribute("fid", this.CurrentSignal.Response["$FORMAT_ID"]);
                        signalResponseImportedElement.SetAttribute("pbxStatusData", this.CurrentSignal.Response["$PBX_STATUS_DATA"]);
                        signalResponseImportedElement.SetAttribute("alarmInformation", this.CurrentSignal.Response["$ALARM_INFORMATION"]);
                    }
                    switch (this.CurrentSignal.ProcessID) {
                        case ProcessIDs.Set_da:
                        case ProcessIDs.Rget: {
                                switch (this.CurrentSignal.Name) {
                                    // Mark the data elements of the selected FPC mode as effective.
                                    case "ASYD":
                                    case "ASYDL":
                                    case "ASYDN": {
                                            // For Set_da and Rget of ASYD, ASYDL and ASYDN, DATA
                                            // elements are marked effective when the login
                                            // connection's AsydlFpc is 0, and FDATA elements
                                            // otherwise.
                                            foreach (XmlElement node in signalResponseImportedElement.SelectNodes("//" + (this.LoginedPbxConnection.AsydlFpc == 0 ? "DATA" : "FDATA"))) {
                                                node.SetAttribute("effective", "true");
                                            }
                                            break;
                                        }
                                }
                                break;
                            }
                    }
                    this.appendIndividualPartStatusErrorMessages(signalResponseImportedElement);
                    currentSignalValuesElement.AppendChild(signalResponseImportedElement);

                    // The result child is appended after the request and response copies, giving
                    // the order request, response, result.
                    XmlElement transmissionResultElement = currentSignalValuesElement.OwnerDocument.CreateElement("result");
                    this.setSignalSendResultDetail(this.CurrentSignal.SendResult, this.CurrentSignal.ErrorMessage, this.CurrentSignal.Sts, this.CurrentSignal.Errn, transmissionResultElement);
                    currentSignalValuesElement.AppendChild(transmissionResultElement);
                }
            );
            XmlNode getResponseNode = processElement.SelectSingleNode("getResponse");
            // getResponse runs only when it has children. Its result becomes the return value, and
            // otherwise the setRequest result (or null when there was none) is returned.
            if (getResponseNode != null && getResponseNode.HasChildNodes) {
                processResult = DoRecursiveProcessList(getResponseNode.ChildNodes, currentNode);
            }
            // The signal is popped only after getResponse, so setParameter and error lookups
            // inside it still see it.
            this.currentSignalStack.Pop();
            return processResult;
        }
        /// <summary>
        /// Fills a result element. The text is the send result name, sts is two hex digits and errn
        /// four; errorMessage is added when non-empty. formattedMessage appends the codes only when
        /// a response was received: sts 1 and errn 0x2A give the message followed by (01:002A).
        /// Messages for status 0 and 1 are always added.
        /// </summary>
        public void setSignalSendResultDetail(SendResultType sendResult, string defaultErrorMessage, byte sts, ushort errn, XmlElement resultElement) {
            resultElement.InnerText = sendResult.ToString();
            resultElement.SetAttribute("sts", string.Format("{0:X2}", sts));
            resultElement.SetAttribute("errn", string.Format("{0:X4}", errn));
            // An empty message leaves errorMessage absent rather than empty.
            if (defaultErrorMessage != string.Empty) {
                resultElement.SetAttribute("errorMessage", defaultErrorMessage);
            }
            resultElement.SetAttribute(
                "formattedMessage",
                string.Format(
                    Signal.IsResponseReceived(sendResult) ? "{0} ({1:X2}:{2:X4})" : "{0}",
                    defaultErrorMessage,
                    sts,
                    errn
                )
            );
            // Messages for statuses 0 and 1 are looked up with the same errn, so the process
            // definitions can choose either without knowing the actual status.
            string sts0Message = this.CDLProcessor.GetErrorMessage((byte)0, errn);
            resultElement.SetAttribute("sts0Message", sts0Message);
            resultElement.SetAttribute("sts0FormattedMessage", string.Format("{0} (00:{1:X4})", sts0Message, errn));
            string sts1Message = this.CDLProcessor.GetErrorMessage((byte)1, errn);
            resultElement.SetAttribute("sts1Message", sts1Message);
            resultElement.SetAttribute("sts1FormattedMessage", string.Format("{0} (01:{1:X4})", sts1Message, errn));
        }
        /// <summary>
        /// Adds status 0 and 1 messages to every STATUS_ERR part whose text parses as a hex errn.
        /// When the part's previous sibling is a STATUS part with a hex byte, it also adds the
        /// message and formatted text for that actual status. For example, a sibling 01 and errn
        /// 0005 give the message followed by (01:0005).
        /// </summary>
        private void appendIndividualPartStatusErrorMessages(XmlElement element) {
            foreach (XmlElement partElement in element.SelectNodes("//*")) {
                ushort errn;
                // Only parts typed as STATUS_ERR whose text is valid hex within the ushort range
                // are annotated.
                if (partElement.GetAttribute("type") == AttributeRecord.AttributeTypes.STATUS_ERR.ToString() && ushort.TryParse(partElement.InnerText, NumberStyles.HexNumber, null, out errn)) {
                    string message = this.CDLProcessor.GetErrorMessage((byte)0, errn);
                    partElement.SetAttribute("sts0Message", message);
                    partElement.SetAttribute("sts0FormattedMessage", string.Format("{0} (00:{1:X4})", message, errn));
                    message = this.CDLProcessor.GetErrorMessage((byte)1, errn);
                    partElement.SetAttribute("sts1Message", message);
                    partElement.SetAttribute("sts1FormattedMessage", string.Format("{0} (01:{1:X4})", message, errn));
                    // The status is taken from the immediately preceding element, so the STATUS
                    // part must come directly before its STATUS_ERR part.
                    XmlElement stsElement = partElement.PreviousSibling as XmlElement;
                    if (stsElement != null) {
                        byte sts;
                        if (stsElement.GetAttribute("type") == AttributeRecord.AttributeTypes.STATUS.ToString() && byte.TryParse(stsElement.InnerText, NumberStyles.HexNumber, null, out sts)) {
                            message = this.CDLProcessor.GetErrorMessage(sts, errn);
                            partElement.SetAttribute("errorMessage", message);
                            partElement.SetAttribute("formattedMessage", string.Format("{0} ({1:X2}:{2:X4})", message, sts, errn));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Appends a request attribute record to the innermost signal. It requires a surrounding
        /// sendSignal and throws otherwise. name is literal unless evaluateName is true; value is
        /// always an XPath expression.
        /// </summary>
        private void DoSetParameterProcess(XmlElement processElement, XmlNode currentNode) {
            if ((object)this.CurrentSignal == null) {
                throw new ProcessException(processElement, Resources.Process_DoNotSendSignal);
            }
            string name = processElement.GetAttribute("name");
            if (processElement.GetAttribute("evaluateName") == "true") {
                name = CommandProcessor.EvaluateXPathAsString(currentNode, name);
            }
            string value = CommandProcessor.EvaluateXPathAsString(currentNode, processElement.GetAttribute("value"));
            this.CurrentSignal.AppendRequestAttributeRecord(name, value);
        }
        /// <summary>
        /// Keeps PBX data per FPC as pbxData/readPbxData with an fpc attribute, and reads from the
        /// PBX only when refresh is true or no entry exists. Any earlier pbxData/result is removed
        /// first. A failed read puts a new result first under pbxData and runs whenFailed, which
        /// must exist in that case.
        /// </summary>
        protected virtual ProcessResult DoReadPbxDataProcess(XmlElement processElement, XmlNode currentNode) {
            // Unlike sendSignal, an empty sendFpc is not allowed here.
            byte fpc = EvaluateSendFpc(processElement, currentNode);
            // refresh must be a boolean expression such as true() or a comparison; an absent
            // attribute throws.
            bool isRefresh = CommandProcessor.EvaluateXPathAsBool(currentNode, processElement.GetAttribute("refresh"));
            XmlElement pbxDataElement = (XmlElement)this.ValuesXml.DocumentElement.SelectSingleNode("pbxData");
            // The fpc attribute used for this lookup is the one SetPbxDataElement writes on each
            // cached entry.
            XmlElement existingElement = pbxDataElement.SelectSingleNode(string.Format("{0}[@{1}='{2}']", "readPbxData", "fpc", fpc)) as XmlElement;
            // The result element describes only the latest readPbxData, so it is cleared on every
            // call, including calls served from the cache.
            XmlNode resultNode = pbxDataElement.SelectSingleNode("result");
            if (resultNode != null) {
                resultNode.ParentNode.RemoveChild(resultNode);
            }
            // The cached entry is removed before reading, so a failed refresh leaves no entry for
            // that FPC.
            if (isRefresh || existingElement == null) {
                if (existingElement != null) {
                    pbxDataElement.RemoveChild(existingElement);
                }
                PBXInformation targetPbxInformation = new PBXInformation(fpc, false);
                string errorMessage;
                byte sts;
                ushort errn;
                // Read talks to the PBX through the login connection on the calling thread and
                // reports the outcome through its out parameters.
                SendResultType sendResult = targetPbxInformation.Read(this.LoginedPbxConnection, out errorMessage, out sts, out errn);
                if (sendResult != SendResultType.normalEnd) {
                    resultNode = pbxDataElement.PrependChild(this.ValuesXml.CreateElement("result"));
                    setSignalSendResultDetail(sendResult, errorMessage, sts, errn, resultNode as XmlElement);
                    return DoRecursiveProcessList(processElement.SelectSingleNode("whenFailed").ChildNodes, currentNode);
                }
                // The new entry is appended after any other cached entries, keeping one entry per
                // FPC.
                existingElement = this.ValuesXml.CreateElement("readPbxData");
                SetPbxDataElement(existingElement, targetPbxInformation, targetPbxInformation.SysData, fpc, this.LoginedPbxConnection.TkExpansionEnabled);
                pbxDataElement.AppendChild(existingElement);
            }
            return new ProcessResult();
        }
        /// <summary>
        /// Returns sendFpc as a byte no greater than FpcEvaluator.MAX_VALUE. An empty or unparsable
        /// value throws.
        /// </summary>
        protected static byte EvaluateSendFpc(XmlElement processElement, XmlNode currentNode) {
            string sendFpcString = CommandProcessor.EvaluateXPathAsString(currentNode, processElement.GetAttribute("sendFpc"));
            byte sendFpc = 0;
            if (byte.TryParse(sendFpcString, out sendFpc) && sendFpc <= FpcEvaluator.MAX_VALUE) {
                return sendFpc;
            }
            throw new ProcessException(processElement, Resources.Process_IllegalSendFpc);
        }
        /// <summary>
        /// Records the selected value element as the focus target for the caller. Nothing is
        /// focused here; the last focusControl in a run wins.
        /// </summary>
        protected ProcessResult DoFocusControlProcess(XmlElement processElement, XmlNode currentNode) {
            XmlNode selectedNode = XmlUtil.GetNode(CommandProcessor.EvaluateXPathAsNodeIterator(currentNode, processElement.GetAttribute("select")));
            if (selectedNode == null) {
                throw new ProcessException(processElement, string.Format(Resources.Process_AttributeTargetNotFound, "select"));
            }
            if (selectedNode.NodeType != XmlNodeType.Element) {
                throw new ProcessException(processElement, Resources.Process_SelectedNodeDoesNotSupported);
            }

            this.ControlValueElementToFocus = selectedNode as XmlElement;
            return new ProcessResult();
        }
        /// <summary>
        /// Builds error details, either from the stored result of signals/&lt;name&gt; when
        /// substitutionSignalName is given or from the innermost signal in progress. A sts
        /// attribute overrides the status as hex and replaces the message with the lookup for that
        /// status and the existing errn.
        /// </summary>
        protected PbxCommunicator.SendSignalResult GetSendSignalResult(XmlElement notifyTransactionErrorElement, XmlNode currentNode) {
            PbxCommunicator.SendSignalResult ret = new PbxCommunicator.SendSignalResult();
            // substitutionSignalName is an XPath expression naming a child of signals, so literals
            // need quotes.
            if (notifyTransactionErrorElement.HasAttribute("substitutionSignalName")) {
                XmlElement substituteElement = this.ValuesSignalsNode.SelectSingleNode(CommandProcessor.EvaluateXPathAsString(currentNode, notifyTransactionErrorElement.GetAttribute("substitutionSignalName"))) as XmlElement;
                if (substituteElement == null) {
                    throw new ProcessException(notifyTransactionErrorElement, string.Format(Resources.Process_AttributeTargetNotFound, "substitutionSignalName"));
                }
                XmlElement child = substituteElement.SelectSingleNode("result") as XmlElement;
                ret.Command = substituteElement.GetAttribute("name");
                ret.Process = substituteElement.GetAttribute("process");
                // Parses the hex sts and errn strings written by setSignalSendResultDetail, and
                // the send result name from the result element's text.
                ret.Sts = byte.Parse(child.GetAttribute("sts"), NumberStyles.HexNumber);
                ret.Errn = ushort.Parse(child.GetAttribute("errn"), NumberStyles.HexNumber);
                ret.Message = child.GetAttribute("errorMessage");
                ret.SendResultType = (PbxCommunicator.SendResultType)Enum.Parse(typeof(PbxCommunicator.SendResultType), child.InnerText);
            } else {
                // Without a substitution, a signal must be on the stack, which means inside
                // sendSignal's setRequest or getResponse.
                if ((object)this.CurrentSignal == null) {
                    throw new ProcessException(notifyTransactionErrorElement, Resources.Process_DoNotSendSignal);
                }
                ret.Command = this.CurrentSignal.Name;
                ret.Process = this.CurrentSignal.ProcessID.ToString();
                ret.Sts = this.CurrentSignal.Sts;
                ret.Errn = this.CurrentSignal.Errn;
                ret.Message = this.CurrentSignal.ErrorMessage;
                ret.SendResultType = this.CurrentSignal.SendResult;
            }
            // The override keeps the original errn and changes only the status and message.
            if (notifyTransactionErrorElement.HasAttribute("sts")) {
                if (byte.TryParse(CommandProcessor.EvaluateXPathAsString(currentNode, notifyTransactionErrorElement.GetAttribute("sts")), NumberStyles.HexNumber, null, out ret.Sts)) {
                    ret.Message = this.CDLProcessor.ErrorMessage[ret.Sts, ret.Errn];
                } else {
                    throw new ProcessException(notifyTransactionErrorElement, string.Format(Resources.Process_InvalidAttributeValue, "sts"));
                }
            }
            return ret;
        }
        /// <summary>
        /// Evaluates the padded value and assigns it through setNodeValue, passing any whenFailed
        /// along. ProcessExceptions are rethrown against this element, so errors point at it rather
        /// than at the transient setNodeValue.
        /// </summary>
        protected ProcessResult DoSetNodeValueWithPaddingProcess(XmlElement processElement, XmlNode currentNode) {
            try {
                var whenFailedElement = processElement.SelectSingleNode("whenFailed") as XmlElement;
                // The padded text is wrapped in single quotes, so setNodeValue receives it as an
                // XPath string literal.
                return PerformDoSetNodeValueProcess(processElement.GetAttribute("select"), $"'{EvaluateValueWithPadding(processElement, currentNode)}'", currentNode, whenFailedElement);
            } catch (ProcessException e) {
                throw new ProcessException(processElement, e.Message);
            }
        }
        /// <summary>
        /// Stores the evaluated value in the tag attribute of the selected element, replacing any
        /// earlier tag. Any element in ValuesXml can be tagged.
        /// </summary>
        protected void DoSetTagValueProcess(XmlElement processElement, XmlNode currentNode) {
            // Get the selected node
            XmlNode selectedNode = XmlUtil.GetNode(CommandProcessor.EvaluateXPathAsNodeIterator(currentNode, processElement.GetAttribute("select")));
            // Only the first selected node is used; a match on an attribute or text node is
            // rejected below.
            if (selectedNode == null) {
                throw new ProcessException(processElement, string.Format(Resources.Process_AttributeTargetNotFound, "select"));
            }
            XmlElement targetElement = selectedNode as XmlElement;
            if (targetElement == null) {
                throw new ProcessException(processElement, Resources.Process_SelectTargetIsNotElement);
            }
            // Set the tag string
            targetElement.SetAttribute("tag", CommandProcessor.EvaluateXPathAsString(currentNode, processElement.GetAttribute("value")));
        }
        /// <summary>
        /// Looks up the error message for a hex sts and errn and writes it through setNodeValue
        /// into select. With format message only the text is written; otherwise the codes are
        /// appended, for example sts 2 and errn 0x10 give the text followed by (02:0010).
        /// </summary>
        protected ProcessResult DoSetMessageFromSignalResponseStatusProcess(XmlElement processElement, XmlNode currentNode) {
            byte sts;
            // Both codes are XPath expressions whose string values must be hex; sts must fit a
            // byte and errn an unsigned 16-bit value.
            if (!byte.TryParse(CommandProcessor.EvaluateXPathAsString(currentNode, processElement.GetAttribute("sts")), NumberStyles.HexNumber, null, out sts)) {
                throw new ProcessException(processElement, string.Format(Resources.Process_InvalidAttributeValue, "sts"));
            }

            ushort errn;
            if (!ushort.TryParse(CommandProcessor.EvaluateXPathAsString(currentNode, processElement.GetAttribute("errn")), NumberStyles.HexNumber, null, out errn)) {
                throw new ProcessException(processElement, string.Format(Resources.Process_InvalidAttributeValue, "errn"));
            }
            string specifiedErrorMessage = this.CDLProcessor.ErrorMessage[sts, errn];
            string output = (processElement.GetAttribute("format") == "message") ? specifiedErrorMessage : string.Format("{0} ({1:X2}:{2:X4})", specifiedErrorMessage, sts, errn);
            try {
                // The output is quoted as an XPath string literal, and handler errors are rethrown
                // against this element.
                return this.PerformDoSetNodeValueProcess(processElement.GetAttribute("select"), string.Format("'{0}'", output), currentNode);
            } catch (ProcessException e) {
                throw new ProcessException(processElement, e.Message);
            }
        }
        /// <summary>
        /// Runs the children once per selected node, with that node as the context, so relative
        /// XPath in the body starts from it. A break result ends the loop normally and a continue
        /// result moves to the next node. Any other result that is not a normal end ends the loop
        /// and is returned.
        /// </summary>
        private ProcessResult DoForeachProcess(XmlElement processElement, XmlNode currentNode) {
            // The node set is evaluated once up front; changes the body makes to the tree do not
            // add or remove iterations.
            XPathNodeIterator selectEvaluateResult = CommandProcessor.EvaluateXPathAsNodeIterator(currentNode, processElement.GetAttribute("select"));
            ProcessResult processResult = new ProcessResult();
            while (selectEvaluateResult.MoveNext()) {
                // The body is the foreach element's own child list, so there is no wrapper element
                // around it.
                processResult = DoRecursiveProcessList(processElement.ChildNodes, XmlUtil.GetCurrentNode(selectEvaluateResult));
                bool exiting = false;
                switch (processResult.Type) {
                    case ProcessResultType.BROAK: {
                            processResult = new ProcessResult();
                            exiting = true;
                            break;
                        }
                    case ProcessResultType.CONTINUED: {
                            processResult = new ProcessResult();
                            break;
                        }
                    case ProcessResultType.NORMAL_END: {
                            break;
                        }
                    default: {
                            exiting = true;
                            break;
                        }
                }
                if (exiting) {
                    break;
                }
            }
            return processResult;
        }
        /// <summary>
        /// Writes the counter into the variable element's text before every test, so after the loop
        /// the element holds the first value that failed. The end is inclusive: with a positive
        /// step the loop stops when i &gt; endValue, with a negative step when i &lt; endValue. For
        /// example, 1 to 3 with step 1 runs 1, 2, 3 and leaves 4.
        /// </summary>
        private ProcessResult DoForProcess(XmlElement processElement, XmlNode currentNode) {
            ProcessResult processResult = new ProcessResult();
            // The variable must resolve to an element whose text is overwritten; an attribute
            // selection is not accepted.
            XmlElement variableEvaluateResult = XmlUtil.GetNode(CommandProcessor.EvaluateXPathAsNodeIterator(currentNode, processElement.GetAttribute("variable"))) as XmlElement;
            if (variableEvaluateResult == null) {
                throw new ProcessException(processElement, Resources.Process_CannnotFoundForVariable);
            }
            int initialValue;
            // The three bounds are XPath expressions evaluated once, before the first iteration.
            if (!int.TryParse(CommandProcessor.EvaluateXPathAsString(currentNode, processElement.GetAttribute("initialValue")), out initialValue)) {
                throw new ProcessException(processElement, string.Format(Resources.Process_InvalidAttributeValue, "initialValue"));
            }
            int endValue;
            if (!int.TryParse(CommandProcessor.EvaluateXPathAsString(currentNode, processElement.GetAttribute("endValue")), out endValue)) {
                throw new ProcessException(processElement, string.Format(Resources.Process_InvalidAttributeValue, "endValue"));
            }
            int step;
            if (!int.TryParse(CommandProcessor.EvaluateXPathAsString(currentNode, processElement.GetAttribute("step")), out step)) {
                throw new ProcessException(processElement, string.Format(Resources.Process_InvalidAttributeValue, "step"));
            }
            int i = initialValue;
            while (true) {
                variableEvaluateResult.InnerText = i.ToString();
                // A step of 0 matches neither test, so only break or a result that is not a normal
                // end ends the loop.
                if ((step < 0 && i < endValue) || (step > 0 && i > endValue)) {
                    break;
                }
                // The body runs in the outer context, not at the variable element, so it reads the
                // counter through its path.
                processResult = DoRecursiveProcessList(processElement.ChildNodes, currentNode);
                bool exiting = false;
                switch (processResult.Type) {
                    case ProcessResultType.BROAK: {
                            processResult = new ProcessResult();
                            exiting = true;
                            break;
                        }
                    case ProcessResultType.CONTINUED: {
                            processResult = new ProcessResult();
                            break;
                        }
                    case ProcessResultType.NORMAL_END: {
                            break;
                        }
                    default: {
                            exiting = true;
                            break;
                        }
                }
                if (exiting) {
                    break;
                }
                // The step is added after the result handling, so a continue result still advances
                // the counter.
                i += step;
            }
            return processResult;
        }
        /// <summary>
        /// Evaluates test before each pass and runs the body while it is true. Break and continue
        /// are absorbed, and other results that are not a normal end stop the loop and are
        /// returned.
        /// </summary>
        private ProcessResult DoWhileProcess(XmlElement processElement, XmlNode currentNode) {
            ProcessResult processResult = new ProcessResult();
            string evaluateResult = processElement.GetAttribute("test");
            // test must yield a boolean; other result types throw on the first check.
            while (CommandProcessor.EvaluateXPathAsBool(currentNode, evaluateResult)) {
                processResult = DoRecursiveProcessList(processElement.ChildNodes, currentNode);
                bool exiting = false;
                switch (processResult.Type) {
                    case ProcessResultType.BROAK: {
                            processResult = new ProcessResult();
                            exiting = true;
                            break;
                        }
                    case ProcessResultType.CONTINUED: {
                            processResult = new ProcessResult();
                            break;
                        }
                    case ProcessResultType.NORMAL_END: {
                            break;
                        }
                    default: {
                            exiting = true;
                            break;
                        }
                }
                if (exiting) {
                    break;
                }
            }
            return processResult;
        }
        /// <summary>
        /// Runs the body at least once, then repeats while test is true. A break or any other
        /// result that ends the loop skips the test.
        /// </summary>
        private ProcessResult DoDoWhileProcess(XmlElement processElement, XmlNode currentNode) {
            ProcessResult processResult = new ProcessResult();
            string evaluateResult = processElement.GetAttribute("test");
            bool exiting;
            do {
                processResult = DoRecursiveProcessList(processElement.ChildNodes, currentNode);
                exiting = false;
                switch (processResult.Type) {
                    case ProcessResultType.BROAK: {
                            processResult = new ProcessResult();
                            exiting = true;
                            break;
                        }
                    case ProcessResultType.CONTINUED: {
                            processResult = new ProcessResult();
                            break;
                        }
                    case ProcessResultType.NORMAL_END: {
                            break;
                        }
                    default: {
                            exiting = true;
                            break;
                        }
                }
            } while (!exiting && CommandProcessor.EvaluateXPathAsBool(currentNode, evaluateResult));
            return processResult;
        }
        /// <summary>
        /// Looks up /ui/procedures/procedure by id in UiXml and runs its children in the caller's
        /// context. Results pass straight through, so break, continue or cancel inside a procedure
        /// affect the caller.
        /// </summary>
        private ProcessResult DoCallProcedureProcess(XmlElement processElement, XmlNode currentNode) {
            // The id is literal and is placed inside a quoted XPath literal.
            XmlNode definedProcedureNode = this.UiXml.SelectSingleNode(string.Format("/ui/procedures/procedure[@id='{0}']", processElement.GetAttribute("id")));
            if (definedProcedureNode == null) {
                throw new ProcessException(processElement, Resources.Process_CallProcedureTargetNotFound);
            }
            return DoRecursiveProcessList(definedProcedureNode.ChildNodes, currentNode);
        }
        /// <summary>
        /// Parses value as a FormStatusType member name, used literally rather than as XPath. An
        /// unknown name throws ArgumentException.
        /// </summary>
        protected virtual void DoSetFormStatusProcess(XmlElement processElement, XmlNode currentNode) {
            this.FormStatus = (FormStatusType)Enum.Parse(typeof(FormStatusType), processElement.GetAttribute("value"));
        }
        /// <summary>
        /// Interrupts the process when the condition evaluates to false.
        /// </summary>
        private void DoAssertProcess(XmlElement processElement, XmlNode currentNode) {
			// message is evaluated only when the assertion fails, so it may refer to nodes that
			// exist only in that case.
			if (!EvaluateXPathAsBool(currentNode, processElement.GetAttribute("test"))) {
				throw new ProcessException(processElement, $"Assertion Failed : {EvaluateXPathAsString(currentNode, processElement.GetAttribute("message"))}");
			}
		}
        /// <summary>
        /// The first call asks for a trace file; cancelling leaves the path empty, so that call
        /// writes nothing and the next one asks again. The dialog opens before test is evaluated.
        /// Each entry appends the time and message, then the select result, then a blank line.
        /// </summary>
        private void DoWriteTraceProcess(XmlElement processElement, XmlNode currentNode) {
			if (this.traceFilePath == string.Empty) {
				// Specify where the trace is saved
				var traceFileDialog = new SaveFileDialog();
				traceFileDialog.Title = "Save Trace As";
				traceFileDialog.DefaultExt = "txt";
				traceFileDialog.Filter = "Text File(*.txt)|*.txt";
				traceFileDialog.OverwritePrompt = false;
				traceFileDialog.RestoreDirectory = true;
				// The dialog is shown on the calling thread, since debug.writeTrace is wrapped in
				// an action that runs through InvokeToOperateControl.
				if (traceFileDialog.ShowDialog() != DialogResult.OK) {
					return;
				}
				this.traceFilePath = traceFileDialog.FileName;
            }
            // A false test skips only the write; a path already chosen stays set.
            if (!CommandProcessor.EvaluateXPathAsBool(currentNode, processElement.GetAttribute("test"))) {
                return;
            }
            string message = CommandProcessor.EvaluateXPathAsString(currentNode, processElement.GetAttribute("message"));
            // select may be any XPath. A scalar result is written through ToString, and a node set
            // has each node's outer XML written on its own line.
            object selectResult = CommandProcessor.EvaluateXPath(currentNode, processElement.GetAttribute("select"));
			// The file is opened in append mode and closed after every entry, so traces from
			// separate runs pile up in one file.
			using (StreamWriter writer = new StreamWriter(this.traceFilePath, true)) {
				writer.WriteLine($"{DateTime.Now} {message}");
				if (selectResult is double || selectResult is string || selectResult is bool) {
					writer.WriteLine(selectResult.ToString());
				} else if (selectResult is XPathNodeIterator node) {
					while (node.MoveNext()) {
						writer.WriteLine(node.Current.OuterXml);
					}
				}
				writer.WriteLine();
			}
		}
		/// <summary>
		/// Adds to a single element at or under variables either an attribute, when name starts
		/// with @, or a child element with the evaluated value as text. name is taken literally.
		/// The variables element itself cannot receive attributes, and invalid XML names throw
		/// ProcessException.
		/// </summary>
		private void DoAppendVariableNodeProcess(XmlElement processElement, XmlNode currentNode) {
            // Get the target node
            XPathNodeIterator nodeIterator = CommandProcessor.EvaluateXPathAsNodeIterator(currentNode, processElement.GetAttribute("parent"));
            // More than one parent is rejected; zero is reported below as not found.
            if (nodeIterator.Count > 1) {
                throw new ProcessException(processElement, Resources.XPath_MultipleNodeFound);
            }
            XmlNode parentNode = XmlUtil.GetNode(nodeIterator);
            if (parentNode == null) {
                throw new ProcessException(processElement, string.Format(Resources.Process_AttributeTargetNotFound, "parent"));
            }
            // Reject unless it is a descendant of the variables element
            if (!XmlUtil.HasAncestorOrSelfNode(parentNode, "variables")) {
                throw new ProcessException(processElement, Resources.Process_CannotSpecifyExceptVariablesDecsendants);
            }
            // The ancestor check runs first, so a non-element inside variables reaches this check
            // and is rejected here.
            if (parentNode.NodeType != XmlNodeType.Element) {
                throw new ProcessException(processElement, string.Format(Resources.Process_CannotSpecifyExceptElement, "parent"));
            }
            string name = processElement.GetAttribute("name");
            string value = CommandProcessor.EvaluateXPathAsString(currentNode, processElement.GetAttribute("value"));
            if (name.StartsWith("@")) {
                // The reference comparison blocks attributes only on the variables element itself,
                // not on its descendants.
                if ((object)parentNode == (object)this.ValuesVariablesNode) {
                    throw new ProcessException(processElement, Resources.Process_CannotAppendAttributeToVariablesElement);
                }
                try {
                    ((XmlElement)parentNode).SetAttribute(name.Substring(1), value);
                } catch (XmlException ex) {
                    throw new ProcessException(processElement, ex.Message);
                }
            } else {
                XmlElement addNode;
                try {
                    addNode = this.ValuesXml.CreateElement(processElement.GetAttribute("name"));
                } catch (XmlException ex) {
                    throw new ProcessException(processElement, ex.Message);
                }
                // InnerText stores the value as plain text, so markup in it is escaped rather than
                // parsed.
                addNode.InnerText = value;
                parentNode.AppendChild(addNode);
            }
        }
        /// <summary>
        /// Removes one selected attribute or element at or under variables. Other node types, such
        /// as text, are accepted but left in place.
        /// </summary>
        private void DoRemoveVariableNodeProcess(XmlElement processElement, XmlNode currentNode) {
            // Get the target node
            XPathNodeIterator nodeIterator = CommandProcessor.EvaluateXPathAsNodeIterator(currentNode, processElement.GetAttribute("select"));
            // Exactly one node must match; several throw and none throws.
            if (nodeIterator.Count > 1) {
                throw new ProcessException(processElement, Resources.XPath_MultipleNodeFound);
            }
            XmlNode removeNode = XmlUtil.GetNode(nodeIterator);
            if (removeNode == null) {
                throw new ProcessException(processElement, string.Format(Resources.Process_AttributeTargetNotFound, "select"));
            }
            // Reject unless it is a descendant of the variables element
            if (!XmlUtil.HasAncestorOrSelfNode(removeNode, "variables")) {
                throw new ProcessException(processElement, Resources.Process_CannotSpecifyExceptVariablesDecsendants);
            }
            switch (removeNode.NodeType) {
                // Attributes are removed through their owner element, since an attribute has no
                // parent node.
                case XmlNodeType.Attribute: {
                        ((XmlAttribute)removeNode).OwnerElement.RemoveAttribute(removeNode.Name);
                        break;
                    }
                case XmlNodeType.Element: {
                        removeNode.ParentNode.RemoveChild(removeNode);
                        break;
                    }
            }
        }
        /// <summary>
        /// Appends a deep copy of one node to a parent at or under variables. Only the parent is
        /// restricted, so the source may be anywhere in ValuesXml, for example a signal response.
        /// </summary>
        private void DoCloneToVariableElementProcess(XmlElement processElement, XmlNode currentNode) {
            // Get the from node
            XPathNodeIterator fromIterator = CommandProcessor.EvaluateXPathAsNodeIterator(currentNode, processElement.GetAttribute("from"));
            // Both from and parent must resolve to at most one node, and to at least one.
            if (fromIterator.Count > 1) {
                throw new ProcessException(processElement, Resources.XPath_MultipleNodeFound);
            }
            XmlNode fromNode = XmlUtil.GetNode(fromIterator);
            if (fromNode == null) {
                throw new ProcessException(processElement, string.Format(Resources.Process_AttributeTargetNotFound, "from"));
            }

            // Get the parent node
            XPathNodeIterator parentIterator = CommandProcessor.EvaluateXPathAsNodeIterator(currentNode, processElement.GetAttribute("parent"));
            if (parentIterator.Count > 1) {
                throw new ProcessException(processElement, Resources.XPath_MultipleNodeFound);
            }
            XmlNode parentNode = XmlUtil.GetNode(parentIterator);
            if (parentNode == null) {
                throw new ProcessException(processElement, string.Format(Resources.Process_AttributeTargetNotFound, "parent"));
            }

            // Reject unless it is a descendant of the variables element
            if (!XmlUtil.HasAncestorOrSelfNode(parentNode, "variables")) {
                throw new ProcessException(processElement, Resources.Process_CannotSpecifyExceptVariablesDecsendants);
            }

            // The copy keeps the source's name and attributes, so copying the same node twice
            // gives siblings with the same name.
            parentNode.AppendChild(fromNode.CloneNode(true));
        }
        // For text file output
        private StreamWriter CurrentTextFileStreamWriter {
            // Returns the innermost open writer, or null outside any saveTextFile.
            get {
                if (this.saveTextFileStreamStack.Count > 0) {
                    return this.saveTextFileStreamStack.Peek();
                }
                return null;
            }
        }
        /// <summary>
        /// Asks for a file, opens it for ASCII writing (replacing any content), and runs the
        /// children other than whenCancelled and whenFailed with that writer on top of the stack. A
        /// cancelled dialog runs whenCancelled. An exception shows an error box, and any result
        /// that is not a normal end runs whenFailed or else becomes a normal result.
        /// </summary>
        private ProcessResult DoSaveTextFileProcess(XmlElement processElement, XmlNode currentNode) {
            // fileName and filter are XPath expressions, so literals need quotes. filter uses the
            // standard dialog pattern of description and pattern separated by a bar.
            using (SaveFileDialog fileDialog = new SaveFileDialog() {
                FileName = CommandProcessor.EvaluateXPathAsString(currentNode, processElement.GetAttribute("fileName")),
                Filter = CommandProcessor.EvaluateXPathAsString(currentNode, processElement.GetAttribute("filter")),
                RestoreDirectory = true
            }) {
                if (fileDialog.ShowDialog() != DialogResult.OK) {
                    XmlNode whenCancelledNode = processElement.SelectSingleNode("whenCancelled");
                    if (whenCancelledNode != null) {
                        return DoRecursiveProcessList(whenCancelledNode.ChildNodes, currentNode);
                    }
                    return new ProcessResult();
                }
                ProcessResult processResult = new ProcessResult();
                try {
                    // Encoding.ASCII writes each character outside ASCII as a question mark.
                    using (StreamWriter writer = new StreamWriter(fileDialog.FileName, false, Encoding.ASCII)) {
                        // The push and the pop in finally keep the stack balanced even when the
                        // body throws, so outer saveTextFile blocks keep their writer.
                        this.saveTextFileStreamStack.Push(writer);
                        try {
                            // Nested saveTextFile elements in the body push their own writer, and
                            // lines written inside them go to the inner file.
                            processResult = DoRecursiveProcessList(processElement.SelectNodes(string.Format("*[name() != '{0}' and name() != '{1}']", "whenCancelled", "whenFailed")), currentNode);
                        } finally {
                            this.saveTextFileStreamStack.Pop();
                        }
                    }
                } catch (Exception ex) {
                    // The message box appears on the calling thread, and the failure becomes an
                    // exception-type result handled just below.
                    MessageBox.Show(string.Format("{0}\r\n{1}", Resources.FailedInSaveFile, ex.Message), Resources.ErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    processResult = new ProcessResult(ProcessResultType.EXCEPTION, ex.Message);
                }
                // Break, continue or cancel results from the body also count here, so they run
                // whenFailed or are turned into a normal result.
                if (processResult.IsNotNormalEnd) {
                    XmlNode whenFailedNode = processElement.SelectSingleNode("whenFailed");
                    processResult = (whenFailedNode == null) ? new ProcessResult() : DoRecursiveProcessList(whenFailedNode.ChildNodes, currentNode);
                }
                return processResult;
            }
        }
        /// <summary>
        /// Writes the evaluated value as one line to the innermost saveTextFile writer, and throws
        /// when none is open.
        /// </summary>
        private ProcessResult DoWriteTextFileLineProcess(XmlElement processElement, XmlNode currentNode) {
            StreamWriter writer = this.CurrentTextFileStreamWriter;
            if (writer == null) {
                throw new ProcessException(processElement, "Cannot execute this out of saveTextFile.");
            }
            writer.WriteLine(CommandProcessor.EvaluateXPathAsString(currentNode, processElement.GetAttribute("value")));
            return new ProcessResult();
        }
        /// <summary>
        /// Subclasses with a text area override this; in this class the element is rejected as
        /// unsupported.
        /// </summary>
        protected virtual ProcessResult DoAppendTextToReadonlyTextAreaProcess(XmlElement processElement, XmlNode currentNode) {
            throw new ProcessException(processElement, Resources.Process_UnsupportedElement);
        }
        /// <summary>
        /// Subclasses with a progress display override this; in this class the element is rejected
        /// as unsupported.
        /// </summary>
        protected virtual ProcessResult DoShowProgressProcess(XmlElement processElement, XmlNode currentNode) {
            throw new ProcessException(processElement, Resources.Process_UnsupportedElement);
        }
        /// <summary>
        /// Subclasses with buttons override this; in this class the element is rejected as
        /// unsupported.
        /// </summary>
        protected virtual void DoPerformButtonClickProcess(XmlElement processElement, XmlNode currentNode) {
            throw new ProcessException(processElement, Resources.Process_UnsupportedElement);
        }
        // For conversion process
        protected ProcessResult DoConvertFromHexProcess(XmlElement processElement, XmlNode currentNode) {
            // Converts the hex string from into the text of outputVaribleNode. A numeric
            // outputType selects a ConvertSpecialTypes conversion that also receives the format id
            // and an optional size; otherwise outputType must name a ConvertTypes member. Failed
            // conversions throw ProcessException, and an unknown name throws from Enum.Parse.
            XmlNode outputNode = XmlUtil.GetNode(CommandProcessor.EvaluateXPathAsNodeIterator(currentNode, processElement.GetAttribute("outputVaribleNode")));
            if (outputNode == null) {
                throw new ProcessException(processElement, string.Format(Resources.Process_AttributeTargetNotFound, "outputVaribleNode"));
            }
            string fromValue = CommandProcessor.EvaluateXPathAsString(currentNode, processElement.GetAttribute("from"));
            string outputType = processElement.GetAttribute("outputType");
            string convertedValue;
            int specialType;
            if (int.TryParse(outputType, out specialType)) {
                int? size = null;
                if (processElement.HasAttribute("size")) {
                    // size is a literal integer; a non-numeric value throws FormatException.
                    size = int.Parse(processElement.GetAttribute("size"));
                }
                if (!HexConverter.TryParseFromHexString(fromValue, (HexConverter.ConvertSpecialTypes)specialType, (int)this.AdoptiveFormatId, size, out convertedValue)) {
                    throw new ProcessException(processElement, Resources.FaildToConvertValue);
                }
            } else if (!HexConverter.TryParseFromHexString(fromValue, (HexConverter.ConvertTypes)Enum.Parse(typeof(HexConverter.ConvertTypes), outputType), this.ExtentionLang, out convertedValue)) {
                throw new ProcessException(processElement, Resources.FaildToConvertValue);
            }
            // The output node is not restricted to variables, and its text is replaced outright.
            outputNode.InnerText = convertedValue;
            return new ProcessResult();
        }
        /// <summary>
        /// Converts from, read as outputType says, into a hex string in outputVaribleNode. A
        /// numeric type selects the special conversions with format id and optional size; otherwise
        /// the type must name a ConvertTypes member and the extension language is passed.
        /// </summary>
        protected ProcessResult DoConvertToHexProcess(XmlElement processElement, XmlNode currentNode) {
            XmlNode outputNode = XmlUtil.GetNode(CommandProcessor.EvaluateXPathAsNodeIterator(currentNode, processElement.GetAttribute("outputVaribleNode")));
            if (outputNode == null) {
                throw new ProcessException(processElement, string.Format(Resources.Process_AttributeTargetNotFound, "outputVaribleNode"));
            }
            string fromValue = CommandProcessor.EvaluateXPathAsString(currentNode, processElement.GetAttribute("from"));
            string fromType = processElement.GetAttribute("fromType");
            string convertedValue;
            int specialType;
            if (int.TryParse(fromType, out specialType)) {
                int? size = null;
                if (processElement.HasAttribute("size")) {
                    size = int.Parse(processElement.GetAttribute("size"));
                }
                if (!HexConverter.TryParseToHexString(fromValue, (HexConverter.ConvertSpecialTypes)specialType, (int)this.AdoptiveFormatId, size, out convertedValue)) {
                    throw new ProcessException(processElement, Resources.FaildToConvertValue);
                }
            } else if (!HexConverter.TryParseToHexString(fromValue, (HexConverter.ConvertTypes)Enum.Parse(typeof(HexConverter.ConvertTypes), fromType), this.ExtentionLang, out convertedValue)) {
                throw new ProcessException(processElement, Resources.FaildToConvertValue);
            }
            outputNode.InnerText = convertedValue;
            return new ProcessResult();
        }
        /// <summary>
        /// Finds the first child of target whose value attribute equals the evaluated value and
        /// writes its text to outputVaribleNode. When none matches, notExistsString or Unknown
        /// Value(&lt;value&gt;) is written. For example, value 2 against an option with value 2 and
        /// text Two writes Two, while value 5 writes Unknown Value(5).
        /// </summary>
        protected void DoSearchValueElement(XmlElement processElement, XmlNode currentNode) {
            XmlNode outputNode = XmlUtil.GetNode(CommandProcessor.EvaluateXPathAsNodeIterator(currentNode, processElement.GetAttribute("outputVaribleNode")));
            if (outputNode == null) {
                throw new ProcessException(processElement, string.Format(Resources.Process_AttributeTargetNotFound, "outputVaribleNode"));
            }
            string value = CommandProcessor.EvaluateXPathAsString(currentNode, processElement.GetAttribute("value"));
            // A value containing a single quote is rejected, because the value is placed inside a
            // quoted XPath literal.
            if (value.Contains("'")) {
                throw new ProcessException(processElement, string.Format(Resources.Process_InvalidAttributeValue, "value"));
            }
            string outputText = string.Format("Unknown Value({0})", value);
            if (processElement.HasAttribute("notExistsString")) {
                outputText = CommandProcessor.EvaluateXPathAsString(currentNode, processElement.GetAttribute("notExistsString"));
            }
            XPathNodeIterator targetIterator = CommandProcessor.EvaluateXPathAsNodeIterator(currentNode, processElement.GetAttribute("target"));
            if (targetIterator.Count > 1) {
                throw new ProcessException(processElement, Resources.XPath_MultipleNodeFound);
            }
            XmlNode targetNode = XmlUtil.GetNode(targetIterator);
            if (targetNode == null) {
                throw new ProcessException(processElement, string.Format(Resources.Process_AttributeTargetNotFound, "target"));
            }
            if (targetNode.NodeType != XmlNodeType.Element) {
                throw new ProcessException(processElement, string.Format(Resources.Process_CannotSpecifyExceptElement, "target"));
            }
            // Only direct children of target are searched, and the first match in document order
            // wins.
            XmlElement foundElement = targetNode.SelectSingleNode(string.Format("./*[@{0}='{1}']", "value", value)) as XmlElement;
            if (foundElement != null) {
                outputText = foundElement.InnerText;
            }
            outputNode.InnerText = outputText;
        }
        /// <summary>
        /// Decodes a hex string into the bit-field values of structs/&lt;name&gt;. The bytes are
        /// expanded twice: leftStartBits keeps each byte most significant bit first, while
        /// rightStartBits reverses the bits within each byte. Each variable picks one form through
        /// bitStartPos. Variables inside a template copy are handled one level down.
        /// </summary>
        protected void DoAnalyzeHexStruct(XmlElement processElement, XmlNode currentNode) {
            string structName = CommandProcessor.EvaluateXPathAsString(currentNode, processElement.GetAttribute("name"));
            string hexValue = CommandProcessor.EvaluateXPathAsString(currentNode, processElement.GetAttribute("value"));
            // Each byte needs two hex digits, so an odd length is rejected before parsing.
            if (hexValue.Length % 2 != 0) {
                throw new ProcessException(processElement, string.Format(Resources.Process_InvalidAttributeValue, "value"));
            }
            List<byte> bytes = new List<byte>();
            // For example, 1F03 becomes the bytes 0x1F and 0x03.
            for (int i = 0; i < hexValue.Length; i += 2) {
                byte parsedByte;
                if (!byte.TryParse(hexValue.Substring(i, 2), NumberStyles.HexNumber, null, out parsedByte)) {
                    throw new ProcessException(processElement, string.Format(Resources.Process_InvalidAttributeValue, "value"));
                }
                bytes.Add(parsedByte);
            }
            // The struct is looked up under the values root's structs child by literal name; a
            // missing struct throws.
            XmlNode structNode = this.ValuesXml.SelectSingleNode(string.Format("*/{0}/{1}", "structs", structName));
            if (structNode == null) {
                throw new ProcessException(processElement, string.Format(Resources.Process_AttributeTargetNotFound, "name"));
            }
            StringBuilder leftStartBits = new StringBuilder();
            StringBuilder rightStartBits = new StringBuilder();
            foreach (byte b in bytes) {
                // For example, 0xC0 gives 11000000 in the left-start form and 00000011 in the
                // right-start form.
                string bits = Convert.ToString(b, 2).PadLeft(8, '0');
                leftStartBits.Append(bits);
                rightStartBits.Append(new string(bits.Reverse().ToArray()));
            }
            foreach (XmlElement variableElement in structNode.ChildNodes) {
                // A child with element children is a template copy, so its own children are the
                // variables to fill.
                if (variableElement.ChildNodes.Cast<XmlNode>().Count(node => node.NodeType == XmlNodeType.Element) > 0) {
                    foreach (XmlElement childElement in variableElement.ChildNodes) {
                        setHexStructVariableValue(childElement, leftStartBits, rightStartBits);
                    }
                    continue;
                }
                setHexStructVariableValue(variableElement, leftStartBits, rightStartBits);
            }
        }
        /// <summary>
        /// Splits from into blocks with StringController.SplitCharCnt and writes the blocks in
        /// reverse order to one output node under variables. blockLength is a literal integer, and
        /// a non-numeric value throws FormatException.
        /// </summary>
        protected void DoReverseString(XmlElement processElement, XmlNode currentNode) {
            string fromValue = CommandProcessor.EvaluateXPathAsString(currentNode, processElement.GetAttribute("from"));
            XPathNodeIterator outputIterator = CommandProcessor.EvaluateXPathAsNodeIterator(currentNode, processElement.GetAttribute("outputVaribleNode"));
            // The output path must resolve to exactly one node, and that node must lie below a
            // variables element.
            if (outputIterator.Count > 1) {
                throw new ProcessException(processElement, string.Format(Resources.Process_MultipleNodeFound, "outputVaribleNode"));
            }
            XmlNode outputNode = XmlUtil.GetNode(outputIterator);
            if (outputNode == null) {
                throw new ProcessException(processElement, string.Format(Resources.Process_AttributeTargetNotFound, "outputVaribleNode"));
            }
            if (!XmlUtil.HasAncestorNode(outputNode, "variables")) {
                throw new ProcessException(processElement, string.Format(Resources.Process_CannotSpecifyExceptVariablesDecsendantsInAttribute, "outputVaribleNode"));
            }
            int blockLength = int.Parse(processElement.GetAttribute("blockLength"));
            List<string> blocks = StringController.SplitCharCnt(fromValue, blockLength);
            blocks.Reverse();
            outputNode.InnerText = string.Join("", blocks);
        }
        /// <summary>
        /// Copies bits start to end (counted from 0, inclusive, clipped to the available bits) from
        /// the chosen bit string and writes them as hex, eight bits per byte. For left-start fields
        /// a short last block is padded with zeros on the right: bits 0–3 of 11000000 give 1100,
        /// then 11000000, then C0. A start past the data or after end leaves the text empty.
        /// </summary>
        private void setHexStructVariableValue(XmlElement variableElemet, StringBuilder leftStartBits, StringBuilder rightStartBits) {
            bool isRightStart = variableElemet.GetAttribute("bitStartPos") == "right";
            int start = int.Parse(variableElemet.GetAttribute("start"));
            int end = int.Parse(variableElemet.GetAttribute("end"));
            StringBuilder sourceBits = isRightStart ? rightStartBits : leftStartBits;
            StringBuilder variableBits = new StringBuilder();
            StringBuilder hexText = new StringBuilder();
            // When start lies beyond the data or after end, no bits are copied and the element's
            // text is cleared.
            if (start < sourceBits.Length && start <= end) {
                for (int i = start; i <= end && i < sourceBits.Length; i++) {
                    variableBits.Append(sourceBits[i]);
                }
                foreach (string block in StringController.SplitCharCnt(variableBits.ToString(), 8)) {
                    string blockBits = block.PadRight(8, '0');
                    // Right-start blocks are reversed back without padding. For example, bits 6–7
                    // of 00000011 give 11, which stays 11 and becomes 03.
                    if (isRightStart) {
                        blockBits = new string(block.Reverse().ToArray());
                    }
                    // Each block becomes two uppercase hex digits, so a field of up to eight bits
                    // yields one byte of text.
                    hexText.Append(Convert.ToInt32(blockBits, 2).ToString("X2"));
                }
            }
            variableElemet.InnerText = hexText.ToString();
        }
    }
}
