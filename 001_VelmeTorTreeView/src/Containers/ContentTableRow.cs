/*
 * Describes one row of a content table: height values in pixels, a content alignment, a starting
 * point and a drawing style that each row owns separately. UpdateStyle merges another style into
 * the row's style in three steps: it copies members that differ from their unset values, applies
 * an alpha level derived from the merged Transparency to the four fill colors, then takes the font
 * and, when set, alignment and text rendering. Each style assignment made by UpdateStyle raises
 * that style's StyleChanged event when the value actually changes. Designer serialization goes
 * through ContentTableRowConverter, which recreates rows with the parameterless constructor.
 */
using System;
using System.ComponentModel;
using System.Drawing;
namespace VelmeTor.TreeView.Containers
{

    using System.Windows.Forms;
    using VelmeTor.TreeView.Containers;
    using VelmeTor.TreeView.Containers.Style;
    using VelmeTor.TreeView.Drawing;

    [TypeConverter(typeof(ContentTableRowConverter))]
    public class ContentTableRow
    {

        #region Внутренние поля

        private ContentAlignment _alignment;
        private int _contentHeight;
        private int _fixedHeight;
        private int _height;
        private int _minHeight;
        private Point _startPos;
        private ContentObjectStyle _style;
        #endregion
        
        #region Конструкторы
        /// <summary>
        /// Создаём строку
        /// </summary>
        public ContentTableRow()
        {
            // MiddleLeft (16) matches DefaultValue(16) on Alignment and 24 matches
            // DefaultValue(24) on Height, so the designer writes neither when unchanged.
            _alignment = ContentAlignment.MiddleLeft;
            _height = 24;
            _startPos = Point.Empty;
            // Each row gets its own style object, so UpdateStyle on one row does not change
            // another unless the same style is later assigned to both.
            Style = new ContentObjectStyle();
        }

        /// <summary>
        /// Создаём строку с определённой высотой
        /// </summary>
        /// <param name="height">The height of row</param>
        public ContentTableRow(int height)
        {
            _alignment = ContentAlignment.MiddleLeft;
            _height = 24;
            _startPos = Point.Empty;
            // The parameter replaces the default height with no range check.
            _height = height;
            Style = new ContentObjectStyle();
        }
        #endregion

        #region Методы
        /// <summary>
        /// Merges oStyle into the row's style; a null oStyle skips both copy steps but still
        /// reapplies transparency to the current colors.
        /// </summary>
        public void UpdateStyle(ContentObjectStyle oStyle)
        {
            if (oStyle != null)
            {
                // A member is copied only when it differs from its unset value: Color.Empty for
                // colors, BackwardVertical for FillStyle and 0 for Transparency. So a BackColor of
                // Color.Empty in oStyle leaves the row's BackColor as it was, and oStyle cannot
                // switch the row back to BackwardVertical or to 0 transparency.
                if (oStyle.BackColor != Color.Empty) _style.BackColor = oStyle.BackColor;
                if (oStyle.BackFadeColor != Color.Empty) _style.BackFadeColor = oStyle.BackFadeColor;
                if (oStyle.BorderColor != Color.Empty) _style.BorderColor = oStyle.BorderColor;
                if (oStyle.FillStyle != VelmeTor.TreeView.Style.FillStyle.BackwardVertical) _style.FillStyle = oStyle.FillStyle;
                if (oStyle.HoverColor != Color.Empty) _style.HoverColor = oStyle.HoverColor;
                if (oStyle.HoverFadeColor != Color.Empty) _style.HoverFadeColor = oStyle.HoverFadeColor;
                if (oStyle.HoverTextColor != Color.Empty) _style.HoverTextColor = oStyle.HoverTextColor;
                if (oStyle.TextColor != Color.Empty) _style.TextColor = oStyle.TextColor;
                if (oStyle.Transparency != 0) _style.Transparency = oStyle.Transparency;
            }
            // The alpha level comes from the merged Transparency; at 255 the colors are left
            // untouched. Color.FromArgb(level, color) keeps the red, green and blue parts and
            // replaces only alpha, so running UpdateStyle twice with the same Transparency gives
            // the same colors rather than fading them further.
            var level = CommonMethods.GetAlphaValue(_style.Transparency);
            if (level != 255)
            {
                _style.BackColor = Color.FromArgb(level, _style.BackColor);
                _style.BackFadeColor = Color.FromArgb(level, _style.BackFadeColor);
                _style.HoverColor = Color.FromArgb(level, _style.HoverColor);
                _style.HoverFadeColor = Color.FromArgb(level, _style.HoverFadeColor);
            }
            // Runs after the alpha step; these members have no alpha to adjust.
            if (oStyle != null)
            {
                // The font is taken unconditionally, unlike the members above.
                _style.Font = oStyle.Font;
                // MiddleLeft is treated as unset here, so a style with MiddleLeft leaves the row's
                // alignment alone; a fresh ContentObjectStyle carries BottomLeft and therefore is
                // copied.
                if (oStyle.ContentAlign != ContentAlignment.MiddleLeft) _style.ContentAlign = oStyle.ContentAlign;
                if (oStyle.TextRendering != System.Drawing.Text.TextRenderingHint.SystemDefault) _style.TextRendering = oStyle.TextRendering;
            }
        }

        #endregion

        #region Свойства
        /// <summary>
        /// 16 is ContentAlignment.MiddleLeft, the value set by both constructors.
        /// </summary>
        [DefaultValue(16), Description("The alignment of the controls that will be placed in row's cells")]
        public ContentAlignment Alignment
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

        [DefaultValue(0), Description("Specifies the height of row content, in pixels.")]
        public int ContentHeight
        {
            get
            {
                return _contentHeight;
            }
            set
            {
                if (_contentHeight.Equals(value)) return;
                _contentHeight = value;
            }
        }

        /// <summary>
        /// Specifies the predefined height of row, in pixels.
        /// </summary>
        [DefaultValue(0), Description("Specifies the predefined height of row, in pixels.")]
        public int FixedHeight
        {
            get
            {
                return _fixedHeight;
            }
            set
            {
                if (_fixedHeight.Equals(value)) return;
                _fixedHeight = value;
            }
        }

        /// <summary>
        /// Specifies the height of row, in pixels.
        /// </summary>
        [DefaultValue(24), Description("Specifies the height of row, in pixels.")]
        public int Height
        {
            get
            {
                return _height;
            }
            set
            {
                if (_height.Equals(value)) return;
                _height = value;
            }
        }

        /// <summary>
        /// Specifies the minimal height of row content, in pixels.
        /// </summary>
        [DefaultValue(0), Description("Specifies the minimal height of row content, in pixels.")]
        public int MinHeight
        {
            get
            {
                return _minHeight;
            }
            set
            {
                if (_minHeight.Equals(value)) return;
                _minHeight = value;
            }
        }

        /// <summary>
        /// Starts as Point.Empty and carries no designer attributes.
        /// </summary>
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

        /// <summary>
        /// Gets or sets the drawing and formatting style of the row.
        /// </summary>
        /// <value>A ContentObjectStyle that represents the drawing and formatting style of
        /// the row.</value>
        [Category("Style"), Description("Gets or sets the drawing and formatting style of the row.")]
        public ContentObjectStyle Style
        {
            get
            {
                return _style;
            }
            set
            {
                // Null and the same instance are ignored, so Style is never null after
                // construction. The new style is kept by reference: later changes to it show in
                // this row, and UpdateStyle writes into it.
                if (value == null || _style == value) return;
                _style = value;
            }
        }
        #endregion
        
    }
}
