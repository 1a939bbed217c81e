/*
 * Declares string constants in one internal static class and four nested public static classes, so
 * code elsewhere in the assembly can use one named identifier for each name instead of repeating
 * the literal. Nothing here holds state or runs code; every member is a const string. Default
 * string equality in C# is case-sensitive and exact, so each value's spelling and case matter.
 * Several values appear under more than one constant: "range", "case", "columns", "readPbxData",
 * "tn", "attn", "stn" and "rt".
 */
namespace XMAT.CommandProcessors
{
    /// <summary>
    /// Being static, the class cannot be instantiated. Being internal, it and its nested classes
    /// can be reached only from inside this assembly, even though the nested classes are public. A
    /// const is substituted at each use when compiling, so changing a value here changes every use
    /// at once.
    /// </summary>
    internal static class ElementNames
    {
        #region root
        /// <summary>
        /// Besides the four command verbs below, this is the only uppercase value in the class, and
        /// "UI" and "ui" are different strings.
        /// </summary>
        public const string UI = "UI";
        #endregion

        #region command
        /// <summary>
        /// ASSIGN, LISTUP and MAINTENANCE hold lowercase values, while GET, SET, DEL and EXECUTE
        /// hold uppercase ones. Use the constants rather than retyping a guessed case.
        /// </summary>
        public const string ASSIGN = "assign";
        public const string LISTUP = "listup";
        public const string MAINTENANCE = "maintenance";
        /// <summary>
        /// The uppercase "GET" is a different string from GET_BUTTON ("getButton") further down, so
        /// a verb and a button name never compare equal.
        /// </summary>
        public const string GET = "GET";
        public const string SET = "SET";
        public const string DEL = "DEL";
        public const string EXECUTE = "EXECUTE";
        #endregion

        #region controls
        /// <summary>
        /// Key and non-key controls get separate names, with CONTROL as the singular. The same
        /// key/non-key split appears later in KEY_COLUMNS and NON_KEY_COLUMNS.
        /// </summary>
        public const string KEY_CONTROLS = "keyControls";
        public const string NON_KEY_CONTROLS = "nonKeyControls";
        public const string CONTROL = "control";
        #endregion

        #region variables
        /// <summary>
        /// Plural and singular forms come in pairs here, as variables and variable. The same
        /// pattern is followed by structs/struct, rows/row, columns/column, labels/label,
        /// helps/help, strings/string and ranges/range.
        /// </summary>
        public const string VARIABLES = "variables";
        public const string VARIABLE = "variable";
        public const string LOCALS = "locals";
        public const string EVALUATORS = "evaluators";
        #endregion

        #region struct
        public const string STRUCTS = "structs";
        public const string STRUCT = "struct";
        /// <summary>
        /// TEMPLATE ("template") and TEMPLATE_STRUCT ("templateStruct") are distinct values, not a
        /// prefix and its long form used interchangeably.
        /// </summary>
        public const string TEMPLATE = "template";
        public const string TEMPLATE_STRUCT = "templateStruct";
        #endregion

        #region arguments
        public const string ARGUMENTS = "arguments";
        #endregion

