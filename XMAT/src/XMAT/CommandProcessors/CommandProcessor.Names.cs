/*
 * Gives the partial, abstract CommandProcessor class short internal constants for names of
 * screen-definition elements and attributes, so code in this assembly can use one short identifier
 * per name. Each constant is a const, so its value is fixed when this assembly is compiled. A
 * change to a source name in ElementNames or AttributeNames reaches these aliases only after a
 * rebuild. Apart from two literals, each value is copied from one of those classes.
 */
namespace XMAT.CommandProcessors {

    /// <summary>
    /// The element and attribute names of the screen definitions under the names that
    /// BatchCommandProcessor uses; the values are those of ElementNames and AttributeNames.
    /// </summary>
    public abstract partial class CommandProcessor {
        /// <summary>
        /// Taken from the nested ProcessElement names, as are ClearRows, SetCellValue, SetRowValues
        /// and WhenFailed.
        /// </summary>
        internal const string AppendRowValues = ElementNames.ProcessElement.APPEND_ROW_VALUES;
        internal const string Assign = ElementNames.ASSIGN;
        /// <summary>
        /// Element and attribute names share one alphabetical list; the class on the right-hand
        /// side shows which kind each constant is.
        /// </summary>
        internal const string BatchDataRecordFormat = AttributeNames.BATCH_DATA_RECORD_FORMAT;
        internal const string BatchOfflineOmissible = AttributeNames.BATCH_OFFLINE_OMISSIBLE;
        internal const string Buttons = ElementNames.BUTTONS;
        internal const string Case = ElementNames.CASE;
        internal const string ClearRows = ElementNames.ProcessElement.CLEAR_ROWS;
        /// <summary>
        /// Column and Columns are separate element names differing by one letter, as are Row and
        /// Rows, so a wrong pick compiles without complaint.
        /// </summary>
        internal const string Column = ElementNames.COLUMN;
        internal const string Columns = ElementNames.COLUMNS;
        internal const string CommonButtons = ElementNames.COMMON_BUTTONS;
        internal const string Controls = ElementNames.CONTROLS;
        internal const string DelButton = ElementNames.DEL_BUTTON;
        internal const string Enabled = AttributeNames.ENABLED;
        internal const string End = ElementNames.END;
        internal const string EvaluateColumn = AttributeNames.EVALUATE_COLUMN;
        internal const string GetButton = ElementNames.GET_BUTTON;
        internal const string Grid = ElementNames.GRID;
        internal const string HorizontalGrid = ElementNames.HORIZONTAL_GRID;
        internal const string ImproveGridHandlingInBatchMode = AttributeNames.IMPROVE_GRID_HANDLING_IN_BATCH_MODE;
        internal const string Index = AttributeNames.INDEX;
        /// <summary>
        /// KeyColumns pairs with NonKeyColumns, and KeyControls with NonKeyControls; each of the
        /// four maps to its own element name.
        /// </summary>
        internal const string KeyColumns = ElementNames.KEY_COLUMNS;
        internal const string KeyControls = ElementNames.KEY_CONTROLS;
        internal const string MaxRowCount = AttributeNames.MAX_ROW_COUNT;
        internal const string Message = AttributeNames.MESSAGE;
        internal const string MinRowCount = AttributeNames.MIN_ROW_COUNT;
        internal const string NonKeyColumns = ElementNames.NON_KEY_COLUMNS;
        internal const string NonKeyControls = ElementNames.NON_KEY_CONTROLS;
        internal const string Omissible = AttributeNames.OMISSIBLE;
        internal const string Online = AttributeNames.ONLINE;
        internal const string OutputMessageVariableNode = AttributeNames.OUTPUT_MESSAGE_VARIABLE_NODE;
        internal const string OutputToOpLog = AttributeNames.OUTPUT_TO_OPLOG;
        internal const string PbxData = ElementNames.PBX_DATA;
        internal const string Range = ElementNames.RANGE;
        internal const string ReadPbxData = ElementNames.READ_PBX_DATA;
        internal const string RetractedGridRow = ElementNames.RETRACTED_GRID_ROW;
        internal const string Row = ElementNames.ROW;
        internal const string Rows = ElementNames.ROWS;
        internal const string Select = AttributeNames.SELECT;
        internal const string SetButton = ElementNames.SET_BUTTON;
        internal const string SetCellValue = ElementNames.ProcessElement.SET_CELL_VALUE;
        internal const string SetRowValues = ElementNames.ProcessElement.SET_ROW_VALUES;
        /// <summary>
        /// A literal, not a name from ElementNames or AttributeNames; being lowercase, it differs
        /// from bool.TrueString "True" under an ordinal comparison.
        /// </summary>
        internal const string TrueValue = "true";
        internal const string ValidateAllPages = AttributeNames.VALIDATE_ALL_PAGES;
        internal const string Value = ElementNames.VALUE;
        /// <summary>
        /// Also a literal, unlike RetractedGridRow; XML names are case-sensitive, so this
        /// camel-case spelling has to match the definitions exactly.
        /// </summary>
        internal const string VerticalGridRow = "verticalGridRow";
        internal const string Visible = AttributeNames.VISIBLE;
        internal const string WhenFailed = ElementNames.ProcessElement.WHEN_FAILED;
    }
}
