namespace VelmeTor.TreeView.Drawing
{
    using VelmeTor.TreeView.Controls;
    using VelmeTor.TreeView.Controls.Style;
    using VelmeTor.TreeView.Style;
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Drawing.Text;
    using System.Windows.Forms;

    /// <summary>
    /// This class contains a selection of methods which can be used during drawing operations.
    /// </summary>
    public partial class CommonMethods
    {
        /// <summary>
        /// Defines how much space to leave out around the surface drawing.
        /// </summary>
        protected const int contentSpacing = 2;
        /// <summary>
        /// Makes the color lighter or darker by the given percentage.
        /// </summary>
        /// <param name="changingColor">The color to review.</param>
        /// <param name="degree">The degree of change to apply.</param>
        /// <param name="light">Indicates whether the color should be made lighter or darker.</param>
        /// <returns>Returns the desired changed color.</returns>
        public static Color ChangeColor(Color changingColor, Int32 degree, Boolean light)
        {
            // Convert the percentage value into a byte value.
            degree = degree * 255 / 100;

            // get the std red, green and blue values as int.
            int alpha = changingColor.A;
            int red = changingColor.R;
            int green = changingColor.G;
            int blue = changingColor.B;

            // if light create a lighter color
            if (light)
            {
                // A channel is clamped at 255, so a colour near white stops lightening instead of
                // overflowing. Example: red 200 with degree 20 gives 200 + 51, which is 251; red
                // 220 gives 255.
                if (red + degree < 255)
                    red = red + degree;
                else
                    red = 255;

                if (green + degree < 255)
                    green = green + degree;
                else
                    green = 255;

                if (blue + degree < 255)
                    blue = blue + degree;
                else
                    blue = 255;
            }
            else
            {
                // A channel is clamped at 0 when darkening. Alpha is never changed in either
                // direction.
                if (red > degree)
                    red = red - degree;
                else
                    red = 0;
                if (green > degree)
                    green = green - degree;
                else
                    green = 0;
                if (blue > degree)
                    blue = blue - degree;
                else
                    blue = 0;
            }
            return Color.FromArgb(alpha, red, green, blue);
        }

        /// <summary>
        /// Moves the start color towards the end color by the level value.
        /// </summary>
        /// <param name="startColor">The start color to calculate the end color.</param>
        /// <param name="endColor">The end color to calculate the level color.</param>
        /// <param name="level">The level value to determine how to calculate the end color.</param>
        /// <param name="swapColors">If true start variable will be swaped with end variable.</param>
        /// <returns>returns the modified color</returns>
        public static Color ChangeColor(Color startColor, Color endColor, Int32 level, Boolean swapColors)
        {
            Int32 red, green, blue;

            // If swapColors is true. Swap the variables and calculate the reverse color.
            if (swapColors)
            {
                Color tempColor = startColor;

                startColor = endColor;
                endColor = tempColor;
            }

            // Return the end color if level is equal -1.
            if (level == -1)
            {
                return endColor;
            }

            red = startColor.R;
            green = startColor.G;
            blue = startColor.B;

            // Calculates the correct red color value depending on the level value.
            if (red < endColor.R)
            {
                if (red + level < endColor.R)
                    red = red + level;
                else
                    red = endColor.R;
            }
            else if (red - level > endColor.R)
                red = red - level;
            else
                red = endColor.R;

            // Calculates the correct green color value depending on the level value.
            if (green < endColor.G)
            {
                if (green + level < endColor.G)
                    green = green + level;
                else
                    green = endColor.G;
            }
            else if (green - level > endColor.G)
                green = green - level;
            else
                green = endColor.G;

            // Calculates the correct blue color value depending on the level value.
            if (blue < endColor.B)
            {
                if (blue + level < endColor.B)
                    blue = blue + level;
                else
                    blue = endColor.B;
            }
            else if (blue - level > endColor.B)
                blue = blue - level;
            else
                blue = endColor.B;

            // Alpha is always 255 here, so any transparency in either input colour is dropped.
            return Color.FromArgb(255, red, green, blue);
        }

        /// <summary>
        /// Convert a rectangle with int values to a new one with float values.
        /// </summary>
        /// <param name="rect">The rectangle to convert.</param>
        /// <returns>A float rectangle holding the information from the int rectangle.</returns>
        public static RectangleF ConvertToFloatRect(Rectangle rect)
        {
            // An empty rectangle maps straight to Empty. A non-empty one is copied field by field.
            if (rect.IsEmpty)
                return RectangleF.Empty;

            return new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
        }

