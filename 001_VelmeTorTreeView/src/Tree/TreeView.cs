/*
 * Implements the tree control's painting, in-place label editing, selection and check bookkeeping,
 * collection clearing and drag-hover auto-expand on top of ListBase. Painting walks _currentList
 * from the row index in _currentScrollPos.Y and stops once past the visible bottom. It draws the
 * nodes first and then, in a second pass, the connecting lines; drop markers come last. Editing
 * positions the shared itemLabelControl over a node's text or over text inside its content,
 * scrolling horizontally first when needed. Per-node measurements read currentItemFormatStyle, so
 * UpdateCurrentItemFormatStyle must run for a node before its padding, margins or font are used.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VelmeTor.TreeView.Collections;
using VelmeTor.TreeView.Containers;
using VelmeTor.TreeView.Design;
using VelmeTor.TreeView.Drawing;
using VelmeTor.TreeView.Style;
using VelmeTor.TreeView.Tree.Collections;
using VelmeTor.TreeView.Tree.Design;
using VelmeTor.TreeView.Tree.Style;

namespace VelmeTor.TreeView.Tree
{
    [ToolboxItem(false), Designer(typeof(TreeViewDesigner))]
    public partial class TreeView : ListBase
    {
        // Methods
        public TreeView()
        {
            // Both constructors assign the same defaults before Initialize runs, so a new default
            // has to be added to each of them.
            _dropMarkerType = DropMarkerType.Full;
            _nodeSpacing = 1;
            _showLines = true;
            _showPlusMinus = true;
            _currentScrollPos = Point.Empty;
            // A verbatim string holding a single backslash, used as the default path separator.
            _pathSeparator = @"\";
            tempScrollPos = Point.Empty;
            eBtnSize = Size.Empty;
            Initialize();
        }

        /// <summary>
        /// Design-time constructor: the flag goes to ListBase, and the same defaults follow.
        /// </summary>
        internal TreeView(bool design) : base(design)
        {
            _dropMarkerType = DropMarkerType.Full;
            _nodeSpacing = 1;
            _showLines = true;
            _showPlusMinus = true;
            _currentScrollPos = Point.Empty;
            _pathSeparator = @"\";
            tempScrollPos = Point.Empty;
            eBtnSize = Size.Empty;
            Initialize();
        }

        #region --> Event handlers

        protected override void _contentPanel_Paint(object sender, PaintEventArgs e)
        {
            // While allowPaint is non-zero nothing is painted at all, not even the watermark
            // image.
            if (allowPaint == 0)
            {
                CommonMethods.DrawWatermarkImage(e.Graphics, panelClientRect, WatermarkImage);

                e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                // Both style updates must run before currentListFormatStyle and
                // currentListColorStyle are read below.
                UpdateColorStyle();
                UpdateFormatStyle();
                // With no visible nodes the control shows placeholder text instead: a designer
                // hint at design time, otherwise the control's own Text.
                if (_currentList.Count == 0)
                {
                    TextStyle style = new TextStyle();
                    style.Alignment = currentListFormatStyle.TextAlign;
                    style.TextColor = currentListColorStyle.TextColor;
                    style.Font = currentListFormatStyle.Font;
                    style.ShadowColor = currentListColorStyle.TextShadowColor;
                    style.Rendering = currentListFormatStyle.TextRendering;
                    if (this.DesignMode)
                    {
                        this.DrawControlText(e.Graphics, "Right click to enter the TreeViewEditor", style);
                    }
                    else
                    {
                        this.DrawControlText(e.Graphics, this.Text, style);
                    }
                }
                else
                {
                    this.DrawContent(e.Graphics);
                    if (this.ShowDropMarker)
                    {
                        // In Custom mode the marker depends only on a drag-over being in progress;
                        // otherwise reordering must be on, a drag must be active, and the marker
                        // is suppressed while the dragged object is the node under the pointer.
                        if (this.DragDropMode == DragDropMode.Custom)
                        {
                            if (this.dragOverInProcess)
                                this.DrawDropPos(e.Graphics);
                        }
                        else if (this.DragDropReorder && (this.draggingStarted || this.dragOverInProcess) && (this.dragObject != _hoverNode))
                        {
                            this.DrawDropPos(e.Graphics);
                        }
                    }
                }
            }
        }

        #endregion --> Event handlers

        #region -->Private methods

        /// <summary>
        /// Appends descendants depth-first in pre-order, each child before its own children; for
        /// children A (holding A1) and B the list gets A, A1, B. The parent itself is not added and
        /// _flatNodes is not cleared here.
        /// </summary>
        private void AddChildNodes(TreeNode parentNode)
        {
            for (int i = 0; i < parentNode.Nodes.Count; i++)
            {
                _flatNodes.Add(parentNode.Nodes[i]);
                if (parentNode.Nodes[i].Nodes.Count > 0)
                {
                    AddChildNodes(parentNode.Nodes[i]);
                }
            }
        }

        /// <summary>
        /// Nothing happens at design time or for a null node; key is used only on the
        /// content-editing path.
        /// </summary>
        internal void BeginEdit(TreeNode node, string key)
        {
            if (!this.DesignMode)
            {
                if (node != null)
                {
                    editItem = node;
                    this.itemLabelControl.Style = this.LabelEditStyle;

                    //Panel item editing is only possible when focused item's content item contains a textual object.
                    //Editing the image requires a file dialog to choose the image.
                    //If there is no text at all, then enable editing for image otherwise enable editing for the text object.
                    string itemText = GetObjectLabel(node.Text, node.Content);
                    // If both Content and the computed label are empty, neither branch runs and no
                    // edit begins.
                    if (!string.IsNullOrEmpty(node.Content) && string.IsNullOrEmpty(itemText))
                    {
                        this.BeginEditContent(node, key);
                    }
                    else if (!string.IsNullOrEmpty(itemText))
                    {
                        this.BeginEditText(node, itemText);
                    }
                }
            }
        }

        /// <summary>
        /// Clears editItemObject, then extracts the editable text from the node's content using
        /// key; content with no text gives an empty string and the edit is abandoned.
        /// </summary>
        private void BeginEditContent(TreeNode node, string key)
        {
            this.editItemObject = null;
            string itemText = this.GetTextFromContent(node, key);

            //Content object is editable only when there is a textual object inside the content object
            if (!string.IsNullOrEmpty(itemText))
            {
                ObjectEditEventArgs e = new ObjectEditEventArgs(node, itemText);
                this.OnBeforeLabelEdit(e);
                if (!e.Cancel)
                {
                    // The text is read again after BeforeLabelEdit, so changes a handler made to
                    // the node's content show up in the editor.
                    itemText = this.GetTextFromContent(node, key);
                    this.editInProcess = true;
                    this.itemLabelControl.RelatedObject = node;

                    #region Get the scroll position ready & Label position

                    //Get the content rectangle with the scroll effect
                    if (this.RightToLeft == RightToLeft.Yes)
                    {
                        //bounds you want to see in the treeview
                        if (editObjRect.X < panelClientRect.X)
                        {
                            // Same 2-pixel-margin offset as the left-to-right branch, with the
                            // sign flipped for right-to-left layout.
                            this.hScroll.Value = -1 * (((int)editObjRect.X) - 2);
                        }
                    }
                    else
                    {
                        //bounds you want to see in the treeview
                        if (editObjRect.X < panelClientRect.X)
                        {
                            this.hScroll.Value = ((int)editObjRect.X) - 2;
                        }
                    }

                    #endregion Get the scroll position ready & Label position

                    this.itemLabelControl.Font = this.currentItemFormatStyle.Font;
                    this.itemLabelControl.Content.Text = itemText;
                    this.SetLabelSize();

                    #region Set label location

                    // The label sits at editObjRect.X as is and is centred vertically in
                    // editObjRect; for Y 100, height 30 and a label 20 high it lands at Y 105.
                    int itemTextX = (int)editObjRect.X;
                    this.itemLabelControl.Location = new Point(
                        itemTextX,
                        (int)(editObjRect.Y + ((editObjRect.Height - this.itemLabelControl.Size.Height) / 2.0f)));

                    #endregion Set label location

                    // Selecting all the text lets typing replace it at once; invalidating the node
                    // bounds repaints the node under the editor.
                    this.itemLabelControl.Content.SelectionLength = this.itemLabelControl.Content.Text.Length;
                    this.itemLabelControl.Content.SelectAll();
                    this.itemLabelControl.Show();
                    this.itemLabelControl.Content.Focus();
                    this.Invalidate(node.Bounds);
                }
            }
        }

        /// <summary>
        /// The event args carry editItem, which BeginEdit set to this node, and the computed label
        /// text; after the event the editor is filled from node.Text instead.
        /// </summary>
        private void BeginEditText(TreeNode node, string itemText)
        {
            ObjectEditEventArgs e = new ObjectEditEventArgs(editItem, itemText);
            this.OnBeforeLabelEdit(e);
            if (!e.Cancel)
            {
                itemText = node.Text;
                this.editInProcess = true;
                // Refreshes the node's format style so the font and TextAlign read below belong to
                // this node.
                this.UpdateCurrentItemFormatStyle(node);
                this.itemLabelControl.RelatedObject = node;

                #region Get the scroll position ready & Label position

                // Text start in view coordinates: TextRect.X 300 with scrollPos.X 120 gives 180.
                int itemTextX = (int)node.TextRect.X - this.scrollPos.X;
                // Right-to-left has three cases: text wider than the whole client area is pinned
                // to the client's left edge, text overflowing the right edge scrolls it into view,
                // and text starting left of the client scrolls the other way; itemTextX is
                // recomputed from scrollPos after each scroll.
                if (this.RightToLeft == RightToLeft.Yes)
                {
                    //bounds you want to see in the treeview
                    if ((node.TextRect.X - this.scrollPos.X) < this.panelClientRect.X && (node.TextRect.X + node.TextRect.Width - this.scrollPos.X) > (this.panelClientRect.X + this.panelClientRect.Width))
                    {
                        itemTextX = this.panelClientRect.X;
                    }
                    else if ((node.TextRect.X + node.TextRect.Width - this.scrollPos.X) > (this.panelClientRect.X + this.panelClientRect.Width))
                    {
                        // Client X 0 and width 200 with TextRect.X 350 sets the value to -1 * (200
                        // - 350) = 150.
                        this.hScroll.Value = -1 * ((this.panelClientRect.X + this.panelClientRect.Width) -
                            ((int)node.TextRect.X));
                        itemTextX = (int)node.TextRect.X - this.scrollPos.X;
                    }
                    else if ((node.TextRect.X - this.scrollPos.X) < this.panelClientRect.X)
                    {
                        // Client X 0 with TextRect.X 30 sets the value to -30.
                        this.hScroll.Value = this.panelClientRect.X - ((int)node.TextRect.X);
                        itemTextX = (int)node.TextRect.X - this.scrollPos.X;
                    }
                }
                else
                {
                    //bounds you want to see in the treeview
                    if ((node.TextRect.X - this.scrollPos.X) < this.panelClientRect.X)
                    {
                        // Only text starting left of the visible area is handled in left-to-right
                        // layout; TextRect.X 50 scrolls to 48, leaving a 2-pixel margin. Text
                        // running past the right edge leaves the scroll unchanged.
                        this.hScroll.Value = ((int)node.TextRect.X) - 2;
                        itemTextX = (int)node.TextRect.X - this.scrollPos.X;
                    }
                }

                #endregion Get the scroll position ready & Label position

                this.itemLabelControl.Font = this.currentItemFormatStyle.Font;
                this.itemLabelControl.Content.Text = itemText;
                this.SetLabelSize();

                #region Set label location

                // Centres the label in the node's scrolled bounds: Bounds.Y 200, scrollPos.Y 50,
                // height 24 and a label 18 high give Y 150 + 3 = 153.
                this.itemLabelControl.Location = new Point(
                    itemTextX,
                    node.Bounds.Y - this.scrollPos.Y + ((node.Bounds.Height - this.itemLabelControl.Size.Height) / 2));
                // Applies only when the text area is taller than the label; Bottom alignments move
                // it down by the full difference (TextRect height 30, label 18 adds 12), Middle
                // alignments by half of it, and Top alignments keep the centred position.
                if (node.TextRect.Height > this.itemLabelControl.Size.Height)
                {
                    switch (this.currentItemFormatStyle.TextAlign)
                    {
                        case ContentAlignment.BottomCenter:
                        case ContentAlignment.BottomLeft:
                        case ContentAlignment.BottomRight:
                            this.itemLabelControl.Location = new Point(this.itemLabelControl.Location.X, this.itemLabelControl.Location.Y + ((int)node.TextRect.Height - this.itemLabelControl.Size.Height));
                            break;

                        case ContentAlignment.MiddleCenter:
                        case ContentAlignment.MiddleLeft:
                        case ContentAlignment.MiddleRight:
                            this.itemLabelControl.Location = new Point(this.itemLabelControl.Location.X, this.itemLabelControl.Location.Y + ((int)((node.TextRect.Height - this.itemLabelControl.Size.Height) / 2)));
                            break;
                    }
                }

                #endregion Set label location

                this.itemLabelControl.Content.SelectionLength = this.itemLabelControl.Content.Text.Length;
                this.itemLabelControl.Content.SelectAll();
                this.itemLabelControl.Show();
                this.itemLabelControl.Content.Focus();
                this.Invalidate(node.Bounds);
            }
        }

        /// <summary>
        /// Returns the on-screen rectangle of a node image matched by reference: state image,
        /// normal or selected image, or an image inside content-only content; non-TreeNode items
        /// and unmatched images give RectangleF.Empty.
        /// </summary>
        protected override RectangleF CalcImgBounds(ListBaseItem item, Image img)
        {
            if (item is TreeNode)
            {
                TreeNode node = (TreeNode)item;
                // Padding is read from currentItemFormatStyle, so it is refreshed for this item
                // first.
                UpdateCurrentItemFormatStyle(item);
                if (img == item.StateImage)
                {
                    // Centred in the padded row: Bounds.Y 100, scroll 20, padding 2 and 2, height
                    // 24 and a 16-high image give 100 + 2 - 20 + (24 - 4 - 16) / 2 = 84.
                    return new RectangleF(
                        node.StateImageRect.X - this.scrollPos.X,
                        node.Bounds.Y + this.currentItemFormatStyle.Padding.Top -
                        this.scrollPos.Y +
                        ((node.Bounds.Height -
                        (this.currentItemFormatStyle.Padding.Top +
                        this.currentItemFormatStyle.Padding.Bottom) -
                        node.StateImageRect.Height) / 2.0f),
                        node.StateImageRect.Width,
                        node.StateImageRect.Height);
                }
                else if (img == item.Image || img == item.SelectedImage)
                {
                    return new RectangleF(
                        node.ImageRect.X - this.scrollPos.X,
                        node.Bounds.Y + this.currentItemFormatStyle.Padding.Top -
                        this.scrollPos.Y +
                        ((node.Bounds.Height -
                        (this.currentItemFormatStyle.Padding.Top +
                        this.currentItemFormatStyle.Padding.Bottom) -
                        node.ImageRect.Height) / 2.0f),
                        node.ImageRect.Width,
                        node.ImageRect.Height);
                }
                else
                {
                    string itemText = this.GetObjectLabel(node.Text, node.Content);
                    if (!string.IsNullOrEmpty(node.Content) && string.IsNullOrEmpty(itemText))
                    {
                        // Content bounds are shifted by the vertical centring gap and by the
                        // scroll position; X gets only the scroll shift, because t.X starts at 0.
                        Point t = new Point(0, (int)((node.Bounds.Height - (this.currentItemFormatStyle.Padding.Top + this.currentItemFormatStyle.Padding.Bottom) - node.ContentRect.Height) / 2f));
                        t.X -= this.scrollPos.X;
                        t.Y -= this.scrollPos.Y;
                        RectangleF contentBounds = RectangleF.Empty;
                        // The first content image that is the same instance as img wins; if none
                        // matches, the method falls through to RectangleF.Empty.
                        foreach (ContentObject cItem in item.ContentObjects)
                        {
                            if (cItem.Content is Image)
                            {
                                if (img == (Image)cItem.Content)
                                {
                                    contentBounds = cItem.ContentBounds;
                                    contentBounds.X += t.X;
                                    contentBounds.Y += t.Y;
                                    return contentBounds;
                                }
                            }
                        }
                    }
                }
            }

            return RectangleF.Empty;
        }

        /// <summary>
        /// Maps an exact, case-sensitive change name to its After event; any other string raises
        /// nothing.
        /// </summary>
        internal void CallEvent(TreeNode node, string change)
        {
            ObjectEventArgs e = new ObjectEventArgs(node);
            switch (change)
            {
                case "Collapse":
                    this.OnAfterCollapse(e);
                    break;

                case "Expand":
                    this.OnAfterExpand(e);
                    break;

                case "Selected":
                    this.OnItemSelectionChanged(e);
                    break;
            }
        }

        /// <summary>
        /// The node applies the value itself, and _checkedNodes then follows the node's resulting
        /// CheckState, which may differ from the requested value.
        /// </summary>
        public void ChangeCheckState(TreeNode node, CheckState value)
        {
            if (node != null)
            {
                node.ChangeCheckState(value);
                switch (node.CheckState)
                {
                    case CheckState.Unchecked:
                        this._checkedNodes.Remove(node);
                        break;

                    case CheckState.Checked:
                        this._checkedNodes.Add(node);
                        break;

                    case CheckState.Indeterminate:
                        // PreserveCheckState is true only for the duration of this removal and is
                        // reset right after.
                        PreserveCheckState = true;
                        this._checkedNodes.Remove(node);
                        PreserveCheckState = false;
                        break;
                }
            }
        }

        /// <summary>
        /// Both branches update state the same way: the previous selection goes to prevSelNode and
        /// SelectionMode.None forces null. Only the first branch raises the cancellable
        /// BeforeSelect and, for a non-null result, AfterSelect; with suppressCallBack set the
        /// change is silent.
        /// </summary>
        internal void ChangeSelection(TreeNode node)
        {
            if (!this.suppressCallBack)
            {
                ObjectCancelEventArgs e = new ObjectCancelEventArgs(node);
                OnBeforeSelect(e);
                if (!e.Cancel)
                {
                    // prevSelNode is taken before _selectedNode is overwritten, so it always holds
                    // the node selected just before this call.
                    if (this._selectedNode != this.prevSelNode)
                    {
                        this.prevSelNode = this._selectedNode;
                    }
                    if (this.SelectionMode == System.Windows.Forms.SelectionMode.None)
                    {
                        this._selectedNode = null;
                    }
                    else
                    {
                        this._selectedNode = node;
                    }
                    if (this._selectedNode != null)
                    {
                        this.OnAfterSelect(new ObjectEventArgs(this._selectedNode));
                    }
                }
            }
            else
            {
                if (this._selectedNode != this.prevSelNode)
                {
                    this.prevSelNode = this._selectedNode;
                }
                if (this.SelectionMode == System.Windows.Forms.SelectionMode.None)
                {
                    this._selectedNode = null;
                }
                else
                {
                    this._selectedNode = node;
                }
            }
        }

        /// <summary>
        /// Counts down so that RemoveAt never shifts an unvisited index; stopping at i &gt; 0 keeps
        /// the control at index 0 as well as itemLabelControl.
        /// </summary>
        internal void ClearNodeCollection()
        {
            for (int i = this.ContentPanel.Controls.Count - 1; i > 0; i--)
            {
                if (this.ContentPanel.Controls[i] != this.itemLabelControl)
                {
                    this.ContentPanel.Controls.RemoveAt(i);
                }
            }

            // Both Preserve flags are saved and cleared while the collections are emptied, then
            // restored afterward.
            bool pCheckState = PreserveCheckState;
            bool pSelection = PreserveSelection;
            PreserveCheckState = false;
            PreserveSelection = false;

            // Only Shift alone keeps lastSelectedItem; Shift with Ctrl, or no modifier, clears it.
            if (Control.ModifierKeys != Keys.Shift)
            {
                this.lastSelectedItem = null;
            }

            _checkedNodes.Clear();
            _selectedNodes.Clear();

            this._focusedNode = null;
            this._hoverNode = null;
            this._selectedNode = null;
            PreserveCheckState = pCheckState;

            PreserveSelection = pSelection;
            // Both scroll positions reset to the top-left; each bar is null-checked before it is
            // set to 0.
            this.CurrentScrollPos = Point.Empty;
            this.scrollPos = Point.Empty;

            if (vScroll != null)
                vScroll.SetValue(0);

            if (hScroll != null)
                hScroll.SetValue(0);
        }

        /// <summary>
        /// Prepares removal of one node collection: the selected node is dropped if it is a direct
        /// member, and a focused member moves focus to the collection's Owner, which is also added
        /// to _selectedNodes in SelectionMode.One. Only direct members are checked, not deeper
        /// descendants.
        /// </summary>
        internal void ClearNodeCollection(VelmeTor.TreeView.Tree.Collections.TreeNodeCollection nodeCollection)
        {
            this.SuspendUpdate();

            bool pCheckState = PreserveCheckState;
            bool pSelection = PreserveSelection;
            PreserveCheckState = false;
            PreserveSelection = false;

            if (nodeCollection.Contains(this._selectedNode))
            {
                this._selectedNode = null;
            }

            if (nodeCollection.Contains(this._focusedNode))
            {
                this._focusedNode = (TreeNode)nodeCollection.Owner;
                if (this.SelectionMode == System.Windows.Forms.SelectionMode.One)
                    this._selectedNodes.Add(this._focusedNode);
            }

            // Each node's hosted control, checked entry and selected entry is removed while the
            // Preserve flags are off.
            foreach (TreeNode node in nodeCollection)
            {
                if (node.Control != null) this.Controls.Remove(node.Control);
                this._checkedNodes.Remove(node);
                this._selectedNodes.Remove(node);
            }

            PreserveCheckState = pCheckState;
            PreserveSelection = pSelection;
        }

        /// <summary>
        /// Every flattened node is collapsed with false, and the visible list is rebuilt once at
        /// the end, with updates suspended in between.
        /// </summary>
        public void CollapseAll()
        {
            this.SuspendUpdate();
            foreach (TreeNode node in _flatNodes)
            {
                node.Collapse(false);
            }

            UpdateCurrentList();
            this.ResumeUpdate();
        }

        /// <summary>
        /// Returns parentNode when it is an ancestor of node, and node itself otherwise (null stays
        /// null). For the chain C under B under A, asking with A returns A, and asking with an
        /// unrelated node returns C.
        /// </summary>
        private TreeNode CompareParentNode(TreeNode node, TreeNode parentNode)
        {
            if (node != null)
            {
                for (TreeNode tempNode = node.Parent; tempNode != null; tempNode = tempNode.Parent)
                {
                    if (tempNode == parentNode)
                    {
                        return tempNode;
                    }
                }
            }
            return node;
        }

        /// <summary>
        /// Reports a hit for every point.
        /// </summary>
        internal bool DesignerHitTest(Point point)
        {
            return true;
        }

        /// <summary>
        /// Detaches every handler this control added to the expand-box style and the three node
        /// collections before base disposal; a new delegate with the same target and method matches
        /// the subscribed one, so the removals take effect.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_expandBoxStyle != null)
            {
                _expandBoxStyle.StyleChanged -= new StyleEventHandler(this.OnStyleChanged);
            }
            if (_nodes != null)
            {
                _nodes.Adding -= new ObjectCollectionCancelEventHandler(this.OnNodeCollectionAdding);
                _nodes.Added -= new ObjectCollectionEventHandler(this.OnNodeCollectionAdded);
                _nodes.Clearing -= new CancelEventHandler(this.OnNodeCollectionClearing);
                _nodes.Cleared -= new EventHandler(this.OnNodeCollectionCleared);
                _nodes.IndexChanged -= new ObjectCollectionEventHandler(this.OnNodeCollectionIndexChanged);
                _nodes.Removing -= new ObjectCollectionCancelEventHandler(this.OnNodeCollectionRemoving);
                _nodes.Removed -= new ObjectCollectionEventHandler(this.OnNodeCollectionRemoved);
            }
            if (_checkedNodes != null)
            {
                _checkedNodes.Added -= new ObjectCollectionEventHandler(this.OnCheckedNodeAdded);
                _checkedNodes.Clearing -= new CancelEventHandler(this.OnCheckedNodeClearing);
                _checkedNodes.Removing -= new ObjectCollectionCancelEventHandler(this.OnCheckedNodeRemoving);
                _checkedNodes.Removed -= new ObjectCollectionEventHandler(this.OnCheckedNodeRemoved);
            }
            if (_selectedNodes != null)
            {
                _selectedNodes.Adding -= new ObjectCollectionCancelEventHandler(this.OnSelectedNodeAdding);
                _selectedNodes.Added -= new ObjectCollectionEventHandler(this.OnSelectedNodeAdded);
                _selectedNodes.Clearing -= new CancelEventHandler(this.OnSelectedNodeClearing);
                _selectedNodes.Removing -= new ObjectCollectionCancelEventHandler(this.OnSelectedNodeRemoving);
                _selectedNodes.Removed -= new ObjectCollectionEventHandler(this.OnSelectedNodeRemoved);
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Drives drag-hover auto-expand: the counter resets when the pointer leaves the hover node
        /// and grows by the timer interval up to 1500 ms. With a 100 ms interval it reaches 1500
        /// after 15 ticks, and the 16th tick expands a collapsed hover node and resets the counter.
        /// </summary>
        protected override void dragTimer_Tick(object sender, EventArgs e)
        {
            if (this._hoverNode != null)
            {
                Rectangle r = this._hoverNode.Bounds;
                r.X -= this.scrollPos.X;
                r.Y -= this.scrollPos.Y;
                if (!r.Contains(ContentPanel.PointToClient(Control.MousePosition)))
                {
                    this.dragTimerValue = 0;
                }
            }
            if (this.dragTimerValue < 1500)
            {
                this.dragTimerValue += this.dragTimer.Interval;
            }
            else if ((this._hoverNode != null) && !this._hoverNode.IsExpanded)
            {
                _hoverNode.Expand();
                this.dragTimerValue = 0;
            }
        }

        /// <summary>
        /// Paints only when firstDrawItem is set; one pen is built from the line style, with Double
        /// drawn solid at 2 pixels, and is shared by both passes, then disposed.
        /// </summary>
        private void DrawContent(Graphics g)
        {
            if (_currentList.Count > 0)
            {
                int bottom;
                if (this.firstDrawItem != null)
                {
                    Pen pen = new Pen(currentListColorStyle.LineColor, 1f);
                    switch (currentListFormatStyle.LineStyle)
                    {
                        case LineStyle.Dash:
                            pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                            break;

                        case LineStyle.Dot:
                            pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                            break;

                        case LineStyle.Solid:
                            pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                            break;

                        case LineStyle.Double:
                            pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                            pen.Width = 2f;
                            break;
                    }

                    this.UpdateCurrentExpandBoxStyle();
                    this.UpdateCurrentCheckBoxStyle();
                    // _currentScrollPos.Y holds the index of the first visible row, clamped at 0.
                    int startIndex = _currentScrollPos.Y;
                    if (startIndex < 0) startIndex = 0;
                    if (startIndex >= 0 && startIndex < _currentList.Count)
                    {
                        Point pos = panelClientRect.Location;
                        int index = startIndex - 1;
                        if (index >= 0 && index < _currentList.Count)
                        {
                            // With earlier rows present, the running position starts just below
                            // the row before the first visible one.
                            pos.Y = _currentList[index].Bounds.Y + _currentList[index].Bounds.Height + _nodeSpacing;
                        }

                        // Bottom in content coordinates: scrollPos.Y 300 with a client area at Y 0
                        // and height 200 gives 500.
                        bottom = this.scrollPos.Y + panelClientRect.Y + panelClientRect.Height;
                        for (int i = startIndex; i < _currentList.Count; i++)
                        {
                            // The position advances before the node is drawn, so the row that
                            // crosses the bottom is still painted.
                            if (pos.Y > bottom)
                                break;
                            this.UpdateCurrentItemFormatStyle(_currentList[i]);
                            pos.Y = pos.Y + _currentList[i].Bounds.Height + currentItemFormatStyle.Margin.Top + currentItemFormatStyle.Margin.Bottom + _nodeSpacing;
                            this.DrawNode(g, _currentList[i], pen, this.stateSize, this.eBtnSize, this.cBtnSize);
                        }

                        // Lines are drawn only when expand buttons have a size, ShowLines is on
                        // and the Vista style is not in use; they go in a second pass over the
                        // same rows, painted after the nodes.
                        if (!eBtnSize.IsEmpty && _showLines && !(this.VisualStyle == VisualStyle.Vista))
                        {
                            //plus / minus signs are visible so should lines
                            pos = panelClientRect.Location;
                            index = startIndex - 1;
                            if (index >= 0 && index < _currentList.Count)
                            {
                                pos.Y = _currentList[index].Bounds.Y + _currentList[index].Bounds.Height + _nodeSpacing;
                            }

                            for (int i = startIndex; i < _currentList.Count; i++)
                            {
                                if (pos.Y > bottom)
                                    break;
                                this.UpdateCurrentItemFormatStyle(_currentList[i]);
                                pos.Y = pos.Y + _currentList[i].Bounds.Height + currentItemFormatStyle.Margin.Top + currentItemFormatStyle.Margin.Bottom + _nodeSpacing;
                                this.DrawTreeLines(g, _currentList[i], pen);
                            }
                        }
                    }
                    pen.Dispose();
                }
            }
        }

        #endregion Private methods

        #region -->Events

        /// <summary>
        /// Besides their own raisers, AfterCollapse and AfterExpand are raised through CallEvent
        /// for the names "Collapse" and "Expand".
        /// </summary>
        public event ObjectEventHandler AfterCollapse;

        public event ObjectEventHandler AfterExpand;

        public event ObjectCancelEventHandler BeforeCollapse;

        public event ObjectCancelEventHandler BeforeExpand;

        public event ObjectEventHandler FocusedNodeChanged;

        public event ObjectCancelEventHandler FocusedNodeChanging;

        public event ObjectEventHandler NodeAdded;

        public event ObjectCancelEventHandler NodeAdding;

        public event ObjectEventHandler NodeRemoved;

        public event ObjectCancelEventHandler NodeRemoving;

        #endregion -->Events

        #region Fields

        /// <summary>
        /// Kept in step with node check states by ChangeCheckState and emptied by the clearing
        /// methods.
        /// </summary>
        private VelmeTor.TreeView.Tree.Collections.TreeNodeCollection _checkedNodes;
        private TreeViewColorStyle _colorStyle;
        /// <summary>
        /// Visible nodes in display order; painting starts at index _currentScrollPos.Y.
        /// </summary>
        private VelmeTor.TreeView.Tree.Collections.TreeNodeCollection _currentList;
        /// <summary>
        /// Y is a row index into _currentList, not a pixel offset.
        /// </summary>
        private Point _currentScrollPos;
        private DropMarkerType _dropMarkerType;
        private ExpandBoxStyle _expandBoxStyle;
        /// <summary>
        /// Pre-order list of nodes filled by AddChildNodes and walked by CollapseAll.
        /// </summary>
        private VelmeTor.TreeView.Tree.Collections.TreeNodeCollection _flatNodes;
        private TreeNode _focusedNode;
        private TreeViewFormatStyle _formatStyle;
        private TreeNode _hoverNode;
        private int _indent;
        private VelmeTor.TreeView.Tree.Collections.TreeNodeCollection _nodes;
        /// <summary>
        /// Pixels added between rows, both when painting and when locating the row before the first
        /// visible one.
        /// </summary>
        private int _nodeSpacing;
        private string _pathSeparator;
        private TreeNode _selectedNode;
        private VelmeTor.TreeView.Tree.Collections.TreeNodeCollection _selectedNodes;
        private bool _showFlatList;
        private bool _showLines;
        private bool _showPlusMinus;
        private ExpandBoxStyle currentExpandBoxStyle;
        private int currentItemCount;
        private TreeViewColorStyle currentListColorStyle;
        private TreeViewFormatStyle currentListFormatStyle;
        /// <summary>
        /// An empty size means no expand buttons, which also turns tree lines off.
        /// </summary>
        protected Size eBtnSize;
        private int fullNodeCount;
        internal bool hoverStop;
        private int initialItemCount;
        private bool isHScrollVisible;
        private bool isVScrollVisible;
        private int prevCurrentIndex;
        private TreeNode prevHoverNode;
        /// <summary>
        /// The node selected before the latest ChangeSelection call.
        /// </summary>
        private TreeNode prevSelNode;
        private Point tempScrollPos;
        private int visibleItemCount;

        #endregion Fields
    }
}
