/*
 * Runs a listup command in batch mode by handing UI, resource and values XML work to a wrapped
 * ListupCommandFormProcessor, which writes into its own temporary directory. The wrapped
 * processor's XML nodes and evaluator dictionary are shared with the base batch processor, so both
 * read and write the same values document. ListupAll builds every combination of key-control
 * values and calls ProcessRecord with RecordAction.Execute once per combination.
 * ProcessCommonButton, which handles Execute, clears old output, runs the optional preprocess and
 * the listup process, saves and sorts the records, and exports a .pld report. Record counts from
 * finished combinations build up in displayRecordCountOffset, so the progress callback shows a
 * running total.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using PbxCommunicator;
using Util;
using System.ComponentModel;
using System.IO;
using XMAT.CommandForms;
using PbxCommunicator.SignalProcessor;

namespace XMAT.CommandProcessors
{
    public class BatchListupCommandProcessor : BatchCommandProcessor
    {
        /// <summary>
        /// This is the wrapped processor that owns the XML documents, record counts and output
        /// directory. Most overrides here forward to it or copy its state.
        /// </summary>
        private readonly ListupCommandFormProcessor listupCommandFormProcessor;
        /// <summary>
        /// Holds the regular records already found by earlier combinations in ListupAll. It is
        /// added to each RecordCountChanged value, so with 40 records in the first combination and
        /// 7 so far in the second, the callback receives 47.
        /// </summary>
        private int displayRecordCountOffset;

        public BatchListupCommandProcessor(PBXConnection pbxConnection, PBXInformation targetPbxInformation, DirectoryInfo directoryInfo, string name, string description, byte adoptiveFormatId, string lang, bool isShortName, CDLProcessor cdlProcessor, bool isOnline, Action<int> showRecordCountAction = null)
            : base(pbxConnection, targetPbxInformation, directoryInfo, name, description, adoptiveFormatId, lang, isShortName, cdlProcessor, isOnline)
        {
            // The random temp name is used as the path of a new directory for the wrapped
            // processor's output, and the finalizer deletes it.
            var tempFileName = FileHandler.GetRandomTempFileName("");
            listupCommandFormProcessor = new ListupCommandFormProcessor(LoginedPbxConnection, DirectoryInfo, Name, Description, AdoptiveFormatId, Lang, IsShortName, CDLProcessor, Directory.CreateDirectory(tempFileName));
            UiXml = this.listupCommandFormProcessor.UiXml;
            ResourceXml = this.listupCommandFormProcessor.ResourceXml;
            // Without a callback, changes in the record count are not reported anywhere.
            if (showRecordCountAction != null)
            {
                listupCommandFormProcessor.RecordCountChanged += recordCount =>
                    {
                        showRecordCountAction(displayRecordCountOffset + recordCount);
                    };
            }
        }

        /// <summary>
        /// Copies the connection and settings of an existing form processor, uses the connected PBX
        /// as the target and always runs online. It still creates its own new temp output directory
        /// through the other constructor.
        /// </summary>
        public BatchListupCommandProcessor(ListupCommandFormProcessor listupCommandFormProcessor, Action<int> showRecordCountAction)
            : this(listupCommandFormProcessor.LoginedPbxConnection, listupCommandFormProcessor.LoginedPbxConnection.ConnectedPbxInformation, listupCommandFormProcessor.DirectoryInfo, listupCommandFormProcessor.Name, listupCommandFormProcessor.Description, listupCommandFormProcessor.AdoptiveFormatId, listupCommandFormProcessor.Lang, listupCommandFormProcessor.IsShortName, listupCommandFormProcessor.CDLProcessor, true, showRecordCountAction)
        {
        }

        /// <summary>
        /// Removes the temp output directory recursively. Any error is swallowed, because an
        /// exception that escapes a finalizer would end the process.
        /// </summary>
        ~BatchListupCommandProcessor()
        {
            try
            {
                listupCommandFormProcessor.OutputDirectoryInfo.Delete(true);
            }
            catch { }
        }

        public override bool LoadAndCreateXmlDocuments(SysData sysData, out string errorCaption, out string errorText)
        {
            var result = base.LoadAndCreateXmlDocuments(sysData, out errorCaption, out errorText);
            // UiInitProcessElement is copied from the wrapped processor after the base load, and
            // this happens whether or not loading succeeded.
            this.UiInitProcessElement = this.listupCommandFormProcessor.UiInitProcessElement;
            return result;
        }

        /// <summary>
        /// UI and resource loading both go to the wrapped processor, so it keeps the loaded
        /// documents.
        /// </summary>
        public override bool LoadUIXmlDocument(out string errorCaption, out string errorText)
        {
            return this.listupCommandFormProcessor.LoadUIXmlDocument(out errorCaption, out errorText);
        }

        public override bool LoadResourceXmlDocument(out string errorCaption, out string errorText)
        {
            return this.listupCommandFormProcessor.LoadResourceXmlDocument(out errorCaption, out errorText);
        }

        /// <summary>
        /// The wrapped processor builds the values XML. Its document, nodes and evaluator
        /// dictionary are then assigned here, so base-class processing works on the same objects.
        /// </summary>
        public override void CreateValuesXmlDocument(SysData sysData)
        {
            this.listupCommandFormProcessor.CreateValuesXmlDocument(sysData);
            ValuesXml = this.listupCommandFormProcessor.ValuesXml;
            ValuesVariablesNode = listupCommandFormProcessor.ValuesVariablesNode;
            ValuesEvaluatorsNode = listupCommandFormProcessor.ValuesEvaluatorsNode;
            ValuesControlsNode = listupCommandFormProcessor.ValuesControlsNode;
            ValuesSignalsNode = listupCommandFormProcessor.ValuesSignalsNode;
            EvaluatorDictionary = listupCommandFormProcessor.EvaluatorDictionary;
            // bool.ToString gives "True" or "False", so the value is lowercased before it is
            // stored on the root element.
            ValuesXml.DocumentElement.SetAttribute("online", IsOnline.ToString().ToLower());
        }

        protected override void CreateControlEvaluators()
        {
            // Evaluators are created only for controls under listup/keyControls in the UI XML.
            this.CreateControlEvaluators(listupCommandFormProcessor.UiXml.DocumentElement.SelectSingleNode(string.Format("{0}/{1}", "listup", "keyControls")), ValuesControlsNode);
        }

        protected override void CreateControlsValueElement()
        {
            var controlsElement = listupCommandFormProcessor.UiXml.DocumentElement.SelectSingleNode(string.Format("{0}/{1}", "listup", "keyControls"));
            // If keyControls is absent, no value nodes are added, but any existing descendants of
            // ValuesControlsNode are still marked below.
            if (controlsElement != null)
            {
                AddValueNodes(controlsElement.ChildNodes, ValuesControlsNode);
            }
            // Every descendant value element, at any depth, is marked as a key control.
            foreach (XmlElement valueElement in ValuesControlsNode.SelectNodes(".//*"))
            {
                valueElement.SetAttribute("isKeyControl", "true");
            }
        }

        public override bool HasCommonButtonElement(RecordAction recordAction)
        {
            // Only Execute has a common-button handler, and only when the UI XML defines
            // listup/listupProcess.
            return recordAction == RecordAction.Execute && UiXml.DocumentElement.SelectSingleNode(string.Format("{0}/{1}", "listup", "listupProcess")) != null;
        }

        protected override ProcessResult ProcessCommonButton(RecordAction recordAction, string additionalFilePath, Action pauseIfNeededAction, Func<bool> isAbortNeededFunc)
        {
            // Counters and start time are reset so that each run, including each combination in
            // ListupAll, counts from zero.
            listupCommandFormProcessor.RegularRecordCount = 0;
            listupCommandFormProcessor.AltRecordCount = 0;
            listupCommandFormProcessor.StartDateTime = DateTime.Now;
            var result = new ProcessResult();
            try
            {
                // Files from the previous run are deleted so the output directory holds only this
                // run's files.
                foreach (var outputFileInfo in listupCommandFormProcessor.OutputDirectoryInfo.EnumerateFiles())
                {
                    outputFileInfo.Delete();
                }
                var preprocessElement = listupCommandFormProcessor.UiXml.DocumentElement.SelectSingleNode(string.Format("{0}/{1}", "listup", "listupPreprocess")) as XmlElement;
                if (preprocessElement != null)
                {
                    result = DoProcess(preprocessElement.ChildNodes);
                }
                // A preprocess that ends in anything other than normal end or cancel skips the
                // listup, and its result is returned as it is. A cancelled preprocess still lets
                // the listup run.
                if (result.Type == ProcessResultType.NORMAL_END || result.Type == ProcessResultType.CANCELLED)
                {
                    listupCommandFormProcessor.CreateListupDataXmlDocument(true);
                    listupCommandFormProcessor.CreateRecordTemplateElement();
                    // DoListupProcess gets a callback that runs every child of
                    // listup/listupProcess through DoProcess.
                    result = listupCommandFormProcessor.DoListupProcess(() => DoProcess(UiXml.DocumentElement.SelectNodes(string.Format("{0}/{1}/*", "listup", "listupProcess"))));
                    if (LatestShownMessageIcon == MessageIcons.none)
                    {
                        LatestShownMessageIcon = MessageIcons.information;
                    }
                    // With 12 regular records and an existing message "Done", the message becomes
                    // "Done(12 " plus the Listup_Records text plus ")". With no existing message,
                    // it becomes just the count and the text.
                    string appendMessageText = string.Format("{0} {1}", listupCommandFormProcessor.RegularRecordCount, Properties.Resources.Listup_Records);
                    LatestShownMessage = (LatestShownMessage.Length == 0) ? appendMessageText : string.Format("{0}({1})", LatestShownMessage, appendMessageText);
                    // An error, or zero regular records, ends the run here: nothing is saved and
                    // no report file is written.
                    if (!(result.Type == ProcessResultType.NORMAL_END || result.Type == ProcessResultType.CANCELLED) || listupCommandFormProcessor.RegularRecordCount <= 0)
                    {
                        return result;
                    }
                    // A cancelled run is still saved, marked with the cancel-end status.
                    listupCommandFormProcessor.SaveListupXmlDocument(result.IsNormalEnd ? Properties.Resources.DataStatusNormalEnd : Properties.Resources.DataStatusCancelEnd);
                    listupCommandFormProcessor.SortIfNeeded();
                    listupCommandFormProcessor.CreateRecordsPositionFile();

                    // 帳票出力
                    var listupReportFiles = listupCommandFormProcessor.ListupReportFiles;
                    var listupDataXmlDocument = new XmlDocument();
                    listupDataXmlDocument.Load(listupReportFiles.ListupDataXmlFileInfo.FullName);
                    using (var recordReader = listupReportFiles.CreateRecordReader(true))
                    {
                        // The report is written to a temp file and then moved to
                        // additionalFilePath plus ".pld". File.Move throws an IOException if that
                        // target already exists, and the catch below turns it into a result.
                        var listupReportFileTempName = FileHandler.GetRandomTempFileName("");
                        // The two callbacks always report "not aborted" and do nothing, so the
                        // export always runs to the end.
                        new ListupReportForm.PackageReportExporter(listupDataXmlDocument, recordReader, ListupReportForm.CreateRecordsDataGridViewColumnList(listupDataXmlDocument, false), listupReportFiles).WriteReportFile(listupReportFileTempName, () => false, () => { });
                        File.Move(listupReportFileTempName, additionalFilePath + ".pld");
                    }
                }
            }
            catch (IOException ex)
            {
                // Only an IOException becomes an EXCEPTION result; other exceptions propagate to
                // the caller.
                result = new ProcessResult(ProcessResultType.EXCEPTION, string.Format("{0} : {1}", ex.GetType().Name, ex.Message));
            }
            return result;
        }

        protected override ProcessResult DoRecursiveProcess(XmlElement processElement, XmlNode currentNode)
        {
            // The pause check and the abort check run before every process element, so a long
            // listup can be paused or stopped between steps.
            if (PauseIfNeededAction != null)
            {
                PauseIfNeededAction();
            }
            // A request to abort takes effect only when the wrapped processor's AutoCancel is set.
            if (IsAbortNeededFunc != null && IsAbortNeededFunc() && this.listupCommandFormProcessor.AutoCancel)
            {
                return new ProcessResult(ProcessResultType.CANCELLED, string.Empty);
            }

            ProcessResult result;
            switch (processElement.Name)
            {
                case "appendListupRowValues":
                    result = this.listupCommandFormProcessor.DoAppendListupRowValuesProcess(processElement, currentNode, this);
                    break;
                case "setListupCellValue":
                    result = this.listupCommandFormProcessor.DoSetListupCellValueProcess(processElement, currentNode);
                    break;
                default:
                    result = base.DoRecursiveProcess(processElement, currentNode);
                    break;
            }
            return result;
        }

        /// <summary>
        /// These select-option handlers act directly on the evaluator returned by
        /// GetSelectEvaluator. The value is evaluated as an integer XPath and the label as a string
        /// XPath.
        /// </summary>
        protected override void DoShowSelectOptionProcess(XmlElement processElement, XmlNode currentNode)
        {
            GetSelectEvaluator(processElement, currentNode).SetOptionVisible(CommandProcessor.EvaluateXPathAsInt(currentNode, processElement.GetAttribute("value")), true);
        }
        protected override void DoHideSelectOptionProcess(XmlElement processElement, XmlNode currentNode)
        {
            GetSelectEvaluator(processElement, currentNode).SetOptionVisible(CommandProcessor.EvaluateXPathAsInt(currentNode, processElement.GetAttribute("value")), false);
        }
        protected override void DoSetSelectOptionProcess(XmlElement processElement, XmlNode currentNode)
        {
            GetSelectEvaluator(processElement, currentNode).SetOption(CommandProcessor.EvaluateXPathAsInt(currentNode, processElement.GetAttribute("value")), CommandProcessor.EvaluateXPathAsString(currentNode, processElement.GetAttribute("label")));
        }
        protected override void DoRemoveSelectOptionProcess(XmlElement processElement, XmlNode currentNode)
        {
            GetSelectEvaluator(processElement, currentNode).RemoveOption(CommandProcessor.EvaluateXPathAsInt(currentNode, processElement.GetAttribute("value")));
        }
        protected override void DoClearSelectOptionProcess(XmlElement processElement, XmlNode currentNode)
        {
            GetSelectEvaluator(processElement, currentNode).ClearOptions();
        }
        /// <summary>
        /// Importing select options does nothing in batch listup.
        /// </summary>
        protected override void DoImportSelectOptionProcess(XmlElement processElement, XmlNode currentNode)
        {
        }

        /// <summary>
        /// Runs only while SetControlValues is in progress (index 0 or more) and only for a target
        /// control that comes after the one now being processed. The validating process runs first,
        /// and the validated process runs only if the validating one ended normally. In every other
        /// case the default result is returned.
        /// </summary>
        protected override ProcessResult DoPerformValidateProcessProcess(XmlElement processElement, XmlNode currentNode)
        {
            var result = new ProcessResult();
            if (ProcessingValuesIndexInSetControlValues >= 0)
            {
                var targetValueElement = CommandProcessor.EvaluateXPathAsSingleElement(currentNode, processElement.GetAttribute("select"));
                if (ValueElementToIndexDictionary[targetValueElement] > ProcessingValuesIndexInSetControlValues)
                {
                    var evaluator = ValueElementToEvaluatorDictionary[targetValueElement];
                    if (evaluator.ValidatingProcessElement != null)
                    {
                        result = DoProcess(evaluator.ValidatingProcessElement.ChildNodes, currentNode);
                    }
                    if (evaluator.ValidatedProcessElement != null && result.IsNormalEnd)
                    {
                        result = DoProcess(evaluator.ValidatedProcessElement.ChildNodes, currentNode);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Uses the same gating as validation: only the onChange of a later control runs, and
        /// otherwise the default result is returned.
        /// </summary>
        protected override ProcessResult DoPerformOnChangeProcessProcess(XmlElement processElement, XmlNode currentNode)
        {
            if (ProcessingValuesIndexInSetControlValues >= 0)
            {
                var targetValueElement = CommandProcessor.EvaluateXPathAsSingleElement(currentNode, processElement.GetAttribute("select"));
                if (ValueElementToIndexDictionary[targetValueElement] > ProcessingValuesIndexInSetControlValues)
                {
                    var onChangeProcessElement = ValueElementToEvaluatorDictionary[targetValueElement].OnChangeProcessElement;
                    if (onChangeProcessElement != null)
                    {
                        return DoProcess(onChangeProcessElement.ChildNodes, currentNode);
                    }
                }
            }
            return new ProcessResult();
        }

        protected override ProcessResult PerformOnChangeProcessAfterSetNodeValue(Evaluator evaluator, bool isDataFileFieldsSetting)
        {
            evaluator.Status = ControlStatus.Changed;
            int valuesIndex;
            // onChange runs when the value comes from data file fields, when the control has no
            // index, or when it comes after the control being processed. Otherwise null is
            // returned, which means no process ran.
            if (isDataFileFieldsSetting || !ValueElementToIndexDictionary.TryGetValue(evaluator.ValueElement, out valuesIndex) || valuesIndex > ProcessingValuesIndexInSetControlValues)
            {
                if (evaluator.OnChangeProcessElement != null)
                {
                    return DoProcess(evaluator.OnChangeProcessElement.ChildNodes, evaluator.ValueElement);
                }
            }
            return null;
        }

        public BatchProcessResult ListupAll(DirectoryInfo outputDirectoryInfo, Action pauseIfNeededAction, Func<bool> isAbortNeededFunc, Action<string> showReportFormAction)
        {
            displayRecordCountOffset = 0;
            List<List<string>> keyControlValuePatterns;
            var evaluatorList = ValueElementToEvaluatorDictionary.Values.ToList();
            // If no evaluator is visible, one empty pattern is used, so the listup runs once with
            // no key values.
            if (evaluatorList.Any(evaluator => evaluator.IsValueElementVisibleToAncestorNode(true)))
            {
                try
                {
                    // Any exception raised while building combinations, including from setting
                    // values or running event processes, becomes an EXCEPTION result with an error
                    // icon.
                    keyControlValuePatterns = getKeyControlValuePatterns(evaluatorList, 0, new List<string>());
                }
                catch (Exception ex)
                {
                    return new BatchProcessResult(ProcessResultType.EXCEPTION, ex.Message, MessageIcons.error);
                }
            }
            else
            {
                keyControlValuePatterns = new List<List<string>>();
                keyControlValuePatterns.Add(new List<string>());
            }
            foreach (var keyControlValuePattern in keyControlValuePatterns)
            {
                // Each combination writes to its own numbered name "Name(n)" from
                // GetReportFileNameNombre, and ProcessCommonButton appends ".pld" to it.
                string outputFilePath = Path.Combine(outputDirectoryInfo.FullName, string.Format("{0}({1})", listupCommandFormProcessor.Name, ListupCommandFormProcessor.GetReportFileNameNombre(outputDirectoryInfo, listupCommandFormProcessor.Name)));
                var processRecordResult = ProcessRecord(RecordAction.Execute, true, keyControlValuePattern.ToArray(), outputFilePath, pauseIfNeededAction, isAbortNeededFunc);
                // A normal end or a cancel adds this run's count to the offset, and the report is
                // shown only when records were found. A cancel stops the remaining combinations,
                // and any other result is returned at once.
                if (processRecordResult.ProcessResultType == ProcessResultType.NORMAL_END || processRecordResult.ProcessResultType == ProcessResultType.CANCELLED)
                {
                    displayRecordCountOffset += listupCommandFormProcessor.RegularRecordCount;
                    if (showReportFormAction != null && listupCommandFormProcessor.RegularRecordCount > 0)
                    {
                        showReportFormAction(outputFilePath);
                    }
                    if (processRecordResult.ProcessResultType == ProcessResultType.CANCELLED)
                    {
                        return processRecordResult;
                    }
                    continue;
                }
                return processRecordResult;
            }
            // After all combinations have run, the last message and icon set by
            // ProcessCommonButton are returned.
            return new BatchProcessResult(ProcessResultType.NORMAL_END, LatestShownMessage, LatestShownMessageIcon);
        }

        /// <summary>
        /// Recursively builds the Cartesian product of values over evaluatorList, in list order.
        /// Two visible evaluators with values {0,1} and {A,B} give [0,A], [0,B], [1,A], [1,B], and
        /// an invisible evaluator adds only an empty string. Each value is set and its event
        /// processes are run before recursing, so later evaluators enumerate with it already in
        /// place.
        /// </summary>
        private List<List<string>> getKeyControlValuePatterns(List<Evaluator> evaluatorList, int evaluatorIndex, List<string> previousValueList)
        {
            var keyControlValuePatterns = new List<List<string>>();
            var evaluator = evaluatorList[evaluatorIndex];
            var valueList = new List<string>();
            bool isVisibleEvaluator = evaluator.IsValueElementVisibleToAncestorNode(true);
            if (isVisibleEvaluator)
            {
                valueList.AddRange(evaluator.GetValuesForListupAll());
            }
            else
            {
                valueList.Add(string.Empty);
            }
            foreach (var value in valueList)
            {
                if (isVisibleEvaluator)
                {
                    var setResult = evaluator.SetValue(value);
                    // A value that SetValue rejects is skipped, which drops every combination that
                    // would have contained it.
                    if (setResult.IsError)
                    {
                        continue;
                    }
                    evaluator.Status = ControlStatus.Validated;
                    foreach (var processElement in evaluator.EventProcessElementList)
                    {
                        // After the first event process that does not end normally, the remaining
                        // event processes are skipped, but the value stays in the pattern.
                        if (processElement != null && processElement.HasChildNodes && DoProcess(processElement.ChildNodes, evaluator.ValueElement).IsNotNormalEnd)
                        {
                            break;
                        }
                    }
                }
                // The list is copied so that sibling branches do not share one list.
                var currentValueList = new List<string>(previousValueList);
                currentValueList.Add(value);
                if (evaluatorIndex < evaluatorList.Count - 1)
                {
                    keyControlValuePatterns.AddRange(getKeyControlValuePatterns(evaluatorList, evaluatorIndex + 1, currentValueList));
                    continue;
                }
                keyControlValuePatterns.Add(currentValueList);
            }
            return keyControlValuePatterns;
        }
    }
}
