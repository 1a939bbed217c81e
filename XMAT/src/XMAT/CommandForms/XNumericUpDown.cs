/*
 * Numeric up-down with automatic sizing. On focus it highlights itself and selects all its text.
 * Return raises EnterKeyDown or, with no subscriber, sends a Tab. Minus keys are ignored when
 * Minimum is not negative, and decimal-point keys when DecimalPlaces is 0.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace XMAT.CommandForms
{
    public class XNumericUpDown : NumericUpDown
    {
        public event KeyEventHandler EnterKeyDown;

        public XNumericUpDown()
        {
            AutoSize = true;
            Font = CommandForm.GetControlFont(this);
            GotFocus += XNumericUpDown_GotFocus;
            LostFocus += XNumericUpDown_LostFocus;
        }

        private void XNumericUpDown_GotFocus(object sender, EventArgs e)
        {
            BackColor = XColors.ActiveControlBackColor;
            // Selecting all the text lets typing replace the whole value.
            Select(0, Text.Length);
        }

        private void XNumericUpDown_LostFocus(object sender, EventArgs e)
        {
            BackColor = SystemColors.Window;
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Return:
                // Shift+Return is handled the same way as Return.
                case Keys.Shift | Keys.Return:
                    if (EnterKeyDown == null)
                    {
                        // SendWait sends a Tab keystroke and waits for it to be processed, so
                        // focus moves to the next control.
                        SendKeys.SendWait("{TAB}");
                    }
                    else
                    {
                        EnterKeyDown(this, new KeyEventArgs(keyData));
                    }

                    // Returning true consumes Return so the base never handles it.
                    return true;
                case Keys.Subtract:
                case Keys.OemMinus:
                    // Consumes the minus key when negative values cannot be entered.
                    if (Minimum >= decimal.Zero)
                    {
                        return true;
                    }
                    break;
                case Keys.Decimal:
                case Keys.OemPeriod:
                    if (DecimalPlaces == 0)
                    {
                        return true;
                    }
                    break;
            }

            return base.ProcessDialogKey(keyData);
        }

        public int IntValue
        {
            get
            {
                // The explicit decimal-to-int cast truncates toward zero, so 2.7 gives 2, and a
                // value outside the int range throws OverflowException.
                return (int)Value;
            }
        }


        public void AdjustSize()
        {
            // Proposing a zero size makes the control take its natural preferred size.
            Size = GetPreferredSize(new Size(0, 0));
        }
    }
}
