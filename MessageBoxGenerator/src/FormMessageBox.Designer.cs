using MessageBoxGenerator.Properties;

namespace MessageBoxGenerator {
    partial class FormMessageBox {

        private System.ComponentModel.IContainer components = null;
        protected System.Windows.Forms.Label MessageText;
        protected System.Windows.Forms.PictureBox MessageIcon;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel panelIconAndMessage;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelButtons;
        protected System.Windows.Forms.Panel PanelCustomControl;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMessageBox));
            MessageText = new System.Windows.Forms.Label();
            MessageIcon = new System.Windows.Forms.PictureBox();
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            panelIconAndMessage = new System.Windows.Forms.Panel();
            PanelCustomControl = new System.Windows.Forms.Panel();
            flowLayoutPanelButtons = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(MessageIcon)).BeginInit();
            tableLayoutPanel1.SuspendLayout();
            panelIconAndMessage.SuspendLayout();
            SuspendLayout();

            resources.ApplyResources(MessageText, "MessageText");
            MessageText.Name = "MessageText";
            MessageText.UseMnemonic = false;

            resources.ApplyResources(MessageIcon, "MessageIcon");
            MessageIcon.Name = "MessageIcon";
            MessageIcon.TabStop = false;

            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(panelIconAndMessage, 0, 0);
            tableLayoutPanel1.Controls.Add(PanelCustomControl, 0, 1);
            tableLayoutPanel1.Controls.Add(flowLayoutPanelButtons, 0, 2);
            tableLayoutPanel1.Name = "tableLayoutPanel1";

            resources.ApplyResources(panelIconAndMessage, "panelIconAndMessage");
            panelIconAndMessage.BackColor = System.Drawing.SystemColors.Control;
            panelIconAndMessage.Controls.Add(MessageIcon);
            panelIconAndMessage.Controls.Add(MessageText);
            panelIconAndMessage.Name = "panelIconAndMessage";

            resources.ApplyResources(PanelCustomControl, "PanelCustomControl");
            PanelCustomControl.Name = "PanelCustomControl";

            resources.ApplyResources(flowLayoutPanelButtons, "flowLayoutPanelButtons");
            flowLayoutPanelButtons.Name = "flowLayoutPanelButtons";
            flowLayoutPanelButtons.WrapContents = false;

            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ControlBox = false;
            Controls.Add(tableLayoutPanel1);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormMessageBox";
            ShowIcon = false;
            ShowInTaskbar = false;
            SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            ((System.ComponentModel.ISupportInitialize)(MessageIcon)).EndInit();
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            panelIconAndMessage.ResumeLayout(false);
            panelIconAndMessage.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
    }
}
