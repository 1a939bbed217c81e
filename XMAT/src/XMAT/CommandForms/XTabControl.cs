/*
 * A tabbed input control built from an XML control element and a value element. Each child of the
 * value element describes one page and is paired by position with a tab page made by
 * AppendTabPage. Initialize must run once the control sits on a CommandForm and all pages are
 * appended. It maps each page to the inner controls the form registered under that page's XML,
 * works out how deeply each one is nested, and shows only the pages marked visible; hidden pages
 * are moved onto the form's separate tab control. Each selection change writes the "selected"
 * flags and the chosen page's value back into the XML, and can run the optional
 * pageSelectedChangedProcess.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using XMAT.CommandForms.BasicControls;
using XMAT.CommandProcessors;
using System.Xml;
using WForms = System.Windows.Forms;
using XMAT.Properties;
using Util;
using DrawingFont = System.Drawing.Font;

namespace XMAT.CommandForms
{
    internal class XTabControl : XContainerPanel, IControl
    {
        #region 定数定義

        /// <summary>
        /// The visible tab strip. It holds only the pages whose value element has visible="true",
        /// in tabPageList order.
        /// </summary>
        private readonly WForms.TabControl tabControl;

        private readonly XHeaderLabel titleLabel;

        private readonly XmlElement controlElement;

        private readonly XmlElement valueElement;

        /// <summary>
        /// Page value elements in document order. Index i always pairs with tabPageList[i], and
        /// that pairing is how pages and XML are matched throughout.
        /// </summary>
        private readonly List<XmlElement> pageValueElementList;

        /// <summary>
        /// Every page ever appended, visible or hidden, in append order. tabControl.TabPages is
        /// only a subset of it, so visible indexes must be mapped back through IndexOf.
        /// </summary>
        private readonly List<WForms.TabPage> tabPageList;

        /// <summary>
        /// A tab control owned by the form that parks hidden pages. It is taken from the form in
        /// Initialize, so it is null before then.
        /// </summary>
        private WForms.TabControl tabControlForInsiviblePage;

        /// <summary>
        /// Static brushes, so they are shared by every instance and never disposed.
        /// </summary>
        private static readonly SolidBrush activetabItemBackColorBrush = new SolidBrush(XColors.ActiveControlBackColor);

        private static readonly SolidBrush deactiveTabItemBackColorBrush = new SolidBrush(WForms.TabControl.DefaultBackColor);

        #endregion

        #region 宣言

        private CommandForm commandForm;

        /// <summary>
        /// Child nodes of the optional "pageSelectedChangedProcess" element under the control node.
        /// It is null when that element is absent, and then no process runs on a page change.
        /// </summary>
        private readonly XmlElement pageSelectedChangedProcess;

        #endregion



        #region プロパティ

        public XmlElement ControlElement
        {
            get { return this.controlElement; }
        }

        public XmlElement ValueElement
        {
            get { return this.valueElement; }
        }

        private readonly ControlType controlClass;

        public ControlType ControlClass
        {
            get { return this.controlClass; }
        }

        public bool IsValidateAllPages
        {
            // Exact string compare, so only the literal "true" turns this on; "True" or a missing
            // attribute mean false.
            get { return this.valueElement.GetAttribute("validateAllPages") == "true"; }
        }

        public bool DisablePageSwitchByUserOperationInProcessing
        {
            get { return this.valueElement.GetAttribute("disablePageSwitchByUserOperationInProcessing") == "true"; }
        }

        /// <summary>
        /// Raised only while the SelectedTab/SelectedIndex setters run. TabControl_Selecting fires
        /// synchronously inside that assignment, so programmatic switches are never cancelled.
        /// </summary>
        protected bool IsSwitchPageByOtherThanUserOperation
        {
            get;
            set;
        }

        private bool isInitialized
        {
            get;
            set;
        }

        /// <summary>
        /// Re-entrancy guard for updateTabPagesVisible; a nested call returns at once instead of
        /// clearing and re-adding pages a second time.
        /// </summary>
        private bool isUpdatingTabPagesVisible { get; set; }

        private string labelText;

        public string LabelText
        {
            get { return this.labelText; }
            set
            {
                labelText = value;
                // The header shows the text in brackets, e.g. "Mode" becomes "[Mode]", while
                // labelText keeps the bare value for the operation log.
                titleLabel.Text = string.Format("[{0}]", value);
            }
        }

        public bool IsFocused
        {
            get;
            protected set;
        }

        public WForms.TabPage SelectedTab
        {
            get { return this.tabControl.SelectedTab; }
            set
            {
                IsSwitchPageByOtherThanUserOperation = true;
                tabControl.SelectedTab = value;
                IsSwitchPageByOtherThanUserOperation = false;
            }
        }

        public int SelectedIndex
        {
            get { return this.tabControl.SelectedIndex; }
            set
            {
                IsSwitchPageByOtherThanUserOperation = true;
                this.tabControl.SelectedIndex = value;
                IsSwitchPageByOtherThanUserOperation = false;
            }
        }

        public WForms.TabControl.TabPageCollection TabPages
        {
            get { return tabControl.TabPages; }
        }

        // タブページごとの内部コントロール
        public readonly Dictionary<WForms.TabPage, List<IControl>> TabPageControlsDictionary;

        // 子孫コントロールのネスト数
        private readonly Dictionary<IControl, int> descendantControlNestDictionary;

        // Tabページを追加する
        public WForms.TabPage AppendTabPage()
        {
            // Each page holds one XContainerPanel as its first control. The layout code casts
            // SelectedTab.Controls[0] to that type, so nothing may be inserted ahead of it.
            var tabPage = new WForms.TabPage() { Controls = { new XContainerPanel(true, true) } };
            tabPage.Font = CommandForm.GetControlFont(tabPage);
            // Adding to tabPageList here fixes the page's index, which must match the position of
            // its value element among the value node's children.
            tabPageList.Add(tabPage);
            tabControl.TabPages.Add(tabPage);
            tabPage.Layout += new LayoutEventHandler((object sender, LayoutEventArgs e) => { CommandForm.PerformParentLayout(this, e); });
            return tabPage;
        }

        #endregion

        #region メソッド

        /// <summary>
        /// While true, DoPageSelectedChangedProcessCore still updates the XML attributes but skips
        /// pageSelectedChangedProcess. It is used when the selection changes only internally.
        /// </summary>
        public bool SkipPageSelectedChangedProcess;

        public XTabControl(XmlNode controlNode, XmlNode valueNode)
            : base(true, false)
        {
            Debug.Assert(controlNode.GetType() == typeof(XmlElement));
            Debug.Assert(valueNode.GetType() == typeof(XmlElement));

            this.controlElement = (XmlElement)controlNode;
            this.valueElement = (XmlElement)valueNode;

            // SelectSingleNode returns null when the element is missing, and the "as" cast gives
            // null for a non-element node.
            this.pageSelectedChangedProcess = controlNode.SelectSingleNode("pageSelectedChangedProcess") as XmlElement;

            this.controlClass = CommandProcessor.IsKeyControl(controlElement) ? ControlType.KeyControl : ControlType.NonKeyControl;

            this.pageValueElementList = new List<XmlElement>();
            // Each child of the value node must be an element, because the foreach casts it. Every
            // page starts unselected, and DoPageSelectedChangedProcessCore later marks the chosen
            // one.
            foreach (XmlElement pageValue in valueNode.ChildNodes)
            {
                pageValue.SetAttribute("selected", "false");
                pageValueElementList.Add(pageValue);
            }

            this.tabPageList = new List<WForms.TabPage>();
            TabPageControlsDictionary = new Dictionary<WForms.TabPage, List<IControl>>();
            descendantControlNestDictionary = new Dictionary<IControl, int>();

            this.titleLabel = new XHeaderLabel() { AutoSize = false };
            Controls.Add(titleLabel);

            // OwnerDrawFixed makes every tab caption go through TabControl_DrawItem, which greys
            // out disabled pages.
            this.tabControl = new WForms.TabControl() { DrawMode = WForms.TabDrawMode.OwnerDrawFixed };
            this.tabControl.DrawItem += TabControl_DrawItem;
            this.tabControl.Layout += new LayoutEventHandler((object sender, LayoutEventArgs e) => { CommandForm.PerformParentLayout(this, e); });
            this.Controls.Add(this.tabControl);
        }

        /// <summary>
        /// コントロールにフォーカスを設定する。
        /// ラジオボタンの場合は、同じパネル内でチェックされているボタンにフォーカスする。
        /// </summary>
        protected static void SetFocusToControl(WForms.Control control)
        {
            if (control == null)
            {
                return;
            }
            // For a radio button, focus goes to the checked sibling in the same Panel instead. If
            // none is checked, or the parent is not a Panel, nothing gets focus, yet the method
            // still returns.
            if (control is WForms.RadioButton)
            {
                WForms.Panel panel = control.Parent as WForms.Panel;
                if (panel != null)
                {
                    foreach (WForms.Control brotherControl in panel.Controls)
                    {
                        WForms.RadioButton brotherRadio = brotherControl as WForms.RadioButton;
                        if (brotherRadio != null && brotherRadio.Checked && brotherRadio.CanFocus)
                        {
                            brotherRadio.Focus();
                            break;
                        }
                    }
                }
                return;
            }
            if (control.CanFocus)
            {
                control.Focus();
            }
        }


        /// <summary>
        /// Needs FindForm to return a CommandForm, every page appended, and every inner control
        /// already in ControlDictionary. Call it once: a second call would add duplicate dictionary
        /// keys.
        /// </summary>
        public void Initialize()
        {
            // Key と表示値を決める
            SelectValueConverter selectValueConverter = new SelectValueConverter(controlElement, valueElement);

            commandForm = (CommandForm)FindForm();
            tabControlForInsiviblePage = commandForm.TabControlFormInvisiblePage;
            for (int iPage = 0; iPage < tabPageList.Count; iPage++)
            {
                XmlElement pageValueElement = pageValueElementList[iPage];
                WForms.TabPage tabPage = tabPageList[iPage];
                tabPage.Text = selectValueConverter.GetDisplayValue(pageValueElement.GetAttribute("value"));
                var tabPageControls = new List<IControl>();
                TabPageControlsDictionary.Add(tabPage, tabPageControls);

                var deepParentInnerControlDictionary = new Dictionary<IControl, IControl>();
                foreach (XmlNode controlNode in pageValueElement.SelectNodes(".//*"))
                {
                    IControl innerControl;
                    if (commandForm.ControlDictionary.TryGetValue(XmlUtil.GetNodeFullPath(controlNode), out innerControl))
                    {
                        tabPageControls.Add(innerControl);

                        // NestしたTabPageも再帰的に掘るための親IControlを探す
                        IControl parentInnerControl = null;
                        // Walks up from the control's XML parent until it reaches an element whose
                        // controlType is "page". The first registered ancestor becomes the parent
                        // control. If none is found, TryGetValue leaves parentInnerControl null,
                        // and the same happens when the loop body never runs.
                        for (XmlElement parentControlElement = (XmlElement)controlNode.ParentNode;
                            parentControlElement.GetAttribute("controlType") != "page";
                            parentControlElement = (XmlElement)parentControlElement.ParentNode)
                        {
                            if (commandForm.ControlDictionary.TryGetValue(XmlUtil.GetNodeFullPath(parentControlElement), out parentInnerControl))
                            {
                                break;
                            }
                        }
                        deepParentInnerControlDictionary.Add(innerControl, parentInnerControl);
                    }
                }

                // ネスト数を先に求めておく
                foreach (var innerControlAndParent in deepParentInnerControlDictionary)
                {
                    // The nest count is the number of registered ancestor controls: A with no
                    // parent gets 0, B under A gets 1, and C under B gets 2. Each parent is itself
                    // a key of this page's dictionary, so the chain lookup resolves.
                    int nestCount = 0;
                    IControl pageSwitchControl = innerControlAndParent.Value;
                    while (pageSwitchControl != null)
                    {
                        nestCount++;
                        pageSwitchControl = deepParentInnerControlDictionary[pageSwitchControl];
                    }
                    descendantControlNestDictionary.Add(innerControlAndParent.Key, nestCount);
                }
            }

            // Runs before the event handlers below are wired, so the initial clear and re-add of
            // pages raises no handler. updateTabPagesVisible calls
            // DoPageSelectedChangedProcessCore itself instead.
            updateTabPagesVisible(true);

            this.tabControl.GotFocus += delegate { IsFocused = true; };
            this.tabControl.Validated += delegate { IsFocused = false; };
            this.tabControl.SelectedIndexChanged += new EventHandler(TabControl_SelectedIndexChanged);
            this.tabControl.Selecting += new WForms.TabControlCancelEventHandler(TabControl_Selecting);
            // Enter is swallowed only when the tab strip itself has focus and is turned into a Tab
            // key press, which moves focus forward. Enter typed into controls inside a page is
            // left alone, because tc.Focused is false then.
            this.tabControl.KeyDown += delegate (object sender, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Enter)
                {
                    WForms.TabControl tc = sender as WForms.TabControl;
                    if (tc != null && tc.Focused)
                    {
                        // TabControlにおいて、Enterした場合、[Tabキー]を送信する
                        // TabPage配下のコントロールにEnterキーを入力する場合は何もしない。

                        // Enter押下時の次のキー入力は[Tabキー]にして、キー入力にキーイベントで改めて[Tabキー]を送信する。
                        e.Handled = true;
                        SendKeys.Send("{TAB}");
                    }
                }
            };
            // Gates SetDescendantAttribute and SetAttribute, which until now only store attribute
            // values without touching the UI.
            isInitialized = true;
        }

        /// <summary>
        /// Clears every page's selected flag and sets it on the current page only. The visible
        /// index is mapped to a tabPageList index because hidden pages are absent from the strip:
        /// with P1 hidden, visible index 1 is P2, which gives pageValueElementList[2]. The process
        /// runs with that page element, and the control's "value" becomes the page's value, or an
        /// empty string when no page is selected.
        /// </summary>
        public void DoPageSelectedChangedProcessCore()
        {
            string pageNameValue = string.Empty;
            foreach (var pageValue in pageValueElementList)
            {
                pageValue.SetAttribute("selected", "false");
            }
            if (SelectedIndex >= 0)
            {
                XmlElement pageValue = pageValueElementList[tabPageList.IndexOf(tabControl.TabPages[SelectedIndex])];
                pageValue.SetAttribute("selected", "true");

                if (!SkipPageSelectedChangedProcess && pageSelectedChangedProcess != null)
                {
                    commandForm.DoProcess(pageSelectedChangedProcess.ChildNodes, pageValue);
                }

                pageNameValue = pageValue.GetAttribute("value");
            }
            valueElement.SetAttribute("value", pageNameValue);
        }

        private void TabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            DoPageSelectedChangedProcessCore();
        }

        private void TabControl_Selecting(object sender, TabControlCancelEventArgs e)
        {
            // Cancels only a switch the user makes, and only while the option is on and the form
            // reports a running process.
            if (!IsSwitchPageByOtherThanUserOperation && DisablePageSwitchByUserOperationInProcessing && commandForm.IsAnyProcessDoing)
            {
                e.Cancel = true;
            }
        }

        private void TabControl_DrawItem(object sender, DrawItemEventArgs e)
        {
            Graphics g = e.Graphics;
            var tab = this.tabControl;
            WForms.TabPage page = tab.TabPages[e.Index];
            // The active colour is used only for the selected tab while the strip has focus; every
            // other tab gets the default back colour.
            g.FillRectangle(
                tab.Focused && ((e.State & DrawItemState.Selected) == DrawItemState.Selected) ?
                    activetabItemBackColorBrush : deactiveTabItemBackColorBrush,
                e.Bounds);
            // A page is drawn grey when its value element or any XML ancestor, including this
            // control's own value element, has enabled="false". This only affects drawing and does
            // not block selecting the page.
            var isDeny = pageValueElementList[tabPageList.IndexOf(page)].SelectSingleNode(
                string.Format("ancestor-or-self::*[@{0} = 'false']", "enabled")) != null;
            // NoPrefix makes an ampersand in a caption show as written instead of turning into a
            // mnemonic underline.
            WForms.TextRenderer.DrawText(g, page.Text, e.Font, e.Bounds,
                isDeny ? System.Drawing.Color.Gray : System.Drawing.Color.Black,
                WForms.TextFormatFlags.HorizontalCenter | WForms.TextFormatFlags.NoPrefix | WForms.TextFormatFlags.VerticalCenter);
        }

        /// <summary>
        /// タブページの表示状態を更新する。
        /// 再帰呼び出しすると、コントロールが消えることがあるのでそれを避ける
        /// </summary>
        private void updateTabPagesVisible(bool callFromInitialized = false)
        {
            if (isUpdatingTabPagesVisible)
            {
                return;
            }
            isUpdatingTabPagesVisible = true;
            var preFocusedControl = ControlUtil.GetDeepActiveControl(this.CommandForm);
            WForms.TabPage preSelectedTabPage = SelectedTab;
            bool isPreSelectedTabPageVisible = false;
            // The previous focus and selection are captured before the pages are cleared, because
            // clearing changes both.
            SuspendLayout();

            // タグページを全削除
            SkipPageSelectedChangedProcess = true;
            this.tabControl.TabPages.Clear();
            SkipPageSelectedChangedProcess = false;
            this.tabControlForInsiviblePage.TabPages.Clear(); //  UI上は全クリア

            // タブページ追加
            for (int iPage = 0; iPage < tabPageList.Count; iPage++)
            {
                WForms.TabPage tabPage = tabPageList[iPage];
                // Only the exact value "true" shows a page, so a page with no visible attribute
                // goes to the hidden tab control.
                if (pageValueElementList[iPage].GetAttribute("visible") == "true")
                {
                    this.tabControl.TabPages.Add(tabPage);    // UI上に表示するタグページ追加
                    if (tabPage == preSelectedTabPage)
                    {
                        isPreSelectedTabPageVisible = true;
                    }
                }
                else
                {
                    this.tabControlForInsiviblePage.TabPages.Add(tabPage);    // UI上に見えないタグページ退避
                }
            }

            // If the old page is still shown, the process is skipped outside Initialize, since
            // from the user's view the selection did not change. The selected and value attributes
            // are still rewritten.
            if (isPreSelectedTabPageVisible)
            {
                if (!callFromInitialized)
                {
                    SkipPageSelectedChangedProcess = true;
                }
                if (SelectedTab == preSelectedTabPage)
                {
                    // タブページ交換後も同一選択
                    DoPageSelectedChangedProcessCore();
                }
                else
                {
                    // SelectedTabを現状表示ページインデックスに合わせるとイベントが走る
                    SelectedTab = preSelectedTabPage;
                    // During Initialize the SelectedIndexChanged handler is not wired yet, so
                    // setting SelectedTab alone would not update the XML; this call does it.
                    if (callFromInitialized)
                    {
                        DoPageSelectedChangedProcessCore();
                    }
                }
                SkipPageSelectedChangedProcess = false;
            }
            else
            {
                // The old page was hidden or there was none. The process then runs unskipped for
                // whatever page the strip now selects, or the value is cleared if no page is
                // visible.
                DoPageSelectedChangedProcessCore();
            }

            ResumeLayout();

            // SelectedIndexを最初に設定したときに、フォーカスが変わってしまう現象への処置
            SetFocusToControl(preFocusedControl);   // 抜けてしまうのでフォーカスを元に戻す
            isUpdatingTabPagesVisible = false;
        }

        /// <summary>
        /// The attribute belongs to one page value element, and its OwnerElement identifies the
        /// page. Values are checked with bool.TryParse, so "True" is accepted as well as "true". A
        /// bad value returns an error and leaves the attribute unchanged.
        /// </summary>
        public ValidateResult SetDescendantAttribute(XmlAttribute attribute, string value)
        {
            bool bValue;
            switch (attribute.Name)
            {
                case "visible":
                    if (!bool.TryParse(value, out bValue))
                    {
                        return new ValidateResult(Resources.InvalidCharacterOrFormat);
                    }
                    attribute.Value = value;
                    // Before Initialize only the XML is updated; Initialize later builds the
                    // visible page set from it.
                    if (isInitialized)
                    {
                        updateTabPagesVisible();
                        CommandForm.PerformParentLayout(this);
                    }
                    break;

                case "enabled":
                    if (!bool.TryParse(value, out bValue))
                    {
                        return new ValidateResult(Resources.InvalidCharacterOrFormat);
                    }
                    if (isInitialized)
                    {
                        // The pages are updated before the attribute is written; setTabPageEnabled
                        // reads each inner control's own enabled attribute, not the page's.
                        this.setTabPageEnabled(attribute.OwnerElement, bValue);
                    }
                    attribute.Value = value;
                    break;

                case "selected":
                    if (!bool.TryParse(value, out bValue))
                    {
                        return new ValidateResult(Resources.InvalidCharacterOrFormat);
                    }
                    // Only "true" acts; "false" is accepted but deselects nothing. The index is
                    // the page's position among the visible pages of the strip.
                    if (bValue)
                    {
                        int index = tabControl.TabPages.IndexOf(
                            tabPageList[pageValueElementList.IndexOf(attribute.OwnerElement)]);

                        // SelectedIndexを最初に設定したときに、フォーカスが変わってしまう現象への処置
                        var preFocusedControl = ControlUtil.GetDeepActiveControl(this.CommandForm);
                        this.SelectedIndex = index;
                        SetFocusToControl(preFocusedControl);   // 抜けてしまうのでフォーカスを元に戻す
                    }
                    break;

                default:
                    return new ValidateResult(Resources.UnsupportedAttributeName);
            }

            return new ValidateResult();
        }

        /// <summary>
        /// 指定ページの enabled 属性を変更する
        /// </summary>
        private void setTabPageEnabled(XmlElement pageValueElement, bool value)
        {
            // Only inner controls with nest count 0 are set directly, i.e. those with no
            // registered ancestor control inside the page. A control whose own enabled is "false"
            // stays disabled even when the page is enabled.
            WForms.TabPage tabPage = tabPageList[pageValueElementList.IndexOf(pageValueElement)];
            foreach (IControl innerControl in TabPageControlsDictionary[tabPage])
            {
                if (descendantControlNestDictionary[innerControl] == 0)
                {
                    innerControl.SetEnabled(innerControl.GetAttribute("enabled") != "false" && value);

                    // Disabling also clears any error message a BasicControl shows, so no stale
                    // error remains on a control that cannot be edited.
                    if (!value)
                    {
                        var basicControl = innerControl as BasicControl;
                        if (basicControl != null)
                        {
                            basicControl.ClearErrorMessage();
                        }
                    }
                }
            }
            // コントロール強制再描画
            tabPage.Text = tabPage.Text;
        }

        /// <summary>
        /// Returns false if this control is hidden. Otherwise it checks Visible on each ancestor
        /// from the grandparent upward to the top; the topmost control's own Visible is not checked
        /// as a parent.
        /// </summary>
        public bool IsVisibleToAncestorContainer
        {
            get
            {
                if (!Visible)
                {
                    return false;
                }
                else
                {
                    // 親を遡りながら、親のVisibleが非可視であった場合false
                    for (WForms.Control ancestorControl = Parent;
                        ancestorControl != null;
                        ancestorControl = ancestorControl.Parent)
                    {
                        if (ancestorControl.Parent == null)
                        {
                            // 親を遡り切ったので抜け
                            break;
                        }
                        if (!ancestorControl.Parent.Visible)
                        {
                            // 親が１つでも可視でないならfalse
                            return false;
                        }
                    }
                    return true;
                }
            }
        }

        /// <summary>
        /// ValueElement attribute を取得する
        /// </summary>
        public string GetAttribute(string name)
        {
            return ValueElement.GetAttribute(name);
        }

        /// <summary>
        /// ValueElement attribute を設定
        /// </summary>
        public ValidateResult SetAttribute(string name, string value)
        {
            // Unlike SetDescendantAttribute, this targets the control's own value element.
            // "visible" is applied at once, even before Initialize, while "enabled" is only stored
            // until Initialize has run.
            switch (name)
            {
                case "visible":
                    bool bValue;
                    if (!bool.TryParse(value, out bValue))
                    {
                        return new ValidateResult(Resources.InvalidCharacterOrFormat);
                    }
                    ValueElement.SetAttribute(name, value);
                    this.Visible = bValue;
                    break;

                case "enabled":
                    if (!bool.TryParse(value, out bValue))
                    {
                        return new ValidateResult(Resources.InvalidCharacterOrFormat);
                    }
                    ValueElement.SetAttribute(name, value);
                    if (isInitialized)
                    {
                        this.SetEnabled(bValue);
                    }
                    break;

                default:
                    return new ValidateResult(Resources.NoSpecifiedAttribute);
            }
            return new ValidateResult();
        }

        /// <summary>
        /// Each page ends up enabled only if the page itself is not marked enabled="false" and
        /// value is true. The page attributes themselves are not rewritten.
        /// </summary>
        public void SetEnabled(bool value)
        {
            foreach (var pageValueElement in pageValueElementList)
            {
                setTabPageEnabled(pageValueElement, pageValueElement.GetAttribute("enabled") != "false" && value);
            }
        }


        /// <summary>
        /// Writes the label line, then each logged page's caption one tab deeper, then its inner
        /// controls that report themselves visible. All visible pages are logged when
        /// validateAllPages is "true", otherwise only the selected one.
        /// </summary>
        public void AppendOpLogText(ref List<string> opLogList, string nestString)
        {
            if (SelectedTab == null)
            {
                // This control do not have any tab page.
                return;
            }

            opLogList.Add(string.Format("{0}[{1}]", nestString, labelText));

            string nestString1 = nestString + "\t";

            // 選択ページを書き出して、表示結果と同期しただけであるので、表示は変更しない。
            SkipPageSelectedChangedProcess = true;
            // Each logged page is made the selected one while its controls are checked, and the
            // original selection is restored afterwards. Because the skip flag is set, the process
            // never runs during this walk.
            var preSelectedTab = SelectedTab;
            var logTabPages = new List<WForms.TabPage>();
            if (IsValidateAllPages)
            {
                foreach (WForms.TabPage page in tabControl.TabPages)
                {
                    logTabPages.Add(page);
                }
            }
            else
            {
                logTabPages.Add(SelectedTab);
            }
            foreach (WForms.TabPage page in logTabPages)
            {
                SelectedTab = page;
                opLogList.Add(string.Format("{0}[{1}]", nestString1, page.Text));
                foreach (IControl control in TabPageControlsDictionary[page])
                {
                    if (control.IsVisibleToAncestorContainer)
                    {
                        StringBuilder nestStringBuilder = new StringBuilder(nestString1);
                        // The loop starts at -1, so a control gets its nest count plus one extra
                        // tab. With nestString empty, a nest-0 control gets "\t\t" and a nest-1
                        // control gets "\t\t\t".
                        for (int depth = -1; depth < descendantControlNestDictionary[control]; depth++)
                        {
                            nestStringBuilder.Append('\t');
                        }
                        control.AppendOpLogText(ref opLogList, nestStringBuilder.ToString());
                    }
                }
            }
            SelectedTab = preSelectedTab;
            SkipPageSelectedChangedProcess = false;
        }

        /// <summary>
        /// 入力エラー発生時に当該コントロールにフォーカスする。
        /// 発生しているコントロールが、内部画面の場合は当該画面を開く。
        /// </summary>
        public void FocusControlObject(XmlElement valueElement)
        {
            // Only a page value element of this control switches the page; any other element gives
            // IndexOf -1 and skips the switch. A page whose visible attribute is "false" is not
            // selected.
            if (valueElement != this.valueElement // このコントロールだけであれば処理不要
                )
            {
                int pageIndex = this.pageValueElementList.IndexOf(valueElement);
                if (pageIndex >= 0
                    && pageValueElementList[pageIndex].GetAttribute("visible") != "false")
                {
                    // Invoke marshals the page switch onto the control's UI thread and waits for
                    // it, so the page is shown before the form moves focus to this control.
                    this.Invoke(new MethodInvoker(() =>
                        {
                            this.SelectedTab = tabPageList[pageIndex];
                        }));
                }
            }
            commandForm.FocusControlObject(this);
        }

        public void SetErrorMessage(XmlElement valueElement, string message)
        {
            // このコントロールへのエラー表示は不要。
        }

        /// <summary>
        /// Lays out three rectangles: the header label across the top, the tab control below it,
        /// and the selected page's container panel. The panel rectangle is relative to the tab
        /// page. With no selected tab only the label is placed.
        /// </summary>
        protected override Dictionary<WForms.Control, Rectangle> GetAssumedControlRectangleDictionary(
            Size proposedSize, Dictionary<WForms.Control, int> controlPreferredHeightSpecifiedDictionary)
        {
            var controlBoundsDictionary = new Dictionary<WForms.Control, Rectangle>();

            int spacingWidth = BorderDoubleSize.Width + this.Padding.Horizontal;

            var titleLabelBounds = new Rectangle(
                new Point(
                    this.Padding.Left + this.titleLabel.Margin.Left,
                    this.Padding.Top + this.titleLabel.Margin.Top)
                +
                BorderSize,
                titleLabel.GetPreferredSize(
                    new Size(
                        proposedSize.Width - spacingWidth - titleLabel.Margin.Horizontal,
                        0)));
            controlBoundsDictionary.Add(titleLabel, titleLabelBounds);

            if (SelectedTab == null)
            {
                return controlBoundsDictionary;
            }

            int spacingHeight = BorderDoubleSize.Height + this.Padding.Vertical;

            // The allowances cover the frame borders on both sides plus the page's margin and
            // padding. The vertical allowance also includes the height of the tab strip.
            int tabBorderleft = WindowsAPI.FrameBorderWidth * 2 + SelectedTab.Margin.Horizontal + SelectedTab.Padding.Horizontal;
            int tabBorderTop = WindowsAPI.FrameBorderHeight * 2 + tabControl.ItemSize.Height + SelectedTab.Margin.Vertical + SelectedTab.Padding.Vertical;

            // Relies on AppendTabPage having put the XContainerPanel first in every page.
            XContainerPanel containerPanel = (XContainerPanel)SelectedTab.Controls[0];
            // The height left for the tab control is the proposed height minus border, padding,
            // the label's bottom edge and margin, and the tab control's vertical margin.
            int rowMaxHeight = proposedSize.Height - spacingHeight - titleLabelBounds.Bottom - titleLabel.Margin.Bottom - tabControl.Margin.Vertical;
            var containerPanelSize = containerPanel.GetPreferredSize(new Size(
                    proposedSize.Width - spacingWidth - tabControl.Margin.Horizontal - tabBorderleft - containerPanel.Margin.Horizontal,
                    rowMaxHeight - tabBorderTop - containerPanel.Margin.Vertical));

            controlBoundsDictionary.Add(containerPanel, new Rectangle(
                new Point(
                    this.SelectedTab.Padding.Left + containerPanel.Margin.Left,
                    this.SelectedTab.Padding.Top + containerPanel.Margin.Top)
                +
                BorderSize,
                containerPanelSize));

            var tabControlOrigin = new Point(
                this.Padding.Left + tabControl.Margin.Left,
                titleLabelBounds.Bottom + this.titleLabel.Margin.Bottom + tabControl.Margin.Top);

            int tabControlNaturalWidth = tabBorderleft + containerPanel.Margin.Horizontal + containerPanelSize.Width;
            int tabControlNaturalHeight = tabBorderTop + containerPanel.Margin.Vertical + containerPanelSize.Height;

            // 縦横のサイズ最小値を設定
            controlBoundsDictionary.Add(tabControl, new Rectangle(
                tabControlOrigin,
                commandForm.IsFormSizingToPreferred ?
                new Size(tabControlNaturalWidth, tabControlNaturalHeight)
                : new Size(
                Math.Max(tabControlNaturalWidth, proposedSize.Width - spacingWidth - tabControl.Margin.Horizontal),
                Math.Max(tabControlNaturalHeight, rowMaxHeight))));

            return controlBoundsDictionary;
        }

        #endregion
    }
}
