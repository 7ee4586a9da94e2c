using System;
using System.Collections.Generic;
using VelmeTor.TreeView.Containers.Collections;
using VelmeTor.TreeView.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VelmeTor.TreeView.Tree.Style;
using VelmeTor.TreeView.Style;
using VelmeTor.TreeView.Containers;
using VelmeTor.TreeView.Design;
using System.Drawing.Design;
using VelmeTor.TreeView.Drawing;

namespace VelmeTor.TreeView.Tree
{
    /// <summary>
    /// Represents base class for all types of sub-items for collumns.
    /// </summary>
    public abstract class ListBaseSubItem : ObjectBase
    {
        #region Events

        /// <summary>
        /// Occurs when the content is changed.
        /// </summary>
        public event ObjectEventHandler ContentChanged;

        /// <summary>
        /// Occurs when the content is changing.
        /// </summary>
        public event ObjectCancelEventHandler ContentChanging;

        /// <summary>
        /// Occurs when the style is changed.
        /// </summary>
        public event StyleEventHandler StyleChanged;

        /// <summary>
        /// Occurs when the value is changed.
        /// </summary>
        public event ObjectEventHandler ValueChanged;

        /// <summary>
        /// Occurs when the value is changing.
        /// </summary>
        public event ObjectCancelEventHandler ValueChanging;

        #endregion

        #region Members

        private string _content;
        private ContentObjectCollection _contentObjects;
        protected ContentObject _contentStructure;
        private ContextMenuStrip _contextMenu;
        protected Control _control;
        private ControlImageCaptured _controlImageCaptured;
        private ObjectCollection _controls;
        private Image _ctrlImage;
        private ListItemColorStyle _disabledStyle;
        protected bool _focused;
        private ListItemFormatStyle _formatStyle;
        private ListItemColorStyle _hoverStyle;
        private Image _image;
        private int _imageIndex;
        private ListItemColorStyle _normalStyle;
        protected bool _selected;
        private ListItemColorStyle _selectedStyle;
        private bool _showControl;
        private object _sortTag;
        private bool _styleFromParent;
        protected object _value;
        private bool _wordWrap;

        protected bool allowChanges;
        protected Size orgCtrlSize;
        #endregion

        #region Constructors & destructors

        /// <summary>
        /// Creates new instance of the ListBaseSubItem class.
        /// </summary>
        public ListBaseSubItem()
            : base()
        {
            // An image index of -1 means that no image-list entry is used, which matches
            // DefaultValue(-1).
            _imageIndex = -1;
            _content = String.Empty;
            _showControl = true;
            allowChanges = true;
            orgCtrlSize = Size.Empty;
            // Items draw with their parent's style by default. Setting the flag stores it without
            // updating or repainting the parent.
            _styleFromParent = true;

            // Initialize must run in both constructors. Controls, ContentObjects and
            // UnFormattedText read these collections without null checks.
            Initialize();
        }

        /// <summary>
        /// Creates new instance of the ListBaseSubItem class.
        /// </summary>
        /// <param name="text">Sets the subitem text.</param>
        public ListBaseSubItem(string text)
            : base(text)
        {
            _imageIndex = -1;
            _content = String.Empty;
            _showControl = true;
            allowChanges = true;
            orgCtrlSize = Size.Empty;
            _styleFromParent = true;

            Initialize();
        }

