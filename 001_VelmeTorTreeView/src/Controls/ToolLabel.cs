using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;

using VelmeTor.TreeView.Design;


namespace VelmeTor.TreeView.Controls
{
    /// <summary>
	/// Represents a label item in the tool strip
	/// </summary>
    [TypeConverter(typeof(ToolLabelConverter))]
    public class ToolLabel : ToolItemBase
    {
        #region Events (5) 

        /// <summary>
        /// Raised when the content relation of the label is changed
        /// </summary>
        public event UpdateEventHandler ContentRelationChanged;

        /// <summary>
        /// Raised when the display style of the label is changed
        /// </summary>
        public event UpdateEventHandler DisplayStyleChanged;

        /// <summary>
        /// Raised when the image of the label is changed
        /// </summary>
        public event UpdateEventHandler ImageChanged;

        /// <summary>
        /// Raised when the image index of the label is changed
        /// </summary>
        public event UpdateEventHandler ImageIndexChanged;

        #endregion Events 

        #region Fields (7) 

        /// <summary>
        /// Like the base class, each setter below raises its event only when the value actually
        /// changes.
        /// </summary>
        private ToolContentRelation _contentRelation;
        private ToolDisplayStyle _displayStyle;
        private Image _image;
        /// <summary>
        /// -1 means no image-list index is selected; this matches the DefaultValue attribute on
        /// ImageIndex.
        /// </summary>
        private int _imageIndex = -1;
        private bool _isLink;
        private ToolLinkUnderlineStyle _linkUnderlineStyle = ToolLinkUnderlineStyle.Always;

        #endregion Fields 

        #region Constructors (2) 

        /// <summary>
		/// Initializes a new instance of the <see cref="ToolLabel"/> class
		/// </summary>
		public ToolLabel()
            : base()
        {
            // Both constructors set DisplayStyle to All so that it matches the DefaultValue
            // attribute on the property.
            _displayStyle = ToolDisplayStyle.All;
            Initialize();
        }

        /// <summary>
		/// Initializes a new instance of the <see cref="ToolLabel"/> class
		/// </summary>
        /// <param name="text">The text of the label</param>
		public ToolLabel(string text)
            : base(text)
        {
            _displayStyle = ToolDisplayStyle.All;
            Initialize();
        }

        #endregion Constructors 

        #region Methods (11) 

        // Public Methods (1) 

        /// <summary>
        /// Creates a new instance of this tool strip button
        /// </summary>
        /// <remarks>This method will only clone the basics of the original tool label. The other members of the tool label will be uniquely generated and therefore will not be copied.</remarks>
        /// <returns>A object that represents the new instance of this tool strip button</returns>
        public override object Clone()
        {
            // The copy is built with the parameterless constructor, so it gets its own fade timer
            // and event lists; no handlers are carried over.
            ToolLabel label = new ToolLabel();
            label.Alignment = this.Alignment;
            label.ContentRelation = this.ContentRelation;
            label.ContentSize = this.ContentSize;
            label.DisplayStyle = this.DisplayStyle;
            label.Enabled = this.Enabled;
            // The Image reference is shared, not duplicated, so the clone and the original point
            // to the same Image object.
            label.Image = this.Image;
            label.ImageIndex = this.ImageIndex;
            label.IsLink = this.IsLink;
            // Key is copied unchanged, so the clone and the original have the same Key.
            label.Key = this.Key;
            label.LinkUnderlineStyle = this.LinkUnderlineStyle;
            label.Size = this.Size;
            label.Tag = this.Tag;
            label.TagString = this.TagString;
            label.Text = this.Text;
            label.ToolTip = this.ToolTip;
            label.Visible = this.Visible;
            return label;
        }

        // Private Methods (1) 

        /// <summary>
		/// Initializes the tool strip label
		/// </summary>
        private void Initialize()
        {
        }

        // Protected Methods (7) 

        /// <summary>
		/// Raises the ContentRelationChanged event
		/// </summary>
		/// <param name="e">An UpdateEventArgs</param>
		protected virtual void OnContentRelationChanged(UpdateEventArgs e)
        {
            if (ContentRelationChanged != null)
            {
                ContentRelationChanged(this, e);
            }
        }

