using System;
using System.Collections;
using System.ComponentModel;

namespace VelmeTor.TreeView.Collections
{
	/// <summary>
	/// The base class for the collection of items.
	/// </summary>
	public class ObjectCollection : CollectionBase
	{ 
		#region Private members

		/// <summary>The owner of the collection.</summary>
		private object _owner;

		#endregion

		#region Public events

    /// <summary>
		/// Occurs when a new item is added to the ObjectCollection.
    /// </summary>
    public event ObjectCollectionEventHandler Added;
    /// <summary>
		/// Occurs before a new item is added to the ObjectCollection.
    /// </summary>
    public event ObjectCollectionCancelEventHandler Adding;
		/// <summary>
		/// Occurs when the ObjectCollection is cleared.
		/// </summary>
		public event EventHandler Cleared;
		/// <summary>
		/// Occurs before the ObjectCollection is cleared.
		/// </summary>
		public event CancelEventHandler Clearing;
		/// <summary>
		/// Occurs when the index of an item in the ObjectCollection has changed.
		/// </summary>
		public event ObjectCollectionEventHandler IndexChanged;
		/// <summary>
		/// Occurs when the ObjectCollection has removed an item.
		/// </summary>
		public event ObjectCollectionEventHandler Removed;
		/// <summary>
		/// Occurs before an item is removed from the ObjectCollection.
		/// </summary>
		public event ObjectCollectionCancelEventHandler Removing;

		#endregion

		#region Constructors

		/// <summary>Initializes a new instance of the ObjectCollection class.</summary>
		public ObjectCollection()
			: base(){}

		/// <summary>Initializes a new instance of the ObjectCollection class with
		/// the specified owner.
		/// </summary>
		/// <param name="owner">The owner the ObjectCollection belongs to.</param>
		public ObjectCollection(object owner):
			base()
		{
			// The owner is stored only for the Owner property; the collection itself does not use
			// it.
			_owner = owner;
		}
		#endregion

    #region Public methods

    /// <summary>
		/// Adds an item to the end of the current collection.
    /// </summary>
    /// <param name="value">The item to add to the current collection.</param>
		/// <returns>
		/// The position of item in the collection.
		/// </returns>
    public virtual int Add(object value)
    {
			// Stays -1 and is returned when an Adding handler cancels the add.
			int index = -1;

      if(value == null)
      {
        // The string fills the parameter name slot of ArgumentNullException, not its message.
        throw new ArgumentNullException("The value is null.");
      }

			// The index is still -1 here, since the final position is known only after List.Add.
			ObjectCollectionCancelEventArgs e1 = new ObjectCollectionCancelEventArgs(value, index, false);
			this.OnAdding(e1);
			if(!e1.Cancel)
			{
				// CollectionBase.List runs the OnInsert hooks, and List.Add returns the new
				// position.
				index = List.Add(value);
				this.OnAdded(new ObjectCollectionEventArgs(value, index));
			}

			return index;
    }

    /// <summary>
    /// Copies the elements of the specified array to the end of the collection.
    /// </summary>
    /// <param name="values">An array of type Object containing the objects to add to the collection.</param>
    public virtual void AddRange(object[] values)
    {
			if(values == null)
			{
				throw new ArgumentNullException("The values equals null.");
			}
			
			// Items are added one by one, so each raises Adding and Added and may be cancelled
			// alone; a null element throws after earlier ones were added.
			for(int i = 0; i < values.Length; i++)
      {
        this.Add(values[i]);
      }
    }

    /// <summary>
		/// Removes all objects from the collection.
    /// </summary>
    public virtual void Clear()
    {
			CancelEventArgs e = new CancelEventArgs();

			this.OnClearing(e);
			if(!e.Cancel)
			{
				// Removes through List one item at a time; neither Removing nor Removed is raised
				// for these items.
				while(this.Count > 0)
					List.RemoveAt(0);
        // Cleared is raised only when Clearing was not cancelled.
        this.OnCleared();
			}
    }

