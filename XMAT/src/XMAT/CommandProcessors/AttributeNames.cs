/*
 * Holds string constants that serve as XML attribute names, so every lookup spells a name the same
 * way. The class has no state and no methods; each member is a compile-time constant, so it can be
 * used as a switch case label, and its text is copied into each place that uses it when that code
 * is built. Regions group the names by the kind of control or data they relate to. Two members are
 * composite format strings that take an index rather than being names themselves.
 */
namespace XMAT.CommandProcessors
{
    static class AttributeNames
    {
        // Attribute Names


        #region Attribues already exist in XmlSchema-1.0.0.0   
        public const string MODIFIABLE = "modifiable";
        /// <summary>
        /// XML attribute names are case-sensitive, so each value must match the document letter for
        /// letter; changing a value's text stops lookups from finding attributes in existing
        /// documents that still use the old text.
        /// </summary>
        public const string BATCH_DATA_RECORD_FORMAT = "batchDataRecordFormat";
        public const string BATCH_SYSTEM_TYPE = "batchSystemType";
        public const string BATCH_VERSION = "batchVersion";
        public const string INHIBIT_BATCH_EXPORT = "inihbitBatchExport";
        public const string AUTO_CANCEL = "autoCancel";
        public const string SORT = "sort";
        public const string FORM_STATUS = "formStatus";
        public const string PCPRO_VERSION = "pcproVersion";
        public const string ID = "id";
        public const string LABEL = "label";
        public const string VISIBLE = "visible";
        public const string ENABLED = "enabled";
        /// <summary>
        /// "enabled" and "enabledInProgress" are separate attributes, so an element can carry one,
        /// both or neither.
        /// </summary>
        public const string ENABLED_IN_PROGRESS = "enabledInProgress";
        public const string TYPE = "type";
        public const string STATUS = "status";
        public const string CONTROL_TYPE = "controlType";
        public const string IS_KEY_CONTROL = "isKeyControl";
        public const string INDEX = "index";
        public const string COMMENT = "comment";
        /// <summary>
        /// These plain bounds differ from the prefixed limits below (minDate, minRowCount,
        /// minBytes, minDigit, minDig), which are distinct attributes with their own names.
        /// </summary>
        public const string MIN = "min";
        public const string MAX = "max";
        public const string MAX_VALUE_IGNORES_SYSTEM_DATA = "maxValueIgnoresSystemData";
        /// <summary>
        /// This is a separate attribute from padOrientation, padTotalWidth and padChar further
        /// down, which form their own group of three names.
        /// </summary>
        public const string ZERO_PADDING = "zeroPadding";
        public const string DEFAULT = "default";
        public const string OMISSIBLE = "omissible";
        public const string BATCH_OFFLINE_OMISSIBLE = "batchOfflineOmissible";
        public const string STYLE = "style";
        public const string FORMAT = "format";
        public const string AUTO_FORM_STATUS_SETTING = "autoFormStatusSetting";
        public const string AUTO_OUTPUT_OP_LOG = "autoOutoputOpLog";
        public const string AUTO_HIDE_FOLLOWING_CONTROLS = "autoHideFollowingControls";
        public const string ISOLATED_VALIDATION = "isolatedValidation";

