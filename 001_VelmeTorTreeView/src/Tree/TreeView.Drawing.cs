/*
 * Paints one tree node and the drag-and-drop insertion marker for this tree control. DrawNode
 * first loads the node's color and format styles into the shared fields currentItemColorStyle and
 * currentItemFormatStyle. It then calls DrawNodeBackground for the highlight and border, and
 * DrawNodeContent for the state icon, expand box, check box, item icon and label. Both of those
 * return early if the shared style fields are null, so the style update must come first. Node
 * rectangles are kept in content coordinates and shifted by scrollPos when drawn, with painting
 * clipped to panelClientRect. DrawDropPos reads _hoverNode, the mouse position and the stateSize
 * and eBtnSize fields to draw a line with arrow heads above or below the hovered node.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Text;
using System.Drawing.Drawing2D;

using VelmeTor.TreeView.Style;
using VelmeTor.TreeView.Tree.Style;
using VelmeTor.TreeView.Drawing;

namespace VelmeTor.TreeView.Tree
{
    public partial class TreeView : ListBase
    {
        #region Drawing

        /// <summary>
        /// Draws a single node by resolving its styles into the shared current-item fields, then
        /// painting the background and the content in that order so the content lands on top of the
        /// highlight. stateSize and cBtnSize only reach the background pass.
        /// </summary>
        private void DrawNode(Graphics g, TreeNode node, Pen linePen, Size stateSize,
            Size eBtnSize, Size cBtnSize)
        {
            #region UpdateItemStyles

            // The color style is refreshed for every node; the format style comes from one of
            // three sources below.
            UpdateCurrentItemColorStyle(node);
            // A node that inherits styling takes the parent's format style, which is refreshed
            // first and then shared by reference as the current item style.
            if (node.StyleFromParent)
            {
                UpdateCurrentItemParentFormatStyle();
                currentItemFormatStyle = currentItemParentFormatStyle;
            }
            else
            {
                // A node with its own changed format style loads it; otherwise the shared style is
                // reset so a previous node's settings do not carry over to this one.
                if (node.FormatStyle.IsStyleChanged())
                    UpdateCurrentItemFormatStyle(node);
                else
                    currentItemFormatStyle.Reset();
            }

            #endregion

            // With no highlight type there is nothing to fill, except in design-only mode where
            // the background is still painted.
            if (ItemHighlightType != ListItemHighlightType.None || DesignOnly)
                DrawNodeBackground(g, node, stateSize, eBtnSize, cBtnSize);

            DrawNodeContent(g, node, eBtnSize, linePen);
        }

        /// <summary>
        /// Fills and outlines the highlight area of a node. The rectangle starts from node.Bounds
        /// in content coordinates and is moved into view coordinates by subtracting scrollPos. It
        /// is then reshaped by ItemHighlightType: TextOnly hugs the label or content, Partial runs
        /// from past the indentation and buttons to the right edge, and the default spans the whole
        /// row. Left-to-right and right-to-left layouts are handled in separate branches.
        /// </summary>
        private void DrawNodeBackground(Graphics g, TreeNode node, Size stateSize,
            Size eBtnSize, Size cBtnSize)
        {
            // Nodes 2 px or smaller in either direction, or with unresolved styles, are skipped.
            if (node.Bounds.IsEmpty || node.Bounds.Width <= 2 || node.Bounds.Height <= 2 ||
                currentItemFormatStyle == null || currentItemColorStyle == null)
                return;

            #region Variables

            RectangleF bkgRect;
            int indent;

            #endregion

            // Clears any clip left from earlier drawing; the clip is set again to panelClientRect
            // just before filling.
            g.ResetClip();
            bkgRect = CommonMethods.ConvertToFloatRect(node.Bounds);
            bkgRect.X -= scrollPos.X;
            bkgRect.Y -= scrollPos.Y;
            // One pixel comes off the width so the right border line stays inside the node bounds.
            bkgRect.Width--;

            switch (ItemHighlightType)
            {
                // TextOnly: with content objects and no label text, the highlight covers
                // ContentRect. With a label it covers the measured text, capped at the text
                // rectangle, then widened by half ContentSpacing on each side. For example,
                // TextSize.Width 80 and TextRect.Width 60 give 60. With neither, the full node
                // rectangle computed above is used.
                case ListItemHighlightType.TextOnly:
                    string label = GetObjectLabel(node.Text, node.Content);
                    
                    if (!string.IsNullOrEmpty(node.Content) && string.IsNullOrEmpty(label))
                    {
                        bkgRect.X = node.ContentRect.X - scrollPos.X;
                        bkgRect.Width = node.ContentRect.Width;
                    }
                    else if (!string.IsNullOrEmpty(label))
                    {
                        bkgRect.X = node.TextRect.X - scrollPos.X;
                        bkgRect.Width = node.TextSize.Width;
                        if (node.TextSize.Width > node.TextRect.Width)
                            bkgRect.Width = node.TextRect.Width;
                        bkgRect.Inflate(currentItemFormatStyle.ContentSpacing / 2, 0);
                    }
                    break;
                // Partial: the right end is stretched to the visible panel edge or the list edge
                // here; the left end is moved past the state image, indent and expand button after
                // the switch.
                case ListItemHighlightType.Partial:
                    if (RightToLeft != RightToLeft.Yes)
                    {
                        // Steps one pixel right so the fill does not cover the row's left edge
                        // line.
                        bkgRect.X += 1;
                        bkgRect.Width -= 1;
                        
                        // When the list is wider than the panel, the width reaches the panel edge
                        // only when hScroll.Value equals hScroll.Maximum, and the list's right
                        // edge otherwise. For a narrow list with panelClientRect.Width 200 and
                        // bkgRect.X 30 after the shift, the width becomes 200 - 30 - 1 = 169.
                        if (listSize.Width > panelClientRect.Width)
                        {
                            if (hScroll.Value == hScroll.Maximum)
                                bkgRect.Width = panelClientRect.Width - bkgRect.X - 1;
                            else
                                bkgRect.Width = listSize.Width - bkgRect.X - 1;
                        }
                        else
                            bkgRect.Width = panelClientRect.Width - bkgRect.X - 1;
                    }
                    else
                    {
                        // Right-to-left: the right edge stays where the node ends, and the left
                        // edge is pulled to the panel's left, or to where the list starts when
                        // scrolled. The trims after the switch then only shorten the width.
                        if (listSize.Width <= panelClientRect.Width)
                        {
                            bkgRect.Width = bkgRect.X + bkgRect.Width - (panelClientRect.X + 1);
                            bkgRect.X = panelClientRect.X;
                        }
                        else if (hScroll.Value != hScroll.Maximum)
                        {
                            // When the list overflows, its left edge sits (listSize.Width -
                            // panelClientRect.Width) pixels left of the panel, so the rectangle
                            // starts there plus one pixel.
                            bkgRect.Width = bkgRect.X + bkgRect.Width -
                                (panelClientRect.X - (listSize.Width - panelClientRect.Width)) - 1;
                            bkgRect.X = panelClientRect.X - (listSize.Width - panelClientRect.Width) + 1;
                        }
                        else
                        {
                            bkgRect.Width = bkgRect.X + bkgRect.Width - panelClientRect.X - 1;
                            bkgRect.X = panelClientRect.X + 1;
                        }
                    }
                    break;
                // Full-row highlight: the rectangle spans the whole list or the whole panel,
                // whichever is wider.
                default:
                    if (RightToLeft == RightToLeft.Yes)
                    {
                        // Right-to-left with a list narrower than the panel: the span runs from
                        // the panel's left edge to the node's right edge.
                        if (listSize.Width < panelClientRect.Width)
                        {
                            bkgRect.Width = bkgRect.X + bkgRect.Width - panelClientRect.X;
                            bkgRect.X = panelClientRect.X;
                        }
                        else
                        {
                            // Otherwise the row starts at the list's left edge, offset by the
                            // horizontal scroll and the overflow width, and is as wide as the
                            // list.
                            bkgRect.X = panelClientRect.X - scrollPos.X - (listSize.Width - panelClientRect.Width);
                            bkgRect.Width = listSize.Width;
                        }
                            bkgRect.Width--;

                            // With a vertical scroll bar shown, one more pixel is taken from the
                            // left side in right-to-left layout.
                            if (vScroll.Visible)
                            {
                                bkgRect.X++;
                                bkgRect.Width--;
                            }
                    }
                    else
                    {
                        // A left-to-right full row starts at the panel's left edge shifted by the
                        // scroll, and a list narrower than the panel is widened to fill it. For
                        // example, listSize.Width 150 and a panel of 200 give 200 - 1 = 199, or
                        // 198 with a vertical scroll bar.
                        bkgRect.X = panelClientRect.X - scrollPos.X;
                        bkgRect.Width = listSize.Width;
                        if (listSize.Width < panelClientRect.Width)
                            bkgRect.Width = panelClientRect.Width;
                        bkgRect.Width--;
                        if (vScroll.Visible)
                        {
                            bkgRect.Width--;
                        }
                    }
                    break;
            }

            // Partial highlight excludes the leading parts of the row. In left-to-right layout X
            // moves right by each amount and the width shrinks by the same amount. In
            // right-to-left layout only the width shrinks, since those parts lie at the right end.
            if (ItemHighlightType == ListItemHighlightType.Partial)
            {
                if (vScroll.Visible)
                    bkgRect.Width--;

                // The state image reserve is its width plus a 2 px gap.
                if (!stateSize.IsEmpty)
                {
                    bkgRect.Width -= stateSize.Width + 2;
                    if (RightToLeft != RightToLeft.Yes)
                        bkgRect.X += stateSize.Width + 2;
                }
                
                indent = GetIndent(node);
                bkgRect.Width -= indent;
                if (RightToLeft != RightToLeft.Yes)
                    bkgRect.X += indent;

                // The expand-button column is reserved only when plus/minus buttons are shown, or
                // when tree lines are drawn outside the Vista style; DrawDropPos uses the same
                // test.
                if (!eBtnSize.IsEmpty && (_showPlusMinus ||
                    (_showLines && VisualStyle != VisualStyle.Vista)))
                {
                    bkgRect.Width -= eBtnSize.Width + currentItemFormatStyle.ContentSpacing;
                    if (RightToLeft != RightToLeft.Yes)
                        bkgRect.X += eBtnSize.Width + currentItemFormatStyle.ContentSpacing;
                }
            }       
            
            // Background and border are clipped to the client panel, so highlights stretched to
            // the list width stay inside it.
            g.SetClip(panelClientRect);
            // The node's state and fade value are passed so the fill reflects the node's current
            // state and fade step.
            DrawItemBackground(g, bkgRect, GetStaticImage(node), node.State, node.GetFadeValue(), null);

            
            // Height is shortened only for the border, so its bottom line stays within the node
            // bounds; the fill above used the full height.
            bkgRect.Height--;
            CommonMethods.DrawBorder(g, bkgRect, 
                currentItemFormatStyle.BorderCornerShape, currentItemFormatStyle.BorderVisibility,
                currentItemFormatStyle.BorderLineStyle, currentItemFormatStyle.BorderCornerRadius,
                currentItemColorStyle.BorderColor, null);

            // The focus frame is a dotted border one pixel inside the item border, drawn on all
            // sides regardless of the item's border visibility, in the control-level focus color.
            if (node.Focused)
            {
                bkgRect.Inflate(-1, -1);
                CommonMethods.DrawBorder(g, bkgRect, 
                    currentItemFormatStyle.BorderCornerShape, BorderVisibility.All,
                    LineStyle.Dot, currentItemFormatStyle.BorderCornerRadius,
                    currentColorStyle.FocusFrameColor, null);
            }
        }
        
        /// <summary>
        /// Draws the node's foreground parts in this order: state image, expand box, check box,
        /// item icon and label. Each part keeps the X of its existing rectangle, and only its Y is
        /// recomputed from the part's vertical alignment and the node's padding. The result is
        /// written back into the node before drawing.
        /// </summary>
        private void DrawNodeContent(Graphics g, TreeNode node, Size eBtnSize, Pen linePen)
        {
            if (node.Bounds.IsEmpty || node.Bounds.Width <= 2 || node.Bounds.Height <= 2 ||
                currentItemFormatStyle == null || currentItemColorStyle == null)
                return;

            #region Variables

            // drawingRect holds a copy of a node rectangle moved into view coordinates; it is
            // reused for the state image and the item icon.
            RectangleF drawingRect = RectangleF.Empty;
            Image img = null;
            Image btnImage = null;
            bool imageFromList = false;
            Image itemImage;
            string label;

            #endregion

            g.ResetClip();
            g.SetClip(panelClientRect);

            #region Draw state icons

            #region Get StateImage

            // An image assigned to the node wins over the state image list. An index outside the
            // list's range leaves img null, and no state image is drawn.
            if (node.StateImage != null)
                img = node.StateImage;
            else if ((StateImageList != null) && (node.StateImageIndex >= 0) &&
                (node.StateImageIndex < StateImageList.Images.Count))
                    img = StateImageList.Images[node.StateImageIndex];

            #endregion

            #region Calculate and draw position

            if (img != null)
            {
                // Vertical placement inside the node: Top sits below the top padding, Bottom sits
                // above the bottom padding, and anything else centers within the padded area.
                // Example: Bounds.Y 100, scrollPos.Y 20, Height 24, padding 2 and 2 and image
                // height 16 give a centered Y of 100 + 2 - 20 + (24 - 4 - 16) / 2 = 84. The
                // vertical scroll is already subtracted here, so only X is shifted before drawing.
                switch (currentItemFormatStyle.StateImageAlignment)
                {
                    case VerticalAlignment.Top:
                        node._stateImageRect = new RectangleF(node.StateImageRect.X,
                            node.Bounds.Y + currentItemFormatStyle.Padding.Top - scrollPos.Y,
                            node.StateImageRect.Width, node.StateImageRect.Height);
                        break;
                    case VerticalAlignment.Bottom:
                        node._stateImageRect = new RectangleF(node.StateImageRect.X,
                            node.Bounds.Y - scrollPos.Y + node.Bounds.Height - currentItemFormatStyle.Padding.Bottom -
                            node.StateImageRect.Height,
                            node.StateImageRect.Width, node.StateImageRect.Height);
                        break;
                    default:
                        node._stateImageRect = new RectangleF(node.StateImageRect.X,
                            node.Bounds.Y + currentItemFormatStyle.Padding.Top - scrollPos.Y +
                            (node.Bounds.Height - (currentItemFormatStyle.Padding.Top + currentItemFormatStyle.Padding.Bottom) -
                            node.StateImageRect.Height) / 2,
                            node.StateImageRect.Width, node.StateImageRect.Height);
                        break;
                }

                drawingRect = node.StateImageRect;
                drawingRect.X -= scrollPos.X;

                #region Perform animation

                // ImageAnimator.UpdateFrames advances the frames of images being animated, so an
                // animated image shows its current frame when drawn.
                if (node.AllowImageAnimation && ImageAnimator.CanAnimate(img))
                    ImageAnimator.UpdateFrames();

                #endregion

                // The item color style's Transparency is converted to an alpha value applied to
                // the image.
                CommonMethods.DrawImage(g, drawingRect, img, CommonMethods.GetAlphaValue(currentItemColorStyle.Transparency));
            }

            #endregion

            #endregion

            #region Draw ExpandBox button

            // The expand box needs a nonzero button size and plus/minus enabled on both the
            // control and the node. Its Y uses the same three placements as the state image, with
            // the alignment taken from the expand box style.
            if (!eBtnSize.IsEmpty && _showPlusMinus && node.ShowPlusMinus)
            {
                switch (currentExpandBoxStyle.Alignment)
                {
                    case VerticalAlignment.Top:
                        node._expandButtonRect = new RectangleF(node.ExpandButtonRect.X,
                            node.Bounds.Y + currentItemFormatStyle.Padding.Top - scrollPos.Y,
                            node.ExpandButtonRect.Width, node.ExpandButtonRect.Height);
                        break;
                    case VerticalAlignment.Bottom:
                        node._expandButtonRect = new RectangleF(node.ExpandButtonRect.X,
                            node.Bounds.Y - scrollPos.Y + node.Bounds.Height - currentItemFormatStyle.Padding.Bottom -
                            node.ExpandButtonRect.Height,
                            node.ExpandButtonRect.Width, node.ExpandButtonRect.Height);
                        break;
                    default:
                        node._expandButtonRect = new RectangleF(node.ExpandButtonRect.X, 
                            node.Bounds.Y + currentItemFormatStyle.Padding.Top - scrollPos.Y +
                            (node.Bounds.Height - (currentItemFormatStyle.Padding.Top + currentItemFormatStyle.Padding.Bottom) -
                            node.ExpandButtonRect.Height) / 2, 
                            node.ExpandButtonRect.Width, node.ExpandButtonRect.Height);
                        break;
                }

                // The rectangle is updated for every such node, but the button is drawn only when
                // the node has children; scrollPos is passed to the drawing helper separately.
                if (IsNodeWithChildren(node))
                    CommonMethods.DrawExpandBoxButton(g, node.ExpandButtonRect, scrollPos,
                        currentExpandBoxStyle, node.IsExpanded, VisualStyle,
                        RightToLeft == RightToLeft.Yes);
            }

            #endregion

            #region Get check box button image for vista style

            // In themed Vista mode the check box is drawn from a resource image picked by check
            // state, and Unchecked falls to the default case. In other modes btnImage stays null
            // and DrawCheckBoxButton draws the box.
            btnImage = null;
            if (UseTheme && VisualStyle == VisualStyle.Vista)
            {
                switch (node.CheckState)
                {
                    case CheckState.Checked:
                        btnImage = GetResource("CheckSelectedVista");
                        break;
                    case CheckState.Indeterminate:
                        btnImage = GetResource("CheckIndeterminateVista");
                        break;
                    default:
                        btnImage = GetResource("CheckNormalVista");
                        break;
                }
            }

            #endregion

            #region Draw check box button

            // Unlike the parts above, the check box Y is stored without subtracting the vertical
            // scroll, so it stays in content coordinates. Both scroll offsets are applied at
            // drawing time below.
            if (CheckBoxes && node.CheckBoxVisible)
            {
                switch (currentCheckBoxStyle.Alignment)
                {
                    case VerticalAlignment.Top:
                        node._checkBoxRect = new RectangleF(node.CheckBoxRect.X,
                            node.Bounds.Y + currentItemFormatStyle.Padding.Top,
                            node.CheckBoxRect.Width, node.CheckBoxRect.Height);
                        break;
                    case VerticalAlignment.Bottom:
                        node._checkBoxRect = new RectangleF(node.CheckBoxRect.X,
                            node.Bounds.Y + node.Bounds.Height - currentItemFormatStyle.Padding.Bottom -
                            node.CheckBoxRect.Height,
                            node.CheckBoxRect.Width, node.CheckBoxRect.Height);
                        break;
                    default:
                        node._checkBoxRect = new RectangleF(node.CheckBoxRect.X, 
                            node.Bounds.Y + currentItemFormatStyle.Padding.Top +
                            (node.Bounds.Height - (currentItemFormatStyle.Padding.Top + currentItemFormatStyle.Padding.Bottom) -
                            node.CheckBoxRect.Height) / 2, 
                            node.CheckBoxRect.Width, node.CheckBoxRect.Height);
                        break;
                }             

                if (btnImage != null)
                {
                    // A copy of the rectangle is shifted by the scroll position, so the stored
                    // rectangle keeps content coordinates.
                    RectangleF rect = node.CheckBoxRect;
                    rect.X -= scrollPos.X;
                    rect.Y -= scrollPos.Y;
                    CommonMethods.DrawImage(g, rect, btnImage, CommonMethods.GetAlphaValue(currentItemColorStyle.Transparency));
                }
                else
                    CommonMethods.DrawCheckBoxButton(g, node.CheckBoxRect, scrollPos,
                        currentCheckBoxStyle, node.CheckState, VisualStyle);
            }

            #endregion

            #region Draw icons

            // Reset for each node; set only when the icon comes from the image list.
            imageFromList = false;

            #region Get item image

            // A directly supplied image takes priority; when it is null, the image list is tried
            // and the result is marked as owned here.
            itemImage = GetItemImage(node);
            if (itemImage == null)
            {
                itemImage = GetItemImageFromList(node);
                imageFromList = true;
            }

            #endregion

            if (itemImage != null)
            {
                switch (currentItemFormatStyle.IconAlignment)
                {
                    case VerticalAlignment.Top:
                        node._imageRect = new RectangleF(node.ImageRect.X,
                            node.Bounds.Y + currentItemFormatStyle.Padding.Top - scrollPos.Y,
                            node.ImageRect.Width, node.ImageRect.Height);
                        break;
                    case VerticalAlignment.Bottom:
                        node._imageRect = new RectangleF(node.ImageRect.X,
                            node.Bounds.Y - scrollPos.Y + node.Bounds.Height -
                            currentItemFormatStyle.Padding.Bottom -
                            node.ImageRect.Height,
                            node.ImageRect.Width, node.ImageRect.Height);
                        break;
                    default:
                        node._imageRect = new RectangleF(node.ImageRect.X,
                            node.Bounds.Y + currentItemFormatStyle.Padding.Top - scrollPos.Y +
                            (node.Bounds.Height - (currentItemFormatStyle.Padding.Top + currentItemFormatStyle.Padding.Bottom) -
                            node.ImageRect.Height) / 2,
                            node.ImageRect.Width, node.ImageRect.Height);
                        break;
                }

                drawingRect = node.ImageRect;
                drawingRect.X -= scrollPos.X;

                #region Perform animation

                if (node.AllowImageAnimation && itemImage != null && ImageAnimator.CanAnimate(itemImage))
                    ImageAnimator.UpdateFrames();

                #endregion

                CommonMethods.DrawImage(g, drawingRect, itemImage, CommonMethods.GetAlphaValue(currentItemColorStyle.Transparency));

                // Images taken from the list are disposed right after drawing, while an image from
                // GetItemImage is left alone. If the list also yields null, nothing is drawn or
                // disposed.
                if (imageFromList)
                    itemImage.Dispose();
            }

            #endregion

            #region Draw label

            g.ResetClip();
            g.SetClip(panelClientRect);

            #region Get label text

            // The label is derived from both Text and Content. When it is empty while Content is
            // not, the content objects are drawn instead of text.
            label = GetObjectLabel(node.Text, node.Content);

            #endregion

            if (!string.IsNullOrEmpty(node.Content) && string.IsNullOrEmpty(label))
            {
                // Only a vertical offset is computed: the space left after padding and content
                // height, halved. For example, Bounds.Height 24, padding 2 and 2 and
                // ContentRect.Height 16 give (24 - 4 - 16) / 2 = 2. The int cast applies before
                // the division, so the halving is integer division.
                Point drawingPoint = new Point(0, 
                    (int)(node.Bounds.Height - (currentItemFormatStyle.Padding.Top + currentItemFormatStyle.Padding.Bottom) -
                        node.ContentRect.Height) / 2);

                #region Perform scroll offset

                // The scroll is subtracted here, so DrawObjects gets an offset relative to the
                // unscrolled node bounds.
                drawingPoint.X -= scrollPos.X;
                drawingPoint.Y -= scrollPos.Y;

                #endregion

                // Besides position and objects, DrawObjects is told whether a scroll is running in
                // ShowControls mode and whether itemLabelControl is showing over this node.
                DrawObjects(g, node.Bounds, node.ContentObjects, drawingPoint,
                    ScrollMode == ScrollMode.ShowControls && scrollInProcess,
                    itemLabelControl != null && itemLabelControl.Visible && itemLabelControl.RelatedObject == node,
                    node.Selected, editItemObject, ContentPanel.Controls);
            }
            else if (!string.IsNullOrEmpty(label))
            {
                #region Draw label text

                TextStyle style = new TextStyle();
                style.Alignment = currentItemFormatStyle.TextAlign;
                style.TextColor = currentItemColorStyle.TextColor;
                style.Font = currentItemFormatStyle.Font;
                style.ShadowColor = currentItemColorStyle.TextShadowColor;
                style.Rendering = currentItemFormatStyle.TextRendering;
                style.UnderlineStyle = currentItemFormatStyle.UnderlineStyle;
                style.UnderlineColor = currentItemColorStyle.UnderlineColor;
                
                // Text is skipped while itemLabelControl is visible and tied to this node, so the
                // control is not painted over by the label.
                if (itemLabelControl == null || !itemLabelControl.Visible ||
                    itemLabelControl.RelatedObject != node)
                {
                    // The label is always vertically centered in the padded area, unlike the
                    // icons, which follow an alignment setting. Like the check box, its Y stays in
                    // content coordinates and DrawText applies scrollPos.
                    node._textRect = new RectangleF(node.TextRect.X,
                        node.Bounds.Y + currentItemFormatStyle.Padding.Top +
                        (node.Bounds.Height - (currentItemFormatStyle.Padding.Top + currentItemFormatStyle.Padding.Bottom) -
                        node.TextRect.Height) / 2,
                        node.TextRect.Width, node.TextRect.Height);

                    CommonMethods.DrawText(g, label, node.TextRect, scrollPos, style, false);
                }

                #endregion
            }

            #endregion
        }
        
        #endregion

        #region Drag & drop

        /// <summary>
        /// draws the place where an item being dropped.
        /// </summary>
        /// <param name="g">paint graphics</param>
        private void DrawDropPos(Graphics g)
        {
            // Draws a 2 px line in NodePosColor with small triangular arrow heads at both ends.
            // The line goes below _hoverNode when the mouse is within 5 px of its bottom, above it
            // when within 5 px of its top, and nothing is drawn in between. Rectangles start from
            // node bounds in content coordinates, and the vertical scroll is subtracted at each
            // drawing call.
            if (_hoverNode != null)
            {
                g.ResetClip();
                // The pen, brush and path created here are disposed at the end of this branch.
                Pen p = new Pen(currentListColorStyle.NodePosColor, 2.0f);
                // The mouse position is converted to ContentPanel client coordinates so it can be
                // compared with node bounds minus scrollPos.Y.
                Point mousePos = ContentPanel.PointToClient(MousePosition);

                // Smoothing is switched to Default, which draws without antialiasing, and the old
                // mode is restored before returning.
                SmoothingMode oldSmoothingMode = g.SmoothingMode;
                g.SmoothingMode = SmoothingMode.Default;
                GraphicsPath path = new GraphicsPath();
                Rectangle r = _hoverNode.Bounds;
                RectangleF arrow;
                Brush arrowBrush;
                int indent;

                // The Partial marker starts after the state image, indent and expand button,
                // mirroring the Partial highlight in DrawNodeBackground, and ends 2 px short of
                // the panel's right edge.
                if (_dropMarkerType == DropMarkerType.Partial)
                {
                    if (RightToLeft == RightToLeft.Yes)
                    {
                        // Right-to-left: the marker spans from the panel's left edge to the node's
                        // right edge less the horizontal scroll, and the leading parts are then
                        // cut from the width only.
                        r.Width = r.X + r.Width - panelClientRect.X;
                        r.X = panelClientRect.X;
                        r.Width -= scrollPos.X;
                    }
                    else
                        r.X -= scrollPos.X;

                    // stateSize and eBtnSize here are the class fields, not parameters as in
                    // DrawNodeBackground.
                    if (!stateSize.IsEmpty)
                    {
                        if (RightToLeft == RightToLeft.Yes)
                            r.Width -= stateSize.Width + 2;
                        else
                        {
                            r.X += stateSize.Width + 2;
                            r.Width -= stateSize.Width + 2;
                        }
                    }

                    indent = GetIndent(_hoverNode);
                    if (RightToLeft == RightToLeft.Yes)
                        r.Width -= indent;
                    else
                    {
                        r.X += indent;
                        r.Width -= indent;
                    }

                    if (!eBtnSize.IsEmpty && (_showPlusMinus ||
                        (_showLines && VisualStyle != VisualStyle.Vista)))
                    {
                        if (RightToLeft == RightToLeft.Yes)
                            r.Width -= eBtnSize.Width + currentItemFormatStyle.ContentSpacing;
                        else
                        {
                            r.X += eBtnSize.Width + currentItemFormatStyle.ContentSpacing;
                            r.Width -= eBtnSize.Width + currentItemFormatStyle.ContentSpacing;
                        }
                    }
                    
                    if (RightToLeft == RightToLeft.Yes)
                    {
                        if (r.X + r.Width > panelClientRect.X + panelClientRect.Width)
                        {
                            r.X = panelClientRect.X;
                            r.Width = panelClientRect.Width - 2 - r.X;
                        }
                    }
                    else
                    {
                        // Left-to-right: the start is clamped to the panel, and the width always
                        // runs to the panel edge minus 2. For example, panel X 0, width 300 and
                        // r.X 60 give a width of 238.
                        if (r.X < panelClientRect.X)
                            r.X = panelClientRect.X;
                        r.Width = panelClientRect.Width - 2 - r.X;
                    }
                }
                else
                {
                    // The full marker runs across the whole panel less 2 px.
                    r.X = panelClientRect.X;
                    r.Width = panelClientRect.Width - 2;
                }

                // arrow starts as a copy of the marker rectangle; only its X and a derived Y are
                // used.
                arrow = r;
                arrowBrush = new SolidBrush(currentListColorStyle.NodePosColor);

                // Bottom zone: the mouse is within 5 px of the node's bottom in view coordinates,
                // so the line goes under the node, half the node spacing below it.
                if (mousePos.Y > (r.Y - scrollPos.Y) + r.Height - 5)
                {
                    g.DrawLine(p, r.X, r.Y - scrollPos.Y + r.Height + _nodeSpacing / 2,
                        r.X + r.Width + 1, r.Y - scrollPos.Y + r.Height + _nodeSpacing / 2);
                    
                    // Arrow Y is set 3.5 px above the line Y (L), so the 6 px left head is
                    // centered at L - 0.5. The 7 px right head, moved up 0.5, keeps the same
                    // center: L - 4 + 3.5.
                    arrow.Y += arrow.Height - scrollPos.Y - 3.5f + _nodeSpacing / 2;
                    arrow.Height = arrow.Width = 6.0f;

                    // After the last visible node, only the upper half of each arrow head is
                    // drawn.
                    if (IsLastVisibleNode(_hoverNode))
                    {
                        if (_hoverNode.Parent == null)
                        {
                            r.X = panelClientRect.X;
                            r.Width = panelClientRect.Width - 2;
                        }

                        // Left head: from the arrow's top-left to its middle point and back along
                        // the middle line, the top half of a right-pointing triangle.
                        path.AddLine(arrow.X, arrow.Y, arrow.X + arrow.Width / 2, arrow.Y + arrow.Height / 2);
                        path.AddLine(arrow.X + arrow.Width / 2, arrow.Y + arrow.Height / 2, arrow.X, arrow.Y + arrow.Height / 2);
                        path.AddLine(arrow.X, arrow.Y + arrow.Height / 2, arrow.X, arrow.Y);
                        g.FillPath(arrowBrush, path);

                        // The right head is 7 px wide, placed with its left side 6 px short of the
                        // line's right end, and mirrored to point left.
                        arrow.X = arrow.X + r.Width - 6;
                        arrow.Y -= 0.5f;
                        arrow.Height = arrow.Width = 7.0f;

                        path.Reset();
                        path.AddLine(arrow.X + arrow.Width, arrow.Y, arrow.X + arrow.Width / 2, arrow.Y + arrow.Height / 2);
                        path.AddLine(arrow.X + arrow.Width / 2, arrow.Y + arrow.Height / 2, arrow.X + arrow.Width + 0.5f, arrow.Y + arrow.Height / 2);
                        path.AddLine(arrow.X + arrow.Width, arrow.Y + arrow.Height / 2, arrow.X + arrow.Width, arrow.Y);
                        g.FillPath(arrowBrush, path);
                    }
                    else
                    {
                        // A full right-pointing triangle at the left end, then a left-pointing one
                        // at the right end.
                        path.AddLine(arrow.X, arrow.Y, arrow.X + arrow.Width / 2, arrow.Y + arrow.Height / 2);
                        path.AddLine(arrow.X + arrow.Width / 2, arrow.Y + arrow.Height / 2, arrow.X, arrow.Y + arrow.Height);
                        path.AddLine(arrow.X, arrow.Y + arrow.Height, arrow.X, arrow.Y);
                        g.FillPath(arrowBrush, path);

                        arrow.X = arrow.X + r.Width - 6;
                        arrow.Y -= 0.5f;
                        arrow.Height = arrow.Width = 7.0f;

                        path.Reset();
                        path.AddLine(arrow.X + arrow.Width, arrow.Y, arrow.X + arrow.Width / 2, arrow.Y + arrow.Height / 2);
                        path.AddLine(arrow.X + arrow.Width / 2, arrow.Y + arrow.Height / 2, arrow.X + arrow.Width, arrow.Y + arrow.Height);
                        path.AddLine(arrow.X + arrow.Width, arrow.Y + arrow.Height, arrow.X + arrow.Width, arrow.Y);
                        g.FillPath(arrowBrush, path);
                    }
                }
                else if (mousePos.Y < (r.Y - scrollPos.Y) + 5)
                {
                    // Top zone: for a node that is not first among its siblings, the marker is
                    // drawn as the bottom marker of the row just above, so hovering either side of
                    // a boundary shows the same line.
                    if (_hoverNode.Index > 0)
                    {
                        // GetPrevNode gives the node shown just above. When its parent is the
                        // hovered node's previous sibling, the hovered node's own bounds moved up
                        // one height are used, keeping the marker at the hovered node's X.
                        // Otherwise the upper node's bounds are used, and without an upper node r
                        // keeps the rectangle computed above.
                        TreeNode upperNode = GetPrevNode(_hoverNode);

                        if (upperNode != null)
                        {
                            if (upperNode.Parent == _hoverNode.PrevNode)
                            {
                                r = _hoverNode.Bounds;
                                r.Y -= r.Height;
                            }
                            else
                                r = upperNode.Bounds;

                            // The same Partial and full width rules as above apply, using the
                            // indent of the hovered node rather than of the upper node.
                            if (_dropMarkerType == DropMarkerType.Partial)
                            {
                                if (RightToLeft == RightToLeft.Yes)
                                {
                                    r.Width = r.X + r.Width - panelClientRect.X;
                                    r.X = panelClientRect.X;
                                    r.Width -= scrollPos.X;
                                }
                                else
                                    r.X -= scrollPos.X;

                                if (!stateSize.IsEmpty)
                                {
                                    if (RightToLeft == RightToLeft.Yes)
                                        r.Width -= stateSize.Width + 2;
                                    else
                                    {
                                        r.X += stateSize.Width + 2;
                                        r.Width -= stateSize.Width + 2;
                                    }
                                }

                                indent = GetIndent(_hoverNode);
                                if (RightToLeft == RightToLeft.Yes)
                                    r.Width -= indent;
                                else
                                {
                                    r.X += indent;
                                    r.Width -= indent;
                                }

                                if (!eBtnSize.IsEmpty && (_showPlusMinus ||
                                    (_showLines && VisualStyle != VisualStyle.Vista)))
                                {
                                    if (RightToLeft == RightToLeft.Yes)
                                        r.Width -= eBtnSize.Width + currentItemFormatStyle.ContentSpacing;
                                    else
                                    {
                                        r.X += eBtnSize.Width + currentItemFormatStyle.ContentSpacing;
                                        r.Width -= eBtnSize.Width + currentItemFormatStyle.ContentSpacing;
                                    }
                                }

                                if (RightToLeft == RightToLeft.Yes)
                                {
                                    if (r.X + r.Width > panelClientRect.X + panelClientRect.Width)
                                    {
                                        r.X = panelClientRect.X;
                                        r.Width = panelClientRect.Width - 2 - r.X;
                                    }
                                }
                                else
                                {
                                    if (r.X < panelClientRect.X)
                                        r.X = panelClientRect.X;
                                    r.Width = panelClientRect.Width - 2 - r.X;
                                }
                            }
                            else
                            {
                                r.X = panelClientRect.X;
                                r.Width = panelClientRect.Width - 2;
                            }
                        }

                        // The line and arrow heads follow the bottom-zone geometry, with full
                        // triangles.
                        g.DrawLine(p, r.X, r.Y - scrollPos.Y + r.Height + _nodeSpacing / 2,
                            r.X + r.Width, r.Y - scrollPos.Y + r.Height + _nodeSpacing / 2);
                        arrow = r;
                        arrow.Y += arrow.Height - scrollPos.Y - 3.5f + _nodeSpacing / 2;
                        arrow.Height = arrow.Width = 6.0f;

                        path.AddLine(arrow.X, arrow.Y, arrow.X + arrow.Width / 2, arrow.Y + arrow.Height / 2);
                        path.AddLine(arrow.X + arrow.Width / 2, arrow.Y + arrow.Height / 2, arrow.X, arrow.Y + arrow.Height);
                        path.AddLine(arrow.X, arrow.Y + arrow.Height, arrow.X, arrow.Y);
                        g.FillPath(arrowBrush, path);

                        arrow.X = arrow.X + r.Width - 6;
                        arrow.Y -= 0.5f;
                        arrow.Height = arrow.Width = 7.0f;

                        path.Reset();
                        path.AddLine(arrow.X + arrow.Width, arrow.Y, arrow.X + arrow.Width / 2, arrow.Y + arrow.Height / 2);
                        path.AddLine(arrow.X + arrow.Width / 2, arrow.Y + arrow.Height / 2, arrow.X + arrow.Width, arrow.Y + arrow.Height);
                        path.AddLine(arrow.X + arrow.Width, arrow.Y + arrow.Height, arrow.X + arrow.Width, arrow.Y);
                        g.FillPath(arrowBrush, path);
                    }
                    else
                    {
                        // First child: the line sits 1 px below the top of a root-level node, or
                        // half the node spacing above a child node; the arrow Y is offset the same
                        // way.
                        if (_hoverNode.Parent == null)
                        {
                            g.DrawLine(p, r.X, r.Y - scrollPos.Y + 1,
                                r.X + r.Width + 1, r.Y - scrollPos.Y + 1);
                            arrow.Y = arrow.Y - scrollPos.Y - 3.5f + 1;
                        }
                        else
                        {
                            g.DrawLine(p, r.X, r.Y - scrollPos.Y - _nodeSpacing / 2,
                                r.X + r.Width, r.Y - scrollPos.Y - _nodeSpacing / 2);
                            arrow.Y = arrow.Y - scrollPos.Y - 3.5f - _nodeSpacing / 2;
                        }

                        // Only the lower half of each arrow head is drawn here, from the middle
                        // line down to the bottom.
                        arrow.Height = arrow.Width = 6.0f;

                        path.AddLine(arrow.X, arrow.Y + arrow.Height / 2,
                            arrow.X + arrow.Width / 2, arrow.Y + arrow.Height / 2);
                        path.AddLine(arrow.X + arrow.Width / 2, arrow.Y + arrow.Height / 2,
                            arrow.X, arrow.Y + arrow.Height);
                        path.AddLine(arrow.X, arrow.Y + arrow.Height, arrow.X, arrow.Y + arrow.Height / 2);
                        g.FillPath(arrowBrush, path);

                        arrow.X = arrow.X + r.Width - 6;
                        arrow.Y -= 0.5f;
                        arrow.Height = arrow.Width = 7.0f;

                        path.Reset();
                        path.AddLine(arrow.X + arrow.Width, arrow.Y + arrow.Height / 2,
                            arrow.X + arrow.Width / 2, arrow.Y + arrow.Height / 2);
                        path.AddLine(arrow.X + arrow.Width / 2, arrow.Y + arrow.Height / 2,
                            arrow.X + arrow.Width, arrow.Y + arrow.Height);
                        path.AddLine(arrow.X + arrow.Width, arrow.Y + arrow.Height, arrow.X + arrow.Width, arrow.Y + arrow.Height / 2);
                        g.FillPath(arrowBrush, path);
                    }
                }
 
                // Disposal happens only on this path; nothing is allocated when _hoverNode is
                // null.
                arrowBrush.Dispose();
                path.Dispose();

                p.Dispose();

                g.SmoothingMode = oldSmoothingMode;
            }
        }

        #endregion
    }
}
