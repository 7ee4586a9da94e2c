using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


using VelmeTor.TreeView.Tree.Style;
using VelmeTor.TreeView.Style;
using VelmeTor.TreeView.Containers;
using VelmeTor.TreeView.Containers.Collections;



namespace VelmeTor.TreeView.Tree
{
    ///<summary>Provides an lightweight base implementation of the columns used in the ListView.</summary>
    [Serializable()]
    public abstract class ListBaseColumn : MarshalByRefObject, IDisposable, ICloneable
    {
        protected Control _contentControl;
        private ContentControlVisibility _contentControlVisibility;
        protected int _contentSpacing;
        protected ColumnContentType _contentType;

        private int _fadeIncrement;
        private int _fadeValue;

        protected FilterMatchCriteria _filterCriteria;
        protected bool _filterIsPrefixSearch;
        protected FilterMode _filterMode;
        protected string[] _filterValues;

        private ColumnFixedType _fixed;
        private bool _fixedWidth;
        private string _footerContent;
        private ContentObjectCollection _footerContentObjects;
        protected ContentObject _footerContentStructure;
        protected Control _footerControl;
        private string _footerText;

        private ListColumnFormatStyle _formatStyle;

        private string _headerContent;
        private ContentObjectCollection _headerContentObjects;
        protected ContentObject _headerContentStructure;
        protected Control _headerControl;
        private string _headerText;

        private ListColumnColorStyle _hoverStyle;
        private Image _image;
        private int _imageIndex;

        protected int _index;

        private string _key;
        private bool _labelEdit;
        private ListColumnColorStyle _normalStyle;
        protected bool _selected;
        private ListColumnColorStyle _selectedStyle;
        private bool _showFooterControl;
        private bool _showHeaderControl;
        protected ObjectState _state;
        private bool _styleFromParent;

        private object _tag;

        protected bool _visible;
        private int _width;
        private bool _wordWrap;

        protected bool allowChanges;
        private Timer fadeTimer;

        private int fixedWidthValue;
        protected Size orgContentCtrlSize;
        protected Size orgFooterCtrlSize;
        protected Size orgHeaderCtrlSize;


        /// <summary>Repaints the parent.</summary>
        public abstract void RepaintParent();

        /// <summary>Updates the parent.</summary>
        public abstract void UpdateParent();

        /// <summary>Updates the parent after a change of the column.</summary>
        /// <param name="column">The changed column.</param>
        /// <param name="change">The name of the changed property.</param>
        protected abstract void UpdateParent(ListBaseColumn column, string change);


        /// <summary>Event raised when content of the header or footer object was changed.</summary>
        public event ObjectEventHandler ContentChanged;

        /// <summary>Event raised when content of the header or footer object is changing.</summary>
        public event ObjectCancelEventHandler ContentChanging;


        /// <summary>Initializes a new instance of the <see cref="ListBaseColumn"/> class.</summary>
        public ListBaseColumn()
        {
            // The fields below are set the same way in both constructors. A default changed in one
            // must also be changed in the other.
            this._fadeIncrement = 25;
            this._fadeValue = -1;
            this._imageIndex = -1;

            this._contentControlVisibility = ContentControlVisibility.OnClick;
            this._contentSpacing = 3;
            this._contentType = ColumnContentType.Text;

            this._footerContent = string.Empty;
            this._footerText = string.Empty;
            this._headerContent = string.Empty;
            this._headerText = string.Empty;
            this._index = -1;

            this._key = "";
            this._labelEdit = true;
            this._showFooterControl = true;
            this._showHeaderControl = true;
            this._state = ObjectState.Normal;
            this._visible = true;

            this.orgContentCtrlSize = Size.Empty;
            this.orgFooterCtrlSize = Size.Empty;
            this.orgHeaderCtrlSize = Size.Empty;

            //filter
            this._filterCriteria = FilterMatchCriteria.byText;
            this._filterMode = FilterMode.Or;
            this._filterIsPrefixSearch = true;

            this._width = 60;

            this.allowChanges = true;
            this.fixedWidthValue = 60;
            this._styleFromParent = true;

            this.Init("", "");
        }

        /// <summary>Initializes a new instance of the <see cref="ListBaseColumn"/> class.</summary>
        /// <param name="headerText">The text of the column header.</param>
        /// <param name="footerText">The text of the column footer.</param>
        public ListBaseColumn(string headerText, string footerText)
        {
            this._fadeIncrement = 25;
            this._fadeValue = -1;
            this._imageIndex = -1;

            this._contentControlVisibility = ContentControlVisibility.OnClick;
            this._contentSpacing = 3;
            this._contentType = ColumnContentType.Text;

            this._footerContent = string.Empty;
            this._footerText = string.Empty;
            this._headerContent = string.Empty;
            this._headerText = string.Empty;
            this._index = -1;

            this._key = "";
            this._labelEdit = true;
            this._showFooterControl = true;
            this._showHeaderControl = true;
            this._state = ObjectState.Normal;
            this._visible = true;

            this.orgContentCtrlSize = Size.Empty;
            this.orgFooterCtrlSize = Size.Empty;
            this.orgHeaderCtrlSize = Size.Empty;

            //filter
            this._filterCriteria = FilterMatchCriteria.byText;
            this._filterMode = FilterMode.Or;
            this._filterIsPrefixSearch = true;

            this._width = 60;

            this.allowChanges = true;
            this.fixedWidthValue = 60;
            this._styleFromParent = true;


            this.Init(headerText, footerText);
        }

