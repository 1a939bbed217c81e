/*
 * Tests four library pieces, FormMessageBox, XPathTestForm, CheckedTreeView and MenuNode, with
 * DialogDriver answering any modal dialog they open. OnDialog polls the open forms from a WinForms
 * timer, which keeps ticking inside modal loops, runs its action once on the first match and
 * registers that match through Expect. Expect's static list, watch timer and unanswered map are
 * shared by all live helpers: the first registration starts the watch and the last release stops
 * it. A modal form that nothing expects is closed after one second so the test cannot hang, and
 * the failure is raised when the helper is disposed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using CheckedTreeViewLib;
using MenuNodeLib;
using MessageBoxGenerator;
using XPathTest;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs <paramref name="action"/> on the first open form that <paramref name="match"/> accepts,
    /// from a timer, so that a modal dialog opened meanwhile can be read and answered.
    /// </summary>
    internal static class DialogDriver
    {
        /// <summary>
        /// Callers dispose the returned timer, usually with using, after the code that opens the
        /// dialog has returned; disposal also releases the expectation.
        /// </summary>
        public static Timer OnDialog(Func<Form, bool> match, Action<Form> action)
        {
            Form handled = null;
            var timer = new Timer { Interval = 100 };
            // Accepts the dialog already handled, so it is not counted as unexpected while it
            // closes, or, until one is handled, anything that match accepts; a second matching
            // form is not expected.
            var watch = Expect(f => f == handled || (handled == null && match(f)));
            timer.Tick += (s, e) =>
            {
                // Nothing happens until a visible match appears, so the timer keeps polling.
                var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && match(f));
                if (dialog == null) { return; }
                // Stopped before the action, which may close the dialog, so no later tick handles
                // it twice.
                timer.Stop();
                handled = dialog;
                action(dialog);
            };
            // Releasing the expectation here is what turns an unexpected dialog into a failed
            // test.
            timer.Disposed += delegate { timer.Stop(); watch.Dispose(); };
            timer.Start();
            return timer;
        }

        /// <summary>
        /// The predicates of all live expectations; an empty list means no watch is running.
        /// </summary>
        private static readonly List<Func<Form, bool>> expected = new List<Func<Form, bool>>();
        /// <summary>
        /// When each unexpected modal form was first seen, for its one-second grace period.
        /// </summary>
        private static readonly Dictionary<Form, DateTime> unanswered = new Dictionary<Form, DateTime>();
        /// <summary>
        /// Forms open when the watch started; they are never treated as dialogs.
        /// </summary>
        private static List<Form> openBefore;
        private static Timer watchTimer;
        /// <summary>
        /// Describes the first unexpected dialog; once it is set, every new modal form is closed
        /// without checking.
        /// </summary>
        private static string unexpected;

        /// <summary>True once a modal form that no step expects has been closed: the test is failing.</summary>
        public static bool Failed { get { return unexpected != null; } }

        /// <summary>
        /// Used by each helper that answers dialogs, so that a test fails instead of hanging on a dialog that no step
        /// answers: while the returned object lives, a visible modal form that was not open before, that no live
        /// helper <paramref name="expects"/> and that stays so for a second is closed, and so is every modal form
        /// from then on, so that the test's code runs on; disposing the object then fails the test with its text.
        /// </summary>
        public static IDisposable Expect(Func<Form, bool> expects)
        {
            // The first registration takes a snapshot of the open forms and starts the polling
            // watch.
            if (expected.Count == 0)
            {
                openBefore = Application.OpenForms.Cast<Form>().ToList();
                watchTimer = new Timer { Interval = 100 };
                watchTimer.Tick += delegate { closeUnexpected(); };
                watchTimer.Start();
            }
            expected.Add(expects);
            return new Expectation(() =>
            {
                expected.Remove(expects);
                // The last release stops the watch and forgets first-seen times; the text is reset
                // even when other expectations remain, so only the first release after the event
                // fails.
                if (expected.Count == 0) { watchTimer.Dispose(); unanswered.Clear(); }
                string text = unexpected;
                unexpected = null;
                // Throwing from Dispose fails the test at the end of its using block.
                if (text != null) { Assert.Fail("A dialog that no step expects: " + text); }
            });
        }

        private static void closeUnexpected()
        {
            // Only visible modal forms opened since the watch started; ToList takes a copy because
            // Close changes OpenForms.
            foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal && !openBefore.Contains(f)).ToList())
            {
                if (unexpected == null)
                {
                    // A form that some live helper expects is skipped, and its grace timing
                    // restarts if it later becomes unexpected.
                    if (expected.Any(expects => expects(form))) { unanswered.Remove(form); continue; }
                    if (!unanswered.ContainsKey(form)) { unanswered[form] = DateTime.Now; }
                    // A form first seen 0.4 seconds ago is left alone; on the first tick a second
                    // or more after it was first seen, it is described and closed.
                    if (DateTime.Now - unanswered[form] < TimeSpan.FromSeconds(1)) { continue; }
                    // Mono's message box keeps its text in a field; another form shows it in its controls.
                    var text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(form) as string;
                    // Records the caption in brackets, followed by the box text or the non-empty
                    // texts of all its controls joined with " | ".
                    unexpected = "[" + form.Text + "] " + (text ?? string.Join(" | ", All(form).Select(c => c.Text).Where(t => t != "")));
                }
                // Reached for an unexpected form after its grace second, and for every modal form
                // once unexpected is set, even a form that a helper expects.
                form.Close();
            }
        }

        /// <summary>
        /// Runs its release at most once: a second Dispose finds release null.
        /// </summary>
        private sealed class Expectation : IDisposable
        {
            private Action release;
            public Expectation(Action release) { this.release = release; }
            public void Dispose()
            {
                var action = release;
                release = null;
                action?.Invoke();
            }
        }

        /// <summary>
        /// Depth first, each control before its children; the parent itself is not included.
        /// </summary>
        public static IEnumerable<Control> All(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }
    }

    public class FormMessageBoxTests
    {
        /// <summary>
        /// Each row gives the button set, the button texts expected in order, the button to press
        /// and the result it must produce.
        /// </summary>
        [Theory]
        [InlineData(MessageBoxButtons.OK, "OK", "OK", DialogResult.OK)]
        [InlineData(MessageBoxButtons.OKCancel, "OK,Cancel", "Cancel", DialogResult.Cancel)]
        [InlineData(MessageBoxButtons.AbortRetryIgnore, "Abort,Retry,Ignore", "Ignore", DialogResult.Ignore)]
        [InlineData(MessageBoxButtons.YesNoCancel, "Yes,No,Cancel", "No", DialogResult.No)]
        [InlineData(MessageBoxButtons.YesNo, "Yes,No", "Yes", DialogResult.Yes)]
        [InlineData(MessageBoxButtons.RetryCancel, "Retry,Cancel", "Retry", DialogResult.Retry)]
        public void ShowShowsTheButtonsAndReturnsThePressedOne(MessageBoxButtons buttons, string expectedButtons, string press, DialogResult expected)
        {
            using (var owner = new Form())
            {
                owner.Show();
                string shownButtons = null;
                int buttonRows = 0;
                using (DialogDriver.OnDialog(f => f is FormMessageBox, dialog =>
                {
                    var found = DialogDriver.All(dialog).OfType<Button>().ToList();
                    shownButtons = string.Join(",", found.Select(b => b.Text));
                    // Counts distinct Top values; 1 means all the buttons sit in a single row.
                    buttonRows = found.Select(b => b.Top).Distinct().Count();
                    found.First(b => b.Text == press).PerformClick();
                }))
                {
                    // Show blocks until the driver presses a button, so shownButtons is set by the
                    // time the asserts run.
                    var result = new FormMessageBox(owner).Show("Save the changes?", "Confirm", buttons, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

                    Assert.Equal(expectedButtons, shownButtons);
                    Assert.Equal(1, buttonRows);
                    Assert.Equal(expected, result);
                }
            }
        }

        [Fact]
        public void ALongMessageWrapsWithinTheBoxWidth()
        {
            using (var owner = new Form())
            {
                owner.Show();
                Label label = null;
                using (DialogDriver.OnDialog(f => f is FormMessageBox, dialog =>
                {
                    // The OK-only box must hold exactly one label and one button.
                    label = DialogDriver.All(dialog).OfType<Label>().Single();
                    DialogDriver.All(dialog).OfType<Button>().Single().PerformClick();
                }))
                {
                    // Ten copies of a 48-character sentence give 480 characters.
                    new FormMessageBox(owner).Show(string.Concat(Enumerable.Repeat("The export failed because the path is too long. ", 10)), "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                }
                // About 500 characters at most 600 pixels wide take at least four lines.
                Assert.InRange(label.Width, 1, 600);
                // At least four lines of the label's font.
                Assert.True(label.Height >= 4 * label.Font.Height, label.Size.ToString());
            }
        }
    }

    public class XPathTestFormTests
    {
        private static XmlDocument document()
        {
            var doc = new XmlDocument();
            // Two item elements with ids 1 and 2, the second nested in group, with the texts a and
            // b.
            doc.LoadXml("<root><item id='1'>a</item><group><item id='2'>b</item></group></root>");
            return doc;
        }

        private static T find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        private static void evaluate(Form form, string xpath)
        {
            find<TextBox>(form, "xpathTextBox").Text = xpath;
            find<Button>(form, "evaluateButton").PerformClick();
        }

        [Theory]
        [InlineData("//item", "Count : 2", 2)]
        [InlineData("count(//item) * 2", "4", 0)]
        [InlineData("string(group/item/@id)", "2", 0)]
        public void EvaluateListsTheResultOfAnXPath(string xpath, string overview, int detailRows)
        {
            using (var form = new XPathTestForm(document()))
            {
                form.Show();
                evaluate(form, xpath);

                var overviewItem = find<ListView>(form, "evaluateResultOverviewListView").Items.Cast<ListViewItem>().Single();
                // SubItems[1] is the second column, which holds the value.
                Assert.Equal(overview, overviewItem.SubItems[1].Text);
                var details = find<ListView>(form, "evaluateResultDetailListView").Items.Cast<ListViewItem>().ToList();
                Assert.Equal(detailRows, details.Count);
                // Detail rows follow document order: a, then b.
                if (detailRows > 0) { Assert.Equal(new[] { "a", "b" }, details.Select(i => i.SubItems[1].Text)); }
            }
        }

        [Fact]
        public void HighlightElementSelectsTheMatchingTreeNode()
        {
            var doc = document();
            using (var form = new XPathTestForm(doc))
            {
                form.Show();

                // Returns true when the element is found in the tree.
                Assert.True(form.HighlightElement((XmlElement)doc.SelectSingleNode("//group/item")));

                var selected = (XmlElementTreeNode)find<TreeView>(form, "elementTreeView").SelectedNode;
                // The node shows the element's start tag with its attributes, is painted yellow,
                // and its inner text fills the text box.
                Assert.Equal("<item id=\"2\">", selected.Text);
                Assert.Equal(Color.Yellow, selected.BackColor);
                Assert.Equal("b", find<TextBox>(form, "innerTextTextBox").Text);
            }
        }

        [Fact]
        public void AMalformedXPathShowsTheFormsError()
        {
            using (var form = new XPathTestForm(document()))
            {
                form.Show();
                string errorTitle = null;
                // Any other modal form counts as the error box and is closed after its caption is
                // read.
                using (DialogDriver.OnDialog(f => f != form && f.Modal, dialog => { errorTitle = dialog.Text; dialog.Close(); }))
                {
                    evaluate(form, "//item[");
                }

                // The caption is the exception's type name, and a failed evaluation leaves the
                // overview list empty.
                Assert.Equal("XPathException", errorTitle);
                Assert.Empty(find<ListView>(form, "evaluateResultOverviewListView").Items);
            }
        }
    }

    public class CheckedTreeViewTests
    {
        /// <summary>
        /// The check state is shown by the image index and compared against the values of
        /// CheckImage.
        /// </summary>
        private static int image(TreeNode node) { return node.ImageIndex; }

        [Fact]
        public void CheckingANodeChecksItsChildren()
        {
            using (var tree = new CheckedTreeView())
            {
                var root = tree.Nodes.Add("root");
                var group = root.Nodes.Add("group");
                var leaf = group.Nodes.Add("leaf");
                var other = root.Nodes.Add("other");

                // Checking root reaches every descendant, both the grandchild leaf and the second
                // child other.
                tree.NodeChecked(root, true);

                Assert.All(new[] { root, group, leaf, other }, n => Assert.Equal((int)CheckedTreeView.CheckImage.On, image(n)));
                Assert.True(leaf.Checked);
                Assert.True(other.Checked);
            }
        }

        [Fact]
        public void AParentWithSomeChildrenCheckedShowsTheMiddleState()
        {
            using (var tree = new CheckedTreeView())
            {
                var root = tree.Nodes.Add("root");
                var first = root.Nodes.Add("first");
                var second = root.Nodes.Add("second");

                // One of two children checked gives the parent Middle; when both are checked, the
                // parent turns On.
                tree.NodeChecked(first, true);

                Assert.Equal((int)CheckedTreeView.CheckImage.Middle, image(root));
                Assert.Equal((int)CheckedTreeView.CheckImage.Off, image(second));

                tree.NodeChecked(second, true);

                Assert.Equal((int)CheckedTreeView.CheckImage.On, image(root));
            }
        }
    }

    public class MenuNodeTests
    {
        /// <summary>
        /// A menu node: NodeType.Menu, no execution and empty strings.
        /// </summary>
        private static MenuNode menu(string text) { return new MenuNode(new MenuNodeTag(NodeType.Menu, ExecuteType.None, "", ""), text, text); }

        /// <summary>
        /// A command node of type XML_Assign in "dir", with the file name + ".xml".
        /// </summary>
        private static MenuNode command(string text, string name) { return new MenuNode(new MenuNodeTag(NodeType.Command, ExecuteType.XML_Assign, "dir", name + ".xml"), text, name); }

        [Fact]
        public void FindCommandNodesFindsCommandsByKeyword()
        {
            var root = menu("root");
            var station = command("ASTN : Station Assignment", "ASTN");
            var trunk = command("ATRK : Trunk Assignment", "ATRK");
            var sub = menu("Station");
            var name = command("ANAME : Station Name", "ANAME");
            root.Nodes.AddRange(new TreeNode[] { station, trunk, sub });
            sub.Nodes.Add(name);

            // Matching ignores case and reaches nested menus; the menu node "Station" itself is
            // not returned, only commands, and they come in tree order.
            Assert.Equal(new[] { station, name }, root.FindCommandNodes("station", false));
            // With the second argument true, the full-width keyword still finds ATRK.
            Assert.Equal(new[] { trunk }, root.FindCommandNodes("ＡＴＲＫ", true));
            // Finds nothing even though "ASTN : Station" contains this text.
            Assert.Empty(root.FindCommandNodes("N : S", false));
        }
    }
}
