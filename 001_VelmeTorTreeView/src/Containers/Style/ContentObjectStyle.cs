using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Text;
namespace VelmeTor.TreeView.Containers.Style
{

    using VelmeTor.TreeView.Style;

    /// <summary>
    /// Default state is Empty colours, BottomLeft, BackwardVertical, Microsoft Sans Serif 8,
    /// SystemDefault, zero margin, padding and transparency. The field initialisers, Reset,
    /// IsStyleChanged and the DefaultValue attributes all repeat these values and must change
    /// together.
    /// </summary>
    [TypeConverter(typeof(ContentObjectStyleConverter))]
    public class ContentObjectStyle : ICloneable, IDisposable
    {
        #region Events

        /// <summary>
        /// Occurs when Style change.
        /// </summary>
        public event StyleEventHandler StyleChanged;

        #endregion

        #region Members
        private Color _backColor = Color.Empty;
        private Color _backFadeColor = Color.Empty;
        private Color _borderColor = Color.Empty;
        private ContentAlignment _contentAlign = ContentAlignment.BottomLeft;
        private FillStyle _fillStyle = FillStyle.BackwardVertical;
        private Font _font = new Font("Microsoft Sans Serif", 8);
        private Color _hoverColor = Color.Empty;
        private Color _hoverFadeColor = Color.Empty;
        private Color _hoverTextColor = Color.Empty;
        private string _key = string.Empty;
        private Padding _margin = Padding.Empty;
        private Padding _padding = Padding.Empty;
        private Color _selectedTextColor = Color.Empty;
        private Color _textColor = Color.Empty;
        private TextRenderingHint _textRendering = TextRenderingHint.SystemDefault;
        private int _transparency;
        #endregion

        #region Implementation

        #region Methods

        /// <summary>
        /// Creates a new ContentObjectStyle instance that is a copy of the current instance.
        /// </summary>
        public virtual object Clone()
        {
            // The copy gets its own Font object, so disposing one style's font leaves the other
            // intact. Key and StyleChanged subscribers are not copied. _font must be non-null
            // here.
            ContentObjectStyle style = new ContentObjectStyle();
            style.BackColor = _backColor;
            style.BackFadeColor = _backFadeColor;
            style.BorderColor = _borderColor;
            style.ContentAlign = _contentAlign;
            style.FillStyle = _fillStyle;
            style.Font = new Font(_font, _font.Style);
            style.HoverColor = _hoverColor;
            style.HoverFadeColor = _hoverFadeColor;
            style.HoverTextColor = _hoverTextColor;
            style.Margin = _margin;
            style.Padding = _padding;
            style.SelectedTextColor = _selectedTextColor;
            style.TextColor = _textColor;
            style.TextRendering = _textRendering;
            style.Transparency = _transparency;
            return style;
        }

        /// <summary>
        /// Releases all resources used by this instance.
        /// </summary>
        public virtual void Dispose()
        {

        }

        /// <summary>
        /// Determines whether style has user changes or not.
        /// </summary>
        public virtual bool IsStyleChanged()
        {
            // Font counts as changed only by name or size, so a bold 8pt Microsoft Sans Serif
            // still reports unchanged. Key is not considered.
            return ShouldSerializeBackColor() || ShouldSerializeBackFadeColor() || ShouldSerializeBorderColor() ||
                   ShouldSerializeHoverColor() || ShouldSerializeHoverFadeColor() || ShouldSerializeHoverTextColor() ||
                   ShouldSerializeMargin() || ShouldSerializePadding() || ShouldSerializeSelectedTextColor() ||
                   ShouldSerializeTextColor() || _contentAlign != ContentAlignment.BottomLeft ||
                   _fillStyle != FillStyle.BackwardVertical || (_font != null && (_font.Name != "Microsoft Sans Serif" || _font.Size != 8)) ||
                   _textRendering != TextRenderingHint.SystemDefault || _transparency != 0;
        }

        /// <summary>
        /// Raises the StyleChanged event.
        /// </summary>
        /// <param name="e">A StyleEventArgs that contains the event data.</param>
        protected virtual void OnStyleChanged(StyleEventArgs e)
        {
            // Setters call this only when the value actually differs. Margin is the exception and
            // raises it on every assignment.
            if (StyleChanged != null) StyleChanged(this, e);
        }