        #region controlss
        /// <summary>
        /// None of the values in this region is repeated in BasicControlElement. Similar pairs such
        /// as checkBoxGroup/checkBox and readonlyTextArea/readonlyText stay distinct strings.
        /// </summary>
        public const string INPUT = "input";
        public const string GROUP = "group";
        public const string CHECK_BOX_GROUP = "checkBoxGroup";
        public const string SELECT_GROUP = "selectGroup";
        /// <summary>
        /// The value "case" is also ProcessElement.CASE. A plain string comparison cannot tell the
        /// two apart, so which one is meant depends on where the name is met.
        /// </summary>
        public const string CASE = "case";
        public const string GRID = "grid";
        public const string CDN_GRID = "cdnGrid";
        public const string TAB = "tab";
        public const string PAGE = "page";
        public const string LIST = "list";
        public const string SEQUENTIAL_NUMBER_GRID = "sequentialNumberGrid";
        public const string BIT_ARRAY = "bitArray";
        public const string BIT = "bit";
        public const string TABLE_GRID = "tableGrid";
        /// <summary>
        /// "readonlyTextArea" differs from BasicControlElement.READONLY_TEXT ("readonlyText") and
        /// is the name that ProcessElement.APPEND_TEXT_TO_READONLY_TEXT_AREA refers to in its own
        /// value.
        /// </summary>
        public const string READONLY_TEXT_AREA = "readonlyTextArea";
        public const string HORIZONTAL_GRID = "horizontalGrid";
        public const string IMAGE_PANEL = "imagePanel";
        #endregion

        #region columns of grid
        public const string KEY_COLUMNS = "keyColumns";
        public const string NON_KEY_COLUMNS = "nonKeyColumns";
        /// <summary>
        /// The value "columns" is shared with ListupData.COLUMNS, so the two constants always
        /// compare equal.
        /// </summary>
        public const string COLUMNS = "columns";
        /// <summary>
        /// The "alt" prefix recurs in LISTUP_ALT_RECORD_TEMPLATE ("altRecordTemplate"), giving
        /// matching regular and alternate forms for columns and record templates.
        /// </summary>
        public const string ALT_COLUMNS = "altColumns";
        public const string COLUMN = "column";
        #endregion

        #region rows of grid
        public const string ROWS = "rows";
        public const string ROW = "row";
        public const string COMMENT_ROW = "commentRow";
        public const string CELL = "cell";
        public const string RETRACTED_GRID_ROW = "retractedGridRow";
        #endregion

        #region rows of labeling list
        public const string LABELING_ROWS = "labelingRows";
        public const string LABELING_ROW = "labelingRow";
        #endregion

        #region rows of repeating list
        public const string REPEATING_ROWS = "repeatingRows";
        public const string REPEATING_ROW = "repeatingRow";
        #endregion

        #region processes of grid
        /// <summary>
        /// Each value in this region and the next ends in "Process", just as each constant name
        /// ends in _PROCESS. For example, ON_CHANGE_PROCESS is "onChangeProcess".
        /// </summary>
        public const string ON_CHANGE_PROCESS = "onChangeProcess";
        public const string VALIDATING_PROCESS = "validatingProcess";
        public const string VALIDATED_PROCESS = "validatedProcess";
        public const string INIT_PROCESS = "initProcess";
        public const string BACKGROUND_PROCESS = "backgroundProcess";
        public const string EXIT_PROCESS = "exitProcess";
        public const string SELECTED_CHANGED_PROCESS = "selectedChangedProcess";
        public const string CHECKED_CHANGED_PROCESS = "checkedChangedProcess";
        public const string PAGE_SELECTED_CHANGED_PROCESS = "pageSelectedChangedProcess";
        public const string ROW_OPERATION_BUTTON_CLICKED_PROCESS = "rowOperationButtonClickedProcess";
        #endregion

        #region processes of button
        public const string CLICKED_PROCESS = "clickedProcess";
        #endregion

        #region values
        public const string VALUES = "values";
        #endregion

        #region transaction elements
        /// <summary>
        /// CONTROLS ("controls") is the bare plural. It differs from KEY_CONTROLS and
        /// NON_KEY_CONTROLS, and also from CONTROL ("control").
        /// </summary>
        public const string CONTROLS = "controls";
        public const string SIGNALS = "signals";
        #endregion

        #region common buttons
        /// <summary>
        /// Each button value is the lowercase verb followed by "Button", for example "setButton".
        /// This keeps the button names distinct from the uppercase command values GET, SET, DEL and
        /// EXECUTE.
        /// </summary>
        public const string COMMON_BUTTONS = "commonButtons";
        public const string GET_BUTTON = "getButton";
        public const string SET_BUTTON = "setButton";
        public const string DEL_BUTTON = "delButton";
        public const string EXECUTE_BUTTON = "executeButton";
        #endregion

