/*
 * Walks WinForms control trees and tool strip item trees into flat lists, finds the innermost
 * focused control, and attaches shared focus-colour and Enter-key handlers. Every tree walk
 * recurses depth-first and lists each node before its children.
 * RegisterXmatCommonBehaviorEventHandlerToContols reaches nested controls through GetControlList,
 * so it only covers controls that already exist when it runs.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace XMAT.CommandForms {
    public static class ControlUtil {
        /// <summary>
        /// Pre-order depth-first walk: each child is added, then its whole subtree, so a panel
        /// holding a button gives panel, button. The control passed in is not itself in the list.
        /// </summary>
        public static List<Control> GetAllDescendantControls(this Control control) {
            var controlList = new List<Control>();
            foreach (Control childControl in control.Controls) {
                controlList.Add(childControl);
                controlList.AddRange(GetAllDescendantControls(childControl));
            }
            return controlList;
        }

        /// <summary>
        /// 現在のControl配下のControlをリストで返す
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public static List<Control> GetControlList(Control control) {
            var controlList = new List<Control>();
            foreach (Control item in control.Controls) {
                controlList.Add(item);
                // Same pre-order result as GetAllDescendantControls; the argument itself is
                // excluded.
                controlList.AddRange(GetControlList(item));
            }

            return controlList;
        }

        /// <summary>
        /// Follows the ContainsFocus chain downward and returns the deepest control that holds
        /// focus, so form &gt; panel &gt; textbox with focus in the textbox yields the textbox.
        /// Returns null when no child contains focus, including when the argument itself is the
        /// focused control.
        /// </summary>
        public static Control GetDeepActiveControl(Control control) {
            foreach (Control item in control.Controls)
            {
                if (item.ContainsFocus) {
                    Control activeDescendant = GetDeepActiveControl(item);
                    if (activeDescendant!=null) {
                        return activeDescendant;
                    }
                    // Reached when this child contains focus but none of its own children do,
                    // which makes it the deepest focused control.
                    return item;
                }
            }
            return null;
        }
        /// <summary>
        /// 選択というコントロールのフォーカスが取得したときの共通処理
        /// </summary>
        public static void RegisterXmatCommonBehaviorEventHandlerToContols(Control control) {
            foreach (Control item in GetControlList(control)) {
                // Matching is by exact runtime type name, so a subclass with its own type name
                // gets neither handler.
                switch (item.GetType().Name) {
                    case "RadioButton":
                    case "TextBox":
                    case "ComboBox":
                    case "Button":
                    case "CheckBox":
                    case "NumericUpDown":
                        // Each matching control takes the shared active background while it holds
                        // focus; the LostFocus handler below restores a colour chosen by type.
                        item.GotFocus += (sender, e) => {
                            ((Control)sender).BackColor = XColors.ActiveControlBackColor;
                        };
                        item.LostFocus += (sender, e) => {
                            Control control2 = (Control)sender;
                            // Editable controls go back to the system window colour and the rest
                            // to the default control colour, undoing the GotFocus colour.
                            switch (control2.GetType().Name) {
                                case "TextBox":
                                case "ComboBox":
                                case "NumericUpDown":
                                    control2.BackColor = System.Drawing.SystemColors.Window;
                                    break;
                                default:
                                    control2.BackColor = Control.DefaultBackColor;
                                    break;
                            }
                        };
                        break;
                    default:
                        break;
                }

                switch (item.GetType().Name) {
                    case "Button":
                        item.PreviewKeyDown += (sender, e) => {
                            if (e.KeyCode == Keys.Return) {
                                //ButtonはEnterでFormに備わっている既定の処理ボタンがクリックアクションを実行してしまうので、
                                //フォームの既定の動作を抑止する。
                                e.IsInputKey = true;
                            }
                        };
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Returns every item in the strip plus all nested drop-down items, each parent before its
        /// children; the strip itself is not included.
        /// </summary>
        public static List<ToolStripItem> GetAllDescendantToolStripItems(ToolStrip toolStrip) {
            var toolStripItemList = new List<ToolStripItem>();
            foreach (ToolStripItem childToolStripItem in toolStrip.Items)
            {
                toolStripItemList.AddRange(GetAllDescendantToolStripItems(childToolStripItem));
            }
            return toolStripItemList;
        }

        /// <summary>
        /// Adds the item first, then recurses only when it is a drop-down item, such as a menu item
        /// with a sub-menu.
        /// </summary>
        private static List<ToolStripItem> GetAllDescendantToolStripItems(ToolStripItem toolStripItem) {
            var toolStripItemList = new List<ToolStripItem>();
            toolStripItemList.Add(toolStripItem);
            var dropDownToolStripItem = toolStripItem as ToolStripDropDownItem;
            if (dropDownToolStripItem!=null) {
                foreach (ToolStripItem childToolStripItem in dropDownToolStripItem.DropDownItems) {
                    toolStripItemList.AddRange(GetAllDescendantToolStripItems(childToolStripItem));
                }
            }
            return toolStripItemList;
        }
    }
}
