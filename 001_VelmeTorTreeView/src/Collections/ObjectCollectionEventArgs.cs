using System;

namespace VelmeTor.TreeView.Collections
{
	/// <summary>
	/// Describes the arguments passed to a handler for object collection event.
	/// </summary>
	public class ObjectCollectionEventArgs : EventArgs
  {
    #region Private members

    /// <summary>Index of the item to which the event is relate.</summary>
    private int _index;
    /// <summary>Value pass to the event handler.</summary>
    private object _value;

    #endregion

    #region Constructors

		/// <summary>
		/// Initializes a new instance of the ObjectCollectionEventArgs class.
		/// </summary>
		public ObjectCollectionEventArgs():
			base()
		{
			// Index -1 means no position applies.
			_index = -1;
		}

		/// <summary>
		/// Initializes a new instance of the ObjectCollectionEventArgs class.
		/// </summary>
		/// <param name="value">Value passed to the event handler.</param>
		/// <param name="index">Index of the item to which the event is relate.</param>
    public ObjectCollectionEventArgs(object value, int index):
			base()
    {
			_index = -1;
      // The given index replaces the -1 default.
      _index = index;
      _value = value;
    }

    #endregion

		#region Properties

		/// <summary>
		/// Gets the index of the item to which the event is relate.
		/// </summary>
		public int Index
		{
			get { return _index; }
		}

		/// <summary>
		/// Gets the value passed to the event handler.
		/// </summary>
		public object Value
		{
			get { return _value; }
		}

		#endregion

	}
}
