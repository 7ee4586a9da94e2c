/*
 * Draws and manages a scrollable, owner-drawn list of ListControlItem objects. The control owns a
 * horizontal and a vertical ScrollBar, a corner box and an InnerPanel; all mouse, key, drag and
 * paint events from the panel are sent back to this control's own On* overrides, so panel
 * coordinates reach every hit test. UpdateLayout measures each visible item into content
 * coordinates (Bounds, ImageRect, TextRect) and sizes the scroll bars; drawing and hit testing
 * subtract scrollPos, which the scroll bars' ValueChanged handlers keep in step. Before each item
 * is measured or drawn, its colors and format are resolved into the shared scratch styles
 * currentItemColorStyle and currentItemFormatStyle. Four 100–450 ms timers count elapsed time to
 * drive hover selection, type-ahead search, item tooltips and auto-scroll while dragging, and the
 * item collection's events pass through ItemChanging and ItemChanged to raise the public events,
 * re-sort and re-layout.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using VelmeTor.TreeView;
using VelmeTor.TreeView.Controls;
using VelmeTor.TreeView.Controls.Collections;
using VelmeTor.TreeView.Controls.Design;
using VelmeTor.TreeView.Controls.Style;
using VelmeTor.TreeView.Containers;
using VelmeTor.TreeView.Drawing;
using VelmeTor.TreeView.Collections;
using VelmeTor.TreeView.Tree;
using VelmeTor.TreeView.Tree.Style;
using VelmeTor.TreeView.Style;

namespace VelmeTor.TreeView.Controls
{
    /// <summary>
    /// Inherits from CommonControlBase, whose clientRect, displayRect, allowPaint, allowUpdate,
    /// currentColorStyle and currentFormatStyle are read and written here. The designer attribute
    /// links the control to ListControlDesigner, and the empty-list design-time paint text points
    /// users to it.
    /// </summary>
    [ToolboxBitmap(typeof(ListControl)), DefaultProperty("Items"), Designer(typeof(ListControlDesigner))]
    public class ListControl : CommonControlBase
    {
        private bool _allowDrag;
        /// <summary>
        /// Child panel that the items are painted on. Its own coordinate space is panelClientRect,
        /// whose origin is always (0,0), and the outer control only paints the background and
        /// border around it.
        /// </summary>
        private InnerPanel _contentPanel;
        private ComparerObjectType _comparerObjectType;
        protected ListItemColorStyle _disabledItemStyle;
        private DragDropMode _dragDropMode;
        private FadingEffect _fadingEffect;
        private FadingSpeed _fadingSpeed;
        protected ListItemColorStyle _focusedItemStyle;
        private bool _hideSelection;
        /// <summary>
        /// Item under the mouse pointer. During a drag the same field holds the drop target that
        /// DrawDropPos marks, which is why GetHoverItem returns null while a drag is in progress.
        /// </summary>
        private ListControlItem _hoverItem;
        protected ListItemColorStyle _hoverItemStyle;
        private bool _hoverSelection;
        private int _imageIndex;
        private ImageList _imageList;
        /// <summary>
        /// Optional user comparer set through ListItemSorter. When it is non-null, Sort uses it in
        /// place of the built-in SortTag comparer.
        /// </summary>
        protected IComparer _itemComparer;
        protected ListItemFormatStyle _itemFormatStyle;
        private ListItemHighlightType _itemHighlightType;
        private ListControlItemCollection _items;
        private int _itemSpacing;
        private KeySearchMode _keySearchMode;
        protected ListItemColorStyle _normalItemStyle;
        private bool _scrollable;
        private ScrollBarStyle _scrollBarStyle;
        private ListControlItem _selectedItem;
        protected ListItemColorStyle _selectedItemStyle;
        private bool _showDropMarker;
        private bool _showToolTips;
        private SortOrder _sorting;
        private ToolTipStyle _toolTipStyle;
        /// <summary>
        /// Scratch counter that the VisibleCount getter clears and CountVisibleItems increments on
        /// every read. It holds no value between reads.
        /// </summary>
        protected int _visibleCount;
        private WatermarkImage _watermarkImage;
        /// <summary>
        /// Mean height per visible item from the last layout, listSize.Height / itemCount. For
        /// example, three 20 px items with ItemSpacing 3 give 69 - 2 = 67 px, so the mean is about
        /// 22.3.
        /// </summary>
        private float avgItemHeight;
        /// <summary>
        /// Scratch style that UpdateCurrentItemColorStyle overwrites for one item at a time. Its
        /// contents are valid only for the item most recently passed in, so any draw or measure
        /// step must refresh it first.
        /// </summary>
        protected ListItemColorStyle currentItemColorStyle;
        protected ListItemFormatStyle currentItemFormatStyle;
        /// <summary>
        /// Scratch format style for the control-level item format alone, refreshed by
        /// UpdateCurrentItemParentFormatStyle at the start of each layout pass.
        /// </summary>
        protected ListItemFormatStyle currentItemParentFormatStyle;
        protected ScrollBarStyle currentScrollBarStyle;
        /// <summary>
        /// Items handed to DoDragDrop in Predefined mode. StartDragItem fills it with the pressed
        /// item; it stays null in Custom mode.
        /// </summary>
        protected ObjectCollection dragCollection;
        /// <summary>
        /// Box of SystemInformation.DragSize centered on the press point. A drag only begins once
        /// the pointer leaves it, so small jitters during a click do not start one.
        /// </summary>
        protected Rectangle dragRect;
        /// <summary>
        /// True after this control has begun dragging its own item. dragOverInProcess is the
        /// matching flag for any drag that is currently over this control.
        /// </summary>
        protected bool draggingStarted;
        protected object dragObject;
        protected bool dragOverInProcess;
        /// <summary>
        /// Item that DrawItems starts from. vScroll_ValueChanged moves it along the list so
        /// painting skips items far above the view; UpdateLayout resets it to the first item.
        /// </summary>
        protected ListControlItem firstDrawItem;
        /// <summary>
        /// Largest scaled image size among all items. Every item reserves a column of this width,
        /// so texts line up even when some items have no image.
        /// </summary>
        protected Size imgSize;
        /// <summary>
        /// Set while the user drags a scroll bar thumb, and set to the wheel state on vertical
        /// value changes. Code elsewhere in the assembly can read it.
        /// </summary>
        internal bool hoverStop;
        /// <summary>
        /// Hover-selection timer. hoverTimerValue adds up its 100 ms ticks until the hovered item
        /// is selected.
        /// </summary>
        protected System.Windows.Forms.Timer hoverTimer;
        protected int hoverTimerValue;
        protected ScrollBar hScroll;
        private bool isHScrollVisible;
        private bool isVScrollVisible;
        /// <summary>
        /// Number of visible items counted in the last UpdateLayout. It is the divisor for
        /// avgItemHeight and for the vertical SmallChange.
        /// </summary>
        protected int itemCount;
        protected ToolTip itemToolTip;
        protected System.Windows.Forms.Timer keyTimer;
        protected int keyTimerValue;
        /// <summary>
        /// Total content size: the width of the widest visible item and the summed heights plus
        /// spacing. UpdateScrollBars compares it with clientRect.
        /// </summary>
        protected SizeF listSize;
        /// <summary>
        /// Height of the tallest item. DrawItems and vScroll_ValueChanged use it as a margin so
        /// items that are only partly scrolled into view are still drawn.
        /// </summary>
        protected int maxItemHeight;
        protected System.Windows.Forms.Timer mouseHoverTimer;
        protected int mouseHoverTimerValue;
        /// <summary>
        /// When true, OnMouseUp selects the item under the pointer. OnMouseDown clears it before
        /// selecting on the press itself.
        /// </summary>
        protected bool mouseupSelection;
        private ListControlItem prevHoverItem;
        /// <summary>
        /// Client area of the content panel, always at (0,0). Item rectangles are in content
        /// coordinates; subtracting scrollPos converts them to this space.
        /// </summary>
        protected Rectangle panelClientRect;
        protected ScrollBarCorner scrollCorner;
        /// <summary>
        /// Current scroll offsets, copied from the scroll bar values in the ValueChanged handlers
        /// and cleared when a bar is hidden.
        /// </summary>
        protected Point scrollPos;
        protected bool scrollInProcess;
        protected System.Windows.Forms.Timer scrollTimer;
        /// <summary>
        /// Characters typed so far for type-ahead search. ProcessCmdKey appends to it and
        /// keyTimer_Tick searches and clears it once typing pauses.
        /// </summary>
        protected string searchText;
        protected ScrollBar vScroll;
        public event ObjectEventHandler AfterSelect;
        public event ObjectCancelEventHandler BeforeSelect;
        public event ObjectEventHandler ItemAdded;
        public event ObjectCancelEventHandler ItemAdding;
        public event ItemDragEventHandler ItemDrag;
        public event ObjectEventHandler ItemMouseHover;
        public event ObjectEventHandler ItemRemoved;
        public event ObjectCancelEventHandler ItemRemoving;
        public event EventHandler ScrollBarVisibilityChanged;
        public event EventHandler ScrollPosChanged;
        /// <summary>
        /// Field defaults are set before Initialize because Initialize assigns the style properties
        /// and creates child controls that read some of these values.
        /// </summary>
        public ListControl()
        {
            this._comparerObjectType = ComparerObjectType.String;
            this._fadingSpeed = FadingSpeed.Normal;
            this._imageIndex = -1;
            this._itemHighlightType = ListItemHighlightType.Full;
            this._itemSpacing = 1;
            this._scrollable = true;
            this._showDropMarker = true;
            this.dragRect = Rectangle.Empty;
            this.imgSize = Size.Empty;
            this.listSize = SizeF.Empty;
            this.panelClientRect = Rectangle.Empty;
            this.scrollPos = Point.Empty;
            this.searchText = "";
            this.Initialize();
        }
        /// <summary>
        /// The panel handlers from here to the MouseWheel one re-raise each panel event on this
        /// control, so the overrides below hold all input logic. Mouse coordinates pass through
        /// unchanged and so stay in panel coordinates.
        /// </summary>
        private void _contentPanel_Click(object sender, EventArgs e)
        {
            this.OnClick(e);
        }
        private void _contentPanel_DoubleClick(object sender, EventArgs e)
        {
            this.OnDoubleClick(e);
        }
        private void _contentPanel_DragDrop(object sender, DragEventArgs e)
        {
            this.OnDragDrop(e);
        }
        private void _contentPanel_DragEnter(object sender, DragEventArgs e)
        {
            this.OnDragEnter(e);
        }
        private void _contentPanel_DragLeave(object sender, EventArgs e)
        {
            this.OnDragLeave(e);
        }
        private void _contentPanel_DragOver(object sender, DragEventArgs e)
        {
            this.OnDragOver(e);
        }
        private void _contentPanel_Enter(object sender, EventArgs e)
        {
            this.OnEnter(e);
        }
        /// <summary>
        /// Focus is moved from the inner panel to this control, so Focused checks and ProcessCmdKey
        /// work against the outer control.
        /// </summary>
        private void _contentPanel_GotFocus(object sender, EventArgs e)
        {
            this.Focus();
        }
        private void _contentPanel_KeyDown(object sender, KeyEventArgs e)
        {
            this.OnKeyDown(e);
        }
        private void _contentPanel_KeyPress(object sender, KeyPressEventArgs e)
        {
            this.OnKeyPress(e);
        }
        private void _contentPanel_KeyUp(object sender, KeyEventArgs e)
        {
            this.OnKeyUp(e);
        }
        private void _contentPanel_Leave(object sender, EventArgs e)
        {
            this.OnLeave(e);
        }
        private void _contentPanel_MouseCaptureChanged(object sender, EventArgs e)
        {
            this.OnMouseCaptureChanged(e);
        }
        private void _contentPanel_MouseClick(object sender, MouseEventArgs e)
        {
            this.OnMouseClick(e);
        }
        private void _contentPanel_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.OnMouseDoubleClick(e);
        }
        private void _contentPanel_MouseDown(object sender, MouseEventArgs e)
        {
            this.OnMouseDown(e);
        }
        private void _contentPanel_MouseEnter(object sender, EventArgs e)
        {
            this.OnMouseEnter(e);
        }
        private void _contentPanel_MouseHover(object sender, EventArgs e)
        {
            this.OnMouseHover(e);
        }
        private void _contentPanel_MouseLeave(object sender, EventArgs e)
        {
            this.OnMouseLeave(e);
        }
        private void _contentPanel_MouseMove(object sender, MouseEventArgs e)
        {
            this.OnMouseMove(e);
        }
        private void _contentPanel_MouseUp(object sender, MouseEventArgs e)
        {
            this.OnMouseUp(e);
        }
        private void _contentPanel_MouseWheel(object sender, MouseEventArgs e)
        {
            this.OnMouseWheel(e);
        }
        /// <summary>
        /// Paints the list onto the content panel. Nothing is drawn while allowPaint is non-zero.
        /// The watermark is drawn first so items cover it, and both scratch styles are refreshed
        /// before any text or item uses them.
        /// </summary>
        protected void _contentPanel_Paint(object sender, PaintEventArgs e)
        {
            if (base.allowPaint == 0)
            {
                CommonMethods.DrawWatermarkImage(e.Graphics, this.panelClientRect, this.WatermarkImage);
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                this.UpdateColorStyle();
                this.UpdateFormatStyle();
                // With no items, the control's Text is drawn in place of a list, or a hint at
                // design time.
                if (this._items.Count == 0)
                {
                    TextStyle style = new TextStyle();
                    style.Alignment = base.currentFormatStyle.TextAlign;
                    style.TextColor = base.currentColorStyle.TextColor;
                    style.Font = base.currentFormatStyle.Font;
                    style.ShadowColor = base.currentColorStyle.TextShadowColor;
                    style.Rendering = base.currentFormatStyle.TextRendering;
                    if (this.DesignMode)
                    {
                        this.DrawControlText(e.Graphics, "Right click to enter the ListControlEditor", style);
                        return;
                    }
                    this.DrawControlText(e.Graphics, this.Text, style);
                    return;
                }
                this.DrawItems(e.Graphics);
                // The drop marker is drawn last so it sits on top of the items. In Custom mode it
                // shows only while an outside drag is over the panel; otherwise it shows during
                // any drag except when the target is the dragged item itself.
                if (this.ShowDropMarker)
                {
                    if (this.DragDropMode == DragDropMode.Custom)
                    {
                        if (this.dragOverInProcess)
                        {
                            this.DrawDropPos(e.Graphics);
                        }
                    }
                    else if ((this.draggingStarted || this.dragOverInProcess) && (this.dragObject != this._hoverItem))
                    {
                        this.DrawDropPos(e.Graphics);
                    }
                }
            }
        }
        private void _contentPanel_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            this.OnQueryContinueDrag(e);
        }
        /// <summary>
        /// Adds one to _visibleCount when the whole item fits inside the panel. The rectangle is
        /// moved to the panel's X and width so only the vertical extent counts. Example: panel
        /// height 100, item at Y 90 and height 20 at scroll 0 spans 90–110 and is not counted.
        /// </summary>
        private void CountVisibleItems(ListControlItem item)
        {
            if (item.Visible)
            {
                Rectangle rectangle = item.Bounds;
                rectangle.X = this.panelClientRect.X;
                rectangle.Y -= this.scrollPos.Y;
                rectangle.Width = this.panelClientRect.Width;
                if (this.panelClientRect.Contains(rectangle))
                {
                    this._visibleCount++;
                }
            }
        }
        /// <summary>
        /// Removes every handler this control added to its styles, scroll bars, corner, items
        /// collection and panel, and stops the timers before base.Dispose. An event source holds a
        /// reference to each subscriber, so a shared style would otherwise keep calling into a
        /// disposed control, and a running timer would still fire Tick.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (this._scrollBarStyle != null)
            {
                this._scrollBarStyle.StyleChanged -= new StyleEventHandler(this.OnScrollBarStyleChanged);
            }
            if (this._toolTipStyle != null)
            {
                this._toolTipStyle.StyleChanged -= new StyleEventHandler(this.OnToolTipStyleChanged);
            }
            if (this._disabledItemStyle != null)
            {
                this._disabledItemStyle.StyleChanged -= new StyleEventHandler(this.OnStyleChanged);
            }
            if (this._hoverItemStyle != null)
            {
                this._hoverItemStyle.StyleChanged -= new StyleEventHandler(this.OnStyleChanged);
            }
            if (this._normalItemStyle != null)
            {
                this._normalItemStyle.StyleChanged -= new StyleEventHandler(this.OnStyleChanged);
            }
            if (this._selectedItemStyle != null)
            {
                this._selectedItemStyle.StyleChanged -= new StyleEventHandler(this.OnStyleChanged);
            }
            if (this._itemFormatStyle != null)
            {
                this._itemFormatStyle.StyleChanged -= new StyleEventHandler(this.OnStyleChanged);
            }
            if (this.hScroll != null)
            {
                this.hScroll.Scroll -= new EventHandler(this.hScroll_Scroll);
                this.hScroll.EndScroll -= new EventHandler(this.OnEndScroll);
                this.hScroll.ValueChanged -= new EventHandler(this.hScroll_ValueChanged);
                this.hScroll.VisibleChanged -= new EventHandler(this.hScroll_VisibleChanged);
            }
            if (this.vScroll != null)
            {
                this.vScroll.Scroll -= new EventHandler(this.vScroll_Scroll);
                this.vScroll.EndScroll -= new EventHandler(this.OnEndScroll);
                this.vScroll.ValueChanged -= new EventHandler(this.vScroll_ValueChanged);
                this.vScroll.VisibleChanged -= new EventHandler(this.vScroll_VisibleChanged);
            }
            if (this.scrollCorner != null)
            {
                this.scrollCorner.Paint -= new PaintEventHandler(this.scrollCorner_Paint);
            }
            if (this._items != null)
            {
                this._items.Adding -= new ObjectCollectionCancelEventHandler(this.OnItemCollectionAdding);
                this._items.Added -= new ObjectCollectionEventHandler(this.OnItemCollectionAdded);
                this._items.Cleared -= new EventHandler(this.OnItemCollectionCleared);
                this._items.Removing -= new ObjectCollectionCancelEventHandler(this.OnItemCollectionRemoving);
                this._items.Removed -= new ObjectCollectionEventHandler(this.OnItemCollectionRemoved);
            }
            // Panel handlers are removed through the same method list that LoadContentPanelEvents
            // uses, so any added handler must be listed in both places.
            this.UnloadContentPanelEvents();
            if (this.itemToolTip != null)
            {
                this.itemToolTip.EndShow();
            }
            // Each timer is disabled before its Tick handler is removed so no further tick arrives
            // after this point.
            if (this.hoverTimer != null)
            {
                if (this.hoverTimer.Enabled)
                {
                    this.hoverTimer.Enabled = false;
                    this.hoverTimer.Stop();
                }
                this.hoverTimer.Tick -= new EventHandler(this.hoverTimer_Tick);
            }
            if (this.keyTimer != null)
            {
                if (this.keyTimer.Enabled)
                {
                    this.keyTimer.Enabled = false;
                    this.keyTimer.Stop();
                }
                this.keyTimer.Tick -= new EventHandler(this.keyTimer_Tick);
            }
            if (this.mouseHoverTimer != null)
            {
                if (this.mouseHoverTimer.Enabled)
                {
                    this.mouseHoverTimer.Enabled = false;
                    this.mouseHoverTimer.Stop();
                }
                this.mouseHoverTimer.Tick -= new EventHandler(this.mouseHoverTimer_Tick);
            }
            if (this.scrollTimer != null)
            {
                if (this.scrollTimer.Enabled)
                {
                    this.scrollTimer.Enabled = false;
                    this.scrollTimer.Stop();
                }
                this.scrollTimer.Tick -= new EventHandler(this.scrollTimer_Tick);
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Draws text inside clientRect shrunk by 10 px on each side, using the alignment from the
        /// text style. Nothing is drawn for null or empty text or a null style.
        /// </summary>
        protected void DrawControlText(Graphics g, string text, TextStyle tStyle)
        {
            if (!string.IsNullOrEmpty(text) && (tStyle != null))
            {
                g.TextRenderingHint = tStyle.Rendering;
                StringFormat format = new StringFormat();
                format.Alignment = CommonMethods.GetHorizontalAlignment(tStyle.Alignment);
                format.LineAlignment = CommonMethods.GetVerticalAlignment(tStyle.Alignment);
                RectangleF layoutRectangle = this.clientRect;
                layoutRectangle.Inflate(-10f, -10f);
                SolidBrush brush = new SolidBrush(tStyle.ShadowColor);
                // When the shadow and text colors match, one pass is enough. Otherwise the shadow
                // is drawn 1 px down-right and the text 0.5 px up-left of the base spot. Example:
                // base X 10 gives a shadow at 11 and text at 9.5.
                if (tStyle.TextColor == tStyle.ShadowColor)
                {
                    g.DrawString(text, tStyle.Font, brush, layoutRectangle, format);
                }
                else
                {
                    layoutRectangle.X += 1f;
                    layoutRectangle.Y += 1f;
                    g.DrawString(text, tStyle.Font, brush, layoutRectangle, format);
                    brush.Color = tStyle.TextColor;
                    layoutRectangle.X -= 1.5f;
                    layoutRectangle.Y -= 1.5f;
                    g.DrawString(text, tStyle.Font, brush, layoutRectangle, format);
                }
                brush.Dispose();
            }
        }
        /// <summary>
        /// Draws the insertion marker: a 2 px line in the text color with small filled triangles at
        /// both ends. Which gap is marked depends on the pointer's distance from the hovered item's
        /// edges, using the same 5 px bands as GetDropPos. Clipping is reset and anti-aliasing is
        /// turned off for crisp lines, then the previous smoothing mode is restored.
        /// </summary>
        private void DrawDropPos(Graphics g)
        {
            if (this._hoverItem != null)
            {
                // The whole panel must be drawable, because the marker may lie in the spacing
                // between items, just outside the hovered item's rectangle.
                g.ResetClip();
                Pen pen = new Pen(base.currentColorStyle.TextColor, 2f);
                Point mousePos = this.ContentPanel.PointToClient(Control.MousePosition);
                SmoothingMode smoothingMode = g.SmoothingMode;
                g.SmoothingMode = SmoothingMode.Default;
                GraphicsPath path = new GraphicsPath();
                Rectangle r = this._hoverItem.Bounds;
                r.X = this.panelClientRect.X;
                r.Width = this.panelClientRect.Width - 2;
                RectangleF rect = (RectangleF) r;
                Brush brush = new SolidBrush(base.currentColorStyle.TextColor);
                // r.Y stays in content coordinates; scrollPos.Y is subtracted here and in the
                // drawing calls below, so the marker lines up with the item at any scroll position.
                if (mousePos.Y > ((r.Y + r.Height) - this.scrollPos.Y) - 5)
                {
                    // Pointer within 5 px of the hovered item's bottom edge: the line is drawn
                    // half the item spacing below the item. Example: bottom at 60, scroll 0,
                    // spacing 3 gives a line at y 61 (integer halving).
                    g.DrawLine(pen, r.X, ((r.Y + r.Height) - this.scrollPos.Y) + (this._itemSpacing / 2), (r.X + r.Width) + 1, ((r.Y + r.Height) - this.scrollPos.Y) + (this._itemSpacing / 2));
                    rect.Y += ((rect.Height - this.scrollPos.Y) - 3.5f) + (this._itemSpacing / 2);
                    rect.Height = rect.Width = 6f;
                    // For the last item, each arrowhead path stops at mid-height, so only the
                    // upper half of each triangle is filled; every other item gets a full
                    // triangle.
                    if (this._hoverItem.Index == (this._items.Count - 1))
                    {
                        path.AddLine(rect.X, rect.Y, rect.X + (rect.Width / 2f), rect.Y + (rect.Height / 2f));
                        path.AddLine(rect.X + (rect.Width / 2f), rect.Y + (rect.Height / 2f), rect.X, rect.Y + (rect.Height / 2f));
                        path.AddLine(rect.X, rect.Y + (rect.Height / 2f), rect.X, rect.Y);
                        g.FillPath(brush, path);
                        rect.X += r.Width - 6;
                        rect.Y -= 0.5f;
                        rect.Height = rect.Width = 7f;
                        path.Reset();
                        path.AddLine((rect.X + rect.Width), rect.Y, rect.X + (rect.Width / 2f), rect.Y + (rect.Height / 2f));
                        path.AddLine((rect.X + (rect.Width / 2f)), (rect.Y + (rect.Height / 2f)), (rect.X + rect.Width) + 0.5f, (rect.Y + (rect.Height / 2f)));
                        path.AddLine((rect.X + rect.Width), rect.Y + (rect.Height / 2f), rect.X + rect.Width, rect.Y);
                        g.FillPath(brush, path);
                    }
                    else
                    {
                        path.AddLine(rect.X, rect.Y, rect.X + (rect.Width / 2f), rect.Y + (rect.Height / 2f));
                        path.AddLine(rect.X + (rect.Width / 2f), rect.Y + (rect.Height / 2f), rect.X, rect.Y + rect.Height);
                        path.AddLine(rect.X, rect.Y + rect.Height, rect.X, rect.Y);
                        g.FillPath(brush, path);
                        rect.X += r.Width - 6;
                        rect.Y -= 0.5f;
                        rect.Height = rect.Width = 7f;
                        path.Reset();
                        path.AddLine((rect.X + rect.Width), rect.Y, rect.X + (rect.Width / 2f), rect.Y + (rect.Height / 2f));
                        path.AddLine((rect.X + (rect.Width / 2f)), (rect.Y + (rect.Height / 2f)), (rect.X + rect.Width), (rect.Y + rect.Height));
                        path.AddLine((rect.X + rect.Width), rect.Y + rect.Height, rect.X + rect.Width, rect.Y);
                        g.FillPath(brush, path);
                    }
                }
                else if (mousePos.Y < ((r.Y - this.scrollPos.Y) + 5))
                {
                    // Pointer within 5 px of the top edge of an item that is not first. The marker
                    // goes at the bottom of the nearest earlier visible item, which is the same
                    // gap. If no earlier item is visible, r keeps the hovered item's rectangle.
                    if (this._hoverItem.Index > 0)
                    {
                        for (int j = this._hoverItem.Index - 1; j >= 0; j--)
                        {
                            if (this._items[j].Visible)
                            {
                                r = this._items[j].Bounds;
                                r.X = this.panelClientRect.X;
                                r.Width = this.panelClientRect.Width - 2;
                                break;
                            }
                        }
                        g.DrawLine(pen, r.X, ((r.Y + r.Height) - this.scrollPos.Y) + (this._itemSpacing / 2), r.X + r.Width, ((r.Y + r.Height) - this.scrollPos.Y) + (this._itemSpacing / 2));
                        rect = (RectangleF) r;
                        rect.Y += ((rect.Height - this.scrollPos.Y) - 3.5f) + (this._itemSpacing / 2);
                        rect.Height = rect.Width = 6f;
                        path.AddLine(rect.X, rect.Y, rect.X + (rect.Width / 2f), rect.Y + (rect.Height / 2f));
                        path.AddLine(rect.X + (rect.Width / 2f), rect.Y + (rect.Height / 2f), rect.X, rect.Y + rect.Height);
                        path.AddLine(rect.X, rect.Y + rect.Height, rect.X, rect.Y);
                        g.FillPath(brush, path);
                        rect.X += r.Width - 6;
                        rect.Y -= 0.5f;
                        rect.Height = rect.Width = 7f;
                        path.Reset();
                        path.AddLine((rect.X + rect.Width), rect.Y, rect.X + (rect.Width / 2f), rect.Y + (rect.Height / 2f));
                        path.AddLine((rect.X + (rect.Width / 2f)), (rect.Y + (rect.Height / 2f)), (rect.X + rect.Width), (rect.Y + rect.Height));
                        path.AddLine((rect.X + rect.Width), rect.Y + rect.Height, rect.X + rect.Width, rect.Y);
                        g.FillPath(brush, path);
                    }
                    else
                    {
                        // For the first item the line sits 1 px below its top edge, and only the
                        // lower half of each arrowhead is drawn.
                        g.DrawLine(pen, r.X, (r.Y - this.scrollPos.Y) + 1, (r.X + r.Width) + 1, (r.Y - this.scrollPos.Y) + 1);
                        rect.Y = (rect.Y - this.scrollPos.Y) - 3.5f;
                        rect.Y += 1f;
                        rect.Height = rect.Width = 6f;
                        path.AddLine(rect.X, rect.Y + (rect.Height / 2f), rect.X + (rect.Width / 2f), rect.Y + (rect.Height / 2f));
                        path.AddLine(rect.X + (rect.Width / 2f), rect.Y + (rect.Height / 2f), rect.X, rect.Y + rect.Height);
                        path.AddLine(rect.X, rect.Y + rect.Height, rect.X, rect.Y + (rect.Height / 2f));
                        g.FillPath(brush, path);
                        rect.X += r.Width - 6;
                        rect.Y -= 0.5f;
                        rect.Height = rect.Width = 7f;
                        path.Reset();
                        path.AddLine((rect.X + rect.Width), rect.Y + (rect.Height / 2f), rect.X + (rect.Width / 2f), rect.Y + (rect.Height / 2f));
                        path.AddLine((rect.X + (rect.Width / 2f)), (rect.Y + (rect.Height / 2f)), (rect.X + rect.Width), (rect.Y + rect.Height));
                        path.AddLine((rect.X + rect.Width), rect.Y + rect.Height, rect.X + rect.Width, rect.Y + (rect.Height / 2f));
                        g.FillPath(brush, path);
                    }
                }
                brush.Dispose();
                path.Dispose();
                pen.Dispose();
                g.SmoothingMode = smoothingMode;
            }
        }
        /// <summary>
        /// Fills and frames one item's highlight. Items with empty bounds, or bounds of 2 px or
        /// less, are skipped, as is any call made while either scratch style is missing. The
        /// rectangle is moved into panel coordinates and trimmed 1 px on each side.
        /// </summary>
        private void DrawItemBackground(Graphics g, ListControlItem item)
        {
            if ((((!item.Bounds.IsEmpty && (item.Bounds.Width > 2)) && (item.Bounds.Height > 2)) && (this.currentItemFormatStyle != null)) && (this.currentItemColorStyle != null))
            {
                g.ResetClip();
                RectangleF rect = CommonMethods.ConvertToFloatRect(item.Bounds);
                Point point = this.scrollPos;
                rect.X -= point.X;
                rect.Y -= point.Y;
                rect.Inflate(-1f, 0f);
                // TextOnly highlights only the text: the rectangle starts at the text position and
                // widens by half ContentSpacing on each side. Example: text width 50 and spacing 3
                // give 50 + 2 × 1 = 52 px, since the integer division yields 1.
                if (this.ItemHighlightType == ListItemHighlightType.TextOnly)
                {
                    rect.X = (item.TextRect.X - point.X) + 1;
                    rect.Width = item.TextSize.Width;
                    if (item.TextSize.Width < item.TextRect.Width)
                    {
                        rect.Width = item.TextSize.Width;
                    }
                    rect.Inflate((float) (this.currentItemFormatStyle.ContentSpacing / 2), 0f);
                }
                else
                {
                    // A full-row highlight spans the whole list width or the panel width,
                    // whichever is larger, and starts at the panel's left edge minus the
                    // horizontal scroll. This keeps rows aligned when the list is wider than the
                    // view.
                    rect.X = this.panelClientRect.X - this.scrollPos.X;
                    rect.Width = this.listSize.Width;
                    if (this.listSize.Width < this.panelClientRect.Width)
                    {
                        rect.Width = this.panelClientRect.Width;
                    }
                    // One pixel is taken off the right side, and one more when the vertical bar is
                    // shown, so the right border stays inside the panel.
                    rect.Width--;
                    if (this.vScroll.Visible)
                    {
                        rect.Width--;
                    }
                }
                this.DrawItemBackground(g, rect, this.GetStaticImage(item), item.State, item.GetFadeValue(), null);
                CommonMethods.DrawBorder(g, rect, this.currentItemFormatStyle.BorderCornerShape, this.currentItemFormatStyle.BorderVisibility, this.currentItemFormatStyle.BorderLineStyle, this.currentItemFormatStyle.BorderCornerRadius, this.currentItemColorStyle.BorderColor, null);
                // The keyboard focus cue is a dotted frame 1 px inside the border, drawn only on
                // the selected item while the control has focus.
                if (this.Focused && (this._selectedItem == item))
                {
                    rect.Inflate(-1f, -1f);
                    CommonMethods.DrawBorder(g, rect, this.currentItemFormatStyle.BorderCornerShape, this.currentItemFormatStyle.BorderVisibility, LineStyle.Dot, this.currentItemFormatStyle.BorderCornerRadius, this.currentColorStyle.FocusFrameColor, null);
                }
            }
        }
        /// <summary>
        /// Paints a background into rect using the scratch color style. A back image is preferred;
        /// otherwise a solid or gradient brush is used. excRegion is passed through to the drawing
        /// helpers.
        /// </summary>
        protected void DrawItemBackground(Graphics g, RectangleF rect, Image staticImage, ObjectState state, int fadeValue, Region excRegion)
        {
            if (this.currentItemColorStyle.BackImage != null)
            {
                // For fading items in Normal or Hovered state, the static image from
                // GetStaticImage is drawn fully opaque (0xff) and the current back image is drawn
                // over it at the item's fade value. The item then blends between the two images as
                // the fade value changes.
                if ((this.FadingEffect == FadingEffect.Office2007) && ((state == ObjectState.Normal) || (state == ObjectState.Hovered)))
                {
                    CommonMethods.DrawBackground(g, rect, staticImage, this.currentItemFormatStyle.BorderCornerShape, this.currentItemFormatStyle.BorderCornerRadius, 0xff, excRegion);
                    CommonMethods.DrawBackground(g, rect, this.currentItemColorStyle.BackImage, this.currentItemFormatStyle.BorderCornerShape, this.currentItemFormatStyle.BorderCornerRadius, fadeValue, excRegion);
                }
                else
                {
                    CommonMethods.DrawBackground(g, rect, this.currentItemColorStyle.BackImage, this.currentItemFormatStyle.BorderCornerShape, this.currentItemFormatStyle.BorderCornerRadius, CommonMethods.GetAlphaValue(this.currentItemColorStyle.Transparency), excRegion);
                }
            }
            else
            {
                Brush brush = null;
                // A solid brush is used when both colors match or the fill style is Flat, since a
                // gradient between equal colors would look the same.
                if ((this.currentItemColorStyle.BackColor == this.currentItemColorStyle.BackFadeColor) || (this.currentItemColorStyle.FillStyle == FillStyle.Flat))
                {
                    brush = new SolidBrush(this.currentItemColorStyle.BackColor);
                }
                else
                {
                    // The gradient brush rectangle is 1 px wider on each side than the filled
                    // area.
                    RectangleF gradientRect = rect;
                    gradientRect.Inflate(1f, 0f);
                    brush = new LinearGradientBrush(gradientRect, this.currentItemColorStyle.BackColor, this.currentItemColorStyle.BackFadeColor, (float) CommonMethods.GetGradientAngle(this.currentItemColorStyle.FillStyle), false);
                }
                CommonMethods.DrawBackground(g, rect, brush, this.currentItemFormatStyle.BorderCornerShape, this.currentItemFormatStyle.BorderCornerRadius, excRegion);
                brush.Dispose();
            }
        }
        /// <summary>
        /// Draws an item's image and text with the same degenerate-bounds and null-style guards as
        /// the background. The item's own Image is used first, then the ImageList entry.
        /// </summary>
        private void DrawItemContent(Graphics g, ListControlItem item)
        {
            if ((((!item.Bounds.IsEmpty && (item.Bounds.Width > 2)) && (item.Bounds.Height > 2)) && (this.currentItemFormatStyle != null)) && (this.currentItemColorStyle != null))
            {
                g.ResetClip();
                Point point = this.scrollPos;
                bool disposeImage = false;
                // An image taken from the ImageList is disposed after drawing, but the item's own
                // Image is not, since the item keeps using it.
                Image itemImage = this.GetItemImage(item);
                if (itemImage == null)
                {
                    itemImage = this.GetItemImageFromList(item);
                    disposeImage = true;
                }
                if (itemImage != null)
                {
                    float x = item.ImageRect.X;
                    float width = item.ImageRect.Width;
                    // The image rectangle is stored back on the item, centered vertically in the
                    // padded bounds and already in panel Y coordinates. Example: bounds Y 40,
                    // height 24, padding 2/2, image 16 high, scroll 0 give Y = 42 + (20 - 16) / 2
                    // = 44.
                    item._imageRect = new RectangleF(item.ImageRect.X, ((item.Bounds.Y + this.currentItemFormatStyle.Padding.Top) - this.scrollPos.Y) + ((((item.Bounds.Height - (this.currentItemFormatStyle.Padding.Top + this.currentItemFormatStyle.Padding.Bottom)) - item.ImageRect.Height) / 2f)), item.ImageRect.Width, item.ImageRect.Height);
                    RectangleF rect = item.ImageRect;
                    rect.X -= point.X;
                    CommonMethods.DrawImage(g, rect, itemImage, CommonMethods.GetAlphaValue(this.currentItemColorStyle.Transparency));
                    if (disposeImage)
                    {
                        itemImage.Dispose();
                    }
                }
                if (!string.IsNullOrEmpty(item.Text))
                {
                    TextStyle tStyle = new TextStyle();
                    tStyle.Alignment = this.currentItemFormatStyle.TextAlign;
                    tStyle.TextColor = this.currentItemColorStyle.TextColor;
                    tStyle.Font = this.currentItemFormatStyle.Font;
                    tStyle.ShadowColor = this.currentItemColorStyle.TextShadowColor;
                    tStyle.Rendering = this.currentItemFormatStyle.TextRendering;
                    tStyle.UnderlineStyle = this.currentItemFormatStyle.UnderlineStyle;
                    tStyle.UnderlineColor = this.currentItemColorStyle.UnderlineColor;
                    RectangleF empty = RectangleF.Empty;
                    point = this.scrollPos;
                    // The text rectangle is centered vertically the same way but kept in content
                    // coordinates; the scroll offset is passed to DrawText separately.
                    empty = new RectangleF(item.TextRect.X, (item.Bounds.Y + this.currentItemFormatStyle.Padding.Top) + ((((item.Bounds.Height - (this.currentItemFormatStyle.Padding.Top + this.currentItemFormatStyle.Padding.Bottom)) - item.TextRect.Height) / 2f)), item.TextRect.Width, item.TextRect.Height);
                    CommonMethods.DrawText(g, item.Text, empty, point, tStyle, false);
                }
            }
        }
        /// <summary>
        /// Draws only the items near the view. The loop starts at firstDrawItem and returns at the
        /// first item whose top is below bottomLimit, which relies on the layout placing items in
        /// index order with rising Y. Hidden items and items whose top is at or above topLimit are
        /// skipped, and each drawn item gets fresh color and format styles.
        /// </summary>
        private void DrawItems(Graphics g)
        {
            if (this._items.Count > 0)
            {
                // firstDrawItem may refer to an item that has since been removed; the loop then
                // restarts from index 0.
                if ((this.firstDrawItem == null) || !this._items.Contains(this.firstDrawItem))
                {
                    this.firstDrawItem = this._items[0];
                }
                if ((this.firstDrawItem != null) && (this.firstDrawItem.Index >= 0))
                {
                    // Both limits use maxItemHeight as a margin. Example: scroll 200, panel height
                    // 100, tallest item 20 give limits 180 and 320, so an item at Y 185 that
                    // reaches into the view is still drawn.
                    int bottomLimit = ((this.scrollPos.Y + this.panelClientRect.Y) + this.panelClientRect.Height) + this.maxItemHeight;
                    if (this._items.Count > 0)
                    {
                        int topLimit = (this.scrollPos.Y + this.panelClientRect.Y) - this.maxItemHeight;
                        for (int i = this.firstDrawItem.Index; i < this._items.Count; i++)
                        {
                            if (this._items[i].Bounds.Y <= bottomLimit)
                            {
                                if ((this._items[i].Bounds.Y <= topLimit) || !this._items[i].Visible)
                                {
                                    continue;
                                }
                                this.UpdateCurrentItemColorStyle(this._items[i]);
                                this.UpdateCurrentItemFormatStyle(this._items[i]);
                                // With ItemHighlightType None, no background is drawn at all, only
                                // image and text.
                                if (this.ItemHighlightType != ListItemHighlightType.None)
                                {
                                    this.DrawItemBackground(g, this._items[i]);
                                }
                                this.DrawItemContent(g, this._items[i]);
                                continue;
                            }
                            return;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Clears this control's own drag state. dragOverInProcess is left alone because the
        /// drag-over handlers own it; the drag box is emptied so the next move cannot start a drag
        /// by itself.
        /// </summary>
        private void EndDragDropItem()
        {
            this.dragRect = Rectangle.Empty;
            if (this.draggingStarted || this.dragOverInProcess)
            {
                this.draggingStarted = false;
            }
            this.dragCollection = null;
            this.dragObject = null;
        }
        /// <summary>
        /// Scrolls only when the item's top is outside the panel, and then puts that top at the
        /// panel's top edge. Only the top edge is tested, so an item cut off at the bottom does not
        /// move. Out-of-range indexes are ignored. Setting the bar value updates scrollPos through
        /// vScroll_ValueChanged.
        /// </summary>
        public void EnsureVisible(int index)
        {
            if ((index >= 0) && (index < this._items.Count))
            {
                int itemTop = this._items[index].Bounds.Y - this.scrollPos.Y;
                if ((itemTop < this.panelClientRect.Y) || (itemTop > (this.panelClientRect.Y + this.panelClientRect.Height)))
                {
                    this.vScroll.Value = this._items[index].Bounds.Y;
                }
            }
        }
        /// <summary>
        /// Measures an item the same way UpdateItemLayout does, but writes nothing back to the
        /// item. The returned size includes padding. Example: image column 16×16, ContentSpacing 3,
        /// text 50×14, padding 2 on all sides give 16 + 3 + 50 + 4 = 73 by max(16, 14) + 4 = 20.
        /// </summary>
        private SizeF EstimateItemLayout(ListControlItem item, Point pos)
        {
            SizeF empty = SizeF.Empty;
            if (this.currentItemFormatStyle != null)
            {
                // The scratch format is resolved when the item follows the control's style or has
                // changed its own; an item with an unchanged own style is measured with the reset
                // defaults.
                if (item.StyleFromParent)
                {
                    this.UpdateCurrentItemFormatStyle(item);
                }
                else if (item.FormatStyle.IsStyleChanged())
                {
                    this.UpdateCurrentItemFormatStyle(item);
                }
                else
                {
                    this.currentItemFormatStyle.Reset();
                }
                Point location = new Point(pos.X + this.currentItemFormatStyle.Padding.Left, pos.Y + this.currentItemFormatStyle.Padding.Top);
                if (!this.imgSize.IsEmpty)
                {
                    location.X += this.imgSize.Width + this.currentItemFormatStyle.ContentSpacing;
                    empty.Width += this.imgSize.Width + this.currentItemFormatStyle.ContentSpacing;
                }
                empty.Height = this.imgSize.Height;
                if (!string.IsNullOrEmpty(item.Text))
                {
                    // Text is measured on a throwaway 2×2 bitmap, which gives a Graphics object
                    // without needing the control's handle.
                    Bitmap image = new Bitmap(2, 2);
                    Graphics graphics = Graphics.FromImage(image);
                    SizeF textSize = ControlBase.GetTextSize(graphics, new Rectangle(location, Size.Empty), item.Text, this.currentItemFormatStyle.Font, false);
                    graphics.Dispose();
                    image.Dispose();
                    empty.Width += textSize.Width;
                    if (textSize.Height > empty.Height)
                    {
                        empty.Height = textSize.Height;
                    }
                }
                empty.Width += this.currentItemFormatStyle.Padding.Left + this.currentItemFormatStyle.Padding.Right;
                empty.Height += this.currentItemFormatStyle.Padding.Top + this.currentItemFormatStyle.Padding.Bottom;
            }
            return empty;
        }
        /// <summary>
        /// Predicts before layout whether scroll bars will be needed, so clientRect can be shrunk
        /// first. Only the first visible item is measured, on a clone so the real item is left
        /// untouched, and its height is multiplied by the total item count, hidden items included.
        /// The flags are only ever set to true here; UpdateLayout clears them beforehand.
        /// </summary>
        private void EstimateScrollBarVisibility()
        {
            SizeF empty = SizeF.Empty;
            ListControlItem item = null;
            foreach (ListControlItem listItem in this._items)
            {
                if (listItem.Visible)
                {
                    item = (ListControlItem) listItem.Clone();
                    break;
                }
            }
            if (item != null)
            {
                empty = this.EstimateItemLayout(item, this.panelClientRect.Location);
                if (empty.IsEmpty)
                {
                    return;
                }
                if (((this.hScroll != null) && (this.panelClientRect.Width > 0)) && (empty.Width > this.panelClientRect.Width))
                {
                    this.isHScrollVisible = true;
                }
                // Example: a 20 px item, 10 items and a panel height of 150 give 200 > 150, so the
                // vertical bar is expected.
                if (((this.vScroll != null) && (this.panelClientRect.Height > 0)) && ((empty.Height * this._items.Count) > this.panelClientRect.Height))
                {
                    this.isVScrollVisible = true;
                }
            }
        }
        /// <summary>
        /// Case-insensitive prefix search from the first item.
        /// </summary>
        public ListControlItem FindItem(string text)
        {
            return this.FindItem(0, text, 0, true);
        }
        /// <summary>
        /// Returns the first item whose Key or TagString equals value exactly, with ordinal,
        /// case-sensitive comparison. A null value matches an item whose field is null. Any other
        /// criteria value finds nothing.
        /// </summary>
        public ListControlItem FindItem(string value, ListSearchCriteria criteria)
        {
            foreach (ListControlItem item in this._items)
            {
                switch (criteria)
                {
                    case ListSearchCriteria.byKey:
                        if (item.Key != value)
                        {
                            continue;
                        }
                        return item;

                    case ListSearchCriteria.byTagString:
                        if (item.TagString == value)
                        {
                            return item;
                        }
                        continue;
                }
            }
            return null;
        }
        public ListControlItem FindItem(string text, int startIndex)
        {
            return this.FindItem(0, text, startIndex, true);
        }
        public ListControlItem FindItem(string text, int startIndex, bool isPrefixSearch)
        {
            return this.FindItem(0, text, startIndex, isPrefixSearch);
        }
        /// <summary>
        /// Linear scan from startIndex comparing lower-cased text in the current culture. A prefix
        /// search compares only the first text.Length characters of each item. An item shorter than
        /// the search text is compared whole, which never matches. Example: "ap" matches "Apple". A
        /// startIndex past the end returns null.
        /// </summary>
        private ListControlItem FindItem(int searchType, string text, int startIndex, bool isPrefixSearch)
        {
            string itemText = "";
            for (int i = startIndex; i < this._items.Count; i++)
            {
                itemText = this._items[i].Text;
                if (isPrefixSearch && (text.Length <= this._items[i].Text.Length))
                {
                    itemText = this._items[i].Text.Substring(0, text.Length);
                }
                if (string.Equals(itemText.ToLower(), text.ToLower()))
                {
                    return this._items[i];
                }
            }
            return null;
        }
        /// <summary>
        /// Turns a key into the character it adds to the type-ahead text: a space, a digit from
        /// either the top row or the numeric pad, or an upper-case letter from the Keys name.
        /// keyData carries modifier flags, so Shift+A, for example, matches no case. An empty
        /// string means the key is not a search key.
        /// </summary>
        protected virtual string GetAlphaNumValue(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Space:
                    return " ";

                case Keys.D0:
                case Keys.NumPad0:
                    return "0";

                case Keys.D1:
                case Keys.NumPad1:
                    return "1";

                case Keys.D2:
                case Keys.NumPad2:
                    return "2";

                case Keys.D3:
                case Keys.NumPad3:
                    return "3";

                case Keys.D4:
                case Keys.NumPad4:
                    return "4";

                case Keys.D5:
                case Keys.NumPad5:
                    return "5";

                case Keys.D6:
                case Keys.NumPad6:
                    return "6";

                case Keys.D7:
                case Keys.NumPad7:
                    return "7";

                case Keys.D8:
                case Keys.NumPad8:
                    return "8";

                case Keys.D9:
                case Keys.NumPad9:
                    return "9";

                case Keys.A:
                case Keys.B:
                case Keys.C:
                case Keys.D:
                case Keys.E:
                case Keys.F:
                case Keys.G:
                case Keys.H:
                case Keys.I:
                case Keys.J:
                case Keys.K:
                case Keys.L:
                case Keys.M:
                case Keys.N:
                case Keys.O:
                case Keys.P:
                case Keys.Q:
                case Keys.R:
                case Keys.S:
                case Keys.T:
                case Keys.U:
                case Keys.V:
                case Keys.W:
                case Keys.X:
                case Keys.Y:
                case Keys.Z:
                    return keyData.ToString();
            }
            return "";
        }
        public float GetAverageItemHeight()
        {
            return this.avgItemHeight;
        }
        /// <summary>
        /// Returns the content panel's client area at (0,0), not the outer control's client
        /// rectangle, so callers get coordinates that match item hit tests.
        /// </summary>
        public override Rectangle GetClientRect()
        {
            return this.panelClientRect;
        }
        /// <summary>
        /// Walks down into nested containers to the deepest visible child under the screen mouse
        /// position. The first matching child wins. If none of its own children contains the
        /// pointer, that child is returned, and a container with no hit returns itself.
        /// </summary>
        private Control GetControlFromContainer(Control container)
        {
            foreach (Control control in container.Controls)
            {
                if (control.Visible && container.RectangleToScreen(control.Bounds).Contains(Control.MousePosition))
                {
                    if (control.Controls.Count > 0)
                    {
                        return this.GetControlFromContainer(control);
                    }
                    return control;
                }
            }
            return container;
        }
        /// <summary>
        /// Converts a pointer position into an insertion index. Within 5 px of the item's bottom it
        /// returns Index + 1; within 5 px of its top it returns Index; in the middle, or for a null
        /// item, it returns -1. Example: an item at Y 40 and height 20, scroll 0: y 57 gives Index
        /// + 1, y 43 gives Index, y 50 gives -1. For items under 10 px tall the bottom band is
        /// tested first.
        /// </summary>
        public virtual int GetDropPos(ListControlItem item, Point mousePos)
        {
            if (item != null)
            {
                Rectangle bounds = item.Bounds;
                bounds.X -= this.scrollPos.X;
                bounds.Y -= this.scrollPos.Y;
                if (mousePos.Y > ((bounds.Y + bounds.Height) - 5))
                {
                    return (item.Index + 1);
                }
                if (mousePos.Y < (bounds.Y + 5))
                {
                    return item.Index;
                }
            }
            return -1;
        }
        /// <summary>
        /// First visible item, whether enabled or not, or null when none is visible.
        /// </summary>
        private ListControlItem GetFirstItem()
        {
            foreach (ListControlItem item in this._items)
            {
                if (item.Visible)
                {
                    return item;
                }
            }
            return null;
        }
        /// <summary>
        /// While a drag is in progress, _hoverItem holds the drop target, so null is returned to
        /// keep hover-based logic from acting on it.
        /// </summary>
        public ListControlItem GetHoverItem()
        {
            if (!this.draggingStarted && !this.dragOverInProcess)
            {
                return this._hoverItem;
            }
            return null;
        }
        /// <summary>
        /// Returns the largest image size over all items, used as the shared image column. Each
        /// item's scaled size comes from its own Image, or else from the ImageList size when its
        /// index, or the control's default ImageIndex, is in range. Items with no image add
        /// nothing, so the result stays Size.Empty when no item has one.
        /// </summary>
        protected virtual Size GetImageSize(string type, ObjectCollection itemCollection)
        {
            Size imageList = Size.Empty;
            int imageIndex = -1;
            Size itemImageSize = Size.Empty;
            ListControlItem item = null;
            bool hasImage = false;
            for (int i = 0; i < itemCollection.Count; i++)
            {
                item = (ListControlItem) itemCollection[i];
                hasImage = false;
                this.UpdateCurrentItemFormatStyle(item);
                if (item.Image != null)
                {
                    hasImage = true;
                    // ImageScaleFactor is a percentage per axis. Example: a 32×32 image at (50,
                    // 50) becomes 16×16.
                    itemImageSize = new Size((int) ((item.Image.Width * this.currentItemFormatStyle.ImageScaleFactor.X) / 100f), (int) ((item.Image.Height * this.currentItemFormatStyle.ImageScaleFactor.Y) / 100f));
                }
                else if (this.ImageList != null)
                {
                    // An item's own non-negative ImageIndex overrides the control-wide ImageIndex.
                    if (item.ImageIndex >= 0)
                    {
                        imageIndex = item.ImageIndex;
                    }
                    else
                    {
                        imageIndex = this.ImageIndex;
                    }
                    if ((imageIndex >= 0) && (imageIndex < this.ImageList.Images.Count))
                    {
                        hasImage = true;
                        itemImageSize = new Size((int) ((this.ImageList.ImageSize.Width * this.currentItemFormatStyle.ImageScaleFactor.X) / 100f), (int) ((this.ImageList.ImageSize.Height * this.currentItemFormatStyle.ImageScaleFactor.Y) / 100f));
                    }
                }
                // Width and height are maximized independently, so a 32×8 image and an 8×32 image
                // give a 32×32 column.
                if (hasImage)
                {
                    if (itemImageSize.Width > imageList.Width)
                    {
                        imageList.Width = itemImageSize.Width;
                    }
                    if (itemImageSize.Height > imageList.Height)
                    {
                        imageList.Height = itemImageSize.Height;
                    }
                }
            }
            return imageList;
        }
        /// <summary>
        /// The public overloads hit-test the whole item rectangle and also accept points outside
        /// the panel, which the page-key probes rely on.
        /// </summary>
        public ListControlItem GetItemAt(Point pos)
        {
            return this.GetItemAt(pos.X, pos.Y, "Default", false);
        }
        public ListControlItem GetItemAt(int x, int y)
        {
            return this.GetItemAt(x, y, "Default", false);
        }
        private ListControlItem GetItemAt(int x, int y, bool onlyVisible)
        {
            return this.GetItemAt(x, y, "Default", onlyVisible);
        }
        /// <summary>
        /// Scans all items and returns the first visible one whose scrolled rectangle contains the
        /// point (panel coordinates). With onlyVisible, points outside the panel find nothing. The
        /// criteria "TextOnly" narrows the hit area to the text part, and callers pass
        /// ItemHighlightType.ToString() so the hit area matches the highlighted area.
        /// </summary>
        private ListControlItem GetItemAt(int x, int y, string criteria, bool onlyVisible)
        {
            int startIndex = 0;
            bool inRange = true;
            if (onlyVisible)
            {
                inRange = this.panelClientRect.Contains(x, y);
            }
            if (inRange)
            {
                RectangleF empty = RectangleF.Empty;
                for (int i = startIndex; i < this._items.Count; i++)
                {
                    empty = CommonMethods.ConvertToFloatRect(this._items[i].Bounds);
                    empty.X -= this.scrollPos.X;
                    empty.Y -= this.scrollPos.Y;
                    // For TextOnly, the rectangle is moved past the image column and narrowed to
                    // the text width plus ContentSpacing.
                    if (criteria == "TextOnly")
                    {
                        this.UpdateCurrentItemFormatStyle(this._items[i]);
                        if (!this._items[i].ImageRect.IsEmpty)
                        {
                            empty.X += this._items[i].ImageRect.Width + this.currentItemFormatStyle.ContentSpacing;
                        }
                        empty.Width = (int) (this._items[i].TextSize.Width + this.currentItemFormatStyle.ContentSpacing);
                    }
                    if (this._items[i].Visible && empty.Contains((float) x, (float) y))
                    {
                        return this._items[i];
                    }
                }
            }
            return null;
        }
        protected Image GetItemImage(ListControlItem item)
        {
            if ((item != null) && (item.Image != null))
            {
                return item.Image;
            }
            return null;
        }
        /// <summary>
        /// Same index rule as GetImageSize: the item's own index first, then the control's. An
        /// index outside the list gives null.
        /// </summary>
        protected Image GetItemImageFromList(ListControlItem item)
        {
            if ((item != null) && (this.ImageList != null))
            {
                int imageIndex = this._imageIndex;
                if (item.ImageIndex >= 0)
                {
                    imageIndex = item.ImageIndex;
                }
                if ((imageIndex >= 0) && (imageIndex < this.ImageList.Images.Count))
                {
                    return this.ImageList.Images[imageIndex];
                }
            }
            return null;
        }
        public Size GetMaxImageSize()
        {
            return this.imgSize;
        }
        public Point GetScrollPos()
        {
            return this.scrollPos;
        }
        /// <summary>
        /// Picks the image drawn under the fading back image. For a Normal item it returns the
        /// hover style's back image, or the ItemVistaHovered resource when themed with the Vista
        /// style. For a Hovered item it returns the normal style's back image. Item-level styles
        /// replace the control-level ones when StyleFromParent is false; every other case gives
        /// null.
        /// </summary>
        protected Image GetStaticImage(ListControlItem item)
        {
            ListItemColorStyle style = null;
            switch (item.State)
            {
                case ObjectState.Normal:
                    if (!base.UseTheme)
                    {
                        style = this._hoverItemStyle;
                        if (!item.StyleFromParent)
                        {
                            style = item.HoverStyle;
                        }
                    }
                    else if (base.VisualStyle == VisualStyle.Vista)
                    {
                        return this.GetResource("ItemVistaHovered");
                    }
                    break;

                case ObjectState.Hovered:
                    if (!base.UseTheme)
                    {
                        style = this._normalItemStyle;
                        if (!item.StyleFromParent)
                        {
                            style = item.NormalStyle;
                        }
                    }
                    break;
            }
            if (!base.UseTheme && (style != null))
            {
                return style.BackImage;
            }
            return null;
        }
        /// <summary>
        /// Finds the control under the screen pointer, searching the owner form when this control's
        /// form has an owner, then that form's owned forms. An owned form under the pointer
        /// replaces the owner as the search target. The result is a direct child of that form, or
        /// its deepest child through GetControlFromContainer, or null. OnDragDrop uses it to find
        /// the list that receives the drop.
        /// </summary>
        public Control GetTargetControl()
        {
            Form form = this.FindForm();
            if (form != null)
            {
                if (form.Owner != null)
                {
                    form = form.Owner;
                }
                Form targetForm = null;
                if (form.RectangleToScreen(form.ClientRectangle).Contains(Control.MousePosition))
                {
                    targetForm = form;
                }
                foreach (Form ownedForm in form.OwnedForms)
                {
                    if (ownedForm.RectangleToScreen(ownedForm.ClientRectangle).Contains(Control.MousePosition))
                    {
                        targetForm = ownedForm;
                        break;
                    }
                }
                if (targetForm != null)
                {
                    foreach (Control control in targetForm.Controls)
                    {
                        if (control.Visible && targetForm.RectangleToScreen(control.Bounds).Contains(Control.MousePosition))
                        {
                            if (control.Controls.Count > 0)
                            {
                                return this.GetControlFromContainer(control);
                            }
                            return control;
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Counts 100 ms ticks. Once 1000 ms have passed, the hovered item is selected through the
        /// SelectedItem setter, so BeforeSelect can still cancel it. Example: ten ticks pass before
        /// selection.
        /// </summary>
        protected void hoverTimer_Tick(object sender, EventArgs e)
        {
            if (this.hoverTimerValue < 0x3e8)
            {
                this.hoverTimerValue += this.hoverTimer.Interval;
            }
            else
            {
                this.hoverTimer.Enabled = false;
                this.hoverTimer.Stop();
                this.hoverTimerValue = 0;
                this.SelectedItem = this._hoverItem;
            }
        }
        /// <summary>
        /// Marks a thumb drag as in progress; OnEndScroll clears the mark and repaints once the
        /// drag ends.
        /// </summary>
        protected void hScroll_Scroll(object sender, EventArgs e)
        {
            this.hoverStop = true;
            this.ProcessScroll();
        }
        /// <summary>
        /// Repaints only once there is a first item to draw from. ScrollPosChanged fires on every
        /// value change, whether it came from the user or from code.
        /// </summary>
        protected void hScroll_ValueChanged(object sender, EventArgs e)
        {
            this.scrollPos.X = this.hScroll.Value;
            if (this.firstDrawItem != null)
            {
                this.Invalidate();
            }
            this.OnScrollPosChanged(this.hScroll, EventArgs.Empty);
        }
        /// <summary>
        /// Recomputes the panel area when the horizontal bar appears or disappears. clientRect is
        /// rebuilt from displayRect inset by 2 px for square corners, or by half the corner radius
        /// for rounded ones. Example: radius 8 gives a 4 px inset. The bar's height is then
        /// removed, or the horizontal offset reset to 0 when it is hidden.
        /// </summary>
        protected void hScroll_VisibleChanged(object sender, EventArgs e)
        {
            if ((this.displayRect.Width > 0) && (this.displayRect.Height > 0))
            {
                int height = this.clientRect.Height;
                this.clientRect = this.displayRect;
                if (base.currentFormatStyle.BorderCornerShape.IsAllSquared)
                {
                    this.clientRect.Inflate(-2, -2);
                }
                else
                {
                    this.clientRect.Inflate(-base.currentFormatStyle.BorderCornerRadius / 2, -base.currentFormatStyle.BorderCornerRadius / 2);
                }
                Rectangle rectangle = this.clientRect;
                if (this.hScroll.Visible)
                {
                    this.clientRect.Height -= this.hScroll.Height;
                }
                else
                {
                    this.scrollPos.X = 0;
                }
                if (this.ContentPanel != null)
                {
                    this.ContentPanel.Bounds = this.clientRect;
                }
                this.panelClientRect = new Rectangle(0, 0, this.clientRect.Width, this.clientRect.Height);
                // When the vertical bar is needed, it is shortened to leave room for the corner
                // box, or stretched to full height.
                if (this.listSize.Height > this.panelClientRect.Height)
                {
                    if (this.hScroll.Visible)
                    {
                        this.vScroll.Size = new Size(this.vScroll.Width, rectangle.Height - this.hScroll.Height);
                    }
                    else
                    {
                        this.vScroll.Size = new Size(this.vScroll.Width, rectangle.Height);
                    }
                }
                // A new layout runs only when the panel height really changed. UpdateLayout itself
                // shows and hides the bars, so an unchanged height must not start another pass.
                if ((this._items != null) && (this.panelClientRect.Height != height))
                {
                    this.UpdateLayout();
                }
            }
            this.OnScrollBarVisibilityChanged(this.hScroll, EventArgs.Empty);
        }
        /// <summary>
        /// Builds the child controls, styles, items collection and timers, in an order where each
        /// setter's null checks cover parts not yet created. The scroll bars, corner box and panel
        /// are added to Controls before the items collection exists. Every timer starts disabled,
        /// and all three scroll parts stay hidden until UpdateScrollBars decides otherwise.
        /// </summary>
        private void Initialize()
        {
            this._watermarkImage = new WatermarkImage();
            this.currentItemParentFormatStyle = new ListItemFormatStyle();
            this.currentScrollBarStyle = new ScrollBarStyle();
            // The scroll bars do not exist yet at this point, so the ScrollBarStyle setter skips
            // pushing the style to them.
            this.ScrollBarStyle = new ScrollBarStyle();
            this.ToolTipStyle = new ToolTipStyle();
            this.hScroll = new ScrollBar();
            this.hScroll.Orientation = Orientation.Horizontal;
            this.hScroll.Scroll += new EventHandler(this.hScroll_Scroll);
            this.hScroll.EndScroll += new EventHandler(this.OnEndScroll);
            this.hScroll.ValueChanged += new EventHandler(this.hScroll_ValueChanged);
            this.hScroll.VisibleChanged += new EventHandler(this.hScroll_VisibleChanged);
            this.Controls.Add(this.hScroll);
            this.vScroll = new ScrollBar();
            this.vScroll.Scroll += new EventHandler(this.vScroll_Scroll);
            this.vScroll.EndScroll += new EventHandler(this.OnEndScroll);
            this.vScroll.ValueChanged += new EventHandler(this.vScroll_ValueChanged);
            this.vScroll.VisibleChanged += new EventHandler(this.vScroll_VisibleChanged);
            this.Controls.Add(this.vScroll);
            this.scrollCorner = new ScrollBarCorner();
            this.scrollCorner.Paint += new PaintEventHandler(this.scrollCorner_Paint);
            this.Controls.Add(this.scrollCorner);
            this._contentPanel = new InnerPanel();
            this._contentPanel.TabStop = false;
            this.Controls.Add(this._contentPanel);
            // Panel events are wired right after the panel is created, so no panel input is lost
            // before the forwarders exist.
            this.LoadContentPanelEvents();
            this.currentItemColorStyle = new ListItemColorStyle();
            this.currentItemFormatStyle = new ListItemFormatStyle();
            this.DisabledItemStyle = new ListItemColorStyle();
            this.HoverItemStyle = new ListItemColorStyle();
            this.ItemFormatStyle = new ListItemFormatStyle();
            this.NormalItemStyle = new ListItemColorStyle();
            this.SelectedItemStyle = new ListItemColorStyle();
            // The collection is given this control as its owner, and its Adding and Removing
            // events can cancel a change through ItemChanging.
            this._items = new ListControlItemCollection(this);
            this._items.Adding += new ObjectCollectionCancelEventHandler(this.OnItemCollectionAdding);
            this._items.Added += new ObjectCollectionEventHandler(this.OnItemCollectionAdded);
            this._items.Cleared += new EventHandler(this.OnItemCollectionCleared);
            this._items.Removing += new ObjectCollectionCancelEventHandler(this.OnItemCollectionRemoving);
            this._items.Removed += new ObjectCollectionEventHandler(this.OnItemCollectionRemoved);
            // The tooltip's transparency key is set to its own back color; mouseHoverTimer_Tick
            // sets it again each time the style's back color is applied.
            this.itemToolTip = new ToolTip();
            this.itemToolTip.TransparencyKey = this.itemToolTip.BackColor;
            this.itemToolTip.Hide();
            // Hover, key and tooltip timers tick every 100 ms and add up the time themselves. The
            // drag auto-scroll timer ticks every 450 ms.
            this.hoverTimer = new System.Windows.Forms.Timer();
            this.hoverTimer.Tick += new EventHandler(this.hoverTimer_Tick);
            this.hoverTimer.Interval = 100;
            this.hoverTimer.Enabled = false;
            this.keyTimer = new System.Windows.Forms.Timer();
            this.keyTimer.Tick += new EventHandler(this.keyTimer_Tick);
            this.keyTimer.Interval = 100;
            this.keyTimer.Enabled = false;
            this.mouseHoverTimer = new System.Windows.Forms.Timer();
            this.mouseHoverTimer.Tick += new EventHandler(this.mouseHoverTimer_Tick);
            this.mouseHoverTimer.Interval = 100;
            this.mouseHoverTimer.Enabled = false;
            this.scrollTimer = new System.Windows.Forms.Timer();
            this.scrollTimer.Tick += new EventHandler(this.scrollTimer_Tick);
            this.scrollTimer.Interval = 450;
            this.scrollTimer.Enabled = false;
            this.hScroll.Hide();
            this.vScroll.Hide();
            this.scrollCorner.Hide();
        }
        /// <summary>
        /// Always returns false here; the method is virtual so derived lists can supply their own
        /// test.
        /// </summary>
        protected virtual bool IsItemHovered(ListControlItem item)
        {
            return false;
        }
        /// <summary>
        /// Runs after the collection changes. "Added" raises ItemAdded and, if Sorting is set,
        /// sorts inside SuspendUpdate/ResumeUpdate; UpdateLayout only measures when allowUpdate is
        /// zero. "Removed" detaches the item, drops it as the selection without raising selection
        /// events, raises ItemRemoved and re-lays out. Every call, including a null change, ends
        /// with a designer update.
        /// </summary>
        internal void ItemChanged(ListControlItem item, string change)
        {
            ObjectEventArgs e = new ObjectEventArgs(item);
            if (change != null)
            {
                if (!(change == "Added"))
                {
                    if (change == "Removed")
                    {
                        item._parent = null;
                        if (this._selectedItem == item)
                        {
                            this._selectedItem = null;
                        }
                        this.OnItemRemoved(e);
                        this.UpdateLayout();
                    }
                }
                else
                {
                    this.SuspendUpdate();
                    this.OnItemAdded(e);
                    if (this.Sorting != SortOrder.None)
                    {
                        this.Sort();
                    }
                    this.ResumeUpdate();
                }
            }
            this.UpdateControlInDesigner();
        }
        /// <summary>
        /// Raises ItemAdding or ItemRemoving and returns the handlers' Cancel flag. Any other
        /// change string, or null, returns false.
        /// </summary>
        internal bool ItemChanging(ListControlItem item, string change)
        {
            ObjectCancelEventArgs e = new ObjectCancelEventArgs(item);
            if (change != null)
            {
                if (change != "Adding")
                {
                    if (change == "Removing")
                    {
                        this.OnItemRemoving(e);
                    }
                }
                else
                {
                    this.OnItemAdding(e);
                }
            }
            return e.Cancel;
        }
        /// <summary>
        /// Ticks only while KeySearchMode is not None. Once searchText has waited 500 ms without a
        /// new key, the search runs and the buffer is cleared. Each key in ProcessCmdKey resets the
        /// count to 0, so "a" then "b" within 500 ms search "AB" about 500 ms after the "b".
        /// </summary>
        protected virtual void keyTimer_Tick(object sender, EventArgs e)
        {
            if (this.searchText != "")
            {
                if (this.keyTimerValue < 500)
                {
                    this.keyTimerValue += this.keyTimer.Interval;
                }
                else
                {
                    this.ProcessKeySearch(this.searchText);
                    this.searchText = "";
                    this.keyTimerValue = 0;
                }
            }
        }
        /// <summary>
        /// Each handler added here must also be removed in UnloadContentPanelEvents, which Dispose
        /// calls.
        /// </summary>
        private void LoadContentPanelEvents()
        {
            this._contentPanel.Click += new EventHandler(this._contentPanel_Click);
            this._contentPanel.DoubleClick += new EventHandler(this._contentPanel_DoubleClick);
            this._contentPanel.DragDrop += new DragEventHandler(this._contentPanel_DragDrop);
            this._contentPanel.DragEnter += new DragEventHandler(this._contentPanel_DragEnter);
            this._contentPanel.DragLeave += new EventHandler(this._contentPanel_DragLeave);
            this._contentPanel.DragOver += new DragEventHandler(this._contentPanel_DragOver);
            this._contentPanel.Enter += new EventHandler(this._contentPanel_Enter);
            this._contentPanel.GotFocus += new EventHandler(this._contentPanel_GotFocus);
            this._contentPanel.KeyDown += new KeyEventHandler(this._contentPanel_KeyDown);
            this._contentPanel.KeyPress += new KeyPressEventHandler(this._contentPanel_KeyPress);
            this._contentPanel.KeyUp += new KeyEventHandler(this._contentPanel_KeyUp);
            this._contentPanel.Leave += new EventHandler(this._contentPanel_Leave);
            this._contentPanel.MouseCaptureChanged += new EventHandler(this._contentPanel_MouseCaptureChanged);
            this._contentPanel.MouseClick += new MouseEventHandler(this._contentPanel_MouseClick);
            this._contentPanel.MouseDoubleClick += new MouseEventHandler(this._contentPanel_MouseDoubleClick);
            this._contentPanel.MouseDown += new MouseEventHandler(this._contentPanel_MouseDown);
            this._contentPanel.MouseEnter += new EventHandler(this._contentPanel_MouseEnter);
            this._contentPanel.MouseHover += new EventHandler(this._contentPanel_MouseHover);
            this._contentPanel.MouseLeave += new EventHandler(this._contentPanel_MouseLeave);
            this._contentPanel.MouseMove += new MouseEventHandler(this._contentPanel_MouseMove);
            this._contentPanel.MouseUp += new MouseEventHandler(this._contentPanel_MouseUp);
            this._contentPanel.MouseWheel += new MouseEventHandler(this._contentPanel_MouseWheel);
            this._contentPanel.Paint += new PaintEventHandler(this._contentPanel_Paint);
            this._contentPanel.QueryContinueDrag += new QueryContinueDragEventHandler(this._contentPanel_QueryContinueDrag);
        }
        /// <summary>
        /// Delays the item tooltip by the tooltip's InitialDelay, counted in 100 ms ticks. A drag
        /// that starts during the wait stops the count. When the delay has passed, the timer stops
        /// whether or not a tooltip is shown, and ItemMouseHover is raised for any hovered item.
        /// </summary>
        protected void mouseHoverTimer_Tick(object sender, EventArgs e)
        {
            if (this.mouseHoverTimerValue < this.itemToolTip.InitialDelay)
            {
                if (this.draggingStarted || this.dragOverInProcess)
                {
                    this.mouseHoverTimer.Enabled = false;
                    this.mouseHoverTimer.Stop();
                    this.mouseHoverTimerValue = 0;
                }
                else
                {
                    this.mouseHoverTimerValue += this.mouseHoverTimer.Interval;
                }
            }
            else
            {
                // A tooltip is shown only when ShowToolTips is on and the hovered item has tooltip
                // text. Style, colors and owner form are applied just before each show, so later
                // changes to ToolTipStyle are picked up here.
                if ((this.ShowToolTips && (this._hoverItem != null)) && !string.IsNullOrEmpty(this._hoverItem.ToolTip))
                {
                    this.itemToolTip.Owner = this.FindForm();
                    this.itemToolTip.Style = this.ToolTipStyle;
                    this.itemToolTip.BackColor = this.itemToolTip.Style.BackColor;
                    this.itemToolTip.TransparencyKey = this.itemToolTip.BackColor;
                    this.itemToolTip.Text = this._hoverItem.ToolTip;
                    // The tooltip is placed just below the cursor image, using the cursor height
                    // minus its hotspot. If that would run past the bottom of the working area, it
                    // is placed above the cursor instead. Mono's standard cursors have no image (empty
                    // Size), so the system cursor size stands in.
                    Point location = new Point(Control.MousePosition.X, (Control.MousePosition.Y + (Cursor.Size.IsEmpty ? SystemInformation.CursorSize : Cursor.Size).Height) - Cursor.HotSpot.Y);
                    if ((location.Y + this.itemToolTip.Height) > SystemInformation.WorkingArea.Height)
                    {
                        location = new Point(Control.MousePosition.X, Control.MousePosition.Y - this.itemToolTip.Height);
                    }
                    this.itemToolTip.Location = location;
                    this.itemToolTip.StartShow(true);
                }
                // The timer is stopped after one show; ProcessHoverItem restarts it when the
                // pointer moves onto a new item.
                this.mouseHoverTimer.Enabled = false;
                this.mouseHoverTimer.Stop();
                this.mouseHoverTimerValue = 0;
                if (this._hoverItem != null)
                {
                    this.OnItemMouseHover(new ObjectEventArgs(this._hoverItem));
                }
            }
        }
        protected virtual void OnAfterSelect(ObjectEventArgs e)
        {
            if (this.AfterSelect != null)
            {
                this.AfterSelect(this, e);
            }
        }
        /// <summary>
        /// Handlers may set Cancel, and the SelectedItem setter then keeps the old selection.
        /// </summary>
        protected virtual void OnBeforeSelect(ObjectCancelEventArgs e)
        {
            if (this.BeforeSelect != null)
            {
                this.BeforeSelect(this, e);
            }
        }
        /// <summary>
        /// Handles drops in Predefined mode when the data is an ObjectCollection. The source list
        /// is the first dragged item's parent. The target list is the ListControl under the
        /// pointer, or the owner of the InnerPanel under it, which may differ from this control.
        /// Copy inserts clones and Move inserts the same objects; any other effect is rejected with
        /// Effect None. Drag state and the auto-scroll timer are always cleared at the end.
        /// </summary>
        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            if ((this.DragDropMode == DragDropMode.Predefined) && drgevent.Data.GetDataPresent(typeof(ObjectCollection)))
            {
                ObjectCollection data = (ObjectCollection) drgevent.Data.GetData(typeof(ObjectCollection));
                Point point = this.ContentPanel.PointToClient(new Point(drgevent.X, drgevent.Y));
                ListControlItem itemAt = this.GetItemAt(point.X, point.Y, true);
                // Only data[0] decides the source list; if it is not a ListControlItem, the source
                // stays null and the drop is rejected.
                ListControl sourceList = null;
                if ((data.Count > 0) && (data[0] is ListControlItem))
                {
                    sourceList = (data[0] as ListControlItem).Parent;
                }
                ListControl targetList = null;
                Control targetControl = this.GetTargetControl();
                if (targetControl is ListControl)
                {
                    targetList = (ListControl) targetControl;
                }
                else if ((targetControl is InnerPanel) && ((targetControl as InnerPanel).Parent is ListControl))
                {
                    targetList = (ListControl) (targetControl as InnerPanel).Parent;
                }
                bool accepted = false;
                // For a copy, non-item objects are filtered out and each item is cloned, so the
                // originals stay in the source list.
                if (drgevent.Effect == DragDropEffects.Copy)
                {
                    ObjectCollection onlyItems = new ObjectCollection();
                    foreach (object draggedObject in data)
                    {
                        if (draggedObject is ListControlItem)
                        {
                            onlyItems.Add((draggedObject as ListControlItem).Clone());
                        }
                    }
                    data = onlyItems;
                    accepted = true;
                }
                else if (drgevent.Effect == DragDropEffects.Move)
                {
                    accepted = true;
                }
                if ((accepted && (targetList != null)) && (sourceList != null))
                {
                    ListControlItem dragItem = null;
                    // Both lists are suspended during the move so their layouts run once each, at
                    // ResumeUpdate.
                    if (sourceList != targetList)
                    {
                        sourceList.SuspendUpdate();
                        targetList.SuspendUpdate();
                    }
                    else
                    {
                        targetList.SuspendUpdate();
                    }
                    // Dropped below all items: within one list each dragged item moves to the end;
                    // into another list each is added. Adding an item that already has a parent
                    // first removes it from that list, through OnItemCollectionAdding.
                    if (itemAt == null)
                    {
                        if (sourceList == targetList)
                        {
                            for (int k = 0; k < data.Count; k++)
                            {
                                if (data[k] is ListControlItem)
                                {
                                    dragItem = (ListControlItem) data[k];
                                    if (targetList.Items.Contains(dragItem))
                                    {
                                        targetList.Items.SetChildIndex(dragItem, targetList.Items.Count);
                                    }
                                }
                            }
                        }
                        else
                        {
                            foreach (object draggedObject in data)
                            {
                                if (draggedObject is ListControlItem)
                                {
                                    dragItem = (ListControlItem) draggedObject;
                                    if (!targetList.Items.Contains(dragItem))
                                    {
                                        targetList.Items.Add(dragItem);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Dropped on an item: the upper half of the item inserts before it, the
                        // lower half after it. Example: an item at Y 40 with height 20 and a drop
                        // at y 55 give Index + 1.
                        Rectangle bounds = itemAt.Bounds;
                        bounds.X -= this.scrollPos.X;
                        bounds.Y -= this.scrollPos.Y;
                        int index = itemAt.Index;
                        if (point.Y > (bounds.Y + (bounds.Height / 2)))
                        {
                            index = itemAt.Index + 1;
                        }
                        if (sourceList == targetList)
                        {
                            // Items are placed in reverse order at one fixed index, so they keep
                            // their dragged order. Example: A then B placed at 5 become B at 5,
                            // then A at 5, giving A, B.
                            for (int j = data.Count - 1; j >= 0; j--)
                            {
                                if (data[j] is ListControlItem)
                                {
                                    dragItem = (ListControlItem) data[j];
                                    if (targetList.Items.Contains(dragItem))
                                    {
                                        targetList.Items.SetChildIndex(dragItem, index);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Into another list every dragged item is removed from its list first,
                            // then inserted in reverse order at the index for the same
                            // order-keeping reason.
                            foreach (object draggedObject in data)
                            {
                                if (draggedObject is ListControlItem)
                                {
                                    (draggedObject as ListControlItem).Remove();
                                }
                            }
                            for (int m = data.Count - 1; m >= 0; m--)
                            {
                                if (data[m] is ListControlItem)
                                {
                                    dragItem = (ListControlItem) data[m];
                                    if (!targetList.Items.Contains(dragItem))
                                    {
                                        targetList.Items.Insert(index, dragItem);
                                    }
                                }
                            }
                        }
                    }
                    // The source list's drag state is cleared as well, since its own mouse-up does
                    // not run while the drop finishes in another list.
                    if (sourceList != targetList)
                    {
                        sourceList.EndDragDropItem();
                        sourceList.ResumeUpdate();
                        targetList.ResumeUpdate();
                    }
                    else
                    {
                        targetList.ResumeUpdate();
                    }
                }
                else
                {
                    drgevent.Effect = DragDropEffects.None;
                }
            }
            this.EndDragDropItem();
            if ((this.scrollTimer != null) && this.scrollTimer.Enabled)
            {
                this.scrollTimer.Enabled = false;
                this.scrollTimer.Stop();
            }
            this.dragOverInProcess = false;
            base.OnDragDrop(drgevent);
        }
        /// <summary>
        /// Starts the 450 ms auto-scroll timer, which scrolls while the pointer rests near the top
        /// or bottom edge.
        /// </summary>
        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            this.dragOverInProcess = true;
            if (!this.scrollTimer.Enabled)
            {
                this.scrollTimer.Start();
                this.scrollTimer.Enabled = true;
            }
            base.OnDragEnter(drgevent);
        }
        /// <summary>
        /// Stops auto-scroll and clears the drop target, then repaints so the marker disappears.
        /// </summary>
        protected override void OnDragLeave(EventArgs e)
        {
            this.dragOverInProcess = false;
            this.scrollTimer.Enabled = false;
            this.scrollTimer.Stop();
            this._hoverItem = null;
            this.Invalidate();
            base.OnDragLeave(e);
        }
        /// <summary>
        /// Tracks the drop target as a drag moves over the panel. In Custom mode only the marker
        /// target is updated, and the host's own handlers set the Effect. In Predefined mode the
        /// data type and position are checked, hovering over a dragged item is refused, and the
        /// effect is chosen from the modifier keys.
        /// </summary>
        protected override void OnDragOver(DragEventArgs drgevent)
        {
            Point point = this.ContentPanel.PointToClient(new Point(drgevent.X, drgevent.Y));
            Rectangle rectangle = this.panelClientRect;
            if (this.DragDropMode == DragDropMode.Custom)
            {
                if ((drgevent.Effect == DragDropEffects.None) || !rectangle.Contains(point))
                {
                    this._hoverItem = null;
                    this.Invalidate();
                    base.OnDragOver(drgevent);
                    return;
                }
                this.dragOverInProcess = true;
                if (this.ShowDropMarker)
                {
                    this._hoverItem = this.GetItemAt(point.X, point.Y, true);
                    if (this._hoverItem != null)
                    {
                        this.Invalidate();
                    }
                }
            }
            else if (this.DragDropMode == DragDropMode.Predefined)
            {
                this.dragOverInProcess = true;
                // Foreign data is refused here and base.OnDragOver is not called, so the DragOver
                // event does not reach host handlers.
                if (!drgevent.Data.GetDataPresent(typeof(ObjectCollection)))
                {
                    drgevent.Effect = DragDropEffects.None;
                    return;
                }
                if (!rectangle.Contains(point))
                {
                    drgevent.Effect = DragDropEffects.None;
                    this._hoverItem = null;
                    this.Invalidate();
                    base.OnDragOver(drgevent);
                    return;
                }
                ObjectCollection data = (ObjectCollection) drgevent.Data.GetData(typeof(ObjectCollection));
                ListControlItem itemAt = this.GetItemAt(point.X, point.Y, true);
                if (itemAt != null)
                {
                    // Dropping an item onto itself is refused, and the marker is cleared so no
                    // position is shown.
                    foreach (object draggedObject in data)
                    {
                        if (draggedObject == itemAt)
                        {
                            this._hoverItem = null;
                            this.Invalidate();
                            drgevent.Effect = DragDropEffects.None;
                            base.OnDragOver(drgevent);
                            return;
                        }
                    }
                    this._hoverItem = itemAt;
                    this.Invalidate();
                }
                // KeyState bits: 4 is Shift, 8 is Ctrl, 32 is Alt. Ctrl+Alt (mask 40) or Alt alone
                // gives Link, Shift gives Move, Ctrl gives Copy, and otherwise Move. Each choice
                // applies only if the source allows that effect.
                if (((((int) drgevent.KeyState) & 40) == 40) && ((drgevent.AllowedEffect & DragDropEffects.Link) == DragDropEffects.Link))
                {
                    drgevent.Effect = DragDropEffects.Link;
                }
                else if (((((int) drgevent.KeyState) & 0x20) == 0x20) && ((drgevent.AllowedEffect & DragDropEffects.Link) == DragDropEffects.Link))
                {
                    drgevent.Effect = DragDropEffects.Link;
                }
                else if (((((int) drgevent.KeyState) & 4) == 4) && ((drgevent.AllowedEffect & DragDropEffects.Move) == DragDropEffects.Move))
                {
                    drgevent.Effect = DragDropEffects.Move;
                }
                else if (((((int) drgevent.KeyState) & 8) == 8) && ((drgevent.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy))
                {
                    drgevent.Effect = DragDropEffects.Copy;
                }
                else if ((drgevent.AllowedEffect & DragDropEffects.Move) == DragDropEffects.Move)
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
        protected void OnEndScroll(object sender, EventArgs e)
        {
            this.scrollInProcess = false;
            this.Invalidate();
        }
        /// <summary>
        /// With no selection, the first visible item is stored straight into the field, bypassing
        /// BeforeSelect/AfterSelect. ProcessCmdKey needs a selection before arrow keys do anything.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            if (this._selectedItem == null)
            {
                this._selectedItem = this.GetFirstItem();
            }
            this.Invalidate();
            base.OnGotFocus(e);
        }
        protected virtual void OnItemAdded(ObjectEventArgs e)
        {
            if (this.ItemAdded != null)
            {
                this.ItemAdded(this, e);
            }
        }
        protected virtual void OnItemAdding(ObjectCancelEventArgs e)
        {
            if (this.ItemAdding != null)
            {
                this.ItemAdding(this, e);
            }
        }
        /// <summary>
        /// The parent link is set before ItemChanged, so ItemAdded handlers already see the item's
        /// Parent.
        /// </summary>
        private void OnItemCollectionAdded(object sender, ObjectCollectionEventArgs e)
        {
            if (e.Value is ListControlItem)
            {
                ListControlItem item = (ListControlItem) e.Value;
                item._parent = this;
                this.ItemChanged(item, "Added");
            }
        }
        /// <summary>
        /// Non-items are refused. An accepted item still owned by another list is removed from it
        /// first, so an item belongs to one list at a time.
        /// </summary>
        private void OnItemCollectionAdding(object sender, ObjectCollectionCancelEventArgs e)
        {
            if (!(e.Value is ListControlItem))
            {
                e.Cancel = true;
            }
            else
            {
                ListControlItem item = (ListControlItem) e.Value;
                e.Cancel = this.ItemChanging(item, "Adding");
                if (!e.Cancel && (item.Parent != null))
                {
                    item.Parent.Items.Remove(item);
                }
            }
        }
        /// <summary>
        /// Clearing drops the hover and selection references at once, since they would point at
        /// removed items; no selection event is raised.
        /// </summary>
        private void OnItemCollectionCleared(object sender, EventArgs e)
        {
            this._hoverItem = null;
            this._selectedItem = null;
            this.UpdateLayout();
        }
        private void OnItemCollectionRemoved(object sender, ObjectCollectionEventArgs e)
        {
            if (e.Value is ListControlItem)
            {
                this.ItemChanged((ListControlItem) e.Value, "Removed");
            }
        }
        private void OnItemCollectionRemoving(object sender, ObjectCollectionCancelEventArgs e)
        {
            if (!(e.Value is ListControlItem))
            {
                e.Cancel = true;
            }
            else
            {
                e.Cancel = this.ItemChanging((ListControlItem) e.Value, "Removing");
            }
        }
        protected virtual void OnItemDrag(ItemDragEventArgs e)
        {
            if (this.ItemDrag != null)
            {
                this.ItemDrag(this, e);
            }
        }
        protected virtual void OnItemMouseHover(ObjectEventArgs e)
        {
            if (this.ItemMouseHover != null)
            {
                this.ItemMouseHover(this, e);
            }
        }
        protected virtual void OnItemRemoved(ObjectEventArgs e)
        {
            if (this.ItemRemoved != null)
            {
                this.ItemRemoved(this, e);
            }
        }
        protected virtual void OnItemRemoving(ObjectCancelEventArgs e)
        {
            if (this.ItemRemoving != null)
            {
                this.ItemRemoving(this, e);
            }
        }
        /// <summary>
        /// Repaints so the selection switches to the unfocused colors, since the color setters test
        /// Focused.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            this.Invalidate();
            base.OnLostFocus(e);
        }
        /// <summary>
        /// A left press on an enabled, visible item selects it at once and arms a possible drag
        /// around the press point. A stale draggingStarted flag left from an earlier drag is
        /// cleared first. The control takes focus whether or not an item was hit.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            this.SelectControl();
            if (!this.dragOverInProcess && this.draggingStarted)
            {
                this.draggingStarted = false;
            }
            Point point = new Point(e.X, e.Y);
            ListControlItem itemAt = this.GetItemAt(point.X, point.Y, true);
            if (((itemAt != null) && itemAt.Enabled) && ((e.Button & MouseButtons.Left) == MouseButtons.Left))
            {
                this.mouseupSelection = false;
                this.ProcessItemSelection(itemAt, true);
                this.StartDragItem(point, itemAt);
            }
            this.Focus();
            base.OnMouseDown(e);
        }
        /// <summary>
        /// Leaving the control fades out and clears the hover item, and ProcessHoverSelection then
        /// stops any pending hover selection. A running tooltip timer is restarted from 0, and its
        /// next run finds no hovered item.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            if (this._hoverItem != null)
            {
                if (this.FadingEffect == FadingEffect.Office2007)
                {
                    this._hoverItem.StartFadingEffect();
                }
                this._hoverItem = null;
            }
            this.prevHoverItem = null;
            this.ProcessHoverSelection();
            this.Invalidate();
            if (this.mouseHoverTimer.Enabled)
            {
                this.mouseHoverTimerValue = 0;
                this.mouseHoverTimer.Start();
                this.mouseHoverTimer.Enabled = true;
            }
            this.itemToolTip.EndShow();
            base.OnMouseLeave(e);
        }
        /// <summary>
        /// A starting drag takes priority; hover tracking and hover selection run only when no drag
        /// began on this move.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            bool handled = false;
            Point mousePos = new Point(e.X, e.Y);
            if (!handled)
            {
                handled = this.ProcessDragDropItem(mousePos);
            }
            if (!handled)
            {
                this.ProcessHoverItem(mousePos);
                this.ProcessHoverSelection();
            }
            base.OnMouseMove(e);
        }
        /// <summary>
        /// The base handler runs first, then the selection on release when mouseupSelection is set.
        /// Drag state, hover item and cursor are reset after every release.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            Point point = new Point(e.X, e.Y);
            ListControlItem itemAt = null;
            if (this.mouseupSelection)
            {
                itemAt = this.GetItemAt(point.X, point.Y, true);
                if ((itemAt != null) && itemAt.Enabled)
                {
                    this.ProcessItemSelection(itemAt, false);
                }
            }
            this.EndDragDropItem();
            this._hoverItem = null;
            this.Invalidate();
            this.Cursor = Cursors.Default;
        }
        /// <summary>
        /// The outer control paints only its background and border; the items are painted by the
        /// content panel's Paint handler.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pe)
        {
            pe.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            this.UpdateColorStyle();
            this.UpdateFormatStyle();
            this.DrawControlBackground(pe.Graphics);
            this.DrawControlBorder(pe.Graphics);
            base.OnPaint(pe);
        }
        /// <summary>
        /// Rebuilds the panel area from the new client size, using the same border inset as the
        /// scroll bar handlers. Space is taken off for each scroll bar that is shown now, then
        /// UpdateScrollBars decides again which bars are needed.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            this.displayRect = base.ClientRectangle;
            this.clientRect = this.displayRect;
            if (base.currentFormatStyle.BorderCornerShape.IsAllSquared)
            {
                this.clientRect.Inflate(-2, -2);
            }
            else
            {
                this.clientRect.Inflate(-base.currentFormatStyle.BorderCornerRadius / 2, -base.currentFormatStyle.BorderCornerRadius / 2);
            }
            if (this.vScroll.Visible)
            {
                this.clientRect.Width -= this.vScroll.Width;
            }
            if (this.hScroll.Visible)
            {
                this.clientRect.Height -= this.hScroll.Height;
            }
            if (this.ContentPanel != null)
            {
                this.ContentPanel.Bounds = this.clientRect;
            }
            this.panelClientRect = new Rectangle(0, 0, this.clientRect.Width, this.clientRect.Height);
            this.UpdateScrollBars();
            this.Invalidate();
            base.OnResize(e);
        }
        private void OnScrollBarStyleChanged(object sender, StyleEventArgs e)
        {
            if (this.vScroll != null)
            {
                this.vScroll.Style = this._scrollBarStyle;
            }
            if (this.hScroll != null)
            {
                this.hScroll.Style = this._scrollBarStyle;
            }
            if (this.scrollCorner != null)
            {
                this.scrollCorner.Invalidate();
            }
        }
        protected virtual void OnScrollBarVisibilityChanged(object sender, EventArgs e)
        {
            if (this.ScrollBarVisibilityChanged != null)
            {
                this.ScrollBarVisibilityChanged(this, e);
            }
        }
        protected virtual void OnScrollPosChanged(object sender, EventArgs e)
        {
            if (this.ScrollPosChanged != null)
            {
                this.ScrollPosChanged(this, e);
            }
        }
        private void OnToolTipStyleChanged(object sender, StyleEventArgs e)
        {
            if (this.itemToolTip != null)
            {
                this.itemToolTip.Style = this.ToolTipStyle;
            }
        }
        private void OnWatermarkImageChanged(object sender, StyleEventArgs e)
        {
            this.Invalidate();
        }
        /// <summary>
        /// Handles navigation keys for WM_KEYDOWN (0x100) and WM_SYSKEYDOWN (0x104), only while
        /// focused with a selection. Result 1 means the selection moved, 2 means the key was used
        /// with no change, 9 means it was taken as a search key, and 0 passes it to the base. Left
        /// and Right are taken and ignored so focus does not leave the control.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if ((this.DesignMode || this.Enabled) && ((msg.Msg == 0x100) || (msg.Msg == 0x104)) && this.Focused && (this._selectedItem != null))
            {
                int result = 0;
                Rectangle clientArea = this.panelClientRect;
                switch (keyData)
                {
                    case Keys.PageUp:
                        result = this.ProcessKeyPageUp(clientArea);
                        break;

                    case Keys.PageDown:
                        result = this.ProcessKeyPageDown(clientArea);
                        break;

                    case Keys.Home:
                        result = this.ProcessKeyHome(clientArea);
                        break;

                    case Keys.End:
                        result = this.ProcessKeyEnd(clientArea);
                        break;

                    case Keys.Up:
                        result = this.ProcessKeyUp(clientArea);
                        break;

                    case Keys.Down:
                        result = this.ProcessKeyDown(clientArea);
                        break;

                    case Keys.Right:
                    case Keys.Left:
                        result = 2;
                        break;

                    default:
                        // Type-ahead: when under 500 ms have passed, the key's character is
                        // appended; otherwise the buffer is cleared. The count restarts at 0 in
                        // both cases, and keyTimer_Tick runs the search after a 500 ms pause.
                        if ((this.KeySearchMode != KeySearchMode.None) && (this.GetAlphaNumValue(keyData) != ""))
                        {
                            if (this.keyTimerValue < 500)
                            {
                                this.searchText = this.searchText + this.GetAlphaNumValue(keyData);
                            }
                            else
                            {
                                this.searchText = "";
                            }
                            this.keyTimerValue = 0;
                            result = 9;
                        }
                        break;
                }
                // After a move, SelectedItem is set again through the property and the control
                // repaints to show the new highlight.
                if (result == 1)
                {
                    if (this._selectedItem != null)
                    {
                        this.SelectedItem = this._selectedItem;
                    }
                    this.Invalidate();
                }
                if (result > 0)
                {
                    return true;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
        /// <summary>
        /// Starts a drag once the pointer has left dragRect with a drag armed and AllowDrag on.
        /// Custom mode raises ItemDrag so the host can begin its own drag. Predefined mode needs
        /// the left button and calls DoDragDrop with the armed collection, which does not return
        /// until the drop ends. Returns true when a drag started, so hover processing is skipped.
        /// </summary>
        private bool ProcessDragDropItem(Point mousePos)
        {
            bool started = false;
            if (!this.draggingStarted && !this.dragOverInProcess)
            {
                if (this.DragDropMode == DragDropMode.Custom)
                {
                    if (((this.AllowDrag && (this.dragObject != null)) && (this.dragRect != Rectangle.Empty)) && !this.dragRect.Contains(mousePos))
                    {
                        this.draggingStarted = true;
                        this.OnItemDrag(new ItemDragEventArgs(Control.MouseButtons, this.dragObject));
                        started = true;
                    }
                }
                else if ((((Control.MouseButtons & MouseButtons.Left) == MouseButtons.Left) && this.AllowDrag) && ((this.dragObject != null) && (this.dragCollection != null)) && ((this.dragRect != Rectangle.Empty) && !this.dragRect.Contains(mousePos)))
                {
                    this.draggingStarted = true;
                    base.DoDragDrop(this.dragCollection, DragDropEffects.Copy | DragDropEffects.Link | DragDropEffects.Move | DragDropEffects.Scroll);
                    started = true;
                }
            }
            return started;
        }
        /// <summary>
        /// Updates _hoverItem from the pointer position. During a drag the hover item is cleared,
        /// since drop handling owns that field then. The current item is kept while the pointer
        /// stays inside its hit area, narrowed for TextOnly; otherwise a new hit test runs. Always
        /// returns true.
        /// </summary>
        private bool ProcessHoverItem(Point mousePos)
        {
            bool handled = false;
            if (this.draggingStarted || this.dragOverInProcess)
            {
                this.hoverStop = true;
                this._hoverItem = null;
                return handled;
            }
            bool leftItem = false;
            if (this._hoverItem != null)
            {
                this.prevHoverItem = this._hoverItem;
                RectangleF empty = (RectangleF) this._hoverItem.Bounds;
                empty.X -= this.scrollPos.X;
                empty.Y -= this.scrollPos.Y;
                if (this.ItemHighlightType.ToString() == "TextOnly")
                {
                    this.UpdateCurrentItemFormatStyle(this._hoverItem);
                    if (!this._hoverItem.ImageRect.IsEmpty)
                    {
                        empty.X += this._hoverItem.ImageRect.Width + this.currentItemFormatStyle.ContentSpacing;
                    }
                    empty.Width = (int) (this._hoverItem.TextSize.Width + this.currentItemFormatStyle.ContentSpacing);
                }
                if (!empty.Contains(mousePos))
                {
                    leftItem = true;
                    this.itemToolTip.EndShow();
                }
            }
            if ((this._hoverItem == null) || leftItem)
            {
                this.hoverStop = false;
                this.prevHoverItem = this._hoverItem;
                this._hoverItem = this.GetItemAt(mousePos.X, mousePos.Y, this.ItemHighlightType.ToString(), true);
                // With FadingEffect.Office2007, the old and new hover items both start fading when
                // the hover changes.
                if ((this.FadingEffect == FadingEffect.Office2007) && (this._hoverItem != this.prevHoverItem))
                {
                    if (this.prevHoverItem != null)
                    {
                        this.prevHoverItem.StartFadingEffect();
                    }
                    if (this._hoverItem != null)
                    {
                        this._hoverItem.StartFadingEffect();
                    }
                }
                // The tooltip delay restarts from 0 for each newly hovered item, and the timer
                // stops with the tooltip hidden when no item is hovered.
                if (this._hoverItem != null)
                {
                    if (!this.mouseHoverTimer.Enabled)
                    {
                        this.mouseHoverTimerValue = 0;
                        this.mouseHoverTimer.Start();
                        this.mouseHoverTimer.Enabled = true;
                    }
                    else if (this._hoverItem != this.prevHoverItem)
                    {
                        this.mouseHoverTimerValue = 0;
                    }
                }
                else if (this.mouseHoverTimer.Enabled)
                {
                    this.mouseHoverTimerValue = 0;
                    this.mouseHoverTimer.Enabled = false;
                    this.mouseHoverTimer.Stop();
                    this.itemToolTip.EndShow();
                }
            }
            if (this._hoverItem != this.prevHoverItem)
            {
                this.Invalidate();
            }
            if (this._hoverItem == null)
            {
                this.itemToolTip.EndShow();
            }
            return true;
        }
        /// <summary>
        /// Hover selection runs only with no mouse button pressed and no drag. Hovering an item
        /// other than the selection starts the 1000 ms timer; any other case stops it. The count is
        /// not reset here, so it carries on from where it stopped. Returns true only when the timer
        /// was just started.
        /// </summary>
        private bool ProcessHoverSelection()
        {
            bool started = false;
            if (((Control.MouseButtons == MouseButtons.None) && !this.draggingStarted) && !this.dragOverInProcess)
            {
                if ((this.HoverSelection && (this._hoverItem != null)) && (this._hoverItem != this._selectedItem))
                {
                    if (!this.hoverTimer.Enabled)
                    {
                        this.hoverTimer.Start();
                        this.hoverTimer.Enabled = true;
                        started = true;
                    }
                }
                else if (this.hoverTimer.Enabled)
                {
                    this.hoverTimer.Enabled = false;
                    this.hoverTimer.Stop();
                }
            }
            return started;
        }
        /// <summary>
        /// On a press, selection needs the left button down and no drag. In the mouse-up path the
        /// flag is cleared first, so the check below always lets the selection through. Null or
        /// disabled items are refused.
        /// </summary>
        private bool ProcessItemSelection(ListControlItem item, bool performTest)
        {
            bool selected = false;
            if (!this.mouseupSelection)
            {
                if (((Control.MouseButtons & MouseButtons.Left) != MouseButtons.Left) || this.draggingStarted || this.dragOverInProcess)
                {
                    return selected;
                }
            }
            else
            {
                this.mouseupSelection = false;
            }
            if ((item == null) || !item.Enabled)
            {
                return selected;
            }
            if (!this.mouseupSelection)
            {
                this.SelectedItem = item;
            }
            return true;
        }
        /// <summary>
        /// Moves the selection down to the next visible, enabled item. Each step scrolls down by
        /// the item's height plus spacing when the item is not fully inside the panel; for example,
        /// a 20 px item with spacing 1 scrolls 21 px. Every item visited is offered to
        /// SelectedItem, whose setter ignores disabled ones. At the last item it stops and returns
        /// 2.
        /// </summary>
        private int ProcessKeyDown(Rectangle clientArea)
        {
            ListControlItem item = this._selectedItem;
            while (true)
            {
                ListControlItem last = item;
                if (item.Index < (this._items.Count - 1))
                {
                    item = this._items[item.Index + 1];
                }
                if (((item != null) && !clientArea.Contains(new Rectangle(clientArea.X, item.Bounds.Y - this.scrollPos.Y, clientArea.Width, item.Bounds.Height))) && ((this.vScroll != null) && this.vScroll.Visible))
                {
                    this.vScroll.Value += item.Bounds.Height + this._itemSpacing;
                }
                if ((item == null) || (last == item))
                {
                    break;
                }
                this.SelectedItem = item;
                if (item.Visible && item.Enabled)
                {
                    return 1;
                }
            }
            return 2;
        }
        /// <summary>
        /// Jumps to the last item, even if it is hidden, and scrolls to the bar's Maximum. A
        /// disabled last item is refused by the setter, but the scroll still happens and 1 is
        /// returned.
        /// </summary>
        private int ProcessKeyEnd(Rectangle clientArea)
        {
            if (this._selectedItem == this._items[this._items.Count - 1])
            {
                return 2;
            }
            ListControlItem item = this._items[this._items.Count - 1];
            if (item != null)
            {
                this.SelectedItem = item;
            }
            if ((this.vScroll != null) && this.vScroll.Visible)
            {
                this.vScroll.Value = this.vScroll.Maximum;
            }
            return 1;
        }
        private int ProcessKeyHome(Rectangle clientArea)
        {
            if (this._selectedItem == this._items[0])
            {
                return 2;
            }
            this.SelectedItem = this._items[0];
            if ((this.vScroll != null) && this.vScroll.Visible)
            {
                this.vScroll.Value = 0;
            }
            return 1;
        }
        /// <summary>
        /// Works only while the vertical bar is shown. The probe point is one page below the
        /// selection's top; if no item is there, it moves down in 5 px steps up to 45 px to skip
        /// gaps between items. A found item is scrolled to the top and selected; otherwise the last
        /// item is selected. Example: selection top at 30, page 200 probes y 230.
        /// </summary>
        private int ProcessKeyPageDown(Rectangle clientArea)
        {
            ListControlItem item = this._selectedItem;
            Point pos = Point.Empty;
            if (this.vScroll.Visible)
            {
                pos = new Point(item.Bounds.X - this.scrollPos.X, (item.Bounds.Y - this.scrollPos.Y) + clientArea.Height);
                int offset = 0;
                item = null;
                while ((item == null) && (offset < 50))
                {
                    item = this.GetItemAt(pos.X, pos.Y + offset);
                    offset += 5;
                }
                if (item != null)
                {
                    this.vScroll.Value = item.Bounds.Y;
                }
                if (item == null)
                {
                    item = this._items[this._items.Count - 1];
                }
                if ((item != null) && (this._selectedItem != item))
                {
                    this.SelectedItem = item;
                    return 1;
                }
            }
            return 2;
        }
        /// <summary>
        /// Mirrors PageUp: the probe starts one page above the selection, and a found item is
        /// scrolled to the top and selected. If nothing is found, the first item is selected with
        /// the scroll reset to 0. Landing on the selection itself returns 2.
        /// </summary>
        private int ProcessKeyPageUp(Rectangle clientArea)
        {
            ListControlItem item = this._selectedItem;
            Point pos = Point.Empty;
            if (this.vScroll.Visible)
            {
                pos = new Point(item.Bounds.X - this.scrollPos.X, (item.Bounds.Y - this.scrollPos.Y) - clientArea.Height);
                int offset = 0;
                item = null;
                while ((item == null) && (offset < 50))
                {
                    item = this.GetItemAt(pos.X, pos.Y + offset);
                    offset += 5;
                }
                if (item != null)
                {
                    if (this._selectedItem != item)
                    {
                        this.vScroll.Value = item.Bounds.Y;
                        this.SelectedItem = item;
                        return 1;
                    }
                }
                else if (this._selectedItem != this._items[0])
                {
                    this.vScroll.Value = 0;
                    this.SelectedItem = this._items[0];
                    return 1;
                }
            }
            return 2;
        }
        /// <summary>
        /// Partial mode finds the first item whose text starts with the typed text, Full mode one
        /// whose whole text matches, both case-insensitive. A match below half the panel height is
        /// scrolled to the middle; otherwise scrolling goes to its top minus its height, and
        /// SetScrollPos clamps that to 0. Example: panel 200 and item Y 500 give scroll 300; item Y
        /// 60, height 20 gives 40.
        /// </summary>
        protected void ProcessKeySearch(string text)
        {
            if ((this.KeySearchMode != KeySearchMode.None) && (text != ""))
            {
                ListControlItem item = null;
                switch (this.KeySearchMode)
                {
                    case KeySearchMode.Partial:
                        item = this.FindItem(text, 0, true);
                        break;

                    case KeySearchMode.Full:
                        item = this.FindItem(text, 0, false);
                        break;
                }
                if (item != null)
                {
                    this.SelectedItem = item;
                    if ((this.vScroll != null) && this.vScroll.Visible)
                    {
                        if (item.Bounds.Y > (this.panelClientRect.Height / 2))
                        {
                            this.SetScrollPos(new Point(0, item.Bounds.Y - (this.panelClientRect.Height / 2)));
                        }
                        else
                        {
                            this.SetScrollPos(new Point(0, item.Bounds.Y - item.Bounds.Height));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Mirror of ProcessKeyDown, moving upward and scrolling up by item height plus spacing
        /// whenever the item is not fully inside the panel.
        /// </summary>
        private int ProcessKeyUp(Rectangle clientArea)
        {
            ListControlItem item = this._selectedItem;
            while (true)
            {
                ListControlItem last = item;
                if (item.Index > 0)
                {
                    item = this._items[item.Index - 1];
                }
                if (((item != null) && !clientArea.Contains(new Rectangle(clientArea.X, item.Bounds.Y - this.scrollPos.Y, clientArea.Width, item.Bounds.Height))) && ((this.vScroll != null) && this.vScroll.Visible))
                {
                    this.vScroll.Value -= item.Bounds.Height + this._itemSpacing;
                }
                if ((item == null) || (last == item))
                {
                    break;
                }
                this.SelectedItem = item;
                if (item.Visible && item.Enabled)
                {
                    return 1;
                }
            }
            return 2;
        }
        private void ProcessScroll()
        {
            this.scrollInProcess = true;
        }
        /// <summary>
        /// Restores every behavior and style property to its built-in value inside
        /// SuspendUpdate/ResumeUpdate. Each setter's layout work is then skipped while allowUpdate
        /// is non-zero.
        /// </summary>
        internal void Reset()
        {
            this.SuspendUpdate();
            this.AllowDrag = false;
            this.AllowDrop = false;
            this.ComparerObjectType = ComparerObjectType.String;
            this.DragDropMode = DragDropMode.Predefined;
            this.FadingEffect = FadingEffect.Default;
            this.FadingSpeed = FadingSpeed.Normal;
            this.HideSelection = false;
            this.HoverSelection = false;
            this.ImageIndex = -1;
            this.ImageList = null;
            this.ItemHighlightType = ListItemHighlightType.Full;
            this.ItemSpacing = 1;
            this.KeySearchMode = KeySearchMode.None;
            this.Scrollable = true;
            this.SelectedItem = null;
            this.ShowDropMarker = true;
            this.ShowToolTips = false;
            this.Sorting = SortOrder.None;
            this.Text = "ListControl";
            this.UseTheme = false;
            this.VisualStyle = VisualStyle.Vista;
            this.WatermarkImage.Reset();
            this.ResetColorStyle();
            this.ResetDisabledItemStyle();
            this.ResetFormatStyle();
            this.ResetHoverItemStyle();
            this.ResetItemFormatStyle();
            this.ResetNormalItemStyle();
            this.ResetScrollBarStyle();
            this.ResetToolTipStyle();
            this.ResetSelectedItemStyle();
            this.ResumeUpdate();
        }
        /// <summary>
        /// Resetting a color style only repaints, while format and scroll bar resets below re-lay
        /// out, since those change item and bar sizes.
        /// </summary>
        private void ResetDisabledItemStyle()
        {
            this.DisabledItemStyle.Reset();
            this.Invalidate();
        }
        private void ResetHoverItemStyle()
        {
            this.HoverItemStyle.Reset();
            this.Invalidate();
        }
        private void ResetItemFormatStyle()
        {
            this.ItemFormatStyle.Reset();
            this.UpdateLayout();
        }
        private void ResetNormalItemStyle()
        {
            this.NormalItemStyle.Reset();
            this.Invalidate();
        }
        protected void ResetScrollBarStyle()
        {
            this.ScrollBarStyle.Reset();
            this.UpdateLayout();
        }
        private void ResetSelectedItemStyle()
        {
            this.SelectedItemStyle.Reset();
            this.Invalidate();
        }
        protected void ResetToolTipStyle()
        {
            this.ToolTipStyle.Reset();
        }
        /// <summary>
        /// The corner box between the two bars is painted as a static scroll button in the current
        /// scroll bar style.
        /// </summary>
        private void scrollCorner_Paint(object sender, PaintEventArgs e)
        {
            CommonMethods.DrawStaticScrollButton(e.Graphics, this.scrollCorner.ClientRectangle, this._scrollBarStyle, base.UseTheme, base.VisualStyle);
        }
        /// <summary>
        /// Auto-scroll during drag-over. The timer stops once no mouse button is held. Within 15 px
        /// of the top or bottom of clientRect, each 450 ms tick scrolls half a page; for example,
        /// LargeChange 200 moves 100 px per tick.
        /// </summary>
        protected virtual void scrollTimer_Tick(object sender, EventArgs e)
        {
            if ((this.vScroll == null) || (Control.MouseButtons == MouseButtons.None))
            {
                this.scrollTimer.Enabled = false;
                this.scrollTimer.Stop();
            }
            else if (this.vScroll.Visible)
            {
                Point point = this.ContentPanel.PointToClient(Control.MousePosition);
                if (point.Y < (this.clientRect.Y + 15))
                {
                    this.vScroll.Value -= this.vScroll.LargeChange / 2;
                }
                else if (point.Y > ((this.clientRect.Y + this.clientRect.Height) - 15))
                {
                    this.vScroll.Value += this.vScroll.LargeChange / 2;
                }
            }
        }
        /// <summary>
        /// The corner box is shown only when both bars are visible. It fills the square where they
        /// meet at the inset bottom-right corner, as wide as the vertical bar and as tall as the
        /// horizontal one.
        /// </summary>
        protected void SetBtnScrollPos()
        {
            if (this.scrollCorner != null)
            {
                if (((this.hScroll != null) && this.hScroll.Visible) && ((this.vScroll != null) && this.vScroll.Visible))
                {
                    Rectangle rectangle = this.displayRect;
                    if (base.currentFormatStyle.BorderCornerShape.IsAllSquared)
                    {
                        rectangle.Inflate(-2, -2);
                    }
                    else
                    {
                        rectangle.Inflate(-base.currentFormatStyle.BorderCornerRadius / 2, -base.currentFormatStyle.BorderCornerRadius / 2);
                    }
                    this.scrollCorner.Location = new Point((rectangle.X + rectangle.Width) - this.vScroll.Width, (rectangle.Y + rectangle.Height) - this.hScroll.Height);
                    this.scrollCorner.Size = new Size(this.vScroll.Width, this.hScroll.Height);
                    this.scrollCorner.Show();
                }
                else
                {
                    this.scrollCorner.Hide();
                }
            }
        }
        /// <summary>
        /// Themed Classic colors from SystemColors. The guard reduces to "highlight type None" or
        /// "unfocused, HideSelection on, and this is the selected item"; either case gets plain
        /// window text with no background. Otherwise each state picks system colors, and selection
        /// turns light gray while the control lacks focus.
        /// </summary>
        private void SetClassicItemColorStyle(ListControlItem item)
        {
            if ((((this._itemHighlightType == ListItemHighlightType.None) || (!this.Focused && this._hideSelection)) && (this._selectedItem == item)) || (this._itemHighlightType == ListItemHighlightType.None))
            {
                this.currentItemColorStyle.TextColor = SystemColors.WindowText;
            }
            else
            {
                switch (item.State)
                {
                    case ObjectState.Normal:
                        this.currentItemColorStyle.TextColor = SystemColors.WindowText;
                        return;

                    case ObjectState.Hovered:
                        this.currentItemColorStyle.TextColor = SystemColors.HotTrack;
                        return;

                    case ObjectState.Focused:
                        this.currentItemColorStyle.BackColor = SystemColors.Highlight;
                        this.currentItemColorStyle.BackFadeColor = SystemColors.Highlight;
                        this.currentItemColorStyle.TextColor = SystemColors.HighlightText;
                        return;

                    case ObjectState.Selected:
                        if (!this.Focused)
                        {
                            this.currentItemColorStyle.BackColor = SystemColors.ControlLight;
                            this.currentItemColorStyle.BackFadeColor = SystemColors.ControlLight;
                            this.currentItemColorStyle.TextColor = SystemColors.WindowText;
                            return;
                        }
                        this.currentItemColorStyle.BackColor = SystemColors.Highlight;
                        this.currentItemColorStyle.BackFadeColor = SystemColors.Highlight;
                        this.currentItemColorStyle.TextColor = SystemColors.HighlightText;
                        return;

                    case ObjectState.Disabled:
                        this.currentItemColorStyle.TextColor = SystemColors.GrayText;
                        return;
                }
                this.currentItemColorStyle.TextColor = SystemColors.WindowText;
            }
        }
        /// <summary>
        /// Built-in palette used for unthemed lists and as the base under any custom style. It uses
        /// the same guard as the Classic palette. Hovered items get light blue fills. Selected or
        /// focused items get the blue palette while the control has focus and gray without it, and
        /// disabled items get gray text.
        /// </summary>
        private void SetDefaultItemColorStyle(ListControlItem item)
        {
            if (item == null)
            {
                this.currentItemColorStyle.TextColor = Color.Black;
            }
            else if ((((this._itemHighlightType == ListItemHighlightType.None) || (!this.Focused && this._hideSelection)) && (this._selectedItem == item)) || (this._itemHighlightType == ListItemHighlightType.None))
            {
                this.currentItemColorStyle.TextColor = Color.Black;
            }
            else
            {
                switch (item.State)
                {
                    case ObjectState.Normal:
                        this.currentItemColorStyle.TextColor = Color.Black;
                        return;

                    case ObjectState.Hovered:
                        this.currentItemColorStyle.BackColor = Color.FromArgb(0xe8, 0xf3, 0xff);
                        this.currentItemColorStyle.BackFadeColor = Color.White;
                        this.currentItemColorStyle.BorderColor = Color.FromArgb(0xdd, 0xee, 0xff);
                        this.currentItemColorStyle.TextColor = Color.Black;
                        return;

                    case ObjectState.Focused:
                    case ObjectState.Selected:
                        this.currentItemColorStyle.TextColor = Color.Black;
                        if (item.State != ObjectState.Hovered)
                        {
                            if (this.Focused)
                            {
                                this.currentItemColorStyle.BackColor = Color.FromArgb(0xca, 0xe4, 0xff);
                                this.currentItemColorStyle.BackFadeColor = Color.White;
                                this.currentItemColorStyle.BorderColor = Color.FromArgb(0xbf, 0xdf, 0xff);
                                return;
                            }
                            this.currentItemColorStyle.BackColor = Color.FromArgb(0xe1, 0xe1, 0xe1);
                            this.currentItemColorStyle.BackFadeColor = Color.White;
                            this.currentItemColorStyle.BorderColor = Color.FromArgb(0xd7, 0xd7, 0xd7);
                            return;
                        }
                        this.currentItemColorStyle.BackColor = Color.FromArgb(0xb9, 220, 0xff);
                        this.currentItemColorStyle.BackFadeColor = Color.White;
                        this.currentItemColorStyle.BorderColor = Color.FromArgb(0xb3, 0xd9, 0xff);
                        return;

                    case ObjectState.Disabled:
                        this.currentItemColorStyle.TextColor = Color.Gray;
                        return;
                }
                this.currentItemColorStyle.TextColor = Color.Black;
            }
        }
        /// <summary>
        /// Sets the scratch colors between the Normal and Hovered palettes according to the item's
        /// fade value. Any state other than Normal moves toward hover. The fade increment comes
        /// from FadingSpeed. Nothing happens when ItemHighlightType is None.
        /// </summary>
        private void SetFadingStyle(ListControlItem item)
        {
            if (this._itemHighlightType != ListItemHighlightType.None)
            {
                ListItemColorStyle normalStyle = new ListItemColorStyle();
                ListItemColorStyle hoverStyle = new ListItemColorStyle();
                normalStyle = this.UpdateItemColorStyle(item, normalStyle, ObjectState.Normal, item.StyleFromParent);
                hoverStyle = this.UpdateItemColorStyle(item, hoverStyle, ObjectState.Hovered, item.StyleFromParent);
                item.SetFadeIncrementValue(this.FadingSpeed);
                int fadeValue = item.GetFadeValue();
                bool directionIncrement = item.State != ObjectState.Normal;
                this.currentItemColorStyle.BackColor = CommonMethods.GetFadingColor(normalStyle.BackColor, hoverStyle.BackColor, fadeValue, directionIncrement);
                this.currentItemColorStyle.BackFadeColor = CommonMethods.GetFadingColor(normalStyle.BackFadeColor, hoverStyle.BackFadeColor, fadeValue, directionIncrement);
                this.currentItemColorStyle.BorderColor = CommonMethods.GetFadingColor(normalStyle.BorderColor, hoverStyle.BorderColor, fadeValue, directionIncrement);
                this.currentItemColorStyle.TextColor = CommonMethods.GetFadingColor(normalStyle.TextColor, hoverStyle.TextColor, fadeValue, directionIncrement);
                this.currentItemColorStyle.TextShadowColor = CommonMethods.GetFadingColor(normalStyle.TextShadowColor, hoverStyle.TextShadowColor, fadeValue, directionIncrement);
            }
        }
        /// <summary>
        /// Copies a resolved item style into the scratch style. Text image and underline color are
        /// copied only when set, so unset values keep the defaults. When Transparency is not fully
        /// opaque and TransparencyLevel is Full, the underline color takes the same alpha.
        /// </summary>
        private void SetItemColorStyle(ListItemColorStyle cStyle)
        {
            if (cStyle != null)
            {
                this.SetColorStyle(this.currentItemColorStyle, cStyle);
                if (cStyle.TextImage != null)
                {
                    this.currentItemColorStyle.TextImage = cStyle.TextImage;
                }
                if (!cStyle.UnderlineColor.IsEmpty)
                {
                    this.currentItemColorStyle.UnderlineColor = cStyle.UnderlineColor;
                }
                // GetAlphaValue turns the Transparency setting into an alpha byte; 0xff means
                // opaque and leaves the underline color as it is.
                int alphaValue = CommonMethods.GetAlphaValue(this.currentItemColorStyle.Transparency);
                if ((alphaValue != 0xff) && (this.currentItemColorStyle.TransparencyLevel == TransparencyLevel.Full))
                {
                    this.currentItemColorStyle.UnderlineColor = Color.FromArgb(alphaValue, this.currentItemColorStyle.UnderlineColor);
                }
            }
        }
        /// <summary>
        /// Uses the item's own format style when StyleFromParent is false, otherwise the control's
        /// ItemFormatStyle. The extra item fields are copied only when they differ from their
        /// defaults (ContentSpacing 3, scale 100%, empty ImageSize, 2 px padding, no underline). A
        /// default value in the source therefore never overwrites the scratch style.
        /// </summary>
        private void SetItemFormatStyle(ListControlItem item)
        {
            ListItemFormatStyle style = this._itemFormatStyle;
            if ((item != null) && !item.StyleFromParent)
            {
                style = item.FormatStyle;
            }
            if (style != null)
            {
                this.SetFormatStyle(this.currentItemFormatStyle, style);
                if (style.ContentSpacing != 3)
                {
                    this.currentItemFormatStyle.ContentSpacing = style.ContentSpacing;
                }
                if (style.ImageScaleFactor != new Point(100, 100))
                {
                    this.currentItemFormatStyle.ImageScaleFactor = style.ImageScaleFactor;
                }
                if (!style.ImageSize.IsEmpty)
                {
                    this.currentItemFormatStyle.ImageSize = style.ImageSize;
                }
                if (!style.Padding.Equals(new Padding(2, 2, 2, 2)))
                {
                    this.currentItemFormatStyle.Padding = style.Padding;
                }
                if (style.UnderlineStyle != LineStyle.None)
                {
                    this.currentItemFormatStyle.UnderlineStyle = style.UnderlineStyle;
                }
            }
        }
        /// <summary>
        /// Swaps a color style field and moves the StyleChanged subscription from the old object to
        /// the new one. Null or the same instance is ignored, so an item style cannot be cleared
        /// through its property.
        /// </summary>
        protected void SetItemStyle(ref ListItemColorStyle iStyle, ListItemColorStyle newStyle)
        {
            if ((newStyle != null) && (iStyle != newStyle))
            {
                if (iStyle != null)
                {
                    iStyle.StyleChanged -= new StyleEventHandler(this.OnStyleChanged);
                }
                iStyle = newStyle;
                if (iStyle != null)
                {
                    iStyle.StyleChanged += new StyleEventHandler(this.OnStyleChanged);
                }
                this.Invalidate();
            }
        }
        /// <summary>
        /// Negative offsets are clamped to 0 before the bar values are set; the ValueChanged
        /// handlers then update scrollPos and repaint.
        /// </summary>
        public void SetScrollPos(Point pos)
        {
            if (pos.X < 0)
            {
                pos.X = 0;
            }
            if (pos.Y < 0)
            {
                pos.Y = 0;
            }
            if (this.hScroll != null)
            {
                this.hScroll.Value = pos.X;
            }
            if (this.vScroll != null)
            {
                this.vScroll.Value = pos.Y;
            }
        }
        /// <summary>
        /// Themed Vista palette with half-transparent fills (alpha 0x80) and a per-state resource
        /// image, chosen by the same guard as the other palettes. Every highlighted state ends with
        /// Transparency set to 0x19.
        /// </summary>
        private void SetVistaItemColorStyle(ListControlItem item)
        {
            if ((((this._itemHighlightType == ListItemHighlightType.None) || (!this.Focused && this._hideSelection)) && (this._selectedItem == item)) || (this._itemHighlightType == ListItemHighlightType.None))
            {
                this.currentItemColorStyle.TextColor = Color.Black;
            }
            else
            {
                switch (item.State)
                {
                    case ObjectState.Normal:
                        this.currentItemColorStyle.TextColor = Color.Black;
                        break;

                    case ObjectState.Disabled:
                        this.currentItemColorStyle.TextColor = Color.Gray;
                        break;

                    case ObjectState.Hovered:
                        this.currentItemColorStyle.BackColor = Color.FromArgb(0x80, 0xe8, 0xf5, 0xfd);
                        this.currentItemColorStyle.BackFadeColor = Color.FromArgb(0x80, Color.White);
                        this.currentItemColorStyle.BorderColor = Color.FromArgb(0xd8, 240, 250);
                        this.currentItemColorStyle.TextColor = Color.Black;
                        this.currentItemColorStyle.BackImage = this.GetResource("ItemVistaHovered");
                        break;

                    case ObjectState.Focused:
                        this.currentItemColorStyle.BackColor = Color.FromArgb(0x80, 0xd5, 0xef, 0xfc);
                        this.currentItemColorStyle.BackFadeColor = Color.FromArgb(0x80, Color.White);
                        this.currentItemColorStyle.BorderColor = Color.FromArgb(0x99, 0xde, 0xfd);
                        this.currentItemColorStyle.TextColor = Color.Black;
                        this.currentItemColorStyle.BackImage = this.GetResource("ItemVistaSelected");
                        break;

                    case ObjectState.Selected:
                        this.currentItemColorStyle.TextColor = Color.Black;
                        this.currentItemColorStyle.BackFadeColor = Color.FromArgb(0x80, Color.White);
                        if (item.State != ObjectState.Hovered)
                        {
                            if (this.Focused)
                            {
                                this.currentItemColorStyle.BackColor = Color.FromArgb(0x80, 0xd5, 0xef, 0xfc);
                                this.currentItemColorStyle.BorderColor = Color.FromArgb(0x99, 0xde, 0xfd);
                                this.currentItemColorStyle.BackImage = this.GetResource("ItemVistaSelected");
                            }
                            else
                            {
                                this.currentItemColorStyle.BackColor = Color.FromArgb(0x80, 0xe5, 0xe5, 0xe5);
                                this.currentItemColorStyle.BorderColor = Color.FromArgb(0xd9, 0xd9, 0xd9);
                                this.currentItemColorStyle.BackImage = this.GetResource("ItemVistaDeselected");
                            }
                            break;
                        }
                        this.currentItemColorStyle.BackColor = Color.FromArgb(0x80, 0xc4, 0xe8, 250);
                        this.currentItemColorStyle.BorderColor = Color.FromArgb(0xb6, 230, 0xfb);
                        this.currentItemColorStyle.BackImage = this.GetResource("ItemVistaHoverSelected");
                        break;

                    default:
                        this.currentItemColorStyle.TextColor = Color.Black;
                        break;
                }
                this.currentItemColorStyle.Transparency = 0x19;
            }
        }
        /// <summary>
        /// When CommonMethods.xpThemeName is empty, the built-in default palette is used. Otherwise
        /// the hovered text color and the selected fill follow CommonMethods.xpColorName:
        /// "metallic" and "homestead" have their own colors and any other name gets the blue fill.
        /// </summary>
        private void SetXPItemColorStyle(ListControlItem item)
        {
            if (CommonMethods.xpThemeName == "")
            {
                this.SetDefaultItemColorStyle(item);
            }
            else if ((((this._itemHighlightType == ListItemHighlightType.None) || (!this.Focused && this._hideSelection)) && (this._selectedItem == item)) || (this._itemHighlightType == ListItemHighlightType.None))
            {
                this.currentItemColorStyle.TextColor = Color.Black;
            }
            else
            {
                switch (item.State)
                {
                    case ObjectState.Normal:
                        this.currentItemColorStyle.TextColor = Color.Black;
                        return;

                    case ObjectState.Disabled:
                        this.currentItemColorStyle.TextColor = Color.Gray;
                        return;

                    case ObjectState.Hovered:
                    {
                        string xpColorName = CommonMethods.xpColorName;
                        if ((xpColorName != null) && (xpColorName == "metallic"))
                        {
                            this.currentItemColorStyle.TextColor = Color.FromArgb(100, 0x8b, 0xcb);
                            return;
                        }
                        this.currentItemColorStyle.TextColor = Color.FromArgb(0, 0, 0x80);
                        return;
                    }
                    case ObjectState.Selected:
                        switch (CommonMethods.xpColorName)
                        {
                            case "homestead":
                                this.currentItemColorStyle.BackColor = Color.FromArgb(0x93, 160, 0x70);
                                this.currentItemColorStyle.BackFadeColor = Color.FromArgb(0x93, 160, 0x70);
                                this.currentItemColorStyle.TextColor = Color.White;
                                return;

                            case "metallic":
                                this.currentItemColorStyle.BackColor = Color.FromArgb(0xb2, 180, 0xbf);
                                this.currentItemColorStyle.BorderColor = Color.FromArgb(0xb2, 180, 0xbf);
                                this.currentItemColorStyle.TextColor = Color.Black;
                                return;
                        }
                        this.currentItemColorStyle.BackColor = Color.FromArgb(0x31, 0x6a, 0xc5);
                        this.currentItemColorStyle.BackFadeColor = Color.FromArgb(0x31, 0x6a, 0xc5);
                        this.currentItemColorStyle.TextColor = Color.White;
                        return;
                }
                this.currentItemColorStyle.TextColor = Color.Black;
            }
        }
        /// <summary>
        /// The Windows Forms designer looks up ShouldSerialize methods by property name. Each style
        /// is written to designer code only after it has changed from its defaults.
        /// </summary>
        private bool ShouldSerializeDisabledItemStyle()
        {
            return ((this._disabledItemStyle != null) && this._disabledItemStyle.IsStyleChanged());
        }
        private bool ShouldSerializeHoverItemStyle()
        {
            return ((this._hoverItemStyle != null) && this._hoverItemStyle.IsStyleChanged());
        }
        private bool ShouldSerializeItemFormatStyle()
        {
            return ((this._itemFormatStyle != null) && this._itemFormatStyle.IsStyleChanged());
        }
        private bool ShouldSerializeNormalItemStyle()
        {
            return ((this._normalItemStyle != null) && this._normalItemStyle.IsStyleChanged());
        }
        private bool ShouldSerializeScrollBarStyle()
        {
            return ((this._scrollBarStyle != null) && this._scrollBarStyle.IsStyleChanged());
        }
        private bool ShouldSerializeSelectedItemStyle()
        {
            return ((this._selectedItemStyle != null) && this._selectedItemStyle.IsStyleChanged());
        }
        private bool ShouldSerializeToolTipStyle()
        {
            return ((this._toolTipStyle != null) && this._toolTipStyle.IsStyleChanged());
        }
        /// <summary>
        /// Does nothing while Sorting is None. Otherwise the user comparer is used when set, or a
        /// comparer on item SortTag values of the ComparerObjectType type, and the layout is
        /// rebuilt so positions match the new order.
        /// </summary>
        public void Sort()
        {
            if (this.Sorting != SortOrder.None)
            {
                if (this._itemComparer != null)
                {
                    this._items.Sort(this._itemComparer);
                    this.UpdateLayout();
                }
                else
                {
                    this._items.Sort(new ListControlItemComparer(this.Sorting, this.ComparerObjectType));
                    this.UpdateLayout();
                }
            }
        }
        /// <summary>
        /// Arms a drag on mouse-down without starting it; ProcessDragDropItem starts it once the
        /// pointer leaves the armed box. The previous collection is cleared first. Custom mode
        /// records only the item. Predefined mode also needs the left button and puts the item into
        /// a new one-item collection.
        /// </summary>
        private bool StartDragItem(Point mousePos, ListControlItem item)
        {
            bool started = false;
            if (!this.draggingStarted && !this.dragOverInProcess)
            {
                if (this.dragCollection != null)
                {
                    this.dragCollection.Clear();
                }
                this.dragCollection = null;
                this.dragObject = null;
                if (!this.AllowDrag)
                {
                    return started;
                }
                if (this.DragDropMode == DragDropMode.Custom)
                {
                    if (item != null)
                    {
                        this.dragObject = item;
                        this.draggingStarted = false;
                        // The box is centered on the press point. Example: a 4×4 DragSize at (100,
                        // 50) gives (98, 48, 4, 4).
                        this.dragRect = new Rectangle(new Point(mousePos.X - (SystemInformation.DragSize.Width / 2), mousePos.Y - (SystemInformation.DragSize.Height / 2)), SystemInformation.DragSize);
                        return true;
                    }
                    this.dragRect = Rectangle.Empty;
                    return started;
                }
                if ((item != null) && ((Control.MouseButtons & MouseButtons.Left) == MouseButtons.Left))
                {
                    this.dragCollection = new ObjectCollection();
                    this.dragCollection.Add(item);
                    this.dragObject = item;
                    this.draggingStarted = false;
                    this.dragRect = new Rectangle(new Point(mousePos.X - (SystemInformation.DragSize.Width / 2), mousePos.Y - (SystemInformation.DragSize.Height / 2)), SystemInformation.DragSize);
                    return true;
                }
                this.dragRect = Rectangle.Empty;
            }
            return started;
        }
        /// <summary>
        /// Ends fading on every visible item and repaints once, so all items show their steady
        /// colors.
        /// </summary>
        public void StopFadingEffect()
        {
            if (this._items.Count > 0)
            {
                foreach (ListControlItem item in this._items)
                {
                    if (item.Visible)
                    {
                        item.EndFadingEffect();
                    }
                }
                this.Invalidate();
            }
        }
        private void UnloadContentPanelEvents()
        {
            this._contentPanel.Click -= new EventHandler(this._contentPanel_Click);
            this._contentPanel.DoubleClick -= new EventHandler(this._contentPanel_DoubleClick);
            this._contentPanel.DragDrop -= new DragEventHandler(this._contentPanel_DragDrop);
            this._contentPanel.DragEnter -= new DragEventHandler(this._contentPanel_DragEnter);
            this._contentPanel.DragLeave -= new EventHandler(this._contentPanel_DragLeave);
            this._contentPanel.DragOver -= new DragEventHandler(this._contentPanel_DragOver);
            this._contentPanel.Enter -= new EventHandler(this._contentPanel_Enter);
            this._contentPanel.GotFocus -= new EventHandler(this._contentPanel_GotFocus);
            this._contentPanel.KeyDown -= new KeyEventHandler(this._contentPanel_KeyDown);
            this._contentPanel.KeyPress -= new KeyPressEventHandler(this._contentPanel_KeyPress);
            this._contentPanel.KeyUp -= new KeyEventHandler(this._contentPanel_KeyUp);
            this._contentPanel.Leave -= new EventHandler(this._contentPanel_Leave);
            this._contentPanel.MouseCaptureChanged -= new EventHandler(this._contentPanel_MouseCaptureChanged);
            this._contentPanel.MouseClick -= new MouseEventHandler(this._contentPanel_MouseClick);
            this._contentPanel.MouseDoubleClick -= new MouseEventHandler(this._contentPanel_MouseDoubleClick);
            this._contentPanel.MouseDown -= new MouseEventHandler(this._contentPanel_MouseDown);
            this._contentPanel.MouseEnter -= new EventHandler(this._contentPanel_MouseEnter);
            this._contentPanel.MouseHover -= new EventHandler(this._contentPanel_MouseHover);
            this._contentPanel.MouseLeave -= new EventHandler(this._contentPanel_MouseLeave);
            this._contentPanel.MouseMove -= new MouseEventHandler(this._contentPanel_MouseMove);
            this._contentPanel.MouseUp -= new MouseEventHandler(this._contentPanel_MouseUp);
            this._contentPanel.MouseWheel -= new MouseEventHandler(this._contentPanel_MouseWheel);
            this._contentPanel.Paint -= new PaintEventHandler(this._contentPanel_Paint);
            this._contentPanel.QueryContinueDrag -= new QueryContinueDragEventHandler(this._contentPanel_QueryContinueDrag);
        }
        /// <summary>
        /// Resolves the colors for one item into the scratch style. Themed lists use the Classic,
        /// XP or Vista palette. Unthemed lists start from the built-in palette and lay the
        /// control-level or item-level style for the item's state on top of it. Fading is applied
        /// last for Normal and Hovered items.
        /// </summary>
        protected void UpdateCurrentItemColorStyle(ListControlItem item)
        {
            this.currentItemColorStyle.Reset();
            if (base.UseTheme)
            {
                switch (base.VisualStyle)
                {
                    case VisualStyle.Classic:
                        this.SetClassicItemColorStyle(item);
                        break;

                    case VisualStyle.XP:
                        this.SetXPItemColorStyle(item);
                        break;

                    case VisualStyle.Vista:
                        this.SetVistaItemColorStyle(item);
                        break;
                }
            }
            else
            {
                this.SetDefaultItemColorStyle(item);
                if (item != null)
                {
                    ListItemColorStyle style = null;
                    // Items that follow the control use the list-wide state styles; others use
                    // their own NormalStyle, HoverStyle, SelectedStyle and DisabledStyle under the
                    // same rules.
                    if (item.StyleFromParent)
                    {
                        if ((((this._itemHighlightType == ListItemHighlightType.None) || (!this.Focused && this._hideSelection)) && (this._selectedItem == item)) || (this._itemHighlightType == ListItemHighlightType.None))
                        {
                            style = this._normalItemStyle;
                        }
                        else
                        {
                            switch (item.State)
                            {
                                // During a drag, hovered items use the normal style, so the hover
                                // highlight does not compete with the drop marker.
                                case ObjectState.Hovered:
                                    if (this.draggingStarted || this.dragOverInProcess)
                                    {
                                        style = this._normalItemStyle;
                                    }
                                    else
                                    {
                                        style = this._hoverItemStyle;
                                    }
                                    break;

                                case ObjectState.Focused:
                                case ObjectState.Selected:
                                    style = this._selectedItemStyle;
                                    break;

                                case ObjectState.Disabled:
                                    style = this._disabledItemStyle;
                                    break;

                                default:
                                    style = this._normalItemStyle;
                                    break;
                            }
                        }
                    }
                    else if ((((this._itemHighlightType == ListItemHighlightType.None) || (!this.Focused && this._hideSelection)) && (this._selectedItem == item)) || (this._itemHighlightType == ListItemHighlightType.None))
                    {
                        style = item.NormalStyle;
                    }
                    else
                    {
                        switch (item.State)
                        {
                            case ObjectState.Hovered:
                                if (!this.draggingStarted && !this.dragOverInProcess)
                                {
                                    style = item.HoverStyle;
                                }
                                else
                                {
                                    style = item.NormalStyle;
                                }
                                break;

                            case ObjectState.Focused:
                            case ObjectState.Selected:
                                style = item.SelectedStyle;
                                break;

                            case ObjectState.Disabled:
                                style = item.DisabledStyle;
                                break;

                            default:
                                style = item.NormalStyle;
                                break;
                        }
                    }
                    this.SetItemColorStyle(style);
                }
            }
            // Fading applies only with FadingEffect.Office2007, outside the Classic style, and
            // only in the Normal or Hovered state; it replaces the colors resolved above.
            if (((base.VisualStyle != VisualStyle.Classic) && (this.FadingEffect == FadingEffect.Office2007)) && ((item.State == ObjectState.Normal) || (item.State == ObjectState.Hovered)))
            {
                this.SetFadingStyle(item);
            }
        }
        /// <summary>
        /// Resets the scratch format. For themed lists it sets all four corners rounded for Vista
        /// and square otherwise, then applies the item's or the control's format style.
        /// </summary>
        protected void UpdateCurrentItemFormatStyle(ListControlItem item)
        {
            this.currentItemFormatStyle.Reset();
            if (base.UseTheme)
            {
                if (base.VisualStyle == VisualStyle.Vista)
                {
                    this.currentItemFormatStyle.BorderCornerShape.TopLeft = CornerShape.Rounded;
                    this.currentItemFormatStyle.BorderCornerShape.TopRight = CornerShape.Rounded;
                    this.currentItemFormatStyle.BorderCornerShape.BottomLeft = CornerShape.Rounded;
                    this.currentItemFormatStyle.BorderCornerShape.BottomRight = CornerShape.Rounded;
                }
                else
                {
                    this.currentItemFormatStyle.BorderCornerShape.TopLeft = CornerShape.Squared;
                    this.currentItemFormatStyle.BorderCornerShape.TopRight = CornerShape.Squared;
                    this.currentItemFormatStyle.BorderCornerShape.BottomLeft = CornerShape.Squared;
                    this.currentItemFormatStyle.BorderCornerShape.BottomRight = CornerShape.Squared;
                }
            }
            this.SetItemFormatStyle(item);
        }
        /// <summary>
        /// Same as UpdateCurrentItemFormatStyle, but on the parent scratch style and with only the
        /// control-level ItemFormatStyle applied.
        /// </summary>
        protected void UpdateCurrentItemParentFormatStyle()
        {
            this.currentItemParentFormatStyle.Reset();
            if (base.UseTheme)
            {
                if (base.VisualStyle == VisualStyle.Vista)
                {
                    this.currentItemParentFormatStyle.BorderCornerShape.TopLeft = CornerShape.Rounded;
                    this.currentItemParentFormatStyle.BorderCornerShape.TopRight = CornerShape.Rounded;
                    this.currentItemParentFormatStyle.BorderCornerShape.BottomLeft = CornerShape.Rounded;
                    this.currentItemParentFormatStyle.BorderCornerShape.BottomRight = CornerShape.Rounded;
                }
                else
                {
                    this.currentItemParentFormatStyle.BorderCornerShape.TopLeft = CornerShape.Squared;
                    this.currentItemParentFormatStyle.BorderCornerShape.TopRight = CornerShape.Squared;
                    this.currentItemParentFormatStyle.BorderCornerShape.BottomLeft = CornerShape.Squared;
                    this.currentItemParentFormatStyle.BorderCornerShape.BottomRight = CornerShape.Squared;
                }
            }
            this.SetItemFormatStyle(null);
        }
        /// <summary>
        /// Builds the palette an item would have in the given state, whatever its actual state;
        /// SetFadingStyle uses it for both fade ends. Normal and Hovered start from built-in or
        /// theme defaults. Non-empty fields of the chosen style then overwrite them. FillStyle
        /// BackwardVertical is treated as unset. Other states return cStyle with only the overlay.
        /// </summary>
        private ListItemColorStyle UpdateItemColorStyle(ListControlItem item, ListItemColorStyle cStyle, ObjectState state, bool styleFromParent)
        {
            ListItemColorStyle style = null;
            switch (state)
            {
                case ObjectState.Normal:
                    cStyle.TextColor = Color.Black;
                    if (!base.UseTheme)
                    {
                        style = this._normalItemStyle;
                        if (!styleFromParent)
                        {
                            style = item.NormalStyle;
                        }
                    }
                    break;

                case ObjectState.Hovered:
                    if (!base.UseTheme)
                    {
                        cStyle.BackColor = Color.FromArgb(0xe8, 0xf3, 0xff);
                        cStyle.BackFadeColor = Color.White;
                        cStyle.BorderColor = Color.FromArgb(0xdd, 0xee, 0xff);
                        cStyle.TextColor = Color.Black;
                        style = this._hoverItemStyle;
                        if (!styleFromParent)
                        {
                            style = item.HoverStyle;
                        }
                    }
                    else
                    {
                        switch (base.VisualStyle)
                        {
                            case VisualStyle.XP:
                            {
                                string xpColorName = CommonMethods.xpColorName;
                                if ((xpColorName != null) && (xpColorName == "metallic"))
                                {
                                    cStyle.TextColor = Color.FromArgb(100, 0x8b, 0xcb);
                                }
                                else
                                {
                                    cStyle.TextColor = Color.FromArgb(0, 0, 0x80);
                                }
                                break;
                            }
                            case VisualStyle.Vista:
                                cStyle.BackColor = Color.FromArgb(0x80, 0xe8, 0xf5, 0xfd);
                                cStyle.BackFadeColor = Color.FromArgb(0x80, Color.White);
                                cStyle.BorderColor = Color.FromArgb(0xd8, 240, 250);
                                cStyle.TextColor = Color.Black;
                                cStyle.BackImage = this.GetResource("ItemVistaHovered");
                                break;
                        }
                    }
                    break;
            }
            if (style != null)
            {
                if (!style.BackColor.IsEmpty)
                {
                    cStyle.BackColor = style.BackColor;
                }
                if (!style.BackFadeColor.IsEmpty)
                {
                    cStyle.BackFadeColor = style.BackFadeColor;
                }
                if (style.BackImage != null)
                {
                    cStyle.BackImage = style.BackImage;
                }
                if (!style.BorderColor.IsEmpty)
                {
                    cStyle.BorderColor = style.BorderColor;
                }
                // BackwardVertical is skipped as if it were unset, so a style can never change the
                // fill style to that value here.
                if (style.FillStyle != FillStyle.BackwardVertical)
                {
                    cStyle.FillStyle = style.FillStyle;
                }
                if (!style.TextColor.IsEmpty)
                {
                    cStyle.TextColor = style.TextColor;
                }
                if (style.TextImage != null)
                {
                    cStyle.TextImage = style.TextImage;
                }
                if (!style.TextShadowColor.IsEmpty)
                {
                    cStyle.TextShadowColor = style.TextShadowColor;
                }
            }
            return cStyle;
        }
        /// <summary>
        /// Measures an item at pos and stores its layout on it: _imageRect and _textRect in content
        /// coordinates, _textSize, and _bounds with padding included. The image column is always
        /// imgSize wide plus ContentSpacing, so texts line up. Returns the same size as
        /// EstimateItemLayout.
        /// </summary>
        private SizeF UpdateItemLayout(ListControlItem item, Point pos)
        {
            SizeF empty = SizeF.Empty;
            if (this.currentItemFormatStyle != null)
            {
                if (item.StyleFromParent)
                {
                    this.UpdateCurrentItemFormatStyle(item);
                }
                else if (item.FormatStyle.IsStyleChanged())
                {
                    this.UpdateCurrentItemFormatStyle(item);
                }
                else
                {
                    this.currentItemFormatStyle.Reset();
                }
                Point location = new Point(pos.X + this.currentItemFormatStyle.Padding.Left, pos.Y + this.currentItemFormatStyle.Padding.Top);
                // An item's image is scaled by ImageScaleFactor and capped at imgSize on each
                // axis; items without an image still get an image rectangle of the full column
                // size.
                if (!this.imgSize.IsEmpty)
                {
                    bool disposeImage = false;
                    Size imageSize = this.imgSize;
                    Image itemImage = this.GetItemImage(item);
                    if (itemImage == null)
                    {
                        itemImage = this.GetItemImageFromList(item);
                        disposeImage = true;
                    }
                    if (itemImage != null)
                    {
                        imageSize = new Size((int) ((itemImage.Width * this.currentItemFormatStyle.ImageScaleFactor.X) / 100f), (int) ((itemImage.Height * this.currentItemFormatStyle.ImageScaleFactor.Y) / 100f));
                        if (imageSize.Width > this.imgSize.Width)
                        {
                            imageSize.Width = this.imgSize.Width;
                        }
                        if (imageSize.Height > this.imgSize.Height)
                        {
                            imageSize.Height = this.imgSize.Height;
                        }
                        if (disposeImage)
                        {
                            itemImage.Dispose();
                        }
                    }
                    item._imageRect = new RectangleF((float) location.X, (float) location.Y, (float) imageSize.Width, (float) imageSize.Height);
                    location.X += this.imgSize.Width + this.currentItemFormatStyle.ContentSpacing;
                    empty.Width += this.imgSize.Width + this.currentItemFormatStyle.ContentSpacing;
                }
                empty.Height = this.imgSize.Height;
                if (!string.IsNullOrEmpty(item.Text))
                {
                    Bitmap image = new Bitmap(2, 2);
                    Graphics graphics = Graphics.FromImage(image);
                    SizeF textSize = ControlBase.GetTextSize(graphics, new Rectangle(location, Size.Empty), item.Text, this.currentItemFormatStyle.Font, false);
                    graphics.Dispose();
                    image.Dispose();
                    // The measured text size is stored so TextOnly hit tests and highlights can
                    // use it without measuring again.
                    item._textSize = textSize;
                    empty.Width += textSize.Width;
                    item._textRect = new RectangleF(location, textSize);
                    if (textSize.Height > empty.Height)
                    {
                        empty.Height = textSize.Height;
                    }
                }
                empty.Width += this.currentItemFormatStyle.Padding.Left + this.currentItemFormatStyle.Padding.Right;
                empty.Height += this.currentItemFormatStyle.Padding.Top + this.currentItemFormatStyle.Padding.Bottom;
                // Width and height are truncated to whole pixels for Bounds; the float size is
                // still returned for listSize.
                item._bounds = new Rectangle(pos.X, pos.Y, (int) empty.Width, (int) empty.Height);
            }
            return empty;
        }
        /// <summary>
        /// Rebuilds the whole layout. When allowUpdate is zero, scroll bar needs are estimated
        /// first and clientRect shrunk for them, so items are measured against the final panel.
        /// Visible items are then stacked downward with ItemSpacing between them, the totals are
        /// gathered, and the scroll bars are updated. firstDrawItem is reset to the first item on
        /// every call, and the control always repaints.
        /// </summary>
        public override void UpdateLayout()
        {
            base.UpdateLayout();
            if (this._items.Count > 0)
            {
                this.firstDrawItem = this._items[0];
            }
            else
            {
                this.firstDrawItem = null;
            }
            if ((base.allowUpdate == 0) && (this._items != null))
            {
                this.UpdateCurrentItemParentFormatStyle();
                this.itemCount = 0;
                this.listSize = SizeF.Empty;
                this.isHScrollVisible = false;
                this.isVScrollVisible = false;
                // EstimateScrollBarVisibility only sets flags, and a bar that is already visible
                // counts too, so space is taken off for a bar that is visible now or expected.
                this.EstimateScrollBarVisibility();
                if (this.vScroll.Visible || this.isVScrollVisible)
                {
                    this.clientRect.Width -= this.vScroll.Width;
                }
                if (this.hScroll.Visible || this.isHScrollVisible)
                {
                    this.clientRect.Height -= this.hScroll.Height;
                }
                if (this.ContentPanel != null)
                {
                    this.ContentPanel.Bounds = this.clientRect;
                }
                this.panelClientRect = new Rectangle(0, 0, this.clientRect.Width, this.clientRect.Height);
                // The image column is computed before any item is placed, since every item
                // reserves the same column width.
                this.imgSize = this.GetImageSize("", this._items);
                Point itemPos = this.panelClientRect.Location;
                SizeF itemSize = SizeF.Empty;
                this.maxItemHeight = 0;
                foreach (ListControlItem item in this._items)
                {
                    item.ResetLayout();
                    item._parent = this;
                    // Hidden items keep their reset layout and take no space; their Bounds still
                    // count toward maxItemHeight.
                    if (item.Visible)
                    {
                        itemSize = this.UpdateItemLayout(item, itemPos);
                        itemPos.Y += ((int) itemSize.Height) + this._itemSpacing;
                        if (this.listSize.Width < itemSize.Width)
                        {
                            this.listSize.Width = itemSize.Width;
                        }
                        this.listSize.Height += itemSize.Height + this._itemSpacing;
                        this.itemCount++;
                    }
                    if (this.maxItemHeight < item.Bounds.Height)
                    {
                        this.maxItemHeight = item.Bounds.Height;
                    }
                }
                // Spacing after the last item is removed except for 1 px. Example: three 20 px
                // items with spacing 3 give 69 - 2 = 67.
                if (this.listSize.Height > 0f)
                {
                    this.listSize.Height -= this._itemSpacing - 1;
                }
                if (this.itemCount > 0)
                {
                    this.avgItemHeight = this.listSize.Height / ((float) this.itemCount);
                }
                // Scroll bars are sized from the final listSize before the last step, which widens
                // items to the client width.
                this.UpdateScrollBars();
                // When the list is narrower than the view, each visible item's Bounds is widened
                // to the client width, so full-row highlights and hit tests cover the whole row.
                if (this.listSize.Width < this.clientRect.Width)
                {
                    foreach (ListControlItem visibleItem in this._items)
                    {
                        if (visibleItem.Visible)
                        {
                            visibleItem._bounds = new Rectangle(visibleItem.Bounds.X, visibleItem.Bounds.Y, this.clientRect.Width, visibleItem.Bounds.Height);
                        }
                    }
                }
            }
            this.Invalidate();
        }
        /// <summary>
        /// Shows, hides and sizes the scroll bars to fit listSize. A non-Scrollable list hides all
        /// three parts. Otherwise clientRect is rebuilt with the border inset, bars are shown where
        /// the content overflows and hidden with their value reset to 0 where it does not, and each
        /// bar is placed along the inset edge and shortened for the corner box. The corner is
        /// updated even while updates are suspended.
        /// </summary>
        protected void UpdateScrollBars()
        {
            if (base.allowUpdate == 0)
            {
                if (!this.Scrollable)
                {
                    if (this.hScroll != null)
                    {
                        this.hScroll.Hide();
                    }
                    if (this.vScroll != null)
                    {
                        this.vScroll.Hide();
                    }
                    if (this.scrollCorner != null)
                    {
                        this.scrollCorner.Hide();
                    }
                }
                else
                {
                    this.clientRect = this.displayRect;
                    if (base.currentFormatStyle.BorderCornerShape.IsAllSquared)
                    {
                        this.clientRect.Inflate(-2, -2);
                    }
                    else
                    {
                        this.clientRect.Inflate(-base.currentFormatStyle.BorderCornerRadius / 2, -base.currentFormatStyle.BorderCornerRadius / 2);
                    }
                    if ((this.vScroll != null) && this.vScroll.Visible)
                    {
                        this.clientRect.Width -= this.vScroll.Width;
                    }
                    if ((this.hScroll != null) && this.hScroll.Visible)
                    {
                        this.clientRect.Height -= this.hScroll.Height;
                    }
                    if (this.ContentPanel != null)
                    {
                        this.ContentPanel.Bounds = this.clientRect;
                    }
                    this.panelClientRect = new Rectangle(0, 0, this.clientRect.Width, this.clientRect.Height);
                    Rectangle rectangle = this.displayRect;
                    if (base.currentFormatStyle.BorderCornerShape.IsAllSquared)
                    {
                        rectangle.Inflate(-2, -2);
                    }
                    else
                    {
                        rectangle.Inflate(-base.currentFormatStyle.BorderCornerRadius / 2, -base.currentFormatStyle.BorderCornerRadius / 2);
                    }
                    if (((this.hScroll != null) && (this.clientRect.Width > 0)) && (this.clientRect.Height > 0))
                    {
                        if (this.listSize.Width > this.clientRect.Width)
                        {
                            if (base.Enabled)
                            {
                                this.hScroll.Enabled = true;
                            }
                            this.hScroll.Show();
                            // Maximum is set to the overflow, the largest offset the content
                            // needs. Example: a list 500 px wide in a 300 px view gives Maximum
                            // 200, LargeChange 300 and SmallChange 20.
                            this.hScroll.Maximum = ((int) this.listSize.Width) - this.clientRect.Width;
                            if (this.clientRect.Width > 0)
                            {
                                this.hScroll.LargeChange = this.clientRect.Width;
                            }
                            else
                            {
                                this.hScroll.LargeChange = 0;
                            }
                            if (this.listSize.Width > this.clientRect.Width)
                            {
                                this.hScroll.SmallChange = (((int) this.listSize.Width) - this.clientRect.Width) / 10;
                            }
                            else
                            {
                                this.hScroll.SmallChange = 0;
                            }
                        }
                        else
                        {
                            this.hScroll.Value = 0;
                            this.hScroll.Hide();
                        }
                        this.hScroll.Location = new Point(rectangle.X, (rectangle.Y + rectangle.Height) - this.hScroll.Height);
                        if (this.vScroll.Visible)
                        {
                            this.hScroll.Size = new Size(rectangle.Width - this.vScroll.Width, this.hScroll.Height);
                        }
                        else
                        {
                            this.hScroll.Size = new Size(rectangle.Width, this.hScroll.Height);
                        }
                    }
                    if (((this.vScroll != null) && (this.clientRect.Width > 0)) && (this.clientRect.Height > 0))
                    {
                        if (this.listSize.Height > this.clientRect.Height)
                        {
                            if (base.Enabled)
                            {
                                this.vScroll.Enabled = true;
                            }
                            this.vScroll.Show();
                            // Vertically, LargeChange is one page and SmallChange the average item
                            // height. Example: 10 items totalling 210 px in a 100 px view give
                            // Maximum 110, LargeChange 100 and SmallChange 21.
                            this.vScroll.Maximum = ((int) this.listSize.Height) - this.clientRect.Height;
                            if (this.clientRect.Height > 0)
                            {
                                this.vScroll.LargeChange = this.clientRect.Height;
                            }
                            else
                            {
                                this.vScroll.LargeChange = 0;
                            }
                            if (this.itemCount > 0)
                            {
                                this.vScroll.SmallChange = (int) (this.listSize.Height / ((float) this.itemCount));
                            }
                            else
                            {
                                this.vScroll.SmallChange = 0;
                            }
                        }
                        else
                        {
                            this.vScroll.Value = 0;
                            this.vScroll.Hide();
                        }
                        this.vScroll.Location = new Point((rectangle.X + rectangle.Width) - this.vScroll.Width, rectangle.Y);
                        if (this.hScroll.Visible)
                        {
                            this.vScroll.Size = new Size(this.vScroll.Width, rectangle.Height - this.hScroll.Height);
                        }
                        else
                        {
                            this.vScroll.Size = new Size(this.vScroll.Width, rectangle.Height);
                        }
                    }
                }
            }
            this.SetBtnScrollPos();
        }
        /// <summary>
        /// Same as the horizontal handler: hover is suspended and the scroll is marked in progress
        /// until EndScroll.
        /// </summary>
        protected void vScroll_Scroll(object sender, EventArgs e)
        {
            this.hoverStop = true;
            this.ProcessScroll();
        }
        /// <summary>
        /// Mirrors the value into scrollPos.Y and moves firstDrawItem from where it was, so
        /// DrawItems scans only a short part of the list. Scrolling down moves forward to the first
        /// item whose top is below scrollPos.Y - maxItemHeight. Scrolling up resets to the first
        /// item when within one page of the top, and otherwise walks back to the first item above
        /// that line.
        /// </summary>
        protected void vScroll_ValueChanged(object sender, EventArgs e)
        {
            this.scrollPos.Y = this.vScroll.Value;
            if ((this.firstDrawItem == null) && (this._items.Count > 0))
            {
                this.firstDrawItem = this._items[0];
            }
            // PrevValue comes from the custom ScrollBar and gives the direction of this change; a
            // delta of 0 leaves firstDrawItem as it is.
            int delta = this.vScroll.Value - this.vScroll.PrevValue;
            if (this._items.Count > 0)
            {
                int firstIndex = this._items.IndexOf(this.firstDrawItem);
                // Example: scroll 300 with a 20 px tallest item moves firstDrawItem forward to the
                // first item whose top is below 280.
                if (delta > 0)
                {
                    for (int i = firstIndex; i < this._items.Count; i++)
                    {
                        if (this._items[i].Bounds.Y > (this.scrollPos.Y - this.maxItemHeight))
                        {
                            this.firstDrawItem = this._items[i];
                            break;
                        }
                    }
                }
                else if (delta < 0)
                {
                    if (this.scrollPos.Y < this.panelClientRect.Height)
                    {
                        this.firstDrawItem = this._items[0];
                    }
                    else
                    {
                        for (int j = firstIndex; j >= 0; j--)
                        {
                            if (this._items[j].Bounds.Y < (this.scrollPos.Y - this.maxItemHeight))
                            {
                                this.firstDrawItem = this._items[j];
                                break;
                            }
                        }
                    }
                }
            }
            // hoverStop follows wheel activity, so wheel scrolling keeps hover suspended while
            // thumb scrolling ends through OnEndScroll.
            this.hoverStop = this.vScroll.IsMouseWheelActive;
            this.Invalidate();
            this.OnScrollPosChanged(this.vScroll, EventArgs.Empty);
        }
        /// <summary>
        /// Mirror of hScroll_VisibleChanged for the vertical bar: the width is rebuilt, the
        /// vertical offset reset when the bar is hidden, and the horizontal bar resized around the
        /// corner. A new layout runs only when the panel width changed, since visible items are
        /// widened to the client width.
        /// </summary>
        protected void vScroll_VisibleChanged(object sender, EventArgs e)
        {
            if ((this.displayRect.Width > 0) && (this.displayRect.Height > 0))
            {
                int width = this.clientRect.Width;
                this.clientRect = this.displayRect;
                if (base.currentFormatStyle.BorderCornerShape.IsAllSquared)
                {
                    this.clientRect.Inflate(-2, -2);
                }
                else
                {
                    this.clientRect.Inflate(-base.currentFormatStyle.BorderCornerRadius / 2, -base.currentFormatStyle.BorderCornerRadius / 2);
                }
                Rectangle rectangle = this.clientRect;
                if (this.vScroll.Visible)
                {
                    this.clientRect.Width -= this.vScroll.Width;
                }
                else
                {
                    this.scrollPos.Y = 0;
                }
                if (this.ContentPanel != null)
                {
                    this.ContentPanel.Bounds = this.clientRect;
                }
                this.panelClientRect = new Rectangle(0, 0, this.clientRect.Width, this.clientRect.Height);
                if (this.listSize.Width > this.panelClientRect.Width)
                {
                    if (this.vScroll.Visible)
                    {
                        this.hScroll.Size = new Size(rectangle.Width - this.vScroll.Width, this.hScroll.Height);
                    }
                    else
                    {
                        this.hScroll.Size = new Size(rectangle.Width, this.hScroll.Height);
                    }
                }
                if ((this._items != null) && (this.panelClientRect.Width != width))
                {
                    this.UpdateLayout();
                }
            }
            this.OnScrollBarVisibilityChanged(this.vScroll, EventArgs.Empty);
        }
        /// <summary>
        /// Read only when a press arms a drag; turning it off does not cancel a drag already under
        /// way.
        /// </summary>
        [Description("Determines whether the control can be dragged."), DefaultValue(false), Category("Behavior")]
        public bool AllowDrag
        {
            get
            {
                return this._allowDrag;
            }
            set
            {
                this._allowDrag = value;
            }
        }
        /// <summary>
        /// Changing the comparer type does not re-sort by itself; it applies at the next Sort.
        /// </summary>
        [Category("Behavior"), Description("Gets or sets a value by which items are sorted."), DefaultValue(2)]
        public ComparerObjectType ComparerObjectType
        {
            get
            {
                return this._comparerObjectType;
            }
            set
            {
                this._comparerObjectType = value;
            }
        }
        /// <summary>
        /// Exposes the inner panel so the designer can serialize its contents; it is never replaced
        /// after Initialize.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Browsable(false)]
        public InnerPanel ContentPanel
        {
            get
            {
                return this._contentPanel;
            }
        }
        [Category("Item Style"), Description("Gets or sets the drawing style of the disabled item.")]
        public ListItemColorStyle DisabledItemStyle
        {
            get
            {
                return this._disabledItemStyle;
            }
            set
            {
                this.SetItemStyle(ref this._disabledItemStyle, value);
            }
        }
        /// <summary>
        /// Custom leaves the drag to the host through ItemDrag and only draws the marker.
        /// Predefined runs DoDragDrop with an ObjectCollection and performs the moves and copies in
        /// OnDragDrop.
        /// </summary>
        [Category("Behavior"), DefaultValue(0), Description("Gets or sets the type of drag-and-drop operation.")]
        public DragDropMode DragDropMode
        {
            get
            {
                return this._dragDropMode;
            }
            set
            {
                this._dragDropMode = value;
            }
        }
        /// <summary>
        /// Office2007 makes items fade between their normal and hover colors and images; other
        /// values switch at once.
        /// </summary>
        [Category("Appearance"), DefaultValue(0), Description("Gets or sets the fading effect used during hovering.")]
        public FadingEffect FadingEffect
        {
            get
            {
                return this._fadingEffect;
            }
            set
            {
                this._fadingEffect = value;
            }
        }
        [Category("Appearance"), DefaultValue(2), Description("Gets or sets the speed of fading effect used during hovering.")]
        public FadingSpeed FadingSpeed
        {
            get
            {
                return this._fadingSpeed;
            }
            set
            {
                this._fadingSpeed = value;
            }
        }
        /// <summary>
        /// Changes whether the selected item is highlighted while unfocused, through the guard in
        /// each color setter; the setter re-lays out and repaints.
        /// </summary>
        [Description("Gets or sets a value indicating whether the selected item remains highlighted even when the control losts the input focus."), DefaultValue(false), Category("Appearance")]
        public bool HideSelection
        {
            get
            {
                return this._hideSelection;
            }
            set
            {
                if (this._hideSelection != value)
                {
                    this._hideSelection = value;
                    this.UpdateLayout();
                }
            }
        }
        [Category("Item Style"), Description("Gets or sets the drawing style of the hovered item.")]
        public ListItemColorStyle HoverItemStyle
        {
            get
            {
                return this._hoverItemStyle;
            }
            set
            {
                this.SetItemStyle(ref this._hoverItemStyle, value);
            }
        }
        /// <summary>
        /// Turning hover selection off also stops a pending hover timer and clears its count.
        /// </summary>
        [Description("Gets or sets a value indicating whether the item can be selected while mouse cursor hovers over it."), DefaultValue(false), Category("Behavior")]
        public bool HoverSelection
        {
            get
            {
                return this._hoverSelection;
            }
            set
            {
                if (this._hoverSelection != value)
                {
                    this._hoverSelection = value;
                    if (!this._hoverSelection && this.hoverTimer.Enabled)
                    {
                        this.hoverTimer.Enabled = false;
                        this.hoverTimer.Stop();
                        this.hoverTimerValue = 0;
                    }
                }
            }
        }
        /// <summary>
        /// A new image list changes the shared image column, so the layout is rebuilt.
        /// </summary>
        [DefaultValue((string) null), Description("Defines the image list for contained items in the control."), Category("Appearance")]
        public ImageList ImageList
        {
            get
            {
                return this._imageList;
            }
            set
            {
                if (this._imageList != value)
                {
                    this._imageList = value;
                    this.UpdateLayout();
                }
            }
        }
        [Description("Gets or sets the image-list index value of the default image that is displayed by the item."), Category("Appearance"), DefaultValue(-1)]
        public int ImageIndex
        {
            get
            {
                return this._imageIndex;
            }
            set
            {
                if (this._imageIndex != value)
                {
                    this._imageIndex = value;
                    this.UpdateLayout();
                }
            }
        }
        /// <summary>
        /// Assigning a style moves the StyleChanged subscription but does not re-lay out by itself;
        /// null and the same instance are ignored.
        /// </summary>
        [Category("Item Style"), Description("Gets or sets the format style of the item.")]
        public ListItemFormatStyle ItemFormatStyle
        {
            get
            {
                return this._itemFormatStyle;
            }
            set
            {
                if ((value != null) && (this._itemFormatStyle != value))
                {
                    if (this._itemFormatStyle != null)
                    {
                        this._itemFormatStyle.StyleChanged -= new StyleEventHandler(this.OnStyleChanged);
                    }
                    this._itemFormatStyle = value;
                    if (this._itemFormatStyle != null)
                    {
                        this._itemFormatStyle.StyleChanged += new StyleEventHandler(this.OnStyleChanged);
                    }
                }
            }
        }
        [Category("Appearance"), Description("Gets or sets the value indicating how the item is highlighted."), DefaultValue(3)]
        public ListItemHighlightType ItemHighlightType
        {
            get
            {
                return this._itemHighlightType;
            }
            set
            {
                if (this._itemHighlightType != value)
                {
                    this._itemHighlightType = value;
                    this.Invalidate();
                }
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Description("Gets the collection of items that are assigned to the list control."), Category("Behavior")]
        public ListControlItemCollection Items
        {
            get
            {
                return this._items;
            }
        }
        /// <summary>
        /// Values outside 0–255 are ignored without an error; an accepted change re-lays out, since
        /// spacing moves every item below the first.
        /// </summary>
        [Category("Appearance"), DefaultValue(1), Description("Gets or sets the spacing between items.")]
        public int ItemSpacing
        {
            get
            {
                return this._itemSpacing;
            }
            set
            {
                if (((this._itemSpacing != value) && (value >= 0)) && (value <= 0xff))
                {
                    this._itemSpacing = value;
                    this.UpdateLayout();
                }
            }
        }
        /// <summary>
        /// At run time a mode other than None starts the key timer and None stops it. At design
        /// time the timer is left alone.
        /// </summary>
        [Description("Specifies the search method for an item when key is pressed."), Category("Behavior"), DefaultValue(0)]
        public KeySearchMode KeySearchMode
        {
            get
            {
                return this._keySearchMode;
            }
            set
            {
                if (this._keySearchMode != value)
                {
                    this._keySearchMode = value;
                    if (!base.DesignMode)
                    {
                        if (this._keySearchMode != KeySearchMode.None)
                        {
                            this.keyTimer.Start();
                            this.keyTimer.Enabled = true;
                        }
                        else if (this.keyTimer.Enabled)
                        {
                            this.keyTimer.Enabled = false;
                            this.keyTimer.Stop();
                            this.keyTimerValue = 0;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Assigning a comparer re-sorts at once, which has no effect while Sorting is None.
        /// </summary>
        [Description("Gets or sets the IComparer class used to sort the items in list control."), Category("Behavior"), DefaultValue((string) null)]
        public IComparer ListItemSorter
        {
            get
            {
                return this._itemComparer;
            }
            set
            {
                if (this._itemComparer != value)
                {
                    this._itemComparer = value;
                    this.Sort();
                }
            }
        }
        [Category("Item Style"), Description("Gets or sets the default drawing style of the item.")]
        public ListItemColorStyle NormalItemStyle
        {
            get
            {
                return this._normalItemStyle;
            }
            set
            {
                this.SetItemStyle(ref this._normalItemStyle, value);
            }
        }
        [Description("Gets or sets a value indicating whether the control displays scroll bars when they are needed."), Category("Behavior"), DefaultValue(true)]
        public bool Scrollable
        {
            get
            {
                return this._scrollable;
            }
            set
            {
                if (this._scrollable != value)
                {
                    this._scrollable = value;
                    this.UpdateLayout();
                }
            }
        }
        /// <summary>
        /// The style is pushed to both bars, the corner repaints, and later changes arrive through
        /// OnScrollBarStyleChanged.
        /// </summary>
        [Category("Style"), Description("Gets or sets the drawing style of the scroll bars.")]
        public ScrollBarStyle ScrollBarStyle
        {
            get
            {
                return this._scrollBarStyle;
            }
            set
            {
                if (this._scrollBarStyle != value)
                {
                    if (this._scrollBarStyle != null)
                    {
                        this._scrollBarStyle.StyleChanged -= new StyleEventHandler(this.OnScrollBarStyleChanged);
                    }
                    this._scrollBarStyle = value;
                    if (this._scrollBarStyle != null)
                    {
                        this._scrollBarStyle.StyleChanged += new StyleEventHandler(this.OnScrollBarStyleChanged);
                    }
                    if (this.vScroll != null)
                    {
                        this.vScroll.Style = this._scrollBarStyle;
                    }
                    if (this.hScroll != null)
                    {
                        this.hScroll.Style = this._scrollBarStyle;
                    }
                    if (this.scrollCorner != null)
                    {
                        this.scrollCorner.Invalidate();
                    }
                }
            }
        }
        /// <summary>
        /// null clears the selection. Disabled items are ignored. BeforeSelect can cancel any
        /// change, and AfterSelect fires only for a non-null selection, even if the same item is
        /// set again. The setter does not repaint; callers invalidate as needed.
        /// </summary>
        [Browsable(false), Category("Behavior"), Description("Gets or sets the item that is currently selected in the list box control."), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DefaultValue((string) null)]
        public ListControlItem SelectedItem
        {
            get
            {
                return this._selectedItem;
            }
            set
            {
                if ((value == null) || ((value != null) && value.Enabled))
                {
                    ObjectCancelEventArgs e = new ObjectCancelEventArgs(value);
                    this.OnBeforeSelect(e);
                    if (!e.Cancel)
                    {
                        this._selectedItem = value;
                        if (this._selectedItem != null)
                        {
                            this.OnAfterSelect(new ObjectEventArgs(this._selectedItem));
                        }
                    }
                }
            }
        }
        [Category("Item Style"), Description("Gets or sets the drawing style of selected item.")]
        public ListItemColorStyle SelectedItemStyle
        {
            get
            {
                return this._selectedItemStyle;
            }
            set
            {
                this.SetItemStyle(ref this._selectedItemStyle, value);
            }
        }
        [Description("Determines whether the drop marker is shown during drag&drop operation."), DefaultValue(true), Category("Behavior")]
        public bool ShowDropMarker
        {
            get
            {
                return this._showDropMarker;
            }
            set
            {
                this._showDropMarker = value;
            }
        }
        [Description("Gets or sets a value indicating whether item tooltip is shown."), DefaultValue(false), Category("Appearance")]
        public bool ShowToolTips
        {
            get
            {
                return this._showToolTips;
            }
            set
            {
                if (this._showToolTips != value)
                {
                    this._showToolTips = value;
                }
            }
        }
        /// <summary>
        /// Changing the order re-sorts at once. Items are ordered by SortTag, and tags that are
        /// null or not of the chosen type compare as equal.
        /// </summary>
        [DefaultValue(0), Category("Behavior"), Description("Gets or sets the sort order for items in the control. You must specify the item's or subitem's SortTag property. Applies only during run-time.")]
        public SortOrder Sorting
        {
            get
            {
                return this._sorting;
            }
            set
            {
                if (this._sorting != value)
                {
                    this._sorting = value;
                    this.Sort();
                }
            }
        }
        /// <summary>
        /// Only the subscription changes here; the tooltip gets the style just before it is shown,
        /// or through OnToolTipStyleChanged.
        /// </summary>
        [Description("Gets or sets the drawing style of the item tooltip."), Category("Style")]
        public ToolTipStyle ToolTipStyle
        {
            get
            {
                return this._toolTipStyle;
            }
            set
            {
                if (this._toolTipStyle != value)
                {
                    if (this._toolTipStyle != null)
                    {
                        this._toolTipStyle.StyleChanged -= new StyleEventHandler(this.OnToolTipStyleChanged);
                    }
                    this._toolTipStyle = value;
                    if (this._toolTipStyle != null)
                    {
                        this._toolTipStyle.StyleChanged += new StyleEventHandler(this.OnToolTipStyleChanged);
                    }
                }
            }
        }
        /// <summary>
        /// Probes down the center of the panel every 2 px and returns the first item found whose
        /// IsVisible() is true. Once the probe reaches the panel height, the last item found is
        /// returned anyway. Returns null for an empty view.
        /// </summary>
        [Description("Gets the first fully-visible item in the list control."), Browsable(false), DefaultValue((string) null), Category("Behavior")]
        public ListControlItem TopItem
        {
            get
            {
                ListControlItem item = null;
                int offset = 0;
                while ((item == null) && (offset < this.panelClientRect.Height))
                {
                    item = this.GetItemAt(this.panelClientRect.Width / 2, this.panelClientRect.Y + offset, true);
                    offset += 2;
                    if (((item != null) && !item.IsVisible()) && (offset < this.panelClientRect.Height))
                    {
                        item = null;
                    }
                }
                return item;
            }
        }
        /// <summary>
        /// The theme flag is passed on to both bars and the tooltip, and the corner repaints, so
        /// all parts follow the same setting.
        /// </summary>
        [Description("Determines whether the control will render according to current system theme and color scheme.")]
        public override bool UseTheme
        {
            get
            {
                return base.UseTheme;
            }
            set
            {
                base.UseTheme = value;
                if (this.hScroll != null)
                {
                    this.hScroll.UseTheme = value;
                }
                if (this.vScroll != null)
                {
                    this.vScroll.UseTheme = value;
                }
                if (this.scrollCorner != null)
                {
                    this.scrollCorner.Invalidate();
                }
                if (this.itemToolTip != null)
                {
                    this.itemToolTip.UseTheme = value;
                }
            }
        }
        /// <summary>
        /// Counted again on every read, using only items that fit wholly inside the panel at the
        /// current scroll.
        /// </summary>
        [Category("Behavior"), Description("Gets the number of items that can be fully visible in the list control."), Browsable(false), DefaultValue(0)]
        public int VisibleCount
        {
            get
            {
                this._visibleCount = 0;
                foreach (ListControlItem item in this._items)
                {
                    this.CountVisibleItems(item);
                }
                return this._visibleCount;
            }
        }
        /// <summary>
        /// Passed on to the scroll bars and tooltip only when the value actually changes.
        /// </summary>
        [Description("Gets or sets an enumeration that determines the renderer of the control.")]
        public override VisualStyle VisualStyle
        {
            get
            {
                return base.VisualStyle;
            }
            set
            {
                if (base.VisualStyle != value)
                {
                    base.VisualStyle = value;
                    if (this.hScroll != null)
                    {
                        this.hScroll.VisualStyle = value;
                    }
                    if (this.vScroll != null)
                    {
                        this.vScroll.VisualStyle = value;
                    }
                    if (this.scrollCorner != null)
                    {
                        this.scrollCorner.Invalidate();
                    }
                    if (this.itemToolTip != null)
                    {
                        this.itemToolTip.VisualStyle = value;
                    }
                }
            }
        }
        /// <summary>
        /// Created lazily when null. The setter moves the WatermarkImageChanged subscription and
        /// repaints.
        /// </summary>
        [Description("Specifies the image object used as a watermark."), Category("Appearance"), Browsable(false)]
        public WatermarkImage WatermarkImage
        {
            get
            {
                if (this._watermarkImage == null)
                {
                    this._watermarkImage = new WatermarkImage();
                }
                return this._watermarkImage;
            }
            set
            {
                if (this._watermarkImage != value)
                {
                    if (this._watermarkImage != null)
                    {
                        this._watermarkImage.WatermarkImageChanged -= new StyleEventHandler(this.OnWatermarkImageChanged);
                    }
                    this._watermarkImage = value;
                    if (this._watermarkImage != null)
                    {
                        this._watermarkImage.WatermarkImageChanged += new StyleEventHandler(this.OnWatermarkImageChanged);
                    }
                    this.Invalidate();
                }
            }
        }
        /// <summary>
        /// Default comparer for Sort, comparing item SortTag values of one chosen type in ascending
        /// or descending order.
        /// </summary>
        protected class ListControlItemComparer : IComparer
        {
            private ComparerObjectType objType;
            private SortOrder sortType;
            public ListControlItemComparer()
            {
                this.sortType = SortOrder.Ascending;
                this.objType = ComparerObjectType.String;
                this.Init(SortOrder.Ascending, ComparerObjectType.String);
            }
            public ListControlItemComparer(SortOrder order)
            {
                this.sortType = SortOrder.Ascending;
                this.objType = ComparerObjectType.String;
                this.Init(order, ComparerObjectType.String);
            }
            public ListControlItemComparer(SortOrder order, ComparerObjectType objectType)
            {
                this.sortType = SortOrder.Ascending;
                this.objType = ComparerObjectType.String;
                this.Init(order, objectType);
            }
            /// <summary>
            /// Descending order is done by swapping the arguments. Both tags must be non-null and
            /// of exactly the chosen type, or the result is 0. Example: Integer tags 3 and 5 give
            /// -1 ascending and 1 descending, while an int tag under Double compares as equal.
            /// </summary>
            public int Compare(object x, object y)
            {
                if (this.sortType == SortOrder.Descending)
                {
                    object temp = x;
                    x = y;
                    y = temp;
                }
                object xTag = (x as ListControlItem).SortTag;
                object yTag = (y as ListControlItem).SortTag;
                if ((xTag != null) && (yTag != null))
                {
                    switch (this.objType)
                    {
                        case ComparerObjectType.Double:
                            if ((xTag.GetType() != typeof(double)) || (yTag.GetType() != typeof(double)))
                            {
                                break;
                            }
                            if (((double) xTag) < ((double) yTag))
                            {
                                return -1;
                            }
                            if (((double) xTag) > ((double) yTag))
                            {
                                return 1;
                            }
                            break;

                        case ComparerObjectType.Integer:
                            if ((xTag.GetType() != typeof(int)) || (yTag.GetType() != typeof(int)))
                            {
                                break;
                            }
                            if (((int) xTag) < ((int) yTag))
                            {
                                return -1;
                            }
                            if (((int) xTag) > ((int) yTag))
                            {
                                return 1;
                            }
                            break;

                        case ComparerObjectType.String:
                            // Strings use string.Compare, which compares by the current culture.
                            if ((xTag.GetType() != typeof(string)) || (yTag.GetType() != typeof(string)))
                            {
                                break;
                            }
                            return string.Compare((string) xTag, (string) yTag);
                    }
                }
                return 0;
            }
            private void Init(SortOrder order, ComparerObjectType objectType)
            {
                this.sortType = order;
                this.objType = objectType;
            }
        }
    }
}
