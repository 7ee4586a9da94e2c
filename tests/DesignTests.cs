/*
 * Exercises the design-time parts outside a real designer host: the node collection editor, the
 * border editor, the tool item and list item editor forms, and the control designers.
 * EditorService stands in for the editor service, with delegates set by each test that decide what
 * the "user" does in a dialog or drop-down. Site gives designers a site whose type-filter service
 * hands property filtering to the designer. Click finds buttons by name or text anywhere in a
 * control tree and presses them, so a form can be driven without real input.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Xunit;
using VelmeTor.TreeView.Containers;
using VelmeTor.TreeView.Controls;
using VelmeTor.TreeView.Controls.Collections;
using VelmeTor.TreeView.Controls.Design;
using VelmeTor.TreeView.Design;
using VelmeTor.TreeView.Style;
using VelmeTor.TreeView.Tree.Collections;
using TreeView = VelmeTor.TreeView.Tree.TreeView;
using TreeNode = VelmeTor.TreeView.Tree.TreeNode;
using CheckBox = VelmeTor.TreeView.Controls.CheckBox;
using ComboBox = VelmeTor.TreeView.Controls.ComboBox;
using DateTimePicker = VelmeTor.TreeView.Controls.DateTimePicker;
using NumericUpDown = VelmeTor.TreeView.Controls.NumericUpDown;
using ProgressBar = VelmeTor.TreeView.Controls.ProgressBar;
using MonthCalendar = VelmeTor.TreeView.Controls.MonthCalendar;
using ListControl = VelmeTor.TreeView.Controls.ListControl;

namespace Tests
{
    public class DesignTests
    {
        // Plays the designer host's editor service: the test decides what the user does.
        class EditorService : IWindowsFormsEditorService, IServiceProvider
        {
            /// <summary>
            /// Each test sets the delegate for the UI its editor opens before calling EditValue.
            /// </summary>
            public Func<Form, DialogResult> Dialog;
            public Action<Control> DropDown;
            /// <summary>
            /// Only the editor service type is answered; every other service request gets null.
            /// </summary>
            public object GetService(Type t) { return t == typeof(IWindowsFormsEditorService) ? this : null; }
            public DialogResult ShowDialog(Form form) { return Dialog(form); }
            public void DropDownControl(Control control) { DropDown(control); }
            /// <summary>
            /// The drop-down delegate runs to completion inside DropDownControl, so there is
            /// nothing left to close.
            /// </summary>
            public void CloseDropDown() { }
        }

        // The designers read their control's site; as a host's does, this one lets the designer
        // add its design-time properties (Locked, DrawGrid, ...) to the control's.
        class Site : ISite, ITypeDescriptorFilterService
        {
            /// <summary>
            /// The designer is set after it is created and before Initialize, so property filtering
            /// can reach it.
            /// </summary>
            public IDesignerFilter Designer;
            public IComponent Component { get; set; }
            public IContainer Container { get { return null; } }
            public bool DesignMode { get { return false; } }
            public string Name { get; set; }
            public object GetService(Type t) { return t == typeof(ITypeDescriptorFilterService) ? this : null; }
            /// <summary>
            /// Attributes and events pass unfiltered; returning true tells TypeDescriptor the
            /// result can be cached.
            /// </summary>
            public bool FilterAttributes(IComponent c, System.Collections.IDictionary a) { return true; }
            public bool FilterEvents(IComponent c, System.Collections.IDictionary e) { return true; }
            public bool FilterProperties(IComponent c, System.Collections.IDictionary p) { Designer.PreFilterProperties(p); return true; }
        }

        // Presses the button of the given name or text.
        static void Click(Control parent, string name)
        {
            // The search is depth-first and does not look inside a matching button. Every match is
            // pressed, not only the first.
            foreach (Control c in parent.Controls)
            {
                if (c is Button && (c.Name == name || c.Text == name))
                    ((Button)c).PerformClick();
                else
                    Click(c, name);
            }
        }

        static ToolItemType[] Types(ToolItemCollection items)
        {
            var types = new ToolItemType[items.Count];
            for (int i = 0; i < types.Length; i++)
                types[i] = ((ToolItemBase)items[i]).ItemType;
            return types;
        }

        static object EditNodes(TreeView tree, string closeWith)
        {
            var svc = new EditorService();
            svc.Dialog = f =>
            {
                // The clicks are queued on Shown so they run once the modal dialog is on screen.
                // "Add sibling" adds one node, then closeWith ends the dialog.
                f.Shown += (s, e) => { Click(f, "Add sibling"); Click(f, closeWith); };
                return f.ShowDialog();
            };
            // The editor gets no type-descriptor context, only the service provider.
            return new TreeNodeCollectionEditor().EditValue(null, svc, tree.Nodes);
        }

        [Fact]
        public void TreeNodeCollectionEditor_Ok_ReplacesNodes_Cancel_KeepsThem()
        {
            var tree = new TreeView();
            var a = new TreeNode("a");
            tree.Nodes.Add(a);

            // On Cancel the editor returns the tree's own collection, still holding the original
            // node.
            Assert.Same(tree.Nodes, EditNodes(tree, "Cancel"));
            Assert.Same(a, Assert.Single(tree.Nodes));

            // On OK the collection holds two nodes: a new node copied from "a", then the added
            // "Node1".
            EditNodes(tree, "OK");
            Assert.Equal(2, tree.Nodes.Count);
            Assert.NotSame(a, tree.Nodes[0]);
            Assert.Equal("a", ((TreeNode)tree.Nodes[0]).Text);
            Assert.Equal("Node1", ((TreeNode)tree.Nodes[1]).Text);
        }

        static object EditBorders(BorderVisibility value, params int[] check)
        {
            var svc = new EditorService();
            svc.DropDown = c =>
            {
                // The editor's drop-down is a CheckedListBox, and the given indexes are checked on
                // top of whatever the initial value checked.
                var clb = (CheckedListBox)c;
                foreach (int i in check)
                    clb.SetItemChecked(i, true);
                // Four sides check "All", as the list shows it.
                Assert.Equal(check.Length == 3, clb.GetItemChecked(5));
            };
            // The starting value is passed in, so checked sides are combined with it.
            return new BorderVisibilityEditor().EditValue(null, svc, value);
        }

        [Fact]
        public void BorderVisibilityEditor_CombinesCheckedSides()
        {
            // Bottom plus the two checked sides gives Left | Top | Bottom; one more side makes
            // All.
            Assert.Equal(BorderVisibility.Left | BorderVisibility.Top | BorderVisibility.Bottom, EditBorders(BorderVisibility.Bottom, 1, 2));
            Assert.Equal(BorderVisibility.All, EditBorders(BorderVisibility.Bottom, 1, 2, 3));
        }

        [Fact]
        public void ToolItemCollectionEditorForm_AddsRemovesAndMoves()
        {
            var items = new ToolItemCollection();
            items.Add(new ToolButton("b"));
            // The form works on its own item list: the original collection still holds one item at
            // the end.
            var form = new ToolItemCollectionEditorForm(items);
            form.Show();
            // Find with searchAllChildren true reaches controls nested inside containers.
            var list = (ListBox)form.Controls.Find("itemList", true)[0];
            ((System.Windows.Forms.ComboBox)form.Controls.Find("chooseItem", true)[0]).SelectedItem = "Label";
            Click(form, "btnAdd");
            Click(form, "btnAdd");
            // Two adds with "Label" chosen give Button, Label, Label.
            Assert.Equal(new[] { ToolItemType.Button, ToolItemType.Label, ToolItemType.Label }, Types(form.Items));
            list.SelectedIndex = 1;
            // Removing the middle item moves the selection to index 0.
            Click(form, "btnRemove");
            Assert.Equal(0, list.SelectedIndex);
            // Moving the first item down gives Label, Button, and the list names the label
            // "toolLabel1".
            Click(form, "btnMoveDown");
            Assert.Equal(new[] { ToolItemType.Label, ToolItemType.Button }, Types(form.Items));
            Assert.Equal("toolLabel1", list.Items[0]);
            Click(form, "btnMoveUp");
            Assert.Equal(new[] { ToolItemType.Button, ToolItemType.Label }, Types(form.Items));
            // The first entry stays first and selected.
            Click(form, "btnMoveUp");
            Assert.Equal(0, list.SelectedIndex);
            Assert.Single(items);
            form.Close();
        }

        [Fact]
        public void ToolItemCollectionEditorForm_WithoutItems_AddsAButton()
        {
            var form = new ToolItemCollectionEditorForm();
            form.Show();
            Click(form, "btnAdd");
            // With no items given, an add with the default choice creates a Button.
            Assert.Equal(new[] { ToolItemType.Button }, Types(form.Items));
            form.Close();
        }

        [Fact]
        public void ListControlEditorForm_NeverReusesAName()
        {
            var listControl = new ListControl();
            listControl.Items.Add(new ListControlItem("Item1"));
            var form = new ListControlEditorForm(listControl);
            form.Show();
            // The add creates Item2. Item1 is then removed, and the next add creates Item3, so
            // neither the freed Item1 nor a used number is given out again.
            Click(form, "Add");
            form.ListControl.SelectedItem = form.ListControl.Items[0];
            Click(form, "Remove");
            Click(form, "Add");
            Assert.Equal("Item2", form.ListControl.Items[0].Text);
            Assert.Equal("Item3", form.ListControl.Items[1].Text);
            form.Close();
        }

        [Theory]
        [InlineData(typeof(TreeView), "TreeViewDesigner", 1)]
        [InlineData(typeof(ListControl), "ListControlDesigner", 1)]
        [InlineData(typeof(CheckBox), "CheckBoxDesigner", 0)]
        [InlineData(typeof(ComboBox), "ComboBoxDesigner", 0)]
        [InlineData(typeof(DateTimePicker), "DateTimePickerDesigner", 0)]
        [InlineData(typeof(TextControl), "TextControlDesigner", 0)]
        [InlineData(typeof(TextControl.EditBox), "InnerEditBoxDesigner", 0)]
        [InlineData(typeof(NumericUpDown), "NumericUpDownDesigner", 0)]
        [InlineData(typeof(InnerPanel), "ContentPanelDesigner", 0)]
        [InlineData(typeof(ProgressBar), "ControlBaseDesigner", 0)]
        [InlineData(typeof(MonthCalendar), "ControlBaseDesigner", 0)]
        public void Designer_InitialisesOnItsControl(Type type, string designer, int verbs)
        {
            // Each control is built with its parameterless constructor and gets a fresh site
            // before its designer is created.
            var control = (Control)Activator.CreateInstance(type);
            var site = new Site { Component = control, Name = type.Name };
            control.Site = site;
            // TypeDescriptor picks the designer registered for the control type; its class name is
            // checked against the expected one.
            var d = (ControlDesigner)TypeDescriptor.CreateDesigner(control, typeof(IDesigner));
            site.Designer = d;
            // The association links the control to its designer before Initialize runs.
            TypeDescriptor.CreateAssociation(control, d);
            Assert.Equal(designer, d.GetType().Name);
            d.Initialize(control);
            Assert.Same(control, d.Component);
            Assert.NotEqual(SelectionRules.None, d.SelectionRules);
            // An auto-sized check box is not locked: it can only be moved.
            if (control is CheckBox)
            {
                // Turning AutoSize on narrows the rules to move-and-visible.
                control.AutoSize = true;
                Assert.Equal(SelectionRules.Moveable | SelectionRules.Visible, d.SelectionRules);
            }
            // The tree and the list offer their item editor.
            Assert.Equal(verbs, d.Verbs.Count);
            d.Dispose();
        }
    }
}