        /// <summary>
        /// Returns true when the sub-item passes this column's filter. A null sub-item or a null
        /// filter array always passes, and so does a null match string or an empty filter array.
        /// Matching ignores case by lowering both sides.
        /// </summary>
        protected virtual bool CheckFilter(ListBaseSubItem subItem)
        {
            bool result = true;
            if ((subItem != null) && (this._filterValues != null))
            {
                string s = string.Empty;
                switch (this._filterCriteria)
                {
                    case FilterMatchCriteria.byKey:
                        s = subItem.Key;
                        break;

                    case FilterMatchCriteria.byTag:
                        if (subItem.Tag != null)
                        {
                            s = subItem.Tag.ToString();
                        }
                        break;

                    case FilterMatchCriteria.byValue:
                        if (subItem.Value != null)
                        {
                            s = subItem.Value.ToString();
                        }
                        break;

                    default:
                        s = subItem.Text;
                        break;
                }

                string compareText = s;
                // The match string stays null only when the key is null, or when byText is chosen
                // and the text is null. Tag and Value fall back to an empty string when they are
                // null.
                if ((this._filterValues.Length > 0) && (s != null))
                {
                    // In And mode every non-null filter value must match, and null entries are
                    // skipped. An array holding only nulls therefore passes every sub-item.
                    if (this._filterMode == FilterMode.And)
                    {
                        for (int j = 0; j < this._filterValues.Length; j++)
                        {
                            compareText = s;
                            if (this._filterValues[j] != null)
                            {
                                // Prefix search compares only the first N characters, where N is
                                // the filter length. For example, with "Pro" against "Products",
                                // "Pro" is compared and matches. When the filter is longer than
                                // the string, the whole string is compared and cannot be equal, so
                                // the value is a mismatch.
                                if (this._filterIsPrefixSearch && (this._filterValues[j].Length <= s.Length))
                                {
                                    compareText = s.Substring(0, this._filterValues[j].Length);
                                }
                                if (!string.Equals(compareText.ToLower(), this._filterValues[j].ToLower()))
                                {
                                    return false;
                                }
                            }
                        }
                        return result;
                    }

                    // In Or mode the sub-item fails only when every entry mismatches. A null entry
                    // counts as a mismatch here.
                    int mismatchCount = 0;
                    for (int i = 0; i < this._filterValues.Length; i++)
                    {
                        compareText = s;
                        if (this._filterValues[i] != null)
                        {
                            if (this._filterIsPrefixSearch && (this._filterValues[i].Length <= s.Length))
                            {
                                compareText = s.Substring(0, this._filterValues[i].Length);
                            }
                            if (!string.Equals(compareText.ToLower(), this._filterValues[i].ToLower()))
                            {
                                mismatchCount++;
                            }
                        }
                        else
                        {
                            mismatchCount++;
                        }
                    }

                    // The IsFilterEmpty check keeps an all-null array from rejecting everything.
                    // For example, with { null, null } both entries mismatch (2 == 2), yet the
                    // sub-item still passes.
                    if (!this.IsFilterEmpty() && (mismatchCount == this._filterValues.Length))
                    {
                        result = false;
                    }
                }
            }
            return result;
        }

        /// <summary>Creates a new object that is a copy of the current instance.</summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public virtual object Clone()
        {
            return null;
        }

        /// <summary>Releases all resources used by this <see cref="ListBaseColumn"/>.</summary>
        public virtual void Dispose()
        {
            // Undoes every event subscription so that the styles and the content control do not
            // keep this column alive.
            if (this._contentControl is VelmeTor.TreeView.Controls.CheckBox)
            {
                (this._contentControl as VelmeTor.TreeView.Controls.CheckBox).StyleChanged -= new EventHandler(this.OnContentControlStyleChanged);
            }
            if (this._hoverStyle != null)
            {
                this._hoverStyle.StyleChanged -= new StyleEventHandler(this.OnColorStyleChanged);
            }
            if (this._normalStyle != null)
            {
                this._normalStyle.StyleChanged -= new StyleEventHandler(this.OnColorStyleChanged);
            }
            if (this._selectedStyle != null)
            {
                this._selectedStyle.StyleChanged -= new StyleEventHandler(this.OnColorStyleChanged);
            }
            if (this._formatStyle != null)
            {
                this._formatStyle.StyleChanged -= new StyleEventHandler(this.OnFormatStyleChanged);
            }
            if (this.fadeTimer != null)
            {
                if (this.fadeTimer.Enabled)
                {
                    this.fadeTimer.Enabled = false;
                    this.fadeTimer.Stop();
                }
                this.fadeTimer.Tick -= new EventHandler(this.fadeTimer_Tick);
            }
        }

