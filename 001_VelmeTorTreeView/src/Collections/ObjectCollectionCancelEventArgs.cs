using System;
using System.ComponentModel;

namespace VelmeTor.TreeView.Collections
{
	/// <summary>
	/// Describes the arguments passed to a handler for collection event.
	/// </summary>
	public class ObjectCollectionCancelEventArgs : CancelEventArgs
  {
    #region Private members

		/// <summary>Index of the item to which the event is relate.</summary>
		private int _index;
    /// <summary>Value pass to the event handler.</summary>
    private object _value;

    #endregion

    #region Constructors

		/// <summary>
		/// Initializes a new instance of the ObjectCollectionCancelEventArgs class.
		/// </summary>
		public ObjectCollectionCancelEventArgs():
			base()
		{
			// Index -1 means no position applies.
			_index = -1;
		}

		/// <summary>
		/// Initializes a new instance of the ObjectCollectionCancelEventArgs class.
		/// </summary>
		/// <param name="value">Value passed to the event handler.</param>
		/// <param name="index">Index of the item to which the event is relate.</param>
		/// <param name="cancel">True if the event should be canceled; otherwise, false.</param>
    public ObjectCollectionCancelEventArgs(object value, int index, bool cancel):
			base(cancel)
    {
			_index = -1;
			// The given index replaces the -1 default; for Add it is -1 because the position is
			// unknown before adding.
			_index = index;
      _value = value;
    }

		#endregion

		#region Properties

		/// <summary>
		/// Gets the index of the item.
		/// </summary>
		public int Index
		{
			get { return _index; }
		}

    /// <summary>
    /// Gets the value of the item to which the event is relate.
    /// </summary>
    public object Value
    {
      get { return _value; }
    }

    #endregion

	}
}
