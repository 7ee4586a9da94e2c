/*
 * Models a grid of cells stored column by column. Each column holds one cell per row, and a cell
 * position is a Point whose X is the row and whose Y is the column. Rows and columns are added or
 * inserted together, so every column keeps as many cells as there are rows. Insertion also shifts
 * the ParentCell merge links of the cells that move. UpdateLayout must run after structural or
 * size changes: it computes the table size, places every cell so that neighbours share one border
 * pixel, and then stretches each merge parent over the cells merged into it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace VelmeTor.TreeView.Containers
{
	[TypeConverter(typeof(ContentTableConverter))]
	public class ContentTable
	{
		private ContentTableColumnCollection _columns;
		private ContentTableRowCollection _rows;
		private ContentAlignment _align = ContentAlignment.MiddleLeft;
        private int _cellPadding = 0;
        private int _cellSpacing = 0;
		private int _colSize = 40;
		private int _fixedWidth = 0;
		private ContentObject _oRelated = null;
		private int _rowSize = 24;
		private Rectangle _tableBounds = Rectangle.Empty;
		private Size _tableSize = Size.Empty;

		public ContentTable()
		{
			_rows = new ContentTableRowCollection(this);
			_columns = new ContentTableColumnCollection(this);
		}

		/// <summary>
		/// With no rows yet, AddRow(0) creates the first row. Because the new column is already in
		/// Columns, AddRow also gives it its cell, which leaves a 1 by 1 table. Otherwise one empty
		/// cell is appended for each existing row. AddRow mirrors this, and the two calls cannot
		/// loop because each adds to its own collection before checking the other.
		/// </summary>
		public void AddColumn(int nWidth)
		{
			ContentTableColumn column = new ContentTableColumn(nWidth);
			_columns.Add(column);
			if (_rows.Count == 0)
			{
				this.AddRow(0);
			}
			else
			{
				for (int i = 0; i < _rows.Count; i++)
				{
					column.Cells.Add(new ContentTableCell());
				}
			}
		}

		/// <summary>
		/// Builds the cells for a column about to be inserted at nCol, before that column is placed
		/// in Columns. A new cell joins a merge when the cell to its left spans columns, or is
		/// merged into a parent that does, so inserting inside a horizontal span keeps the span
		/// whole.
		/// </summary>
		internal void AddColumnCells(ContentTableColumn col, int nCol)
		{
			bool merge = false;
			Point pos = new Point();
			ContentTableCell cell = null;
			for (int i = 0; i < _rows.Count; i++)
			{
				merge = false;
				pos = new Point(i, nCol);
				if (nCol > 0)
				{
					// _columns[nCol - 1] is still the column left of the insert point, because the
					// columns have not been shifted yet.
					cell = _columns[nCol - 1].Cells[i];
					if (cell.ContainedColumnCells > 0 || (cell.Merged && (this.GetCell(cell.ParentCell.X, cell.ParentCell.Y).ContainedColumnCells > 0)))
					{
						pos = cell.ParentCell;
						merge = true;
					}
				}
				col.AddCell(pos, Rectangle.Empty, new Point(i, nCol), merge);
			}
		}

		public void AddRow(int nHeight)
		{
			_rows.Add(new ContentTableRow(nHeight));
			if (_columns.Count == 0)
			{
				this.AddColumn(0);
			}
			else
			{
				for (int i = 0; i < _columns.Count; i++)
				{
					_columns[i].Cells.Add(new ContentTableCell());
				}
			}
		}

		/// <summary>
		/// Row counterpart of AddColumnCells. It makes one cell per column for a row about to be
		/// inserted at pos, merged into the parent of the cell above when that parent spans rows.
		/// The returned collection has no owner column; InsertRow puts its cells into place.
		/// </summary>
		internal ContentTableCellCollection AddRowCells(int pos)
		{
			ContentTableCell cell = null;
			bool merge = false;
			Point cellPos = new Point();
			ContentTableCellCollection cells = new ContentTableCellCollection(null);
			if (Columns.Count > 0)
			{
				for (int col = 0; col < Columns.Count; col++)
				{
					merge = false;
					cellPos = new Point(pos, col);
					if (pos > 0)
					{
						cell = this.GetCell(pos - 1, col);
						if (cell.ContainedRowCells > 0 || (cell.Merged && (this.GetCell(cell.ParentCell.X, cell.ParentCell.Y).ContainedRowCells > 0)))
						{
							cellPos = cell.ParentCell;
							merge = true;
						}
					}
					cell = Columns[col].AddCell(cellPos, Rectangle.Empty, new Point(pos, col), merge);
					cells.Add(cell);
				}
			}
			return cells;
		}

		/// <summary>
		/// Lookup by a (row, column) point, the same form ParentCell uses. Unlike the int overload,
		/// it does not check the indexes.
		/// </summary>
		internal ContentTableCell GetCell(Point cellPos)
		{
			return this.Columns[cellPos.Y].Cells[cellPos.X];
		}

		/// <summary>
		/// Returns null when either index is at or past the current row or column count.
		/// </summary>
		public ContentTableCell GetCell(int nRow, int nCol)
		{
			if ((nRow < _rows.Count) && (nCol < _columns.Count))
			{
                return _columns[nCol].Cells[nRow];
			}
			return null;
		}

		/// <summary>
		/// The new cells are built first, against the unshifted columns. Then Columns grows by one,
		/// and every column from the end down to nCol + 1 takes its left neighbour, so each column
		/// is copied before its slot is reused. Moved cells whose merge parent sits at or right of
		/// nCol have their parent column raised by one.
		/// </summary>
		public ContentTableColumn InsertColumn(int nCol, int nWidth)
		{
			ContentTableColumn column = new ContentTableColumn(nWidth);
			this.AddColumnCells(column, nCol);
			this.Columns.Add(column);
			for (int i = _columns.Count - 1; i > nCol; i--)
			{
				_columns[i] = _columns[i - 1];
				for (int j = 0; j < _rows.Count; j++)
				{
					if (nCol <= this.GetCell(j, i).ParentCell.Y)
					{
						this.GetCell(j, i).ParentCell = new Point(this.GetCell(j, i).ParentCell.X, this.GetCell(j, i).ParentCell.Y + 1);
					}
				}
			}
			_columns[nCol] = column;
			return column;
		}

		/// <summary>
		/// Works like InsertColumn across rows. Because cells live inside the columns, every
		/// column's cell list is shifted down one slot from the end to nRow + 1, and the prepared
		/// cells then fill slot nRow.
		/// </summary>
		public ContentTableRow InsertRow(int nRow, int nHeight)
		{
			ContentTableRow row = new ContentTableRow(nHeight);
			ContentTableCellCollection cells = this.AddRowCells(nRow);
			this.Rows.Add(row);
			for (int i = Rows.Count - 1; i > nRow; i--)
			{
				Rows[i] = Rows[i - 1];
				if (Columns.Count > 0)
				{
					for (int j = 0; j < Columns.Count; j++)
					{
						Columns[j].Cells[i] = this.GetCell(i - 1, j);
						// Parents at or below nRow move down one row along with the cells they
						// head.
						if (nRow <= this.GetCell(i, j).ParentCell.X)
						{
							this.GetCell(i, j).ParentCell = new Point(this.GetCell(i, j).ParentCell.X + 1, this.GetCell(i, j).ParentCell.Y);
						}
					}
				}
			}
			Rows[nRow] = row;
			if (Columns.Count > 0)
			{
				for (int k = 0; k < Columns.Count; k++)
				{
					Columns[k].Cells[nRow] = cells[k];
				}
			}
			return row;
		}

		/// <summary>
		/// Each column adds width - 1 + spacing, and spacing - 1 is then removed once. Two 40-pixel
		/// columns with spacing 2 give 41 + 41 - 1 = 81; with spacing 0 they give 79, because the
		/// columns share one pixel. Heights are computed the same way.
		/// </summary>
		public void UpdateLayout()
		{
			Point oPos;
            _tableSize = Size.Empty;
			for (int i = 0; i < _columns.Count; i++)
			{
				_tableSize.Width += (_columns[i].Width - 1) + _cellSpacing;
			}
			if (_columns.Count > 0)
			{
				_tableSize.Width -= _cellSpacing - 1;
			}
			for (int j = 0; j < _rows.Count; j++)
			{
				_tableSize.Height += (_rows[j].Height - 1) + _cellSpacing;
			}
			if (_rows.Count > 0)
			{
				_tableSize.Height -= _cellSpacing - 1;
			}
			// Cells are placed from the table's top-left corner, and each next column starts width
			// + spacing - 1 further right. With width 40 and spacing 2, the second column starts
			// at x + 41 and ends at x + 80, which matches the computed width.
			Point pos = _tableBounds.Location;
			Point startPos = pos;
			for (int r = 0; r < _rows.Count; r++)
			{
				for (int c = 0; c < _columns.Count; c++)
				{
					ContentTableCell cell = this.GetCell(r, c);
					cell.Bounds = new Rectangle(startPos, new Size(_columns[c].Width, _rows[r].Height));
					// Content rectangles with no area are left where they are. The others keep
					// their size and move to the cell corner plus CellPadding.
					if ((cell.ContentBounds.Width > 0) && (cell.ContentBounds.Height > 0))
					{
                        cell.ContentBounds = new Rectangle(new Point(startPos.X + _cellPadding, startPos.Y + _cellPadding), cell.ContentBounds.Size);
					}
					cell.Position = new Point(r, c);
					startPos.X += (_columns[c].Width + _cellSpacing) - 1;
				}
				startPos.X = pos.X;
				startPos.Y += (_rows[r].Height + _cellSpacing) - 1;
			}
			_tableBounds = new Rectangle(_tableBounds.Location, _tableSize);
			// For each merged cell, the parent's bounds grow to reach this cell. The code sums
			// width plus spacing over non-zero columns and removes one shared pixel per border
			// crossed. Parent at column 0, merged cell at column 1, widths 40, spacing 2: nWidth
			// is 84 - 1 = 83, so the parent becomes 81 wide. Heights follow the same rule, and a
			// parent's bounds only ever grow here.
			for (int q = 0; q < _rows.Count; q++)
			{
				for (int s = 0; s < _columns.Count; s++)
				{
					ContentTableCell cell = this.GetCell(q, s);
					if (cell.Merged)
					{
						oPos = cell.ParentCell;
						ContentTableCell parentCell = this.GetCell(oPos.X, oPos.Y);
						Rectangle oRect = parentCell.Bounds;
						int nWidth = 0;
						for (int t = oPos.Y; t <= s; t++)
						{
							if (_columns[t].Width > 0)
							{
								nWidth += _columns[t].Width + _cellSpacing;
							}
						}
						nWidth -= s - oPos.Y;
						if (oRect.Width <= (nWidth - _cellSpacing))
						{
							parentCell.Bounds = new Rectangle(parentCell.Bounds.X, parentCell.Bounds.Y, nWidth - _cellSpacing, parentCell.Bounds.Height);
						}
						int nHeight = 0;
						for (int u = oPos.X; u <= q; u++)
						{
							if (_rows[u].Height > 0)
							{
								nHeight += _rows[u].Height + _cellSpacing;
							}
						}
						nHeight -= q - oPos.X;
						if (oRect.Height <= (nHeight - _cellSpacing))
						{
							parentCell.Bounds = new Rectangle(parentCell.Bounds.X, parentCell.Bounds.Y, parentCell.Bounds.Width, nHeight - _cellSpacing);
						}
					}
				}
			}
		}

		/// <summary>
		/// 0x10 is the value of ContentAlignment.MiddleLeft, which is the field's starting value.
		/// </summary>
		[DefaultValue(0x10)]
		public ContentAlignment Alignment
		{
			get
			{
				return _align;
			}
			set
			{
				if (_align != value)
				{
					_align = value;
				}
			}
		}

		public Rectangle Bounds
		{
			get
			{
				return _tableBounds;
			}
			set
			{
				if (_tableBounds != value)
				{
					_tableBounds = value;
				}
			}
		}

        [DefaultValue(0), Description("Specifies the amount of space between the cell content and cell margins, in pixels.")]
		public int CellPadding
		{
			get
			{
				return _cellPadding;
			}
			set
			{
                // Values outside 0 to 255 are ignored without an error; CellSpacing uses the same
                // rule.
                if ((_cellPadding != value) && ((value >= 0) && (value <= 0xff)))
				{
					_cellPadding = value;
				}
			}
		}

        [DefaultValue(0), NotifyParentProperty(true), Description("Specifies the amount of space between cells, in pixels.")]
		public int CellSpacing
		{
			get
			{
				return _cellSpacing;
			}
			set
			{
                if ((_cellSpacing != value) && ((value >= 0) && (value <= 0xff)))
				{
					_cellSpacing = value;
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Browsable(false), DefaultValue((string) null)]
		public ContentTableColumnCollection Columns
		{
			get
			{
				if (_columns == null)
				{
					_columns = new ContentTableColumnCollection(this);
				}
				return _columns;
			}
		}

		[DefaultValue(0), Description("Specifies the predefined width of table, in pixels.")]
		public int FixedWidth
		{
			get
			{
				return _fixedWidth;
			}
			set
			{
				if (_fixedWidth != value)
				{
					_fixedWidth = value;
				}
			}
		}

		[Description("Specifies default column width, in pixels."), DefaultValue(40)]
		public int PreferredColumnWidth
		{
			get
			{
				return _colSize;
			}
			set
			{
				// Values outside 4 to 1600 are ignored without an error; PreferredRowHeight uses
				// the same range.
				if ((value > 3) && (value <= 0x640))
				{
					_colSize = value;
				}
			}
		}

		[Description("Specifies default row height, in pixels."), DefaultValue(0x18)]
		public int PreferredRowHeight
		{
			get
			{
				return _rowSize;
			}
			set
			{
				if ((value > 3) && (value <= 0x640))
				{
					_rowSize = value;
				}
			}
		}

		public ContentObject RelatedObject
		{
			get
			{
				return _oRelated;
			}
			set
			{
				_oRelated = value;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), DefaultValue((string) null)]
		public ContentTableRowCollection Rows
		{
			get
			{
				if (_rows == null)
				{
					_rows = new ContentTableRowCollection(this);
				}
				return _rows;
			}
		}

		[Browsable(false)]
		public Size Size
		{
			get
			{
				return _tableSize;
			}
			set
			{
				// Overwritten on every UpdateLayout.
				_tableSize = value;
			}
		}
	}


	/// <summary>
	/// One table cell. UpdateLayout writes its Bounds, ContentBounds and Position, while Merged,
	/// ParentCell and the two Contained counts describe spans. ParentCell holds a (row, column)
	/// point, following the table's convention.
	/// </summary>
	[TypeConverter(typeof(ContentTableCellConverter))]
	public class ContentTableCell
	{
		private ContentAlignment _alignment = ContentAlignment.TopLeft;
		private Rectangle _bounds = Rectangle.Empty;
		private int _containedColumnCells;
		private int _containedRowCells;
		private object _content;
		private Rectangle _contentBounds = Rectangle.Empty;
		private bool _merged;
		private Point _parentCell;
		private Point _position;
		private ContentObject _relatedObject;
		private Point _startPos = Point.Empty;

		public ContentTableCell()
		{ }

		/// <summary>
		/// 1 is the value of ContentAlignment.TopLeft, which matches the field's starting value.
		/// </summary>
		[DefaultValue(1)]
		public ContentAlignment Alignment
		{
			get
			{
				return this._alignment;
			}
			set
			{
				this._alignment = value;
			}
		}

		public Rectangle Bounds
		{
			get
			{
				return this._bounds;
			}
			set
			{
				if (this._bounds != value)
				{
					this._bounds = value;
				}
			}
		}

		/// <summary>
		/// A value above zero marks the cell as the head of a horizontal span. AddColumnCells
		/// checks it so that a column inserted inside the span joins the merge; ContainedRowCells
		/// plays the same role for rows.
		/// </summary>
		[DefaultValue(0)]
		public int ContainedColumnCells
		{
			get
			{
				return this._containedColumnCells;
			}
			set
			{
				if (this._containedColumnCells != value)
				{
					this._containedColumnCells = value;
				}
			}
		}

		[DefaultValue(0)]
		public int ContainedRowCells
		{
			get
			{
				return this._containedRowCells;
			}
			set
			{
				if (this._containedRowCells != value)
				{
					this._containedRowCells = value;
				}
			}
		}

		[DefaultValue((string) null)]
		public object Content
		{
			get
			{
				return this._content;
			}
			set
			{
				if (this._content != value)
				{
					this._content = value;
				}
			}
		}

		public Rectangle ContentBounds
		{
			get
			{
				return this._contentBounds;
			}
			set
			{
				if (this._contentBounds != value)
				{
					this._contentBounds = value;
				}
			}
		}

		[DefaultValue(false)]
		public bool Merged
		{
			get
			{
				return this._merged;
			}
			set
			{
				if (this._merged != value)
				{
					this._merged = value;
				}
			}
		}

		public Point ParentCell
		{
			get
			{
				return this._parentCell;
			}
			set
			{
				if (this._parentCell != value)
				{
					this._parentCell = value;
				}
			}
		}

		public Point Position
		{
			get
			{
				return this._position;
			}
			set
			{
				if (this._position != value)
				{
					this._position = value;
				}
			}
		}

		public ContentObject RelatedObject
		{
			get
			{
				return this._relatedObject;
			}
			set
			{
				this._relatedObject = value;
			}
		}

		public Point StartPos
		{
			get
			{
				return _startPos;
			}
			set
			{
				_startPos = value;
			}
		}
	}

}
