/*
 * Processor for maintenance command forms. Loading the UI XML takes the init, background and exit
 * process elements and the auto-disable flag from the root's "maintenance" child. Building the
 * values XML adds a "controls" node filled from every maintenance/controls element. Process
 * handling adds setControlsVisible, forces button clicks and rejects setFormStatus. When thread
 * sync is needed, a process run off the UI thread holds the mutex for its whole run. A sleep that
 * may switch threads drops the mutex while it waits and takes it back afterwards.
 */
using System;
using System.IO;
using System.Threading;
using System.Xml;
using PbxCommunicator;
using PbxCommunicator.SignalProcessor;
using XMAT.CommandForms;
using XMAT.Properties;

namespace XMAT.CommandProcessors
{
    internal class MaintenanceCommandFormProcessor : CommandFormProcessor
    {
        /// <summary>
        /// Taken in DoProcess and released or retaken in DoSleepProcess on the same non-UI thread,
        /// so every release matches an earlier wait.
        /// </summary>
        private readonly Mutex mutex = new Mutex();
        /// <summary>
        /// Set by LoadUIXmlDocument, so that must run before DoProcess. While false, no process
        /// takes the mutex.
        /// </summary>
        private bool needThreadSync;

        private MaintenanceCommandForm MaintenanceCommandForm
        {
            get { return CommandForm as MaintenanceCommandForm; }
        }

        #region Property
        public bool AutoControlsDisabledInCommonButtonProcess { get; protected set; }
        #endregion

        public MaintenanceCommandFormProcessor(PBXConnection pbxConnection, DirectoryInfo directoryInfo, string name, string description, byte adoptiveFormatId, string lang, bool isShortName, CDLProcessor cdlProcessor)
            : base (pbxConnection, directoryInfo, name, description, adoptiveFormatId, lang, isShortName, cdlProcessor)
        {
        }

        #region UI.xml Processor
        public override bool LoadUIXmlDocument(out string errorCaption, out string errorText)
        {
            if (!base.LoadUIXmlDocument(out errorCaption, out errorText))
            {
                return false;
            }

            // Assumes the root has a "maintenance" child. Without one, the next line throws
            // NullReferenceException.
            var maintenanceElement = (XmlElement)UiXml.DocumentElement.SelectSingleNode("maintenance");
            UiInitProcessElement = maintenanceElement.SelectSingleNode("initProcess") as XmlElement;
            UiBackgroundProcessElement = maintenanceElement.SelectSingleNode("backgroundProcess") as XmlElement;
            UiExitProcessElement = maintenanceElement.SelectSingleNode("exitProcess") as XmlElement;
            // True unless the attribute is exactly "false". A missing attribute gives an empty
            // string and so true.
            AutoControlsDisabledInCommonButtonProcess = maintenanceElement.GetAttribute("autoControlsDisabledInCommonButtonProcess") != "false";
            // For example, "false" with no backgroundProcess element still turns sync on, as does
            // a backgroundProcess element with the flag true.
            needThreadSync = !AutoControlsDisabledInCommonButtonProcess || UiBackgroundProcessElement != null;
            return true;
        }
        #endregion

        #region Values.xml Processor
        public override void CreateValuesXmlDocument(SysData sysData)
        {
            base.CreateValuesXmlDocument(sysData);

            var valuesRootNode = ValuesXml.DocumentElement;
            ValuesControlsNode = valuesRootNode.AppendChild(ValuesXml.CreateElement("controls"));

            // Each matching controls element adds its value nodes under the same single values
            // "controls" node.
            var controlsNodeList = UiXml.DocumentElement.SelectNodes(string.Format("{0}/{1}", "maintenance", "controls"));
            foreach (XmlNode controlsNode in controlsNodeList)
            {
                AddValueNodes(controlsNode.ChildNodes, ValuesControlsNode);
            }
        }
        #endregion

