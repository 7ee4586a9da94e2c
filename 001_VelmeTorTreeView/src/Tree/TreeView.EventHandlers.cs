/*
 * Handles the tree control's selection, hover tooltips, node collection notifications, focus,
 * mouse input and drag-and-drop. A mouse-down on a node is offered in turn to the expand box, the
 * check box and a hyperlink, and only then goes to check, selection and drag handling;
 * MakeNodeSelection applies the SelectionMode rules to _selectedNode, _selectedNodes and
 * lastSelectedItem between BeforeSelect and AfterSelect. Handlers on the node, checked and
 * selected collections keep node ownership, node flags and _selectedNode in step with collection
 * changes, and NodeChanging and NodeChanged turn those changes into cancelable Before events and
 * After events. The drag handlers share dragOverInProcess, the scroll and drag timers and
 * _hoverNode: DragEnter starts the timers, DragOver picks a target and an effect, and DragDrop or
 * DragLeave stops them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using VelmeTor.TreeView.Collections;
using VelmeTor.TreeView.Containers;

namespace VelmeTor.TreeView.Tree
{
	/// <summary>
	/// Represents a control that displays a hierarchical collection of labeled items, each represented by a VelmeTor.TreeView.Tree.TreeNode.
	/// </summary>
	public partial class TreeView : ListBase
	{
        /// <summary>
        /// Returns false, changing nothing, when selection is turned off or the node is disabled
        /// outside design mode or cannot be selected; a null value passes this check and means "no
        /// new node", which each mode handles in its own way. Returns false as well when a
        /// BeforeSelect handler cancels, and true once the mode's rules have been applied.
        /// </summary>
        private bool MakeNodeSelection(TreeNode value)
        {
            //checking node accessibility
            if (!allowSelection || (value != null && (!(value != null && (value.Enabled || DesignOnly)) || !value.CanSelect)))
            {
                return false;
            }

            // The flag stays set until just before each return below, so that
            // OnSelectedNodeRemoved, which runs while collections are cleared and flags toggled
            // here, leaves lastSelectedItem and _selectedNode to this method.
            suppressCallBack = true;

            // The node under consideration, possibly null, is passed to BeforeSelect so a handler
            // can veto the change.
            ObjectCancelEventArgs e = new ObjectCancelEventArgs(value);
            OnBeforeSelect(e);

            if (e.Cancel)
            {
                suppressCallBack = false;
                return false;
            }

            // Both fields record the node that was selected before this call; prevSelNode is what
            // the None and One modes deselect.
            if (_selectedNode != prevEditItem)
            {
                prevEditItem = _selectedNode;
            }

            if (_selectedNode != prevSelNode)
            {
                prevSelNode = _selectedNode;
            }

            // Paired with ResumePaint after the switch, so flag changes on many nodes lead to a
            // single repaint; nothing between them returns.
            SuspendPaint();

            switch (this.SelectionMode)
            {
                // The None mode never assigns value, so the outcome is either no selected node or,
                // with PreserveSelection, the existing one left as it is.
                case SelectionMode.None:

                    if (!PreserveSelection)
                    {
                        UpdateNodeProperties("Selected", false);

                        if (prevSelNode != null)
                        {
                            prevSelNode.Selected = false;
                        }

                        _selectedNodes.Clear();
                        _selectedNode = null;
                    }

                    lastSelectedItem = _selectedNode;

                    break;

                // The One mode deselects the previous node and empties the collection unless
                // PreserveSelection is set, then makes value both the selected and the focused
                // node; a null value leaves nothing selected.
                case SelectionMode.One:

                    if (!PreserveSelection)
                    {
                        if (prevSelNode != null)
                        {
                            prevSelNode.Selected = false;
                        }

                        _selectedNodes.Clear();
                    }

                    _selectedNode = value;
                    _focusedNode = value;

                    if (_selectedNode != null)
                    {
                        _selectedNode.Selected = true;
                    }

                    UpdateNodeProperties("Selected", false);
                    lastSelectedItem = _selectedNode;

                    break;

                // The MultiSimple mode toggles only the clicked node and leaves the others
                // untouched; PreserveSelection is not consulted here. When the node ends up
                // deselected, or value is null, _selectedNode falls back to the last entry of
                // _selectedNodes, or to null if it is empty.
                case SelectionMode.MultiSimple:

                    if (value == null)
                    {
                        if (_selectedNodes.Count > 0)
                        {
                            _selectedNode = _selectedNodes[_selectedNodes.Count - 1];
                        }
                        else
                        {
                            _selectedNode = null;
                        }
                    }
                    else
                    {
                        value.Selected = !value.Selected;

                        if (!value.Selected)
                        {
                            if (_selectedNodes.Count > 0)
                            {
                                _selectedNode = _selectedNodes[_selectedNodes.Count - 1];
                            }
                            else
                            {
                                _selectedNode = null;
                            }
                        }
                        else
                            _selectedNode = value;
                    }

                    lastSelectedItem = _selectedNode;

                    break;

                // In the MultiExtended mode the Ctrl and Shift tests compare ModifierKeys for
                // equality, so pressing Ctrl and Shift together matches neither and is treated as
                // a plain click. lastSelectedItem is not assigned in this mode; it is the anchor
                // kept by the selected-collection handlers.
                case SelectionMode.MultiExtended:

                    if (value == null)
                    {
                        if (!PreserveSelection)
                        {
                            UpdateNodeProperties("Selected", false);
                        }

                        if (_selectedNodes.Count > 0)
                        {
                            _selectedNode = _selectedNodes[_selectedNodes.Count - 1];
                        }
                        else
                        {
                            _selectedNode = null;
                        }
                    }
                    else
                        if (Control.ModifierKeys == Keys.Control)
                        {
                            // A Ctrl-click toggles one node, like the MultiSimple mode, and keeps
                            // the rest of the selection.
                            value.Selected = !value.Selected;

                            if (!value.Selected)
                            {
                                if (_selectedNodes.Count > 0)
                                {
                                    _selectedNode = _selectedNodes[_selectedNodes.Count - 1];
                                }
                                else
                                {
                                    _selectedNode = null;
                                }
                            }
                            else
                            {
                                _selectedNode = value;
                            }
                        }
                        else
                            if (Control.ModifierKeys == Keys.Shift)
                            {
                                // A Shift-click selects the range from the anchor in
                                // lastSelectedItem to value.
                                if (!PreserveSelection)
                                {
                                    UpdateNodeProperties("Selected", false, true);
                                }

                                // When the anchor itself is clicked, the range is that single
                                // node.
                                if (value == lastSelectedItem)
                                {
                                    if (!PreserveSelection)
                                    {
                                        _selectedNodes.Clear();
                                    }

                                    _selectedNode = value;
                                    _selectedNodes.Add(_selectedNode);
                                }
                                else
                                    if (lastSelectedItem != null)
                                    {
                                        // lastSelectedItem is cast to TreeNode for the range
                                        // update; when there is no anchor, a Shift-click leaves
                                        // _selectedNode unchanged.
                                        UpdateNodeProperties((TreeNode)lastSelectedItem, value, "Selected", true);

                                        _selectedNode = value;
                                    }
                            }
                            else
                            {
                                // For a plain click, when the clearing handler runs without Shift
                                // it nulls the anchor, and the added handler then sets the anchor
                                // to the sole entry, so the clicked node becomes the anchor for
                                // the next Shift-click.
                                if (!PreserveSelection)
                                {
                                    UpdateNodeProperties("Selected", false, true);
                                    _selectedNodes.Clear();
                                }
                                
                                _selectedNode = value;
                                _selectedNodes.Add(_selectedNode);
                            }

                    break;
            }

            ResumePaint();

            // After-events are raised only when a node ends up selected, so a successful call in
            // the None mode raises none. FocusedNodeChanged is raised only in the One mode.
            if (_selectedNode != null)
            {
                if (this.SelectionMode == SelectionMode.One)
                {
                    _focusedNode = _selectedNode;
                    OnFocusedNodeChanged(new ObjectEventArgs(_focusedNode));
                }

                OnAfterSelect(new ObjectEventArgs(_selectedNode));
            }

            suppressCallBack = false;

            return true;
        }

        /// <summary>
        /// Measures the hover time by adding the timer Interval on each tick until the total
        /// reaches itemToolTip.InitialDelay. For example, with an Interval of 100 and an
        /// InitialDelay of 500, ticks one to five raise the total to 500, and the sixth tick shows
        /// the tooltip.
        /// </summary>
        protected override void mouseHoverTimer_Tick(object sender, EventArgs e)
        {
            if (mouseHoverTimerValue < itemToolTip.InitialDelay)
            {
                // A drag or a label edit in progress cancels the pending tooltip and resets the
                // count, so a later hover starts again from zero.
                if (draggingStarted || dragOverInProcess || editInProcess)
                {
                    mouseHoverTimer.Enabled = false;
                    mouseHoverTimer.Stop();
                    mouseHoverTimerValue = 0;
                }
                else
                {
                    mouseHoverTimerValue += mouseHoverTimer.Interval;
                }
            }
            else
            {
                // The tooltip is shown only when tooltips are enabled and the hovered node has
                // non-empty ToolTip text; the timer is stopped below in either case.
                if (ShowToolTips && _hoverNode != null && (!String.IsNullOrEmpty(_hoverNode.ToolTip)))
                {
                    itemToolTip.Owner = this.FindForm();
                    itemToolTip.Style = ToolTipStyle;
                    itemToolTip.BackColor = itemToolTip.Style.BackColor;
                    itemToolTip.TransparencyKey = itemToolTip.BackColor;
                    itemToolTip.Text = _hoverNode.ToolTip;
                    // The tooltip is placed below the cursor image. The offset is the cursor
                    // height minus the hotspot Y, so the tooltip does not cover the cursor. Mono's
                    // standard cursors have no image (empty Size), so the system cursor size stands in.
                    Point pt = new Point(Control.MousePosition.X, Control.MousePosition.Y + (Cursor.Size.IsEmpty ? SystemInformation.CursorSize : Cursor.Size).Height - Cursor.HotSpot.Y);

                    // When the tooltip would extend past the bottom of the working area, it is
                    // moved above the cursor instead. For example, with a working area height of
                    // 1040, the mouse at Y 1000, a cursor offset of 20 and a tooltip height of 40,
                    // the bottom would be at 1060, so the tooltip is placed at Y 960.
                    if ((pt.Y + itemToolTip.Height) > SystemInformation.WorkingArea.Height)
                    {
                        pt = new Point(Control.MousePosition.X, Control.MousePosition.Y - itemToolTip.Height);
                    }
                    
                    itemToolTip.Location = pt;
                    itemToolTip.StartShow(true);
                }

                // Stopping the timer and clearing the count means each hover shows at most one
                // tooltip and raises ItemMouseHover once, until the timer is started again.
                mouseHoverTimer.Enabled = false;
                mouseHoverTimer.Stop();
                mouseHoverTimerValue = 0;
                
                if (_hoverNode != null)
                {
                    OnItemMouseHover(new ObjectEventArgs(_hoverNode));
                }
            }
        }

        /// <summary>
        /// Dispatches on the change string; any key other than the three handled here only triggers
        /// the designer update at the end.
        /// </summary>
        internal void NodeChanged(TreeNode node, string change)
        {
            ObjectEventArgs e = new ObjectEventArgs(node);

            switch (change)
            {
                case "Added":

                    // Updates are suspended while the collections are synchronised and the tree is
                    // sorted, then resumed once at the end. Sorting happens after the NodeAdded
                    // handlers have run, and only when Sorting is not None.
                    SuspendUpdate();

                    UpdateNodeCollection("Checked", node, true);
                    UpdateNodeCollection("Selected", node, true);

                    OnNodeAdded(e);

                    if (Sorting != SortOrder.None)
                    {
                        Sort();
                    }

                    ResumeUpdate();

                    break;

                case "CheckState":

                    OnAfterCheck(e);
                    Invalidate();

                    break;

                // The node is detached from its parent and its tree first. The preserve flags are
                // then switched off because the Checked and Selected removing handlers cancel any
                // removal while those flags are set; without this step a removed node could stay
                // listed as checked or selected. The flags are restored afterwards.
                case "Removed":

                    node._parent = null;
                    node._treeView = null;

                    bool bCheck = PreserveCheckState;
                    bool bSelected = PreserveSelection;

                    PreserveCheckState = false;
                    PreserveSelection = false;

                    UpdateNodeCollection("Checked", node, false);
                    UpdateNodeCollection("Selected", node, false);

                    // When the flat list of nodes is empty, the focused and selected references
                    // are dropped so they do not point at removed nodes.
                    if (_currentList.Count == 0)
                    {
                        _focusedNode = null;
                        _selectedNode = null;
                    }

                    PreserveCheckState = bCheck;
                    PreserveSelection = bSelected;

                    // NodeRemoved is raised after the collections are updated, and the layout is
                    // refreshed after that.
                    OnNodeRemoved(e);
                    UpdateLayout();

                    break;
            }

            UpdateControlInDesigner();
        }

        /// <summary>
        /// Returns true when a handler cancelled the change; an unknown change string raises no
        /// event and returns false. The collection handlers copy the result into their own Cancel
        /// flag.
        /// </summary>
        internal bool NodeChanging(TreeNode node, string change)
        {
            ObjectCancelEventArgs e = new ObjectCancelEventArgs(node);

            switch (change)
            {
                case "Adding":
                    OnNodeAdding(e);
                    break;

                case "CheckState":
                    OnBeforeCheck(e);
                    break;

                case "Collapse":
                    OnBeforeCollapse(e);
                    break;

                case "Expand":
                    OnBeforeExpand(e);
                    break;

                case "Removing":
                    OnNodeRemoving(e);
                    break;
            }

            return e.Cancel;
        }

        //protected methods
        protected virtual void OnAfterCollapse(ObjectEventArgs e)
        {
            // Each raiser checks for subscribers before invoking the event, so subclasses can
            // override these methods to react without subscribing.
            if (AfterCollapse != null)
            {
                AfterCollapse(this, e);
            }
        }

        protected virtual void OnAfterExpand(ObjectEventArgs e)
        {
            if (AfterExpand != null)
            {
                AfterExpand(this, e);
            }
        }

        /// <summary>
        /// Called through NodeChanging for "Collapse"; a Cancel set by a handler is returned to the
        /// caller of NodeChanging.
        /// </summary>
        protected virtual void OnBeforeCollapse(ObjectCancelEventArgs e)
        {
            if (BeforeCollapse != null)
            {
                BeforeCollapse(this, e);
            }
        }

        protected virtual void OnBeforeExpand(ObjectCancelEventArgs e)
        {
            if (BeforeExpand != null)
                BeforeExpand(this, e);
        }

        /// <summary>
        /// Keeps the node's own check state in step with membership of the checked collection, then
        /// repaints.
        /// </summary>
        private void OnCheckedNodeAdded(object sender, ObjectCollectionEventArgs e)
        {
            if (e.Value is TreeNode)
            {
                (e.Value as TreeNode).ChangeCheckState(CheckState.Checked);
                Invalidate();
            }
        }

        /// <summary>
        /// While PreserveCheckState is set, a Clear of the checked collection is vetoed.
        /// </summary>
        private void OnCheckedNodeClearing(object sender, CancelEventArgs e)
        {
            if (PreserveCheckState)
            {
                e.Cancel = true;
            }
            else
            {
                SuspendPaint();

                foreach (TreeNode temp in _checkedNodes)
                {
                    // PreserveCheckState is false in this branch, so the condition holds for every
                    // entry and all listed nodes are unchecked.
                    if (temp.TreeView == this || !PreserveCheckState)
                    {
                        temp.ChangeCheckState(CheckState.Unchecked);
                    }
                }

                ResumePaint();
            }
        }

        private void OnCheckedNodeRemoved(object sender, ObjectCollectionEventArgs e)
        {
            if (e.Value is TreeNode)
            {
                (e.Value as TreeNode).ChangeCheckState(CheckState.Unchecked);
                Invalidate();
            }
        }

        /// <summary>
        /// Vetoes single removals from the checked collection while check states are being
        /// preserved; NodeChanged lifts this temporarily while it removes a node.
        /// </summary>
        private void OnCheckedNodeRemoving(object sender, ObjectCollectionCancelEventArgs e)
        {
            if (PreserveCheckState)
            {
                e.Cancel = true;
            }           
        }

        /// <summary>
        /// Moves or copies a dragged TreeNode only in the Predefined mode. The drag state is ended
        /// and the timers are stopped in every mode, and base.OnDragDrop raises the public DragDrop
        /// event afterwards.
        /// </summary>
        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            if (DragDropMode == DragDropMode.Predefined)
            {
                if (drgevent.Data.GetDataPresent(typeof(TreeNode)))
                {
                    // The drop point arrives in screen coordinates and is converted to the content
                    // panel's client coordinates for the hit test.
                    Point clientPoint = ContentPanel.PointToClient(new Point(drgevent.X, drgevent.Y));
                    TreeNode tempNode = (TreeNode)drgevent.Data.GetData(typeof(TreeNode));
                    TreeNode targetNode = GetNodeAt(clientPoint.X, clientPoint.Y, "ClientArea", true);
                    // The check state is captured before the node is moved and reapplied
                    // afterwards, because removing the node runs the checked-collection update
                    // with PreserveCheckState switched off.
                    CheckState nodeState = tempNode.CheckState;

                    TreeView sourceTree = tempNode.TreeView;
                    TreeView targetTree = null;

                    // The target tree is either the drop target control itself or the TreeView
                    // that owns it as an InnerPanel; any other target leaves targetTree null, and
                    // the drop is refused.
                    Control target = GetTargetControl();

                    if (target is TreeView)
                    {
                        targetTree = (TreeView)target;
                    }
                    else
                        if (target is InnerPanel && (target as InnerPanel).Parent is TreeView)
                        {
                            targetTree = (TreeView)(target as InnerPanel).Parent;
                        }

                    bool dragComplete = false;

                    // Copy inserts a clone and leaves the original in its source tree, while Move
                    // relocates the node itself. Any other effect, including the Link that
                    // OnDragOver can choose, leaves dragComplete false, and the effect is set to
                    // None.
                    if (drgevent.Effect == DragDropEffects.Copy)
                    {
                        tempNode = (TreeNode)tempNode.Clone();
                        dragComplete = true;
                    }
                    else
                        if (drgevent.Effect == DragDropEffects.Move)
                        {
                            dragComplete = true;
                        }

                    if (dragComplete && targetTree != null && sourceTree != null)
                    {
                        // A tree is suspended once, or both trees when they differ, matching the
                        // ResumeUpdate calls below.
                        if (sourceTree != targetTree)
                        {
                            sourceTree.SuspendUpdate();
                            targetTree.SuspendUpdate();
                        }
                        else
                        {
                            targetTree.SuspendUpdate();
                        }

                        if (targetNode != null)
                        {
                            tempNode.Remove();

                            Rectangle rect = targetNode.Bounds;

                            rect.X -= scrollPos.X;
                            rect.Y -= scrollPos.Y;

                            // A position of -1 or less makes the node a child added to the end of
                            // targetNode's children; otherwise it is inserted at that index among
                            // targetNode's siblings, in either the parent's collection or the root
                            // collection.
                            int position = GetDropPos(targetNode, clientPoint);

                            if (position > -1)
                            {
                                if (targetNode.Parent != null)
                                {
                                    targetNode.Parent.Nodes.Insert(position, tempNode);
                                }
                                else
                                {
                                    targetTree.Nodes.Insert(position, tempNode);
                                }
                            }
                            else
                            {
                                targetNode.Nodes.Add(tempNode);
                            }

                        }
                        else
                        {
                            // A drop on empty space appends the node to the root of the target
                            // tree.
                            tempNode.Remove();
                            targetTree.Nodes.Add(tempNode);
                        }

                        tempNode.CheckState = nodeState;

                        // When the node came from another tree, that tree ends its drag, rebuilds
                        // its flat list and resumes as well; the target tree does so in every
                        // case.
                        if (sourceTree != targetTree)
                        {
                            sourceTree.EndDragDropNode();
                            sourceTree.UpdateFlatList();
                            sourceTree.ResumeUpdate();
                        }
                        
                        targetTree.UpdateFlatList();
                        targetTree.ResumeUpdate();
                    }
                    else
                    {
                        drgevent.Effect = DragDropEffects.None;
                    }
                }
            }

            EndDragDropNode();

            if (scrollTimer != null && scrollTimer.Enabled)
            {
                scrollTimer.Enabled = false;
                scrollTimer.Stop();
            }

            if (dragTimer != null && dragTimer.Enabled)
            {
                dragTimer.Enabled = false;
                dragTimer.Stop();
                dragTimerValue = 0;
            }

            dragOverInProcess = false;

            base.OnDragDrop(drgevent);
        }

        /// <summary>
        /// Starts the scroll and drag timers only when they are not already running; dragTimerValue
        /// restarts at zero only in that case.
        /// </summary>
        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            dragOverInProcess = true;

            if (!scrollTimer.Enabled)
            {
                scrollTimer.Start();
                scrollTimer.Enabled = true;
            }

            if (!dragTimer.Enabled)
            {
                dragTimerValue = 0;
                dragTimer.Start();
                dragTimer.Enabled = true;
            }

            base.OnDragEnter(drgevent);
        }

        /// <summary>
        /// Leaving the control stops both timers, resets the drag count and clears the drop marker.
        /// </summary>
        protected override void OnDragLeave(EventArgs e)
        {
            dragOverInProcess = false;

            scrollTimer.Enabled = false;
            scrollTimer.Stop();

            dragTimer.Enabled = false;
            dragTimer.Stop();
            dragTimerValue = 0;

            _hoverNode = null;

            Invalidate();

            base.OnDragLeave(e);
        }

        /// <summary>
        /// The drop point is converted to content-panel client coordinates, and each DragDropMode
        /// is then handled on its own.
        /// </summary>
        protected override void OnDragOver(DragEventArgs drgevent)
        {
            Point clientPoint = ContentPanel.PointToClient(new Point(drgevent.X, drgevent.Y));
            
            // In the Custom mode only the drop marker is maintained, and the effect is left to
            // DragOver subscribers; an effect of None or a point outside panelClientRect clears
            // the marker.
            if (DragDropMode == DragDropMode.Custom)
            {
                if (drgevent.Effect == DragDropEffects.None || !panelClientRect.Contains(clientPoint))
                {
                    _hoverNode = null;
                    Invalidate();
                    base.OnDragOver(drgevent);
                    return;
                }

                dragOverInProcess = true;

                if (ShowDropMarker)
                {
                    _hoverNode = GetNodeAt(clientPoint.X, clientPoint.Y, "ClientArea", true);

                    if (_hoverNode != null)
                    {
                        Invalidate();
                    }
                }               
            }
            else
                if (DragDropMode == DragDropMode.None)
                {
                    // The None mode only resets the flag; the effect is not changed here.
                    dragOverInProcess = false;
                }
                else
                    if (DragDropMode == DragDropMode.Predefined)
                    {
                        dragOverInProcess = true;

                        // Data that is not a TreeNode is refused, and this path returns before
                        // base.OnDragOver is called.
                        if (!drgevent.Data.GetDataPresent(typeof(TreeNode)))
                        {
                            drgevent.Effect = DragDropEffects.None;
                            return;
                        }

                        if (!panelClientRect.Contains(clientPoint))
                        {
                            drgevent.Effect = DragDropEffects.None;
                            _hoverNode = null;
                            Invalidate();
                            base.OnDragOver(drgevent);
                            return;
                        }
                        
                        TreeNode sourceNode = (TreeNode)drgevent.Data.GetData(typeof(TreeNode));
                        TreeNode targetNode = GetNodeAt(clientPoint.X, clientPoint.Y, "ClientArea", true);

                        if (targetNode != null)
                        {
                            bool bAllow = true;

                            // A drop onto the node itself, onto its current parent, or onto any of
                            // its descendants is refused. The loop walks up from the target's
                            // parent and stops when it meets the source. For example, with A > B >
                            // C, dragging A onto C walks B and then A, finds the source, and
                            // refuses the drop.
                            if (sourceNode != targetNode && sourceNode.Parent != targetNode)
                            {
                                for (TreeNode tempNode = targetNode.Parent; tempNode != null; tempNode = tempNode.Parent)
                                {
                                    if (tempNode == sourceNode)
                                    {
                                        bAllow = false;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                bAllow = false;
                            }

                            if (bAllow)
                            {
                                _hoverNode = targetNode;
                                Invalidate();                               
                            }                            
                            else
                            {
                                _hoverNode = null;
                                Invalidate();
                                drgevent.Effect = DragDropEffects.None;

                                base.OnDragOver(drgevent);
                                return;
                            }
                        }                       

                        // The KeyState masks are tested in a fixed order and the first match wins,
                        // provided the matching effect is allowed: 40 or 32 gives Link, 4 gives
                        // Move, and 8 gives Copy. With no match, Move is used if it is allowed,
                        // and None otherwise.
                        if (((drgevent.KeyState & 40) == 40) && ((drgevent.AllowedEffect & DragDropEffects.Link) == DragDropEffects.Link))
                        {
                            drgevent.Effect = DragDropEffects.Link;
                        }
                        else
                            if (((drgevent.KeyState & 32) == 32) && ((drgevent.AllowedEffect & DragDropEffects.Link) == DragDropEffects.Link))
                            {
                                drgevent.Effect = DragDropEffects.Link;
                            }
                            else
                                if (((drgevent.KeyState & 4) == 4) && ((drgevent.AllowedEffect & DragDropEffects.Move) == DragDropEffects.Move))
                                {
                                    drgevent.Effect = DragDropEffects.Move;
                                }
                                else
                                    if (((drgevent.KeyState & 8) == 8) && ((drgevent.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy))
                                    {
                                        drgevent.Effect = DragDropEffects.Copy;
                                    }
                                    else
                                        if ((drgevent.AllowedEffect & DragDropEffects.Move) == DragDropEffects.Move)
                                        {
                                            drgevent.Effect = DragDropEffects.Move;
                                        }
                                        else
                                        {
                                            drgevent.Effect = DragDropEffects.None;
                                        }
                    }

            base.OnDragOver(drgevent);
        }

        protected override void OnEndScroll(object sender, EventArgs e)
        {
        }

        protected virtual void OnFocusedNodeChanged(ObjectEventArgs e)
        {
            if (FocusedNodeChanged != null)
            {
                FocusedNodeChanged(this, e);
            }
        }

        protected virtual void OnFocusedNodeChanging(ObjectCancelEventArgs e)
        {
            if (FocusedNodeChanging != null)
            {
                FocusedNodeChanging(this, e);
            }
        }

        /// <summary>
        /// In the None mode nothing may be focused. Otherwise, when no node is focused yet, focus
        /// goes to the selected node if it is visible and enabled (or the control is in design
        /// mode), then to the first visible node, and to null when the list is empty.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            if (this.SelectionMode == SelectionMode.None)
            {
                FocusedNode = null;
                Invalidate();
                base.OnGotFocus(e);
                return;
            }

            if (_focusedNode == null)
            {
                if (_selectedNode != null && _selectedNode.Visible && (_selectedNode.Enabled || DesignOnly))
                {
                    FocusedNode = _selectedNode;
                }
                else
                {
                    if (_currentList.Count > 0)
                    {
                        FocusedNode = GetFirstVisibleNode(true);
                    }
                    else
                    {
                        FocusedNode = null;
                    }
                }
            }      

            Invalidate();
            base.OnGotFocus(e);
        }

        /// <summary>
        /// Focus is cleared when the control loses focus, so OnGotFocus works out the focused node
        /// again the next time.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            FocusedNode = null;
            Invalidate();
            base.OnLostFocus(e);
        }

        /// <summary>
        /// Any label edit is finished and the label control is hidden before the click is handled;
        /// a stale draggingStarted flag is reset when no drag-over is in progress.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {            
            if (editInProcess)
            {
                EndNodeEdit();
            }

            SelectControl();

            itemLabelControl.Hide();
                       

            if (!dragOverInProcess && draggingStarted)
            {
                draggingStarted = false;
            }

            bool procceed = false;

            Point p = new Point(e.X, e.Y);

            // The "Full" hit test counts the whole row of the node, not only its text.
            TreeNode hitNode = GetNodeAt(p.X, p.Y, "Full", true);
            

            if (hitNode != null)
            {
                if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
                {
                    // The expand box is tried even on a disabled node. The check box and the
                    // hyperlink are tried only on enabled nodes, and each step runs only if the
                    // earlier ones did not consume the click.
                    procceed = ProcessNodeExpandBoxClick(p, hitNode);

                    if (hitNode.Enabled || DesignOnly)
                    {
                        if (!procceed)
                        {
                            procceed = ProcessNodeCheckBoxClick(p, hitNode);
                        }

                        if (!procceed)
                        {
                            procceed = ProcessHyperlinkClick(p, hitNode);
                        }

                        if (!procceed)
                        {
                            ProcessNodeCheck(hitNode);
                            // mouseupSelection is cleared before ProcessNodeSelection runs, and
                            // OnMouseUp repeats the selection with false only if the flag is true
                            // by then.
                            mouseupSelection = false;
                            ProcessNodeSelection(hitNode, true);
                            ProcessObjectSelection(p, hitNode);
                            StartDragNode(p, hitNode);
                        } 
                    }
                }
                else if ((e.Button & MouseButtons.Right) == MouseButtons.Right)
                {
                    if (hitNode.Enabled || DesignOnly)
                    {
                        // A right-click that ProcessNodeRightClick does not consume starts a drag
                        // only in the Custom mode.
                        if (!ProcessNodeRightClick(p, hitNode) && DragDropMode == DragDropMode.Custom)
                        {
                            StartDragNode(p, hitNode);
                        }
                    }
                }
            }

            // The control takes focus whether or not a node was hit.
            Focus();

            base.OnMouseDown(e);
        }

        /// <summary>
        /// With the Office2007 fading effect, the node the mouse leaves starts its fade-out before
        /// the hover reference is dropped.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            if (_hoverNode != null)
            {
                if (FadingEffect == FadingEffect.Office2007)
                {
                    _hoverNode.StartFadingEffect();
                }

                _hoverNode = null;
            }

            prevHoverNode = null;
            ProcessHoverSelection();
            Invalidate();

            // A running hover timer is restarted from zero rather than stopped, and any visible
            // tooltip is closed.
            if (mouseHoverTimer.Enabled)
            {
                mouseHoverTimerValue = 0;
                mouseHoverTimer.Start();
                mouseHoverTimer.Enabled = true;
            }

            itemToolTip.EndShow();        

            base.OnMouseLeave(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            Point p = new Point(e.X, e.Y);
            // hoverAllowed starts as false and stays false while ProcessDragDropNode consumes the
            // move, so hover tracking and hover selection are skipped during a drag.
            hoverAllowed = false;

            if (!ProcessDragDropNode(p))
            {
                hoverAllowed = ProcessHoverNode(p);
                ProcessHoverObject(p);
                ProcessHoverSelection();
            }
                        
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            Point p = new Point(e.X, e.Y);

            TreeNode hitNode = null;

            // The deferred selection uses the whole-row "Full" hit test, while the edit check
            // below uses "TextOnly", so a node starts an edit only when its text is under the
            // pointer.
            if (mouseupSelection)
            {
                hitNode = GetNodeAt(p.X, p.Y, "Full", true);
                
                if (hitNode != null && (hitNode.Enabled || DesignOnly))
                {
                    ProcessNodeSelection(hitNode, false);
                }
            }

            hitNode = GetNodeAt(p.X, p.Y, "TextOnly", true);

            StartNodeEdit(hitNode, e.Button);

            EndDragDropNode();

            if (editInProcess)
            {
                EndNodeEdit();
            }

            _hoverNode = null;
            Invalidate();

            // The cursor is reset after any drag feedback, and the drop marker is cleared above.
            Cursor = Cursors.Default;

            base.OnMouseUp(e);
        }

        protected virtual void OnNodeAdded(ObjectEventArgs e)
        {
            if (NodeAdded != null)
            {
                NodeAdded(this, e);
            }
        }

        protected virtual void OnNodeAdding(ObjectCancelEventArgs e)
        {
            if (NodeAdding != null)
            {
                NodeAdding(this, e);
            }
        }

        /// <summary>
        /// The owning tree is set on the node before NodeChanged, so the NodeAdded handlers see the
        /// node attached.
        /// </summary>
        private void OnNodeCollectionAdded(object sender, ObjectCollectionEventArgs e)
        {
            if (e.Value is TreeNode)
            {
                TreeNode tempNode = (TreeNode)e.Value;
                tempNode._treeView = this;

                NodeChanged(tempNode, "Added");
            }
        }

        /// <summary>
        /// Objects that are not TreeNodes are rejected. The NodeAdding veto is stored in e.Cancel,
        /// and only when the add goes ahead is the node detached from its previous parent
        /// collection or tree root, so it never sits in two collections. For example, a root node
        /// of tree X that is added under a node of tree Y is first removed from X.Nodes.
        /// </summary>
        private void OnNodeCollectionAdding(object sender, ObjectCollectionCancelEventArgs e)
        {
            if (!(e.Value is TreeNode))
            {
                e.Cancel = true;                
            }
            else
            {
                TreeNode tempNode = (TreeNode)e.Value;

                if (!(e.Cancel = NodeChanging(tempNode, "Adding")))
                {
                    //moving node from one collection to another
                    if (tempNode.Parent != null)
                    {
                        tempNode.Parent.Nodes.Remove(tempNode);
                    }
                    else
                        if (tempNode.TreeView != null)
                        {
                            tempNode.TreeView.Nodes.Remove(tempNode);
                        }
                }
            }
        }

        private void OnNodeCollectionCleared(object sender, EventArgs e)
        {
            UpdateFlatList();
            ResumeUpdate();
        }

        /// <summary>
        /// The SuspendUpdate here is balanced by the ResumeUpdate in OnNodeCollectionCleared, which
        /// also rebuilds the flat list.
        /// </summary>
        private void OnNodeCollectionClearing(object sender, CancelEventArgs e)
        {
            SuspendUpdate();
            ClearNodeCollection();
        }

        /// <summary>
        /// The flat list is rebuilt so the display order follows a node's new index.
        /// </summary>
        private void OnNodeCollectionIndexChanged(object sender, ObjectCollectionEventArgs e)
        {
            UpdateFlatList();
        }

        private void OnNodeCollectionRemoved(object sender, ObjectCollectionEventArgs e)
        {
            if (e.Value is TreeNode)
            {
                NodeChanged((TreeNode)e.Value, "Removed");
            }
        }

        /// <summary>
        /// The result of NodeChanging is applied to e.Cancel here, so a cancelled NodeRemoving
        /// stops the removal.
        /// </summary>
        private void OnNodeCollectionRemoving(object sender, ObjectCollectionCancelEventArgs e)
        {
            // Objects that are not TreeNodes cannot be removed through the node collections.
            if (!(e.Value is TreeNode))
            {
                e.Cancel = true;
            }
            else
            {
                e.Cancel = NodeChanging((TreeNode)e.Value, "Removing");
            }
        }

        protected virtual void OnNodeRemoved(ObjectEventArgs e)
        {
            if (NodeRemoved != null)
            {
                NodeRemoved(this, e);
            }
        }

        protected virtual void OnNodeRemoving(ObjectCancelEventArgs e)
        {
            if (NodeRemoving != null)
            {
                NodeRemoving(this, e);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            UpdateLayout(UpdateAction.Update);
            base.OnResize(e);
        }

        /// <summary>
        /// A scroll click ends the edit of the node currently tied to the label control.
        /// </summary>
        protected override void OnScrollClick(object sender, EventArgs e)
        {
            EndEdit((TreeNode)itemLabelControl.RelatedObject);
        }

        /// <summary>
        /// Sets the node's flag, then makes the newest entry the primary selected node. In the One
        /// mode the focus follows it when it is visible and enabled. When there is no anchor yet
        /// and this is the sole entry, it becomes the anchor for range selection.
        /// </summary>
        private void OnSelectedNodeAdded(object sender, ObjectCollectionEventArgs e)
        {
            if (e.Value is TreeNode)
            {
                (e.Value as TreeNode).ChangeSelected(true);
                Invalidate();

                if (_selectedNodes.Count > 0)
                {
                    _selectedNode = _selectedNodes[_selectedNodes.Count - 1];

                    if (this.SelectionMode == SelectionMode.One && _selectedNode.Visible && (_selectedNode.Enabled || DesignOnly))
                    {
                        _focusedNode = _selectedNode;
                    }
                }

                if (lastSelectedItem == null && _selectedNodes.Count == 1)
                {
                    lastSelectedItem = _selectedNodes[0];
                }                
            }
        }

        private void OnSelectedNodeAdding(object sender, ObjectCollectionCancelEventArgs e)
        {
            if (e.Value is TreeNode)
            {
                // The add is cancelled for a node that cannot be selected. In the None mode every
                // add is refused and the collection is emptied; in the One mode the collection is
                // emptied first, whatever CanSelect gave, so it holds at most one entry.
                e.Cancel = !(e.Value as TreeNode).CanSelect;

                switch (SelectionMode)
                {
                    case SelectionMode.None:
                        
                        _selectedNodes.Clear();
                        e.Cancel = true;
                                              
                        break;

                    case SelectionMode.One:

                        _selectedNodes.Clear();
                        
                        break;
                }
            }
        }

        /// <summary>
        /// The Clear is vetoed while PreserveSelection is set. A Clear made while Shift is held
        /// keeps lastSelectedItem, so a Shift range still starts from the old anchor.
        /// </summary>
        private void OnSelectedNodeClearing(object sender, CancelEventArgs e)
        {
            if (PreserveSelection)
            {
                e.Cancel = true;
            }
            else
            {
                if (Control.ModifierKeys != Keys.Shift)
                {
                    lastSelectedItem = null;
                }

                SuspendPaint();

                // Every listed node loses its flag and the primary selection is dropped; painting
                // is suspended so the change repaints once.
                foreach (TreeNode temp in _selectedNodes)
                {
                    temp.ChangeSelected(false);
                }

                _selectedNode = null;

                ResumePaint();
            }
        }

        /// <summary>
        /// The removed node loses its flag. If it was the primary selection, the primary falls back
        /// to the last remaining entry, or to null.
        /// </summary>
        private void OnSelectedNodeRemoved(object sender, ObjectCollectionEventArgs e)
        {
            if (e.Value is TreeNode)
            {
                TreeNode temp = (TreeNode)e.Value;

                temp.ChangeSelected(false);

                if (temp == _selectedNode)
                {
                    if (_selectedNodes.Count > 0)
                    {
                        _selectedNode = _selectedNodes[_selectedNodes.Count - 1];
                    }
                    else
                    {
                        _selectedNode = null;
                    }
                }

                // Unless MakeNodeSelection is running, the anchor is adjusted: with one entry left
                // it becomes that entry, and with none both the anchor and the primary are
                // cleared. For example, removing B from [A, B] leaves A as both the anchor and the
                // primary.
                if (!suppressCallBack)
                {
                    if (_selectedNodes.Count == 1)
                    {
                        lastSelectedItem = _selectedNodes[0];
                    }
                    else
                    if (_selectedNodes.Count == 0)
                    {
                        lastSelectedItem = null;
                        _selectedNode = null;
                    }
                }
                
                Invalidate();
            }
        }

        /// <summary>
        /// While PreserveSelection is set, single removals are vetoed; NodeChanged switches it off
        /// temporarily while it removes a node from the tree.
        /// </summary>
        private void OnSelectedNodeRemoving(object sender, ObjectCollectionCancelEventArgs e)
        {
            if (PreserveSelection)
            {
                e.Cancel = true;
            }
        }
	}
}
