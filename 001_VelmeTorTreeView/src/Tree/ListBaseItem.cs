/*
 * Holds the shared state and change notification for an item shown in a list or tree: text
 * content, check box, images, selection and a set of color and format styles. Property setters
 * mostly follow one pattern: skip if unchanged, raise a cancelable "changing" event for content
 * and images, store the value, call UpdateParent, then raise a "changed" event. Each style object
 * is wired so that its StyleChanged is re-raised by the item and followed by UpdateParent. A
 * Windows Forms timer drives a fade whose value climbs from -1 toward 255 in fixed steps, asking
 * RepaintParent to redraw on each tick. Derived classes supply bounds, focus, visibility and
 * repainting by overriding the virtual members, whose versions here return fixed defaults or do
 * nothing.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
using VelmeTor.TreeView.Style;
using VelmeTor.TreeView.Tree.Style;
using VelmeTor.TreeView.Collections;
using VelmeTor.TreeView.Containers;
using VelmeTor.TreeView.Containers.Collections;
using VelmeTor.TreeView.Design;


namespace VelmeTor.TreeView.Tree
{
    /// <summary>
    /// Abstract base for list and tree items; it keeps item state and raises events, while layout
    /// and painting belong to derived types through RepaintParent and the virtual members.
    /// </summary>
    public abstract class ListBaseItem : ObjectBase
    {
        #region Events

        public event EventHandler CheckBoxVisibleChanged;
        public event ObjectEventHandler ContentChanged;
        /// <summary>
        /// Raised before Content changes and also by the designer-facing content setter; the args
        /// carry the old value, and setting Cancel leaves the stored content unchanged.
        /// </summary>
        public event ObjectCancelEventHandler ContentChanging;
        public event EventHandler ContextMenuChanged;
        public event ObjectEventHandler ImageChanged;
        /// <summary>
        /// Shared by every image-related setter (Image, ImageIndex, ImageList, SelectedImage,
        /// SelectedImageIndex, StateImage, StateImageIndex), so a handler cannot tell which one is
        /// changing except by the old value in the args.
        /// </summary>
        public event ObjectCancelEventHandler ImageChanging;
        public event EventHandler SelectedChanged;
        /// <summary>
        /// Re-raised from whichever attached style fired, with this item as sender rather than the
        /// style object.
        /// </summary>
        public event StyleEventHandler StyleChanged;

        #endregion

        #region Fields

        private bool _allowImgAnimation;
        private bool _canSelect;
        protected bool _checkBoxVisible;
        protected bool _checked;
        protected CheckState _checkState;
        private string _content;
                    
        /// <summary>
        /// Parsed pieces of the item content; UnFormattedText reads the Text-type entries from
        /// here.
        /// </summary>
        private ContentObjectCollection _contentObjects;
        protected ContentObject _contentStructure;
        protected ContextMenuStrip _contextMenu;
        private ObjectCollection _controls;
        private ListItemColorStyle _disabledStyle;
        /// <summary>
        /// Amount added to _fadeValue on each fade tick; set to 25 by the constructors and changed
        /// only through SetFadeIncValue.
        /// </summary>
        private int _fadeIncrement;
        /// <summary>
        /// Current fade level, -1 when no fade is running and otherwise 0..255; always written
        /// through the clamping FadeValue property.
        /// </summary>
        private int _fadeValue;
        protected bool _focused;
        private ListItemColorStyle _focusedStyle;
        private ListItemFormatStyle _formatStyle;
        private ListItemColorStyle _hoverStyle;
        private Image _image;
        private int _imageIndex;
        private ImageList _imageList;
        /// <summary>
        /// The five color style fields start null and are created on first read by their property
        /// getters, so a style that was never read or set costs nothing and is not serialized.
        /// </summary>
        private ListItemColorStyle _normalStyle;            
        protected bool _selected;
        private Image _selectedImage;
        private int _selectedImageIndex;
        private ListItemColorStyle _selectedStyle;
        private object _sortTag;            // used for sorting
        private Image _stateImage;
        private int _stateImageIndex;
        private bool _styleFromParent;
        private string _toolTip;
        private bool _wordWrap;

        /// <summary>
        /// Cleared by SuspendChange and set again by ResumeChange; this class only writes it.
        /// </summary>
        protected bool allowChanges;
        /// <summary>
        /// A Windows Forms timer, so Tick runs on the UI thread and ProcessFading can repaint
        /// directly.
        /// </summary>
        private Timer fadeTimer;

        #endregion

        #region Constructors

        /// <summary>
        /// Both constructors set the same defaults before Initialize runs; image indexes start at
        /// -1 to mean no image from the ImageList, and -1 fade value means not fading.
        /// </summary>
        public ListBaseItem()
        {            
            _checkBoxVisible = true;            
            _fadeIncrement = 25;
            _fadeValue = -1;
            _imageIndex = -1;
            _selectedImageIndex = -1;
            _stateImageIndex = -1;
            _canSelect = true;
            _content = String.Empty;
            _toolTip = String.Empty;
            _wordWrap = true;
            allowChanges = true;
            _styleFromParent = true;

            // Must come last in the constructor: it creates the collections and the timer that
            // properties such as UnFormattedText and StartFading use without null checks.
            Initialize();
        }

        
        /// <summary>
        /// Passes the text to the base constructor; everything else matches the parameterless
        /// constructor, so a default added to one must be added to the other.
        /// </summary>
        public ListBaseItem(string text) :
            base(text)
        {            
            _checkBoxVisible = true;            
            _fadeIncrement = 25;
            _fadeValue = -1;
            _imageIndex = -1;
            _selectedImageIndex = -1;
            _stateImageIndex = -1;
            _canSelect = true;
            _content = String.Empty;
            _toolTip = String.Empty;
            _wordWrap = true;
            allowChanges = true;
            _styleFromParent = true;            

            Initialize();
        }        

        #endregion

        #region Methods

        public virtual void BeginEdit()
        {
        }


        public virtual void BeginEdit(string key)
        {
        }


        /// <summary>
        /// Detaches this item's handler from every style it owns, so a style kept alive elsewhere
        /// no longer calls back into a disposed item, and unhooks the fade timer's Tick before the
        /// base disposal.
        /// </summary>
        public override void Dispose()
        {
            if (_disabledStyle != null)
            {
                _disabledStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);
            }

            if (_focusedStyle != null)
            {
                _focusedStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);
            }

            if (_hoverStyle != null)
            {
                _hoverStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);
            }
            
            if (_normalStyle != null)
            {
                _normalStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);
            }
            
            if (_selectedStyle != null)
            {
                _selectedStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);
            }

            if (_formatStyle != null)
            {
                _formatStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);
            }

            if (fadeTimer != null)
            {
                // Only the handler is removed here; a fade still running keeps its timer enabled
                // but no longer reaches ProcessFading.
                fadeTimer.Tick -= new EventHandler(fadeTimer_Tick);                
            }

            base.Dispose();
        }


        public virtual void EndEdit()
        {
        }


        /// <summary>
        /// Stops a fade at once and resets the level to -1 without the final RepaintParent(true)
        /// that ProcessFading issues when a fade finishes on its own.
        /// </summary>
        protected void EndFading()
        {
            FadeValue = -1;

            fadeTimer.Stop();
            fadeTimer.Enabled = false;
        }


        /// <summary>
        /// Ends the fading effect.
        /// </summary>
        public void EndFadingEffect()
        {
            EndFading();
        }


        private void fadeTimer_Tick(object sender, EventArgs e)
        {
            // Each 50 ms tick advances the fade by one step.
            ProcessFading();
        }


        /// <summary>
        /// Gets the item's fade value, when the fading effect is in progress. 
        /// When fading effect is not active, returns -1.
        /// </summary>
        public int GetFadeValue()
        {
            // Returns -1 when idle, so callers can test for a running fade with a single
            // comparison.
            return FadeValue;
        }


        /// <summary>
        /// Wires the fade timer but leaves it disabled; the timer is only started by StartFading.
        /// </summary>
        private void Initialize()
        {
            _contentObjects = new ContentObjectCollection(this);
            _contentStructure = new ContentObject();            
            _controls = new ObjectCollection();
            fadeTimer = new Timer();
            // Subscribed once here and removed in Dispose with a fresh delegate instance, which
            // works because delegate removal matches by target and method.
            fadeTimer.Tick += new EventHandler(fadeTimer_Tick);
            fadeTimer.Interval = 50;
            fadeTimer.Enabled = false;
        }
        

        /// <summary>
        /// Determines whether the item is visible.
        /// </summary>
        /// <returns>Returns false, if the item is not visible. Else, returns true.</returns>
        public virtual bool IsVisible()
        {
            // Base items always report visible; derived types override this with their own rule.
            return true;
        }


        protected void OnCheckBoxVisibleChanged(EventArgs e)
        {
            if (CheckBoxVisibleChanged != null)
            {
                CheckBoxVisibleChanged(this, e);
            }
        }


        protected virtual void OnContentChanged(ObjectEventArgs e)
        {
            if (ContentChanged != null)
            {
                ContentChanged(this, e);
            }
        }


        protected virtual void OnContentChanging(ObjectCancelEventArgs e)
        {
            if (ContentChanging != null)
            {
                ContentChanging(this, e);
            }
        }


        protected void OnContextMenuChanged(EventArgs e)
        {
            if (ContextMenuChanged != null)
            {
                ContextMenuChanged(this, e);
            }
        }


        protected virtual void OnImageChanged(ObjectEventArgs e)
        {
            if (ImageChanged != null)
            {
                ImageChanged(this, e);
            }
        }


        protected virtual void OnImageChanging(ObjectCancelEventArgs e)
        {
            if (ImageChanging != null)
            {
                ImageChanging(this, e);
            }
        }


        protected void OnSelectedChanged(EventArgs e)
        {
            if (SelectedChanged != null)
            {
                SelectedChanged(this, e);
            }
        }


        /// <summary>
        /// Handler attached to every style object; besides forwarding the event it calls
        /// UpdateParent so a change to any style field reaches the owner.
        /// </summary>
        protected void OnStyleChanged(Object sender, StyleEventArgs e)
        {
            if (StyleChanged != null)
            {
                StyleChanged(this, e);
            }
            UpdateParent();
        }


        /// <summary>
        /// Runs once from StartFading and then on each tick. With the default step of 25 the level
        /// goes -1, 24, 49 and so on to 249, then 274 is clamped to 255; the next call sees 255,
        /// takes the else branch, issues the final full repaint and stops the timer, so a default
        /// fade makes twelve calls.
        /// </summary>
        private void ProcessFading()
        {
            if (FadeValue < 255)
            {
                // repaint the item
                RepaintParent(false);

                // Adding past 255 is safe because the FadeValue setter clamps to 255, which then
                // makes the next call finish the fade.
                FadeValue += _fadeIncrement;
            }
            else
            {
                // Assigning 255 explicitly guarantees the last repaint happens at full level even
                // if the step overshot.
                FadeValue = 255;

                // flush graphics, update list and repaint the item
                RepaintParent(true);

                // Reset only after the final repaint, so the repaint still sees a fade level of
                // 255.
                FadeValue = -1;

                fadeTimer.Stop();
                fadeTimer.Enabled = false;
            }
        }


        /// <summary>
        /// Does nothing here; derived items override it to redraw. The argument is false during the
        /// fade and true for the closing repaint.
        /// </summary>
        protected virtual void RepaintParent(bool onlyItemBounds)
        {
        }


        /// <summary>
        /// Reset methods for the style properties follow the Windows Forms designer convention of
        /// ResetX paired with ShouldSerializeX; each assigns a fresh default style through the
        /// property setter so the old style's handler is detached.
        /// </summary>
        private void ResetDisabledStyle()
        {
            DisabledStyle = new ListItemColorStyle();
        }


        private void ResetFocusedStyle()
        {
            FocusedStyle = new ListItemColorStyle();
        }


        private void ResetFormatStyle()
        {
            FormatStyle = new ListItemFormatStyle();
        }


        private void ResetHoverStyle()
        {
            HoverStyle = new ListItemColorStyle();
        }

        
        private void ResetNormalStyle()
        {
            NormalStyle = new ListItemColorStyle();
        }


        private void ResetSelectedStyle()
        {
            SelectedStyle = new ListItemColorStyle();
        }


        /// <summary>
        /// Ends a SuspendChange section and calls UpdateParent once, so a batch of edits made while
        /// suspended is followed by one parent update.
        /// </summary>
        protected virtual void ResumeChange()
        {
            allowChanges = true;
            UpdateParent();
        }


        /// <summary>
        /// Sets the item's fading speed using FadingSpeed enumeration value.
        /// </summary>
        /// <param name="value">Specifies one of the FadingSpeed enumeration values.</param>
        public void SetFadeIncrementValue(FadingSpeed value)
        {
            SetFadeIncValue(value);
        }


        /// <summary>
        /// Sets the item's fading speed using integer value.
        /// </summary>
        /// <param name="value">Integer value between 0 and 255, representing the fading speed.</param>
        public void SetFadeIncrementValue(int value)
        {
            SetFadeIncValue(value);
        }


        /// <summary>
        /// Maps the named speeds to steps; any value not listed in the switch, including an
        /// undefined cast, gets 75. A step of 125 reaches 255 in three calls from -1 (124, 249,
        /// then 374 clamped), so VeryFast ends on the fourth call.
        /// </summary>
        protected void SetFadeIncValue(FadingSpeed value)
        {
            switch (value)
            {
                case FadingSpeed.VerySlow:
                    _fadeIncrement = 25;
                    break;

                case FadingSpeed.Slow:
                    _fadeIncrement = 50;
                    break;

                case FadingSpeed.Fast:
                    _fadeIncrement = 100;
                    break;

                case FadingSpeed.VeryFast:
                    _fadeIncrement = 125;
                    break;

                default:
                    _fadeIncrement = 75;
                    break;
            }
        }


        /// <summary>
        /// Maps an integer speed to a step size in bands of 32: 224-255 gives 40, 192-223 gives 35,
        /// down to 0-31 giving 5. Anything outside 0..255, including negative values, falls
        /// to the else branch and gets 5, the slowest step. Example: 100 gives 20, so a fade takes
        /// 13 ticks of 50 ms.
        /// </summary>
        protected void SetFadeIncValue(int value)
        {
            // 224-255
            if (value >= 224 && value <= 255)
            {
                // Top band; at 40 per step a fade from -1 reaches the clamp after seven steps.
                _fadeIncrement = 40;
            }
            // 192-223
            else if (value >= 192 && value < 224)
            {
                _fadeIncrement = 35;
            }
            // 160-191
            else if (value >= 160 && value < 192)
            {
                _fadeIncrement = 30;
            }
            // 128-159
            else if (value >= 128 && value < 160)
            {
                // Same step as the constructors' default, so a value of 128 to 159 keeps the
                // initial fade speed.
                _fadeIncrement = 25;
            }
            // 96-127
            else if (value >= 96 && value < 128)
            {
                _fadeIncrement = 20;
            }
            // 64-95
            else if (value >= 64 && value < 96)
            {
                _fadeIncrement = 15;
            }
            // 32-63
            else if (value >= 32 && value < 64)
            {
                _fadeIncrement = 10;
            }
            // 0-31
            else
            {
                // Catches 0-31 and every value outside 0..255, since all earlier branches need a
                // value within that range.
                _fadeIncrement = 5;
            }
        }


        /// <summary>
        /// Releases the old color style and attaches the style event handler to the new one.
        /// </summary>
        private void SetStyle(ref ListItemColorStyle iStyle, ListItemColorStyle newStyle)
        {
            // Reference comparison: assigning the style already held does nothing, so the handler
            // is never attached twice to the same object.
            if (iStyle != newStyle)
            {
                // if there is already created style...
                if (iStyle != null)
                {
                    // detach the style changed event handler
                    iStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);
                }

                // store new style
                iStyle = newStyle;

                // if the new style is not null...
                if (iStyle != null)
                {
                    // attach the style changed event handler
                    iStyle.StyleChanged += new StyleEventHandler(OnStyleChanged);
                }
            }
        }


        /// <summary>
        /// Tests the field rather than the property, because reading the property would create a
        /// default style just to ask whether it should be saved.
        /// </summary>
        private bool ShouldSerializeDisabledStyle()
        {
            return (_disabledStyle != null && _disabledStyle.IsStyleChanged());
        }


        private bool ShouldSerializeFocusedStyle()
        {
            return (_focusedStyle != null && _focusedStyle.IsStyleChanged());
        }


        private bool ShouldSerializeFormatStyle()
        {
            return (_formatStyle != null && _formatStyle.IsStyleChanged());
        }


        private bool ShouldSerializeHoverStyle()
        {
            return (_hoverStyle != null && _hoverStyle.IsStyleChanged());
        }


        private bool ShouldSerializeNormalStyle()
        {
            return (_normalStyle != null && _normalStyle.IsStyleChanged());
        }


        private bool ShouldSerializeSelectedStyle()
        {
            return (_selectedStyle != null && _selectedStyle.IsStyleChanged());
        }


        /// <summary>
        /// The Enabled check makes repeated calls during a fade harmless: the running fade keeps
        /// its current level instead of restarting from -1.
        /// </summary>
        protected void StartFading()
        {
            if (!fadeTimer.Enabled)
            {
                fadeTimer.Start();
                fadeTimer.Enabled = true;

                // The first step is taken at once rather than after the first 50 ms interval, so
                // the item starts changing immediately.
                ProcessFading();
            }
        }


        /// <summary>
        /// Starts item's fading effect.
        /// </summary>
        public void StartFadingEffect()
        {
            StartFading();
        }


        /// <summary>
        /// Only clears the flag; pair each call with ResumeChange, which is what calls
        /// UpdateParent.
        /// </summary>
        protected virtual void SuspendChange()
        {
            allowChanges = false;
        }
        
        #endregion

        #region Properties

        /// <summary>
        /// Determines whether item's images can be animated.
        /// </summary>
        [Category("Behavior"),
        DefaultValue(false),
        Description("Determines whether item's images can be animated.")]
        public bool AllowImageAnimation
        {
            get
            {
                return _allowImgAnimation;
            }

            // Only stores the flag; no event is raised and UpdateParent is not called, so a
            // derived type must read it at paint time.
            set
            {
                if (_allowImgAnimation != value)
                {
                    _allowImgAnimation = value;                    
                }
            }
        }


        /// <summary>
        /// Gets the item's bounds.
        /// </summary>
        [Browsable(false),
        Description("Gets the item's bounds.")]
        public virtual Rectangle Bounds
        {
            get
            {
                // Base items have no layout, so this is empty until a derived type overrides it.
                return Rectangle.Empty;
            }
        }


        /// <summary>
        /// Determines whether the item can be selected.
        /// </summary>
        [Category("Behavior"),
        DefaultValue(true), 
        Description("Determines whether the item can be selected.")]
        public bool CanSelect
        {
            get
            {
                return _canSelect;
            }
            
            // Like AllowImageAnimation, this stores the value without notifying the parent or
            // raising an event.
            set
            {
                if (_canSelect != value)
                {
                    _canSelect = value;
                }
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether check box is displayed in front of the item.
        /// </summary>
        [Category("Appearance"),
        DefaultValue(true), 
        Description("Gets or sets a value indicating whether check box is displayed in front of the item.")]
        public bool CheckBoxVisible
        {
            get
            {
                return _checkBoxVisible;
            }
            
            set
            {
                if (_checkBoxVisible != value)
                {
                    _checkBoxVisible = value;
                    // The parent is updated before CheckBoxVisibleChanged is raised, so handlers
                    // run after the parent has been told of the new value.
                    UpdateParent();
                    OnCheckBoxVisibleChanged(EventArgs.Empty);
                }
            }
        }
        

        /// <summary>
        /// Indicates whether the item's check box is checked or unchecked.
        /// </summary>
        [Category("Behavior"),
        DefaultValue(false), 
        Description("Indicates whether the item's check box is checked or unchecked."),
        RefreshProperties(RefreshProperties.Repaint)]
        public bool Checked
        {
            get
            {
                // Only CheckState.Checked counts as checked; Indeterminate reads as false.
                return (_checkState == CheckState.Checked);
            }
            
            set
            {
                // Both branches go through the CheckState property, so a derived override of
                // CheckState also governs Checked; false turns an Indeterminate box into
                // Unchecked.
                if (value == true)
                {
                    CheckState = CheckState.Checked;
                }
                else
                {
                    CheckState = CheckState.Unchecked;
                }
            }
        }
        

        /// <summary>
        /// Gets or sets a value representing the current state of the item's check box.
        /// </summary>
        [Category("Behavior"),
        DefaultValue(CheckState.Unchecked),
        Description("Gets or sets a value representing the current state of the item's check box."),
        RefreshProperties(RefreshProperties.Repaint)]
        public virtual CheckState CheckState
        {
            get
            {
                return _checkState;
            }
            
            set
            {
                // Stores the state without calling UpdateParent or raising an event; a derived
                // override has to add any notification.
                if (_checkState != value)
                {
                    _checkState = value;
                }
            }
        }
        
        
        /// <summary>
        /// Specifies the content of the item.
        /// </summary>
        [Category("Behavior"),
        DefaultValue(""),
        Description("Specifies the content of the item.")]
        public virtual string Content
        {
            get
            {
                return _content;
            }
            
            set
            {
                // String comparison by value, so assigning equal text in a new string instance
                // does not raise events.
                if (_content != value)
                {
                    // The args carry the old content, not the new value, so a ContentChanging
                    // handler cannot see what is being assigned.
                    ObjectCancelEventArgs e = new ObjectCancelEventArgs(_content);
                    OnContentChanging(e);
                    
                    if (!e.Cancel)
                    {
                        _content = value;
                        // UpdateParent runs before ContentChanged, so handlers observe the content
                        // after the parent has been updated.
                        UpdateParent();
                        OnContentChanged(new ObjectEventArgs(_content));
                    }
                }
            }
        }
        
        
        [Browsable(false), 
        DefaultValue(null)]
        public ContentObjectCollection ContentObjects
        {
            get
            {
                return _contentObjects;
            }
        }
        

        /// <summary>
        /// Gets or sets the shortcut menu associated with the item.
        /// </summary>
        [Category("Behavior"),
        DefaultValue(null),
        Description("Gets or sets the shortcut menu associated with the item.")]
        public ContextMenuStrip ContextMenu
        {
            get
            {
                return _contextMenu;
            }
            
            set
            {
                if (_contextMenu != value)
                {
                    _contextMenu = value;
                    OnContextMenuChanged(EventArgs.Empty);
                }
            }
        }


        /// <summary>
        /// Gets the collection of controls that are assigned to the item.
        /// </summary>
        [Browsable(false),
        Category("Behavior"),
        Description("Gets the collection of controls that are assigned to the item.")]
        public ObjectCollection Controls
        {
            get
            {
                return _controls;
            }
        }
        

        /// <summary>
        /// Gets or sets the drawing style of the disabled item.
        /// </summary>
        [Category("Style"),
        Description("Gets or sets the drawing style of the disabled item.")]
        public ListItemColorStyle DisabledStyle
        {
            // Never returns null: if the field is empty, even after null was assigned, a new
            // default style is created and wired through SetStyle before it is returned.
            get
            {
                if (_disabledStyle == null)
                {
                    SetStyle(ref _disabledStyle, new ListItemColorStyle());
                }

                return _disabledStyle;
            }
            
            set
            {
                SetStyle(ref _disabledStyle, value);
            }
        }
        

        /// <summary>
        /// Determines the fade value.
        /// </summary>
        protected int FadeValue
        {
            get
            {
                return _fadeValue;
            }
            // Clamps into -1..255. For example, 249 + 25 = 274 is stored as 255, and any value
            // below -1 becomes -1, which reads as not fading.
            set
            {
                // make sure it's within a valid range
                if (value  < -1)
                {
                    value = -1;
                }
                else if (value > 255)
                {
                    value = 255;
                }

                _fadeValue = value;
            }
        }


        /// <summary>
        /// Gets the position of the item in the item collection.
        /// </summary>
        [Browsable(false),
        Description("Gets the position of the item in the item collection.")]
        public virtual int FlatIndex
        {
            get
            {
                // -1 means the base item has no position; derived types override this.
                return -1;
            }
        }


        /// <summary>
        /// Gets a value indicating whether the item has the keyboard focus.
        /// </summary>
        /// <value>
        /// true if the item has the keyboard focus; otherwise, false.
        /// </value>
        [Browsable(false),
        Category("Behavior"),
        Description("Gets a value indicating whether the item has the keyboard focus.")]
        public virtual bool Focused
        {
            get
            {
                // Always false here; derived types report focus by overriding.
                return false;
            }
        }


        /// <summary>
        /// Gets or sets the drawing style of the focused item.
        /// </summary>
        [Category("Style"),
        Description("Gets or sets the drawing style of the focused item.")]
        public ListItemColorStyle FocusedStyle
        {
            get
            {
                if (_focusedStyle == null)
                {
                    SetStyle(ref _focusedStyle, new ListItemColorStyle());
                }                

                return _focusedStyle;
            }
            
            set
            {
                SetStyle(ref _focusedStyle, value);
            }
        }


        /// <summary>
        /// Gets or sets the format style of the item.
        /// </summary>
        [Category("Style"),
        Description("Gets or sets the format style of the item.")]
        public ListItemFormatStyle FormatStyle
        {
            // Like the color styles this is created on demand, but it cannot use SetStyle because
            // that method takes a ListItemColorStyle by reference and this field has a different
            // type, so the attach and detach steps are repeated inline.
            get
            {
                if (_formatStyle == null)
                {
                    _formatStyle = new ListItemFormatStyle();

                    _formatStyle.StyleChanged += new StyleEventHandler(OnStyleChanged);
                }

                return _formatStyle;
            }

            set
            {
                // Reference comparison; assigning the same object again leaves the handler
                // subscription unchanged.
                if (_formatStyle != value)
                {
                    // if there is already created style object...
                    if (_formatStyle != null)
                    {
                        // detach the style changed event handler
                        _formatStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);
                    }

                    _formatStyle = value;

                    // if the new style is not null...
                    if (_formatStyle != null)
                    {
                        // attach the style changed event handler
                        _formatStyle.StyleChanged += new StyleEventHandler(OnStyleChanged);
                    }
                }
            }
        }


        /// <summary>
        /// Gets or sets the drawing style of the hovered item.
        /// </summary>
        [Category("Style"),
        Description("Gets or sets the drawing style of the hovered item.")]
        public ListItemColorStyle HoverStyle
        {
            get
            {
                if (_hoverStyle == null)
                {
                    SetStyle(ref _hoverStyle, new ListItemColorStyle());
                }

                return _hoverStyle;
            }

            set
            {
                SetStyle(ref _hoverStyle, value);
            }
        }


        /// <summary>
        /// Gets or sets the image displayed when the item is in normal state.
        /// </summary>
        [Category("Appearance"),
        DefaultValue(null),
        Description("Gets or sets the image displayed when the item is in normal state."),
        Editor(typeof(CommonImageEditor), typeof(UITypeEditor))]
        public Image Image
        {
            get
            {
                return _image;
            }

            set
            {
                // Reference comparison of Image objects: assigning a different instance of the
                // same picture still counts as a change.
                if (_image != value)
                {
                    ObjectCancelEventArgs e = new ObjectCancelEventArgs(_image);
                    OnImageChanging(e);

                    if (!e.Cancel)
                    {
                        // The previous image is kept so it can be handed to UpdateParent together
                        // with the property name after the field already holds the new image.
                        Image prevImg = _image;

                        _image = value;

                        UpdateParent("Image", prevImg);
                        OnImageChanged(new ObjectEventArgs(_image));
                    }
                }
            }
        }


        /// <summary>
        /// Gets or sets the image list index value of the image displayed when the item is in normal state.
        /// </summary>
        [Category("Appearance"),
        DefaultValue(-1),
        Description("Gets or sets the image list index value of the image displayed when the item is in normal state.")]
        public int ImageIndex
        {
            get
            {
                return _imageIndex;
            }
            
            set
            {
                if (_imageIndex != value)
                {
                    // The old index is boxed into the args, so ImageChanging handlers receive an
                    // int rather than an Image.
                    ObjectCancelEventArgs e = new ObjectCancelEventArgs(_imageIndex);
                    OnImageChanging(e);

                    if (!e.Cancel)
                    {
                        _imageIndex = value;
                        UpdateParent();

                        OnImageChanged(new ObjectEventArgs(_imageIndex));
                    }
                }
            }
        }


        /// <summary>
        /// Defines the image list that contains images shown in the item.
        /// </summary>
        [Category("Appearance"), 
        Description("Defines the image list that contains images shown in the item."), 
        DefaultValue(null)]
        public ImageList ImageList
        {
            get
            {
                return _imageList;
            }
            
            set
            {
                if (_imageList != value)
                {
                    // Changing the list raises the same image events as changing an image, with
                    // the old ImageList as the args value.
                    ObjectCancelEventArgs e = new ObjectCancelEventArgs(_imageList);
                    OnImageChanging(e);

                    if (!e.Cancel)
                    {
                        _imageList = value;
                        UpdateParent();

                        OnImageChanged(new ObjectEventArgs(_imageList));
                    }
                }
            }
        }


        /// <summary>
        /// Gets or sets the default drawing style of the item.
        /// </summary>
        [Category("Style"),
        Description("Gets or sets the default drawing style of the item.")]
        public ListItemColorStyle NormalStyle
        {
            get
            {
                if (_normalStyle == null)
                {
                    SetStyle(ref _normalStyle, new ListItemColorStyle());
                }

                return _normalStyle;
            }

            set
            {
                SetStyle(ref _normalStyle, value);
            }
        }
        

        /// <summary>
        /// Gets or sets a value indicating whether the item is selected.
        /// </summary>
        [Category("Behavior"),
        DefaultValue(false), 
        Description("Gets or sets a value indicating whether the item is selected.")]
        public virtual bool Selected
        {
            get
            {
                return _selected;
            }
            
            set
            {
                // Stores the value and raises SelectedChanged but does not call UpdateParent;
                // CanSelect is not consulted here.
                if (_selected != value)
                {
                    _selected = value;

                    OnSelectedChanged(EventArgs.Empty);
                }
            }
        }


        /// <summary>
        /// Gets or sets the image displayed when the item is in selected state.
        /// </summary>
        [Category("Appearance"),
        DefaultValue(null),
        Description("Gets or sets the image displayed when the item is in selected state."),
        Editor(typeof(CommonImageEditor), typeof(UITypeEditor))]
        public Image SelectedImage
        {
            get
            {
                return _selectedImage;
            }

            set
            {
                if (_selectedImage != value)
                {
                    ObjectCancelEventArgs e = new ObjectCancelEventArgs(_selectedImage);
                    OnImageChanging(e);

                    if (!e.Cancel)
                    {
                        Image prevImg = _selectedImage;

                        _selectedImage = value;
                        // Same ordering as Image: the field is written first, then UpdateParent
                        // receives the property name and the replaced image.
                        UpdateParent("SelectedImage", prevImg);
                        OnImageChanged(new ObjectEventArgs(_selectedImage));
                    }
                }
            }
        }


        /// <summary>
        /// Gets or sets the image list index value of the image that is displayed when the item is in the selected state.
        /// </summary>
        [Category("Appearance"),
        DefaultValue(-1),
        Description("Gets or sets the image list index value of the image that is displayed when the item is in the selected state.")]
        public int SelectedImageIndex
        {
            get
            {
                return _selectedImageIndex;
            }
            set
            {
                if (_selectedImageIndex != value)
                {
                    ObjectCancelEventArgs e = new ObjectCancelEventArgs(_selectedImageIndex);
                    OnImageChanging(e);

                    if (!e.Cancel)
                    {
                        _selectedImageIndex = value;
                        UpdateParent();

                        OnImageChanged(new ObjectEventArgs(_selectedImageIndex));
                    }
                }
            }
        }


        /// <summary>
        /// Gets or sets the drawing style of the selected item.
        /// </summary>
        [Category("Style"),
        Description("Gets or sets the drawing style of the selected item.")]
        public ListItemColorStyle SelectedStyle
        {
            get
            {
                if (_selectedStyle == null)
                {
                    SetStyle(ref _selectedStyle, new ListItemColorStyle());
                }

                return _selectedStyle;
            }

            set
            {
                SetStyle(ref _selectedStyle, value);
            }
        }


        /// <summary>
        /// Gets or sets the object that contains sorting data about the item.
        /// </summary>
        [Browsable(false),
        Category("Behavior"),
        DefaultValue(null),
        Description("Gets or sets the object that contains sorting data about the item.")]
        public object SortTag
        {
            get
            {
                return _sortTag;
            }
            
            set
            {
                // No change check and no event; the value is only stored.
                _sortTag = value;
            }
        }


        /// <summary>
        /// Gets or sets the image used to display the custom state of the item.
        /// </summary>
        [Category("Appearance"),
        DefaultValue(null),
        Description("Gets or sets the image used to display the custom state of the item."),
        Editor(typeof(CommonImageEditor), typeof(UITypeEditor))]
        public Image StateImage
        {
            get
            {
                return _stateImage;
            }

            set
            {
                if (_stateImage != value)
                {
                    ObjectCancelEventArgs e = new ObjectCancelEventArgs(_stateImage);
                    OnImageChanging(e);

                    if (!e.Cancel)
                    {
                        _stateImage = value;

                        // Unlike Image and SelectedImage, only the property name is passed here,
                        // not the replaced image.
                        UpdateParent("StateImage");
                        OnImageChanged(new ObjectEventArgs(_stateImage));
                    }
                }
            }
        }


        /// <summary>
        /// Gets or sets the image list index value of the image used to display the custom state of the item.
        /// </summary>
        [Category("Appearance"),
        DefaultValue(-1),
        Description("Gets or sets the image list index value of the image used to display the custom state of the item.")]
        public int StateImageIndex
        {
            get
            {
                return _stateImageIndex;
            }
            
            // This setter has no equality check, so assigning the current value still raises
            // ImageChanging and, unless cancelled, ImageChanged and UpdateParent.
            set
            {
                ObjectCancelEventArgs e = new ObjectCancelEventArgs(_stateImageIndex);
                OnImageChanging(e);

                if (!e.Cancel)
                {
                    _stateImageIndex = value;

                    UpdateParent("StateImageIndex");
                    OnImageChanged(new ObjectEventArgs(_stateImageIndex));
                }
            }
        }
        

        /// <summary>
        /// Determines whether the item should use style from his parent, to draw.
        /// </summary>
        [Category("Style"),
        DefaultValue(true),
        RefreshProperties(RefreshProperties.Repaint),
        Description("Determines whether the item should use style from his parent, to draw.")]
        public bool StyleFromParent
        {
            get
            {
                return _styleFromParent;
            }
            
            set
            {
                if (_styleFromParent != value)
                {
                    // Only the flag and a parent update; the stored styles are left untouched, so
                    // turning this off again reuses them.
                    _styleFromParent = value;
                    UpdateParent();
                }
            }
        }


        /// <summary>
        /// Gets or sets the item's tooltip text.
        /// </summary>
        [Category("Behavior"), 
        DefaultValue(""),
        Description("Gets or sets the item's tooltip text.")]
        public string ToolTip
        {
            get
            {
                return _toolTip;
            }
            
            set
            {
                // Stored as given; no change check, event or parent update.
                _toolTip = value;
            }
        }


        /// <summary>
        /// Builds plain text from the parsed content; if there are no content objects it falls back
        /// to Text instead.
        /// </summary>
        [Browsable(false),
        Category("Behavior"),
        DefaultValue(""),
        Description("Gets the item text without formatting tags.")]
        public string UnFormattedText
        {
            get
            {
                // Joins the Content of every Text-type object in order and skips the rest. For
                // example, Text "Hello ", a non-text object, then Text "world" gives "Hello
                // world".
                if (_contentObjects.Count > 0)
                {
                    string result = "";

                    // search for ContentObjects of type text...
                    foreach (ContentObject obj in _contentObjects)
                    {
                        // if found...
                        if (obj.Type == ContentObjectType.Text)
                        {
                            // add it's content to the result string
                            result += (string)obj.Content;
                        }
                    }

                    return result;
                }
                else
                {
                    // Returns the base Text property, which the second constructor set from its
                    // argument.
                    return this.Text;
                }
            }
        }


        /// <summary>
        /// Determines whether the item content will be automatically divided in multiple lines.
        /// </summary>
        [Category("Behavior"),
        DefaultValue(true),
        Description("Determines whether the item content will be automatically divided in multiple lines.")]
        public bool WordWrap
        {
            get
            {
                return _wordWrap;
            }
            
            set
            {
                if (_wordWrap != value)
                {
                    _wordWrap = value;
                    // Triggers a parent update because wrapping changes how content is laid out;
                    // no event is raised.
                    UpdateParent();
                }
            }
        }
        #endregion
    }
}
