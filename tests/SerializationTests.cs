using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Xunit;
using VelmeTor.TreeView.Serialization;
using VelmeTor.TreeView.Style;
using VelmeTor.TreeView.Controls;
using CheckBox = VelmeTor.TreeView.Controls.CheckBox;
using ListControl = VelmeTor.TreeView.Controls.ListControl;
using MonthCalendar = VelmeTor.TreeView.Controls.MonthCalendar;
using NumericUpDown = VelmeTor.TreeView.Controls.NumericUpDown;
using TextControl = VelmeTor.TreeView.Controls.TextControl;
using TreeNode = VelmeTor.TreeView.Tree.TreeNode;
using TreeView = VelmeTor.TreeView.Tree.TreeView;

namespace Tests
{
    public class SerializationTests
    {
        static TreeView BuildTree()
        {
            var tree = new TreeView();
            tree.CheckBoxes = true;
            tree.CheckMode = VelmeTor.TreeView.Tree.CheckMode.ThreeState;
            tree.Indent = 12;
            tree.PathSeparator = "/";
            tree.ShowLines = false;
            tree.LabelEdit = true;
            tree.ItemHighlightType = VelmeTor.TreeView.Tree.ListItemHighlightType.Partial;
            tree.VisualStyle = VisualStyle.XP;
            tree.ColorStyle.BackColor = Color.FromArgb(10, 20, 30);
            tree.ColorStyle.LineColor = Color.Red;
            tree.FormatStyle.BorderCornerRadius = 6;
            tree.FormatStyle.Font = new Font(FontFamily.GenericSansSerif, 10f, FontStyle.Bold | FontStyle.Italic);
            tree.ExpandBoxStyle.ButtonColor = Color.Green;
            tree.ScrollBarStyle.ArrowColor = Color.Blue;
            tree.ToolTipStyle.AutoPopDelay = 1234;
            tree.NormalNodeStyle.TextColor = Color.Navy;
            tree.NodeFormatStyle.Padding = new Padding(0, 1, 2, 3);
            tree.NodeFormatStyle.BorderCornerShape.BottomLeft = CornerShape.Squared;
            tree.NodeFormatStyle.BorderVisibility = BorderVisibility.Left | BorderVisibility.Bottom;

            var root = new TreeNode("Root") { Key = "r", Tag = "tag<&>", TagString = "ts", Content = "<b>Root</b>" };
            var child = new TreeNode("Child") { Key = "c" };
            child.StyleFromParent = false;
            child.NormalStyle.BackColor = Color.Yellow;
            child.FormatStyle.Font = new Font(FontFamily.GenericMonospace, 9f);
            child.Nodes.Add(new TreeNode("Leaf") { Key = "l" });
            root.Nodes.Add(child);
            root.Nodes.Add(new TreeNode("Second"));
            tree.Nodes.Add(root);
            tree.Nodes.Add(new TreeNode("Grüße"));
            child.Checked = true;
            root.Expand();

            var check = new CheckBox { Text = "check", Checked = true };
            check.FormatStyle.BorderCornerRadius = 5;
            var text = new TextControl { Text = "edit", Size = new Size(80, 20), Multiline = true };
            text.FormatStyle.BorderLineStyle = LineStyle.Dash;
            root.Controls.Add(check);
            root.Controls.Add(new NumericUpDown { Maximum = 50, Value = 7 });
            child.Controls.Add(new Button { Text = "button", Size = new Size(60, 20) });
            child.Controls.Add(text);
            return tree;
        }

        static void AssertSameNodes(VelmeTor.TreeView.Tree.Collections.TreeNodeCollection expected,
            VelmeTor.TreeView.Tree.Collections.TreeNodeCollection actual)
        {
            Assert.Equal(expected.Count, actual.Count);
            for (int i = 0; i < expected.Count; i++)
            {
                TreeNode e = expected[i], a = actual[i];
                Assert.Equal(e.Text, a.Text);
                Assert.Equal(e.Content, a.Content);
                Assert.Equal(e.Key, a.Key);
                Assert.Equal(e.Tag, a.Tag);
                Assert.Equal(e.TagString, a.TagString);
                Assert.Equal(e.CheckState, a.CheckState);
                Assert.Equal(e.IsExpanded, a.IsExpanded);
                Assert.Equal(e.StyleFromParent, a.StyleFromParent);
                Assert.Equal(e.NormalStyle.BackColor.ToArgb(), a.NormalStyle.BackColor.ToArgb());
                Assert.Equal(e.FormatStyle.Font.Name, a.FormatStyle.Font.Name);
                Assert.Equal(e.Controls.Count, a.Controls.Count);
                for (int j = 0; j < e.Controls.Count; j++)
                {
                    Control ec = (Control)e.Controls[j], ac = (Control)a.Controls[j];
                    Assert.Equal(ec.GetType(), ac.GetType());
                    Assert.Equal(ec.Text, ac.Text);
                    Assert.Equal(ec.Size, ac.Size);
                }
                Assert.Same(a, a.Nodes.Count > 0 ? a.Nodes[0].Parent : a);
                AssertSameNodes(e.Nodes, a.Nodes);
            }
        }