        /// <summary>
		/// Removes all events from the component.
		/// </summary>
		public override void Dispose()
		{
			// Every style field that was created gets its handler removed here, so the item can be
			// released even if a style object outlives it. Fields never read stay null and are
			// skipped.
			if(_disabledStyle != null)
			{
				_disabledStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);
			}
			if(_hoverStyle != null)
			{
				_hoverStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);
			}
			if(_normalStyle != null)
			{
				_normalStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);
			}
			if(_selectedStyle != null)
			{
				_selectedStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);
			}
			if(_formatStyle != null)
			{
				_formatStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);
			}
            base.Dispose();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Initializes the ListBaseSubItem member.
        /// </summary>
        private void Initialize()
        {
            // The content collection receives this item as its owner.
            _contentObjects = new ContentObjectCollection(this);
            _contentStructure = new ContentObject();
            _controls = new ObjectCollection();
        }

        /// <summary>
        /// Raises the ContentChanged event.
        /// </summary>
        /// <param name="e">Arguments of the event.</param>
        protected virtual void OnContentChanged(ObjectEventArgs e)
        {
            if (ContentChanged != null)
            {
                ContentChanged(this, e);
            }
        }

        /// <summary>
        /// Raises the ContentChanging event.
        /// </summary>
        /// <param name="e">Arguments of the event.</param>
        protected virtual void OnContentChanging(ObjectCancelEventArgs e)
        {
            if (ContentChanging != null)
            {
                ContentChanging(this, e);
            }
        }

        /// <summary>
        /// Raised the StyleChanged event.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event arguments.</param>
        protected void OnStyleChanged(object sender, StyleEventArgs e)
        {
            // The sender of the event is replaced with this item, so subscribers see the sub-item
            // rather than the style object that changed.
            if (StyleChanged != null)
            {
                StyleChanged(this, e);
            }
        }

        /// <summary>
        /// Raises the ValueChanged event.
        /// </summary>
        /// <param name="e">Arguments of the event.</param>
        protected virtual void OnValueChanged(ObjectEventArgs e)
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, e);
            }
        }

        /// <summary>
        /// Raises the ValueChanging event.
        /// </summary>
        /// <param name="e">Arguments of the event.</param>
        protected virtual void OnValueChanging(ObjectCancelEventArgs e)
        {
            if (ValueChanging != null)
            {
                ValueChanging(this, e);
            }
        }

        /// <summary>
        /// Resets style DisabledStyle member.
        /// </summary>
        private void ResetDisabledStyle()
        {
            DisabledStyle.Reset();
        }

        /// <summary>
        /// Resets style FormatStyle member.
        /// </summary>
        private void ResetFormatStyle()
        {
            FormatStyle.Reset();
        }

        /// <summary>
        /// Resets style HoverStyle member.
        /// </summary>
        private void ResetHoverStyle()
        {
            HoverStyle.Reset();
        }

        /// <summary>
        /// Resets style NormalStyle member.
        /// </summary>
        private void ResetNormalStyle()
        {
            NormalStyle.Reset();
        }

        /// <summary>
        /// Resets style SelectedStyle member.
        /// </summary>
        private void ResetSelectedStyle()
        {
            SelectedStyle.Reset();
        }

        /// <summary>
        /// Sets new style to the <code>iStyle</code> member.
        /// </summary>
        /// <param name="iStyle">Style needed to be changed.</param>
        /// <param name="newStyle">New style.</param>
        private void SetStyle(ref ListItemColorStyle iStyle, ListItemColorStyle newStyle)
        {
            // The check against the current style means that re-assigning the current style
            // neither detaches nor adds a second handler.
            if (iStyle != newStyle)
            {
                if (iStyle != null)
                {
                    // Removing with a new delegate works because delegate equality compares target
                    // and method, not the delegate instance.
                    iStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);
                }
                iStyle = newStyle;
                if (iStyle != null)
                {
                    iStyle.StyleChanged += new StyleEventHandler(OnStyleChanged);
                }
            }
        }

        /// <summary>
        /// Returns the value indicating whether the <code>DisabledStyle</code> property should be serialized.
        /// </summary>
        /// <returns><code>True</code> if property is not at the default value, <code>false</code> if property is at the default value.</returns>
        private bool ShouldSerializeDisabledStyle()
        {
            return _disabledStyle != null && _disabledStyle.IsStyleChanged();
        }

        /// <summary>
        /// Returns the value indicating whether the <code>FormatStyle</code> property should be serialized.
        /// </summary>
        /// <returns><code>True</code> if property is not at the default value, <code>false</code> if property is at the default value.</returns>
        private bool ShouldSerializeFormatStyle()
        {
            return _formatStyle != null && _formatStyle.IsStyleChanged();
        }

        /// <summary>
        /// Returns the value indicating whether the <code>HoverStyle</code> property should be serialized.
        /// </summary>
        /// <returns><code>True</code> if property is not at the default value, <code>false</code> if property is at the default value.</returns>
        private bool ShouldSerializeHoverStyle()
        {
            return _hoverStyle != null && _hoverStyle.IsStyleChanged();
        }

        /// <summary>
        /// Returns the value indicating whether the <code>NormalStyle</code> property should be serialized.
        /// </summary>
        /// <returns><code>True</code> if property is not at the default value, <code>false</code> if property is at the default value.</returns>
        private bool ShouldSerializeNormalStyle()
        {
            return _normalStyle != null && _normalStyle.IsStyleChanged();
        }

        /// <summary>
        /// Returns the value indicating whether the <code>SelectedStyle</code> property should be serialized.
        /// </summary>
        /// <returns><code>True</code> if property is not at the default value, <code>false</code> if property is at the default value.</returns>
        private bool ShouldSerializeSelectedStyle()
        {
            return _selectedStyle != null && _selectedStyle.IsStyleChanged();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the content of the item.
        /// </summary>
        [Category("Behavior"), DefaultValue(""), Description("Specifies the content of the item.")]
        public virtual string Content
        {
            get { return _content; }
            // Both Content and Value raise a cancellable Changing event before storing the new
            // value. The event args carry the old value, so handlers can veto the change before it
            // is stored. If a handler sets Cancel, nothing is stored and no Changed event is
            // raised.
            set
            {
                if (_content != value)
                {
                    ObjectCancelEventArgs cArgs = new ObjectCancelEventArgs(_content);
                    OnContentChanging(cArgs);
                    if (!cArgs.Cancel)
                    {
                        _content = value;
                        UpdateParent();
                        OnContentChanged(new ObjectEventArgs(_content));
                    }
                }
            }
        }

        /// <summary>
        /// Gets object containg subitem contents.
        /// </summary>
        [DefaultValue(null), Browsable(false)]
        public ContentObjectCollection ContentObjects
        {
            get { return _contentObjects; }
        }

        /// <summary>
        /// Gets or sets the shortcut menu associated with this subitem.
        /// </summary>
        [Category("Behavior"), DefaultValue(null), Description("Gets or sets the shortcut menu associated with this subitem.")]
        public ContextMenuStrip ContextMenu
        {
            get { return _contextMenu; }
            set { _contextMenu = value; }
        }

        /// <summary>
        /// Gets or sets the <code>Control</code> associated with this subitem.
        /// </summary>
        [Category("Behavior"), DefaultValue(null), Description("Gets or sets the Control associated with this subitem.")]
        public Control Control
        {
            get
            {
                // When no control was assigned through this property, the first entry of Controls
                // stands in, but only if it is a Control. So the getter can return non-null while
                // _control stays null.
                if(_control == null && _controls.Count > 0 && _controls[0] is Control)
				{
					return (Control)_controls[0];
				}
				else
					return _control;
            }
            set
            {
                // Clearing the property removes only the control held in _control. A control that
                // the getter returned from Controls[0] stays in the collection.
                if (value == null)
                {
                    if (Controls.Contains(_control))
                    {
                        Controls.Remove(_control);
                    }
                }
                _control = value;
                if (_control != null)
                {
                    // The control's size at the moment it is attached is kept in orgCtrlSize. The
                    // control itself may later be resized while it is embedded.
                    orgCtrlSize = _control.Size;
                    // The Contains check keeps a second assignment of the same control from adding
                    // a duplicate entry to Controls.
                    if (!Controls.Contains(_control))
                    {
                        Controls.Add(_control);
                    }
                }
                else
                {
                    orgCtrlSize = Size.Empty;
                }
                UpdateParent();
            }
        }

        /// <summary>
        /// Returns capture of the <code>Control</code>.
        /// </summary>
        [Category("Behavior"), Browsable(false), DefaultValue(null)]
        public Image ControlImage
        {
            get { return _ctrlImage; }
            // The previous capture is disposed before it is replaced. A caller must not keep using
            // an Image it read from this property after setting a new one. Assigning the same
            // instance again keeps the stored image as it is.
            set 
            {
                if (_ctrlImage != null && _ctrlImage != value)
                {
                    _ctrlImage.Dispose();
                }
                _ctrlImage = value;
            }
        }

        /// <summary>
        /// Gets or sets the way the <code>ControlImage</code> is captured.
        /// </summary>
        [Category("Behavior"), Browsable(false)]
        public ControlImageCaptured ControlImageCaptured
        {
            get { return _controlImageCaptured; }
            set 
            {
                // This only stores the value. Nothing here triggers a recapture.
                if (_controlImageCaptured != value)
                {
                    _controlImageCaptured = value;
                }
            }
        }

        /// <summary>
        /// Returns all <code>Control</code> objects that are added to the subitem.
        /// </summary>
        [Category("Behavior"), Description("Gets the collection of controls that are assigned to the item.")]
        public ObjectCollection Controls
        {
            get { return _controls; }
        }

        /// <summary>
        /// Gets or sets the drawing style of the disabled subitem.
        /// </summary>
        [Category("Style"), Description("Gets or sets the drawing style of the disabled subitem.")]
        public ListItemColorStyle DisabledStyle
        {
            get
            {
                // The style is created lazily on first read and hooked up through SetStyle.
                // Reading the property therefore never returns null, even after null was assigned.
                if (_disabledStyle == null)
                {
                    this.SetStyle(ref _disabledStyle, new ListItemColorStyle());
                }
                return _disabledStyle;
            }
            set
            {
                this.SetStyle(ref _disabledStyle, value);
            }
        }

        /// <summary>
        /// Gets wheter the subitem has keyboard focus.
        /// </summary>
        [Category("Behavior"), Description("Gets a value indicating whether the item has the keyboard focus."), Browsable(false)]
        public virtual bool Focused
        {
            // The base class always reports itself as not focused. The _focused field is left for
            // derived types.
            get { return false; }
        }

        /// <summary>
        /// Gets or sets format style of the subitem.
        /// </summary>
        [Category("Style"), Description("Gets or sets the format style of the subitem.")]
        public ListItemFormatStyle FormatStyle
        {
            get
            {
                if (_formatStyle == null)
                {
                    // FormatStyle repeats the SetStyle logic inline because SetStyle only accepts
                    // ListItemColorStyle.
                    _formatStyle = new ListItemFormatStyle();
                    _formatStyle.StyleChanged += new StyleEventHandler(OnStyleChanged);
                }
                return _formatStyle;
            }
            set
            {
                if (_formatStyle != value)
                {
                    if (_formatStyle != null)
                    {
                        _formatStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);
                    }
                    _formatStyle = value;
                    if (_formatStyle != null)
                    {
                        _formatStyle.StyleChanged += new StyleEventHandler(OnStyleChanged);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the drawing style of the hovered subitem.
        /// </summary>
        [Category("Style"), Description("Gets or sets the drawing style of the hovered subitem.")]
        public ListItemColorStyle HoverStyle
        {
            get
            {
                if (_hoverStyle == null)
                {
                    this.SetStyle(ref _hoverStyle, new ListItemColorStyle());
                }
                return _hoverStyle;
            }
            set
            {
                this.SetStyle(ref _hoverStyle, value);
            }
        }

        /// <summary>
        /// Gets or sets the image displayed in the subitem space.
        /// </summary>
        [Description("Gets or sets the image displayed in the subitem space."), Category("Appearance"), Editor(typeof(CommonImageEditor), typeof(UITypeEditor)), DefaultValue(null)]
        public Image Image
        {
            get { return _image; }
            set
            {
                if (_image != value)
                {
                    _image = value;
                    this.UpdateParent();
                }
            }
        }

        /// <summary>
        /// Gets or sets the image list index value of the image displayed in the subitem space.
        /// </summary>
        [Description("Gets or sets the image list index value of the image displayed in the subitem space."), Category("Appearance"), DefaultValue(-1)]
        public int ImageIndex
        {
            get { return _imageIndex; }
            set
            {
                if (_imageIndex != value)
                {
                    _imageIndex = value;
                    this.UpdateParent();
                }
            }
        }

        /// <summary>
        /// Gets or sets the default drawing style of the subitem.
        /// </summary>
        [Category("Style"), Description("Gets or sets the default drawing style of the subitem.")]
        public ListItemColorStyle NormalStyle
        {
            get
            {
                if (_normalStyle == null)
                {
                    this.SetStyle(ref _normalStyle, new ListItemColorStyle());
                }
                return _normalStyle;
            }
            set
            {
                this.SetStyle(ref _normalStyle, value);
            }
        }

        /// <summary>
        /// Gets or sets the drawing style of the selected subitem.
        /// </summary>
        [Category("Style"), Description("Gets or sets the drawing style of the selected subitem.")]
        public ListItemColorStyle SelectedStyle
        {
            get
            {
                if (_selectedStyle == null)
                {
                    this.SetStyle(ref _selectedStyle, new ListItemColorStyle());
                }
                return _selectedStyle;
            }
            set
            {
                this.SetStyle(ref _selectedStyle, value);
            }
        }

        /// <summary>
        /// Specifies whether the control contained in that subitem is visible.
        /// </summary>
        [Description("Gets or sets a value indicating whether the control contained in subitem is visible."), Category("Behavior"), DefaultValue(true)]
        public bool ShowControl
        {
            get { return _showControl; }
            set
            {
                if (_showControl != value)
                {
                    _showControl = value;
                    // Changes to ShowControl and Text call UpdateLayout instead of UpdateParent.
                    this.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Gets or sets the object that contains sorting data about the subitem.
        /// </summary>
        [Category("Behavior"), DefaultValue(null), Description("Gets or sets the object that contains sorting data about the subitem.")]
        public object SortTag
        {
            get { return _sortTag; }
            set { _sortTag = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to use parent's style to draw.
        /// </summary>
        [Category("Style"), DefaultValue(true), Description("Determines whether the subitem should use style from his parent, to draw."), RefreshProperties(RefreshProperties.Repaint)]
        public bool StyleFromParent
        {
            get { return _styleFromParent; }
            set
            {
                if(_styleFromParent != value)
                {
                    _styleFromParent = value;
                }
            }
        }

        /// <summary>
		/// Gets or sets the subitem text.
		/// </summary>
		[DefaultValue(""), Description("Gets or sets the subitem text."), Category("Appearance")]
		public override string Text
		{
			get { return _text; }
			set
			{
				// Text is stored in the inherited _text field. This setter only triggers a layout
				// update when the value actually differs.
				if(_text != value)
				{
					_text = value;
                    this.UpdateLayout();
				}
			}
		}

        /// <summary>
        /// Gets unformatted subitem text.
        /// </summary>
        [Description("Gets the subitem text without formatting tags."), Browsable(false), Category("Behavior"), DefaultValue("")]
        public string UnFormattedText
        {
            get
            {
                // When content objects exist, only their Text entries are joined in order and Text
                // itself is ignored. With no content objects, Text is returned as is. If content
                // objects exist but none are of Text type, the result is an empty string.
                if (_contentObjects.Count > 0)
                {
                    string unFText = "";
                    foreach (ContentObject cObject in _contentObjects)
                    {
                        if (cObject.Type == ContentObjectType.Text)
                        {
                            // The cast assumes every Text-type content object holds a string. Any
                            // other payload throws InvalidCastException.
                            unFText += (string)cObject.Content;
                        }
                    }
                    return unFText;
                }
                else
                {
                    return Text;
                }
            }
        }

        /// <summary>
        /// Gets or sets the object that represent the subitem value.
        /// </summary>
        [Category("Behavior"), DefaultValue(null), Description("Gets or sets the object that represent the subitem value.")]
        public virtual object Value
        {
            get { return _value; }
            set
            {
                // Value is compared with reference inequality on object, so two separately boxed
                // equal numbers count as a change and raise the events again. Assigning the same
                // reference does nothing.
                if (_value != value)
                {
                    ObjectCancelEventArgs cArgs = new ObjectCancelEventArgs(_value);
                    OnValueChanging(cArgs);
                    if (!cArgs.Cancel)
                    {
                        _value = value;
                        OnValueChanged(new ObjectEventArgs(_value));
                        // Value changes only repaint the parent, while Content, Image, ImageIndex,
                        // WordWrap and Control call UpdateParent.
                        RepaintParent();
                    }
                }
            }
        }

        /// <summary>
        /// Specifies whether the text needs to be automatically divided in muliple lines.
        /// </summary>
        [Description("Determines whether the content will be automatically divided in multiple lines."), Category("Behavior"), DefaultValue(false)]
        public bool WordWrap
        {
            get { return _wordWrap; }
            set
            {
                if (_wordWrap != value)
                {
                    _wordWrap = value;
                    this.UpdateParent();
                }
            }
        }
        #endregion
    }
}
