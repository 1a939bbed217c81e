/*
 * Builds menu commands that snap a form to halves or quarters of its screen's working area, laid
 * out like a numeric keypad, plus one command that toggles maximize. AddMenuItemForWindowPlacement
 * turns each label and image pair into a visible item that only shows shortcut text, and into
 * hidden items that carry the real Ctrl+Alt shortcuts. It then wires every item to the same click
 * logic. A click reads the digit at index 1 of the item's text, and placeForm maps that digit to a
 * rectangle.
 */
using System.Collections.Generic;
using System.Linq;

using System.Drawing;
using System.Windows.Forms;

namespace XMAT
{
    internal static class WindowPlacementHandler
    {
        /// <summary>
        /// Labels must be distinct, because the collection initializer calls Add and a duplicate
        /// key would make the type initializer throw. Each label's second character must be a
        /// digit, since both methods parse it to choose the shortcut and the placement.
        /// </summary>
        private static readonly Dictionary<string, Image> labelAndImageList = new Dictionary<string, Image>
        {
            {Properties.Resources.PlaceWindowLabel1, Properties.Resources.PlaceWindowImageBottomLeft},
            {Properties.Resources.PlaceWindowLabel2, Properties.Resources.PlaceWindowImageBottom},
            {Properties.Resources.PlaceWindowLabel3, Properties.Resources.PlaceWindowImageBottomRight},
            {Properties.Resources.PlaceWindowLabel4, Properties.Resources.PlaceWindowImageLeft},
            {Properties.Resources.PlaceWindowLabel5, Properties.Resources.AdjustWindowSizeImage},
            {Properties.Resources.PlaceWindowLabel6, Properties.Resources.PlaceWindowImageRight},
            {Properties.Resources.PlaceWindowLabel7, Properties.Resources.PlaceWindowImageTopLeft},
            {Properties.Resources.PlaceWindowLabel8, Properties.Resources.PlaceWindowImageTop},
            {Properties.Resources.PlaceWindowLabel9, Properties.Resources.PlaceWindowImageTopRight},
        };

        /// <summary>
        /// Only these four labels get an arrow-key shortcut on top of their numpad key; the other
        /// labels have only the numpad key.
        /// </summary>
        private static readonly Dictionary<string, Keys> additionalShortCutDictionary = new Dictionary<string, Keys>
        {
            {Properties.Resources.PlaceWindowLabel2, Keys.Down},
            {Properties.Resources.PlaceWindowLabel4, Keys.Left},
            {Properties.Resources.PlaceWindowLabel6, Keys.Right},
            {Properties.Resources.PlaceWindowLabel8, Keys.Up},
        };

