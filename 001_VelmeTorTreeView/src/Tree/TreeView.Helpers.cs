/*
 * Holds the tree view's helpers for painting connector lines, hit-testing, keyboard-style
 * navigation, label editing, scrolling and search. Most helpers work on three collections:
 * `_nodes` holds the root nodes, `_flatNodes` holds every node, and `_currentList` holds the rows
 * that are currently listed. Row positions come from node `Bounds`, and `scrollPos` turns them
 * into panel coordinates. Label editing runs from `labelTimer` through `BeginEdit` to `EndEdit`,
 * which routes the edited text either to the node's `Text` or into one content object of its
 * `Content`. The scroll-bar and timer handlers change the layout state and then redraw through
 * `UpdateCurrentLayout` or `UpdateLayout`.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

using VelmeTor.TreeView.Collections;
using VelmeTor.TreeView.Containers;
using VelmeTor.TreeView.Design;
using VelmeTor.TreeView.Drawing;
using VelmeTor.TreeView.Style;
using VelmeTor.TreeView.Tree.Collections;
using VelmeTor.TreeView.Tree.Style;
using TreeNodeCollection = VelmeTor.TreeView.Tree.Collections.TreeNodeCollection;

namespace VelmeTor.TreeView.Tree
{
    public partial class TreeView : ListBase
    {
        #region Helper methods and procedures

        /// <summary>
        /// Draws the connector lines for one row. There is a horizontal stub from the expand box
        /// toward the content, an upper and a lower half of the vertical line through the box, and,
        /// in tree mode, one vertical pass-through line for each ancestor that still has later
        /// visible siblings. Drawing is clipped to the panel, and smoothing is set to default for
        /// the duration of the call; the previous smoothing mode is put back at the end.
        /// </summary>
        private void DrawTreeLines(Graphics g, TreeNode node, Pen linePen)
        {
            if (currentListFormatStyle.LineStyle != LineStyle.None)
            {
                g.SetClip(panelClientRect);
                SmoothingMode sm = g.SmoothingMode;
                g.SmoothingMode = SmoothingMode.Default;

                // Both rectangles are stored in unscrolled coordinates. They are shifted by the
                // scroll offset here so that the lines match the painted row.
                RectangleF expBox = node.ExpandButtonRect;
                expBox.X -= scrollPos.X;
                RectangleF itemBounds = node.Bounds;
                itemBounds.X -= scrollPos.X;
                itemBounds.Y -= scrollPos.Y;

                // When the node shows a plus/minus box, the lines start 2 px outside the box
                // edges. Otherwise they meet at the box centre, so a leaf gets an unbroken corner.
                if (_showPlusMinus && node.ShowPlusMinus && IsNodeWithChildren(node))
                {
                    // In right-to-left layout the stub runs leftward from the box, because the
                    // content sits on the left side.
                    if (RightToLeft == RightToLeft.Yes)
                    {
                        g.DrawLine(linePen, expBox.X - 2f, expBox.Y + expBox.Height / 2f, expBox.X - (currentItemFormatStyle.ContentSpacing - 2), expBox.Y + expBox.Height / 2f);
                    }
                    else
                    {
                        g.DrawLine(linePen, expBox.X + expBox.Width + 2f, expBox.Y + expBox.Height / 2f, expBox.X + expBox.Width + currentItemFormatStyle.ContentSpacing - 2f, expBox.Y + expBox.Height / 2f);
                    }

                    // Taken together, this condition skips the upper line only for a root node
                    // that has no earlier filtered, visible root sibling. That is the topmost
                    // root, which has nothing above it to connect to.
                    if (node.Parent != null || (node.Parent == null && !IsFirstVisibleNode(node)))
                    {
                        // The line ends half the node spacing above the row, so it meets the lower
                        // line drawn for the row above in the middle of the gap.
                        g.DrawLine(linePen, expBox.X + expBox.Width / 2f, expBox.Y - 2f, expBox.X + expBox.Width / 2f, itemBounds.Y - _nodeSpacing / 2 - 0.5f);
                    }

                    // The lower line continues to the next row when a later visible sibling
                    // exists. In flat-list mode it also continues when a later visible root exists
                    // after this node's topmost ancestor.
                    if ((_showFlatList && !IsLastVisibleRootNode(node)) || !IsLastVisibleNode(node))
                    {
                        g.DrawLine(linePen, expBox.X + expBox.Width / 2f, expBox.Y + expBox.Height + 2f, expBox.X + expBox.Width / 2f, itemBounds.Y + itemBounds.Height + _nodeSpacing / 2 + 0.5f);
                    }
                }
                else
                {
                    if (RightToLeft == RightToLeft.Yes)
                    {
                        g.DrawLine(linePen, expBox.X + expBox.Width / 2f - 1f, expBox.Y + expBox.Height / 2f, expBox.X - (currentItemFormatStyle.ContentSpacing - 2), expBox.Y + expBox.Height / 2f);
                    }
                    else
                    {
                        g.DrawLine(linePen, expBox.X + expBox.Width / 2f + 1f, expBox.Y + expBox.Height / 2f, expBox.X + expBox.Width + currentItemFormatStyle.ContentSpacing - 2f, expBox.Y + expBox.Height / 2f);
                    }

                    if (node.Parent != null || (node.Parent == null && !IsFirstVisibleNode(node)))
                    {
                        g.DrawLine(linePen, expBox.X + expBox.Width / 2f, expBox.Y + expBox.Height / 2f, expBox.X + expBox.Width / 2f, itemBounds.Y - _nodeSpacing / 2 - 1f);
                    }

                    if ((_showFlatList && !IsLastVisibleRootNode(node)) || !IsLastVisibleNode(node))
                    {
                        g.DrawLine(linePen, expBox.X + expBox.Width / 2f, expBox.Y + expBox.Height / 2f + 1f, expBox.X + expBox.Width / 2f, itemBounds.Y + itemBounds.Height + _nodeSpacing / 2 + 1f);
                    }
                }

                // Flat-list mode has no indentation, so ancestor columns are drawn only in tree
                // mode.
                if (!_showFlatList)
                {
                    for (var parent = node.Parent; parent != null; parent = parent.Parent)
                    {
                        // An ancestor with an empty `ExpBoxPoint` has no recorded box position, so
                        // no column is drawn for it. An ancestor that is the last of its siblings
                        // ends its branch, so it gets no column either.
                        if (!parent.ExpBoxPoint.IsEmpty && !IsLastVisibleNode(parent))
                        {
                            g.DrawLine(linePen, parent.ExpBoxPoint.X - scrollPos.X, itemBounds.Y - _nodeSpacing / 2, parent.ExpBoxPoint.X - scrollPos.X, itemBounds.Y + itemBounds.Height + _nodeSpacing / 2 - 0.5f);
                        }
                    }
                }

                g.SmoothingMode = sm;
            }
        }

        /// <summary>
        /// Resets the drag state, so that hover and label-edit timers stop treating the control as
        /// dragging.
        /// </summary>
        internal void EndDragDropNode()
        {
            dragRect = Rectangle.Empty;
            draggingStarted = false;
            dragObject = null;
        }

        /// <summary>
        /// Finishes a label edit. It stops the pending label timer, hides the editor and raises
        /// `AfterLabelEdit` with the editor text. Escape or Cancel discards the change, and in that
        /// case `editItem` and `editItemObject` are left as they are. Otherwise, unless a handler
        /// cancels, the new text goes either into the node's content object or into its `Text`.
        /// </summary>
        internal void EndEdit(TreeNode node)
        {
            // The timer is stopped before the `editInProcess` check, so a call with no edit
            // running still cancels an edit that is about to start.
            if (labelTimer.Enabled)
            {
                labelTimer.Enabled = false;
                labelTimer.Stop();
                labelTimerValue = 0;
            }

            if (!editInProcess)
            {
                return;
            }

            editInProcess = false;

            itemLabelControl.Hide();

            var e = new ObjectEditEventArgs(node, itemLabelControl.Content.Text);
            OnAfterLabelEdit(e);

            if (itemLabelControl.PressedKey != Keys.Escape && itemLabelControl.PressedKey != Keys.Cancel)
            {
                if (!e.Cancel && node != null)
                {
                    // `GetObjectLabel` decides what was being edited. A non-empty result means the
                    // plain text was edited. An empty result together with non-empty `Content`
                    // means a content object was edited.
                    var itemText = GetObjectLabel(node.Text, node.Content);
                    if (!String.IsNullOrEmpty(node.Content) && String.IsNullOrEmpty(itemText))
                    {
                        EndEditContent(node);
                    }
                    else if (!String.IsNullOrEmpty(itemText))
                    {
                        EndEditText(node, itemText);
                    }
                    UpdateCurrentView();
                    itemLabelControl.RelatedObject = null;
                }
                editItem = null;
                editItemObject = null;
            }
        }

        /// <summary>
        /// Writes an edited content object back by replacing its old string with the new text in
        /// `node.Content`. `String.Replace` changes every occurrence, not only the one that was
        /// edited. Pressing Return writes even when the text is unchanged.
        /// </summary>
        private void EndEditContent(TreeNode node)
        {
            if ((editItemObject != null) && ((editItemObject.Content as string != itemLabelControl.Content.Text) || (itemLabelControl.PressedKey == Keys.Return)))
            {
                node.Content = node.Content.Replace((string)editItemObject.Content, itemLabelControl.Content.Text);
            }
            itemLabelControl.RelatedObject = null;
        }

        /// <summary>
        /// Writes the editor text to `node.Text` when it differs from the current label. Pressing
        /// Return also writes it when the text is unchanged.
        /// </summary>
        private void EndEditText(TreeNode node, string itemText)
        {
            if ((itemText != itemLabelControl.Content.Text) || (itemLabelControl.PressedKey == Keys.Return))
            {
                node.Text = itemLabelControl.Content.Text;
                itemText = node.Text;
            }
            itemLabelControl.RelatedObject = null;
        }

        /// <summary>
        /// Label edits end only at run time and only when `LabelEdit` is on. The node is taken from
        /// the editor's `RelatedObject`.
        /// </summary>
        private void EndNodeEdit()
        {
           if (!DesignMode && LabelEdit)
            {
                EndEdit((TreeNode)itemLabelControl.RelatedObject);
            }
        }

        /// <summary>
        /// Defaults to placing an off-screen node at the top of the view.
        /// </summary>
        public void EnsureVisible(TreeNode node)
        {
            EnsureVisible(node, VerticalAlignment.Top);
        }

        /// <summary>
        /// Expands every collapsed ancestor, so that the node becomes part of the listed rows. It
        /// then scrolls only when the vertical bar is visible and the node's row is empty or not
        /// fully inside the panel. The scroll value is measured in rows: the node's index in
        /// `_currentList`.
        /// </summary>
        public void EnsureVisible(TreeNode node, VerticalAlignment position)
        {
            if (node != null)
            {
                // The ancestors are expanded between `SuspendUpdate` and `ResumeUpdate`, so
                // several expansions lead to one relayout instead of one per ancestor.
                SuspendUpdate();
                for (var parent = node.Parent; parent != null; parent = parent.Parent)
                {
                    if (!parent.IsExpanded)
                    {
                        parent.Expand();
                    }
                }
                ResumeUpdate();

                if (vScroll != null && vScroll.Visible)
                {
                    var cHeight = new Rectangle(panelClientRect.X, node.Bounds.Y - scrollPos.Y, panelClientRect.Width, node.Bounds.Height);
                    if ((node.Bounds.IsEmpty) || (!panelClientRect.Contains(cHeight)))
                    {
                        int index = _currentList.IndexOf(node);
                        switch (position)
                        {
                            case VerticalAlignment.Center:
                                // Centres the row. For example, index 40 with 10 rows per page
                                // gives value 35.
                                vScroll.Value = index - currentItemCount / 2;
                                break;

                            case VerticalAlignment.Bottom:
                                // Puts the node at the last row of the page; e.g. index 40 with 10
                                // items per page gives value 31. Values below zero are raised to
                                // zero.
                                vScroll.Value = Math.Max(0, index - currentItemCount + 1);
                                break;

                            default:
                                vScroll.Value = index;
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Predicts whether the vertical scroll bar is needed. It lays out rows one by one from the
        /// top of the panel until the running Y position passes the bottom. `initialItemCount`
        /// counts the rows placed before that point. For example, a panel 100 px high with rows 20
        /// px high and 2 px spacing advances Y by 22 each time. The fifth row pushes Y to 110, so
        /// the count is 4 and the bar is marked visible.
        /// </summary>
        private void EstimateVerticalScrollBarVisibility()
        {
            if (visibleItemCount > 0)
            {
                initialItemCount = 0;
                isVScrollVisible = false;

                Size size = Size.Empty;
                Point location = panelClientRect.Location;
                var bottom = panelClientRect.Y + panelClientRect.Height;
                for (var i = 0; i < _currentList.Count; i++)
                {
                    size = UpdateNodeLayout(_currentList[i], location);
                    location.Y += size.Height + _nodeSpacing;
                    if (location.Y > bottom)
                    {
                        isVScrollVisible = true;
                        break;
                    }
                    initialItemCount++;
                }
            }
        }

        /// <summary>
        /// Expands every node in the tree, with updates suspended. `Expand(false)` is used for each
        /// node, and the listed rows are rebuilt once at the end.
        /// </summary>
        public void ExpandAll()
        {
            SuspendUpdate();
            foreach (TreeNode node in _flatNodes)
            {
                node.Expand(false);
            }
            UpdateCurrentList();
            ResumeUpdate();
        }

        /// <summary>
        /// Searches all nodes from the first one, with a case-insensitive prefix match on `Text`.
        /// </summary>
        public TreeNode FindNode(string text)
        {
            return FindNode(0, text, 0, true);
        }

        /// <summary>
        /// Returns the first node in `_flatNodes` order whose key, full path or tag string equals
        /// `value` exactly; the comparison is case-sensitive. An unlisted `criteria` value matches
        /// nothing, so the result is null.
        /// </summary>
        public TreeNode FindNode(string value, ListSearchCriteria criteria)
        {
            foreach (TreeNode node in _flatNodes)
            {
                switch (criteria)
                {
                    case ListSearchCriteria.byKey:
                        if (node.Key == value) return node;
                        break;
                    case ListSearchCriteria.byPath:
                        if (node.FullPath == value) return node;
                        break;
                    case ListSearchCriteria.byTagString:
                        if (node.TagString == value) return node;
                        break;
                }
            }
            return null;
        }

        public TreeNode FindNode(string text, int startIndex)
        {
            return FindNode(0, text, startIndex, true);
        }

        public TreeNode FindNode(string text, int startIndex, bool isPrefixSearch)
        {
            return FindNode(0, text, startIndex, isPrefixSearch);
        }

        /// <summary>
        /// Compares text case-insensitively, starting at `startIndex` in `_flatNodes`. In prefix
        /// mode only the first `text.Length` characters of each node's text are compared, so "ab"
        /// matches "Abc". When the search text is longer than the node text, the whole node text is
        /// compared instead, and the search cannot match.
        /// </summary>
        private TreeNode FindNode(int searchType, string text, int startIndex, bool isPrefixSearch)
        {
            string itemText = "";
            for (int i = startIndex; i < _flatNodes.Count; i++)
            {
                itemText = _flatNodes[i].Text;
                if (isPrefixSearch && !(text.Length > _flatNodes[i].Text.Length))
                {
                    itemText = _flatNodes[i].Text.Substring(0, text.Length);
                }
                if (String.Equals(itemText.ToLower(), text.ToLower()))
                {
                    return _flatNodes[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Turns the mouse position over a row into a sibling index for dropping. The top 5 px give
        /// the node's own index (insert before it), the bottom 5 px give index + 1 (insert after
        /// it), and anything else gives -1. For example, a row at Y 100 with height 20 maps mouse Y
        /// 104 to `Index`, 116 to `Index + 1` and 110 to -1.
        /// </summary>
        public override int GetDropPos(ListBaseItem item, Point mousePos)
        {
            if ((DragDropReorder) && (item != null) && (item is TreeNode))
            {
                TreeNode node = (TreeNode)item;
                Rectangle itemBounds = item.Bounds;
                itemBounds.X -= scrollPos.X;
                itemBounds.Y -= scrollPos.Y;

                if (mousePos.Y > (itemBounds.Y + itemBounds.Height) - 5)
                {
                    return node.Index + 1;
                }
                else if (mousePos.Y < itemBounds.Y + 5)
                {
                    return node.Index;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the size reserved for expand boxes. The size is non-empty only when plus/minus
        /// boxes are shown, or lines are shown outside the Vista style, and at least one root node
        /// has children. Deeper levels are not examined.
        /// </summary>
        private Size GetExpandBoxSize()
        {
            if ((_showPlusMinus) || ((_showLines) && (VisualStyle != VisualStyle.Vista)))
            {
                var childAvailable = false;
                for (var i = 0; i < _nodes.Count; i++)
                {
                    if (_nodes[i].Nodes.Count > 0)
                    {
                        childAvailable = true;
                        break;
                    }
                }

                if (childAvailable)
                {
                    UpdateCurrentExpandBoxStyle();
                    return currentExpandBoxStyle.ImageSize;
                }
            }
            return Size.Empty;
        }

        /// <summary>
        /// Scans the listed rows from the top for the first visible node. When `onlyEnabled` is
        /// set, the node must also be enabled. Returns null when none qualifies.
        /// </summary>
        private TreeNode GetFirstVisibleNode(bool onlyEnabled)
        {
            for (var i = 0; i < _currentList.Count; i++)
            {
                if (_currentList[i].Visible)
                {
                    if (!onlyEnabled)
                    {
                        return _currentList[i];
                    }
                    else
                    {
                        if (_currentList[i].Enabled)
                        {
                            return _currentList[i];
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Reports no hover node while a drag is under way, so hover styling and hover selection
        /// are suppressed during dragging.
        /// </summary>
        public TreeNode GetHoverNode()
        {
            if ((!draggingStarted) && (!dragOverInProcess))
            {
                return _hoverNode;
            }
            return null;
        }

        /// <summary>
        /// Indentation grows by one step per ancestor. Each step is `_indent` plus the expand box
        /// width plus the content spacing. For example, depth 2 with an indent of 10, a box of 9
        /// and spacing of 4 gives 46. Flat-list mode always returns 0.
        /// </summary>
        private int GetIndent(TreeNode item)
        {
            int result = 0;
            if (!_showFlatList)
            {
                for (var parent = item.Parent; parent != null; parent = parent.Parent)
                {
                    result += _indent + eBtnSize.Width + currentItemFormatStyle.ContentSpacing;
                }
            }
            return result;
        }

        /// <summary>
        /// Follows the last visible child of each expanded node down the tree and returns the
        /// deepest such node, which is the node drawn last inside this subtree. A collapsed node is
        /// returned as it is. If an expanded node has no visible child, the result is null.
        /// </summary>
        private TreeNode GetLastChildNode(TreeNode node)
        {
            if (node == null)
            {
                return null;
            }
            else
            {
                if (!node.IsExpanded)
                {
                    return node;
                }
                else
                {
                    var lastChild = (TreeNode) null;
                    for (var i = node.Nodes.Count - 1; i >= 0; i--)
                    {
                        if(!node.Nodes[i].Visible) continue;
                        lastChild = node.Nodes[i];
                        break;
                    }
                    return GetLastChildNode(lastChild);
                }
            }
        }

        /// <summary>
        /// Mirrors `GetFirstVisibleNode`, scanning the listed rows from the bottom.
        /// </summary>
        private TreeNode GetLastVisibleNode(bool onlyEnabled)
        {
            for (var i = _currentList.Count - 1; i >= 0; i--)
            {
                if (_currentList[i].Visible)
                {
                    if (!onlyEnabled)
                    {
                        return _currentList[i];
                    }
                    else
                    {
                        if (_currentList[i].Enabled)
                        {
                            return _currentList[i];
                        }
                    }
                }
            }
            return null;
        }

        private TreeNode GetNextNode(TreeNode node)
        {
            return GetNextNode(node, 1, false);
        }

        /// <summary>
        /// Moves `step` rows down in `_currentList`. With `onlyEnabled`, it keeps scanning forward
        /// from the target row for an enabled node and returns null if none remains. When the
        /// target falls past the end, it returns the last visible node, unless that is the starting
        /// node itself; in that case it returns null.
        /// </summary>
        private TreeNode GetNextNode(TreeNode node, int step, bool onlyEnabled)
        {
            if (node != null)
            {
                int index = _currentList.IndexOf(node) + step;
                if ((index >= 0) && (index < _currentList.Count))
                {
                    if (!onlyEnabled)
                    {
                        return _currentList[index];
                    }
                    else
                    {
                        for (int i = index; i < _currentList.Count; i++)
                        {
                            if (_currentList[i].Enabled)
                            {
                                return _currentList[i];
                            }
                        }
                    }
                }
                else
                {
                    var last = GetLastVisibleNode(onlyEnabled);
                    if (last != node)
                    {
                        return last;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the next sibling, in the parent's collection or among the roots, that passes the
        /// filter and is visible. Hidden siblings still count at design time.
        /// </summary>
        private TreeNode GetNextNodeFromLevel(TreeNode node)
        {
            if (node != null)
            {
                TreeNodeCollection col = null;
                if (node.Parent != null)
                {
                    col = node.Parent.Nodes;
                }
                else
                {
                    col = _nodes;
                }

                int index = col.IndexOf(node) + 1;
                if ((index >= 0) && (index < col.Count))
                {
                    for (var i = index; i < col.Count; i++)
                    {
                        if ((CheckFilter(col[i])) && ((col[i].Visible) || (DesignOnly)))
                        {
                            return col[i];
                        }
                    }
                }
            }
            return null;
        }

        public TreeNode GetNodeAt(Point pos)
        {
            return GetNodeAt(pos, "Default", false);
        }

        public TreeNode GetNodeAt(int x, int y)
        {
            return GetNodeAt(x, y, "Default", false);
        }

        /// <summary>
        /// The criteria name "Specific" is replaced by the name of the current `ItemHighlightType`,
        /// and any other name is passed on unchanged.
        /// </summary>
        internal TreeNode GetNodeAt(Point pos, string criteria, bool onlyVisible)
        {
            if (criteria == "Specific")
            {
                return GetNodeAt(pos.X, pos.Y, ItemHighlightType.ToString(), onlyVisible);
            }
            return GetNodeAt(pos.X, pos.Y, criteria, onlyVisible);
        }

        /// <summary>
        /// With `onlyVisible` set, and once `firstDrawItem` exists, the search starts at the first
        /// scrolled row. It stops when the running Y position passes the bottom of the visible
        /// area, so rows that are off screen are never tested. Otherwise every listed row is
        /// searched. `SearchNodes` does the actual hit test for each row.
        /// </summary>
        internal TreeNode GetNodeAt(int x, int y, string criteria, bool onlyVisible)
        {
            TreeNode node = null;
            if (onlyVisible && firstDrawItem != null)
            {
                // The vertical scroll value is a row index. A negative value is treated as the top
                // row.
                int curr = _currentScrollPos.Y;

                if (curr < 0)
                {
                    curr = 0;
                }

                if (curr >= 0 && curr < _currentList.Count)
                {
                    Point pLoc = panelClientRect.Location;
                    // The starting Y position is taken from the end of the previous row, so that
                    // the running position matches the painted layout.
                    var prev = curr - 1;
                    if ((prev >= 0) && (prev < _currentList.Count))
                    {
                        pLoc.Y = _currentList[prev].Bounds.Y + _currentList[prev].Bounds.Height + _nodeSpacing;
                    }

                    var bottom = scrollPos.Y + panelClientRect.Y + panelClientRect.Height;
                    for (var i = curr; i < _currentList.Count; i++)
                    {
                        if (pLoc.Y > bottom)
                        {
                            break;
                        }

                        if (!_currentList[i].Bounds.IsEmpty)
                        {
                            UpdateCurrentItemFormatStyle(_currentList[i]);
                            // The running Y position advances by the row height plus its vertical
                            // margins plus the node spacing. The style is refreshed first, so that
                            // each row's own margins are used.
                            pLoc.Y = pLoc.Y + (_currentList[i].Bounds.Height + currentItemFormatStyle.Margin.Top + currentItemFormatStyle.Margin.Bottom + _nodeSpacing);

                            node = SearchNodes(_currentList[i], x, y, criteria, onlyVisible);
                            if (node != null)
                            {
                                return node;

                            }
                        }
                    }
                }
            }
            else
            {
                foreach (TreeNode listNode in _currentList)
                {
                    node = SearchNodes(listNode, x, y, criteria, onlyVisible);
                    if (node != null)
                    {
                        return node;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the number of root nodes, or the number of all nodes when `subNodes` is true.
        /// </summary>
        public int GetNodeCount(bool subNodes)
        {
            int result = _nodes.Count;
            if (subNodes)
            {
                result = _flatNodes.Count;
            }
            return result;
        }

        private TreeNode GetPrevNode(TreeNode node)
        {
            return GetPrevNode(node, 1, false);
        }

        /// <summary>
        /// Moves `step` rows up. With `onlyEnabled`, it scans upward from the target for an enabled
        /// node and returns null if none is found. When the target falls before the first row, it
        /// returns the first visible (or first enabled) node.
        /// </summary>
        private TreeNode GetPrevNode(TreeNode node, int step, bool onlyEnabled)
        {
            if (node != null)
            {
                int index = _currentList.IndexOf(node) - step;
                if ((index >= 0) && (index < _currentList.Count))
                {
                    if (!onlyEnabled)
                    {
                        return _currentList[index];
                    }
                    else
                    {
                        for (int i = index; i >= 0; i--)
                        {
                            if (_currentList[i].Enabled)
                            {
                                return _currentList[i];
                            }
                        }
                    }
                }
                else
                {
                    return GetFirstVisibleNode(onlyEnabled);
                }
            }
            return null;
        }

        /// <summary>
        /// Mirrors `GetNextNodeFromLevel`, searching backward through the siblings.
        /// </summary>
        private TreeNode GetPrevNodeFromLevel(TreeNode node)
        {
            if (node != null)
            {
                TreeNodeCollection col = null;
                if (node.Parent != null)
                {
                    col = node.Parent.Nodes;
                }
                else
                {
                    col = _nodes;
                }

                int index = col.IndexOf(node) - 1;
                if ((index >= 0) && (index < col.Count))
                {
                    for (int i = index; i >= 0; i--)
                    {
                        if ((CheckFilter(col[i])) && ((col[i].Visible) || (DesignOnly)))
                        {
                            return col[i];
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Picks the text content object of `node` that is to be edited. When `key` is given, the
        /// match is the object whose key equals it, ignoring case. Otherwise the match is the
        /// object under the mouse. On success it sets `editItemObject` and leaves that object's
        /// scrolled rectangle in `editObjRect`. On failure it returns an empty string and
        /// `editObjRect` is empty.
        /// </summary>
        private string GetTextFromContent(TreeNode node, string key)
        {
            var result = string.Empty;
            
            // The format style is refreshed for `editItem`, not for `node`. The padding used below
            // comes from that style.
            UpdateCurrentItemFormatStyle(editItem);
            var mousePos = ContentPanel.PointToClient(MousePosition);

            // Centres the content vertically inside the padded row. For example, a row 30 px high
            // with 2 px top and bottom padding and content 16 px high gives an offset of (30 - 4 -
            // 16) / 2 = 5.
            var contentOffset = new Point(0, (int)((node.Bounds.Height - (currentItemFormatStyle.Padding.Top + currentItemFormatStyle.Padding.Bottom) - node.ContentRect.Height) / 2f));
            contentOffset.X -= scrollPos.X;
            contentOffset.Y -= scrollPos.Y;

            editObjRect = RectangleF.Empty;

            foreach (ContentObject cnt in node.ContentObjects)
            {
                if (cnt.Type != ContentObjectType.Text)
                {
                    continue;
                }

                editObjRect = cnt.Bounds;
                editObjRect.X += contentOffset.X;
                editObjRect.Y += contentOffset.Y;
                if (!string.IsNullOrEmpty(key))
                {
                    if (cnt.Key.ToLower() == key.ToLower())
                    {
                        editItemObject = cnt;
                        return (string)cnt.Content;
                    }
                    editObjRect = RectangleF.Empty;
                }
                else
                {
                    if (editObjRect.Contains(mousePos))
                    {
                        editItemObject = cnt;
                        return (string)cnt.Content;
                    }

                    editObjRect = RectangleF.Empty;
                }
            }
            return result;
        }

        /// <summary>
        /// Adds up the height plus node spacing of every child, recursing into expanded children.
        /// The result is the vertical space the subtree takes below the node. For example, two
        /// collapsed children 20 px high with 2 px spacing give 44.
        /// </summary>
        private int GetVerticalShift(TreeNode node)
        {
            var result = 0;
            foreach (TreeNode item in node.Nodes)
            {
                result += item.Bounds.Height + _nodeSpacing;
                if (item.IsExpanded)
                {
                    result += GetVerticalShift(item);
                }
            }
            return result;
        }

        /// <summary>
        /// Counts elapsed milliseconds using the timer interval, and selects the hovered node once
        /// 1000 ms have passed. With a 100 ms interval, ten ticks reach 1000, and the eleventh tick
        /// selects the node and resets the counter.
        /// </summary>
        protected override void hoverTimer_Tick(object sender, EventArgs e)
        {
            if (hoverTimerValue < 1000)
            {
                hoverTimerValue += hoverTimer.Interval;
                return;
            }
            hoverTimer.Enabled = false;
            hoverTimer.Stop();
            hoverTimerValue = 0;

            lastSelectedItem = _hoverNode;
            SelectedNode = _hoverNode;
        }
 
        protected override void hScroll_Scroll(object sender, EventArgs e)
        {
            // Setting `hoverStop` turns off hover highlighting while the user is scrolling.
            hoverStop = true;
            ProcessScroll();
        }

        /// <summary>
        /// Keeps `CurrentScrollPos` as the bar's raw value. The drawing offset `scrollPos.X` is
        /// negated in right-to-left mode, because the content moves the other way there.
        /// </summary>
        protected override void hScroll_ValueChanged(object sender, EventArgs e)
        {
            CurrentScrollPos = new Point(hScroll.Value, CurrentScrollPos.Y);
           
            if (RightToLeft == RightToLeft.Yes)
            {
                scrollPos.X = -CurrentScrollPos.X;
            }
            else
            {
                scrollPos.X = CurrentScrollPos.X;
            }
            
            UpdateCurrentLayout(UpdateAction.UpdateHorizontal);
            ContentPanel.Refresh();
            OnScrollPosChanged(vScroll, EventArgs.Empty);
        }

        /// <summary>
        /// Recalculates the content panel area when the horizontal bar appears or disappears. The
        /// area is the display rectangle inset by 2 px for square corners, or by half the corner
        /// radius otherwise, minus the bar height when the bar is visible. A relayout runs only if
        /// the resulting height changed.
        /// </summary>
        protected override void hScroll_VisibleChanged(object sender, EventArgs e)
        {
            if ((displayRect.Width > 0) && (displayRect.Height > 0))
            {
                int oldListHeight = clientRect.Height;
                clientRect = displayRect;

                if (currentFormatStyle.BorderCornerShape.IsAllSquared)
                {
                    clientRect.Inflate(-2, -2);
                }
                else
                {
                    clientRect.Inflate(-currentFormatStyle.BorderCornerRadius / 2, -currentFormatStyle.BorderCornerRadius / 2);
                }

                Rectangle recListInternal = clientRect;
                if (hScroll.Visible)
                {
                    clientRect.Height -= hScroll.Height;
                }
                else
                {
                    // Without a horizontal bar there is nothing to scroll sideways, so the
                    // horizontal offset goes back to zero.
                    scrollPos.X = 0;
                }

                SetBtnScrollPos();

                if (ContentPanel != null)
                {
                    ContentPanel.Bounds = clientRect;
                }

                // `panelClientRect` is expressed in the panel's own coordinates, so it always
                // starts at the origin.
                panelClientRect = new Rectangle(0, 0, clientRect.Width, clientRect.Height);
                // The vertical bar's height is adjusted only when the list is taller than the
                // panel. Its height is the inner height, less the horizontal bar's height when
                // that bar is visible.
                if (listSize.Height > panelClientRect.Height)
                {
                    if (hScroll.Visible)
                    {
                        vScroll.Size = new Size(vScroll.Width, recListInternal.Height - hScroll.Height);
                    }
                    else
                    {
                        vScroll.Size = new Size(vScroll.Width, recListInternal.Height);
                    }
                }

                if ((_nodes != null) && (panelClientRect.Height != oldListHeight))
                {
                    UpdateLayout(UpdateAction.Update);
                }
            }
            OnScrollBarVisibilityChanged(hScroll, EventArgs.Empty);
        }

        /// <summary>
        /// Creates the style objects and the node collections. Changes to the roots, the checked
        /// nodes and the selected nodes are routed to this control's handlers. `_flatNodes` and
        /// `_currentList` get no handlers, because the control fills them itself.
        /// </summary>
        private void Initialize()
        {
            currentListColorStyle = new TreeViewColorStyle();
            ColorStyle = new TreeViewColorStyle();
            currentListFormatStyle = new TreeViewFormatStyle();
            FormatStyle = new TreeViewFormatStyle();
            ExpandBoxStyle = new ExpandBoxStyle();
            currentExpandBoxStyle = new ExpandBoxStyle();
            currentItemColorStyle = new ListItemColorStyle();
            currentItemFormatStyle = new ListItemFormatStyle();
            DisabledNodeStyle = new ListItemColorStyle();
            FocusedNodeStyle = new ListItemColorStyle();
            HoverNodeStyle = new ListItemColorStyle();
            NodeFormatStyle = new ListItemFormatStyle();
            NormalNodeStyle = new ListItemColorStyle();
            SelectedNodeStyle = new ListItemColorStyle();

            _nodes = new TreeNodeCollection(this);
            _nodes.Adding += OnNodeCollectionAdding;
            _nodes.Added += OnNodeCollectionAdded;
            _nodes.Clearing += OnNodeCollectionClearing;
            _nodes.Cleared += OnNodeCollectionCleared;
            _nodes.IndexChanged += OnNodeCollectionIndexChanged;
            _nodes.Removing += OnNodeCollectionRemoving;
            _nodes.Removed += OnNodeCollectionRemoved;

            _checkedNodes = new TreeNodeCollection(this);
            _checkedNodes.Added += OnCheckedNodeAdded;
            _checkedNodes.Clearing += OnCheckedNodeClearing;
            _checkedNodes.Removing += OnCheckedNodeRemoving;
            _checkedNodes.Removed += OnCheckedNodeRemoved;

            _selectedNodes = new TreeNodeCollection(this);
            _selectedNodes.Adding += OnSelectedNodeAdding;
            _selectedNodes.Added += OnSelectedNodeAdded;
            _selectedNodes.Clearing += OnSelectedNodeClearing;
            _selectedNodes.Removing += OnSelectedNodeRemoving;
            _selectedNodes.Removed += OnSelectedNodeRemoved;

            _flatNodes = new TreeNodeCollection(this);
            _currentList = new TreeNodeCollection(this);
        }

        internal bool IsDesignOnly()
        {
            return DesignOnly;
        }

        /// <summary>
        /// Returns true when no earlier sibling, in the parent's collection or among the roots,
        /// passes the filter and is visible (or the control is in design mode). A null node also
        /// returns true.
        /// </summary>
        private bool IsFirstVisibleNode(TreeNode node)
        {
            if (node != null)
            {
                TreeNodeCollection col = null;
                if (node.Parent != null)
                {
                    col = node.Parent.Nodes;
                }
                else
                {
                    col = _nodes;
                }

                int index = col.IndexOf(node);
                if ((index >= 0) && (index < col.Count))
                {
                    for (var i = 0; i < index; i++)
                    {
                        if ((CheckFilter(col[i])) && ((col[i].Visible) || (DesignOnly)))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// A row counts as hovered only when it is the current hover node and hovering has not been
        /// stopped by scrolling.
        /// </summary>
        protected override bool IsItemHovered(ListBaseItem item)
        {
            return (!hoverStop && item == GetHoverNode());
        }

        /// <summary>
        /// Returns true when no later sibling passes the filter and is visible (or the control is
        /// in design mode). Line drawing uses this to decide whether a branch continues below the
        /// row.
        /// </summary>
        private bool IsLastVisibleNode(TreeNode node)
        {
            if (node != null)
            {
                TreeNodeCollection col = null;
                if (node.Parent != null)
                {
                    col = node.Parent.Nodes;
                }
                else
                {
                    col = _nodes;
                }

                int index = col.IndexOf(node);
                if ((index >= 0) && (index < col.Count))
                {
                    for (var i = col.Count - 1; i > index; i--)
                    {
                        if ((CheckFilter(col[i])) && ((col[i].Visible) || (DesignOnly)))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Finds the node's topmost ancestor and reports whether any later root passes the filter
        /// and is visible. When the node is itself a root, `nParent` stays null, and the method
        /// returns true.
        /// </summary>
        private bool IsLastVisibleRootNode(TreeNode node)
        {
            if (node != null)
            {
                TreeNode nParent = node.Parent;
                for (; node != null; node = node.Parent)
                {
                    if (node.Parent != null)
                    {
                        nParent = node.Parent;
                    }
                }

                if (nParent != null)
                {
                    int index = _nodes.IndexOf(nParent);
                    if ((index >= 0) && (index < _nodes.Count))
                    {
                        for (var i = _nodes.Count - 1; i > index; i--)
                        {
                            if ((CheckFilter(_nodes[i])) && ((_nodes[i].Visible) || (DesignOnly)))
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Decides whether the node gets an expand box. That requires at least one child that
        /// passes the filter and is visible, or any child that passes the filter at design time.
        /// </summary>
        private bool IsNodeWithChildren(TreeNode parentNode)
        {
            foreach (TreeNode node in parentNode.Nodes)
            {
                if ((CheckFilter(node)) && ((node.Visible) || (DesignOnly)))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Losing focus commits the label edit in the same way a key press does.
        /// </summary>
        protected override void itemLabelControl_LostFocus(object sender, EventArgs e)
        {
            if (itemLabelControl.RelatedObject is TreeNode)
            {
                EndEdit((TreeNode)itemLabelControl.RelatedObject);
            }
        }

        /// <summary>
        /// The editor is resized as the user types, so it stays large enough for its text.
        /// </summary>
        protected override void itemLabelControl_TextChanged(object sender, EventArgs e)
        {
            SetLabelSize();
        }

        /// <summary>
        /// Starts a label edit on the selected node after about 400 ms, counted in timer intervals.
        /// Any drag in progress cancels the pending edit and resets the counter. An empty key makes
        /// `GetTextFromContent` pick the text object under the mouse.
        /// </summary>
        protected override void labelTimer_Tick(object sender, EventArgs e)
        {
            if (draggingStarted || dragOverInProcess)
            {
                labelTimer.Enabled = false;
                labelTimer.Stop();
                labelTimerValue = 0;
                return;
            }

            if (labelTimerValue < 400)
            {
                labelTimerValue += labelTimer.Interval;
            }
            else if (!draggingStarted && !dragOverInProcess)
            {
                labelTimer.Enabled = false;
                labelTimer.Stop();
                labelTimerValue = 0;
                BeginEdit(_selectedNode, string.Empty);
            }
        }

        #endregion
    }
}