        /// <summary>
        /// Convert a rectangle with float values to a new one with int values.
        /// </summary>
        /// <param name="rect">The rectangle to convert.</param>
        /// <returns>A int rectangle holding the information from the float rectangle.</returns>
        public static Rectangle ConvertToIntRect(RectangleF rect)
        {
            if (rect.IsEmpty)
                return Rectangle.Empty;

            // The casts truncate toward zero and do not round. Example: X 2.7 becomes 2 and Width
            // 10.9 becomes 10.
            return new Rectangle((Int32)rect.X, (Int32)rect.Y, (Int32)rect.Width, (Int32)rect.Height);
        }

        /// <summary>
        /// Paints the background.
        /// </summary>
        /// <param name="g">The drawing surface.</param>
        /// <param name="gp">The graphics path of the drawing space.</param>
        /// <param name="fillBrush">The brush which fills the background.</param>
        /// <param name="excRegion">The region which has to exclude of the drawing clip.</param>
        public static void DrawBackground(Graphics g, GraphicsPath gp, Brush fillBrush, Region excRegion)
        {
            // Exclude the exclude region if set.
            if (excRegion != null)
                g.ExcludeClip(excRegion);

            // Fill the background.
            g.FillPath(fillBrush, gp);
        }

        /// <summary>
        /// Paints the background.
        /// </summary>
        /// <param name="g">The drawing surface.</param>
        /// <param name="rect">The drawing space.</param>
        /// <param name="bStyle">The style parameters which define the surface.</param>
        /// <param name="excRegion">The region which has to exclude of the drawing clip.</param>
        public static void DrawBackground(Graphics g, RectangleF rect, BackgroundStyle bStyle, Region excRegion)
        {
            // Exclude the exclude region if set.
            if (excRegion != null)
                g.ExcludeClip(excRegion);

            // Increase the rectangle size to avoid a white edge on the border.
            RectangleF tempRect = rect;
            tempRect.Inflate(1,1);

            // Create a gradient brush.
            Brush fillBrush = null;

            // Matching colours or a flat style give a solid brush, so no gradient angle is needed.
            if ((bStyle.BackColor == bStyle.BackFadeColor) || (bStyle.FillStyle == FillStyle.Flat))
                fillBrush = new SolidBrush(bStyle.BackColor);
            else
                fillBrush = new LinearGradientBrush(tempRect, bStyle.BackColor, bStyle.BackFadeColor, GetGradientAngle(bStyle.FillStyle), false);

            // Draw the main background.
            g.FillRectangle(fillBrush, rect);

            // Dispose the brush object.
            fillBrush.Dispose();
        }

        /// <summary>
        /// Paints the background.
        /// </summary>
        /// <param name="g">The drawing surface.</param>
        /// <param name="rect">The drawing space.</param>
        /// <param name="fillBrush">The brush which fills the background.</param>
        /// <param name="bShape">The border corner shape of the drawing space.</param>
        /// <param name="cornerRadius">The curve radius of the corners.</param>
        /// <param name="excRegion">The region which has to exclude of the drawing clip.</param>
        public static void DrawBackground(Graphics g, RectangleF rect, Brush fillBrush, BorderCornerShape bShape, Int32 cornerRadius, Region excRegion)
        {
            // Exclude the exclude region if set.
            if (excRegion != null)
                g.ExcludeClip(excRegion);

            // Get the drawing path.
            GraphicsPath drawPath = GetDrawingPath(rect, bShape, cornerRadius);

            // Fill the background.
            g.FillPath(fillBrush, drawPath);
            // The path is disposed here. The caller's brush is not, since the caller still owns
            // it.
            drawPath.Dispose();
        }

        /// <summary>
        /// Paints the background with no excluded region.
        /// </summary>
        public static void DrawBackground(Graphics g, RectangleF rect, Brush fillBrush, BorderCornerShape bShape, Int32 cornerRadius)
        {
            DrawBackground(g, rect, fillBrush, bShape, cornerRadius, null);
        }

        /// <summary>
        /// Paints the background.
        /// </summary>
        /// <param name="g">The drawing surface.</param>
        /// <param name="rect">The drawing space.</param>
        /// <param name="backColor">The base color of the fill brush.</param>
        /// <param name="backFadeColor">The fade color of the fill brush.</param>
        /// <param name="fillMode">The fill style of the fill brush.</param>
        /// <param name="excRegion">The region which has to exclude of the drawing clip.</param>
        public static void DrawBackground(Graphics g, RectangleF rect, Color backColor, Color backFadeColor, FillStyle fillMode, Region excRegion)
        {
            // Exclude the exclude region if set.
            if (excRegion != null)
                g.ExcludeClip(excRegion);

            // Increase the rectangle size to avoid a white edge on the border.
            RectangleF tempRect = rect;
            tempRect.Inflate(1,1);

            // Create a gradient brush.
            Brush fillBrush = null;

            if ((backColor == backFadeColor) || (fillMode == FillStyle.Flat))
                fillBrush = new SolidBrush(backColor);
            else
                fillBrush = new LinearGradientBrush(tempRect, backColor, backFadeColor, GetGradientAngle(fillMode), false);

            // Fill the background.
            g.FillRectangle(fillBrush, rect);

            // Dispose the brush object.
            fillBrush.Dispose();
        }

