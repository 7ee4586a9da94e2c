/*
 * Keeps the cells of one table column in a CollectionBase list, in row order. Add, Insert, Remove
 * and the indexer setter reject null cells. The owner column is only stored for Parent and may be
 * null, as it is for the temporary collection built when a row is inserted.
 */
using System;
using System.Collections;

namespace VelmeTor.TreeView.Containers
{

	public class ContentTableCellCollection : CollectionBase
	{
		private ContentTableColumn _column;

		public ContentTableCellCollection(ContentTableColumn owner)
		{
			_column = owner;
		}

		public void Add(ContentTableCell cell)
		{
			if (cell == null)
			{
				throw new ArgumentNullException("The cell is null.");
			}
			List.Add(cell);
		}

		/// <summary>
		/// Adds the cells in array order through Add, so a null element throws only after the
		/// earlier elements have already been added.
		/// </summary>
		public void AddRange(ContentTableCell[] cells)
		{
			if (cells == null)
			{
				throw new ArgumentNullException("The value of cells equals null.");
			}
			for (int i = 0; i < cells.Length; i++)
			{
				this.Add(cells[i]);
			}
		}

		/// <summary>
		/// Accepts null and just reports whether null is in the list.
		/// </summary>
		public bool Contains(ContentTableCell cell)
		{
			return List.Contains(cell);
		}

		public int IndexOf(ContentTableCell cell)
		{
			if (cell == null)
			{
				throw new ArgumentException("The cell is not a ContentTableCell object");
			}
			return List.IndexOf(cell);
		}

		public void Insert(int index, ContentTableCell cell)
		{
			if (cell == null)
			{
				throw new ArgumentException("The cell is not a ContentTableCell object");
			}
			List.Insert(index, cell);
		}

		public void Remove(ContentTableCell cell)
		{
			if (cell == null)
			{
				throw new ArgumentNullException("The cell is null");
			}
			List.Remove(cell);
		}

		/// <summary>
		/// A negative index is read as 0. The setter writes only when the new reference differs
		/// from the stored one.
		/// </summary>
		public ContentTableCell this[int index]
		{
			get
			{
				if (index < 0)
				{
					index = 0;
				}
				else if (index > Count)
				{
					index = Count;
				}
				return (ContentTableCell) List[index];
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentException("The value is not a ContentTableCell object");
				}
				if (index < 0)
				{
					index = 0;
				}
				else if (index > Count)
				{
					index = Count;
				}
				if (List[index] != value)
				{
					List[index] = value;
				}
			}
		}

		public ContentTableColumn Parent
		{
			get
			{
				return _column;
			}
			set
			{
				_column = value;
			}
		}
	}

}
