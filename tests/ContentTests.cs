/*
 * Tests how a tree node's markup content is split into content objects, where those objects are
 * laid out, how a hyperlink click raises its events, and the progress popup during a long update.
 * Show docks a tree in a 400 by 300 form, adds one node with an image list and the given content,
 * shows the form and pumps messages, so the layout has run before bounds are read. Types and Text
 * read the node's objects back. ClickTree exposes OnMouseDown, so a test can press the mouse
 * without real input. The click test sets the X11 driver's button state by reflection, so these
 * tests run on Mono.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using VelmeTor.TreeView;
using VelmeTor.TreeView.Containers;
using VelmeTor.TreeView.Tree;
using Xunit;
using TreeNode = VelmeTor.TreeView.Tree.TreeNode;
using TreeView = VelmeTor.TreeView.Tree.TreeView;

namespace Tests
{
    public class ContentTests
    {
        class ClickTree : TreeView
        {
            public void Down(Point p)
            {
                // Only the press is simulated; the click events the test checks follow from it
                // alone.
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
            }
        }

        /// <summary>
        /// Shows a tree with one node of the given content and returns the node once laid out.
        /// </summary>
        static TreeNode Show(Form f, TreeView tree, string content)
        {
            // One blank 16 by 16 image, so img index="0" in the markup has an image to refer to.
            ImageList il = new ImageList();
            il.Images.Add(new Bitmap(16, 16));
            TreeNode node = new TreeNode { ImageList = il, Content = content };
            tree.Dock = DockStyle.Fill;
            tree.Nodes.Add(node);
            f.Size = new Size(400, 300);
            f.Controls.Add(tree);
            f.Show();
            // Pumping lets the show and layout messages run before any node bounds are read.
            TestSkin.Pump();
            return node;
        }

        static ContentObjectType[] Types(TreeNode node)
        {
            // The object types in the order the node lists them, nested objects included, matching
            // the order of the expected arrays.
            return node.ContentObjects.Cast<ContentObject>().Select(o => o.Type).ToArray();
        }

        static ContentObject Text(TreeNode node, string text)
        {
            // Finds the first object whose Content is exactly the string; runs keep their spaces,
            // so "ab " is looked up with its trailing space.
            return node.ContentObjects.Cast<ContentObject>().First(o => (o.Content as string) == text);
        }

        [Fact]
        public void Content_Markup_LaidOutIntoObjectsInOrder()
        {
            using (Form f = new Form())
            {
                TreeNode node = Show(f, new TreeView(),
                    "<div>ab <b>bold</b> <a href=\"x\">link</a><img index=\"0\"/><br/>abcdef<table> <tr> <td>c1</td> <td>c2</td> </tr> </table></div>");
                // The space between elements is text too, but not the spaces between table, tr and td.
                Assert.Equal(new[] {
                    ContentObjectType.Container, ContentObjectType.Text, ContentObjectType.FontStyle, ContentObjectType.Text,
                    ContentObjectType.Text, ContentObjectType.HyperLink, ContentObjectType.Image, ContentObjectType.Text,
                    ContentObjectType.Table, ContentObjectType.TableRow, ContentObjectType.TableCell, ContentObjectType.TableCell,
                    ContentObjectType.Text, ContentObjectType.Text }, Types(node));
                // The text inside b carries a bold font.
                Assert.Equal(FontStyle.Bold, Text(node, "bold").Style.Font.Style);
                // The HyperLink object keeps the href value.
                Assert.Equal("x", node.ContentObjects.Cast<ContentObject>().First(o => o.Type == ContentObjectType.HyperLink).Hyperlink);
                // Runs follow each other on a line; the break starts a lower one, the table a third.
                Assert.True(Text(node, "bold").Bounds.X > Text(node, "ab ").Bounds.Right - 1);
                Assert.True(Text(node, "link").Bounds.X > Text(node, "bold").Bounds.Right + 1);
                Assert.True(Text(node, "abcdef").Bounds.Y > Text(node, "ab ").Bounds.Bottom - 1);
                Assert.True(Text(node, "c1").Bounds.Y > Text(node, "abcdef").Bounds.Bottom - 1);
                // "abcdef" has six letters against two letters and a space, so its run is wider.
                Assert.True(Text(node, "abcdef").Bounds.Width > Text(node, "ab ").Bounds.Width);
                // The node is as tall as its content.
                Assert.True(node.Bounds.Height >= Text(node, "c2").Bounds.Bottom - node.ContentRect.Y);
            }
        }

        [Fact]
        public void Content_BrokenMarkup_KeepsTextReadSoFar()
        {
            using (Form f = new Form())
            {
                TreeNode node = Show(f, new TreeView(), "<div>plain <b>bold</div>");
                // The b is never closed, yet the objects read before the break remain: the
                // container, the plain run, the style and the bold run.
                Assert.Equal(new[] { ContentObjectType.Container, ContentObjectType.Text, ContentObjectType.FontStyle, ContentObjectType.Text }, Types(node));
                // The bold run still has a width, so it was laid out and not only parsed.
                Assert.True(Text(node, "bold").Bounds.Width > 0);
            }
        }

        [Fact]
        public void Content_LinkHoldingFormatting_HoldsTheTextInThatFormatting()
        {
            using (Form f = new Form())
            {
                ContentObject link = Text(Show(f, new TreeView(), "<div><a href=\"x\"><b>bold link</b></a></div>"), "bold link");
                Assert.Equal(ContentObjectType.HyperLink, link.Type);
                // The link adds Underline to the Bold of the inner b.
                Assert.Equal(FontStyle.Bold | FontStyle.Underline, link.Style.Font.Style);
            }
        }

        [Fact]
        public void Content_PercentCellWidths_AreSharesOfTheTableWidth()
        {
            using (Form f = new Form())
            {
                TreeNode node = Show(f, new TreeView(), "<div><table width=\"200\"><tr><td width=\"50%\">A</td><td width=\"50%\">B</td></tr></table></div>");
                float[] widths = node.ContentObjects.Cast<ContentObject>().Where(o => o.Type == ContentObjectType.TableCell).Select(o => o.Bounds.Width).ToArray();
                // Half of 200 is 100; the check accepts 95 to 100 and then requires both cells to
                // have exactly the same width.
                Assert.InRange(widths[0], 95, 100);
                Assert.Equal(widths[0], widths[1]);
            }
        }

        [Fact]
        public void Content_HyperlinkClick_RaisesClickingThenClickedUnlessCancelled()
        {
            using (Form f = new Form())
            {
                ClickTree tree = new ClickTree();
                // A node above and formatting in the markup: the hit area is where the link is drawn.
                tree.Nodes.Add(new TreeNode("above"));
                TreeNode node = Show(f, tree, "<div><b>see</b> <a href=\"http://example.org\">link</a></div>");
                ContentObject link = node.ContentObjects.Cast<ContentObject>().First(o => o.Type == ContentObjectType.HyperLink);
                object clicking = null, clicked = null;
                bool cancel = false;
                tree.ContentObjectClicking += (s, e) => { clicking = e.Object; e.Cancel = cancel; };
                tree.ContentObjectClicked += (s, e) => clicked = e.Object;
                // Mono reports the held button from its X11 driver's state, which a test has to set.
                FieldInfo state = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUIX11").GetField("MouseState", BindingFlags.Static | BindingFlags.NonPublic);
                // The button state is set before pressing and reset in finally, so a failing
                // assertion does not leave the left button held for later tests.
                state.SetValue(null, MouseButtons.Left);
                try
                {
                    // The press goes to the centre of the link's bounds, rounded to whole pixels.
                    Point p = Point.Round(new PointF(link.Bounds.X + link.Bounds.Width / 2, link.Bounds.Y + link.Bounds.Height / 2));
                    tree.Down(p);
                    Assert.Same(link, clicking);
                    Assert.Same(link, clicked);
                    clicking = clicked = null;
                    // On the second press the handler cancels, so Clicking still fires but Clicked
                    // must not.
                    cancel = true;
                    tree.Down(p);
                    Assert.Same(link, clicking);
                    Assert.Null(clicked);
                }
                finally
                {
                    state.SetValue(null, MouseButtons.None);
                }
            }
        }

        [Fact]
        public void ProcessProgress_LongUpdate_PopupOpensAndCloses()
        {
            using (Form f = new Form())
            {
                TreeView tree = new TreeView { ShowProcessProgress = true };
                Show(f, tree, null);
                // SuspendUpdate starts the long update; from here this thread only sleeps while it
                // polls.
                tree.SuspendUpdate();
                // The popup shows itself on its own thread after 250 ms of work; this thread stays busy.
                Func<bool> shown = () => Application.OpenForms.Cast<Form>().Any(o => o is BackgroundThreadForm && o.Visible);
                // Up to 50 waits of 100 ms, about five seconds, against the popup's 250 ms delay.
                for (int i = 0; i < 50 && !shown(); i++)
                    System.Threading.Thread.Sleep(100);
                Assert.True(shown());
                // After ResumeUpdate the popup form must be gone from OpenForms, not just hidden.
                tree.ResumeUpdate();
                Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), o => o is BackgroundThreadForm);
            }
        }
    }
}