        private void fadeTimer_Tick(object sender, EventArgs e)
        {
            this.ProcessFading();
        }

        /// <summary>
        /// Shared by both constructors. The style properties go through their setters so that their
        /// change handlers are attached.
        /// </summary>
        private void Init(string headerText, string footerText)
        {
            this._headerText = headerText;
            this._headerContentObjects = new ContentObjectCollection(this);
            this._headerContentStructure = new ContentObject();

            this._footerText = footerText;
            this._footerContentObjects = new ContentObjectCollection(this);
            this._footerContentStructure = new ContentObject();


            this.FormatStyle = new ListColumnFormatStyle();

            this.HoverStyle = new ListColumnColorStyle();
            this.NormalStyle = new ListColumnColorStyle();
            this.SelectedStyle = new ListColumnColorStyle();

            // The interval is 50 ms, about 20 fade frames per second. The timer is created
            // disabled, and StartFading enables it.
            this.fadeTimer = new Timer();
            this.fadeTimer.Tick += new EventHandler(this.fadeTimer_Tick);
            this.fadeTimer.Interval = 50;
            this.fadeTimer.Enabled = false;
        }

        /// <summary>
        /// True when every filter value is null. This assumes _filterValues is not null, and
        /// CheckFilter only calls it after that check.
        /// </summary>
        private bool IsFilterEmpty()
        {
            for (int i = 0; i < this._filterValues.Length; i++)
            {
                if (this._filterValues[i] != null)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Colour changes only repaint, and they are ignored while changes are suspended.
        /// </summary>
        protected void OnColorStyleChanged(object sender, StyleEventArgs e)
        {
            if (this.allowChanges)
            {
                this.RepaintParent();
            }
        }

        /// <summary>Raises the <see cref="E:ContentChanged"/> event.</summary>
        /// <param name="e">The <see cref="VelmeTor.TreeView.Tree.ObjectEventArgs"/> instance containing the event data.</param>
        protected virtual void OnContentChanged(ObjectEventArgs e)
        {
            if (this.ContentChanged != null)
            {
                this.ContentChanged(this, e);
            }
        }

        /// <summary>Raises the <see cref="E:ContentChanging"/> event.</summary>
        /// <param name="e">The <see cref="VelmeTor.TreeView.Tree.ObjectCancelEventArgs"/> instance containing the event data.</param>
        protected virtual void OnContentChanging(ObjectCancelEventArgs e)
        {
            if (this.ContentChanging != null)
            {
                this.ContentChanging(this, e);
            }
        }

        private void OnContentControlStyleChanged(object sender, EventArgs e)
        {
            this.RepaintParent();
        }

        protected void OnFormatStyleChanged(object sender, StyleEventArgs e)
        {
            if (this.allowChanges)
            {
                this.UpdateParent();
            }
        }

        /// <summary>
        /// One fade step. FadeValue climbs by _fadeIncrement per tick until it reaches 255. Then
        /// one last repaint is done at full 255, and the value goes back to -1, which marks that no
        /// fade is running. For example, with the default increment of 25, the repaints run at -1,
        /// 24, 49 … 224, 249, and then at 255.
        /// </summary>
        private void ProcessFading()
        {
            if (this.FadeValue < 0xff)
            {
                this.RepaintParent(true);
                // The FadeValue setter clamps to 255, so overshooting the top is harmless.
                this.FadeValue += this._fadeIncrement;
            }
            else
            {
                // This pins the last frame to 255 even though the clamp already keeps the value
                // there. The final repaint therefore always draws at full strength.
                this.FadeValue = 0xff;
                this.RepaintParent(true);
                this.FadeValue = -1;
                this.fadeTimer.Stop();
                this.fadeTimer.Enabled = false;
            }
        }

        /// <summary>Repaints the parent.</summary>
        /// <param name="onlyItemBounds">if set to <c>true</c> [only item bounds].</param>
        protected virtual void RepaintParent(bool onlyItemBounds)
        {
        }

        /// <summary>Resets the filter.</summary>
        public void ResetFilter()
        {
            this._filterCriteria = FilterMatchCriteria.byText;
            this._filterIsPrefixSearch = true;
            this._filterMode = FilterMode.Or;
            this._filterValues = null;
        }

        private void ResetFormatStyle()
        {
            this.FormatStyle = new ListColumnFormatStyle();
        }

        private void ResetHoverStyle()
        {
            this.HoverStyle = new ListColumnColorStyle();
        }

        private void ResetNormalStyle()
        {
            this.NormalStyle = new ListColumnColorStyle();
        }

        private void ResetSelectedStyle()
        {
            this.SelectedStyle = new ListColumnColorStyle();
        }

        /// <summary>
        /// Turns notifications back on and always updates the parent once, even if nothing changed
        /// while they were suspended.
        /// </summary>
        protected virtual void ResumeChange()
        {
            this.allowChanges = true;
            this.UpdateParent();
        }

        /// <summary>
        /// Maps a speed preset to a step per 50 ms tick: Slow is 10, Fast is 40, VeryFast is 60,
        /// and any other value gives 25. At 25 a fade takes about 11 ticks, roughly 0.55 s.
        /// </summary>
        protected void SetFadeIncValue(FadingSpeed value)
        {
            switch (value)
            {
                case FadingSpeed.Slow:
                    this._fadeIncrement = 10;
                    return;

                case FadingSpeed.Fast:
                    this._fadeIncrement = 40;
                    return;

                case FadingSpeed.VeryFast:
                    this._fadeIncrement = 60;
                    return;
            }
            this._fadeIncrement = 0x19;
        }

        /// <summary>
        /// Maps a 0–255 value to a fade step in 32-wide bands. A higher value gives a larger step:
        /// 224–255 gives 40 and 128–159 gives 25. Anything above 255, below 32, or negative falls
        /// to the else branch and gets 5.
        /// </summary>
        protected void SetFadeIncValue(int value)
        {
            if (value >= 0xe0 && value <= 0xff)
            {
                this._fadeIncrement = 40;
            }
            else if (value >= 0xc0 && value < 0xe0)
            {
                this._fadeIncrement = 0x23;
            }
            else if (value >= 160 && value < 0xc0)
            {
                this._fadeIncrement = 30;
            }
            else if (value >= 0x80 && value < 160)
            {
                this._fadeIncrement = 0x19;
            }
            else if (value >= 0x60 && value < 0x80)
            {
                this._fadeIncrement = 20;
            }
            else if (value >= 0x40 && value < 0x60)
            {
                this._fadeIncrement = 15;
            }
            else if (value >= 0x20 && value < 0x40)
            {
                this._fadeIncrement = 10;
            }
            else
            {
                this._fadeIncrement = 5;
            }
        }

        /// <summary>Sets the filter.</summary>
        /// <param name="values">The filter values.</param>
        /// <param name="criteria">The filter criteria.</param>
        /// <param name="mode">The filter mode.</param>
        /// <param name="isPrefixSearch">if set to <c>true</c> [is prefix search].</param>
        public void SetFilter(string[] values, FilterMatchCriteria criteria, FilterMode mode, bool isPrefixSearch)
        {
            this._filterCriteria = criteria;
            this._filterIsPrefixSearch = isPrefixSearch;
            this._filterMode = mode;
            this._filterValues = values;
        }

        /// <summary>
        /// Moves the OnColorStyleChanged subscription from the old style to the new one. The field
        /// is passed by ref so one helper serves all three colour styles. When the same instance is
        /// assigned again, nothing changes, so the handler is never attached twice.
        /// </summary>
        private void SetStyle(ref ListColumnColorStyle iStyle, ListColumnColorStyle newStyle)
        {
            if (!object.ReferenceEquals(iStyle, newStyle))
            {
                if (iStyle != null)
                {
                    iStyle.StyleChanged -= new StyleEventHandler(this.OnColorStyleChanged);
                }
                iStyle = newStyle;
                if (iStyle != null)
                {
                    iStyle.StyleChanged += new StyleEventHandler(this.OnColorStyleChanged);
                }
            }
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
        /// Starts the timer and draws the first frame at once, without waiting 50 ms. If a fade is
        /// already running, the call does nothing, so it does not restart from -1.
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

        protected virtual void SuspendChange()
        {
            this.allowChanges = false;
        }

        /// <summary>
        /// Swaps every style while change notifications are suppressed, so the four style
        /// assignments do not each trigger UpdateParent. The single ResumeChange then updates once.
        /// When StyleFromParent is true, the styles are cleared to null so the column owns none of
        /// its own.
        /// </summary>
        protected virtual void UpdateStyle()
        {
            this.SuspendChange();
            if (!this.StyleFromParent)
            {
                this.FormatStyle = new ListColumnFormatStyle();
                this.HoverStyle = new ListColumnColorStyle();
                this.NormalStyle = new ListColumnColorStyle();
                this.SelectedStyle = new ListColumnColorStyle();
            }
            else
            {
                this.FormatStyle = null;
                this.HoverStyle = null;
                this.NormalStyle = null;
                this.SelectedStyle = null;
            }
            this.ResumeChange();
        }

        /// <summary>Gets or sets the type of Control displayed in the subitems for this column.</summary>
        /// <value>One of the <see cref="System.Windows.Forms.Control"/> objects.</value>
        [Category("Behavior"), DefaultValue((string)null), Browsable(false), Description("Gets or sets the type of Control displayed in the subitems for this column.")]
        public Control ContentControl
        {
            get
            {
                return this._contentControl;
            }
            set
            {
                // A control that does not fit the current ContentType is silently ignored and the
                // old control stays in place. Types not listed here, including Text, accept any
                // control, and null is accepted for every type. The set below is not
                // undone, so setting the same control twice subscribes its StyleChanged a second
                // time.
                switch (this.ContentType)
                {
                    case ColumnContentType.TextControl:
                        if (value != null && !(value is VelmeTor.TreeView.Controls.TextControl))
                        {
                            return;
                        }
                        break;

                    case ColumnContentType.CheckBox:
                        if (value != null && !(value is VelmeTor.TreeView.Controls.CheckBox))
                        {
                            return;
                        }
                        break;

                    case ColumnContentType.ProgressBar:
                        if (value != null && !(value is VelmeTor.TreeView.Controls.ProgressBar))
                        {
                            return;
                        }
                        break;
                }
                this._contentControl = value;
                if (this._contentControl != null)
                {
                    // The size at assignment time is remembered so that it can be restored after
                    // layout resizes the control.
                    this.orgContentCtrlSize = this._contentControl.Size;
                }
                else
                {
                    this.orgContentCtrlSize = Size.Empty;
                }
                if (this._contentControl is VelmeTor.TreeView.Controls.CheckBox)
                {
                    (this._contentControl as VelmeTor.TreeView.Controls.CheckBox).StyleChanged += new EventHandler(this.OnContentControlStyleChanged);
                }
                else if (this._contentControl is VelmeTor.TreeView.Controls.ProgressBar)
                {
                    (this._contentControl as VelmeTor.TreeView.Controls.ProgressBar).StyleChanged += new EventHandler(this.OnContentControlStyleChanged);
                }
                else if (this._contentControl is VelmeTor.TreeView.Controls.TextControl)
                {
                    (this._contentControl as VelmeTor.TreeView.Controls.TextControl).StyleChanged += new EventHandler(this.OnContentControlStyleChanged);
                }

                this.UpdateParent();
            }
        }

        ///<summary>Gets or sets a value to indicate when subitems content control will be visible.</summary>
        /// <value>Value of the <see cref="VelmeTor.TreeView.Tree.ContentControlVisibility"/> type.</value>
        [Category("Behavior"), DefaultValue(1)]
        public ContentControlVisibility ContentControlVisibility
        {
            get
            {
                return this._contentControlVisibility;
            }
            set
            {
                if (this._contentControlVisibility != value)
                {
                    this._contentControlVisibility = value;
                    this.UpdateParent();
                }
            }
        }

        ///<summary>Gets or sets the space between all vertical content objects in column.</summary>
        /// <value>An <see cref="System.Int32"/> value with space value.</value>
        [Description("Gets or sets the space between objects in column."), Category("Appearance"), DefaultValue(3)]
        public virtual int ContentSpacing
        {
            get
            {
                return this._contentSpacing;
            }
            set
            {
                if (this._contentSpacing != value)
                {
                    this._contentSpacing = value;
                }
            }
        }

        ///<summary>Gets or sets the type of column content.</summary>
        /// <value>One of the <see cref="VelmeTor.TreeView.Tree.ColumnContentType"/> values.</value>
        [Category("Behavior"), Description("Gets or sets the type of column content."), DefaultValue(8)]
        public virtual ColumnContentType ContentType
        {
            get
            {
                return this._contentType;
            }
            set
            {
                if (this._contentType != value)
                {
                    // Leaving a control-based content type drops the current control. This runs
                    // before _contentType changes, so the ContentControl type check still sees the
                    // old type.
                    switch (this._contentType)
                    {
                        case ColumnContentType.TextControl:
                            if (value != ColumnContentType.TextControl)
                            {
                                this.ContentControl = null;
                            }
                            break;

                        case ColumnContentType.CheckBox:
                            if (value != ColumnContentType.CheckBox)
                            {
                                this.ContentControl = null;
                            }
                            break;

                        case ColumnContentType.DateTime:
                            if (value != ColumnContentType.DateTime)
                            {
                                this.ContentControl = null;
                            }
                            break;

                        case ColumnContentType.ComboBox:
                            if (value != ColumnContentType.ComboBox)
                            {
                                this.ContentControl = null;
                            }
                            break;

                        case ColumnContentType.ProgressBar:
                            if (value != ColumnContentType.ProgressBar)
                            {
                                this.ContentControl = null;
                            }
                            break;

                        case ColumnContentType.NumericUpDown:
                            if (value != ColumnContentType.NumericUpDown)
                            {
                                this.ContentControl = null;
                            }
                            break;
                    }

                    this._contentType = value;
                    this.UpdateParent();
                }
            }
        }

        protected int FadeValue
        {
            get
            {
                return this._fadeValue;
            }
            set
            {
                // Clamps to -1…255. The value -1 means no fade is in progress.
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

        ///<summary>Gets or sets the position of the column.</summary>
        /// <value>One of the <see cref="VelmeTor.TreeView.Tree.ColumnFixedType"/> value.</value>
        /// <remarks> Set to <b>None</b> the column will be scrollable with rest of the column in the ListView container.
        /// The <b>Left</b> fixes the column to the left side of the parent container and the extra space in the container will
        /// be placed to the right. The <b>Right</b> fixes the column to the right side of the parent container and the extra space in the container will
        /// be placed to the left. The <b>Fill</b> fixes the column to cover the remaining space of the parent container.</remarks>
        [Category("Behavior"), DefaultValue(0)]
        public virtual ColumnFixedType Fixed
        {
            get
            {
                return this._fixed;
            }
            set
            {
                if (this._fixed != value)
                {
                    this._fixed = value;
                    this.UpdateParent();
                }
            }
        }

        ///<summary>Gets or sets a value indicating whether the size of the column is fixed or it can be change by user</summary>
        /// <value><b>True</b> if column is fixed and could not be resize, otherwise <b>false</b>.</value>
        [Category("Behavior"), DefaultValue(false)]
        public bool FixedWidth
        {
            get
            {
                return this._fixedWidth;
            }
            set
            {
                this._fixedWidth = value;
                // The current width is captured when the column becomes fixed. Widths below 2
                // become 0, which matches the Width setter's rule.
                if (this._fixedWidth)
                {
                    if (this._width < 2)
                    {
                        this.fixedWidthValue = 0;
                    }
                    else
                    {
                        this.fixedWidthValue = this._width;
                    }
                }
            }
        }

        /// <summary>Gets or sets the content of the column footer.</summary>
        /// <value>A <see cref="System.String"/> value.</value>
        /// <remarks>This property could contain content formatting tags.</remarks>
        [Description("Specifies the content of the column footer."), Category("Behavior"), DefaultValue("")]
        public virtual string FooterContent
        {
            get
            {
                return this._footerContent;
            }
            set
            {

                // The ContentChanging handlers get the old content and can cancel the change.
                // ContentChanged fires only after the parent has been updated with the new value.
                if (this._footerContent != value)
                {
                    ObjectCancelEventArgs e = new ObjectCancelEventArgs(this._footerContent);
                    this.OnContentChanging(e);
                    if (!e.Cancel)
                    {
                        this._footerContent = value;
                        this.UpdateParent();
                        this.OnContentChanged(new ObjectEventArgs(this._footerContent));
                    }
                }
            }
        }

        /// <summary>Gets an object contained content formatting tags.</summary>
        /// <value>An object of the <see cref="ContentObjectCollection"/> class.</value>
        [DefaultValue((string)null), Browsable(false)]
        public ContentObjectCollection FooterContentObjects
        {
            get
            {
                return this._footerContentObjects;
            }
        }

        ///<summary>Gets or sets the control displayed in the column footer.</summary>
        /// <value>One of the <see cref="System.Windows.Forms.Control"/> objects.</value>
        [Description("Gets or sets the Control associated with column footer."), Category("Behavior"), DefaultValue((string)null)]
        public Control FooterControl
        {
            get
            {
                return this._footerControl;
            }
            set
            {
                this._footerControl = value;
                if (this._footerControl != null)
                {
                    this.orgFooterCtrlSize = this._footerControl.Size;
                }
                else
                {
                    this.orgFooterCtrlSize = Size.Empty;
                }

                this.UpdateParent();
            }
        }

        /// <summary>Gets or sets the text of the column footer.</summary>
        /// <value>A <see cref="System.String"/> value.</value>
        [Category("Appearance"), DefaultValue(""), Description("Gets or sets the text of the column footer.")]
        public string FooterText
        {
            get
            {
                return this._footerText;
            }
            set
            {
                if (this._footerText != value)
                {
                    this._footerText = value;
                    this.UpdateParent();
                }
            }
        }

        ///<summary>Gets or sets object that contains information about column format style.</summary>
        /// <value>An object of the <see cref="ListColumnFormatStyle"/> class.</value>
        [Description("Gets or sets the format style of the column."), Category("Style")]
        public ListColumnFormatStyle FormatStyle
        {
            get
            {
                return this._formatStyle;
            }
            set
            {
                // Same swap as SetStyle, but it hooks OnFormatStyleChanged. Format changes call
                // UpdateParent and colour changes only repaint.
                if (!object.ReferenceEquals(this._formatStyle, value))
                {
                    if (this._formatStyle != null)
                    {
                        this._formatStyle.StyleChanged -= new StyleEventHandler(this.OnFormatStyleChanged);
                    }
                    this._formatStyle = value;
                    if (this._formatStyle != null)
                    {
                        this._formatStyle.StyleChanged += new StyleEventHandler(this.OnFormatStyleChanged);
                    }
                }
            }
        }

        /// <summary>Gets or sets the content of the column header.</summary>
        /// <value>A <see cref="System.String"/> value.</value>
        /// <remarks>This property could contain content formatting tags.</remarks>
        [DefaultValue(""), Category("Behavior"), Description("Specifies the content of the column header.")]
        public virtual string HeaderContent
        {
            get
            {
                return this._headerContent;
            }
            set
            {
                if (this._headerContent != value)
                {
                    ObjectCancelEventArgs e = new ObjectCancelEventArgs(this._headerContent);
                    this.OnContentChanging(e);
                    if (!e.Cancel)
                    {
                        this._headerContent = value;
                        this.UpdateParent();
                        this.OnContentChanged(new ObjectEventArgs(this._headerContent));
                    }
                }
            }
        }

        /// <summary>Gets an object contained content formatting tags.</summary>
        /// <value>An object of the <see cref="ContentObjectCollection"/> class.</value>
        [DefaultValue((string)null), Browsable(false)]
        public ContentObjectCollection HeaderContentObjects
        {
            get
            {
                return this._headerContentObjects;
            }
        }

        ///<summary>Gets or sets the control displayed in the column header.</summary>
        /// <value>One of the <see cref="System.Windows.Forms.Control"/> objects.</value>
        [Description("Gets or sets the Control associated with column header."), Category("Behavior"), DefaultValue((string)null)]
        public Control HeaderControl
        {
            get
            {
                return this._headerControl;
            }
            set
            {
                this._headerControl = value;
                if (this._headerControl != null)
                {
                    this.orgHeaderCtrlSize = this._headerControl.Size;
                }
                else
                {
                    this.orgHeaderCtrlSize = Size.Empty;
                }

                this.UpdateParent();
            }
        }

        /// <summary>Gets or sets the text of the column header.</summary>
        /// <value>A <see cref="System.String"/> value.</value>
        [DefaultValue(""), Description("Gets or sets the text of the column header."), Category("Appearance")]
        public string HeaderText
        {
            get
            {
                return this._headerText;
            }
            set
            {
                if (this._headerText != value)
                {
                    this._headerText = value;
                    this.UpdateParent();
                }
            }
        }

        ///<summary>Gets or sets object that contains information about drawing the hovered column.</summary>
        /// <value>An object of the <see cref="ListColumnColorStyle"/> class.</value>
        [Description("Gets or sets the drawing style of the hovered column."), Category("Style")]
        public ListColumnColorStyle HoverStyle
        {
            get
            {
                return this._hoverStyle;
            }
            set
            {
                this.SetStyle(ref this._hoverStyle, value);
            }
        }

        /// <summary>Gets or sets the image displayed in the column.</summary>
        /// <value>The image displayed in the column.</value>
        [DefaultValue((string)null), Description("Gets or sets the image displayed in the column."), Editor(typeof(VelmeTor.TreeView.Design.CommonImageEditor), typeof(System.Drawing.Design.UITypeEditor)), Category("Appearance")]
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
                    this._image = value;
                    this.UpdateParent(this, "Image");
                }
            }
        }

        /// <summary>Gets or sets the image list index value of the image displayed in the column.</summary>
        /// <value>The image list index value of the image displayed in the column.</value>
        [DefaultValue(-1), Description("Gets or sets the image list index value of the image displayed in the column."), Category("Appearance")]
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
                    this.UpdateParent(this, "ImageIndex");
                }

            }
        }

