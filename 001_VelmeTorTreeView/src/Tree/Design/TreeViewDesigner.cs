/*
 * Gives the tree view a design-time context menu and a designer verb. Initialize caches the
 * designer host, the component change service and the menu command service. A right button press
 * reaching WndProc builds the menu in ShowMenu. Its items route to handlers that set the visual
 * style inside a designer transaction, open the node editor, or invoke the properties window. The
 * verb and the menu item both run OnTreeViewEditor, which replaces the tree's nodes with clones of
 * the dialog's nodes and then reports the change, so the form is serialized again.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using VelmeTor.TreeView.Design;
using VelmeTor.TreeView.Style;

namespace VelmeTor.TreeView.Tree.Design
{
    /// <summary>
    /// Designer of the TreeView.
    /// </summary>
    public class TreeViewDesigner : ControlBaseDesigner
    {
        // Fields
        private TreeView _tree;
        /// <summary>
        /// SetVisualStyle and OnTreeViewEditor call this without a null check, so they rely on
        /// Initialize having found the service.
        /// </summary>
        private IComponentChangeService changeService;
        private IDesignerHost host;
        /// <summary>
        /// May stay null; OnProperties checks it before use.
        /// </summary>
        private IMenuCommandService mcs;
        /// <summary>
        /// Created once in Initialize, so the Verbs getter can recognise it by reference and add it
        /// only once.
        /// </summary>
        private DesignerVerb verbTreeViewEditor;

        // Methods
        protected override bool GetHitTest(Point point)
        {
            // The tree receives mouse input in the design surface, so WndProc sees the right button.
            return true;
        }

        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            // The design surface's grid is not drawn over the tree.
            this.DrawGrid = false;
            _tree = (TreeView) component;
            this.host = (IDesignerHost) this.GetService(typeof(IDesignerHost));
            this.changeService = (IComponentChangeService) this.GetService(typeof(IComponentChangeService));
            this.mcs = (IMenuCommandService) this.GetService(typeof(IMenuCommandService));
            this.verbTreeViewEditor = new DesignerVerb("TreeView Editor", new EventHandler(this.OnTreeViewEditor));
        }

        /// <summary>
        /// The empty override suppresses the designer's standard context menu; ShowMenu supplies it.
        /// </summary>
        protected override void OnContextMenu(int x, int y)
        {
        }

        private void OnProperties(object sender, EventArgs e)
        {
            // Without a menu command service the Properties item does nothing.
            if (this.mcs != null)
            {
                this.mcs.GlobalInvoke(StandardCommands.PropertiesWindow);
            }
        }

        protected virtual void OnTreeViewEditor(object sender, EventArgs e)
        {
            NodeEditorForm form = new NodeEditorForm(_tree);
            // On Cancel the tree is left untouched.
            if (form.ShowDialog() == DialogResult.OK)
            {
                // As in the TreeNodeCollectionEditor: the tree takes clones of the dialog's nodes.
                this._tree.SuspendUpdate();
                // Clearing first makes the dialog's nodes replace the tree's nodes rather than
                // extend them; the suspend/resume pair around the loop keeps the tree from
                // updating on each Add.
                this._tree.Nodes.Clear();
                foreach (TreeNode node in form.TreeView.Nodes)
                {
                    _tree.Nodes.Add(node.Clone());
                }
                this._tree.ResumeUpdate();
                // Marks the form as modified, so the designer re-serializes the new nodes.
                this.changeService.OnComponentChanged(_tree, null, null, null);
            }
        }

        private void OnVisualStyleClassic(object sender, EventArgs e)
        {
            this.SetVisualStyle(VisualStyle.Classic);
        }

        private void OnVisualStyleVista(object sender, EventArgs e)
        {
            this.SetVisualStyle(VisualStyle.Vista);
        }

        private void OnVisualStyleXP(object sender, EventArgs e)
        {
            this.SetVisualStyle(VisualStyle.XP);
        }

        private void SetVisualStyle(VisualStyle vStyle)
        {
            // The transaction groups the notifications into one undoable unit named after the
            // edit; if setting the style throws, the using block disposes it without Commit, which
            // cancels it.
            DesignerTransaction trans = this.host.CreateTransaction("VisualStyle changed");
            using (trans)
            {
                // Changing is raised before the property is set and Changed after it, the order
                // the change service needs for undo and serialization.
                this.changeService.OnComponentChanging(this._tree, null);
                this._tree.VisualStyle = vStyle;
                this.changeService.OnComponentChanged(this._tree, null, null, null);
                trans.Commit();
            }
        }

        internal void ShowMenu(Point point)
        {
            // The menu is built anew on each right click, so each style item gets the result of
            // comparing it with the tree's current VisualStyle.
            ContextMenu cMenu = new ContextMenu();
            Font font = new Font("MS Sans Serif", 8f);

            // The header shows the tree's Text.
            cMenu.MenuItems.Add(new CommonDesignerMenuItem(DesignerMenuItemType.Header, null, _tree.Text, font, null));

            cMenu.MenuItems.Add(new CommonDesignerMenuItem(DesignerMenuItemType.Section, "Style", font, null));
            CommonDesignerMenuItem item = new CommonDesignerMenuItem(DesignerMenuItemType.Normal, null, "VisualStyle", font, null);
            item.MenuItems.Add(new CommonDesignerMenuItem(DesignerMenuItemType.Normal, null, "Classic", font, new EventHandler(this.OnVisualStyleClassic), true, _tree.VisualStyle == VisualStyle.Classic, null));
            item.MenuItems.Add(new CommonDesignerMenuItem(DesignerMenuItemType.Normal, null, "XP", font, new EventHandler(this.OnVisualStyleXP), true, _tree.VisualStyle == VisualStyle.XP, null));
            item.MenuItems.Add(new CommonDesignerMenuItem(DesignerMenuItemType.Normal, null, "Vista", font, new EventHandler(this.OnVisualStyleVista), true, _tree.VisualStyle == VisualStyle.Vista, null));
            cMenu.MenuItems.Add(item);

            cMenu.MenuItems.Add(new CommonDesignerMenuItem(DesignerMenuItemType.Section, "Nodes", font, null));
            cMenu.MenuItems.Add(new CommonDesignerMenuItem(DesignerMenuItemType.Normal, null, "TreeView Editor", font, new EventHandler(this.OnTreeViewEditor), null));

            cMenu.MenuItems.Add(new CommonDesignerMenuItem(DesignerMenuItemType.Section, "General", font, null));
            cMenu.MenuItems.Add(new CommonDesignerMenuItem(DesignerMenuItemType.Normal, null, "Properties", font, new EventHandler(this.OnProperties), null));

            // Show returns only when the menu has closed, so the font can be disposed right after
            // it.
            cMenu.Show(_tree, point);
            font.Dispose();
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x204) /*WM_RBUTTONDOWN*/
            {
                // The casts to short keep the sign of each 16-bit half.
                int x = (short)((long)(IntPtr)m.LParam & 0xFFFF);
                // The low word is x and the high word is y: an LParam of 0x00640032 gives x = 50
                // and y = 100, and a half of 0xFFFF becomes -1 through the short cast.
                int y = (short)(((long)(IntPtr)m.LParam & 0xFFFF0000) >> 16);
                this.ShowMenu(new Point(x, y));
            }
            // The message is still passed on after the menu, so the base designer sees the press
            // too.
            base.WndProc(ref m);
        }

        // Properties
        public override DesignerVerbCollection Verbs
        {
            get
            {
                // The base collection is extended in place, so the Contains check keeps repeated
                // reads from adding the verb twice.
                DesignerVerbCollection verbs = base.Verbs;
                if (!verbs.Contains(this.verbTreeViewEditor))
                {
                    verbs.Add(this.verbTreeViewEditor);
                }
                return verbs;
            }
        }
    }
}
