/*
 * Wraps the main form's child windows, both in-process forms and launched command processes, as
 * list-view items behind one abstract interface for activating, minimizing, restoring, closing and
 * repositioning them. Form items also restore and save each form's size and help state in per-ID
 * XML files, guarded by a named mutex. Two comparers sort the child-window list and the
 * search-result list; the child-window comparer reads a static sort-order array shared by all
 * child items. ScanController copies the native scan state into paired menu items and toolbar
 * buttons after each scan action, and decides which commands need scanning suspended.
 * SameUserOtherSessionDeterminer limits starts per user and per logon session with global named
 * semaphores, which GetAuthority takes and ReleaseAuthority gives back, while
 * MatCommandProcessManager tracks launched command processes so they can be found, brought forward
 * or asked to close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using MessageBoxGenerator;
using NativeMethods;
using PbxCommunicator.DataController;
using Util;
using XMAT.CommandProcessors;
using XMAT.CommandForms;
using XMAT.Properties;

namespace XMAT
{
    /// <summary>
    /// メイン
    /// </summary>
    public partial class MainForm : Form
    {
        /// <summary>
        /// LogoutResult
        /// </summary>
        protected enum LogoutResult
        {
            /// <summary>
            /// ログアウト失敗
            /// </summary>
            Failed = 0,
            /// <summary>
            /// ログアウト成功
            /// </summary>
            Success = 1,
            /// <summary>
            /// ログアウトキャンセル
            /// </summary>
            Cancel = 2,
            /// <summary>
            /// ログアウト中　ファイル転送処理終了に約20秒かかるので20秒後に処理した方がいい
            /// </summary>
            Executing = 3,
            /// <summary>
            /// 処理中のMATコマンドが存在する
            /// </summary>
            ExistMatCommand = 4,
            /// <summary>
            /// スキャン中断失敗
            /// </summary>
            SuspendScanningFailed = 5
        }

        #region ChildFormリスト関連

        /// <summary>
        /// 子ウィンドウリストの並べ替え
        /// </summary>
        private class ChildItemsListViewSorter : IComparer
        {
            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="columnIndex"></param>
            public ChildItemsListViewSorter(int columnIndex)
            {
                // columnIndex picks the comparison rule in Compare and also indexes the shared
                // three-entry SortOrder array, so it must be 0, 1 or 2; a larger value makes
                // Compare throw when it reads that array.
                this.columnIndex = columnIndex;
            }

            /// <summary>
            /// アイテム比較
            /// </summary>
            /// <param name="x"></param>
            /// <param name="y"></param>
            /// <returns></returns>
            public int Compare(object x, object y)
            {
                // x ,yは ChildWindowListViewItemの派生クラスであることを確認済み
                // MainFormからのみ生成するが、MainForm:ChildWindowListViewItemの派生クラスが増えると不具合発生
                ChildWindowListViewItem itemX = (ChildWindowListViewItem)x;
                ChildWindowListViewItem itemY = (ChildWindowListViewItem)y;

                int compareResult = 0;
                // Columns 0 and 2 both compare the item's own Text, the title given to the
                // constructor, with culture-sensitive string.Compare. Column 1 compares the stored
                // creation time, so the date column sorts chronologically whatever display format
                // its subitem text uses.
                switch (columnIndex)
                {
                    case 0:
                    case 2:
                        compareResult = string.Compare(itemX.Text, itemY.Text);
                        break;
                    case 1:
                        compareResult = DateTime.Compare(itemX.DateTime, itemY.DateTime);
                        break;
                }

                // The direction comes from the static array shared by every child item, not from
                // this comparer. Only Descending flips the sign, so the default None entries sort
                // ascending. Example: titles "A" and "B" compare to -1; with SortOrder[0] set to
                // Descending the result becomes 1 and "B" comes first.
                if (ChildWindowListViewItem.SortOrder[columnIndex] == SortOrder.Descending)
                {
                    compareResult = -compareResult;
                }

                return compareResult;
            }

            /// <summary>
            /// カラムインデックス
            /// </summary>
            private readonly int columnIndex;
        }

        /// <summary>
        /// ウィンドウはリストビューごとに定義(MatCommand起動/コマンドフォーム/その他フォーム)
        /// </summary>
        private abstract class ChildWindowListViewItem : ListViewItem
        {
            /// <summary>
            /// ソートカラム状態
            /// 配列のインデックスが、ソートする桁に相当
            /// </summary>
            public static SortOrder[] SortOrder = new SortOrder[3];

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="item">formまたはMatCommand起動(Process.Start使用)</param>
            /// <param name="text">Form.Textまたはコマンド名</param>
            public ChildWindowListViewItem(object item, string text)
            {
                // Keeps the wrapped Form or Process as a plain object; each subclass also keeps
                // its own typed reference to the same instance.
                this.ChildItem = item;
                // Captured once, when the item is created; Compare sorts column 1 by this value
                // rather than by the formatted subitem text.
                this.DateTime = System.DateTime.Now;
                this.Text = text;

                // This subitem is added first, so it becomes column 1; subclasses append their
                // detail text after the base constructor returns, which makes that text column 2.
                ListViewSubItem subItem = new ListViewSubItem();
                // The date part of the pattern comes from DateEvaluator.GetDisplayFormat(true,
                // true), and a 24-hour HH:mm:ss time is always appended after a space.
                subItem.Text = this.DateTime.ToString(DateEvaluator.GetDisplayFormat(true, true) + " HH:mm:ss");
                this.SubItems.Add(subItem);
            }

            #region Read-Only.NET Classes

            /// <summary>
            /// formまたはProcessを保持
            /// </summary>
            public readonly object ChildItem;

            /// <summary>
            /// 開始時刻
            /// </summary>
            public readonly DateTime DateTime;

            #endregion

            /// <summary>
            /// ウィンドウを最前面に表示
            /// </summary>
            /// <returns></returns>
            public abstract bool ActivateWindow();

            /// <summary>
            /// ウィンドウを縮小状態にする
            /// </summary>
            public abstract void MinimizeWindow();

            /// <summary>
            /// ウィンドウを通常状態に戻す
            /// </summary>
            public abstract void RestoreWindow();

            /// <summary>
            /// Windowを閉じる
            /// </summary>
            /// <param name="forced">強制終了するか</param>
            /// <returns></returns>
            public abstract bool Close(bool forced);

            /// <summary>
            /// MainHandle を Int32に変換して返す
            /// </summary>
            public abstract int WindowHandle { get; }

            /// <summary>
            /// Taskbarに表示かどうか
            /// </summary>
            public abstract bool IsTopLevel { get; }

            /// <summary>
            /// ウィンドウ位置調整の対象かどうか
            /// コマンドフォームとリストアップフォームMatCommandプロレスを起動できるので対象とする
            /// </summary>
            public abstract bool IsRelocateTarget { get; }

            /// <summary>
            /// Window位置とサイズ
            /// デスクトップ座標系
            /// </summary>
            public abstract Rectangle WindowRectangle
            {
                // Implementations read and write desktop coordinates. RelocateWindowWith reads
                // only the Size from this property and then assigns a whole new rectangle.
                get;
                set;
            }

            /// <summary>
            /// Windowを他のWindowと重ならないようにRelocateする
            /// </summary>
            public void RelocateWindowWith(Rectangle rectangle)
            {
                // 画面に収まるように調整
                Rectangle workingArea = Screen.GetWorkingArea(rectangle);

                // 元のウィンドウの右側に配置
                Rectangle newWindowRect = new Rectangle(
                    new Point(rectangle.Right, rectangle.Top),
                    this.WindowRectangle.Size
                    );
                // First choice: the same top edge, directly right of the reference window, at this
                // window's current size. Example: reference (100,100,800,600), this window 500x400
                // and a working area of 0,0,1920x1040 give (900,100,500,400), which fits and is
                // used.
                if (workingArea.Contains(newWindowRect))
                {
                    this.WindowRectangle = newWindowRect;
                    return;
                }

                // 下に余白をつくる
                int marginY = SystemInformation.CaptionHeight
                    + SystemInformation.Border3DSize.Height;
                // Second choice: the left edge of the working area, one caption height plus one 3D
                // border height below the reference window's top. Example: a reference at x 1500
                // with width 400 puts the first candidate at x 1900, which overflows a 1920-wide
                // area, so with a margin of m pixels and a reference top of 100 the window is
                // tried at (0, 100 + m).
                newWindowRect.Location = new Point(workingArea.X, rectangle.Y + marginY);
                // When neither candidate fits, the fallback below pins the window to the working
                // area's top-left corner at its current size, even if that size is larger than the
                // area.
                if (workingArea.Contains(newWindowRect))
                {
                    this.WindowRectangle = newWindowRect;
                    return;
                }

                // 置けないとき、左上に移動
                this.WindowRectangle = new Rectangle(workingArea.Location, newWindowRect.Size);
            }
        }

        /// <summary>
        /// フォーム位置情報の保存/復元
        /// </summary>
        private class ChildFormWindowListViewItem : ChildWindowListViewItem
        {
            /// <summary>
            /// 形式設定IO Mutex
            /// </summary>
            static readonly Mutex formSettingsIOMutex;

            /// <summary>
            /// フォーム設定保存ディレクトリパス
            /// </summary>
            static readonly string formSettingsDirectoryPath;

            /// <summary>
            /// 個別フォーム設定ファイルパス書式
            /// </summary>
            static readonly string individualFormSettingsFilePathFormat;

            /// <summary>
            /// 形式情報設定IO MutexのWaitタイムアウト
            /// </summary>
            private const int formSettingIOMutexWaitTimeout = 100;

            /// <summary>
            /// 形式情報の表示フォーム
            /// </summary>
            private readonly Form form;

            /// <summary>
            /// 形式情報のID
            /// </summary>
            private readonly string formSettingsID;

            /// <summary>
            /// 形式情報のサイズ
            /// </summary>
            private Size formSettingsSize;

            /// <summary>
            /// 静的コンストラクタ
            /// </summary>

            static ChildFormWindowListViewItem()
            {
                // The named mutex has no Global prefix, so it is shared by processes in this logon
                // session that open the same name, and all settings file reads and writes wait on
                // it. It is created unowned.
                formSettingsIOMutex = new Mutex(false, "PCPro Child Form Settings IO");

                // One directory under the per-user local application data path holds one XML file
                // per settings ID.
                formSettingsDirectoryPath = Path.Combine(
                    Application.LocalUserAppDataPath,
                    "ChildFormSettings");
                // The doubled braces survive this first Format as a literal {0}, which leaves a
                // second-stage pattern. With directory D the pattern becomes "D/{0}.xml", and the
                // load and save methods later fill it with the settings ID.
                individualFormSettingsFilePathFormat = string.Format("{0}/{{0}}.xml", formSettingsDirectoryPath);

                // The directory is created once per process, before any item reads or writes a
                // settings file, so the first save does not fail on a missing folder.
                if (!Directory.Exists(formSettingsDirectoryPath))
                {
                    Directory.CreateDirectory(formSettingsDirectoryPath);
                }
            }

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="form">表示フォーム</param>
            /// <param name="title">リストアイテムのタイトル</param>
            public ChildFormWindowListViewItem(Form form, string title)
                : base(form, title)
            {
                // This field must be set before applyStoredFormSettings runs, because that method
                // reads and resizes this.form.
                this.form = form;

                // 形式情報のIDのセットアップ
                IFormSettingsStorable settingsStorable = form as IFormSettingsStorable;
                // Forms that implement IFormSettingsStorable supply their own ID. Any other form
                // gets "$" plus its type name, so all forms of one such type share a single file;
                // for example, a form of type FooForm uses "$FooForm.xml".
                if (settingsStorable != null)
                {
                    this.formSettingsID = settingsStorable.FormSettingsID;
                }
                else
                {
                    this.formSettingsID = string.Format("${0}", form.GetType().Name);
                }

                // 保存されている位置とサイズを適用する
                this.applyStoredFormSettings();

                // イベントハンドラの定義
                this.form.SizeChanged += new EventHandler(this.form_SizeChanged);
                // The handlers are attached only after the stored size has been applied, so that
                // restore does not pass through form_SizeChanged. The FormClosed handler writes
                // the settings back when the form closes.
                this.form.FormClosed += new FormClosedEventHandler(this.form_FormClosed);

                // Seeds the remembered size from the form as it is now. A form that starts
                // minimized or maximized keeps the default 0 by 0 size until it is next resized in
                // the Normal state.
                if (this.form.WindowState == FormWindowState.Normal)
                {
                    this.formSettingsSize = this.form.Size;
                }

                // サブアイテムにファイル情報を出力する
                CommandForm commandForm = form as CommandForm;
                // For command forms, column 2 shows the format ID and the last path segment of the
                // UI and resource XML base URIs; a base URI ending in /forms/Foo.xml contributes
                // "Foo.xml". Both documents need a non-empty absolute BaseURI here, because the
                // Uri constructor throws on an empty string.
                if (commandForm != null)
                {
                    this.SubItems.Add(
                        string.Format(
                            "FID {0}, {1}, {2}",
                            commandForm.CommandFormProcessor.AdoptiveFormatId,
                            new Uri(commandForm.CommandFormProcessor.UiXml.BaseURI).Segments.Last(),
                            new Uri(commandForm.CommandFormProcessor.ResourceXml.BaseURI).Segments.Last()
                            )
                        );
                }
            }

            /// <summary>
            /// フォーム
            /// </summary>
            public Form Form
            {
                get
                {
                    return this.form;
                }
            }

            /// <summary>
            /// フォームのSizeChangedイベント
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            private void form_SizeChanged(object sender, EventArgs e)
            {
                // Only Normal-state sizes are remembered, so minimizing or maximizing the form
                // does not overwrite the size that storeFormSettings will write.
                if (this.form.WindowState == FormWindowState.Normal)
                {
                    this.formSettingsSize = this.form.Size;
                }
            }

            /// <summary>
            /// フォームのFormClosedイベント
            /// </summary>
            /// <param name="sender">イベントソースオブジェクト</param>
            /// <param name="e">イベント引数</param>
            private void form_FormClosed(object sender, FormClosedEventArgs e)
            {
                // Runs once per close. The size written is the last Normal-state size, not the
                // size at the moment of closing.
                this.storeFormSettings();
            }

            /// <summary>
            /// 保存されているフォーム設定を適用する
            /// </summary>
            private void applyStoredFormSettings()
            {
                // Waits at most 100 ms for the shared IO mutex. On timeout nothing is read, and
                // the form keeps the size it already has.
                if (!formSettingsIOMutex.WaitOne(formSettingIOMutexWaitTimeout, false))
                {
                    return;
                }

                // Fills the second-stage pattern built in the static constructor with this item's
                // settings ID.
                string formSettingsFilePath = string.Format(individualFormSettingsFilePathFormat, this.formSettingsID);

                // Every path after the wait succeeded, including the early return for a missing
                // file, goes through finally, so the mutex is released on each of them.
                try
                {
                    if (!File.Exists(formSettingsFilePath))
                    {
                        return;
                    }

                    XmlDocument xmlDocument = new XmlDocument();
                    // A missing or malformed file makes Load throw; that exception ends in the
                    // empty catch, and the form keeps its current size and help state.
                    xmlDocument.Load(formSettingsFilePath);

                    CommandForm commandForm = form as CommandForm;
                    if (commandForm != null)
                    {
                        // The help state is read before the size. If help/@shown is missing or is
                        // not "true" or "false", the exception lands in the empty catch and the
                        // stored size is not applied either. Forms that are not a CommandForm skip
                        // this node.
                        commandForm.ShowHelp = bool.Parse(
                            xmlDocument.DocumentElement.SelectSingleNode("help/@shown").Value);
                    }

                    // Without a size element the form keeps its current size. A width or height
                    // that int.Parse rejects, including a missing attribute read as an empty
                    // string, ends in the catch.
                    XmlElement sizeElement = xmlDocument.DocumentElement.SelectSingleNode("size") as XmlElement;
                    if (sizeElement != null)
                    {
                        this.form.Size = new Size(
                            int.Parse(sizeElement.GetAttribute("width")),
                            int.Parse(sizeElement.GetAttribute("height")));

                        // Takbar登録位置を考慮して、調整
                        Rectangle workingArea = Screen.GetWorkingArea(this.form);
                        // The form is moved only when its resized bounds stick out of the screen's
                        // working area. The move lines up the right and bottom edges with the
                        // area, clamped at 0. Example: X 1500 with width 600 gives Right 2100; in
                        // an area whose Right is 1920 the new X is max(0, 1500 - 2100 + 1920) =
                        // 1320.
                        if (workingArea.Contains(this.form.Bounds) == false)
                        {
                            // 調整分上下左右の間隔が変化するかもしれないが・・
                            form.Location = new Point(
                                Math.Max(0, this.form.Location.X - this.form.Bounds.Right + workingArea.Right),
                                Math.Max(0, this.form.Location.Y - this.form.Bounds.Bottom + workingArea.Bottom)
                                );
                        }
                    }
                }
                catch
                {
                    // never mind
                }
                finally
                {
                    // Releasing in finally means a parse failure or the missing-file return does
                    // not leave the mutex held against other processes.
                    formSettingsIOMutex.ReleaseMutex();
                }
            }

            /// <summary>
            /// フォーム設定を保存する
            /// </summary>
            private void storeFormSettings()
            {
                // Uses the same 100 ms wait as loading does. If another process holds the mutex
                // longer than that, this close stores nothing.
                if (!formSettingsIOMutex.WaitOne(formSettingIOMutexWaitTimeout, false))
                {
                    return;
                }

                string formSettingsFilePath = string.Format(individualFormSettingsFilePathFormat, this.formSettingsID);

                try
                {
                    // The old file is deleted before the new content is built. File.Delete does
                    // not throw for a missing file, so the first save works; a failure after this
                    // point leaves no file until the next successful save.
                    File.Delete(formSettingsFilePath);

                    XmlDocument xmlDocument = new XmlDocument();
                    // Builds a formSettings root with an optional help element carrying a shown
                    // attribute for command forms, plus a size element with width and height
                    // attributes. This is the shape applyStoredFormSettings queries.
                    xmlDocument.AppendChild(xmlDocument.CreateElement("formSettings"));

                    CommandForm commandForm = form as CommandForm;
                    if (commandForm != null)
                    {
                        XmlElement helpElement = xmlDocument.CreateElement("help");
                        xmlDocument.DocumentElement.AppendChild(helpElement);
                        // Lower-cased so the attribute reads "true" or "false"; bool.Parse accepts
                        // either case when the file is loaded.
                        helpElement.SetAttribute("shown", commandForm.ShowHelp.ToString().ToLower());
                    }

                    XmlElement sizeElement = xmlDocument.CreateElement("size");
                    xmlDocument.DocumentElement.AppendChild(sizeElement);
                    // Writes the remembered Normal-state size from formSettingsSize rather than
                    // form.Size, so a form closed while maximized still stores its restored size.
                    sizeElement.SetAttribute("width", this.formSettingsSize.Width.ToString());
                    sizeElement.SetAttribute("height", this.formSettingsSize.Height.ToString());

                    // A failing Save, like any other failure in this try, falls into the empty
                    // catch, so settings IO never stops the form from closing.
                    xmlDocument.Save(formSettingsFilePath);
                }
                catch
                {
                    // never mind
                }
                finally
                {
                    formSettingsIOMutex.ReleaseMutex();
                }
            }

            /// <summary>
            /// ウィンドウを最前面に表示
            /// </summary>
            /// <returns></returns>
            public override bool ActivateWindow()
            {
                // A minimized form is first set back to Normal and then activated. The method
                // returns true whether or not activation took effect.
                if (this.form.WindowState == FormWindowState.Minimized)
                {
                    this.RestoreWindow();
                }

                this.form.Activate();
                return true;
            }

            /// <summary>
            /// ウィンドウを縮小状態にする
            /// </summary>
            public override void MinimizeWindow()
            {
                this.form.WindowState = FormWindowState.Minimized;
            }

            /// <summary>
            /// ウィンドウを通常状態に戻す
            /// </summary>
            public override void RestoreWindow()
            {
                // ActivateWindow uses this method. Assigning Normal also un-maximizes a maximized
                // form.
                this.form.WindowState = FormWindowState.Normal;
            }

            /// <summary>
            /// ウィンドウを閉じる
            /// </summary>
            /// <param name="forced">強制終了するか</param>
            /// <returns></returns>
            public override bool Close(bool forced)
            {
                //フォームが閉じるまで待つ
                this.form.Close();

                // Polls up to 10 times at 10 ms, about 100 ms in total, and returns true as soon
                // as the form reports IsDisposed. Thread.Sleep blocks the calling thread for that
                // time.
                for (int i = 0; i < 10; i++)
                {
                    System.Threading.Thread.Sleep(10);
                    if (this.form.IsDisposed)
                    {
                        return true;
                    }
                }

                //強制終了なら廃棄しにかかる
                if (forced)
                {
                    // Dispose is called only when closing is forced, and it tears the form down
                    // even if its closing did not complete. Otherwise the result reports whether
                    // the form was disposed.
                    this.form.Dispose();
                }

                return this.form.IsDisposed;
            }

            /// <summary>
            /// MainHundle
            /// </summary>
            public override int WindowHandle
            {
                get
                {
                    // Converts the form's handle to Int32. Reading Handle creates the window
                    // handle if it does not exist yet.
                    return this.form.Handle.ToInt32();
                }
            }

            /// <summary>
            /// taskListで管理するかどうか
            /// </summary>
            public override bool IsTopLevel
            {
                get
                {
                    // Mirrors Form.TopLevel, so a form hosted as a child control reports false.
                    return this.form.TopLevel;
                }
            }

            /// <summary>
            /// ウィンドウ位置調整の対象かどうか
            /// コマンドフォームとリストアップフォームMatCommandプロレスを起動できるので対象とする
            /// </summary>
            public override bool IsRelocateTarget
            {
                get
                {
                    // Only command forms and listup report forms are moved by RelocateWindowWith;
                    // all other forms keep their own position.
                    return (form is CommandForm) || (form is ListupReportForm);
                }
            }

            /// <summary>
            /// Window 位置とサイズ
            /// </summary>
            public override Rectangle WindowRectangle
            {
                get
                {
                    // DesktopBounds uses desktop coordinates, which matches the contract of the
                    // base property for both get and set.
                    return this.form.DesktopBounds;
                }

                set
                {
                    this.form.DesktopBounds = value;
                }
            }
        }

        /// <summary>
        /// MatCommand起動/Windowタイトルタイトル/RMATからの起動情報 保持
        /// </summary>
        private class ChildMatCommandWindowListViewItem : ChildWindowListViewItem
        {
            /// <summary>
            /// 起動プロセス
            /// </summary>
            private readonly Process process;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="text">Windowのタイトルバーに表示する文字列</param>
            /// <param name="process">MatCommandプロセス</param>
            public ChildMatCommandWindowListViewItem(string text, Process process)
                : base(process, text)
            {
                // Keeps a typed Process next to the base's object ChildItem. The icon column uses
                // the executable path as the image key, so an icon appears only if the list view's
                // image list holds an image under that exact key. Column 2 shows the file name and
                // the arguments; for example, dir\foo.exe started with "-a" shows "foo.exe -a".
                this.process = process;

                // 『アイコン』列にファイルのアイコンを表示するように
                this.ImageKey = process.StartInfo.FileName;

                // サブアイテム表示
                this.SubItems.Add(string.Format("{0} {1}", new FileInfo(process.StartInfo.FileName).Name, process.StartInfo.Arguments));
            }

            /// <summary>
            /// ウィンドウを最前面に表示する
            /// </summary>
            /// <returns></returns>
            public override bool ActivateWindow()
            {
                // An exited process has no window to bring forward, so the method returns false
                // without touching the foreground window.
                if (process.HasExited)
                {
                    return false;
                }

                // この処理を行わないと最前面に表示させることができない
                this.ListView.FindForm().Activate();

                // The result is whatever NativeMethodWrapper.SetForegroundWindow reports for the
                // value that GetMainThreadId derives from the process.
                return NativeMethodWrapper.SetForegroundWindow(GetMainThreadId(process));
            }

            /// <summary>
            /// Process Startの戻り値がtrueのタイミングでWindowが表示されないケースを吸収する
            /// このメソッドを呼んだのち、ActivateWindowを呼ぶこと
            /// </summary>
            /// <returns></returns>
            public bool WaitToAnyWindowVisible()
            {
                // Polls up to 30 times with a 100 ms sleep after each check. It returns true at
                // the first visible check, which can be immediate, and gives up with false after
                // roughly 3 seconds.
                for (int i = 0; i < 30; ++i)
                {
                    if (NativeMethodWrapper.IsWindowVisible(GetMainThreadId(this.process)))
                    {
                        return true;
                    }

                    Thread.Sleep(100);
                }

                return false;
            }

            /// <summary>
            /// ウィンドウを縮小状態にする
            /// </summary>
            public override void MinimizeWindow()
            {
                // CloseWindow from user32 minimizes a window rather than destroying it. Where that
                // entry point is missing, the call is skipped silently.
                try { CloseWindow(process.MainWindowHandle); } catch (EntryPointNotFoundException) { }
            }

            /// <summary>
            /// ウィンドウを通常状態に戻す
            /// </summary>
            public override void RestoreWindow()
            {
                // Applies the SW_SHOWNORMAL show state to the process's main window; as in
                // MinimizeWindow, a missing entry point makes this a no-op.
                try { ShowWindow(process.MainWindowHandle, SW_SHOWNORMAL); } catch (EntryPointNotFoundException) { }
            }

            /// <summary>
            /// ウィンドウを閉じる
            /// </summary>
            /// <param name="forced">強制終了するか</param>
            /// <returns></returns>
            public override bool Close(bool forced)
            {
                //ウィンドウを閉じるメッセージをポストする(user32の無いMonoではCloseMainWindowがプロセスを終了させる)
                try { WindowMessage.PostMessage(process.MainWindowHandle, WM_SYSCOMMAND, new IntPtr(SC_CLOSE), IntPtr.Zero); } catch (EntryPointNotFoundException) { process.CloseMainWindow(); }

                // MATコマンド側でDialogを作成し、メッセージ処理で一瞬待ちが発生する
                foreach (int i in Enumerable.Range(0, 10))
                {
                    // The posted WM_SYSCOMMAND with SC_CLOSE asks the window to close as if its
                    // close box were used, and does not wait for it. This loop then pumps messages
                    // with Application.DoEvents ten times at 10 ms, so that whatever removes this
                    // item from its ListView can run on this thread. The method returns true once
                    // ListView is null.
                    Thread.Sleep(10);
                    Application.DoEvents();

                    //リストビューから削除されていれば閉じたとみなす
                    if (this.ListView == null)
                    {
                        return true;
                    }
                }

                // If the item is still listed after about 100 ms, a forced close kills the process
                // and reports success at once, without waiting for it to exit. An unforced close
                // reports false and leaves the close request pending.
                if (forced)
                {
                    this.process.Kill();
                    return true;
                }
                return false;
            }

            /// <summary>
            /// MainHundle
            /// </summary>
            public override int WindowHandle
            {
                get
                {
                    // Reads Process.MainWindowHandle, which is zero while the process has no main
                    // window.
                    return process.MainWindowHandle.ToInt32();
                }
            }

            /// <summary>
            /// taskListで管理するかどうか
            /// </summary>
            public override bool IsTopLevel
            {
                get
                {
                    // External command processes always count as top-level windows.
                    return true;
                }
            }

            /// <summary>
            /// MatCommandプロレスを起動できるので、MatCommandに対して常に移動可能
            /// </summary>
            public override bool IsRelocateTarget
            {
                // Process windows are always candidates for RelocateWindowWith, whatever the
                // command.
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// Window位置とサイズ
            /// </summary>
            public override Rectangle WindowRectangle
            {
                get
                {
                    RECT rect = new RECT();
                    int found;
                    // GetWindowRect returns nonzero on success. A failure or a missing entry point
                    // both yield Rectangle.Empty, so callers see a size of 0 by 0.
                    try { found = GetWindowRect(this.process.MainWindowHandle, ref rect); } catch (EntryPointNotFoundException) { found = 0; }
                    if (found == 0)
                    {
                        return Rectangle.Empty;
                    }
                    else
                    {
                        // Converts edges to a position plus a size. Example: left 10, top 20,
                        // right 810, bottom 620 becomes (10, 20, 800, 600).
                        return new Rectangle(rect.left, rect.top, rect.right - rect.left, rect.bottom - rect.top);
                    }
                }

                set
                {
                    // A zero hWndInsertAfter with no flags also raises the window to the top of
                    // the Z order while it sets position and size. The call's return value is
                    // ignored.
                    try { SetWindowPos(this.process.MainWindowHandle, IntPtr.Zero, value.X, value.Y, value.Width, value.Height, 0); } catch (EntryPointNotFoundException) { }
                }
            }

            /// <summary>
            /// アクティブウィンドウを表示
            /// </summary>
            private const int SW_SHOWNORMAL = 4;

            /// <summary>
            /// システムコマンドメッセージ
            /// </summary>
            private const uint WM_SYSCOMMAND = 0x0112;

            /// <summary>
            /// ウィンドウを閉じるシステムコマンド
            /// </summary>
            private const int SC_CLOSE = 0xF060;

            /// <summary>
            /// ウィンドウを閉じる
            /// </summary>
            /// <param name="hWnd">ウィンドウのハンドル</param>
            /// <returns></returns>
            [DllImport("user32.dll", EntryPoint = "CloseWindow")]
            private static extern bool CloseWindow(IntPtr hWnd);

            /// <summary>
            /// ウィンドウの表示状態を取得し、変更する
            /// </summary>
            /// <param name="hWnd">ウィンドウのハンドル</param>
            /// <param name="nCmdShow">表示状態</param>
            [DllImport("user32.dll", EntryPoint = "ShowWindow")]
            private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

            /// <summary>
            /// 外側の高さと幅を取得
            /// </summary>
            /// <param name="hwnd">ウィンドウのハンドル</param>
            /// <param name="lpRect">RECTアドレス</param>
            /// <returns></returns>
            [DllImport("user32.dll", EntryPoint = "GetWindowRect")]
            private static extern int GetWindowRect(IntPtr hwnd, ref RECT lpRect);

            /// <summary>
            /// 表示位置を設定
            /// </summary>
            /// <param name="hWnd">ウィンドウのハンドル</param>
            /// <param name="hWndInsertAfter">Zオーダーの基準となるウィンドウのハンドル</param>
            /// <param name="x">ウィンドウの左上隅のX位置を指定</param>
            /// <param name="y">ウィンドウの左上隅のY位置を指定</param>
            /// <param name="width">ウィンドウの幅が指定</param>
            /// <param name="height">ウィンドウの高さが指定</param>
            /// <param name="flags">サイズや位置の変更に関するオプション</param>
            /// <returns></returns>
            [DllImport("user32.dll", EntryPoint = "SetWindowPos")]
            private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int width, int height, SWP flags);

            /// <summary>
            /// オプション
            /// </summary>
            // ReSharper disable InconsistentNaming
            // ReSharper disable UnusedMember.Local
            private enum SWP
            {
                /// <summary>
                /// These are bit flags, combined with | for SetWindowPos; the only call in this
                /// class passes 0, so none of them are set.
                /// </summary>
                NOSIZE = 0x0001,
                NOMOVE = 0x0002,
                NOZORDER = 0x0004,
                NOREDRAW = 0x0008,
                NOACTIVATE = 0x0010,
                FRAMECHANGED = 0x0020,
                SHOWWINDOW = 0x0040,
                HIDEWINDOW = 0x0080,
                NOCOPYBITS = 0x0100,
                NOOWNERZORDER = 0x0200,
                NOSENDCHANGING = 0x0400
            }

            /// <summary>
            /// ウィンドウ外縁の範囲
            /// </summary>
            private struct RECT
            {
                /// <summary>
                /// The field order left, top, right, bottom must match the native rectangle layout
                /// that GetWindowRect fills by reference.
                /// </summary>
                public int left;
                public int top;
                public int right;
                public int bottom;
            }
            // ReSharper restore InconsistentNaming
            // ReSharper restore UnusedMember.Local
        }

        #endregion ChildFormリスト関連

        #region 検索リスト関連

        /// <summary>
        /// 検索結果リストの並べ替え
        /// </summary>
        private class SearchListViewSorter : IComparer
        {
            /// <summary>
            /// ヘッダのカラム
            /// </summary>
            public enum HeaderColumn
            {
                /// <summary>
                /// コマンド
                /// </summary>
                Command = 0,
                /// <summary>
                /// 内容
                /// </summary>
                Contents = 1
            }

            /// <summary>
            /// 並べ替え対象のカラム
            /// </summary>
            private HeaderColumn _column;

            /// <summary>
            /// 並び順
            /// </summary>
            private SortOrder _order;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            public SearchListViewSorter()
            {
                // Sorting starts on the Command column in ascending order.
                this._column = HeaderColumn.Command;
                this._order = SortOrder.Ascending;
            }

            /// <summary>
            /// 並べ替え対象のカラム
            /// 同じカラムを指定すると並び順を反転する
            /// </summary>
            public HeaderColumn Column
            {
                get
                {
                    return this._column;
                }

                set
                {
                    // Choosing the column already in use flips the direction; choosing a different
                    // column always restarts at Ascending. Example: Command ascending, then set
                    // Command gives descending, set Command again gives ascending, and set
                    // Contents gives Contents ascending.
                    if (this._column == value)
                    {
                        if (this._order == SortOrder.Ascending)
                        {
                            this._order = SortOrder.Descending;
                        }
                        else
                        {
                            this._order = SortOrder.Ascending;
                        }
                    }
                    else
                    {
                        this._order = SortOrder.Ascending;
                    }

                    this._column = value;
                }
            }

            /// <summary>
            /// アイテム比較
            /// </summary>
            /// <param name="x"></param>
            /// <param name="y"></param>
            /// <returns></returns>
            public int Compare(object x, object y)
            {
                ListViewItem itemX = (ListViewItem)x;
                ListViewItem itemY = (ListViewItem)y;

                // The column value doubles as the subitem index. Command is subitem 0, which is
                // the item's own text, and Contents is subitem 1, so every item needs at least two
                // subitems when sorting by Contents.
                string textX = itemX.SubItems[(int)this._column].Text;
                string textY = itemY.SubItems[(int)this._column].Text;

                // Uses culture-sensitive string comparison; Descending only negates the result, so
                // equal texts stay equal in both directions.
                int compareResult = string.Compare(textX, textY);
                if (this._order == SortOrder.Descending)
                {
                    compareResult = -compareResult;
                }

                return compareResult;
            }
        }

        /// <summary>
        /// コマンド入力用ツールストリップテキストボックス
        /// </summary>
        private class ToolStripTextBoxCommand : ToolStripTextBox
        {
            /// <summary>
            /// Shift+Tabでツールバーの前の項目にフォーカスを移す
            /// </summary>
            /// <param name="m"></param>
            /// <param name="keyData"></param>
            /// <returns></returns>
            protected override bool ProcessCmdKey(ref Message m, Keys keyData)
            {
                // Shift+Tab is handled here, so focus moves backwards out of the text box onto
                // CompactModeToolItem. Returning true stops any further processing of the key.
                if (keyData == (Keys.Shift | Keys.Tab))
                {
                    // The owning tool strip must sit on a MainForm, otherwise this cast throws.
                    MainForm mainForm = (MainForm)this.Owner.FindForm();
                    mainForm.MainToolStrip.Select();
                    mainForm.CompactModeToolItem.Select();
                    return true;
                }

                // All other keys, plain Tab included, keep the default handling.
                return base.ProcessCmdKey(ref m, keyData);
            }

            /// <summary>
            /// 幅は指定した幅のまま (Monoでは推奨幅が0になる)
            /// </summary>
            /// <param name="constrainingSize"></param>
            /// <returns></returns>
            public override Size GetPreferredSize(Size constrainingSize)
            {
                // Keeps whatever Width is set on the control and takes only the height from the
                // base calculation, so layout never resizes the box to the base's preferred width.
                return new Size(this.Width, base.GetPreferredSize(constrainingSize).Height);
            }
        }

        #endregion 検索リスト関連

        #region Scan Menu作成

        /// <summary>
        /// Scanメニュー制御
        /// </summary>
        private class ScanController
        {
            /// <summary>
            /// スキャン停止させる必要があるコマンド
            /// </summary>
            private static string[] ScanStopCommands = new[]
            {
                "PMBU",   // パフォーマンスモニタ
                "MEM_HDD",
                "HDD_FDD",
                "HDD_MAT",
                "MEM_HDD_N",
                "HDD_MAT_N",
                "HDD_HDD",
                "HDD_HDD_N",
                "CMOD",
                "CMODI",
                "ADTM",
                "CHLM",
                "XPAT",
                "XHDC",
                "XHDCN",
                "CFCS",
                "LOAD"    // PCProのみで使用するコマンドファイル読み込み
            };

            /// <summary>
            /// Scanメニュー
            /// </summary>
            private ToolStripMenuItem ScanMenu;

            /// <summary>
            /// Alarm Collectメニュー
            /// </summary>
            private ToolStripMenuItem AlarmMenu;

            /// <summary>
            /// スータス Collectメニュー
            /// </summary>
            private ToolStripMenuItem TrafficMenu;

            /// <summary>
            /// スキャン中止メニュー
            /// </summary>
            private ToolStripMenuItem AbortMenu;

            /// <summary>
            /// ツールバーのScanボタン
            /// </summary>
            private ToolStripButton ScanButton;

            /// <summary>
            /// ツールバーのAlarm Collectボタン
            /// </summary>
            private ToolStripButton AlarmButton;

            /// <summary>
            /// ツールバーのスータス Collectボタン
            /// </summary>
            private ToolStripButton TrafficButton;

            /// <summary>
            /// ツールバーのスキャン中止ボタン
            /// </summary>
            private ToolStripButton AbortButton;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="scanMenu"></param>
            /// <param name="alarmMenu"></param>
            /// <param name="trafficMenu"></param>
            /// <param name="abortMenu"></param>
            /// <param name="scanButton"></param>
            /// <param name="alarmButton"></param>
            /// <param name="trafficButton"></param>
            /// <param name="abortButton"></param>
            public ScanController(ToolStripMenuItem scanMenu, ToolStripMenuItem alarmMenu, ToolStripMenuItem trafficMenu, ToolStripMenuItem abortMenu, ToolStripButton scanButton, ToolStripButton alarmButton, ToolStripButton trafficButton, ToolStripButton abortButton)
            {
                // Stores the four menu items and four toolbar buttons as matching pairs. The
                // parameterless SetScanMenuStatus sets each menu item together with its paired
                // button.
                ScanMenu = scanMenu;
                AlarmMenu = alarmMenu;
                TrafficMenu = trafficMenu;
                AbortMenu = abortMenu;
                ScanButton = scanButton;
                AlarmButton = alarmButton;
                TrafficButton = trafficButton;
                AbortButton = abortButton;
            }

            /// <summary>
            /// スキャン開始
            /// </summary>
            public void Scanning()
            {
                // 処理開始
                NativeMethodWrapper.Scanning();

                //MainFormメニュー位置から
                this.SetScanMenuStatus();
            }

            /// <summary>
            /// アラームスキャン開始
            /// </summary>
            public void CollectAlarm()
            {
                // 処理開始
                NativeMethodWrapper.CollectAlarm();

                //MainFormメニュー位置から
                this.SetScanMenuStatus();
            }

            /// <summary>
            /// スータスデージェット開始 開通も含む
            /// </summary>
            public void CollectTraffic()
            {
                // 処理開始
                NativeMethodWrapper.CollectTraffic();

                //MainFormメニュー位置から
                this.SetScanMenuStatus();
            }

            /// <summary>
            /// スキャン中止
            /// </summary>
            public void AbortCollecting()
            {
                // 処理開始
                NativeMethodWrapper.AbortCollecting();

                //MainFormメニュー位置から
                this.SetScanMenuStatus();
            }

            /// <summary>
            /// スキャン中断 Mat Comand実行時に行う
            /// </summary>
            /// <returns>scan stop成功：true/失敗：false</returns>
            public bool SuspendScanning()
            {
                // Defaults to success, so when no suspension call is made the method still returns
                // true.
                bool isScanStop = true;

                // 現在スキャン中か否かを確認
                bool isScanning = false;
                // CheckScanning fills the same flag that SetScanMenuStatus calls processing.
                // NativeMethodWrapper.SuspendScanning is called only when that flag is false, and
                // its result becomes the return value; the initial false decides the branch if
                // CheckScanning leaves the flag unchanged.
                NativeMethodWrapper.CheckScanning(ref isScanning);
                if (isScanning == false)
                {
                    isScanStop = NativeMethodWrapper.SuspendScanning();
                }

                return isScanStop;
            }

            /// <summary>
            /// スキャン再開 Commnadコマンド実行時に行う
            /// </summary>
            /// <returns>スキャン再開成功：true/失敗：false</returns>
            public bool ResumeScanning()
            {
                bool isScanResumed = true;

                // 現在スキャン中止中か否かを確認
                bool isScanning = true;
                // Mirrors SuspendScanning with the flag starting true.
                // NativeMethodWrapper.ResumeScanning is called only when the flag is still true
                // after CheckScanning; otherwise the method returns true without a native call.
                NativeMethodWrapper.CheckScanning(ref isScanning);
                if (isScanning == true)
                {
                    isScanResumed = NativeMethodWrapper.ResumeScanning();
                }

                return isScanResumed;
            }

            /// <summary>
            /// 内部モード切断
            /// </summary>
            public bool ScanDisconnect()
            {
                // Returns the native result unchanged and does not refresh the menus or buttons.
                return NativeMethodWrapper.ScanDisconnect();
            }

            /// <summary>
            /// ScanMenuの状態を設定
            /// </summary>
            public void SetScanMenuStatus()
            {
                // スキャン実行状態取得
                bool isScanning = false;
                bool isAlarmScanning = false;
                bool isTrafficScanning = false;
                // One native call returns three separate flags: normal scanning, alarm collection
                // and status collection.
                NativeMethodWrapper.GetScanStatus(ref isScanning, ref isAlarmScanning, ref isTrafficScanning);

                // 現在処理中か否か
                bool isProcessing = false;
                // A separate processing flag gates the collect and abort entries but not Scan.
                // Example: scanning on, nothing collecting and not processing enables Scan, Alarm
                // and Traffic, disables Abort and checks only Scan. With alarm collection running
                // and processing true, all four entries are disabled while Scan and Alarm stay
                // checked.
                NativeMethodWrapper.CheckScanning(ref isProcessing);

                // スキャンメニュー
                ScanMenu.Enabled = ScanButton.Enabled = (isAlarmScanning == false) && (isTrafficScanning == false);

                // アラームアクセスメニュー
                AlarmMenu.Enabled = AlarmButton.Enabled = isScanning && (isProcessing == false);

                // スタータスデータ収集メニュー
                TrafficMenu.Enabled = TrafficButton.Enabled = isScanning && (isProcessing == false);

                // データ収集中断メニュー
                AbortMenu.Enabled = AbortButton.Enabled = ((isAlarmScanning | isTrafficScanning) && (isProcessing == false));

                // スキャンメニュー
                ScanMenu.Checked = ScanButton.Checked = isScanning;

                // アラームアクセスメニュー
                AlarmMenu.Checked = AlarmButton.Checked = isAlarmScanning;

                // スタータスデータ収集メニュー
                TrafficMenu.Checked = TrafficButton.Checked = isTrafficScanning;
            }

            /// <summary>
            /// ScanMenuの状態を設定(RMATキー辞書から起動した時のためのオーバーロード)
            /// </summary>
            public void SetScanMenuStatus(bool StartFromRMAT)
            {
                // スキャン実行状態取得
                bool isScanning = false;
                bool isAlarmScanning = false;
                bool isTrafficScanning = false;
                // Unlike the parameterless version, this overload does not read the processing
                // flag. When the program was started from RMAT, only the four menu items are
                // disabled; otherwise menus and buttons follow the same rules without the
                // processing check. The checked states are updated from the scan status in both
                // cases.
                NativeMethodWrapper.GetScanStatus(ref isScanning, ref isAlarmScanning, ref isTrafficScanning);

                // RMATの辞書からPCProを起動した場合は各メニュー使用不可
                if (StartFromRMAT)
                {
                    // スキャンメニュー
                    ScanMenu.Enabled = false;

                    // アラームアクセスメニュー
                    AlarmMenu.Enabled = false;

                    // スタータスデータ収集メニュー
                    TrafficMenu.Enabled = false;

                    // データ収集中断メニュー
                    AbortMenu.Enabled = false;
                }
                else
                {
                    // スキャンメニュー
                    ScanMenu.Enabled = ScanButton.Enabled = (isAlarmScanning == false) && (isTrafficScanning == false);

                    // アラームアクセスメニュー
                    AlarmMenu.Enabled = AlarmButton.Enabled = isScanning;

                    // スタータスデータ収集メニュー
                    TrafficMenu.Enabled = TrafficButton.Enabled = isScanning;

                    // データ収集中断メニュー
                    AbortMenu.Enabled = AbortButton.Enabled = (isAlarmScanning | isTrafficScanning);
                }

                // スキャンメニュー
                ScanMenu.Checked = ScanButton.Checked = isScanning;

                // アラームアクセスメニュー
                AlarmMenu.Checked = AlarmButton.Checked = isAlarmScanning;

                // スタータスデータ収集メニュー
                TrafficMenu.Checked = TrafficButton.Checked = isTrafficScanning;
            }

            /// <summary>
            /// Mat Command実行時にスキャン中断させる必要があるコマンドかを判断する
            /// </summary>
            /// <param name="command">コマンド文字列</param>
            /// <returns>スキャン停止が必要なコマンド：true、それ以外：false</returns>
            public bool IsNecessityScanningStop(string command)
            {
                bool isNecessity = false;

                // Uses an exact, case-sensitive match against the fixed list, so a null or
                // differently cased command returns false. Example: "CMOD" returns true, while
                // "cmod" and "CMOD " return false.
                foreach (string c in ScanStopCommands)
                {
                    if (c.Equals(command))
                    {
                        isNecessity = true;
                        break;
                    }
                }

                return isNecessity;
            }
        }

        #endregion Scan Menu作成

        #region 同一ユーザ多重起動の抑止(プロトコル_DLL-DLL間)

        /// <summary>
        /// 同じユーザーがどのセッションでの起動状態かを判別する
        /// 同時起動の件数制限を行うか
        /// </summary>
        private static class SameUserOtherSessionDeterminer
        {
            /// <summary>
            /// SameUserState
            /// </summary>
            private enum State
            {
                /// <summary>
                /// 同一ユーザのセッションは起動していない
                /// </summary>
                SameUserSessionIsNotExist,
                /// <summary>
                /// 同一ユーザ且つ同一セッションは起動している
                /// </summary>
                SameUserSameSessionIsExist,
                /// <summary>
                /// 同一ユーザ且つ他のセッションは起動している
                /// </summary>
                SameUserOtherSessionIsExist,
                /// <summary>
                /// 同時に起動できるセッション数を超過
                /// </summary>
                OverSessionCount,
                /// <summary>
                /// 同時に起動できるコマンド数をを超過
                /// </summary>
                OverAppCountPerSession,
                /// <summary>
                /// Mutex待ちでエラー発生
                /// </summary>
                FailedToWait
            }

            /// <summary>
            /// 同時に起動できるセッション数
            /// </summary>
            private const int MaxSessionCount = 16;

            /// <summary>
            /// セッションごとに同時に起動できる数
            /// </summary>
            private const int MaxAppCountPerSession = 16;

            /// <summary>
            /// 起動判定用Mutexの待ち時間(ミリ秒)
            /// </summary>
            private const int LimitStartintAppWaitTimeout = 60000;

            /// <summary>
            /// ユーザ単位のセマフォ名書式
            /// </summary>
            private const string GlobalSemaphoreNameFormat = @"Global\PCPro_SystemSemaphore_{0}";

            /// <summary>
            /// ユーザ・セッション単位のセマフォ名書式
            /// </summary>
            private const string GlobalSemaphoreNameFormatWithSessionId = @"Global\PCPro_SystemSemaphore_{0}_{1}";

            /// <summary>
            /// 同一ユーザのセッション数を制御するセマフォ
            /// </summary>
            static SemaphoreHelper systemSemaphore;

            /// <summary>
            /// 同一ユーザの同一セッション内の起動数を制御するセマフォ
            /// </summary>
            static SemaphoreHelper systemSemaphoreWithSessionId;

            /// <summary>
            /// プログラムを起動可能かどうか
            /// </summary>
            /// <param name="appTitle">アプリケーションのタイトル</param>
            /// <param name="message">起動不可な場合:不可の理由/起動可能な場合:空文字列</param>
            /// <returns>true:起動可能/false:起動不可</returns>
            public static bool IsAllowedAppStart(string appTitle, out string message)
            {
                // Cleared first, so callers get an empty message whenever the start is allowed.
                message = string.Empty;
                try
                {
                    // Both MaxSessionCount and MaxAppCountPerSession are 16.
                    switch (SameUserOtherSessionDeterminer.GetAuthority(MaxSessionCount, MaxAppCountPerSession))
                    {
                        // Either no other instance exists for this user, or the others run in the
                        // current session. The start may go ahead, and GetAuthority has already
                        // taken a slot in both semaphores.
                        case State.SameUserSessionIsNotExist:
                        case State.SameUserSameSessionIsExist:
                            //起動可能
                            return true;

                        // Another session of the same user already runs the program; appTitle is
                        // formatted into the resource text.
                        case State.SameUserOtherSessionIsExist:
                            //同一ユーザで他セッションで起動しているのでエラー
                            message = string.Format(Resources.MessageErrorSameUserOtherSession, appTitle);
                            return false;

                        // Either limit has been reached; both cases show the same count-over
                        // message.
                        case State.OverSessionCount:
                        case State.OverAppCountPerSession:
                            //起動数が上限を超えているのでエラー
                            message = string.Format(Resources.MessageErrorExectionCountOver, appTitle);
                            return false;

                        // Reached only for FailedToWait, which covers a mutex wait that timed out
                        // after 60 seconds and exceptions while taking a semaphore slot.
                        default:
                            message = Resources.MessageStartFailed;
                            return false;
                    }
                }
                catch (Exception e)
                {
                    // Any exception thrown out of GetAuthority ends here, for example one from
                    // creating the named objects or an AbandonedMutexException from the wait. The
                    // message is the generic start-failed text, a blank line, then the exception
                    // message.
                    message =
                        Resources.MessageStartFailed
                        + "\n\n"
                        + e.Message;
                    return false;
                }
            }

            /// <summary>
            /// 起動可能かどうか判定
            /// </summary>
            /// <param name="maxSessionCount">同時に起動できるセッション数</param>
            /// <param name="maxAppCountPerSession">同時に起動できるコマンド数</param>
            /// <returns>起動可能かどうか</returns>
            static State GetAuthority(int maxSessionCount, int maxAppCountPerSession)
            {
                // Starts as FailedToWait and is overwritten as the checks proceed.
                State sameUserState = State.FailedToWait;

                // 判定中は他のプロセスの判定を待たせる
                Mutex mutex = CreateMutexForRestrictStart();
                // Waits up to 60 seconds on a per-user global mutex, so only one starting process
                // at a time creates or inspects the semaphores. On timeout the method returns
                // before the try block, so nothing is released.
                if (!mutex.WaitOne(LimitStartintAppWaitTimeout))
                {
                    sameUserState = State.FailedToWait;
                    return sameUserState;
                }

                try
                {
                    // Names with the Global prefix live in the machine-wide kernel namespace, so
                    // processes of this user in every logon session open the same objects. The
                    // per-session name adds the session ID, so user u in session 2 gets the first
                    // name with u and the second with u and 2.
                    string name = string.Format(GlobalSemaphoreNameFormat, Environment.UserName);
                    int session = Process.GetCurrentProcess().SessionId;
                    string nameWithSessionId = string.Format(GlobalSemaphoreNameFormatWithSessionId, Environment.UserName, session);

                    // ユーザ単位のセマフォを作成または参照する
                    systemSemaphore = new SemaphoreHelper(maxSessionCount, maxSessionCount, name);
                    // When the user-level semaphore is newly created, no process of this user has
                    // it open yet. This session's semaphore is then created as well, and the state
                    // becomes SameUserSessionIsNotExist.
                    if (systemSemaphore.IsNewCreate)
                    {
                        // 同一ユーザはまだ起動していない
                        systemSemaphoreWithSessionId = new SemaphoreHelper(maxAppCountPerSession, maxAppCountPerSession, nameWithSessionId);

                        sameUserState = State.SameUserSessionIsNotExist;
                    }
                    else
                    {
                        // 同一ユーザがすでに起動している
                        systemSemaphoreWithSessionId = new SemaphoreHelper(maxAppCountPerSession, maxAppCountPerSession, nameWithSessionId);

                        // Here the user-level semaphore already existed. If this session's
                        // semaphore is newly created, the user's other instances are treated as
                        // running in another session, and the method returns before taking any
                        // slot. If it already existed, another instance runs in this same session.
                        if (systemSemaphoreWithSessionId.IsNewCreate)
                        {
                            // 他のセッションで起動している
                            return State.SameUserOtherSessionIsExist;
                        }
                        else
                        {
                            // 同一セッションで起動している
                            sameUserState = State.SameUserSameSessionIsExist;
                        }
                    }

                    //----------------------------------------
                    // セッション数をカウントアップ
                    try
                    {
                        // WaitOne(0) takes one slot without blocking. False means every user-level
                        // slot is taken, so OverSessionCount is returned with nothing held.
                        if (!systemSemaphore.WaitOne(0))
                        {
                            return State.OverSessionCount;
                        }
                    }
                    catch (Exception)
                    {
                        return State.FailedToWait;
                    }

                    //----------------------------------------
                    // セッション内の起動数をカウントアップ
                    try
                    {
                        // Next, one slot of the per-session semaphore is taken. A failure or an
                        // exception is recorded in the state instead of returning at once, so the
                        // user-level slot just taken can be given back.
                        if (!systemSemaphoreWithSessionId.WaitOne(0))
                        {
                            sameUserState = State.OverAppCountPerSession;
                        }
                    }
                    catch (Exception)
                    {
                        sameUserState = State.FailedToWait;
                    }

                    // Gives back the user-level slot when the per-session slot was not obtained,
                    // so the two counts stay in step. On success both slots stay held until
                    // ReleaseAuthority.
                    if (
                        (sameUserState == State.OverAppCountPerSession)
                        || (sameUserState == State.FailedToWait)
                        )
                    {
                        systemSemaphore.Release();
                    }

                    return sameUserState;
                }
                finally
                {
                    // Released on every return inside the try, so the next starting process can
                    // run its check.
                    mutex.ReleaseMutex();
                }
            }

            /// <summary>
            /// GetAuthorityメソッドで獲得した情報を破棄する
            /// </summary>
            public static void ReleaseAuthority()
            {
                // Gives back one slot of each semaphore stored by the last GetAuthority call. A
                // field is skipped if it is still null because GetAuthority never got that far,
                // and any exception from Release is swallowed.
                try
                {
                    if (systemSemaphore != null)
                    {
                        systemSemaphore.Release();
                    }

                    if (systemSemaphoreWithSessionId != null)
                    {
                        systemSemaphoreWithSessionId.Release();
                    }
                }
                catch (Exception)
                {
                }
            }

            /// <summary>
            /// 起動判定用の Mutexを作る
            /// </summary>
            /// <returns>Mutex</returns>
            private static Mutex CreateMutexForRestrictStart()
            {
                // A per-user name in the Global namespace, created unowned. GetAuthority creates a
                // new Mutex object for the name on each call and waits on it.
                return new Mutex(false, string.Format(@"Global\PCPro attempting to start with {0}", Environment.UserName));
            }
        }

        #endregion 同一ユーザ多重起動の抑止(プロトコル_DLL-DLL間)

        #region Key Board Hook

        /// <summary>
        /// KeyboardHookLParam 構造体情報
        /// </summary>
        public struct KeyboardHookLParam
        {
            /// <summary>
            /// A virtual-key code in the range 1 to 254.
            /// </summary>
            public int vkCode;

            /// <summary>
            /// ハードウェアスキャンコード
            /// </summary>
            public int scanCode;

            /// <summary>
            /// オプション情報
            /// </summary>
            public int flags;

            /// <summary>
            /// 時間
            /// </summary>
            public int time;

            /// <summary>
            /// キーメッセージに関連する追加情報
            /// </summary>
            public IntPtr dwExtraInfo;
        }

        /// <summary>
        /// キーボードのキーフック用デリゲート
        /// </summary>
        /// <param name="nCode">フックコード</param>
        /// <param name="wParam">WPARAM</param>
        /// <param name="keyboardHookLParam">LPARAM KeyboardHookLParam 構造体の情報</param>
        /// <returns>戻り値</returns>
        public delegate int HookProc(int nCode, IntPtr wParam, ref KeyboardHookLParam keyboardHookLParam);

        #endregion Key Board Hook

        #region 送信終了イベント処理遅延

        /// <summary>
        /// 強制クローズを実行するデリゲート
        /// </summary>
        private delegate void CompulsoryCloseDelegate();

        #endregion 送信終了イベント処理遅延

        /// <summary>
        /// ランプ状態を設定するデリゲート
        /// </summary>
        private delegate void SetLampStateDelegate();

        #region MAT Command Starter

        /// <summary>
        /// Mat Command管理クラス
        /// </summary>
        public class MatCommandProcessManager
        {
            /// <summary>
            /// コマンドプロレスを追加
            /// </summary>
            /// <param name="proc">コマンドプロレス</param>
            /// <param name="command">コマンド</param>
            /// <param name="objectId">起動したRMAT接続オブジェクトID</param>
            public void AddCommandProcess(Process proc, string command, uint objectId)
            {
                // Appends without checking for duplicates, so the same command can be tracked
                // several times.
                MatCommandProcess p = new MatCommandProcess(proc, command, objectId);
                this.CommandProcessList.Add(p);
            }

            /// <summary>
            /// 対象となっているプロレスListから指定プロレスを削除
            /// </summary>
            /// <param name="proc">対象プロレス</param>
            public void RemoveCommandProcess(Process proc)
            {
                // Searches from the end and stops at the first entry whose Proc equals proc, which
                // is the most recently added match.
                for (int i = this.CommandProcessList.Count - 1; 0 <= i; i--)
                {
                    if (proc.Equals(this.CommandProcessList[i].Proc))
                    {
                        //プロセスを完全に閉じる
                        proc.Close();
                        // Close and Dispose release the Process object's own resources; the
                        // external process keeps running if it has not exited. A Process that is
                        // not in the list is neither closed nor disposed.
                        proc.Dispose();

                        this.CommandProcessList.RemoveAt(i);
                        return;
                    }
                }
            }

            /// <summary>
            /// 処理中のプロレスが存在するか判断
            /// </summary>
            /// <returns>true:1件以上あり/false:0件</returns>
            public bool ProcessExists()
            {
                // Counts every tracked entry, including processes that have exited but have not
                // yet been removed.
                return this.CommandProcessList.Count > 0;
            }

            /// <summary>
            /// 指定されたコマンドのプロレスが処理中か判断
            /// </summary>
            /// <param name="command">コマンド</param>
            /// <returns>true:存在する/false:存在しない</returns>
            public bool ProcessExists(string command)
            {
                foreach (MatCommandProcess p in this.CommandProcessList)
                {
                    // Skips exited processes and matches the command exactly and case-sensitively.
                    if (!(p.Proc.HasExited) && p.Command.Equals(command))
                    {
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// 起動中のMatCommandCommandリストを返す
            /// </summary>
            /// <returns>起動中Mat CommandリストのList<string></returns>
            public List<string> GetExistsCommands()
            {
                // Lists every tracked command, whether its process has exited or not, sorted with
                // the default string comparison and with duplicates kept.
                List<string> commands = new List<string>();
                foreach (MatCommandProcess p in this.CommandProcessList)
                {
                    commands.Add(p.Command);
                }

                commands.Sort();
                return commands;
            }

            /// <summary>
            /// 指定コマンドのプロレスのウィンドウを最前面に出す
            /// </summary>
            /// <param name="command">コマンド</param>
            public void ShowWindowForeground(string command)
            {
                foreach (MatCommandProcess p in this.CommandProcessList)
                {
                    // Only the first running entry with that command is brought forward; later
                    // duplicates are ignored.
                    if (!(p.Proc.HasExited) && p.Command.Equals(command))
                    {
                        p.ShowWindowForeground();
                        break;
                    }
                }
            }

            /// <summary>
            /// 処理中のMatCommandプロレスを閉じる
            /// </summary>
            /// <param name="pbxName">接続PBX名</param>
            public bool ExitAllProcess(string pbxName)
            {
                // Walks the list from the end and asks each running process to close its main
                // window; this method never removes entries itself.
                for (int i = this.CommandProcessList.Count - 1; 0 <= i; i--)
                {
                    Process proc = this.CommandProcessList[i].Proc;
                    // Exited processes are skipped but stay listed. Under Mono, where
                    // Type.GetType("Mono.Runtime") is non-null, the zero-handle check is skipped;
                    // elsewhere a process without a main window is left alone.
                    // NativeMethodWrapper.IsEnableWindowClose, given the window handle and
                    // pbxName, must agree before CloseMainWindow is called.
                    if (!proc.HasExited)
                    {
                        // 次のMainWindow取得に失敗することがあるので、念のためプロセス情報を更新する
                        proc.Refresh();

                        // メインウィンドウを閉じてもいいプロレスなら(Monoでは他プロセスのMainWindowHandleは常に0)
                        if ((Type.GetType("Mono.Runtime") != null || !proc.MainWindowHandle.Equals(IntPtr.Zero))
                                && NativeMethodWrapper.IsEnableWindowClose(proc.MainWindowHandle, pbxName))
                        {
                            // メインウィンドウを閉じる
                            proc.CloseMainWindow();
                        }
                    }
                }

                // プロレス終了を3秒待つ
                for (int i = 0; i < 30; ++i)
                {
                    // 0.1秒Sleep
                    Thread.Sleep(100);

                    // Returns true only once the list is empty, which happens only through
                    // RemoveCommandProcess. This loop sleeps 30 times for 100 ms without pumping
                    // messages, so removals must come from another thread or the result is false
                    // after about 3 seconds.
                    if (this.CommandProcessList.Count == 0)
                    {
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// Mat CommandのProcess管理Listクラス
            /// </summary>
            private List<MatCommandProcess> CommandProcessList = new List<MatCommandProcess>();
        }

        /// <summary>
        /// Mat Commandのプロレス固有情報
        /// </summary>
        private class MatCommandProcess
        {
            /// <summary>
            /// Mat Commandのプロセス
            /// </summary>
            public readonly Process Proc;

            /// <summary>
            /// Mat Command
            /// </summary>
            public readonly string Command;

            /// <summary> RMAT Connectionオブジェクトインスタンス固有のID </summary>
            public readonly uint ObjectId;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="proc">プロセス</param>
            /// <param name="command">Mat Command</param>
            /// <param name="objectId">起動したRMAT接続オブジェクトID</param>
            public MatCommandProcess(Process proc, string command, uint objectId)
            {
                // Holds the process, its command name and the RMAT object ID unchanged for the
                // life of the entry.
                this.Proc = proc;
                this.Command = command;
                this.ObjectId = objectId;
            }

            /// <summary>
            /// 最前面表示
            /// </summary>
            public void ShowWindowForeground()
            {
                // Does nothing for an exited process. Otherwise it passes the value
                // GetMainThreadId returns for this process to
                // NativeMethodWrapper.SetForegroundWindow and ignores the result.
                if (!this.Proc.HasExited)
                {
                    NativeMethodWrapper.SetForegroundWindow(GetMainThreadId(this.Proc));
                }
            }
        }
        #endregion MAT Command Starter
    }
}
