/*
 * Builds a demo window from the skinned controls and the tree view, then runs it. One XmlProps
 * loaded from skin.xml beside the executable is shared by the form, its buttons and the context
 * menu. The tree gets three top-level nodes with three children each, and each child holds one
 * leaf; a node with markup content follows. Save and Load buttons write the tree to tree.xml
 * beside the program and read it back. A right mouse-up on the form shows the skinned menu, and
 * the first button toggles that menu's second item.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using VelmeTor;
using VelmeTor.TreeView.Serialization;
using C = VelmeTor.TreeView.Controls;
using T = VelmeTor.TreeView.Tree;
using XmlUtils;

namespace Example
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // skin.xml and its images are copied next to Example.exe.
            XmlProps skin = new XmlProps { FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "skin.xml") };

            // The skin draws the whole frame, so the window has no border of its own.
            FormSkin form = new FormSkin { Text = "VelmeTor example", FormBorderStyle = FormBorderStyle.None, SkinData = skin };
            form.Size = new Size(480, 360);

            // The same SkinData is given to every skinned control, so they all draw from one skin
            // file.
            ButtonSkin button = new ButtonSkin { Text = "Button", Bounds = new Rectangle(12, 12, 100, 30), SkinData = skin };
            form.Controls.Add(button);

            // The tree view: a few levels of nodes, check boxes and one node with rich content.
            T.TreeView tree = new T.TreeView { Bounds = new Rectangle(12, 52, 240, 250), CheckBoxes = true, LabelEdit = true, ShowProcessProgress = true,
                AllowDrag = true, AllowDrop = true, DragDropMode = VelmeTor.TreeView.DragDropMode.Predefined, DragDropReorder = true, KeySearchMode = T.KeySearchMode.Partial };
            // Makes Node 1 to 3, each with Child i.1 to i.3, each holding Leaf i.j: 3 + 9 + 9 = 21
            // nodes before the content node.
            for (int i = 1; i <= 3; i++)
            {
                T.TreeNode node = new T.TreeNode("Node " + i);
                for (int j = 1; j <= 3; j++)
                    node.Nodes.Add(new T.TreeNode("Child " + i + "." + j, new[] { new T.TreeNode("Leaf " + i + "." + j) }));
                tree.Nodes.Add(node);
            }
            // Content holds markup instead of plain text, so this node is laid out as text runs, a
            // link and a table.
            tree.Nodes.Add(new T.TreeNode { Content = "<div>Rich <b>bold</b> text, <a href=\"http://example.org\">a link</a><table cellpadding=\"2\"><tr><td>A1</td><td>B1</td></tr></table></div>" });
            // Clicking a content object such as the link puts that object's Content into the form
            // caption.
            tree.ContentObjectClicked += (s, e) => form.Text = "Clicked " + ((VelmeTor.TreeView.Containers.ContentObject)e.Object).Content;
            // Only the first node starts expanded, showing its three children.
            tree.Nodes[0].Expand();
            tree.Nodes[0].ToolTip = "Tip of the first node";
            form.Controls.Add(tree);

            // Save and load the tree to a file next to the program.
            string treeFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tree.xml");
            ButtonSkin save = new ButtonSkin { Text = "Save", Bounds = new Rectangle(120, 12, 80, 30), SkinData = skin };
            // Each click makes a new serializer and writes the whole tree to tree.xml.
            save.Click += (s, e) => new TreeViewSerializer().SaveToXml(tree, treeFile);
            ButtonSkin load = new ButtonSkin { Text = "Load", Bounds = new Rectangle(210, 12, 80, 30), SkinData = skin };
            // Loading happens only once a save has made the file; before that the click does
            // nothing.
            load.Click += (s, e) => { if (File.Exists(treeFile)) new TreeViewSerializer().LoadFromXml(tree, treeFile); };
            form.Controls.Add(save);
            form.Controls.Add(load);

            // The other controls.
            form.Controls.Add(new C.CheckBox { Text = "Check box", Bounds = new Rectangle(262, 52, 100, 20), AutoCheck = true, ThreeState = true });
            form.Controls.Add(new C.ProgressBar { Bounds = new Rectangle(262, 78, 150, 18), Value = 40 });
            form.Controls.Add(new C.NumericUpDown { Bounds = new Rectangle(262, 102, 90, 22), DecimalPlaces = 1 });
            form.Controls.Add(new C.TextControl { Bounds = new Rectangle(262, 130, 150, 22), CharacterMode = C.CharacterMode.Numeric });
            form.Controls.Add(new C.ScrollBar { Orientation = Orientation.Horizontal, Bounds = new Rectangle(262, 160, 150, 15), Maximum = 100 });
            C.ComboBox combo = new C.ComboBox { Bounds = new Rectangle(262, 186, 150, 22) };
            foreach (string colour in new[] { "Red", "Green", "Blue" })
                combo.Items.Add(new C.ListControlItem(colour));
            // Selects Red, the first item added.
            combo.SelectedIndex = 0;
            form.Controls.Add(combo);
            form.Controls.Add(new C.DateTimePicker { Bounds = new Rectangle(262, 216, 160, 22) });

            // A right click on the form opens the skinned menu once the click is over, so the
            // menu keeps the mouse capture that lets a click outside close it.
            ContextMenuSkinExt menu = new ContextMenuSkinExt { SkinData = skin };
            menu.MenuItems.Add("Open\nOpens a file");
            // Kept so the first button's click can flip its Checked state.
            MenuItem check = menu.MenuItems.Add("Checked by the button");
            menu.MenuItems.Add("Close", (s, e) => form.Close());
            form.MouseUp += (s, e) =>
            {
                if (e.Button == MouseButtons.Right)
                    form.BeginInvoke((MethodInvoker)(() => menu.Show(form, form.PointToScreen(e.Location), LeftRightAlignment.Right)));
            };
            button.Click += (s, e) => check.Checked = !check.Checked;

            // Run blocks until the form closes, for instance through the menu's Close item.
            Application.Run(form);
        }
    }
}