        public const string TEST = "test";
        public const string SELECT = "select";
        public const string VALUE = "value";
        /// <summary>
        /// "parsedValue" differs from "value", so both can sit on one element without clashing.
        /// </summary>
        public const string PARSED_VALUE = "parsedValue";
        public const string PAD_ORIENTATION = "padOrientation";
        public const string PAD_TOTAL_WIDTH = "padTotalWidth";
        public const string PAD_CHAR = "padChar";
        public const string CONSIDER_GLYPH_WIDTH = "considerGlyphWidth";
        public const string VALID_CHARS = "validChars";
        public const string REGEX = "regex";
        public const string UPPER_CASE = "upperCase";
        public const string CHAR_ORDER = "charOrder";
        public const string USE_LCD_CHAR = "useLcdChar";
        /// <summary>
        /// These are different strings from MIN_DIG and MAX_DIG in the PBX setting group ("minDig",
        /// "maxDig"), so pick the constant whose text matches the attribute actually present.
        /// </summary>
        public const string MIN_DIGIT = "minDigit";
        public const string MAX_DIGIT = "maxDigit";
        public const string EXCLUDE_LEVEL = "excludeLevel";
        public const string MAX_MG = "maxMg";
        public const string MG = "mg";
        public const string UNIT = "unit";
        public const string GROUP = "group";
        public const string LEVEL = "level";
        public const string MIN_BYTES = "minBytes";
        public const string MAX_BYTES = "maxBytes";
        public const string IME_ENABLE = "imeEnable";
        public const string PASSWORD = "password";
        /// <summary>
        /// "onValue" and "offValue" are two independent attributes, so a missing one is not filled
        /// in from the other.
        /// </summary>
        public const string ON_VALUE = "onValue";
        public const string OFF_VALUE = "offValue";
        public const string MODE = "mode";
        public const string LANG = "lang";
        public const string EXTENSION_LANG = "extensionLang";
        public const string SHORT_NAME = "shortName";
        public const string ONLINE = "online";
        /// <summary>
        /// The three modeCoverage names share a prefix and differ only in their last word; none of
        /// them is built from MODE.
        /// </summary>
        public const string MODE_COVERAGE_ASSIGN = "modeCoverageAssign";
        public const string MODE_COVERAGE_LISTUP = "modeCoverageListup";
        public const string MODE_COVERAGE_BATCH = "modeCoverageBatch";
        public const string OUTPUT_TO_OPLOG = "outputToOpLog";
        public const string REFLECT_VALUE_CHANGED_TO_FORM_STATE = "reflectValueChangedToFormState";
        public const string MESSAGE = "message";
        public const string SUBSTITUTION_SIGNAL_NAME = "substitutionSignalName";
        public const string PROCESS = "process";
        public const string NAME = "name";
        public const string EVALUATE_NAME = "evaluateName";
        public const string ASSIGN_COMMNAD_NAME = "assignCommandName";
        public const string TITLE = "title";
        public const string ICON = "icon";
        public const string BUTTONS = "buttons";
        public const string DEFAULT_BUTTON = "defaultButton";
        public const string BIT = "bit";
        /// <summary>
        /// The underscore in "bit_le" is part of the name, unlike the camelCase form used by most
        /// names here.
        /// </summary>
        public const string BIT_LE = "bit_le";
        public const string DEC = "dec";

        public const string VARIABLE = "variable";
        public const string INITIAL_VALUE = "initialValue";
        public const string END_VALUE = "endValue";
        public const string STEP = "step";
        public const string SEND_FPC = "sendFpc";

        public const string OUTPUT_NODE_NAME = "outputNodeName";
        public const string ALARM_INFORMATION = "alarmInformation";
        public const string PBX_STATUS_DATA = "pbxStatusData";
        public const string STS = "sts";
        public const string ERRN = "errn";
        public const string ERROR_MESSAGE = "errorMessage";
        public const string FORMATTED_MESSAGE = "formattedMessage";
        /// <summary>
        /// The sts0 and sts1 names mirror each other, with a message and a formatted message for
        /// each; SYSTEM_0 and SYSTEM_1 below follow the same 0 and 1 pattern.
        /// </summary>
        public const string STS0_MESSAGE = "sts0Message";
        public const string STS0_FORMATTED_MESSAGE = "sts0FormattedMessage";
        
        public const string STS1_MESSAGE = "sts1Message";
        public const string STS1_FORMATTED_MESSAGE = "sts1FormattedMessage";
        public const string REFRESH = "refresh";
        public const string MODULE_GROUP = "moduleGroup";
        public const string FPC = "fpc";
        public const string DEST_FPC = "destFpc";

        public const string TK_EXPANDABLE = "tkExpandable";

        public const string DUALABLE = "dualable";
        public const string DUALED = "dualed";
        public const string PROCESSOR_CLASS = "processorClass";
        public const string SYSTEM_0 = "system0";
        public const string SYSTEM_1 = "system1";
        public const string SELF = "self";