        /// <summary>
        /// Paints the background.
        /// </summary>
        /// <param name="g">The drawing surface.</param>
        /// <param name="rect">The drawing space.</param>
        /// <param name="gp">The graphics path of the drawing space.</param>
        /// <param name="texture">The image to use for the texture fill.</param>
        /// <param name="excRegion">The region which has to exclude of the drawing clip.</param>
        public static void DrawBackground(Graphics g, RectangleF rect, GraphicsPath gp, Image texture, Int32 alpha, Region excRegion)
        {
            // A null texture draws nothing and leaves the clip unchanged.
            if (texture != null)
            {
                // Sets the drawing surface to the surface path.
                g.SetClip(gp);

                // Exclude the exclude region if set.
                if (excRegion != null)
                    g.ExcludeClip(excRegion);

                // Double the rectangle width, because of the different angles.
                rect.Width = rect.Width + rect.Width;

                // Draw the background image.
                DrawImage(g, rect, texture, alpha);

                // Reset the drawing clipping to avoid drawing issues.
                g.ResetClip();
            }
        }

        /// <summary>
        /// Paints the background.
        /// </summary>
        /// <param name="g">The drawing surface.</param>
        /// <param name="rect">The drawing space.</param>
        /// <param name="texture">The image to use for the texture fill.</param>
        /// <param name="bShape">The border corner shape of the drawing space.</param>
        /// <param name="cornerRadius">The curve radius of the corners.</param>
        /// <param name="excRegion">The region which has to exclude of the drawing clip.</param>
        public static void DrawBackground(Graphics g, RectangleF rect, Image texture, BorderCornerShape bShape, Int32 cornerRadius, Int32 alpha, Region excRegion)
        {
            if (texture != null)
            {
                // Get the drawing path.
                GraphicsPath drawPath = GetDrawingPath(rect, bShape, cornerRadius);

                // Sets the drawing surface to the surface path.
                g.SetClip(drawPath);

                // Exclude the exclude region if set.
                if (excRegion != null)
                    g.ExcludeClip(excRegion);

                // Double the rectangle width, because of the different angles.
                rect.Width = rect.Width + rect.Width;

                // Draw the background image.
                DrawImage(g, rect, texture, alpha);

                // Dispose the graphics path object.
                drawPath.Dispose();

                // Reset the drawing clipping to avoid drawing issues.
                g.ResetClip();
            }
        }

