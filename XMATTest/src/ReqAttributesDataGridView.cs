/*
 * The request-side grid: the base binds signal.Request, and each clear refills header attributes
 * that are never typed in.
 */
using System;
using PbxCommunicator.SignalProcessor;

namespace XMAT_Test {
    class ReqAttributesDataGridView : SignalAttributesDataGridView {
        public ReqAttributesDataGridView(Action<SignalAttributesDataGridView.Status> statusReportAction, Action<System.Windows.Forms.DataGridViewCell> valueChangedReportAction)
            : base(false, statusReportAction, valueChangedReportAction) {
        }

        protected override void clearAttributes() {
            //UIで入力しないもの
            base.clearAttributes();
            // Runs after every clear, including the one in OnAttributeValueValidated, so these
            // keys exist before user rows are replayed. ProcessID becomes two uppercase hex digits
            // (10 gives "0A") and ObjectID at least four.
            signalAttributes["*FPC"] = signal.SendFPC.ToString();
            signalAttributes["*FUG"] = "00";
            signalAttributes["*FORMAT_ID"] = signal.FormatID.ToString();
            signalAttributes["*SIGNAL_TYPE"] = "00";
            signalAttributes["*PROCESS_ID"] = ((int)signal.ProcessID).ToString("X2");
            signalAttributes["*SEQUENCE_NO"] = "56797";
            signalAttributes["*OBJECT_ID"] = signal.ObjectID.ToString("X4");
        }
    }
}
