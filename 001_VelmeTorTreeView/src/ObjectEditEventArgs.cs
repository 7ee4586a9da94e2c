namespace VelmeTor.TreeView
{
	/// <summary>
	/// Describes the arguments passed to a handler for event that must return
	/// a value whether event can be cancelled.
	/// </summary>
	public class ObjectEditEventArgs : ObjectCancelEventArgs
	{
		#region Private members

		/// <summary>Gets the label of edited object.</summary>
		private string _label;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the ObjectEditEventArgs class.
		/// </summary>
		public ObjectEditEventArgs():
			base()
		{
			// Label is never null when a constructor without a label is used; callers may compare
			// it without a null check.
			_label = string.Empty;
		}

		/// <summary>
		/// Initializes a new instance of the ObjectEditEventArgs class.
		/// </summary>
		/// <param name="value">Value passed to the event handler.</param>
		public ObjectEditEventArgs(object value):
			base(value)
		{
			_label = string.Empty;
		}

		/// <summary>
		/// Initializes a new instance of the ObjectEditEventArgs class.
		/// </summary>
		/// <param name="value">Value passed to the event handler.</param>
		/// <param name="label">Label of the edited object.</param>
		public ObjectEditEventArgs(object value, string label):
			base(value)
		{
			_label = string.Empty;
			// Unlike the other constructors, this one stores the label as given, so a null label
			// yields a null Label.
			_label = label;
		}

		/// <summary>
		/// Initializes a new instance of the ObjectEditEventArgs class.
		/// </summary>
		/// <param name="value">Value passed to the event handler.</param>
		/// <param name="label">Label of the edited object.</param>
		/// <param name="cancel">If set to true the edit is cancelled.</param>
		public ObjectEditEventArgs(object value, string label, bool cancel):
			base(value, cancel)
		{
			_label = string.Empty;
			// As above, a null label passed here overrides the empty default.
			_label = label;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the label of the edited object.
		/// </summary>
		public string Label
		{
			get { return _label; }
		}

		#endregion
	}
}