        /// <summary>
        /// Writes fields directly, so no StyleChanged is raised. Listeners have to refresh
        /// themselves after calling it.
        /// </summary>
        public virtual void Reset()
        {
            _backColor = Color.Empty;
            _backFadeColor = Color.Empty;
            _borderColor = Color.Empty;
            _contentAlign = ContentAlignment.BottomLeft;
            _fillStyle = FillStyle.BackwardVertical;
            _font = new Font("Microsoft Sans Serif", 8);
            _hoverColor = Color.Empty;
            _hoverFadeColor = Color.Empty;
            _hoverTextColor = Color.Empty;
            _margin = Padding.Empty;
            _padding = Padding.Empty;
            _selectedTextColor = Color.Empty;
            _textColor = Color.Empty;
            _textRendering = TextRenderingHint.SystemDefault;
            _transparency = 0;
        }

        /// <summary>
        /// The designer finds the private ResetXxx and ShouldSerializeXxx methods by name through
        /// reflection. Renaming a property requires renaming its pair.
        /// </summary>
        private void ResetBackColor()
        {
            BackColor = Color.Empty;
        }

        private void ResetBackFadeColor()
        {
            BackFadeColor = Color.Empty;
        }

        private void ResetBorderColor()
        {
            BorderColor = Color.Empty;
        }

        private void ResetHoverColor()
        {
            HoverColor = Color.Empty;
        }

        private void ResetHoverFadeColor()
        {
            HoverFadeColor = Color.Empty;
        }

        private void ResetHoverTextColor()
        {
            HoverTextColor = Color.Empty;
        }

        private void ResetMargin()
        {
            Margin = Padding.Empty;
        }

        private void ResetPadding()
        {
            Padding = Padding.Empty;
        }

        private void ResetSelectedTextColor()
        {
            SelectedTextColor = Color.Empty;
        }

        private void ResetTextColor()
        {
            TextColor = Color.Empty;
        }

        private bool ShouldSerializeBackColor()
        {
            return _backColor != Color.Empty;
        }

        private bool ShouldSerializeBackFadeColor()
        {
            return _backFadeColor != Color.Empty;
        }

        private bool ShouldSerializeBorderColor()
        {
            return _borderColor != Color.Empty;
        }

        private bool ShouldSerializeHoverColor()
        {
            return _hoverColor != Color.Empty;
        }

        private bool ShouldSerializeHoverFadeColor()
        {
            return _hoverFadeColor != Color.Empty;
        }

        private bool ShouldSerializeHoverTextColor()
        {
            return _hoverTextColor != Color.Empty;
        }

        private bool ShouldSerializeMargin()
        {
            return !_margin.Equals(Padding.Empty);
        }

        private bool ShouldSerializePadding()
        {
            return !_padding.Equals(Padding.Empty);
        }

        private bool ShouldSerializeSelectedTextColor()
        {
            return _selectedTextColor != Color.Empty;
        }

