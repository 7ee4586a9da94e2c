/*
 * Owner-drawn menu item for designer menus, painted in one of several looks chosen by a
 * DesignerMenuItemType: a gradient header, a shaded section bar, a two-line separator, or a normal
 * entry with highlight, image and check mark. Every constructor ends in InitMenuItem, which turns
 * on owner drawing, creates the colour styles and fills them with defaults. It then copies either
 * a nine-colour array or the style colours into private colour fields. Windows Forms calls
 * OnMeasureItem to size the item and OnDrawItem to paint it, and both read only those fields plus
 * the image, font, item type and check-mark flag.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using VelmeTor.TreeView.Drawing;
using VelmeTor.TreeView.Style;

#endregion

namespace VelmeTor.TreeView.Design
{
    #region Class CommonDesignerMenuItem

    /// <summary>
    /// Represents an selectable item displayed by a MainMenu or ContextMenu object.
    /// </summary>
    [ToolboxItem(false)]
    public class CommonDesignerMenuItem : MenuItem
    {
        #region Fields

        /// <summary>
        /// When true, a checked item is painted with a drawn tick; otherwise it gets a filled dot.
        /// Only the last constructor sets it.
        /// </summary>
        private bool _checkMark = false;

        /// <summary>
        /// InitMenuItem always assigns fresh instances to these colour sets, and the property
        /// setters refuse null, so they stay non-null afterwards. Painting never reads them
        /// directly; it uses the private colour fields copied from NormalStyle and SelectedStyle
        /// during construction.
        /// </summary>
        private ContextMenuColorStyle _disabledStyle;
        private Font _font;
        private ContextMenuColorStyle _hoverStyle;
        private Image _image;
        private DesignerMenuItemType _itemType;
        private ContextMenuColorStyle _normalStyle;
        private ContextMenuColorStyle _selectedStyle;

        /// <summary>
        /// Angle in degrees passed to the header and section gradient brushes; 270 makes those
        /// gradients run vertically instead of left to right.
        /// </summary>
        private int angle = 270;

        /// <summary>
        /// The colour fields from here on are what painting reads. Their initial values match what
        /// SetDefaultStyle writes, and InitMenuItem overwrites them from the colour array or from
        /// the styles.
        /// </summary>
        private Color backColor = Color.White;

        private Color borderColor = Color.FromArgb(155, 151, 134);

        /// <summary>
        /// Corner shape handed to CommonMethods.GetDrawingPath for every outline this item draws.
        /// </summary>
        private BorderCornerShape cornerShape = new BorderCornerShape(CornerShape.Rounded);

        private Color fadeColor = Color.White;

        /// <summary>
        /// foreColor colours the check mark and textColor colours the label. The colour array sets
        /// textColor but never foreColor, so foreColor comes only from NormalStyle.
        /// </summary>
        private Color foreColor = Color.Black;

        private Color headerBorderColor = Color.FromArgb(40, 86, 162);

        private Color headerColor = Color.FromArgb(50, 107, 199);

        private Color headerFadeColor = Color.FromArgb(122, 166, 239);

        private Color headerForeColor = Color.White;

        private Color selectedColor = Color.FromArgb(236, 232, 215);

        private Color textColor = Color.Black;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the CommonDesignerMenuItem class.
        /// </summary>
        public CommonDesignerMenuItem(DesignerMenuItemType itemType, Color[] colors)
        {
            // No text and no font are given here, so OnMeasureItem falls back to a 10 by 10 size
            // and OnDrawItem draws no label.
            InitMenuItem(itemType, null, null, true, colors);
        }

        /// <summary>
        /// Initializes a new instance of the CommonDesignerMenuItem class.
        /// </summary>
        /// <param name="text">Menuitem text.</param>
        public CommonDesignerMenuItem(DesignerMenuItemType itemType,
            string text, Font font, Color[] colors)
            : base(text)
        {
            InitMenuItem(itemType, null, font, true, colors);
        }

        /// <summary>
        /// Initializes a new instance of the CommonDesignerMenuItem class.
        /// </summary>
        /// <param name="img">Menui image.</param>
        /// <param name="text">Menuitem text.</param>
        /// <param name="font">Menu font.</param>
        public CommonDesignerMenuItem(DesignerMenuItemType itemType,
            Image img, string text, Font font, Color[] colors)
            : base(text)
        {
            InitMenuItem(itemType, img, font, true, colors);
        }

        /// <summary>
        /// Initializes a new instance of the CommonDesignerMenuItem class.
        /// </summary>
        /// <param name="img">Menui image.</param>
        /// <param name="text">Menuitem text.</param>
        /// <param name="font">Menu font.</param>
        /// <param name="enabled">If true the menuitem can be selected otherwise no.</param>
        public CommonDesignerMenuItem(DesignerMenuItemType itemType,
            Image img, string text, Font font, bool enabled,
            Color[] colors)
            : base(text)
        {
            InitMenuItem(itemType, img, font, enabled, colors);
        }

        /// <summary>
        /// Initializes a new instance of the CommonDesignerMenuItem class.
        /// </summary>
        /// <param name="img">Menui image.</param>
        /// <param name="text">Menuitem text.</param>
        /// <param name="font">Menu font.</param>
        /// <param name="handler">Eventhandler.</param>
        public CommonDesignerMenuItem(DesignerMenuItemType itemType,
            Image img, string text, Font font, EventHandler handler,
            Color[] colors)
            : base(text, handler)
        {
            InitMenuItem(itemType, img, font, true, colors);
        }

        /// <summary>
        /// Initializes a new instance of the CommonDesignerMenuItem class.
        /// </summary>
        /// <param name="img">Menui image.</param>
        /// <param name="text">Menuitem text.</param>
        /// <param name="font">Menu font.</param>
        /// <param name="handler">Eventhandler.</param>
        /// <param name="enabled">If true the menuitem can be selected otherwise no.</param>
        public CommonDesignerMenuItem(DesignerMenuItemType itemType,
            Image img, string text, Font font,
            EventHandler handler, bool enabled,
            Color[] colors)
            : base(text, handler)
        {
            InitMenuItem(itemType, img, font, enabled, colors);
        }

        /// <summary>
        /// Initializes a new instance of the CommonDesignerMenuItem class.
        /// </summary>
        /// <param name="img">Menui image.</param>
        /// <param name="text">Menuitem text.</param>
        /// <param name="font">Menu font.</param>
        /// <param name="handler">Eventhandler.</param>
        /// <param name="enabled">If true the menuitem can be selected otherwise no.</param>
        /// <param name="check">If true the menuitem has a selected symbol at left side.</param>
        public CommonDesignerMenuItem(DesignerMenuItemType itemType,
            Image img, string text,
            Font font, EventHandler handler,
            bool enabled, bool check,
            Color[] colors)
            : base(text, handler)
        {
            // Checked is assigned before InitMenuItem, which leaves it untouched.
            this.Checked = check;

            InitMenuItem(itemType, img, font, true, colors);
        }

        /// <summary>
        /// Initializes a new instance of the CommonDesignerMenuItem class.
        /// </summary>
        /// <param name="img">Menui image.</param>
        /// <param name="text">Menuitem text.</param>
        /// <param name="font">Menu font.</param>
        /// <param name="handler">Eventhandler.</param>
        /// <param name="enabled">If true the menuitem can be selected otherwise no.</param>
        /// <param name="check">If true the menuitem has a selected symbol at left side.</param>
        public CommonDesignerMenuItem(DesignerMenuItemType itemType,
            Image img, string text,
            Font font, EventHandler handler,
            bool enabled, bool check, bool checkMark,
            Color[] colors)
            : base(text, handler)
        {
            this.Checked = check;
            // This flag only chooses between tick and dot. Whether any mark appears depends on the
            // checked state in the draw flags.
            this._checkMark = checkMark;

            InitMenuItem(itemType, img, font, true, colors);
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Shared initialisation for every constructor. Owner drawing must be on, or OnMeasureItem
        /// and OnDrawItem are not called. The styles are created before SetDefaultStyle because it
        /// writes only into non-null styles. The colour fields are filled last so that they reflect
        /// either the caller's array or those defaults.
        /// </summary>
        private void InitMenuItem(DesignerMenuItemType itemType,
            Image img, Font font, bool enabled, Color[] colors)
        {
            this.OwnerDraw = true;

            // A Disabled item type overrides the enabled argument.
            if (itemType == DesignerMenuItemType.Disabled)
            {
                this.Enabled = false;
            }
            else
            {
                this.Enabled = enabled;
            }

            this._itemType = itemType;
            this._image = img;
            this._font = font;
            this.DisabledStyle = new ContextMenuColorStyle();
            this.HoverStyle = new ContextMenuColorStyle();
            this.NormalStyle = new ContextMenuColorStyle();
            this.SelectedStyle = new ContextMenuColorStyle();

            SetDefaultStyle();

            // The array must have exactly nine entries, in this order: back, fade, text, border,
            // header, header fade, header text, header border and selected colour. A null array or
            // any other length is ignored without error, and the style colours are used instead.
            if (colors != null && colors.Length == 9)
            {
                this.backColor = colors[0];
                this.fadeColor = colors[1];
                this.textColor = colors[2];
                this.borderColor = colors[3];
                this.headerColor = colors[4];
                this.headerFadeColor = colors[5];
                this.headerForeColor = colors[6];
                this.headerBorderColor = colors[7];
                this.selectedColor = colors[8];
            }
            else
            {
                // The styles were just created and filled by SetDefaultStyle, so both checks pass
                // and the fields receive the same defaults they were declared with.
                if (_normalStyle != null)
                {
                    this.backColor = _normalStyle.BackColor;
                    this.fadeColor = _normalStyle.BackFadeColor;
                    this.foreColor = _normalStyle.ForeColor;

                    this.textColor = _normalStyle.TextColor;
                    this.borderColor = _normalStyle.BorderColor;
                }

                if (_selectedStyle != null)
                {
                    this.selectedColor = _selectedStyle.BackColor;
                }
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Paints the item according to _itemType. Each case works on bounds, a copy of the item
        /// rectangle one pixel narrower and shorter, so that outlines drawn along its right and
        /// bottom edges stay inside the item.
        /// </summary>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // Items 5 pixels or smaller in either direction are not painted at all.
            if (e.Bounds.Width > 5 && e.Bounds.Height > 5)
            {
                Pen borderPen = new Pen(borderColor, 1.0f);
                // Text origin starts two pixels in from the item's top-left corner; the section
                // and normal cases shift it further.
                Point textPos = new Point(e.Bounds.X + 2, e.Bounds.Y + 2);
                StringFormat strFormat = new StringFormat();
                strFormat.LineAlignment = StringAlignment.Center;

                Rectangle bounds = e.Bounds;
                bounds.Width -= 1;
                bounds.Height -= 1;

                // r2 is only the gradient rectangle: one pixel wider on each side and one pixel
                // shorter at top and bottom than the item, while the fill still covers the whole
                // item. Example: an item at (0,0) sized 100 by 20 gives r2 at (-1,1) sized 102 by
                // 18.
                Rectangle r2 = e.Bounds;
                r2.Inflate(1, -1);

                // The background runs left to right from fadeColor to backColor and is painted
                // under every item type.
                LinearGradientBrush backBrush = new LinearGradientBrush(
                        r2, fadeColor, backColor, LinearGradientMode.Horizontal);
                e.Graphics.FillRectangle(backBrush, e.Bounds);
                backBrush.Dispose();

                ImageAttributes imgAttr = new ImageAttributes();
                // Clamp wrapping keeps the image edges from picking up pixels from the opposite
                // side when the image is drawn.
                imgAttr.SetWrapMode(WrapMode.Clamp);

                SolidBrush textBrush = new SolidBrush(textColor);
                GraphicsPath backPath = null;

                switch (_itemType)
                {
                    case DesignerMenuItemType.Header:
                        // Header: bounds loses one more pixel of height, so the header outline
                        // sits above the item's bottom row.
                        bounds.Height--;
                        backPath = CommonMethods.GetDrawingPath(
                            bounds, cornerShape, 2);

                        // GetDrawingPath can yield null. In that case no fill or outline is drawn,
                        // but the image and text still are.
                        if (backPath != null)
                        {
                            borderPen.Color = headerBorderColor;

                            // This gradient spans the full item rectangle at the vertical angle
                            // and blends headerColor into headerFadeColor. The outline switches to
                            // headerBorderColor.
                            LinearGradientBrush headerBrush =
                                new LinearGradientBrush(e.Bounds,
                                headerColor, headerFadeColor, angle, false);
                            e.Graphics.FillPath(headerBrush, backPath);
                            e.Graphics.DrawPath(borderPen, backPath);
                            headerBrush.Dispose();
                            backPath.Dispose();
                        }

                        if (_image != null)
                        {
                            // The image is drawn at its natural size, 2 pixels from the left,
                            // centred vertically plus one pixel. Example: bounds height 19 and a
                            // 16 pixel image give a top offset of (19 - 16) / 2 + 1 = 2.
                            Rectangle imgRect = bounds;
                            imgRect.X += 2;
                            imgRect.Width = _image.Width;
                            imgRect.Height = _image.Height;
                            imgRect.Y += (bounds.Height - _image.Height) / 2
                                + 1;

                            e.Graphics.DrawImage(_image, imgRect,
                                0, 0, _image.Width, _image.Height,
                                GraphicsUnit.Pixel, imgAttr);
                            // The text area then starts 2 pixels after the image, so the centred
                            // label is centred in the remaining width.
                            bounds.X += imgRect.Width + 2;
                            bounds.Width -= imgRect.Width + 2;
                        }

                        // Header text is centred both ways, drawn one pixel lower, in
                        // headerForeColor.
                        strFormat.Alignment = StringAlignment.Center;
                        bounds.Y++;

                        // Without a font the label is skipped, in this case and in the others.
                        if (_font != null)
                        {
                            e.Graphics.DrawString(Text, _font,
                                new SolidBrush(headerForeColor),
                                bounds,
                                strFormat);
                        }
                        break;
                    case DesignerMenuItemType.Section:
                        // Section: bounds shrinks by one pixel at the top and at the bottom before
                        // the path is built.
                        bounds.Inflate(0, -1);
                        backPath = CommonMethods.GetDrawingPath(
                            bounds, cornerShape, 2);

                        if (backPath != null)
                        {
                            // Both gradient ends are derived from selectedColor through
                            // CommonMethods.ChangeColor, with amounts 5 and 15 and opposite flags.
                            // The outline keeps borderColor.
                            LinearGradientBrush headerBrush =
                                new LinearGradientBrush(bounds,
                                CommonMethods.ChangeColor(selectedColor, 5, false),
                                CommonMethods.ChangeColor(selectedColor, 15, true),
                                angle, false);
                            e.Graphics.FillPath(headerBrush, backPath);
                            e.Graphics.DrawPath(borderPen, backPath);
                            headerBrush.Dispose();
                            backPath.Dispose();
                        }

                        if (_image != null)
                        {
                            Rectangle imgRect = bounds;
                            imgRect.X += 2;
                            imgRect.Width = _image.Width;
                            imgRect.Height = _image.Height;
                            imgRect.Y += (bounds.Height - _image.Height) / 2
                                + 1;

                            e.Graphics.DrawImage(_image, imgRect,
                                0, 0, _image.Width, _image.Height,
                                GraphicsUnit.Pixel, imgAttr);
                            // Unlike the header label, the section label is left-aligned at
                            // textPos, so textPos moves past the image together with bounds.
                            textPos.X += imgRect.Width + 2;
                            bounds.X += imgRect.Width + 2;
                            bounds.Width -= imgRect.Width + 2;
                        }

                        // The label is lifted one pixel and drawn in textColor, in a box as wide
                        // as what remains of bounds.
                        textPos.Y--;

                        if (_font != null)
                        {
                            e.Graphics.DrawString(Text, _font,
                                textBrush,
                                new Rectangle(textPos,
                                new Size(bounds.Width, bounds.Height)),
                                strFormat);
                        }

                        break;
                    // Separator: a borderColor line across the middle of the item with a white
                    // line one pixel below it; no image or label is drawn. Example: an item at Y
                    // 40 with height 8 puts the lines at Y 44 and 45.
                    case DesignerMenuItemType.Separator:
                        e.Graphics.DrawLine(borderPen,
                            new Point(e.Bounds.X + 5, e.Bounds.Y + e.Bounds.Height / 2),
                            new Point(e.Bounds.Width - 5, e.Bounds.Y + e.Bounds.Height / 2));
                        e.Graphics.DrawLine(Pens.White,
                            new Point(e.Bounds.X + 5, e.Bounds.Y + e.Bounds.Height / 2 + 1),
                            new Point(e.Bounds.Width - 5, e.Bounds.Y + e.Bounds.Height / 2 + 1));
                        break;

                    default:
                        // Selected?
                        if ((e.State & DrawItemState.Selected) ==
                            DrawItemState.Selected
                            && !((e.State &
                            DrawItemState.Disabled) == DrawItemState.Disabled))
                        {
                            // The highlight appears only when the item is selected and not
                            // disabled. It is a rounded path over bounds, filled left to right
                            // from fadeColor to selectedColor and outlined in borderColor.
                            backPath = CommonMethods.GetDrawingPath(
                                bounds, cornerShape, 2);

                            if (backPath != null)
                            {
                                LinearGradientBrush selectedBrush =
                                    new LinearGradientBrush(
                                    e.Bounds, fadeColor, selectedColor,
                                    LinearGradientMode.Horizontal);
                                e.Graphics.FillPath(selectedBrush, backPath);
                                e.Graphics.DrawPath(borderPen, backPath);
                                selectedBrush.Dispose();
                                backPath.Dispose();
                            }
                        }

                        if (_image != null)
                        {
                            // Placed as in the header case, but neither bounds nor textPos is
                            // shifted, so the label offset below is the same with or without an
                            // image.
                            Rectangle imgRect = bounds;
                            imgRect.X += 2;
                            imgRect.Width = _image.Width;
                            imgRect.Height = _image.Height;
                            imgRect.Y += (bounds.Height - _image.Height) / 2
                                + 1;

                            e.Graphics.DrawImage(_image, imgRect,
                                0, 0, _image.Width, _image.Height,
                                GraphicsUnit.Pixel, imgAttr);
                        }

                        // Checked?
                        if ((e.State & DrawItemState.Checked) ==
                            DrawItemState.Checked)
                        {
                            // Tick: a 14 pixel square two pixels into the item, shrunk by 3 on
                            // every side to 8 by 8, nudged half a pixel right and up, then made
                            // one pixel narrower. For bounds at (0,0) this gives a box at (5.5,
                            // 4.5) sized 7 by 8. The two strokes then run from (5.5, 8.5) to about
                            // (7.8, 12.5) and on to (12.5, 5.5).
                            if (_checkMark)
                            {
                                e.Graphics.SmoothingMode =
                                    SmoothingMode.AntiAlias;
                                RectangleF checkRect = bounds;
                                checkRect.X += 2;
                                checkRect.Y += 2;
                                checkRect.Width = 14;
                                checkRect.Height = 14;
                                checkRect.Inflate(-3, -3);
                                checkRect.X += 0.5f;
                                checkRect.Y -= 0.5f;
                                checkRect.Width -= 1;

                                Pen checkPen = new Pen(foreColor, 1.75f);

                                e.Graphics.DrawLine(checkPen,
                                    checkRect.X,
                                    checkRect.Y + checkRect.Height / 2,
                                    checkRect.X + checkRect.Width / 3,
                                    checkRect.Y + checkRect.Height);
                                e.Graphics.DrawLine(checkPen,
                                    checkRect.X + checkRect.Width / 3,
                                    checkRect.Y + checkRect.Height,
                                    checkRect.X + checkRect.Width,
                                    checkRect.Y + 1);

                                checkPen.Dispose();

                                // Smoothing is set back to the default mode, so drawing after the
                                // tick is not antialiased.
                                e.Graphics.SmoothingMode =
                                    SmoothingMode.Default;
                            }
                            else
                            {
                                // Dot: a 7 pixel circle in foreColor, 4 pixels past textPos. At
                                // this point textPos is still the item's top-left plus 2, so the
                                // dot starts 6 pixels in.
                                e.Graphics.FillEllipse(
                                    new SolidBrush(foreColor),
                                    textPos.X + 4, textPos.Y + 4,
                                    7, 7);
                            }
                        }

                        // The label starts 19 pixels right of textPos and 2 pixels up, past the
                        // mark or image, and its box is e.Bounds.Width minus textPos.X wide.
                        // Example: an item at X 0 puts the label at X 21 with width Bounds.Width -
                        // 21.
                        textPos.X += 19;
                        textPos.Y -= 2;

                        if (_font != null)
                        {
                            // Disabled items draw their label in dark gray instead of textColor.
                            if ((e.State & DrawItemState.Disabled) ==
                                DrawItemState.Disabled)
                            {
                                e.Graphics.DrawString(Text, _font,
                                    Brushes.DarkGray,
                                    new Rectangle(textPos,
                                    new Size(e.Bounds.Width - textPos.X, e.Bounds.Height)),
                                    strFormat);
                            }
                            else
                            {
                                e.Graphics.DrawString(Text,
                                    _font, textBrush,
                                    new Rectangle(textPos,
                                    new Size(e.Bounds.Width - textPos.X, e.Bounds.Height)),
                                    strFormat);
                            }
                        }

                        break;
                }

                // Everything created at the top of the method is disposed here, once, after
                // whichever case ran.
                imgAttr.Dispose();
                textBrush.Dispose();
                strFormat.Dispose();
                borderPen.Dispose();
            }
        }

        /// <summary>
        /// Sizes the item from its text measured in _font, or from 10 by 10 when there is no font.
        /// Separators take the text height as it is. Other items are 1.5 times as tall and 22
        /// pixels wider for the mark area. An image adds the item height plus 5 to the width.
        /// Example: text measuring 60 by 14 gives a normal item 21 high and 82 wide, or 108 wide
        /// with an image.
        /// </summary>
        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            SizeF tmp = new SizeF(10f, 10f);
            if (_font != null)
            {
                tmp = e.Graphics.MeasureString(Text, _font);
            }

            if (_itemType == DesignerMenuItemType.Separator)
            {
                e.ItemHeight = (int)(tmp.Height);
                e.ItemWidth = (int)(tmp.Width);
            }
            else
            {
                e.ItemHeight = (int)((3.0f * tmp.Height) / 2.0f);
                e.ItemWidth = (int)(tmp.Width);
                e.ItemWidth += 22;
            }

            if (_image != null)
            {
                e.ItemWidth += (e.ItemHeight + 5);
            }
        }

        /// <summary>
        /// Writes fixed colours into the normal and selected styles only. The hover and disabled
        /// styles keep whatever ContextMenuColorStyle starts with.
        /// </summary>
        private void SetDefaultStyle()
        {
            if (_normalStyle != null)
            {
                _normalStyle.BackColor = Color.White;
                _normalStyle.BackFadeColor = Color.White;
                _normalStyle.ForeColor = Color.Black;
                _normalStyle.TextColor = Color.Black;
                _normalStyle.BorderColor = Color.FromArgb(155, 151, 134);
            }

            if (_selectedStyle != null)
            {
                _selectedStyle.BackColor = Color.FromArgb(236, 232, 215);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets information about the colors displayed for the
        /// CommonDesignerMenuItem object when it is disabled.
        /// </summary>
        public ContextMenuColorStyle DisabledStyle
        {
            get { return _disabledStyle; }
            set
            {
                // Null and the current instance are ignored, so once InitMenuItem has run this
                // style is never null.
                if (value != null && (_disabledStyle != value))
                {
                    _disabledStyle = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets information about the colors displayed for the
        /// CommonDesignerMenuItem object when it is hovered.
        /// </summary>
        public ContextMenuColorStyle HoverStyle
        {
            get { return _hoverStyle; }
            set
            {
                if (value != null && (_hoverStyle != value))
                {
                    _hoverStyle = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets information about the colors displayed for the
        /// CommonDesignerMenuItem object when it is normal.
        /// </summary>
        public ContextMenuColorStyle NormalStyle
        {
            get { return _normalStyle; }
            set
            {
                // Replacing NormalStyle after construction does not recolour the item, because its
                // colours were copied into fields once by InitMenuItem.
                if (value != null && (_normalStyle != value))
                {
                    _normalStyle = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets information about the colors displayed for the
        /// CommonDesignerMenuItem object when it is selected.
        /// </summary>
        public ContextMenuColorStyle SelectedStyle
        {
            get { return _selectedStyle; }
            set
            {
                // Likewise, only this style's BackColor was used, copied once into selectedColor.
                if (value != null && (_selectedStyle != value))
                {
                    _selectedStyle = value;
                }
            }
        }

        #endregion
    }

    #endregion
}