        public const string UNIT_TO_BE_REDUNDANT = "unitToBeRedundant";

        public const string MONITOR_GUESTS_FROM_HOST = "monitorGuestsFromHost";
        public const string CLOUD_TYPE = "cloudType";

        public const string ORDER = "order";
        public const string VALIDATE_ALL_PAGES = "validateAllPages";
        public const string DISABLE_PAGE_SWITCH_BY_USER_OPERATION_IN_PROCESSING = "disablePageSwitchByUserOperationInProcessing";
        #endregion

        #region

        /// <summary>
        /// Each row-count name is its own attribute, so minRowCount, maxRowCount, displayRowCount
        /// and rowCount are never derived from one another.
        /// </summary>
        public const string MIN_ROW_COUNT = "minRowCount";
        public const string MAX_ROW_COUNT = "maxRowCount";
        public const string DISPLAY_ROW_COUNT = "displayRowCount";
        public const string ROW_COUNT = "rowCount";

        public const string SHOW_ROW_INDEX = "showRowIndex";

        public const string SHOW_ROW_SWAP_BUTTON = "showRowSwapButton";
        public const string SHOW_ROW_INSERT_DELETE_BUTTON = "showRowInsertDeleteButton";
        public const string EXPANDABLE = "expandable";

        public const string TOP_LEFT_HEADER_CELL_LABEL = "topLeftHeaderCellLabel";

        public const string SHOW_ROW_INFORMATION = "showRowInformation";

        /// <summary>
        /// "isKeyColumn" is a different string from IS_KEY_CONTROL's "isKeyControl", so column and
        /// control elements use different names for the key flag.
        /// </summary>
        public const string IS_KEY_COLUMN = "isKeyColumn";

        public const string AUTO_SIZE = "autoSize";

        public const string CHECK_BOXES = "checkBoxes";
        public const string COLUMN_CLICK_SORT = "columnClickSort";

        public const string AUTO_SCROLL_CHECK_BOX = "autoScrollCheckBox";

        /// <summary>
        /// "hidden" is a separate attribute from "visible"; both names exist side by side.
        /// </summary>
        public const string HIDDEN = "hidden";

        public const string COLUMN = "column";
        public const string ROW = "row";

        public const string SELECTED = "selected";
        public const string CHECKED = "checked";

        public const string EVALUATE_COLUMN = "evaluateColumn";

        #region Address
        public const string ROW_ORIENTATION = "rowOrientation";

        public const string IP_ADDRESS = "ipAddress"; // Reused
        public const string SUBNET_MASK = "subnetMask"; // Reused
        public const string ALL_0_VALID = "all0Valid"; // Reused
        public const string ALL_255_VALID = "all255Valid"; // Reused

        public const string DESCRIPTION = "description";
        public const string ADDRESS_TYPE = "addressType";
        public const string OUTPUT_IP_ADDRESS = "outputIpAddress";
        public const string ADDRESS = "address"; // Reused
        public const string ADDRESS_OCTET = "addressOctet"; // Reused
        public const string ADDRESS_OCTET1 = "addressOctet1"; // Reused
        public const string ADDRESS_OCTET2 = "addressOctet2"; // Reused
        public const string ADDRESS_OCTET3 = "addressOctet3"; // Reused
        public const string ADDRESS_OCTET4 = "addressOctet4"; // Reused
        /// <summary>
        /// Composite format string: string.Format(ADDRESS_SECTION_FORMAT, 3) yields
        /// "addressSection3", the same text as ADDRESS_SECTION3, so a name built from an index and
        /// the fixed constant match; the fixed constants stop at 8.
        /// </summary>
        public const string ADDRESS_SECTION_FORMAT = "addressSection{0}";
        public const string ADDRESS_SECTION1 = "addressSection1";
        public const string ADDRESS_SECTION2 = "addressSection2";
        public const string ADDRESS_SECTION3 = "addressSection3";
        public const string ADDRESS_SECTION4 = "addressSection4";
        public const string ADDRESS_SECTION5 = "addressSection5";
        public const string ADDRESS_SECTION6 = "addressSection6";
        public const string ADDRESS_SECTION7 = "addressSection7";
        public const string ADDRESS_SECTION8 = "addressSection8";
        /// <summary>
        /// Octets 5 and 6 continue the addressOctet numbering from 1 to 4 above. Unlike the
        /// sections, the octets have no format string, so each index has its own constant.
        /// </summary>
        public const string ADDRESS_OCTET5 = "addressOctet5";
        public const string ADDRESS_OCTET6 = "addressOctet6";