        private bool ShouldSerializeTextColor()
        {
            return _textColor != Color.Empty;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a primary fill color of the section.
        /// </summary>
        public Color BackColor
        {
            get { return _backColor; }
            set
            {
                if (_backColor != value)
                {
                    _backColor = value;
                    OnStyleChanged(new StyleEventArgs(this));
                }
            }
        }

        /// <summary>
        /// Gets or sets a secondary fill color of the section that will be used if FillStyle 
        /// set to any other value than FillStyle.Solid.
        /// </summary>
        public Color BackFadeColor
        {
            get { return _backFadeColor; }
            set
            {
                if (_backFadeColor != value)
                {
                    _backFadeColor = value;
                    OnStyleChanged(new StyleEventArgs(this));
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of the object boundaries that can be visible and touch the 
        /// corners(only hoverable). Set transparent to invisible.
        /// </summary>
        public Color BorderColor
        {
            get { return _borderColor; }
            set
            {
                if (_borderColor != value)
                {
                    _borderColor = value;
                    OnStyleChanged(new StyleEventArgs(this));
                }
            }
        }

        /// <summary>
        /// Gets or sets the alignment of content text in this style.
        /// </summary>
        [DefaultValue(ContentAlignment.BottomLeft), Description("Determines the position of content within the object.")]
        public ContentAlignment ContentAlign
        {
            get { return _contentAlign; }
            set
            {
                if (_contentAlign != value)
                {
                    _contentAlign = value;
                    // Properties that can move content (ContentAlign, Font, Margin, Padding) pass
                    // StyleAction.Update. Colour, fill and rendering changes use the default
                    // action.
                    OnStyleChanged(new StyleEventArgs(this, StyleAction.Update));
                }
            }
        }

        /// <summary>
        /// Gets or sets a fill style of the background.
        /// </summary>
        [DefaultValue(FillStyle.BackwardVertical)]
        public FillStyle FillStyle
        {
            get { return _fillStyle; }
            set
            {
                if (_fillStyle != value)
                {
                    _fillStyle = value;
                    OnStyleChanged(new StyleEventArgs(this));
                }
            }
        }

        /// <summary>
        /// Gets or sets the Font to apply to the text contained in this style.
        /// </summary>
        [Description("The Font used to display text in the object."), DefaultValue(typeof(Font), "Microsoft Sans Serif, 8.00")]
        public Font Font
        {
            get { return _font; }
            set
            {
                // Fonts are compared by reference, so assigning an equal but separate Font still
                // raises the event. Null is accepted.
                if (_font != value)
                {
                    _font = value;
                    OnStyleChanged(new StyleEventArgs(this, StyleAction.Update));
                }
            }
        }

        /// <summary>
        /// Gets or sets a hover color of the section.
        /// </summary>
        public Color HoverColor
        {
            get { return _hoverColor; }
            set
            {
                if (_hoverColor != value)
                {
                    _hoverColor = value;
                    OnStyleChanged(new StyleEventArgs(this));
                }
            }
        }

        /// <summary>
        /// Gets or sets a secondary hover color of the section that will be used if FillStyle 
        /// set to any other value than FillStyle.Solid.
        /// </summary>
        public Color HoverFadeColor
        {
            get { return _hoverFadeColor; }
            set
            {
                if (_hoverFadeColor != value)
                {
                    _hoverFadeColor = value;
                    OnStyleChanged(new StyleEventArgs(this));
                }
            }
        }

        /// <summary>
        /// Gets or sets the hover color used to display text in the section.
        /// </summary>
        public Color HoverTextColor
        {
            get { return _hoverTextColor; }
            set
            {
                if (_hoverTextColor != value)
                {
                    _hoverTextColor = value;
                    OnStyleChanged(new StyleEventArgs(this));
                }
            }
        }

        /// <summary>
        /// Gets or sets a string that uniquely identifies style in a collection.
        /// </summary>
        [DefaultValue(""), Description("Gets or sets a string that uniquely identifies style in a collection.")]
        public string Key
        {
            get { return _key; }
            // Setting Key never raises StyleChanged.
            set { _key = value; }
        }

        /// <summary>
        /// Gets or sets margin of the section. 
        /// </summary>
        public Padding Margin
        {
            get { return _margin; }
            set
            {
                // There is no equality or range check here. Any value, negative sides included, is
                // stored and raises the event each time.
                _margin = value;
                OnStyleChanged(new StyleEventArgs(this, StyleAction.Update));
            }
        }

        /// <summary>
        /// Gets or sets padding within the section.
        /// </summary>
        public Padding Padding
        {
            get { return _padding; }
            set
            {
                // A value with any negative side is dropped silently, with no event.
                if (value.Left >= 0 && value.Top >= 0 && value.Right >= 0 && value.Bottom >= 0)
                {
                    _padding = value;
                    OnStyleChanged(new StyleEventArgs(this, StyleAction.Update));
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected color used to display text in the section.
        /// </summary>
        public Color SelectedTextColor
        {
            get { return _selectedTextColor; }
            set
            {
                if (_selectedTextColor != value)
                {
                    _selectedTextColor = value;
                    OnStyleChanged(new StyleEventArgs(this));
                }
            }
        }

        /// <summary>
        /// Gets or sets the color used to display text in the section.
        /// </summary>
        public Color TextColor
        {
            get { return _textColor; }
            set
            {
                if (_textColor != value)
                {
                    _textColor = value;
                    OnStyleChanged(new StyleEventArgs(this));
                }
            }
        }

        /// <summary>
        /// Gets or sets the quality of text rendering.
        /// </summary>
        [DefaultValue(TextRenderingHint.SystemDefault),
        Description("Specifies the quality of text rendering.")]
        public TextRenderingHint TextRendering
        {
            get { return _textRendering; }
            set
            {
                if (_textRendering != value)
                {
                    _textRendering = value;
                    OnStyleChanged(new StyleEventArgs(this));
                }
            }
        }

        /// <summary>
        /// Gets or sets the value indicating an opaque/transparent the section.
        /// </summary>
        [DefaultValue(0)]
        public int Transparency
        {
            get
            {
                return _transparency;
            }
            set
            {
                if (_transparency.Equals(value)) return;
                // Only 0 to 100 is accepted. Other values are ignored without an error or event.
                if (value < 0 || value > 100) return;
                _transparency = value;
                OnStyleChanged(new StyleEventArgs(this));
            }
        }

        #endregion
        #endregion
    }
}
