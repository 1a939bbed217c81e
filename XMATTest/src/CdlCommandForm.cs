using System;
using System.Windows.Forms;
using PbxCommunicator;
using PbxCommunicator.SignalProcessor;

namespace XMAT_Test
{
    /// <summary>
    /// Sends one CDL signal by hand: the request is filled attribute by attribute in the upper
    /// grid (Enter on a value appends the next required attribute), Send is enabled once the
    /// request is complete, and the reply is shown in the lower grid.
    /// </summary>
    public partial class CdlCommandForm : Form
    {
        private readonly PBXConnection pbxConnection;
        private readonly Signal signal;
        private readonly ReqAttributesDataGridView reqAttributesDataGridView;
        private readonly SignalAttributesDataGridView rspAttributesDataGridView;

        public CdlCommandForm(PBXConnection pbxConnection, string signalName, byte fid, ProcessIDs pid)
        {
            InitializeComponent();
            this.Text = string.Format("{0} {1} (FID {2})", signalName, pid, fid);
            this.Name = this.Text;

            this.pbxConnection = pbxConnection;
            // The signal goes to the connected node; the CDL table adopted is the one of the
            // chosen FID or the nearest lower one.
            this.signal = new Signal(signalName, pid, pbxConnection.ConnectedPBX.Fpc, fid);

            this.reqAttributesDataGridView = new ReqAttributesDataGridView(this.reportRequestStatus, this.reportRequestValueChanged);
            this.reqAttributesDataGridView.Dock = DockStyle.Fill;
            this.splitContainer.Panel1.Controls.Add(this.reqAttributesDataGridView);
            this.reqAttributesDataGridView.BringToFront();

            // The reply is only shown, so its grid is read-only and reports no status.
            this.rspAttributesDataGridView = new SignalAttributesDataGridView(true, (status) => { }, (cell) => { });
            this.rspAttributesDataGridView.Dock = DockStyle.Fill;
            this.rspAttributesDataGridView.ReadOnly = true;
            this.splitContainer.Panel2.Controls.Add(this.rspAttributesDataGridView);
            this.rspAttributesDataGridView.BringToFront();

            this.reqAttributesDataGridView.Initialize(this.signal);
            this.reqAttributesDataGridView.AppendNextAttribute();
            this.ActiveControl = this.reqAttributesDataGridView;
        }

        private void reportRequestStatus(SignalAttributesDataGridView.Status status)
        {
            this.requestStatusLabel.Text = status.ToString();
            this.sendButton.Enabled = (status == SignalAttributesDataGridView.Status.Complete);
        }

        private void reportRequestValueChanged(DataGridViewCell cell)
        {
            // A changed value counts only after Enter confirms it.
            this.reportRequestStatus(SignalAttributesDataGridView.Status.Incomplete);
        }

        private void sendButton_Click(object sender, EventArgs e)
        {
            this.rspAttributesDataGridView.Initialize(this.signal);
            SendResultType sendResult = this.pbxConnection.SendSignal(this.signal);
            this.responseStatusLabel.Text = string.Format("{0} : STS {1:X2}, ERRN {2:X4} {3}", sendResult, this.signal.Sts, this.signal.Errn, this.signal.ErrorMessage);
            if (Signal.IsResponseReceived(sendResult))
            {
                this.rspAttributesDataGridView.AppendSignalAttributes(this.signal.Response.IndexedAttributeRecordList);
            }
        }
    }
}
