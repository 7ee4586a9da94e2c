/*
 * Holds one node of drawable content: its placement, raw content, an optional captured control
 * image, links to the table cells it belongs to, and a collection of child objects. Every
 * constructor sets the same defaults and then calls Initialize, which creates the child collection
 * and a fresh style, so Objects and Style are never null once construction ends. UpdateStyle
 * merges another style into the current one and recomputes ContentBounds. Setting Bounds
 * recomputes ContentBounds the same way, from the current padding.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using VelmeTor.TreeView.Drawing;
using VelmeTor.TreeView.Containers.Collections;
using VelmeTor.TreeView.Containers.Style;

namespace VelmeTor.TreeView.Containers
{
	public class ContentObject : MarshalByRefObject, IDisposable
	{
		/// <summary>
		/// Child objects, created in Initialize with this object as their owner; protected so
		/// derived types can fill it directly.
		/// </summary>
		protected ContentObjectCollection _objects;
		private bool _allowImageAnimation;
		private RectangleF _bounds;
		private object _content;
		/// <summary>
		/// Bounds minus the style padding. A value assigned through ContentBounds lasts only until
		/// Bounds is set again or UpdateStyle runs.
		/// </summary>
		private RectangleF _contentBounds;
		private ControlImageCaptured _controlImageCaptured;
		private Image _ctrlImage;
		private Point _endPos;
		private string _hyperlink;
		private int _indent;
		private string _key;
		private int _minWidth;
		private Point _objectPos;
		private ContentObject _parent;
		private ContentTableCell _parentCell;
		private ContentTableCell _rootCell;
		private Size _size;
		private Point _startPos;
		private ContentObjectStyle _style;
		/// <summary>
		/// Set only by the constructors, because Type has no setter.
		/// </summary>
		private ContentObjectType _type;
		private string _widthString;

		public ContentObject()
		{
			_widthString = string.Empty;
            _key = "";
			_bounds = RectangleF.Empty;
			_contentBounds = RectangleF.Empty;
			_endPos = Point.Empty;
			_objectPos = Point.Empty;
			_size = Size.Empty;
			_startPos = Point.Empty;
			_type = ContentObjectType.Text;
			// Initialize overwrites parent, bounds and type. The assignments above only give the
			// other fields their starting values.
			this.Initialize(null, RectangleF.Empty, ContentObjectType.Text);
		}

		public ContentObject(ContentObjectType objType)
		{
			_widthString = string.Empty;
            _key = "";
			_bounds = RectangleF.Empty;
			_contentBounds = RectangleF.Empty;
			_endPos = Point.Empty;
			_objectPos = Point.Empty;
			_size = Size.Empty;
			_startPos = Point.Empty;
			_type = ContentObjectType.Text;
			this.Initialize(null, RectangleF.Empty, objType);
		}

		public ContentObject(RectangleF rect)
		{
			_widthString = string.Empty;
            _key = "";
			_bounds = RectangleF.Empty;
			_contentBounds = RectangleF.Empty;
			_endPos = Point.Empty;
			_objectPos = Point.Empty;
			_size = Size.Empty;
			_startPos = Point.Empty;
			_type = ContentObjectType.Text;
			this.Initialize(null, rect, ContentObjectType.Text);
		}

		public ContentObject(RectangleF rect, ContentObjectType objType)
		{
			_widthString = string.Empty;
            _key = "";
			_bounds = RectangleF.Empty;
			_contentBounds = RectangleF.Empty;
			_endPos = Point.Empty;
			_objectPos = Point.Empty;
			_size = Size.Empty;
			_startPos = Point.Empty;
			_type = ContentObjectType.Text;
			this.Initialize(null, rect, objType);
		}

		/// <summary>
		/// The parent is only stored. This constructor does not add the new object to the parent's
		/// Objects collection.
		/// </summary>
		public ContentObject(ContentObject parent, RectangleF rect, ContentObjectType objType)
		{
			_widthString = string.Empty;
            _key = "";
			_bounds = RectangleF.Empty;
			_contentBounds = RectangleF.Empty;
			_endPos = Point.Empty;
			_objectPos = Point.Empty;
			_size = Size.Empty;
			_startPos = Point.Empty;
			_type = ContentObjectType.Text;
			this.Initialize(parent, rect, objType);
		}

		/// <summary>
		/// Releases nothing itself; derived types can override it to free their own resources.
		/// </summary>
		public virtual void Dispose()
		{
		}

		/// <summary>
		/// Style goes through its setter, which accepts the new style because _style is still null
		/// here. After that, the setter's null check keeps _style non-null.
		/// </summary>
		private void Initialize(ContentObject parent, RectangleF rect, ContentObjectType objType)
		{
			_parent = parent;
			_bounds = rect;
			_type = objType;
			_objects = new ContentObjectCollection(this);
			this.Style = new ContentObjectStyle();
		}

		/// <summary>
		/// Merges oStyle into the existing style instance field by field rather than replacing the
		/// instance, so anything holding the current style sees the new values. A null argument
		/// leaves everything unchanged.
		/// </summary>
		public void UpdateStyle(ContentObjectStyle oStyle)
		{
			if (oStyle != null)
			{
				if (_style.BackColor != oStyle.BackColor)
				{
					_style.BackColor = oStyle.BackColor;
				}
				if (_style.BackFadeColor != oStyle.BackFadeColor)
				{
					_style.BackFadeColor = oStyle.BackFadeColor;
				}
				if (_style.BorderColor != oStyle.BorderColor)
				{
					_style.BorderColor = oStyle.BorderColor;
				}
				if (_style.FillStyle != oStyle.FillStyle)
				{
					_style.FillStyle = oStyle.FillStyle;
				}
				if (_style.HoverColor != oStyle.HoverColor)
				{
					_style.HoverColor = oStyle.HoverColor;
				}
				if (_style.HoverFadeColor != oStyle.HoverFadeColor)
				{
					_style.HoverFadeColor = oStyle.HoverFadeColor;
				}
				if (_style.HoverTextColor != oStyle.HoverTextColor)
				{
					_style.HoverTextColor = oStyle.HoverTextColor;
				}
				if (_style.SelectedTextColor != oStyle.SelectedTextColor)
				{
					_style.SelectedTextColor = oStyle.SelectedTextColor;
				}
				if (_style.TextColor != oStyle.TextColor)
				{
					_style.TextColor = oStyle.TextColor;
				}
				if (_style.Transparency != oStyle.Transparency)
				{
					_style.Transparency = oStyle.Transparency;
				}
				// Transparency is applied after copying by rewriting the alpha of the two
				// background and two hover colors. The text and border colors keep their own
				// alpha. When CommonMethods returns 255, the colors stay as copied.
				int alpha = CommonMethods.GetAlphaValue(_style.Transparency);
				if (alpha != 255)
				{
					_style.BackColor = Color.FromArgb(alpha, _style.BackColor);
					_style.BackFadeColor = Color.FromArgb(alpha, _style.BackFadeColor);
					_style.HoverColor = Color.FromArgb(alpha, _style.HoverColor);
					_style.HoverFadeColor = Color.FromArgb(alpha, _style.HoverFadeColor);
				}
				if (_style.Font != oStyle.Font)
				{
					// A new Font is built from oStyle's font, so this style does not share that
					// Font instance with oStyle.
					_style.Font = new Font(oStyle.Font, oStyle.Font.Style);
				}
				if (_style.ContentAlign != oStyle.ContentAlign)
				{
					_style.ContentAlign = oStyle.ContentAlign;
				}
				if (!_style.Margin.Equals(oStyle.Margin))
				{
					_style.Margin = oStyle.Margin;
				}
				if (!_style.Padding.Equals(oStyle.Padding))
				{
					_style.Padding = oStyle.Padding;
				}
				if (_style.TextRendering != oStyle.TextRendering)
				{
					_style.TextRendering = oStyle.TextRendering;
				}
				// Padding is taken from the current Bounds. For example, bounds (10, 20, 100, 50)
				// with padding left 4, right 6, top 2 and bottom 3 give content bounds (14, 22,
				// 90, 45). Padding wider than the bounds gives a negative width or height.
				_contentBounds = new RectangleF(_bounds.X + (float) _style.Padding.Left, _bounds.Y + (float) _style.Padding.Top, _bounds.Width - (float) (_style.Padding.Left + _style.Padding.Right), _bounds.Height - (float) (_style.Padding.Top + _style.Padding.Bottom));
			}
		}

		public bool AllowImageAnimation
		{
			get
			{
				return _allowImageAnimation;
			}
			set
			{
				if (_allowImageAnimation != value)
				{
					_allowImageAnimation = value;
				}
			}
		}

		public RectangleF Bounds
		{
			get
			{
				return _bounds;
			}
			set
			{
				// Any ContentBounds that was set directly is discarded here and rebuilt from the
				// new rectangle and the style padding, the same way UpdateStyle does it.
				_bounds = value;
				_contentBounds = new RectangleF(_bounds.X + (float) _style.Padding.Left, _bounds.Y + (float) _style.Padding.Top, _bounds.Width - (float) (_style.Padding.Left + _style.Padding.Right), _bounds.Height - (float) (_style.Padding.Top + _style.Padding.Bottom));
			}
		}

		[Description("Gets or sets a content object."), DefaultValue((string) null), Category("Behavior")]
		public object Content
		{
			get
			{
				return _content;
			}
			set
			{
				_content = value;
			}
		}

		public RectangleF ContentBounds
		{
			get
			{
				return _contentBounds;
			}
			set
			{
				_contentBounds = value;
			}
		}

		public Image ControlImage
		{
			get
			{
				return _ctrlImage;
			}
			// Assigning a new image disposes the previous one, so the caller must not keep using
			// an image after replacing it. Assigning the same instance again keeps it.
			set
			{
				if ((_ctrlImage != null) && (_ctrlImage != value))
				{
					_ctrlImage.Dispose();
				}
				_ctrlImage = value;
			}
		}

		public ControlImageCaptured ControlImageCaptured
		{
			get
			{
				return _controlImageCaptured;
			}
			set
			{
				if (_controlImageCaptured != value)
				{
					_controlImageCaptured = value;
				}
			}
		}

		[Category("General")]
		public Point EndPos
		{
			get
			{
				return _endPos;
			}
			set
			{
				_endPos = value;
			}
		}

		[Category("Behavior"), DefaultValue(""), Description("Gets or sets a string that represents a hyperlink.")]
		public string Hyperlink
		{
			get
			{
				return _hyperlink;
			}
			set
			{
				_hyperlink = value;
			}
		}

		[DefaultValue(0), Category("Behavior")]
		public int Indent
		{
			get
			{
				return _indent;
			}
			set
			{
				_indent = value;
			}
		}

		[DefaultValue(""), Description("Gets or sets a string that uniquely identifies object in a collection."), Category("Behavior")]
		public string Key
		{
			get
			{
				return _key;
			}
			set
			{
				_key = value;
			}
		}

		[Category("General"), DefaultValue(0)]
		public int MinWidth
		{
			get
			{
				return _minWidth;
			}
			set
			{
				_minWidth = value;
			}
		}

		[Category("General")]
		public Point ObjectPos
		{
			get
			{
				return _objectPos;
			}
			set
			{
				_objectPos = value;
			}
		}

		[Category("Behavior"), Description("Gets the collection of objects that are assigned to the this object.")]
		public ContentObjectCollection Objects
		{
			// Read-only: each object creates its collection once, in Initialize.
			get
			{
				return _objects;
			}
		}

		public ContentObject Parent
		{
			get
			{
				return _parent;
			}
			// Stores the reference only. No collection membership changes.
			set
			{
				_parent = value;
			}
		}

		public ContentTableCell ParentCell
		{
			get
			{
				return _parentCell;
			}
			set
			{
				_parentCell = value;
			}
		}

		public ContentTableCell RootCell
		{
			get
			{
				return _rootCell;
			}
			set
			{
				_rootCell = value;
			}
		}

		[Category("General")]
		public Size Size
		{
			get
			{
				return _size;
			}
			set
			{
				_size = value;
			}
		}

		[Category("General")]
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

		[Category("Style"), Description("Gets or sets the drawing and formatting style of the object.")]
		public ContentObjectStyle Style
		{
			get
			{
				return _style;
			}
			set
			{
				// Null is ignored, so Style never returns null after construction. A new instance
				// is stored as it is: unlike UpdateStyle, this setter does not apply transparency
				// or recompute ContentBounds.
				if ((value != null) && (_style != value))
				{
					_style = value;
				}
			}
		}

		public ContentObjectType Type
		{
			get
			{
				return _type;
			}
		}

		public string WidthString
		{
			get
			{
				return _widthString;
			}
			set
			{
				_widthString = value;
			}
		}
	}
}
