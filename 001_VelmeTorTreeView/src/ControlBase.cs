using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Xml;
using VelmeTor.TreeView.Collections;
using VelmeTor.TreeView.Containers;
using VelmeTor.TreeView.Containers.Collections;
using VelmeTor.TreeView.Containers.Style;
using VelmeTor.TreeView.Drawing;
using VelmeTor.TreeView.Style;

namespace VelmeTor.TreeView
{
	/// <summary>
	/// Provides an abstract base class for a view control that displays items as a list.
	/// </summary>
	public abstract class ControlBase : Control, ISupportInitialize
	{
		#region | Private fields |

		private bool				_allowDrag;
		private Image				_backgroundImage;
		/// <summary>
		/// Picks the rectangle DrawControlBackground fills with the background image: displayRect,
		/// the whole client area, for Control, or the border-inset clientRect for Client.
		/// </summary>
		private	BackgroundImageSpace _backImageSpace;
		/// <summary>
		/// The user-set styles. Their setters subscribe OnStyleChanged and Dispose unsubscribes.
		/// Painting reads the merged copies currentColorStyle and currentFormatStyle, which
		/// UpdateColorStyle and UpdateFormatStyle rebuild from these.
		/// </summary>
		private	ControlColorStyle	_colorStyle;
		private bool				_designOnly;
		private	DragDropMode		_dragDropMode;
		private bool				_dragDropReorder;
		private	FadingEffect		_fadingEffect;
		private	FadingSpeed			_fadingSpeed;
		private	ControlFormatStyle	_formatStyle;
        private bool _showDropMarker;
		private	bool				_useTheme;
		private	VisualStyle			_visualStyle;

		#endregion

		#region | Protected fields |

        protected static LicenseContext _lastDesignContext;
        protected static License _license;
        protected static bool _licenseChecked;
        /// <summary>
        /// Nesting depths rather than flags: each Suspend call adds one, each Resume call takes one
        /// off without going below zero, and only the call that brings a depth back to zero
        /// invalidates or runs UpdateLayout again.
        /// </summary>
        protected int allowPaint;
		protected int allowUpdate;
		/// <summary>
		/// clientRect is displayRect inset for the border by UpdateLayout; DrawControlText and
		/// Client-space background images use it, and GetClientRect returns it.
		/// </summary>
		protected Rectangle clientRect;
        private System.ComponentModel.IContainer components;
		/// <summary>
		/// Rebuilt from defaults, theme colors and the user styles on every OnPaint, so anything
		/// written into these objects directly lasts only until the next paint.
		/// </summary>
		protected	ControlColorStyle	currentColorStyle;
		protected	ControlFormatStyle	currentFormatStyle;
        protected int daysLeft;
		protected Rectangle displayRect;
		protected ObjectCollection dragCollection;
		protected bool draggingStarted;
		protected object dragObject;
		protected bool dragOverInProcess;
		protected Rectangle dragRect;
		protected ImageList imgHeaderVista;
		protected ImageList imgHeaderXP;
		protected ImageList imgItem;
		/// <summary>
		/// Compared by reference in DrawTextObject and DrawHyperLinkObject to pick hover colors;
		/// only the object that is this exact instance is drawn as hovered.
		/// </summary>
		protected	ContentObject _hoverObject;
		protected	ContentObject prevHoverObject;

        protected bool xmlAllowImageAnimation;
        private bool xmlAllowWrap;
        private Assembly xmlAssembly;
        private string xmlAssemblyName = String.Empty;
        protected int xmlColIndex;
        protected float xmlColWidth;
        protected ContentObjectCollection xmlContainers;
        /// <summary>
        /// The area the content is laid out in. Top-level percent widths, the width of a container
        /// with no parent and xmlContentSize are all measured from it.
        /// </summary>
        protected Rectangle xmlContentArea = Rectangle.Empty;
        /// <summary>
        /// Grown by EndContainerLayout to the right and bottom extent of each closed container plus
        /// its margins, measured from xmlContentArea's origin.
        /// </summary>
        protected Size xmlContentSize = Size.Empty;
        /// <summary>
        /// The table cell whose content is being placed. Objects placed while it is set record it
        /// as ParentCell, which UpdateCellContent and UpdateCellAlignment use to find them again.
        /// </summary>
        protected ContentTableCell xmlCurrentCell;
        protected ContentObject xmlCurrentContainer;
        protected Control xmlCurrentControl;
        protected Image xmlCurrentImage;
        protected ContentObject xmlCurrentObject;
        /// <summary>
        /// While parsing, the open element new objects are attached to. During layout, the object
        /// whose StartPos, ObjectPos (the insertion cursor) and EndPos (the right limit and bottom
        /// reached) new objects are placed against. Font and font-style objects are not pushed here
        /// during layout, so text inside them is still placed against the enclosing container.
        /// </summary>
        protected ContentObject xmlCurrentParent;
        protected ContentTableRow xmlCurrentRow;
        /// <summary>
        /// Set by EndObjectLayout to a closing font or font-style object so that EndFontLayout and
        /// EndFontStyleLayout can bring back the style of its parent.
        /// </summary>
        protected ContentObject xmlCurrentStyleObject;
        protected ContentTable xmlCurrentTable;
        protected Point xmlEndPos = Point.Empty;
        /// <summary>
        /// Index in xmlObjects of the first object on the current line whose vertical position
        /// ReCalcContentObjectLayout has not yet settled. Line breaks and block boundaries settle
        /// from here and move it to the end of the list.
        /// </summary>
        protected int xmlFirstIndex;
        protected string xmlHAlign = String.Empty;
        protected string xmlHyperlink = String.Empty;
        protected ContentObject xmlHyperlinkObject;
        /// <summary>
        /// Width and height of the line being filled. Its height is what ReCalcContentObjectLayout
        /// stretches text to and bottom-aligns images and controls against; it is emptied at each
        /// new line.
        /// </summary>
        protected SizeF xmlLineSize = SizeF.Empty;
        /// <summary>
        /// Widest unbreakable item met while laying out a cell: longest word, image or control with
        /// margins, or a container's minimum. AdjustCellContent turns it into the column's
        /// MinWidth.
        /// </summary>
        private int xmlMinColWidth;
        /// <summary>
        /// Extra vertical gap, in pixels, that a br element adds below the current line in
        /// StartBreakLayout.
        /// </summary>
        protected int xmlNewLineSpace = 3;
        protected Point xmlObjectPos = Point.Empty;
        /// <summary>
        /// Flat, ordered result of layout: every placed object with its final bounds, in document
        /// order. DrawObjects is given this kind of list.
        /// </summary>
        protected ContentObjectCollection xmlObjects;
        protected string xmlObjID = String.Empty;
        protected Size xmlObjSize = Size.Empty;
        /// <summary>
        /// The style in force. Elements change it while they are open, and UpdateContentObjectStyle
        /// copies a parent's style back into it when they close; new objects copy it through
        /// UpdateStyle.
        /// </summary>
        protected ContentObjectStyle xmlObjStyle;
        private ContentObjectStyleCollection xmlObjStyleList;
        protected ContentObjectType xmlObjType = ContentObjectType.Text;
        protected ContentObject xmlParentObject;
        /// <summary>
        /// Width and height that td or tr attributes ask for in the current cell or row; 0 means
        /// none was given.
        /// </summary>
        protected int xmlPredColWidth;
        protected int xmlPredRowHeight;
        protected float xmlRowHeight;
        protected int xmlRowIndex;
        protected Point xmlStartPos = Point.Empty;
        /// <summary>
        /// Root of the parsed tree. Only div and table elements are attached to it directly; every
        /// other element reaches the tree only inside one of those.
        /// </summary>
        protected ContentObject xmlStructure;
        /// <summary>
        /// Named styles declared by style elements; an id:name entry in a style attribute merges
        /// one of them in GetXMLStyle.
        /// </summary>
        protected ContentObjectStyleCollection xmlStyles;
        protected int xmlTableFirstIndex;
        protected int xmlTableWidth;
        /// <summary>
        /// Width of a space in the current font when the previous text run did not end with a
        /// space; the next run is placed that far to the left. Line starts, breaks, images and
        /// containers clear it.
        /// </summary>
        private float xmlTextShift;
        protected string xmlVAlign = String.Empty;
        /// <summary>
        /// When true, lines break at the parent's EndPos; when false, text and objects run on and
        /// push EndPos to the right instead.
        /// </summary>
        protected bool xmlWordWrap = true;
        protected ObjectCollection xmlControls;
        protected ImageList xmlImageList;

		#endregion
	
		#region | Constructors & Intializer |

		/// <summary>
		/// Creates a new instance of <see cref="ControlBase"/> class.
		/// </summary>
		public ControlBase()
		{
			// Styles
			_backImageSpace = BackgroundImageSpace.Control;
			_fadingSpeed = FadingSpeed.Normal;
			_visualStyle = VisualStyle.Vista;

			// Drag&Drop
			_dragDropReorder = true;
			_showDropMarker = true;
			this.dragRect = Rectangle.Empty;

			// Other fields
			this.clientRect = Rectangle.Empty;
			this.displayRect = Rectangle.Empty;

            // These repeat the field initializers, so both constructors start layout from empty
            // points and sizes.
            xmlObjectPos = Point.Empty;
            xmlStartPos = Point.Empty;
            xmlEndPos = Point.Empty;
            xmlLineSize = SizeF.Empty;
            xmlObjSize = Size.Empty;
            xmlContentSize = Size.Empty;
            xmlObjID = String.Empty;
            xmlContentArea = Rectangle.Empty;
			// Must run last: it sets ColorStyle and FormatStyle through their setters, which hook
			// OnStyleChanged, and it creates xmlObjects, xmlStyles and xmlStructure, which layout
			// and painting use without null checks.
			this.Initialize();
		}
		
		/// <summary>
		/// Creates a new instance of <see cref="ControlBase"/> class.
		/// </summary>
		/// <param name="design"></param>
		protected ControlBase(bool design)
		{
			// Styles
			_backImageSpace = BackgroundImageSpace.Control;
			_fadingSpeed = FadingSpeed.Normal;
			_visualStyle = VisualStyle.Vista;
			
			// Drag&Drop
			_dragDropReorder = true;
			_showDropMarker = true;
			this.dragRect = Rectangle.Empty;
			
			// Other parameters
			this.clientRect = Rectangle.Empty;
			this.displayRect = Rectangle.Empty;

            xmlObjectPos = Point.Empty;
            xmlStartPos = Point.Empty;
            xmlEndPos = Point.Empty;
            xmlLineSize = SizeF.Empty;
            xmlObjSize = Size.Empty;
            xmlContentSize = Size.Empty;
            xmlObjID = String.Empty;
            xmlContentArea = Rectangle.Empty;
			// Only this constructor sets the flag; derived classes read it through DesignOnly.
			_designOnly = design;
			this.Initialize();
		}

		#endregion

		#region | Public Events |

		/// <summary>
		/// Occured when item is clicked.
		/// </summary>
        public event ObjectClickEventHandler ContentObjectClicked;

		/// <summary>
		/// Occured during clicking on item but before than it is realized.
		/// </summary>
		public event ObjectCancelClickEventHandler ContentObjectClicking;

		#endregion

		#region | Protected Methods |

        /// <summary>
        /// Ajusts content of the cell.
        /// </summary>
        /// <param name="cell">Cell that content will be ajusted.</param>
        private void AdjustCellContent(ContentTableCell cell)
        {
            // Lays one table cell's content out again inside the cell's current bounds during the
            // passes of EndTableLayout, then updates the column's minimum width and the cell's
            // content and outer bounds. Cells without a related object are left alone.
            if (cell.RelatedObject != null)
            {
                // xmlMinColWidth is rebuilt from zero for this cell by the text, image, control
                // and container steps below.
                this.xmlMinColWidth = 0;
                int pad = this.xmlCurrentTable.CellPadding;
                this.xmlTextShift = 0;
                this.xmlLineSize = SizeF.Empty;
                Rectangle cellRect = cell.Bounds;
                // Content sits inside the padding: with CellPadding 2 it starts 2 pixels in from
                // the cell's corner, and the right limit EndPos is that start plus the cell's
                // current ContentBounds width.
                cellRect.Inflate(-pad, -pad);
                Point valuePoint = cellRect.Location;
                this.xmlCurrentCell = cell;
                this.xmlCurrentParent = cell.RelatedObject;
                this.xmlCurrentParent.StartPos = cellRect.Location;
                this.xmlCurrentParent.EndPos = new Point(this.xmlCurrentParent.StartPos.X + cell.ContentBounds.Width, this.xmlCurrentParent.StartPos.Y);
                this.xmlCurrentParent.ObjectPos = this.xmlCurrentParent.StartPos;
                // The cell's own style is put in force so its children start from it.
                this.UpdateContentObjectStyle(this.xmlObjStyle, this.xmlCurrentParent.Style);
                this.xmlCurrentParent.Bounds = cellRect;
                // Each child goes through the same start, recurse, end sequence as
                // UpdateContentObjectLayout; xmlCurrentObject and xmlObjType are set again after
                // the recursion because nested objects overwrite them.
                foreach (ContentObject obj in cell.RelatedObject.Objects)
                {
                    this.xmlCurrentObject = obj;
                    this.xmlCurrentObject.Bounds = RectangleF.Empty;
                    this.xmlObjType = this.xmlCurrentObject.Type;
                    BeginObjectLayout(obj);
                    UpdateContentObjectLayout(obj.Objects, cellRect);
                    this.xmlCurrentObject = obj;
                    this.xmlObjType = this.xmlCurrentObject.Type;
                    EndObjectLayout(obj);
                }
                this.xmlCurrentParent = cell.RelatedObject;
                // The column minimum counts padding on both sides: a longest word of 40 pixels
                // with CellPadding 2 gives 44.
                this.xmlMinColWidth += 2 * this.xmlCurrentTable.CellPadding;
                // A cell that spans no further columns raises its own column's MinWidth and widens
                // its ContentBounds to at least the minimum without padding, 40 in the example
                // above.
                if (this.xmlCurrentCell.ContainedColumnCells == 0)
                {
                    if (this.xmlCurrentTable.Columns[this.xmlColIndex].MinWidth < this.xmlMinColWidth)
                    {
                        this.xmlCurrentTable.Columns[this.xmlColIndex].MinWidth = this.xmlMinColWidth;
                    }
                    if (cell.ContentBounds.Width < this.xmlMinColWidth - 2 * this.xmlCurrentTable.CellPadding)
                    {
                        cell.ContentBounds = new Rectangle(cell.ContentBounds.X, cell.ContentBounds.Y, this.xmlMinColWidth - 2 * this.xmlCurrentTable.CellPadding, cell.ContentBounds.Height);
                    }
                }
                else
                {
                    // A spanning cell gets at least an even share of its padded width:
                    // ContentBounds width 98 plus 2 × 2 padding over two columns gives 51 per
                    // column, so content width must be at least 51 − 4 = 47.
                    int groupWidth = (this.xmlCurrentCell.ContentBounds.Width + 2 * this.xmlCurrentTable.CellPadding) / (this.xmlCurrentCell.ContainedColumnCells + 1);
                    int n0 = this.xmlColIndex + this.xmlCurrentCell.ContainedColumnCells;
                    for (int c = this.xmlColIndex; c <= n0; c++)
                    {
                        if (cell.ContentBounds.Width < groupWidth - 2 * this.xmlCurrentTable.CellPadding)
                        {
                            cell.ContentBounds = new Rectangle(cell.ContentBounds.X, cell.ContentBounds.Y, groupWidth - 2 * this.xmlCurrentTable.CellPadding, cell.ContentBounds.Height);
                        }
                    }
                }
                // The content box is anchored again at the padded start and given the height
                // actually used, EndPos.Y − StartPos.Y; its width is kept when narrower than the
                // cell's inner width and capped to that width otherwise.
                if (cell.ContentBounds.Width < cell.Bounds.Width - 2 * this.xmlCurrentTable.CellPadding)
                {
                    cell.ContentBounds = new Rectangle(this.xmlCurrentParent.StartPos.X, this.xmlCurrentParent.StartPos.Y,
                        cell.ContentBounds.Width, this.xmlCurrentParent.EndPos.Y - this.xmlCurrentParent.StartPos.Y);
                }
                else
                {
                    cell.ContentBounds = new Rectangle(this.xmlCurrentParent.StartPos.X, this.xmlCurrentParent.StartPos.Y,
                        cell.Bounds.Width - 2 * this.xmlCurrentTable.CellPadding, this.xmlCurrentParent.EndPos.Y - this.xmlCurrentParent.StartPos.Y);
                }
                // The cell only grows here, to fit a taller content box; it does not shrink.
                if (cell.ContentBounds.Height > cell.Bounds.Height)
                {
                    cell.Bounds = new Rectangle(cell.Bounds.X, cell.Bounds.Y, cell.Bounds.Width, cell.ContentBounds.Height);
                }
                // The cell's last line is settled and later objects start a fresh line.
                this.ReCalcContentObjectLayout(this.xmlFirstIndex, this.xmlObjects.Count, this.xmlLineSize);
                this.xmlFirstIndex = this.xmlObjects.Count;
            }
        }

        /// <summary>
        /// Aligns specified rectangle refer to another.
        /// </summary>
        /// <param name="rect">Rectangle to align.</param>
        /// <param name="size">Size of sigle object.</param>
        /// <param name="align">Alignment of object</param>
        /// <returns>Resulting rectangle.</returns>
        protected RectangleF AlignRectangle(RectangleF rect, SizeF size, ContentAlignment align)
        {
            // Places a box of the given size inside rect by alignment. TopLeft and any unlisted
            // value return rect unchanged, with its own size rather than size. Example: rect
            // (0,0,100,50), size 20×10 and MiddleCenter give (40,20,20,10).
            switch (align)
            {
                case ContentAlignment.TopCenter:
                    rect = new RectangleF(rect.X + (rect.Width - size.Width) / 2, rect.Y, size.Width, size.Height);
                    break;
                case ContentAlignment.TopRight:
                    rect = new RectangleF(rect.X + rect.Width - size.Width, rect.Y, size.Width, size.Height);
                    break;
                case ContentAlignment.MiddleLeft:
                    rect = new RectangleF(rect.X, rect.Y + (rect.Height - size.Height) / 2, size.Width, size.Height);
                    break;
                case ContentAlignment.MiddleCenter:
                    rect = new RectangleF(rect.X + (rect.Width - size.Width) / 2, rect.Y + (rect.Height - size.Height) / 2, size.Width, size.Height);
                    break;
                case ContentAlignment.MiddleRight:
                    rect = new RectangleF(rect.X + rect.Width - size.Width, rect.Y + (rect.Height - size.Height) / 2, size.Width, size.Height);
                    break;
                case ContentAlignment.BottomLeft:
                    rect = new RectangleF(rect.X, rect.Y + rect.Height - size.Height, size.Width, size.Height);
                    break;
                case ContentAlignment.BottomCenter:
                    rect = new RectangleF(rect.X + (rect.Width - size.Width) / 2, rect.Y + rect.Height - size.Height, size.Width, size.Height);
                    break;
                case ContentAlignment.BottomRight:
                    rect = new RectangleF(rect.X + rect.Width - size.Width, rect.Y + rect.Height - size.Height, size.Width, size.Height);
                    break;
            }
            return rect;
        }


        /// <summary>
        /// Start of ISupportInitialize: nothing is deferred here; EndInit recomputes the client
        /// rectangles once initialization is done.
        /// </summary>
        public virtual void BeginInit()
        {
            
        }

        /// <summary>
        /// Realize begin of layout for specified object.
        /// </summary>
        /// <param name="obj">Content object that processing.</param>
        private void BeginObjectLayout(ContentObject obj)
        {
            // Dispatches the start of layout by type. Containers, tables, rows and cells push
            // themselves as the layout parent; text and hyperlinks are measured and placed at
            // once; breaks move to a new line; Cell objects have no start step.
            switch (obj.Type)
            {
                case ContentObjectType.Break:
                    this.StartBreakLayout();
                    break;
                case ContentObjectType.Cell:
                    break;
                case ContentObjectType.Container:
                    this.StartContainerLayout();
                    break;
                case ContentObjectType.Control:
                    this.StartControlLayout();
                    break;
                case ContentObjectType.Font:
                    this.StartFontLayout();
                    break;
                case ContentObjectType.FontStyle:
                    this.StartFontStyleLayout();
                    break;
                case ContentObjectType.Text:
                case ContentObjectType.HyperLink:
                    // The link target travels in xmlHyperlink so every piece the text is split
                    // into while wrapping carries it.
                    this.xmlObjType = obj.Type;
                    if (this.xmlObjType == ContentObjectType.HyperLink)
                    {
                        this.xmlHyperlink = obj.Hyperlink;
                    }
                    else
                    {
                        this.xmlHyperlink = String.Empty;
                    }
                    // Content of Text and HyperLink objects is taken as a string; UpdateTextLayout
                    // does nothing for null or empty text.
                    this.UpdateTextLayout((string)obj.Content);
                    break;
                case ContentObjectType.Image:
                    this.StartImageLayout();
                    break;
                case ContentObjectType.Table:
                    this.StartTableLayout();
                    break;
                case ContentObjectType.TableCell:
                    this.StartTableCellLayout();
                    break;
                case ContentObjectType.TableRow:
                    this.StartTableRowLayout();
                    break;
            }
        }

        /// <summary>
        /// Calculate layout of the specified xml content inside the content area, with the
        /// controls and images the content refers to.
        /// </summary>
        /// <param name="contentArea">Content area; a height of 0 lets the content size itself.</param>
        /// <param name="value">Xml content string.</param>
        /// <param name="ctrls">Controls the content's control elements refer to.</param>
        /// <param name="imgList">Images the content's image elements refer to.</param>
        /// <param name="wordWrap">True if text wraps at the content area's width.</param>
        protected void CalcLayout(Rectangle contentArea, string value, ObjectCollection ctrls, ImageList imgList, bool wordWrap)
        {
            // Entry point for laying out markup. The control and image collections are stored
            // before parsing because control and img elements resolve their index attributes
            // against them while they are read.
            this.xmlControls = ctrls;
            this.xmlImageList = imgList;
            this.xmlWordWrap = wordWrap;
            // Percent widths in the markup are taken from the content area while it is read, and
            // the objects of the previous layout are dropped.
            this.xmlContentArea = contentArea;
            this.xmlObjects.ClearAll();
            this.CalcLayout(value);
            // A null collection makes UpdateContentObjectLayout reset all cursor state and start
            // from xmlStructure's children at contentArea's top-left corner.
            this.UpdateContentObjectLayout(null, contentArea);
        }

        /// <summary>
        /// Calculate layout of the specified xml content. 
        /// </summary>
        /// <param name="value">Xml content string.</param>
        protected void CalcLayout(string value)
        {
            // Parses the markup into xmlStructure without laying it out. An exception while
            // reading ends the parse without being passed on, and the elements read before it stay
            // in the tree; the reader is closed either way.
            StringReader sr = new StringReader(value);
            XmlTextReader xr = null;
            try
            {
                xr = new XmlTextReader(sr);
                this.FormatXml(xr);
            }
            catch{}
            finally
            {
                if (xr != null) xr.Close();
            }
        }

        /// <summary>
        /// Calculate layout of the specified text.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="parentCell"></param>
        /// <returns></returns>
        protected ContentObject CalcObjectTextLayout(string value, ContentTableCell parentCell)
        {
            // Measures the string in the style in force with the Graphics of a throwaway 2×2
            // bitmap and appends one unwrapped text object at xmlObjectPos to xmlObjects: at (5,5)
            // it gets bounds (5,5) plus the measured size. Null or empty text returns null and
            // adds nothing.
            if (!String.IsNullOrEmpty(value))
            {
                Bitmap bmp = new Bitmap(2, 2);
                Graphics g = Graphics.FromImage(bmp);
                SizeF tsz = g.MeasureString(value, this.xmlObjStyle.Font);
                g.Dispose();
                bmp.Dispose();
                ContentObject textObj = new ContentObject(null, new RectangleF((float)this.xmlObjectPos.X, (float)this.xmlObjectPos.Y, tsz.Width, tsz.Height), this.xmlObjType);
                textObj.Hyperlink = this.xmlHyperlink;
                textObj.Content = value;
                textObj.UpdateStyle(this.xmlObjStyle);
                this.xmlObjects.Add(textObj);
                return textObj;
            }
            return null;
        }

        /// <summary>
        /// Releases all resources used by control and his sub-objects.
        /// </summary>
        /// <param name="disposing"><b>True</b> if managed resources should be released.</param>
        protected override void Dispose(bool disposing)
		{
			// Removing the handlers drops the style objects' references to this control, so later
			// changes to those styles no longer call into it.
			if (_colorStyle != null)
				_colorStyle.StyleChanged -=new StyleEventHandler(OnStyleChanged);
			if (_formatStyle != null)
				_formatStyle.StyleChanged-= new  StyleEventHandler(OnStyleChanged);
			base.Dispose(disposing);
		}

        /// <summary>
        /// Draws the background of the control.
        /// </summary>
        /// <param name="g">Graphics object.</param>
		protected void DrawControlBackground(Graphics g)
		{
            // Width and height are reduced by one so the right and bottom edges of the shape fall
            // on the last visible pixel column and row.
            Rectangle cbRect = this.ClientRectangle;
            cbRect.Width--;
            cbRect.Height--;
            // The corner shape is cloned, so the drawing calls below work on a copy rather than on
            // the format style's own instance.
            BorderCornerShape bCornerShape = (BorderCornerShape)this.currentFormatStyle.BorderCornerShape.Clone();
            Rectangle backRect = cbRect;
            // The gradient brush spans a rectangle one pixel larger on each side than the shape,
            // so the fill reaches its edges.
            backRect.Inflate(1, 1);
            Brush fillBrush = CommonMethods.GetDrawingBrush(backRect, this.currentColorStyle.BackColor, this.currentColorStyle.BackFadeColor, this.currentColorStyle.FillStyle);
            CommonMethods.DrawBackground(g, cbRect, 
				fillBrush, 
				bCornerShape, 
				this.currentFormatStyle.BorderCornerRadius, null
			);
            fillBrush.Dispose();
			// With no image, or layout None, only the fill is drawn, and no clip has been set yet.
			if(BackgroundImage == null || BackgroundImageLayout == ImageLayout.None)
				return;
			
            Rectangle imgRect = this.displayRect;
            // Client space draws the image in the border-inset clientRect instead of the whole
            // client area.
            if (_backImageSpace == BackgroundImageSpace.Client)
            {
                imgRect = this.clientRect;
            }

            Rectangle clipRect = imgRect;
            clipRect.Width--;
            clipRect.Height--;
			// The image is clipped to the same rounded shape as the background so it does not
			// spill over the corners; the clip is reset at the end.
			GraphicsPath gp = CommonMethods.GetDrawingPath(clipRect, bCornerShape, this.currentFormatStyle.BorderCornerRadius);
			g.SetClip(gp);
			gp.Dispose();
			
			ImageAttributes ia = new ImageAttributes();
			// The color matrix carries the alpha derived from the color style's Transparency,
			// applied to every pixel of the image.
			ColorMatrix cMatrix = CommonMethods.MakeTransparentImage(CommonMethods.GetAlphaValue(this.currentColorStyle.Transparency));
			ia.SetColorMatrix(cMatrix);
			
			switch (BackgroundImageLayout) 
			{
				case ImageLayout.Tile:
					// Tile repeats the whole image across imgRect.
					TextureBrush tb = new TextureBrush(BackgroundImage, new Rectangle(0, 0, BackgroundImage.Width, BackgroundImage.Height), ia);
					tb.WrapMode = WrapMode.Tile;
					g.FillRectangle(tb, imgRect);
					tb.Dispose();
					break;
				case ImageLayout.Center:
					// Center keeps the image's pixel size; an image larger than the area gets
					// negative offsets and is cut by the clip.
					g.DrawImage(BackgroundImage, new Rectangle(imgRect.X + (imgRect.Width - BackgroundImage.Width)/2,
						imgRect.Y + (imgRect.Height - BackgroundImage.Height)/2,
						BackgroundImage.Width, BackgroundImage.Height), 
						0, 0, BackgroundImage.Width, BackgroundImage.Height, GraphicsUnit.Pixel, ia);
					break;
				case ImageLayout.Stretch:
					g.DrawImage(BackgroundImage, imgRect, 0, 0, BackgroundImage.Width, BackgroundImage.Height, GraphicsUnit.Pixel, ia);
					break;
				case ImageLayout.Zoom:
					// Zoom scales by the shorter side of the area and centers the result. Example:
					// area 200×100 and image 50×50: the height is shorter, rf = 100 / 50 = 2, so a
					// 100×100 image is drawn 50 pixels in from the left.
					float rf = 1.0f;
                    if (imgRect.Width < imgRect.Height)
                    {
                        rf = ((float)imgRect.Width) / BackgroundImage.Width;
					}
					else
                        rf = ((float)imgRect.Height) / BackgroundImage.Height;
                    // Draw resulting image with centering to control
					g.DrawImage(BackgroundImage, new Rectangle(imgRect.X + (imgRect.Width - (int)(BackgroundImage.Width*rf))/2,
                        imgRect.Y + (imgRect.Height - (int)(BackgroundImage.Height * rf)) / 2, (int)(BackgroundImage.Width * rf), (int)(BackgroundImage.Height * rf)),
						0, 0, BackgroundImage.Width, BackgroundImage.Height, GraphicsUnit.Pixel, ia);
                    break;
			}
			
			ia.Dispose();
			g.ResetClip();
        }

        /// <summary>
        /// Draws the border of the control.
        /// </summary>
        /// <param name="g">Graphics object.</param>
        protected void DrawControlBorder(Graphics g)
        {
            // Like the background, the border uses the client rectangle one pixel smaller in width
            // and height so its right and bottom lines are visible.
            Rectangle newClientRect = ClientRectangle;
            newClientRect.Width--;
            newClientRect.Height--;
            CommonMethods.DrawBorder(g, newClientRect,
                this.currentFormatStyle.BorderCornerShape,
                this.currentFormatStyle.BorderVisibility,
                this.currentFormatStyle.BorderLineStyle,
                this.currentFormatStyle.BorderCornerRadius,
                this.currentColorStyle.BorderColor, null);
        }

