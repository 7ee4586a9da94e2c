using System;
using System.ComponentModel;
using System.Security.Permissions;
using System.Windows.Forms;

namespace VelmeTor.TreeView
{
	/// <summary>
	/// Implements a base for items that must display. 
	/// </summary>
	/// <remarks>
	/// Provides basic interface for items.
	/// </remarks>
	public abstract class ObjectBase
    : MarshalByRefObject, IDisposable, ICloneable
	{
		#region Protected members

		/// <summary>Indicates the enable status of an object.</summary>
		protected bool _enabled;
		/// <summary>Indicates the index of an object.</summary>
		protected int _index;
		/// <summary>The key of the item.</summary>
		protected string _key;
		/// <summary>Indicates the state of an object.</summary>
		protected ObjectState _state;
		/// <summary>The object that contains data about item. </summary>
		protected object _tag;
		/// <summary>The string that contains data about item.</summary>
		protected string _tagString;
		/// <summary>Indicates the text of an object.</summary>
		protected string _text;
		/// <summary>Indicates whether to display an object.</summary>
    protected bool _visible; 

		#endregion

		#region Private members

		/// <summary>Indicates the name of an object.</summary>
		private string _name;

    #endregion

    #region Public members

    /// <summary>
    /// Occurs when the Enabled property has been changed of an object has changed.
    /// </summary>
    public event UpdateEventHandler EnabledChanged;
    /// <summary>
    /// Occurs when the Text property of an object has changed.
    /// </summary>
    public event UpdateEventHandler TextChanged;
    /// <summary>
    /// Occurs when the Visible property of an object has changed.
    /// </summary>
    public event UpdateEventHandler VisibleChanged;

    #endregion

    #region Constructors

    /// <summary>
		/// Initializes a new instance of the ObjectBase class.
    /// </summary>
    public ObjectBase()
    {
			// Defaults: enabled, visible, index -1, Normal state and empty strings, so no string
			// field starts null.
			_text = string.Empty;
			_enabled = true;
			_index = -1;
			_key = string.Empty;
			_state = ObjectState.Normal;
			_tagString = string.Empty;
			_visible = true;
			_name = string.Empty;

			// Init only stores the text; both constructors run it after the defaults so the text
			// field ends as the given value.
			this.Init(string.Empty);
    }

		/// <summary>
		/// Initializes a new instance of the ObjectBase class with
		/// the specified text.
		/// </summary>
		/// <param name="text">Item text.</param>
		public ObjectBase(string text)
		{
			_text = string.Empty;
			_enabled = true;
			_index = -1;
			_key = string.Empty;
			_state = ObjectState.Normal;
			_tagString = string.Empty;
			_visible = true;
			_name = string.Empty;

			// A null text is stored as given, so Text can be null when this constructor is used.
			this.Init(text);
		}
		#endregion

		#region Public methods

		/// <summary>
		/// Creates a copy of the current object.
		/// </summary>
		/// <returns>A object that is a copy of this instance.</returns>
		public virtual object Clone()
		{
			// The base returns null; callers of Clone on a type that does not override it get null
			// rather than a copy.
			return null;
		}
		/// <summary>
		/// Releases all resources used by this object.
		/// </summary>
		public virtual void Dispose()
		{}

		#endregion

		#region Private methods

		/// <summary>
		/// Initializes the object.
		/// </summary>
		/// <param name="text">Item text.</param>
		private void Init(string text)
		{
			_text = text;
		}

		#endregion

    #region Protected methods

    /// <summary>
    /// Raises the EnabledChanged event.
    /// </summary>
		/// <param name="e">
		/// An UpdateEventArgs containing a member Action indicating what update is to be performed and
		/// an argument of the update. 
		/// </param>
    protected void OnEnabledChanged(UpdateEventArgs e)
    {
      // Checks for subscribers because raising an event with none throws NullReferenceException.
      if(EnabledChanged != null)
      {
        EnabledChanged(this, e);
      }
    }

		/// <summary>
    /// Raises the TextChanged event.
		/// </summary>
		/// <param name="e">
		/// An UpdateEventArgs containing a member Action indicating what update is to be performed and
		/// an argument of the update. 
		/// <see cref="ActionType"/>
		/// </param>
    protected void OnTextChanged(UpdateEventArgs e)
    {
      if(TextChanged != null)
      {
        TextChanged(this, e);
      }
    }

    /// <summary>
    /// Raises the VisibleChanged event.
    /// </summary>
		/// <param name="e">
		/// An UpdateEventArgs containing a member Action indicating what update is to be performed and
		/// an argument of the update. 
		/// </param>
    protected void OnVisibleChanged(UpdateEventArgs e)
    {
      if(VisibleChanged != null)
      {
        VisibleChanged(this, e);
      }
    }

		#endregion

		#region Public virtual methods

		/// <summary>
		/// Repaints parent.
		/// </summary>
		public virtual void RepaintParent()
		{}

		/// <summary>
		/// Updates the position of object.
		/// </summary>
		public virtual void UpdateLayout()
		{}

    /// <summary>
    /// Updates the parent.
    /// </summary>
    public virtual void UpdateParent()
    {}

		#endregion

		#region Protected virtual methods

		/// <summary>
		/// Updates the parent.
		/// </summary>
		/// <param name="property">Name of property that has changed.</param>
		protected virtual void UpdateParent(string property)
		{}

		/// <summary>
		/// Updates the parent.
		/// </summary>
		/// <param name="property">Name of property that has changed.</param>
		/// <param name="prevValue">Previous value of the property.</param>
		protected virtual void UpdateParent(string property, object prevValue)
		{}

		#endregion

    #region Public properties

		/// <summary>
		/// Gets or sets a value indicating whether the object can
		/// respond to user interaction.
		/// </summary>
		[DefaultValue(true)]
		[Category("Behavior")]
		[Description("Gets or sets a value indicating whether the object can respond to user interaction.")]
		public virtual bool Enabled
    {
      get{ return _enabled; }
      set
      {
        // Setting the same value does nothing: no parent update and no event.
        if(_enabled != value)
        {
          _enabled = value;
          // The parent is updated before EnabledChanged fires, so handlers see the parent already
          // refreshed.
          this.UpdateParent();
          // Enabled changes only need a repaint, unlike Text and Visible, which report Update.
          this.OnEnabledChanged(new UpdateEventArgs(value, ActionType.Repaint));
        }
      }
    }

		/// <summary>
		/// Gets the position of the object in a collection.
		/// </summary>
    [Browsable(false)]
		[Category("Behavior")]
		[Description("Gets the position of the object in a collection.")]
		public virtual int Index
    {
      // Always -1 in the base, regardless of the stored index field; derived types override this
      // to report a real position.
      get{ return -1; }
    }

    /// <summary>
		/// Gets or sets a string that uniquely identifies object
		/// in a collection.
    /// </summary>
		[DefaultValue("")]
		[Category("Behavior")]
    [Description("Gets or sets a string that uniquely identifies object in a collection.")]
		public string Key
    {
      get{ return _key; }
      set
      {
        // No uniqueness check is made here despite the description; duplicates are not rejected.
        _key = value;
      }
    }

		/// <summary>
		/// Gets or sets the name of the Object.
		/// </summary>
		[DefaultValue("")]
		[Category("Design")]
		[Description("Indicates the name used in the code to identify the object.")]
		public string Name
		{
			get{ return _name; }
			set
			{
				if(_name != value)
				{
					_name = value;
				}
			}
		}

		/// <summary>
		/// Gets a value indicating the current state of the object.
		/// </summary>
    [Browsable(false)]
		[Category("Behavior")]
		[Description("Gets a value indicating the current state of the object.")]
		public virtual ObjectState State
    {
      // Always Normal in the base; the stored state field is not returned.
      get{ return ObjectState.Normal; }
    }

    /// <summary>
    /// Gets or sets the object that contains data about the object.
    /// </summary>
    [DefaultValue(null)]
		[Category("Behavior")]
    [Description("Gets or sets the object that contains data about the object.")]
    [Browsable(false)]
    public object Tag
    {
      get{ return _tag; }
      set
      {
        _tag = value;
      }
    }

    /// <summary>
    /// Gets or sets the tag string of the object.
    /// </summary>
		[DefaultValue("")]
		[Category("Behavior")]
		[Description("Gets or sets the tag string of the object.")]
		public string TagString
    {
      get{ return _tagString; }
      set
      {
        _tagString = value;
      }
    }

		/// <summary>
		/// Gets or sets the object text.
		/// </summary>
		[DefaultValue("")]
		[Category("Appearance")]
		[Description("Gets or sets the object text.")]
		public virtual string Text
		{
			get{ return _text; }
			set
			{
				// Uses string inequality, so assigning an equal string raises no event.
				if(_text != value)
				{
					_text = value;
          this.UpdateParent();
          // Text changes report Update, which may change layout, rather than the Repaint used for
          // Enabled.
          this.OnTextChanged(new UpdateEventArgs(value, ActionType.Update));
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the object is displayed.
		/// </summary>
		[DefaultValue(true)]
		[Category("Behavior")]
		[Description("Gets or sets a value indicating whether the object is displayed.")]
		public virtual bool Visible
    {
      get{ return _visible; }
      set
      {
        if(_visible != value)
        {
          _visible = value;
          this.UpdateParent();
          // Visibility changes report Update since showing or hiding an item changes what occupies
          // space.
          this.OnVisibleChanged(new UpdateEventArgs(value, ActionType.Update));
        }
      }
    }
    #endregion

	}
}
