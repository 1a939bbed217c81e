/*
 * Shows an image file as a panel's unscaled background, optionally with one color made transparent
 * and blinking on and off. A nested controller loads and caches bitmaps by file path and
 * transparent color. For each path it also keeps a blank bitmap of the same size for the off
 * phase, and it drives a 50 ms timer that picks each registered panel's phase from the clock.
 * Initialize attaches the panel to a controller and applies fileName, transparentColor and
 * blinkMillisecond from the control element through SetAttribute. When the form is disposed, the
 * controller stops the timer and disposes the cached images.
 */
using XMAT.CommandProcessors;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace XMAT.CommandForms
{
    class ImagePanelControl : XContainerPanel, IControl
    {
        /// <summary>
        /// Maps a form to a controller. Initialize reads it, and each controller's dispose handler
        /// removes its form's entry.
        /// </summary>
        private static Dictionary<CommandForm, BackgroundImageController> backgroundImageControllerDictionary = new Dictionary<CommandForm, BackgroundImageController>();

        /// <summary>
        /// Owns the images and the timer for the panels added to it, and reads the panels' private
        /// blink, path and color fields directly.
        /// </summary>
        private class BackgroundImageController
        {
            private readonly string basePath;
            private readonly Timer blinkingTimer;
            private readonly List<ImagePanelControl> imagePanelControlList = new List<ImagePanelControl>();
            /// <summary>
            /// Cache of loaded images. The outer key is the image path relative to basePath and the
            /// inner key is the transparentColor attribute string, so one path with two colors
            /// keeps two bitmaps.
            /// </summary>
            private readonly Dictionary<string, Dictionary<string, Image>> BlinkOnImageDictionary = new Dictionary<string, Dictionary<string, Image>>();
            /// <summary>
            /// One blank bitmap per path, sized like the image first loaded for it, shown during
            /// the off phase.
            /// </summary>
            private readonly Dictionary<string, Image> blinkOffImageDictionary = new Dictionary<string, Image>();

            public BackgroundImageController(CommandForm commandForm)
            {
                // Image paths are resolved against the directory of the form's command processor.
                this.basePath = commandForm.CommandFormProcessor.DirectoryInfo.FullName;

                this.blinkingTimer = new Timer
                {
                    Interval = 50
                };
                this.blinkingTimer.Tick += (sender, e) =>
                {
                    // The time is counted from DateTime's zero point, so panels with the same
                    // period switch at the same moments. The first half of each period shows the
                    // on image: with blinkingMilliseconds 500 the period is 1000, a remainder of
                    // 300 is below 500 and shows on, and 700 shows off.
                    double sinceMilliSecond = new TimeSpan(DateTime.Now.Ticks).TotalMilliseconds;
                    foreach (ImagePanelControl imagePanelControl in this.imagePanelControlList)
                    {
                        // Panels that don't blink or have no loaded file are skipped.
                        if (imagePanelControl.blinkingMilliseconds > 0u && imagePanelControl.filePath != null)
                        {
                            if (sinceMilliSecond % (imagePanelControl.blinkingMilliseconds * 2u) < imagePanelControl.blinkingMilliseconds)
                            {
                                this.ShowBlinkOnImage(imagePanelControl);
                            }
                            else
                            {
                                // filePath is set only after LoadFileImage has succeeded, and that
                                // call has already added the off bitmap for the path.
                                imagePanelControl.BackgroundImage = this.blinkOffImageDictionary[imagePanelControl.filePath];
                            }
                        }
                    }
                };

                // Ties cleanup to the form's lifetime. The timer is stopped before images are
                // disposed, so no tick touches a disposed bitmap; panel backgrounds are cleared
                // and the form's dictionary entry is removed.
                commandForm.Disposed += (sender, e) =>
                {
                    this.blinkingTimer.Stop();
                    this.blinkingTimer.Dispose();

                    foreach (ImagePanelControl imagePanelControl in this.imagePanelControlList)
                    {
                        imagePanelControl.BackgroundImage?.Dispose();
                        imagePanelControl.BackgroundImage = null;
                    }

                    foreach (Dictionary<string, Image> dictionary in this.BlinkOnImageDictionary.Values)
                    {
                        foreach (Image image in dictionary.Values)
                        {
                            image.Dispose();
                        }
                    }

                    foreach (Image image in this.blinkOffImageDictionary.Values)
                    {
                        image.Dispose();
                    }

                    backgroundImageControllerDictionary.Remove(commandForm);
                };
            }

            public void AddImagePanelControl(ImagePanelControl imagePanelControl)
            {
                this.imagePanelControlList.Add(imagePanelControl);
            }

            /// <summary>
            /// Shows the cached image for the panel's current path and color, and does nothing
            /// unless both are set and that pair has been loaded.
            /// </summary>
            public void ShowBlinkOnImage(ImagePanelControl imagePanelControl)
            {
                if (imagePanelControl.filePath != null && imagePanelControl.transparentColor != null
                    && this.BlinkOnImageDictionary.TryGetValue(imagePanelControl.filePath, out var dictionary)
                    && dictionary.TryGetValue(imagePanelControl.transparentColor, out var image))
                {
                    imagePanelControl.BackgroundImage = image;
                }
            }

            /// <summary>
            /// The timer runs only while at least one registered panel has a nonzero period, so
            /// panels without blinking cause no ticks.
            /// </summary>
            public void SetTimerEnabled()
            {
                this.blinkingTimer.Enabled = this.imagePanelControlList.Any(imagePanelControl => imagePanelControl.blinkingMilliseconds != 0u);
            }

            /// <summary>
            /// Loads the bitmap on first use of a path and color pair and reuses it afterwards.
            /// Errors from the file load or the color parse pass to the caller, which turns them
            /// into a ValidateResult. The background is set to the on image even for a blinking
            /// panel; the next tick then picks the phase.
            /// </summary>
            public void LoadFileImage(ImagePanelControl imagePanelControl, string imageFilePath, string transparentColor)
            {
                if (!this.BlinkOnImageDictionary.TryGetValue(imageFilePath, out var dictionary))
                {
                    dictionary = new Dictionary<string, Image>();
                    this.BlinkOnImageDictionary.Add(imageFilePath, dictionary);
                }
                if (!dictionary.TryGetValue(transparentColor, out var image))
                {
                    // If this throws, the empty inner dictionary for the path stays in place and
                    // no off bitmap is made for it.
                    var bufferBitmap = new Bitmap(Path.Combine(this.basePath, imageFilePath));
                    bufferBitmap.MakeTransparent(ColorBoxEvaluator.GetColorFromAttributeValue(transparentColor));
                    image = bufferBitmap;

                    dictionary.Add(transparentColor, image);
                }
                if (!this.blinkOffImageDictionary.ContainsKey(imageFilePath))
                {
                    // Has the image's width and height, so GetPreferredSize gives the same size in
                    // both phases and the layout does not jump.
                    this.blinkOffImageDictionary.Add(imageFilePath, new Bitmap(image.Width, image.Height));
                }

                imagePanelControl.BackgroundImage = image;
            }
        }

        private readonly XmlElement controlElement;
        private readonly XmlElement valueElement;
        private readonly XHeaderLabel titleLabel;
        private readonly ControlType controlClass;

        private BackgroundImageController backgroundImageController;

        /// <summary>
        /// Half-period of the blink in milliseconds; 0 means a steady image.
        /// </summary>
        private uint blinkingMilliseconds;
        /// <summary>
        /// Set only once an image has loaded for it; the timer and ShowBlinkOnImage skip the panel
        /// while it is null.
        /// </summary>
        private string filePath;
        private string transparentColor;

        /// <summary>
        /// The background is drawn at the top-left without scaling. AutoSize is off, so
        /// GetPreferredSize decides the panel's size.
        /// </summary>
        public ImagePanelControl(XmlElement controlElement, XmlElement valueElement)
        {
            this.controlElement = controlElement;
            this.valueElement = valueElement;

            this.controlClass = CommandProcessor.IsKeyControl(controlElement) ? ControlType.KeyControl : ControlType.NonKeyControl;

            this.titleLabel = new XHeaderLabel();
            this.titleLabel.Location = new Point(this.Padding.Left + this.titleLabel.Margin.Left, this.Padding.Top + this.titleLabel.Margin.Top);

            this.BackgroundImageLayout = ImageLayout.None;
            this.AutoSize = false;
            this.Wrap = true;
        }

        public XmlElement ControlElement { get { return this.controlElement; } }

        public XmlElement ValueElement { get { return this.valueElement; } }

        public ControlType ControlClass { get { return this.controlClass; } }

        public string LabelText { get; set; }

        public bool IsFocused { get { return false; } }

        /// <summary>
        /// Must run once the panel is on its CommandForm, since the controller is looked up by that
        /// form. The attributes are applied in order: fileName loads with whatever transparentColor
        /// the value element already holds, transparentColor then reloads with the fileName just
        /// stored, and blinkMillisecond comes last so the timer sees a loaded image.
        /// </summary>
        public void Initialize()
        {
            if (!backgroundImageControllerDictionary.TryGetValue(this.CommandForm, out this.backgroundImageController))
            {
                this.backgroundImageController = new BackgroundImageController(this.CommandForm);
            }
            this.backgroundImageController.AddImagePanelControl(this);

            foreach (string name in new List<string> { "fileName", "transparentColor", "blinkMillisecond" })
            {
                this.SetAttribute(name, this.controlElement.GetAttribute(name));
            }
        }

        public void SetErrorMessage(XmlElement valueElement, string message)
        {
        }

        public void FocusControlObject(XmlElement valueElement)
        {
            this.Focus();
        }

        public void AppendOpLogText(ref List<string> opLogList, string nestString)
        {
        }

        public string GetAttribute(string name)
        {
            return this.ValueElement.GetAttribute(name);
        }

        /// <summary>
        /// The panel has no input of its own; it only passes the enabled state to child controls
        /// registered under this value element's path. Children marked enabled="false" stay
        /// disabled, and BasicControl errors are cleared when disabling.
        /// </summary>
        public void SetEnabled(bool value)
        {
            string prefix = XmlUtil.GetNodeFullPath(this.valueElement) + "/";
            var commandForm = (CommandForm)this.FindForm();
            foreach (XmlNode childValueNode in this.valueElement.ChildNodes)
            {
                if (commandForm.ControlDictionary.TryGetValue(prefix + childValueNode.Name, out var control))
                {
                    var childEnabled = control.ValueElement.GetAttribute("enabled") != "false";
                    control.SetEnabled(childEnabled && value);
                    if (!value && control is BasicControls.BasicControl basicControl)
                    {
                        basicControl.ClearErrorMessage();
                    }
                }
            }
        }

        /// <summary>
        /// Each case checks and applies the new value first and returns an error without storing
        /// it. The string is written to the value element only on success, and later calls rely on
        /// that, such as transparentColor reading fileName.
        /// </summary>
        public virtual ValidateResult SetAttribute(string name, string value)
        {
            switch (name)
            {
                case "visible":
                    var visible = false;
                    if (!bool.TryParse(value, out visible))
                    {
                        return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
                    }
                    this.Visible = visible;
                    break;
                case "enabled":
                    var enabled = false;
                    if (!bool.TryParse(value, out enabled))
                    {
                        return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
                    }
                    this.SetEnabled(enabled);
                    break;
                case "fileName":
                    try
                    {
                        // filePath changes only after the load succeeds, so a failed load keeps
                        // the previous path.
                        this.backgroundImageController.LoadFileImage(this, value, this.valueElement.GetAttribute("transparentColor"));
                        this.filePath = value;
                    }
                    catch (Exception e)
                    {
                        return new ValidateResult(e.Message);
                    }
                    break;
                case "transparentColor":
                    try
                    {
                        this.backgroundImageController.LoadFileImage(this, this.valueElement.GetAttribute("fileName"), value);
                        this.transparentColor = value;
                    }
                    catch (Exception e)
                    {
                        return new ValidateResult(e.Message);
                    }
                    break;
                case "blinkMillisecond":
                    // A negative or non-numeric value fails. On success the timer is re-evaluated
                    // across all panels on the controller.
                    if (!uint.TryParse(value, out this.blinkingMilliseconds))
                    {
                        return new ValidateResult(Properties.Resources.Process_InvalidMillisecond);
                    }
                    this.backgroundImageController.SetTimerEnabled();
                    // Puts the on image back, so a panel that stops blinking during its off phase
                    // does not stay blank.
                    if (this.blinkingMilliseconds == 0)
                    {
                        this.backgroundImageController.ShowBlinkOnImage(this);
                    }
                    break;
                default:
                    return new ValidateResult(Properties.Resources.NoSpecifiedAttribute);
            }

            this.ValueElement.SetAttribute(name, value);

            return new ValidateResult();
        }

        public bool IsVisibleToAncestorContainer
        {
            get
            {
                if (!this.Visible)
                {
                    return false;
                }

                for (Control control = this.Parent; control != null; control = control.Parent)
                {
                    if (control.Parent == null)
                    {
                        break;
                    }

                    if (!control.Parent.Visible)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// With an image set, the panel is exactly the image's size, whatever its children or the
        /// proposed size.
        /// </summary>
        protected override Size GetPreferredSize(Size proposedSize, Dictionary<Control, Rectangle> assumedControlRectangleDictionary)
        {
            if (this.BackgroundImage != null)
            {
                return this.BackgroundImage.Size;
            }

            return base.GetPreferredSize(proposedSize, assumedControlRectangleDictionary);
        }

        /// <summary>
        /// Children keep their current Location instead of being flowed. Each gets its preferred
        /// size for the width left to its right, with 0 passed as the height. Example: a proposed
        /// width of 400, a child at X 20 with right margin 3, and panel right padding 5 give a
        /// width of 372.
        /// </summary>
        protected override Dictionary<Control, Rectangle> GetAssumedControlRectangleDictionary(Size proposedSize, Dictionary<Control, int> controlPreferredHeightSpecifiedDictionary)
        {
            var assumedControlRectangleDictionary = new Dictionary<Control, Rectangle>();
            foreach (var control in this.ChildControlList)
            {
                assumedControlRectangleDictionary.Add(control, new Rectangle(control.Location, control.GetPreferredSize(new Size(proposedSize.Width - control.Location.X - control.Margin.Right - this.Padding.Right, 0))));
            }
            return assumedControlRectangleDictionary;
        }
    }
}