    /// <summary>
		/// Determines whether a specified object is in the collection.
    /// </summary>
		/// <param name="value">The object to locate in the collection.</param>
		/// <returns>
		/// True if value if found in the collection; otherwise, false
		/// </returns>
		public bool Contains(object value)
		{
			// Null is never stored, because Add and Insert reject it, so the lookup is skipped.
			if(value == null)
				return false;

			return List.Contains(value);
		}

		/// <summary>
		/// Searches for the specified object and returns the zero-based index
		/// of the first occurrence within the entire collection.
		/// </summary>
		/// <param name="value">The object to locate in the collection.</param>
		/// <returns>
		/// The zero-based index of the first occurrence of value within the entire collection,
		/// if found; otherwise, -1.
		/// </returns>
		public int IndexOf(object value)
		{
			if(value == null)
				return -1;

			return List.IndexOf(value);
		}

		/// <summary>
		/// Inserts the specified item at specified position.
		/// </summary>
		/// <param name="index">The zero-based index.</param>
		/// <param name="value">An item to be inserted.</param>
    public virtual void Insert(int index, object value)
    {
      if(value == null)
      {
        throw new ArgumentNullException("The value is null.");
      }

			// An out-of-range index is clamped instead of throwing: -3 becomes 0, and 10 in a list
			// of 4 becomes 4, which appends.
			if(index < 0)
				index = 0;
			if(index > List.Count)
				index = List.Count;

			// Insert raises the same Adding and Added events as Add, but with the clamped index.
			ObjectCollectionCancelEventArgs e = new ObjectCollectionCancelEventArgs(value, index, false);
			this.OnAdding(e);
			if(!e.Cancel)
			{			
				List.Insert(index, value);
				this.OnAdded(new ObjectCollectionEventArgs(value, index));
			}
    }

		#endregion

		#region Protected methods

		/// <summary>
		/// Raises the Added event.
		/// </summary>
		/// <param name="e">Arguments of the event.</param>
		protected virtual void OnAdded(ObjectCollectionEventArgs e)
		{
			if(Added != null)
			{
				Added(this, e);
			}
		}

		/// <summary>
		/// Raises the Adding event.
		/// </summary>
		/// <param name="e">Arguments of the event.</param>
		protected virtual void OnAdding(ObjectCollectionCancelEventArgs e)
		{
			if(Adding != null)
			{
				Adding(this, e);
			}
		}

