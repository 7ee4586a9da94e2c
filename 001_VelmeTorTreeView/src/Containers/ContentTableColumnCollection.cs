using System;
using System.Collections;
using System.Windows.Forms;
namespace VelmeTor.TreeView.Containers
{
    using System.ComponentModel.Design.Serialization;

    /// <summary>
    /// Typed wrapper over CollectionBase. Add does not look for an existing entry, so the same
    /// column can be stored twice.
    /// </summary>
    public class ContentTableColumnCollection : CollectionBase
    {
        /// <summary>
        /// Only the constructor rejects a null owner. The Parent setter accepts any value.
        /// </summary>
        private  ContentTable _table;

        /// <summary>
        /// Initializes a new instance of the ContentTableColumnCollection class.
        /// </summary>
        /// <param name="owner"></param>
        public ContentTableColumnCollection(ContentTable owner)
        {
            if (owner == null)
            {
                throw new ArgumentNullException(@"owner");
            }
            _table = owner; 
        }

        /// <summary>
        /// Add a new ControlContentColumnObject to the collection
        /// </summary>
        /// <param name="col">The contentTableColumnObject object.</param>
        public int Add(ContentTableColumn col)
        {
            // Returns the zero-based index the column was stored at.
            if (col == null)
            {
                throw new ArgumentNullException("The col is null.");
            }
            return List.Add(col);
        }

        /// <summary>
        /// Add the ControlContentColumnObjects to the collection.
        /// </summary>
        /// <param name="columns">The ControlContentColumnObjects.</param>
        public void AddRange(ContentTableColumn[] columns)
        {
            // Columns are added one at a time, so a null element throws after the earlier ones are
            // already in the collection.
            if (columns == null) throw new ArgumentNullException("The value of columns equals null.");
            for (int i = 0; i < columns.Length; i++) Add(columns[i]);
        }

        /// <summary>
        /// Determine if the collection contains a specific column object.
        /// </summary>
        /// <param name="col">The ControlContentColumnObject to search for in the collection.</param>
        public bool Contains(ContentTableColumn col)
        {
            // A null argument returns false rather than throwing.
            return List.Contains(col);
        }

        /// <summary>
        /// Return the index of a specific column object in the collection.
        /// </summary>
        /// <param name="col">The ControlContentColumnObject to find in the collection.</param>
        public int IndexOf(ContentTableColumn col)
        {
            if (col == null)
            {
                throw new ArgumentException("The col is not a ContentTableColumn object");
            }
            return List.IndexOf(col);
        }

        /// <summary>
        /// Insert a column into the collection.
        /// </summary>
        /// <param name="index">Zero-based index where the column should be inserted.</param>
        /// <param name="col">The ControlContentColumnObject to be inserted.</param>
        public void Insert(int index, ContentTableColumn col)
        {
            if (col == null)
            {
                throw new ArgumentException("The col is not a ContentTableColumn object");
            }
            List.Insert(index, col);
        }

        /// <summary>
        /// Remove a specific column object from the collection.
        /// </summary>
        /// <param name="col">The ControlContentColumnObject to remove from the collection.</param>
        public void Remove(ContentTableColumn col)
        {
            if (col == null)
            {
                throw new ArgumentNullException("The col is null");
            }
            // CollectionBase throws ArgumentException when the column is not in the collection.
            List.Remove(col);
        }


        public ContentTableColumn this[int index]
        {
            get
            {
                return ((ContentTableColumn)(List[index]));
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentException("The value is not a ContentTableColumn object");
                }
                // The index is clamped to the range 0..Count before the stored item is read and
                // compared. Assigning the item already at that index returns without change.
                if (index < 0)
                {
                    index = 0;
                }
                else if (index > Count)
                {
                    index = Count;
                }
                if (List[index].Equals(value)) return;
                List[index] = value;
            }
        }

        /// <summary>
        /// Gets or sets the ControlContentTable associated with the collection
        /// </summary>
        public ContentTable Parent
        {
            get
            {
                return _table;
            }
            set
            {
                _table = value;
            }
        }
    }
}
