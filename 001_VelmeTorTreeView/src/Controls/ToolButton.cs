/*
 * A toolbar button item holding a checked state, an image or image-list index, a display style and
 * a text/image arrangement. Every setter acts only when the value changes. The content-related
 * setters call UpdateParent before raising their change event with ActionType.Update, while
 * Checked raises its event with ActionType.Repaint and skips UpdateParent. Each event carries the
 * new value in UpdateEventArgs. ToolButtonConverter lets the designer generate code that builds a
 * button with the parameterless constructor and then sets its properties.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using VelmeTor.TreeView.Design;
using VelmeTor.TreeView.Drawing;

namespace VelmeTor.TreeView.Controls
{
    [TypeConverter(typeof(ToolButtonConverter))]
    public class ToolButton : ToolItemBase
    {
		#region Protected Fields

		protected bool _checked = false;
		private ToolContentRelation _contentRelation;
		private ToolDisplayStyle _displayStyle = ToolDisplayStyle.All;
        private Image _image = null;
        /// <summary>
        /// -1 is both the starting value and the designer default, meaning no list index is
        /// selected.
        /// </summary>
        private int _imageIndex = -1;
        
        #endregion

        #region Properties


        #region Public

        [Description("Indicates whether the button is pressed in or not.")]
        [Category("Behavior")]
        [DefaultValue(false)]
        [RefreshProperties(RefreshProperties.Repaint)]
        public bool Checked
        {
            get { return _checked; }
            // Pressed state does not go through UpdateParent, and its event asks for a Repaint
            // rather than an Update.
            set
            {
                if (_checked != value)
                {
                    _checked = value;
                    OnCheckedChanged(new UpdateEventArgs(value, ActionType.Repaint));

                }
            }
        }

        [Description("Specifies how text and image are aligned.")]
        [DefaultValue(ToolContentRelation.Package)]
        [Category("Appearance")]
        public ToolContentRelation ContentRelation
        {
            get
            {
                return _contentRelation;
            }
            // The parent is refreshed through UpdateParent before listeners receive the event, so
            // handlers see the updated parent.
            set
            {
                if (_contentRelation != value)
                {
                    _contentRelation = value;
                    UpdateParent();
                    OnContentRelationChanged(new UpdateEventArgs(value, ActionType.Update));
                }
            }
        }

        [DefaultValue(ToolDisplayStyle.All)]
        [Category("Appearance"), Description("Specifies whether text and image are displayed.")]
        public ToolDisplayStyle DisplayStyle
        {
            get { return _displayStyle; }
            set
            {
                if (_displayStyle != value)
                {
                    _displayStyle = value;
                    UpdateParent();
                    OnDisplayStyleChanged(new UpdateEventArgs(value, ActionType.Update));
                }
            }
        }

		[Editor(typeof(CommonImageEditor), typeof(UITypeEditor))]
		[DefaultValue(null)]
        [Description("The image that will be displayed on the button.")]
        [Category("Appearance")]
        public Image Image
        {
            get { return _image; }
            // The Image reference is stored as given. Because the comparison is by reference,
            // assigning the same Image object again raises no event.
            set
            {
                if (_image != value)
                {
                    _image = value;
                    UpdateParent();
                    OnImageChanged(new UpdateEventArgs(value, ActionType.Update));
                }
            }
        }

        [Description("Gets or sets the image list index value of the image displayed on the button.")]
        [Category("Appearance")]
        [DefaultValue(-1)]
        public int ImageIndex
        {
            get { return _imageIndex; }
            set
            {
                if (_imageIndex != value)
                {
                    _imageIndex = value;
                    UpdateParent();
                    OnImageIndexChanged(new UpdateEventArgs(value, ActionType.Update));
                }
            }
        }

        /// <summary>
        /// Fixed item-kind tag for every button.
        /// </summary>
        public override ToolItemType ItemType
        {
            get { return ToolItemType.Button; }
        }

        #endregion

        #endregion

        #region Events

        public event UpdateEventHandler CheckedChanged;
        public event UpdateEventHandler ContentRelationChanged;
        public event UpdateEventHandler DisplayStyleChanged;
        public event UpdateEventHandler ImageChanged;
        public event UpdateEventHandler ImageIndexChanged;

        #endregion

        #region Constructors

        //need a parameterless public constructor
        public ToolButton()
            : base()
        {
            this.Initialize();
        }

        /// <summary>
        /// Passes the text to the base item.
        /// </summary>
        public ToolButton(string text)
            : base(text)
        {
            this.Initialize();
        }

        /// <summary>
        /// Builds a fresh button and copies each property through its setter. The resulting change
        /// events fire on the new button, which has no subscribers yet. Image ends up as the same
        /// object as on the source.
        /// </summary>
        public override object Clone()
        {
            ToolButton toolButton = new ToolButton();
            toolButton.Alignment = this.Alignment;
            toolButton.Checked = this.Checked;
            toolButton.ContentRelation = this.ContentRelation;
            toolButton.ContentSize = this.ContentSize;
            toolButton.DisplayStyle = this.DisplayStyle;
            toolButton.Enabled = this.Enabled;
            toolButton.Image = this.Image;
            toolButton.ImageIndex = this.ImageIndex;
            toolButton.Key = this.Key;
            toolButton.Size = this.Size;
            toolButton.Tag = this.Tag;
            toolButton.TagString = this.TagString;
            toolButton.Text = this.Text;
            toolButton.ToolTip = this.ToolTip;
            toolButton.Visible = this.Visible;

            return toolButton;
        }

        private void Initialize()
        { }

        #endregion

        #region Methods

        #region Protected

        /// <summary>
        /// Each On method raises its event only when a handler is attached. Overrides that add
        /// behavior need to call the base method to keep the event raised.
        /// </summary>
        protected virtual void OnCheckedChanged(UpdateEventArgs e)
        {
            if (CheckedChanged != null)
            {
                CheckedChanged(this, e);
            }
        }

        protected virtual void OnContentRelationChanged(UpdateEventArgs e)
        {
            if (ContentRelationChanged != null)
            {
                ContentRelationChanged(this, e);
            }
        }

        protected virtual void OnDisplayStyleChanged(UpdateEventArgs e)
        {
            if (DisplayStyleChanged != null)
            {
                DisplayStyleChanged(this, e);
            }
        }

        protected virtual void OnImageChanged(UpdateEventArgs e)
        {
            if (ImageChanged != null)
            {
                ImageChanged(this, e);
            }
        }

        protected virtual void OnImageIndexChanged(UpdateEventArgs e)
        {
            if (ImageIndexChanged != null)
            {
                ImageIndexChanged(this, e);
            }
        }

        #endregion
        #endregion

    }

    /// <summary>
    /// Lets designer serialization express a ToolButton as a call to its parameterless constructor.
    /// The descriptor is marked incomplete, so the serializer must also emit the property
    /// assignments.
    /// </summary>
    public class ToolButtonConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            if (destType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
            {
                return true;
            }
            return base.CanConvertTo(context, destType);
        }

        /// <summary>
        /// For an InstanceDescriptor, value is not read; the result always names the parameterless
        /// constructor with no arguments. Other destination types go to ExpandableObjectConverter.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
        {
            if (destType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
            {
                return new System.ComponentModel.Design.Serialization.InstanceDescriptor(typeof(ToolButton).GetConstructor(Type.EmptyTypes), null, false);
            }
            return base.ConvertTo(context, culture, value, destType);
        }
    }
}
