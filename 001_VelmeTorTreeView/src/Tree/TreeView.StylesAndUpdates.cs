/*
 * Resets and recomputes the tree view's styles, and rebuilds the node lists and the on-screen
 * layout of the visible rows. Reset restores defaults between SuspendUpdate and ResumeUpdate,
 * which also toggle allowSelection. Each Update*Style method builds the effective style in layers:
 * it resets the current style, applies defaults, then applies either a preset chosen by
 * VisualStyle (when UseTheme is on) or the user's style object, copying only fields that differ
 * from an "unset" value. Nodes flow from the root collection _nodes into _flatNodes, then through
 * a filter into _currentList, whose visible slice UpdateCurrentLayout positions and pairs with
 * hosted controls. UpdateHorizontalScrollBar sizes the client and panel rectangles, places the bar
 * and finally the scroll corner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using VelmeTor.TreeView.Containers;
using VelmeTor.TreeView.Drawing;
using VelmeTor.TreeView.Style;
using VelmeTor.TreeView.Tree.Style;

namespace VelmeTor.TreeView.Tree
{
  public partial class TreeView : ListBase
  {
    /// <summary>
    /// Restores every setting, node collection and style to its default. The assignments sit
    /// between SuspendUpdate and ResumeUpdate, so allowSelection stays false while SelectedNode,
    /// CheckedNodes and SelectedNodes are cleared. Each Reset*Style call still invalidates or
    /// relayouts on its own.
    /// </summary>
    internal void Reset()
    {
      this.SuspendUpdate();
      this.AllowDrag = false;
      this.AllowDrop = false;
      this.CheckBoxes = false;
      this.DragDropMode = DragDropMode.None;
      this.FadingEffect = FadingEffect.Default;
      this.FadingSpeed = FadingSpeed.Normal;
      this.HideSelection = true;
      this.HoverSelection = false;
      this.ImageIndex = -1;
      this.ImageList = null;
      this.Indent = 0;
      this.LabelEdit = false;
      this.ItemHighlightType = ListItemHighlightType.Full;
      this.NodeSpacing = 1;
      this.Scrollable = true;
      this.SelectedImageIndex = -1;
      this.SelectedNode = null;
      this.SelectionMode = SelectionMode.One;
      this.ShowLines = true;
      this.ShowPlusMinus = true;
      this.StateImageList = null;
      this.Text = "Zalvaren TreeView";
      this.UseTheme = false;
      this.VisualStyle = VisualStyle.Vista;
      this.WatermarkImage.Reset();
      this.CheckedNodes.ClearAll();
      this.SelectedNodes.ClearAll();
      this.ResetCheckBoxStyle();
      this.ResetColorStyle();
      this.ResetDisabledNodeStyle();
      this.ResetExpandBoxStyle();
      this.ResetFocusedNodeStyle();
      this.ResetFormatStyle();
      this.ResetHoverNodeStyle();
      this.ResetNodeFormatStyle();
      this.ResetNormalNodeStyle();
      this.ResetScrollBarStyle();
      this.ResetToolTipStyle();
      this.ResetSelectedNodeStyle();
      this.ResumeUpdate();
    }

    /// <summary>
    /// Color-only resets such as this one only need a repaint, so they call Invalidate. Resets of
    /// styles that carry sizes (expand box, format, node format) call UpdateLayout instead.
    /// </summary>
    private void ResetColorStyle()
    {
      this.ColorStyle.Reset();
      this.Invalidate();
    }

    private void ResetDisabledNodeStyle()
    {
      this.DisabledNodeStyle.Reset();
      this.Invalidate();
    }

    /// <summary>
    /// ExpandBoxStyle holds an ImageSize as well as colors, so node geometry is recomputed rather
    /// than just repainted.
    /// </summary>
    private void ResetExpandBoxStyle()
    {
      this.ExpandBoxStyle.Reset();
      this.UpdateLayout();
    }

    private void ResetFocusedNodeStyle()
    {
      this.FocusedNodeStyle.Reset();
      this.Invalidate();
    }

    private void ResetFormatStyle()
    {
      this.FormatStyle.Reset();
      this.UpdateLayout();
    }

    private void ResetHoverNodeStyle()
    {
      this.HoverNodeStyle.Reset();
      this.Invalidate();
    }

    private void ResetNodeFormatStyle()
    {
      this.NodeFormatStyle.Reset();
      this.UpdateLayout();
    }

    private void ResetNormalNodeStyle()
    {
      this.NormalNodeStyle.Reset();
      this.Invalidate();
    }

    private void ResetSelectedNodeStyle()
    {
      this.SelectedNodeStyle.Reset();
      this.Invalidate();
    }

    /// <summary>
    /// Re-enables the selection that SuspendUpdate turns off. allowSelection is a plain bool and
    /// not a counter, so the first resume re-enables selection even if suspends were nested.
    /// </summary>
    public override void ResumeUpdate()
    {
      this.allowSelection = true;
      base.ResumeUpdate();
    }

    public override void ResumeUpdate(bool includeDrawing)
    {
      this.allowSelection = true;
      base.ResumeUpdate(includeDrawing);
    }

    /// <summary>
    /// Hit-tests one node against (x, y) and returns the node or null. The node's layout bounds are
    /// shifted by scrollPos into panel coordinates and widened by 10000, so points to the right of
    /// the text still hit. The criteria string then narrows the horizontal extent; an unknown
    /// criteria keeps the widened bounds.
    /// </summary>
    private TreeNode SearchNodes(TreeNode node, int x, int y, string criteria, bool onlyVisible)
    {
      TreeNode treeNode = null;
      bool inPanel = true;
      // With onlyVisible set, a point outside the panel's client rectangle never matches any node.
      if (onlyVisible)
        inPanel = this.panelClientRect.Contains(x, y);
      if (inPanel)
      {
        int gap = 5;
        RectangleF bounds = CommonMethods.ConvertToFloatRect(node.Bounds);
        bounds.X -= this.scrollPos.X;
        bounds.Y -= this.scrollPos.Y;
        bounds.Width += 10000f;
        switch (criteria)
        {
          // ClientArea, None and Full all span the full panel width, so only the row's vertical
          // extent decides the hit.
          case "ClientArea":
            bounds.X = this.panelClientRect.X;
            bounds.Width = this.panelClientRect.Width;
            break;
          case "None":
          case "Full":
            bounds.X = this.panelClientRect.X;
            bounds.Width = this.panelClientRect.Width;
            break;
          // Partial skips the expand button and a visible checkbox, each plus the 5-pixel gap. The
          // button counts when plus/minus is shown, or when lines are shown outside the Vista
          // style. For example, an 11-wide button and a 13-wide checkbox move X right by 16 + 18 =
          // 34.
          case "Partial":
            if (this._showPlusMinus || this._showLines && this.VisualStyle != VisualStyle.Vista)
              bounds.X += node.ExpandButtonRect.Width + gap;
            if (this.CheckBoxes && node.CheckBoxVisible)
            {
              bounds.X += node.CheckBoxRect.Width + gap;
              break;
            }
            break;
          case "TextOnly":
            // In right-to-left mode these left-side offsets are skipped, so X stays at the node's
            // own left edge.
            if (this.RightToLeft != RightToLeft.Yes)
            {
              if (this._showPlusMinus || this._showLines && this.VisualStyle != VisualStyle.Vista)
                bounds.X += (int) node.ExpandButtonRect.Width + gap;
              if (this.CheckBoxes && node.CheckBoxVisible)
                bounds.X += (int) node.CheckBoxRect.Width + gap;
              if (!node.ImageRect.IsEmpty)
                bounds.X += node.ImageRect.Width + gap;
            }
            // The width is cut to the text area only. A node with content but no label uses the
            // ContentRect width, and a labelled node uses the TextRect width plus 5. Otherwise the
            // 10000-wide extent remains.
            string objectLabel = this.GetObjectLabel(node.Text, node.Content);
            if (!string.IsNullOrEmpty(node.Content) && string.IsNullOrEmpty(objectLabel))
            {
              bounds.Width = (int) node.ContentRect.Width;
              break;
            }
            if (!string.IsNullOrEmpty(objectLabel))
            {
              bounds.Width = (int) node.TextRect.Width + 5;
              break;
            }
            break;
          // Vertical moves x onto the bounds' left edge, so only y decides the hit.
          case "Vertical":
            x = (int) bounds.X;
            break;
        }
        // A hidden node can only match in DesignOnly mode.
        if ((node.Visible || this.DesignOnly) && bounds.Contains(x, y))
          treeNode = node;
      }
      return treeNode;
    }

    /// <summary>
    /// Shows the corner filler only when both scroll bars are visible, and hides it otherwise. It
    /// uses the same border inset as UpdateHorizontalScrollBar: 2 pixels for squared corners,
    /// otherwise half the corner radius. It sits at the bottom-right, or the bottom-left in
    /// right-to-left mode.
    /// </summary>
    protected override void SetBtnScrollPos()
    {
      if (this.scrollCorner == null)
        return;
      if (this.hScroll != null && this.hScroll.Visible && (this.vScroll != null && this.vScroll.Visible))
      {
        Rectangle displayRect = this.displayRect;
        if (this.currentFormatStyle.BorderCornerShape.IsAllSquared)
          displayRect.Inflate(-2, -2);
        else
          displayRect.Inflate(-this.currentFormatStyle.BorderCornerRadius / 2, -this.currentFormatStyle.BorderCornerRadius / 2);
        // This left-edge location is the right-to-left placement; in left-to-right mode the next
        // line replaces it.
        this.scrollCorner.Location = new Point(displayRect.X, displayRect.Y + displayRect.Height - this.hScroll.Height);
        if (this.RightToLeft != RightToLeft.Yes)
          this.scrollCorner.Location = new Point(displayRect.X + displayRect.Width - this.vScroll.Width, displayRect.Y + displayRect.Height - this.hScroll.Height);
        this.scrollCorner.Size = new Size(this.vScroll.Width, this.hScroll.Height);
        this.scrollCorner.Show();
      }
      else
        this.scrollCorner.Hide();
    }

    /// <summary>
    /// The Classic preset takes system colors for the connecting lines and the node position
    /// marker.
    /// </summary>
    protected override void SetClassicColorStyle()
    {
      base.SetClassicColorStyle();
      this.currentListColorStyle.LineColor = SystemColors.ControlDark;
      this.currentListColorStyle.NodePosColor = SystemColors.ControlDarkDark;
    }

    private void SetClassicExpandBoxStyle()
    {
      this.currentExpandBoxStyle.BackColor = SystemColors.Window;
      this.currentExpandBoxStyle.BackFadeColor = SystemColors.Window;
      this.currentExpandBoxStyle.BorderColor = SystemColors.ControlDark;
      this.currentExpandBoxStyle.ButtonColor = SystemColors.WindowText;
    }

    /// <summary>
    /// Copies each non-empty color from cStyle onto currentStyle after the base colors. Then, only
    /// when TransparencyLevel is Full and the alpha derived from Transparency is below 255, it
    /// applies that alpha to the focus frame, line and node-position colors. The alpha step runs
    /// even when cStyle is null, acting on whatever currentStyle already holds.
    /// </summary>
    protected void SetColorStyle(TreeViewColorStyle currentStyle, TreeViewColorStyle cStyle)
    {
      if (cStyle != null)
      {
        base.SetColorStyle((ControlColorStyle) currentStyle, (ControlColorStyle) cStyle);
        if (cStyle.FocusFrameColor != Color.Empty)
          currentStyle.FocusFrameColor = cStyle.FocusFrameColor;
        if (cStyle.LineColor != Color.Empty)
          currentStyle.LineColor = cStyle.LineColor;
        if (cStyle.NodePosColor != Color.Empty)
          currentStyle.NodePosColor = cStyle.NodePosColor;
      }
      int alphaValue = CommonMethods.GetAlphaValue(currentStyle.Transparency);
      // For example, if GetAlphaValue yields 128 at level Full, a Gray line color becomes
      // ARGB(128, 128, 128, 128). An alpha of 255, or any other level, leaves the colors opaque.
      if (alphaValue == (int) byte.MaxValue || currentStyle.TransparencyLevel != TransparencyLevel.Full)
        return;
      currentStyle.FocusFrameColor = Color.FromArgb(alphaValue, currentStyle.FocusFrameColor);
      currentStyle.LineColor = Color.FromArgb(alphaValue, currentStyle.LineColor);
      currentStyle.NodePosColor = Color.FromArgb(alphaValue, currentStyle.NodePosColor);
    }

    /// <summary>
    /// Sets the baseline tree colors that UpdateColorStyle applies before any theme preset or user
    /// style.
    /// </summary>
    protected override void SetDefaultColorStyle()
    {
      base.SetDefaultColorStyle();
      this.currentListColorStyle.LineColor = Color.Gray;
      this.currentListColorStyle.NodePosColor = Color.Black;
    }

    /// <summary>
    /// Sets the baseline expand box values, applied before any theme or user style. A preset that
    /// sets only some fields keeps these for the rest; for example, Vista keeps BackFadeColor White
    /// and the BackwardDiagonal fill from here.
    /// </summary>
    private void SetDefaultExpandBoxStyle()
    {
      this.currentExpandBoxStyle.BackColor = Color.FromArgb(225, 225, 225);
      this.currentExpandBoxStyle.BackFadeColor = Color.White;
      this.currentExpandBoxStyle.BorderColor = Color.Gray;
      this.currentExpandBoxStyle.ButtonColor = Color.Black;
      this.currentExpandBoxStyle.FillStyle = FillStyle.BackwardDiagonal;
    }

    /// <summary>
    /// Overlays the user's expand box style on the defaults. Each field is copied only when it
    /// differs from its sentinel: Center alignment, empty colors, BackwardVertical fill, zero
    /// transparency, Partial level, null images, or an 11x11 image size. A null style leaves the
    /// defaults unchanged.
    /// </summary>
    private void SetExpandBoxStyle(ExpandBoxStyle cStyle)
    {
      if (cStyle == null)
        return;
      if (cStyle.Alignment != VerticalAlignment.Center)
        this.currentExpandBoxStyle.Alignment = cStyle.Alignment;
      if (cStyle.BackColor != Color.Empty)
        this.currentExpandBoxStyle.BackColor = cStyle.BackColor;
      if (cStyle.BackFadeColor != Color.Empty)
        this.currentExpandBoxStyle.BackFadeColor = cStyle.BackFadeColor;
      if (cStyle.BorderColor != Color.Empty)
        this.currentExpandBoxStyle.BorderColor = cStyle.BorderColor;
      if (cStyle.ButtonColor != Color.Empty)
        this.currentExpandBoxStyle.ButtonColor = cStyle.ButtonColor;
      if (cStyle.FillStyle != FillStyle.BackwardVertical)
        this.currentExpandBoxStyle.FillStyle = cStyle.FillStyle;
      if (cStyle.Transparency != (byte) 0)
        this.currentExpandBoxStyle.Transparency = cStyle.Transparency;
      if (cStyle.TransparencyLevel != TransparencyLevel.Partial)
        this.currentExpandBoxStyle.TransparencyLevel = cStyle.TransparencyLevel;
      if (cStyle.CollapseImage != null)
        this.currentExpandBoxStyle.CollapseImage = cStyle.CollapseImage;
      if (cStyle.ExpandImage != null)
        this.currentExpandBoxStyle.ExpandImage = cStyle.ExpandImage;
      if (cStyle.ImageSize != new Size(11, 11))
        this.currentExpandBoxStyle.ImageSize = cStyle.ImageSize;
      // Transparency is applied last, to the merged values. Below 255 alpha, the back colors
      // always fade; the border and button colors fade only at TransparencyLevel Full.
      int alphaValue = CommonMethods.GetAlphaValue(this.currentExpandBoxStyle.Transparency);
      if (alphaValue == (int) byte.MaxValue)
        return;
      this.currentExpandBoxStyle.BackColor = Color.FromArgb(alphaValue, this.currentExpandBoxStyle.BackColor);
      this.currentExpandBoxStyle.BackFadeColor = Color.FromArgb(alphaValue, this.currentExpandBoxStyle.BackFadeColor);
      if (this.currentExpandBoxStyle.TransparencyLevel != TransparencyLevel.Full)
        return;
      this.currentExpandBoxStyle.BorderColor = Color.FromArgb(alphaValue, this.currentExpandBoxStyle.BorderColor);
      this.currentExpandBoxStyle.ButtonColor = Color.FromArgb(alphaValue, this.currentExpandBoxStyle.ButtonColor);
    }

    /// <summary>
    /// Does nothing for a null style. LineStyle None counts as unset, so it never overwrites the
    /// current line style.
    /// </summary>
    protected void SetFormatStyle(TreeViewFormatStyle currentStyle, TreeViewFormatStyle fStyle)
    {
      if (fStyle == null)
        return;
      base.SetFormatStyle((ControlFormatStyle) currentStyle, (ControlFormatStyle) fStyle);
      if (fStyle.LineStyle != LineStyle.None)
        currentStyle.LineStyle = fStyle.LineStyle;
    }

    /// <summary>
    /// Sizes the label-edit control to its content plus one pixel, clipped so it does not run past
    /// the panel's right or bottom edge. It does nothing unless both the control and the edited
    /// item exist. For example, with a panel width of 200, Left 150 and a content width of 80, the
    /// width becomes 81 and is then clipped to 50.
    /// </summary>
    private void SetLabelSize()
    {
      if (this.itemLabelControl == null || this.editItem == null)
        return;
      Size size = new Size(30, 18);
      this.itemLabelControl.UpdateControlSize();
      size = this.itemLabelControl.Size;
      ++size.Width;
      if (size.Width > this.panelClientRect.Width - this.itemLabelControl.Left)
        size.Width = this.panelClientRect.Width - this.itemLabelControl.Left;
      if (this.itemLabelControl.Left + size.Width > this.panelClientRect.Width)
        size.Width = this.panelClientRect.Width - this.itemLabelControl.Left;
      if (this.itemLabelControl.Top + size.Height > this.panelClientRect.Height)
        size.Height = this.panelClientRect.Height - this.itemLabelControl.Top;
      this.itemLabelControl.Size = size;
    }

    /// <summary>
    /// Vista leaves LineColor empty. The Partial and TextOnly offsets in SearchNodes likewise
    /// ignore ShowLines under Vista.
    /// </summary>
    protected override void SetVistaColorStyle()
    {
      base.SetVistaColorStyle();
      this.currentListColorStyle.LineColor = Color.Empty;
      this.currentListColorStyle.NodePosColor = Color.Black;
    }

    private void SetVistaExpandBoxStyle()
    {
      this.currentExpandBoxStyle.BackColor = Color.White;
      this.currentExpandBoxStyle.BorderColor = Color.DarkGray;
      this.currentExpandBoxStyle.ButtonColor = Color.Black;
    }

    /// <summary>
    /// An empty theme name falls back to the default colors. Otherwise the line color is picked
    /// from CommonMethods.xpColorName, and any name other than the two listed takes the
    /// default-case color.
    /// </summary>
    protected override void SetXPColorStyle()
    {
      base.SetXPColorStyle();
      if (CommonMethods.xpThemeName == "")
      {
        this.SetDefaultColorStyle();
      }
      else
      {
        switch (CommonMethods.xpColorName)
        {
          case "homestead":
            this.currentListColorStyle.LineColor = Color.FromArgb(142, 153, 125);
            break;
          case "metallic":
            this.currentListColorStyle.LineColor = Color.FromArgb(148, 149, 162);
            break;
          default:
            this.currentListColorStyle.LineColor = Color.FromArgb(120, 152, 181);
            break;
        }
        this.currentListColorStyle.NodePosColor = Color.Black;
      }
    }

    /// <summary>
    /// Uses the same theme and color-name switch as SetXPColorStyle, but for the expand box colors.
    /// An empty theme name falls back to the defaults.
    /// </summary>
    private void SetXPExpandBoxStyle()
    {
      if (CommonMethods.xpThemeName == "")
      {
        this.SetDefaultExpandBoxStyle();
      }
      else
      {
        switch (CommonMethods.xpColorName)
        {
          case "homestead":
            this.currentExpandBoxStyle.BackColor = Color.FromArgb(233, 230, 224);
            this.currentExpandBoxStyle.BackFadeColor = Color.White;
            this.currentExpandBoxStyle.BorderColor = Color.FromArgb(142, 153, 125);
            break;
          case "metallic":
            this.currentExpandBoxStyle.BackColor = Color.FromArgb(230, 233, 238);
            this.currentExpandBoxStyle.BackFadeColor = Color.White;
            this.currentExpandBoxStyle.BorderColor = Color.FromArgb(148, 149, 162);
            break;
          default:
            this.currentExpandBoxStyle.BackColor = Color.FromArgb(225, 221, 213);
            this.currentExpandBoxStyle.BackFadeColor = Color.White;
            this.currentExpandBoxStyle.BorderColor = Color.FromArgb(120, 152, 181);
            break;
        }
      }
    }

    /// <summary>
    /// A designer serialization hook, found by the ShouldSerialize naming convention. The property
    /// is written only when its backing style exists and reports a change; a null style is never
    /// serialized. The ShouldSerialize methods below follow the same pattern.
    /// </summary>
    private bool ShouldSerializeColorStyle()
    {
      if (this._colorStyle != null)
        return this._colorStyle.IsStyleChanged();
      return false;
    }

    private bool ShouldSerializeDisabledNodeStyle()
    {
      if (this._disabledItemStyle != null)
        return this._disabledItemStyle.IsStyleChanged();
      return false;
    }

    private bool ShouldSerializeExpandBoxStyle()
    {
      if (this._expandBoxStyle != null)
        return this._expandBoxStyle.IsStyleChanged();
      return false;
    }

    private bool ShouldSerializeFocusedNodeStyle()
    {
      if (this._focusedItemStyle != null)
        return this._focusedItemStyle.IsStyleChanged();
      return false;
    }

    private bool ShouldSerializeFormatStyle()
    {
      if (this._formatStyle != null)
        return this._formatStyle.IsStyleChanged();
      return false;
    }

    private bool ShouldSerializeHoverNodeStyle()
    {
      if (this._hoverItemStyle != null)
        return this._hoverItemStyle.IsStyleChanged();
      return false;
    }

    private bool ShouldSerializeNodeFormatStyle()
    {
      if (this._itemFormatStyle != null)
        return this._itemFormatStyle.IsStyleChanged();
      return false;
    }

    private bool ShouldSerializeNormalNodeStyle()
    {
      if (this._normalItemStyle != null)
        return this._normalItemStyle.IsStyleChanged();
      return false;
    }

    private bool ShouldSerializeSelectedNodeStyle()
    {
      if (this._selectedItemStyle != null)
        return this._selectedItemStyle.IsStyleChanged();
      return false;
    }

    /// <summary>
    /// Does nothing when Sorting is None. Otherwise it sorts the roots and then every subtree,
    /// using either the custom comparer or a new ListBaseItemComparer built from Sorting and
    /// ComparerObjectType.
    /// </summary>
    public override void Sort()
    {
      if (this.Sorting == SortOrder.None)
        return;
      if (this._itemComparer != null)
      {
        this._nodes.Sort(this._itemComparer);
        foreach (TreeNode node in this._nodes)
          this.SortChildNodes(node, this._itemComparer);
        // The flat list records node order, so it is rebuilt after sorting, and the layout is
        // recomputed from the current list derived from it.
        this.UpdateFlatList();
        this.UpdateLayout();
      }
      else
      {
        ListBase.ListBaseItemComparer itemComparer = new ListBase.ListBaseItemComparer(this.Sorting, this.ComparerObjectType);
        this._nodes.Sort((IComparer) itemComparer);
        foreach (TreeNode node in this._nodes)
          this.SortChildNodes(node, (IComparer) itemComparer);
        this.UpdateFlatList();
        this.UpdateLayout();
      }
    }

    /// <summary>
    /// Sorts each level before recursing into its children, so the recursion depth equals the tree
    /// depth.
    /// </summary>
    private void SortChildNodes(TreeNode parentNode, IComparer comparer)
    {
      parentNode.Nodes.Sort(comparer);
      foreach (TreeNode node in parentNode.Nodes)
        this.SortChildNodes(node, comparer);
    }

    /// <summary>
    /// Records a possible drag without starting one. It stores the node and a rectangle of the
    /// system drag size centred on the mouse, and draggingStarted stays false. For example, a 4x4
    /// drag size at (100, 50) gives a rectangle starting at (98, 48). A drag, drag-over or edit
    /// already in progress returns false and leaves the state untouched.
    /// </summary>
    private bool StartDragNode(Point mousePos, TreeNode node)
    {
      if (this.draggingStarted || this.dragOverInProcess || this.editInProcess)
        return false;
      this.dragObject = (object) null;
      // Past this point, every false return leaves dragObject null, and the no-node case also
      // empties dragRect.
      if (!this.AllowDrag)
        return false;
      if (this.DragDropMode == DragDropMode.Predefined && (Control.MouseButtons & MouseButtons.Left) != MouseButtons.Left)
        return false;
      if (node != null)
      {
        this.dragObject = (object) node;
        this.draggingStarted = false;
        this.dragRect = new Rectangle(new Point(mousePos.X - SystemInformation.DragSize.Width / 2, mousePos.Y - SystemInformation.DragSize.Height / 2), SystemInformation.DragSize);
        return true;
      }
      this.dragRect = Rectangle.Empty;
      return false;
    }

    /// <summary>
    /// Starts the label-edit delay timer when a left click lands on the selected node that is also
    /// prevEditItem, with LabelEdit on and outside design mode. It returns true only when this call
    /// started the timer. A drag, drag-over or edit in progress blocks it.
    /// </summary>
    private bool StartNodeEdit(TreeNode node, MouseButtons buttons)
    {
      bool flag1 = false;
      if ((buttons & MouseButtons.Left) != MouseButtons.Left || this.draggingStarted || (this.dragOverInProcess || this.editInProcess))
        return flag1;
      if (!(!this.DesignMode && this.LabelEdit && (node != null && node == this._selectedNode)) || this._selectedNode != this.prevEditItem)
        return flag1;
      // labelTimerValue is reset on every qualifying click, even when the timer is already
      // running.
      this.labelTimerValue = 0;
      if (this._selectedNode != null)
      {
        if (!this.labelTimer.Enabled)
        {
          this.labelTimer.Start();
          this.labelTimer.Enabled = true;
          flag1 = true;
        }
      }
      else
        this.EndEdit((TreeNode) null);
      return flag1;
    }

    /// <summary>
    /// Ends fading on every node in the current list and repaints once; an empty list skips the
    /// repaint.
    /// </summary>
    public override void StopFadingEffect()
    {
      if (this._currentList.Count <= 0)
        return;
      foreach (TreeNode current in this._currentList)
        current.EndFadingEffect();
      this.Invalidate();
    }

    /// <summary>
    /// Blocks selection while updates are suspended; both ResumeUpdate overloads set allowSelection
    /// back to true.
    /// </summary>
    public override void SuspendUpdate()
    {
      this.allowSelection = false;
      base.SuspendUpdate();
    }

    public override void SuspendUpdate(bool includeDrawing)
    {
      this.allowSelection = false;
      base.SuspendUpdate(includeDrawing);
    }

    /// <summary>
    /// Rebuilds the effective colors from scratch. It resets both current styles, applies defaults,
    /// then applies either the VisualStyle preset (when UseTheme is on) or the user's ColorStyle.
    /// With a theme, the user's ColorStyle is not applied at all. Without one, the tree-level style
    /// is filled first and then merged into the control-level style through the base method.
    /// </summary>
    protected override void UpdateColorStyle()
    {
      this.currentColorStyle.Reset();
      this.currentListColorStyle.Reset();
      this.SetDefaultColorStyle();
      // GetActiveTheme is called only when UseTheme is set, before the XP preset reads
      // CommonMethods' theme names.
      if (this.UseTheme)
        CommonMethods.GetActiveTheme();
      if (this.UseTheme)
      {
        switch (this.VisualStyle)
        {
          case VisualStyle.Classic:
            this.SetClassicColorStyle();
            break;
          case VisualStyle.XP:
            this.SetXPColorStyle();
            break;
          case VisualStyle.Vista:
            this.SetVistaColorStyle();
            break;
        }
      }
      else
      {
        this.SetColorStyle((TreeViewColorStyle) this.currentListColorStyle, this._colorStyle);
        base.SetColorStyle((ControlColorStyle) this.currentColorStyle, (ControlColorStyle) this.currentListColorStyle);
      }
    }

    /// <summary>
    /// Places the hosted controls of one node in ContentPanel coordinates. Each content bound is
    /// shifted by the panel's offset inside the display rectangle and by the scroll position. For
    /// example, content at (120, 40) with a panel offset of (2, 2) and scroll (0, 30) lands at
    /// (118, 8). ControlImageCaptured is reset to None on every content object, including objects
    /// that are not controls.
    /// </summary>
    internal void UpdateControlLayout(TreeNode node)
    {
      Rectangle rectangle1 = Rectangle.Empty;
      this.ContentPanel.PointToClient(Control.MousePosition);
      Point point = new Point(this.panelClientRect.X - this.displayRect.X, this.panelClientRect.Y - this.displayRect.Y);
      Control control = (Control) null;
      foreach (ContentObject contentObject in node.ContentObjects)
      {
        contentObject.ControlImageCaptured = ControlImageCaptured.None;
        if (contentObject.Type == ContentObjectType.Control)
        {
          control = (Control) contentObject.Content;
          rectangle1 = new Rectangle((int) contentObject.Bounds.X - point.X - this.scrollPos.X, (int) contentObject.Bounds.Y - point.Y - this.scrollPos.Y, control.Width, control.Height);
          control.Location = rectangle1.Location;
          // While scrolling, a control that is already shown is only moved, not re-added or
          // re-shown.
          if (!this.scrollInProcess || !this.IsControlAlreadyShown(control))
          {
            this.ContentPanel.Controls.Add(control);
            control.Show();
          }
        }
      }
    }

    /// <summary>
    /// Uses the same layering as UpdateColorStyle: reset, defaults, then the VisualStyle preset
    /// when UseTheme is on, or else the user's ExpandBoxStyle. It does not call GetActiveTheme, so
    /// the XP preset uses whatever theme names CommonMethods already holds.
    /// </summary>
    private void UpdateCurrentExpandBoxStyle()
    {
      this.currentExpandBoxStyle.Reset();
      this.SetDefaultExpandBoxStyle();
      if (this.UseTheme)
      {
        switch (this.VisualStyle)
        {
          case VisualStyle.Classic:
            this.SetClassicExpandBoxStyle();
            break;
          case VisualStyle.XP:
            this.SetXPExpandBoxStyle();
            break;
          case VisualStyle.Vista:
            this.SetVistaExpandBoxStyle();
            break;
        }
      }
      else
        this.SetExpandBoxStyle(this._expandBoxStyle);
    }

    /// <summary>
    /// Lays out only the rows that fit in the viewport, starting at the row index held in
    /// _currentScrollPos.Y. ContentPanel is hidden for the whole pass, so child controls are moved
    /// and re-added while it is hidden. The method first resets rows that left the window since the
    /// last pass. It then walks down from the top row, laying out rows that are unplaced or
    /// misplaced, and widens listSize to the widest row.
    /// </summary>
    private void UpdateCurrentLayout(UpdateAction updateFlag)
    {
      this.ContentPanel.Hide();
      // When updateFlag shares any bit with the mask 124, every hosted control except the label
      // editor is removed; UpdateControlLayout re-adds them for the rows laid out below. The loop
      // iterates backward so removals do not shift the indexes still to be visited.
      if (((int) updateFlag & 124) > 0)
      {
        for (int index = this.ContentPanel.Controls.Count - 1; index >= 0; --index)
        {
          if (this.ContentPanel.Controls[index] != this.itemLabelControl)
            this.ContentPanel.Controls.RemoveAt(index);
        }
      }
      this.currentItemCount = 0;
      if (this._currentList.Count > 0)
      {
        // The current top index is saved so that the next pass can compare it with
        // prevCurrentIndex to tell which way the list scrolled.
        int passStartIndex = this._currentScrollPos.Y;
        int viewportBottom = this.scrollPos.Y + this.panelClientRect.Y + this.panelClientRect.Height;
        if (this.firstDrawItem == null || !this._currentList.Contains(this.firstDrawItem))
          this.firstDrawItem = this._currentList[0];
        if (this.firstDrawItem != null)
        {
          int resetStart = 0;
          int resetEnd = this._currentList.Count;
          // When scrolled down, rows from the old top to the new top are reset; for example, a
          // move from 3 to 10 resets rows 3 through 10.
          if (this.prevCurrentIndex < this._currentScrollPos.Y)
          {
            resetStart = this.prevCurrentIndex;
            if (resetStart < 0)
              resetStart = 0;
            resetEnd = this._currentScrollPos.Y;
            if (resetEnd < 0)
              resetEnd = 0;
          }
          else if (this.prevCurrentIndex > this._currentScrollPos.Y)
          {
            // When scrolled up, rows that lay within initialItemCount of the old top but past the
            // new window are reset, clamped to Count. For example, a move from 10 to 3 with
            // initialItemCount 20 and Count 100 resets rows 23 through 30.
            resetStart = this._currentScrollPos.Y + this.initialItemCount;
            if (resetStart > this._currentList.Count)
              resetStart = this._currentList.Count;
            resetEnd = this.prevCurrentIndex + this.initialItemCount;
            if (resetEnd > this._currentList.Count)
              resetEnd = this._currentList.Count;
          }
          // Out-of-range bounds fall back to a full reset of the list. When nothing scrolled,
          // resetStart stays 0 and resetEnd becomes Count - 1, so every row is reset.
          if (resetStart < 0 || resetStart > this._currentList.Count - 1)
            resetStart = 0;
          if (resetEnd < 0 || resetEnd > this._currentList.Count - 1)
            resetEnd = this._currentList.Count - 1;
          // The reset loop stops early at a row whose bounds lie below viewportBottom, which is
          // still computed from the scrollPos before this pass.
          for (int resetIndex = resetStart; resetIndex <= resetEnd; ++resetIndex)
          {
            this._currentList[resetIndex].ResetLayout();
            if (this._currentList[resetIndex].Bounds.Y > viewportBottom)
              break;
          }
        }
        this.UpdateCurrentItemParentFormatStyle();
        this.prevCurrentIndex = passStartIndex;
        // The row at the scroll index becomes the first one drawn. An out-of-range index keeps the
        // earlier firstDrawItem, or falls back to row 0 if that item is gone.
        int topIndex = this._currentScrollPos.Y;
        if (topIndex >= 0 && topIndex < this._currentList.Count)
          this.firstDrawItem = this._currentList[topIndex];
        if (this.firstDrawItem == null || !this._currentList.Contains(this.firstDrawItem))
          this.firstDrawItem = this._currentList[0];
        if (this.firstDrawItem != null)
        {
          Size size = Size.Empty;
          Point nextLocation = this.panelClientRect.Location;
          if (this.RightToLeft == RightToLeft.Yes)
            nextLocation.X += this.panelClientRect.Width;
          // The top row starts just below the row above it, at that row's bottom plus the node
          // spacing; at index 0 it starts at the panel top. For example, a row above at Y 80 with
          // height 20 and spacing 1 gives 101. scrollPos.Y is then set to that Y, and the viewport
          // bottom is recomputed from it.
          int aboveTopIndex = topIndex - 1;
          if (aboveTopIndex >= 0 && aboveTopIndex < this._currentList.Count)
            nextLocation.Y = this._currentList[aboveTopIndex].Bounds.Y + this._currentList[aboveTopIndex].Bounds.Height + this._nodeSpacing;
          this.scrollPos.Y = nextLocation.Y;
          viewportBottom = this.scrollPos.Y + this.panelClientRect.Y + this.panelClientRect.Height;
          for (int rowIndex = topIndex; rowIndex < this._currentList.Count; ++rowIndex)
          {
            if (nextLocation.Y > viewportBottom)
              break;
            // Rows already at the expected Y with non-empty bounds are skipped, and only rows that
            // are laid out here count toward currentItemCount.
            if (this._currentList[rowIndex].Bounds.IsEmpty || nextLocation.Y != this._currentList[rowIndex].Bounds.Y)
            {
              this.UpdateCurrentItemFormatStyle(this._currentList[rowIndex]);
              // Each laid-out row advances Y by its top margin, measured height, bottom margin and
              // the node spacing. For example, margins of 2 and 2, a height of 18 and a spacing of
              // 1 advance Y by 23.
              nextLocation.Y += this.currentItemFormatStyle.Margin.Top;
              size = this.RightToLeft != RightToLeft.Yes ? this.UpdateNodeLayout(this._currentList[rowIndex], nextLocation) : this.UpdateNodeLayoutRL(this._currentList[rowIndex], nextLocation);
              nextLocation.Y += size.Height + this.currentItemFormatStyle.Margin.Bottom + this._nodeSpacing;
              if (this.listSize.Width < size.Width)
                this.listSize.Width = size.Width;
              this.UpdateControlLayout(this._currentList[rowIndex]);
              this.currentItemCount++;
            }
          }
        }
      }
      this.ContentPanel.Show();
    }

    /// <summary>
    /// Rebuilds the displayed list from the flat list in the same order. It keeps each node that
    /// passes CheckFilter, has IsParentExpanded true, and is visible (or any such node in
    /// DesignOnly mode). Every flat node has its layout reset and its _treeView set to this
    /// control, including nodes that are left out.
    /// </summary>
    internal void UpdateCurrentList()
    {
      this._currentList.ClearAll();
      for (int index = 0; index < this._flatNodes.Count; ++index)
      {
        this._flatNodes[index].ResetLayout();
        this._flatNodes[index]._treeView = this;
        TreeNode flatNode = this._flatNodes[index];
        if (this.CheckFilter(flatNode) && flatNode.IsParentExpanded() && (flatNode.Visible || this.DesignOnly))
          this._currentList.Add(flatNode);
      }
    }

    /// <summary>
    /// Flattens the tree by adding each root, then calling AddChildNodes for roots that have
    /// children, and then rebuilds the current list. fullNodeCount stays 0 during the rebuild and
    /// is set to the flat count only at the end.
    /// </summary>
    public void UpdateFlatList()
    {
      this._flatNodes.ClearAll();
      this.fullNodeCount = 0;
      if (this._nodes.Count > 0)
      {
        for (int i = 0; i < this._nodes.Count; ++i)
        {
          this._flatNodes.Add(this._nodes[i]);
          if (this._nodes[i].Nodes.Count > 0)
            this.AddChildNodes(this._nodes[i]);
        }
      }
      this.UpdateCurrentList();
      this.fullNodeCount = this._flatNodes.Count;
    }

    /// <summary>
    /// Unlike the color style, the format style has no theme branch: defaults, then the user's
    /// FormatStyle, then a merge into the control-level style.
    /// </summary>
    protected override void UpdateFormatStyle()
    {
      this.currentFormatStyle.Reset();
      this.currentListFormatStyle.Reset();
      this.SetDefaultFormatStyle();
      this.SetFormatStyle((TreeViewFormatStyle) this.currentListFormatStyle, this._formatStyle);
      base.SetFormatStyle((ControlFormatStyle) this.currentFormatStyle, (ControlFormatStyle) this.currentListFormatStyle);
    }

    /// <summary>
    /// Does its layout work only when allowUpdate is 0, and always ends by repositioning the scroll
    /// corner. It recomputes the client rectangle as the display rectangle minus the border inset
    /// and any visible scroll bars, and moves ContentPanel onto it. The horizontal bar is shown
    /// only when listSize is wider than the client width.
    /// </summary>
    protected void UpdateHorizontalScrollBar()
    {
      if (this.allowUpdate == 0)
      {
        this.isHScrollVisible = false;
        if (!this.Scrollable || !this.ShowHorizontalScroll)
        {
          if (this.hScroll != null)
          {
            this.hScroll.Value = 0;
            this.hScroll.Hide();
          }
          if (this.scrollCorner != null)
            this.scrollCorner.Hide();
        }
        else
        {
          // The inset is 2 pixels for squared corners, otherwise half the corner radius; for
          // example, a radius of 10 shrinks each side by 5.
          this.clientRect = this.displayRect;
          if (this.currentFormatStyle.BorderCornerShape.IsAllSquared)
            this.clientRect.Inflate(-2, -2);
          else
            this.clientRect.Inflate(-this.currentFormatStyle.BorderCornerRadius / 2, -this.currentFormatStyle.BorderCornerRadius / 2);
          if (this.vScroll != null && this.vScroll.Visible)
          {
            this.clientRect.Width -= this.vScroll.Width;
            if (this.RightToLeft == RightToLeft.Yes)
              this.clientRect.X += this.vScroll.Width;
          }
          // The horizontal bar's height is subtracted according to its visibility before this
          // pass; isHScrollVisible was just cleared, but the bar itself has not been changed yet.
          if (this.hScroll != null && this.hScroll.Visible)
            this.clientRect.Height -= this.hScroll.Height;
          if (this.ContentPanel != null)
            this.ContentPanel.Bounds = this.clientRect;
          // panelClientRect is the same area in ContentPanel's own coordinates, so its origin is
          // (0, 0).
          this.panelClientRect = new Rectangle(0, 0, this.clientRect.Width, this.clientRect.Height);
          Rectangle rectangle = this.displayRect;
          if (this.currentFormatStyle.BorderCornerShape.IsAllSquared)
            rectangle.Inflate(-2, -2);
          else
            rectangle.Inflate(-this.currentFormatStyle.BorderCornerRadius / 2, -this.currentFormatStyle.BorderCornerRadius / 2);
          if (this.hScroll != null && this.clientRect.Width > 0 && this.clientRect.Height > 0)
          {
            if (this.listSize.Width > this.clientRect.Width)
            {
              this.isHScrollVisible = true;
              if (this.Enabled)
                this.hScroll.Enabled = true;
              this.hScroll.Show();
              // Maximum is the overflow width. For example, a listSize width of 500 and a client
              // width of 300 give Maximum 200, LargeChange 300 and SmallChange 20.
              this.hScroll.Maximum = this.listSize.Width - this.clientRect.Width;
              if (this.clientRect.Width > 0)
                this.hScroll.LargeChange = this.clientRect.Width;
              else
                this.hScroll.LargeChange = 0;
              if (this.listSize.Width > this.clientRect.Width)
                this.hScroll.SmallChange = (this.listSize.Width - this.clientRect.Width) / 10;
              else
                this.hScroll.SmallChange = 0;
            }
            else
            {
              // The content fits, so the bar scrolls back to 0 and hides.
              this.hScroll.Value = 0;
              this.hScroll.Hide();
            }
            // The bar sits along the inset bottom edge. In right-to-left mode it shifts right past
            // a visible vertical bar, and it is shortened by that bar's width whenever the
            // vertical bar is visible.
            this.hScroll.Location = new Point(rectangle.X, rectangle.Y + rectangle.Height - this.hScroll.Height);
            if (this.RightToLeft == RightToLeft.Yes && this.vScroll.Visible)
              this.hScroll.Location = new Point(rectangle.X + this.vScroll.Width, rectangle.Y + rectangle.Height - this.hScroll.Height);
            if (this.vScroll.Visible)
              this.hScroll.Size = new Size(rectangle.Width - this.vScroll.Width, this.hScroll.Height);
            else
              this.hScroll.Size = new Size(rectangle.Width, this.hScroll.Height);
          }
        }
      }
      this.SetBtnScrollPos();
    }

    /// <summary>
    /// The parameterless form requests a full update with UpdateAction.All.
    /// </summary>
    public override void UpdateLayout()
    {
      this.UpdateLayout(UpdateAction.All);
    }
  }
}
