/*
 * Provides the shared base of a scrollable list control that draws its own items. An inner content
 * panel receives paint and input, two custom scroll bars and a corner square surround it, and a
 * label editor, an item tooltip and six WinForms timers support editing, hovering, type-ahead and
 * drag scrolling. The panel's click, key, mouse, focus and drag events are re-raised through the
 * list's own On* methods, so subscribers and derived overrides see them as the list's input.
 * Before an item is measured or painted, the derived class calls the UpdateCurrent* methods. These
 * rebuild shared scratch styles (currentItemColorStyle, currentItemFormatStyle,
 * currentCheckBoxStyle) from built-in defaults, the visual theme and the user's styles, and
 * drawing helpers such as DrawItemBackground then read those scratch objects. Layout, painting,
 * scrolling, timer handling and sorting come from the derived class through the abstract members.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using VelmeTor.TreeView.Collections;
using VelmeTor.TreeView.Containers;
using VelmeTor.TreeView.Controls;
using VelmeTor.TreeView.Controls.Style;
using VelmeTor.TreeView.Drawing;
using VelmeTor.TreeView.Style;
using VelmeTor.TreeView.Tree.Style;

using ScrollBar = VelmeTor.TreeView.Controls.ScrollBar;
using ToolTip = VelmeTor.TreeView.Controls.ToolTip;

namespace VelmeTor.TreeView.Tree
{
    /// <summary>
    /// The list part shared by the tree view: the content panel with the scroll bars and their
    /// corner, the timers, the item tool tip and label editor, the list-wide item styles and the
    /// list properties and events. The derived control owns the items and lays them out.
    /// </summary>
    public abstract class ListBase : ControlBase
    {
        private bool _allowSelectionCheck;
        private BackgroundProcessStyle _backgroundProcessStyle;
        private bool _checkBoxes;
        private CheckBoxButtonStyle _checkBoxStyle;
        private CheckMode _checkMode;
        private ComparerObjectType _comparerObjectType;
        /// <summary>
        /// The child that hosts item drawing and input; the list only surrounds it with scroll
        /// bars. Its events are wired once in LoadContentPanelEvents, and it is exposed read-only
        /// through ContentPanel.
        /// </summary>
        private InnerPanel _contentPanel;
        /// <summary>
        /// The five list-wide colour styles (disabled, focused, hover, normal, selected) apply to
        /// items whose StyleFromParent is set, and UpdateCurrentItemColorStyle and GetStaticImage
        /// read them. Assign them through SetItemStyle so the StyleChanged subscription that
        /// Dispose later removes is kept right.
        /// </summary>
        protected ListItemColorStyle _disabledItemStyle;
        protected ListItemColorStyle _focusedItemStyle;
        private bool _hideSelection;
        protected ListItemColorStyle _hoverItemStyle;
        private bool _hoverSelection;
        private int _imageIndex;
        private ImageList _imageList;
        protected IComparer _itemComparer;
        /// <summary>
        /// List-level format style that SetItemFormatStyle uses for a null item or an item with
        /// StyleFromParent. When it is null, only the reset values and the themed corners remain.
        /// </summary>
        protected ListItemFormatStyle _itemFormatStyle;
        private ListItemHighlightType _itemHighlightType;
        private KeySearchMode _keySearchMode;
        private bool _labelEdit;
        private LabelEditStyle _labelEditStyle;
        protected ListItemColorStyle _normalItemStyle;
        private bool _preserveCheckState;
        private bool _preserveSelection;
        private bool _scrollable;
        private ScrollBarStyle _scrollBarStyle;
        private ScrollMode _scrollMode;
        private int _selectedImageIndex;
        protected ListItemColorStyle _selectedItemStyle;
        protected SelectionMode _selectionMode;
        private bool _showHorizontalScroll;
        private bool _showProcessProgress;
        private bool _showStateImages;
        private bool _showToolTips;
        private bool _showVerticalScroll;
        private SortOrder _sorting;
        private ImageList _stateImageList;
        private ToolTipStyle _toolTipStyle;
        protected int _visibleCount;
        private WatermarkImage _watermarkImage;
        private bool _wordWrap;
        protected bool allowSelection;
        protected Size cBtnSize;
        /// <summary>
        /// Scratch check box style, rebuilt from scratch by UpdateCurrentCheckBoxStyle; it is
        /// distinct from the user's CheckBoxStyle, which is only merged into it.
        /// </summary>
        protected CheckBoxButtonStyle currentCheckBoxStyle;
        /// <summary>
        /// Scratch colour style shared by every item; UpdateCurrentItemColorStyle overwrites it for
        /// one item at a time, so drawing code must read it before resolving the next item.
        /// </summary>
        protected ListItemColorStyle currentItemColorStyle;
        /// <summary>
        /// Scratch per-item format style. GetContentObject and GetImageSize leave it holding the
        /// format of the item they last resolved.
        /// </summary>
        protected ListItemFormatStyle currentItemFormatStyle;
        /// <summary>
        /// Scratch format resolved with no item, that is from the list-level format only, by
        /// UpdateCurrentItemParentFormatStyle.
        /// </summary>
        protected ListItemFormatStyle currentItemParentFormatStyle;
        protected System.Windows.Forms.Timer dragTimer;
        protected int dragTimerValue;
        protected bool editInProcess;
        protected ListBaseItem editItem;
        protected ContentObject editItemObject;
        protected RectangleF editObjRect;
        protected ListBaseItem firstDrawItem;
        protected bool hoverAllowed;
        protected System.Windows.Forms.Timer hoverTimer;
        protected int hoverTimerValue;
        protected ScrollBar hScroll;
        protected Size imgSize;
        protected int itemCount;
        protected LabelEditControl itemLabelControl;
        protected ToolTip itemToolTip;
        protected System.Windows.Forms.Timer keyTimer;
        /// <summary>
        /// Milliseconds counted by keyTimer_Tick while searchText is not empty; it is cleared when
        /// a search runs or KeySearchMode is turned off.
        /// </summary>
        protected int keyTimerValue;
        protected System.Windows.Forms.Timer labelTimer;
        protected int labelTimerValue;
        protected ListBaseItem lastSelectedItem;
        protected Size listSize;
        protected System.Windows.Forms.Timer mouseHoverTimer;
        protected int mouseHoverTimerValue;
        protected bool mouseupSelection;
        /// <summary>
        /// Client rectangle of the panel as stored by the layout; GetClientRect returns it, and it
        /// is Rectangle.Empty until a layout has set it.
        /// </summary>
        protected Rectangle panelClientRect;
        protected ListBaseItem prevEditItem;
        protected ListBaseItem prevSelItem;
        /// <summary>
        /// Busy popup that exists only between the outermost SuspendUpdate and the matching
        /// ResumeUpdate, and then only when ShowProcessProgress was on.
        /// </summary>
        private BackgroundThread processThread;
        protected ScrollBarCorner scrollCorner;
        protected bool scrollInProcess;
        /// <summary>
        /// Current scroll offset, subtracted from content bounds in GetContentObject; GetScrollPos
        /// returns a copy of it.
        /// </summary>
        protected Point scrollPos;
        protected System.Windows.Forms.Timer scrollTimer;
        /// <summary>
        /// Type-ahead prefix collected by key handling; keyTimer_Tick treats any value other than
        /// "" as a pending search.
        /// </summary>
        protected string searchText;
        protected Size stateSize;
        protected bool suppressCallBack;
        protected ScrollBar vScroll;
        /// <summary>
        /// Each event is raised by its protected On* method below, which derived code calls when
        /// the action happens; the Before* events use cancel-capable arguments.
        /// </summary>
        public event ObjectEventHandler AfterCheck;
        public event ObjectCancelEventHandler AfterLabelEdit;
        public event ObjectEventHandler AfterSelect;
        public event ObjectCancelEventHandler BeforeCheck;
        public event ObjectCancelEventHandler BeforeLabelEdit;
        public event ObjectCancelEventHandler BeforeSelect;
        public event ItemDragEventHandler ItemDrag;
        public event ObjectEventHandler ItemMouseHover;
        public event ObjectClickEventHandler ItemObjectClicked;
        public event ObjectCancelClickEventHandler ItemObjectClicking;
        public event ObjectEventHandler ItemSelectionChanged;
        public event EventHandler ScrollBarVisibilityChanged;
        public event EventHandler ScrollPosChanged;
        public event EventHandler SelectionModeChanged;
        /// <summary>
        /// Both constructors set the same defaults before Initialize, which builds the child
        /// controls and timers the property setters rely on.
        /// </summary>
        public ListBase()
        {
            this.SetDefaults();
            this.Initialize();
        }
        protected ListBase(bool design) : base(design)
        {
            this.SetDefaults();
            this.Initialize();
        }
        /// <summary>
        /// Each _contentPanel_* handler re-raises the panel's event through the list's own On*
        /// method, so handlers attached to the list and overrides in derived classes receive input
        /// that arrives on the panel.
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
        /// Focus is moved to the list so that key handling and focus painting go through the
        /// control, not the inner panel.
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
        /// <summary>
        /// Mouse arguments are forwarded as received, so X and Y remain panel coordinates, the
        /// space that GetContentObject and GetDropPos expect.
        /// </summary>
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
        /// <summary>
        /// Forwarding the wheel reaches the OnMouseWheel override below, so turning the wheel over
        /// the panel scrolls the vertical bar before MouseWheel subscribers run.
        /// </summary>
        private void _contentPanel_MouseWheel(object sender, MouseEventArgs e)
        {
            this.OnMouseWheel(e);
        }
        /// <summary>
        /// Paints the items into the content panel; the derived list draws its own items.
        /// </summary>
        protected abstract void _contentPanel_Paint(object sender, PaintEventArgs e);
        private void _contentPanel_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            this.OnQueryContinueDrag(e);
        }
        /// <summary>
        /// Returns the rectangle of an item's image in panel coordinates, or an empty rectangle
        /// when the image does not belong to the item.
        /// </summary>
        protected abstract RectangleF CalcImgBounds(ListBaseItem item, Image img);
        /// <summary>
        /// The list has no column filters of its own, so every item passes. An item is shown when
        /// it passes and is visible.
        /// </summary>
        protected virtual bool CheckFilter(ListBaseItem item)
        {
            return true;
        }
        /// <summary>
        /// Timers are created stopped, and their owners start them when needed. These are WinForms
        /// timers, so each Tick runs on the UI thread and the handlers may touch controls directly.
        /// The same handler must later be passed to StopTimer so Dispose can detach it.
        /// </summary>
        private System.Windows.Forms.Timer CreateTimer(int interval, EventHandler tick)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Tick += tick;
            timer.Interval = interval;
            timer.Enabled = false;
            return timer;
        }
        /// <summary>
        /// Every style and timer subscription made in Initialize and in the style setters is
        /// undone, and a running busy popup is closed, so nothing that outlives the control keeps
        /// it alive or calls into it after disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Unsubscribing with a newly built delegate works because delegates for the same
            // target and method compare equal. The null checks cover styles that were never
            // assigned.
            if (this._checkBoxStyle != null)
            {
                this._checkBoxStyle.StyleChanged -= new StyleEventHandler(this.OnStyleChanged);
            }
            if (this._scrollBarStyle != null)
            {
                this._scrollBarStyle.StyleChanged -= new StyleEventHandler(this.OnScrollBarStyleChanged);
            }
            if (this._toolTipStyle != null)
            {
                this._toolTipStyle.StyleChanged -= new StyleEventHandler(this.OnToolTipStyleChanged);
            }
            if (this._watermarkImage != null)
            {
                this._watermarkImage.WatermarkImageChanged -= new StyleEventHandler(this.OnWatermarkImageChanged);
            }
            if (this._disabledItemStyle != null)
            {
                this._disabledItemStyle.StyleChanged -= new StyleEventHandler(this.OnStyleChanged);
            }
            if (this._focusedItemStyle != null)
            {
                this._focusedItemStyle.StyleChanged -= new StyleEventHandler(this.OnStyleChanged);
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
            // The item tooltip is not added to Controls in Initialize, so disposing the list's
            // children does not reach it; EndShow is called on it here instead.
            if (this.itemToolTip != null)
            {
                this.itemToolTip.EndShow();
            }
            // Disposing processThread closes a busy popup left open by a suspension that was never
            // resumed. Clearing the field keeps ResumeUpdate from disposing it a second time.
            if (this.processThread != null)
            {
                this.processThread.Dispose();
                this.processThread = null;
            }
            // All six timers are stopped and have their Tick handlers removed before base.Dispose,
            // so no later tick reaches a handler of the disposed control.
            this.StopTimer(this.dragTimer, new EventHandler(this.dragTimer_Tick));
            this.StopTimer(this.hoverTimer, new EventHandler(this.hoverTimer_Tick));
            this.StopTimer(this.keyTimer, new EventHandler(this.keyTimer_Tick));
            this.StopTimer(this.labelTimer, new EventHandler(this.labelTimer_Tick));
            this.StopTimer(this.mouseHoverTimer, new EventHandler(this.mouseHoverTimer_Tick));
            this.StopTimer(this.scrollTimer, new EventHandler(this.scrollTimer_Tick));
            base.Dispose(disposing);
        }
        /// <summary>
        /// Office2007 fading with a back image lays the static image of the opposite state at full
        /// alpha (0xff), then the state's own image at the current fade alpha, which cross-fades
        /// the two.
        /// </summary>
        protected void DrawItemBackground(Graphics g, RectangleF rect, Image staticImage, ObjectState state, int fadeValue, Region excRegion)
        {
            // The image branch and the colour branch exclude each other: a style with a BackImage
            // never paints BackColor or the gradient. currentItemColorStyle and
            // currentItemFormatStyle must already hold this item's styles, resolved by
            // UpdateCurrentItemColorStyle and UpdateCurrentItemFormatStyle.
            if (this.currentItemColorStyle.BackImage != null)
            {
                // Only Normal and Hovered items cross-fade. staticImage normally comes from
                // GetStaticImage, which supplies the image of the other of these two states, and
                // fadeValue fills the alpha argument that 0xff fills in the first call.
                if ((this.FadingEffect == FadingEffect.Office2007) && ((state == ObjectState.Normal) || (state == ObjectState.Hovered)))
                {
                    CommonMethods.DrawBackground(g, rect, staticImage, this.currentItemFormatStyle.BorderCornerShape, this.currentItemFormatStyle.BorderCornerRadius, 0xff, excRegion);
                    CommonMethods.DrawBackground(g, rect, this.currentItemColorStyle.BackImage, this.currentItemFormatStyle.BorderCornerShape, this.currentItemFormatStyle.BorderCornerRadius, fadeValue, excRegion);
                }
                else
                {
                    // Any other state, or any fading effect other than Office2007, draws the back
                    // image once, with the alpha derived from the style's Transparency.
                    CommonMethods.DrawBackground(g, rect, this.currentItemColorStyle.BackImage, this.currentItemFormatStyle.BorderCornerShape, this.currentItemFormatStyle.BorderCornerRadius, CommonMethods.GetAlphaValue(this.currentItemColorStyle.Transparency), excRegion);
                }
            }
            else
            {
                Brush brush = null;
                // A solid brush is used when the two colours match or the fill is Flat, since a
                // gradient between equal colours looks the same. The Classic and XP themed
                // selections, for example, set BackColor and BackFadeColor to one colour and take
                // this path.
                if ((this.currentItemColorStyle.BackColor == this.currentItemColorStyle.BackFadeColor) || (this.currentItemColorStyle.FillStyle == FillStyle.Flat))
                {
                    brush = new SolidBrush(this.currentItemColorStyle.BackColor);
                }
                else
                {
                    // The gradient rectangle is widened by 1 px on each side, so the gradient's
                    // edge colour does not bleed in at the rounded borders.
                    RectangleF gradientRect = rect;
                    gradientRect.Inflate(1f, 0f);
                    // The gradient angle comes from the FillStyle. The last argument, false, keeps
                    // the angle from being scaled by the rectangle's proportions.
                    brush = new LinearGradientBrush(gradientRect, this.currentItemColorStyle.BackColor, this.currentItemColorStyle.BackFadeColor, (float) CommonMethods.GetGradientAngle(this.currentItemColorStyle.FillStyle), false);
                }
                CommonMethods.DrawBackground(g, rect, brush, this.currentItemFormatStyle.BorderCornerShape, this.currentItemFormatStyle.BorderCornerRadius, excRegion);
                // The brush is created on every call and disposed right after drawing, because
                // GDI+ brushes hold unmanaged resources.
                brush.Dispose();
            }
        }
        protected abstract void dragTimer_Tick(object sender, EventArgs e);
        /// <summary>
        /// Maps a virtual key to the character it adds to type-ahead search. Only space, digits
        /// (top row and keypad) and A–Z count. Any key combined with a modifier has a different
        /// Keys value, falls through and returns "", so it does not start a search.
        /// </summary>
        protected virtual string GetAlphaNumValue(Keys keyData)
        {
            // Each digit comes from either the top row (D0–D9) or the keypad (NumPad0–NumPad9), so
            // both rows type the same character into the search.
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
                    // Keys.A..Keys.Z name themselves, so ToString yields the upper-case letter.
                    // Case does not matter because the search lower-cases both sides.
                    return keyData.ToString();
            }
            return "";
        }
        /// <summary>
        /// The check box column takes no room while CheckBoxes is off.
        /// </summary>
        protected Size GetCheckBoxSize()
        {
            // With check boxes off, the style is not rebuilt at all, and currentCheckBoxStyle
            // stays as it was.
            if (!this._checkBoxes)
            {
                return Size.Empty;
            }
            // The style is rebuilt on every call, so the size reflects the current theme and user
            // style. Example: a user ButtonSize of 16x16 gives 16x16 without a theme or under the
            // Vista theme, while the Classic and XP themes return the size left by the reset.
            this.UpdateCurrentCheckBoxStyle();
            return this.currentCheckBoxStyle.ButtonSize;
        }
        public override Rectangle GetClientRect()
        {
            // Returns the panel rectangle stored by the layout, not the control's ClientRectangle;
            // before the first layout it is Rectangle.Empty from SetDefaults.
            return this.panelClientRect;
        }
        /// <summary>
        /// Returns the text, hyperlink or image object of the item's rich content under mousePos
        /// (panel coordinates), or null. The content is centred vertically in the padded item
        /// height, as it is drawn, and shifted by the scroll offset.
        /// </summary>
        protected ContentObject GetContentObject(ListBaseItem item, Point mousePos)
        {
            if ((item != null) && (item.ContentObjects.Count > 0))
            {
                // The item's format is resolved first because its Padding enters the vertical
                // centring below; as a side effect, currentItemFormatStyle is left holding this
                // item's format.
                this.UpdateCurrentItemFormatStyle(item);
                // top starts at float.MaxValue and bottom at float.MinValue so the first object
                // sets both. Objects with empty bounds are skipped for the top but still count
                // toward the bottom.
                float top = float.MaxValue;
                float bottom = float.MinValue;
                foreach (ContentObject obj in item.ContentObjects)
                {
                    top = obj.Bounds.IsEmpty ? top : Math.Min(top, obj.Bounds.Y);
                    bottom = Math.Max(bottom, obj.Bounds.Bottom);
                }
                // The shift centres the content block in the item. Example: item height 24, top
                // and bottom padding 2 each, content spanning 0 to 14 gives (24 - 4 - 14) / 2 = 3,
                // so with scrollPos (10, 40) the shift is (-10, 3 - 40) = (-10, -37). The int cast
                // truncates, so an odd remainder drops half a pixel.
                Point shift = new Point(-this.scrollPos.X, (int) ((item.Bounds.Height - (this.currentItemFormatStyle.Padding.Top + this.currentItemFormatStyle.Padding.Bottom) - (bottom - top)) / 2f) - this.scrollPos.Y);
                foreach (ContentObject obj in item.ContentObjects)
                {
                    // Only text, hyperlink and image objects are hit-tested, and other content
                    // types are never returned. Where bounds overlap, the first match in
                    // collection order wins.
                    if ((obj.Type == ContentObjectType.Text) || (obj.Type == ContentObjectType.HyperLink) || (obj.Type == ContentObjectType.Image))
                    {
                        RectangleF bounds = obj.Bounds;
                        bounds.Offset(shift.X, shift.Y);
                        if (bounds.Contains(mousePos))
                        {
                            return obj;
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Maps a mouse point (in content-panel coordinates) to an insertion index among the
        /// item's siblings, or -1.
        /// </summary>
        public abstract int GetDropPos(ListBaseItem item, Point mousePos);
        /// <summary>
        /// Returns the largest scaled image size over the items: the state images for type
        /// "State", otherwise the item images. Each item's own image comes first, then its index,
        /// or the list's, into the image list. Out-of-range indices count as no image, and the
        /// result is Size.Empty when no item has an image.
        /// </summary>
        protected virtual Size GetImageSize(string type, ObjectCollection itemCollection)
        {
            Size maxSize = Size.Empty;
            Size itemImageSize = Size.Empty;
            ListBaseItem item = null;
            Image img = null;
            for (int i = 0; i < itemCollection.Count; i++)
            {
                item = (ListBaseItem) itemCollection[i];
                // The format is resolved inside the loop because ImageScaleFactor can differ per
                // item. When the loop ends, currentItemFormatStyle holds the last item's format,
                // so it must be resolved again before another item is drawn.
                this.UpdateCurrentItemFormatStyle(item);
                itemImageSize = Size.Empty;
                // The type string is compared exactly, so any value other than "State", including
                // null, measures the item images.
                if (type == "State")
                {
                    img = item.StateImage;
                    // State images use only the item's own StateImage or its StateImageIndex into
                    // StateImageList; there is no list-level state index. An index in range
                    // contributes the image list's ImageSize, not the size of the single image.
                    if ((img == null) && (this.StateImageList != null) && (item.StateImageIndex >= 0) && (item.StateImageIndex < this.StateImageList.Images.Count))
                    {
                        itemImageSize = this.StateImageList.ImageSize;
                    }
                }
                else
                {
                    // Item images follow GetItemImage, so a selected item with a SelectedImage is
                    // measured by that image.
                    img = this.GetItemImage(item);
                    if (img == null)
                    {
                        ImageList imgList = this.GetItemImageList(item);
                        int imageIndex = this.GetItemImageIndex(item);
                        if ((imgList != null) && (imageIndex >= 0) && (imageIndex < imgList.Images.Count))
                        {
                            itemImageSize = imgList.ImageSize;
                        }
                    }
                }
                // A direct image takes precedence over an image-list entry, and its own Size is
                // used.
                if (img != null)
                {
                    itemImageSize = img.Size;
                }
                // ImageScaleFactor is a percentage per axis. Example: a 16x16 image with factor
                // (150, 75) becomes (16*150/100, 16*75/100) = (24, 12). The int cast truncates, so
                // 15 at 50 percent gives 7.
                itemImageSize = new Size((int) ((itemImageSize.Width * this.currentItemFormatStyle.ImageScaleFactor.X) / 100f), (int) ((itemImageSize.Height * this.currentItemFormatStyle.ImageScaleFactor.Y) / 100f));
                // Width and height are maximised separately, so the result can pair one item's
                // width with another item's height; 24x12 and 16x20 give 24x20.
                if (itemImageSize.Width > maxSize.Width)
                {
                    maxSize.Width = itemImageSize.Width;
                }
                if (itemImageSize.Height > maxSize.Height)
                {
                    maxSize.Height = itemImageSize.Height;
                }
            }
            return maxSize;
        }
        /// <summary>
        /// A selected item shows its SelectedImage when it has one, otherwise its Image.
        /// </summary>
        protected Image GetItemImage(ListBaseItem item)
        {
            // A null item yields null rather than throwing, so callers need no null check.
            if (item != null)
            {
                if (item.Selected && (item.SelectedImage != null))
                {
                    return item.SelectedImage;
                }
                return item.Image;
            }
            return null;
        }
        /// <summary>
        /// Returns the image from the item's image list, or the list's, at the item's index. It
        /// returns null for an index outside the list.
        /// </summary>
        protected Image GetItemImageFromList(ListBaseItem item)
        {
            // The image list is fetched before the null test. GetItemImageList accepts a null item
            // and returns the list's ImageList, and the item test below still makes the result
            // null.
            ImageList imgList = this.GetItemImageList(item);
            if ((item != null) && (imgList != null))
            {
                int imageIndex = this.GetItemImageIndex(item);
                // Example: with 3 images, index 2 returns the third image, while -1 (no index set
                // anywhere) or 3 returns null.
                if ((imageIndex >= 0) && (imageIndex < imgList.Images.Count))
                {
                    return imgList.Images[imageIndex];
                }
            }
            return null;
        }
        /// <summary>
        /// The item's own index wins when it is 0 or more; otherwise the list-level index is used.
        /// A selected item takes its selected index first and falls back to the normal one.
        /// </summary>
        private int GetItemImageIndex(ListBaseItem item)
        {
            // item must not be null; GetImageSize and GetItemImageFromList call this only with a
            // non-null item. For a selected item, the list-level SelectedImageIndex outranks the
            // item's own ImageIndex.
            if (item.Selected)
            {
                if (item.SelectedImageIndex >= 0)
                {
                    return item.SelectedImageIndex;
                }
                if (this._selectedImageIndex >= 0)
                {
                    return this._selectedImageIndex;
                }
            }
            // Example: an unselected item with ImageIndex -1 and a list ImageIndex of 4 uses 4. If
            // both are -1, the result is -1, which callers treat as no image because they require
            // an index of 0 or more.
            if (item.ImageIndex >= 0)
            {
                return item.ImageIndex;
            }
            return this._imageIndex;
        }
        private ImageList GetItemImageList(ListBaseItem item)
        {
            // An item's own ImageList replaces the list's entirely, so an item index is never
            // looked up in the list's ImageList when the item has one of its own.
            if ((item != null) && (item.ImageList != null))
            {
                return item.ImageList;
            }
            return this._imageList;
        }
        public Point GetScrollPos()
        {
            // Point is a struct, so the caller receives a copy, and changing it does not scroll;
            // SetScrollPos moves the view.
            return this.scrollPos;
        }
        /// <summary>
        /// Returns the back image of the opposite state for the cross-fade: the hover image for
        /// Normal items and the normal image for Hovered items. The item's own style is preferred
        /// over the list's unless StyleFromParent is set. With a theme, only Vista supplies an
        /// image, and only for Normal.
        /// </summary>
        protected Image GetStaticImage(ListBaseItem item)
        {
            ListItemColorStyle style = null;
            // Focused, Selected and Disabled items leave the switch with style null and never get
            // a static image. Under a theme, Hovered items get none either.
            switch (item.State)
            {
                case ObjectState.Normal:
                    if (!base.UseTheme)
                    {
                        style = this._hoverItemStyle;
                        // With StyleFromParent off, the item's own HoverStyle replaces the list's
                        // even when it is null, and then no image is returned.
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
            // A null style, or a style without a BackImage, yields null.
            if (!base.UseTheme && (style != null))
            {
                return style.BackImage;
            }
            return null;
        }
        protected abstract void hoverTimer_Tick(object sender, EventArgs e);
        protected abstract void hScroll_Scroll(object sender, EventArgs e);
        protected abstract void hScroll_ValueChanged(object sender, EventArgs e);
        protected abstract void hScroll_VisibleChanged(object sender, EventArgs e);
        /// <summary>
        /// Child order matters: the scroll bars and corner are added before the content panel, and
        /// all three start hidden until the layout decides. The label editor sits on the content
        /// panel, hidden until an edit starts.
        /// </summary>
        private void Initialize()
        {
            // The watermark is created and hooked first, so the WatermarkImage setter always has
            // an old object to unhook.
            this._watermarkImage = new WatermarkImage();
            this._watermarkImage.WatermarkImageChanged += new StyleEventHandler(this.OnWatermarkImageChanged);
            this.currentCheckBoxStyle = new CheckBoxButtonStyle();
            // The setter hooks StyleChanged on this user style, so later edits to it reach
            // OnStyleChanged.
            this.CheckBoxStyle = new CheckBoxButtonStyle();
            this.currentItemColorStyle = new ListItemColorStyle();
            this.currentItemFormatStyle = new ListItemFormatStyle();
            this.currentItemParentFormatStyle = new ListItemFormatStyle();
            // BackgroundProcessStyle and LabelEditStyle get no change subscription; their setters
            // only replace the object.
            this._backgroundProcessStyle = new BackgroundProcessStyle();
            this._labelEditStyle = new LabelEditStyle();
            this.ToolTipStyle = new ToolTipStyle();
            // Both bars share the OnEndScroll and OnScrollClick handlers, which receive the bar
            // that raised the event as sender.
            this.hScroll = new ScrollBar();
            this.hScroll.Orientation = Orientation.Horizontal;
            this.hScroll.Scroll += new EventHandler(this.hScroll_Scroll);
            this.hScroll.EndScroll += new EventHandler(this.OnEndScroll);
            this.hScroll.ValueChanged += new EventHandler(this.hScroll_ValueChanged);
            this.hScroll.VisibleChanged += new EventHandler(this.hScroll_VisibleChanged);
            this.hScroll.Click += new EventHandler(this.OnScrollClick);
            this.Controls.Add(this.hScroll);
            this.vScroll = new ScrollBar();
            this.vScroll.Scroll += new EventHandler(this.vScroll_Scroll);
            this.vScroll.EndScroll += new EventHandler(this.OnEndScroll);
            this.vScroll.ValueChanged += new EventHandler(this.vScroll_ValueChanged);
            this.vScroll.VisibleChanged += new EventHandler(this.vScroll_VisibleChanged);
            this.vScroll.Click += new EventHandler(this.OnScrollClick);
            this.Controls.Add(this.vScroll);
            this.scrollCorner = new ScrollBarCorner();
            // The corner square paints itself through scrollCorner_Paint with the scroll bar
            // style, so style and theme changes only need to invalidate it.
            this.scrollCorner.Paint += new PaintEventHandler(this.scrollCorner_Paint);
            this.Controls.Add(this.scrollCorner);
            // Set once the bars exist, so the setter hands the style to both of them.
            this.ScrollBarStyle = new ScrollBarStyle();
            this._contentPanel = new InnerPanel();
            this._contentPanel.TabStop = false;
            this.Controls.Add(this._contentPanel);
            this.LoadContentPanelEvents();
            // The label editor is created with this list as owner. The LostFocus and TextChanged
            // handlers on its Content control are supplied by the derived class.
            this.itemLabelControl = new LabelEditControl(this);
            this.itemLabelControl.Content.LostFocus += new EventHandler(this.itemLabelControl_LostFocus);
            this.itemLabelControl.Content.TextChanged += new EventHandler(this.itemLabelControl_TextChanged);
            this.itemLabelControl.Hide();
            this._contentPanel.Controls.Add(this.itemLabelControl);
            this.itemToolTip = new ToolTip();
            // The tooltip's back colour is its transparency key, so only the drawn content of the
            // tooltip shows.
            this.itemToolTip.TransparencyKey = this.itemToolTip.BackColor;
            this.itemToolTip.Hide();
            // Five timers tick every 100 ms, and the scroll timer ticks every 450 ms, which sets
            // the auto-scroll pace while dragging. All start disabled.
            this.dragTimer = this.CreateTimer(100, new EventHandler(this.dragTimer_Tick));
            this.hoverTimer = this.CreateTimer(100, new EventHandler(this.hoverTimer_Tick));
            this.keyTimer = this.CreateTimer(100, new EventHandler(this.keyTimer_Tick));
            this.labelTimer = this.CreateTimer(100, new EventHandler(this.labelTimer_Tick));
            this.mouseHoverTimer = this.CreateTimer(100, new EventHandler(this.mouseHoverTimer_Tick));
            this.scrollTimer = this.CreateTimer(450, new EventHandler(this.scrollTimer_Tick));
            this.hScroll.Hide();
            this.vScroll.Hide();
            this.scrollCorner.Hide();
        }
        /// <summary>
        /// While scrolling, a hosted control that is already on the panel is only moved.
        /// </summary>
        protected bool IsControlAlreadyShown(Control control)
        {
            // Both conditions are needed: a control on the panel that is hidden, or a visible
            // control on another parent, counts as not shown.
            return this._contentPanel.Controls.Contains(control) && control.Visible;
        }
        protected abstract bool IsItemHovered(ListBaseItem item);
        /// <summary>
        /// Unhighlighted rendering applies when ItemHighlightType is None, or when the item is
        /// selected while HideSelection is on and the control has no focus.
        /// </summary>
        private bool IsItemUnhighlighted(ListBaseItem item)
        {
            // Example: with HideSelection on, a selected item in an unfocused list is drawn
            // unhighlighted, and once the list gains focus the same item is highlighted again.
            // Focused refers to the list itself, which is why the panel's GotFocus handler moves
            // focus to the list.
            return (this._itemHighlightType == ListItemHighlightType.None) || (!this.Focused && this._hideSelection && item.Selected);
        }
        protected abstract void itemLabelControl_LostFocus(object sender, EventArgs e);
        protected abstract void itemLabelControl_TextChanged(object sender, EventArgs e);
        /// <summary>
        /// Debounces type-ahead search. The timer runs every 100 ms while KeySearchMode is not
        /// None, and the search runs about 500 ms after the last key. For example, typing "ab"
        /// quickly searches once for "ab", not for "a" and then "b".
        /// </summary>
        protected virtual void keyTimer_Tick(object sender, EventArgs e)
        {
            // An empty searchText means no key is pending, so the counter does not grow between
            // searches.
            if (this.searchText != "")
            {
                // Trace with the 100 ms interval: the counter climbs from 0 to 500 over five
                // ticks, and the search runs on the sixth tick after the text became non-empty,
                // unless something else resets keyTimerValue in between.
                if (this.keyTimerValue < 500)
                {
                    this.keyTimerValue += this.keyTimer.Interval;
                }
                else
                {
                    // searchText is cleared only after the search, so ProcessKeySearch sees the
                    // whole typed prefix.
                    this.ProcessKeySearch(this.searchText);
                    this.searchText = "";
                    this.keyTimerValue = 0;
                }
            }
        }
        protected abstract void labelTimer_Tick(object sender, EventArgs e);
        private void LoadContentPanelEvents()
        {
            // Called once from Initialize. Calling it again would subscribe every handler twice,
            // since += adds another entry each time.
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
            // Paint goes straight to the abstract painter rather than through OnPaint, so items
            // are drawn on the panel's surface.
            this._contentPanel.Paint += new PaintEventHandler(this._contentPanel_Paint);
            this._contentPanel.QueryContinueDrag += new QueryContinueDragEventHandler(this._contentPanel_QueryContinueDrag);
        }
        protected abstract void mouseHoverTimer_Tick(object sender, EventArgs e);
        /// <summary>
        /// Each On* method raises its event only when it has subscribers. An override in a derived
        /// class should call the base method so that list subscribers still receive the event.
        /// </summary>
        protected virtual void OnAfterCheck(ObjectEventArgs e)
        {
            if (this.AfterCheck != null)
            {
                this.AfterCheck(this, e);
            }
        }
        protected virtual void OnAfterLabelEdit(ObjectEditEventArgs e)
        {
            if (this.AfterLabelEdit != null)
            {
                this.AfterLabelEdit(this, e);
            }
        }
        protected virtual void OnAfterSelect(ObjectEventArgs e)
        {
            if (this.AfterSelect != null)
            {
                this.AfterSelect(this, e);
            }
        }
        protected virtual void OnBeforeCheck(ObjectCancelEventArgs e)
        {
            if (this.BeforeCheck != null)
            {
                this.BeforeCheck(this, e);
            }
        }
        /// <summary>
        /// BeforeLabelEdit and AfterLabelEdit are declared with ObjectCancelEventHandler but raised
        /// with ObjectEditEventArgs, so the edit arguments are usable wherever the cancel arguments
        /// are expected.
        /// </summary>
        protected virtual void OnBeforeLabelEdit(ObjectEditEventArgs e)
        {
            if (this.BeforeLabelEdit != null)
            {
                this.BeforeLabelEdit(this, e);
            }
        }
        protected virtual void OnBeforeSelect(ObjectCancelEventArgs e)
        {
            if (this.BeforeSelect != null)
            {
                this.BeforeSelect(this, e);
            }
        }
        protected abstract void OnEndScroll(object sender, EventArgs e);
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
        protected virtual void OnItemObjectClicked(ObjectClickEventArgs e)
        {
            if (this.ItemObjectClicked != null)
            {
                this.ItemObjectClicked(this, e);
            }
        }
        protected virtual void OnItemObjectClicking(ObjectCancelClickEventArgs e)
        {
            if (this.ItemObjectClicking != null)
            {
                this.ItemObjectClicking(this, e);
            }
        }
        protected virtual void OnItemSelectionChanged(ObjectEventArgs e)
        {
            if (this.ItemSelectionChanged != null)
            {
                this.ItemSelectionChanged(this, e);
            }
        }
        /// <summary>
        /// The wheel scrolls the vertical bar; ScrollWithWheel does nothing while the bar is
        /// hidden or disabled.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // A negative Delta means the wheel turned toward the user, so true asks the bar to
            // scroll down; base.OnMouseWheel then raises MouseWheel for subscribers.
            this.vScroll.ScrollWithWheel(e.Delta < 0);
            base.OnMouseWheel(e);
        }
        private void OnScrollBarStyleChanged(object sender, StyleEventArgs e)
        {
            // Runs both on StyleChanged and directly from the ScrollBarStyle setter, so the bars
            // always hold the current style object. The corner only needs a repaint, because
            // scrollCorner_Paint reads the style itself.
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
        /// <summary>
        /// Has the (sender, e) shape of an EventHandler and raises ScrollBarVisibilityChanged with
        /// the list as sender, whatever sender it received.
        /// </summary>
        protected virtual void OnScrollBarVisibilityChanged(object sender, EventArgs e)
        {
            if (this.ScrollBarVisibilityChanged != null)
            {
                this.ScrollBarVisibilityChanged(this, e);
            }
        }
        protected abstract void OnScrollClick(object sender, EventArgs e);
        protected virtual void OnScrollPosChanged(object sender, EventArgs e)
        {
            if (this.ScrollPosChanged != null)
            {
                this.ScrollPosChanged(this, e);
            }
        }
        protected virtual void OnSelectionModeChanged(EventArgs e)
        {
            if (this.SelectionModeChanged != null)
            {
                this.SelectionModeChanged(this, e);
            }
        }
        private void OnToolTipStyleChanged(object sender, StyleEventArgs e)
        {
            // Runs when the assigned ToolTipStyle raises StyleChanged and hands that style to the
            // item tooltip.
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
        /// Runs the type-ahead search for the text collected by the key handling.
        /// </summary>
        protected abstract void ProcessKeySearch(string text);
        protected void ResetCheckBoxStyle()
        {
            // Resetting can change ButtonSize, which GetCheckBoxSize feeds into the layout, so a
            // relayout follows.
            this.CheckBoxStyle.Reset();
            this.UpdateLayout();
        }
        protected void ResetScrollBarStyle()
        {
            this.ScrollBarStyle.Reset();
            this.UpdateLayout();
        }
        protected void ResetToolTipStyle()
        {
            // The tooltip style is not part of the layout, so no relayout follows its reset.
            this.ToolTipStyle.Reset();
        }
        /// <summary>
        /// Updates resume here; the busy popup of the outermost suspension is closed only after
        /// the layout that the resume runs.
        /// </summary>
        public override void ResumeUpdate(bool includeDrawing)
        {
            // The base resume runs first, so its layout happens while the busy popup is still up.
            // allowUpdate reads 0 afterwards only when this was the outermost resume.
            base.ResumeUpdate(includeDrawing);
            if ((this.allowUpdate == 0) && (this.processThread != null))
            {
                this.processThread.Dispose();
                this.processThread = null;
            }
        }
        private void scrollCorner_Paint(object sender, PaintEventArgs e)
        {
            // The corner uses the same style, theme and visual style as the bars, so the square
            // between them matches them.
            CommonMethods.DrawStaticScrollButton(e.Graphics, this.scrollCorner.ClientRectangle, this._scrollBarStyle, base.UseTheme, base.VisualStyle);
        }
        /// <summary>
        /// Auto-scroll while dragging: every 450 ms, half a page is scrolled when the pointer is
        /// within 15 px of the top or bottom of the client area. The timer stops itself once no
        /// mouse button is held, which ends the drag.
        /// </summary>
        protected virtual void scrollTimer_Tick(object sender, EventArgs e)
        {
            // The timer turns itself off once no button is held, so the drop handling need not
            // stop it.
            if ((this.vScroll == null) || (Control.MouseButtons == MouseButtons.None))
            {
                this.scrollTimer.Enabled = false;
                this.scrollTimer.Stop();
            }
            else if (this.vScroll.Visible)
            {
                // The pointer is mapped into panel coordinates and compared with clientRect.
                // Example: with clientRect Y 0 and height 300, the list scrolls up while the
                // pointer is above y = 15 and down while it is below y = 285, and with LargeChange
                // 120 each tick moves it by 60.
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
        /// Places the corner square between the ends of the two scroll bars.
        /// </summary>
        protected abstract void SetBtnScrollPos();
        /// <summary>
        /// Merges only the fields the user has changed. Color.Empty, BackwardVertical, a
        /// Transparency of 0, TransparencyLevel.None, null images and an 11x11 size all count as
        /// "not set", so setting a field to one of these values leaves the default in place.
        /// </summary>
        private void SetCheckBoxStyle(CheckBoxButtonStyle cStyle)
        {
            // A null user style leaves the defaults from SetDefaultCheckBoxStyle in place.
            if (cStyle == null)
            {
                return;
            }
            if (cStyle.BackColor != Color.Empty)
            {
                this.currentCheckBoxStyle.BackColor = cStyle.BackColor;
            }
            if (cStyle.BackFadeColor != Color.Empty)
            {
                this.currentCheckBoxStyle.BackFadeColor = cStyle.BackFadeColor;
            }
            if (cStyle.BorderColor != Color.Empty)
            {
                this.currentCheckBoxStyle.BorderColor = cStyle.BorderColor;
            }
            if (cStyle.CheckColor != Color.Empty)
            {
                this.currentCheckBoxStyle.CheckColor = cStyle.CheckColor;
            }
            if (cStyle.FillStyle != FillStyle.BackwardVertical)
            {
                this.currentCheckBoxStyle.FillStyle = cStyle.FillStyle;
            }
            if (cStyle.Transparency != 0)
            {
                this.currentCheckBoxStyle.Transparency = cStyle.Transparency;
            }
            // TransparencyLevel.Partial is the value treated as unset here, so a user Partial
            // leaves the current level unchanged, while any other level replaces it.
            if (cStyle.TransparencyLevel != TransparencyLevel.Partial)
            {
                this.currentCheckBoxStyle.TransparencyLevel = cStyle.TransparencyLevel;
            }
            if (cStyle.CheckedImage != null)
            {
                this.currentCheckBoxStyle.CheckedImage = cStyle.CheckedImage;
            }
            if (cStyle.IndeterminateImage != null)
            {
                this.currentCheckBoxStyle.IndeterminateImage = cStyle.IndeterminateImage;
            }
            if (cStyle.UncheckedImage != null)
            {
                this.currentCheckBoxStyle.UncheckedImage = cStyle.UncheckedImage;
            }
            // A ButtonSize of 11x11 counts as unset, so a user size of 11x11 keeps whatever size
            // the reset left.
            if (cStyle.ButtonSize != new Size(11, 11))
            {
                this.currentCheckBoxStyle.ButtonSize = cStyle.ButtonSize;
            }
            if (cStyle.Alignment != VerticalAlignment.Center)
            {
                this.currentCheckBoxStyle.Alignment = cStyle.Alignment;
            }
            // Alpha is applied after the merge so that it also covers default colours the user
            // did not override. Only the Full level fades the border and check mark.
            int alpha = CommonMethods.GetAlphaValue(this.currentCheckBoxStyle.Transparency);
            // An alpha of 0xff is fully opaque, so colours are rebuilt only when Transparency asks
            // for some see-through. Color.FromArgb(alpha, color) keeps the RGB and replaces only
            // the alpha.
            if (alpha != 0xff)
            {
                this.currentCheckBoxStyle.BackColor = Color.FromArgb(alpha, this.currentCheckBoxStyle.BackColor);
                this.currentCheckBoxStyle.BackFadeColor = Color.FromArgb(alpha, this.currentCheckBoxStyle.BackFadeColor);
                if (this.currentCheckBoxStyle.TransparencyLevel == TransparencyLevel.Full)
                {
                    this.currentCheckBoxStyle.BorderColor = Color.FromArgb(alpha, this.currentCheckBoxStyle.BorderColor);
                    this.currentCheckBoxStyle.CheckColor = Color.FromArgb(alpha, this.currentCheckBoxStyle.CheckColor);
                }
            }
        }
        private void SetClassicCheckBoxStyle()
        {
            // Classic colours follow the system colours. BackColor and BackFadeColor are equal, so
            // any gradient between them is flat, and FillStyle, images and size stay as the
            // defaults set before.
            this.currentCheckBoxStyle.BackColor = SystemColors.Window;
            this.currentCheckBoxStyle.BackFadeColor = SystemColors.Window;
            this.currentCheckBoxStyle.BorderColor = SystemColors.ControlDark;
            this.currentCheckBoxStyle.CheckColor = SystemColors.WindowText;
        }
        private void SetClassicItemColorStyle(ListBaseItem item)
        {
            // For Normal, Hovered and Disabled only TextColor is set, so those items keep the
            // reset background. For Focused and Selected both back colours get one value, which
            // DrawItemBackground paints with a solid brush.
            if (this.IsItemUnhighlighted(item))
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
                        // Reached only when IsItemUnhighlighted returned false, for example with
                        // HideSelection off. A selected item in an unfocused list then gets the
                        // light ControlLight fill instead of Highlight.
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
                // Any state without a case above gets plain window text.
                this.currentItemColorStyle.TextColor = SystemColors.WindowText;
            }
        }
        private void SetDefaultCheckBoxStyle()
        {
            // These defaults run before every theme or user style, so any field the later step
            // does not set keeps these values. Vista and XP, for example, keep the white
            // BackFadeColor and the BackwardDiagonal fill.
            this.currentCheckBoxStyle.BackColor = Color.FromArgb(225, 225, 225);
            this.currentCheckBoxStyle.BackFadeColor = Color.White;
            this.currentCheckBoxStyle.BorderColor = Color.Gray;
            this.currentCheckBoxStyle.CheckColor = Color.Black;
            this.currentCheckBoxStyle.FillStyle = FillStyle.BackwardDiagonal;
        }
        private void SetDefaultItemColorStyle(ListBaseItem item)
        {
            // On this unthemed path a null item is accepted and gets only black text.
            if ((item == null) || this.IsItemUnhighlighted(item))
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
                        // Hover paints a light blue to white gradient with a matching border.
                        // UpdateItemColorStyle repeats the same values, so the fade blend ends at
                        // exactly this look.
                        this.currentItemColorStyle.BackColor = Color.FromArgb(0xe8, 0xf3, 0xff);
                        this.currentItemColorStyle.BackFadeColor = Color.White;
                        this.currentItemColorStyle.BorderColor = Color.FromArgb(0xdd, 0xee, 0xff);
                        this.currentItemColorStyle.TextColor = Color.Black;
                        return;

                    case ObjectState.Focused:
                    case ObjectState.Selected:
                        this.currentItemColorStyle.TextColor = Color.Black;
                        // Focused and Selected share one colour pair. Only the list's focus
                        // chooses blue or grey, so a focused item in an unfocused list looks like
                        // a selected one.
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

                    case ObjectState.Disabled:
                        this.currentItemColorStyle.TextColor = Color.Gray;
                        return;
                }
                this.currentItemColorStyle.TextColor = Color.Black;
            }
        }
        private void SetDefaults()
        {
            // Runs before Initialize in both constructors. Where a property has a DefaultValue
            // attribute, the value set here matches it, so the designer does not serialize
            // untouched properties; the image indices start at -1, meaning no list-level image.
            this._checkMode = CheckMode.TwoState;
            this._comparerObjectType = ComparerObjectType.String;
            this._hideSelection = true;
            this._imageIndex = -1;
            this._itemHighlightType = ListItemHighlightType.Full;
            this._keySearchMode = KeySearchMode.None;
            this._scrollable = true;
            this._scrollMode = ScrollMode.Default;
            this._selectedImageIndex = -1;
            this._selectionMode = SelectionMode.One;
            this._showHorizontalScroll = true;
            this._showStateImages = true;
            this._showToolTips = true;
            this._showVerticalScroll = true;
            this._wordWrap = true;
            this.allowSelection = true;
            this.cBtnSize = Size.Empty;
            this.editObjRect = RectangleF.Empty;
            this.imgSize = Size.Empty;
            this.listSize = Size.Empty;
            this.panelClientRect = Rectangle.Empty;
            this.scrollPos = Point.Empty;
            // searchText starts as "" rather than null, because keyTimer_Tick compares it with ""
            // to detect a pending search.
            this.searchText = "";
            this.stateSize = Size.Empty;
        }
        /// <summary>
        /// Blends every colour between the item's normal and hovered looks according to its fade
        /// value. The blend direction is toward hovered for any state other than Normal.
        /// </summary>
        private void SetFadingStyle(ListBaseItem item)
        {
            // Only ItemHighlightType None turns the blend off; HideSelection does not, since
            // IsItemUnhighlighted is not consulted here.
            if (this._itemHighlightType != ListItemHighlightType.None)
            {
                // New style objects are built on every call for the two ends of the blend, from
                // built-in colours plus the item's or the list's user styles as StyleFromParent
                // decides.
                ListItemColorStyle normalStyle = this.UpdateItemColorStyle(item, new ListItemColorStyle(), ObjectState.Normal, item.StyleFromParent);
                ListItemColorStyle hoverStyle = this.UpdateItemColorStyle(item, new ListItemColorStyle(), ObjectState.Hovered, item.StyleFromParent);
                // The fade step is refreshed from FadingSpeed before the current value is read.
                item.SetFadeIncrementValue(this.FadingSpeed);
                int fadeValue = item.GetFadeValue();
                // UpdateCurrentItemColorStyle sends only Normal and Hovered items here, so true
                // means the item is hovered and the colours move toward the hover look.
                bool directionIncrement = item.State != ObjectState.Normal;
                this.currentItemColorStyle.BackColor = CommonMethods.GetFadingColor(normalStyle.BackColor, hoverStyle.BackColor, fadeValue, directionIncrement);
                this.currentItemColorStyle.BackFadeColor = CommonMethods.GetFadingColor(normalStyle.BackFadeColor, hoverStyle.BackFadeColor, fadeValue, directionIncrement);
                this.currentItemColorStyle.BorderColor = CommonMethods.GetFadingColor(normalStyle.BorderColor, hoverStyle.BorderColor, fadeValue, directionIncrement);
                this.currentItemColorStyle.TextColor = CommonMethods.GetFadingColor(normalStyle.TextColor, hoverStyle.TextColor, fadeValue, directionIncrement);
                this.currentItemColorStyle.TextShadowColor = CommonMethods.GetFadingColor(normalStyle.TextShadowColor, hoverStyle.TextShadowColor, fadeValue, directionIncrement);
            }
        }
        /// <summary>
        /// Copies a style onto the current colours. Non-empty text image and underline colour are
        /// copied separately. When Full transparency is active, the underline colour gets the same
        /// alpha as the rest.
        /// </summary>
        private void SetItemColorStyle(ListItemColorStyle cStyle)
        {
            if (cStyle != null)
            {
                // SetColorStyle copies the shared colour fields first. TextImage and
                // UnderlineColor are each copied only when set, so an unset value keeps the
                // current one.
                this.SetColorStyle(this.currentItemColorStyle, cStyle);
                if (cStyle.TextImage != null)
                {
                    this.currentItemColorStyle.TextImage = cStyle.TextImage;
                }
                if (!cStyle.UnderlineColor.IsEmpty)
                {
                    this.currentItemColorStyle.UnderlineColor = cStyle.UnderlineColor;
                }
                int alphaValue = CommonMethods.GetAlphaValue(this.currentItemColorStyle.Transparency);
                if ((alphaValue != 0xff) && (this.currentItemColorStyle.TransparencyLevel == TransparencyLevel.Full))
                {
                    this.currentItemColorStyle.UnderlineColor = Color.FromArgb(alphaValue, this.currentItemColorStyle.UnderlineColor);
                }
            }
        }
        /// <summary>
        /// Values still equal to the format style defaults are not copied: ContentSpacing 3, scale
        /// (100,100), no image size, padding 2 and no margin, centred icon and state image, and no
        /// underline. Themed corner shapes set earlier therefore survive unless the user changed
        /// those values.
        /// </summary>
        private void SetItemFormatStyle(ListItemFormatStyle currentStyle, ListBaseItem item)
        {
            // The list-level format is the default source. An item without StyleFromParent uses
            // its own FormatStyle instead, and if that is null no user values are applied.
            ListItemFormatStyle style = this._itemFormatStyle;
            if ((item != null) && !item.StyleFromParent)
            {
                style = item.FormatStyle;
            }
            if (style != null)
            {
                // SetFormatStyle copies the shared format fields, and the checks below copy each
                // list-item field only when it differs from its default. Example: a padding of (4,
                // 2, 4, 2) is copied, while (2, 2, 2, 2) is skipped and the reset value stays.
                this.SetFormatStyle(currentStyle, style);
                if (style.ContentSpacing != 3)
                {
                    currentStyle.ContentSpacing = style.ContentSpacing;
                }
                if (style.IconAlignment != VerticalAlignment.Center)
                {
                    currentStyle.IconAlignment = style.IconAlignment;
                }
                if (style.ImageScaleFactor != new Point(100, 100))
                {
                    currentStyle.ImageScaleFactor = style.ImageScaleFactor;
                }
                if (!style.ImageSize.IsEmpty)
                {
                    currentStyle.ImageSize = style.ImageSize;
                }
                if (!style.Margin.Equals(Padding.Empty))
                {
                    currentStyle.Margin = style.Margin;
                }
                if (!style.Padding.Equals(new Padding(2, 2, 2, 2)))
                {
                    currentStyle.Padding = style.Padding;
                }
                if (style.StateImageAlignment != VerticalAlignment.Center)
                {
                    currentStyle.StateImageAlignment = style.StateImageAlignment;
                }
                if (style.UnderlineStyle != LineStyle.None)
                {
                    currentStyle.UnderlineStyle = style.UnderlineStyle;
                }
            }
        }
        /// <summary>
        /// Moves the StyleChanged subscription from the old style object to the new one, so edits
        /// to the assigned style repaint the control. null or identical values are ignored.
        /// </summary>
        protected void SetItemStyle(ref ListItemColorStyle iStyle, ListItemColorStyle newStyle)
        {
            // The parameter is passed by ref so a derived setter can hand in its own backing
            // field, such as _hoverItemStyle, and have it replaced here. Because null is rejected,
            // a style can be swapped through this method but never cleared.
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
        /// The scroll position is clamped at zero on both axes and handed to the scroll bars,
        /// whose value handlers move the view.
        /// </summary>
        public void SetScrollPos(Point pos)
        {
            // Example: SetScrollPos(new Point(-10, 40)) sets the horizontal bar to 0 and the
            // vertical bar to 40. Only the lower bound is handled here; values above a bar's range
            // go to that bar's Value setter as given.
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
                // scrollPos itself is not assigned in this method.
                this.hScroll.Value = pos.X;
            }
            if (this.vScroll != null)
            {
                this.vScroll.Value = pos.Y;
            }
        }
        private void SetVistaCheckBoxStyle()
        {
            // Vista sets the back, border and check colours and the three images from resources.
            // BackFadeColor and FillStyle stay as SetDefaultCheckBoxStyle left them, and the
            // user's CheckBoxStyle is read only for the size below.
            this.currentCheckBoxStyle.BackColor = Color.FromArgb(218, 233, 239);
            this.currentCheckBoxStyle.BorderColor = Color.FromArgb(150, 154, 157);
            this.currentCheckBoxStyle.CheckColor = Color.FromArgb(72, 74, 123);
            this.currentCheckBoxStyle.CheckedImage = this.GetResource("CheckSelectedVista");
            this.currentCheckBoxStyle.IndeterminateImage = this.GetResource("CheckIndeterminateVista");
            this.currentCheckBoxStyle.UncheckedImage = this.GetResource("CheckNormalVista");
            // Vista still honours a custom ButtonSize, while its images and colours replace the
            // user's.
            if ((this._checkBoxStyle != null) && (this._checkBoxStyle.ButtonSize != new Size(11, 11)))
            {
                this.currentCheckBoxStyle.ButtonSize = this._checkBoxStyle.ButtonSize;
            }
        }
        private void SetVistaItemColorStyle(ListBaseItem item)
        {
            if (this.IsItemUnhighlighted(item))
            {
                // An unhighlighted item gets only black text and keeps the reset background, so it
                // draws like a normal item.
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
                        // The back colours carry alpha 0x80 so the list background shows through.
                        // Hover also sets a back image, which makes DrawItemBackground take its
                        // image branch instead of the colour gradient.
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
                        // The list's focus chooses between the selected and the deselected
                        // resource image, and it sets the back and border colours to match.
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

                    default:
                        this.currentItemColorStyle.TextColor = Color.Black;
                        break;
                }
                // Transparency 0x19 follows the switch, so it applies to every highlighted state,
                // including Normal; unhighlighted items keep the reset transparency.
                this.currentItemColorStyle.Transparency = 0x19;
            }
        }
        private void SetXPCheckBoxStyle()
        {
            // With an empty theme name, XP falls back to the default look.
            if (CommonMethods.xpThemeName == "")
            {
                this.SetDefaultCheckBoxStyle();
                return;
            }
            // The colour scheme name picks the back and border colours: "homestead" and "metallic"
            // each have their own pair, and any other name gets the third. The check colour, fade
            // colour and fill stay as the defaults.
            switch (CommonMethods.xpColorName)
            {
                case "homestead":
                    this.currentCheckBoxStyle.BackColor = Color.FromArgb(233, 230, 224);
                    this.currentCheckBoxStyle.BorderColor = Color.FromArgb(142, 153, 125);
                    break;
                case "metallic":
                    this.currentCheckBoxStyle.BackColor = Color.FromArgb(230, 233, 238);
                    this.currentCheckBoxStyle.BorderColor = Color.FromArgb(148, 149, 162);
                    break;
                default:
                    this.currentCheckBoxStyle.BackColor = Color.FromArgb(225, 221, 213);
                    this.currentCheckBoxStyle.BorderColor = Color.FromArgb(120, 152, 181);
                    break;
            }
        }
        private void SetXPItemColorStyle(ListBaseItem item)
        {
            // XP without a theme name falls back to the unthemed default look for items as well,
            // including its hover and selection colours.
            if (CommonMethods.xpThemeName == "")
            {
                this.SetDefaultItemColorStyle(item);
            }
            else if (this.IsItemUnhighlighted(item))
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
                        // Under XP, hover changes only the text colour, and the background stays
                        // as reset.
                        if (CommonMethods.xpColorName == "metallic")
                        {
                            this.currentItemColorStyle.TextColor = Color.FromArgb(100, 0x8b, 0xcb);
                            return;
                        }
                        this.currentItemColorStyle.TextColor = Color.FromArgb(0, 0, 0x80);
                        return;

                    case ObjectState.Focused:
                    case ObjectState.Selected:
                        // The selection colours follow the scheme. The homestead case and the
                        // fallback set both back colours to one value, which DrawItemBackground
                        // paints with a solid brush.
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
        public abstract void Sort();
        public abstract void StopFadingEffect();
        private void StopTimer(System.Windows.Forms.Timer timer, EventHandler tick)
        {
            // A null timer is skipped, so Dispose works whether or not the timers were created.
            // The Tick handler is removed whether or not the timer was running.
            if (timer != null)
            {
                if (timer.Enabled)
                {
                    timer.Enabled = false;
                    timer.Stop();
                }
                timer.Tick -= tick;
            }
        }
        /// <summary>
        /// The outermost suspension starts the busy popup when ShowProcessProgress is on.
        /// BackgroundThread shows it only after 250 ms, so short updates never flash it.
        /// </summary>
        public override void SuspendUpdate(bool includeDrawing)
        {
            // allowUpdate still being 0 before base.SuspendUpdate marks the outermost call. The
            // popup covers the client area converted to screen coordinates and takes the current
            // BackgroundProcessStyle, theme and visual style.
            if ((this.allowUpdate == 0) && this._showProcessProgress && !this.DesignMode && this.IsHandleCreated && this.Visible)
            {
                this.processThread = new BackgroundThread(this.RectangleToScreen(this.ClientRectangle), this.BackgroundProcessStyle, false);
                this.processThread.UseTheme = this.UseTheme;
                this.processThread.VisualStyle = this.VisualStyle;
            }
            base.SuspendUpdate(includeDrawing);
        }
        /// <summary>
        /// Rebuilds currentCheckBoxStyle from scratch on every call. It resets, applies the
        /// defaults, then either the theme colours or the user's CheckBoxStyle.
        /// </summary>
        protected void UpdateCurrentCheckBoxStyle()
        {
            // The order is reset, then defaults, then theme or user values, so nothing from an
            // earlier call carries over. With UseTheme on, any VisualStyle other than Classic, XP
            // or Vista keeps the defaults only.
            this.currentCheckBoxStyle.Reset();
            this.SetDefaultCheckBoxStyle();
            if (base.UseTheme)
            {
                switch (base.VisualStyle)
                {
                    case VisualStyle.Classic:
                        this.SetClassicCheckBoxStyle();
                        break;

                    case VisualStyle.XP:
                        this.SetXPCheckBoxStyle();
                        break;

                    case VisualStyle.Vista:
                        this.SetVistaCheckBoxStyle();
                        break;
                }
            }
            else
            {
                // The user's CheckBoxStyle is merged only without a theme; under a theme, only the
                // Vista branch reads it, and then only for the button size.
                this.SetCheckBoxStyle(this._checkBoxStyle);
            }
        }
        /// <summary>
        /// Picks the colours for one item. With UseTheme, the built-in look of the visual style is
        /// used. Otherwise the default look is taken and the user style chosen by state is laid
        /// over it: the list's styles when StyleFromParent is set, the item's own styles
        /// otherwise. Hover styling is suppressed while dragging.
        /// </summary>
        protected void UpdateCurrentItemColorStyle(ListBaseItem item)
        {
            // The scratch style is reset first so colours from the item drawn before never carry
            // over, and because all items share this object it must be read before another item is
            // resolved.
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
                    ObjectState state = item.State;
                    // Example: while a drag is under way, a hovered item is styled as Normal, so
                    // items passed over keep their normal colours. An unhighlighted item is styled
                    // as Normal too.
                    if (this.IsItemUnhighlighted(item) || ((state == ObjectState.Hovered) && (this.draggingStarted || this.dragOverInProcess)))
                    {
                        state = ObjectState.Normal;
                    }
                    ListItemColorStyle style = null;
                    switch (state)
                    {
                        case ObjectState.Hovered:
                            style = item.StyleFromParent ? this._hoverItemStyle : item.HoverStyle;
                            break;

                        case ObjectState.Focused:
                            style = item.StyleFromParent ? this._focusedItemStyle : item.FocusedStyle;
                            break;

                        case ObjectState.Selected:
                            style = item.StyleFromParent ? this._selectedItemStyle : item.SelectedStyle;
                            break;

                        case ObjectState.Disabled:
                            style = item.StyleFromParent ? this._disabledItemStyle : item.DisabledStyle;
                            break;

                        default:
                            style = item.StyleFromParent ? this._normalItemStyle : item.NormalStyle;
                            break;
                    }
                    // The user style is laid over the defaults set above. A null style leaves
                    // those defaults unchanged, since SetItemColorStyle ignores null.
                    this.SetItemColorStyle(style);
                }
            }
            // The fading blend only applies to Normal and Hovered items outside the Classic style.
            if ((item != null) && (base.VisualStyle != VisualStyle.Classic) && (this.FadingEffect == FadingEffect.Office2007) && ((item.State == ObjectState.Normal) || (item.State == ObjectState.Hovered)))
            {
                // The blend runs after the theme or user colours and, unless ItemHighlightType is
                // None, overwrites the back, fade, border, text and shadow colours with blended
                // values. It also runs with UseTheme on for XP and Vista.
                this.SetFadingStyle(item);
            }
        }
        /// <summary>
        /// Resets the current format and sets themed corners first (rounded for Vista, squared
        /// otherwise). The item or list format style is applied afterwards.
        /// </summary>
        protected void UpdateCurrentItemFormatStyle(ListBaseItem item)
        {
            this.UpdateItemFormatStyle(this.currentItemFormatStyle, item);
        }
        /// <summary>
        /// Resolves the list-level item format, which items with StyleFromParent share.
        /// </summary>
        protected void UpdateCurrentItemParentFormatStyle()
        {
            this.UpdateItemFormatStyle(this.currentItemParentFormatStyle, null);
        }
        /// <summary>
        /// Re-lays out the list after an item changed.
        /// </summary>
        public void UpdateCurrentView()
        {
            this.UpdateLayout(UpdateAction.Update);
        }
        /// <summary>
        /// Builds the full colour set one state would use, for the fade blend. Built-in defaults
        /// are set first, then every non-empty value of the chosen user style replaces them.
        /// FillStyle.BackwardVertical is treated as "not set" and never copied.
        /// </summary>
        private ListItemColorStyle UpdateItemColorStyle(ListBaseItem item, ListItemColorStyle cStyle, ObjectState state, bool styleFromParent)
        {
            // Only Normal and Hovered are handled, and any other state returns cStyle untouched.
            // Under a theme no user style is read, and the hover colours here mirror those in
            // SetXPItemColorStyle and SetVistaItemColorStyle.
            ListItemColorStyle style = null;
            switch (state)
            {
                case ObjectState.Normal:
                    cStyle.TextColor = Color.Black;
                    if (!base.UseTheme)
                    {
                        style = styleFromParent ? this._normalItemStyle : item.NormalStyle;
                    }
                    break;

                case ObjectState.Hovered:
                    if (!base.UseTheme)
                    {
                        cStyle.BackColor = Color.FromArgb(0xe8, 0xf3, 0xff);
                        cStyle.BackFadeColor = Color.White;
                        cStyle.BorderColor = Color.FromArgb(0xdd, 0xee, 0xff);
                        cStyle.TextColor = Color.Black;
                        style = styleFromParent ? this._hoverItemStyle : item.HoverStyle;
                    }
                    else if (base.VisualStyle == VisualStyle.XP)
                    {
                        cStyle.TextColor = (CommonMethods.xpColorName == "metallic") ? Color.FromArgb(100, 0x8b, 0xcb) : Color.FromArgb(0, 0, 0x80);
                    }
                    else if (base.VisualStyle == VisualStyle.Vista)
                    {
                        cStyle.BackColor = Color.FromArgb(0x80, 0xe8, 0xf5, 0xfd);
                        cStyle.BackFadeColor = Color.FromArgb(0x80, Color.White);
                        cStyle.BorderColor = Color.FromArgb(0xd8, 240, 250);
                        cStyle.TextColor = Color.Black;
                        cStyle.BackImage = this.GetResource("ItemVistaHovered");
                    }
                    break;
            }
            // Unlike SetItemColorStyle, no transparency is applied here, so the blend works on the
            // colours as stored in the styles.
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
        private void UpdateItemFormatStyle(ListItemFormatStyle fStyle, ListBaseItem item)
        {
            // The passed object is reset and refilled, so the same method serves the per-item and
            // the list-level format without either carrying values from the other.
            fStyle.Reset();
            if (base.UseTheme)
            {
                CornerShape shape = (base.VisualStyle == VisualStyle.Vista) ? CornerShape.Rounded : CornerShape.Squared;
                fStyle.BorderCornerShape.SetCornerShape(shape, shape, shape, shape);
            }
            this.SetItemFormatStyle(fStyle, item);
        }
        /// <summary>
        /// Lays out the items for the parts named by updateFlag.
        /// </summary>
        protected abstract void UpdateLayout(UpdateAction updateFlag);
        protected abstract void vScroll_Scroll(object sender, EventArgs e);
        protected abstract void vScroll_ValueChanged(object sender, EventArgs e);
        protected abstract void vScroll_VisibleChanged(object sender, EventArgs e);
        [Description("Determines whether a click on the selected item toggles its check box."), DefaultValue(false), Category("Behavior")]
        public bool AllowSelectionCheck
        {
            get
            {
                return this._allowSelectionCheck;
            }
            set
            {
                this._allowSelectionCheck = value;
            }
        }
        [Description("Gets or sets the drawing style of the popup shown while the list is busy."), Category("Style")]
        public BackgroundProcessStyle BackgroundProcessStyle
        {
            get
            {
                return this._backgroundProcessStyle;
            }
            set
            {
                // null is ignored. The new object is read the next time SuspendUpdate builds a
                // busy popup, so a popup already showing keeps the style it was given.
                if (value != null)
                {
                    this._backgroundProcessStyle = value;
                }
            }
        }
        [Description("Gets or sets a value indicating whether check boxes are displayed next to the items."), DefaultValue(false), Category("Appearance")]
        public bool CheckBoxes
        {
            get
            {
                return this._checkBoxes;
            }
            set
            {
                // Turning check boxes on or off changes the width GetCheckBoxSize reports, so the
                // layout is rebuilt; an unchanged value does nothing.
                if (this._checkBoxes != value)
                {
                    this._checkBoxes = value;
                    this.UpdateLayout();
                }
            }
        }
        [Description("Gets or sets the drawing style of the item check boxes."), Category("Style")]
        public CheckBoxButtonStyle CheckBoxStyle
        {
            get
            {
                return this._checkBoxStyle;
            }
            set
            {
                // null and the current object are ignored. The old style is unhooked before the
                // new one is hooked, so only one StyleChanged subscription exists at a time; no
                // relayout follows, and the new style is read the next time
                // UpdateCurrentCheckBoxStyle runs.
                if ((value != null) && (this._checkBoxStyle != value))
                {
                    if (this._checkBoxStyle != null)
                    {
                        this._checkBoxStyle.StyleChanged -= new StyleEventHandler(this.OnStyleChanged);
                    }
                    this._checkBoxStyle = value;
                    this._checkBoxStyle.StyleChanged += new StyleEventHandler(this.OnStyleChanged);
                }
            }
        }
        [Description("Gets or sets whether the item check boxes have two or three states."), DefaultValue(CheckMode.TwoState), Category("Behavior")]
        public CheckMode CheckMode
        {
            get
            {
                return this._checkMode;
            }
            set
            {
                if (this._checkMode != value)
                {
                    this._checkMode = value;
                    // The change repaints but does not relayout.
                    this.Invalidate();
                }
            }
        }
        [Category("Behavior"), Description("Gets or sets a value by which items are sorted."), DefaultValue(ComparerObjectType.String)]
        public ComparerObjectType ComparerObjectType
        {
            get
            {
                return this._comparerObjectType;
            }
            set
            {
                // The value is only stored, and changing it does not resort the items.
                this._comparerObjectType = value;
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Browsable(false)]
        public InnerPanel ContentPanel
        {
            get
            {
                return this._contentPanel;
            }
        }
        [Description("Gets or sets a value indicating whether the selected item remains highlighted even when the control losts the input focus."), DefaultValue(true), Category("Appearance")]
        public bool HideSelection
        {
            get
            {
                return this._hideSelection;
            }
            set
            {
                // Visibility of the selection is decided during painting through
                // IsItemUnhighlighted, so a repaint is enough.
                if (this._hideSelection != value)
                {
                    this._hideSelection = value;
                    this.Invalidate();
                }
            }
        }
        [Description("Gets or sets a value indicating whether the item can be selected while mouse cursor hovers over it."), DefaultValue(false), Category("Behavior")]
        public bool HoverSelection
        {
            get
            {
                return this._hoverSelection;
            }
            set
            {
                // Turning hover selection off stops the hover timer and clears its counter, so a
                // later run starts from zero; turning it on does not start the timer here.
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
        [Description("Gets or sets the image-list index value of the default image that is displayed by the item."), Category("Appearance"), DefaultValue(-1)]
        public int ImageIndex
        {
            get
            {
                return this._imageIndex;
            }
            set
            {
                // The list-level index takes part in image sizing through GetItemImageIndex and
                // GetImageSize, so a change relayouts the items.
                if (this._imageIndex != value)
                {
                    this._imageIndex = value;
                    this.UpdateLayout();
                }
            }
        }
        [DefaultValue((string) null), Description("Defines the image list for contained items in the control."), Category("Appearance")]
        public ImageList ImageList
        {
            get
            {
                return this._imageList;
            }
            set
            {
                // Items without their own ImageList measure their images against this list, so a
                // new list relayouts.
                if (this._imageList != value)
                {
                    this._imageList = value;
                    this.UpdateLayout();
                }
            }
        }
        [Category("Appearance"), Description("Gets or sets the value indicating how the item is highlighted."), DefaultValue(ListItemHighlightType.Full)]
        public ListItemHighlightType ItemHighlightType
        {
            get
            {
                return this._itemHighlightType;
            }
            set
            {
                // Highlight type None makes every item unhighlighted in IsItemUnhighlighted and
                // turns off the fade blend; only a repaint follows.
                if (this._itemHighlightType != value)
                {
                    this._itemHighlightType = value;
                    this.Invalidate();
                }
            }
        }
        [Description("Specifies the search method for an item when key is pressed."), Category("Behavior"), DefaultValue(KeySearchMode.None)]
        public KeySearchMode KeySearchMode
        {
            get
            {
                return this._keySearchMode;
            }
            // The key timer runs only while a search mode is active, and never in the designer.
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
                            // The counter is cleared so that a later search starts a fresh wait;
                            // searchText is left as it is.
                            this.keyTimerValue = 0;
                        }
                    }
                }
            }
        }
        [Description("Gets or sets a value indicating whether the label text of the items can be edited."), DefaultValue(false), Category("Behavior")]
        public bool LabelEdit
        {
            get
            {
                return this._labelEdit;
            }
            set
            {
                this._labelEdit = value;
            }
        }
        [Description("Gets or sets the drawing style of the label editor."), Category("Style")]
        public LabelEditStyle LabelEditStyle
        {
            get
            {
                return this._labelEditStyle;
            }
            set
            {
                // null is ignored, and no repaint follows the change.
                if (value != null)
                {
                    this._labelEditStyle = value;
                }
            }
        }
        /// <summary>
        /// While set, removing an item from the checked collection keeps the item's check state.
        /// </summary>
        [Browsable(false)]
        internal bool PreserveCheckState
        {
            get
            {
                return this._preserveCheckState;
            }
            set
            {
                this._preserveCheckState = value;
            }
        }
        /// <summary>
        /// While set, the selection is kept: deselecting and clearing the selected collection are
        /// refused.
        /// </summary>
        [Browsable(false)]
        internal bool PreserveSelection
        {
            get
            {
                return this._preserveSelection;
            }
            set
            {
                this._preserveSelection = value;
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
                    // Scroll bar visibility is settled by the layout, so switching scrolling on or
                    // off relayouts.
                    this._scrollable = value;
                    this.UpdateLayout();
                }
            }
        }
        [Category("Style"), Description("Gets or sets the drawing style of the scroll bars.")]
        public ScrollBarStyle ScrollBarStyle
        {
            get
            {
                return this._scrollBarStyle;
            }
            set
            {
                // Unlike the other style setters, this one accepts null. OnScrollBarStyleChanged
                // is then called directly, so both bars receive the new object at once.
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
                    this.OnScrollBarStyleChanged(this, null);
                }
            }
        }
        [Description("Determines whether hosted item controls stay drawn while the list scrolls."), Category("Behavior"), DefaultValue(ScrollMode.Default)]
        public ScrollMode ScrollMode
        {
            get
            {
                return this._scrollMode;
            }
            set
            {
                this._scrollMode = value;
            }
        }
        [Description("Gets or sets the image-list index value of the image displayed by a selected item."), Category("Appearance"), DefaultValue(-1)]
        public int SelectedImageIndex
        {
            get
            {
                return this._selectedImageIndex;
            }
            set
            {
                if (this._selectedImageIndex != value)
                {
                    // Selected items measure against this index in GetImageSize, so a change
                    // relayouts.
                    this._selectedImageIndex = value;
                    this.UpdateLayout();
                }
            }
        }
        [DefaultValue(SelectionMode.One), Category("Behavior"), Description("Gets or sets the method in which items are selected in the control.")]
        public virtual SelectionMode SelectionMode
        {
            get
            {
                return this._selectionMode;
            }
            set
            {
                if (this._selectionMode != value)
                {
                    // SelectionModeChanged is raised only on an actual change. The property is
                    // virtual, so an override should call the base setter to keep the event.
                    this._selectionMode = value;
                    this.OnSelectionModeChanged(EventArgs.Empty);
                }
            }
        }
        [Description("Determines whether the horizontal scroll bar is shown when it is needed."), Category("Behavior"), DefaultValue(true)]
        public bool ShowHorizontalScroll
        {
            get
            {
                return this._showHorizontalScroll;
            }
            set
            {
                if (this._showHorizontalScroll != value)
                {
                    this._showHorizontalScroll = value;
                    this.UpdateLayout();
                }
            }
        }
        [Description("Determines whether a popup is shown while the list is busy updating."), Category("Behavior"), DefaultValue(false)]
        public bool ShowProcessProgress
        {
            get
            {
                return this._showProcessProgress;
            }
            set
            {
                // The flag is read only at the outermost SuspendUpdate, so turning it off does not
                // close a popup that is already open; ResumeUpdate closes that popup.
                this._showProcessProgress = value;
            }
        }
        [Description("Determines whether the state images of the items are shown."), Category("Appearance"), DefaultValue(true)]
        public bool ShowStateImages
        {
            get
            {
                return this._showStateImages;
            }
            set
            {
                if (this._showStateImages != value)
                {
                    this._showStateImages = value;
                    this.UpdateLayout();
                }
            }
        }
        [Description("Gets or sets a value indicating whether item tooltip is shown."), DefaultValue(true), Category("Appearance")]
        public bool ShowToolTips
        {
            get
            {
                return this._showToolTips;
            }
            set
            {
                this._showToolTips = value;
            }
        }
        [Description("Determines whether the vertical scroll bar is shown when it is needed."), Category("Behavior"), DefaultValue(true)]
        public bool ShowVerticalScroll
        {
            get
            {
                return this._showVerticalScroll;
            }
            set
            {
                if (this._showVerticalScroll != value)
                {
                    this._showVerticalScroll = value;
                    this.UpdateLayout();
                }
            }
        }
        [DefaultValue(SortOrder.None), Category("Behavior"), Description("Gets or sets the sort order for items in the control. You must specify the item's SortTag property. Applies only during run-time.")]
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
                    // A change of order sorts the items at once through the abstract Sort, and
                    // setting the same value does not resort.
                    this._sorting = value;
                    this.Sort();
                }
            }
        }
        [DefaultValue((string) null), Description("Defines the image list for the state images of the items."), Category("Appearance")]
        public ImageList StateImageList
        {
            get
            {
                return this._stateImageList;
            }
            set
            {
                if (this._stateImageList != value)
                {
                    // State images are measured from this list in GetImageSize for type "State",
                    // so a change relayouts.
                    this._stateImageList = value;
                    this.UpdateLayout();
                }
            }
        }
        [Description("Gets or sets the drawing style of the item tooltip."), Category("Style")]
        public ToolTipStyle ToolTipStyle
        {
            get
            {
                return this._toolTipStyle;
            }
            set
            {
                // The old style is unhooked before the new one is hooked. null is accepted and
                // leaves no subscription.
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
        [Description("Determines whether the control will render according to current system theme and color scheme.")]
        public override bool UseTheme
        {
            get
            {
                return base.UseTheme;
            }
            set
            {
                // There is no equality check: every assignment is passed on to both bars, the
                // tooltip and the label editor, and the corner is repainted. The null checks keep
                // the setter usable before Initialize has created these children.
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
                if (this.itemLabelControl != null)
                {
                    this.itemLabelControl.UseTheme = value;
                }
            }
        }
        [Description("Gets or sets an enumeration that determines the renderer of the control.")]
        public override VisualStyle VisualStyle
        {
            get
            {
                return base.VisualStyle;
            }
            set
            {
                // Unlike UseTheme, the value is forwarded only when it changes.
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
                    if (this.itemLabelControl != null)
                    {
                        this.itemLabelControl.VisualStyle = value;
                    }
                }
            }
        }
        [Description("Specifies the image object used as a watermark."), Category("Appearance"), Browsable(false)]
        public WatermarkImage WatermarkImage
        {
            get
            {
                return this._watermarkImage;
            }
            set
            {
                // null and the same object are ignored. _watermarkImage is never null after
                // Initialize, so the old object is unhooked without a check.
                if ((value != null) && (this._watermarkImage != value))
                {
                    this._watermarkImage.WatermarkImageChanged -= new StyleEventHandler(this.OnWatermarkImageChanged);
                    this._watermarkImage = value;
                    this._watermarkImage.WatermarkImageChanged += new StyleEventHandler(this.OnWatermarkImageChanged);
                    this.Invalidate();
                }
            }
        }
        [Description("Gets or sets a value indicating whether item text wraps to the item width."), Category("Appearance"), DefaultValue(true)]
        public bool WordWrap
        {
            get
            {
                return this._wordWrap;
            }
            set
            {
                if (this._wordWrap != value)
                {
                    this._wordWrap = value;
                    // The change relayouts the items.
                    this.UpdateLayout();
                }
            }
        }
        /// <summary>
        /// The default comparer used by Sort when no item comparer is set. It sorts by
        /// ListBaseItem.SortTag, interpreted as ComparerObjectType, in the direction given by
        /// SortOrder.
        /// </summary>
        protected class ListBaseItemComparer : IComparer
        {
            /// <summary>
            /// Both settings are fixed at construction, so a change to Sorting or
            /// ComparerObjectType needs a new comparer.
            /// </summary>
            private ComparerObjectType objType;
            private SortOrder sortType;
            public ListBaseItemComparer(SortOrder order, ComparerObjectType objectType)
            {
                this.sortType = order;
                this.objType = objectType;
            }
            /// <summary>
            /// Compare only orders two items whose SortTag values are both non-null and both
            /// exactly of the runtime type chosen by objType (double, int or string). Any other
            /// pair returns 0, so mixed, boxed-other-type or null tags compare as equal.
            /// </summary>
            public int Compare(object x, object y)
            {
                // Descending order is done by swapping the operands once before any comparison.
                if (this.sortType == SortOrder.Descending)
                {
                    // Swapping reverses every result. Example: Integer tags 3 and 7 give -1 in
                    // ascending order; descending swaps them, compares 7 with 3 and returns 1.
                    object temp = x;
                    x = y;
                    y = temp;
                }
                // Both arguments must be ListBaseItem instances: as yields null for anything else,
                // and reading SortTag on null throws NullReferenceException.
                object xTag = (x as ListBaseItem).SortTag;
                object yTag = (y as ListBaseItem).SortTag;
                if ((xTag != null) && (yTag != null))
                {
                    switch (this.objType)
                    {
                        case ComparerObjectType.Double:
                            // The types must match exactly: a boxed float or long tag counts as
                            // neither double nor int, and such a pair compares as 0.
                            if ((xTag.GetType() == typeof(double)) && (yTag.GetType() == typeof(double)))
                            {
                                return ((double) xTag).CompareTo((double) yTag);
                            }
                            break;

                        case ComparerObjectType.Integer:
                            if ((xTag.GetType() == typeof(int)) && (yTag.GetType() == typeof(int)))
                            {
                                return ((int) xTag).CompareTo((int) yTag);
                            }
                            break;

                        case ComparerObjectType.String:
                            if ((xTag.GetType() == typeof(string)) && (yTag.GetType() == typeof(string)))
                            {
                                // Culture-sensitive and case-sensitive, as string.Compare is.
                                return string.Compare((string) xTag, (string) yTag);
                            }
                            break;
                    }
                }
                // 0 is returned for every pair that cannot be compared, so items with null or
                // mismatched tags get no defined order relative to each other.
                return 0;
            }
        }
    }
}