        ///<summary>Gets the position of the column in the column collection.</summary>
        /// <value>An <see cref="System.Int32"/> value representing column index in the HeaderColumnsCollection or FooterColumnsCollection.
        /// If column does'n belong to collection return <b>-1</b> value.</value>
        [Browsable(false), Category("Behavior"), Description("Gets the position of the column in the column collection.")]
        public virtual int Index
        {
            get
            {
                return -1;
            }
        }

        /// <summary>Gets or sets a string that uniquely identifies column in a collection.</summary>
        /// <value>A string value that uniquely identifies column in a collection.
        /// The default is an empty string.</value>
        [DefaultValue(""), Category("Behavior"), Description("Gets or sets a string that uniquely identifies column in a collection.")]
        public string Key
        {
            get
            {
                return this._key;
            }
            set
            {
                this._key = value;
            }
        }


        ///<summary>Gets or sets a value indicating whether the text of the subitems in this column can be edited.</summary>
        /// <value><b>True</b> if the subitems text can be edited, otherwise <b>false</b>.</value>
        /// <remarks>This property will be overwrite by ContentControlVisibility property.</remarks>
        [Description("Gets or sets a value indicating whether the text of the subitems in this column can be edited."), Category("Behavior"), DefaultValue(true)]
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

        ///<summary>Gets or sets object that contains information about drawing the column.</summary>
        /// <value>An object of the <see cref="ListColumnColorStyle"/> class.</value>
        [Category("Style"), Description("Gets or sets the default drawing style of the column.")]
        public ListColumnColorStyle NormalStyle
        {
            get
            {
                return this._normalStyle;
            }
            set
            {
                this.SetStyle(ref this._normalStyle, value);
            }
        }


