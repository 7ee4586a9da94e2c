using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Globalization;

namespace VelmeTor.TreeView.Controls
{
	/// <summary>
	/// Defines visual button objects that contained in a skin object.
	/// </summary>
	[TypeConverter(typeof(CommandButtonConverter))]
	public class CommandButton : MarshalByRefObject, IDisposable, ICloneable
    {
        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="CommandButton"/> class.
        /// </summary>
        public CommandButton()
        {
            _imageIndex = -1;
            _buttonType = CommandButtonType.Default;
            _enabled = true;
            _key = string.Empty;
            _state = ObjectState.Normal;
            _tagString = string.Empty;
            _visible = true;
            _bounds = Rectangle.Empty;
            _contentSize = Size.Empty;
            _size = Size.Empty;
        }

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="CommandButton"/> class.
        /// </summary>
        /// <param name="type">Type of the button.</param>
        public CommandButton(CommandButtonType type)
        {
            _imageIndex = -1;
            // ButtonType is set from the argument after the defaults, so the Default assignment
            // above has no lasting effect.
            _buttonType = CommandButtonType.Default;
            _enabled = true;
            _key = string.Empty;
            _state = ObjectState.Normal;
            _tagString = string.Empty;
            _visible = true;
            _bounds = Rectangle.Empty;
            _contentSize = Size.Empty;
            _size = Size.Empty;
            _buttonType = type;
        }

        #region Public Methods

        /// <summary>
		/// Clones the 
		/// <see cref="CommandButton"/> instance.
		/// </summary>
		/// <returns>
		/// An <see cref="object"/> that contains a copy of 
		/// the <see cref="CommandButton"/>.
		/// </returns>
		public virtual object Clone()
		{
			// Built through the public setters, so the copy starts with its own empty event lists
			// and Bounds, Size and ContentSize at their empty defaults. Image and Tag are shared
			// with the source, not copied.
			CommandButton button = new CommandButton();
			button.ButtonType = ButtonType;
			button.Enabled = Enabled;
			button.Image = Image;
			button.ImageIndex = ImageIndex;
			button.Key = Key;
			button.Selected = Selected;
			button.Tag = Tag;
			button.TagString = TagString;
			button.Visible = Visible;

			return button;
		}

		/// <summary>
		/// Releases all resources used by the 
		/// <see cref="CommandButton"/> object.
		/// </summary>
		public virtual void Dispose()
		{
			// no code
		}

        #endregion
		#region Event Handling

		/// <summary>
		/// Occurs when the button type property is changed.
		/// </summary>
		public event UpdateEventHandler ButtonTypeChanged;

		/// <summary>
		/// Raises the <see cref="ButtonTypeChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="UpdateEventArgs"/> that contains event data.</param>
		protected void OnButtonTypeChanged(UpdateEventArgs e)
		{
			if(ButtonTypeChanged != null)
				ButtonTypeChanged(this, e);
		}
		
		/// <summary>
		/// Occurs when the enabled property is changed.
		/// </summary>
		public event UpdateEventHandler EnabledChanged;

		/// <summary>
		/// Raises the <see cref="EnabledChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="UpdateEventArgs"/> that contains event data.</param>
		protected void OnEnabledChanged(UpdateEventArgs e)
		{
			if(EnabledChanged != null)
				EnabledChanged(this, e);
		}

		/// <summary>
		/// Occurs when the image property is changed.
		/// </summary>
		public event UpdateEventHandler ImageChanged;

		/// <summary>
		/// Raises the <see cref="ImageChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="UpdateEventArgs"/> that contains event data.</param>
		protected void OnImageChanged(UpdateEventArgs e)
		{
			if(ImageChanged != null)
				ImageChanged(this, e);
		}

		/// <summary>
		/// Occurs when the selected property is changed.
		/// </summary>
		public event UpdateEventHandler SelectedChanged;

		/// <summary>
		/// Raises the <see cref="SelectedChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="UpdateEventArgs"/> that contains event data.</param>
		protected void OnSelectedChanged(UpdateEventArgs e)
		{
			if(SelectedChanged != null)
				SelectedChanged(this, e);
		}

		/// <summary>
		/// Occurs when the visible property is changed.
		/// </summary>
		public event UpdateEventHandler VisibleChanged;

		/// <summary>
		/// Raises the <see cref="VisibleChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="UpdateEventArgs"/> that contains event data.</param>
		protected void OnVisibleChanged(UpdateEventArgs e)
		{
			if(VisibleChanged != null)
				VisibleChanged(this, e);
		}

		#endregion

		private Rectangle _bounds;
		protected CommandButtonType _buttonType;
		private Size _contentSize;
		protected bool _enabled;
		private Image _image;
		private int _imageIndex;
		protected string _key;
		protected bool _selected;
		private Size _size;
		protected ObjectState _state;
		protected object _tag;
		protected string _tagString;
		protected bool _visible;

		#region Public Properties

		/// <summary>
		/// Represents boundary of the button in the sckin object.
		/// </summary>
		[Category("Layout")]
		[Browsable(false)]
		public Rectangle Bounds
		{
			get { return _bounds; }
			set { _bounds = value; }
		}