        [Fact]
        public void SaveAndLoad_GiveBackTheSameTree()
        {
            TreeView tree = BuildTree();
            string file = Path.GetTempFileName();
            new TreeViewSerializer().SaveToXml(tree, file);
            var loaded = new TreeView();
            new TreeViewSerializer().LoadFromXml(loaded, file);
            File.Delete(file);

            Assert.True(loaded.CheckBoxes);
            Assert.Equal(tree.CheckMode, loaded.CheckMode);
            Assert.Equal(12, loaded.Indent);
            Assert.Equal("/", loaded.PathSeparator);
            Assert.False(loaded.ShowLines);
            Assert.True(loaded.LabelEdit);
            Assert.Equal(tree.ItemHighlightType, loaded.ItemHighlightType);
            Assert.Equal(VisualStyle.XP, loaded.VisualStyle);
            Assert.Equal(tree.HideSelection, loaded.HideSelection);
            Assert.Equal(tree.Text, loaded.Text);
            Assert.Equal(tree.ColorStyle.BackColor.ToArgb(), loaded.ColorStyle.BackColor.ToArgb());
            Assert.Equal(Color.Red, loaded.ColorStyle.LineColor);
            Assert.Equal(6, loaded.FormatStyle.BorderCornerRadius);
            Assert.Equal(tree.FormatStyle.Font.Name, loaded.FormatStyle.Font.Name);
            Assert.Equal(tree.FormatStyle.Font.Style, loaded.FormatStyle.Font.Style);
            Assert.Equal(tree.FormatStyle.Font.Size, loaded.FormatStyle.Font.Size);
            Assert.Equal(Color.Green, loaded.ExpandBoxStyle.ButtonColor);
            Assert.Equal(Color.Blue, loaded.ScrollBarStyle.ArrowColor);
            Assert.Equal(1234, loaded.ToolTipStyle.AutoPopDelay);
            Assert.Equal(Color.Navy, loaded.NormalNodeStyle.TextColor);
            Assert.Equal(new Padding(0, 1, 2, 3), loaded.NodeFormatStyle.Padding);
            Assert.Equal(CornerShape.Squared, loaded.NodeFormatStyle.BorderCornerShape.BottomLeft);
            Assert.Equal(CornerShape.Rounded, loaded.NodeFormatStyle.BorderCornerShape.BottomRight);
            Assert.Equal(BorderVisibility.Left | BorderVisibility.Bottom, loaded.NodeFormatStyle.BorderVisibility);
            AssertSameNodes(tree.Nodes, loaded.Nodes);
            Assert.Same(loaded.Nodes[0].Nodes[0], Assert.Single(loaded.CheckedNodes));

            var check = (CheckBox)loaded.Nodes[0].Controls[0];
            Assert.True(check.Checked);
            Assert.Equal(5, check.FormatStyle.BorderCornerRadius);
            Assert.Equal(7m, ((NumericUpDown)loaded.Nodes[0].Controls[1]).Value);
            Assert.Equal(LineStyle.Dash, ((TextControl)loaded.Nodes[0].Nodes[0].Controls[1]).FormatStyle.BorderLineStyle);
            Assert.True(((TextControl)loaded.Nodes[0].Nodes[0].Controls[1]).Multiline);
        }

        [Fact]
        public void SaveAndLoad_GiveBackImageIndexesAndControlValues()
        {
            var tree = new TreeView();
            var node = new TreeNode("Node") { SelectedImageIndex = 2, StateImageIndex = 1,
                Image = new Bitmap(3, 3), SelectedImage = new Bitmap(5, 5), StateImage = new Bitmap(7, 7) };
            var list = new ListControl();
            list.Items.Add(new ListControlItem("item") { StyleFromParent = false });
            list.Items[0].FormatStyle.BorderCornerRadius = 7;
            var numeric = new NumericUpDown();
            numeric.ButtonFormatStyle.Visibility = CommandButtonVisibility.OnHover;
            node.Controls.Add(new MonthCalendar { DisplayMode = CalendarDisplayMode.Year });
            node.Controls.Add(list);
            node.Controls.Add(numeric);
            tree.Nodes.Add(node);
            string file = Path.GetTempFileName();
            new TreeViewSerializer().SaveToXml(tree, file);
            var loaded = new TreeView();
            new TreeViewSerializer().LoadFromXml(loaded, file);
            File.Delete(file);

            TreeNode a = (TreeNode)Assert.Single(loaded.Nodes);
            Assert.Equal(2, a.SelectedImageIndex);
            Assert.Equal(1, a.StateImageIndex);
            Assert.Equal(new Size(3, 3), a.Image.Size);
            Assert.Equal(new Size(5, 5), a.SelectedImage.Size);
            Assert.Equal(new Size(7, 7), a.StateImage.Size);
            Assert.Equal(CalendarDisplayMode.Year, ((MonthCalendar)a.Controls[0]).DisplayMode);
            Assert.Equal(7, ((ListControl)a.Controls[1]).Items[0].FormatStyle.BorderCornerRadius);
            Assert.Equal(CommandButtonVisibility.OnHover, ((NumericUpDown)a.Controls[2]).ButtonFormatStyle.Visibility);
        }