        internal static void AddMenuItemForWindowPlacement(Form form, ToolStripMenuItem visibleParentMenuItem, System.ComponentModel.Component invisibleParentComponent)
        {
            // Visible items, which show shortcut text but set no ShortcutKeys.
            var menuItemList = new List<ToolStripMenuItem>();
            // Hidden items, which hold the actual ShortcutKeys bindings.
            var hiddenShortCutMenuItemList = new List<ToolStripMenuItem>();

            foreach (var values in labelAndImageList)
            {
                var key = values.Key;
                var image = values.Value;

                // Throws if the label is shorter than two characters or its second character is
                // not a digit. NumPad0 through NumPad9 are consecutive Keys values, so adding the
                // digit gives the matching key; for example, 3 gives NumPad3.
                var numpadNumber = int.Parse(key.Substring(1, 1));

                hiddenShortCutMenuItemList.Add
                (
                    new ToolStripMenuItem
                    {
                        Text = key,
                        Image = image,
                        Visible = false,
                        ShortcutKeys = Keys.Control | Keys.Alt | (Keys.NumPad0 + numpadNumber)
                    }
                );

                var shortCutDisplayString = string.Format("Ctrl+Alt+NumPad{0}", numpadNumber);

                Keys additionalShortCut;

                if (!additionalShortCutDictionary.TryGetValue(key, out additionalShortCut))
                {
                    menuItemList.Add
                    (
                        new ToolStripMenuItem
                        {
                            Text = key,
                            Image = image,
                            ShortcutKeyDisplayString = shortCutDisplayString
                        }
                    );
                }
                else
                {
                    // For a label mapped to Keys.Down with digit 2, the text becomes
                    // "Ctrl+Alt+Down, Ctrl+Alt+NumPad2", listing both bindings.
                    shortCutDisplayString = string.Format("Ctrl+Alt+{0}, {1}", additionalShortCut.ToString(), shortCutDisplayString);
                    // A second hidden item is needed because a menu item holds only one
                    // ShortcutKeys value.
                    hiddenShortCutMenuItemList.Add
                    (
                        new ToolStripMenuItem
                        {
                            Text = key,
                            Image = image,
                            Visible = false,
                            ShortcutKeys = Keys.Control | Keys.Alt | additionalShortCut
                        }
                    );

                    menuItemList.Add
                    (
                        new ToolStripMenuItem
                        {
                            Text = key,
                            Image = image,
                            ShortcutKeyDisplayString = shortCutDisplayString
                        }
                    );
                }
            }

            // The items are all separate new objects and are compared by reference, so every item
            // from both lists gets exactly one handler.
            foreach (var menuItem in menuItemList.Union(hiddenShortCutMenuItemList))
            {
                if (menuItem.Text == Properties.Resources.PlaceWindowLabel5)
                {
                    // A Maximized form returns to Normal. Any other state, including Minimized,
                    // becomes Maximized.
                    menuItem.Click += (sender, e) => form.WindowState = (form.WindowState == FormWindowState.Maximized) ? FormWindowState.Normal : FormWindowState.Maximized;
                }
                else
                {
                    // The handler reads the clicked item's own text, so a visible item and its
                    // hidden twins place the form the same way.
                    menuItem.Click += (sender, e) => placeForm(form, sender as ToolStripMenuItem);
                }
            }

            visibleParentMenuItem.DropDownItems.AddRange(menuItemList.ToArray());

            // Any component that is not a ToolStripMenuItem is cast to ContextMenuStrip, which
            // throws InvalidCastException for any other type.
            if (invisibleParentComponent is ToolStripMenuItem)
            {
                (invisibleParentComponent as ToolStripMenuItem).DropDownItems.AddRange(hiddenShortCutMenuItemList.ToArray());
            }
            else
            {
                ((ContextMenuStrip)invisibleParentComponent).Items.AddRange(hiddenShortCutMenuItemList.ToArray());
            }
        }

        /// <summary>
        /// Rows follow the keypad: 7–9 take the top half, 1–3 the bottom half, and 4 and 6 take the
        /// full height. A digit with no case, such as 0, leaves all four values at zero.
        /// </summary>
        private static void placeForm(Form form, ToolStripMenuItem toolStripMenuItem)
        {
            // The working area of the screen holding the form, which can have a non-zero origin on
            // multi-monitor setups.
            var workArea = Screen.GetWorkingArea(form);
            var locationX = 0;
            var locationY = 0;
            var sizeX = 0;
            var sizeY = 0;

            switch (int.Parse(toolStripMenuItem.Text.Substring(1, 1)))
            {
                case 1:
                    sizeX = workArea.Width / 2;
                    locationY = sizeY = workArea.Height / 2;
                    break;
                case 2:
                    sizeX = workArea.Width;
                    locationY = sizeY = workArea.Height / 2;
                    break;
                case 3:
                    // With a 1920×1040 working area, case 3 sets the offset to (960, 520) and the
                    // size to 960×520, the bottom-right quarter.
                    locationX = sizeX = workArea.Width / 2;
                    locationY = sizeY = workArea.Height / 2;
                    break;
                case 4:
                    sizeX = workArea.Width / 2;
                    sizeY = workArea.Height;
                    break;
                case 6:
                    locationX = sizeX = workArea.Width / 2;
                    sizeY = workArea.Height;
                    break;
                case 7:
                    sizeX = workArea.Width / 2;
                    sizeY = workArea.Height / 2;
                    break;
                case 8:
                    sizeX = workArea.Width;
                    sizeY = workArea.Height / 2;
                    break;
                case 9:
                    locationX = sizeX = workArea.Width / 2;
                    sizeY = workArea.Height / 2;
                    break;
            }

            // Leaving Maximized or Minimized first makes the bounds below apply to the shown
            // window rather than being overridden by that state.
            if (form.WindowState != FormWindowState.Normal)
            {
                form.WindowState = FormWindowState.Normal;
            }

            // The coordinates are the work-area offsets computed above, added to the work-area
            // origin, with halves rounded down by integer division.
            form.Location = new Point(workArea.X + locationX, workArea.Y + locationY);
            form.Size = new Size(sizeX, sizeY);
        }
    }
}