		/// <summary>
		/// Gets or sets the type of the button.
		/// </summary>
		[DefaultValue(CommandButtonType.Default)]
		[Browsable(false)]
		public CommandButtonType ButtonType
		{
			get { return _buttonType; }
			set
			{
				if(_buttonType != value)
				{
					_buttonType = value;
					OnButtonTypeChanged(new UpdateEventArgs(value, ActionType.Repaint));
				}
			}
		}

		/// <summary>
		/// Represents content region of the button.
		/// </summary>
		[Category("Layout")]
		[Browsable(false)]
		public Size ContentSize
		{
			get { return _contentSize; }
			set { _contentSize = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the 
		/// object can respond to user interaction.
		/// </summary>
		[Description("Gets or sets a value indicating whether the object can respond to user interaction.")]
		[Category("Behavior")]
		[DefaultValue(true)]
		public virtual bool Enabled
		{
			get { return _enabled; }
			set
			{
				if(_enabled != value)
				{
					_enabled = value;
					OnEnabledChanged(new UpdateEventArgs(value, ActionType.Repaint));
				}
			}
		}

		/// <summary>
		/// Gets or sets the image displayed in the button.
		/// </summary>
		[Description("Gets or sets the image displayed in the button.")]
		[Category("Appearance")]
		[DefaultValue(null)]
		public Image Image
		{
			get { return _image; }
			set
			{
				if(_image != value)
				{
					_image = value;
					OnImageChanged(new UpdateEventArgs(value, ActionType.Update));
				}
			}
		}

		/// <summary>
		/// Gets or sets the image list index value of the 
		/// image displayed when the button is in normal state.
		/// </summary>
		[Description("Gets or sets the image list index value of the image displayed when the button is in normal state.")]
		[Category("Appearance")]
		[DefaultValue(-1)]
		public int ImageIndex
		{
			get { return _imageIndex; }
			set
			{
				if(_imageIndex != value)
				{
					_imageIndex = value;
					OnImageChanged(new UpdateEventArgs(value, ActionType.Update));
				}
			}
		}

		/// <summary>
		/// Gets or sets a value that uniquely identifies 
		/// the button in a collection.
		/// </summary>
		[Description("Gets or sets a string that uniquely identifies button in a collection.")]
		[Category("Behavior")]
		[DefaultValue("")]
		public string Key
		{
			get { return _key; }
			set { _key = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the button is selected.
		/// </summary>
		[Description("Gets or sets a value indicating whether the button is selected.")]
		[Category("Behavior")]
		[DefaultValue(false)]
		public virtual bool Selected
		{
			get { return _selected; }
			set
			{
				if(_selected != value)
				{
					_selected = value;
					OnSelectedChanged(new UpdateEventArgs(value, ActionType.Repaint));
				}
			}
		}

		/// <summary>
		/// Represents size of the button.
		/// </summary>
		[Category("Layout")]
		[Browsable(false)]
		public Size Size
		{
			get { return _size; }
			set { _size = value; }
		}

		/// <summary>
		/// Gets a value indicating the current state of the button.
		/// </summary>
		[Description("Gets a value indicating the current state of the button.")]
		[Category("Behavior")]
		[Browsable(false)]
		public virtual ObjectState State
		{
			// This always reports Normal, whatever is held in _state; subclasses override it to
			// report other states.
			get { return ObjectState.Normal; }
		}

		/// <summary>
		/// Gets or sets the object that contains data about the button.
		/// </summary>
		[Description("Gets or sets the object that contains data about the button.")]
		[Category("Behavior")]
		[Browsable(false)]
		[DefaultValue(null)]
		public object Tag
		{
			get { return _tag; }
			set { _tag = value; }
		}

		/// <summary>
		/// Gets or sets the tag string of the button.
		/// </summary>
		[Description("Gets or sets the tag string of the button.")]
		[Category("Behavior")]
		[DefaultValue("")]
		public string TagString
		{
			get { return _tagString; }
			set { _tagString = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the button is displayed.
		/// </summary>
		[Description("Gets or sets a value indicating whether the button is displayed.")]
		[Category("Behavior")]
		[DefaultValue(true)]
		public virtual bool Visible
		{
			get { return _visible; }
			set
			{
				if(_visible != value)
				{
					_visible = value;
					OnVisibleChanged(new UpdateEventArgs(value, ActionType.Update));
				}
			}
		}

		#endregion
	}

    /// <summary>
    /// Lets the designer expand a CommandButton in the property grid and write it to designer code
    /// as a constructor call.
    /// </summary>
    public class CommandButtonConverter : ExpandableObjectConverter
    {
        #region Public Methods

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            if (destType == typeof(InstanceDescriptor))
                return true;

            return base.CanConvertTo(context, destType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture,
            object value, Type destType)
        {
            if (destType == typeof(InstanceDescriptor))
            {
                // The descriptor names the parameterless constructor and is marked incomplete, so
                // the serializer also writes out the property values that differ from their
                // defaults.
                return new InstanceDescriptor(typeof(CommandButton).GetConstructor(new Type[0]), null, false);
            }

            return base.ConvertTo(context, culture, value, destType);
        }

        #endregion
    }
}
