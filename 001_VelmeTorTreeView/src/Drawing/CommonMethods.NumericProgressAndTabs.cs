/*
 * Paints the numeric up/down, progress bar, static scroll button and tab shapes with GDI+ onto a
 * Graphics supplied by the caller. The public entry points take a control or shape rectangle and
 * move it by a scroll offset. They read the control's current color and format styles once, then
 * layer background, image, text, border and buttons through shared helpers of this partial class
 * such as DrawBackground, DrawBorder, DrawButton and DrawText. Tab outlines go to one routine per
 * strip side, and tab backgrounds are clipped to the path from GetTabRegion before filling.
 * Brushes, pens and paths created here are disposed at the end of the same call.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using VelmeTor.TreeView.Containers;
using VelmeTor.TreeView.Controls;
using VelmeTor.TreeView.Controls.Style;
using VelmeTor.TreeView.Style;
using NumericUpDown = VelmeTor.TreeView.Controls.NumericUpDown;
using ProgressBar = VelmeTor.TreeView.Controls.ProgressBar;

namespace VelmeTor.TreeView.Drawing
{
	public partial class CommonMethods
	{
		/// <summary>
		/// Paints a numeric up/down inside rect. When flag is set it draws the background,
		/// background image, text region, border and both spin buttons; the formatted value is
		/// drawn in either case. The control's display, client, text and button rectangles are
		/// relative to the control, so each is offset by the shifted origin of rect.
		/// </summary>
		public static void DrawNumericUpDown(Graphics g, NumericUpDown ctrl, decimal value, TextStyle tStyle, RectangleF rect, Point shiftPos, bool flag)
		{
			// Returns without drawing for a null control or a zero or negative size, so no helper
			// receives an empty area.
			if (ctrl == null || rect.Width <= 0 || rect.Height <= 0) return;
			// The scroll offset is subtracted first because every sub-rectangle below is placed
			// from this shifted origin.
			rect.X -= shiftPos.X;
			rect.Y -= shiftPos.Y;
			Rectangle displayRect = ctrl.GetDisplayRect();
			// The integer rectangles take a truncated origin: an origin of 10.7 moves them by 10,
			// while the float text rectangle moves by 10.7.
			displayRect.X += (int) rect.X;
			displayRect.Y += (int) rect.Y;
			Rectangle clientRect = ctrl.GetClientRect();
			clientRect.X += (int) rect.X;
			clientRect.Y += (int) rect.Y;
			RectangleF textRect = ctrl.TextRect;
			textRect.X += rect.X;
			textRect.Y += rect.Y;
			// These styles are read once and shared by every drawing step below.
			ControlColorStyle cStyle = ctrl.GetCurrentColorStyle();
			ControlFormatStyle fStyle = ctrl.GetCurrentFormatStyle();
			ControlStripStyle btnStyle = ctrl.GetCurrentButtonStripStyle();
			CommandButtonColorStyle btnCStyle = ctrl.GetCurrentButtonColorStyle();
			CommandButtonFormatStyle btnFStyle = ctrl.GetCurrentButtonFormatStyle();
			if (flag)
			{
				RectangleF iRect = rect;
				// The fill area is one pixel narrower and shorter, so an outline stroked on its
				// right and bottom edges stays inside the original bounds.
				iRect.Width -= 1;
				iRect.Height -= 1;
				RectangleF gr = iRect;
				// The gradient area is one pixel larger on each side than the fill, so the brush's
				// edge colors fall just outside the painted pixels.
				gr.Inflate(1, 1);
				// The body uses the button strip's back colors and fill style, not the control
				// color style; only the border color comes from cStyle.
				Brush brush = GetDrawingBrush(gr, btnStyle.BackColor, btnStyle.BackFadeColor, btnStyle.FillStyle);
				DrawBackground(g, iRect, brush, fStyle.BorderCornerShape, fStyle.BorderCornerRadius, null);
				brush.Dispose();
				DrawBackgroundImage(g, displayRect, clientRect, ctrl.BackgroundImage, ctrl.BackgroundImageLayout, ctrl.BackgroundImageSpace, cStyle, fStyle);
				// The text region is painted after the background image and before the border, so
				// the border stays on top of both.
				DrawNumericTextRegion(g, displayRect, textRect, ctrl.ButtonAlign, cStyle, fStyle, btnStyle);
				DrawBorder(g, iRect, fStyle.BorderCornerShape, fStyle.BorderVisibility, fStyle.BorderLineStyle, fStyle.BorderCornerRadius, cStyle.BorderColor, null);
			}
			if (flag)
			{
				// Both buttons use the same styles and alignment. The last argument is false for
				// the up/right button and true for the down/left one.
				RectangleF r = (RectangleF) ctrl.UpRightButtonRect;
				r.X += rect.X;
				r.Y += rect.Y;
				DrawNumericUpDownButton(g, r, btnCStyle, btnFStyle, ctrl.ButtonAlign, false);
				r = ctrl.DownLeftButtonRect;
				r.X += rect.X;
				r.Y += rect.Y;
				DrawNumericUpDownButton(g, r, btnCStyle, btnFStyle, ctrl.ButtonAlign, true);
			}
			// Builds a custom numeric format. With the thousands separator and DecimalPlaces 2 it
			// becomes "#,0.00", so 1234.5 prints as 1,234.50 in a culture that uses a comma and a
			// period. With zero decimals it stays "0" or "#,0".
			string frmt = "0";
			if (ctrl.ThousandsSeparator) frmt = "#,0";
			if (ctrl.DecimalPlaces > 0)
			{
				frmt += ".";
				for (int i = 0; i < ctrl.DecimalPlaces; i++) frmt += "0";
			}
			// textRect already carries the shifted origin, so no further offset is passed.
			DrawNumericUpDownValue(g, textRect, new Point(), value.ToString(frmt), fStyle, tStyle, ctrl.ButtonAlign);
		}

		/// <summary>
		/// Draws one spin button: a rounded fill with a fixed corner radius of 3, then an arrow
		/// centred in the button. The arrow is vertical or horizontal according to the button
		/// alignment.
		/// </summary>
		private static void DrawNumericUpDownButton(Graphics g, RectangleF btnRect, CommandButtonColorStyle cStyle, CommandButtonFormatStyle fStyle, NumericButtonAlignment btnAlign, bool flag)
		{
            // Overall Adjustments on Styles
            btnRect.Width -= 1;
            // Shrinks the button by one pixel so its fill stays inside the slot given by the
            // control.
            btnRect.Height -= 1;
            // The arrow area is two pixels larger in each direction than the configured content
            // size.
            Size contentSize = new Size(fStyle.ContentSize.Width + 2, fStyle.ContentSize.Height + 2);
            Brush brush = null;
            // A solid brush is used when the two colors match or the style is flat, since a
            // gradient would add nothing.
            if (cStyle.BackColor == cStyle.BackFadeColor || cStyle.FillStyle == FillStyle.Flat)
            {
                brush = new SolidBrush(cStyle.BackColor);
            }
            else
            {
                // The gradient area is grown back by one pixel and then widened one more pixel on
                // each side horizontally, so the edge colors sit just outside the fill.
                RectangleF gRect = btnRect;
                gRect.Width++;
                gRect.Height++;
                gRect.Inflate(1, 0);
                brush = new LinearGradientBrush(gRect, cStyle.BackColor, cStyle.BackFadeColor, GetGradientAngle(cStyle.FillStyle), false);
            }

            // Draw Background Rectangle
            RectangleF iRect = btnRect;
            // The fill is one pixel narrower again than the button rectangle.
            iRect.Width--;
            DrawBackground(g, iRect, brush, fStyle.BorderCornerShape, 3, null);
            brush.Dispose();

            // Drawing Arrows and calculating absolute position of button
            btnRect.Height++;

            // Centres the arrow area in the button. A 16x11 button with a 9x6 area places it at an
            // offset of (3.5, 2.5).
            RectangleF r = new RectangleF(btnRect.X + (btnRect.Width - contentSize.Width) / 2, btnRect.Y + (btnRect.Height - contentSize.Height) / 2, contentSize.Width, contentSize.Height);

            //Shift position depending on NumericUpDownButtons Rect
            switch (btnAlign)
            {
                // For the stacked up/down layouts the arrow area grows one pixel at the top and
                // one at the bottom, keeping the same centre.
                case NumericButtonAlignment.UpDownLeft:
                case NumericButtonAlignment.UpDownRight:
                    r.Y--;
                    r.Height += 2;
                    break;
            }
            // Only the Horizontal alignment gives horizontal arrows; every other alignment draws
            // vertical ones.
            Orientation orientation = Orientation.Vertical;
            if (btnAlign == NumericButtonAlignment.Horizontal)
            {
                orientation = Orientation.Horizontal;
            }
            DrawButton(g, btnRect, r, CommandButtonType.Arrow, cStyle, fStyle, orientation, flag);
		}

        /// <summary>
        /// Draws the formatted value into the text rectangle after leaving room for the corner
        /// radius on the side where the buttons sit.
        /// </summary>
        private static void DrawNumericUpDownValue(Graphics g, RectangleF textRect, Point shiftPos, string text, ControlFormatStyle fStyle, TextStyle tStyle, NumericButtonAlignment btnAlign)
        {
            // An empty or negative text area draws nothing.
            if (textRect.Width <= 0 || textRect.Height <= 0) return;
            //Shift position depending on NumericUpDownButtons Rect
            switch (btnAlign)
            {
                // Horizontal buttons take half the radius off each side: with radius 6 the text
                // moves right by 3 and loses 6 of its width. Vertical buttons do the same on the
                // top and bottom; other alignments keep the rectangle as it is.
                case NumericButtonAlignment.Horizontal:
                    textRect.X += fStyle.BorderCornerRadius / 2;
                    textRect.Width -= fStyle.BorderCornerRadius;
                    break;
                case NumericButtonAlignment.Vertical:
                    textRect.Y += fStyle.BorderCornerRadius / 2;
                    textRect.Height -= fStyle.BorderCornerRadius;
                    break;
            }

            DrawText(g, text, textRect, Point.Empty, tStyle, false, false);
        }

        /// <summary>
        /// Paints a progress bar: background, then the filled part as one bar or as separate
        /// blocks, then the border on top. Nothing at all is drawn unless flag is set.
        /// </summary>
        public static void DrawProgressBar(Graphics g, ProgressBar ctrl, int value, RectangleF rect, Point shiftPos, bool flag)
        {
            if (!flag || ctrl == null || rect.Width <= 0 || rect.Height <= 0) return;
            // Shrinking by one pixel keeps the border, drawn later on this rectangle, inside the
            // given bounds.
            rect.Width--;
            rect.Height--;
            rect.X -= shiftPos.X;
            rect.Y -= shiftPos.Y;
            var cStyle = ctrl.GetCurrentColorStyle();
            var fStyle = ctrl.GetCurrentFormatStyle();

            // Correction of Area 
            if (flag)
            {
                // Same fill setup as the numeric control: the fill is one pixel smaller and the
                // gradient one pixel larger on each side.
                RectangleF iRect = rect;
                iRect.Width -= 1;
                iRect.Height -= 1;
                RectangleF gr = iRect;
                gr.Inflate(1, 1);
                Brush brush = GetDrawingBrush(gr, cStyle.BackColor, cStyle.BackFadeColor, cStyle.FillStyle);
                DrawBackground(g, iRect, brush, fStyle.BorderCornerShape, fStyle.BorderCornerRadius, null);
                brush.Dispose();
            }

            RectangleF newRect = rect;
            // The fill is inset 2 pixels for square corners, or half the corner radius otherwise,
            // so the value does not cover rounded corners.
            if (fStyle.BorderCornerShape.IsAllSquared)
            {
                newRect.Inflate(-2, -2);
            }
            else
            {
                newRect.Inflate(-fStyle.BorderCornerRadius / 2, -fStyle.BorderCornerRadius / 2);
            }
            // The filled width is proportional to value over Maximum, measured on the outer width:
            // with a width of 101, value 25 and Maximum 100 it is 100 * 25 / 100 = 25.
            newRect.Width = (rect.Width - 1) * value / ctrl.Maximum;
            // The XP visual style insets the value another 2 pixels on every side, which also
            // takes 4 off the computed width.
            if (ctrl.VisualStyle == VisualStyle.XP)
            {
                newRect.Inflate(-2, -2);
            }
            // Value Drawing
            int blockWidth = ctrl.BlockSize + ctrl.BlockSpacing;
            // Block mode draws only whole blocks that fit the filled width. A width of 50 with
            // BlockSize 8 and BlockSpacing 2 gives 5 blocks, each 8 wide and placed 10 apart.
            if (ctrl.ProgressStyle == System.Windows.Forms.ProgressBarStyle.Blocks)
            {
                int number = (int)(newRect.Width / blockWidth);
                newRect.Width = ctrl.BlockSize;
                for (int i = 0; i < number; i++)
                {
                    // A block that would pass the outer right edge is cut to end one pixel before
                    // it.
                    if (newRect.X + newRect.Width > rect.X + rect.Width)
                    {
                        newRect.Width = rect.X + rect.Width - 1 - newRect.X;
                    }
                    // Drawing Value Block
                    DrawProgressValue(g, newRect, cStyle, fStyle);
                    newRect.X += blockWidth;
                }
            }
            else
            {
                // Drawing Value
                DrawProgressValue(g, newRect, cStyle, fStyle);
            }
            // Drawing Border
            if (flag)
            {
                // The border is drawn last, so it covers the edges of the fill and blocks.
                DrawBorder(g, rect, fStyle.BorderCornerShape, fStyle.BorderVisibility, fStyle.BorderLineStyle, fStyle.BorderCornerRadius, cStyle.BorderColor, null);
            }
        }

        /// <summary>
        /// Fills one value area. A bar image, when set, replaces the gradient and is drawn with
        /// square corners at the alpha derived from Transparency.
        /// </summary>
        private static void DrawProgressValue(Graphics g, RectangleF rect, ProgressBarColorStyle cStyle, ControlFormatStyle fStyle)
        {
            if (cStyle.BarImage != null)
            {
                DrawBackground(g, rect, cStyle.BarImage, new BorderCornerShape(CornerShape.Squared), fStyle.BorderCornerRadius, GetAlphaValue(cStyle.Transparency), null);
            }
            else
            {
                DrawGradient(g, rect, cStyle.ProgressColor, cStyle.ProgressFadeColor, cStyle.FillStyle);
            }
        }

		// Draws ScrollBar Static Button
		public static void DrawStaticScrollButton(Graphics g, Rectangle rect, ScrollBarStyle sbStyle, bool uTheme, VisualStyle vStyle)
		{
			// Default palette and fill used when no theme applies and the style gives no value.
			Color firstColor = Color.FromArgb(192, 192, 196);
			Color secondColor = Color.FromArgb(245, 245, 245);
			Color borderColor = Color.FromArgb(151, 151, 151);
			FillStyle fStyle = FillStyle.BackwardDiagonal;
			if (!uTheme)
			{
				firstColor = Color.FromArgb(192, 192, 196);
				secondColor = Color.FromArgb(245, 245, 245);
				borderColor = Color.FromArgb(151, 151, 151);
				// The Classic visual style makes the default fill flat; a style FillStyle other
				// than BackwardVertical still replaces it below.
				if (vStyle == VisualStyle.Classic) fStyle = FillStyle.Flat;
				if (sbStyle != null)
				{
					// Color.Empty in the style means "not set" and keeps the default color.
					if (sbStyle.ButtonColor != Color.Empty) firstColor = sbStyle.ButtonColor;
					if (sbStyle.ButtonFadeColor != Color.Empty) secondColor = sbStyle.ButtonFadeColor;
					if (sbStyle.BorderColor != Color.Empty) borderColor = sbStyle.BorderColor;
					// BackwardVertical in the style keeps the current fill; any other value
					// replaces it.
					if (sbStyle.FillStyle != FillStyle.BackwardVertical) fStyle = sbStyle.FillStyle;
					// A nonzero transparency changes the alpha of the two fill colors only; the
					// border keeps its alpha.
					if (sbStyle.Transparency != 0)
					{
						int alpha = GetAlphaValue(sbStyle.Transparency);
						firstColor = Color.FromArgb(alpha, firstColor);
						secondColor = Color.FromArgb(alpha, secondColor);
					}
				}
			}
			else
			{
				// With a theme, the colors come from the visual style; a style not listed here
				// keeps the defaults set above.
				switch (vStyle)
				{
					case VisualStyle.Classic:
						firstColor = SystemColors.ScrollBar;
						secondColor = SystemColors.ScrollBar;
						borderColor = SystemColors.WindowFrame;
						fStyle = FillStyle.Flat;
						break;
					case VisualStyle.XP:
						// For XP, the palette is chosen by xpColorName; any name other than the
						// two listed uses the third set.
						switch (xpColorName)
						{
							case "homestead":
								firstColor = Color.FromArgb(138, 156, 111);
								secondColor = Color.FromArgb(191, 203, 177);
								borderColor = Color.FromArgb(143, 161, 115);
								break;
							case "metallic":
								firstColor = Color.FromArgb(205, 206, 220);
								secondColor = Color.FromArgb(247, 247, 249);
								borderColor = Color.FromArgb(148, 149, 162);
								break;
							default: // Normal
								firstColor = Color.FromArgb(182, 205, 251);
								secondColor = Color.FromArgb(223, 232, 253);
								borderColor = Color.FromArgb(170, 192, 243);
								break;
						}
						break;
					case VisualStyle.Vista:
						firstColor = Color.FromArgb(230, 230, 230);
						secondColor = Color.FromArgb(245, 245, 245);
						borderColor = Color.FromArgb(220, 220, 220);
						fStyle = FillStyle.Flat;
						break;
				}
			}
			// The gradient area is one pixel larger than the button on each side, so its edge
			// colors fall outside the filled rectangle.
			RectangleF gr = rect;
			gr.Inflate(1, 1);
			Brush brush = null;
			if (firstColor == secondColor || fStyle == FillStyle.Flat)
			{
				brush = new SolidBrush(firstColor);
			}
			else
			{
				brush = new LinearGradientBrush(gr, firstColor, secondColor, GetGradientAngle(fStyle), false);                
			}
			g.FillRectangle(brush, rect);
			brush.Dispose();
			// Brings gr back to the button size for the border.
			gr.Inflate(-1, -1);
			
			// Draw Border
			Pen pen = new Pen(borderColor, 1f);
			// Outside Vista the border is a single rectangle one pixel inside the right and bottom
			// edges.
			if (vStyle != VisualStyle.Vista)
			{
                g.DrawRectangle(pen, gr.X, gr.Y, gr.Width - 1, gr.Height - 1);
			}
			else
			{
				// Vista strokes the top and left edges in a color derived by ChangeColor, then the
				// right and bottom edges in the border color itself.
				pen.Color = CommonMethods.ChangeColor(borderColor, 90, true);
				g.DrawLine(pen, gr.X, gr.Y, gr.X + gr.Width - 1, gr.Y);
				g.DrawLine(pen, gr.X, gr.Y, gr.X, gr.Y + gr.Height - 1);
				pen.Color = borderColor;
				g.DrawLine(pen, gr.X + gr.Width - 1, gr.Y, gr.X + gr.Width - 1, gr.Y + gr.Height - 1);
				g.DrawLine(pen, gr.X + gr.Width - 1, gr.Y + gr.Height - 1, gr.X, gr.Y + gr.Height - 1);
			}
			pen.Dispose();
		}

		// Draws Tab
		public static void DrawTab(Graphics g, RectangleF rect, TabStripPlacement orientation, int radius, TabShape shape, TabCornerShape cornerShape, Color shapeColor, float contentShift, Region excRegion)
		{
			// Same as the full overload with visible set to true.
			DrawTab(g, rect, orientation, radius, shape, cornerShape, shapeColor, contentShift, true, excRegion);
		}
		public static void DrawTab(Graphics g, RectangleF rect, TabStripPlacement orientation, int radius, TabShape shape, TabCornerShape cornerShape, Color shapeColor, float contentShift, bool visible, Region excRegion)
		{
			// The excluded region is taken from g's clip before drawing and stays excluded after
			// return, since this method does not reset the clip.
			if (excRegion != null) g.ExcludeClip(excRegion);
			// Top and any placement not listed go to DrawTabTop.
			switch (orientation)
			{
				case TabStripPlacement.Left:
					DrawTabLeft(g, rect, radius, shape, cornerShape, shapeColor, contentShift, visible);
          break;
				case TabStripPlacement.Right:
					DrawTabRight(g, rect, radius, shape, cornerShape, shapeColor, contentShift, visible);
          break;
				case TabStripPlacement.Bottom:
					DrawTabBottom(g, rect, radius, shape, cornerShape, shapeColor, contentShift, visible);
          break;
				default:
					DrawTabTop(g, rect, radius, shape, cornerShape, shapeColor, contentShift, visible);
          break;
			}
		}

		// Draws Tab
		public static void DrawTabBackground(Graphics g, RectangleF rect, Image img, TabStripPlacement orientation, int radius, TabShape shape, TabCornerShape cornerShape, float contentShift, int alpha, Region excRegion)
		{
			// Same as the full overload, with no border region excluded.
			DrawTabBackground(g, rect, img, orientation, radius, shape, cornerShape, contentShift, alpha, excRegion, null);
		}
		public static void DrawTabBackground(Graphics g, RectangleF rect, Image img, TabStripPlacement orientation, int radius, TabShape shape, TabCornerShape cornerShape, float contentShift, int alpha, Region excRegion, Region excBorderRegion)
		{
			// Drawing is limited to the tab's outline path, minus the optional excluded regions,
			// so the image shows only inside the tab.
			GraphicsPath path = GetTabRegion(g, rect, orientation, radius, shape, cornerShape, contentShift);
			g.SetClip(path);
			if (excRegion != null) g.ExcludeClip(excRegion);
			if (excBorderRegion != null) g.ExcludeClip(excBorderRegion);
			if (img != null)
			{
				rect.Width += rect.Width;
				CommonMethods.DrawImage(g, rect, img, alpha);
			}
			path.Dispose();
			// ResetClip clears the whole clip, including any clip g had before this call.
			g.ResetClip();
		}

		public static void DrawTabBackground(Graphics g, RectangleF tabRect, RectangleF fillRect, Color firstColor, Color secondColor, FillStyle fillStyle, TabStripPlacement orientation, int radius, TabShape shape, TabCornerShape cornerShape, float contentShift, Region excRegion)
		{
			// Same as the full overload, with no border region excluded.
			DrawTabBackground(g, tabRect, fillRect, firstColor, secondColor, fillStyle, orientation, radius, shape, cornerShape, contentShift, excRegion, null);
		}
		public static void DrawTabBackground(Graphics g, RectangleF tabRect, RectangleF fillRect, Color firstColor, Color secondColor, FillStyle fillStyle, TabStripPlacement orientation, int radius, TabShape shape, TabCornerShape cornerShape, float contentShift, Region excRegion, Region excBorderRegion)
		{
			GraphicsPath path = GetTabRegion(g, tabRect, orientation, radius, shape, cornerShape, contentShift);
			g.SetClip(path);
			if (excRegion != null) g.ExcludeClip(excRegion);
			if (excBorderRegion != null) g.ExcludeClip(excBorderRegion);
			Brush brush = null;
			// A solid brush is used when the colors match or the fill is flat; otherwise the
			// gradient spans fillRect, which can differ from the tab rectangle.
			if (firstColor == secondColor || fillStyle == FillStyle.Flat)
			{
				brush = new SolidBrush(firstColor);
			}
			else
			{
				brush = new LinearGradientBrush(fillRect, firstColor, secondColor, GetGradientAngle(fillStyle), false);
			}
			// The fill follows the tab path and stays within the clip set above.
			g.FillPath(brush, path);
			brush.Dispose();
			path.Dispose();
			g.ResetClip();
		}

		// Drawing of Bottom Line
		private static void DrawTabBottom(Graphics g, RectangleF rect, int radius, TabShape shape, TabCornerShape cornerShape, Color shapeColor, float contentShift, bool visible)
		{
			// Prepare data for drawing
			Pen pen = new Pen(shapeColor, 1f);
			// The caller's smoothing mode is saved and restored at the end. Straight edges are
			// drawn without anti-aliasing to keep them crisp, and anti-aliasing is switched on
			// only before curves and slanted lines.
			SmoothingMode smMode = g.SmoothingMode;
			g.SmoothingMode = SmoothingMode.Default;
			int diameter = 2 * radius;
			float shift = contentShift;
			// Width and height are reduced by one so the right and bottom strokes land inside the
			// tab rectangle.
			rect.Width -= 1;
			rect.Height -= 1;

			// No case strokes the top edge at rect.Y, so the outline stays open on that side.
			switch (shape)
			{
				// Line shape: only a vertical separator at the right edge, moved by the content
				// shift, 2 pixels below the top and 3 above the bottom, and only when visible.
				case TabShape.Line:
					// Drawing
					if (visible) g.DrawLine(pen, rect.X + rect.Width + shift, rect.Y + 2, rect.X + rect.Width + shift, rect.Y + rect.Height - 3);

          break;

				// Both sides lean the same way by the shift; a Squared corner shape draws them as
				// Bezier curves, any other corner shape as straight lines. The bottom edge runs
				// one pixel below the reduced rectangle.
				case TabShape.ParallelogrammicLeft:
					// Drawing
					if (cornerShape == TabCornerShape.Squared)
					{
						g.DrawLine(pen, rect.X + shift, rect.Y + rect.Height + 1, rect.X + rect.Width, rect.Y + rect.Height + 1);
						g.SmoothingMode = SmoothingMode.AntiAlias;
						g.DrawBezier(pen, rect.X, rect.Y, rect.X, rect.Y, rect.X + shift - (3f * (shift + radius) / 8f), rect.Y + rect.Height - 2, rect.X + shift, rect.Y + rect.Height);
						g.DrawBezier(pen, rect.X + rect.Width, rect.Y + rect.Height, rect.X + rect.Width - (3f * (shift + radius) / 8f), rect.Y + rect.Height - 2, rect.X + rect.Width - shift, rect.Y, rect.X + rect.Width - shift, rect.Y);
					}
					else
					{
						g.DrawLine(pen, rect.X + shift, rect.Y + rect.Height + 1, rect.X + rect.Width, rect.Y + rect.Height + 1);
						g.SmoothingMode = SmoothingMode.AntiAlias;
						g.DrawLine(pen, rect.X, rect.Y, rect.X + shift, rect.Y + rect.Height);
						g.DrawLine(pen, rect.X + rect.Width, rect.Y + rect.Height, rect.X + rect.Width - shift, rect.Y);
					}

          break;
				// Mirror of the left parallelogram, with the sides leaning the other way.
				case TabShape.ParallelogrammicRight:
					// Drawing
					if (cornerShape == TabCornerShape.Squared)
					{
						g.DrawLine(pen, rect.X + 1, rect.Y + rect.Height + 1, rect.X + rect.Width - shift, rect.Y + rect.Height + 1);
						g.SmoothingMode = SmoothingMode.AntiAlias;
						g.DrawBezier(pen, rect.X + shift, rect.Y, rect.X + shift, rect.Y, rect.X + 5f * (shift - radius) / 8f, rect.Y + rect.Height - 2, rect.X, rect.Y + rect.Height);
						g.DrawBezier(pen, rect.X + rect.Width - shift, rect.Y + rect.Height, rect.X + rect.Width - (3f * (shift + radius) / 8f) - 0.5f, rect.Y + rect.Height - 2, rect.X + rect.Width, rect.Y, rect.X + rect.Width, rect.Y);
					}
					else
					{
						g.DrawLine(pen, rect.X + 1, rect.Y + rect.Height + 1, rect.X + rect.Width - shift, rect.Y + rect.Height + 1);
						g.SmoothingMode = SmoothingMode.AntiAlias;
						g.DrawLine(pen, rect.X + shift, rect.Y, rect.X, rect.Y + rect.Height);
						g.DrawLine(pen, rect.X + rect.Width - shift, rect.Y + rect.Height, rect.X + rect.Width, rect.Y);
					}

          break;
				// Both sides lean inward by the shift toward the bottom, so the bottom edge is
				// shorter than the top.
				case TabShape.Trapezoidal:
					// Drawing
					if (cornerShape == TabCornerShape.Squared)
					{
						g.DrawLine(pen, rect.X + shift + 1, rect.Y + rect.Height + 1, rect.X + rect.Width - shift - 1, rect.Y + rect.Height + 1);
						g.SmoothingMode = SmoothingMode.AntiAlias;
						g.DrawBezier(pen, rect.X, rect.Y, rect.X + (shift - radius) / 4f, rect.Y + 2, rect.X + 5f * (shift - radius) / 8f, rect.Y + rect.Height - 2, rect.X + shift, rect.Y + rect.Height);
						g.DrawBezier(pen, rect.X + rect.Width - shift, rect.Y + rect.Height, rect.X + rect.Width - 5f * (shift - radius) / 8f, rect.Y + rect.Height - 2, rect.X + rect.Width - (shift - radius) / 4f, rect.Y + 2, rect.X + rect.Width, rect.Y);
					}
					else
					{
						g.DrawLine(pen, rect.X + shift + 1, rect.Y + rect.Height + 1, rect.X + rect.Width - shift, rect.Y + rect.Height + 1);
						g.SmoothingMode = SmoothingMode.AntiAlias;
						g.DrawLine(pen, rect.X, rect.Y, rect.X + shift, rect.Y + rect.Height);
						g.DrawLine(pen, rect.X + rect.Width - shift, rect.Y + rect.Height, rect.X + rect.Width, rect.Y);
					}

          break;
				// The left side is slanted. With Squared corners the right side is vertical and
				// meets the bottom through a quarter arc of the given radius; otherwise the
				// bottom-right corner is sharp.
				case TabShape.TrapezoidalLeft:
					// Drawing
					if (cornerShape == TabCornerShape.Squared)
					{
						g.DrawLine(pen, rect.X + shift + 1, rect.Y + rect.Height + 1, rect.X + rect.Width - radius, rect.Y + rect.Height + 1);
						g.DrawLine(pen, rect.X + rect.Width, rect.Y + rect.Height + 1 - radius, rect.X + rect.Width, rect.Y);
						g.SmoothingMode = SmoothingMode.AntiAlias;
						g.DrawBezier(pen, rect.X, rect.Y, rect.X + shift / 4f, rect.Y + 2, rect.X + 5f * shift / 8f, rect.Y + rect.Height - 2, rect.X + shift, rect.Y + rect.Height);
						g.DrawArc(pen, rect.X + rect.Width - diameter, rect.Y + rect.Height - diameter, diameter, diameter, 0f, 90f);
					}
					else
					{
						g.DrawLine(pen, rect.X + shift + 1, rect.Y + rect.Height + 1, rect.X + rect.Width, rect.Y + rect.Height + 1);
						g.DrawLine(pen, rect.X + rect.Width, rect.Y + rect.Height + 1, rect.X + rect.Width, rect.Y);
						g.SmoothingMode = SmoothingMode.AntiAlias;
						g.DrawLine(pen, rect.X, rect.Y, rect.X + shift, rect.Y + rect.Height);
					}

          break;
				// Mirror of TrapezoidalLeft: a vertical left side with an arc of the given radius
				// at the bottom-left when Squared, and a slanted right side.
				case TabShape.TrapezoidalRight:
					// Drawing
					if (cornerShape == TabCornerShape.Squared)
					{
						g.DrawLine(pen, rect.X, rect.Y, rect.X, rect.Y + rect.Height + 1 - radius);
						g.DrawLine(pen, rect.X + radius, rect.Y + rect.Height + 1, rect.X + rect.Width - shift, rect.Y + rect.Height + 1);
						g.SmoothingMode = SmoothingMode.AntiAlias;
						g.DrawArc(pen, rect.X, rect.Y + rect.Height - diameter, diameter, diameter, 90f, 90f);
						g.DrawBezier(pen, rect.X + rect.Width - shift, rect.Y + rect.Height, rect.X + rect.Width - 5f * shift / 8f, rect.Y + rect.Height - 2, rect.X + rect.Width - shift / 4f, rect.Y + 2, rect.X + rect.Width, rect.Y);
					}
					else
					{
						g.DrawLine(pen, rect.X, rect.Y, rect.X, rect.Y + rect.Height + 1);
						g.DrawLine(pen, rect.X, rect.Y + rect.Height + 1, rect.X + rect.Width - shift, rect.Y + rect.Height + 1);
						g.SmoothingMode = SmoothingMode.AntiAlias;
						g.DrawLine(pen, rect.X + rect.Width - shift, rect.Y + rect.Height, rect.X + rect.Width, rect.Y);
					}

          break;
				// Rectangular tab: Squared corners draw three straight lines. Any other corner
				// shape rounds both bottom corners with arcs of the given radius and draws the
				// bottom line half a pixel lower.
				default:
					// Drawing
					if (cornerShape == TabCornerShape.Squared)
					{
						g.DrawLine(pen, rect.X, rect.Y, rect.X, rect.Y + rect.Height + 1);
						g.DrawLine(pen, rect.X, rect.Y + rect.Height + 1, rect.X + rect.Width, rect.Y + rect.Height + 1);
						g.DrawLine(pen, rect.X + rect.Width, rect.Y + rect.Height + 1, rect.X + rect.Width, rect.Y);
					}
					else
					{
						g.DrawLine(pen, rect.X, rect.Y, rect.X, rect.Y + rect.Height - radius);
						g.DrawLine(pen, rect.X + radius, rect.Y + rect.Height + 0.5f, rect.X + rect.Width - radius, rect.Y + rect.Height + 0.5f);
						g.DrawLine(pen, rect.X + rect.Width, rect.Y + rect.Height - radius, rect.X + rect.Width, rect.Y);
						g.SmoothingMode = SmoothingMode.AntiAlias;
						g.DrawArc(pen, rect.X, rect.Y + rect.Height - diameter, diameter, diameter, 90f, 90f);
						g.DrawArc(pen, rect.X + rect.Width - diameter, rect.Y + rect.Height - diameter, diameter, diameter, 0f, 90f);
					}

          break;
			}
			// Back Settings
			g.SmoothingMode = smMode;
			pen.Dispose();
		}
	}
}
