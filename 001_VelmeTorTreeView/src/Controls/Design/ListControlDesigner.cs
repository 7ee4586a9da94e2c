/*
 * Supplies Windows Forms design-time behavior for the library's controls. Each designer casts its
 * component in Initialize, then answers the designer host through SelectionRules (which grab
 * handles the control gets) and GetHitTest (whether the control itself receives mouse input at
 * design time). ListControlDesigner goes further: it catches right-button presses in WndProc and
 * builds its own context menu in ShowMenu. Menu choices go either to standard host commands
 * through IMenuCommandService, or to edits of the list that are reported through
 * IComponentChangeService so the host can persist them.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using VelmeTor.TreeView.Design;
using VelmeTor.TreeView.Style;

namespace VelmeTor.TreeView.Controls.Design
{
    /// <summary>
    /// Designer for the checkbox control; the control itself decides design-time hit testing, and
    /// auto-sizing limits the handles.
    /// </summary>
    public class CheckBoxDesigner : ControlBaseDesigner
    {
        // Fields
        private CheckBox _checkBox;

        // Methods
        protected override bool GetHitTest(Point point)
        {
            // The point is not passed on, so the checkbox's own GetDesignerHitTest decides,
            // whatever the position, whether design-time clicks reach the control.
            return this._checkBox.GetDesignerHitTest();
        }

        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            // The cast throws InvalidCastException if this designer is attached to anything other
            // than a CheckBox, and the later members read _checkBox without a null check.
            this._checkBox = (CheckBox) component;
        }

        // Properties
        public override SelectionRules SelectionRules
        {
            get
            {
                // An auto-sized checkbox computes its own size, so it may only be moved; otherwise
                // the base rules, including resizing, apply.
                if (this._checkBox.AutoSize)
                {
                    return (SelectionRules.Moveable | SelectionRules.Visible);
                }
                return base.SelectionRules;
            }
        }
    }

    /// <summary>
    /// Designer for the combo box: design-time clicks never reach the control and only the width
    /// can be changed.
    /// </summary>
    public class ComboBoxDesigner : ControlBaseDesigner
    {
        // Fields
        private ComboBox _ctrl;

        // Methods
        protected override bool GetHitTest(Point point)
        {
            // Returning false for every point keeps all design-time mouse input with the designer,
            // so a click selects or drags the combo box rather than operating it.
            return false;
        }

        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            this._ctrl = (ComboBox) component;
        }

        // Properties
        public override SelectionRules SelectionRules
        {
            get
            {
                // Left and right handles only: the width can be dragged, the height cannot.
                return (((SelectionRules.Moveable | SelectionRules.Visible) | SelectionRules.LeftSizeable) | SelectionRules.RightSizeable);
            }
        }
    }

    public class DateTimePickerDesigner : ControlBaseDesigner
    {
        // Properties
        public override SelectionRules SelectionRules
        {
            get
            {
                // Same horizontal-only rules as the combo box designer: the picker can be moved
                // and widened or narrowed, but no top or bottom handles are offered.
                return (((SelectionRules.Moveable | SelectionRules.Visible) | SelectionRules.LeftSizeable) | SelectionRules.RightSizeable);
            }
        }
    }

    public class InnerEditBoxDesigner : ControlBaseDesigner
    {
        // Properties
        public override SelectionRules SelectionRules
        {
            get
            {
                // Visible plus Locked, with no Moveable or sizing flags: the inner edit box shows
                // as selected but cannot be dragged or resized on the design surface.
                return (SelectionRules.Visible | SelectionRules.Locked);
            }
        }
    }

    public class NumericUpDownDesigner : ControlBaseDesigner
    {
        // Properties
        public override SelectionRules SelectionRules
        {
            get
            {
                // Horizontal-only sizing, matching the combo box and date-time picker designers.
                return (((SelectionRules.Moveable | SelectionRules.Visible) | SelectionRules.LeftSizeable) | SelectionRules.RightSizeable);
            }
        }
    }

    public class TextControlDesigner : ControlBaseDesigner
    {
        // Fields
        private TextControl _textControl;

        // Methods
        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            // Kept so that SelectionRules reads Multiline on every query rather than once at
            // initialization.
            this._textControl = (TextControl) component;
        }

        // Properties
        public override SelectionRules SelectionRules
        {
            get
            {
                // A single-line text control takes its height from the font, so only horizontal
                // sizing is offered; a multiline one sizes freely.
                if (!this._textControl.Multiline)
                {
                    return (((SelectionRules.Moveable | SelectionRules.Visible) | SelectionRules.LeftSizeable) | SelectionRules.RightSizeable);
                }
                return base.SelectionRules;
            }
        }
    }

    /// <summary>
    /// Designer for the list control: it lets the control take design-time clicks, opens a custom
    /// menu on right-button presses and offers a verb that opens the item editor.
    /// </summary>
    public class ListControlDesigner : ControlBaseDesigner
    {
        // Fields
        private Point mousePos = new Point(0, 0);
        /// <summary>
        /// Set in Initialize; the editor, menu and visual-style handlers all act on this instance.
        /// </summary>
        private ListControl _list;
        /// <summary>
        /// Used to announce edits so the host treats the form as changed; GetService returns null
        /// if the host has no such service.
        /// </summary>
        private IComponentChangeService changeService;
        /// <summary>
        /// Source of the undo transaction in SetVisualStyle.
        /// </summary>
        private IDesignerHost host;
        /// <summary>
        /// May be null if the host offers no menu command service; each handler that uses it checks
        /// for that first.
        /// </summary>
        private IMenuCommandService mcs;
        /// <summary>
        /// Created once in Initialize and reused by Verbs, so the same instance can be found by
        /// Contains.
        /// </summary>
        private DesignerVerb verbListEditor;

        // Methods
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        protected override bool GetHitTest(Point point)
        {
            // True for every point: mouse input over the list goes to the control itself rather
            // than being used by the designer for selection and dragging.
            return true;
        }

        public override void Initialize(IComponent component)
        {
            // base.Initialize runs first so the designer is bound to the component before services
            // are requested through GetService below.
            base.Initialize(component);
            this.DrawGrid = false;
            _list = (ListControl) component;
            this.host = (IDesignerHost) this.GetService(typeof(IDesignerHost));
            this.changeService = (IComponentChangeService) this.GetService(typeof(IComponentChangeService));
            this.mcs = (IMenuCommandService) this.GetService(typeof(IMenuCommandService));
            // The verb and the menu's editor entry both call OnListControlEditor.
            this.verbListEditor = new DesignerVerb("ListControl Editor", new EventHandler(this.OnListControlEditor));
        }

        private void OnAbout(object sender, EventArgs e)
        {
        }

        private void OnBringToFront(object sender, EventArgs e)
        {
            // FindCommand confirms the host registered the command before GlobalInvoke is called;
            // if it did not, nothing happens.
            if ((this.mcs != null) && (this.mcs.FindCommand(StandardCommands.BringToFront) != null))
            {
                this.mcs.GlobalInvoke(StandardCommands.BringToFront);
            }
        }

        protected override void OnContextMenu(int x, int y)
        {
        }

        private void OnCopy(object sender, EventArgs e)
        {
            // Same guard as OnBringToFront, applied to Copy; Cut, Delete, Paste and SendToBack
            // below follow it too.
            if ((this.mcs != null) && (this.mcs.FindCommand(StandardCommands.Copy) != null))
            {
                this.mcs.GlobalInvoke(StandardCommands.Copy);
            }
        }

        private void OnCut(object sender, EventArgs e)
        {
            if ((this.mcs != null) && (this.mcs.FindCommand(StandardCommands.Cut) != null))
            {
                this.mcs.GlobalInvoke(StandardCommands.Cut);
            }
        }

        private void OnDelete(object sender, EventArgs e)
        {
            if ((this.mcs != null) && (this.mcs.FindCommand(StandardCommands.Delete) != null))
            {
                this.mcs.GlobalInvoke(StandardCommands.Delete);
            }
        }

        /// <summary>
        /// Editing happens on the form's own list; the designer's list is rewritten only after the
        /// dialog returns OK with a list present, so cancelling leaves the items untouched.
        /// </summary>
        protected virtual void OnListControlEditor(object sender, EventArgs e)
        {
            ListControlEditorForm form = new ListControlEditorForm(_list);
            if (form.ShowDialog() == DialogResult.OK && form.ListControl != null)
            {
                // SuspendUpdate and ResumeUpdate bracket the clear-and-refill as a pair, so the
                // control is not updated item by item.
                this._list.SuspendUpdate();
                this._list.Items.Clear();
                foreach (ListControlItem item in form.ListControl.Items)
                {
                    // Each item is cloned, so the designer's list never holds the same item
                    // objects as the editor form's list.
                    _list.Items.Add(item.Clone());
                }
                this._list.ResumeUpdate();
                // A null member and null values report a change to the whole component, which
                // makes the host treat the form as modified and serialize the new items.
                this.changeService.OnComponentChanged(_list, null, null, null);
            }
        }

        private void OnPaste(object sender, EventArgs e)
        {
            if ((this.mcs != null) && (this.mcs.FindCommand(StandardCommands.Paste) != null))
            {
                this.mcs.GlobalInvoke(StandardCommands.Paste);
            }
        }

        private void OnProperties(object sender, EventArgs e)
        {
            // Only the service is checked here, not whether PropertiesWindow is registered.
            if (this.mcs != null)
            {
                this.mcs.GlobalInvoke(StandardCommands.PropertiesWindow);
            }
        }

        private void OnSendToBack(object sender, EventArgs e)
        {
            if ((this.mcs != null) && (this.mcs.FindCommand(StandardCommands.SendToBack) != null))
            {
                this.mcs.GlobalInvoke(StandardCommands.SendToBack);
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
            // The transaction groups the change notices and the assignment into one undo step.
            DesignerTransaction trans = this.host.CreateTransaction("VisualStyle changed");
            // If anything throws before Commit, disposing the uncommitted transaction cancels it.
            using (trans)
            {
                // Changing must come before the assignment and Changed after it, so the host can
                // record the old and new state.
                this.changeService.OnComponentChanging(this._list, null);
                this._list.VisualStyle = vStyle;
                this.changeService.OnComponentChanged(this._list, null, null, null);
                trans.Commit();
            }
        }

        /// <summary>
        /// Builds a new menu on every call, ordered as header, Standard section (Layout, Edit),
        /// Style section, Nodes section and General section, and shows it at a point relative to
        /// the list.
        /// </summary>
        internal void ShowMenu(Point point)
        {
            ContextMenu cMenu = new ContextMenu();
            // One font serves every item and is disposed once Show returns.
            Font font = new Font("MS Sans Serif", 8f);

            //Autofilled ListControl menu Header
            cMenu.MenuItems.Add(new CommonDesignerMenuItem(DesignerMenuItemType.Header, null, _list.Text, font, null));

            //Autofilled ListControl menu Standard Section
            cMenu.MenuItems.Add(new CommonDesignerMenuItem(DesignerMenuItemType.Section, "Standard", font, null));

            //Autofilled ListControl menu Layout item
            CommonDesignerMenuItem item = new CommonDesignerMenuItem(DesignerMenuItemType.Normal, null, "Layout", font, null);
            item.MenuItems.Add(new CommonDesignerMenuItem(DesignerMenuItemType.Normal, null, "Bring to Front", font, new EventHandler(this.OnBringToFront), null));
            item.MenuItems.Add(new CommonDesignerMenuItem(DesignerMenuItemType.Normal, null, "Send to Back", font, new EventHandler(this.OnSendToBack), null));
            cMenu.MenuItems.Add(item);

            //Autofilled ListControl menu Edit item
            item = new CommonDesignerMenuItem(DesignerMenuItemType.Normal, null, "Edit", font, null);
            item.MenuItems.Add(new CommonDesignerMenuItem(DesignerMenuItemType.Normal, null, "Cut", font, new EventHandler(this.OnCut), null));
            item.MenuItems.Add(new CommonDesignerMenuItem(DesignerMenuItemType.Normal, null, "Copy", font, new EventHandler(this.OnCopy), null));
            item.MenuItems.Add(new CommonDesignerMenuItem(DesignerMenuItemType.Normal, null, "Paste", font, new EventHandler(this.OnPaste), null));
            item.MenuItems.Add(new CommonDesignerMenuItem(DesignerMenuItemType.Normal, null, "Delete", font, new EventHandler(this.OnDelete), null));
            cMenu.MenuItems.Add(item);
			
            //Autofilled ListControl menu Style Section
            cMenu.MenuItems.Add(new CommonDesignerMenuItem(DesignerMenuItemType.Section, "Style", font, null));
			
            //Autofilled ListControl menu VisualStyle item
            item = new CommonDesignerMenuItem(DesignerMenuItemType.Normal, null, "VisualStyle", font, null);
            // The last boolean is true only for the entry equal to the list's current VisualStyle,
            // so at most one of the three entries is flagged.
            item.MenuItems.Add(new CommonDesignerMenuItem(DesignerMenuItemType.Normal, null, "Classic", font, new EventHandler(this.OnVisualStyleClassic), true, _list.VisualStyle == VisualStyle.Classic, null));
            item.MenuItems.Add(new CommonDesignerMenuItem(DesignerMenuItemType.Normal, null, "XP", font, new EventHandler(this.OnVisualStyleXP), true, _list.VisualStyle == VisualStyle.XP, null));
            item.MenuItems.Add(new CommonDesignerMenuItem(DesignerMenuItemType.Normal, null, "Vista", font, new EventHandler(this.OnVisualStyleVista), true, _list.VisualStyle == VisualStyle.Vista, null));
            cMenu.MenuItems.Add(item);

            //Autofilled ListControl menu Nodes Section
            cMenu.MenuItems.Add(new CommonDesignerMenuItem(DesignerMenuItemType.Section, "Nodes", font, null));

            //Autofilled ListControl menu ListControl Editor item
            cMenu.MenuItems.Add(new CommonDesignerMenuItem(DesignerMenuItemType.Normal, null, "ListControl Editor", font, new EventHandler(OnListControlEditor), null));

            //Autofilled ListControl menu General Section
            cMenu.MenuItems.Add(new CommonDesignerMenuItem(DesignerMenuItemType.Section, "General", font, null));

            //Autofilled ListControl menu Properties item
            cMenu.MenuItems.Add(new CommonDesignerMenuItem(DesignerMenuItemType.Normal, null, "Properties", font, new EventHandler(this.OnProperties), null));

            //Autofilled ListControl menu About item
            cMenu.MenuItems.Add(new CommonDesignerMenuItem(DesignerMenuItemType.Normal, null, "About Zalvaren ListControl ...", font, new EventHandler(this.OnAbout), null));

            cMenu.Show(_list, point);

            if (font != null)
                font.Dispose();
        }

        protected override void WndProc(ref Message m)
        {
            // 0x204 is the Win32 right-button-down message; any other message goes straight to the
            // base handler.
            if (m.Msg == 0x204) /*WM_RBUTTONDOWN*/
            {
                // LParam packs the client x in the low 16 bits and y in the next 16; the short
                // casts keep the sign, so 0x00320014 gives x 20 and y 50, while a low word of
                // 0xFFF6 gives x -10.
                int x = (short)((long)(IntPtr)m.LParam & 0xFFFF);
                int y = (short)(((long)(IntPtr)m.LParam & 0xFFFF0000) >> 16);
                this.mousePos = new Point(x, y);
                // The menu is shown before base.WndProc, and the base designer still receives the
                // right-button press afterwards.
                this.ShowMenu(mousePos);
            }
            base.WndProc(ref m);
        }

        // Properties
        public override DesignerVerbCollection Verbs
        {
            get
            {
                // If base.Verbs returns the same collection on every read, the Contains check
                // keeps the editor verb from being added again each time.
                DesignerVerbCollection verbs = base.Verbs;
                if (!verbs.Contains(this.verbListEditor))
                {
                    verbs.Add(this.verbListEditor);
                }
                return verbs;
            }
        }
    }
}
