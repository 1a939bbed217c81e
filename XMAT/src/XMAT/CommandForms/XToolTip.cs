/*
 * A tool tip that shows a validation error as its title and a description as its body, next to a
 * control. ShowToolTip normalises the error into a one-line title of at most 99 characters, moving
 * the extra lines and characters to the start of the description, and stores the result.
 * ShowLastToolTip redraws from that stored state, so callers can call it again after focus or
 * layout changes. HideToolTip keeps the state; ClearToolTip drops the control so later redraws
 * hide.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Text;

namespace XMAT.CommandForms
{
    public class XToolTip : ToolTip
    {
        private Control lastControl;
        private string lastDescription;
        private string lastErrorMessage;
        private Point? lastPoint;
        public bool IsShowDescriptionWithoutError = false;

        public XToolTip()
        {
            // The tip starts inactive and is only switched on by ShowLastToolTip when there is
            // something to show.
            Active = false;
        }

        public Control LastControl
        {
            get { return lastControl; }
        }

        /// <summary>
        /// Shows the tool tip with the given description, error message, and point.
        /// </summary>
        public void ShowToolTip(Control control, string description, string errorMessage, Point? point)
        {
            lastControl = control;
            lastErrorMessage = (errorMessage == null ? string.Empty : errorMessage.Trim());
            lastDescription = description;
            lastPoint = point;

            string[] messages = lastErrorMessage.Replace(Environment.NewLine, "\n").Split('\n');
            bool isMultiline = messages.Length > 1;

            // Extra error lines go before the description, followed by a blank line that separates
            // them from it.
            if (isMultiline)
            {
                lastErrorMessage = messages[0];
                StringBuilder newDescription = new StringBuilder();
    
                for (int i = 1; i < messages.Length; i++)
                {
                    newDescription.AppendLine(messages[i]);
                }

                newDescription.AppendLine();
                newDescription.Append(lastDescription);

                lastDescription = newDescription.ToString();
            }

            // A 120-character one-line error keeps 99 characters as the title; the other 21 start
            // the description, followed by a blank line and the old description.
            if (lastErrorMessage.Length > 99) //The title is cropped beyond 99 characters, so move the rest into the description.
            {
                StringBuilder description2 = new StringBuilder();
                description2.Append(lastErrorMessage.Substring(99));
                lastErrorMessage = lastErrorMessage.Remove(99);

                description2.AppendLine();
         
                // A multiline error already ended its lines with a blank line, so only one more
                // break is added here.
                if (!isMultiline)
                {
                    description2.AppendLine();
                }
                description2.Append(lastDescription);
                lastDescription = description2.ToString();
            }
            ShowLastToolTip();
        }

        public void ShowLastToolTip()
        {
            // The tip is shown only while the control's parent holds focus, so moving focus
            // elsewhere hides it on the next call.
            if ((lastControl == null) || lastControl.IsDisposed || !lastControl.Parent.ContainsFocus)
            {
                HideToolTip();
                return;
            }

            bool hasErrorMesssage = !string.IsNullOrEmpty(lastErrorMessage);
            // A description alone is shown only when IsShowDescriptionWithoutError is set; an
            // error always shows.
            if (hasErrorMesssage || (!string.IsNullOrEmpty(lastDescription) && IsShowDescriptionWithoutError))
            {
                Active = true;
            }
            else
            {
                HideToolTip();
                return;
            }

            ToolTipTitle = lastErrorMessage;
            ToolTipIcon = hasErrorMesssage ? ToolTipIcon.Warning : ToolTipIcon.Info;

            Point newPoint;
            // With no explicit point, the tip goes at the top-right corner for combo, radio and
            // date controls, below the control for text, check and spin controls, and at the
            // top-left for others.
            if (!lastPoint.HasValue)
            {
                if (lastControl is ComboBox || lastControl is RadioButton || lastControl is DateTimePicker)
                {
                    newPoint = new Point(lastControl.Size.Width, 0);
                }
                else if (lastControl is TextBox || lastControl is CheckBox || lastControl is NumericUpDown || lastControl is UpDownBase)
                {
                    newPoint = new Point(0, lastControl.Size.Height);
                }
                else
                {
                    newPoint = new Point(0, 0);
                }
            }
            else
            {
                newPoint = lastPoint.Value;
            }

            if (!string.IsNullOrEmpty(lastErrorMessage) && string.IsNullOrEmpty(lastDescription))
            {
                // Show is given a non-empty body even when there is only an error title.
                lastDescription = "\r";
            }
            
            Form lastForm = lastControl.FindForm();
            Rectangle tooltipScreenRectangle = lastControl.RectangleToScreen( lastControl.ClientRectangle);
            tooltipScreenRectangle.X += newPoint.X;
            tooltipScreenRectangle.Y += newPoint.Y;
            // The rectangle shrinks to the anchor point, so the check below asks whether that
            // point lies inside the form's client area on screen.
            tooltipScreenRectangle.Size = Size.Empty;

            bool isFormMinimized = lastForm.WindowState == FormWindowState.Minimized;
            bool doesContainLastToolTip = tooltipScreenRectangle.IntersectsWith(lastForm.RectangleToScreen(lastForm.ClientRectangle));
            // Scrolled-away or minimized controls get the tip hidden instead of drawn outside the
            // form.
            if (!isFormMinimized && doesContainLastToolTip) 
            {
                Show(lastDescription, lastControl, newPoint);
            }
            else
            {
                HideToolTip();
            }
        }

        /// <summary>
        /// Hides the active tool tip.
        /// Can reshow the tool tip by calling ShowLastToolTip().
        /// </summary>
        public void HideToolTip()
        {
            // RemoveAll clears the shown text, but the last* fields stay, so ShowLastToolTip can
            // show the same tip again.
            RemoveAll();
            Active = false;
        }

        /// <summary>
        /// Clears the reference to the last control and hides the tool tip.
        /// </summary>
        public void ClearToolTip()
        {
            lastControl = null;
            HideToolTip();
        }
    }
}