        [Fact]
        public void Load_MissingFileLeavesTheTreeAsItWas()
        {
            TreeView tree = BuildTree();
            tree.Text = "kept";
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            Assert.Throws<FileNotFoundException>(() => new TreeViewSerializer().LoadFromXml(tree, file));
            Assert.Equal(2, tree.Nodes.Count);
            Assert.Equal("kept", tree.Text);
        }

        [Fact]
        public void Load_IgnoresUnknownElementsAndAttributes()
        {
            string xml = "<?xml version=\"1.0\"?><TreeView Version=\"9\" Bogus=\"1\" ShowLines=\"False\">" +
                "<Extra Color=\"Red\"><Deeper/></Extra><Nodes><Node Text=\"A\" Unknown=\"x\" Key=\"a\">" +
                "<Whatever></Whatever><Nodes><Node Text=\"B\"></Node></Nodes></Node></Nodes></TreeView>";
            var tree = new TreeView();
            new TreeViewSerializer().LoadFromStream(tree, new MemoryStream(System.Text.Encoding.ASCII.GetBytes(xml)));

            Assert.False(tree.ShowLines);
            TreeNode a = (TreeNode)Assert.Single(tree.Nodes);
            Assert.Equal("a", a.Key);
            Assert.Equal("B", ((TreeNode)Assert.Single(a.Nodes)).Text);
        }

        [Fact]
        public void Save_LeavesOutDefaults()
        {
            var tree = new TreeView();
            tree.Nodes.Add(new TreeNode("Only"));
            var stream = new MemoryStream();
            new TreeViewSerializer().SaveToStream(tree, stream, false);
            stream.Position = 0;
            var doc = new XmlDocument();
            doc.Load(stream);

            // Only the version and the text are always written. Under Mono the default font is
            // substituted, so a style element may carry a Font (and the popup style its Text).
            Assert.Equal(new[] { "Version", "Text" }, Names(doc.DocumentElement.Attributes));
            foreach (XmlElement style in doc.SelectNodes("/TreeView/TreeStyle/*"))
                Assert.Empty(Array.FindAll(Names(style.Attributes), n => n != "Font" && n != "Text"));
            Assert.Equal(new[] { "Text" }, Names(doc.SelectSingleNode("/TreeView/Nodes/Node").Attributes));
        }

        [Fact]
        public void SaveAndLoad_FractionalFontSizesUnderADecimalComma()
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                var tree = new TreeView();
                tree.FormatStyle.Font = new Font(FontFamily.GenericSansSerif, 9.5f, FontStyle.Bold);
                tree.NodeFormatStyle.Font = new Font(FontFamily.GenericSansSerif, 10.5f, FontStyle.Italic);
                tree.BackgroundProcessStyle.Font = new Font(FontFamily.GenericSansSerif, 11.5f, FontStyle.Bold);
                var check = new CheckBox { Text = "check" };
                check.FormatStyle.Font = new Font(FontFamily.GenericSansSerif, 12.5f, FontStyle.Underline);
                var list = new ListControl();
                list.ItemFormatStyle.Font = new Font(FontFamily.GenericSansSerif, 13.5f, FontStyle.Bold);
                tree.Nodes.Add(new TreeNode("Only"));
                tree.Nodes[0].Controls.Add(check);
                tree.Nodes[0].Controls.Add(list);
                var stream = new MemoryStream();
                new TreeViewSerializer().SaveToStream(tree, stream, false);
                stream.Position = 0;
                var loaded = new TreeView();
                new TreeViewSerializer().LoadFromStream(loaded, stream);

                Assert.Equal(new object[] { 9.5f, FontStyle.Bold }, new object[] { loaded.FormatStyle.Font.Size, loaded.FormatStyle.Font.Style });
                Assert.Equal(new object[] { 10.5f, FontStyle.Italic }, new object[] { loaded.NodeFormatStyle.Font.Size, loaded.NodeFormatStyle.Font.Style });
                Assert.Equal(new object[] { 11.5f, FontStyle.Bold }, new object[] { loaded.BackgroundProcessStyle.Font.Size, loaded.BackgroundProcessStyle.Font.Style });
                Font checkFont = ((CheckBox)loaded.Nodes[0].Controls[0]).FormatStyle.Font;
                Assert.Equal(new object[] { 12.5f, FontStyle.Underline }, new object[] { checkFont.Size, checkFont.Style });
                Font itemFont = ((ListControl)loaded.Nodes[0].Controls[1]).ItemFormatStyle.Font;
                Assert.Equal(new object[] { 13.5f, FontStyle.Bold }, new object[] { itemFont.Size, itemFont.Style });
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        static string[] Names(XmlAttributeCollection attributes)
        {
            var names = new string[attributes.Count];
            for (int i = 0; i < names.Length; i++)
                names[i] = attributes[i].Name;
            return names;
        }
    }
}