		/// <summary>
		/// Raises the Cleared event.
		/// </summary>
		protected virtual void OnCleared()
		{
			if(Cleared != null)
			{
				Cleared(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Raises the Clearing event.
		/// </summary>
		/// <param name="e">Arguments of the event.</param>
		protected virtual void OnClearing(CancelEventArgs e)
		{
			if(Clearing != null)
			{
				Clearing(this, e);
			}
		}

		/// <summary>
		/// Raises the IndexChanged event.
		/// </summary>
		/// <param name="e">Arguments of the event.</param>
		protected virtual void OnIndexChanged(ObjectCollectionEventArgs e)
		{
			if(IndexChanged != null)
			{
				IndexChanged(this, e);
			}
		}

		/// <summary>
		/// Raises the Removed event.
		/// </summary>
		/// <param name="e">Arguments of the event.</param>
		protected virtual void OnRemoved(ObjectCollectionEventArgs e)
		{
			if(Removed != null)
			{
				Removed(this, e);
			}
		}

		/// <summary>
		/// Raises the Removing event.
		/// </summary>
		/// <param name="e">Arguments of the event.</param>
		protected virtual void OnRemoving(ObjectCollectionCancelEventArgs e)
		{
			if(Removing != null)
			{
				Removing(this, e);
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Removes the specified item.
		/// </summary>
		/// <param name="value">The object to remove from the collection.</param>
		/// <returns>
		/// True if value is found in the collection; otherwise false.
		/// </returns>
		public virtual bool Remove(object value)
		{
			// On an empty collection this returns false before the null check, so a null value
			// does not throw there.
			if(List.Count == 0){ return false; }
			
			if(value == null)
				throw new ArgumentNullException("The value is null");

			if(!this.Contains(value))
				return false;

			int index = IndexOf(value);

			// Index is the first occurrence; List.Remove also removes the first match, so the two
			// agree when duplicates exist.
			ObjectCollectionCancelEventArgs e = new ObjectCollectionCancelEventArgs(value, index, false);
			this.OnRemoving(e);
			if(!e.Cancel)
			{
				List.Remove(value);
				this.OnRemoved(new ObjectCollectionEventArgs(value, index));
			}

			// Returns true even when a Removing handler cancelled, since the item was found.
			return true;
		}

		/// <summary>
		/// Removes the item at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the item to remove.</param>
    public void RemoveAt(int index)
    {
      // An out-of-range index makes the indexer return null, so Remove either returns false on an
      // empty list or throws ArgumentNullException.
      this.Remove(this[index]);
    }

		/// <summary>
		/// Changes the position of an object in the collection to the specified index.
		/// </summary>
		/// <param name="value">An object to locate in the collection.</param>
		/// <param name="index">The new position of an object.</param>
    public void SetChildIndex(object value, int index)
    {
      if(List.Count > 0)
      {
        // If value is absent, currentIndex is -1 and the upward branch runs from -1.
        int currentIndex = IndexOf(value);

				// The target is clamped into range: -1 becomes 0, and 9 in a list of 5 becomes 4.
				if(index < 0)
					index = 0;
				if(index >= List.Count)
					index = (List.Count -1);

        if((index >= 0)&&(index < List.Count))
        {
          if(currentIndex < index)
					{
						// Moving forward shifts items down one place: from 1 to 3 in [A,B,C,D]
						// copies C to 1 and D to 2, then B to 3, giving [A,C,D,B].
						for(int i = currentIndex; i < index; i++)
						{
							List[i] = List[i+1];
						}
						List[index] = value;
						// IndexChanged reports only the moved item and its new index, not the
						// items that shifted.
						OnIndexChanged(new ObjectCollectionEventArgs(value, index));
					}
          else
            if(currentIndex > index)
						{
							// Moving back shifts items up one place: from 3 to 1 in [A,B,C,D]
							// gives [A,D,B,C].
							for(int i = currentIndex; i > index; i--)
							{
								List[i] = List[i-1];
							}
							List[index] = value;
							OnIndexChanged(new ObjectCollectionEventArgs(value, index));
						}
        }
      }
		}

		/// <summary>
		/// Sorts the collection using specified comparer.
		/// </summary>
		/// <param name="comparer">The System.IComparer to use when comparing elements.</param>
		public void Sort(IComparer comparer)
		{
			if((List.Count > 0) && (comparer != null))
			{
				// The items are copied out because Array.Sort needs an array; the list is then
				// refilled in sorted order.
				object[] values = new object[List.Count];
				for(int i = 0; i < List.Count; i++)
				{
					values[i] = List[i];
				}
				Array.Sort(values, comparer);
				// Clear and Add go through List, so the insert and clear hooks run, but no Adding,
				// Added or Cleared events are raised.
				List.Clear();
				for(int i = 0; i < values.Length; i ++)
				{
					List.Add(values[i]);
				}
			}
		}

		#endregion

    #region Properties

		/// <summary>
		/// Gets or sets the element at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the element to get or set.</param>
		/// <returns>
		/// The element at the specified index or null if index is out of range.
		/// </returns>
		public object this[int index]
    {
      get
      {
        // An out-of-range read returns null instead of throwing.
        if((index >= 0)&&(index < Count))
        {
          return List[index];
        }
        return null;
      }
      set
      {
        // An out-of-range write is ignored; an in-range write replaces the item without raising
        // any collection event and does not reject null.
        if((index >= 0)&&(index < Count))
        {
          List[index] = value;
        }
      }
		}

		/// <summary>
		/// Gets the owner of the collection.
		/// </summary>
		public object Owner
		{
			get{ return _owner; }
		}

    #endregion

  }
}