        #region strings
        public const string LABELS = "labels";
        public const string LABEL = "label";
        public const string HELPS = "helps";
        public const string HELP = "help";
        public const string STRINGS = "strings";
        public const string STRING = "string";
        public const string DATA = "data";
        public const string COMMON = "common";
        /// <summary>
        /// LabelDisplayType.shortName.ToString() yields "shortName", the same text as this value.
        /// Renaming either one breaks that textual match.
        /// </summary>
        public const string SHORT_NAME = "shortName";
        public const string JP = "jp";
        public const string EN = "en";
        public const string TOOL_TIP = "toolTip";
        #endregion

        #region numbers
        public const string NUMBER = "number";
        public const string RANGES = "ranges";
        /// <summary>
        /// The value "range" is shared with BasicControlElement.RANGE, so the two constants always
        /// compare equal.
        /// </summary>
        public const string RANGE = "range";
        public const string VALUE = "value";
        public const string VALID_CHARS = "validChars";
        /// <summary>
        /// CHAR_RANGE and CHAR_LIST sit alongside VALID_CHARS. Their values share the "char" prefix
        /// but are separate names.
        /// </summary>
        public const string CHAR_RANGE = "charRange";
        public const string CHAR_LIST = "charList";
        public const string EFFECTIVE_DIGITS = "effectiveDigits";
        #endregion

        #region select options
        public const string RESULT = "result";
        public const string BUTTONS = "buttons";
        public const string SELECT_OPTIONS = "selectOptions";
        public const string SELECT_OPTION = "selectOption";
        #endregion

        #region color box options
        /// <summary>
        /// The colorBox names here and the color names in the next region are separate pairs.
        /// BasicControlElement.COLOR_BOX ("colorBox") shares only a prefix with COLOR_BOX_OPTIONS.
        /// </summary>
        public const string COLOR_BOX_OPTIONS = "colorBoxOptions";
        public const string COLOR_BOX_OPTION = "colorBoxOption";
        #endregion

        #region color options
        public const string COLOR_OPTIONS = "colorOptions";
        public const string COLOR_OPTION = "colorOption";
        #endregion

        #region options of select or radio
        /// <summary>
        /// The singular "option" is a separate string from SELECT_OPTION ("selectOption") and
        /// COLOR_OPTION ("colorOption").
        /// </summary>
        public const string OPTION = "option";
        #endregion

        #region input
        public const string IMPORT = "import";
        public const string FILTER = "filter";
        public const string FID = "fid";
        #endregion

        #region read pbx data
        public const string PBX_DATA = "pbxData";
        /// <summary>
        /// The value "readPbxData" is shared with ProcessElement.READ_PBX_DATA, so both constants
        /// always compare equal.
        /// </summary>
        public const string READ_PBX_DATA = "readPbxData";
        public const string LOGIN_PBX_DATA = "loginPbxData";
        #endregion

        #region initial data

        #region equipment masters
        public const string LPS = "lps";
        public const string PHPBI = "phpbi";
        public const string PROCESSOR_SYSTEM_MOUNTS = "processorSystemMounts";
        public const string GEOGRA_INFO = "geograInfo";
        public const string OFFICE_DATA_CHANGE_REGULATION = "officeDataChangeRegulation";
        public const string MGC = "mgc";
        #endregion equipment masters

        #region capacity
        /// <summary>
        /// START and END are a pair whose values appear nowhere else in the class.
        /// </summary>
        public const string START = "start";
        public const string END = "end";
        #endregion

        #endregion