        /// <summary>
        /// Draws the control object.
        /// </summary>
        /// <param name="g">Graphics object.</param>
        /// <param name="obj">Content object that should be drawn.</param>
        /// <param name="shiftValue">Shifting of the object location.</param>
        /// <param name="ctrlVisible">True if control should be drawn as control, otherwise it will drawn as image.</param>
        /// <param name="ctrls">Collection of controls.</param>
        private void DrawControlObject(Graphics g, ContentObject obj, Point shiftValue, bool ctrlVisible, Control.ControlCollection ctrls)
        {
            // Content that is not a Control draws nothing.
            if (obj.Content is Control)
            {
                Control ctrl = (Control)obj.Content;
                RectangleF rect = obj.ContentBounds;
                rect.X += shiftValue.X;
                rect.Y += shiftValue.Y;
                // The drawn size comes from the live control, not from the object's bounds, which
                // also hold padding.
                rect.Width = (float)ctrl.Width;
                rect.Height = (float)ctrl.Height;
                // With ctrlVisible, the library's own control types are drawn from their current
                // state by CommonMethods, so current values show without the live control being
                // visible; other control types fall back to the ControlImage snapshot. Without
                // ctrlVisible only the snapshot is drawn, when there is one.
                if (ctrlVisible)
                {
                    if (ctrl is VelmeTor.TreeView.Controls.CheckBox)
                    {
                        VelmeTor.TreeView.Controls.CheckBox chk = (VelmeTor.TreeView.Controls.CheckBox)ctrl;
                        CommonMethods.DrawCheckBox(g, chk, chk.CheckState, chk.Text, rect, Point.Empty, true);
                    }
                    else if (ctrl is VelmeTor.TreeView.Controls.ComboBox)
                    {
                        VelmeTor.TreeView.Controls.ComboBox cb = (VelmeTor.TreeView.Controls.ComboBox)ctrl;
                        string txt = String.Empty;
                        // A combo box shows its selected item's text, or its own Text when nothing
                        // is selected.
                        if (cb.SelectedItem != null)
                            txt = cb.SelectedItem.Text;
                        else
                            txt = cb.Text;
                        CommonMethods.DrawComboBox(g, cb, txt, rect, Point.Empty, true);
                    }
                    else if (ctrl is VelmeTor.TreeView.Controls.DateTimePicker)
                    {
                        VelmeTor.TreeView.Controls.DateTimePicker dtp = (VelmeTor.TreeView.Controls.DateTimePicker)ctrl;
                        CommonMethods.DrawDateTimePicker(g, dtp, dtp.Text, rect, Point.Empty, true);
                    }
                    else if (ctrl is VelmeTor.TreeView.Controls.NumericUpDown)
                    {
                        VelmeTor.TreeView.Controls.NumericUpDown nup = (VelmeTor.TreeView.Controls.NumericUpDown)ctrl;
                        CommonMethods.DrawNumericUpDown(g, nup, nup.Value, rect, Point.Empty, true);
                    }
                    else if (ctrl is VelmeTor.TreeView.Controls.ProgressBar)
                    {
                        VelmeTor.TreeView.Controls.ProgressBar pb = (VelmeTor.TreeView.Controls.ProgressBar)ctrl;
                        CommonMethods.DrawProgressBar(g, pb, pb.Value, rect, Point.Empty, true);
                    }
                    else if (ctrl is VelmeTor.TreeView.Controls.TextControl)
                    {
                        VelmeTor.TreeView.Controls.TextControl txc = (VelmeTor.TreeView.Controls.TextControl)ctrl;
                        CommonMethods.DrawTextControl(g, txc, txc.Text, rect, Point.Empty, true);
                    }
                    else
                    {
                        if (obj.ControlImage != null)
                        {
                            CommonMethods.DrawImage(g, rect, obj.ControlImage, CommonMethods.GetAlphaValue(obj.Style.Transparency));
                        }
                    }
                }
                else
                {
                    if (obj.ControlImage != null)
                    {
                        CommonMethods.DrawImage(g, rect, obj.ControlImage, CommonMethods.GetAlphaValue(obj.Style.Transparency));
                    }
                }
            }
        }

        /// <summary>
        /// Draws text content of the control with specified text style.
        /// </summary>
        /// <param name="g">Graphics object.</param>
        /// <param name="text">Text that should be drawn.</param>
        /// <param name="tStyle">Text style that use for drawing text.</param>
        protected void DrawControlText(Graphics g, String text, TextStyle tStyle)
        {
            // Draws the text, aligned by the style, inside clientRect inset by 10 pixels on every
            // side. Null or empty text or a null style draws nothing.
            if ((!String.IsNullOrEmpty(text)) && (tStyle != null))
            {
                g.TextRenderingHint = tStyle.Rendering;
                StringFormat strFormat = new StringFormat();
                strFormat.Alignment = CommonMethods.GetHorizontalAlignment(tStyle.Alignment);
                strFormat.LineAlignment = CommonMethods.GetVerticalAlignment(tStyle.Alignment);
                RectangleF rect = this.clientRect;
                rect.Inflate(-10, -10);
                SolidBrush ShadowBrush = new SolidBrush(tStyle.ShadowColor);
                // When text and shadow colors are equal one pass is enough. Otherwise the shadow
                // goes one pixel down and right and the text 1.5 pixels back up and left from
                // there, half a pixel up and left of the original spot: for rect.X = 10 the shadow
                // is at 11 and the text at 9.5.
                if (tStyle.TextColor == tStyle.ShadowColor)
                {
                    g.DrawString(text, tStyle.Font, ShadowBrush, rect, strFormat);
                }
                else
                {
                    ++rect.X;
                    ++rect.Y;
                    g.DrawString(text, tStyle.Font, ShadowBrush, rect, strFormat);
                    ShadowBrush.Color = tStyle.TextColor;
                    rect.X -= 1.5f;
                    rect.Y -= 1.5f;
                    g.DrawString(text, tStyle.Font, ShadowBrush, rect, strFormat);
                }
                ShadowBrush.Dispose();
            }
        }

