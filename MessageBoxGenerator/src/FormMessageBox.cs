/*
 * Shows a custom message box: Show fills messageButtons from the requested button set, wires each
 * button's Click to set the form's DialogResult, and adds it to the button row through SetButton.
 * It then picks a system icon, sets the title and message, and runs LocateControls, SetFocus and
 * SetStartPosition in that order before ShowMessageDialog displays the form. SetFocus depends on
 * the list being filled first, and the label's X position depends on the icon size being set
 * first. The virtual members let a subclass change the layout, the placement and how the dialog is
 * shown.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MessageBoxGenerator.Properties;

namespace MessageBoxGenerator {
    public partial class FormMessageBox : Form {

        /// <summary>
        /// This is the gap from the form's top-left edge to the icon, and the label's top offset
        /// when the label is taller than the icon.
        /// </summary>
        protected const int FormMargin = 12;
        protected const int ControlDistance = 12;
        /// <summary>
        /// The list is cleared at the start of each Show call. Its order is the order used to look
        /// up MessageBoxDefaultButton.Button1 to Button3.
        /// </summary>
        protected List<Button> messageButtons = new List<Button>();

        /// <summary>
        /// SetStartPosition reads Owner.WindowState, so a null owner makes Show throw a
        /// NullReferenceException.
        /// </summary>
        public FormMessageBox(Form owner) {
            InitializeComponent();
            Owner = owner;
        }

        public virtual DialogResult Show(string message, string title,
            MessageBoxButtons buttons, MessageBoxIcon messageBoxIcon, MessageBoxDefaultButton defaultButton) {

            // Generating a button (== MessageBoxButtons)
            messageButtons.Clear();
            // The order of the Add calls decides which button is first, second or third for
            // default focus.
            switch (buttons) {
                case MessageBoxButtons.AbortRetryIgnore:
                    messageButtons.Add(createButton(Resources.BUTTON_TEXT_ABORT, DialogResult.Abort));
                    messageButtons.Add(createButton(Resources.BUTTON_TEXT_RETRY, DialogResult.Retry));
                    messageButtons.Add(createButton(Resources.BUTTON_TEXT_IGNORE, DialogResult.Ignore));
                    break;
                case MessageBoxButtons.OK:
                    messageButtons.Add(createButton(Resources.BUTTON_TEXT_OK, DialogResult.OK));
                    break;
                case MessageBoxButtons.OKCancel:
                    messageButtons.Add(createButton(Resources.BUTTON_TEXT_OK, DialogResult.OK));
                    messageButtons.Add(createButton(Resources.BUTTON_TEXT_CANCEL, DialogResult.Cancel));
                    // The last button (Cancel) becomes the form's CancelButton, so Escape closes
                    // the dialog with DialogResult.Cancel. The OK, YesNo and AbortRetryIgnore sets
                    // set no CancelButton here.
                    CancelButton = messageButtons[messageButtons.Count - 1];
                    break;
                case MessageBoxButtons.RetryCancel:
                    messageButtons.Add(createButton(Resources.BUTTON_TEXT_RETRY, DialogResult.Retry));
                    messageButtons.Add(createButton(Resources.BUTTON_TEXT_CANCEL, DialogResult.Cancel));
                    CancelButton = messageButtons[messageButtons.Count - 1];
                    break;
                case MessageBoxButtons.YesNo:
                    messageButtons.Add(createButton(Resources.BUTTON_TEXT_YES, DialogResult.Yes));
                    messageButtons.Add(createButton(Resources.BUTTON_TEXT_NO, DialogResult.No));
                    break;
                case MessageBoxButtons.YesNoCancel:
                    messageButtons.Add(createButton(Resources.BUTTON_TEXT_YES, DialogResult.Yes));
                    messageButtons.Add(createButton(Resources.BUTTON_TEXT_NO, DialogResult.No));
                    messageButtons.Add(createButton(Resources.BUTTON_TEXT_CANCEL, DialogResult.Cancel));
                    CancelButton = messageButtons[messageButtons.Count - 1];
                    break;
            }
            // The generated button is bound to the form.
            foreach (Button b in messageButtons) {
                // The handler copies the button's DialogResult onto the form, which ends the modal
                // ShowDialog call.
                b.Click += new EventHandler(button_Click);
                SetButton(b);
            }

            // It generates the icon (== MessageBoxIcon)
            System.Drawing.Icon si = null;
            switch (messageBoxIcon) {
                case MessageBoxIcon.Hand:
                    si = System.Drawing.SystemIcons.Error;
                    break;
                case MessageBoxIcon.Question:
                    si = System.Drawing.SystemIcons.Question;
                    break;
                case MessageBoxIcon.Exclamation:
                    si = System.Drawing.SystemIcons.Exclamation;
                    break;
                case MessageBoxIcon.Asterisk:
                    si = System.Drawing.SystemIcons.Asterisk;
                    break;
                case MessageBoxIcon.None:
                    break;
            }
            // With no icon, the picture box is set to 0×0 so that LocateControls puts it at the
            // origin. The label then starts at 0 + 0 + 12 = 12.
            if (si != null) {
                MessageIcon.Image = si.ToBitmap();
                MessageIcon.Size = si.Size;
            } else {
                MessageIcon.Size = new System.Drawing.Size(0, 0);
            }

            // Configure messages, text
            Text = title;
            MessageText.Text = message;
            LocateControls();
            SetFocus(defaultButton);
            SetStartPosition();

            // Returns the DialogResult of the button that closed the dialog.
            return ShowMessageDialog();
        }


        // It generates the button and set the property
        private Button createButton(string text, DialogResult dialogResult) {
            return new Button() { Text = text, DialogResult = dialogResult };
        }

        protected void button_Click(object sender, EventArgs e) {
            DialogResult = (sender as Button).DialogResult;
        }

        protected Button SetButton(Button button) {
            // It adds buttons to FlowLayoutPanel, adjusts the button size according to text of botton
            // Adjust by adding the full width of the kana character one by one
            System.Text.Encoding enc = System.Text.Encoding.GetEncoding("shift_jis");
            // The width is six pixels per shift_jis byte, so a full-width character counts twice.
            // For example, "OK" is 2 bytes, giving 12, which the next line raises to the 75-pixel
            // minimum; a 20-byte text gives 120.
            button.Width = enc.GetByteCount(button.Text) * 6;
            button.Width = (button.Width < 75) ? 75 : button.Width;
            flowLayoutPanelButtons.Controls.Add(button);

            return button;
        }


        protected virtual void LocateControls() {
            if (MessageIcon.Size.Width == 0 || MessageIcon.Size.Height == 0) {
                MessageIcon.Location = new System.Drawing.Point(0, 0);
            } else {
                MessageIcon.Location = new System.Drawing.Point(FormMargin, FormMargin);
            }

            // Mono does not wrap an AutoSize label at its MaximumSize, so the wrapped size is set here
            // (NoPrefix, as the label shows '&' as it is).
            MessageText.AutoSize = false;
            // The width is bounded by MaximumSize.Width and the height is left open (0), so the
            // measured height grows with the number of wrapped lines.
            MessageText.Size = TextRenderer.MeasureText(MessageText.Text, MessageText.Font,
                new System.Drawing.Size(MessageText.MaximumSize.Width, 0),
                TextFormatFlags.WordBreak | TextFormatFlags.NoPrefix);
            int ly = FormMargin;
            // A shorter label is centred against the icon. For a 32-pixel icon and 16-pixel text,
            // ly = (32 − 16) / 2 + 12 = 20.
            if (MessageIcon.Height > MessageText.Height) {
                ly = (MessageIcon.Height - MessageText.Height) / 2 + FormMargin;
            }
            MessageText.Location = new System.Drawing.Point(CalcLabelLocationX(), ly);
        }

        /// <summary>
        /// For a 32-pixel icon at X = 12, the label starts at 12 + 32 + 12 = 56.
        /// </summary>
        protected int CalcLabelLocationX() {
            return MessageIcon.Location.X + MessageIcon.Width + ControlDistance;
        }

        protected virtual void SetStartPosition() {
            // A minimized owner has no useful on-screen area to centre on, so the dialog centres
            // on the screen instead.
            if (Owner.WindowState == FormWindowState.Minimized) {
                StartPosition = FormStartPosition.CenterScreen;
            } else {
                StartPosition = FormStartPosition.CenterParent;
            }
        }

        protected void SetFocus(MessageBoxDefaultButton defaultButton) {
            // Buttons should be focused
            messageButtons[getFocusButtonIndex(defaultButton)].Select();
        }
        /// <summary>
        /// Button1 to Button3 map to indexes 0 to 2. Any index past the end of the list falls back
        /// to 0; for example, Button3 with OKCancel gives index 0, the OK button.
        /// </summary>
        private int getFocusButtonIndex(MessageBoxDefaultButton defaultButton) {
            int focusIndex = 0;
            switch (defaultButton) {
                case MessageBoxDefaultButton.Button1:
                    focusIndex = 0;
                    break;
                case MessageBoxDefaultButton.Button2:
                    focusIndex = 1;
                    break;
                case MessageBoxDefaultButton.Button3:
                    focusIndex = 2;
                    break;
            }
            if (messageButtons.Count <= focusIndex) {
                focusIndex = 0;
            }
            return focusIndex;
        }

        /// <summary>
        /// ShowDialog runs modally and returns the DialogResult that the clicked button set. A
        /// subclass can override this to show the form some other way.
        /// </summary>
        protected virtual DialogResult ShowMessageDialog() {
            return ShowDialog();
        }
    }
}
