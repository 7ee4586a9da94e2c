/*
 * Text, brush, outline-path and layout helpers for the tree view's painting code. The text
 * routines turn a style object into a StringFormat and a brush, and optionally draw a one-pixel
 * shadow and an underline. DrawTextControl builds on DrawText and on DrawBackground and DrawBorder
 * to paint a text control. The remaining static helpers do separate jobs: they build brushes and
 * rounded or cut-corner outline paths, map alignments and fill styles, position a translucent
 * watermark, find the area left free by docked children, and read the Windows visual theme into
 * shared static fields.
 */
using System;
using VelmeTor.TreeView.Controls;
using System.Drawing;
using System.Drawing.Drawing2D;
using VelmeTor.TreeView.Style;
using VelmeTor.TreeView.Containers.Style;
using VelmeTor.TreeView.Controls.Style;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace VelmeTor.TreeView.Drawing
{
    public partial class CommonMethods
    {
        /// <summary>
        /// Draws text in one colour picked by state, with ellipsis trimming and alignment taken
        /// from ContentAlign. A null or empty string draws nothing. Hover wins over selection when
        /// both are set. An empty hover or selected colour falls back to TextColor.
        /// </summary>
        public static void DrawText(Graphics g, string text, RectangleF rect, ContentObjectStyle objStyle, bool hovered, bool selected)
        {
            if (!string.IsNullOrEmpty(text))
            {
                g.TextRenderingHint = objStyle.TextRendering;
                StringFormat sf = new StringFormat();
                sf.Alignment = GetHorizontalAlignment(objStyle.ContentAlign);
                sf.LineAlignment = GetVerticalAlignment(objStyle.ContentAlign);
                sf.Trimming = StringTrimming.EllipsisCharacter;
                SolidBrush brush = new SolidBrush(objStyle.TextColor);
                if (hovered && !objStyle.HoverTextColor.IsEmpty)
                {
                    brush.Color = objStyle.HoverTextColor;
                }
                else if (selected && !objStyle.SelectedTextColor.IsEmpty)
                {
                    brush.Color = objStyle.SelectedTextColor;
                }
                g.DrawString(text, objStyle.Font, brush, rect, sf);
                brush.Dispose();
            }
        }

        /// <summary>
        /// Same as the full overload with useTrimming set to true, so overflowing text ends in an
        /// ellipsis.
        /// </summary>
        public static void DrawText(Graphics g, string text, RectangleF rect, Point shiftPos, TextStyle tStyle, bool vertical)
        {
            CommonMethods.DrawText(g, text, rect, shiftPos, tStyle, vertical, true);
        }

        /// <summary>
        /// Draws styled text offset by a scroll position. An image in the style fills the glyphs as
        /// a texture. Otherwise the text is drawn in a solid colour, with a shadow when ShadowColor
        /// differs from TextColor. After that comes an optional underline. The graphics smoothing
        /// mode is saved and restored, because dashed and dotted underlines switch it.
        /// </summary>
        public static void DrawText(Graphics g, string text, RectangleF rect, Point shiftPos, TextStyle tStyle, bool vertical, bool useTrimming)
        {
            if (!string.IsNullOrEmpty(text))
            {
                // Saved here so it can be restored at the end, since the Dash and Dot underline
                // cases change it.
                SmoothingMode oldSmoothMode = g.SmoothingMode;
                g.TextRenderingHint = tStyle.Rendering;
                StringFormat sf = new StringFormat();
                if (useTrimming)
                {
                    sf.Trimming = StringTrimming.EllipsisCharacter;
                }
                sf.Alignment = GetHorizontalAlignment(tStyle.Alignment);
                sf.LineAlignment = GetVerticalAlignment(tStyle.Alignment);
                if (vertical)
                {
                    sf.FormatFlags = StringFormatFlags.DirectionVertical;
                }
                // Moves the rectangle into scrolled coordinates and one pixel down. With rect.Y 20
                // and shiftPos.Y 5, Y becomes 20 - 4 = 16. With Point.Empty the rectangle simply
                // drops by 1.
                RectangleF newRect = rect;
                newRect.X = newRect.X - shiftPos.X;
                newRect.Y = newRect.Y - (shiftPos.Y - 1);
                if (tStyle.Image != null)
                {
                    TextureBrush tb = new TextureBrush(tStyle.Image);
                    // Shifting the texture by the text top anchors the image to the text rectangle
                    // rather than to the surface origin, so the texture follows the text
                    // vertically as it scrolls.
                    tb.TranslateTransform(0, newRect.Y);
                    g.DrawString(text, tStyle.Font, tb, newRect, sf);
                    tb.ResetTransform();
                    tb.Dispose();
                }
                else
                {
                    SolidBrush brush = new SolidBrush(tStyle.TextColor);
                    // Equal colours mean no visible shadow, so the text is drawn once.
                    if (tStyle.TextColor == tStyle.ShadowColor)
                    {
                        g.DrawString(text, tStyle.Font, brush, newRect, sf);
                    }
                    else
                    {
                        // The shadow is drawn first at +1,+1, then the text at -0.5,-0.5 from the
                        // starting point. With X 10 the shadow lands at 11 and the text at 9.5, so
                        // the text sits up and left of its shadow.
                        brush.Color = tStyle.ShadowColor;
                        newRect.X = newRect.X + 1;
                        newRect.Y = newRect.Y + 1;
                        g.DrawString(text, tStyle.Font, brush, newRect, sf);
                        brush.Color = tStyle.TextColor;
                        newRect.X = newRect.X - 1.5f;
                        newRect.Y = newRect.Y - 1.5f;
                        g.DrawString(text, tStyle.Font, brush, newRect, sf);
                    }
                    brush.Dispose();
                }
                // The underline sits one pixel above the rectangle bottom and spans the measured
                // text width. Only MiddleLeft, MiddleCenter and MiddleRight get a line; other
                // alignments build the pen but draw nothing.
                if (tStyle.UnderlineStyle != LineStyle.None)
                {
                    Pen p = new Pen(tStyle.UnderlineColor, 1);
                    switch (tStyle.UnderlineStyle)
                    {
                        case LineStyle.None:
                            p.Color = Color.Empty;
                            break;
                        case LineStyle.Dash:
                            // Default smoothing keeps the dash pattern crisp; the saved mode is
                            // restored after the underline.
                            g.SmoothingMode = SmoothingMode.Default;
                            p.DashStyle = DashStyle.Dash;
                            break;
                        case LineStyle.Dot:
                            g.SmoothingMode = SmoothingMode.Default;
                            p.DashStyle = DashStyle.Dot;
                            break;
                        case LineStyle.Solid:
                            p.DashStyle = DashStyle.Solid;
                            break;
                        // Double is drawn as one solid 2-pixel line, not two separate lines.
                        case LineStyle.Double:
                            p.DashStyle = DashStyle.Solid;
                            p.Width = 2;
                            break;
                    }
                    // Truncated to whole pixels. It measures the untrimmed string, so with
                    // ellipsis trimming the line can be longer than the visible text.
                    int textWidth = (int)g.MeasureString(text, tStyle.Font).Width;
                    ContentAlignment align = tStyle.Alignment;
                    if (align == ContentAlignment.MiddleLeft)
                    {
                        g.DrawLine(p, newRect.X, (newRect.Y + newRect.Height) - 1, newRect.X + textWidth, (newRect.Y + newRect.Height) - 1);
                    }
                    else if (align == ContentAlignment.MiddleCenter)
                    {
                        // Centres the line. With X 0, width 100 and text 40 wide, it runs from 30
                        // to 70.
                        g.DrawLine(p, (newRect.X + ((newRect.Width - textWidth) / 2f)), (float)((newRect.Y + newRect.Height) - 1), (newRect.X + ((newRect.Width + textWidth) / 2f)), (float)((newRect.Y + newRect.Height) - 1));
                    }
                    else if (align == ContentAlignment.MiddleRight)
                    {
                        g.DrawLine(p, (newRect.X + (newRect.Width - textWidth)), (float)((newRect.Y + newRect.Height) - 1), (newRect.X + newRect.Width), (float)((newRect.Y + newRect.Height) - 1));
                    }
                    p.Dispose();
                }
                g.SmoothingMode = oldSmoothMode;
            }
        }

        /// <summary>
        /// Builds a TextStyle from the control's current alignment, text colour and font, then
        /// draws with the style-taking overload. Every other TextStyle property stays at the
        /// default of a new TextStyle. A null control draws nothing.
        /// </summary>
        public static void DrawTextControl(Graphics g, TextControl ctrl, string value, RectangleF rect, Point shiftPos, bool flag)
        {
            if (ctrl != null)
            {
                TextControlColorStyle ctrlColorStyle = ctrl.GetCurrentColorStyle();
                TextControlFormatStyle ctrlFormatStyle = ctrl.GetCurrentFormatStyle();
                TextStyle tStyle = new TextStyle();
                tStyle.Alignment = ctrlFormatStyle.TextAlign;
                tStyle.TextColor = ctrlColorStyle.TextColor;
                tStyle.Font = ctrlFormatStyle.Font;
                DrawTextControl(g, ctrl, value, rect, shiftPos, tStyle, flag);
            }
        }

        /// <summary>
        /// Paints a text control at rect, shifted by the scroll offset. When flag is set, it draws
        /// the background, then the text inside ctrl.TextRect, then the border. A null control or a
        /// rectangle with no area is skipped entirely.
        /// </summary>
        public static void DrawTextControl(Graphics g, TextControl ctrl, string value, RectangleF rect, Point shiftPos, TextStyle tStyle, bool flag)
        {
            if ((ctrl != null) && ((rect.Width > 0) && (rect.Height > 0)))
            {
                // The rectangle is shifted here once, which is why DrawText below gets Point.Empty
                // instead of shiftPos.
                rect.X = rect.X - shiftPos.X;
                rect.Y = rect.Y - shiftPos.Y;
                TextControlColorStyle ctrlColorStyle = ctrl.GetCurrentColorStyle();
                TextControlFormatStyle ctrlFormatStyle = ctrl.GetCurrentFormatStyle();
                if (flag)
                {
                    Brush brush2 = new SolidBrush(ctrlColorStyle.BackColor);
                    DrawBackground(g, rect, brush2, ctrlFormatStyle.BorderCornerShape, ctrlFormatStyle.BorderCornerRadius, null);
                    brush2.Dispose();
                }
                if (!string.IsNullOrEmpty(value))
                {
                    // TextRect is relative to the control, so it is moved by the shifted origin,
                    // with one pixel less on X.
                    RectangleF textRec = ctrl.TextRect;
                    textRec.X = textRec.X + (rect.X - 1);
                    textRec.Y = textRec.Y + rect.Y;
                    DrawText(g, value, textRec, Point.Empty, tStyle, false);
                }
                if (flag)
                {
                    // The border rectangle is shrunk by one so the right and bottom strokes fall
                    // inside the painted area.
                    rect.Width--;
                    rect.Height--;
                    DrawBorder(g, rect, ctrlFormatStyle.BorderCornerShape, ctrlFormatStyle.BorderVisibility, ctrlFormatStyle.BorderLineStyle, ctrlFormatStyle.BorderCornerRadius, ctrlColorStyle.BorderColor, null);
                }
            }
        }

        /// <summary>
        /// Draws a watermark image with the alpha from watermark.Alpha, placed by ImageAlign with a
        /// 5-pixel margin from the chosen edges. A null watermark or a null image draws nothing.
        /// </summary>
        public static void DrawWatermarkImage(Graphics g, System.Drawing.Rectangle rect, WatermarkImage watermark)
        {
            if ((watermark != null) && (watermark.Image != null))
            {
                ImageAttributes imgAttrib = new ImageAttributes();
                imgAttrib.SetColorMatrix(MakeTransparentImage(watermark.Alpha));
                // The image's own size, unless ImageSize is set. The full source image is then
                // stretched into newRect, so ImageSize scales it.
                Size imageRect = watermark.Image.Size;
                if (!watermark.ImageSize.IsEmpty)
                {
                    imageRect = watermark.ImageSize;
                }
                System.Drawing.Rectangle newRect = rect;
                switch (watermark.ImageAlign)
                {
                    case ContentAlignment.TopLeft:
                        newRect = new System.Drawing.Rectangle((rect.X + 5), (rect.Y + 5), imageRect.Width, imageRect.Height);
                        break;
                    case ContentAlignment.TopCenter:
                        // Centring uses integer halves. In a 200x100 area at the origin, a 40x20
                        // image centred across gets X 100 - 20 = 80.
                        newRect = new System.Drawing.Rectangle((rect.X + ((rect.Width / 2) - (imageRect.Width / 2))), (rect.Y + 5), imageRect.Width, imageRect.Height);
                        break;
                    case ContentAlignment.TopRight:
                        newRect = new System.Drawing.Rectangle(((rect.X + rect.Width) - (imageRect.Width + 5)), (rect.Y + 5), imageRect.Width, imageRect.Height);
                        break;
                    case ContentAlignment.MiddleLeft:
                        newRect = new System.Drawing.Rectangle((rect.X + 5), (rect.Y + ((rect.Height / 2) - (imageRect.Height / 2))), imageRect.Width, imageRect.Height);
                        break;
                    case ContentAlignment.MiddleCenter:
                        newRect = new System.Drawing.Rectangle((rect.X + ((rect.Width / 2) - (imageRect.Width / 2))), (rect.Y + ((rect.Height / 2) - (imageRect.Height / 2))), imageRect.Width, imageRect.Height);
                        break;
                    case ContentAlignment.BottomCenter:
                        newRect = new System.Drawing.Rectangle((rect.X + ((rect.Width / 2) - (imageRect.Width / 2))), ((rect.Y + rect.Height) - (imageRect.Height + 5)), imageRect.Width, imageRect.Height);
                        break;
                    case ContentAlignment.MiddleRight:
                        newRect = new System.Drawing.Rectangle(((rect.X + rect.Width) - (imageRect.Width + 5)), (rect.Y + ((rect.Height / 2) - (imageRect.Height / 2))), imageRect.Width, imageRect.Height);
                        break;
                    case ContentAlignment.BottomLeft:
                        newRect = new System.Drawing.Rectangle((rect.X + 5), ((rect.Y + rect.Height) - (imageRect.Height + 5)), imageRect.Width, imageRect.Height);
                        break;
                    // Covers BottomRight and any other value: 5 pixels in from the right and
                    // bottom edges.
                    default:
                        newRect = new System.Drawing.Rectangle(((rect.X + rect.Width) - (imageRect.Width + 5)), ((rect.Y + rect.Height) - (imageRect.Height + 5)), imageRect.Width, imageRect.Height);
                        break;
                }
                g.DrawImage(watermark.Image, newRect, 0, 0, watermark.Image.Width, watermark.Image.Height, GraphicsUnit.Pixel, imgAttrib);
                imgAttrib.Dispose();
            }
        }

        /// <summary>
        /// Detects whether the Luna visual style is active and stores the theme and colour names in
        /// shared static fields. It returns true only when theming is on and the theme file name is
        /// "luna". Any other theme, or no theming, leaves both names empty.
        /// </summary>
        public static bool GetActiveTheme()
        {
            themed = false;
            OperatingSystem oi = Environment.OSVersion;
            // Theming is only queried on NT-family Windows at version 5.1 or later. Older systems
            // are treated as unthemed.
            if ((oi.Platform == PlatformID.Win32NT) && (((oi.Version.Major == 5) && (oi.Version.Minor >= 1)) || (oi.Version.Major > 5)))
            {
                themed = NativeMethods.IsAppThemed();
            }
            if (themed)
            {
                // Fixed 256-character buffers for the native call; the capacity and the length
                // passed must stay equal.
                var className = new System.Text.StringBuilder(0x100, 0x100);
                var dllName = new System.Text.StringBuilder(0x100, 0x100);
                NativeMethods.GetCurrentThemeName(className, 0x100, dllName, 0x100, null, 0);
                xpThemeName = className.ToString().ToLower();
                // Keeps the file name after the last backslash and drops its extension. A path
                // ending in "\luna\luna.msstyles" yields "luna". If no backslash is found, the
                // index is 0 and the whole string is used.
                int index = xpThemeName.LastIndexOf('\\') + 1;
                if (index < xpThemeName.Length)
                {
                    xpThemeName = xpThemeName.Substring(index, xpThemeName.Length - index);
                    index = xpThemeName.LastIndexOf('.');
                    if (index > 0)
                    {
                        xpThemeName = xpThemeName.Substring(0, index);
                    }
                }
                // The second native buffer, lowercased, becomes the colour name.
                xpColorName = dllName.ToString().ToLower();
                // Any theme other than Luna is reported as unthemed, with both names cleared.
                if (xpThemeName != "luna")
                {
                    xpThemeName = string.Empty;
                    xpColorName = string.Empty;
                    return false;
                }
            }
            else
            {
                xpThemeName = string.Empty;
                xpColorName = string.Empty;
            }
            return themed;
        }

        /// <summary>
        /// Converts a transparency percentage into an alpha byte by integer arithmetic. For
        /// example, 0 gives 255, 40 gives (60 * 255) / 100 = 153, and 100 gives 0.
        /// </summary>
        public static int GetAlphaValue(int transparency)
        {
            if (transparency == 0)
            {
                return 0xff;
            }
            return ((100 - transparency) * 0xff) / 100;
        }

        /// <summary>
        /// Returns a solid brush for Flat fill or identical colours. Otherwise it returns a linear
        /// gradient across rect at the angle from GetGradientAngle. The caller owns and disposes
        /// the brush.
        /// </summary>
        public static Brush GetBrush(RectangleF rect, FillStyle fill, Color firstColor, Color secondColor)
        {
            if ((fill == FillStyle.Flat) || (firstColor == secondColor))
            {
                return new SolidBrush(firstColor);
            }
            return new LinearGradientBrush(rect, firstColor, secondColor, (float)GetGradientAngle(fill));
        }

        /// <summary>
        /// Copies the part of the owner's drawing surface at ctrl.Location, sized to ctrl, into a
        /// new bitmap. It returns null unless both controls exist, the owner's handle is created
        /// and ctrl is larger than 2x2. The caller owns the returned bitmap.
        /// </summary>
        public static Bitmap GetCloneBitmap(Control owner, Control ctrl)
        {
            if (((owner != null) && (ctrl != null)) && (owner.IsHandleCreated && ((ctrl.Width > 2) && (ctrl.Height > 2))))
            {
                Graphics g = owner.CreateGraphics();
                Bitmap b = new Bitmap(ctrl.Width, ctrl.Height, g);
                Graphics gCopy = Graphics.FromImage(b);
                // Both device contexts are released before the owner's Graphics is disposed.
                IntPtr destDC = gCopy.GetHdc();
                IntPtr srcDC = g.GetHdc();
                NativeMethods.BitBlt(destDC, 0, 0, ctrl.Width, ctrl.Height, srcDC, ctrl.Location.X, ctrl.Location.Y, 0xCC0020);
                g.ReleaseHdc(srcDC);
                gCopy.ReleaseHdc(destDC);
                g.Dispose();
                return b;
            }
            return null;
        }

        /// <summary>
        /// Same choice as GetBrush, with arguments ordered differently: a gradient only when the
        /// fill is not Flat and the two colours differ, otherwise a solid backColor brush.
        /// </summary>
        public static Brush GetDrawingBrush(RectangleF rect, Color backColor, Color backFadeColor, FillStyle fillMode)
        {
            if ((fillMode != FillStyle.Flat) && (backColor != backFadeColor))
            {
                return new LinearGradientBrush(rect, backColor, backFadeColor, (float)GetGradientAngle(fillMode));
            }
            return new SolidBrush(backColor);
        }

        /// <summary>
        /// Builds an outline of rect clockwise: top edge, right edge, bottom edge, then left edge.
        /// Each corner is Squared, Rounded (a quarter arc of diameter 2 * cornerRadius), or
        /// otherwise a straight diagonal cut of cornerRadius. Edges are trimmed by cornerRadius at
        /// each non-squared end. For example, a 100x50 rect at the origin with radius 8 and a
        /// rounded top right has a top edge ending at 92 and an arc in the box (84, 0, 16, 16).
        /// </summary>
        public static GraphicsPath GetDrawingPath(RectangleF rect, BorderCornerShape bShape, int cornerRadius)
        {
            GraphicsPath path = new GraphicsPath();
            // A zero radius is raised to 1, so non-squared corners always take at least one pixel.
            if (cornerRadius == 0)
            {
                cornerRadius = 1;
            }
            int factor = 2 * cornerRadius;
            if (bShape.TopLeft == CornerShape.Squared)
            {
                if (bShape.TopRight == CornerShape.Squared)
                {
                    path.AddLine(rect.X, rect.Y, rect.X + rect.Width, rect.Y);
                }
                else
                {
                    path.AddLine(rect.X, rect.Y, (rect.X + rect.Width) - cornerRadius, rect.Y);
                    if (bShape.TopRight == CornerShape.Rounded)
                    {
                        // The arc sweeps 90 degrees from 270 (top) to 0 (right). The other corners
                        // use start angles 0, 90 and 180.
                        path.AddArc(((rect.X + rect.Width) - factor), rect.Y, factor, factor, 270, 90);
                    }
                    else
                    {
                        path.AddLine(((rect.X + rect.Width) - cornerRadius), rect.Y, rect.X + rect.Width, rect.Y + cornerRadius);
                    }
                }
            }
            else if (bShape.TopRight == CornerShape.Squared)
            {
                path.AddLine(rect.X + cornerRadius, rect.Y, rect.X + rect.Width, rect.Y);
            }
            else
            {
                path.AddLine(rect.X + cornerRadius, rect.Y, (rect.X + rect.Width) - cornerRadius, rect.Y);
                if (bShape.TopRight == CornerShape.Rounded)
                {
                    path.AddArc(((rect.X + rect.Width) - factor), rect.Y, factor, factor, 270, 90);
                }
                else
                {
                    path.AddLine(((rect.X + rect.Width) - cornerRadius), rect.Y, rect.X + rect.Width, rect.Y + cornerRadius);
                }
            }
            // Right edge: it starts lower when the top-right corner is not squared and stops short
            // when the bottom-right is not squared.
            if (bShape.TopRight == CornerShape.Squared)
            {
                if (bShape.BottomRight == CornerShape.Squared)
                {
                    path.AddLine(rect.X + rect.Width, rect.Y, rect.X + rect.Width, rect.Y + rect.Height);
                }
                else
                {
                    path.AddLine(rect.X + rect.Width, rect.Y, rect.X + rect.Width, (rect.Y + rect.Height) - cornerRadius);
                    if (bShape.BottomRight == CornerShape.Rounded)
                    {
                        path.AddArc(((rect.X + rect.Width) - factor), ((rect.Y + rect.Height) - factor), factor, factor, 0, 90);
                    }
                    else
                    {
                        path.AddLine((float)(rect.X + rect.Width), (float)((rect.Y + rect.Height) - cornerRadius), (float)((rect.X + rect.Width) - cornerRadius), (float)(rect.Y + rect.Height));
                    }
                }
            }
            else if (bShape.BottomRight == CornerShape.Squared)
            {
                path.AddLine((float)(rect.X + rect.Width), (float)(rect.Y + cornerRadius), (float)(rect.X + rect.Width), (float)(rect.Y + rect.Height));
            }
            else
            {
                path.AddLine((float)(rect.X + rect.Width), (float)(rect.Y + cornerRadius), (float)(rect.X + rect.Width), (float)((rect.Y + rect.Height) - cornerRadius));
                if (bShape.BottomRight == CornerShape.Rounded)
                {
                    path.AddArc(((rect.X + rect.Width) - factor), ((rect.Y + rect.Height) - factor), factor, factor, 0, 90);
                }
                else
                {
                    path.AddLine((float)(rect.X + rect.Width), (float)((rect.Y + rect.Height) - cornerRadius), (float)((rect.X + rect.Width) - cornerRadius), (float)(rect.Y + rect.Height));
                }
            }
            // Bottom edge, traced right to left.
            if (bShape.BottomRight == CornerShape.Squared)
            {
                if (bShape.BottomLeft == CornerShape.Squared)
                {
                    path.AddLine(rect.X + rect.Width, rect.Y + rect.Height, rect.X, rect.Y + rect.Height);
                }
                else
                {
                    path.AddLine((float)(rect.X + rect.Width), (float)(rect.Y + rect.Height), (float)(rect.X + cornerRadius), (float)(rect.Y + rect.Height));
                    if (bShape.BottomLeft == CornerShape.Rounded)
                    {
                        path.AddArc(rect.X, ((rect.Y + rect.Height) - factor), factor, factor, 90, 90);
                    }
                    else
                    {
                        path.AddLine(rect.X + cornerRadius, rect.Y + rect.Height, rect.X, (rect.Y + rect.Height) - cornerRadius);
                    }
                }
            }
            else if (bShape.BottomLeft == CornerShape.Squared)
            {
                path.AddLine((float)((rect.X + rect.Width) - cornerRadius), (float)(rect.Y + rect.Height), (float)rect.X, (float)(rect.Y + rect.Height));
            }
            else
            {
                path.AddLine((float)((rect.X + rect.Width) - cornerRadius), (float)(rect.Y + rect.Height), (float)(rect.X + cornerRadius), (float)(rect.Y + rect.Height));
                if (bShape.BottomLeft == CornerShape.Rounded)
                {
                    path.AddArc(rect.X, ((rect.Y + rect.Height) - factor), factor, factor, 90, 90);
                }
                else
                {
                    path.AddLine(rect.X + cornerRadius, rect.Y + rect.Height, rect.X, (rect.Y + rect.Height) - cornerRadius);
                }
            }
            // Left edge, traced upward, ending where the top edge began.
            if (bShape.BottomLeft == CornerShape.Squared)
            {
                if (bShape.TopLeft == CornerShape.Squared)
                {
                    path.AddLine(rect.X, rect.Y + rect.Height, rect.X, rect.Y);
                }
                else
                {
                    path.AddLine(rect.X, rect.Y + rect.Height, rect.X, rect.Y + cornerRadius);
                    if (bShape.TopLeft == CornerShape.Rounded)
                    {
                        path.AddArc(rect.X, rect.Y, factor, factor, 180, 90);
                    }
                    else
                    {
                        path.AddLine(rect.X, rect.Y + cornerRadius, rect.X + cornerRadius, rect.Y);
                    }
                }
            }
            else if (bShape.TopLeft == CornerShape.Squared)
            {
                path.AddLine(rect.X, (rect.Y + rect.Height) - cornerRadius, rect.X, rect.Y);
            }
            else
            {
                path.AddLine(rect.X, (rect.Y + rect.Height) - cornerRadius, rect.X, rect.Y + cornerRadius);
                if (bShape.TopLeft == CornerShape.Rounded)
                {
                    path.AddArc(rect.X, rect.Y, factor, factor, 180, 90);
                }
                else
                {
                    path.AddLine(rect.X, rect.Y + cornerRadius, rect.X + cornerRadius, rect.Y);
                }
            }
            return path;
        }

        /// <summary>
        /// Returns, in screen coordinates, the client area left after removing the sizes of visible
        /// children docked Top, Bottom, Left or Right. Fill and undocked children are ignored, and
        /// several children on one side add up. For example, a 200x100 client at (50, 60) with a
        /// 20-high top bar and a 30-wide left panel gives (80, 80, 170, 80). A null or hidden
        /// container gives Rectangle.Empty.
        /// </summary>
        public static System.Drawing.Rectangle GetEmptyArea(Control container)
        {
            System.Windows.Forms.Padding ctrlOffset;
            if ((container == null) || !(container.Visible))
            {
                return System.Drawing.Rectangle.Empty;
            }
            ctrlOffset = new System.Windows.Forms.Padding();
            System.Drawing.Rectangle contRect = container.RectangleToScreen(container.ClientRectangle);
            foreach (Control ctrl in container.Controls)
            {
                if (ctrl.Visible)
                {
                    switch (ctrl.Dock)
                    {
                        case DockStyle.Top:
                            ctrlOffset.Top += ctrl.Height;
                            break;
                        case DockStyle.Bottom:
                            ctrlOffset.Bottom += ctrl.Height;
                            break;
                        case DockStyle.Left:
                            ctrlOffset.Left += ctrl.Width;
                            break;
                        case DockStyle.Right:
                            ctrlOffset.Right += ctrl.Width;
                            break;
                    }
                }
            }
            return new System.Drawing.Rectangle(contRect.X + ctrlOffset.Left, contRect.Y + ctrlOffset.Top, contRect.Width - (ctrlOffset.Left + ctrlOffset.Right), contRect.Height - (ctrlOffset.Top + ctrlOffset.Bottom));
        }

        /// <summary>
        /// With a usable startColor, it defers to ChangeColor with the two colours passed in
        /// swapped order. Otherwise it fades endColor by alpha alone: fadeValue when swapFading is
        /// set, 255 - fadeValue when it is not. A negative fadeValue returns endColor unchanged,
        /// and an empty or transparent endColor gives Color.Empty. fadeValue above 255 makes
        /// Color.FromArgb throw.
        /// </summary>
        public static Color GetFadingColor(Color startColor, Color endColor, int fadeValue, bool swapFading)
        {
            if (!startColor.IsEmpty && (startColor != Color.Transparent))
            {
                return ChangeColor(endColor, startColor, fadeValue, swapFading);
            }
            if (endColor.IsEmpty || (endColor == Color.Transparent))
            {
                return Color.Empty;
            }
            if (swapFading)
            {
                if (fadeValue >= 0)
                {
                    return Color.FromArgb(fadeValue, endColor);
                }
                return endColor;
            }
            if (fadeValue >= 0)
            {
                return Color.FromArgb(255 - fadeValue, endColor);
            }
            return endColor;
        }

        /// <summary>
        /// Maps a fill style to a gradient angle in degrees for LinearGradientBrush. Flat gives -1,
        /// and any unlisted style gives 0 (horizontal).
        /// </summary>
        public static int GetGradientAngle(FillStyle fillMode)
        {
            switch (fillMode)
            {
                case FillStyle.Flat:
                    return -1;

                case FillStyle.Vertical:
                    return 90;

                case FillStyle.BackwardVertical:
                    return 270;

                case FillStyle.Horizontal:
                    return 0;

                case FillStyle.BackwardHorizontal:
                    return 180;

                case FillStyle.ForwardDiagonal:
                    return 45;

                case FillStyle.BackwardDiagonal:
                    return 225;
            }
            return 0;
        }

        /// <summary>
        /// Maps the column of a ContentAlignment to StringAlignment: left is Near, center is
        /// Center, right is Far. Any other value falls back to Near.
        /// </summary>
        public static StringAlignment GetHorizontalAlignment(ContentAlignment align)
        {
            switch (align)
            {
                case ContentAlignment.BottomLeft:
                case ContentAlignment.TopLeft:
                case ContentAlignment.MiddleLeft:
                    return StringAlignment.Near;

                case ContentAlignment.BottomCenter:
                case ContentAlignment.TopCenter:
                case ContentAlignment.MiddleCenter:
                    return StringAlignment.Center;

                case ContentAlignment.BottomRight:
                case ContentAlignment.TopRight:
                case ContentAlignment.MiddleRight:
                    return StringAlignment.Far;
            }
            return StringAlignment.Near;
        }
    }
}
