using System;
using System.Collections;
using System.Windows.Forms;
namespace VelmeTor.TreeView.Containers
{
    using System.ComponentModel.Design.Serialization;

    /// <summary>
    /// Typed CollectionBase wrapper for rows. Add accepts the same row more than once.
    /// </summary>
    public class ContentTableRowCollection : CollectionBase
    {
        /// <summary>
        /// Only the constructor rejects a null owner. Parent can later be set to anything.
        /// </summary>
        private  ContentTable _table;

        /// <summary>
        /// Initializes a new instance of the ContentTableRowCollection class.
        /// </summary>
        /// <param name="owner"></param>
        public ContentTableRowCollection(ContentTable owner)
        {
            if (owner == null)
            {
                throw new ArgumentNullException(@"owner");
            }
            _table = owner; 
        }

        /// <summary>
        /// Add a new ControlContentRowObject to the collection
        /// </summary>
        /// <param name="row">The contentTableRowObject object.</param>
        public int Add(ContentTableRow row)
        {
            if (row == null)
            {
                throw new ArgumentNullException("The row is null.");
            }
            // Returns the zero-based position of the new row.
            return List.Add(row);
        }

        /// <summary>
        /// Add the ControlContentRowObjects to the collection.
        /// </summary>
        /// <param name="rows">The ControlContentRowObjects.</param>
        public void AddRange(ContentTableRow[] rows)
        {
            if (rows == null) throw new ArgumentNullException("The value of rows equals null.");
            // A null element throws midway, leaving the rows before it in the collection.
            for (int i = 0; i < rows.Length; i++) Add(rows[i]);
        }

        /// <summary>
        /// Determine if the collection contains a specific row object.
        /// </summary>
        /// <param name="row">The ControlContentRowObject to search for in the collection.</param>
        public bool Contains(ContentTableRow row)
        {
            // Null yields false instead of an exception.
            return List.Contains(row);
        }

        /// <summary>
        /// Return the index of a specific row object in the collection.
        /// </summary>
        /// <param name="row">The ControlContentRowObject to find in the collection.</param>
        public int IndexOf(ContentTableRow row)
        {
            if (row == null)
            {
                throw new ArgumentException("The row is not a ContentTableRow object");
            }
            return List.IndexOf(row);
        }

        /// <summary>
        /// Insert a row into the collection.
        /// </summary>
        /// <param name="index">Zero-based index where the row should be inserted.</param>
        /// <param name="row">The ControlContentRowObject to be inserted.</param>
        public void Insert(int index, ContentTableRow row)
        {
            if (row == null)
            {
                throw new ArgumentException("The row is not a ContentTableRow object");
            }
            List.Insert(index, row);
        }

        /// <summary>
        /// Remove a specific row object from the collection.
        /// </summary>
        /// <param name="row">The ControlContentRowObject to remove from the collection.</param>
        public void Remove(ContentTableRow row)
        {
            if (row == null)
            {
                throw new ArgumentNullException("The row is null");
            }
            // CollectionBase raises ArgumentException if the row is not present.
            List.Remove(row);
        }
        
        public ContentTableRow this[int index]
        {
            get
            {
                return ((ContentTableRow)(List[index]));
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentException("The value is not a ContentTableRow object");
                }
                // Indexes are pulled into 0..Count before the stored row is read. Storing the row
                // already at that position does nothing.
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