        /// <summary>
        /// "all00Valid" and "allFFValid" differ from "all0Valid" and "all255Valid" above by only a
        /// character or two, so a slip in choosing the constant reads a different attribute without
        /// any error.
        /// </summary>
        public const string ALL_00_VALID = "all00Valid";
        public const string ALL_FF_VALID = "allFFValid";
        #endregion

        #region Date
        public const string MIN_DATE = "minDate";
        public const string MAX_DATE = "maxDate";

        public const string SHOW_DAY = "showDay";

        public const string YEAR = "year";
        public const string UPPER_YEAR = "upperYear";
        /// <summary>
        /// "upperYear" and "lowerYear" are separate from "year", so a year value and its limits sit
        /// in different attributes.
        /// </summary>
        public const string LOWER_YEAR = "lowerYear";

        public const string MONTH = "month";

        public const string DAY = "day";

        public const string DAY_OF_THE_WEEK = "dayOfTheWeek";

        /// <summary>
        /// The VALUE_ and NOW_ names use the same suffixes (YMDW, YMD, YM), so each value name has
        /// a now counterpart with matching letters; NOW_DATE_TIME has no value twin.
        /// </summary>
        public const string VALUE_YMDW = "valueYMDW";
        public const string VALUE_YMD = "valueYMD";
        public const string VALUE_YM = "valueYM";

        public const string NOW_YMDW = "nowYMDW";
        public const string NOW_YMD = "nowYMD";
        public const string NOW_YM = "nowYM";

        public const string NOW_DATE_TIME = "nowDateTime";
        #endregion

        #region Time
        public const string SHOW_SECOND = "showSecond";

        public const string HOUR = "hour";

        public const string MINUTE = "minute";

        public const string SECOND = "second";

        /// <summary>
        /// This follows the same pairing as the date group, with valueHMS and valueHM matching
        /// nowHMS and nowHM.
        /// </summary>
        public const string VALUE_HMS = "valueHMS";
        public const string VALUE_HM = "valueHM";

        public const string NOW_HMS = "nowHMS";
        public const string NOW_HM = "nowHM";
        #endregion

        #region DateTimeSpan
        /// <summary>
        /// "fromDateTime" and "toDateTime" are distinct from the plain FROM and TO names declared
        /// further down.
        /// </summary>
        public const string FROM_DATE_TIME = "fromDateTime";
        public const string TO_DATE_TIME = "toDateTime";
        #endregion

        #region Int
        public const string DECIMAL_PLACES = "decimalPlaces";
        #endregion

        public const string STRING_ID = "stringId";

        public const string COLOR = "color";
        public const string BACK_COLOR = "backColor";
        public const string FORE_COLOR = "foreColor";

        #region Options
        public const string SHOW_OPTION_DESCRIPTION = "showOptionDescription";
        public const string BOX_WIDTH_FACTOR = "boxWidthFactor";
        public const string BOX_HEIGHT_FACTOR = "boxHeightFactor";
        public const string OPTIONS = "options";
        #endregion

        #region Fields
        public const string VALID_INTERNAL_RT = "validInternalRt";
        public const string SIZE = "size";
        public const string BIT_START_POS = "bitStartPos";
        public const string REPEAT = "repeat";
        #endregion