        /// <summary>
        /// Paints the irregular background image.
        /// </summary>
        /// <param name="g">The drawing surface.</param>
        /// <param name="displayRect">The display space of the displaying surface.</param>
        /// <param name="clientRect">The client space of the displaying surface.</param>
        /// <param name="img">The background image to draw.</param>
        /// <param name="imgLayout">The layout of the background image.</param>
        /// <param name="imgSpace">The drawing space to use for the drawing operation.</param>
        /// <param name="cStyle">The color style of the background image drawing.</param>
        /// <param name="fStyle">The format style of the drawing space.</param>
        public static void DrawBackgroundImage(Graphics g, Rectangle displayRect, Rectangle clientRect, Image img, ImageLayout imgLayout, BackgroundImageSpace imgSpace,
            ControlColorStyle cStyle, ControlFormatStyle fStyle)
        {
            // With no image or a None layout, the method returns before any clip is set.
            if ((img == null) || (imgLayout == ImageLayout.None))
                return;

            // Get the drawing space.
            Rectangle drawRect = displayRect;
            if (imgSpace == BackgroundImageSpace.Client)
                drawRect = clientRect;

            // Calculate the drawing area.
            Rectangle displayArea = drawRect;
            // The clip path uses a rectangle one pixel smaller, so the image stays inside the
            // border line. Only the clip shrinks: the image itself is drawn over the full
            // drawRect.
            displayArea.Width--;
            displayArea.Height--;

            // Set the drawing clip to the path space.
            GraphicsPath drawPath = GetDrawingPath(displayArea, fStyle.BorderCornerShape, fStyle.BorderCornerRadius);
            g.SetClip(drawPath);
            // Disposing the path right after SetClip is fine because the Graphics keeps its own
            // clip region.
            drawPath.Dispose();

            // Create a image attribute object to control the transparency of the background image.
            ImageAttributes imgAttr = new ImageAttributes();
            imgAttr.SetColorMatrix(MakeTransparentImage(GetAlphaValue(cStyle.Transparency)));

            // Draw image by the defined drawing layout.
            switch (imgLayout)
            {
                // The source rectangle covers the whole image, and the brush tiles from the
                // surface origin rather than from drawRect.
                case ImageLayout.Tile:
                    // Create a  texture brush.
                    TextureBrush texBrush = new TextureBrush(img, new Rectangle(0, 0, img.Width, img.Height), imgAttr);

                    // Set tile as wrap mode to tile the image.
                    texBrush.WrapMode = WrapMode.Tile;

                    // Fill the background with the texture.
                    g.FillRectangle(texBrush, drawRect);

                    // Dispose the brush object.
                    texBrush.Dispose();
                    break;
                // When the image is larger than the area, the offset is negative and the image is
                // cropped equally on both sides by the clip. Example: a 100-wide area and a
                // 140-wide image give X offset -20.
                case ImageLayout.Center:
                    g.DrawImage(img,
                    new Rectangle(drawRect.X + (drawRect.Width - img.Width) / 2, drawRect.Y + (drawRect.Height - img.Height) / 2, img.Width, img.Height),
                        0, 0, img.Width, img.Height, GraphicsUnit.Pixel, imgAttr);
                    break;
                case ImageLayout.Stretch:
                    g.DrawImage(img, drawRect, 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, imgAttr);
                    break;
                // The scale is the smaller of the width and height ratios, so the whole image fits
                // inside the area.
                // Example: area 100x200 and image 50x50 give factor 2, so the image is 100x100 at
                // Y offset 50.
                case ImageLayout.Zoom:
                    // Calculate the zoom value.
                    Single zoomFactor = 1;
                    if ((Single)drawRect.Width / (Single)img.Width < (Single)drawRect.Height / (Single)img.Height)
                        zoomFactor = (Single)drawRect.Width / (Single)img.Width;
                    else
                        zoomFactor = (Single)drawRect.Height / (Single)img.Height;

                    g.DrawImage(img,
                        new Rectangle(drawRect.X + (drawRect.Width - (Int32)(img.Width * zoomFactor)) / 2, drawRect.Y + (drawRect.Height - (Int32)(img.Height * zoomFactor)) / 2,
                            (Int32)(img.Width * zoomFactor), (Int32)(img.Height * zoomFactor)), 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, imgAttr);
                    break;
            }

            // Dispose image attributes.
            imgAttr.Dispose();

            // Reset drawing clip.
            g.ResetClip();
        }

        /// <summary>
        /// Paints a surface border.
        /// </summary>
        /// <param name="g">The drawing surface.</param>
        /// <param name="rect">The drawing space.</param>
        /// <param name="bShape">The border corner shape of the drawing space.</param>
        /// <param name="bVisibility">The visibility parameters of the drawing space.</param>
        /// <param name="bLineStyle">The border line style of the drawing space.</param>
        /// <param name="cornerRadius">The curve radius of the corners.</param>
        /// <param name="borderBrush">The brush which paints the border.</param>
        /// <param name="excRegion">The region which has to exclude of the drawing clip.</param>
        public static void DrawBorder(Graphics g, RectangleF rect, BorderCornerShape bShape, BorderVisibility bVisibility, LineStyle bLineStyle, Int32 cornerRadius, Brush borderBrush, Region excRegion)
        {
            // Passing Color.Empty is fine because a non-null brush takes priority over the colour.
            CommonMethods.DrawBorder(g, rect, bShape, bVisibility, bLineStyle, cornerRadius, Color.Empty, borderBrush, excRegion);
        }

