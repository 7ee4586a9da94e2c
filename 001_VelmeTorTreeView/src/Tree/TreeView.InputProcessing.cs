/*
 * Handles keyboard and mouse input for the tree. ProcessCmdKey sends navigation keys to the
 * ProcessKey* helpers, which move focus, scroll and return a code that tells the caller what to do
 * next. The mouse helpers cover hover tracking, drag start, checkbox and expand-box clicks, node
 * selection, right-click menus and content-object clicks. All of them share the same state:
 * _focusedNode, _selectedNode, _selectedNodes, lastSelectedItem (the range anchor), the hover
 * fields, the draggingStarted, dragOverInProcess and editInProcess flags, scrollPos, vScroll and
 * _currentList.
 */
using System;
using System.Linq;
using System.Drawing;
using VelmeTor.TreeView.Style;
using System.Windows.Forms;
using VelmeTor.TreeView.Tree.Collections;
using VelmeTor.TreeView.Containers;

namespace VelmeTor.TreeView.Tree
{
    public partial class TreeView : ListBase
    {
        #region Events

        #region ProcessCmdKey

        /// <summary>
        /// Handles a key before normal dispatch. Returns true when a handler gave a positive code;
        /// otherwise the message falls through to the base class. Codes: 0 means not handled, 1
        /// means handled and the selection should follow the focus, 2 means handled with no
        /// selection change here, and 9 means handled as a search key or as a Shift move at the end
        /// of the list.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // 256 and 260 are the Windows key-down and system-key-down messages, so key-up and
            // character messages are never handled here.
            if((Enabled || DesignOnly ) && (msg.Msg == 256 || msg.Msg == 260))
            {
                // The focus before the key is saved so the selection sync below runs only when the
                // key really moved the focus.
                TreeNode prevNode = _focusedNode;

                // Process only if focus is on the control
                if (Focused && _focusedNode!=null)
                {
                    // suppressCallBack stays true while a handler runs and is cleared before any
                    // return from this block.
                    suppressCallBack = true;
                    int retval = 0;
                    switch (keyData)
                    {
                        case Keys.PageUp:
                            retval = ProcessKeyPageUp();
                            break;
                        case Keys.PageDown:
                            retval = ProcessKeyPageDown();
                            break;
                        case Keys.End:
                            retval = ProcessKeyEnd();
                            break;
                        case Keys.Home:
                            retval = ProcessKeyHome();
                            break;
                        case Keys.Up:
                            retval = ProcessKeyUp();
                            break;
                        case Keys.Down:
                            retval = ProcessKeyDown();
                            break;
                        case Keys.Control | Keys.Up:
                            retval = ProcessKeyControlUp();
                            break;
                        case Keys.Control | Keys.Down:
                            retval = ProcessKeyControlDown();
                            break;
                        case Keys.Shift | Keys.Up:
                            retval = ProcessKeyShiftUp();
                            break;
                        case Keys.Shift | Keys.Down:
                            retval = ProcessKeyShiftDown();
                            break;
                        case Keys.Shift | Keys.End:
                            retval = ProcessKeyShiftEnd();
                            break;
                        case Keys.Shift | Keys.Home:
                            retval = ProcessKeyShiftHome();
                            break;
                        // Left collapses an expanded node. Shift and Control variants act the
                        // same. On a node that is already collapsed the key is still consumed (2)
                        // but nothing changes.
                        case Keys.Left:
                        case Keys.Left | Keys.Shift:
                        case Keys.Left | Keys.Control:
                            if (_focusedNode.IsExpanded)
                            {
                                _focusedNode.Collapse();
                                retval = 1;
                            }
                            else
                            {
                                retval = 2;
                            }
                            break;
                        // Right mirrors Left: it expands a collapsed node and consumes the key
                        // without action when the node is already expanded.
                        case Keys.Right:
                        case Keys.Right | Keys.Shift:
                        case Keys.Right | Keys.Control:
                            if (!_focusedNode.IsExpanded)
                            {
                                _focusedNode.Expand();
                                retval = 1;
                            }
                            else
                            {
                                retval = 2;
                            }
                            break;
                        case Keys.Control | Keys.Space:
                            retval = ProcessKeyControlSpace();
                            break;
                        // Key Search Mode
                        default:
                            // Only keys for which GetAlphaNumValue gives a non-empty string take
                            // part in the search. Any other unmapped key leaves retval at 0 and
                            // goes to the base class.
                            if (KeySearchMode != KeySearchMode.None && GetAlphaNumValue(keyData) != "")
                            {
                                // keyTimerValue is reset to 0 on every search key, so a gap of 500
                                // or more between keys starts a new search. The key that starts
                                // the new search is kept: searchText becomes that key's character.
                                if (keyTimerValue < 500)
                                {
                                    searchText += GetAlphaNumValue(keyData);
                                }
                                else
                                {
                                    searchText = GetAlphaNumValue(keyData);
                                }
                                keyTimerValue = 0;
                                // Code 9 consumes the key without starting the selection sync. The
                                // gathered searchText is not looked up here.
                                retval = 9;
                            }
                            break;
                    }
                    // Code 1 is the only one that moves the selection. Left and Right return 1
                    // without moving the focus, so for them only the SelectionMode.One branch
                    // below can apply.
                    if (retval == 1)
                    {
                        if (_focusedNode != prevNode)
                        {
                            // In both multi modes a keyboard move makes the newly focused node the
                            // selection, as a plain click would. The old primary selection is kept
                            // in prevSelItem and prevEditItem before it is replaced.
                            switch (SelectionMode)
                            {
                                case SelectionMode.MultiSimple:
                                case SelectionMode.MultiExtended:
                                    if (_selectedNode != prevEditItem)
                                    {
                                        prevEditItem = _selectedNode;
                                    }
                                    if (_selectedNode != prevSelItem)
                                    {
                                        prevSelItem = _selectedNode;
                                    }
                                    // With PreserveSelection the old nodes stay selected and the
                                    // new focus is added. Without it, the old primary node is
                                    // deselected and the list is emptied first.
                                    if (!PreserveSelection)
                                    {
                                        if (prevSelItem != null)
                                        {
                                            prevSelItem.Selected = false;
                                        }
                                        _selectedNodes.Clear();
                                    }
                                    _selectedNode = _focusedNode;
                                    if (_selectedNode != null)
                                    {
                                        _selectedNode.Selected = true;
                                    }
                                    UpdateNodeProperties("Selected", false);
                                    lastSelectedItem = _selectedNode;
                                    if (_selectedNode != null)
                                    {
                                        OnAfterSelect(new ObjectEventArgs(_selectedNode));
                                    }
                                    break;
                            }
                        }
                        // In single selection the focus and the selection always travel together
                        // after a code-1 key.
                        if (SelectionMode == SelectionMode.One && _focusedNode != null)
                        {
                            SelectedNode = _focusedNode;
                        }
                    }

                    suppressCallBack = false;
                    if (retval > 0)
                    {
                        return true;
                    }
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        #endregion
        
        #region ProcessDragDropNode

        /// <summary>
        /// Starts a drag once the mouse has left dragRect while a drag object is pending. It
        /// returns true only on the call that starts it, because draggingStarted blocks later
        /// calls.
        /// </summary>
        private bool ProcessDragDropNode(Point mousePos)
        {
            bool retval = false;
            if (!draggingStarted && !dragOverInProcess && !editInProcess)
            {
                // Custom mode only raises ItemDrag and leaves the drag to the handler. It does not
                // require the left button, while the default path below does and calls DoDragDrop
                // itself.
                if (this.DragDropMode == DragDropMode.Custom)
                {

                    if (AllowDrag && dragObject != null && dragRect != Rectangle.Empty && !dragRect.Contains(mousePos))
                    {
                            draggingStarted = true;
                            OnItemDrag(new ItemDragEventArgs(MouseButtons, dragObject));
                            retval = true;
                    }
                    return retval;
                }

                if ((MouseButtons & MouseButtons.Left) == MouseButtons.Left && AllowDrag && dragObject != null && dragRect != Rectangle.Empty && !dragRect.Contains(mousePos))
                {
                    draggingStarted = true;
                    DoDragDrop(dragObject, DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link | DragDropEffects.Scroll);
                    retval = true;
                }
            }
            return retval;
        }

        #endregion

        #region ProcessHoverNode

        /// <summary>
        /// Keeps _hoverNode current. The hovered node's hit rectangle is tested first, and the node
        /// is hit-tested again only when the mouse leaves that rectangle or no node is hovered.
        /// Redraws when the hovered node changes.
        /// </summary>
        private bool ProcessHoverNode(Point mousePos)
        {
            bool isOutOfRange = false;
            // During a drag or an edit, hover tracking is stopped and the hovered node is cleared.
            if (draggingStarted || dragOverInProcess || editInProcess)
            {
                hoverStop = true;
                _hoverNode = null;
                return false;
            }
            if (_hoverNode != null)
            {
                prevHoverNode = _hoverNode;
                // hSpace is the 5-pixel gap counted after each leading part of the row: the expand
                // button, the checkbox and the image.
                int hSpace = 5;
                // Bounds are in content coordinates. Subtracting scrollPos moves them into the
                // same space as mousePos.
                Rectangle r = _hoverNode.Bounds;
                r.X -= scrollPos.X;
                r.Y -= scrollPos.Y;

                switch (ItemHighlightType)
                {
                    // TextOnly narrows the rectangle to the label. Example: an expand button 16
                    // wide and a checkbox 13 wide move X by 21 + 18 = 39, and the width becomes
                    // the text width + 5, or the content width when only content is shown.
                    case ListItemHighlightType.TextOnly:
                        if (_showPlusMinus || (_showLines && VisualStyle != VisualStyle.Vista))
                        {
                            r.X += (int)_hoverNode.ExpandButtonRect.Width + hSpace;
                        }
                        if (CheckBoxes && _hoverNode.CheckBoxVisible)
                        {
                            r.X += (int)_hoverNode.CheckBoxRect.Width + hSpace;
                        }
                        if (!_hoverNode.ImageRect.IsEmpty)
                        {
                            r.X += (int)_hoverNode.ImageRect.Width + hSpace;
                        }

                        string text = GetObjectLabel(_hoverNode.Text, _hoverNode.Content);
                        if (!string.IsNullOrEmpty(_hoverNode.Content) && string.IsNullOrEmpty(text))
                        {
                            r.Width = (int)_hoverNode.ContentRect.Width;
                        }
                        else if (!string.IsNullOrEmpty(text))
                        {
                            r.Width = (int)_hoverNode.TextRect.Width + hSpace;
                        }
                        break;
                    // Partial spans from the node's left edge to the wider of the panel and the
                    // list, less 1. Then the expand button and checkbox columns (plus gaps) are
                    // cut from the left, so the image and text remain.
                    case ListItemHighlightType.Partial:
                        if (listSize.Width <= panelClientRect.Width)
                        {
                            r.Width = panelClientRect.Width - _hoverNode.Bounds.X - 1;
                        }
                        else r.Width = listSize.Width - _hoverNode.Bounds.X - 1;
                        if (_showPlusMinus || (_showLines && VisualStyle != VisualStyle.Vista))
                        {
                            r.X += (int)_hoverNode.ExpandButtonRect.Width + hSpace;
                            r.Width -= (int)_hoverNode.ExpandButtonRect.Width + hSpace;
                        }
                        if (CheckBoxes && _hoverNode.CheckBoxVisible)
                        {
                            r.X += (int)_hoverNode.CheckBoxRect.Width + hSpace;
                            r.Width -= (int)_hoverNode.CheckBoxRect.Width + hSpace;
                        }
                        break;

                    // Any other highlight type hovers the full row width of the panel.
                    default:
                        r.X = panelClientRect.X;
                        r.Width = panelClientRect.Width;
                        break;
                }
                // Leaving the hovered node's area closes its tooltip and forces a fresh hit test
                // below.
                if (!r.Contains(mousePos))
                {
                    isOutOfRange = true;
                    itemToolTip.EndShow();
                }
            }

            // prevHoverNode is reset here so the fading effect and the redraw compare against the
            // node hovered before this hit test.
            if (_hoverNode == null || isOutOfRange)
            {
                hoverStop = false;
                prevHoverNode = _hoverNode;
                _hoverNode = GetNodeAt(mousePos, "Specific", true);
                //For Office2007RenderMode, set the FadingEffect rect and
                //Starts the backcolor fading
                if (FadingEffect == FadingEffect.Office2007 &&
                    _hoverNode != prevHoverNode)
                {
                    if (prevHoverNode != null)
                    {
                        prevHoverNode.StartFadingEffect();
                    }
                    if (_hoverNode != null)
                    {
                        _hoverNode.StartFadingEffect();
                    }
                }
                // The hover timer runs only while some node is under the mouse. It is started once
                // and stopped as soon as no node is hovered.
                if (_hoverNode != null)
                {
                    if (!mouseHoverTimer.Enabled)
                    {
                        mouseHoverTimer.Start();
                        mouseHoverTimer.Enabled = true;
                    }
                }
                else if (mouseHoverTimer.Enabled)
                {
                    mouseHoverTimer.Enabled = false;
                    mouseHoverTimer.Stop();
                }
            }
            if (_hoverNode != prevHoverNode)
            {
                Invalidate();
            }
            return true;
        }

        #endregion

        #region ProcessHoverObject

        /// <summary>
        /// Tracks which content object inside the hovered node is under the mouse, and sets the
        /// hand cursor over hyperlinks. Hover on a disabled node is ignored unless DesignOnly is
        /// set.
        /// </summary>
        private bool ProcessHoverObject(Point mousePos)
        {
            bool retval = false;
            if (!draggingStarted && !dragOverInProcess && !editInProcess)
            {

                if (_hoverNode != null && (_hoverNode.Enabled || DesignOnly))
                {
                    bool reProcess = false;
                    // A new hit test runs only when the mouse has left the current object's
                    // bounds, which are shifted into client coordinates first.
                    if (_hoverObject != null)
                    {
                        prevHoverObject = _hoverObject;
                        RectangleF r = _hoverObject.Bounds;
                        r.X -= scrollPos.X;
                        r.Y -= scrollPos.Y;
                        if (!r.Contains(mousePos))
                        {
                            reProcess = true;
                        }
                    }

                    if (_hoverObject == null || reProcess)
                    {
                        hoverStop = false;
                        prevHoverObject = _hoverObject;
                        _hoverObject = GetContentObject(_hoverNode, mousePos);
                    }
                    if (_hoverObject != prevHoverObject)
                    {
                        Invalidate();
                    }
                }
                else if (_hoverObject != null)
                {
                    prevHoverObject = null;
                    _hoverObject = null;
                    Invalidate();
                }

                // The cursor is set on every call outside drag and edit, so it returns to the
                // default as soon as the mouse leaves a hyperlink.
                if (_hoverObject != null && _hoverObject.Type == ContentObjectType.HyperLink)
                {
                    Cursor = Cursors.Hand;
                    return retval;
                }
                Cursor = Cursors.Default;
            }
            return retval;
        }

        #endregion
        
        #region ProcessHoverSelection

        /// <summary>
        /// Arms hoverTimer for hover-to-select while no mouse button is down and the hovered node
        /// is not already the selected one. Returns true only on the call that starts the timer. In
        /// every other case outside a drag or edit, a running timer is stopped.
        /// </summary>
        private bool ProcessHoverSelection()
        {
            bool retval = false;
            if (MouseButtons == MouseButtons.None && !draggingStarted && !dragOverInProcess && !editInProcess)
            {
                if (HoverSelection && _hoverNode != null && _hoverNode != _selectedNode)
                {
                    if (!hoverTimer.Enabled)
                    {
                        hoverTimer.Start();
                        hoverTimer.Enabled = true;
                        retval = true;
                    }
                    return retval;
                }
                if (hoverTimer.Enabled)
                {
                    hoverTimer.Enabled = false;
                    hoverTimer.Stop();
                }
            }
            return retval;
        }

        #endregion

        #region ProcessHyperlintClick

        private bool ProcessHyperlinkClick(Point mousePos, TreeNode node)
        {
            return false;
        }

        #endregion

        #region ProcessHyperlinkHover

        private bool ProcessHyperlinkHover(Point mousePos)
        {
            return false;
        }

        #endregion

        #region ProcessKeyDown

        /// <summary>
        /// Control+Down moves the focus to the next visible, enabled node without touching the
        /// selection in MultiExtended (code 2). In other modes it returns 1, so ProcessCmdKey
        /// selects the focused node.
        /// </summary>
        private int ProcessKeyControlDown()
        {
            TreeNode prevNode;
            TreeNode focusNode;
            // Hidden or disabled nodes are stepped over one at a time. prevNode is read from
            // _focusedNode at the start of each pass, so after the loop it is the node passed just
            // before the final one. Returning 2 when GetNextNode gives null or the same node stops
            // the loop at the end of the list.
            do
            {
                prevNode = _focusedNode;
                focusNode = GetNextNode(_focusedNode, 1, true);
                if (focusNode == null || _focusedNode == focusNode)
                {
                    return 2;
                }
                FocusedNode = focusNode;
            } while (!focusNode.Visible || !focusNode.Enabled);

            // Sroll if needed
            if (vScroll != null && vScroll.Visible)
            {
                // The list scrolls only when the new focus falls below the last visible row.
                // Example: Value 10 and currentItemCount 8 show indices 10 to 17; moving from 17
                // to 18 gives 18 ≥ 18, so Value rises by 18 − 17 = 1. If prevNode is not in the
                // list, IndexOf gives −1, which is clamped to 0.
                int focIndex = _currentList.IndexOf(focusNode);
                if (focIndex >= vScroll.Value + currentItemCount)
                {
                    int prevIndex = _currentList.IndexOf(prevNode);
                    if (prevIndex < 0)
                    {
                        prevIndex = 0;
                    }
                    if (focIndex > prevIndex)
                    {
                        vScroll.Value += focIndex - prevIndex;
                    }
                }
            }
            Invalidate();
            // The repaint shows the moved focus, because in MultiExtended no selection change will
            // trigger one.
            if (SelectionMode == SelectionMode.MultiExtended)
            {
                return 2;
            }
            return 1;
        }

        /// <summary>
        /// Control+Space adds or toggles the focused node through the SelectedNode setter, only in
        /// MultiExtended. The key is consumed in every mode.
        /// </summary>
        private int ProcessKeyControlSpace()
        {
            if (FocusedNode != null && SelectionMode == SelectionMode.MultiExtended)
            {
                SelectedNode = FocusedNode;
            }
            return 2;
        }

        /// <summary>
        /// Control+Up mirrors Control+Down: it moves the focus to the previous visible, enabled
        /// node and scrolls up only when that node is above the first visible row (index &lt;
        /// Value).
        /// </summary>
        private int ProcessKeyControlUp()
        {
            TreeNode prevNode;
            TreeNode focusNode;
            do
            {
                prevNode = _focusedNode;
                focusNode = GetPrevNode(_focusedNode, 1, true);
                if (focusNode == null || _focusedNode == focusNode)
                {
                    return 2;
                }
                FocusedNode = focusNode;
            } while (!focusNode.Visible || !focusNode.Enabled);

            // Scroll if needed
            if (vScroll != null && vScroll.Visible)
            {
                int focIndex = _currentList.IndexOf(focusNode);
                // Example: Value 10, moving from index 10 to 9 gives 9 < 10, so Value drops by 10
                // − 9 = 1.
                if (focIndex < vScroll.Value)
                {
                    int prevIndex = _currentList.IndexOf(prevNode);
                    if (prevIndex > _currentList.Count - 1)
                    {
                        prevIndex = _currentList.Count - 1;
                    }
                    if (focIndex < prevIndex)
                    {
                        vScroll.Value -= prevIndex - focIndex;
                    }
                }
            }
            Invalidate();
            if (SelectionMode == SelectionMode.MultiExtended)
            {
                return 2;
            }
            return 1;
        }

        /// <summary>
        /// Plain Down moves the focus like Control+Down. In MultiExtended it also sets the
        /// selection and resets the range anchor to the new node.
        /// </summary>
        private int ProcessKeyDown()
        {
            TreeNode prevNode;
            TreeNode focusNode;
            do
            {
                prevNode = _focusedNode;
                focusNode = GetNextNode(_focusedNode, 1, true);
                if (focusNode == null || _focusedNode ==  focusNode)
                {
                    return 2;
                }
                FocusedNode = focusNode;
            } while (!focusNode.Visible || !focusNode.Enabled);

            // Setting lastSelectedItem here makes the next Shift move extend from this node.
            if (SelectionMode == SelectionMode.MultiExtended)
            {
                SelectedNode = focusNode;
                lastSelectedItem = focusNode;
            }

            // Sroll if needed
            if (vScroll != null && vScroll.Visible)
            {
                int focIndex = _currentList.IndexOf(focusNode);
                if (focIndex >= vScroll.Value + currentItemCount)
                {
                    int prevIndex = _currentList.IndexOf(prevNode);
                    if (prevIndex < 0)
                    {
                        prevIndex = 0;
                    }
                    if (focIndex > prevIndex)
                    {
                        vScroll.Value += focIndex - prevIndex;
                    }
                }
            }
            return 1;
        }

        /// <summary>
        /// End focuses the last visible node and scrolls to the bottom. Code 2 means the tree has
        /// no visible node.
        /// </summary>
        private int ProcessKeyEnd()
        {
            TreeNode lastVisibleNode = GetLastVisibleNode(true);
            if (lastVisibleNode == null)
            {
                return 2;
            }
            if (_focusedNode != lastVisibleNode)
            {
                FocusedNode = lastVisibleNode;
            }
            if (vScroll != null && vScroll.Visible )
            {
                vScroll.Value = vScroll.Maximum;
            }
            return 1;
        }

        /// <summary>
        /// Home focuses the first visible node and scrolls to the top.
        /// </summary>
        private int ProcessKeyHome()
        {
            TreeNode firstVisibleNode = GetFirstVisibleNode(true);
            if (firstVisibleNode == null)
            {
                return 2;
            }
            if (_focusedNode != firstVisibleNode)
            {
                FocusedNode = firstVisibleNode;
            }
            if (vScroll != null && vScroll.Visible)
            {
                vScroll.Value = 0;
            }
            return 1;
        }

        /// <summary>
        /// Shared end step of the Shift moves. Outside MultiExtended it returns 1, so ProcessCmdKey
        /// does the ordinary selection. In MultiExtended it selects the target through SelectedNode
        /// and returns 2 so the generic sync is skipped.
        /// </summary>
        private int ProcessKeyMultiSel(TreeNode prevFocusNode, TreeNode focusNode)
        {
            if (SelectionMode != SelectionMode.MultiExtended)
            {
                return 1;
            }
            // When no range anchor exists yet, it is taken from the last entry in _selectedNodes,
            // then from the node focused before the key, and finally from the target node itself.
            if (lastSelectedItem == null)
            {
                if (_selectedNodes.Count > 0)
                {
                    lastSelectedItem = _selectedNodes[_selectedNodes.Count - 1];
                }
                else if (prevFocusNode != null)
                {
                    lastSelectedItem = prevFocusNode;
                }
                else
                {
                    lastSelectedItem = focusNode;
                }
            }
            SelectedNode = focusNode;
            return 2;
        }

        /// <summary>
        /// PageDown jumps currentItemCount nodes forward in one GetNextNode call. It does not skip
        /// hidden or disabled nodes and is ignored while no vertical scrollbar is shown.
        /// </summary>
        private int ProcessKeyPageDown()
        {
            if (!vScroll.Visible)
            {
                return 2;
            }

            TreeNode prevNode = _focusedNode;
            // Code 2 is returned when GetNextNode finds no node that far ahead.
            TreeNode focusNode = GetNextNode(_focusedNode, currentItemCount, true);
            if (focusNode == null)
            {
                return 2;
            }

            // Sroll if needed
            int newValue = vScroll.Value;
            // The scroll value is computed before the focus changes and applied after. Example:
            // Value 10, count 8, focus moving from 12 to 20 gives 20 ≥ 18, so newValue = 10 + (20
            // − 12) = 18.
            int focIndex = _currentList.IndexOf(focusNode);
            if (focIndex >= vScroll.Value + currentItemCount)
            {
                int prevIndex = _currentList.IndexOf(prevNode);
                if (prevIndex < 0)
                {
                    prevIndex = 0;
                }
                if (focIndex > prevIndex)
                {
                    newValue += focIndex - prevIndex;
                }
            }

            if (_focusedNode != focusNode)
            {
                FocusedNode = focusNode;
            }
            vScroll.Value = newValue;
            return 1;
        }

        /// <summary>
        /// PageUp mirrors PageDown: it jumps currentItemCount nodes back and scrolls up by the
        /// distance moved when the new focus is above the first visible row.
        /// </summary>
        private int ProcessKeyPageUp()
        {
            if (!vScroll.Visible)
            {
                return 2;
            }

            TreeNode prevNode = _focusedNode;
            TreeNode focusNode = GetPrevNode(_focusedNode, currentItemCount, true);
            if (focusNode == null)
            {
                return 2;
            }

            // Scroll if needed
            int newValue = vScroll.Value;
            // Example: Value 20 and focus moving from index 22 to 14 gives 14 < 20, so newValue =
            // 20 − (22 − 14) = 12.
            int focIndex = _currentList.IndexOf(focusNode);
            if (focIndex < vScroll.Value)
            {
                int prevIndex = _currentList.IndexOf(prevNode);
                if (prevIndex > _currentList.Count - 1)
                {
                    prevIndex = _currentList.Count - 1;
                }
                if (focIndex < prevIndex)
                {
                    newValue -= prevIndex - focIndex;
                }
            }

            if (_focusedNode != focusNode)
            {
                FocusedNode = focusNode;
            }
            vScroll.Value = newValue;
            return 1;
        }

        #endregion

        #region ProcessKeySearch

        /// <summary>
        /// Finds a node for the search text, selects and focuses it, then scrolls so it is easy to
        /// see. Partial and Full differ only in the last argument passed to FindNode. An empty text
        /// or a search that finds nothing changes nothing.
        /// </summary>
        protected override void ProcessKeySearch(string text)
        {
            if (KeySearchMode != KeySearchMode.None && text != "")
            {
                TreeNode node = null;
                switch (KeySearchMode)
                {
                    case KeySearchMode.Partial:
                        node = FindNode(text,0,true);
                        break;
                    case KeySearchMode.Full:
                        node = FindNode(text, 0, false);
                        break;
                }
                if (node != null)
                {
                    SelectedNode = node;
                    FocusedNode = SelectedNode;
                    node.EnsureVisible();
                    // Sroll to the middle if needed
                    if (vScroll != null && vScroll.Visible)
                    {
                        // A node below the middle of the panel is scrolled to the vertical middle.
                        // Example: panel height 400 and node Y 900 give a scroll Y of 700.
                        // Otherwise the list scrolls to one row above the node, so Y 150 with
                        // height 20 gives 130. Horizontal scroll goes to 0 in both cases.
                        if (node.Bounds.Y > panelClientRect.Height / 2)
                        {
                            SetScrollPos(new Point(0, node.Bounds.Y - panelClientRect.Height / 2));
                        }
                        else
                        {
                            SetScrollPos(new Point(0, node.Bounds.Y - node.Bounds.Height));
                        }
                    }
                }
            }

        }
        #endregion

        #region ProcessKeyShiftDown

        /// <summary>
        /// Shift+Down moves the focus like Down and then hands the selection to ProcessKeyMultiSel.
        /// prevFocusNode is the focus before the final step of the skip loop.
        /// </summary>
        private int ProcessKeyShiftDown()
        {
            TreeNode prevNode;
            TreeNode focusNode;
            TreeNode prevFocusNode;
            do
            {
                prevNode = _focusedNode;
                focusNode = GetNextNode(_focusedNode, 1, true);
                if (focusNode == null || _focusedNode == focusNode)
                {
                    // At the end of the list the key is consumed with code 9, so ProcessCmdKey
                    // does not sync the selection.
                    return 9;
                }
                prevFocusNode = FocusedNode;
                FocusedNode = focusNode;
            } while (!focusNode.Visible || !focusNode.Enabled);

            // Scroll if needed
            if (vScroll != null && vScroll.Visible)
            {
                int focIndex = _currentList.IndexOf(focusNode);
                if (focIndex >= vScroll.Value + currentItemCount)
                {
                    int prevIndex = _currentList.IndexOf(prevNode);
                    if (prevIndex < 0)
                    {
                        prevIndex = 0;
                    }
                    if (focIndex > prevIndex)
                    {
                        vScroll.Value += focIndex - prevIndex;
                    }
                }
            }

            return ProcessKeyMultiSel(prevFocusNode, focusNode);
        }

        /// <summary>
        /// Shift+End focuses and scrolls like End, then extends the selection to the last visible
        /// node through ProcessKeyMultiSel.
        /// </summary>
        private int ProcessKeyShiftEnd()
        {
            TreeNode lastVisibleNode = GetLastVisibleNode(true);
            if (lastVisibleNode == null)
            {
                return 2;
            }
            TreeNode prevFocusNode = FocusedNode;
            if (_focusedNode != lastVisibleNode)
            {
                FocusedNode = lastVisibleNode;
            }
            if (vScroll != null && vScroll.Visible)
            {
                vScroll.Value = vScroll.Maximum;
            }
            return ProcessKeyMultiSel(prevFocusNode, lastVisibleNode);
        }

        /// <summary>
        /// Shift+Home is the upward counterpart: it focuses the first visible node, scrolls to the
        /// top and extends the selection to it.
        /// </summary>
        private int ProcessKeyShiftHome()
        {
            TreeNode firstVisibleNode = GetFirstVisibleNode(true);
            if (firstVisibleNode == null)
            {
                return 2;
            }
            TreeNode prevFocusNode = FocusedNode;
            if (_focusedNode != firstVisibleNode)
            {
                FocusedNode = firstVisibleNode;
            }
            if (vScroll != null && vScroll.Visible)
            {
                vScroll.Value = 0;
            }
            return ProcessKeyMultiSel(prevFocusNode, firstVisibleNode);
        }

        #endregion

        #region ProcessKeyShiftUp

        /// <summary>
        /// Shift+Up moves the focus and scrolls like Up and returns 9 at the top of the list.
        /// ProcessKeyMultiSel then updates the selection.
        /// </summary>
        private int ProcessKeyShiftUp()
        {
            TreeNode prevNode;
            TreeNode focusNode;
            TreeNode prevFocusNode;
            do
            {
                prevNode = _focusedNode;
                focusNode = GetPrevNode(_focusedNode, 1, true);
                if (focusNode == null || _focusedNode == focusNode)
                {
                    return 9;
                }
                prevFocusNode = FocusedNode;
                FocusedNode = focusNode;
            } while (!focusNode.Visible || !focusNode.Enabled);

            // Scroll if needed
            if (vScroll != null && vScroll.Visible)
            {
                int focIndex = _currentList.IndexOf(focusNode);
                if (focIndex < vScroll.Value)
                {
                    int prevIndex = _currentList.IndexOf(prevNode);
                    if (prevIndex > _currentList.Count - 1)
                    {
                        prevIndex = _currentList.Count - 1;
                    }
                    if (focIndex < prevIndex)
                    {
                        vScroll.Value -= prevIndex - focIndex;
                    }
                }
            }

            return ProcessKeyMultiSel(prevFocusNode, focusNode);
        }

        #endregion

        #region ProcessKeyUp

        /// <summary>
        /// Plain Up moves the focus to the previous visible, enabled node. In MultiExtended it also
        /// selects that node and makes it the range anchor. It returns 1 so ProcessCmdKey can sync
        /// the selection.
        /// </summary>
        private int ProcessKeyUp()
        {
            TreeNode prevNode;
            TreeNode focusNode;
            do
            {
                prevNode = _focusedNode;
                focusNode = GetPrevNode(_focusedNode, 1, true);
                if (focusNode == null || _focusedNode == focusNode)
                {
                    return 2;
                }
                FocusedNode = focusNode;
            } while (!focusNode.Visible || !focusNode.Enabled);

            if (SelectionMode == SelectionMode.MultiExtended)
            {
                SelectedNode = focusNode;
                lastSelectedItem = focusNode;
            }

            // Scroll if needed
            if (vScroll != null && vScroll.Visible)
            {
                int focIndex = _currentList.IndexOf(focusNode);
                if (focIndex < vScroll.Value)
                {
                    int prevIndex = _currentList.IndexOf(prevNode);
                    if (prevIndex > _currentList.Count - 1)
                    {
                        prevIndex = _currentList.Count - 1;
                    }
                    if (focIndex < prevIndex)
                    {
                        vScroll.Value -= prevIndex - focIndex;
                    }
                }
            }

            return 1;
        }
        #endregion

        #region ProcessNodeCheck

        /// <summary>
        /// Toggles the check state when a left-button action hits a node that is already the
        /// selected node, which lets clicking a selected row work as a check. Returns true for any
        /// enabled node, or any node under DesignOnly, even when nothing was toggled.
        /// </summary>
        private bool ProcessNodeCheck(TreeNode node)
        {
            bool retval = false;

            if ((MouseButtons & MouseButtons.Left) != MouseButtons.Left || !AllowSelectionCheck || draggingStarted || dragOverInProcess)
            {
                return retval;
            }
            if (node == null || (!node.Enabled && !DesignOnly))
            {
                return retval;
            }

            if (CheckBoxes && node != null && _selectedNode == node)
            {
                // ThreeState cycles Unchecked → Indeterminate → Checked → Unchecked. Other modes
                // flip Checked.
                if (CheckMode == CheckMode.ThreeState)
                {
                    switch (node.CheckState)
                    {
                        case System.Windows.Forms.CheckState.Unchecked:
                            node.CheckState = System.Windows.Forms.CheckState.Indeterminate;
                            break;
                        case System.Windows.Forms.CheckState.Checked:
                            node.CheckState = System.Windows.Forms.CheckState.Unchecked;
                            break;
                        case System.Windows.Forms.CheckState.Indeterminate:
                            node.CheckState = System.Windows.Forms.CheckState.Checked;
                            break;
                    }
                }
                else
                {
                    node.Checked = !node.Checked;
                }
            }
            return true;
        }

        #endregion

        #region ProcessNodeCheckBoxClick

        /// <summary>
        /// Toggles the check state when the left button hits the node's visible checkbox. The mouse
        /// point is shifted by scrollPos into content coordinates before the test. node is read
        /// without a null check, so callers pass a non-null node. The cycle is the same as in
        /// ProcessNodeCheck.
        /// </summary>
        private bool ProcessNodeCheckBoxClick(Point mousePos, TreeNode node)
        {
            bool retval = false;

            if ((MouseButtons & MouseButtons.Left) != MouseButtons.Left || draggingStarted || dragOverInProcess || editInProcess)
            {
                return retval;
            }
            if (!node.CheckBoxVisible || !node.CheckBoxRect.Contains(mousePos.X + scrollPos.X, mousePos.Y + scrollPos.Y))
            {
                return retval;
            }
            if (CheckMode == CheckMode.ThreeState)
            {
                switch (node.CheckState)
                {
                    case System.Windows.Forms.CheckState.Unchecked:
                        node.CheckState = System.Windows.Forms.CheckState.Indeterminate;
                        break;
                    case System.Windows.Forms.CheckState.Checked:
                        node.CheckState = System.Windows.Forms.CheckState.Unchecked;
                        break;
                    case System.Windows.Forms.CheckState.Indeterminate:
                        node.CheckState = System.Windows.Forms.CheckState.Checked;
                        break;
                }
            }
            else
            {
                node.Checked = !node.Checked;
            }
            return true;
        }

        #endregion

        #region ProcessNodeExpandBoxClick

        /// <summary>
        /// Selects the node, then toggles its expansion when the left button hits its expand box.
        /// Both the tree-wide and the per-node plus/minus flags must be set.
        /// </summary>
        private bool ProcessNodeExpandBoxClick(Point mousePos, TreeNode node)
        {
            bool retval = false;

            if ((MouseButtons & MouseButtons.Left) != MouseButtons.Left || draggingStarted || dragOverInProcess || editInProcess)
            {
                return retval;
            }
            if (!_showPlusMinus || !node.ShowPlusMinus || !node.ExpandButtonRect.Contains(mousePos.X + scrollPos.X, mousePos.Y))
            {
                return retval;
            }

            // Clearing mouseupSelection makes ProcessNodeSelection run its left-button check now
            // rather than finishing a selection deferred from an earlier click. Selecting before
            // the toggle makes the clicked node current when it expands or collapses.
            mouseupSelection = false;
            ProcessNodeSelection(node, true);
            if (node.IsExpanded)
            {
                node.Collapse();
            }
            else
            {
                node.Expand();
            }
            return true;
        }
        #endregion

        #region ProcessNodeRightClick

        /// <summary>
        /// Selects the right-clicked node, focuses it, raises AfterSelect and shows the node's
        /// context menu at the mouse point. Returns true only when a menu was shown.
        /// </summary>
        private bool ProcessNodeRightClick(System.Drawing.Point mousePos, TreeNode node)
        {
            bool retval = false;

            if ((MouseButtons & MouseButtons.Right) != MouseButtons.Right || draggingStarted || dragOverInProcess || editInProcess)
            {
                return retval;
            }

            if (node == null || !node.Enabled || !node.CanSelect)
            {
                return retval;
            }

            // Clicking a node outside the current selection replaces that selection (unless
            // PreserveSelection is set), the same way as in ProcessCmdKey. Clicking a node already
            // in the selection keeps the group and only makes it the primary node.
            if (!_selectedNodes.Contains(node))
            {
                if (_selectedNode != prevEditItem)
                {
                    prevEditItem = _selectedNode;
                }
                if (_selectedNode != prevSelItem)
                {
                    prevSelItem = _selectedNode;
                }
                if (!PreserveSelection)
                {
                    if (prevSelItem != null)
                    {
                        prevSelItem.Selected = false;
                    }
                    _selectedNodes.Clear();
                }
                // Start of common code
                _selectedNode = node;
                if (_selectedNode != null)
                {
                    _selectedNode.Selected = true;
                }
                UpdateNodeProperties("Selected", false);
                lastSelectedItem = _selectedNode;
                // End of common code
            }
            else
                _selectedNode = node;

            // The focus is set after the selection, so focus handlers see the updated selection.
            FocusedNode = node;

            if (_selectedNode != null)
            {
                OnAfterSelect(new ObjectEventArgs(_selectedNode));
            }

            if (node.ContextMenu != null)
            {
                node.ContextMenu.Show(this, mousePos);
                retval = true;
            }
            return retval;
        }
        #endregion

        #region ProcessNodeSelection

        /// <summary>
        /// Applies a click to the selection. mouseupSelection carries a deferred click from
        /// mouse-down to mouse-up. While it is set, the button and drag checks are skipped and the
        /// flag is cleared, so the second call completes the selection. performTest allows the
        /// deferral to start.
        /// </summary>
        private bool ProcessNodeSelection(TreeNode node, bool performTest)
        {
            bool retval = false;
            if (!mouseupSelection)
            {
                if ((MouseButtons & MouseButtons.Left) != MouseButtons.Left || draggingStarted || dragOverInProcess)
                {
                    return retval;
                }
            }
            else
            {
                mouseupSelection = false;
            }

            if (node == null || (!node.Enabled && !DesignOnly))
            {
                return retval;
            }

            if (!node.CanSelect)
            {
                return retval;
            }
            // In MultiExtended, pressing an already selected node only focuses it. The selection
            // change waits for the release, so a group drag can start without the group being
            // reduced to that node.
            if (performTest && SelectionMode == SelectionMode.MultiExtended)
            {
                // Upon select, we should not deselect it
                if (node.Selected)
                {
                    // Supress the deselect action until the mouse is released
                    // We don't want to deselect the selected node while user
                    // is multi dragging
                    mouseupSelection = true;
                }
            }
            if (mouseupSelection)
            {
                FocusedNode = node;
            }
            else
            {
                switch (SelectionMode)
                {
                    case SelectionMode.One:
                        lastSelectedItem = null;
                        FocusedNode = node;
                        break;
                    case SelectionMode.MultiExtended:
                        // Shift keeps the existing range anchor, or seeds it from the last
                        // selected node or from this node. Without Shift the clicked node becomes
                        // the anchor. In either case the SelectedNode setter then applies the
                        // click.
                        if (ModifierKeys == Keys.Shift)
                        {
                            if (lastSelectedItem == null)
                            {
                                if (_selectedNodes.Count > 0)
                                {
                                    lastSelectedItem = _selectedNodes[_selectedNodes.Count - 1];
                                }
                                else
                                {
                                    lastSelectedItem = node;
                                }
                            }
                        }
                        else
                            lastSelectedItem = node;
                        FocusedNode = node;
                        SelectedNode = node;
                        break;
                    default:
                        lastSelectedItem = null;
                        FocusedNode = node;
                        SelectedNode = node;
                        break;
                }
            }
            return true;
        }

        #endregion

        #region ProcessObjectSelection

        /// <summary>
        /// On a left click over a content object of a selectable node, two cancelable event pairs
        /// are raised. ContentObjectClicking/Clicked get the ContentObject.
        /// ItemObjectClicking/Clicked get the object built from it. Each Clicked event is raised
        /// only when its own Clicking event was not cancelled.
        /// </summary>
        private bool ProcessObjectSelection(Point mousePos, TreeNode node)
        {
            bool retval = false;
            if ((MouseButtons & MouseButtons.Left) == MouseButtons.Left && !draggingStarted && !dragOverInProcess)
            {
                if (node == null || (!node.Enabled && !DesignOnly))
                {
                    return retval;
                }
                if (!node.CanSelect)
                {
                    return retval;
                }

                ContentObject cObject = GetContentObject(node, mousePos);
                if (cObject == null)
                {
                    return retval;
                }

                // The click counts as handled once a content object is hit, even if the handlers
                // cancel both events.
                retval = true;
                // The content object itself goes to ContentObjectClicking/Clicked.
                ObjectCancelClickEventArgs coccea = new ObjectCancelClickEventArgs(cObject, MouseButtons, mousePos);
                OnContentObjectClicking(coccea);
                if (!coccea.Cancel)
                {
                    OnContentObjectClicked(new ObjectClickEventArgs(cObject, MouseButtons, mousePos));
                }
                LinkLabel ll = null;
                object control = null;

                // Content is cast to the type named by Type: a string for HyperLink and Text, an
                // Image for Image. Any other type leaves control null, and the item events are
                // skipped.
                switch (cObject.Type)
                {
                    case ContentObjectType.HyperLink:
                        // The LinkLabel carries one link that spans its whole text, with the
                        // object's Hyperlink as the link data.
                        ll = new LinkLabel();
                        ll.Text = (string)cObject.Content;
                        ll.Links.Add(0, ll.Text.Length, cObject.Hyperlink);
                        control = ll;
                        break;
                    case ContentObjectType.Image:
                        control = (Image)cObject.Content;
                        break;
                    case ContentObjectType.Text:
                        control = (string)cObject.Content;
                        break;
                }

                if (control != null)
                {
                    ObjectCancelClickEventArgs ioccea = new ObjectCancelClickEventArgs(control, MouseButtons, mousePos);
                    OnItemObjectClicking(ioccea);
                    if (!ioccea.Cancel)
                    {
                        OnItemObjectClicked(new ObjectClickEventArgs(control, MouseButtons, mousePos));
                    }
                }
            }
            return retval;
        }
        #endregion

        #region ProcessScroll

        /// <summary>
        /// Only marks that a scroll is under way. Other code reads scrollInProcess.
        /// </summary>
        private void ProcessScroll()
        {
            scrollInProcess = true;
        }
        #endregion

        #endregion

        #region Interface

        #region RefreshFocus

        /// <summary>
        /// The focus is set to the node that CompareParentNode returns for the current focus and
        /// the given node.
        /// </summary>
        internal void RefreshFocus(TreeNode node)
        {
            FocusedNode = CompareParentNode(_focusedNode, node);
        }
        #endregion

        #region RemoveControl

        /// <summary>
        /// Only at design time, and only for a control that is a child of this tree, the control is
        /// moved to the given rectangle and added to the form's controls. Adding a control to
        /// another collection takes it out of this tree's.
        /// </summary>
        internal void RemoveControl(Control ctrl, Rectangle rect)
        {
            if (this.DesignMode && ctrl != null && Controls.Contains(ctrl))
            {
                ctrl.Bounds = rect;
                FindForm().Controls.Add(ctrl);
            }
        }
        #endregion

        #endregion
    }
}
