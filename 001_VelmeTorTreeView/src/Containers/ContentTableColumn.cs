/*
 * Describes one column of a content table: a set of width values in pixels or percent, a size mode
 * and a list of cells. Cells are created through AddCell, which fills in bounds and grid data and
 * appends them to the collection that the Cells getter builds on first use. The width setters only
 * store their value and raise no event, so nothing here tells a layout that a width changed.
 * Designer serialization goes through ContentTableColumnConverter, which rebuilds a column with
 * the parameterless constructor and then sets the properties that differ from their DefaultValue.
 */
using System;
using System.ComponentModel;
namespace VelmeTor.TreeView.Containers
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Because the converter names the parameterless constructor, a column made with
    /// ContentTableColumn(120) comes back from designer code as new ContentTableColumn() followed
    /// by Width = 120.
    /// </summary>
    [TypeConverter(typeof(ContentTableColumnConverter))]
    public class ContentTableColumn
    {

        #region Внутренние поля

        /// <summary>
        /// None of the width fields is range-checked or compared with another, so negative values
        /// or a MinWidth larger than FixedWidth are stored as given.
        /// </summary>
        private int _absoluteWidth;
        private HorizontalAlignment _alignment;
        /// <summary>
        /// Stays null until Cells is first read.
        /// </summary>
        private ContentTableCellCollection _cells;
        private int _contentWidth;
        /// <summary>
        /// Reached only through the internal Deleted property; nothing in this class reads it.
        /// </summary>
        private bool _deleted;
        private int _fixedWidth;
        private int _minWidth;
        private int _percentWidth;
        private int _remWidth;
        private SizeType _sizeType;
        private int _width;
        #endregion
        /// <summary>
        /// Создаём экземпляр объекта
        /// </summary>
        public ContentTableColumn()
        {
            // 40 matches DefaultValue(40) on Width, so the designer writes Width only when it
            // differs from 40.
            _width = 40;
        }

        /// <summary>
        /// Создаём колонку с определённой шириной
        /// </summary>
        /// <param name="width">Ширина колонки</param>
        public ContentTableColumn(int width)
        {
            _width = 40;
            _width = width;
        }

        /// <summary>
        /// Adds a cell that knows only its parent point and bounds; Position and Merged keep
        /// whatever the cell starts with. The cell is returned so the caller can keep setting it
        /// up.
        /// </summary>
        internal ContentTableCell AddCell(Point parentCell, Rectangle rect)
        {
            var cell = new ContentTableCell();
            cell.ParentCell = parentCell;
            cell.Bounds = rect;
            Cells.Add(cell);
            return cell;
        }

        /// <summary>
        /// Full form that also records the cell's grid position and merged flag. No check is made
        /// for an existing cell at the same position, so calling it twice adds two cells.
        /// </summary>
        internal ContentTableCell AddCell(Point parentCell, Rectangle rect, Point cellPos, bool merged)
        {
            var cell = new ContentTableCell();
            cell.ParentCell = parentCell;
            cell.Bounds = rect;
            cell.Position = cellPos;
            cell.Merged = merged;
            Cells.Add(cell);
            return cell;
        }

        #region Свойства
        [Description("Specifies the absolute width of column content, in pixels."), DefaultValue(0)]
        public int AbsoluteWidth
        {
            get
            {
                return _absoluteWidth;
            }
            set
            {
                // Equal values return early; the setter raises no event either way.
                if (_absoluteWidth.Equals(value)) return;
                _absoluteWidth = value;
            }
        }

        /// <summary>
        /// 0 is HorizontalAlignment.Left.
        /// </summary>
        [DefaultValue(0), Description("The alignment of the controls that will be placed in column's cells")]
        public HorizontalAlignment Alignment
        {
            get
            {
                return _alignment;
            }
            set
            {
                _alignment = value;
            }
        }

        /// <summary>
        /// Content visibility makes the designer write the cells into this existing collection
        /// instead of assigning a new one; the property has no setter.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ContentTableCellCollection Cells
        {
            get
            {
                if (_cells == null)
                {
                    // The collection is given this column as its owner.
                    _cells = new ContentTableCellCollection(this);
                }
                return _cells;
            }
        }

        [DefaultValue(0), Description("Specifies the width of column content, in pixels.")]
        public int ContentWidth
        {
            get
            {
                return _contentWidth;
            }
            set
            {
                if (_contentWidth.Equals(value)) return;
                _contentWidth = value;
            }
        }

        /// <summary>
        /// Определяет, не удалена ли колонка
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal bool Deleted
        {
            get
            {
                return _deleted;
            }
            set
            {
                _deleted = value;
            }
        }

        /// <summary>
        /// Specifies the predefined width of column, in pixels.
        /// </summary>
        [DefaultValue(0), Description("Specifies the predefined width of column, in pixels.")]
        public int FixedWidth
        {
            get
            {
                return _fixedWidth;
            }
            set
            {
                if (_fixedWidth.Equals(value)) return;
                _fixedWidth = value;
            }
        }

        /// <summary>
        /// Specifies the minimal width of column, in pixels.
        /// </summary>
        [Description("Specifies the minimal width of column, in pixels."), DefaultValue(0)]
        public int MinWidth
        {
            get
            {
                return _minWidth;
            }
            set
            {
                if (_minWidth.Equals(value)) return;
                _minWidth = value;
            }
        }

        /// <summary>
        /// No range check, so values above 100 or below 0 are kept.
        /// </summary>
        [DefaultValue(0)]
        public int PercentWidth
        {
            get
            {
                return _percentWidth;
            }
            set
            {
                if (_percentWidth.Equals(value)) return;
                _percentWidth = value;
            }
        }

        [DefaultValue(0)]
        public int RemWidth
        {
            get
            {
                return _remWidth;
            }
            set
            {
                if (_remWidth.Equals(value)) return;
                _remWidth = value;
            }
        }

        /// <summary>
        /// 0 is SizeType.AutoSize, the zero member of the Windows Forms SizeType enum.
        /// </summary>
        [DefaultValue(0), Description("Specifies the type of column size.")]
        public SizeType SizeType
        {
            get
            {
                return _sizeType;
            }
            set
            {
                _sizeType = value;
            }
        }

        /// <summary>
        /// Specifies the width of column, in pixels.
        /// </summary>
        [DefaultValue(40), Description("Specifies the width of column, in pixels.")]
        public int Width
        {
            get
            {
                return _width;
            }
            set
            {
                if (_width.Equals(value)) return;
                _width = value;
            }
        }
        #endregion
    }
}