        ///<summary>Gets or sets a value indicating whether the column is selected.</summary>
        /// <value><b>True</b> if the column is selected, otherwise <b>false</b>.</value>
        [Description("Gets or sets a value indicating whether the column is selected."), DefaultValue(false), Category("Behavior")]
        public virtual bool Selected
        {
            get
            {
                return this._selected;
            }
            set
            {
                if (this._selected != value)
                {
                    this._selected = value;
                    this.RepaintParent();
                }
            }
        }

        ///<summary>Gets or sets object that contains information about drawing the selected column.</summary>
        /// <value>An object of the <see cref="ListColumnColorStyle"/> class.</value>
        [Category("Style"), Description("Gets or sets the drawing style of the selected column.")]
        public ListColumnColorStyle SelectedStyle
        {
            get
            {
                return this._selectedStyle;
            }
            set
            {
                this.SetStyle(ref this._selectedStyle, value);
            }
        }


        ///<summary>Gets or sets a value indicating whether the control contained in column footer is visible.</summary>
        /// <value><b>True</b> if footer control is visible, otherwise <b>false</b>.</value>
        [Category("Behavior"), Description("Gets or sets a value indicating whether the control contained in column header is visible."), DefaultValue(true)]
        public bool ShowFooterControl
        {
            get
            {
                return this._showFooterControl;
            }
            set
            {
                if (this._showFooterControl != value)
                {
                    this._showFooterControl = value;
                    this.UpdateParent();
                }
            }
        }

