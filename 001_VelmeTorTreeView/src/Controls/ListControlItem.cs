/*
 * Models one entry of a ListControl: its text, image, tooltip, sort data and lazily created
 * styles, plus cached layout rectangles that are filled in from outside this class. Each style's
 * StyleChanged is relayed through this item's own StyleChanged event, so the subscription moves
 * whenever a style is replaced and is dropped in Dispose. A WinForms timer drives a fade:
 * StartFading steps FadeValue up from -1 toward 255 while repainting the parent, and the last step
 * repaints only the item's strip before resetting to -1. Move, Remove and EnsureVisible are
 * delegated to the parent and do nothing while the item has no parent.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using VelmeTor.TreeView.Design;
using VelmeTor.TreeView.Style;
using VelmeTor.TreeView.Tree;
using VelmeTor.TreeView.Tree.Style;

namespace VelmeTor.TreeView.Controls
{
    /// <summary>
    /// The converter lets the designer serialize an item as a parameterless constructor call
    /// followed by property assignments.
    /// </summary>
    [TypeConverter(typeof(ListControlItemConverter))]
    public class ListControlItem : ObjectBase
    {
        /// <summary>
        /// Item rectangle in the parent's scrolled content coordinates rather than client
        /// coordinates; IsVisible and RepaintParent(true) subtract the scroll position. Nothing in
        /// this class computes it, and ResetLayout empties it.
        /// </summary>
        internal Rectangle _bounds;
        ListItemColorStyle _disabledStyle;
        /// <summary>
        /// Amount added to FadeValue on each step; 25 by default and replaced through
        /// SetFadeIncValue.
        /// </summary>
        int _fadeIncrement;
        /// <summary>
        /// Current fade step, kept between -1 and 255 by the FadeValue setter; -1 means no fade is
        /// running.
        /// </summary>
        int _fadeValue;
        ListItemFormatStyle _formatStyle;
        ListItemColorStyle _focusedStyle = null;
        ListItemColorStyle _hoverStyle;
        Image _image;
        int _imageIndex;
        public event ObjectEventHandler ImageChanged;
        public event ObjectCancelEventHandler ImageChanging;
        internal RectangleF _imageRect;
        ListItemColorStyle _normalStyle;
        /// <summary>
        /// Owning control, null until the item is placed in one. Every parent-dependent member
        /// checks it and does nothing, or falls back to base values, when it is null.
        /// </summary>
        internal ListControl _parent;
        ListItemColorStyle _selectedStyle;
        object _sortTag;
        bool _styleFromParent;
        public event StyleEventHandler StyleChanged;
        internal RectangleF _textRect;
        internal SizeF _textSize;
        string _toolTip;
        /// <summary>
        /// Drives the fade animation; created in Initialize with a 50 ms interval and left stopped
        /// until StartFading.
        /// </summary>
        Timer fadeTimer;


        /// <summary>
        /// Fields are set before Initialize because the ImageIndex setter compares against
        /// _imageIndex: with both at -1 no image events fire during construction.
        /// </summary>
        public ListControlItem()
        {
            _fadeIncrement = 25;
            _fadeValue = -1;
            _imageIndex = -1;
            _toolTip = string.Empty;
            _bounds = Rectangle.Empty;
            _imageRect = RectangleF.Empty;
            _textRect = RectangleF.Empty;
            _textSize = SizeF.Empty;
            _styleFromParent = true;
            Initialize(-1);

        }

        public ListControlItem(string text) : base(text)
        {
            _fadeIncrement = 25;
            _fadeValue = -1;
            _imageIndex = -1;
            _toolTip = string.Empty;
            _bounds = Rectangle.Empty;
            _imageRect = RectangleF.Empty;
            _textRect = RectangleF.Empty;
            _textSize = SizeF.Empty;
            _styleFromParent = true;
            Initialize(-1);
        }

        /// <summary>
        /// An index other than -1 goes through the ImageIndex setter, so ImageChanging and
        /// ImageChanged are raised, although no handlers can be attached yet and with no parent no
        /// layout update follows.
        /// </summary>
        public ListControlItem(string text, int imageIndex) : base(text)
        {
            _fadeIncrement = 25;
            _fadeValue = -1;
            _imageIndex = -1;
            _toolTip = string.Empty;
            _bounds = Rectangle.Empty;
            _imageRect = RectangleF.Empty;
            _textRect = RectangleF.Empty;
            _textSize = SizeF.Empty;
            _styleFromParent = true;
            Initialize(imageIndex);
        }


        /// <summary>
        /// Produces a copy with no parent. The image is shared by reference while each style is
        /// cloned; because the style getters create missing styles on demand, these null checks
        /// pass and reading them also creates default styles on this item.
        /// </summary>
        public override object Clone()
        {
            ListControlItem item = new ListControlItem();
            item.Enabled = Enabled;
            item.Image = Image;
            item.ImageIndex = ImageIndex;
            item.Key = Key;
            item.Tag = Tag;
            item.TagString = TagString;
            item.Text = Text;
            item.ToolTip = ToolTip;
            item.SortTag = SortTag;
            item.Visible = Visible;
            item.StyleFromParent = StyleFromParent;
            if (DisabledStyle != null)
            {
                item.DisabledStyle = (ListItemColorStyle) DisabledStyle.Clone();
            }
            if (FormatStyle != null)
            {
                item.FormatStyle = (ListItemFormatStyle) FormatStyle.Clone();
            }
            if (HoverStyle != null)
            {
                item.HoverStyle = (ListItemColorStyle) HoverStyle.Clone();
            }
            if (NormalStyle != null)
            {
                item.NormalStyle = (ListItemColorStyle) NormalStyle.Clone();
            }
            if (SelectedStyle != null)
            {
                item.SelectedStyle = (ListItemColorStyle) SelectedStyle.Clone();
            }
            return item;
        }

        /// <summary>
        /// Detaches this item from every style and from the timer so those objects no longer call
        /// back into it, then lets the base class finish.
        /// </summary>
        public override void Dispose()
        {
            if (this._disabledStyle != null)
            {
                this._disabledStyle.StyleChanged -= new StyleEventHandler(this.OnStyleChanged);
            }
            if (this._focusedStyle != null)
            {
                this._focusedStyle.StyleChanged -= new StyleEventHandler(this.OnStyleChanged);
            }
            if (this._hoverStyle != null)
            {
                this._hoverStyle.StyleChanged -= new StyleEventHandler(this.OnStyleChanged);
            }
            if (this._normalStyle != null)
            {
                this._normalStyle.StyleChanged -= new StyleEventHandler(this.OnStyleChanged);
            }
            if (this._selectedStyle != null)
            {
                this._selectedStyle.StyleChanged -= new StyleEventHandler(this.OnStyleChanged);
            }
            if (this._formatStyle != null)
            {
                this._formatStyle.StyleChanged -= new StyleEventHandler(this.OnStyleChanged);
            }
            if (this.fadeTimer != null)
            {
                this.fadeTimer.Tick -= new EventHandler(this.fadeTimer_Tick);
            }
            base.Dispose();
        }

        /// <summary>
        /// Stops the fade at once, skipping the final item-only repaint that ProcessFading performs
        /// when it finishes.
        /// </summary>
        protected void EndFading()
        {
            this.FadeValue = -1;
            this.fadeTimer.Stop();
            this.fadeTimer.Enabled = false;
        }

        public void EndFadingEffect()
        {
            this.EndFading();
        }

        /// <summary>
        /// The parent is asked to scroll to the item's current position in its collection.
        /// </summary>
        public void EnsureVisible()
        {
            if (this._parent != null)
            {
                this._parent.EnsureVisible(this.Index);
            }
        }

        private void fadeTimer_Tick(object sender, EventArgs e)
        {
            this.ProcessFading();
        }

        /// <summary>
        /// Exposes the protected FadeValue: -1 when idle, otherwise a value up to 255 while a fade
        /// runs.
        /// </summary>
        public int GetFadeValue()
        {
            return this.FadeValue;
        }

        /// <summary>
        /// Creates the fade timer with a 50 ms tick; Enabled is false so nothing animates until
        /// StartFading.
        /// </summary>
        private void Initialize(int imageIndex)
        {
            this.ImageIndex = imageIndex;
            this.fadeTimer = new System.Windows.Forms.Timer();
            this.fadeTimer.Tick += new EventHandler(this.fadeTimer_Tick);
            this.fadeTimer.Interval = 50;
            this.fadeTimer.Enabled = false;
        }

        /// <summary>
        /// True only when the whole item lies inside the client area; a partly scrolled-out item
        /// returns false, as does an item with no parent or no layout yet. Example: bounds Y 300
        /// with scroll 250 becomes Y 50 in client coordinates before the containment test.
        /// </summary>
        public bool IsVisible()
        {
            if ((this._parent != null) && !this._bounds.IsEmpty)
            {
                Rectangle clientRect = this._parent.GetClientRect();
                Rectangle bounds = this._bounds;
                bounds.Y -= this._parent.GetScrollPos().Y;
                return clientRect.Contains(bounds);
            }
            return false;
        }

        /// <summary>
        /// Reorders the item inside the parent's collection with updates suspended, so the parent
        /// redraws once after the move. Up and Down use the current Index, so they step by one from
        /// wherever the item is now.
        /// </summary>
        public void Move(ListItemMoveDirection direction)
        {
            if (this._parent != null)
            {
                this._parent.SuspendUpdate();
                switch (direction)
                {
                    case ListItemMoveDirection.Top:
                        this._parent.Items.SetChildIndex(this, 0);
                        break;
                    case ListItemMoveDirection.Bottom:
                        this._parent.Items.SetChildIndex(this, this._parent.Items.Count - 1);
                        break;
                    case ListItemMoveDirection.Up:
                        this._parent.Items.SetChildIndex(this, this.Index - 1);
                        break;
                    case ListItemMoveDirection.Down:
                        this._parent.Items.SetChildIndex(this, this.Index + 1);
                        break;
                }
                this._parent.ResumeUpdate();
            }
        }

        protected virtual void OnImageChanged(ObjectEventArgs e)
        {
            if (this.ImageChanged != null)
            {
                this.ImageChanged(this, e);
            }
        }

        /// <summary>
        /// Handlers may set Cancel to veto an Image or ImageIndex change; the args carry the old
        /// value.
        /// </summary>
        protected virtual void OnImageChanging(ObjectCancelEventArgs e)
        {
            if (this.ImageChanging != null)
            {
                this.ImageChanging(this, e);
            }
        }

        /// <summary>
        /// Relays a change from any attached style, raising this item's StyleChanged with the item
        /// as sender and the original args.
        /// </summary>
        protected void OnStyleChanged(object sender, StyleEventArgs e)
        {
            if (this.StyleChanged != null)
            {
                this.StyleChanged(this, e);
            }
        }

        /// <summary>
        /// One fade step. From -1 with increment 25: StartFading moves it to 24, ticks go 49, 74
        /// ... 249, then 274 is clamped to 255, and the next tick takes the else branch, so the
        /// fade ends about eleven 50 ms ticks later. While rising the whole parent is repainted; at
        /// the end only the item strip is, and the timer stops.
        /// </summary>
        private void ProcessFading()
        {
            if (this.FadeValue < 0xff)
            {
                this.RepaintParent(false);
                this.FadeValue += this._fadeIncrement;
            }
            else
            {
                this.FadeValue = 0xff;
                this.RepaintParent(true);
                this.FadeValue = -1;
                this.fadeTimer.Stop();
                this.fadeTimer.Enabled = false;
            }
        }

        /// <summary>
        /// Removal goes through the parent's collection; an item with no parent is left as is.
        /// </summary>
        public void Remove()
        {
            if (this._parent != null)
            {
                this._parent.Items.Remove(this);
            }
        }

        /// <summary>
        /// Invalidates the whole parent control; also reached through RepaintParent(false).
        /// </summary>
        public override void RepaintParent()
        {
            if (this.Parent != null)
            {
                this.Parent.Invalidate();
            }
        }

        /// <summary>
        /// With onlyItemBounds true, invalidates a strip across the full client width around the
        /// item, with 2 pixels of margin above and below. Example: bounds Y 120, height 20, scroll
        /// 100 gives a rectangle at Y 18 with height 24.
        /// </summary>
        protected void RepaintParent(bool onlyItemBounds)
        {
            if (!onlyItemBounds)
            {
                this.RepaintParent();
            }
            else if (this.Parent != null)
            {
                Point scrollPos = this.Parent.GetScrollPos();
                Rectangle clientRect = this.Parent.GetClientRect();
                Rectangle rectangle3 = new Rectangle(clientRect.X, (this._bounds.Y - scrollPos.Y) - 2, clientRect.Width, this._bounds.Height + 4);
                this.Parent.Invalidate(rectangle3);
            }
        }

        /// <summary>
        /// The Reset methods follow the designer's ResetPropertyName convention and replace a style
        /// with a fresh default through the property setter, so the StyleChanged subscription moves
        /// as well.
        /// </summary>
        private void ResetDisabledStyle()
        {
            this.DisabledStyle = new ListItemColorStyle();
        }

        private void ResetFormatStyle()
        {
            this.FormatStyle = new ListItemFormatStyle();
        }

        private void ResetHoverStyle()
        {
            this.HoverStyle = new ListItemColorStyle();
        }

        /// <summary>
        /// Clears cached geometry so the item must be laid out again; until then IsVisible returns
        /// false and Bounds is empty.
        /// </summary>
        internal void ResetLayout()
        {
            this._bounds = Rectangle.Empty;
            this._imageRect = RectangleF.Empty;
            this._textRect = RectangleF.Empty;
            this._textSize = SizeF.Empty;
        }

        private void ResetNormalStyle()
        {
            this.NormalStyle = new ListItemColorStyle();
        }

        private void ResetSelectedStyle()
        {
            this.SelectedStyle = new ListItemColorStyle();
        }

        public void SetFadeIncrementValue(FadingSpeed value)
        {
            this.SetFadeIncValue(value);
        }

        public void SetFadeIncrementValue(int value)
        {
            this.SetFadeIncValue(value);
        }

        /// <summary>
        /// Maps named speeds to step sizes of 25, 50, 100 and 125 per 50 ms tick, and 75 for any
        /// other value. At 125 a fade from -1 reaches 255 in three steps: 124, 249, then clamped.
        /// </summary>
        protected void SetFadeIncValue(FadingSpeed value)
        {
            switch (value)
            {
                case FadingSpeed.VerySlow:
                    this._fadeIncrement = 0x19;
                    break;

                case FadingSpeed.Slow:
                    this._fadeIncrement = 50;
                    break;

                case FadingSpeed.Fast:
                    this._fadeIncrement = 100;
                    break;

                case FadingSpeed.VeryFast:
                    this._fadeIncrement = 125;
                    break;

                default:
                    this._fadeIncrement = 0x4b;
                    break;
            }
        }

        /// <summary>
        /// Maps a number to a step size by 32-wide bands, larger numbers giving larger steps: 200
        /// falls in 192 to 223 and yields 35. Anything below 32, negative, or 255 and above takes
        /// the else branch and yields 5.
        /// </summary>
        protected void SetFadeIncValue(int value)
        {
            if ((value >= 0xe0) && (value < 0xff))
            {
                this._fadeIncrement = 40;
            }
            else if ((value >= 0xc0) && (value < 0xe0))
            {
                this._fadeIncrement = 0x23;
            }
            else if ((value >= 160) && (value < 0xc0))
            {
                this._fadeIncrement = 30;
            }
            else if ((value >= 0x80) && (value < 160))
            {
                this._fadeIncrement = 0x19;
            }
            else if ((value >= 0x60) && (value < 0x80))
            {
                this._fadeIncrement = 20;
            }
            else if ((value >= 0x40) && (value < 0x60))
            {
                this._fadeIncrement = 15;
            }
            else if ((value >= 0x20) && (value < 0x40))
            {
                this._fadeIncrement = 10;
            }
            else
            {
                this._fadeIncrement = 5;
            }
        }

        /// <summary>
        /// Swaps a style field by reference, moving the StyleChanged subscription from the old
        /// style to the new one. Assigning the same instance does nothing, so a handler is never
        /// attached twice; assigning null leaves the field null until the getter next recreates it.
        /// </summary>
        private void SetStyle(ref ListItemColorStyle iStyle, ListItemColorStyle newStyle)
        {
            if (iStyle != newStyle)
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
            }
        }

        /// <summary>
        /// The ShouldSerialize methods are found by the designer by name; a style is written to
        /// generated code only when it exists and its IsStyleChanged returns true.
        /// </summary>
        private bool ShouldSerializeDisabledStyle()
        {
            return ((this._disabledStyle != null) && this._disabledStyle.IsStyleChanged());
        }

        private bool ShouldSerializeFormatStyle()
        {
            return ((this._formatStyle != null) && this._formatStyle.IsStyleChanged());
        }

        private bool ShouldSerializeHoverStyle()
        {
            return ((this._hoverStyle != null) && this._hoverStyle.IsStyleChanged());
        }

        private bool ShouldSerializeNormalStyle()
        {
            return ((this._normalStyle != null) && this._normalStyle.IsStyleChanged());
        }

        private bool ShouldSerializeSelectedStyle()
        {
            return ((this._selectedStyle != null) && this._selectedStyle.IsStyleChanged());
        }

        /// <summary>
        /// Ignored while a fade is already running, so repeated calls do not restart it. The first
        /// step runs immediately rather than waiting for a tick, starting from whatever FadeValue
        /// holds, which is -1 after a finished or ended fade.
        /// </summary>
        protected void StartFading()
        {
            if (!this.fadeTimer.Enabled)
            {
                this.fadeTimer.Start();
                this.fadeTimer.Enabled = true;
                this.ProcessFading();
            }
        }

        public void StartFadingEffect()
        {
            this.StartFading();
        }

        /// <summary>
        /// Asks the parent to recompute its layout; ImageIndex changes go through here.
        /// </summary>
        public override void UpdateParent()
        {
            if (this.Parent != null)
            {
                this.Parent.UpdateLayout();
            }
        }

        [Browsable(false), Description("Gets the item's bounds.")]
        public Rectangle Bounds
        {
            get
            {
                return this._bounds;
            }
        }

        /// <summary>
        /// The color style getters never return null: a missing style is created and subscribed on
        /// first read.
        /// </summary>
        [Description("Gets or sets the drawing style of the disabled item."), Category("Style")]
        public ListItemColorStyle DisabledStyle
        {
            get
            {
                if (this._disabledStyle == null)
                {
                    this.SetStyle(ref this._disabledStyle, new ListItemColorStyle());
                }
                return this._disabledStyle;
            }
            set
            {
                this.SetStyle(ref this._disabledStyle, value);
            }
        }

        /// <summary>
        /// The setter clamps to -1..255, so ProcessFading can add any increment without leaving the
        /// range; 249 plus 25 is stored as 255.
        /// </summary>
        protected int FadeValue
        {
            get
            {
                return this._fadeValue;
            }
            set
            {
                if (value < -1)
                {
                    value = -1;
                }
                else if (value > 0xff)
                {
                    value = 0xff;
                }
                this._fadeValue = value;
            }
        }

        /// <summary>
        /// Same lazy creation and subscription swap as the color styles, written out inline for the
        /// format style type.
        /// </summary>
        [Description("Gets or sets the format style of the item."), Category("Style")]
        public ListItemFormatStyle FormatStyle
        {
            get
            {
                if (this._formatStyle == null)
                {
                    this._formatStyle = new ListItemFormatStyle();
                    this._formatStyle.StyleChanged += new StyleEventHandler(this.OnStyleChanged);
                }
                return this._formatStyle;
            }
            set
            {
                if (this._formatStyle != value)
                {
                    if (this._formatStyle != null)
                    {
                        this._formatStyle.StyleChanged -= new StyleEventHandler(this.OnStyleChanged);
                    }
                    this._formatStyle = value;
                    if (this._formatStyle != null)
                    {
                        this._formatStyle.StyleChanged += new StyleEventHandler(this.OnStyleChanged);
                    }
                }
            }
        }

        [Category("Style"), Description("Gets or sets the drawing style of the hovered item.")]
        public ListItemColorStyle HoverStyle
        {
            get
            {
                if (this._hoverStyle == null)
                {
                    this.SetStyle(ref this._hoverStyle, new ListItemColorStyle());
                }
                return this._hoverStyle;
            }
            set
            {
                this.SetStyle(ref this._hoverStyle, value);
            }
        }

        /// <summary>
        /// A change can be vetoed through ImageChanging; once accepted, the parent is told with the
        /// property name and the previous image, then ImageChanged carries the new image.
        /// </summary>
        [Category("Appearance"), DefaultValue((string) null), Editor(typeof(CommonImageEditor), typeof(UITypeEditor)), Description("Gets or sets the image displayed when the item is in normal state.")]
        public Image Image
        {
            get
            {
                return this._image;
            }
            set
            {
                if (this._image != value)
                {
                    ObjectCancelEventArgs e = new ObjectCancelEventArgs(this._image);
                    this.OnImageChanging(e);
                    if (!e.Cancel)
                    {
                        Image image = this._image;
                        this._image = value;
                        this.UpdateParent("Image", image);
                        this.OnImageChanged(new ObjectEventArgs(this._image));
                    }
                }
            }
        }

        /// <summary>
        /// Works like Image, but the event args carry integers and the parent gets a full layout
        /// update; -1 is the default.
        /// </summary>
        [Category("Appearance"), DefaultValue(-1), Description("Gets or sets the image list index value of the image displayed when the item is in normal state.")]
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
                    ObjectCancelEventArgs e = new ObjectCancelEventArgs(this._imageIndex);
                    this.OnImageChanging(e);
                    if (!e.Cancel)
                    {
                        this._imageIndex = value;
                        this.UpdateParent();
                        this.OnImageChanged(new ObjectEventArgs(this._imageIndex));
                    }
                }
            }
        }

        [Browsable(false), Description("Gets the bounds of the item image.")]
        public RectangleF ImageRect
        {
            get
            {
                return this._imageRect;
            }
        }

        /// <summary>
        /// Recomputed on every read with IndexOf on the parent's items, so it reflects moves at
        /// once; without a parent the base value is used.
        /// </summary>
        [Browsable(false), Description("Gets the position of the item in the items collection.")]
        public override int Index
        {
            get
            {
                if (this._parent != null)
                {
                    return this._parent.Items.IndexOf(this);
                }
                return base.Index;
            }
        }

        [Category("Style"), Description("Gets or sets the default drawing style of the item.")]
        public ListItemColorStyle NormalStyle
        {
            get
            {
                if (this._normalStyle == null)
                {
                    this.SetStyle(ref this._normalStyle, new ListItemColorStyle());
                }
                return this._normalStyle;
            }
            set
            {
                this.SetStyle(ref this._normalStyle, value);
            }
        }

        [Browsable(false), Description("Gets the parent ListControl.")]
        public ListControl Parent
        {
            get
            {
                return this._parent;
            }
        }

        [Category("Style"), Description("Gets or sets the drawing style of the selected item.")]
        public ListItemColorStyle SelectedStyle
        {
            get
            {
                if (this._selectedStyle == null)
                {
                    this.SetStyle(ref this._selectedStyle, new ListItemColorStyle());
                }
                return this._selectedStyle;
            }
            set
            {
                this.SetStyle(ref this._selectedStyle, value);
            }
        }

        [Description("Gets or sets the object that contains sorting data about the item."), Category("Behavior"), DefaultValue((string) null), Browsable(false)]
        public object SortTag
        {
            get
            {
                return this._sortTag;
            }
            set
            {
                this._sortTag = value;
            }
        }

        /// <summary>
        /// Precedence with a parent is Disabled, then Selected, then Hovered; while the parent's
        /// hoverStop is set the hover check is skipped and the base state is returned. Example: a
        /// disabled item that is also selected reports Disabled.
        /// </summary>
        [Browsable(false), Description("Gets a value indicating the current state of the item.")]
        public override ObjectState State
        {
            get
            {
                if (this.Parent != null)
                {
                    if (!base.Enabled)
                    {
                        return ObjectState.Disabled;
                    }
                    if (this.Parent.SelectedItem == this)
                    {
                        return ObjectState.Selected;
                    }
                    if (this.Parent.hoverStop)
                    {
                        return base.State;
                    }
                    if (this.Parent.GetHoverItem() == this)
                    {
                        return ObjectState.Hovered;
                    }
                }
                return base.State;
            }
        }

        /// <summary>
        /// Only stores the flag; this setter raises no event and requests no repaint.
        /// </summary>
        [DefaultValue(true), Description("Determines whether the item should use style from his parent, to draw."), RefreshProperties(RefreshProperties.Repaint), Category("Style")]
        public bool StyleFromParent
        {
            get
            {
                return this._styleFromParent;
            }
            set
            {
                if (this._styleFromParent != value)
                {
                    this._styleFromParent = value;
                }
            }
        }

        [Description("Gets the bounds of the item text."), Browsable(false)]
        public RectangleF TextRect
        {
            get
            {
                return this._textRect;
            }
        }

        [Browsable(false)]
        public SizeF TextSize
        {
            get
            {
                return this._textSize;
            }
        }

        /// <summary>
        /// Stores the value as given, null included; the constructors start it as an empty string.
        /// </summary>
        [Category("Behavior"), DefaultValue(""), Description("Gets or sets the item's tooltip text.")]
        public string ToolTip
        {
            get
            {
                return this._toolTip;
            }
            set
            {
                this._toolTip = value;
            }
        }
    }
}