        #region Process
        public override ProcessResult DoProcess(XmlNodeList processNodeList, XmlNode currentNode)
        {
            // Switching only applies when the call comes from a thread other than the form's UI
            // thread.
            bool doThreadSwitching = needThreadSync && MaintenanceCommandForm.InvokeRequired;
            if (doThreadSwitching)
            {
                // Blocks until a process on another thread finishes or enters a switchable sleep.
                mutex.WaitOne();
                CommandForm.UpdateIsBackgroundProcessDoing();
                if (! AutoControlsDisabledInCommonButtonProcess)
                {
                    // Control changes must run on the UI thread, so the call is marshalled through
                    // InvokeToOperateControl.
                    InvokeToOperateControl(() =>
                        MaintenanceCommandForm.SetControlsEnabledInCommonButtonProcess(true, null));
                }
            }

            ProcessResult result = null;
            try
            {
                result = base.DoProcess(processNodeList, currentNode);
            }
            finally
            {
                // Releasing in finally keeps an exception from the base processing from leaving
                // the mutex held.
                if (doThreadSwitching)
                {
                    mutex.ReleaseMutex();
                }
            }
            return result;
        }

        protected override ProcessResult DoRecursiveProcess(XmlElement processElement, XmlNode currentNode)
        {
            var name = processElement.Name;
            // Only setControlsVisible is handled here; every other element goes to the base
            // processor, including its result.
            switch(name)
            {
                case "setControlsVisible":
                    DoSetControlsVisibleProcess(processElement, currentNode);
                    break;
                default:
                    return base.DoRecursiveProcess(processElement, currentNode);
            }

            // A successful setControlsVisible returns a default ProcessResult.
            return new ProcessResult();
        }

        private void DoSetControlsVisibleProcess(XmlElement processElement, XmlNode currentNode)
        {
            var targetNames = EvaluateXPathAsString(currentNode, processElement.GetAttribute("select"));
            var visible = EvaluateXPathAsBool(currentNode, processElement.GetAttribute("visible"));
            // The select XPath gives the target names as one string. A false return from the form
            // is reported as an invalid select attribute.
            if (! MaintenanceCommandForm.SetControlsVisible(targetNames, visible))
            {
                throw new ProcessException(processElement, string.Format(Resources.Process_InvalidAttributeValue, "select"));
            }
        }

        protected override void DoSetFormStatusProcess(XmlElement processElement, XmlNode currentNode)
        {
            // setFormStatus is always rejected in maintenance forms.
            throw new ProcessException(processElement, Resources.Process_UnsupportedElement);
        }

        protected override void DoPerformButtonClickProcess(XmlElement processElement, XmlNode currentNode)
        {
            var targetControl = EvaluateXPathAsIControl(currentNode, processElement.GetAttribute("select"));
            if (targetControl == null)
            {
                throw new ProcessException(processElement, string.Format(Resources.Process_AttributeTargetNotFound, "select"));
            }

            // Only two control types can be clicked. An XButton gets a forced click and a common
            // button gets its main button clicked; any other control throws.
            if (targetControl is XButton)
            {
                ((XButton)targetControl).ForcedPerformClick();
            }
            else if (targetControl is MaintenanceCommonButtonControl)
            {
                ((MaintenanceCommonButtonControl)targetControl).PerformMainButtonClick();
            }
            else
            {
                throw new ProcessException(processElement, Resources.Process_SelectedNodeDoesNotSupported);
            }
        }
        
        protected override ProcessResult DoSleepProcess(XmlElement processElement, XmlNode currentNode, Func<bool> abortConsiderFunc = null)
        {
            // All three conditions must hold. If canSwitchThread evaluates false, the mutex stays
            // held for the whole sleep.
            bool doThreadSwitching = needThreadSync &&
                EvaluateXPathAsBool(currentNode, processElement.GetAttribute("canSwitchThread")) &&
                MaintenanceCommandForm.InvokeRequired;
            if (doThreadSwitching)
            {
                // Lets a process on another thread run during this sleep.
                mutex.ReleaseMutex();
                // If the form is already closing, the mutex is taken back and CANCELLED returned
                // without sleeping. This keeps the release in DoProcess's finally balanced.
                if (CommandForm.IsClosing)
                {
                    mutex.WaitOne();
                    CommandForm.UpdateIsBackgroundProcessDoing();
                    return new ProcessResult(ProcessResultType.CANCELLED, string.Empty);
                }
            }

            try
            {
                // The abort check reports closing only while switching. A sleep that keeps the
                // mutex is never cut short by this function.
                return base.DoSleepProcess(processElement, currentNode, () => doThreadSwitching && CommandForm.IsClosing);
            }
            finally
            {
                if (doThreadSwitching)
                {
                    // Retaken before returning so the ReleaseMutex in DoProcess has a matching
                    // wait, including when the sleep throws.
                    mutex.WaitOne();
                    CommandForm.UpdateIsBackgroundProcessDoing();
                }
            }
        }
        #endregion
    }
}