        /// <summary>
        /// Paints a surface border.
        /// </summary>
        /// <param name="g">The drawing surface.</param>
        /// <param name="rect">The drawing space.</param>
        /// <param name="bShape">The border corner shape of the drawing space.</param>
        /// <param name="bVisibility">The visibility parameters of the drawing space.</param>
        /// <param name="bLineStyle">The border line style of the drawing space.</param>
        /// <param name="cornerRadius">The curve radius of the corners.</param>
        /// <param name="borderColor">The color which paints the border.</param>
        /// <param name="excRegion">The region which has to exclude of the drawing clip.</param>
        public static void DrawBorder(Graphics g, RectangleF rect, BorderCornerShape bShape, BorderVisibility bVisibility, LineStyle bLineStyle, Int32 cornerRadius, Color borderColor, Region excRegion)
        {
            CommonMethods.DrawBorder(g, rect, bShape, bVisibility, bLineStyle, cornerRadius, borderColor, null, excRegion);
        }
        internal static void DrawBorder(Graphics g, RectangleF rect, BorderCornerShape bShape, BorderVisibility bVisibility, LineStyle bLineStyle, Int32 cornerRadius, Color borderColor, Brush borderBrush, Region excRegion)
        {
            // None returns before the clip is changed or a pen is created.
            if (bVisibility == BorderVisibility.None)
                return;

            // Exclude the exclude region if set.
            if (excRegion != null)
                g.ExcludeClip(excRegion);

            // Create pen to draw the border.
            Pen borderPen = null;
            // A supplied brush takes priority over the colour.
            if (borderBrush != null)
                borderPen = new Pen(borderBrush, 1);
            else
                borderPen = new Pen(borderColor, 1);

            // Save actual smoothing mode.
            SmoothingMode backupSM = g.SmoothingMode;

            // Set the border line properties.
            switch (bLineStyle)
            {
                // The None line style uses an empty colour, so the border is drawn invisibly
                // rather than skipped. This only works for a colour-based pen.
                case LineStyle.None:
                    borderPen.Color = Color.Empty;
                    break;
                case LineStyle.Dash:
                    g.SmoothingMode = SmoothingMode.Default;
                    borderPen.DashStyle = DashStyle.Dash;
                    break;
                case LineStyle.Dot:
                    g.SmoothingMode = SmoothingMode.Default;
                    borderPen.DashStyle = DashStyle.Dot;
                    break;
                case LineStyle.Solid:
                    borderPen.DashStyle = DashStyle.Solid;
                    break;
                // Double is drawn as a single solid line 2 pixels wide.
                case LineStyle.Double:
                    borderPen.DashStyle = DashStyle.Solid;
                    borderPen.Width = 2;
                    break;
            }

            // Check the corner radius to avoid drawing issues.
            if (cornerRadius == 0)
                cornerRadius = 1;

            // Calculate the corner size to draw.
            Int32 cornerSize = 2* cornerRadius;

            // All draws the full shape path. Any other flag combination draws each edge and corner
            // separately.
            if (bVisibility == BorderVisibility.All)
            {
                // Get the drawing path.
                GraphicsPath drawPath = GetDrawingPath(rect, bShape, cornerRadius);

                // Draw the whole border.
                g.DrawPath(borderPen, drawPath);
                drawPath.Dispose();
            }
            else
            {
                // Left line
                if ((bVisibility & BorderVisibility.Left) == BorderVisibility.Left)
                    g.DrawLine(borderPen, rect.X, rect.Y + cornerRadius, rect.X, rect.Y + rect.Height - cornerRadius);

                // Top line.
                if ((bVisibility & BorderVisibility.Top) == BorderVisibility.Top)
                    g.DrawLine(borderPen, rect.X + cornerRadius, rect.Y, rect.X + rect.Width - cornerRadius, rect.Y);

                // Right line
                if ((bVisibility & BorderVisibility.Right) == BorderVisibility.Right)
                    g.DrawLine(borderPen, rect.X + rect.Width, rect.Y + cornerRadius, rect.X + rect.Width, rect.Y + rect.Height - cornerRadius);

                // Bottom line.
                if ((bVisibility & BorderVisibility.Bottom) == BorderVisibility.Bottom)
                    g.DrawLine(borderPen, rect.X + cornerRadius, rect.Y + rect.Height, rect.X + rect.Width - cornerRadius, rect.Y + rect.Height);

                // Top left corner.
                if (((bVisibility & BorderVisibility.Left) == BorderVisibility.Left) ||
                    ((bVisibility & BorderVisibility.Top) == BorderVisibility.Top))
                {
                    switch (bShape.TopLeft)
                    {
                        case CornerShape.Chamfered:
                            g.DrawLine(borderPen, rect.X, rect.Y + cornerRadius, rect.X + cornerRadius, rect.Y);
                            break;
                        // A squared corner draws only the leg on the side of the visible edge, or
                        // both legs when both edges are visible.
                        case CornerShape.Squared:
                            if (((bVisibility & BorderVisibility.Left) == BorderVisibility.Left) &&
                                ((bVisibility & BorderVisibility.Top) != BorderVisibility.Top))
                                g.DrawLine(borderPen, rect.X, rect.Y + cornerRadius, rect.X, rect.Y);
                            else if (((bVisibility & BorderVisibility.Left) != BorderVisibility.Left) &&
                                ((bVisibility & BorderVisibility.Top) == BorderVisibility.Top))
                                g.DrawLine(borderPen, rect.X, rect.Y, rect.X + cornerRadius, rect.Y);
                            else
                            {
                                g.DrawLine(borderPen, rect.X, rect.Y + cornerRadius, rect.X, rect.Y);
                                g.DrawLine(borderPen, rect.X, rect.Y, rect.X + cornerRadius, rect.Y);
                            }
                            break;
                        // Any shape other than Chamfered or Squared is drawn as a quarter arc
                        // whose bounding box is twice the radius.
                        default:
                            g.DrawArc(borderPen, rect.X, rect.Y, cornerSize, cornerSize, 180, 90);
                            break;
                    }
                }

                // Top right corner.
                if (((bVisibility & BorderVisibility.Top) == BorderVisibility.Top) ||
                    ((bVisibility & BorderVisibility.Right) == BorderVisibility.Right))
                {
                    switch (bShape.TopRight)
                    {
                        case CornerShape.Chamfered:
                            g.DrawLine(borderPen, rect.X + rect.Width - cornerRadius, rect.Y, rect.X + rect.Width, rect.Y + cornerRadius);
                            break;
                        case CornerShape.Squared:
                            if (((bVisibility & BorderVisibility.Right) != BorderVisibility.Right) &&
                                ((bVisibility & BorderVisibility.Top) == BorderVisibility.Top))
                                g.DrawLine(borderPen, rect.X + rect.Width - cornerRadius, rect.Y, rect.X + rect.Width, rect.Y);
                            else if (((bVisibility & BorderVisibility.Right) == BorderVisibility.Right) &&
                                ((bVisibility & BorderVisibility.Top) != BorderVisibility.Top))
                                g.DrawLine(borderPen, rect.X + rect.Width, rect.Y, rect.X + rect.Width, rect.Y + cornerRadius);
                            else
                            {
                                g.DrawLine(borderPen, rect.X + rect.Width - cornerRadius, rect.Y, rect.X + rect.Width, rect.Y);
                                g.DrawLine(borderPen, rect.X + rect.Width, rect.Y, rect.X + rect.Width, rect.Y + cornerRadius);
                            }
                            break;
                        default:
                            g.DrawArc(borderPen, rect.X + rect.Width - cornerSize, rect.Y, cornerSize, cornerSize, 270, 90);
                            break;
                    }
                }

                // Bottom right corner.
                if (((bVisibility & BorderVisibility.Right) == BorderVisibility.Right) ||
                    ((bVisibility & BorderVisibility.Bottom) == BorderVisibility.Bottom))
                {
                    switch (bShape.BottomRight)
                    {
                        case CornerShape.Chamfered:
                            g.DrawLine(borderPen, rect.X + rect.Width, rect.Y + rect.Height - cornerRadius, rect.X + rect.Width - cornerRadius, rect.Y + rect.Height);
                            break;
                        case CornerShape.Squared:
                            if (((bVisibility & BorderVisibility.Right) == BorderVisibility.Right) &&
                                ((bVisibility & BorderVisibility.Bottom) != BorderVisibility.Bottom))
                                g.DrawLine(borderPen, rect.X + rect.Width, rect.Y + rect.Height - cornerRadius, rect.X + rect.Width, rect.Y + rect.Height);
                            else if (((bVisibility & BorderVisibility.Right) != BorderVisibility.Right) &&
                                ((bVisibility & BorderVisibility.Bottom) == BorderVisibility.Bottom))
                                g.DrawLine(borderPen, rect.X + rect.Width, rect.Y + rect.Height, rect.X + rect.Width - cornerRadius, rect.Y + rect.Height);
                            else
                            {
                                g.DrawLine(borderPen, rect.X + rect.Width, rect.Y + rect.Height - cornerRadius, rect.X + rect.Width, rect.Y + rect.Height);
                                g.DrawLine(borderPen, rect.X + rect.Width, rect.Y + rect.Height, rect.X + rect.Width - cornerRadius, rect.Y + rect.Height);
                            }
                            break;
                        default:
                            g.DrawArc(borderPen, rect.X + rect.Width - cornerSize, rect.Y + rect.Height - cornerSize, cornerSize, cornerSize, 0, 90);
                            break;
                    }
                }

                // Bottom left corner.
                if (((bVisibility & BorderVisibility.Bottom) == BorderVisibility.Bottom) ||
                    ((bVisibility & BorderVisibility.Left) == BorderVisibility.Left))
                {
                    switch (bShape.BottomLeft)
                    {
                        case CornerShape.Chamfered:
                            g.DrawLine(borderPen, rect.X + cornerRadius, rect.Y + rect.Height, rect.X, rect.Y + rect.Height - cornerRadius);
                            break;
                        case CornerShape.Squared:
                            if (((bVisibility & BorderVisibility.Bottom) == BorderVisibility.Bottom) &&
                                ((bVisibility & BorderVisibility.Left) != BorderVisibility.Left))
                                g.DrawLine(borderPen, rect.X + cornerRadius, rect.Y + rect.Height, rect.X, rect.Y + rect.Height);
                            else if (((bVisibility & BorderVisibility.Bottom) != BorderVisibility.Bottom) &&
                                ((bVisibility & BorderVisibility.Left) == BorderVisibility.Left))
                                g.DrawLine(borderPen, rect.X, rect.Y + rect.Height, rect.X, rect.Y + rect.Height - cornerRadius);
                            else
                            {
                                g.DrawLine(borderPen, rect.X + cornerRadius, rect.Y + rect.Height, rect.X, rect.Y + rect.Height);
                                g.DrawLine(borderPen, rect.X, rect.Y + rect.Height, rect.X, rect.Y + rect.Height - cornerRadius);
                            }
                            break;
                        default:
                            g.DrawArc(borderPen, rect.X, rect.Y + rect.Height - cornerSize, cornerSize, cornerSize, 90, 90);
                            break;
                    }
                }
            }

            // Set resulting smoothing mode.
            g.SmoothingMode = backupSM;

            // Dispose the border pen.
            borderPen.Dispose();
        }

