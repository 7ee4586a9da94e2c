using System;

namespace VelmeTor.TreeView
{
	/// <summary>
	/// Describes the arguments passed to a handler for some common events.
	/// </summary>
	public class ObjectEventArgs : EventArgs
	{
		#region Private members

		/// <summary>Indicates the action to perform after object changed.</summary>
		private ActionType _action;
		/// <summary>Object of the event this evebt are relates.</summary>
		private object _object;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the ObjectEventArgs class.
		/// </summary>
		public ObjectEventArgs() : base()
		{
			// Repaint is the default action whenever no action is given.
			_action = ActionType.Repaint;
		}

		/// <summary>
		/// Initializes a new instance of the ObjectEventArgs class.
		/// </summary>
		/// <param name="value">Object that passed to the event handler.</param>
		public ObjectEventArgs(object value) : base()
		{
			_action = ActionType.Repaint;
			_object = value;
		}

		/// <summary>
		/// Initializes a new instance of the ObjectEventArgs class.
		/// </summary>
		/// <param name="value">Object that passed to the event handler.</param>
		/// <param name="action">Indicates the action to perform after object changed.</param>
		public ObjectEventArgs(object value, ActionType action) : base()
		{
			_action = ActionType.Repaint;
			_object = value;
			// The last assignment wins, so the explicit action replaces the Repaint default.
			_action = action;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the action to perform after object changed.
		/// </summary>
		public ActionType Action
		{
			get { return _action; }
		}

		/// <summary>
		/// Gets the object to which the event is relate.
		/// </summary>
		public object Object
		{
			get { return _object; }
		}

		#endregion
	}
}