        #region listupData
        public const string LISTUP_PREPROCESS = "listupPreprocess";
        public const string LISTUP_PROCESS = "listupProcess";
        /// <summary>
        /// The value is "recordTemplate", without the "listup" or "regular" parts of the constant
        /// name, and the next value is "altRecordTemplate". Search for uses by constant name, not
        /// by the literal.
        /// </summary>
        public const string LISTUP_REGULAR_RECORD_TEMPLATE = "recordTemplate";
        public const string LISTUP_ALT_RECORD_TEMPLATE = "altRecordTemplate";
        #endregion

        #region element names valid as control
        /// <summary>
        /// Nested public class, reached as ElementNames.BasicControlElement.X. Four of its values
        /// (tn, stn, attn, rt) are repeated in PbxDataElement, and RANGE is repeated in the outer
        /// class.
        /// </summary>
        public static class BasicControlElement
        {
            public const string TN = "tn";
            public const string STN = "stn";
            public const string UGN = "ugn";
            public const string TELN = "teln";
            public const string DC = "dc";
            public const string FPC = "fpc";
            public const string RT = "rt";
            public const string LGRT = "lgrt";
            public const string PC = "pc";
            public const string MAID = "maid";
            public const string LENS = "lens";
            public const string DATE = "date";
            public const string TIME = "time";
            public const string TIME_SPAN = "timeSpan";
            /// <summary>
            /// The IPv4 and IPv6 forms are separate values: ipAddress/ipV6Address and
            /// subnetMask/ipV6SubnetMask. ProcessElement keeps the same split in calcNetworkAddress
            /// and calcIpV6NetworkAddress.
            /// </summary>
            public const string IP_ADDRESS = "ipAddress";
            public const string IP_V6_ADDRESS = "ipV6Address";
            public const string SUBNET_MASK = "subnetMask";
            public const string IP_V6_SUBNET_MASK = "ipV6SubnetMask";
            public const string MAC_ADDRESS = "macAddress";
            public const string ATTN = "attn";
            public const string LP = "lp";
            public const string DEC = "dec";
            public const string HEX = "hex";
            public const string SELECT = "select";
            public const string TEXT = "text";
            public const string CHECK_BOX = "checkBox";
            public const string BUTTON = "button";
            public const string NOTE = "note";
            public const string READONLY_TEXT = "readonlyText";
            public const string COLOR_BOX = "colorBox";
            public const string CONNECTION_RT = "connectionRt";
            public const string INTERNAL_RT = "internalRt";
            public const string MIXED_RT = "mixedRt";
            public const string TK = "tk";
            /// <summary>
            /// The value "range" is also the outer RANGE constant, so the two constants always
            /// compare equal.
            /// </summary>
            public const string RANGE = "range";
        }
        #endregion


        #region element names of listupData
        /// <summary>
        /// LISTUP_DATA ("listupData") differs from the outer LISTUP ("listup") and from PBX_DATA.
        /// COLUMNS here has the same value as the outer COLUMNS.
        /// </summary>
        public static class ListupData
        {
            public const string LISTUP_DATA = "listupData";
            public const string KEY = "key";
            public const string STATUS = "status";
            public const string DATE_TIME = "dateTime";
            public const string COLUMNS = "columns";
            public const string RECORDS = "records";
            public const string RECORD = "record";
            public const string DETAIL = "detail";
        }
        #endregion


        #region element names of pbxData

        /// <summary>
        /// Every value except "mg" also appears in BasicControlElement. "mg" is a different string
        /// from the outer MGC ("mgc").
        /// </summary>
        public static class PbxDataElement
        {
            public const string TN = "tn";
            public const string ATTN = "attn";
            public const string STN = "stn";
            public const string RT = "rt";
            public const string MG = "mg";
        }
        #endregion