        #region System Data & Individual Data
        // PBX Setting
        public const string SUB_TYPE = "subType";
        public const string SUPER_MC_MG = "superMcMg";
        public const string FID = "fid";
        public const string IMAT_ISSUE = "imatIssue";
        public const string HOTEL_MOTEL = "hotelMotel";
        public const string MIN_DIG = "minDig";
        public const string MAX_DIG = "maxDig";
        /// <summary>
        /// Composite format string: string.Format(DIG_N_ENABLED, 4) gives "dig4Enabled". Used
        /// without formatting, it would look up a name that literally contains "{0}".
        /// </summary>
        public const string DIG_N_ENABLED = "dig{0}Enabled";
        public const string SR_MGC = "srMgc";
        public const string PBUS_OVER_IP = "pbusOverIp";

        // Account Info
        public const string OFFICE_NAME = "officeName";
        public const string ACCOUNT_NAME = "accountName";

        // Platform Info
        public const string PLATFORM = "platform";
        public const string PLATFORM_SUB_TYPE = "platformSubType";

        // NCN Info
        public const string NCN_SRV = "ncnSrv";
        public const string RELEASE_TYPE = "releaseType";
        public const string GEORAPHIC_REDUNDANCY = "geographicRedundancy";
        public const string MGC_KIND = "mgcKind";
        public const string OPERATING_MODE = "operatingMode";
        public const string SELF_MGC_NUMBER = "selfMgcNumber";
        #endregion

        public const string FROM = "from";
        /// <summary>
        /// "headerFrom" is its own attribute and is not a variant of "from" that a lookup of FROM
        /// would find.
        /// </summary>
        public const string HEADER_FROM = "headerFrom";
        public const string TO = "to";
        public const string LIST = "list";

        public const string MILLISECOND = "millisecond";

        public const string START = "start";
        public const string END = "end";
        public const string TIME_SPAN = "timeSpan";

        #region Grid
        /// <summary>
        /// Regular and short label texts come in pairs, and the top-left header cell repeats the
        /// pair under longer names. TOP_LEFT_HEADER_CELL_LABEL, earlier in the file, is a separate
        /// attribute from both.
        /// </summary>
        public const string REGULAR_NAME_LABEL_TEXT = "regularNameLabelText";
        public const string SHORT_NAME_LABEL_TEXT = "shortNameLabelText";

        public const string TOP_LEFT_HEADER_CELL_REGULAR_NAME_LABEL_TEXT = "topLeftHeaderCellRegularNameLabelText";
        public const string TOP_LEFT_HEADER_CELL_SHORT_NAME_LABEL_TEXT = "topLeftHeaderCellShortNameLabelText";
        #endregion

        public const string PARENT = "parent";

        public const string FILE_NAME = "fileName";

        public const string TRANSPARENT_COLOR = "transparentColor";

        /// <summary>
        /// This is the third evaluate-prefixed name, after evaluateName and evaluateColumn. Each is
        /// a distinct attribute and is not built from FILE_NAME, NAME or COLUMN.
        /// </summary>
        public const string EVALUATE_FILE_NAME = "evaluateFileName";

        public const string FILE_LOCATION = "fileLocation";

        public const string FILE_TYPE = "fileType";

        public const string OUTPUT_FILE_PATH_VARIABLE_NODE = "outputFilePathVariableNode";

        public const string COUNT = "count";
        /// <summary>
        /// "altCount" stands beside "count" as a separate attribute; "altColumns" below uses the
        /// same alt prefix.
        /// </summary>
        public const string ALT_COUNT = "altCount";

        public const string TARGET = "target";

        public const string CHANGE_STATUS_BY_VALUE_CHANGED = "changeStatusByValueChanged";

        public const string WRAP = "wrap";

        public const string EFFECTIVE = "effective";

        public const string ACTION = "action";

        public const string RESULT = "result";

        public const string COLUMN_COUNT = "columnCount";

        /// <summary>
        /// The Option suffix makes these attributes distinct from FORE_COLOR and BACK_COLOR, so
        /// both kinds can appear on one element.
        /// </summary>
        public const string FORE_COLOR_OPTION = "foreColorOption";
        public const string BACK_COLOR_OPTION = "backColorOption";