        ///<summary>Gets or sets a value indicating whether the control contained in column header is visible.</summary>
        /// <value><b>True</b> if header control is visible, otherwise <b>false</b>.</value>
        [Category("Behavior"), Description("Gets or sets a value indicating whether the control contained in column header is visible."), DefaultValue(true)]
        public bool ShowHeaderControl
        {
            get
            {
                return this._showHeaderControl;
            }
            set
            {
                if (this._showHeaderControl != value)
                {
                    this._showHeaderControl = value;
                    this.UpdateParent();
                }
            }
        }


        ///<summary>Gets a value indicating the current state of the column.</summary>
        /// <value>One of the <see cref="ObjectState"/> value.</value>
        [Description("Gets a value indicating the current state of the column."), Category("Behavior"), Browsable(false)]
        public virtual ObjectState State
        {
            get
            {
                return ObjectState.Normal;
            }
        }

        ///<summary>Determines whether the column should use style from his parent, to draw.</summary>
        /// <value><b>True</b> will use the parent style, <b>false</b> will use style from the attached object.</value>
        [Category("Style"), Description("Determines whether the column should use style from his parent, to draw.")]
        [DefaultValue(true), RefreshProperties(RefreshProperties.Repaint)]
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

        ///<summary>Gets or sets the object that contains data about the column.</summary>
        /// <value>Additional data associated with the column.</value>
        [Description("Gets or sets the object that contains data about the column."), Category("Behavior"), DefaultValue((string)null)]
        public object Tag
        {
            get
            {
                return this._tag;
            }
            set
            {
                this._tag = value;
            }
        }