        /// <summary>
        /// Paints a button.
        /// </summary>
        /// <param name="g">The drawing surface.</param>
        /// <param name="rect">The drawing space.</param>
        /// <param name="type">The command button type to use for drawing.</param>
        /// <param name="cStyle">The color style of the button drawing.</param>
        /// <param name="fStyle">The format style of the button drawing.</param>
        /// <param name="btnOrientation">The orientation of the drawing space.</param>
        public static void DrawButton(Graphics g, RectangleF rect, CommandButtonType type, CommandButtonColorStyle cStyle, CommandButtonFormatStyle fStyle, Orientation btnOrientation)
        {
            // The same rectangle is passed as both the outer area and the face, with the Vista
            // visual style and the flag set to false.
            DrawButton(g, rect, rect, type, cStyle, fStyle, btnOrientation, VisualStyle.Vista, false);
        }

        /// <summary>
        /// Paints a button.
        /// </summary>
        /// <param name="g">The drawing surface.</param>
        /// <param name="rect">The drawing space.</param>
        /// <param name="type">The command button type to use for drawing.</param>
        /// <param name="cStyle">The color style of the button drawing.</param>
        /// <param name="fStyle">The format style of the button drawing.</param>
        /// <param name="btnOrientation">The orientation of the drawing space.</param>
        /// <param name="flag">The button layout flag.</param>
        public static void DrawButton(Graphics g, RectangleF rect, CommandButtonType type, CommandButtonColorStyle cStyle, CommandButtonFormatStyle fStyle, Orientation btnOrientation, Boolean flag)
        {
            DrawButton(g, rect, rect, type, cStyle, fStyle, btnOrientation, VisualStyle.Vista, flag);
        }