        #region element names of processes
        /// <summary>
        /// Nested class with the most constants in the file. Its values are all camelCase except
        /// the dotted debug names further down.
        /// </summary>
        public static class ProcessElement
        {
            /// <summary>
            /// The branching names come in three groups: if/then/else, switch/case/default and
            /// choose/when/otherwise. CASE here shares its value with the outer CASE.
            /// </summary>
            public const string IF = "if";
            public const string THEN = "then";
            public const string ELSE = "else";
            public const string SWITCH = "switch";
            public const string CASE = "case";
            public const string DEFAULT = "default";
            public const string CHOOSE = "choose";
            public const string WHEN = "when";
            public const string OTHERWISE = "otherwise";
            public const string COMPARE = "compare";
            public const string FOREACH = "foreach";
            public const string FOR = "for";
            public const string WHILE = "while";
            public const string DO_WHILE = "doWhile";
            public const string BREAK = "break";
            public const string CONTINUE = "continue";
            public const string SET_NODE_VALUE = "setNodeValue";
            public const string SET_NODE_VALUE_WITH_PADDING = "setNodeValueWithPadding";
            public const string SET_TAG_VALUE = "setTagValue";
            public const string SET_MESSAGE_FROM_SIGNAL_RESPONSE_STATUS = "setMessageFromSignalResponseStatus";
            public const string NOTIFY_INPUT_ERROR = "notifyInputError";
            public const string FOCUS_CONTROL = "focusControl";
            public const string SET_FORM_STATUS = "setFormStatus";
            public const string NOTIFY_TRANSACTION_ERROR = "notifyTransactionError";
            public const string NOTIFY_CONDITION_ERROR = "notifyConditionError";
            public const string SHOW_MESSAGE_BOX = "showMessageBox";
            /// <summary>
            /// The values ok, cancel, yes and no follow SHOW_MESSAGE_BOX. "cancel" differs from
            /// CANCEL_PROCESS ("cancelProcess") and WHEN_CANCELLED ("whenCancelled").
            /// </summary>
            public const string OK = "ok";
            public const string CANCEL = "cancel";
            public const string YES = "yes";
            public const string NO = "no";
            public const string CALL_PROCEDURE = "callProcedure";
            public const string CANCEL_PROCESS = "cancelProcess";
            /// <summary>
            /// These values contain a dot after the "debug" prefix. XML names allow a dot after the
            /// first character, so "debug.nop" is one name, not two.
            /// </summary>
            public const string DEBUG_NOP = "debug.nop";
            public const string DEBUG_ASSERT = "debug.assert";
            public const string DEBUG_SHOW_DEBUG_INFORMATION = "debug.showDebugInformation";
            public const string DEBUG_GET_NODE_OUTER_XML = "debug.getNodeOuterXml";
            public const string DEBUG_WRITE_TRACE = "debug.writeTrace";
            public const string SEND_SIGNAL = "sendSignal";
            public const string SET_REQUEST = "setRequest";
            public const string GET_RESPONSE = "getResponse";
            public const string SET_PARAMETER = "setParameter";
            /// <summary>
            /// The value "readPbxData" is the same as the outer READ_PBX_DATA.
            /// </summary>
            public const string READ_PBX_DATA = "readPbxData";
            public const string WHEN_FAILED = "whenFailed";
            public const string SHOW_SELECT_OPTION = "showSelectOption";
            public const string HIDE_SELECT_OPTION = "hideSelectOption";
            public const string SET_SELECT_OPTION = "setSelectOption";
            public const string REMOVE_SELECT_OPTION = "removeSelectOption";
            public const string CLEAR_SELECT_OPTION = "clearSelectOption";
            public const string IMPORT_SELECT_OPTION = "importSelectOption";
            public const string APPEND_ROW_VALUES = "appendRowValues";
            public const string SET_ROW_VALUES = "setRowValues";
            public const string SET_CELL_VALUE = "setCellValue";
            public const string CLEAR_ROWS = "clearRows";
            public const string GROUP_ROWS_BY_CELL_VALUE = "groupRowsByCellValue";
            public const string SORT_ROWS_BY_CELL_VALUE = "sortRowsByCellValue";
            public const string PERFORM_ON_CHANGE_PROCESS = "performOnChangeProcess";
            public const string PERFORM_VALIDATE_PROCESS = "performValidateProcess";
            public const string CALC_NETWORK_ADDRESS = "calcNetworkAddress";
            public const string CALC_IP_V6_NETWORK_ADDRESS = "calcIpV6NetworkAddress";
            public const string CLEAR_CONTROL_VALUE = "clearControlValue";
            /// <summary>
            /// APPEND_LISTUP_ROW_VALUES and SET_LISTUP_CELL_VALUE are separate values from
            /// APPEND_ROW_VALUES and SET_CELL_VALUE above.
            /// </summary>
            public const string APPEND_LISTUP_ROW_VALUES = "appendListupRowValues";
            public const string SET_LISTUP_CELL_VALUE = "setListupCellValue";
            public const string SLEEP = "sleep";
            public const string APPEND_VARIABLE_NODE = "appendVariableNode";
            public const string REMOVE_VARIABLE_NODE = "removeVariableNode";
            public const string CLONE_TO_VARIABLE_ELEMENT = "cloneToVariableElement";
            public const string IMPORT_ELEMENT_FROM_DATA_FILE = "importElementFromDataFile";
            public const string EXPORT_ELEMENT_TO_DATA_FILE = "exportElementToDataFile";
            public const string EXPORT_LIST_DISPLAY_TO_DATA_FILE = "exportListDisplayToDataFile";
            public const string REMOVE_DATA_FILE = "removeDataFile";
            /// <summary>
            /// The values spell "OpLog" with a capital L, while the constant names use OPLOG.
            /// IControl.AppendOpLogText uses the same spelling.
            /// </summary>
            public const string APPEND_CONTROL_VALUE_TO_OPLOG = "appendControlValueToOpLog";
            public const string APPEND_LINE_TO_OPLOG = "appendLineToOpLog";
            public const string CLEAR_OPLOG_MESSAGE = "clearOpLogMessage";
            public const string FLUSH_OPLOG = "flushOpLog";
            public const string GET_CONTROL_TEXT = "getControlText";
            public const string SET_CONTROLS_VISIBLE = "setControlsVisible";
            public const string WITH_LOCAL_VARIABLE = "withLocalVariable";
            /// <summary>
            /// The value is "localVariable", matching the "LocalVariable" part of
            /// WITH_LOCAL_VARIABLE ("withLocalVariable").
            /// </summary>
            public const string LOCAL_VARIBLE = "localVariable";
            public const string WITH_LOCAL_EVALUATOR = "withLocalEvaluator";
            public const string SET_STATUS_MESSAGE = "setStatusMessage";
            public const string SAVE_TEXT_FILE = "saveTextFile";
            public const string WRITE_TEXT_FILE_LINE = "writeTextFileLine";
            public const string WHEN_CANCELLED = "whenCancelled";
            public const string APPEND_TEXT_TO_READONLY_TEXT_AREA = "appendTextToReadonlyTextArea";
            public const string SHOW_PROGRESS = "showProgress";
            public const string CONVERT_TO_HEX = "convertToHex";
            public const string CONVERT_FROM_HEX = "convertFromHex";
            public const string ANALYZE_HEX_STRUCT = "analyzeHexStruct";
            public const string REVERSE_STRING = "reverseString";
            public const string SEARCH_VALUE_ELEMENT = "searchValueElement";
            public const string PERFORM_BUTTON_CLICK = "performButtonClick";
            public const string EXECUTE_COMMAND = "executeCommand";
            /// <summary>
            /// EXECUTE_COMMAND ("executeCommand") and the outer EXECUTE ("EXECUTE") differ in both
            /// text and case, so they never compare equal.
            /// </summary>
            public const string EXIT_COMMAND = "exitCommand";
        }

        #endregion
    }
}