        /// <summary>Gets the text of the column footer without formatting tags.</summary>
        /// <value>A <see cref="System.String"/> value without formatting tags.</value>
        [DefaultValue(""), Browsable(false), Description("Gets the text of the column footer without formatting tags."), Category("Behavior")]
        public string UnFormattedFooterText
        {
            get
            {
                // When there are no parsed content objects, this falls back to the plain
                // FooterText. Otherwise it joins only the Text-type objects, so formatting objects
                // are dropped.
                if (this._footerContentObjects.Count <= 0)
                {
                    return this.FooterText;
                }
                string text = "";
                foreach (ContentObject contentObject in this._footerContentObjects)
                {
                    if (contentObject.Type == ContentObjectType.Text)
                    {
                        text = text + ((string)contentObject.Content);
                    }
                }
                return text;
            }
        }

        /// <summary>Gets the text of the column header without formatting tags.</summary>
        /// <value>A <see cref="System.String"/> value without formatting tags.</value>
        [Browsable(false), DefaultValue(""), Description("Gets the text of the column header without formatting tags."), Category("Behavior")]
        public string UnFormattedHeaderText
        {
            get
            {
                // When there are no parsed content objects, this falls back to the plain
                // HeaderText. Otherwise it joins only the Text-type objects.
                if (this._headerContentObjects.Count <= 0)
                {
                    return this.HeaderText;
                }
                string text = "";
                foreach (ContentObject contentObject in this._headerContentObjects)
                {
                    if (contentObject.Type == ContentObjectType.Text)
                    {
                        text = text + ((string)contentObject.Content);
                    }
                }
                return text;
            }
        }

