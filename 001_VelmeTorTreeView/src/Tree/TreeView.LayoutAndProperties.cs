/*
 * Computes the tree view's layout and exposes its style and behavior properties.
 * UpdateLayout(UpdateAction) is the central pass. It fits the content panel inside the scroll bars
 * and, while allowUpdate is zero, rebuilds the flat node list, measures the shared element sizes,
 * sizes the vertical scroll bar and lays out the current list. UpdateNodeLayout (left to right)
 * and UpdateNodeLayoutRL (right to left) place a single node. Each walks a cursor across the state
 * image, indent, expand box, check box, image and text or markup content, stores the resulting
 * rectangles on the node and returns the node's size. Fields such as clientRect, panelClientRect,
 * stateSize, eBtnSize, cBtnSize, imgSize and currentItemFormatStyle carry state between these
 * methods, while the scroll bar handlers keep CurrentScrollPos and the panel bounds in step.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using VelmeTor.TreeView.Containers;
using VelmeTor.TreeView.Design;
using VelmeTor.TreeView.Style;
using VelmeTor.TreeView.Tree.Collections;
using VelmeTor.TreeView.Tree.Style;
using TreeNodeCollection = VelmeTor.TreeView.Tree.Collections.TreeNodeCollection;

namespace VelmeTor.TreeView.Tree
{
    public partial class TreeView : ListBase
    {
        #region -- Updates -------------------

        /// <summary>
        /// Calls the parameterless base layout, then takes the scroll bars out of clientRect. The
        /// updateFlag bits choose how much work follows. Update rebuilds the flat list and
        /// re-measures every shared element size. UpdateHorizontal or UpdateComplete rebuild the
        /// flat list only when it is empty. Every pass recalculates the scroll bars and the current
        /// layout.
        /// </summary>
        protected override void UpdateLayout(UpdateAction updateFlag)
        {
            base.UpdateLayout();

            // The panel stays hidden while its bounds and the scroll bars change, and is shown
            // again just before Invalidate at the end of the method.
            ContentPanel.Hide();

            //Control panel area
            isHScrollVisible = false;
            // Both flags are cleared here, so the two checks below depend on whether each scroll
            // bar's Visible property is currently set.
            isVScrollVisible = false;

            // In right-to-left mode the vertical bar sits on the left edge, so the area also moves
            // right by the bar's width. For example, X 0 and width 200 with a 17-wide bar become X
            // 17 and width 183.
            if (vScroll.Visible || isVScrollVisible)
            {
                clientRect.Width -= vScroll.Width;
                if (RightToLeft == RightToLeft.Yes)
                {
                    clientRect.X += vScroll.Width;
                }
            }
            // The horizontal bar only takes a strip off the bottom, so the X position never
            // changes here.
            if (hScroll.Visible || isHScrollVisible)
            {
                clientRect.Height -= hScroll.Height;
            }

            if (ContentPanel != null)
            {
                ContentPanel.Bounds = clientRect;
            }

            // The same area in the panel's own coordinates, with its origin at 0,0. The node
            // layouts take their available width from it.
            panelClientRect = new Rectangle(0, 0, clientRect.Width, clientRect.Height);

            // With allowUpdate non-zero, only the panel bounds are refreshed and no node
            // measurement or scroll bar sizing happens.
            if (allowUpdate == 0)
            {
                // The item count and list size start from zero for this pass.
                itemCount = 0;
                listSize = Size.Empty;

                //Update flat list
                if ((updateFlag & UpdateAction.Update) > 0)
                {
                    // The flat list is rebuilt before the sizes below are measured, so the
                    // measurement sees the current set of nodes.
                    UpdateFlatList();

                    //Update absolute sizes
                    stateSize = Size.Empty;
                    if (ShowStateImages)
                    {
                        // stateSize stays empty when state images are off. UpdateNodeLayout tests
                        // IsEmpty and then leaves out the state column entirely.
                        stateSize = GetImageSize("State", _currentList);
                    }
                    // These sizes are shared by every node in the pass. eBtnSize and cBtnSize give
                    // the expand and check box columns, and imgSize is the upper bound each node
                    // image is clipped to.
                    eBtnSize = GetExpandBoxSize();
                    cBtnSize = GetCheckBoxSize();
                    imgSize = GetImageSize("", _currentList);
                }

                // The Update flag has already rebuilt the list. A horizontal or complete update
                // rebuilds it only when it is still empty.
                if ((updateFlag & (UpdateAction.UpdateHorizontal | UpdateAction.UpdateComplete)) > 0 &&
                    _flatNodes.Count == 0)
                {
                    //Update flat list
                    UpdateFlatList();
                }

                //Calculate vertical scroll bar
                visibleItemCount = _currentList.Count;

                // visibleItemCount, taken from the current list just above, feeds
                // UpdateVerticalScrollBar. The estimate runs first because that method shows or
                // hides the bar according to isVScrollVisible.
                EstimateVerticalScrollBarVisibility();
                UpdateVerticalScrollBar();

                // Positions the nodes of the current list for the requested update kind.
                UpdateCurrentLayout(updateFlag);

                // Applies when the bar sits at its maximum but the last node's bottom still lies
                // below the visible bottom, which is the scroll offset plus the panel height. In
                // that case Maximum gains one step. Example: with scrollPos.Y 40 and panel height
                // 300, a last node at Y 320 with height 30 ends at 350, past 340, so Maximum goes
                // up by one.
                if (_currentList.Count > 0 && vScroll != null && vScroll.Visible && vScroll.Value == vScroll.Maximum &&
                    _currentList[_currentList.Count - 1].Bounds.Y + _currentList[_currentList.Count - 1].Bounds.Height >
                    scrollPos.Y + panelClientRect.Y + panelClientRect.Height)
                {
                    vScroll.Maximum++;
                }

                //Calculate horizontal scroll bar
                UpdateHorizontalScrollBar();
            }
            // The panel hidden at the start is shown again, and the whole control is repainted.
            ContentPanel.Show();
            Invalidate();
        }

        /// <summary>
        /// Nodes without children cause no work. Otherwise the current list is rebuilt first, so
        /// the full Update layout that follows measures the changed set of visible nodes.
        /// </summary>
        internal void UpdateLayout(TreeNode triggerNode, bool expand)
        {
            if ((triggerNode != null) && (triggerNode.Nodes.Count > 0))
            {
                UpdateCurrentList();
                UpdateLayout(UpdateAction.Update);
            }
        }

        /// <summary>
        /// Walks a node and its whole subtree recursively, adding each node to or removing it from
        /// _checkedNodes or _selectedNodes according to type. A node is touched only when its own
        /// Checked or Selected flag is set. For any other type string, the recursion still runs and
        /// still clears cached tree views on removal.
        /// </summary>
        private void UpdateNodeCollection(string type, TreeNode node, bool toAdd)
        {
            switch (type)
            {
                case "Checked":
                    if (node.Checked)
                    {
                        if (toAdd)
                        {
                            // A node that registered itself when checked is not listed twice.
                            if (!_checkedNodes.Contains(node))
                                _checkedNodes.Add(node);
                        }
                        else
                        {
                            _checkedNodes.Remove(node);
                        }
                    }
                    break;
                case "Selected":
                    if (node.Selected)
                    {
                        if (toAdd)
                        {
                            _selectedNodes.Add(node);
                        }
                        else
                        {
                            _selectedNodes.Remove(node);
                        }
                    }
                    break;
            }
            // Recursion depth equals the depth of the subtree below the node.
            foreach (TreeNode item in node.Nodes)
            {
                // A removed subtree drops the tree view its nodes cached, so they find it again
                // through their ancestors and no longer report or change this tree.
                if (!toAdd)
                    item._treeView = null;
                UpdateNodeCollection(type, item, toAdd);
            }
        }

        /// <summary>
        /// Lays out one node left to right from pos, moving a cursor iPos rightwards. Each element
        /// present adds its width plus ContentSpacing to both the cursor and itemSize.Width; the
        /// row height is the tallest element plus vertical padding. Example: padding 2, spacing 3,
        /// no state image, indent 16, a 9x9 expand box, no check box, a 16x16 image and 40x13 text
        /// give width 16+12+19+40+4 = 91 and height 16+4 = 20. Returns Size.Empty and leaves the
        /// node untouched when currentItemFormatStyle is null.
        /// </summary>
        private Size UpdateNodeLayout(TreeNode item, Point pos)
        {
            Size itemSize = Size.Empty;

            if (currentItemFormatStyle != null)
            {
                //Update item's format style options
                if (item.StyleFromParent)
                {
                    // A node that takes its style from its parent uses
                    // currentItemParentFormatStyle as it stands. A node whose own style changed
                    // rebuilds the current style from it. Otherwise the current style is reset.
                    currentItemFormatStyle = currentItemParentFormatStyle;
                }
                else if (item.FormatStyle.IsStyleChanged())
                {
                    UpdateCurrentItemFormatStyle(item);
                }
                else
                {
                    currentItemFormatStyle.Reset();
                }

                // The cursor starts inside the left and top padding. The final bounds below still
                // start at pos itself.
                Point iPos = new Point(pos.X + currentItemFormatStyle.Padding.Left,
                                       pos.Y + currentItemFormatStyle.Padding.Top);

                //Calculate state image positions
                if (!stateSize.IsEmpty)
                {
                    // The state image occupies the leftmost column, placed before the indent.
                    item._stateImageRect = new RectangleF(iPos.X, iPos.Y, stateSize.Width, stateSize.Height);
                    iPos.X += stateSize.Width + currentItemFormatStyle.ContentSpacing;
                    itemSize.Width += stateSize.Width + currentItemFormatStyle.ContentSpacing;
                }

                // The height starts from the state image height, which is zero when there is none,
                // and is raised by each taller element after it.
                itemSize.Height = stateSize.Height;

                //Calculate indent positions
                int indent = GetIndent(item);

                // GetIndent's value is pure space between the state image and the expand box,
                // counted in both the cursor and the width.
                iPos.X += indent;
                itemSize.Width += indent;

                //Calculate expand buttons positions
                if (!eBtnSize.IsEmpty && (_showPlusMinus || (_showLines && (VisualStyle != VisualStyle.Vista))))
                {
                    // The box is placed only when it has a measured size and either plus/minus
                    // buttons are on or lines are on outside the Vista visual style. ExpBoxPoint
                    // is its center: a 9x9 box at 20,4 gives 24.5,8.5.
                    item._expandButtonRect = new RectangleF(iPos.X, iPos.Y, eBtnSize.Width, eBtnSize.Height);
                    item.ExpBoxPoint = new PointF((item.ExpandButtonRect.X + (item.ExpandButtonRect.Width/2.0f)),
                                                  (item.ExpandButtonRect.Y + (item.ExpandButtonRect.Height/2.0f)));
                    iPos.X += eBtnSize.Width + currentItemFormatStyle.ContentSpacing;
                    itemSize.Width += eBtnSize.Width + currentItemFormatStyle.ContentSpacing;
                }

                // The expand box height raises the row height even when the box was not placed for
                // this node.
                if (eBtnSize.Height > itemSize.Height) itemSize.Height = eBtnSize.Height;

                //Calculate check boxes position
                if (CheckBoxes && item.CheckBoxVisible)
                {
                    // The check box is placed only when the control shows check boxes and this
                    // node's own check box is visible.
                    item._checkBoxRect = new RectangleF(iPos.X, iPos.Y, cBtnSize.Width, cBtnSize.Height);
                    iPos.X += cBtnSize.Width + currentItemFormatStyle.ContentSpacing;
                    itemSize.Width += cBtnSize.Width + currentItemFormatStyle.ContentSpacing;
                }
                // As with the expand box, the check box height counts toward the row height
                // whether or not the box was placed.
                if (cBtnSize.Height > itemSize.Height) itemSize.Height = cBtnSize.Height;

                //Calculate image position
                Size preIconSize = Size.Empty;
                bool imgFromList = false;
                // An image from GetItemImage is tried first; only when it is null is one taken
                // from the image list. imgFromList marks the second case, and that image is
                // disposed once it has been measured.
                Image img = GetItemImage(item);
                if (img == null)
                {
                    img = GetItemImageFromList(item);
                    imgFromList = true;
                }

                if (img != null)
                {
                    // ImageScaleFactor is in percent, and the cast truncates. A 32x32 image at
                    // 50,50 gives 16x16. The result is then clipped to imgSize, so a 32x32 image
                    // at 100 with imgSize 16x16 also ends as 16x16.
                    preIconSize = new Size(
                        (int) (img.Width*currentItemFormatStyle.ImageScaleFactor.X/100.0f),
                        (int) (img.Height*currentItemFormatStyle.ImageScaleFactor.Y/100.0f));

                    if (preIconSize.Width > imgSize.Width)
                    {
                        preIconSize.Width = imgSize.Width;
                    }

                    if (preIconSize.Height > imgSize.Height)
                    {
                        preIconSize.Height = imgSize.Height;
                    }

                    item._imageRect = new RectangleF(iPos.X, iPos.Y, preIconSize.Width, preIconSize.Height);
                    iPos.X += preIconSize.Width + currentItemFormatStyle.ContentSpacing;
                    itemSize.Width += preIconSize.Width + currentItemFormatStyle.ContentSpacing;

                    if (imgFromList)
                    {
                        // Only the image's size is used here, so an image taken from the list is
                        // released immediately.
                        img.Dispose();
                    }
                }

                if (preIconSize.Height > itemSize.Height)
                {
                    itemSize.Height = preIconSize.Height;
                }

                //Calculate text position
                string objectLabel = GetObjectLabel(item.Text, item.Content);

                // Markup content is laid out only when Content is non-empty and GetObjectLabel
                // yields nothing; otherwise the label text is measured. When both are empty,
                // neither a text nor a content rectangle is set, and the other elements size the
                // row.
                if (!string.IsNullOrEmpty(item.Content) &&
                    (string.IsNullOrEmpty(objectLabel)))
                {
                    // xmlStructure holds the node's ContentStructure only for this CalcLayout call
                    // and is set back to null after the objects are copied.
                    xmlStructure = item.ContentStructure;

                    // The width available runs from the cursor to the panel's right edge less the
                    // right padding. For a panel 300 wide, cursor 60 and right padding 2, that is
                    // 238. CalcLayout's results are read back through xmlObjects and
                    // xmlContentSize.
                    CalcLayout(
                        new Rectangle(
                            iPos.X, iPos.Y,
                            panelClientRect.X + panelClientRect.Width - currentItemFormatStyle.Padding.Right - iPos.X, 0),
                        item.Content, item.Controls, item.ImageList, item.WordWrap);

                    // The node's content objects are replaced by this pass's objects, each with
                    // its captured control image state set to None and its image cleared.
                    item.ContentObjects.ClearAll();

                    foreach (ContentObject obj in xmlObjects)
                    {
                        obj.ControlImageCaptured = ControlImageCaptured.None;
                        obj.ControlImage = null;
                        item.ContentObjects.Add(obj);
                    }

                    xmlStructure = null;

                    itemSize.Width += xmlContentSize.Width;
                    if (xmlContentSize.Height > itemSize.Height)
                    {
                        itemSize.Height = xmlContentSize.Height;
                    }

                    item._contentRect = new RectangleF(iPos, xmlContentSize);
                }
                else if (!string.IsNullOrEmpty(objectLabel))
                {
                    //Get Text size
                    Graphics g = CreateGraphics();
                    // Text is measured with a temporary Graphics that is disposed right after. The
                    // measured float width is truncated when added to the integer row width.
                    SizeF textSize = ControlBase.GetTextSize(
                        g, new Rectangle(iPos, Size.Empty), objectLabel, currentItemFormatStyle.Font, false);
                    g.Dispose();

                    item._textSize = textSize;
                    itemSize.Width += (int) textSize.Width;
                    item._textRect = new RectangleF(iPos, textSize);
                    if (textSize.Height > itemSize.Height)
                    {
                        itemSize.Height = (int) textSize.Height;
                    }
                }

                //Update padding
                itemSize.Width += (currentItemFormatStyle.Padding.Left + currentItemFormatStyle.Padding.Right);
                // Padding is added last, so the row covers the padding on all four sides around
                // the tallest element.
                itemSize.Height += (currentItemFormatStyle.Padding.Top + currentItemFormatStyle.Padding.Bottom);

                // The bounds start at pos, not at the cursor, so they include the left and top
                // padding.
                item._bounds = new Rectangle(pos.X, pos.Y, itemSize.Width, itemSize.Height);
            }

            return itemSize;
        }

        /// <summary>
        /// Mirrors UpdateNodeLayout for right-to-left layout: pos is the right edge and the cursor
        /// moves leftwards. Each rectangle is placed at the cursor minus its own width, so it ends
        /// at the cursor. Example: pos.X 300, padding 2, no state image, indent 16, spacing 3 and a
        /// 9-wide expand box give a cursor of 298, then 282, a box spanning 273 to 282, and a
        /// cursor of 270. The sizes returned match the left-to-right version.
        /// </summary>
        private Size UpdateNodeLayoutRL(TreeNode item, Point pos)
        {
            Size itemSize = Size.Empty;

            if (currentItemFormatStyle != null)
            {
                //Update item's format style options
                if (item.StyleFromParent)
                {
                    // Here the parent style is refreshed before the node adopts it.
                    UpdateCurrentItemParentFormatStyle();
                    currentItemFormatStyle = currentItemParentFormatStyle;
                }
                else if (item.FormatStyle.IsStyleChanged())
                {
                    UpdateCurrentItemFormatStyle(item);
                }
                else
                {
                    currentItemFormatStyle.Reset();
                }

                // The cursor starts inside the right and top padding.
                Point iPos = new Point(pos.X - currentItemFormatStyle.Padding.Right,
                                       pos.Y + currentItemFormatStyle.Padding.Top);

                //Calculate state image positions
                if (!stateSize.IsEmpty)
                {
                    // The state image sits at the far right, ending at the cursor.
                    item._stateImageRect = new RectangleF(iPos.X - stateSize.Width, iPos.Y, stateSize.Width,
                                                          stateSize.Height);
                    iPos.X -= stateSize.Width + currentItemFormatStyle.ContentSpacing;
                    itemSize.Width += stateSize.Width + currentItemFormatStyle.ContentSpacing;
                }

                itemSize.Height = stateSize.Height;

                //Calculate indent positions
                int indent = GetIndent(item);

                // The indent moves the cursor left by the same amount the left-to-right layout
                // moves it right.
                iPos.X -= indent;
                itemSize.Width += indent;

                //Calculate expand buttons positions
                if (!eBtnSize.IsEmpty && (_showPlusMinus || (_showLines && (VisualStyle != VisualStyle.Vista))))
                {
                    item._expandButtonRect = new RectangleF(iPos.X - eBtnSize.Width, iPos.Y, eBtnSize.Width,
                                                            eBtnSize.Height);
                    item.ExpBoxPoint = new PointF((item.ExpandButtonRect.X + (item.ExpandButtonRect.Width/2.0f)),
                                                  (item.ExpandButtonRect.Y + (item.ExpandButtonRect.Height/2.0f)));
                    iPos.X -= eBtnSize.Width + currentItemFormatStyle.ContentSpacing;
                    itemSize.Width += eBtnSize.Width + currentItemFormatStyle.ContentSpacing;
                }

                if (eBtnSize.Height > itemSize.Height) itemSize.Height = eBtnSize.Height;

                //Calculate check boxes position
                if (CheckBoxes && item.CheckBoxVisible)
                {
                    // Like every element here, the check box ends at the cursor and then the
                    // cursor moves past it with spacing.
                    item._checkBoxRect = new RectangleF(iPos.X - cBtnSize.Width, iPos.Y, cBtnSize.Width,
                                                        cBtnSize.Height);
                    iPos.X -= cBtnSize.Width + currentItemFormatStyle.ContentSpacing;
                    itemSize.Width += cBtnSize.Width + currentItemFormatStyle.ContentSpacing;
                }

                if (cBtnSize.Height > itemSize.Height) itemSize.Height = cBtnSize.Height;

                //Calculate image position
                Size preIconSize = Size.Empty;
                bool imgFromList = false;
                Image img = GetItemImage(item);
                if (img == null)
                {
                    img = GetItemImageFromList(item);
                    imgFromList = true;
                }

                if (img != null)
                {
                    preIconSize = new Size(
                        (int) (img.Width*currentItemFormatStyle.ImageScaleFactor.X/100.0f),
                        (int) (img.Height*currentItemFormatStyle.ImageScaleFactor.Y/100.0f));

                    if (preIconSize.Width > imgSize.Width)
                    {
                        preIconSize.Width = imgSize.Width;
                    }

                    if (preIconSize.Height > imgSize.Height)
                    {
                        preIconSize.Height = imgSize.Height;
                    }

                    // The image is clipped and scaled exactly as in the left-to-right layout, then
                    // placed so it ends at the cursor.
                    item._imageRect = new RectangleF(iPos.X - preIconSize.Width, iPos.Y, preIconSize.Width,
                                                     preIconSize.Height);
                    iPos.X -= preIconSize.Width + currentItemFormatStyle.ContentSpacing;
                    itemSize.Width += preIconSize.Width + currentItemFormatStyle.ContentSpacing;

                    if (imgFromList)
                    {
                        img.Dispose();
                    }
                }

                if (preIconSize.Height > itemSize.Height)
                {
                    itemSize.Height = preIconSize.Height;
                }

                //Calculate text position
                string objectLabel = GetObjectLabel(item.Text, item.Content);

                if (!string.IsNullOrEmpty(item.Content) &&
                    (string.IsNullOrEmpty(objectLabel)))
                {
                    xmlStructure = item.ContentStructure;

                    // The width available runs from the cursor back to the panel's left edge plus
                    // the left padding. For cursor 200, panel X 0 and left padding 2, that is 198.
                    CalcLayout(
                        new Rectangle(
                            iPos.X, iPos.Y,
                            iPos.X - (panelClientRect.X + currentItemFormatStyle.Padding.Left), 0),
                        item.Content, item.Controls, item.ImageList, item.WordWrap);

                    item.ContentObjects.ClearAll();

                    foreach (ContentObject obj in xmlObjects)
                    {
                        obj.ControlImageCaptured = ControlImageCaptured.None;
                        obj.ControlImage = null;
                        // Each object is shifted left by the whole content width, so the block
                        // measured from the cursor ends at it instead. An object at X 200 with
                        // content width 80 moves to X 120.
                        obj.Bounds = new RectangleF(
                            obj.Bounds.X - xmlContentSize.Width,
                            obj.Bounds.Y, obj.Bounds.Width, obj.Bounds.Height);
                        item.ContentObjects.Add(obj);
                    }

                    xmlStructure = null;

                    itemSize.Width += xmlContentSize.Width;
                    if (xmlContentSize.Height > itemSize.Height)
                    {
                        itemSize.Height = xmlContentSize.Height;
                    }

                    // This rectangle ends at the cursor, with the same left shift applied to the
                    // objects and the text.
                    item._contentRect = new RectangleF(iPos.X - xmlContentSize.Width, iPos.Y,
                                                       xmlContentSize.Width, xmlContentSize.Height);
                }
                else if (!string.IsNullOrEmpty(objectLabel))
                {
                    //Get Text size
                    Graphics g = CreateGraphics();
                    SizeF textSize =
                        ControlBase.GetTextSize(
                            g, new Rectangle(iPos, Size.Empty), objectLabel, currentItemFormatStyle.Font, false);
                    g.Dispose();

                    item._textSize = textSize;
                    itemSize.Width += (int) textSize.Width;
                    // The text rectangle ends at the cursor, mirroring the left-to-right version.
                    item._textRect = new RectangleF(iPos.X - textSize.Width, iPos.Y,
                                                    textSize.Width, textSize.Height);
                    if (textSize.Height > itemSize.Height)
                    {
                        itemSize.Height = (int) textSize.Height;
                    }
                }

                //Update padding
                itemSize.Width += (currentItemFormatStyle.Padding.Left + currentItemFormatStyle.Padding.Right);
                itemSize.Height += (currentItemFormatStyle.Padding.Top + currentItemFormatStyle.Padding.Bottom);

                // The bounds extend leftwards from pos by the full row width.
                item._bounds = new Rectangle(pos.X - itemSize.Width, pos.Y, itemSize.Width, itemSize.Height);
            }

            return itemSize;
        }

        /// <summary>
        /// Leaves out the node held in _selectedNode.
        /// </summary>
        private void UpdateNodeProperties(string property, object newValue)
        {
            UpdateNodeProperties(property, newValue, false);
        }

        /// <summary>
        /// Sets one named property on every node in _flatNodes, skipping _selectedNode unless
        /// includeSelected is true. Painting is suspended across the loop. An unrecognized property
        /// name matches no case and changes nothing. newValue is unboxed as bool, so any other type
        /// throws InvalidCastException.
        /// </summary>
        private void UpdateNodeProperties(string property, object newValue, bool includeSelected)
        {
            SuspendPaint();
            foreach (TreeNode item in _flatNodes)
            {
                //Ignore current node
                if ((includeSelected) || (item != _selectedNode))
                {
                    switch (property)
                    {
                        case "CheckBoxVisible":
                            item.ChangeCheckBoxVisible((bool) newValue);
                            break;
                        case "Selected":
                            item.Selected = (bool) newValue;
                            break;
                        case "ShowPlusMinus":
                            item.ChangeShowPlusMinus((bool) newValue);
                            break;
                    }
                }
            }
            ResumePaint();
        }

        /// <summary>
        /// Applies a named property to the contiguous run of flat nodes between two nodes, in
        /// either order. Example: a start node with FlatIndex 7 and an end node with FlatIndex 3
        /// are swapped, so indices 3 through 7 are changed. Both nodes must be non-null. Indices
        /// are clamped to the list, and an empty list gives stopIndex -1, so the loop does not run.
        /// </summary>
        private void UpdateNodeProperties(TreeNode startNode, TreeNode endNode, string property, object newValue)
        {
            SuspendPaint();
            TreeNode temp;

            if (startNode.FlatIndex > endNode.FlatIndex)
            {
                temp = startNode;
                startNode = endNode;
                endNode = temp;
            }

            int startIndex = startNode.FlatIndex;
            // A negative index, such as -1, starts the run at the first flat node.
            if (startIndex < 0)
            {
                startIndex = 0;
            }

            int stopIndex = endNode.FlatIndex;
            // An index past the end stops the run at the last flat node.
            if (stopIndex > (_flatNodes.Count - 1))
            {
                stopIndex = _flatNodes.Count - 1;
            }

            for (int i = startIndex; i <= stopIndex; i++)
            {
                switch (property)
                {
                    case "CheckBoxVisible":
                        _flatNodes[i].ChangeCheckBoxVisible((bool) newValue);
                        break;
                    case "Selected":
                        _flatNodes[i].Selected = (bool) newValue;
                        break;
                    case "ShowPlusMinus":
                        _flatNodes[i].ChangeShowPlusMinus((bool) newValue);
                        break;
                }
            }
            ResumePaint();
        }

        /// <summary>
        /// Appends every node in _flatNodes whose Selected flag is set to _selectedNodes. Entries
        /// already in the collection stay as they are.
        /// </summary>
        private void UpdateSelectedNodes()
        {
            foreach (TreeNode item in _flatNodes)
            {
                if (item.Selected)
                {
                    _selectedNodes.Add(item);
                }
            }
        }
        /// <summary>
        /// Runs only while allowUpdate is zero. When scrolling or the vertical bar is off, the bar
        /// returns to 0 and it and the scroll corner are hidden. Otherwise the client area is
        /// rebuilt from displayRect and the panel bounds are reset. The bar is shown or hidden by
        /// isVScrollVisible, then positioned along the border. SetBtnScrollPos runs in both cases.
        /// </summary>
        private void UpdateVerticalScrollBar()
        {
            if (allowUpdate == 0)
            {
                //Update vertical scroll bar visibility
                if ((!Scrollable) || (!ShowVerticalScroll))
                {
                    if (vScroll != null)
                    {
                        vScroll.Value = 0;
                        vScroll.Hide();
                    }
                    if (scrollCorner != null) scrollCorner.Hide();
                }
                else
                {
                    // The client area is recomputed from the display area rather than adjusted, so
                    // repeated calls do not shrink it further.
                    clientRect = displayRect;

                    if (currentFormatStyle.BorderCornerShape.IsAllSquared)
                    {
                        clientRect.Inflate(-2, -2);
                    }
                    else
                    {
                        // Rounded corners inset by half the corner radius on each side. With
                        // radius 10, a 200x100 area becomes 190x90; squared corners use a fixed
                        // inset of 2.
                        clientRect.Inflate(-currentFormatStyle.BorderCornerRadius/2,
                                           -currentFormatStyle.BorderCornerRadius/2);
                    }

                    if ((vScroll != null) && (vScroll.Visible))
                    {
                        clientRect.Width -= vScroll.Width;
                        if (RightToLeft == RightToLeft.Yes)
                        {
                            clientRect.X += vScroll.Width;
                        }
                    }
                    if ((hScroll != null) && (hScroll.Visible))
                    {
                        clientRect.Height -= hScroll.Height;
                    }

                    if (ContentPanel != null)
                    {
                        ContentPanel.Bounds = clientRect;
                    }

                    panelClientRect = new Rectangle(0, 0, clientRect.Width, clientRect.Height);

                    //Control panel area
                    Rectangle viewRect = displayRect;

                    if (currentFormatStyle.BorderCornerShape.IsAllSquared)
                    {
                        viewRect.Inflate(-2, -2);
                    }
                    else
                    {
                        viewRect.Inflate(-currentFormatStyle.BorderCornerRadius/2,
                                         -currentFormatStyle.BorderCornerRadius/2);
                    }

                    //Update vertical scroll bar
                    if ((vScroll != null) && (clientRect.Width > 0) && (clientRect.Height > 0))
                    {
                        if (isVScrollVisible)
                        {
                            if (Enabled)
                            {
                                // The bar is enabled only when the control is; a disabled control
                                // leaves the bar's Enabled state as it was.
                                vScroll.Enabled = true;
                            }
                            vScroll.Show();
                            // Scrolling is counted in items. With 50 visible items and 20 that
                            // fit, Maximum is 30 and LargeChange 20, so a page step moves 20
                            // items. LargeChange is 0 when initialItemCount is zero or negative.
                            vScroll.Maximum = visibleItemCount - initialItemCount;
                            vScroll.SmallChange = 1;
                            if (initialItemCount > 0)
                            {
                                vScroll.LargeChange = initialItemCount;
                            }
                            else
                            {
                                vScroll.LargeChange = 0;
                            }
                        }
                        else
                        {
                            vScroll.Value = 0;
                            vScroll.Hide();
                        }

                        // In right-to-left mode the bar sits at the view's left edge; otherwise it
                        // is flush with the right edge.
                        if (RightToLeft == RightToLeft.Yes)
                        {
                            vScroll.Location = new Point(viewRect.X, viewRect.Y);
                        }
                        else
                        {
                            vScroll.Location = new Point(viewRect.X + viewRect.Width - vScroll.Width, viewRect.Y);
                        }

                        // The bar stops above a visible horizontal bar so the two do not overlap.
                        if (hScroll.Visible)
                        {
                            vScroll.Size = new Size(vScroll.Width, viewRect.Height - hScroll.Height);
                        }
                        else
                        {
                            vScroll.Size = new Size(vScroll.Width, viewRect.Height);
                        }
                        vScroll.UpdateLayout();
                    }
                }
                SetBtnScrollPos();
            }
        }
        /// <summary>
        /// Hover tracking is stopped for the duration of a scroll before it is processed.
        /// </summary>
        protected override void vScroll_Scroll(object sender, EventArgs e)
        {
            hoverStop = true;
            ProcessScroll();
        }

        protected override void vScroll_ValueChanged(object sender, EventArgs e)
        {
            // Only Y follows the bar; X is kept. The setter ignores negative values and unchanged
            // positions.
            CurrentScrollPos = new Point(CurrentScrollPos.X, vScroll.Value);

            // Hover handling stays stopped only while the change comes from the mouse wheel.
            hoverStop = vScroll.IsMouseWheelActive;
            UpdateCurrentLayout(UpdateAction.UpdateVertical);
            // The vertical layout is always updated. suppressCallBack only skips the panel
            // refresh, and the scroll event is raised either way.
            if (!suppressCallBack)
            {
                ContentPanel.Refresh();
            }
            OnScrollPosChanged(vScroll, EventArgs.Empty);
        }

        /// <summary>
        /// Runs only when the display area has positive size. It rebuilds the client area for the
        /// bar's new visibility, resets the vertical position to 0 when the bar is hidden, and
        /// refits the horizontal bar when the list is wider than the panel. A full relayout follows
        /// only when nodes exist and the panel width actually changed. OnScrollBarVisibilityChanged
        /// is raised in all cases.
        /// </summary>
        protected override void vScroll_VisibleChanged(object sender, EventArgs e)
        {
            if ((displayRect.Width > 0) && (displayRect.Height > 0))
            {
                // The previous panel width is kept so a relayout can be skipped when the width did
                // not change.
                int panelWidth = clientRect.Width;
                clientRect = displayRect;

                if (currentFormatStyle.BorderCornerShape.IsAllSquared)
                {
                    clientRect.Inflate(-2, -2);
                }
                else
                {
                    clientRect.Inflate(-currentFormatStyle.BorderCornerRadius/2,
                                       -currentFormatStyle.BorderCornerRadius/2);
                }

                // dRect is the inset area before the vertical bar is removed; the horizontal bar
                // is placed against it.
                Rectangle dRect = clientRect;

                if (vScroll.Visible)
                {
                    clientRect.Width -= vScroll.Width;
                    if (RightToLeft == RightToLeft.Yes)
                    {
                        clientRect.X += vScroll.Width;
                    }
                }
                else
                {
                    // With the vertical bar hidden, the content can no longer be scrolled
                    // vertically, so the position returns to the top.
                    CurrentScrollPos = new Point(CurrentScrollPos.X, 0);
                }

                SetBtnScrollPos();

                if (ContentPanel != null)
                {
                    ContentPanel.Bounds = clientRect;
                }

                panelClientRect = new Rectangle(0, 0, clientRect.Width, clientRect.Height);

                if (listSize.Width > panelClientRect.Width)
                {
                    if (vScroll.Visible)
                    {
                        if (RightToLeft == RightToLeft.Yes)
                        {
                            // In right-to-left mode the horizontal bar starts to the right of the
                            // vertical bar. In left-to-right mode only its width changes here.
                            hScroll.Location = new Point(dRect.X + vScroll.Width, dRect.Y + dRect.Height - hScroll.Height);
                        }
                        hScroll.Size = new Size(dRect.Width - vScroll.Width, hScroll.Height);
                    }
                    else
                    {
                        hScroll.Location = new Point(dRect.X, dRect.Y + dRect.Height - hScroll.Height);
                        hScroll.Size = new Size(dRect.Width, hScroll.Height);
                    }
                }

                // Example: a 17-wide bar appearing on a 300-wide panel leaves 283, and the node
                // content is laid out again for that width, which CalcLayout uses as its available
                // width.
                if ((_nodes != null) && (panelClientRect.Width != panelWidth))
                {
                    UpdateLayout(UpdateAction.Update);
                }
            }
            OnScrollBarVisibilityChanged(vScroll, EventArgs.Empty);
        }

        #endregion

        #region --Behaviors--

        /// <summary>
        /// A null value or the same style is ignored. The StyleChanged handler moves from the old
        /// object to the new one, so only the current style reaches OnStyleChanged.
        /// </summary>
        [Category("Style")]
        [Description("Gets or sets the drawing style of the tree view control.")]
        public TreeViewColorStyle ColorStyle
        {
            get { return _colorStyle; }
            set
            {
                if ((value != null) && (_colorStyle != value))
                {
                    if (_colorStyle != null)
                        _colorStyle.StyleChanged -= OnStyleChanged;
                    _colorStyle = value;
                    if (_colorStyle != null)
                        _colorStyle.StyleChanged += OnStyleChanged;
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Category("Behavior")]
        public TreeNodeCollection CurrentList
        {
            // The nodes the layout works on, as opposed to the full Nodes tree; hidden from the
            // designer and the property grid.
            get { return _currentList; }
        }

        internal Point CurrentScrollPos
        {
            get { return _currentScrollPos; }
            set
            {
                // Negative coordinates and unchanged positions are dropped without notice.
                if ((value.X >= 0) && (value.Y >= 0) && (_currentScrollPos != value))
                {
                    _currentScrollPos = value;
                }
            }
        }

        [Category("Node Style")]
        [Description("Gets or sets the drawing style of the disabled tree node.")]
        public ListItemColorStyle DisabledNodeStyle
        {
            get { return _disabledItemStyle; }
            set { SetItemStyle(ref _disabledItemStyle, value); }
        }

        [Description("Gets or sets the value indicating how the drop marker is drawn.")]
        [Category("Appearance")]
        [DefaultValue(DropMarkerType.Full)]
        public DropMarkerType DropMarkerType
        {
            get { return _dropMarkerType; }
            set
            {
                // A repaint happens only when the marker type actually changes.
                if (_dropMarkerType != value)
                {
                    _dropMarkerType = value;
                    Invalidate();
                }
            }
        }

        internal bool EditInProcess
        {
            get { return editInProcess; }
            set { editInProcess = value; }
        }

        [Category("Style")]
        [Description("Gets or sets the drawing style of the tree node expand/collapse buttons.")]
        public ExpandBoxStyle ExpandBoxStyle
        {
            get { return _expandBoxStyle; }
            set
            {
                // Unlike the other style setters, null is accepted here, and the control then has
                // no expand box style subscription.
                if (_expandBoxStyle != value)
                {
                    if (_expandBoxStyle != null)
                        _expandBoxStyle.StyleChanged -= OnStyleChanged;
                    _expandBoxStyle = value;
                    if (_expandBoxStyle != null)
                        _expandBoxStyle.StyleChanged += OnStyleChanged;
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Category("Behavior")]
        public TreeNodeCollection FlatNodes
        {
            // The flat list is rebuilt lazily whenever its count no longer matches fullNodeCount,
            // so readers get a list of the current length. A change that keeps the count equal
            // triggers no rebuild.
            get
            {
                if (fullNodeCount != _flatNodes.Count)
                {
                    UpdateFlatList();
                }
                return _flatNodes;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Category("Behavior")]
        public TreeNode FocusedNode
        {
            // Ignored entirely when SelectionMode is None. A non-null node is accepted only if it
            // is visible, enabled (or in design-only mode), has Index 0 or more and belongs to a
            // tree view; null is always accepted. FocusedNodeChanging can cancel the change. In
            // single selection a non-null node goes through MakeNodeSelection and
            // FocusedNodeChanged is not raised here; every other accepted change raises it.
            // Setting the same node again runs the whole sequence.
            get { return _focusedNode; }
            set
            {
                if (SelectionMode != SelectionMode.None)
                {
                    bool canChange = false;

                    if ((value != null) && (value.Visible) && ((value.Enabled) || (DesignOnly)))
                    {
                        canChange = ((value.Index >= 0) && (value.TreeView != null));
                    }
                    else
                    {
                        canChange = (value == null);
                    }

                    if (canChange)
                    {
                        ObjectCancelEventArgs ce = new ObjectCancelEventArgs(value);
                        OnFocusedNodeChanging(ce);

                        if (!ce.Cancel)
                        {
                            _focusedNode = value;

                            if (SelectionMode == SelectionMode.One)
                            {
                                if (_focusedNode != null)
                                {
                                    MakeNodeSelection(value);
                                }
                                else
                                {
                                    OnFocusedNodeChanged(new ObjectEventArgs(_focusedNode));
                                }
                            }
                            else
                                OnFocusedNodeChanged(new ObjectEventArgs(_focusedNode));
                        }
                    }
                }
            }
        }

        [Description("Gets or sets the drawing style of the focused node.")]
        [Category("Node Style")]
        public ListItemColorStyle FocusedNodeStyle
        {
            get { return _focusedItemStyle; }
            set { SetItemStyle(ref _focusedItemStyle, value); }
        }

        [Description("Gets or sets the format style of the tree view control.")]
        [Category("Style")]
        public TreeViewFormatStyle FormatStyle
        {
            get { return _formatStyle; }
            set
            {
                // A null value or the same style is ignored, and the change handler moves to the
                // new style object.
                if ((value != null) && (_formatStyle != value))
                {
                    if (_formatStyle != null)
                        _formatStyle.StyleChanged -= OnStyleChanged;
                    _formatStyle = value;
                    if (_formatStyle != null)
                        _formatStyle.StyleChanged += OnStyleChanged;
                }
            }
        }

        [Description("Gets or sets the drawing style of the hovered tree node.")]
        [Category("Node Style")]
        public ListItemColorStyle HoverNodeStyle
        {
            get { return _hoverItemStyle; }
            set { SetItemStyle(ref _hoverItemStyle, value); }
        }

        [Category("Appearance")]
        [Description("Gets or sets the distance to indent each of the child tree node levels.")]
        [DefaultValue(0)]
        public int Indent
        {
            get { return _indent; }
            set
            {
                // Values outside 0 to 255 are dropped without notice; an accepted change triggers
                // a layout pass.
                if ((_indent != value) && (value >= 0) && (value <= 255))
                {
                    _indent = value;
                    UpdateLayout();
                }
            }
        }

        [Description("Gets or sets the format style of the tree node.")]
        [Category("Node Style")]
        public ListItemFormatStyle NodeFormatStyle
        {
            get { return _itemFormatStyle; }
            set
            {
                // Same rule as the other style setters: null is ignored and the StyleChanged
                // handler follows the new object.
                if ((value != null) && (_itemFormatStyle != value))
                {
                    if (_itemFormatStyle != null)
                        _itemFormatStyle.StyleChanged -= OnStyleChanged;
                    _itemFormatStyle = value;
                    if (_itemFormatStyle != null)
                        _itemFormatStyle.StyleChanged += OnStyleChanged;
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Category("Behavior")]
        [Description("Gets the collection of tree nodes that are assigned to the tree view control.")]
        public TreeNodeCollection Nodes
        {
            // Serialized by content, so the designer writes the nodes themselves rather than
            // replacing the collection.
            get { return _nodes; }
        }

        [Description("Gets or sets the vertical spacing between tree nodes.")]
        [Category("Appearance")]
        [DefaultValue(1)]
        public int NodeSpacing
        {
            get { return _nodeSpacing; }
            set
            {
                // Accepts 0 to 255 like Indent, silently ignores other values, and relays out on
                // change.
                if ((_nodeSpacing != value) && (value >= 0) && (value <= 255))
                {
                    _nodeSpacing = value;
                    UpdateLayout();
                }
            }
        }

        [Description("Gets or sets the default drawing style of the tree node.")]
        [Category("Node Style")]
        public ListItemColorStyle NormalNodeStyle
        {
            get { return _normalItemStyle; }
            set { SetItemStyle(ref _normalItemStyle, value); }
        }

        [Description("Gets or sets the delimiter string that the tree node path uses.")]
        [DefaultValue("\\")]
        [Category("Behavior")]
        public string PathSeparator
        {
            // Any string, including null, is stored as is, and no layout or repaint follows.
            get { return _pathSeparator; }
            set { _pathSeparator = value; }
        }

        public override RightToLeft RightToLeft
        {
            get { return base.RightToLeft; }
            set
            {
                // Layout is suspended while the direction changes. The horizontal bar takes the
                // new direction, both bars return to 0, and the layout is recomputed before layout
                // resumes.
                if (base.RightToLeft != value)
                {
                    SuspendLayout();
                    base.RightToLeft = value;
                    if (hScroll != null)
                    {
                        hScroll.RightToLeft = value;
                    }
                    if (hScroll != null)
                    {
                        hScroll.Value = 0;
                    }
                    if (vScroll != null)
                    {
                        vScroll.Value = 0;
                    }
                    UpdateLayout();
                    ResumeLayout();
                }
            }
        }

        [Category("Behavior")]
        [Description("Gets the collection of checked tree nodes.")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TreeNodeCollection CheckedNodes
        {
            // Filled and emptied by UpdateNodeCollection with type "Checked" as subtrees are added
            // or removed.
            get { return _checkedNodes; }
        }
        #endregion
    }
}