        /// <summary>
        /// Paints a button.
        /// </summary>
        /// <param name="g">The drawing surface.</param>
        /// <param name="rect">The drawing space.</param>
        /// <param name="type">The command button type to use for drawing.</param>
        /// <param name="cStyle">The color style of the button drawing.</param>
        /// <param name="fStyle">The format style of the button drawing.</param>
        /// <param name="btnOrientation">The orientation of the drawing space.</param>
        /// <param name="vStyle">The visual style of the button drawing.</param>
        public static void DrawButton(Graphics g, RectangleF rect, CommandButtonType type, CommandButtonColorStyle cStyle, CommandButtonFormatStyle fStyle, Orientation btnOrientation, VisualStyle vStyle, Boolean flag)
        {
            DrawButton(g, rect, rect, type, cStyle, fStyle, btnOrientation, vStyle, flag);
        }

        /// <summary>
        /// Paints a button.
        /// </summary>
        /// <param name="g">The drawing surface.</param>
        /// <param name="rect">The drawing space.</param>
        /// <param name="faceRect">The drawing space of the face.</param>
        /// <param name="type">The command button type to use for drawing.</param>
        /// <param name="cStyle">The color style of the button drawing.</param>
        /// <param name="fStyle">The format style of the button drawing.</param>
        /// <param name="btnOrientation">The orientation of the drawing space.</param>
        public static void DrawButton(Graphics g, RectangleF rect, RectangleF faceRect, CommandButtonType type, CommandButtonColorStyle cStyle, CommandButtonFormatStyle fStyle, Orientation btnOrientation, Boolean flag)
        {
            // The faceRect parameter is passed on as the face area.
            DrawButton(g, rect, faceRect, type, cStyle, fStyle, btnOrientation, VisualStyle.Vista, flag);
        }