        /// <summary>
		/// Raises the DisplayStyleChanged event
		/// </summary>
		/// <param name="e">An UpdateEventArgs</param>
		protected virtual void OnDisplayStyleChanged(UpdateEventArgs e)
        {
            if (DisplayStyleChanged != null)
            {
                DisplayStyleChanged(this, e);
            }
        }

        /// <summary>
		/// Raises the ImageChanged event
		/// </summary>
		/// <param name="e">An UpdateEventArgs</param>
		protected virtual void OnImageChanged(UpdateEventArgs e)
        {
            if (ImageChanged != null)
            {
                ImageChanged(this, e);
            }
        }

        /// <summary>
		/// Raises the ImageIndexChanged event
		/// </summary>
		/// <param name="e">An UpdateEventArgs</param>
		protected virtual void OnImageIndexChanged(UpdateEventArgs e)
        {
            if (ImageIndexChanged != null)
            {
                ImageIndexChanged(this, e);
            }
        }

        #endregion Methods 

        #region Properties (7) 

        /// <summary>
        /// Specifies how text and image are aligned.
        /// </summary>
        [DefaultValue(ToolContentRelation.TextImageAuto), Category("Appearance"), Description("Specifies how text and image are aligned.")]
        public ToolContentRelation ContentRelation
        {
            get
            {
                return _contentRelation;
            }
            set
            {
                if (_contentRelation != value)
                {
                    // The field is assigned before the parent update so that layout reads the new
                    // value.
                    _contentRelation = value;
                    this.UpdateParent();
                    this.OnContentRelationChanged(new UpdateEventArgs(value, ActionType.Update));
                }
            }
        }

        /// <summary>
        /// Specifies whether text and image are displayed.
        /// </summary>
        [DefaultValue(ToolDisplayStyle.All), Category("Appearance"), Description("Specifies whether text and image are displayed.")]
        public ToolDisplayStyle DisplayStyle
        {
            get
            {
                return _displayStyle;
            }
            set
            {
                if (_displayStyle != value)
                {
                    _displayStyle = value;
                    this.UpdateParent();
                    this.OnDisplayStyleChanged(new UpdateEventArgs(value, ActionType.Update));
                }
            }
        }

        /// <summary>
		/// The image that will be displayed on the buuton.
		/// </summary>
        [DefaultValue(null), Category("Appearance"), Description("The image that will be displayed on the buuton.")]
        [Editor(typeof(CommonImageEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public Image Image
        {
            get
            {
                return _image;
            }
            set
            {
                if (_image != value)
                {
                    _image = value;
                    this.UpdateParent();
                    this.OnImageChanged(new UpdateEventArgs(value, ActionType.Update));
                }
            }
        }

        /// <summary>
		/// Gets or sets the image list index value of the image displayed on the button.
		/// </summary>
        [DefaultValue(-1), Category("Appearance"), Description("Gets or sets the image list index value of the image displayed on the button.")]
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
                    _imageIndex = value;
                    this.UpdateParent();
                    this.OnImageIndexChanged(new UpdateEventArgs(value, ActionType.Update));
                }
            }
        }

        /// <summary>
        /// Indicates the behavior of the label.
        /// </summary>
        [DefaultValue(false), Category("Behavior"), Description("Indicates the behavior of the label.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        public bool IsLink
        {
            get
            {
                return _isLink;
            }
            set
            {
                if (_isLink != value)
                {
                    _isLink = value;
                    // IsLink and LinkUnderlineStyle change only how the item is drawn, so they ask
                    // for a repaint instead of UpdateParent and raise no event.
                    this.RepaintParent();
                }
            }
        }

        /// <summary>
        /// Gets the type of tool item.
        /// </summary>
        public override ToolItemType ItemType
        {
            get
            {
                return ToolItemType.Label;
            }
        }

        /// <summary>
        /// The underline style of the link.
        /// </summary>
        [DefaultValue(ToolLinkUnderlineStyle.Always), Category("Appearance"), Description("The underline style of the link.")]
        public ToolLinkUnderlineStyle LinkUnderlineStyle
        {
            get
            {
                return _linkUnderlineStyle;

            }
            set
            {
                if (_linkUnderlineStyle != value)
                {
                    _linkUnderlineStyle = value;
                    this.RepaintParent();
                }
            }
        }

        #endregion Properties 
    }
}