        /// <summary>
        /// Prepare object for drawing.
        /// </summary>
        /// <param name="g">Graphics object.</param>
        /// <param name="obj">Content object to prepare.</param>
        /// <param name="shiftValue">Shifting of the object location.</param>
        private void DrawCurrentObject(Graphics g, ContentObject obj, int shiftValue)
        {
            // Outlines objects to inspect layout: blue content bounds and gray outer bounds for
            // containers, controls and images, green for tables, steel blue and violet for cell
            // bounds and cell content bounds. Only the Y coordinate is shifted.
            RectangleF rect = RectangleF.Empty;
            switch (obj.Type)
            {
                case ContentObjectType.Container:
                case ContentObjectType.Control:
                case ContentObjectType.Image:
                    rect = obj.ContentBounds;
                    rect.Y += shiftValue;
                    g.DrawRectangle(Pens.Blue, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
                    rect = obj.Bounds;
                    rect.Y += shiftValue;
                    g.DrawRectangle(Pens.Gray, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
                    RectangleF location = obj.ContentBounds;
                    CommonMethods.DrawImage(g, location, obj.ControlImage, 255);
                    break;
                case ContentObjectType.Font:
                case ContentObjectType.FontStyle:
                    break;
                case ContentObjectType.HyperLink:
                case ContentObjectType.Text:
                    rect = obj.Bounds;
                    rect.Y += shiftValue;
                    TextStyle tstyle = new TextStyle();
                    tstyle.Alignment = obj.Style.ContentAlign;
                    tstyle.TextColor = Color.Black;
                    tstyle.Font = obj.Style.Font;
                    break;
                case ContentObjectType.Table:
                    rect = (obj.Content as ContentTable).Bounds;
                    rect.Y += shiftValue;
                    g.DrawRectangle(Pens.Green, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
                    break;
                case ContentObjectType.TableCell:
                    if (obj.Content is ContentTableCell)
                    {
                        rect = (obj.Content as ContentTableCell).Bounds;
                        rect.Y += shiftValue;
                        g.DrawRectangle(Pens.SteelBlue, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
                        rect = (obj.Content as ContentTableCell).ContentBounds;
                        rect.Y += shiftValue;
                        g.DrawRectangle(Pens.Violet, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
                    }
                    break;
            }
        }

        /// <summary>
        /// Draws a hyperlink object with the specified graphics object.
        /// </summary>
        /// <param name="g">The <b>Graphics</b> object that draws the content object.</param>
        /// <param name="obj">Content object that should be drawn.</param>
        /// <param name="shiftValue">Shifting of the object location.</param>
        /// <param name="selected">True if object is selected, otherwise it's false.</param>
        private void DrawHyperLinkObject(Graphics g, ContentObject obj, Point shiftValue, bool selected)
        {
            // Fills the bounds with the hover gradient when this exact object is _hoverObject and
            // with the normal gradient otherwise, then lets CommonMethods.DrawText pick text
            // colors from the same hover flag and from selected.
            RectangleF rect = obj.Bounds;
            rect.X += shiftValue.X;
            rect.Y += shiftValue.Y;
            if (obj == _hoverObject)
            {
                CommonMethods.DrawGradient(g, rect, 
                    obj.Style.HoverColor, obj.Style.HoverFadeColor, 
                    obj.Style.FillStyle);
            }
            else
            {
                CommonMethods.DrawGradient(g, rect, 
                    obj.Style.BackColor, obj.Style.BackFadeColor, 
                    obj.Style.FillStyle);
            }
            CommonMethods.DrawText(g, (string)obj.Content, rect, obj.Style, (obj == _hoverObject), selected);
        }

        /// <summary>
        /// Draws an image object with the specified graphics object.
        /// </summary>
        /// <param name="g">The <b>Graphics</b> object that draws the content element.</param>
        /// <param name="obj">Content object that should be drawn.</param>
        /// <param name="shiftValue">Shifting of the object location.</param>
        private void DrawImageObject(Graphics g, ContentObject obj, Point shiftValue)
        {
            // Draws the image at its content bounds with the style's transparency. For objects
            // allowed to animate, ImageAnimator.UpdateFrames advances the frames of every image
            // ImageAnimator is animating, so the current frame is the one drawn.
            RectangleF rect = obj.ContentBounds;
            rect.X += shiftValue.X;
            rect.Y += shiftValue.Y;
            Image img = (Image)obj.Content;
            if (obj.AllowImageAnimation && ImageAnimator.CanAnimate(img))
            {
                ImageAnimator.UpdateFrames();
            }
            CommonMethods.DrawImage(g, rect, img, CommonMethods.GetAlphaValue(obj.Style.Transparency));
        }

        /// <summary>
        /// Draws the objects collection with the specified graphics object.
        /// </summary>
        /// <param name="g">The <b>Graphics</b> object that draws the content collection.</param>
        /// <param name="contentRect">Rectangle content size to draw.</param>
        /// <param name="objects">Content collection that should be drawn.</param>
        /// <param name="shiftValue">Shifting of the object location.</param>
        protected void DrawObjects(Graphics g, Rectangle contentRect, 
			ContentObjectCollection objects, Point shiftValue)
        {
            // Shorthand: no live-control drawing, nothing selected and nothing held back.
            this.DrawObjects(g, contentRect, objects, shiftValue, false, false, false, null, null);
		}

        /// <summary>
        /// Draws the objects collection with the specified graphics object.
        /// </summary>
        /// <param name="g">The <b>Graphics</b> object that draws the content collection.</param>
        /// <param name="contentRect">Rectangle content size to draw.</param>
        /// <param name="objects">Content collection that should be drawn.</param>
        /// <param name="shiftValue">Shifting of the object location.</param>
        /// <param name="ctrlVisible">True if control should be drawn as control, otherwise it will drawn as image.</param>
        protected void DrawObjects(Graphics g, Rectangle contentRect, 
			ContentObjectCollection objects, Point shiftValue, bool ctrlVisible)
        {
            // Shorthand with nothing selected and nothing held back.
            this.DrawObjects(g, contentRect, objects, shiftValue, ctrlVisible, false, false, null, null);
		}

        /// <summary>
        /// Draws the objects collection with the specified graphics object.
        /// </summary>
        /// <param name="g">The <b>Graphics</b> object that draws the content collection.</param>
        /// <param name="contentRect">Rectangle content size to draw.</param>
        /// <param name="objects">Content collection that should be drawn.</param>
        /// <param name="shiftValue">Shifting of the object location.</param>
        /// <param name="ctrlVisible">True if control should be drawn as control, otherwise it will drawn as image.</param>
        /// <param name="selected">True if text link is selected, otherwise it's false.</param>
        protected void DrawObjects(Graphics g, Rectangle contentRect, 
			ContentObjectCollection objects, Point shiftValue, bool ctrlVisible, bool selected)
        {
            // Shorthand with nothing held back.
            this.DrawObjects(g, contentRect, objects, shiftValue, ctrlVisible, selected, false, null, null);
		}

        /// <summary>
        /// Draws the objects collection with the specified graphics object.
        /// </summary>
        /// <param name="g">The <b>Graphics</b> object that draws the content collection.</param>
        /// <param name="contentRect">Rectangle content size to draw.</param>
        /// <param name="objects">Content collection that should be drawn.</param>
        /// <param name="shiftValue">Shifting of the object location.</param>
        /// <param name="ctrlVisible">True if control should be drawn as control, otherwise it will drawn as image.</param>
        /// <param name="selected">True if text link is selected, otherwise it's false.</param>
        /// <param name="suspendPaint">True if paint of some object is restricted, otherwise it's false.</param>
        /// <param name="compareObject">Object that do not paint.</param>
        /// <param name="ctrls">Collection of controls.</param>
        protected void DrawObjects(Graphics g, Rectangle contentRect, 
			ContentObjectCollection objects, Point shiftValue, bool ctrlVisible, 
			bool selected, bool suspendPaint, ContentObject compareObject,
			Control.ControlCollection ctrls)
        {		
            // Paints only the objects in the given collection, not their children, so it expects
            // the flat xmlObjects list. Container, table, row, cell and break entries have no case
            // and draw nothing; Font and FontStyle are skipped explicitly.
            foreach (ContentObject obj in objects)
            {
                switch (obj.Type)
                {
                    case ContentObjectType.Control:
                        DrawControlObject(g, obj, shiftValue, ctrlVisible, ctrls);
						break;
                    case ContentObjectType.Font:
                    case ContentObjectType.FontStyle:
                        break;
                    case ContentObjectType.HyperLink:
                        DrawHyperLinkObject(g, obj, shiftValue, selected);
						break;
                    case ContentObjectType.Image:
                        DrawImageObject(g, obj, shiftValue);
						break;
                    case ContentObjectType.Text:
                        // suspendPaint holds back only the Text object that is compareObject
                        // itself, compared by reference; hyperlinks and every other object are
                        // still drawn.
                        if (!suspendPaint)
                        {
                            DrawTextObject(g, obj, shiftValue, selected);
                        }
                        else
                        {
                            if (obj != compareObject)
                            {
                                DrawTextObject(g, obj, shiftValue, selected);
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Draws a text object with the specified graphics object.
        /// </summary>
        /// <param name="g">The <b>Graphics</b> object that draws the text element.</param>
        /// <param name="obj">Content object that should be drawn.</param>
        /// <param name="shiftValue">Shifting of the object location.</param>
        /// <param name="selected">True if object is selected, otherwise it's false.</param>
        private void DrawTextObject(Graphics g, ContentObject obj, Point shiftValue, bool selected)
        {
            // Same as DrawHyperLinkObject: bounds are shifted by shiftValue and hover is decided
            // by reference to _hoverObject.
            RectangleF rect = obj.Bounds;
            rect.X += shiftValue.X;
            rect.Y += shiftValue.Y;
            if (obj == _hoverObject)
            {
                CommonMethods.DrawGradient(g, rect, 
                    obj.Style.HoverColor, obj.Style.HoverFadeColor, 
                    obj.Style.FillStyle);
            }
            else
            {
                CommonMethods.DrawGradient(g, rect, 
                    obj.Style.BackColor, obj.Style.BackFadeColor, 
                    obj.Style.FillStyle);
            }
            CommonMethods.DrawText(g, (string)obj.Content, rect, obj.Style, (obj == _hoverObject), selected);
        }

        /// <summary>
        /// Realize end of layout for specified container.
        /// </summary>
        private void EndContainerLayout()
        {
            // Closes a div or p during layout. The last line is settled first, then the
            // container's bounds are extended to the farthest point its content reached, EndPos,
            // plus its right and bottom padding. Example: Bounds.X 10, EndPos.X 110 and right
            // padding 5 give width 105.
            this.ReCalcContentObjectLayout(this.xmlFirstIndex, this.xmlObjects.Count, this.xmlLineSize);
            this.xmlFirstIndex = this.xmlObjects.Count;
            this.xmlCurrentParent.Bounds = new RectangleF(this.xmlCurrentParent.Bounds.X, this.xmlCurrentParent.Bounds.Y,
                    this.xmlCurrentParent.EndPos.X + this.xmlObjStyle.Padding.Right - this.xmlCurrentParent.Bounds.X,
                    this.xmlCurrentParent.EndPos.Y + this.xmlObjStyle.Padding.Bottom - this.xmlCurrentParent.Bounds.Y);
            // endPoint is the outer corner including margins: with right margin 3 the example
            // gives X = 118. It is used below to grow the parent.
            Point endPoint = new Point((int)(this.xmlCurrentParent.Bounds.X + this.xmlCurrentParent.Bounds.Width) + this.xmlObjStyle.Margin.Right,
                (int)(this.xmlCurrentParent.Bounds.Y + this.xmlCurrentParent.Bounds.Height) + this.xmlObjStyle.Margin.Bottom);
            // Brings back the container's own style so its padding and margins are the ones added
            // below.
            this.UpdateContentObjectStyle(this.xmlObjStyle, this.xmlCurrentParent.Style);
            this.xmlCurrentParent.MinWidth += this.xmlObjStyle.Padding.Left + this.xmlObjStyle.Padding.Right;
            // Cell and column minimums include the container's padding and margins, so a container
            // can make its column wider than its longest word.
            if (this.xmlMinColWidth < this.xmlCurrentParent.MinWidth + this.xmlObjStyle.Margin.Left + this.xmlObjStyle.Margin.Right)
            {
                this.xmlMinColWidth = this.xmlCurrentParent.MinWidth + this.xmlObjStyle.Margin.Left + this.xmlObjStyle.Margin.Right;
            }
            // Inside a cell, the container's extent measured from the cell's start also grows the
            // cell's natural width and its row height.
            if (this.xmlCurrentCell != null)
            {
                if (this.xmlColWidth < this.xmlCurrentParent.Bounds.X + this.xmlCurrentParent.Bounds.Width
                    + this.xmlObjStyle.Margin.Right - this.xmlCurrentCell.StartPos.X)
                {
                    this.xmlColWidth = this.xmlCurrentParent.Bounds.X + this.xmlCurrentParent.Bounds.Width
                           + this.xmlObjStyle.Margin.Right - this.xmlCurrentCell.StartPos.X;
                }
                if (this.xmlRowHeight < this.xmlCurrentParent.Bounds.Y + this.xmlCurrentParent.Bounds.Height
                    + this.xmlObjStyle.Margin.Bottom - this.xmlCurrentCell.StartPos.Y)
                {
                    this.xmlRowHeight = (int)(this.xmlCurrentParent.Bounds.Y + this.xmlCurrentParent.Bounds.Height) + xmlObjStyle.Margin.Bottom - this.xmlCurrentCell.StartPos.Y;
                }
            }
            // xmlContentSize tracks the total size used, relative to the content area's origin.
            if (this.xmlContentSize.Width < this.xmlCurrentParent.Bounds.X + this.xmlCurrentParent.Bounds.Width + this.xmlObjStyle.Margin.Right - this.xmlContentArea.X)
            {
                this.xmlContentSize.Width = (int)(this.xmlCurrentParent.Bounds.X + this.xmlCurrentParent.Bounds.Width) + this.xmlObjStyle.Margin.Right - this.xmlContentArea.X;
            }
            if (this.xmlContentSize.Height < this.xmlCurrentParent.Bounds.Y + this.xmlCurrentParent.Bounds.Height + this.xmlObjStyle.Margin.Bottom - this.xmlContentArea.Y)
            {
                this.xmlContentSize.Height = (int)(this.xmlCurrentParent.Bounds.Y + this.xmlCurrentParent.Bounds.Height) + this.xmlObjStyle.Margin.Bottom - this.xmlContentArea.Y;
            }
            // Pop to the parent: it takes in the container's outer extent, and its cursor moves to
            // the start of a new line below the container, so content after a block starts on its
            // own line.
            this.xmlCurrentParent = this.xmlCurrentParent.Parent;
            if (this.xmlCurrentParent != null)
            {
                if (this.xmlCurrentParent.EndPos.X < endPoint.X)
                {
                    this.xmlCurrentParent.EndPos = new Point(endPoint.X, this.xmlCurrentParent.EndPos.Y);
                }
                if (this.xmlCurrentParent.EndPos.Y < endPoint.Y)
                {
                    this.xmlCurrentParent.EndPos = new Point(this.xmlCurrentParent.EndPos.X, endPoint.Y);
                }
                this.xmlCurrentParent.ObjectPos = new Point(this.xmlCurrentParent.StartPos.X, this.xmlCurrentParent.EndPos.Y);
                this.UpdateContentObjectStyle(this.xmlObjStyle, this.xmlCurrentParent.Style);
            }
            // The next object starts on an empty line.
            this.xmlLineSize = SizeF.Empty;
        }

        /// <summary>
        /// Realize end of layout for specified control.
        /// </summary>
		private void EndControlLayout()
		{
            // A control's width plus margins is a lower bound on its column's width. The live
            // control, hidden when it was inserted, is moved to the object's content position and
            // shown.
            if (this.xmlMinColWidth < this.xmlCurrentObject.Bounds.Width + this.xmlObjStyle.Margin.Left + this.xmlObjStyle.Margin.Right)
            {
                this.xmlMinColWidth = (int)this.xmlCurrentObject.Bounds.Width + this.xmlObjStyle.Margin.Left + this.xmlObjStyle.Margin.Right;
            }
            if (this.xmlCurrentObject.Content is Control)
            {
                this.xmlCurrentControl = (Control)this.xmlCurrentObject.Content;
                this.xmlCurrentControl.Location = new Point((int)this.xmlCurrentObject.ContentBounds.Location.X, (int)this.xmlCurrentObject.ContentBounds.Location.Y);
                this.xmlCurrentControl.Show();
            }
            // The parent's style comes back into force, since StartControlLayout put the control's
            // own style in force.
            if (this.xmlCurrentParent != null)
            {
                this.UpdateContentObjectStyle(this.xmlObjStyle, this.xmlCurrentParent.Style);
            }
		}

        /// <summary>
        /// Realize end of layout for specified font.
        /// </summary>
        private void EndFontLayout()
        {
            // Closing a font ends its id, which text pieces use as their Key, and brings back the
            // style of the font's parent object; with no parent the style in force is left as it
            // is.
            this.xmlObjID = String.Empty;
            this.xmlCurrentStyleObject = this.xmlCurrentStyleObject.Parent;
            if (this.xmlCurrentStyleObject != null)
            {
                this.UpdateContentObjectStyle(this.xmlObjStyle, this.xmlCurrentStyleObject.Style);
            }
        }

        /// <summary>
        /// Realize end of layout for specified fontstyle.
        /// </summary>
        private void EndFontStyleLayout()
        {
            // Same as EndFontLayout for b, i, u, s and r, without touching the id.
            this.xmlCurrentStyleObject = this.xmlCurrentStyleObject.Parent;
            if (this.xmlCurrentStyleObject != null)
            {
                this.UpdateContentObjectStyle(this.xmlObjStyle, this.xmlCurrentStyleObject.Style);
            }
        }

        /// <summary>
        /// Realize end of layout for specified image.
        /// </summary>
		private void EndImageLayout()
		{
            // An image's width plus margins is a lower bound on its column's width; the parent's
            // style then comes back into force.
            if (this.xmlMinColWidth < this.xmlCurrentObject.Bounds.Width + this.xmlObjStyle.Margin.Left + this.xmlObjStyle.Margin.Right)
            {
                this.xmlMinColWidth = (int)this.xmlCurrentObject.Bounds.Width + this.xmlObjStyle.Margin.Left + this.xmlObjStyle.Margin.Right;
            }
			if (this.xmlCurrentParent != null)
			{
                this.UpdateContentObjectStyle(this.xmlObjStyle, this.xmlCurrentParent.Style);
            }
		}

        /// <summary>
        /// Called after designer initialization: recomputes displayRect and clientRect from the
        /// final size and format style.
        /// </summary>
        public virtual void EndInit()
        {
            this.UpdateLayout();
        }

        /// <summary>
        /// Realize end of layout for specified table element.
        /// </summary>
        /// <param name="obj">Content object processing.</param>
        private void EndObjectLayout(ContentObject obj)
        {
            // Dispatches the end of layout by type. The closing object is put into
            // xmlCurrentParent or xmlCurrentStyleObject first because the End* helpers pop from
            // those fields; text, hyperlinks, controls and images bring back the parent's style,
            // which their start step replaced. Break and Cell objects have no end step.
            switch (obj.Type)
            {
                case ContentObjectType.Container:
                    this.xmlCurrentParent = obj;
                    this.EndContainerLayout();
                    break;
                case ContentObjectType.Control:
                    this.EndControlLayout();
                    break;
                case ContentObjectType.Font:
                    this.xmlCurrentStyleObject = obj;
                    this.EndFontLayout();
                    break;
                case ContentObjectType.FontStyle:
                    this.xmlCurrentStyleObject = obj;
                    this.EndFontStyleLayout();
                    break;
                case ContentObjectType.HyperLink:
                    // The link target ends with the link, so following text is plain.
                    this.xmlHyperlink = String.Empty;
                    if (this.xmlCurrentParent != null)
                    {
                        this.UpdateContentObjectStyle(this.xmlObjStyle, this.xmlCurrentParent.Style);
                    }
                    break;
                case ContentObjectType.Image:
                    this.EndImageLayout();
                    break;
                case ContentObjectType.Table:
                    this.EndTableLayout();
                    break;
                case ContentObjectType.TableCell:
                    this.xmlCurrentParent = obj;
                    this.EndTableCellLayout();
                    break;
                case ContentObjectType.TableRow:
                    this.xmlCurrentParent = obj;
                    this.EndTableRowLayout();
                    break;
                case ContentObjectType.Text:
                    if (this.xmlCurrentParent != null)
                    {
                        this.UpdateContentObjectStyle(this.xmlObjStyle, this.xmlCurrentParent.Style);
                    }
                    break;
            }
        }

        /// <summary>
        /// Realize end of layout for specified table cell.
        /// </summary>
        private void EndTableCellLayout()
        {
            // Closes a cell during the first table pass, which measures content without wrapping.
            // The natural width the content reached is recorded as the column's AbsoluteWidth,
            // which UpdateColWidth later uses as a floor when word wrap is off.
            this.ReCalcContentObjectLayout(this.xmlFirstIndex, this.xmlObjects.Count, this.xmlLineSize);
            this.xmlFirstIndex = this.xmlObjects.Count;
            this.xmlCurrentTable.Columns[this.xmlColIndex].AbsoluteWidth = (int)this.xmlColWidth;
            // A td width applies. Without word wrap it grows to hold the content; the column's
            // FixedWidth keeps the largest request; the cell's content width is the smaller of
            // content and request. Example: CellPadding 2, width="50", content 30: FixedWidth at
            // least 50, content width 30, and xmlColWidth becomes 46.
            if (this.xmlPredColWidth > 0)
            {
                if ((!this.xmlWordWrap) && (this.xmlPredColWidth - 2 * this.xmlCurrentTable.CellPadding < this.xmlColWidth))
                {
                    this.xmlPredColWidth = (int)xmlColWidth + 2 * this.xmlCurrentTable.CellPadding;
                }
                if (this.xmlCurrentTable.Columns[this.xmlColIndex].FixedWidth < this.xmlPredColWidth)
                {
                    this.xmlCurrentTable.Columns[this.xmlColIndex].FixedWidth = this.xmlPredColWidth;
                }
                if (this.xmlCurrentCell != null)
                {
                    if (this.xmlColWidth < this.xmlPredColWidth)
                    {
                        this.xmlCurrentCell.ContentBounds = new Rectangle(this.xmlCurrentCell.ContentBounds.X, this.xmlCurrentCell.ContentBounds.Y,
                            (int)this.xmlColWidth, this.xmlCurrentCell.ContentBounds.Height);
                    }
                    else
                    {
                        this.xmlCurrentCell.ContentBounds = new Rectangle(this.xmlCurrentCell.ContentBounds.X, this.xmlCurrentCell.ContentBounds.Y,
                            this.xmlPredColWidth, this.xmlCurrentCell.ContentBounds.Height);
                    }
                }
                this.xmlColWidth = this.xmlPredColWidth - 2 * this.xmlCurrentTable.CellPadding;
            }
            else if (this.xmlCurrentCell != null)
            {
                this.xmlCurrentCell.ContentBounds = new Rectangle(this.xmlCurrentCell.ContentBounds.X, this.xmlCurrentCell.ContentBounds.Y,
                        (int)this.xmlColWidth, this.xmlCurrentCell.ContentBounds.Height);
            }
            // Column Width is at least content plus both paddings plus one: 46 in the example
            // gives 51.
            if (this.xmlCurrentTable.Columns[this.xmlColIndex].Width < this.xmlColWidth + 2 * this.xmlCurrentTable.CellPadding)
            {
                this.xmlCurrentTable.Columns[this.xmlColIndex].Width = (int)this.xmlColWidth + 2 * this.xmlCurrentTable.CellPadding + 1;
            }
            // The row's cursor moves right by the column width so the next cell starts after this
            // one; then per-cell values reset and the column index advances.
            this.xmlCurrentParent = this.xmlCurrentParent.Parent;
            if (this.xmlCurrentParent != null)
            {
                this.xmlCurrentParent.ObjectPos = new Point(this.xmlCurrentParent.ObjectPos.X + this.xmlCurrentTable.Columns[this.xmlColIndex].Width, this.xmlCurrentParent.ObjectPos.Y);
                this.UpdateContentObjectStyle(this.xmlObjStyle, this.xmlCurrentParent.Style);
            }
            this.xmlLineSize = SizeF.Empty;
            this.xmlPredColWidth = 0;
            this.xmlColWidth = 0;
            this.xmlColIndex++;
        }

        /// <summary>
        /// Realize end of layout for specified table.
        /// </summary>
        private void EndTableLayout()
        {
            // Finishes a table after the first pass. Wrapping is switched on and the cells are
            // laid out again with the sizes found. Each step reads sizes the one before wrote, so
            // the order matters: cell content, row minimum heights, row heights, column content
            // widths, column widths, then the table layout.
            this.xmlAllowWrap = true;
            this.xmlCurrentTable.UpdateLayout();
            this.UpdateCellContent();
            this.UpdateContentHeight();
            this.UpdateRowHeight();
            this.UpdateContenWidth();
            this.UpdateColWidth();
            this.xmlCurrentTable.UpdateLayout();
            // With word wrap, columns are narrowed so the table fits its parent, and the cells are
            // laid out and measured again.
            if (this.xmlWordWrap)
            {// Adjust table cell columns positions
                this.ShiftTableColumns();
            }
            // Only once the final sizes are known are cell objects shifted to their cell's
            // alignment.
            this.UpdateCellObjects();
            // The table object takes the table's bounds, its parent grows to enclose them plus
            // margins, and the parent's cursor then starts a new line below the table.
            this.xmlCurrentParent = this.xmlCurrentTable.RelatedObject;
            this.xmlCurrentParent.Bounds = xmlCurrentTable.Bounds;
            if (this.xmlCurrentParent.EndPos.X < this.xmlCurrentTable.Bounds.X + this.xmlCurrentTable.Bounds.Width)
            {
                this.xmlCurrentParent.EndPos = new Point(this.xmlCurrentTable.Bounds.X + this.xmlCurrentTable.Bounds.Width, this.xmlCurrentParent.EndPos.Y);
            }
            if (this.xmlCurrentParent.EndPos.Y < this.xmlCurrentTable.Bounds.Y + this.xmlCurrentTable.Bounds.Height)
            {
                this.xmlCurrentParent.EndPos = new Point(this.xmlCurrentParent.EndPos.X, this.xmlCurrentTable.Bounds.Y + this.xmlCurrentTable.Bounds.Height);
            }
            Point endPoint = new Point((int)(this.xmlCurrentParent.Bounds.X + this.xmlCurrentParent.Bounds.Width) + this.xmlCurrentParent.Style.Margin.Right,
                (int)(this.xmlCurrentParent.Bounds.Y + this.xmlCurrentParent.Bounds.Height) + this.xmlCurrentParent.Style.Margin.Bottom);
            this.xmlCurrentParent = this.xmlCurrentParent.Parent;
            if (this.xmlCurrentParent != null)
            {
                if (this.xmlCurrentParent.EndPos.X < endPoint.X)
                {
                    this.xmlCurrentParent.EndPos = new Point(endPoint.X, this.xmlCurrentParent.EndPos.Y);
                }
                if (this.xmlCurrentParent.EndPos.Y < endPoint.Y)
                {
                    this.xmlCurrentParent.EndPos = new Point(this.xmlCurrentParent.EndPos.X, endPoint.Y);
                }
                this.xmlCurrentParent.ObjectPos = new Point(this.xmlCurrentParent.StartPos.X, this.xmlCurrentParent.EndPos.Y);
                this.UpdateContentObjectStyle(this.xmlObjStyle, this.xmlCurrentParent.Style);
            }
            // Table state is cleared and xmlFirstIndex moves past all objects, because the cells'
            // lines were already settled inside AdjustCellContent.
            this.xmlCurrentTable = null;
            this.xmlCurrentRow = null;
            this.xmlCurrentCell = null;
            this.xmlLineSize = SizeF.Empty;
            this.xmlFirstIndex = this.xmlObjects.Count;
        }

        /// <summary>
        /// Realize end of layout for specified table row.
        /// </summary>
        private void EndTableRowLayout()
        {
            // A tr or td height request becomes the row's FixedHeight floor and raises the
            // measured row height; the row's Height is then at least that plus both paddings.
            // Example: content 18, CellPadding 2, height="30": Height becomes 30 + 4 = 34.
            if (this.xmlCurrentTable != null)
            {
                if (this.xmlPredRowHeight > 0)
                {
                    if (this.xmlCurrentTable.Rows[this.xmlRowIndex].FixedHeight < this.xmlPredRowHeight)
                    {
                        this.xmlCurrentTable.Rows[this.xmlRowIndex].FixedHeight = this.xmlPredRowHeight;
                    }
                    if (this.xmlRowHeight < this.xmlPredRowHeight)
                    {
                        this.xmlRowHeight = this.xmlPredRowHeight;
                    }
                }
                if (this.xmlCurrentTable.Rows[this.xmlRowIndex].Height < this.xmlRowHeight + 2 * this.xmlCurrentTable.CellPadding)
                {
                    this.xmlCurrentTable.Rows[this.xmlRowIndex].Height = (int)this.xmlRowHeight + 2 * this.xmlCurrentTable.CellPadding;
                }
            }
            // The table's cursor moves down by this row's height for the next row; the column
            // index resets and the row index advances.
            this.xmlCurrentParent = this.xmlCurrentParent.Parent;
            if (this.xmlCurrentParent != null)
            {
                this.xmlCurrentParent.ObjectPos = new Point(this.xmlCurrentParent.ObjectPos.X, this.xmlCurrentParent.ObjectPos.Y + this.xmlCurrentTable.Rows[this.xmlRowIndex].Height);
                this.UpdateContentObjectStyle(this.xmlObjStyle, this.xmlCurrentParent.Style);
            }
            this.xmlLineSize = SizeF.Empty;
            this.xmlPredRowHeight = 0;
            this.xmlRowHeight = 0;
            this.xmlColIndex = 0;
            this.xmlRowIndex++;
        }

        /// <summary>
        /// Closes the element with the specified name: a container stops being the parent, a
        /// table cell or row moves the table position on, and the style in force returns to the
        /// parent's one.
        /// </summary>
        /// <param name="name">Lower-case element name.</param>
        private void EndXmlElement(string name)
        {
            // Only elements that pushed themselves when opened pop here; a link keeps no parent of
            // its own and only ends its target. br, img, control and style have no case, so the
            // parent stays, but the style in force is still restored below, undoing any style
            // attribute they applied.
            switch (name)
            {
                case "a":
                    this.xmlHyperlink = String.Empty;
                    break;
                case "table":
                    this.xmlCurrentTable = null;
                    this.xmlCurrentParent = this.xmlCurrentParent.Parent;
                    break;
                case "td":
                    // Column and row indices here are the parse-time table position that
                    // InsertTdElement and InsertTrElement use to find cells.
                    this.xmlColIndex++;
                    this.xmlCurrentParent = this.xmlCurrentParent.Parent;
                    break;
                case "tr":
                    this.xmlColIndex = 0;
                    this.xmlRowIndex++;
                    this.xmlCurrentParent = this.xmlCurrentParent.Parent;
                    break;
                case "b":
                case "div":
                case "font":
                case "i":
                case "p":
                case "r":
                case "s":
                case "u":
                    this.xmlCurrentParent = this.xmlCurrentParent.Parent;
                    break;
            }
            // At top level there is no parent style to go back to, so a fresh default style is
            // used.
            if (this.xmlCurrentParent != null)
            {
                this.UpdateContentObjectStyle(this.xmlObjStyle, this.xmlCurrentParent.Style);
            }
            else
            {
                this.xmlObjStyle = new ContentObjectStyle();
                this.SetDefaultContentObjectStyle(this.xmlObjStyle);
            }
        }

        /// <summary>
        /// Formats specified xml.
        /// </summary>
        /// <param name="reader">Xml reader.</param>
        protected virtual void FormatXml(XmlReader reader)
        {
            // The structure is built again from scratch. Each element becomes a content object of
            // the current parent and changes the style in force (xmlObjStyle) until it ends.
            this.xmlStructure.Objects.ClearAll();
            this.xmlStyles.Clear();
            this.xmlObjStyle = new ContentObjectStyle();
            this.SetDefaultContentObjectStyle(this.xmlObjStyle);
            this.xmlCurrentParent = null;
            this.xmlCurrentObject = null;
            this.xmlCurrentTable = null;
            this.xmlHyperlink = String.Empty;
            // Reads node by node. Element names are lower-cased, so tags match in any letter case;
            // an unknown element inserts nothing.
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        string name = reader.Name.ToLower();
                        // An empty element has no end tag, so it is closed right after it is read.
                        bool empty = reader.IsEmptyElement;
                        // IsEmptyElement was read first because the Insert methods move the reader
                        // onto the element's attributes, where it no longer describes the element.
                        switch (name)
                        {
                            case "a":
                                this.InsertHyperlinkElement(reader);
                                break;
                            case "b":
                            case "i":
                            case "r":
                            case "s":
                            case "u":
                                this.InsertFontStyleElement(reader);
                                break;
                            case "br":
                                this.InsertBreakElement();
                                break;
                            case "control":
                                this.InsertControlElement(reader, this.xmlControls);
                                break;
                            case "div":
                                this.InsertDivElement(reader);
                                break;
                            case "font":
                                this.InsertFontElement(reader);
                                break;
                            case "img":
                                this.InsertImageElement(reader, this.xmlImageList);
                                break;
                            case "p":
                                this.InsertParagraphElement(reader);
                                break;
                            case "style":
                                this.InsertStyleElement(reader);
                                break;
                            case "table":
                                this.InsertTableElement(reader);
                                break;
                            case "td":
                                this.InsertTdElement(reader);
                                break;
                            case "tr":
                                this.InsertTrElement(reader);
                                break;
                        }
                        if (empty)
                            this.EndXmlElement(name);
                        break;
                    case XmlNodeType.EndElement:
                        this.EndXmlElement(reader.Name.ToLower());
                        break;
                    case XmlNodeType.Text:
                    case XmlNodeType.Whitespace:
                    case XmlNodeType.SignificantWhitespace:
                        // White space between elements is text too, except inside table and tr.
                        if (reader.NodeType == XmlNodeType.Text || this.xmlCurrentParent == null || (this.xmlCurrentParent.Type != ContentObjectType.Table && this.xmlCurrentParent.Type != ContentObjectType.TableRow))
                            this.InsertTextElement(reader.Value);
                        break;
                }
            }
        }

        /// <summary>
        /// Returns content alignment from strings.
        /// </summary>
        /// <param name="hAlign">Horizontal alignment string.</param>
        /// <param name="vAlign">Vertical alignment string.</param>
        public static ContentAlignment GetAlignment(string hAlign, string vAlign)
        {
            // Maps HTML-style align and valign words. An unknown or empty horizontal word means
            // left and an unknown or empty vertical word means middle: ("", "top") gives TopLeft.
            // Table align passes an empty valign and so gets one of the Middle values.
            switch (hAlign)
            {
                case "left":
                    switch (vAlign)
                    {
                        case "top":
                            return ContentAlignment.TopLeft;
                        case "bottom":
                            return ContentAlignment.BottomLeft;
                        default:
                            return ContentAlignment.MiddleLeft;
                    }
                case "center":
                    switch (vAlign)
                    {
                        case "top":
                            return ContentAlignment.TopCenter;
                        case "bottom":
                            return ContentAlignment.BottomCenter;
                        default:
                            return ContentAlignment.MiddleCenter;
                    }
                case "right":
                    switch (vAlign)
                    {
                        case "top":
                            return ContentAlignment.TopRight;
                        case "bottom":
                            return ContentAlignment.BottomRight;
                        default:
                            return ContentAlignment.MiddleRight;
                    }
                default:
                    switch (vAlign)
                    {
                        case "top":
                            return ContentAlignment.TopLeft;
                        case "bottom":
                            return ContentAlignment.BottomLeft;
                        default:
                            return ContentAlignment.MiddleLeft;
                    }
            }
        }

		/// <summary>
        /// Returns shift value of point.
        /// </summary>
		/// <param name="align">Content alignment value.</param>
		/// <param name="objSize">Size of control.</param>
		/// <param name="contentSize">Size of control content.</param>
        /// <returns>Point that contains shifting value.</returns>
		protected PointF GetAlignShift(ContentAlignment align, SizeF objSize, SizeF contentSize)
        {
		    // Offset that moves content of contentSize to its aligned place inside objSize;
		    // TopLeft and unlisted values give no shift. The middle row adds one before halving:
		    // height 21 and content 10 give (21 + 1 − 10) / 2 = 6.
		    switch (align)
   	         	{
			    		case ContentAlignment.TopCenter:
			    			return new PointF((objSize.Width - contentSize.Width) / 2, 0);
			    		case ContentAlignment.TopRight:
			    			return new PointF((objSize.Width - contentSize.Width), 0);
			    		case ContentAlignment.MiddleLeft:
			    			return new PointF(0, (objSize.Height + 1 - contentSize.Height) / 2);
			    		case ContentAlignment.MiddleCenter:
			    			return new PointF((objSize.Width + 1 - contentSize.Width) / 2, (objSize.Height + 1 - contentSize.Height) / 2);
			    		case ContentAlignment.MiddleRight:
			    			return new PointF((objSize.Width - contentSize.Width), (objSize.Height + 1 - contentSize.Height) / 2);
			    		case ContentAlignment.BottomLeft:
			    			return new PointF(0, (objSize.Height - contentSize.Height));
			    		case ContentAlignment.BottomCenter:
			    			return new PointF((objSize.Width - contentSize.Width) / 2, (objSize.Height - contentSize.Height));
			    		case ContentAlignment.BottomRight:
			    			return new PointF(objSize.Width - contentSize.Width, objSize.Height - contentSize.Height);
			}
			return PointF.Empty;
        }
		
        /// <summary>
        /// Returns the boolean value from string.
        /// </summary>
        /// <param name="value">The string contains boolean value.</param>
        /// <returns>Boolean value.</returns>
        public static bool GetBooleanFromString(string value)
        {
            // Only "true" in any letter case counts as true; null, empty and any other text are
            // false.
            if (String.IsNullOrEmpty(value))
                return false;
            return (value.ToLower() == "true");
        }

        /// <summary>
        /// Returns client area rectangle in draw-space without borders sizes.
        /// </summary>
        /// <returns>Client area rectangle.</returns>
        public virtual Rectangle GetClientRect()
        {
            return this.clientRect;
        }

        /// <summary>
        /// Returns color value from color text description
        /// </summary>
        /// <param name="description">Text description of the color, Example: #FF0000, Red, ... </param>
        /// <returns>Color value from description.</returns>
        public static Color GetColorFromString(string description)
        {
            // Exactly seven characters starting with # are read as three hexadecimal pairs for
            // red, green and blue, fully opaque: "#FF8000" gives (255, 128, 0), and a non-hex
            // digit makes Convert.ToInt32 throw. Anything else, "#F80" included, goes to
            // Color.FromName.
            if (description.Length == 7 && description[0] == '#')
            {
                return Color.FromArgb(System.Convert.ToInt32(description.Substring(1, 2), 16),
                    System.Convert.ToInt32(description.Substring(3, 2), 16),
                    System.Convert.ToInt32(description.Substring(5, 2), 16));
            }
            else
            {
                return Color.FromName(description);
            }
        }

        /// <summary>
        /// Returns the content alignment value from string.
        /// </summary>
        /// <param name="value">The string contains value.</param>
        /// <returns>Content alignment value.</returns>
        public static ContentAlignment GetContentAlignment(string value)
        {
            // Compared in lower case; "middleleft" has no case of its own and, like any unknown
            // text, falls to MiddleLeft.
            switch (value.ToLower())
            {
                case "topleft":
                    return ContentAlignment.TopLeft;
                case "topcenter":
                    return ContentAlignment.TopCenter;
                case "topright":
                    return ContentAlignment.TopRight;
                case "middlecenter":
                    return ContentAlignment.MiddleCenter;
                case "middleright":
                    return ContentAlignment.MiddleRight;
                case "bottomleft":
                    return ContentAlignment.BottomLeft;
                case "bottomcenter":
                    return ContentAlignment.BottomCenter;
                case "bottomright":
                    return ContentAlignment.BottomRight;
                default:
                    return ContentAlignment.MiddleLeft;
            }
        }

        /// <summary>
        /// Returns the control which is placed in container according to the current mouse position.
        /// </summary>
        /// <param name="container">The container control.</param>
        /// <returns>Control in container on current mouse position.</returns>
        private Control GetControlFromContainer(Control container)
        {
            // Descends to the deepest visible control under the mouse: the first child, in
            // Controls order, whose screen bounds hold the pointer is searched further when it has
            // children. When no child is hit the container itself is returned.
            foreach (Control c in container.Controls)
            {
                if (c.Visible && container.RectangleToScreen(c.Bounds).Contains(Control.MousePosition))
                {
                    if (c.Controls.Count > 0)
                    {
                        return GetControlFromContainer(c);
                    }
                    else
                    {
                        return c;
                    }
                }
            }
            return container;
        }

        /// <summary>
        /// Returns fill style value from string.
        /// </summary>
        /// <param name="value">The string contains value.</param>
        /// <returns>Fill style value.</returns>
        public static FillStyle GetFillStyle(string value)
        {
            // Compared in lower case; unknown names give Flat.
            switch (value.ToLower())
            {
                case "vertical":
                    return FillStyle.Vertical;
                case "backwardvertical":
                    return FillStyle.BackwardVertical;
                case "horizontal":
                    return FillStyle.Horizontal;
                case "backwardhorizontal":
                    return FillStyle.BackwardHorizontal;
                case "forwarddiagonal":
                    return FillStyle.ForwardDiagonal;
                case "backwarddiagonal":
                    return FillStyle.BackwardDiagonal;
                case "texture":
                    return FillStyle.Texture;
                default:
                    return FillStyle.Flat;
            }
        }

        /// <summary>
        /// Returns width of fixed columns in the specified table.
        /// </summary>
        /// <param name="table">Content object table.</param>
        private int GetFixedWidth(ContentTable table)
        {
            // Total width of columns given in pixels, counting both paddings and one pixel each:
            // columns of 100 and 50 with CellPadding 2 give 105 + 55 = 160.
            int cl = 0;
            for (int i = 0; i < table.Columns.Count; i++)
            {
                if (table.Columns[i].RemWidth > 0)
                {
                    cl += table.Columns[i].RemWidth + 2 * table.CellPadding + 1;		// Calc fixed columns
                }
            }
            return cl;
        }

        /// <summary>
        /// Returns the font value from string.
        /// </summary>
        /// <param name="value">The string contains value.</param>
        /// <returns>Font value.</returns>
        public static Font GetFont(string value)
        {
            // Reads the style element's font form, name:Arial;size:10;style:bi. Entries that do
            // not split into exactly one key and one value are skipped, and style letters other
            // than b, i, u and s are ignored. The size is parsed with the current culture, unlike
            // GetFontAtt; a missing size leaves 0, which the Font constructor rejects.
            string[] strFonts = GetStrings(value, new char[] { ';' });
            string[] fParams = null;
            string FName = "";
            float FSize = 0;
            FontStyle fStyle = FontStyle.Regular;
            for (int i = 0; i < strFonts.Length; i++)
            {
                fParams = GetStrings(strFonts[i], new char[] { ':' });
                if (fParams.Length == 2)
                {
                    switch (fParams[0].ToLower())
                    {
                        case "name":
                            FName = fParams[1];
                            break;
                        case "size":
                            FSize = (float)Convert.ToDouble(fParams[1]);
                            break;
                        case "style":
                            for (int j = 0; j < fParams[1].Length; j++)
                            {
                                switch (fParams[1][j])
                                {
                                    case 'b':
                                        fStyle |= FontStyle.Bold;
                                        break;
                                    case 'i':
                                        fStyle |= FontStyle.Italic;
                                        break;
                                    case 'u':
                                        fStyle |= FontStyle.Underline;
                                        break;
                                    case 's':
                                        fStyle |= FontStyle.Strikeout;
                                        break;
                                }
                            }
                            break;
                    }
                }
            }
            return new Font(FName, FSize, fStyle);
        }

        /// <summary>
        /// Returns the font value from string attributes.
        /// </summary>
        /// <param name="value">The string contains value.</param>
        /// <returns>Font value.</returns>
        public static Font GetFontAtt(string value)
        {
            // Reads the positional, comma-separated font form used in style attributes, such as
            // Arial,10,bi. Item 1 is the size, parsed with the invariant culture; item 2 holds the
            // style letters; item 0 and any item after 2 set the name, so the last such item wins.
            string[] fParams = GetStrings(value, new char[] { ',' });
            string FName = "";
            float FSize = 0;
            FontStyle fStyle = FontStyle.Regular;
            for (int i = 0; i < fParams.Length; i++)
            // 0 - name, 1 - size, 2 - style
            {
                switch (i)
                {
                    case 1:
                        FSize = (float)Convert.ToDouble(fParams[i], CultureInfo.InvariantCulture);
                        break;
                    case 2:
                        for (int j = 0; j < fParams[i].Length; j++)
                        {
                            switch (fParams[i][j])
                            {
                                case 'b':
                                    fStyle |= FontStyle.Bold;
                                    break;
                                case 'i':
                                    fStyle |= FontStyle.Italic;
                                    break;
                                case 'u':
                                    fStyle |= FontStyle.Underline;
                                    break;
                                case 's':
                                    fStyle |= FontStyle.Strikeout;
                                    break;
                            }
                        }
                        break;
                    default:
                        FName = fParams[i];
                        break;
                }
            }
            return new Font(FName, FSize, fStyle);
        }

        /// <summary>
        /// Returns the horizontal alignment value from string.
        /// </summary>
        /// <param name="value">The string contains value.</param>
        /// <returns>Horizontal alignment value.</returns>
        public static HorizontalAlignment GetHorizontalAlignment(string value)
        {
            // Compared in lower case; anything other than center or right gives Left.
            switch (value.ToLower())
            {
                case "center":
                    return HorizontalAlignment.Center;
                case "right":
                    return HorizontalAlignment.Right;
                default:
                    return HorizontalAlignment.Left;
            }
        }

        /// <summary>
        /// Returns integer value from string.
        /// </summary>
        /// <param name="value">The string with integer value.</param>
        public static int GetIntFromString(string value)
        {
            // Without a reference width a percentage gives its bare number.
            return GetIntFromString(value, 0);
        }

        /// <summary>
        /// Returns integer value from string for specified widthvalue.
        /// </summary>
        /// <param name="value">The string with integer value.</param>
        /// <param name="width">Currect width value.</param>
        public static int GetIntFromString(string value, int width)
        {
            // Parses a size. "" gives 0; "50%" gives 50 percent of width, truncated, so 100 for
            // width 200, or the bare 50 when width is 0 or less; "12px" gives 12; anything else
            // must be a plain integer or Convert.ToInt32 throws. A lone "%" is too short for the
            // percent case and therefore throws.
            if (value.Equals(String.Empty))
                return 0;
            if (value.Length > 1 && value.Substring(value.Length - 1, 1) == "%")
            {// Specified in percent values
                if (width > 0)
                {
                    return (int)(Convert.ToInt32(value.Substring(0, value.Length - 1)) * width * 0.01);
                }
                else
                {
                    return Convert.ToInt32(value.Substring(0, value.Length - 1));
                }
            }
            if (value.Length > 2 && value.Substring(value.Length - 2, 2).ToLower() == "px")
            {// Specified in pixels
                return Convert.ToInt32(value.Substring(0, value.Length - 2));
            }
            return Convert.ToInt32(value);
        }

        /// <summary>
        /// Returns the maximum length of the word in the specified sentense.
        /// </summary>
        /// <param name="g">A <see cref="Graphics"/> object.</param>
        /// <param name="value">Sentence to parse.</param>
        private int GetMaxWordLength(Graphics g, string value)
        {
            // Width of the widest space-separated word in the style in force, truncated to whole
            // pixels; used as the narrowest width content can take without breaking a word.
            int mLength = 0;
            float tlen = 0;
            string[] words = ControlBase.GetStrings(value, new char[] { ' ' });
            for (int i = 0; i < words.Length; i++)
            {
                tlen = g.MeasureString(words[i], this.xmlObjStyle.Font).Width;
                if (mLength < tlen) mLength = (int)tlen;
            }
            return mLength;
        }

        /// <summary>
        /// Returns label of the content object from text and content of description.
        /// </summary>
        /// <param name="text">Text value.</param>
        /// <param name="content">Content value.</param>
        protected string GetObjectLabel(string text, string content)
        {
            // Returns the content, except that empty content falls back to text and content
            // starting with "<div" in any letter case gives an empty label.
            if (String.IsNullOrEmpty(content))
                return text;
            if (content.Length >= 4 && content.Substring(0, 4).ToLower() == "<div")
                return String.Empty;
            return content;
        }

        /// <summary>
        /// Returns the pading structure value from string.
        /// </summary>
        /// <param name="value">The string contains value.</param>
        /// <returns>Padding structure value.</returns>
        public static Padding GetPadding(string value)
        {
            // Reads left,top,right,bottom: "1,2,3,4" gives Left 1, Top 2, Right 3, Bottom 4.
            // Missing items stay 0, and any item after the fourth overwrites Left.
            Padding pad = Padding.Empty;
            string[] strPads = GetStrings(value, new char[] { ',' });
            for (int i = 0; i < strPads.Length; i++)
            {
                switch (i)
                {
                    case 1:
                        pad.Top = Convert.ToInt32(strPads[i]);
                        break;
                    case 2:
                        pad.Right = Convert.ToInt32(strPads[i]);
                        break;
                    case 3:
                        pad.Bottom = Convert.ToInt32(strPads[i]);
                        break;
                    default:
                        pad.Left = Convert.ToInt32(strPads[i]);
                        break;
                }
            }
            return pad;
        }

        /// <summary>
        /// Returns bitmap value from resources by search key.
        /// </summary>
        /// <param name="resourceName">Name of resource.</param>
        protected Bitmap GetResource(string resourceName)
        {
            // Maps fixed names to embedded bitmaps; unknown names give null.
            switch (resourceName)
            {
                case "CheckSelectedVista":
                    return Resources.Check_Selected_W6;
                case "CheckIndeterminateVista":
                    return Resources.Check_Indeterminate_W6;
                case "CheckNormalVista":
                    return Resources.Check_Normal_W6;
                case "ProgressXPBlue":
                    return Resources.Progress_XP_Blue;
                case "ProgressXPOlive":
                    return Resources.Progress_XP_Olive;
                case "ProgressXPSilver":
                    return Resources.Progress_XP_Silver;
                case "ProgressVista":
                    return Resources.Progress_W6;
                case "ItemVistaDeselected":
                    return Resources.item_vista_deselected;
                case "ItemVistaHovered":
                    return Resources.item_vista_hovered;
                case "ItemVistaHoverSelected":
                    return Resources.item_vista_hoversel;
                case "ItemVistaSelected":
                    return Resources.item_vista_selected;
            }
            return null;
        }

        /// <summary>
        /// Returns the strings that are within the specified string.
        /// </summary>
        /// <param name="value">The string to parse.</param>
        /// <param name="delimiters">An array of Unicode characters that delimit the substrings in this string.</param>
        public static string[] GetStrings(string value, char[] delimiters)
        {
            // Plain String.Split: empty entries are kept, so "a;;b" gives three items.
            return value.Split(delimiters);
        }

        /// <summary>
        /// Returns the sub string from the specified string with the specified order number.
        /// </summary>
        /// <param name="value">The string to parse.</param>
        /// <param name="order">A Integer that delimits the substrings in this string.</param>
        public static string GetSubString(string value, int order)
        {
            // Returns the field at zero-based position order in a comma-separated list: "a,b,c"
            // with order 1 gives "b", with order 2 gives "c". Text with no comma is returned
            // whole, and an order past the last field returns the last field: "a,b" with order 5
            // gives "b".
            string sValue = value;
            int i = 0;
            int iter = 0;
            int last = 0;
            for (i = last; i < value.Length; i++)
            {
                if (value[i] == ',')
                {// Separator
                    if (iter == order)
                    {
                        sValue = value.Substring(last, i - last);
                        break;
                    }
                    else
                    {
                        last = i + 1;
                        iter++;
                    }
                }
            }
            if (iter > 0 && i > last)
            // Crop last simbol
            {
                return value.Substring(last, i - last);
            }
            return sValue;
        }

        /// <summary>
        /// Returns the target control on the current mouse position.
        /// </summary>
        public Control GetTargetControl()
        {
            // Finds the control under the mouse among this control's related forms. An owned form
            // defers to its owner; then the owner and its owned forms are tested, and an owned
            // form under the pointer takes precedence. Inside that form the first visible
            // top-level control under the pointer is returned, or the deepest one inside it. No
            // form, no form under the pointer or no control hit gives null.
            Form parentForm = FindForm();
            if (parentForm != null)
            {
                if (parentForm.Owner != null)
                {
                    parentForm = parentForm.Owner;
                }
                Form curForm = null;
                if (parentForm.RectangleToScreen(parentForm.ClientRectangle).Contains(MousePosition))
                {
                    curForm = parentForm;
                }
                foreach (Form f in parentForm.OwnedForms)
                {
                    if (f.RectangleToScreen(f.ClientRectangle).Contains(MousePosition))
                    {
                        curForm = f;
                        break;
                    }
                }
                if (curForm != null)
                {
                    foreach (Control c in curForm.Controls)
                    {
                        if (c.Visible && curForm.RectangleToScreen(c.Bounds).Contains(MousePosition))
                        {
                            if (c.Controls.Count > 0)
                            {
                                return GetControlFromContainer(c);
                            }
                            return c;
                        }
                    }
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the text rendering value from string.
        /// </summary>
        /// <param name="value">The string contains value.</param>
        /// <returns>Text rendering value.</returns>
        public static TextRenderingHint GetTextRendering(string value)
        {
            // Compared in lower case; unknown names give SystemDefault.
            switch (value.ToLower())
            {
                case "antialias":
                    return TextRenderingHint.AntiAlias;
                case "antialiasgridfit":
                    return TextRenderingHint.AntiAliasGridFit;
                case "cleartypegridfit":
                    return TextRenderingHint.ClearTypeGridFit;
                case "singlebitperpixel":
                    return TextRenderingHint.SingleBitPerPixel;
                case "singlebitperpixelgridfit":
                    return TextRenderingHint.SingleBitPerPixelGridFit;
                default:
                    return TextRenderingHint.SystemDefault;
            }
        }

        /// <summary>
        /// Returns calculated text size for selected number of lines.
        /// </summary>
        /// <param name="g">A <see cref="Graphics"/> object.</param>
        /// <param name="text">Text string.</param>
        /// <param name="formatFont">A <see cref="Font"/> object.</param>
        /// <param name="lines">Number of lines to calculate text size.</param>
        /// <returns>This returns a calculated text size.</returns>
        public static SizeF GetTextSize(Graphics g, string text, Font formatFont, int lines)
        {
            // Measures line by line, split on '\n'. The width is the widest of the lines measured,
            // all of them when lines is 0 or less; the height is the last measured line's height
            // times their count. Example: three lines with lines = 2 measure two, height = 2 ×
            // line height. Null or empty text gives an empty size.
            SizeF sz = SizeF.Empty;
            if (String.IsNullOrEmpty(text))
                return sz;
            string[] strLines = GetStrings(text, new char[] { '\n' });
            int n0 = strLines.Length;
            if ((lines > 0) && (n0 > lines))
                n0 = lines;
            SizeF szLine = SizeF.Empty;
            for (int i = 0; i < n0; i++)
            {
                szLine = g.MeasureString(strLines[i], formatFont);
                if (sz.Width < szLine.Width)
                    sz.Width = szLine.Width;
            }
            return new SizeF(sz.Width, szLine.Height * n0);
        }

        /// <summary>
        /// Returns text size of the text measured with specified graphics object and formatFont.
        /// </summary>
        /// <param name="g">The <b>Graphics</b> object that measures the size.</param>
        /// <param name="rect">Rectangle of text content.</param>
        /// <param name="text">Text parameter of current object.</param>
        /// <param name="formatFont">The <b>Font</b> value for which size is measured.</param>
        /// <param name="wrapMode">True if text is wraped, otherwise it's false.</param>
        public static SizeF GetTextSize(Graphics g, Rectangle rect, String text, 
			Font formatFont, bool wrapMode)
        {
            // Estimates wrapped height from one measurement: the line count is 1 plus (width + 5)
            // divided by the rectangle width, truncated. Example: width 250 in a 100-wide
            // rectangle gives 1 + 2 = 3 lines, so three times one line's height; the returned
            // width stays the unwrapped 250.
            if ((text == ""))
                return SizeF.Empty;
            SizeF sz = g.MeasureString(text, formatFont);
            int rn = 1;
            if (wrapMode && rect.Width > 0)
            {
                rn += (int)((sz.Width + 5) / rect.Width);
            }
            return new SizeF(sz.Width, sz.Height * rn);
        }

        /// <summary>
        /// Returns the vertical alignment value from string.
        /// </summary>
        /// <param name="value">The string contains value.</param>
        /// <returns>Vertical alignment value.</returns>
        public static VerticalAlignment GetVerticalAlignment(string value)
        {
            // Compared in lower case; anything other than middle or bottom gives Top.
            switch (value.ToLower())
            {
                case "middle":
                    return VerticalAlignment.Center;
                case "bottom":
                    return VerticalAlignment.Bottom;
                default:
                    return VerticalAlignment.Top;
            }
        }

        /// <summary>
        /// Returns number of words in the specified sentense.
        /// </summary>
        /// <param name="sentence">Sentence to parse.</param>
        private int GetWordsCount(string sentence)
        {
            // Counts words followed by a space, a run of spaces counting once. A last word with no
            // space after it is not counted unless nothing else was, in which case any non-empty
            // text gives 1. Examples: "ab cd" gives 1, "ab cd " gives 2, "ab" gives 1, "" gives 0.
            // ProcessTextWrap treats a count of 1 as a single word.
            int cnt = 0;
            int last = 0;
            for (int i = 0; i < sentence.Length; i++)
            {
                if (sentence[i] == ' ')
                {
                    if (last == i)
                    {
                        last++;
                    }
                    else
                    {
                        last = i + 1;
                        cnt++;
                    }
                }
            }
            if (sentence.Length > 0 && cnt == 0)
                cnt = 1;
            return cnt;
        }

        /// <summary>
        /// Returns content object style set from specified format value.
        /// </summary>
        /// <param name="value">Format string.</param>
        protected ContentObjectStyle GetXMLStyle(string value)
        {
            // Starts from a copy of the style in force and applies key:value pairs separated by
            // ';', such as "textcolor:#FF0000;font:Arial,10,b". Pairs that do not split into
            // exactly two parts are ignored, so a value holding ':' is dropped. Pairs apply in
            // order: an id entry merges that named style over what came before it, and later pairs
            // override it.
            ContentObjectStyle os = (ContentObjectStyle)this.xmlObjStyle.Clone();
            string[] strStyles = GetStrings(value, new char[] { ';' });
            string[] sParams = null;
            for (int i = 0; i < strStyles.Length; i++)
            {
                sParams = GetStrings(strStyles[i], new char[] { ':' });
                if (sParams.Length == 2)
                {
                    switch (sParams[0].ToLower())
                    {
                        case "align":
                            os.ContentAlign = GetContentAlignment(sParams[1]);
                            break;
                        case "backcolor":
                            os.BackColor = GetColorFromString(sParams[1]);
                            break;
                        case "backfadecolor":
                            os.BackFadeColor = GetColorFromString(sParams[1]);
                            break;
                        case "bordercolor":
                            os.BorderColor = GetColorFromString(sParams[1]);
                            break;
                        case "fillstyle":
                            os.FillStyle = GetFillStyle(sParams[1]);
                            break;
                        case "font":
                            // Uses the comma form read by GetFontAtt, not the name:…;size:… form
                            // of the style element.
                            os.Font = GetFontAtt(sParams[1]);
                            break;
                        case "hovercolor":
                            os.HoverColor = GetColorFromString(sParams[1]);
                            break;
                        case "hoverfadecolor":
                            os.HoverFadeColor = GetColorFromString(sParams[1]);
                            break;
                        case "hovertextcolor":
                            os.HoverTextColor = GetColorFromString(sParams[1]);
                            break;
                        case "id":
                            // UpdateContentObjectStyle does nothing with a null style.
                            this.UpdateContentObjectStyle(os, this.xmlStyles[sParams[1]]);
                            break;
                        case "margin":
                            os.Margin = GetPadding(sParams[1]);
                            break;
                        case "padding":
                            os.Padding = GetPadding(sParams[1]);
                            break;
                        case "rendering":
                            os.TextRendering = GetTextRendering(sParams[1]);
                            break;
                        case "selectedtextcolor":
                            os.SelectedTextColor = GetColorFromString(sParams[1]);
                            break;
                        case "textcolor":
                            os.TextColor = GetColorFromString(sParams[1]);
                            break;
                        case "transparency":
                            // Clamped to 0..255 by ValidateNum.
                            os.Transparency = ControlBase.ValidateNum(Convert.ToInt32(sParams[1]));
                            break;
                    }
                }
            }
            return os;
        }

        /// <summary>
        /// Returns string for image.
        /// </summary>
        public static string ImageToString(Image img)
        {
            // Encodes an image as Base64 in its own file format; StringToImage reverses it. The
            // raw format is matched to the standard ImageFormat instances so Save gets a format it
            // has an encoder for; any format not listed, such as an in-memory bitmap, is saved as
            // BMP.
            ImageFormat imgFormat = img.RawFormat;
            if (imgFormat.Equals(ImageFormat.Bmp))
            {
                imgFormat = ImageFormat.Bmp;
            }
            else if (imgFormat.Equals(ImageFormat.Emf))
            {
                imgFormat = ImageFormat.Emf;
            }
            else if (imgFormat.Equals(ImageFormat.Exif))
            {
                imgFormat = ImageFormat.Exif;
            }
            else if (imgFormat.Equals(ImageFormat.Gif))
            {
                imgFormat = ImageFormat.Gif;
            }
            else if (imgFormat.Equals(ImageFormat.Icon))
            {
                imgFormat = ImageFormat.Icon;
            }
            else if (imgFormat.Equals(ImageFormat.Jpeg))
            {
                imgFormat = ImageFormat.Jpeg;
            }
            else if (imgFormat.Equals(ImageFormat.Png))
            {
                imgFormat = ImageFormat.Png;
            }
            else if (imgFormat.Equals(ImageFormat.Tiff))
            {
                imgFormat = ImageFormat.Tiff;
            }
            else if (imgFormat.Equals(ImageFormat.Wmf))
            {
                imgFormat = ImageFormat.Wmf;
            }
            else
            {
                imgFormat = ImageFormat.Bmp;
            }
            MemoryStream ms = new MemoryStream();
            img.Save(ms, imgFormat);
            return Convert.ToBase64String(ms.ToArray());
        }

        /// <summary>
        /// Initialize parameters.
        /// </summary>
		private void Initialize()
		{
			// InitializeComponent comes first so the header and item image lists exist before
			// anything else.
			InitializeComponent();

			// Setup styles
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			// User painting with double buffering, all painting done in WM_PAINT, and transparent
			// back colors allowed; the last must be on before BackColor is set to Transparent
			// below, or WinForms refuses the color.
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			this.BackColor = Color.Transparent;
			
            // Setup structures
            this.currentColorStyle = new ControlColorStyle();
			// The public styles go through their setters, which subscribe OnStyleChanged; the
			// current copies are plain objects that OnPaint rebuilds.
			this.ColorStyle = new ControlColorStyle();
            this.currentFormatStyle = new ControlFormatStyle();
			this.FormatStyle = new ControlFormatStyle();

            // The content collections are created once and reused; FormatXml and CalcLayout clear
            // them for each new parse and layout.
            this.xmlObjects = new ContentObjectCollection(this);
            this.xmlStyles = new ContentObjectStyleCollection(this);
            this.xmlObjStyleList = new ContentObjectStyleCollection();
            this.xmlContainers = new ContentObjectCollection(this);
            this.xmlStructure = new ContentObject();
        }

        /// <summary>
        /// Initializes component designer support.
        /// </summary>
        private void InitializeComponent()
		{
		    this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ControlBase));
            this.imgHeaderVista = new System.Windows.Forms.ImageList(this.components);
            this.imgHeaderXP = new System.Windows.Forms.ImageList(this.components);
            this.imgItem = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // imgHeaderVista
            // 
            this.imgHeaderVista.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgHeaderVista.ImageStream")));
            this.imgHeaderVista.TransparentColor = System.Drawing.Color.Transparent;
            this.imgHeaderVista.Images.SetKeyName(0, "header_vista_normal.bmp");
            this.imgHeaderVista.Images.SetKeyName(1, "header_vista_hover.bmp");
            this.imgHeaderVista.Images.SetKeyName(2, "header_vista_selected.bmp");
            this.imgHeaderVista.Images.SetKeyName(3, "footer_vista_normal.bmp");
            // 
            // imgHeaderXP
            // 
            this.imgHeaderXP.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgHeaderXP.ImageStream")));
            this.imgHeaderXP.TransparentColor = System.Drawing.Color.Transparent;
            this.imgHeaderXP.Images.SetKeyName(0, "header_xp_blue_normal.bmp");
            this.imgHeaderXP.Images.SetKeyName(1, "header_xp_blue_hover.bmp");
            this.imgHeaderXP.Images.SetKeyName(2, "header_xp_olive_hover.bmp");
            this.imgHeaderXP.Images.SetKeyName(3, "header_xp_silver_normal.bmp");
            this.imgHeaderXP.Images.SetKeyName(4, "header_xp_silver_hover.bmp");
            this.imgHeaderXP.Images.SetKeyName(5, "footer_xp_blue_normal.bmp");
            this.imgHeaderXP.Images.SetKeyName(6, "footer_xp_silver_normal.bmp");
            // 
            // imgItem
            // 
            this.imgItem.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgItem.ImageStream")));
            this.imgItem.TransparentColor = System.Drawing.Color.Transparent;
            this.imgItem.Images.SetKeyName(0, "item_vista_deselected.bmp");
            this.imgItem.Images.SetKeyName(1, "item_vista_hovered.bmp");
            this.imgItem.Images.SetKeyName(2, "item_vista_hoversel.bmp");
            this.imgItem.Images.SetKeyName(3, "item_vista_selected.bmp");
            this.ResumeLayout(false);
		}

        /// <summary>
        /// Inserts XmlReader("break") into parent object.
        /// </summary>
        protected void InsertBreakElement()
        {
            // A br becomes a Break child of the open element and does not become the parent
            // itself. At top level there is no parent, and the break is left out of the tree.
            this.xmlCurrentObject = new ContentObject(ContentObjectType.Break);
            if (this.xmlCurrentParent != null)
            {
                this.xmlCurrentParent.Objects.Add(this.xmlCurrentObject);
                this.xmlCurrentObject.Parent = this.xmlCurrentParent;
            }
        }

        /// <summary>
        /// Inserts XmlReader("control") into parent object.
        /// </summary>
        /// <param name="reader">XmlReader for work with element.</param>
        /// <param name="ctrls">Collection of controls.</param>
        protected void InsertControlElement(XmlReader reader, ObjectCollection ctrls)
        {
            // Resolves a control element against the caller's control collection. Attributes apply
            // in order: index picks the control and takes its current size, so width or height
            // given before index are replaced and those after it win. A missing or out-of-range
            // index creates no object.
            this.xmlCurrentControl = null;
            this.xmlObjID = String.Empty;
            this.xmlObjSize = Size.Empty;
            int controlIndex = -1;
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    switch (reader.Name.ToLower())
                    {
                        case "id":
                            this.xmlObjID = reader.Value;
                            break;
                        case "index":
                            if (ctrls != null)
                            {
                                controlIndex = Convert.ToInt32(reader.Value);
                                if ((controlIndex >= 0) && (controlIndex < ctrls.Count))
                                {
                                    this.xmlCurrentControl = (Control)ctrls[controlIndex];
                                    this.xmlObjSize = this.xmlCurrentControl.Size;
                                }
                            }
                            break;
                        case "height":
                            this.xmlObjSize.Height = Convert.ToInt32(reader.Value);
                            break;
                        case "style":
                            this.UpdateContentObjectStyle(this.xmlObjStyle, this.GetXMLStyle(reader.Value));
                            break;
                        case "width":
                            this.xmlObjSize.Width = Convert.ToInt32(reader.Value);
                            break;
                    }
                }
            }
            // The control is hidden until EndControlLayout shows it at its final place, and
            // resized to the size asked for; the object's size adds the style padding, so an 80×20
            // control with padding 2 on every side takes 84×24.
            if (this.xmlCurrentControl != null)
            {
                this.xmlCurrentControl.Hide();
                this.xmlCurrentControl.Size = this.xmlObjSize;
                this.xmlObjSize = new Size(this.xmlObjSize.Width + this.xmlObjStyle.Padding.Left + this.xmlObjStyle.Padding.Right,
                    this.xmlObjSize.Height + this.xmlObjStyle.Padding.Top + this.xmlObjStyle.Padding.Bottom);
                this.xmlCurrentObject = new ContentObject(ContentObjectType.Control);
                this.xmlCurrentObject.Key = this.xmlObjID;
                this.xmlCurrentObject.Size = this.xmlObjSize;
                this.xmlCurrentObject.Content = this.xmlCurrentControl;
                this.xmlCurrentObject.UpdateStyle(this.xmlObjStyle);
                if (this.xmlCurrentParent != null)
                {
                    this.xmlCurrentParent.Objects.Add(this.xmlCurrentObject);
                    this.xmlCurrentObject.Parent = this.xmlCurrentParent;
                }
            }
        }

        /// <summary>
        /// Inserts XmlReader("control") into parent object.
        /// </summary>
        /// <param name="reader">XmlReader for work with element.</param>
        /// <param name="ctrls">Collection of controls.</param>
        protected void InsertControlElement(XmlReader reader, Control.ControlCollection ctrls)
        {
            // Same as the overload above, for a WinForms control collection.
            this.xmlCurrentControl = null;
            this.xmlObjID = String.Empty;
            this.xmlObjSize = Size.Empty;
            int controlIndex = -1;
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    switch (reader.Name.ToLower())
                    {
                        case "id":
                            this.xmlObjID = reader.Value;
                            break;
                        case "index":
                            if (ctrls != null)
                            {
                                controlIndex = Convert.ToInt32(reader.Value);
                                if ((controlIndex >= 0) && (controlIndex < ctrls.Count))
                                {
                                    this.xmlCurrentControl = ctrls[controlIndex];
                                    this.xmlObjSize = this.xmlCurrentControl.Size;
                                }
                            }
                            break;
                        case "height":
                            this.xmlObjSize.Height = Convert.ToInt32(reader.Value);
                            break;
                        case "style":
                            this.UpdateContentObjectStyle(this.xmlObjStyle, this.GetXMLStyle(reader.Value));
                            break;
                        case "width":
                            this.xmlObjSize.Width = Convert.ToInt32(reader.Value);
                            break;
                    }
                }
            }
            if (this.xmlCurrentControl != null)
            {
                this.xmlCurrentControl.Hide();
                this.xmlCurrentControl.Size = this.xmlObjSize;
                this.xmlObjSize = new Size(this.xmlObjSize.Width + this.xmlObjStyle.Padding.Left + this.xmlObjStyle.Padding.Right,
                    this.xmlObjSize.Height + this.xmlObjStyle.Padding.Top + this.xmlObjStyle.Padding.Bottom);
                this.xmlCurrentObject = new ContentObject(ContentObjectType.Control);
                this.xmlCurrentObject.Key = this.xmlObjID;
                this.xmlCurrentObject.Size = this.xmlObjSize;
                this.xmlCurrentObject.Content = this.xmlCurrentControl;
                this.xmlCurrentObject.UpdateStyle(this.xmlObjStyle);
                if (this.xmlCurrentParent != null)
                {
                    this.xmlCurrentParent.Objects.Add(this.xmlCurrentObject);
                    this.xmlCurrentObject.Parent = this.xmlCurrentParent;
                }
            }
        }

        /// <summary>
        /// Inserts XmlReader("div") into parent object.
        /// </summary>
        /// <param name="reader">XmlReader for work with element.</param>
        protected void InsertDivElement(XmlReader reader)
        {
            // A div becomes a Container attached to its parent, or to the root at top level, and
            // becomes the open element. A percentage width is resolved against the parent's
            // current bounds width or the content area width; when that width is 0,
            // GetIntFromString keeps the bare number. With word wrap on, StartContainerLayout uses
            // a non-zero width as the container's width.
            this.xmlObjSize = Size.Empty;
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    switch (reader.Name.ToLower())
                    {
                        case "style":
                            this.UpdateContentObjectStyle(this.xmlObjStyle, this.GetXMLStyle(reader.Value));
                            break;
                        case "width":
                            if (this.xmlCurrentParent != null)
                                this.xmlObjSize.Width = GetIntFromString(reader.Value, (int)this.xmlCurrentParent.Bounds.Width);
                            else
                                this.xmlObjSize.Width = GetIntFromString(reader.Value, this.xmlContentArea.Width);
                            break;
                    }
                }
            }
            this.xmlCurrentObject = new ContentObject(ContentObjectType.Container);
            this.xmlCurrentObject.Size = this.xmlObjSize;
            this.xmlCurrentObject.UpdateStyle(this.xmlObjStyle);
            if (this.xmlCurrentParent == null)
            {
                this.xmlStructure.Objects.Add(this.xmlCurrentObject);
            }
            else
            {
                this.xmlCurrentParent.Objects.Add(this.xmlCurrentObject);
                this.xmlCurrentObject.Parent = this.xmlCurrentParent;
            }
            this.xmlCurrentParent = this.xmlCurrentObject;
        }

        /// <summary>
        /// Inserts XmlReader("font") into parent object.
        /// </summary>
        /// <param name="reader">XmlReader for work with element.</param>
        protected void InsertFontElement(XmlReader reader)
        {
            // A font changes the style in force directly: color sets the text color, face keeps
            // the size, and size (clamped to 0..255) keeps the family but returns the font style
            // to regular. The Font object records the resulting style and becomes the open
            // element, so its end tag can go back to the parent's style.
            this.xmlObjID = String.Empty;
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    switch (reader.Name.ToLower())
                    {
                        case "color":
                            this.xmlObjStyle.TextColor = GetColorFromString(reader.Value);
                            break;
                        case "face":
                            this.xmlObjStyle.Font = new Font(reader.Value, this.xmlObjStyle.Font.Size);
                            break;
                        case "id":
                            this.xmlObjID = reader.Value;
                            break;
                        case "size":
                            this.xmlObjStyle.Font = new Font(this.xmlObjStyle.Font.FontFamily, (float)ValidateNum(Convert.ToInt32(reader.Value)));
                            break;
                        case "style":
                            this.UpdateContentObjectStyle(this.xmlObjStyle, this.GetXMLStyle(reader.Value));
                            break;
                    }
                }
            }
            this.xmlCurrentObject = new ContentObject(ContentObjectType.Font);
            this.xmlCurrentObject.Key = this.xmlObjID;
            this.xmlCurrentObject.UpdateStyle(this.xmlObjStyle);
            if (this.xmlCurrentParent != null)
            {
                this.xmlCurrentParent.Objects.Add(this.xmlCurrentObject);
                this.xmlCurrentObject.Parent = this.xmlCurrentParent;
            }
            this.xmlCurrentParent = this.xmlCurrentObject;
        }

        /// <summary>
        /// Inserts XmlReader("fontstyle") into parent object.
        /// </summary>
        /// <param name="reader">XmlReader for work with element.</param>
        protected void InsertFontStyleElement(XmlReader reader)
        {
            // b, i, u and s add their flag to the font in force. r ANDs the current style with
            // four distinct flags, which gives 0, so it returns the font to Regular.
            this.xmlObjID = String.Empty;
            // The element name is kept before the attribute loop, because moving to an attribute
            // changes reader.Name to the attribute's name.
            string fType = reader.Name.ToLower();
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    switch (reader.Name.ToLower())
                    {
                        case "id":
                            this.xmlObjID = reader.Value;
                            break;
                        case "style":
                            this.UpdateContentObjectStyle(this.xmlObjStyle, this.GetXMLStyle(reader.Value));
                            break;
                    }
                }
            }
            switch (fType)
            {
                case "b":
                    this.xmlObjStyle.Font = new Font(this.xmlObjStyle.Font, this.xmlObjStyle.Font.Style | FontStyle.Bold);
                    break;
                case "i":
                    this.xmlObjStyle.Font = new Font(this.xmlObjStyle.Font, this.xmlObjStyle.Font.Style | FontStyle.Italic);
                    break;
                case "u":
                    this.xmlObjStyle.Font = new Font(this.xmlObjStyle.Font, this.xmlObjStyle.Font.Style | FontStyle.Underline);
                    break;
                case "s":
                    this.xmlObjStyle.Font = new Font(this.xmlObjStyle.Font, this.xmlObjStyle.Font.Style | FontStyle.Strikeout);
                    break;
                case "r":
                    FontStyle fStyle = (this.xmlObjStyle.Font.Style & FontStyle.Bold & FontStyle.Italic & FontStyle.Underline & FontStyle.Strikeout);
                    this.xmlObjStyle.Font = new Font(this.xmlObjStyle.Font, fStyle);
                    break;
            }
            this.xmlCurrentObject = new ContentObject(ContentObjectType.FontStyle);
            this.xmlCurrentObject.Key = this.xmlObjID;
            this.xmlCurrentObject.UpdateStyle(this.xmlObjStyle);
            if (this.xmlCurrentParent != null)
            {
                this.xmlCurrentParent.Objects.Add(this.xmlCurrentObject);
                this.xmlCurrentObject.Parent = this.xmlCurrentParent;
            }
            this.xmlCurrentParent = this.xmlCurrentObject;
        }

