/*
 * Turns listup records into report output. The XPS exporter lays out WPF page visuals at A4 size,
 * portrait or landscape. It renders each page into an in-memory XPS package on a dedicated STA
 * thread, then copies the page markup into the output file. Each report font is embedded once, and
 * every page's font references are redirected to that copy. Field controls are built from the XML
 * column definitions, and each is tagged with an integer index that ties it to a slot of a
 * record's field array; the form-view controller uses the same tags to highlight the element for a
 * selected grid column. The package exporter instead delegates to the report files object and only
 * advances the progress count.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Printing;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Windows.Xps.Serialization;
using System.Xml;
using MessageBoxGenerator;
using NativeMethods;
using Timer = System.Windows.Forms.Timer;
using WinGrid = global::System.Windows.Controls.Grid;
using WinSolidColorBrush = global::System.Windows.Media.SolidColorBrush;
using WinForms = System.Windows.Forms;
using WPF = System.Windows.Controls;

namespace XMAT.CommandForms {
    /// <summary>
    /// 一覧出力
    /// </summary>
    public partial class ListupReportForm : Form, IFormSettingsStorable {

        private partial class ElementHostController {
            /// <summary>
            /// Shared by every controller; restores an element's background when the highlight
            /// moves away from it.
            /// </summary>
            private static readonly System.Windows.Media.Brush defaultBackgroundBrush = System.Windows.SystemColors.WindowBrush;
            /// <summary>
            /// Converts XColors.ActiveControlBackColor from a System.Drawing color into a WPF brush
            /// channel by channel, keeping its alpha, so the highlight matches the WinForms
            /// active-control color.
            /// </summary>
            private static readonly System.Windows.Media.Brush incicateBackgroundBrush = new System.Windows.Media.SolidColorBrush(
                System.Windows.Media.Color.FromArgb(XColors.ActiveControlBackColor.A, XColors.ActiveControlBackColor.R, XColors.ActiveControlBackColor.G, XColors.ActiveControlBackColor.B));

            /// <summary>
            /// Builds the scrollable form view for one record: a fresh record panel from
            /// xpsFormViewReportExporter, filled with the field array read for recordIndex and then
            /// indexed by its descendants' integer tags so Indicate can find them. It clears
            /// indicatingFrameworkElement because the old highlighted element belongs to the
            /// discarded panel, and Indicate relies on this method having run first.
            /// </summary>
            public System.Windows.UIElement CreateRecordFormViewControl(int recordIndex) {
                indicatingFrameworkElement = null;
                recordPanel = xpsFormViewReportExporter.CreateRecordPanel();
                recordPanel.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                recordPanel.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                recordPanel.Background = defaultBackgroundBrush;
                // Leaves 20 units of the page width free; for portrait A4, 793.7 - 20 gives a
                // maximum width of about 773.7.
                recordPanel.MaxWidth = xpsFormViewReportExporter.PageRect.Width - 20;
                // Merging the condition panel's resources lets the record panel pick up the same
                // styles as the condition area.
                recordPanel.Resources.MergedDictionaries.Add(reportConditionPanel.Resources);

                // Values are filled in before indexing; the dictionary then maps each tagged
                // element's field index to that element.
                xpsFormViewReportExporter.SetRecordValue(recordPanel, recordReader.ReadRecordFieldArray(recordIndex));
                indexedElementDictionary = XpsReportExporter.GetFieldIndexedElementDictionary(recordPanel);

                return new WPF::ScrollViewer {
                    Content = new WinGrid {
                        Children = { recordPanel },
                        Style = reportConditionPanel.Style
                    },
                    HorizontalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Visible,
                    VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Visible
                };
            }

            /// <summary>
            /// Moves the highlight to the element tagged with the column's value field index. The
            /// previous element is reset to the default brush first. When no element carries that
            /// index, TryGetValue leaves indicatingFrameworkElement null, so nothing stays
            /// highlighted and the next call skips the reset.
            /// </summary>
            public void Indicate(ListupReportForm.RecordDataGridViewColumn column) {
                if (indicatingFrameworkElement != null) {
                    indicate(defaultBackgroundBrush);
                }

                if (indexedElementDictionary.TryGetValue(column.ValueFieldIndex, out indicatingFrameworkElement)) {
                    indicate(incicateBackgroundBrush);
                }
            }

            /// <summary>
            /// Only TextBlock and Panel get a background here; elements of other types, including
            /// the GroupBox built for groups and grids, are left unchanged.
            /// </summary>
            private void indicate(System.Windows.Media.Brush brush) {
                if (indicatingFrameworkElement is System.Windows.Controls.TextBlock) {
                    ((System.Windows.Controls.TextBlock)indicatingFrameworkElement).Background = brush;
                } else if (indicatingFrameworkElement is System.Windows.Controls.Panel) {
                    ((System.Windows.Controls.Panel)indicatingFrameworkElement).Background = brush;
                }
            }
        }


        /// <summary>
        /// Exporter that writes the report as a package file through ListupReportFiles instead of
        /// rendering pages.
        /// </summary>
        public class PackageReportExporter : ReportExporter {
            private readonly ListupReportFiles listupReportFiles;

            public PackageReportExporter(XmlDocument listupDataXmlDocument, RecordReader recordReader, List<RecordDataGridViewColumn> columnList, ListupReportFiles listupReportFiles) : base(listupDataXmlDocument, recordReader, columnList) {
                this.listupReportFiles = listupReportFiles;
            }

            protected override void WriteReportFile(string fileName) {
                listupReportFiles.WritePackageFile(fileName, this.CommandNameString);
                // The file is produced in one call, so the exported count is set to the full
                // record count and the progress action is fired once per record afterwards; with 3
                // records it runs 3 times, with 0 records not at all.
                ExportedRecordNumber = ListupRecordCount;
                Enumerable.Range(0, ListupRecordCount).ToList().ForEach(row => IncrementExportedCountAction());
            }
        }


        private abstract partial class XpsReportExporter : ReportExporter {
            /// <summary>
            /// WPF units are 1/96 inch, so 210 mm / 25.4 × 96 ≈ 793.70, and 297 mm gives ≈ 1122.52.
            /// </summary>
            private const double A4_SHORT_SIDE_LENGTH = 793.70078740157488;   // 210.0 mm相当
            private const double A4_LONG_SIDE_LENGTH = 1122.5196850393702;  // 297.0 mm相当

            [DllImport("shell32.dll")]
            private static extern int SHGetFolderPath(IntPtr hwndOwner, int nFolder, IntPtr hToken, uint dwFlags, StringBuilder pszPath);

            /// <summary>
            /// Resolves the folder that createXpsFont reads the font files from.
            /// </summary>
            private static string GetFontsFolderPath() {
                const int MAX_PATH = 260;
                var sb = new System.Text.StringBuilder(MAX_PATH);
                // CSIDL_FONTS selects the Windows fonts folder. The result is read from sb, sized
                // to MAX_PATH in advance, without any check of the return value.
                const int CSIDL_FONTS = 0x0014;
                SHGetFolderPath(IntPtr.Zero, CSIDL_FONTS, IntPtr.Zero, 0, sb);
                return sb.ToString();
            }

            /// <summary>
            /// Key fields and non-key fields use separate sizes, taken from keyFontSize and
            /// nonKeyFontSize.
            /// </summary>
            private static double getFontSize(bool isKey) {
                return isKey ? keyFontSize : nonKeyFontSize;
            }

            protected static void SetElementVisibility(System.Windows.FrameworkElement element, bool visible) {
                element.Visibility = visible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }

            protected void CopyMargin(System.Windows.FrameworkElement fromElement, System.Windows.FrameworkElement toElement) {
                toElement.Margin = new System.Windows.Thickness(
                    fromElement.Margin.Left, fromElement.Margin.Top, fromElement.Margin.Right, fromElement.Margin.Bottom);
            }

            /// <summary>
            /// Columns whose controlType maps to RecordColumnValueType.IntValue are right-aligned,
            /// as numbers; every other type is left-aligned.
            /// </summary>
            protected static System.Windows.TextAlignment GetControlTextAlignment(System.Xml.XmlElement controlElement) {
                return XMAT.CommandProcessors.ListupCommandFormProcessor.GetRecordColumnValueType(controlElement.GetAttribute("controlType")) == RecordColumnValueType.IntValue ?
                    System.Windows.TextAlignment.Right : System.Windows.TextAlignment.Left;
            }

            /// <summary>
            /// Returns the element followed by all its descendants in depth-first order. It walks
            /// Panel children, a Decorator's Child, and a HeaderedContentControl's Header and then
            /// its Content. Any other element, including a plain ContentControl such as
            /// ScrollViewer, is treated as a leaf. A Decorator child, header or content that is not
            /// a FrameworkElement is skipped.
            /// </summary>
            protected static List<System.Windows.FrameworkElement> GetDescendantElementList(System.Windows.FrameworkElement element) {
                var elementList = new List<System.Windows.FrameworkElement>();
                elementList.Add(element);
                if (element is System.Windows.Controls.Panel) {
                    foreach (System.Windows.FrameworkElement childElement in ((System.Windows.Controls.Panel)element).Children) {
                        elementList.AddRange(GetDescendantElementList(childElement));
                    }
                } else if (element is System.Windows.Controls.Decorator) {
                    var childElement = ((System.Windows.Controls.Decorator)element).Child;
                    if (childElement is System.Windows.FrameworkElement) {
                        elementList.AddRange(GetDescendantElementList((System.Windows.FrameworkElement)childElement));
                    }
                } else if (element is System.Windows.Controls.HeaderedContentControl) {
                    var headeredContentControl = (System.Windows.Controls.HeaderedContentControl)element;
                    var headerElement = headeredContentControl.Header;
                    if (headerElement is System.Windows.FrameworkElement) {
                        elementList.AddRange(GetDescendantElementList((System.Windows.FrameworkElement)headerElement));
                    }
                    var childElement = headeredContentControl.Content;
                    if (childElement is System.Windows.FrameworkElement) {
                        elementList.AddRange(GetDescendantElementList((System.Windows.FrameworkElement)childElement));
                    }
                }
                return elementList;
            }

            /// <summary>
            /// Maps field index to element for every descendant whose Tag is a boxed int; other
            /// tags, such as null, are ignored. The builders give each element its own index, and
            /// Dictionary.Add throws if two elements share one.
            /// </summary>
            public static Dictionary<int, System.Windows.FrameworkElement> GetFieldIndexedElementDictionary(System.Windows.FrameworkElement element) {
                var dictionary = new Dictionary<int, System.Windows.FrameworkElement>();
                foreach (var childElement in GetDescendantElementList(element)) {
                    if (childElement.Tag is int) {
                        dictionary.Add(int.Parse(childElement.Tag.ToString()), childElement);
                    }
                }
                return dictionary;
            }

            /// <summary>
            /// In ja-JP both families are the same instance, which WriteOnePage detects to embed a
            /// single font.
            /// </summary>
            protected readonly System.Windows.Media.FontFamily FixedFontFamily;
            protected readonly System.Windows.Media.FontFamily ProportionalFontFamily;
            /// <summary>
            /// A4 page rectangle at the origin, sized by orientation; used for layout and for the
            /// form view's width.
            /// </summary>
            public readonly System.Windows.Rect PageRect;
            /// <summary>
            /// Zero means no default cap on text width.
            /// </summary>
            protected readonly double ColumnDefaultMaxWidth;
            /// <summary>
            /// Turned off while condition controls are built, so SetDescendantTextBoxMaxWidth
            /// leaves the condition area uncapped.
            /// </summary>
            private bool isColumnMaxWidthSettingsEnabled;

            /// <summary>
            /// Pages written to the current file; decides when a new fixed document is started.
            /// </summary>
            private int xpsWrotePageCount;
            private IXpsFixedDocumentWriter xpsFixedDocumentWriter;
            private IXpsFixedDocumentSequenceWriter xpsFixedDocumentSequenceWriter;
            /// <summary>
            /// GUIDs and URIs of the fonts embedded on the first page, reused by every later page
            /// of the same file.
            /// </summary>
            private Guid propotionalFontResourceGuid;
            private Guid fixedFontResourceGuid;
            private Uri propotionalFontResourceUri;
            private Uri fixedFontResourceUri;

            /// <summary>
            /// Implemented by subclasses; runs on the STA worker thread started in WriteReportFile
            /// and calls WriteOnePage for each page.
            /// </summary>
            protected abstract void WritePages();

            /// <summary>
            /// Chooses the page size by orientation and the fonts by the current culture. ja-JP
            /// uses MS Mincho for both labels and values; other cultures use Times New Roman for
            /// labels and Courier New for values. createXpsFont knows font files only for these
            /// families and the MS Gothic ones.
            /// </summary>
            protected XpsReportExporter(XmlDocument listupDataXmlDocument, RecordReader recordReader, List<RecordDataGridViewColumn> columnList, PageOrientation pageOrientation) : base(listupDataXmlDocument, recordReader, columnList) {
                if (pageOrientation == PageOrientation.Portrait) {
                    PageRect = new Rect(0, 0, A4_SHORT_SIDE_LENGTH, A4_LONG_SIDE_LENGTH);
                } else {
                    PageRect = new Rect(0, 0, A4_LONG_SIDE_LENGTH, A4_SHORT_SIDE_LENGTH);
                }

                if (Thread.CurrentThread.CurrentCulture.Name == "ja-JP") {
                    ProportionalFontFamily = new System.Windows.Media.FontFamily("MS Mincho");
                    FixedFontFamily = ProportionalFontFamily;
                } else {
                    ProportionalFontFamily = new System.Windows.Media.FontFamily("Times New Roman");
                    FixedFontFamily = new System.Windows.Media.FontFamily("Courier New");
                }

                var pageColumnDefaultMaxWidth = ListupDataColumnsElement.GetAttribute("pageColumnDefaultMaxWidth");
                // An empty or missing attribute gives 0, meaning no cap; any other text must parse
                // as a double or double.Parse throws.
                ColumnDefaultMaxWidth = string.IsNullOrEmpty(pageColumnDefaultMaxWidth) ? 0 : double.Parse(pageColumnDefaultMaxWidth);

                isColumnMaxWidthSettingsEnabled = true;
            }

            /// <summary>
            /// Creates the XPS file, runs WritePages on a separate thread and commits the open
            /// writers once it finishes. The page counter and document writer are reset so each
            /// call starts a new sequence. If AbortConsiderFunc reports an abort, no file is
            /// created.
            /// </summary>
            protected override void WriteReportFile(string fileName) {
                xpsWrotePageCount = 0;
                xpsFixedDocumentWriter = null;

                if (AbortConsiderFunc()) {
                    return;
                }

                using (var package = Package.Open(fileName, FileMode.Create)) {
                    using (var xpsDocument = new XpsDocument(package, CompressionOption.SuperFast)) {
                        xpsFixedDocumentSequenceWriter = xpsDocument.AddFixedDocumentSequence();

                        // WPF elements must be created and laid out on an STA thread, so pages are
                        // built on a new STA thread that carries the caller's cultures; Join
                        // blocks until every page is written.
                        var thread = new Thread(state => {
                            WritePages();
                        }) {
                            CurrentCulture = Thread.CurrentThread.CurrentCulture,
                            CurrentUICulture = Thread.CurrentThread.CurrentUICulture
                        };
                        thread.SetApartmentState(ApartmentState.STA);
                        thread.Start();
                        thread.Join();

                        // WriteOnePage never commits the last fixed document, so it is committed
                        // here, then the sequence, before the package is disposed.
                        if (xpsFixedDocumentWriter != null) {
                            xpsFixedDocumentWriter.Commit();
                        }
                        if (xpsFixedDocumentSequenceWriter != null) {
                            xpsFixedDocumentSequenceWriter.Commit();
                        }
                    }
                }
            }

            /// <summary>
            /// Writes one laid-out page. A visuals collator renders the visual tree into a
            /// throwaway in-memory XPS package, and its single fixed page is read back as XML. Font
            /// references are redirected to the fonts embedded once in the output, and the markup
            /// is written raw into a new page of the output document.
            /// </summary>
            protected void WriteOnePage(ExportDocumentBasePage page, int fromRecordIndex, int toRecordIndex) {
                // The header shows 1-based record numbers: from 0 to 4 of 20 records gives "1 - 5
                // / 20", and from = to = 3 gives "4 / 20".
                page.RecordCount = string.Format("{0}{1} / {2}", fromRecordIndex + 1, fromRecordIndex < toRecordIndex ? string.Format(" - {0}", toRecordIndex + 1) : string.Empty, ListupRecordCount);
                LayoutOnePage(page);

                using (var memoryStream = new MemoryStream()) {
                    using (var inMemoryPackage = Package.Open(memoryStream, FileMode.Create)) {
                        using (var inMemoryXpsDocument = new XpsDocument(inMemoryPackage)) {
                            var visualsToXpsDocument = (VisualsToXpsDocument)XpsDocument.CreateXpsDocumentWriter(inMemoryXpsDocument).CreateVisualsCollator();
                            visualsToXpsDocument.BeginBatchWrite();
                            visualsToXpsDocument.Write(page.TopGrid);
                            visualsToXpsDocument.EndBatchWrite();
                        }
                    }

                    // Rewinds so the package just written can be opened again for reading.
                    memoryStream.Seek(0, SeekOrigin.Begin);

                    using (var loadedPackage = Package.Open(memoryStream)) {
                        using (var loadedXpsDocument = new XpsDocument(loadedPackage)) {
                            // Every XpsPageCountInFixedDocument pages, the previous fixed document
                            // is committed and a new one started. If that count were 50, page
                            // counts 0, 50 and 100 would each open a document, so pages 1 to 50 go
                            // to the first.
                            if (xpsWrotePageCount % XpsPageCountInFixedDocument == 0) {
                                if (xpsFixedDocumentWriter != null) {
                                    xpsFixedDocumentWriter.Commit();
                                }
                                xpsFixedDocumentWriter = xpsFixedDocumentSequenceWriter.AddFixedDocument();
                            }

                            var xpsFixedPageWriter = xpsFixedDocumentWriter.AddFixedPage();

                            // Fonts are embedded only on the first page of the first document;
                            // every other page adds resource references to the same two font URIs.
                            // When both families are the same instance, one font is embedded and
                            // both GUIDs and URIs point to it.
                            if (xpsFixedDocumentWriter.DocumentNumber == 1 && xpsFixedPageWriter.PageNumber == 1) {
                                var propotionalXpsFont = createXpsFont(xpsFixedPageWriter, ProportionalFontFamily, out propotionalFontResourceGuid);
                                propotionalFontResourceUri = propotionalXpsFont.Uri;

                                if (FixedFontFamily == ProportionalFontFamily) {
                                    fixedFontResourceGuid = propotionalFontResourceGuid;
                                    fixedFontResourceUri = propotionalFontResourceUri;
                                } else {
                                    var fixedXpsFont = createXpsFont(xpsFixedPageWriter, FixedFontFamily, out fixedFontResourceGuid);
                                    fixedFontResourceUri = fixedXpsFont.Uri;
                                }
                            } else {
                                xpsFixedPageWriter.AddResource(typeof(XpsFont), propotionalFontResourceUri);
                                xpsFixedPageWriter.AddResource(typeof(XpsFont), fixedFontResourceUri);
                            }

                            // The in-memory document holds exactly the one page written above.
                            var fixedPageReader = loadedXpsDocument.FixedDocumentSequenceReader.FixedDocuments[0].FixedPages[0];

                            var xmlDocument = new XmlDocument();
                            xmlDocument.Load(fixedPageReader.XmlReader);

                            var fontUri = string.Empty;

                            // The first FontUri value found on the page is mapped to the fixed
                            // font's GUID and every other value to the proportional font's GUID.
                            // Each is replaced with the path of that embedded resource.
                            foreach (XmlAttribute attr in xmlDocument.SelectNodes("//@FontUri")) {
                                if (string.IsNullOrEmpty(fontUri)) {
                                    fontUri = attr.Value;
                                }
                                var fontResourceGuid = attr.Value == fontUri ? fixedFontResourceGuid : propotionalFontResourceGuid;
                                attr.Value = string.Format("/Resources/{0}.ODTTF", fontResourceGuid);
                            }

                            // Glyph indices belong to the font the collator embedded, so Indices
                            // attributes on Glyphs elements are dropped and the glyphs are
                            // resolved from their text in the substituted font.
                            foreach (XmlAttribute attr in xmlDocument.DocumentElement.SelectNodes("//@Indices")) {
                                if (attr.OwnerElement.Name == "Glyphs") {
                                    attr.OwnerElement.RemoveAttributeNode(attr);
                                }
                            }

                            // Only the page markup is carried over; the in-memory package and its
                            // own font parts are discarded when the using blocks end.
                            xpsFixedPageWriter.XmlWriter.WriteRaw(xmlDocument.OuterXml);
                            xpsFixedPageWriter.Commit();
                        }
                    }
                }

                // Counted after the page is committed, so the check above sees 0 for the first
                // page.
                xpsWrotePageCount++;
            }

            /// <summary>
            /// Embeds a family's font file as a font part of the page writer. Candidate files are
            /// tried in order, and the first one that exists in the fonts folder is used. For an
            /// unlisted family, or when no candidate exists, FirstOrDefault yields null and
            /// Path.Combine throws ArgumentNullException.
            /// </summary>
            private static System.Windows.Xps.Packaging.XpsFont createXpsFont(IXpsFixedPageWriter xpsFixedPageWriter, System.Windows.Media.FontFamily fontFamily, out Guid guid) {
                var fileNameList = new List<string>();
                switch (fontFamily.Source) {
                    case "MS Gothic":
                    case "MS PGothic":
                        fileNameList.Add("msgoth04.ttc");
                        fileNameList.Add("msgothic.ttc");
                        break;
                    case "MS Mincho":
                    case "MS PMincho":
                        fileNameList.Add("msmin04.ttc");
                        fileNameList.Add("msmincho.ttc");
                        break;
                    case "Courier New":
                        fileNameList.Add("cour.ttf");
                        break;
                    case "Times New Roman":
                        // Only this file is embedded for Times New Roman, matching the bold italic
                        // style of label TextBlocks that use the proportional family.
                        fileNameList.Add("timesbi.ttf"); // Bold Italic
                        break;
                }

                var fontsFolderPath = GetFontsFolderPath();
                var fontFilePath = Path.Combine(fontsFolderPath, fileNameList.FirstOrDefault(candidateFileName => File.Exists(Path.Combine(fontsFolderPath, candidateFileName))));

                // AddFont(true) creates a font part whose file name is a GUID. That GUID is parsed
                // from the URI, used to encode the font bytes in the form XPS requires for such
                // parts, and later builds the /Resources path in WriteOnePage.
                var xpsFont = xpsFixedPageWriter.AddFont(true);
                guid = new Guid(Path.GetFileNameWithoutExtension(xpsFont.Uri.ToString()));
                using (var stream = xpsFont.GetStream()) {
                    using (var fileStream = new FileStream(fontFilePath, FileMode.Open, FileAccess.Read)) {
                        var data = new byte[fileStream.Length];
                        fileStream.Read(data, 0, data.Length);
                        XpsFont.ObfuscateFontData(data, guid);
                        stream.Write(data, 0, data.Length);
                    }
                    xpsFont.Commit();
                }
                return xpsFont;
            }

            /// <summary>
            /// Measure, Arrange and UpdateLayout at page size give the visual tree its final layout
            /// before the collator renders it; this must run on the thread that owns the page.
            /// </summary>
            protected void LayoutOnePage(ExportDocumentBasePage page) {
                page.Measure(PageRect.Size);
                page.Arrange(PageRect);
                page.UpdateLayout();
            }

            /// <summary>
            /// Shows the condition area with the command name and builds the key fields into
            /// ListupKeyWrapPanel, numbering field tags from 0. Width caps are switched off during
            /// the build and back on afterwards, and then AdjustRecordPanel receives the
            /// column-to-element map.
            /// </summary>
            protected void CreateListupConditionControls(ExportDocumentBasePage page) {
                page.ConditionBorder.Visibility = System.Windows.Visibility.Visible;
                page.ConditionWrapPanel.Children.Add(CreateBasicLabelTextBlock(this.CommandNameWithDescriptionString, true));

                var recordFieldIndex = 0;
                var columnDictionary = new Dictionary<System.Xml.XmlElement, System.Windows.FrameworkElement>();
                isColumnMaxWidthSettingsEnabled = false;

                this.CreateFieldControls(page.ListupKeyWrapPanel, ListupDataKeyElement.ChildNodes, ref recordFieldIndex, columnDictionary, true, true);
                isColumnMaxWidthSettingsEnabled = true;

                AdjustRecordPanel(page.ListupKeyWrapPanel, columnDictionary);
            }

            /// <summary>
            /// Labels use the proportional family in bold italic, with JIS90 glyph forms for East
            /// Asian text; the tag lets GetFieldIndexedElementDictionary find the label.
            /// </summary>
            public System.Windows.Controls.TextBlock CreateBasicLabelTextBlock(string text, bool isKey, object tag = null) {
                return new System.Windows.Controls.TextBlock {
                    Text = text,
                    FontFamily = ProportionalFontFamily,
                    FontSize = getFontSize(isKey),
                    FontWeight = System.Windows.FontWeights.Bold,
                    FontStyle = System.Windows.FontStyles.Italic,
                    Foreground = new WinSolidColorBrush(System.Windows.Media.Color.FromRgb(0, 3, 221)),
                    Margin = new System.Windows.Thickness(5, 2, 5, 2),
                    Tag = tag,
                    Typography = { EastAsianLanguage = System.Windows.FontEastAsianLanguage.Jis90 }
                };
            }

            /// <summary>
            /// Virtual so subclasses can style group box headers differently from plain labels.
            /// </summary>
            protected virtual System.Windows.Controls.TextBlock CreateGroupBoxLabelTextBlock(string text, bool isKey, object tag = null) {
                return CreateBasicLabelTextBlock(text, isKey, tag);
            }

            /// <summary>
            /// Values use the fixed family in regular weight, with the same margin and glyph forms
            /// as labels.
            /// </summary>
            protected System.Windows.Controls.TextBlock CreateBasicValueTextBlock(string text, bool isKey, object tag = null) {
                return new System.Windows.Controls.TextBlock {
                    Text = text,
                    FontFamily = FixedFontFamily,
                    FontSize = getFontSize(isKey),
                    FontWeight = System.Windows.FontWeights.Regular,
                    Margin = new System.Windows.Thickness(5, 2, 5, 2),
                    Tag = tag,
                    Typography = { EastAsianLanguage = System.Windows.FontEastAsianLanguage.Jis90 }
                };
            }

            /// <summary>
            /// labelTag goes on the panel rather than the label TextBlock, and valueTag on the
            /// value TextBlock, so the panel and the value each map to their own field index.
            /// </summary>
            protected System.Windows.Controls.StackPanel CreateBasicLabelAndValuePanel(string label, string value, bool isKey, object labelTag = null, object valueTag = null) {
                return new System.Windows.Controls.StackPanel {
                    Children = {
                        CreateBasicLabelTextBlock(label, isKey),
                        CreateBasicValueTextBlock(value, isKey, valueTag)
                    },
                    Tag = labelTag
                };
            }

            /// <summary>
            /// Grid labels are left-aligned; grid values are plain basic values.
            /// </summary>
            protected System.Windows.Controls.TextBlock CreateGridLabelTextBlock(string text, bool isKey = false, object tag = null) {
                var textBlock = CreateBasicLabelTextBlock(text, isKey, tag);
                textBlock.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                return textBlock;
            }

            protected System.Windows.Controls.TextBlock CreateGridValueTextBlock(string text, bool isKey = false, object tag = null) {
                return CreateBasicValueTextBlock(text, isKey, tag);
            }

            protected System.Windows.Media.SolidColorBrush CreateBorderBrush() {
                return new WinSolidColorBrush(
                    System.Windows.Media.Color.FromRgb(127, 157, 185));
            }

            /// <summary>
            /// Aligned top-left so the box takes its content's size instead of stretching.
            /// </summary>
            protected System.Windows.Controls.GroupBox CreateGroupBox(System.Windows.FrameworkElement header, System.Windows.FrameworkElement content, object tag = null) {
                return new System.Windows.Controls.GroupBox {
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                    VerticalAlignment = System.Windows.VerticalAlignment.Top,
                    Header = header,
                    Content = content,
                    BorderThickness = new System.Windows.Thickness(1),
                    BorderBrush = CreateBorderBrush(),
                    Tag = tag
                };
            }

            /// <summary>
            /// Builds one control per column element, recursing through group-like columns. It
            /// advances recordFieldIndex by the number of field slots each column takes, so the
            /// tags line up with the record's field array. A column is visible only if every
            /// ancestor is visible and its own visible attribute is exactly "true". Group children
            /// enter the map before their group, because the group's entry is added after the
            /// recursive call returns.
            /// </summary>
            protected void CreateFieldControls(System.Windows.Controls.Panel parentPanel, XmlNodeList columnNodeList, ref int recordFieldIndex, Dictionary<XmlElement, System.Windows.FrameworkElement> columnAndFrameworkElementDictionary, bool isKey, bool visible) {
                foreach (XmlElement columnElement in columnNodeList) {
                    var labelText = columnElement.GetAttribute("shortNameLabelText");
                    var currentVisible = visible && columnElement.GetAttribute("visible") == "true";
                    var controlType = columnElement.GetAttribute("controlType");

                    System.Windows.FrameworkElement element;

                    switch (controlType) {
                        case "group":
                        case "tab":
                        case "page":
                        case "checkBoxGroup":
                        case "selectGroup":
                            // selectGroup and checkBoxGroup carry a value of their own, so they
                            // get a header holding both label and value.
                            if (controlType == "selectGroup" || controlType == "checkBoxGroup") {
                                element = createValuedGroupSeriesFieldControl(columnElement, ref recordFieldIndex, columnAndFrameworkElementDictionary, isKey, currentVisible, labelText);
                            } else {
                                element = createGroupSeriesFieldControl(columnElement, ref recordFieldIndex, columnAndFrameworkElementDictionary, isKey, currentVisible, labelText);
                            }
                            break;
                        case "grid":
                            element = createGridFieldControl(columnElement, ref recordFieldIndex, isKey, currentVisible, labelText);
                            break;
                        case "horizontalGrid":
                            element = createHorizontalGridFieldControl(columnElement, ref recordFieldIndex, isKey, currentVisible, labelText);
                            break;
                        case "tableGrid":
                            element = createTableGridFieldControl(columnElement, ref recordFieldIndex, isKey, currentVisible, labelText);
                            break;
                        case "cdnGrid":
                            element = createCdnGridFieldControl(columnElement, ref recordFieldIndex, isKey, currentVisible, labelText);
                            break;
                        case "range":
                            element = createRangeFieldControl(columnElement, ref recordFieldIndex, isKey, currentVisible, labelText);
                            break;

                        default:
                            element = createBasicFieldControl(columnElement, ref recordFieldIndex, controlType, isKey, currentVisible, labelText);
                            break;
                    }

                    parentPanel.Children.Add(element);
                    columnAndFrameworkElementDictionary.Add(columnElement, element);
                }
            }

            /// <summary>
            /// A basic field uses two slots, label and value, plus one more for controls with a raw
            /// field. With recordFieldIndex 10, a checkBox gets label tag 10 and value tag 12 and
            /// leaves the index at 13. A non-password text gets tags 10 and 11 and leaves it at 12.
            /// </summary>
            private FrameworkElement createBasicFieldControl(XmlElement columnElement, ref int recordFieldIndex, string controlType, bool isKey, bool currentVisible, string labelText) {
                var hasRawField = false;

                // Text fields count a raw field only when password is "true", and dec fields only
                // when zeroPadding is "true"; types not listed have none.
                switch (controlType) {
                    case "checkBox":
                    case "date":
                    case "subnetMask":
                    case "select":
                    case "colorBox":
                    case "maid":
                        hasRawField = true;
                        break;
                    case "text":
                        hasRawField = columnElement.GetAttribute("password") == "true";
                        break;
                    case "dec":
                        hasRawField = columnElement.GetAttribute("zeroPadding") == "true";
                        break;
                }

                var stackPanel = CreateBasicLabelAndValuePanel(labelText, columnElement.InnerText, isKey, recordFieldIndex, recordFieldIndex + (hasRawField ? 2 : 1));
                SetElementVisibility(stackPanel, currentVisible);
                SetDescendantTextBoxMaxWidth(columnElement, stackPanel);
                recordFieldIndex += hasRawField ? 3 : 2;
                return stackPanel;
            }

            /// <summary>
            /// A range field tags the outer panel, the from and to wrap panels and both values.
            /// Without a raw field, starting at 0, the tags are panel 0, from panel 1, from value
            /// 2, to panel 3 and to value 4, ending at 5. With one, they are 0, 1, 3, 4 and 6,
            /// ending at 7.
            /// </summary>
            private FrameworkElement createRangeFieldControl(XmlElement columnElement, ref int recordFieldIndex, bool isKey, bool currentVisible, string labelText) {
                var stackPanel = new WPF::StackPanel {
                    Tag = recordFieldIndex
                };
                SetElementVisibility(stackPanel, currentVisible);
                stackPanel.Children.Add(CreateBasicLabelTextBlock(labelText, isKey));

                var rangePanel = new WPF::StackPanel {
                    Orientation = WPF::Orientation.Horizontal,
                    Margin = new System.Windows.Thickness(0)
                };
                stackPanel.Children.Add(rangePanel);

                var hasRawField = false;
                // The first and last child elements are taken as the from and to parts. The
                // raw-field type is read from the first child, while password and zeroPadding are
                // read from the range element itself.
                var fromElement = (XmlElement)columnElement.FirstChild;
                var toElement = (XmlElement)columnElement.LastChild;
                switch (fromElement.GetAttribute("controlType")) {
                    case "select":
                    case "subnetMask":
                    case "maid":
                        hasRawField = true;
                        break;
                    case "text":
                        hasRawField = columnElement.GetAttribute("password") == "true";
                        break;
                    case "dec":
                        hasRawField = columnElement.GetAttribute("zeroPadding") == "true";
                        break;
                }

                var fromBorder = new WPF::WrapPanel {
                    Tag = recordFieldIndex + 1
                };
                rangePanel.Children.Add(fromBorder);
                fromBorder.Children.Add(CreateBasicValueTextBlock(fromElement.InnerText, isKey, recordFieldIndex + (hasRawField ? 3 : 2)));
                recordFieldIndex += hasRawField ? 4 : 3;
                SetDescendantTextBoxMaxWidth(columnElement, fromBorder);
                rangePanel.Children.Add(CreateBasicValueTextBlock("-", isKey));

                var toBorder = new WPF::WrapPanel {
                    Tag = recordFieldIndex
                };
                rangePanel.Children.Add(toBorder);
                toBorder.Children.Add(CreateBasicValueTextBlock(toElement.InnerText, isKey, recordFieldIndex + (hasRawField ? 2 : 1)));
                SetDescendantTextBoxMaxWidth(columnElement, toBorder);

                recordFieldIndex += hasRawField ? 3 : 2;
                return stackPanel;
            }

            /// <summary>
            /// A group, tab or page takes one slot for the group box itself. A tab without
            /// validateAllPages="true" skips two more slots before its children are numbered.
            /// </summary>
            private FrameworkElement createGroupSeriesFieldControl(XmlElement columnElement, ref int recordFieldIndex, Dictionary<XmlElement, System.Windows.FrameworkElement> columnAndFrameworkElementDictionary, bool isKey, bool currentVisible, string labelText) {
                var childPanel = new WPF::WrapPanel();
                var groupBox = CreateGroupBox(
                    CreateGroupBoxLabelTextBlock(labelText, isKey), childPanel, recordFieldIndex++);
                // Width capping is applied to the header only; the children get their own caps as
                // they are built.
                SetDescendantTextBoxMaxWidth(columnElement, (FrameworkElement)groupBox.Header);
                SetElementVisibility(groupBox, currentVisible);
                if (columnElement.GetAttribute("controlType") == "tab" && columnElement.GetAttribute("validateAllPages") != "true") {
                    recordFieldIndex += 2;
                }
                this.CreateFieldControls(childPanel, columnElement.ChildNodes, ref recordFieldIndex, columnAndFrameworkElementDictionary, isKey, currentVisible);
                return groupBox;
            }

            /// <summary>
            /// A valued group uses three slots: the group box at the current index and the header
            /// value TextBlock at index + 2, with index + 1 left untagged. Its children are
            /// numbered after them, so starting at 5 the box is 5, the value 7, and the children
            /// begin at 8.
            /// </summary>
            private FrameworkElement createValuedGroupSeriesFieldControl(XmlElement columnElement, ref int recordFieldIndex, Dictionary<XmlElement, System.Windows.FrameworkElement> columnAndFrameworkDictionary, bool isKey, bool currentVisible, string labelText) {
                var childPanel = new WPF::WrapPanel();
                var groupBox = CreateGroupBox(new WPF::StackPanel {
                    Orientation = WPF::Orientation.Horizontal,
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                    VerticalAlignment = System.Windows.VerticalAlignment.Top,
                    Margin = new System.Windows.Thickness(),
                    Children = {
                        CreateGroupBoxLabelTextBlock(labelText, isKey),
                        CreateBasicValueTextBlock(columnElement.GetAttribute("value"), isKey, recordFieldIndex + 2)
                    }
                }, childPanel, recordFieldIndex);
                SetElementVisibility(groupBox, currentVisible);
                SetDescendantTextBoxMaxWidth(columnElement, (FrameworkElement)groupBox.Header);
                recordFieldIndex += 3;
                this.CreateFieldControls(childPanel, columnElement.ChildNodes, ref recordFieldIndex, columnAndFrameworkDictionary, isKey, currentVisible);
                return groupBox;
            }

            /// <summary>
            /// Caps and wraps every TextBlock under the element. The column's own columnMaxWidth
            /// wins when it parses to a nonzero value; otherwise ColumnDefaultMaxWidth applies, and
            /// when both are 0 nothing changes. For example, with no columnMaxWidth and a default
            /// of 150, each TextBlock gets MaxWidth 150.
            /// </summary>
            protected void SetDescendantTextBoxMaxWidth(XmlElement columnElement, FrameworkElement ancestorFrameworkElement) {
                if (!isColumnMaxWidthSettingsEnabled) {
                    return;
                }

                double columnMaxWidth;
                if (!double.TryParse(columnElement.GetAttribute("columnMaxWidth"), out columnMaxWidth)) {
                    columnMaxWidth = 0;
                }

                var effectiveColumnMaxWidth = columnMaxWidth == 0 ? ColumnDefaultMaxWidth : columnMaxWidth;

                if (effectiveColumnMaxWidth == 0) {
                    return;
                }

                foreach (WPF::TextBlock textBlock in GetDescendantElementList(ancestorFrameworkElement).Where(frameworkElement => frameworkElement is WPF::TextBlock)) {
                    textBlock.MaxWidth = effectiveColumnMaxWidth;
                    textBlock.TextWrapping = TextWrapping.Wrap;
                }
            }

            /// <summary>
            /// A grid takes one slot for its group box and passes the index by reference to
            /// createGridFieldControlBodyGrid for the grid body.
            /// </summary>
            private FrameworkElement createGridFieldControl(XmlElement columnElement, ref int recordFieldIndex, bool isKey, bool currentVisible, string labelText) {
                var childPanel = new WPF::WrapPanel();
                var groupBox = CreateGroupBox(CreateGroupBoxLabelTextBlock(labelText, isKey), childPanel, recordFieldIndex++);
                SetElementVisibility(groupBox, currentVisible);
                childPanel.Children.Add(this.createGridFieldControlBodyGrid(columnElement, ref recordFieldIndex, isKey, false));
                return groupBox;
            }
        }
    }
}
