/*
 * A TextBox that filters typed, IME and pasted input before the base control sees it. WndProc
 * intercepts character and paste messages and runs them through isInputStringValid, which checks
 * either the ValidChars regex or, when none is set and IME is disabled, an ASCII-only rule. Pasted
 * text is cut to its first line and to the room left under MaxLength. Focus selects all the text.
 */
using System;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Linq;

namespace XMAT.CommandForms
{
    class XTextBox : TextBox
    {
        private const int WM_CHAR = 0x0102;
        private const int WM_PASTE = 0x0302;
        private const int WM_IME_CHAR = 0x0286;

        /// <summary>
        /// Gets or sets a string specifying the valid characters for this XTextbox.
        /// When an invalid character is inputted, it will be invalidated. 
        /// </summary>
        public string ValidChars
        {
            get
            {
                // Returns the full anchored pattern, not the raw set that was assigned, and
                // isInputStringValid matches against this pattern.
                return validCharsRegex == null ? string.Empty : validCharsRegex.ToString();
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    validCharsRegex = null;
                }
                else
                {
                    // The given characters become a bracket set, so "0-9A-F" yields ^[0-9A-F]+$
                    // and every character of the input must fall in that set.
                    validCharsRegex = new Regex(string.Format(@"^[{0}]+$", value));
                }
            }
        }

        private Regex validCharsRegex;
        private static AutoCompleteStringCollection autoCompleteStringCollection = new AutoCompleteStringCollection();

        public XTextBox()
        {
            this.ImeMode = ImeMode.Disable;
            this.Font = CommandForm.GetControlFont(this);
            this.BorderStyle = BorderStyle.FixedSingle;
            this.GotFocus += XTextBox_GotFocus;
        }
        
        void XTextBox_GotFocus(object sender, EventArgs e)
        {
            SelectAll();
        }

        protected override void WndProc(ref Message m)
        {
            switch(m.Msg)
            {
                case WM_CHAR:
                case WM_IME_CHAR:
                    KeyPressEventArgs keyArgs = new KeyPressEventArgs((char)m.WParam.ToInt32());
                    // Control characters such as backspace always pass, so editing keys keep
                    // working whatever ValidChars holds.
                    if (!char.IsControl(keyArgs.KeyChar) && !isInputStringValid(keyArgs.KeyChar.ToString()))
                    {
                        keyArgs.Handled = true;
                        // Returning before base.WndProc drops the character, so it never reaches
                        // the text.
                        return;
                    }
                    break;

                case WM_PASTE:
                    string pasteText = Clipboard.GetText();
                    if (!string.IsNullOrEmpty(pasteText))
                    {
                        // Only the text before the first CR or LF is kept, since the box takes one
                        // line.
                        pasteText = pasteText.Split(Environment.NewLine.ToCharArray()).First();
                        if (isInputStringValid(pasteText))
                        {
                            // The room is MaxLength minus the text that stays after the selection
                            // is replaced: with MaxLength 10, 8 characters of text and 2 selected,
                            // up to 4 pasted characters go in.
                            this.SelectedText = pasteText.Substring(0, Math.Min(MaxLength - this.Text.Length + this.SelectedText.Length, pasteText.Length));
                        }
                    }
                    // Paste never reaches base.WndProc, so empty or invalid clipboard text inserts
                    // nothing.
                    return;
            }

            base.WndProc(ref m);
        }

        private bool isInputStringValid(string inputString)
        {
            if (ValidChars.Length == 0)
            {
                // With no ValidChars and IME off, any character above 127 rejects the whole input.
                if (this.ImeMode == ImeMode.Disable)
                {
                    for (int i = 0; i < inputString.Length; i++)
                    {
                        if (inputString[i] > 127)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            else
            {
                // IgnoreCase under upper casing lets a typed lowercase letter pass a set written
                // in capitals.
                return Regex.IsMatch(inputString, ValidChars, CharacterCasing == CharacterCasing.Upper ? RegexOptions.IgnoreCase : RegexOptions.None);
            }
        }
    }
}
