using System;
using System.ComponentModel;

namespace VelmeTor.TreeView
{
	/// <summary>
	/// Describes the arguments passed to a handler for event that must return
	/// a value whether event can be cancelled.
	/// </summary>
	public class ObjectCancelEventArgs : CancelEventArgs
	{
		#region Private members

		/// <summary>
		/// Set only through the constructors; the parameterless one leaves it null, so handlers
		/// must allow a null Object.
		/// </summary>
		private object _object;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the ObjectCancelEventArgs class.
		/// </summary>
		public ObjectCancelEventArgs():
			base()
		{}

		/// <summary>
		/// Initializes a new instance of the ObjectCancelEventArgs class.
		/// </summary>
		/// <param name="value">Value passed to the event handler.</param>
		public ObjectCancelEventArgs(object value):
			base()
		{
			_object = value;
		}

		/// <summary>
		/// Initializes a new instance of the ObjectCancelEventArgs class.
		/// </summary>
		/// <param name="value">Value passed to the event handler.</param>
		/// <param name="cancel">true if the event should be canceled; otherwise, false.</param>
		public ObjectCancelEventArgs(object value, bool cancel) : base(cancel)
		{
			// Cancel starts at the given value; handlers set Cancel to true to veto, and the
			// raiser reads it back after the call.
			_object = value;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the value passed to the event handler.
		/// </summary>
		public object Object
		{
			get{ return _object; }
		}

		#endregion
	}
}