        /// <summary>
        /// Paints a button.
        /// </summary>
        /// <param name="g">The drawing surface.</param>
        /// <param name="cmdButton">The command button object.</param>
        /// <param name="btnRect">The drawing space.</param>
        /// <param name="cStyle">The color style of the button drawing.</param>
        /// <param name="fStyle">The format style of the button drawing.</param>
        /// <param name="btnOrientation">The button orientation.</param>
        /// <param name="btnImageList">The image collection with the button icons.</param>
        /// <param name="vStyle">The visual style of the operating system.</param>
        /// <param name="flag">The button layout flag.</param>
        private static void DrawButton(Graphics g, CommandButton cmdButton, RectangleF btnRect, CommandButtonColorStyle cStyle, CommandButtonFormatStyle fStyle, Orientation btnOrientation, ImageList btnImageList, VisualStyle vStyle, Boolean flag)
        {
            // Calculate draw area.
            RectangleF displayRect = btnRect;
            // The shrink by one pixel keeps the right and bottom border lines inside the button,
            // since GDI+ draws a rectangle outline one pixel past its width and height.
            displayRect.Width--;
            displayRect.Height--;

            // Create a gradient brush.
            Brush fillBrush = null;

            if ((cStyle.BackColor == cStyle.BackFadeColor) || (cStyle.FillStyle == FillStyle.Flat))
                fillBrush = new SolidBrush(cStyle.BackColor);
            else
            {
                // The gradient brush covers a rectangle one pixel larger on every side than the
                // button, so the fill never reaches the brush edge, where the gradient wraps back
                // to its start colour.
                RectangleF tempRect = btnRect;
                tempRect.Inflate(1, 1);
                fillBrush = new LinearGradientBrush(tempRect, cStyle.BackColor, cStyle.BackFadeColor, GetGradientAngle(cStyle.FillStyle), false);
            }

            // Draw the main background.
            RectangleF backRect = displayRect;
            // The background is one more pixel narrower than the border area, so the fill stays
            // inside the border drawn below. Example: a 20x16 button gives a display area of 19x15
            // and a background of 18x15.
            backRect.Width--;
            // The corner radius is fixed at 3 here and in the border below, so the fill and the
            // outline follow the same corner curves.
            DrawBackground(g, backRect, fillBrush, fStyle.BorderCornerShape, 3, null);

            // Dispose the brush objects.
            fillBrush.Dispose();

            // The icon area comes from the full button rectangle, not the shrunk display area, and
            // has 2 pixels cut from each side. Example: a 20x16 button at (0,0) gives an icon area
            // of 16x12 at (2,2).
            Rectangle drawIconArea = ConvertToIntRect(btnRect);
            drawIconArea.Inflate(-2, -2);

            // Determine the image to draw.
            Image image = null;
            // An image set directly on the button takes priority over the image list. The index is
            // bounds-checked, so a negative or too-large ImageIndex simply leaves no image.
            if (cmdButton.Image != null)
                image = cmdButton.Image;
            else if ((btnImageList != null) && (cmdButton.ImageIndex >= 0) && (cmdButton.ImageIndex < btnImageList.Images.Count))
                image = btnImageList.Images[cmdButton.ImageIndex];

            // Draw the image if defined.
            if(image != null)
            {
                // A disabled button with no transparency of its own is drawn at transparency 50,
                // so it looks dimmed. Any non-zero transparency from the style is used as it is,
                // whether or not the button is enabled.
                Int32 alpha = cStyle.Transparency;
                if ((cmdButton.Enabled == false) && (alpha == 0))
                    alpha = 50;

                DrawImage(g, drawIconArea, image, GetAlphaValue(alpha));

                // Draw surface border.
                displayRect.Width--;
                DrawBorder(g, displayRect, fStyle.BorderCornerShape, BorderVisibility.All, LineStyle.Solid, 3, cStyle.BorderColor, null);
            }
            else
            {
                // Without an image, the height is grown back by one pixel before the button type
                // is drawn, so the face gets the full height while the width stays one pixel
                // short.
                displayRect.Height++;
                // This call passes a RectangleF rather than a CommandButton, so it goes to the
                // public overload that draws the face for the button type, not back into this
                // method.
                DrawButton(g, displayRect, displayRect, cmdButton.ButtonType, cStyle, fStyle, btnOrientation, vStyle, flag);
            }
        }
    }
}