        /// <summary>
        /// Inserts XmlReader("hyperlink") into parent object.
        /// </summary>
        /// <param name="reader">XmlReader for work with element.</param>
        protected void InsertHyperlinkElement(XmlReader reader)
        {
            // An a element underlines the font when href is present; underlined adds or removes
            // underline and, applied in attribute order, can override href's. The HyperLink object
            // is attached but not made the parent: it is remembered in xmlHyperlinkObject, and the
            // first text read while a target is set becomes its content.
            this.xmlHyperlink = String.Empty;
            this.xmlObjID = String.Empty;
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    switch (reader.Name.ToLower())
                    {
                        case "href":
                            this.xmlHyperlink = reader.Value;
                            this.xmlObjStyle.Font = new Font(this.xmlObjStyle.Font, this.xmlObjStyle.Font.Style | FontStyle.Underline);
                            break;
                        case "id":
                            this.xmlObjID = reader.Value;
                            break;
                        case "style":
                            this.UpdateContentObjectStyle(this.xmlObjStyle, this.GetXMLStyle(reader.Value));
                            break;
                        case "underlined":
                            if (GetBooleanFromString(reader.Value))
                            {
                                this.xmlObjStyle.Font = new Font(this.xmlObjStyle.Font, this.xmlObjStyle.Font.Style | FontStyle.Underline);
                            }
                            else
                            {
                                FontStyle fs = (this.xmlObjStyle.Font.Style & ~FontStyle.Underline);
                                this.xmlObjStyle.Font = new Font(this.xmlObjStyle.Font, fs);
                            }
                            break;
                    }
                }
            }
            this.xmlCurrentObject = new ContentObject(ContentObjectType.HyperLink);
            this.xmlHyperlinkObject = this.xmlCurrentObject;
            this.xmlCurrentObject.Hyperlink = this.xmlHyperlink;
            this.xmlCurrentObject.Key = this.xmlObjID;
            this.xmlCurrentObject.UpdateStyle(this.xmlObjStyle);
            if (this.xmlCurrentParent != null)
            {
                this.xmlCurrentParent.Objects.Add(this.xmlCurrentObject);
                this.xmlCurrentObject.Parent = this.xmlCurrentParent;
            }
        }

        /// <summary>
        /// Inserts XmlReader("img") into parent object.
        /// </summary>
        /// <param name="reader">XmlReader for work with element.</param>
        /// <param name="imgList">Context image list.</param>
        protected void InsertImageElement(XmlReader reader, ImageList imgList)
        {
            // Finds the image from one of three sources, applied in attribute order so a later one
            // replaces an earlier one: an embedded resource (assemblypath must come before
            // resource), an index into imgList, or a file named by src. No image found means no
            // object.
            this.xmlCurrentImage = null;
            this.xmlObjID = String.Empty;
            this.xmlObjSize = Size.Empty;
            int imageIndex = -1;
            this.xmlAllowImageAnimation = false;
            this.xmlAssembly = null;
            this.xmlAssemblyName = String.Empty;
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    switch (reader.Name.ToLower())
                    {
                        case "animate":
                            this.xmlAllowImageAnimation = GetBooleanFromString(reader.Value);
                            break;
                        case "assemblypath":
                            this.xmlAssembly = ControlBase.LoadAssembly(reader.Value, true);
                            if (this.xmlAssembly != null)
                            {
                                String[] sKeys = GetStrings(this.xmlAssembly.FullName, new char[] { ',' });
                                if (sKeys.Length > 0)
                                    this.xmlAssemblyName = sKeys[0];
                            }
                            break;
                        case "resource":
                            if (this.xmlAssembly != null && !String.IsNullOrEmpty(reader.Value))
                            {
                                // The resource name is the assembly's simple name, a dot and the
                                // given value. The stream is tried as an icon first and rewound
                                // for Image.FromStream when that fails.
                                Stream resFile = this.xmlAssembly.GetManifestResourceStream(this.xmlAssemblyName + "." + reader.Value);
                                if (resFile != null)
                                {
                                    try
                                    { // Process as icon
                                        Icon resIcon = new Icon(resFile);
                                        if (resIcon != null)
                                        {
                                            this.xmlCurrentImage = resIcon.ToBitmap();
                                        }
                                    }
                                    catch (ArgumentException)
                                    {
                                        resFile.Position = 0;
                                    }
                                    if (this.xmlCurrentImage == null)
                                    {
                                        try
                                        { // Process like image object
                                            this.xmlCurrentImage = Image.FromStream(resFile);
                                        }
                                        catch (ArgumentException)
                                        {
                                            resFile.Position = 0;
                                        }
                                    }
                                    if (this.xmlCurrentImage != null)
                                    {
                                        this.xmlObjSize = this.xmlCurrentImage.Size;
                                    }
                                }
                            }
                            break;
                        case "id":
                            this.xmlObjID = reader.Value;
                            break;
                        case "index":
                            imageIndex = Convert.ToInt32(reader.Value);
                            if (imgList != null && imageIndex >= 0 && imageIndex < imgList.Images.Count)
                            {
                                this.xmlCurrentImage = imgList.Images[imageIndex];
                                this.xmlObjSize = this.xmlCurrentImage.Size;
                            }
                            break;
                        case "height":
                            this.xmlObjSize.Height = GetIntFromString(reader.Value);
                            break;
                        case "src":
                            this.xmlCurrentImage = Image.FromFile(reader.Value);
                            if (this.xmlCurrentImage != null)
                            {
                                this.xmlObjSize = this.xmlCurrentImage.Size;
                            }
                            break;
                        case "style":
                            this.UpdateContentObjectStyle(this.xmlObjStyle, this.GetXMLStyle(reader.Value));
                            break;
                        case "width":
                            // A percentage width is taken of the last layout's content width,
                            // xmlEndPos.X minus xmlStartPos.X.
                            this.xmlObjSize.Width = GetIntFromString(reader.Value, this.xmlEndPos.X - this.xmlStartPos.X);
                            break;
                    }
                }
            }
            if (this.xmlCurrentImage != null)
            {
                // The object's size adds the style padding to the image size, as for controls.
                this.xmlObjSize = new Size(this.xmlObjSize.Width + this.xmlObjStyle.Padding.Left + this.xmlObjStyle.Padding.Right,
                    this.xmlObjSize.Height + this.xmlObjStyle.Padding.Top + this.xmlObjStyle.Padding.Bottom);
                this.xmlCurrentObject = new ContentObject(ContentObjectType.Image);
                this.xmlCurrentObject.AllowImageAnimation = this.xmlAllowImageAnimation;
                this.xmlCurrentObject.Size = this.xmlObjSize;
                this.xmlCurrentObject.Content = this.xmlCurrentImage;
                this.xmlCurrentObject.Key = this.xmlObjID;
                this.xmlCurrentObject.UpdateStyle(this.xmlObjStyle);
                if (this.xmlCurrentParent != null)
                {
                    this.xmlCurrentParent.Objects.Add(this.xmlCurrentObject);
                    this.xmlCurrentObject.Parent = this.xmlCurrentParent;
                }
            }
            // Per-image values are cleared so the next element does not inherit them.
            this.xmlObjID = String.Empty;
            this.xmlAllowImageAnimation = false;
            this.xmlAssembly = null;
        }

        /// <summary>
        /// Inserts XmlReader("p") into parent object.
        /// </summary>
        /// <param name="reader">XmlReader for work with element.</param>
        protected void InsertParagraphElement(XmlReader reader)
        {
            // p is a Container like div, with an indent that layout adds at the start of its first
            // line and of wrapped text lines. Unlike div, at top level it is not attached to the
            // root, though it still becomes the open element.
            int indent = 0;
            this.xmlObjSize = Size.Empty;
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    switch (reader.Name.ToLower())
                    {
                        case "id":
                            this.xmlObjID = reader.Value;
                            break;
                        case "indent":
                            indent = GetIntFromString(reader.Value);
                            break;
                        case "style":
                            this.UpdateContentObjectStyle(this.xmlObjStyle, this.GetXMLStyle(reader.Value));
                            break;
                        case "width":
                            if (this.xmlCurrentParent != null)
                                this.xmlObjSize.Width = GetIntFromString(reader.Value, (int)this.xmlCurrentParent.Bounds.Width);
                            else
                                this.xmlObjSize.Width = GetIntFromString(reader.Value, this.xmlContentArea.Width);
                            break;
                    }
                }
            }
            this.xmlCurrentObject = new ContentObject(ContentObjectType.Container);
            this.xmlCurrentObject.Indent = indent;
            this.xmlCurrentObject.Size = this.xmlObjSize;
            this.xmlCurrentObject.UpdateStyle(this.xmlObjStyle);
            if (this.xmlCurrentParent != null)
            {
                this.xmlCurrentParent.Objects.Add(this.xmlCurrentObject);
                this.xmlCurrentObject.Parent = this.xmlCurrentParent;
            }
            this.xmlCurrentParent = this.xmlCurrentObject;
        }

        /// <summary>
        /// Inserts XmlReader("style") into parent object.
        /// </summary>
        /// <param name="reader">XmlReader for work with element.</param>
        protected void InsertStyleElement(XmlReader reader)
        {
            // Declares a named style, keyed by its id, for later id: references in style
            // attributes. It is not a content object and leaves the open element as it is. font
            // here uses GetFont's name:…;size:…;style:… form.
            ContentObjectStyle os = new ContentObjectStyle();
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    switch (reader.Name.ToLower())
                    {
                        case "align":
                            os.ContentAlign = GetContentAlignment(reader.Value);
                            break;
                        case "backcolor":
                            os.BackColor = GetColorFromString(reader.Value);
                            break;
                        case "backfadecolor":
                            os.BackFadeColor = GetColorFromString(reader.Value);
                            break;
                        case "bordercolor":
                            os.BorderColor = GetColorFromString(reader.Value);
                            break;
                        case "fillstyle":
                            os.FillStyle = GetFillStyle(reader.Value);
                            break;
                        case "font":
                            os.Font = GetFont(reader.Value);
                            break;
                        case "hovercolor":
                            os.HoverColor = GetColorFromString(reader.Value);
                            break;
                        case "hoverfadecolor":
                            os.HoverFadeColor = GetColorFromString(reader.Value);
                            break;
                        case "hovertextcolor":
                            os.HoverTextColor = GetColorFromString(reader.Value);
                            break;
                        case "id":
                            os.Key = reader.Value;
                            break;
                        case "margin":
                            os.Margin = GetPadding(reader.Value);
                            break;
                        case "padding":
                            os.Padding = GetPadding(reader.Value);
                            break;
                        case "rendering":
                            os.TextRendering = GetTextRendering(reader.Value);
                            break;
                        case "selectedtextcolor":
                            os.SelectedTextColor = GetColorFromString(reader.Value);
                            break;
                        case "textcolor":
                            os.TextColor = GetColorFromString(reader.Value);
                            break;
                        case "transparency":
                            os.Transparency = ValidateNum(Convert.ToInt32(reader.Value));
                            break;
                    }
                }
            }
            this.xmlStyles.Add(os);
        }

        /// <summary>
        /// Inserts XmlReader("table") into parent object.
        /// </summary>
        /// <param name="reader">XmlReader for work with element.</param>
        protected void InsertTableElement(XmlReader reader)
        {
            // Starts a table: parse-time row and column indices reset, a new ContentTable becomes
            // the object's content, and the table object becomes the open element, attached to the
            // root at top level. align sets only the horizontal part, so the result is one of the
            // Middle values; cellpadding and cellspacing are clamped to 0..255.
            this.xmlObjID = String.Empty;
            this.xmlColIndex = 0;
            this.xmlRowIndex = 0;
            this.xmlTableWidth = 0;
            this.xmlCurrentCell = null;
            this.xmlCurrentObject = new ContentObject(ContentObjectType.Table);
            this.xmlCurrentTable = new ContentTable();
            this.xmlObjSize = Size.Empty;
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    switch (reader.Name.ToLower())
                    {
                        case "align":
                            this.xmlCurrentTable.Alignment = GetAlignment(reader.Value.ToLower(), string.Empty);
                            break;
                        case "cellpadding":
                            this.xmlCurrentTable.CellPadding = ValidateNum(Convert.ToInt32(reader.Value));
                            break;
                        case "cellspacing":
                            this.xmlCurrentTable.CellSpacing = ValidateNum(Convert.ToInt32(reader.Value));
                            break;
                        case "frame":
                            break;
                        case "id":
                            this.xmlObjID = reader.Value;
                            break;
                        case "width":
                            // The raw width text is kept so StartTableLayout can resolve it again
                            // against the real parent width at layout time.
                            this.xmlCurrentObject.WidthString = reader.Value;
                            if (this.xmlCurrentParent != null)
                                this.xmlObjSize.Width = GetIntFromString(reader.Value, (int)this.xmlCurrentParent.Bounds.Width);
                            else
                                this.xmlObjSize.Width = GetIntFromString(reader.Value, this.xmlContentArea.Width);
                            this.xmlCurrentTable.Size = this.xmlObjSize;
                            break;
                        case "style":
                            this.UpdateContentObjectStyle(this.xmlObjStyle, this.GetXMLStyle(reader.Value));
                            break;
                    }
                }
            }
            this.xmlTableWidth = this.xmlObjSize.Width;
            this.xmlCurrentObject.Key = this.xmlObjID;
            this.xmlCurrentObject.Size = this.xmlObjSize;
            this.xmlCurrentObject.Content = this.xmlCurrentTable;
            this.xmlCurrentObject.UpdateStyle(this.xmlObjStyle);
            if (this.xmlCurrentParent == null)
            {
                this.xmlStructure.Objects.Add(this.xmlCurrentObject);
            }
            else
            {
                this.xmlCurrentParent.Objects.Add(this.xmlCurrentObject);
                this.xmlCurrentObject.Parent = this.xmlCurrentParent;
            }
            this.xmlCurrentParent = this.xmlCurrentObject;
        }

        /// <summary>
        /// Inserts XmlReader("td") into parent object.
        /// </summary>
        /// <param name="reader">XmlReader for work with element.</param>
        protected void InsertTdElement(XmlReader reader)
        {
            // Finds the next free cell in the row: cells already marked Merged by an earlier
            // rowspan or colspan are skipped, and a column is added when the index reaches the
            // column count.
            this.xmlObjID = String.Empty;
            this.xmlHAlign = string.Empty;
            this.xmlVAlign = string.Empty;
            this.xmlPredColWidth = 0;
            int i = 0;
            int j = 0;
            ContentTableCell tdCell = null;
            for (j = this.xmlColIndex; j < this.xmlCurrentTable.Columns.Count; j++)
            {
                tdCell = this.xmlCurrentTable.GetCell(this.xmlRowIndex, j);
                if (tdCell != null)
                {
                    if (tdCell.Merged)
                    {
                        this.xmlColIndex++;
                        continue;
                    }
                    break;
                }
            }
            if (this.xmlColIndex == this.xmlCurrentTable.Columns.Count)
            { // Add new column to table
                this.xmlCurrentTable.AddColumn(0);
            }
            this.xmlCurrentObject = new ContentObject(ContentObjectType.TableCell);
            this.xmlCurrentCell = this.xmlCurrentTable.GetCell(this.xmlRowIndex, this.xmlColIndex);
            if (this.xmlCurrentCell != null)
            {
                if (reader.HasAttributes)
                {
                    while (reader.MoveToNextAttribute())
                    {
                        switch (reader.Name.ToLower())
                        {
                            case "align":
                                this.xmlHAlign = reader.Value.ToLower();
                                break;
                            case "colspan":
                                // colspan n makes the cell cover n − 1 more columns, adding
                                // columns as needed, and marks those cells Merged with a pointer
                                // back to this cell's row and column.
                                this.xmlCurrentCell.ContainedColumnCells = ValidateNum(Convert.ToInt32(reader.Value)) - 1;
                                for (int fl = 0; fl < this.xmlCurrentCell.ContainedColumnCells; fl++)
                                { 
                                    if (this.xmlColIndex + fl + 1 == this.xmlCurrentTable.Columns.Count)
                                    { // Add new column to table
                                        this.xmlCurrentTable.AddColumn(0);
                                    }
                                    tdCell = this.xmlCurrentTable.GetCell(this.xmlRowIndex, this.xmlColIndex + fl + 1);
                                    if (tdCell != null)
                                    {
                                        tdCell.Merged = true;
                                        tdCell.ParentCell = new Point(this.xmlRowIndex, this.xmlColIndex);
                                    }
                                }
                                break;
                            case "height":
                                // Heights read percentages as parts of 100, so "50%" and "50" both
                                // mean 50 pixels; the row's requested height is the largest among
                                // its cells.
                                int cellHeight = GetIntFromString(reader.Value, 100);
                                if (this.xmlPredRowHeight < cellHeight)
                                    this.xmlPredRowHeight = cellHeight;
                                break;
                            case "id":
                                this.xmlObjID = reader.Value;
                                break;
                            case "rowspan":
                                this.xmlCurrentCell.ContainedRowCells = ValidateNum(Convert.ToInt32(reader.Value)) - 1;
                                for (int fl = 0; fl < this.xmlCurrentCell.ContainedRowCells; fl++)
                                {
                                    if (this.xmlRowIndex + fl + 1 == this.xmlCurrentTable.Rows.Count)
                                    { // Add new row to table
                                        this.xmlCurrentTable.AddRow(0);
                                    }
                                    tdCell = this.xmlCurrentTable.GetCell(this.xmlRowIndex + fl + 1, this.xmlColIndex);
                                    if (tdCell != null)
                                    {
                                        tdCell.Merged = true;
                                        tdCell.ParentCell = new Point(this.xmlRowIndex, this.xmlColIndex);
                                    }
                                }
                                break;
                            case "style":
                                this.UpdateContentObjectStyle(this.xmlObjStyle, this.GetXMLStyle(reader.Value));
                                break;
                            case "valign":
                                this.xmlVAlign = reader.Value.ToLower();
                                break;
                            case "width":
                                this.xmlCurrentObject.WidthString = reader.Value;
                                // Read with no reference width, so "30%" gives the bare 30 here;
                                // the percent sign is told apart from WidthString below.
                                this.xmlPredColWidth = GetIntFromString(reader.Value);
                                break;
                        }
                    }
                    // With both spans, the inside of the block is marked too: colspan 2 and
                    // rowspan 2 at (0,0) mark (0,1) and (1,0) above and (1,1) here.
                    if (this.xmlCurrentCell.ContainedRowCells > 0 && this.xmlCurrentCell.ContainedColumnCells > 0)
                    { // Procede merged cells
                        for (int fl = 0; fl < this.xmlCurrentCell.ContainedRowCells; fl++)
                        {
                            for (i = 0; i < this.xmlCurrentCell.ContainedColumnCells; i++)
                            {
                                tdCell = this.xmlCurrentTable.GetCell(this.xmlRowIndex + fl + 1, this.xmlColIndex + i + 1);
                                if (tdCell != null)
                                {
                                    tdCell.Merged = true;
                                    tdCell.ParentCell = new Point(this.xmlRowIndex, this.xmlColIndex);
                                }
                            }
                        }
                    }
                    if ((this.xmlHAlign != String.Empty) || (this.xmlVAlign != String.Empty))
                    { // Has alignment
                        // align and valign change the style in force, so the cell's content
                        // inherits the alignment.
                        this.xmlObjStyle.ContentAlign = GetAlignment(this.xmlHAlign, this.xmlVAlign);
                    }
                }
            }
            if (this.xmlCurrentTable != null)
            {
                String wStr = this.xmlCurrentObject.WidthString;
                if (!String.IsNullOrEmpty(wStr))
                {
                    // Pixel widths are split evenly over the spanned columns and stored as
                    // RemWidth on the first column only: width="100" with colspan 2 gives 50.
                    if (wStr.Length > 1 && wStr.Substring(wStr.Length - 1, 1) != "%")
                    {// Specified in pixel values
                        int cw = 0;
                        if (this.xmlCurrentCell.ContainedColumnCells > 0)
                        {
                            cw = this.xmlPredColWidth / (this.xmlCurrentCell.ContainedColumnCells + 1);
                        }
                        else
                        {
                            cw = this.xmlPredColWidth;
                        }
                        if (this.xmlCurrentTable.Columns[this.xmlColIndex].RemWidth < cw)
                            this.xmlCurrentTable.Columns[this.xmlColIndex].RemWidth = cw;
                    }
                    else
                    {// Specified in percent values
                        // Percentage widths are split evenly and raise PercentWidth on every
                        // spanned column: width="60%" with colspan 2 gives 30 to each.
                        int cw = 0;
                        if (this.xmlCurrentCell.ContainedColumnCells > 0)
                        {
                            cw = this.xmlPredColWidth / (this.xmlCurrentCell.ContainedColumnCells + 1);
                            int n0 = this.xmlColIndex + this.xmlCurrentCell.ContainedColumnCells;
                            for (int c = this.xmlColIndex; c <= n0; c++)
                            {
                                if (this.xmlCurrentTable.Columns[c].PercentWidth < cw)
                                    this.xmlCurrentTable.Columns[c].PercentWidth = cw;
                            }
                        }
                        else
                        {
                            cw = this.xmlPredColWidth;
                            if (this.xmlCurrentTable.Columns[this.xmlColIndex].PercentWidth < cw)
                                this.xmlCurrentTable.Columns[this.xmlColIndex].PercentWidth = cw;
                        }
                    }
                }
            }
            this.xmlCurrentObject.Key = this.xmlObjID;
            // The object's size carries the requested width and row height to layout.
            this.xmlCurrentObject.Size = new Size(this.xmlPredColWidth, this.xmlPredRowHeight);
            this.xmlCurrentObject.Content = this.xmlCurrentCell;
            this.xmlCurrentObject.UpdateStyle(this.xmlObjStyle);
            if (this.xmlCurrentParent != null)
            {
                this.xmlCurrentParent.Objects.Add(this.xmlCurrentObject);
                this.xmlCurrentObject.Parent = this.xmlCurrentParent;
            }
            this.xmlCurrentParent = this.xmlCurrentObject;
        }
		
        /// <summary>
        /// Inserts XmlReader("text") into parent object.
        /// </summary>
        /// <param name="objValue">Text that inserted.</param>
        protected void InsertTextElement(string objValue)
        {
            // Text inside an a with a target fills the hyperlink object, and the target is cleared
            // so further text in the same link becomes plain text. Otherwise a Text object is
            // added with the style in force and xmlObjID as it stands, the id last read by an
            // element that set it.
            if (!String.IsNullOrEmpty(this.xmlHyperlink) && this.xmlHyperlinkObject != null)
            {
                this.xmlHyperlinkObject.Content = objValue;
                this.xmlHyperlinkObject.UpdateStyle(this.xmlObjStyle);
                this.xmlHyperlink = String.Empty;
            }
            else
            {
                this.xmlCurrentObject = new ContentObject(ContentObjectType.Text);
                this.xmlCurrentObject.Content = objValue;
                this.xmlCurrentObject.Key = this.xmlObjID;
                this.xmlCurrentObject.UpdateStyle(this.xmlObjStyle);
                if (this.xmlCurrentParent != null)
                {
                    this.xmlCurrentParent.Objects.Add(this.xmlCurrentObject);
                    this.xmlCurrentObject.Parent = this.xmlCurrentParent;
                }
            }
        }

        /// <summary>
        /// Inserts XmlReader("tr") into parent object.
        /// </summary>
        /// <param name="reader">XmlReader for work with element.</param>
        protected void InsertTrElement(XmlReader reader)
        {
            // A row is added only when the index reaches the row count, since rowspan may already
            // have added it. align and valign set both the style in force and the row's Alignment;
            // height reads percentages as parts of 100, as in td.
            this.xmlObjID = String.Empty;
            this.xmlHAlign = string.Empty;
            this.xmlVAlign = string.Empty;
            this.xmlPredRowHeight = 0;
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    switch (reader.Name.ToLower())
                    {
                        case "align":
                            this.xmlHAlign = reader.Value.ToLower();
                            break;
                        case "height":
                            this.xmlPredRowHeight = GetIntFromString(reader.Value, 100);
                            break;
                        case "id":
                            this.xmlObjID = reader.Value;
                            break;
                        case "valign":
                            this.xmlVAlign = reader.Value.ToLower();
                            break;
                        case "style":
                            this.UpdateContentObjectStyle(this.xmlObjStyle, this.GetXMLStyle(reader.Value));
                            break;
                    }
                }
            }
            if (this.xmlRowIndex == this.xmlCurrentTable.Rows.Count)
            { // Add new row to table
                this.xmlCurrentTable.AddRow(0);
            }
            if ((this.xmlHAlign != String.Empty) || (this.xmlVAlign != String.Empty))
            { // Has alignment
                this.xmlObjStyle.ContentAlign = GetAlignment(this.xmlHAlign, this.xmlVAlign);
                this.xmlCurrentTable.Rows[this.xmlRowIndex].Alignment = GetAlignment(this.xmlHAlign, this.xmlVAlign);
            }
            this.xmlCurrentTable.Rows[this.xmlRowIndex].UpdateStyle(this.xmlObjStyle);
            this.xmlCurrentObject = new ContentObject(ContentObjectType.TableRow);
            this.xmlCurrentObject.Key = this.xmlObjID;
            this.xmlCurrentObject.Size = new Size(0, this.xmlPredRowHeight);
            this.xmlCurrentObject.Content = this.xmlCurrentTable.Rows[this.xmlRowIndex];
            this.xmlCurrentObject.UpdateStyle(this.xmlObjStyle);
            if (this.xmlCurrentParent != null)
            {
                this.xmlCurrentParent.Objects.Add(this.xmlCurrentObject);
                this.xmlCurrentObject.Parent = this.xmlCurrentParent;
            }
            this.xmlCurrentParent = this.xmlCurrentObject;
        }

        /// <summary>
        /// Loads the execution target for controllers.
        /// </summary>
        /// <param name="assemblyPath">Path to the assembly.</param>
        /// <param name="showMessage">True if messages are showed.</param>
        /// <returns>Loaded assembly.</returns>
        public static Assembly LoadAssembly(string assemblyPath, bool showMessage)
        {
            // Loads the assembly for reflection only: its code cannot run, but its manifest
            // resources can be read, which is what InsertImageElement uses. Any failure gives
            // null.
            try
            {
                return Assembly.ReflectionOnlyLoadFrom(assemblyPath);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Raises the <see cref="ContentObjectClicked"/> event.
        /// </summary>
        /// <param name="e">An <see cref="ObjectClickEventArgs"/> that contains event data.</param>
        protected virtual void OnContentObjectClicked(ObjectClickEventArgs e)
		{
			// The event is null when nobody has subscribed.
			if(ContentObjectClicked!=null)
				ContentObjectClicked(this,e);
		}

        /// <summary>
        /// Raises the <see cref="ContentObjectClicking"/> event.
        /// </summary>
        /// <param name="e">An <see cref="ObjectCancelClickEventArgs"/> that contains event data.</param>
		protected virtual void OnContentObjectClicking(ObjectCancelClickEventArgs e)
		{
			if(ContentObjectClicking!=null)
				ContentObjectClicking(this,e);
		}
		
		/// <summary>
        /// Raises the <see cref="Control.OnPaint"/> event.
        /// </summary>
        /// <param name="pe">A <see cref="PaintEventArgs"/> that contains event data.</param> 
		protected override void OnPaint(PaintEventArgs pe)
		{
			// Effective styles are rebuilt on every paint, so style, theme and visual style
			// changes show on the next paint. Background, then border, are drawn, and base.OnPaint
			// then raises Paint, so content drawn by handlers lands on top.
			pe.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
			this.UpdateColorStyle();
			this.UpdateFormatStyle();
			this.DrawControlBackground(pe.Graphics);
            this.DrawControlBorder(pe.Graphics);
            base.OnPaint(pe);
		}

		/// <summary>
		/// Occurs when style is changed.
		/// </summary>
		/// <param name="sender">Source of event.</param>
		/// <param name="e">A <see cref="StyleEventArgs"/> that contains event data.</param> 
		protected void OnStyleChanged(object sender, StyleEventArgs e)
		{
			// Style objects report what a change needs; UpdateControlFromStyle repaints, lays out
			// again or recreates the handle accordingly.
			UpdateControlFromStyle(e.Action);
		}
		
		/// <summary>
		/// Occurs when text is changed,
		/// </summary>
		protected override void OnTextChanged(EventArgs e)
		{
			Invalidate();
			base.OnTextChanged(e);
		}

        /// <summary>
        /// Processed text to layout without wrapping.
        /// </summary>
        /// <param name="objValue">Text that processed.</param>
        /// <param name="textSize">Text size.</param>
        private void ProcessTextNormal(string objValue, SizeF textSize)
        {
            // Places the whole run on the current line without breaking it, pulled left by
            // xmlTextShift, and adds it to xmlObjects. Example: cursor X 10, shift 0, width 40:
            // the run starts at 10 and the cursor moves to 51, one pixel of gap included.
            this.xmlCurrentObject.Bounds = new RectangleF(this.xmlCurrentParent.ObjectPos.X - this.xmlTextShift, (float)this.xmlCurrentParent.ObjectPos.Y,
                        textSize.Width, textSize.Height);
            this.xmlObjects.Add(this.xmlCurrentObject);
            this.xmlLineSize.Width += this.xmlCurrentObject.Bounds.Width;
            if (this.xmlCurrentObject.Bounds.Height > this.xmlLineSize.Height)
                this.xmlLineSize.Height = this.xmlCurrentObject.Bounds.Height;
            // ParentCell records the current cell, null outside tables; RootCell is set only when
            // the run sits directly in a td.
            this.xmlCurrentObject.ParentCell = this.xmlCurrentCell;
            if (this.xmlCurrentParent != null)
            {
                if (this.xmlCurrentParent.Type == ContentObjectType.TableCell)
                {
                    this.xmlCurrentObject.RootCell = this.xmlCurrentCell;
                }
            }
            // Inside a table the cell's natural width and row height are measured from the
            // parent's start point.
            if (this.xmlColWidth < this.xmlCurrentParent.ObjectPos.X + this.xmlCurrentObject.Bounds.Width - this.xmlCurrentParent.StartPos.X)
            {
                this.xmlColWidth = this.xmlCurrentParent.ObjectPos.X + (int)this.xmlCurrentObject.Bounds.Width - this.xmlCurrentParent.StartPos.X;
            }
            if (this.xmlRowHeight < this.xmlCurrentParent.ObjectPos.Y + this.xmlLineSize.Height - this.xmlCurrentParent.StartPos.Y)
            {
                this.xmlRowHeight = this.xmlCurrentParent.ObjectPos.Y + (int)this.xmlLineSize.Height - this.xmlCurrentParent.StartPos.Y;
            }
            this.xmlCurrentParent.ObjectPos = new Point(this.xmlCurrentParent.ObjectPos.X - (int)this.xmlTextShift + (int)this.xmlCurrentObject.Bounds.Width + 1, this.xmlCurrentParent.ObjectPos.Y);
            // The parent's EndPos grows to cover the run, so an unbroken long run widens its
            // container.
            if (this.xmlCurrentParent.EndPos.X < this.xmlCurrentParent.ObjectPos.X)
            {
                this.xmlCurrentParent.EndPos = new Point(this.xmlCurrentParent.ObjectPos.X, this.xmlCurrentParent.EndPos.Y);
            }
            if (this.xmlCurrentParent.EndPos.Y < this.xmlCurrentParent.ObjectPos.Y + this.xmlLineSize.Height)
            {
                this.xmlCurrentParent.EndPos = new Point(this.xmlCurrentParent.EndPos.X, this.xmlCurrentParent.ObjectPos.Y + (int)this.xmlLineSize.Height + 1);
            }
        }

        /// <summary>
        /// Processed text to layout with wrapping.
        /// </summary>
        /// <param name="g">Graphics object for text size 
        /// calculatuon with current styles.</param>
        /// <param name="objValue">Text that processed.</param>
        /// <param name="textSize">Text size.</param>
        private void ProcessTextWrap(Graphics g, string objValue, SizeF textSize)
        {
            // Splits a run that passes the parent's EndPos into pieces at spaces, one new text
            // object per piece; the structure's own text object is not added. The pending line is
            // settled first.
            this.ReCalcContentObjectLayout(this.xmlFirstIndex, this.xmlObjects.Count, this.xmlLineSize);
            this.xmlFirstIndex = this.xmlObjects.Count;
            int i = 0;
            int j = 0;
            char[] sChar = new char[objValue.Length];
            for (i = 0; i < objValue.Length; i++)
            {
                sChar[i] = objValue[i];
            }
            // fl is where the unplaced part begins, last and cur are the previous and current
            // break positions (exclusive ends), iw is the word count from GetWordsCount, and isS
            // says no part of the current line has fitted yet.
            int fl = 0;
            int last = 1;
            int cur = 1;
            string txt = String.Empty;
            string s1 = String.Empty;
            float tl = 0;
            textSize.Width = 0;
            int iw = this.GetWordsCount(objValue);
            bool isS = true;
            for (j = fl; j < sChar.Length; j++)
            {
                // At each space and at the last character, the text from fl to the break is
                // measured against the room left on the line.
                if (sChar[j] == ' ' || j == sChar.Length - 1)
                {
                    last = cur;
                    cur = j; if (cur < sChar.Length) cur++;
                    txt = new string(sChar, fl, cur - fl);
                    tl = g.MeasureString(txt, this.xmlObjStyle.Font).Width;
                    if (this.xmlCurrentParent.ObjectPos.X + (int)tl > this.xmlCurrentParent.EndPos.X)
                    {	// Word wrap, exceed control width
                        if (iw == 1)
                            isS = true;
                        // If nothing has fitted yet, the whole measured part becomes one piece and
                        // UpdateObjectWrap may move it to a fresh line; otherwise the piece is the
                        // text up to the previous break, which did fit.
                        if (isS)
                        { // Cut current string
                            s1 = txt;
                            textSize = g.MeasureString(s1, this.xmlObjStyle.Font);
                            if (this.xmlLineSize.Height == 0 && this.xmlCurrentParent.ObjectPos.X > this.xmlCurrentParent.StartPos.X)
                            {
                                this.xmlLineSize.Height = textSize.Height;
                            }
                            this.UpdateObjectWrap((int)tl);
                        }
                        else
                        { // Cut previous string
                            s1 = new string(sChar, fl, last - fl);
                            textSize = g.MeasureString(s1, this.xmlObjStyle.Font);
                        }
                        if (this.xmlCurrentParent.ObjectPos.X == this.xmlCurrentParent.StartPos.X)
                        {
                            this.xmlTextShift = 0;
                        }
                        // The piece carries the link target, style and id in force; once it is
                        // added the line is settled.
                        this.xmlCurrentObject = new ContentObject(new RectangleF(this.xmlCurrentParent.ObjectPos.X - xmlTextShift, (float)this.xmlCurrentParent.ObjectPos.Y,
                            textSize.Width, textSize.Height), this.xmlObjType);
                        this.xmlCurrentObject.Hyperlink = this.xmlHyperlink;
                        this.xmlCurrentObject.Content = s1;
                        this.xmlCurrentObject.UpdateStyle(this.xmlObjStyle);
                        this.xmlCurrentObject.Key = this.xmlObjID;
                        this.xmlObjects.Add(this.xmlCurrentObject);
                        this.xmlTextShift = 0;
                        this.xmlCurrentObject.ParentCell = this.xmlCurrentCell;
                        if (this.xmlCurrentParent != null)
                        {
                            if (this.xmlCurrentParent.Type == ContentObjectType.TableCell)
                            {
                                this.xmlCurrentObject.RootCell = this.xmlCurrentCell;
                            }
                        }
                        if (textSize.Height > this.xmlLineSize.Height) this.xmlLineSize.Height = textSize.Height;
                        this.ReCalcContentObjectLayout(this.xmlFirstIndex, this.xmlObjects.Count, this.xmlLineSize);
                        this.xmlFirstIndex = this.xmlObjects.Count + 1;
                        int fl1 = cur;
                        if (fl1 > sChar.Length - 1) fl1 = sChar.Length - 1;
                        s1 = new string(sChar, fl, fl1 - fl);
                        // A single word that does not end in a space is measured with one extra
                        // letter appended.
                        if (iw == 1)
                        {
                            if (s1.Length > 0 && s1[s1.Length - 1] != ' ')
                            {
                                s1 += "a";
                            }
                        }
                        textSize = g.MeasureString(s1, this.xmlObjStyle.Font); // Text size without breaks
                        this.xmlCurrentParent.ObjectPos = new Point(this.xmlCurrentParent.ObjectPos.X + (int)textSize.Width, this.xmlCurrentParent.ObjectPos.Y);
                        if (this.xmlCurrentParent.EndPos.Y < this.xmlCurrentParent.ObjectPos.Y + this.xmlLineSize.Height)
                        {
                            this.xmlCurrentParent.EndPos = new Point(this.xmlCurrentParent.EndPos.X, this.xmlCurrentParent.ObjectPos.Y + (int)this.xmlLineSize.Height + 1);
                        }
                        // After a cut the rest starts past it, and the cursor goes to a new line
                        // if it passed EndPos; otherwise the overflowing word starts the rest and
                        // moves to a new line when it does not fit. Example: EndPos.X 100, cursor
                        // 10, "alpha beta gamma" with "alpha beta " 75 wide: "alpha beta " stays
                        // and "gamma" starts the next line.
                        if (isS)
                        { // Change start point because of cut
                            fl = cur;
                            if (this.xmlCurrentParent.ObjectPos.X > this.xmlCurrentParent.EndPos.X)
                            {
                                this.xmlCurrentParent.ObjectPos = new Point(this.xmlCurrentParent.StartPos.X, this.xmlCurrentParent.ObjectPos.Y + (int)this.xmlLineSize.Height);
                            }
                        }
                        else
                        { // Change start point because of no cut
                            fl = last;
                            s1 = new string(sChar, fl, cur - fl); // Change sentence
                            textSize = g.MeasureString(s1, this.xmlObjStyle.Font);
                            if (this.xmlCurrentParent.ObjectPos.X + textSize.Width > this.xmlCurrentParent.EndPos.X)
                            {
                                this.xmlCurrentParent.ObjectPos = new Point(this.xmlCurrentParent.StartPos.X, this.xmlCurrentParent.ObjectPos.Y + (int)this.xmlLineSize.Height);
                            }
                        }
                        this.UpdateObjectWrap((int)textSize.Width);
                        if (isS)
                            isS = false;
                        // A single word is done after its one piece.
                        if (iw == 1)
                            return;
                        this.xmlLineSize = SizeF.Empty;
                    }
                    else
                    {
                        // It fits: remember it as the candidate piece and keep scanning.
                        isS = false;
                        s1 = txt;
                        textSize.Width = tl;
                    }
                }
            }
            // What is left after the loop becomes the last piece on the current line; that line is
            // not settled yet, so xmlFirstIndex points at this piece.
            if (!s1.Equals(String.Empty))
            {
                this.xmlLineSize.Width += textSize.Width;
                this.xmlLineSize.Height = textSize.Height;
                this.xmlCurrentObject = new ContentObject(new RectangleF(this.xmlCurrentParent.ObjectPos.X - xmlTextShift, (float)this.xmlCurrentParent.ObjectPos.Y,
                    textSize.Width, textSize.Height), this.xmlObjType);
                this.xmlCurrentObject.Hyperlink = this.xmlHyperlink;
                this.xmlCurrentObject.Content = s1;
                this.xmlCurrentObject.Key = this.xmlObjID;
                this.xmlCurrentObject.UpdateStyle(this.xmlObjStyle);
                this.xmlCurrentParent.ObjectPos = new Point(this.xmlCurrentParent.ObjectPos.X + (int)this.xmlCurrentObject.Bounds.Width + 1, this.xmlCurrentParent.ObjectPos.Y);
                // During the wrapping table pass cell widths are fixed, so EndPos.X grows only
                // outside tables or in the first pass.
                if ((this.xmlCurrentTable == null || (!this.xmlAllowWrap)))
                {
                    if (this.xmlCurrentParent.EndPos.X < this.xmlCurrentParent.ObjectPos.X)
                    {
                        this.xmlCurrentParent.EndPos = new Point(this.xmlCurrentParent.ObjectPos.X, this.xmlCurrentParent.EndPos.Y);
                    }
                }
                if (this.xmlCurrentParent.EndPos.Y < this.xmlCurrentParent.ObjectPos.Y + this.xmlLineSize.Height)
                {
                    this.xmlCurrentParent.EndPos = new Point(this.xmlCurrentParent.EndPos.X, this.xmlCurrentParent.ObjectPos.Y + (int)this.xmlLineSize.Height + 1);
                }
                this.xmlCurrentObject.ParentCell = this.xmlCurrentCell;
                if (this.xmlCurrentParent != null)
                {
                    if (this.xmlCurrentParent.Type == ContentObjectType.TableCell)
                    {
                        this.xmlCurrentObject.RootCell = this.xmlCurrentCell;
                    }
                }
                this.xmlObjects.Add(this.xmlCurrentObject);
                this.xmlFirstIndex = this.xmlObjects.Count - 1;
            }
        }

        /// <summary>
        /// Recalculate positions of objects between specified indexer.
        /// </summary>
        /// <param name="startIndex">First position for calculate.</param>
        /// <param name="endIndex">Last position for calculate.</param>
        /// <param name="lineSize">Line size for 
        /// width correction of controls and images after calculation.</param>
        protected void ReCalcContentObjectLayout(int startIndex, int endIndex, SizeF lineSize)
        {
            // Settles one line, objects from startIndex up to but not including endIndex: text and
            // hyperlinks get the line height, and images and controls move down so their bottom
            // margin edge sits on the line's bottom. Example: line height 30, image at Y 100,
            // height 16, margins 2 + 2: Y becomes 100 + 30 − 4 − 16 = 110.
            for (int i = startIndex; i < endIndex; i++)
            {
                switch (this.xmlObjects[i].Type)
                {
                    case ContentObjectType.Control:
                    case ContentObjectType.Image:
                        this.xmlObjects[i].Bounds = new RectangleF(this.xmlObjects[i].Bounds.X, this.xmlObjects[i].Bounds.Y + lineSize.Height -
                         (this.xmlObjects[i].Style.Margin.Top + this.xmlObjects[i].Style.Margin.Bottom) - this.xmlObjects[i].Bounds.Height,
                         this.xmlObjects[i].Bounds.Width, this.xmlObjects[i].Bounds.Height);
                        break;
                    case ContentObjectType.HyperLink:
                    case ContentObjectType.Text:
                        this.xmlObjects[i].Bounds = new RectangleF(this.xmlObjects[i].Bounds.X, this.xmlObjects[i].Bounds.Y,
                            this.xmlObjects[i].Bounds.Width, lineSize.Height);
                        break;
                    case ContentObjectType.Font:
                        break;
                    case ContentObjectType.FontStyle:
                        break;
                }
            }
        }

        /// <summary>
        /// Refreshes the designer for the control.
        /// </summary>
        internal void RefreshDesigner()
        {
            // Tells the designer the component changed so it can refresh; outside design mode
            // nothing happens.
            if (this.DesignMode)
			{
				((IComponentChangeService)GetService(typeof(IComponentChangeService))).OnComponentChanged(this, null, null, null);
			}
		}

        /// <summary>
        /// Resets the <see cref="ControlBase.ColorStyle"/> structure to its default value.
        /// </summary>
        protected void ResetColorStyle()
		{
			// Color changes need only a repaint.
			ColorStyle.Reset();
			UpdateControlFromStyle(StyleAction.Repaint);
		}

        /// <summary>
        /// Resets the <see cref="ControlBase.FormatStyle"/> structure to its default value.
        /// </summary>
        protected void ResetFormatStyle()
		{
			// Format changes can move the border, so layout runs again.
			FormatStyle.Reset();
			UpdateControlFromStyle(StyleAction.Update);
		}

        /// <summary>
        /// Resumes painting the <see cref="ControlBase"/> control.
        /// </summary>
		public virtual void ResumePaint()
		{
			// The depth does not go below zero, so an extra Resume does no harm; the repaint is
			// requested only when the last suspension ends.
			allowPaint --;
			if (allowPaint < 0)
			{
				allowPaint = 0;
			}
			if (allowPaint == 0)
			{
				Invalidate();
			}
        }

        /// <summary>
        /// Resumes updating layout of the <see cref="ControlBase"/> control.
        /// </summary>
        public virtual void ResumeUpdate()
		{
			ResumeUpdate(true);
		}

        /// <summary>
        /// Resumes updating layout of the <see cref="ControlBase"/> control.
        /// </summary>
        /// <param name="includeDrawing"><b>True</b> if painting should be included into updating.</param>
        public virtual void ResumeUpdate(bool includeDrawing)
		{
			// includeDrawing should match the SuspendUpdate call so both depths fall back
			// together; UpdateLayout runs when the update depth reaches zero.
			if (includeDrawing)
			{
				allowPaint --;
				if (allowPaint < 0)
				{
					allowPaint = 0;
				}
			}
			allowUpdate --;
			if (allowUpdate < 0)
			{
				allowUpdate = 0;
			}
			if (allowUpdate == 0)
			{
				UpdateLayout();
			}
		}

		/// <summary>
		/// Selects the control via the designer.
		/// </summary>
		protected void SelectControl()
		{
			// In design mode, makes this control the designer's single selection; at run time
			// nothing happens.
			if (DesignMode)
			{
				ISelectionService ss = (ISelectionService)GetService(typeof(ISelectionService));
				ArrayList objs = new ArrayList();
				objs.Add(this);
				ss.SetSelectedComponents(objs);
			}
		}

		/// <summary>
		/// Selects the specified control via the designer.
		/// </summary>
		/// <param name="ctrl">Control to select.</param>
		protected void SelectControl(Control ctrl)
		{
			// Same as above for the given control.
			if (DesignMode)
			{
				ISelectionService ss = (ISelectionService)GetService(typeof(ISelectionService));
				ArrayList objs = new ArrayList();
				objs.Add(ctrl);
				ss.SetSelectedComponents(objs);
			}
		}
		
		/// <summary>
		/// Sets the classic style for control color scheme.
		/// </summary>
		protected virtual void SetClassicColorStyle()
		{
			// Classic rendering takes system colors, so it follows the user's color scheme.
			currentColorStyle.BackColor = SystemColors.Window;
			currentColorStyle.BackFadeColor = SystemColors.Window;
			currentColorStyle.BorderColor = SystemColors.WindowFrame;
			currentColorStyle.DropMarkerColor = SystemColors.WindowFrame;
			currentColorStyle.FocusFrameColor = SystemColors.ControlLightLight;
			currentColorStyle.TextColor = SystemColors.ControlText;
		}

        /// <summary>
        /// Sets the drawing control style with styles.
        /// </summary>
        /// <param name="currentStyle">Style that changed.</param>
        /// <param name="cStyle">Default style.</param>
        protected void SetColorStyle(ControlColorStyle currentStyle, ControlColorStyle cStyle)
        {
            // Merges the user style into the defaults already in currentStyle. A value is copied
            // only when it differs from the value that counts as unset: an empty color, a null
            // image, FillStyle.BackwardVertical, Transparency 0 or TransparencyLevel.Partial. A
            // null user style skips straight to the alpha step.
            if (cStyle != null)
            {
                if (!cStyle.BackColor.IsEmpty)
                {
                    currentStyle.BackColor = cStyle.BackColor;
                }
                if (!cStyle.BackFadeColor.IsEmpty)
                {
                    currentStyle.BackFadeColor = cStyle.BackFadeColor;
                }
                if (cStyle.BackImage != null)
                {
                    currentStyle.BackImage = cStyle.BackImage;
                }
                if (!cStyle.BorderColor.IsEmpty)
                {
                    currentStyle.BorderColor = cStyle.BorderColor;
                }
                if (!cStyle.DropMarkerColor.IsEmpty)
                {
                    currentStyle.DropMarkerColor = cStyle.DropMarkerColor;
                }
                if (cStyle.FillStyle != FillStyle.BackwardVertical)
                {
                    currentStyle.FillStyle = cStyle.FillStyle;
                }
                if (!cStyle.FocusFrameColor.IsEmpty)
                {
                    currentStyle.FocusFrameColor = cStyle.FocusFrameColor;
                }
                if (!cStyle.TextColor.IsEmpty)
                {
                    currentStyle.TextColor = cStyle.TextColor;
                }
                if (!cStyle.TextShadowColor.IsEmpty)
                {
                    currentStyle.TextShadowColor = cStyle.TextShadowColor;
                }
                if (cStyle.Transparency != 0)
                {
                    currentStyle.Transparency = cStyle.Transparency;
                }
                if (cStyle.TransparencyLevel != TransparencyLevel.Partial)
                {
                    currentStyle.TransparencyLevel = cStyle.TransparencyLevel;
                }
            }
            // When the alpha derived from Transparency is not 255, the back colors take it, and
            // with TransparencyLevel.Full the border, marker, focus, text and shadow colors take
            // it too. FromArgb replaces the alpha channel, so an earlier alpha is not compounded.
            int alpha = CommonMethods.GetAlphaValue(currentStyle.Transparency);
            if (alpha != 255)
            {
                currentStyle.BackColor = Color.FromArgb(alpha, currentStyle.BackColor);
                currentStyle.BackFadeColor = Color.FromArgb(alpha, currentStyle.BackFadeColor);
                if (currentStyle.TransparencyLevel == TransparencyLevel.Full)
                {
                    currentStyle.BorderColor = Color.FromArgb(alpha, currentStyle.BorderColor);
                    currentStyle.DropMarkerColor = Color.FromArgb(alpha, currentStyle.DropMarkerColor);
                    currentStyle.FocusFrameColor = Color.FromArgb(alpha, currentStyle.FocusFrameColor);
                    currentStyle.TextColor = Color.FromArgb(alpha, currentStyle.TextColor);
                    currentStyle.TextShadowColor = Color.FromArgb(alpha, currentStyle.TextShadowColor);
                }
            }
        }
        
		/// <summary>
		/// Sets the default style for control color scheme.
		/// </summary>
		protected virtual void SetDefaultColorStyle()
		{
			// Init begin styles
			currentColorStyle.BackColor = Color.White;
			// Base colors every mode starts from; the theme setters below override only some of
			// them.
			currentColorStyle.BackFadeColor = Color.White;
			currentColorStyle.BorderColor = Color.FromArgb(206, 206, 206);
			currentColorStyle.DropMarkerColor = Color.Black;
			currentColorStyle.FocusFrameColor = Color.Gray;
			currentColorStyle.TextColor = Color.Black;
		}
		
        /// <summary>
        /// Sets the default style for the content object style.
        /// </summary>
        /// <param name="oStyle">Content object style to set.</param>
        protected void SetDefaultContentObjectStyle(ContentObjectStyle oStyle)
        {
            if (oStyle != null)
            {
                // Transparent backgrounds and black text are the starting point for markup read by
                // FormatXml.
                oStyle.BackColor = Color.Transparent;
                oStyle.BackFadeColor = Color.Transparent;
                oStyle.BorderColor = Color.FromArgb(206, 206, 206);
                oStyle.TextColor = Color.Black;
            }
        }

        /// <summary>
        /// Sets the default format style.
        /// </summary>
        protected virtual void SetDefaultFormatStyle()
        {
            // Defaults applied before the user format style: corner radius 7 and centered text.
            this.currentFormatStyle.BorderCornerRadius = 7;
            this.currentFormatStyle.TextAlign = ContentAlignment.MiddleCenter;
        }

        /// <summary>
		/// Sets the drawing control format with styles.
		/// </summary>
		/// <param name="currentStyle">Style that changed.</param>
		/// <param name="fStyle">Default style.</param>
		protected void SetFormatStyle(ControlFormatStyle currentStyle, ControlFormatStyle fStyle)
		{
			// Same merge rule as SetColorStyle: radius 3, LineStyle.Solid, BorderVisibility.All,
			// an 8-point Microsoft Sans Serif font, MiddleLeft and SystemDefault count as unset
			// and are not copied, and corner shapes are copied only when changed. A user radius of
			// exactly 3 therefore leaves the default of 7.
			if (fStyle != null)
			{
				if (fStyle.BorderCornerRadius != 3)
				{
					currentStyle.BorderCornerRadius = fStyle.BorderCornerRadius;
                }
                if (fStyle.BorderCornerShape.IsBorderChanged())
				{
                    currentStyle.BorderCornerShape.SetCornerShape(fStyle.BorderCornerShape.TopLeft, fStyle.BorderCornerShape.TopRight,
                        fStyle.BorderCornerShape.BottomLeft, fStyle.BorderCornerShape.BottomRight);
                }
				if (fStyle.BorderLineStyle != LineStyle.Solid)
				{
					currentStyle.BorderLineStyle = fStyle.BorderLineStyle;
				}
				if (fStyle.BorderVisibility != BorderVisibility.All)
				{
					currentStyle.BorderVisibility = fStyle.BorderVisibility;
				}
				if ((fStyle.Font != null) && !(fStyle.Font.Name.Equals("Microsoft Sans Serif") && fStyle.Font.Size == 8.0f))
				{
					currentStyle.Font = fStyle.Font;
				}
				if (fStyle.TextAlign != ContentAlignment.MiddleLeft)
				{
					currentStyle.TextAlign = fStyle.TextAlign;
				}
				if (fStyle.TextRendering != TextRenderingHint.SystemDefault)
				{
					currentStyle.TextRendering = fStyle.TextRendering;
				}
			}
		}

        /// <summary>
        /// Sets the vista style for control color scheme.
        /// </summary>
        protected virtual void SetVistaColorStyle()
        {
            // Vista rendering changes only the border, drop marker and focus colors from the
            // defaults.
            currentColorStyle.BorderColor = Color.FromArgb(211, 211, 211);
            currentColorStyle.DropMarkerColor = Color.Black;
            currentColorStyle.FocusFrameColor = Color.Gray;
        }

        /// <summary>
        /// Sets the XP style for control color scheme.
        /// </summary>
        protected virtual void SetXPColorStyle()
		{
			// With no XP theme active the plain defaults are used. Otherwise the border color
			// depends on the theme's color scheme name: homestead gets its own, every other scheme
			// shares the second.
			if (CommonMethods.xpThemeName == String.Empty)
			{ // No themes
				this.SetDefaultColorStyle();
			}
			else
			{
				switch (CommonMethods.xpColorName)
				{
					case "homestead":
						currentColorStyle.BorderColor = Color.FromArgb(164, 185, 127);
						break;
					default:
						currentColorStyle.BorderColor = Color.FromArgb(127, 157, 185);
						break;
				}
				currentColorStyle.DropMarkerColor = Color.Black;
				currentColorStyle.FocusFrameColor = Color.Black;
			}
		}

        /// <summary>
        /// Corrects column positions according to columns' widths.
        /// </summary>
        void ShiftTableColumns()
        {
            // Narrows a wrapping table to fit its parent. re is the table's width from column
            // widths and spacing, and itr counts columns without a FixedWidth, the only ones that
            // can shrink.
            if (this.xmlCurrentTable.RelatedObject != null && this.xmlCurrentTable.RelatedObject.Parent != null)
            {
                ContentObject parent = this.xmlCurrentTable.RelatedObject.Parent;
                int mWidth = 0;
                int ws = 0;
                int itr = 0;
                int re = 0;
                for (int i = 0; i < this.xmlCurrentTable.Columns.Count; i++)
                {
                    re += this.xmlCurrentTable.Columns[i].Width + this.xmlCurrentTable.CellSpacing - 1;
                    if (this.xmlCurrentTable.Columns[i].FixedWidth == 0)
                    {
                        itr++;
                    }
                }
                if (re > 0)
                {
                    re -= this.xmlCurrentTable.CellSpacing - 1;
                }
                if (itr > 0)
                {
                    // Only when the table passes the parent's right limit less its margin: the
                    // overflow is shared among shrinkable columns, then shared again among those
                    // that can lose that much without going under MinWidth; the rest drop to
                    // MinWidth. Example: overflow 60 over 3 columns is 21 each; if one cannot lose
                    // 21, the other two lose 31 where they can.
                    if (this.xmlCurrentTable.Bounds.X + this.xmlCurrentTable.Bounds.Width > parent.EndPos.X - this.xmlCurrentTable.RelatedObject.Style.Margin.Right)
                    {
                        mWidth = (re - (parent.EndPos.X - this.xmlCurrentTable.RelatedObject.Style.Margin.Right - (parent.StartPos.X + this.xmlCurrentTable.RelatedObject.Style.Margin.Left))) / itr + 1;
                        itr = 0;
                        for (int i = 0; i < this.xmlCurrentTable.Columns.Count; i++)
                        {
                            if (this.xmlCurrentTable.Columns[i].FixedWidth == 0)
                            {
                                if (this.xmlCurrentTable.Columns[i].Width - mWidth > this.xmlCurrentTable.Columns[i].MinWidth)
                                {
                                    itr++;
                                }
                            }
                        }
                        if (itr == 0)
                        {
                            itr = 1;
                        }
                        mWidth = (re - (parent.EndPos.X - this.xmlCurrentTable.RelatedObject.Style.Margin.Right - (parent.StartPos.X + this.xmlCurrentTable.RelatedObject.Style.Margin.Left))) / itr + 1;
                        for (int i = 0; i < this.xmlCurrentTable.Columns.Count; i++)
                        {
                            if (this.xmlCurrentTable.Columns[i].FixedWidth == 0)
                            {
                                if (this.xmlCurrentTable.Columns[i].Width - mWidth > this.xmlCurrentTable.Columns[i].MinWidth)
                                {
                                    this.xmlCurrentTable.Columns[i].Width -= mWidth;
                                }
                                else
                                {
                                    this.xmlCurrentTable.Columns[i].Width = this.xmlCurrentTable.Columns[i].MinWidth;
                                }
                            }
                        }
                        this.xmlCurrentTable.UpdateLayout();
                        this.UpdateCellContent();
                        this.UpdateContentHeight();
                        this.UpdateRowHeight();
                    }
                }
            }
            // Each round lays cell content out again with the current sizes and recomputes row
            // heights from it; these three rounds run whether or not columns were narrowed.
            this.UpdateCellContent();
			this.UpdateContentHeight();
			this.UpdateRowHeight();
            this.UpdateCellContent();
			this.UpdateContentHeight();
			this.UpdateRowHeight();
            this.UpdateCellContent();
			this.UpdateContentHeight();
			this.UpdateRowHeight();
        }

        /// <summary>
        /// Determines whether the color style should be serialized.
        /// </summary>
        protected bool ShouldSerializeColorStyle()
		{
			// Designer serialization hook found by name: ColorStyle is written only when the style
			// reports a change.
			return (_colorStyle != null && _colorStyle.IsStyleChanged());
		}
		
        /// <summary>
        /// Determines whether the format style should be serialized.
        /// </summary>
        protected bool ShouldSerializeFormatStyle()
		{
			// Same hook for FormatStyle.
			return (_formatStyle != null && _formatStyle.IsStyleChanged());
		}

        /// <summary>
        /// Builds a string with debug information from content collection of objects.
        /// </summary>
        /// <param name="objects">Collection of objects.</param>
        protected void ShowObjects(ContentObjectCollection objects)
        {
            string info = "";
            foreach (ContentObject obj in objects)
            {
                info = obj.Type.ToString() + " | Count = " + obj.Objects.Count.ToString();
                if (obj.Content != null)
                    info += " | " + obj.Content.ToString() + " | " + obj.Bounds.ToString();
            }
        }

        /// <summary>
        /// Realize begin of layout for break object.
        /// </summary>
        private void StartBreakLayout()
        {
            // Moves the cursor to the start of a new line: down by the line height plus
            // xmlNewLineSpace, or by the gap alone on an empty line; Y 20 with a 16-high line
            // gives 39. The finished line is settled and the text shift cleared.
            if (this.xmlCurrentParent != null)
            {
                if (this.xmlCurrentParent.Type == ContentObjectType.TableCell)
                {
                    this.xmlCurrentObject.ParentCell = this.xmlCurrentCell;
                }
                if (this.xmlLineSize.Height > 0)
                {
                    this.xmlCurrentParent.ObjectPos = new Point(this.xmlCurrentParent.StartPos.X, this.xmlCurrentParent.ObjectPos.Y + (int)this.xmlLineSize.Height + this.xmlNewLineSpace);
                }
                else
                {
                    this.xmlCurrentParent.ObjectPos = new Point(this.xmlCurrentParent.StartPos.X, this.xmlCurrentParent.ObjectPos.Y + this.xmlNewLineSpace);
                }
                this.ReCalcContentObjectLayout(this.xmlFirstIndex, this.xmlObjects.Count, this.xmlLineSize);
                this.xmlFirstIndex = this.xmlObjects.Count;
                this.xmlLineSize = SizeF.Empty;
                this.xmlTextShift = 0;
            }
        }

        /// <summary>
        /// Realize begin of layout for specified container.
        /// </summary>
        private void StartContainerLayout()
        {
            // Opens a div or p: the pending line is settled and the container's own style comes
            // into force.
            this.xmlTextShift = 0;
            this.ReCalcContentObjectLayout(this.xmlFirstIndex, this.xmlObjects.Count, this.xmlLineSize);
            this.xmlFirstIndex = this.xmlObjects.Count;
            this.UpdateContentObjectStyle(this.xmlObjStyle, this.xmlCurrentObject.Style);
            this.xmlObjSize = Size.Empty;
            // With word wrap the width is the requested one or else the room the parent gives: its
            // bounds minus its padding, a cell's content width in the wrapping table pass, the
            // parent's full width in a cell otherwise, or the content area at top level; margins
            // come off a derived width. Without word wrap it stays 0 and the container grows with
            // its content.
            if (this.xmlWordWrap)
            {
                this.xmlObjSize.Width = this.xmlCurrentObject.Size.Width;
                if (this.xmlObjSize.Width == 0)
                {
                    if (this.xmlCurrentParent != null)
                    {
                        if (this.xmlCurrentParent.Type != ContentObjectType.TableCell)
                        {
                            this.xmlObjSize.Width = ((int)this.xmlCurrentParent.Bounds.Width) 
								- (this.xmlCurrentParent.Style.Padding.Left + this.xmlCurrentParent.Style.Padding.Right);
                        }
                        else
                        {
                            if (this.xmlAllowWrap && this.xmlCurrentCell != null)
                            {
                                this.xmlObjSize.Width = this.xmlCurrentCell.ContentBounds.Width;
                            }
                            else
                            {
                                this.xmlObjSize.Width = (int)this.xmlCurrentParent.Bounds.Width;
                            }
                        }
                    }
                    else
                    {
                        this.xmlObjSize.Width = this.xmlContentArea.Width;
                    }
                    this.xmlObjSize.Width -= this.xmlObjStyle.Margin.Left + this.xmlObjStyle.Margin.Right;
                }
            }
            // The container starts at the parent's left edge on the cursor's row, below the
            // pending line if that has content, offset by its own margins.
            if (this.xmlCurrentParent != null)
            {
                this.xmlCurrentObject.StartPos = new Point(this.xmlCurrentParent.StartPos.X, this.xmlCurrentParent.ObjectPos.Y);
            }
            else
            {
                this.xmlCurrentObject.StartPos = this.xmlContentArea.Location;
            }
            if (this.xmlLineSize.Height > 0)
            {
                this.xmlCurrentObject.StartPos = new Point(this.xmlCurrentObject.StartPos.X, this.xmlCurrentObject.StartPos.Y + (int)this.xmlLineSize.Height);
            }
            this.xmlCurrentObject.ParentCell = this.xmlCurrentCell;
            if (this.xmlCurrentParent != null)
            {
                if (this.xmlCurrentParent.Type == ContentObjectType.TableCell)
                {
                    this.xmlCurrentObject.RootCell = this.xmlCurrentCell;
                }
            }
            this.xmlCurrentObject.StartPos = new Point(this.xmlCurrentObject.StartPos.X + this.xmlObjStyle.Margin.Left,
                        this.xmlCurrentObject.StartPos.Y + this.xmlObjStyle.Margin.Top);
            this.xmlCurrentObject.ObjectPos = this.xmlCurrentObject.StartPos;
            this.xmlCurrentObject.MinWidth = 0;
            // UpdateContentObjectPos sets the bounds at the container's ObjectPos with the
            // computed size. Content starts after the padding and EndPos marks the right limit
            // before the right padding: bounds X 15, width 190 and padding 4 give a start of 19
            // and EndPos.X 201.
            this.UpdateContentObjectPos(this.xmlObjSize);
            this.xmlCurrentObject.StartPos = new Point((int)this.xmlCurrentObject.Bounds.X + xmlObjStyle.Padding.Left, (int)this.xmlCurrentObject.Bounds.Y + xmlObjStyle.Padding.Top);
            if (this.xmlCurrentObject.Indent > 0)
            {
                this.xmlCurrentObject.ObjectPos = new Point(this.xmlCurrentObject.StartPos.X + this.xmlCurrentObject.Indent, 
					this.xmlCurrentObject.StartPos.Y);
            }
            else
            {
                this.xmlCurrentObject.ObjectPos = this.xmlCurrentObject.StartPos;
            }
            this.xmlCurrentObject.EndPos = new Point((int)(this.xmlCurrentObject.Bounds.X + this.xmlCurrentObject.Bounds.Width) - xmlObjStyle.Padding.Right,
                this.xmlCurrentObject.StartPos.Y);
            // A container narrower than its padding gets a zero-width content area instead of a
            // negative one.
            if (this.xmlCurrentObject.EndPos.X < this.xmlCurrentObject.StartPos.X)
            {
                this.xmlCurrentObject.EndPos = this.xmlCurrentObject.StartPos;
            }
            // The container goes into the flat list and becomes the layout parent of its children.
            this.xmlObjects.Add(this.xmlCurrentObject);
            this.xmlCurrentParent = this.xmlCurrentObject;
            this.xmlLineSize = SizeF.Empty;
        }

        /// <summary>
        /// Realize begin of layout for specified control.
        /// </summary>
		private void StartControlLayout()
		{
            // Controls reach layout only inside a container, since the root holds only div and
            // table, so xmlCurrentParent is set here. The control's style comes into force, the
            // cursor steps in by the left and top margins, and UpdateContentObjectPos wraps if
            // needed, places the control and moves the cursor on.
            this.UpdateContentObjectStyle(this.xmlObjStyle, this.xmlCurrentObject.Style);
            this.xmlCurrentObject.ParentCell = this.xmlCurrentCell;
            if (this.xmlCurrentParent != null)
            {
                if (this.xmlCurrentParent.Type == ContentObjectType.TableCell)
                {
                    this.xmlCurrentObject.RootCell = this.xmlCurrentCell;
                }
            }
            this.xmlCurrentParent.ObjectPos = new Point(this.xmlCurrentParent.ObjectPos.X + this.xmlObjStyle.Margin.Left,
                    this.xmlCurrentParent.ObjectPos.Y + this.xmlObjStyle.Margin.Top);
            this.xmlCurrentObject.ObjectPos = this.xmlCurrentParent.ObjectPos;
            this.UpdateContentObjectPos(this.xmlCurrentObject.Size);
            this.xmlObjects.Add(this.xmlCurrentObject);
		}

        /// <summary>
        /// Realize begin of layout for specified font.
        /// </summary>
        private void StartFontLayout()
        {
            // Font objects are not pushed as the layout parent: they copy the parent's cursor
            // points, go into the flat list, and put their style and id in force, so their text is
            // placed against the enclosing container.
            this.xmlObjID = this.xmlCurrentObject.Key;
            this.UpdateContentObjectStyle(this.xmlObjStyle, this.xmlCurrentObject.Style);
            if (this.xmlCurrentParent != null)
            {
                if (this.xmlCurrentParent.Type == ContentObjectType.TableCell)
                {
                    this.xmlCurrentObject.ParentCell = this.xmlCurrentCell;
                }
                this.xmlCurrentObject.StartPos = this.xmlCurrentParent.StartPos;
                this.xmlCurrentObject.EndPos = this.xmlCurrentParent.EndPos;
                this.xmlCurrentObject.ObjectPos = this.xmlCurrentParent.ObjectPos;
                this.xmlCurrentObject.ParentCell = this.xmlCurrentCell;
                if (this.xmlCurrentParent != null)
                {
                    if (this.xmlCurrentParent.Type == ContentObjectType.TableCell)
                    {
                        this.xmlCurrentObject.RootCell = this.xmlCurrentCell;
                    }
                }
                // Without a parent the object is not added to the list, though its style is
                // already in force.
                this.xmlObjects.Add(this.xmlCurrentObject);
            }
        }

        /// <summary>
        /// Realize begin of layout for specified fontstyle.
        /// </summary>
        private void StartFontStyleLayout()
        {
            // Same as StartFontLayout for b, i, u, s and r, without the id.
            this.UpdateContentObjectStyle(this.xmlObjStyle, this.xmlCurrentObject.Style);
            if (this.xmlCurrentParent != null)
            {
                if (this.xmlCurrentParent.Type == ContentObjectType.TableCell)
                {
                    this.xmlCurrentObject.ParentCell = this.xmlCurrentCell;
                }
                this.xmlCurrentObject.StartPos = this.xmlCurrentParent.StartPos;
                this.xmlCurrentObject.EndPos = this.xmlCurrentParent.EndPos;
                this.xmlCurrentObject.ObjectPos = this.xmlCurrentParent.ObjectPos;
                this.xmlCurrentObject.ParentCell = this.xmlCurrentCell;
                if (this.xmlCurrentParent != null)
                {
                    if (this.xmlCurrentParent.Type == ContentObjectType.TableCell)
                    {
                        this.xmlCurrentObject.RootCell = this.xmlCurrentCell;
                    }
                }
                this.xmlObjects.Add(this.xmlCurrentObject);
            }
        }

        /// <summary>
        /// Realize begin of layout for specified image.
        /// </summary>
		private void StartImageLayout()
		{
            // Like StartControlLayout; the text shift is cleared so text after the image is not
            // pulled left.
            this.xmlTextShift = 0;
            this.UpdateContentObjectStyle(this.xmlObjStyle, this.xmlCurrentObject.Style);
            this.xmlCurrentObject.ParentCell = this.xmlCurrentCell;
            if (this.xmlCurrentParent != null)
            {
                if (this.xmlCurrentParent.Type == ContentObjectType.TableCell)
                {
                    this.xmlCurrentObject.RootCell = this.xmlCurrentCell;
                }
            }
            this.xmlCurrentParent.ObjectPos = new Point(this.xmlCurrentParent.ObjectPos.X + this.xmlObjStyle.Margin.Left,
                    this.xmlCurrentParent.ObjectPos.Y + this.xmlObjStyle.Margin.Top);
            this.xmlCurrentObject.ObjectPos = this.xmlCurrentParent.ObjectPos;
            this.UpdateContentObjectPos(this.xmlCurrentObject.Size);
            this.xmlObjects.Add(this.xmlCurrentObject);
        }

        /// <summary>
        /// Realize begin of layout for specified table cell.
        /// </summary>
        private void StartTableCellLayout()
        {
            // Opens a cell in the first table pass. Merged cells are skipped: the loop counter
            // only bounds the search, and xmlColIndex is what advances.
            this.UpdateContentObjectStyle(this.xmlObjStyle, this.xmlCurrentObject.Style);
            this.xmlTextShift = 0;	// Clear shift for work with multi-lined parameter
            // Find next cell which is not merged
            for (int i = this.xmlColIndex; i < this.xmlCurrentTable.Columns.Count; i++)
            {
                this.xmlCurrentCell = this.xmlCurrentTable.GetCell(this.xmlRowIndex, this.xmlColIndex);
                if (this.xmlCurrentCell.Merged)
                {
                    this.xmlColIndex++;
                }
                else
                {
                    i = this.xmlCurrentTable.Columns.Count;
                }
            }
            // The cell starts at the row's cursor, after cellspacing − 1 for every column but the
            // first, then after the padding: cursor X 50, spacing 3 and padding 2 give 54 for a
            // later column.
            if (this.xmlCurrentParent != null)
            {
                this.xmlCurrentObject.StartPos = this.xmlCurrentParent.ObjectPos;
            }
            if (this.xmlColIndex > 0)
            {// Adjust placing of cells with cell spacing
                this.xmlCurrentObject.StartPos = new Point(this.xmlCurrentObject.StartPos.X + this.xmlCurrentTable.CellSpacing - 1, this.xmlCurrentObject.StartPos.Y);
            }

            this.xmlCurrentObject.StartPos = new Point(this.xmlCurrentObject.StartPos.X + this.xmlCurrentTable.CellPadding, this.xmlCurrentObject.StartPos.Y);
            this.xmlCurrentObject.EndPos = this.xmlCurrentObject.StartPos;
            this.xmlCurrentObject.ObjectPos = this.xmlCurrentObject.StartPos;
            // The table cell is bound to this object; AdjustCellContent later lays the cell out
            // again through RelatedObject.
            this.xmlCurrentCell = this.xmlCurrentTable.GetCell(this.xmlRowIndex, this.xmlColIndex);
            this.xmlCurrentCell.Bounds = Rectangle.Empty;
            this.xmlCurrentCell.ContentBounds = Rectangle.Empty;
            this.xmlCurrentCell.RelatedObject = this.xmlCurrentObject;
            this.xmlCurrentCell.StartPos = this.xmlCurrentObject.StartPos;
            // A percentage width is now resolved against the table's planned width: "50%" of 285
            // gives 142.
            this.xmlPredColWidth = GetIntFromString(xmlCurrentObject.WidthString, this.xmlTableWidth);
            this.xmlPredRowHeight = this.xmlCurrentObject.Size.Height;
            this.xmlObjects.Add(this.xmlCurrentObject);
            this.xmlCurrentParent = this.xmlCurrentObject;
        }

        /// <summary>
        /// Realize begin of layout for specified table.
        /// </summary>
		private void StartTableLayout()
		{
            // Opens a table: the pending line is settled and every per-table counter resets.
            // Wrapping stays off for this first pass so cell text is measured at its natural
            // width.
            this.ReCalcContentObjectLayout(this.xmlFirstIndex, this.xmlObjects.Count, this.xmlLineSize);
            this.xmlFirstIndex = this.xmlObjects.Count;
            this.xmlColWidth = 0;
            this.xmlRowHeight = 0;
            this.xmlColIndex = 0;
            this.xmlRowIndex = 0;
            this.xmlTableWidth = 0;
            this.xmlPredColWidth = 0;
            this.xmlPredRowHeight = 0;
            this.xmlHAlign = string.Empty;
            this.xmlVAlign = string.Empty;
            this.xmlCurrentCell = null;
            this.xmlTableFirstIndex = this.xmlFirstIndex;
            this.xmlAllowWrap = false;
			this.UpdateContentObjectStyle(this.xmlObjStyle, this.xmlCurrentObject.Style);
			this.xmlTableWidth = 0;
			// The planned width resolves WidthString against the parent's inner width or the
			// content area; a given width then loses one pixel and the margins. Example:
			// width="100%", parent 300 wide with padding 5 + 5 and margins 2 + 2: 290 − 1 − 4 =
			// 285.
			if (this.xmlCurrentParent != null)
			{
                this.xmlCurrentObject.Size = new Size(GetIntFromString(this.xmlCurrentObject.WidthString, ((int)this.xmlCurrentParent.Bounds.Width)
					- (this.xmlCurrentParent.Style.Padding.Left + this.xmlCurrentParent.Style.Padding.Right)), 0);
			}
			else
			{
                this.xmlCurrentObject.Size = new Size(GetIntFromString(this.xmlCurrentObject.WidthString, this.xmlContentArea.Width), 0);
			}
            if (!String.IsNullOrEmpty(this.xmlCurrentObject.WidthString))
			{
                this.xmlCurrentObject.Size = new Size(this.xmlCurrentObject.Size.Width - 1 - (this.xmlObjStyle.Margin.Left + this.xmlObjStyle.Margin.Right), this.xmlCurrentObject.Size.Height);
            }
            this.xmlTableWidth = this.xmlCurrentObject.Size.Width;
            if (this.xmlCurrentParent != null)
            {
                this.xmlCurrentObject.StartPos = new Point(this.xmlCurrentParent.StartPos.X, this.xmlCurrentParent.ObjectPos.Y);
            }
            else
            {
                this.xmlCurrentObject.StartPos = this.xmlContentArea.Location;
            }
            if (this.xmlLineSize.Height > 0)
            {
                this.xmlCurrentObject.StartPos = new Point(this.xmlCurrentObject.StartPos.X, this.xmlCurrentObject.StartPos.Y + (int)this.xmlLineSize.Height);
            }
            this.xmlCurrentObject.StartPos = new Point(this.xmlCurrentObject.StartPos.X + this.xmlObjStyle.Margin.Left,
                    this.xmlCurrentObject.StartPos.Y + this.xmlObjStyle.Margin.Top);
            this.xmlCurrentObject.ObjectPos = this.xmlCurrentObject.StartPos;
            this.xmlCurrentTable = (ContentTable)this.xmlCurrentObject.Content;
            // Only a positive planned width is stored as the table's FixedWidth.
            if (this.xmlTableWidth > 0)
                this.xmlCurrentTable.FixedWidth = this.xmlTableWidth;  // Set fixed width
            // Reinitialize rows
            for (int i = 0; i < this.xmlCurrentTable.Rows.Count; i++)
            {
                // Measurements from any earlier pass are cleared; parse-time requests such as
                // RemWidth and PercentWidth are kept.
                this.xmlCurrentTable.Rows[i].ContentHeight = 0;
                this.xmlCurrentTable.Rows[i].FixedHeight = 0;
                this.xmlCurrentTable.Rows[i].Height = 0;
                this.xmlCurrentTable.Rows[i].MinHeight = 0;
            }
            // Reinitialize columns
            for (int i = 0; i < this.xmlCurrentTable.Columns.Count; i++)
            {
                this.xmlCurrentTable.Columns[i].Width = 0;
                this.xmlCurrentTable.Columns[i].FixedWidth = 0;
                this.xmlCurrentTable.Columns[i].ContentWidth = 0;
                this.xmlCurrentTable.Columns[i].MinWidth = 0;
            }
            this.xmlCurrentTable.RelatedObject = this.xmlCurrentObject;
            // The object's bounds were cleared just before its start step, so the table begins
            // with height 0 and grows in EndTableLayout.
            this.xmlCurrentTable.Bounds = new Rectangle(this.xmlCurrentObject.ObjectPos.X, this.xmlCurrentObject.ObjectPos.Y,
                this.xmlCurrentObject.Size.Width, (int)this.xmlCurrentObject.Bounds.Height);
            this.xmlCurrentObject.Bounds = this.xmlCurrentTable.Bounds;
            this.xmlCurrentObject.EndPos = new Point((int)(this.xmlCurrentObject.Bounds.X + this.xmlCurrentObject.Bounds.Width), this.xmlCurrentObject.StartPos.Y);
            this.xmlObjects.Add(this.xmlCurrentObject);
            this.xmlCurrentParent = this.xmlCurrentObject;
            this.xmlLineSize = SizeF.Empty;
        }

        /// <summary>
        /// Realize begin of layout for specified table row.
        /// </summary>
        private void StartTableRowLayout()
        {
            // Opens a row below the previous one: the table cursor's Y, plus cellspacing − 1 after
            // the first row, plus the padding.
            this.UpdateContentObjectStyle(this.xmlObjStyle, this.xmlCurrentObject.Style);
            if (this.xmlCurrentParent != null)
            {
                this.xmlCurrentObject.StartPos = new Point(this.xmlCurrentParent.StartPos.X, this.xmlCurrentParent.ObjectPos.Y);
            }
            if (this.xmlRowIndex > 0)
            {// Adjust placing of cells with cell spacing
                this.xmlCurrentObject.StartPos = new Point(this.xmlCurrentObject.StartPos.X, this.xmlCurrentObject.StartPos.Y + this.xmlCurrentTable.CellSpacing - 1);
            }
            this.xmlCurrentObject.StartPos = new Point(this.xmlCurrentObject.StartPos.X, this.xmlCurrentObject.StartPos.Y + this.xmlCurrentTable.CellPadding);
            this.xmlCurrentObject.EndPos = this.xmlCurrentObject.StartPos;
            this.xmlCurrentObject.ObjectPos = this.xmlCurrentObject.StartPos;
            this.xmlCurrentRow = this.xmlCurrentTable.Rows[this.xmlRowIndex];
            this.xmlCurrentRow.StartPos = this.xmlCurrentObject.StartPos;
            this.xmlRowHeight = 0;
            this.xmlPredRowHeight = this.xmlCurrentObject.Size.Height;
            this.xmlObjects.Add(this.xmlCurrentObject);
            this.xmlCurrentParent = this.xmlCurrentObject;
        }

        /// <summary>
        /// Returns image from string.
        /// </summary>
        /// <param name="value">String that represents an image.</param>
        public static Image StringToImage(string value)
        {
            // Decodes ImageToString output. The stream is not closed here, since GDI+ needs the
            // stream of an image read with Image.FromStream for the image's whole lifetime.
            MemoryStream ms = new MemoryStream(Convert.FromBase64String(value));
            return Image.FromStream(ms);
        }

        /// <summary>
        /// Suspends painting the <see cref="ControlBase"/> control.
        /// </summary>
        public virtual void SuspendPaint()
        {
            // Each call needs a matching ResumePaint.
            allowPaint ++;
        }

        /// <summary>
        /// Suspends updating layout for the <see cref="ControlBase"/> control.
        /// </summary>
        public virtual void SuspendUpdate()
        {
            SuspendUpdate(true);
        }

        /// <summary>
        /// Suspends updating layout for the <see cref="ControlBase"/> control.
        /// </summary>
        /// <param name="includeDrawing"><b>True</b> if painting should be included into updating.</param>
        public virtual void SuspendUpdate(bool includeDrawing)
        {
            // Each call needs a matching ResumeUpdate with the same includeDrawing.
            if (includeDrawing)
            {
                allowPaint ++;
            }
            allowUpdate ++;
        }

        /// <summary>
        /// Updates the alignment of content cell.
        /// </summary>
        private void UpdateCellAlignment()
        {
            // Shifts every object whose ParentCell is the current cell by the gap between the
            // cell's padded area and its content box, by the object's own alignment. Example:
            // padded width 100, content width 60, TopCenter: 20 to the right.
            PointF shiftP = PointF.Empty;
            Rectangle cRect = Rectangle.Empty;
            foreach (ContentObject obj in this.xmlObjects)
            {
                if (obj.ParentCell != this.xmlCurrentCell)
                    continue;
                cRect = xmlCurrentCell.Bounds;
                cRect.Inflate(-this.xmlCurrentTable.CellPadding, -this.xmlCurrentTable.CellPadding);
                switch (obj.Style.ContentAlign)
                {
                    case ContentAlignment.TopCenter:
                        shiftP = new PointF((cRect.Width - this.xmlCurrentCell.ContentBounds.Width) / 2, 0);
                        break;
                    case ContentAlignment.TopRight:
                        shiftP = new PointF(cRect.Width - this.xmlCurrentCell.ContentBounds.Width, 0);
                        break;
                    case ContentAlignment.MiddleLeft:
                        shiftP = new PointF(0, (cRect.Height + 1 - this.xmlCurrentCell.ContentBounds.Height) / 2);
                        break;
                    case ContentAlignment.MiddleCenter:
                        shiftP = new PointF((cRect.Width + 1 - this.xmlCurrentCell.ContentBounds.Width) / 2, (cRect.Height + 1 - this.xmlCurrentCell.ContentBounds.Height) / 2);
                        break;
                    case ContentAlignment.BottomCenter:
                        shiftP = new PointF((cRect.Width - this.xmlCurrentCell.ContentBounds.Width) / 2, cRect.Height - this.xmlCurrentCell.ContentBounds.Height);
                        break;
                    case ContentAlignment.BottomRight:
                        shiftP = new PointF(cRect.Width - this.xmlCurrentCell.ContentBounds.Width, cRect.Height - this.xmlCurrentCell.ContentBounds.Height);
                        break;
                    case ContentAlignment.MiddleRight:
                        shiftP = new PointF(cRect.Width - this.xmlCurrentCell.ContentBounds.Width, (cRect.Height + 1 - this.xmlCurrentCell.ContentBounds.Height) / 2);
                        break;
                    case ContentAlignment.BottomLeft:
                        shiftP = new PointF(0, cRect.Height - this.xmlCurrentCell.ContentBounds.Height);
                        break;
                }
                obj.Bounds = new RectangleF(obj.Bounds.X + shiftP.X, obj.Bounds.Y + shiftP.Y, obj.Bounds.Width, obj.Bounds.Height);
            }
        }

        /// <summary>
        /// Updates the contents for all cells in the content table.
        /// </summary>
        private void UpdateCellContent()
        {
            // Remove table objects for rewrite
            ContentObjectCollection remObjs = new ContentObjectCollection();
            // Every object that records a ParentCell is taken out of xmlObjects, because
            // AdjustCellContent adds cell content again with new positions.
            foreach (ContentObject obj in this.xmlObjects)
            {
                if (obj.ParentCell != null)
                {
                    remObjs.Add(obj);
                }
            }
            foreach (ContentObject obj in remObjs)
            {
                this.xmlObjects.Remove(obj);
            }
            this.xmlFirstIndex = this.xmlObjects.Count;
            // Cells are laid out again row by row, left to right, updating the table layout after
            // each so the next cell is placed from current column and row positions; merged cells
            // hold no content of their own and are skipped.
            for (int i = 0; i < this.xmlCurrentTable.Rows.Count; i++)
            {
                this.xmlRowIndex = i;
                for (int j = 0; j < this.xmlCurrentTable.Columns.Count; j++)
                {
                    this.xmlColIndex = j;
                    this.xmlCurrentCell = this.xmlCurrentTable.GetCell(i, j);
                    if (!(this.xmlCurrentCell.Merged))
                    {
                        this.AdjustCellContent(this.xmlCurrentCell);
                        this.xmlCurrentTable.UpdateLayout();
                    }
                }
                this.xmlCurrentTable.UpdateLayout();
            }
            this.xmlCurrentTable.UpdateLayout();
        }

        /// <summary>
        /// Updates the location of cell objects by alignment of cells.
        /// </summary>
        private void UpdateCellObjects()
        {
            // Applies alignment cell by cell once the final sizes are known.
            for (int i = 0; i < this.xmlCurrentTable.Rows.Count; i++)
            {
                for (int j = 0; j < this.xmlCurrentTable.Columns.Count; j++)
                {
                    this.xmlCurrentCell = this.xmlCurrentTable.GetCell(i, j);
                    this.UpdateCellAlignment();
                }
            }
        }

        /// <summary>
        /// Updates the drawing color theme of the control.
        /// </summary>
        protected virtual void UpdateColorStyle()
        {
            // Rebuilt from scratch: defaults, then either the theme colors of the visual style or
            // the user ColorStyle; with UseTheme the user style is not applied.
            currentColorStyle.Reset();
            this.SetDefaultColorStyle();
            if (_useTheme)
            {
                CommonMethods.GetActiveTheme();
                switch (_visualStyle)
                {
                    case VisualStyle.Classic:
                        this.SetClassicColorStyle();
                        break;
                    case VisualStyle.XP:
                        this.SetXPColorStyle();
                        break;
                    case VisualStyle.Vista:
                        this.SetVistaColorStyle();
                        break;
                }
            }
            else
            {
                this.SetColorStyle(currentColorStyle, this._colorStyle);
            }
        }

        /// <summary>
        /// Updates the column width of the table.
        /// </summary>
        private void UpdateColWidth()
        {
            // Shares the table's fixed width. First the width taken by columns not given in
            // percent is added up: pixel columns count their FixedWidth, or their MinWidth when
            // that is too small for the content, and unset columns their MinWidth; percent columns
            // are cleared for recomputing.
            int kwidth = 0;
            for (int i = 0; i < this.xmlCurrentTable.Columns.Count; i++)
            {
                if (this.xmlCurrentTable.Columns[i].PercentWidth > 0)
                {
                    this.xmlCurrentTable.Columns[i].Width = 0;
                    this.xmlCurrentTable.Columns[i].FixedWidth = 0;
                }
                if (this.xmlCurrentTable.Columns[i].RemWidth > 0)
                {
                    if (this.xmlCurrentTable.Columns[i].FixedWidth < this.xmlCurrentTable.Columns[i].MinWidth + 2 * this.xmlCurrentTable.CellPadding)
                    {
                        kwidth += this.xmlCurrentTable.Columns[i].MinWidth;
                    }
                    else
                    {
                        kwidth += this.xmlCurrentTable.Columns[i].FixedWidth;
                    }
                }
                else if (this.xmlCurrentTable.Columns[i].PercentWidth == 0)
                {
                    kwidth += this.xmlCurrentTable.Columns[i].MinWidth;
                }
            }
            // What is left is shared by percentage. Example: FixedWidth 400, a 100-pixel column
            // and an auto column with MinWidth 50 leave 250, so a 50% column gets 125. Without
            // word wrap a percent column is at least its natural content width plus padding.
            this.xmlTableWidth = this.xmlCurrentTable.FixedWidth - kwidth;
            for (int i = 0; i < this.xmlCurrentTable.Columns.Count; i++)
            {
                if (this.xmlCurrentTable.Columns[i].RemWidth == 0 && this.xmlCurrentTable.Columns[i].PercentWidth > 0)
                {
                    this.xmlPredColWidth = (int)(this.xmlCurrentTable.Columns[i].PercentWidth * this.xmlTableWidth * 0.01);
                    if (!this.xmlWordWrap && this.xmlPredColWidth - 2 * this.xmlCurrentTable.CellPadding < this.xmlCurrentTable.Columns[i].AbsoluteWidth)
                    {
                        this.xmlPredColWidth = this.xmlCurrentTable.Columns[i].AbsoluteWidth + 2 * this.xmlCurrentTable.CellPadding;
                    }
                    if (this.xmlCurrentTable.Columns[i].FixedWidth < this.xmlPredColWidth)
                    {
                        this.xmlCurrentTable.Columns[i].FixedWidth = this.xmlPredColWidth;
                    }
                }
            }
            // Each column's Width is then set. Under a spanning cell, columns with content take
            // their fixed or content width and columns without share what the spanning cell still
            // needs; other columns are raised to their FixedWidth and MinWidth.
            int groupWidth = 0;
            kwidth = 0;
            int n0 = 0;
            for (int i = 0; i < this.xmlCurrentTable.Rows.Count; i++)
            {
                for (int j = 0; j < this.xmlCurrentTable.Columns.Count; j++)
                {
                    this.xmlCurrentCell = this.xmlCurrentTable.GetCell(i, j);
                    if (this.xmlCurrentCell.ContainedColumnCells > 0)
                    {
                        groupWidth = 0;
                        kwidth = this.xmlCurrentCell.ContentBounds.Width;
                        n0 = j + this.xmlCurrentCell.ContainedColumnCells;
                        for (int fl = j; fl <= n0; fl++)
                        {
                            if (this.xmlCurrentTable.Columns[fl].ContentWidth > 0)
                            {
                                if (this.xmlCurrentTable.Columns[fl].FixedWidth > 0)
                                {
                                    this.xmlCurrentTable.Columns[fl].Width = this.xmlCurrentTable.Columns[fl].FixedWidth;
                                    kwidth -= this.xmlCurrentTable.Columns[fl].Width - 2 * this.xmlCurrentTable.CellPadding;
                                }
                                else
                                {
                                    this.xmlCurrentTable.Columns[fl].Width = this.xmlCurrentTable.Columns[fl].ContentWidth + 2 * this.xmlCurrentTable.CellPadding;
                                    kwidth -= this.xmlCurrentTable.Columns[fl].ContentWidth;
                                }
                                // Fix content value
                                kwidth -= this.xmlCurrentTable.Columns[fl].ContentWidth;
                                if (n0 > fl)
                                {
                                    groupWidth = kwidth / (n0 - fl);
                                }
                            }
                            else
                            {
                                this.xmlCurrentTable.Columns[fl].Width = groupWidth + 2 * this.xmlCurrentTable.CellPadding;
                            }
                        }
                    }
                    else
                    {
                        if (this.xmlCurrentTable.Columns[j].Width < this.xmlCurrentTable.Columns[j].FixedWidth)
                            this.xmlCurrentTable.Columns[j].Width = this.xmlCurrentTable.Columns[j].FixedWidth;
                        if (this.xmlCurrentTable.Columns[j].Width < this.xmlCurrentTable.Columns[j].MinWidth - 2 * this.xmlCurrentTable.CellPadding)
                            this.xmlCurrentTable.Columns[j].Width = this.xmlCurrentTable.Columns[j].MinWidth;
                    }
                }
            }
            this.xmlCurrentTable.UpdateLayout();
        }

        /// <summary>
        /// Updates the alignment of content.
        /// </summary>
        protected void UpdateContentAlignment()
        {
            // Places each live control inside its object's bounds by the object's alignment,
            // computing the offset from the control's current size, then gives the control the
            // object's size and shows it.
            PointF shiftP = PointF.Empty;
			Control ctrl = null;
            foreach (ContentObject obj in this.xmlObjects)
            {
                if (obj.Type == ContentObjectType.Control)
                {
                    ctrl = (Control)obj.Content;
                    shiftP = GetAlignShift(obj.Style.ContentAlign, obj.Bounds.Size, ctrl.Size);
                    ctrl.Bounds = new Rectangle((int)(obj.Bounds.X + shiftP.X),
                        (int)(obj.Bounds.Y + shiftP.Y), (int)obj.Bounds.Width, (int)obj.Bounds.Height);
                    ctrl.Show();
                }
            }
        }

        /// <summary>
        /// Updates the height of the content.
        /// </summary>
        private void UpdateContentHeight()
        {
            // A row's minimum height is the tallest content among cells that span no further rows.
            for (int i = 0; i < this.xmlCurrentTable.Rows.Count; i++)
            {
                this.xmlCurrentTable.Rows[i].MinHeight = 0;
                this.xmlCurrentTable.Rows[i].ContentHeight = 0;
                for (int j = 0; j < this.xmlCurrentTable.Columns.Count; j++)
                {
                    this.xmlCurrentCell = this.xmlCurrentTable.GetCell(i, j);
                    if (this.xmlCurrentCell.ContainedRowCells == 0 && this.xmlCurrentTable.Rows[i].MinHeight < this.xmlCurrentCell.ContentBounds.Height)
                    {
                        this.xmlCurrentTable.Rows[i].MinHeight = this.xmlCurrentCell.ContentBounds.Height;
                    }
                }
            }
            // A cell spanning rows that are together too short raises them to an even share of its
            // padded height; rows already taller lower what the rows after them need. Example:
            // content 50, CellPadding 2, two rows of 10: share = 54 / 2 − 3 = 24, so both become
            // 24.
            int l = 0;
            for (int i = 0; i < this.xmlCurrentTable.Rows.Count; i++)
            {
                for (int j = 0; j < this.xmlCurrentTable.Columns.Count; j++)
                {
                    this.xmlCurrentCell = this.xmlCurrentTable.GetCell(i, j);
                    if (this.xmlCurrentCell.ContainedRowCells > 0)
                    {
                        int wh = 0;
                        l = i + this.xmlCurrentCell.ContainedRowCells;
                        for (int fl = i; fl <= l; fl++)
                        {
                            wh += this.xmlCurrentTable.Rows[fl].MinHeight;
                        }
                        if (wh < this.xmlCurrentCell.ContentBounds.Height)
                        {
                            int hb = (this.xmlCurrentCell.ContentBounds.Height + 2 * this.xmlCurrentTable.CellPadding) / (this.xmlCurrentCell.ContainedRowCells + 1);
                            hb -= 2 * this.xmlCurrentTable.CellPadding - 1;
                            int ploh = 0;
                            for (int fl = i; fl <= l; fl++)
                            {
                                if (this.xmlCurrentTable.Rows[fl].MinHeight < hb)
                                {
                                    this.xmlCurrentTable.Rows[fl].MinHeight = hb;
                                }
                                else
                                {
                                    if (fl < l)
                                    {
                                        ploh += this.xmlCurrentTable.Rows[fl].MinHeight + 2 * this.xmlCurrentTable.CellPadding - 1;
                                        hb = (this.xmlCurrentCell.ContentBounds.Height - ploh) / (l - fl);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // ContentHeight was reset to 0 above, so it ends equal to MinHeight.
            for (int i = 0; i < this.xmlCurrentTable.Rows.Count; i++)
            {
                if (this.xmlCurrentTable.Rows[i].ContentHeight < this.xmlCurrentTable.Rows[i].MinHeight)
                {
                    this.xmlCurrentTable.Rows[i].ContentHeight = this.xmlCurrentTable.Rows[i].MinHeight;
                }
            }
        }

        /// <summary>
        /// Updates the content layout for specified content collection.
        /// </summary>
        /// <param name="objCollection">Content objects that will be handled.</param>
        /// <param name="contentArea">Content area size.</param>
        protected void UpdateContentObjectLayout(ContentObjectCollection objCollection, Rectangle contentArea)
        {
            // A null collection starts a whole layout: the cursor goes to the content area's
            // top-left with the right limit at its width, and all line, table and style state
            // resets. The style in force starts as a new ContentObjectStyle without the defaults
            // FormatXml applies; each object's own style is copied in as it is reached.
            if (objCollection == null)
            {
                this.xmlContentArea = contentArea;
                this.xmlStartPos = this.xmlContentArea.Location;
                this.xmlObjectPos = this.xmlStartPos;
                this.xmlEndPos = new Point(this.xmlStartPos.X + this.xmlContentArea.Width, this.xmlStartPos.Y);
                this.xmlLineSize = SizeF.Empty;
                this.xmlObjSize = Size.Empty;
                this.xmlFirstIndex = 0;
                this.xmlTableFirstIndex = 0;
                this.xmlObjStyle = new ContentObjectStyle();
                this.xmlCurrentParent = null;
                this.xmlContentSize = Size.Empty;
                this.xmlCurrentTable = null;
                this.xmlCurrentRow = null;
                this.xmlCurrentCell = null;
                this.xmlCurrentStyleObject = null;
                this.xmlTextShift = 0;
                if (xmlStructure != null)
                {
                    objCollection = this.xmlStructure.Objects;
                }
            }
            if (objCollection != null)
            {
                // Depth first: start step, children, end step. Bounds are cleared before the start
                // step, and xmlCurrentObject is set again before the end step because the children
                // overwrote it.
                foreach (ContentObject obj in objCollection)
                {
                    this.xmlCurrentObject = obj;
                    this.xmlCurrentObject.Bounds = RectangleF.Empty;
                    BeginObjectLayout(obj);
                    UpdateContentObjectLayout(obj.Objects, contentArea);
                    this.xmlCurrentObject = obj;
                    EndObjectLayout(obj);
                }
            }
        }

        /// <summary>
        /// Repositions content object according to object and line sizes.
        /// </summary>
        /// <param name="objSize">Size of current processed object.</param>
        private void UpdateContentObjectPos(Size objSize)
        {
			// Wraps first when the object would pass EndPos. A non-container is placed at the
			// cursor, the line height covers it with its margins, and the cursor moves past it and
			// its right margin and back up by the top margin the start step added. Example: cursor
			// (10,20), 16×16 image, margins 2: placed at (12,22), line height 20, cursor (30,20).
			UpdateObjectWrap(objSize.Width);
            if (this.xmlCurrentObject.Type != ContentObjectType.Container)
            {
                this.xmlCurrentObject.Bounds = new RectangleF(this.xmlCurrentParent.ObjectPos, objSize);
                if (this.xmlLineSize.Height < this.xmlCurrentObject.Bounds.Height + this.xmlObjStyle.Margin.Top + this.xmlObjStyle.Margin.Bottom)
                {
                    this.xmlLineSize.Height = this.xmlCurrentObject.Bounds.Height + xmlObjStyle.Margin.Top + xmlObjStyle.Margin.Bottom;
                }
                this.xmlCurrentParent.ObjectPos = new Point(this.xmlCurrentParent.ObjectPos.X + (int)this.xmlCurrentObject.Bounds.Width
                    + this.xmlObjStyle.Margin.Right, this.xmlCurrentParent.ObjectPos.Y - this.xmlObjStyle.Margin.Top);
                this.xmlLineSize.Width = this.xmlCurrentParent.ObjectPos.X - this.xmlCurrentParent.StartPos.X;
                // Outside the wrapping table pass EndPos.X grows to the cursor, so without
                // wrapping the parent widens.
                if ((this.xmlCurrentTable == null || (!this.xmlAllowWrap)))
                {
                    if (this.xmlCurrentParent.EndPos.X < this.xmlCurrentParent.ObjectPos.X)
                    {
                        this.xmlCurrentParent.EndPos = new Point(this.xmlCurrentParent.ObjectPos.X, this.xmlCurrentParent.EndPos.Y);
                    }
                }
                if (this.xmlCurrentParent.EndPos.Y < this.xmlCurrentParent.ObjectPos.Y + this.xmlLineSize.Height)
                {
                    this.xmlCurrentParent.EndPos = new Point(this.xmlCurrentParent.EndPos.X, this.xmlCurrentParent.ObjectPos.Y + (int)this.xmlLineSize.Height + 1);
                }
                // Inside a table the cell's natural width and row height grow with the object.
                if (this.xmlCurrentTable != null)
                {
                    if (this.xmlColWidth < this.xmlCurrentParent.ObjectPos.X - this.xmlCurrentParent.StartPos.X)
                    {
                        this.xmlColWidth = this.xmlCurrentParent.ObjectPos.X - this.xmlCurrentParent.StartPos.X;
                    }
                    if (this.xmlRowHeight < this.xmlCurrentParent.ObjectPos.Y + this.xmlLineSize.Height - this.xmlCurrentParent.StartPos.Y)
                    {
                        this.xmlRowHeight = this.xmlCurrentParent.ObjectPos.Y + (int)this.xmlLineSize.Height - this.xmlCurrentParent.StartPos.Y;
                    }
                }
            }
            else
            {
                // A container's bounds start at its own ObjectPos, which StartContainerLayout set.
                this.xmlCurrentObject.Bounds = new RectangleF(this.xmlCurrentObject.ObjectPos, objSize);
            }
        }

        /// <summary>
        /// Updates the style of the content object.
        /// </summary>
        /// <param name="oStyle">Content object where styles are set.</param>
        /// <param name="newStyle">Content object style that contains new parameters.</param>
        protected void UpdateContentObjectStyle(ContentObjectStyle oStyle, ContentObjectStyle newStyle)
        {
            // Copies every listed property of newStyle into oStyle; Key is not copied, and null on
            // either side does nothing.
            if (oStyle != null && newStyle != null)
            {
                if (oStyle.BackColor != newStyle.BackColor)
                {
                    oStyle.BackColor = newStyle.BackColor;
                }
                if (oStyle.BackFadeColor != newStyle.BackFadeColor)
                {
                    oStyle.BackFadeColor = newStyle.BackFadeColor;
                }
                if (oStyle.BorderColor != newStyle.BorderColor)
                {
                    oStyle.BorderColor = newStyle.BorderColor;
                }
                if (oStyle.FillStyle != newStyle.FillStyle)
                {
                    oStyle.FillStyle = newStyle.FillStyle;
                }
                if (oStyle.HoverColor != newStyle.HoverColor)
                {
                    oStyle.HoverColor = newStyle.HoverColor;
                }
                if (oStyle.HoverFadeColor != newStyle.HoverFadeColor)
                {
                    oStyle.HoverFadeColor = newStyle.HoverFadeColor;
                }
                if (oStyle.HoverTextColor != newStyle.HoverTextColor)
                {
                    oStyle.HoverTextColor = newStyle.HoverTextColor;
                }
                if (oStyle.SelectedTextColor != newStyle.SelectedTextColor)
                {
                    oStyle.SelectedTextColor = newStyle.SelectedTextColor;
                }
                if (oStyle.TextColor != newStyle.TextColor)
                {
                    oStyle.TextColor = newStyle.TextColor;
                }
                if (oStyle.Transparency != newStyle.Transparency)
                {
                    oStyle.Transparency = newStyle.Transparency;
                }
                // When the alpha from newStyle's Transparency is not 255, the four fill colors
                // take it; FromArgb replaces the channel, so repeated merges do not compound it.
                int alpha = CommonMethods.GetAlphaValue(newStyle.Transparency);
                if (alpha != 255)
                {
                    oStyle.BackColor = Color.FromArgb(alpha, oStyle.BackColor);
                    oStyle.BackFadeColor = Color.FromArgb(alpha, oStyle.BackFadeColor);
                    oStyle.HoverColor = Color.FromArgb(alpha, oStyle.HoverColor);
                    oStyle.HoverFadeColor = Color.FromArgb(alpha, oStyle.HoverFadeColor);
                }

                // A differing font is copied into a new Font, so oStyle does not share newStyle's
                // instance.
                if (oStyle.Font != newStyle.Font)
                {
                    oStyle.Font = new Font(newStyle.Font, newStyle.Font.Style);
                }
                if (oStyle.ContentAlign != newStyle.ContentAlign)
                {
                    oStyle.ContentAlign = newStyle.ContentAlign;
                }
                if (!(oStyle.Margin.Equals(newStyle.Margin)))
                {
                    oStyle.Margin = newStyle.Margin;
                }
                if (!(oStyle.Padding.Equals(newStyle.Padding)))
                {
                    oStyle.Padding = newStyle.Padding;
                }
                if (oStyle.TextRendering != newStyle.TextRendering)
                {
                    oStyle.TextRendering = newStyle.TextRendering;
                }
            }
        }

        /// <summary>
        /// Updates the content width for the table.
        /// </summary>
        private void UpdateContenWidth()
        {
            // A column's ContentWidth is the widest content among cells that span no further
            // columns. Then a spanning cell wider than its columns together raises each to an even
            // share of its padded width minus (2 × padding − 1). Example: content 100, CellPadding
            // 2, two columns of 30: share = 104 / 2 − 3 = 49.
            float groupWidth;
            int n0;
            for (int i = 0; i < this.xmlCurrentTable.Rows.Count; i++)
            {
                for (int j = 0; j < this.xmlCurrentTable.Columns.Count; j++)
                {
                    this.xmlCurrentCell = this.xmlCurrentTable.GetCell(i, j);
                    if (this.xmlCurrentCell.ContainedColumnCells == 0 && this.xmlCurrentTable.Columns[j].ContentWidth < this.xmlCurrentCell.ContentBounds.Width)
                    {
                        this.xmlCurrentTable.Columns[j].ContentWidth = this.xmlCurrentCell.ContentBounds.Width;
                    }
                }
            }
            groupWidth = 0;
            n0 = 0;
            for (int i = 0; i < this.xmlCurrentTable.Rows.Count; i++)
            {
                for (int j = 0; j < this.xmlCurrentTable.Columns.Count; j++)
                {
                    this.xmlCurrentCell = this.xmlCurrentTable.GetCell(i, j);
                    if (this.xmlCurrentCell.ContainedColumnCells > 0)
                    {
                        int wh = 0;
                        n0 = j + this.xmlCurrentCell.ContainedColumnCells;
                        for (int fl = j; fl <= n0; fl++)
                        {
                            wh += this.xmlCurrentTable.Columns[fl].ContentWidth;
                        }
                        if (wh < this.xmlCurrentCell.ContentBounds.Width)
                        {
                            groupWidth = (this.xmlCurrentCell.ContentBounds.Width + 2 * this.xmlCurrentTable.CellPadding) / (this.xmlCurrentCell.ContainedColumnCells + 1);
                            groupWidth -= 2 * this.xmlCurrentTable.CellPadding - 1;
                            for (int fl = j; fl <= n0; fl++)
                            {
                                if (this.xmlCurrentTable.Columns[fl].ContentWidth < groupWidth)
                                {
                                    this.xmlCurrentTable.Columns[fl].ContentWidth = (int)groupWidth;
                                }
                            }
                        }
                    }
                }
            }
            this.xmlCurrentTable.UpdateLayout();
        }

        /// <summary>
        /// Updates the layout of the control by specified style action.
        /// </summary>
        /// <param name="action">Layout style that handling.</param>
        protected void UpdateControlFromStyle(StyleAction action)
        {
            // Recreate makes a new window handle and lays out again; Update only lays out again;
            // both then notify the designer. Any other action only invalidates.
            switch (action)
            {
                case StyleAction.Recreate:
                    RecreateHandle();
                    UpdateLayout();
                    UpdateControlInDesigner();
                    break;
                case StyleAction.Update:
                    UpdateLayout();
                    UpdateControlInDesigner();
                    break;
                default:
                    Invalidate();
                    break;
            }
        }

        /// <summary>
        /// Updates the control state in the designer.
        /// </summary>
        protected void UpdateControlInDesigner()
        {
            // Same notification as RefreshDesigner; outside design mode nothing happens.
            if (this.DesignMode)
            {
                ((IComponentChangeService)GetService(typeof(IComponentChangeService))).OnComponentChanged(this, null, null, null);
            }
        }

        /// <summary>
        /// Updates the drawing format theme of the control.
        /// </summary>
        protected virtual void UpdateFormatStyle()
		{
			// Rebuilt from scratch: defaults, then the user FormatStyle.
			currentFormatStyle.Reset();
			this.SetDefaultFormatStyle();
			this.SetFormatStyle(currentFormatStyle, this._formatStyle);
		}
		
		/// <summary>
		/// Updates the layout of the <see cref="ControlBase"/> control.
		/// </summary>
		public virtual void UpdateLayout()
		{
			// The format style is refreshed first so the corner radius is current. displayRect is
			// the whole client area; clientRect is inset 2 pixels for square corners, otherwise
			// half the corner radius in whole pixels: radius 7 gives 3.
			UpdateFormatStyle();
			this.displayRect = this.ClientRectangle;
			this.clientRect = this.displayRect;
			if (currentFormatStyle.BorderCornerShape.IsAllSquared)
			{
				this.clientRect.Inflate(-2, -2);
			}
			else
			{
				this.clientRect.Inflate(-this.currentFormatStyle.BorderCornerRadius / 2, -this.currentFormatStyle.BorderCornerRadius / 2);
			}
		}

        /// <summary>
        /// Updates the layout of content object with checking control bounds for wrapping.
        /// </summary>
        /// <param name="objWidth">Object width.</param>
        protected void UpdateObjectWrap(int objWidth)
        {
            // Starts a new line when word wrap is on and an object of objWidth at the cursor would
            // pass the parent's EndPos; nothing happens during the first table pass. The line is
            // settled up to but not including the last entry of xmlObjects.
            if (this.xmlCurrentTable == null || this.xmlAllowWrap)
            {
                if (this.xmlWordWrap && this.xmlCurrentParent != null 
                    && (this.xmlCurrentParent.ObjectPos.X + objWidth > this.xmlCurrentParent.EndPos.X))
                {
                    this.ReCalcContentObjectLayout(this.xmlFirstIndex, this.xmlObjects.Count - 1, this.xmlLineSize);
                    this.xmlFirstIndex = this.xmlObjects.Count;
                    // Text goes back to the line start, plus the parent's indent, only if the
                    // cursor is not already there; other objects go back to the start plus their
                    // left margin.
                    switch (this.xmlCurrentObject.Type)
                    {
                        case ContentObjectType.HyperLink:
                        case ContentObjectType.Text:
                            if (this.xmlCurrentParent.ObjectPos.X > this.xmlCurrentParent.StartPos.X)
                            {
                                if (this.xmlCurrentParent.Indent > 0)
                                {
                                    this.xmlCurrentParent.ObjectPos = new Point(this.xmlCurrentParent.StartPos.X + this.xmlCurrentParent.Indent,
                                        this.xmlCurrentParent.ObjectPos.Y + (int)this.xmlLineSize.Height);
                                }
                                else
                                {
                                    this.xmlCurrentParent.ObjectPos = new Point(this.xmlCurrentParent.StartPos.X,
                                        this.xmlCurrentParent.ObjectPos.Y + (int)this.xmlLineSize.Height);
                                }
                            }
                            break;
                        default:
                            if (this.xmlCurrentParent.ObjectPos.X > this.xmlCurrentParent.StartPos.X + this.xmlObjStyle.Margin.Left)
                            {
                                this.xmlCurrentParent.ObjectPos = new Point(this.xmlCurrentParent.StartPos.X + this.xmlObjStyle.Margin.Left,
                                    this.xmlCurrentParent.ObjectPos.Y + (int)this.xmlLineSize.Height);
                            }
                            break;
                    }
                    this.xmlLineSize = SizeF.Empty;
                }
            }
        }

        /// <summary>
        /// Updates the row height of the table.
        /// </summary>
        private void UpdateRowHeight()
        {
            // Sets each row's Height. Under a row-spanning cell, rows with content take their
            // content height plus padding, or their FixedHeight when larger, and rows without
            // share what the spanning cell still needs; other rows are raised to content plus
            // padding and then to FixedHeight.
            int groupHeight = 0;
            int n0 = 0;
            int k0 = 0;
            for (int i = 0; i < this.xmlCurrentTable.Rows.Count; i++)
            {
                for (int j = 0; j < this.xmlCurrentTable.Columns.Count; j++)
                {
                    this.xmlCurrentCell = this.xmlCurrentTable.GetCell(i, j);
                    if (this.xmlCurrentCell.ContainedRowCells > 0)
                    {
                        groupHeight = 0;
                        n0 = this.xmlCurrentCell.ContentBounds.Height;
                        k0 = i + this.xmlCurrentCell.ContainedRowCells;
                        for (int fl = i; fl <= k0; fl++)
                        {
                            if (this.xmlCurrentTable.Rows[fl].ContentHeight > 0)
                            {
                                if (this.xmlCurrentTable.Rows[fl].ContentHeight < this.xmlCurrentTable.Rows[fl].FixedHeight)
                                {
                                    this.xmlCurrentTable.Rows[fl].Height = this.xmlCurrentTable.Rows[fl].FixedHeight;
                                    n0 -= this.xmlCurrentTable.Rows[fl].Height - 2 * this.xmlCurrentTable.CellPadding;
                                }
                                else
                                {
                                    this.xmlCurrentTable.Rows[fl].Height = this.xmlCurrentTable.Rows[fl].ContentHeight + 2 * this.xmlCurrentTable.CellPadding;
                                    n0 -= this.xmlCurrentTable.Rows[fl].ContentHeight;
                                }
                                if (k0 > fl)
                                {
                                    groupHeight = n0 / (k0 - fl);
                                }
                            }
                            else
                            {
                                this.xmlCurrentTable.Rows[fl].Height = groupHeight + 2 * this.xmlCurrentTable.CellPadding;
                            }
                        }
                    }
                    else
                    {
                        if (this.xmlCurrentTable.Rows[i].Height < this.xmlCurrentTable.Rows[i].MinHeight + 2 * this.xmlCurrentTable.CellPadding)
                        {
                            this.xmlCurrentTable.Rows[i].Height = this.xmlCurrentTable.Rows[i].MinHeight + 2 * this.xmlCurrentTable.CellPadding;
                        }
                        if (this.xmlCurrentTable.Rows[i].Height < this.xmlCurrentTable.Rows[i].FixedHeight)
                        {
                            this.xmlCurrentTable.Rows[i].Height = this.xmlCurrentTable.Rows[i].FixedHeight;
                        }
                    }
                }
            }
            this.xmlCurrentTable.UpdateLayout();
        }

        /// <summary>
        /// Processes style element and adds style to container.
        /// </summary>
        /// <param name="reader">The reader which provides access to the style xml.</param>
        protected void UpdateStyleTagLayout(XmlReader reader)
        {
            // Builds a named style from attribute values and adds it to xmlStyles, as
            // InsertStyleElement does.
            ContentObjectStyle os = new ContentObjectStyle();
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    switch (reader.Name.ToLower())
                    {
                        case "align":
                            os.ContentAlign = GetContentAlignment(reader.Value);
                            break;
                        case "backcolor":
                            os.BackColor = GetColorFromString(reader.Value);
                            break;
                        case "backfadecolor":
                            os.BackFadeColor = GetColorFromString(reader.Value);
                            break;
                        case "bordercolor":
                            os.BorderColor = GetColorFromString(reader.Value);
                            break;
                        case "fillstyle":
                            os.FillStyle = GetFillStyle(reader.Value);
                            break;
                        case "font":
                            os.Font = GetFont(reader.Value);
                            break;
                        case "hovercolor":
                            os.HoverColor = GetColorFromString(reader.Value);
                            break;
                        case "hoverfadecolor":
                            os.HoverFadeColor = GetColorFromString(reader.Value);
                            break;
                        case "hovertextcolor":
                            os.HoverTextColor = GetColorFromString(reader.Value);
                            break;
                        case "id":
                            os.Key = reader.Value;
                            break;
                        case "margin":
                            os.Margin = GetPadding(reader.Value);
                            break;
                        case "padding":
                            os.Padding = GetPadding(reader.Value);
                            break;
                        case "rendering":
                            os.TextRendering = GetTextRendering(reader.Value);
                            break;
                        case "selectedtextcolor":
                            os.SelectedTextColor = GetColorFromString(reader.Value);
                            break;
                        case "textcolor":
                            os.TextColor = GetColorFromString(reader.Value);
                            break;
                        case "transparency":
                            os.Transparency = ValidateNum(Convert.ToInt32(reader.Value));
                            break;
                    }
                }
            }
            this.xmlStyles.Add(os);
        }
		
        /// <summary>
        /// Updates the width of the columns in the specified table.
        /// </summary>
        private void UpdateTableColumns()
        {
            // Spreads spare width evenly: when columns and their spacing take less than the table
            // object's width, or the content area with no object, each column gets the shortfall
            // divided by the column count, plus one. Example: 300 available, 240 used, three
            // columns: 21 each.
            ContentObject parentObject = this.xmlCurrentTable.RelatedObject;
            int kWidth = 0;
            if (parentObject != null)
            {
                kWidth = (int)this.xmlCurrentTable.RelatedObject.Bounds.Width;
            }
            else
            {
                kWidth = this.xmlContentArea.Width;
            }
            int mWidth = 0;
            int totWidth = 0;
            for (int i = 0; i < this.xmlCurrentTable.Columns.Count; i++)
            {
                totWidth += this.xmlCurrentTable.Columns[i].Width + this.xmlCurrentTable.CellSpacing;
            }
            if (totWidth < kWidth)
            {
                mWidth = (kWidth - totWidth) / this.xmlCurrentTable.Columns.Count + 1;
                for (int i = 0; i < this.xmlCurrentTable.Columns.Count; i++)
                {
                    this.xmlCurrentTable.Columns[i].Width += mWidth;
                }
            }
        }

        /// <summary>
        /// Processed text to recalulate layout.
        /// </summary>
        /// <param name="objValue">Text that processed.</param>
		protected void UpdateTextLayout(string objValue)
		{
            // Measures a text run and places it whole or wrapped; empty text does nothing. The
            // text's style comes into force and, in a table, the current cell is looked up from
            // the row and column indices.
            if (!String.IsNullOrEmpty(objValue))
            {
                UpdateContentObjectStyle(this.xmlObjStyle, this.xmlCurrentObject.Style);
                if (this.xmlCurrentTable != null)
                {
                    this.xmlCurrentCell = this.xmlCurrentTable.GetCell(this.xmlRowIndex, this.xmlColIndex);
                }
                Bitmap bmp = new Bitmap(2, 2);
                Graphics g = Graphics.FromImage(bmp);
                SizeF tsz = g.MeasureString(objValue, this.xmlObjStyle.Font);
                // A run that starts with a space needs no pull-back; otherwise a pending shift is
                // measured again as one space in the current font.
                if (this.xmlTextShift > 0 && objValue[0] == ' ')
                {
                    this.xmlTextShift = 0;
                }
                if (this.xmlTextShift > 0)
                {
                    this.xmlTextShift = g.MeasureString(" ", this.xmlObjStyle.Font).Width;
                }
                // The widest word sets the narrowest width this content can take: it widens EndPos
                // outside tables or in the first pass, and raises the cell and parent minimum
                // widths.
                int mlen = this.GetMaxWordLength(g, objValue);
                if ((this.xmlCurrentTable == null || (!this.xmlAllowWrap)))
                {
                    if (this.xmlCurrentParent.EndPos.X < this.xmlCurrentParent.StartPos.X + mlen)
                    {
                        this.xmlCurrentParent.EndPos = new Point(this.xmlCurrentParent.StartPos.X + mlen, this.xmlCurrentParent.EndPos.Y);
                    }
                }
                if (this.xmlMinColWidth < mlen)
                {
                    this.xmlMinColWidth = mlen;
                }
                if (this.xmlCurrentParent.MinWidth < mlen)
                {
                    this.xmlCurrentParent.MinWidth = mlen;
                }
                // Wraps when the run would pass EndPos, except in a cell during the first pass,
                // where it is placed whole so the column gets its natural width.
                if (this.xmlWordWrap && (this.xmlCurrentParent.ObjectPos.X + tsz.Width > this.xmlCurrentParent.EndPos.X))
                {
                    if (this.xmlCurrentCell != null)
                    {
                        if (this.xmlAllowWrap)
                        {
                            this.ProcessTextWrap(g, objValue, tsz);
                        }
                        else
                        {
                            this.ProcessTextNormal(objValue, tsz);
                        }
                    }
                    else
                    {
                        this.ProcessTextWrap(g, objValue, tsz);
                    }
                }
                else
                {
                    this.ProcessTextNormal(objValue, tsz);
                }
                // The next run is pulled left by a space's width unless this one ended in a space.
                if (objValue[objValue.Length - 1] != ' ')
                {
                    this.xmlTextShift = g.MeasureString(" ", this.xmlObjStyle.Font).Width;
                }
                else
                {
                    this.xmlTextShift = 0;
                }
                g.Dispose();
                bmp.Dispose();
            }
        }
		
        /// <summary>
        /// Validate integer value to range 0..255
        /// </summary>
        /// <param name="num">Value to validate.</param>
        /// <returns>Returns validated value.</returns>
        public static int ValidateNum(int num)
        {
            // Clamps to 0..255: −5 gives 0, 300 gives 255.
            if (num < 0)
            {
                num = 0;
                return num;
            }
            if (num > 255)
            {
                num = 255;
            }
            return num;
        }

        #endregion

        #region | Public Properties |

        /// <summary>
        /// Gets or sets a value indicating whether the control can 
        /// be dragged to any compatible drag-and-drop control.
        /// </summary>
        [Category("Behavior")]
		[Description("Determines whether the control can be dragged.")]
        [DefaultValue(false)]
		public bool AllowDrag
		{	
			get { return _allowDrag; }
			set	{ _allowDrag = value; }
		}

        /// <summary>
        /// Gets or sets the background image used for the control.
        /// </summary>
        [Category("Appearance")]
		[DefaultValue((string)null)]
		[Description("The background image used for the control.")]
		public new Image BackgroundImage 
		{
			// Hides Control.BackgroundImage with its own field, which DrawControlBackground reads;
			// a repaint is asked for only when a different instance is set.
			get {return _backgroundImage;}
			set 
			{
				if(!object.ReferenceEquals(_backgroundImage, value))
				{
					_backgroundImage = value;
					this.Invalidate();
				}
			}
        }

        /// <summary>
        /// Gets or sets the space at which background image will be drawn.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(BackgroundImageSpace.Control)]
        [Description("Gets or sets the space at which background image will be drawn.")]
        public BackgroundImageSpace BackgroundImageSpace
        {
            // A change repaints because DrawControlBackground picks the image rectangle from this
            // value.
            get { return _backImageSpace; }
            set
            {
                if (_backImageSpace != value)
                {
                    _backImageSpace = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the drawing style of the control.
        /// </summary>
        [Category("Style")]
        [Description("Gets or sets the drawing style of the control.")]
        public ControlColorStyle ColorStyle
        {
            get { return _colorStyle; }
            set
            {
                // A null value is ignored, so once Initialize has set a style one is always
                // present; the change handler moves from the old style to the new one.
                if (value != null && (!object.ReferenceEquals(this._colorStyle, value)))
                {

                    if (this._colorStyle != null) this._colorStyle.StyleChanged -= new StyleEventHandler(this.OnStyleChanged);
                    this._colorStyle = value;
                    if (this._colorStyle != null) this._colorStyle.StyleChanged += new StyleEventHandler(this.OnStyleChanged);
                }
            }
        }

        /// <summary>
        /// Gets or sets the value determines whether the control is in "design only" mode.
        /// </summary>
        protected bool DesignOnly
        {
            get { return _designOnly; }
            set { _designOnly = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating the drag-and-drop mode of the control.
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(DragDropMode.None)]
        [Description("Gets or sets the type of drag-and-drop operation.")]
        public DragDropMode DragDropMode
        {
            get { return _dragDropMode; }
            set { _dragDropMode = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the control should reorder its items
        /// according to new positions or it should do nothing.
        /// </summary>
        [Category("Behavior")]
        [Description("Determines whether reordering is allowed during drag&drop operation.")]
        [DefaultValue(true)]
        public bool DragDropReorder
        {
            get { return _dragDropReorder; }
            set { _dragDropReorder = value; }
        }

        /// <summary>
        /// Gets or sets the fading effect used during hovering.
        /// </summary>
        [Category("Appearance")]
        [Description("Gets or sets the fading effect used during hovering.")]
        [DefaultValue(FadingEffect.Default)]
        public FadingEffect FadingEffect
        {
            get { return _fadingEffect; }
            set { _fadingEffect = value; }
        }

        /// <summary>
        /// Gets or sets the delay between each state of the fade.
        /// </summary>
        [Category("Appearance")]
        [Description("Gets or sets the speed of fading effect used during hovering.")]
        [DefaultValue(FadingSpeed.Normal)]
        public FadingSpeed FadingSpeed
        {
            get { return _fadingSpeed; }
            set { _fadingSpeed = value; }
        }

        /// <summary>
        /// Gets or sets the format style of the control.
        /// </summary>
        [Category("Style")]
        [Description("Gets or sets the format style of the control.")]
        public ControlFormatStyle FormatStyle
        {
            get { return _formatStyle; }
            set
            {
                // Same rule as ColorStyle: null is ignored and the change handler moves to the new
                // style.
                if (value != null && (!object.ReferenceEquals(this._formatStyle, value)))
                {

                    if (this._formatStyle != null) this._formatStyle.StyleChanged -= new StyleEventHandler(this.OnStyleChanged);
                    this._formatStyle = value;
                    if (this._formatStyle != null) this._formatStyle.StyleChanged += new StyleEventHandler(this.OnStyleChanged);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the drop marker is 
        /// being shown during drag&amp;drop operation.
        /// </summary>
        [Category("Behavior")]
        [Description("Determines whether the drop marker is shown during drag&drop operation.")]
        [DefaultValue(true)]
        public bool ShowDropMarker
        {
            get { return _showDropMarker; }
            set { _showDropMarker = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the control should rendered according 
        /// to current OS themes and color schemes.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(false)]
        [Description("Determines whether the control will render according to current system theme and color scheme.")]
        public virtual bool UseTheme
        {
            get { return _useTheme; }
            set
            {
                // Only a repaint is needed, since UpdateColorStyle reads this on the next paint.
                if (_useTheme != value)
                {
                    _useTheme = value;
                    UpdateControlFromStyle(StyleAction.Repaint);
                }
            }
        }

        /// <summary>
        /// Gets or sets an enumeration value that determines the renderer of the control.
        /// </summary>
        [Category("Appearance")]
        [Description("Gets or sets an enumeration that determines the renderer of the control.")]
        [DefaultValue(VisualStyle.Vista)]
        public virtual VisualStyle VisualStyle
        {
            get { return _visualStyle; }
            set
            {
                // Only a repaint is needed, since UpdateColorStyle picks the theme colors by this
                // on the next paint.
                if (_visualStyle != value)
                {
                    _visualStyle = value;
                    UpdateControlFromStyle(StyleAction.Repaint);
                }
            }
        }

        #endregion
    }
}