        ///<summary>Gets or sets a value indicating whether the column is displayed.</summary>
        /// <value><b>True</b> if the column is displayed, otherwise <b>false</b>.</value>
        [Category("Behavior"), DefaultValue(true), Description("Gets or sets a value indicating whether the column is displayed.")]
        public virtual bool Visible
        {
            get
            {
                return this._visible;
            }
            set
            {
                if (this._visible != value)
                {
                    this._visible = value;
                    this.UpdateParent();
                }
            }
        }

        ///<summary>Gets or sets the width of the column.</summary>
        /// <value>An <see cref="System.Int32"/> value with pixel size.</value>
        [DefaultValue(60), Category("Layout")]
        public virtual int Width
        {
            get
            {
                return this._width;
            }
            set
            {
                // While FixedWidth is set, the value being assigned is ignored and the captured
                // width is kept. Otherwise widths of 0 or 1, and negative widths, collapse to 0,
                // which hides the column. The parent is notified even when nothing changed.
                if (this._fixedWidth)
                {
                    this._width = this.fixedWidthValue;
                }
                else
                {
                    if (value < 2)
                    {
                        value = 0;
                    }
                    this._width = value;
                }
                this.UpdateParent(this, "Width");
            }
        }

        ///<summary>Determines whether the column header and footer content will be automatically divided in multiple lines.</summary>
        /// <value><b>True</b> will  divided content in multiple lines, otherwise <b>false</b>.</value>
        [Description("Determines whether the column header and footer content will be automatically divided in multiple lines."), Category("Behavior"), DefaultValue(false)]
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
                    this.UpdateParent();
                }
            }
        }
    }
}