        public const string ABORTABLE = "abortable";
        public const string PAUSABLE = "pausable";

        #region Debug
        /// <summary>
        /// A dot is a legal character in an XML name, so "debug.breakEnabled" is one plain
        /// attribute rather than a namespace-qualified one, which would need a colon.
        /// </summary>
        public const string DEBUG_BREAK_ENABLED = "debug.breakEnabled";
        public const string DEBUG_BREAK_CONDITION = "debug.breakCondition";
        public const string DEBUG_EVALUATE_VALUE_TWICE = "debug.evaluateValueTwice";
        #endregion

        #region
        public const string PAGE_VIEW_TYPE = "pageViewType";
        public const string PAGE_ORIENTATION = "pageOrientation";
        public const string PAGE_COLUMN_DEFAULT_MAX_WIDTH = "pageColumnDefaultMaxWidth";
        public const string COLUMN_MAX_WIDTH = "columnMaxWidth";
        public const string HIDE_EMPTY_ROW = "hideEmptyRow";

        public const string ALT_COLUMNS = "altColumns";
        #endregion

        public const string TAG = "tag";

        /// <summary>
        /// This is paired with the non-key variant below, a split that by name parallels the
        /// KeyControl and NonKeyControl members of ControlType.
        /// </summary>
        public const string VALIDATE_KEY_CONTROLS = "validateKeyControls";
        public const string VALIDATE_NON_KEY_CONTROLS = "validateNonKeyControls";

        public const string IMPROVE_GRID_HANDLING_IN_BATCH_MODE = "improveGridHandlingInBatchMode";

        public const string FILTER = "filter";

        public const string HORIZONTAL_ALIGNMENT = "horizontalAlignment";
        public const string VERTICAL_ALIGNMENT = "verticalAlignment";

        public const string VALIDATE_DIGIT_NUMBER_MATCHED = "validateDigitNumberMatched";

        public const string CLEAR_BUTTON = "clearButton";

        public const string BOLD = "bold";
        public const string UNDERLINE = "underline";

        public const string NEW_LINE_COUNT = "newLineCount";

        public const string BEGIN_RECORD = "beginRecord";

        public const string SAVE_BUTTON = "saveButton";

        public const string ALLOW_SAVE_FILE_AS_RTF = "allowSaveFileAsRtf";

        public const string RECORD_NAVIGATOR = "recordNavigator";

        public const string TEXT_LENGTH = "textLength";

        public const string RECORD_COUNT = "recordCount";
        /// <summary>
        /// "recordIndex" and "recordCount" are separate attributes, as are the item count, item
        /// index and the two progress names that follow.
        /// </summary>
        public const string RECORD_INDEX = "recordIndex";

        public const string ITEM_COUNT = "itemCount";
        public const string PROCESSING_ITEM_INDEX = "processingItemIndex";
        public const string PROGRESS = "progress";
        public const string PROCESSING_ITEM_PROGRESS = "processingItemProgress";

        public const string OUTPUT_MESSAGE_VARIABLE_NODE = "outputMessageVariableNode";

        public const string FROM_TYPE = "fromType";
        public const string OUTPUT_TYPE = "outputType";

        public const string OUTPUT_VARIABLE_NODE = "outputVaribleNode";

        public const string BLOCK_LENGTH = "blockLength";

        public const string OPERATOR = "operator";

        public const string INDIVIDUAL_FILE_NAME_SUFFIX = "individualFileNameSuffix";

        public const string AUTO_CONTROLS_DISABLED_IN_COMMON_BUTTON_PROCESS = "autoControlsDisabledInCommonButtonProcess";

        public const string CAN_SWITCH_THREAD = "canSwitchThread";

        public const string BLINK_MILLISECOND = "blinkMillisecond";

        public const string X = "x";
        public const string Y = "y";
        #endregion

        public const string ARGUMENT_ELEMENTS = "argumentElements";

        public const string RESULT_VARIABLE_ELEMENT = "resultVariableElement";

        public const string NOT_EXISTS_STRING = "notExistsString";
    }
}
