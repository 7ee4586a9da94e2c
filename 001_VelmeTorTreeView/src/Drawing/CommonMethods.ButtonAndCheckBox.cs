/*
 * Paints two kinds of small control graphics with Graphics: command buttons and check boxes.
 * DrawButton fills the button with a gradient, draws one glyph picked by button type, orientation,
 * visual style and flag, then draws a border on top. The first DrawCheckBox overload builds a
 * TextStyle from the control's current color and format styles and passes it to the second. The
 * second overload moves the control's own rectangles into the target rect, then draws in a set
 * order: optional background, state image or drawn check button, text, and optional border.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using VelmeTor.TreeView.Style;
using VelmeTor.TreeView.Controls;
using VelmeTor.TreeView.Controls.Style;
using System.Windows.Forms;
using CheckBox = VelmeTor.TreeView.Controls.CheckBox;

namespace VelmeTor.TreeView.Drawing {
    public partial class CommonMethods {
        /// <summary>
        /// Draws a command button in rect, with its glyph laid out inside faceRect. The glyph's pen
        /// and brush both use cStyle.ForeColor; the pen is 2 wide unless a case narrows it. The
        /// meaning of flag depends on type: for Arrow it picks down or left over up or right; for
        /// SplitCollapse it picks left or up; for TabSelector it adds a bar. Other types ignore
        /// flag.
        /// </summary>
        public static void DrawButton(Graphics g, RectangleF rect, RectangleF faceRect, CommandButtonType type, CommandButtonColorStyle cStyle, CommandButtonFormatStyle fStyle, Orientation btnOrientation, VisualStyle vStyle, bool flag) {
            // Only the SplitHorizontal and SplitVertical cases change SmoothingMode, and they put
            // this value back at the end of their case.
            SmoothingMode oldM = g.SmoothingMode;
            // The gradient and the border both use this reduced rect, so each stops one pixel
            // short of the right and bottom edges of the rect passed in.
            rect.Width--;
            rect.Height--;
            DrawGradient(g, rect, cStyle.BackColor, cStyle.BackFadeColor, cStyle.FillStyle);
            // This inset is used for the middle line of the split glyphs and for the ends of the
            // TabClose cross.
            int offset = 2;
            PointF[] pts = null;
            // The path, pen and brush are created for every type, even types that never use them,
            // and all three are disposed after the switch.
            GraphicsPath gPath = new GraphicsPath();
            Pen p = new Pen(cStyle.ForeColor, 2);
            SolidBrush b = new SolidBrush(cStyle.ForeColor);
            // r is the glyph area: faceRect shrunk by 2 on each side. For example, a 16x16
            // faceRect at (0,0) gives r = (2,2,12,12). Several cases then inflate or deflate r
            // again by one pixel.
            RectangleF r = faceRect;
            r.Inflate(-2, -2);

            // A type with no case here draws no glyph, but still gets the gradient and the border.
            switch (type) {
                case CommandButtonType.Arrow:
                    // With the XP visual style the arrow is an open chevron of two 2-wide strokes,
                    // one pixel further inside r. Other visual styles draw a filled triangle.
                    if (vStyle == VisualStyle.XP) {
                        r.Inflate(-1, -1);
                        // Vertical XP arrows use points at one fifth and four fifths of r's
                        // height. The half-pixel shifts here and in the second stroke's start
                        // point move the strokes by half a pixel.
                        if (btnOrientation == Orientation.Vertical) {
                            r.X -= 0.5f;
                            // flag true gives a V that points down: both strokes start at the
                            // lower point in the middle and rise to the top corners.
                            if (flag) {
                                g.DrawLine(p, r.X + r.Width / 2f, r.Y + r.Height - r.Height / 5f, r.X, r.Y + r.Height / 5f);
                                g.DrawLine(p, r.X - 0.5f + r.Width / 2f, r.Y + r.Height - r.Height / 5f, r.X + r.Width, r.Y + r.Height / 5f);
                            }
                            else {
                                // The up-pointing chevron is also raised by half a pixel.
                                r.Y -= 0.5f;
                                g.DrawLine(p, r.X + r.Width / 2f, r.Y + r.Height / 5f, r.X, r.Y + r.Height - r.Height / 5f);
                                g.DrawLine(p, r.X - 0.5f + r.Width / 2f, r.Y + r.Height / 5f, r.X + r.Width, r.Y + r.Height - r.Height / 5f);
                            }
                        }
                        else {
                            r.X -= 0.5f;
                            // Horizontal XP chevron: with flag false its tip is at three quarters
                            // of the width, so it points right; with flag true the tip is at one
                            // quarter, so it points left.
                            if (flag==false) {                                
                                g.DrawLine(p, r.X + r.Width - r.Width / 4f, r.Y + r.Height / 2f, r.X + r.Width / 4f, r.Y);
                                g.DrawLine(p, r.X + r.Width - r.Width / 4f, r.Y - 0.5f + r.Height / 2f, r.X + r.Width / 4f, r.Y + r.Height);
                            }
                            else {
                                g.DrawLine(p, r.X + r.Width / 4f, r.Y + r.Height / 2f, r.X + r.Width  - r.Width / 4f, r.Y);
                                g.DrawLine(p, r.X + r.Width / 4f, r.Y - 0.5f + r.Height / 2f, r.X + r.Width - r.Width / 4f, r.Y + r.Height);
                            }
                       }
                    }
                    else {
                        // With flag true the filled triangle points left (horizontal) or down
                        // (vertical), the same directions as the XP chevrons. For the 12x12 r
                        // above, vertical with flag true gives the points (8,11), (2,5) and
                        // (14,5).
                        if (btnOrientation == Orientation.Horizontal) {
                            if (flag) {
                                pts = new PointF[3] { new PointF(r.X + r.Width / 4f, r.Y + r.Height / 2f), new PointF(r.X + r.Width - r.Width / 4f, r.Y), new PointF(r.X + r.Width - r.Width / 4f, r.Y + r.Height) };
                            }
                            else {
                                pts = new PointF[3] { new PointF(r.X + r.Width - r.Width / 4f, r.Y + r.Height / 2f), new PointF(r.X + r.Width / 4f, r.Y), new PointF(r.X + r.Width / 4f, r.Y + r.Height) };
                            }
                        }
                        else {
                            if (flag) {
                                pts = new PointF[3] { new PointF(r.X + r.Width / 2f, r.Y + r.Height - r.Height / 4f), new PointF(r.X, r.Y + r.Height / 4f), new PointF(r.X + r.Width, r.Y + r.Height / 4f) };
                            }
                            else {
                                pts = new PointF[3] { new PointF(r.X + r.Width / 2f, r.Y + r.Height / 4f), new PointF(r.X + r.Width, r.Y + r.Height - r.Height / 4f), new PointF(r.X, r.Y + r.Height - r.Height / 4f) };
                            }
                        }
                        // The path holds three open points; FillPath fills an open figure as if it
                        // were closed, so a solid triangle is drawn.
                        gPath.AddLines(pts);
                        g.FillPath(b, gPath);
                    }
                    break;
                case CommandButtonType.CollapseUp:
                    // Inflating by one takes back half of the earlier deflation, so the triangle
                    // sits one pixel inside faceRect.
                    r.Inflate(1, 1);
                    // In a vertical button the triangle's tip is at the left quarter mark, so it
                    // points left; in a horizontal button the tip is at the top, so it points up.
                    if (btnOrientation == Orientation.Vertical) {
                        pts = new PointF[3] { new PointF(r.X + r.Width / 4f, r.Y + r.Height / 2f),
						new PointF(r.X + r.Width - r.Width / 4f, r.Y), new PointF(r.X + r.Width - r.Width / 4f, r.Y + r.Height) };
                    }
                    else {
                        pts = new PointF[3] { new PointF(r.X + r.Width / 2f, r.Y + r.Height / 4f), new PointF(r.X, 
						r.Y + r.Height - r.Height / 4f), new PointF(r.X + r.Width, r.Y + r.Height - r.Height / 4f) };
                    }
                    gPath.AddLines(pts);
                    g.FillPath(b, gPath);
                    break;
                case CommandButtonType.CollapseDown:
                    r.Inflate(1, 1);
                    // The mirror image of CollapseUp: it points right in a vertical button and
                    // down in a horizontal one.
                    if (btnOrientation == Orientation.Vertical) {
                        pts = new PointF[3] { new PointF(r.X + r.Width - r.Width / 4f, r.Y + r.Height / 2f),new PointF(r.X + r.Width / 4f, r.Y), 
						new PointF(r.X + r.Width / 4f, r.Y + r.Height) };
                    }
                    else pts = new PointF[3] { 
						new PointF(r.X + r.Width / 2f, r.Y + r.Height - r.Height / 4f), 
						new PointF(r.X, r.Y + r.Height / 4f), new PointF(r.X + r.Width, r.Y + r.Height / 4f) };
                    gPath.AddLines(pts);
                    g.FillPath(b, gPath);
                    break;
                case CommandButtonType.MoveNext:
                    // A single chevron made of two strokes that meet at the same tip; one stroke
                    // starts a pixel to one side of the other. Vertical buttons point down, with
                    // the tip at two thirds of the height. Horizontal buttons point right.
                    if (btnOrientation == Orientation.Vertical) {
                        g.DrawLine(p, new PointF(r.X + r.Width / 2, r.Y + 2 * r.Height / 3), new PointF(r.X + 2.5f, r.Y + r.Height / 3));
                        g.DrawLine(p, new PointF(r.X + r.Width / 2 - 1, r.Y + 2 * r.Height / 3), new PointF(r.X + r.Width - 3.5f, r.Y + r.Height / 3));
                    }
                    else {
                        g.DrawLine(p, new PointF(r.X + 2 * r.Width / 3, r.Y + r.Height / 2), new PointF(r.X + r.Width / 3, r.Y + 2.5f));
                        g.DrawLine(p, new PointF(r.X + 2 * r.Width / 3, r.Y + r.Height / 2 - 1), new PointF(r.X + r.Width / 3, r.Y + r.Height - 3.5f));
                    }
                    break;
                case CommandButtonType.MoveNextLarge:
                    // Two stacked chevrons pointing down (vertical) or right (horizontal). The
                    // first tip is 2 pixels in from the bottom or right edge. The second chevron
                    // is drawn one third of the size plus half a pixel further back.
                    if (btnOrientation == Orientation.Vertical) {
                        g.DrawLine(p, new PointF(r.X + r.Width / 2f, r.Y + r.Height - 2), new PointF(r.X + 2.5f, r.Y + r.Height - 2 - r.Height / 3f));
                        g.DrawLine(p, new PointF(r.X + r.Width / 2f - 1, r.Y + r.Height - 2), new PointF(r.X + r.Width - 3.5f, r.Y + r.Height - 2 - r.Height / 3f));
                        g.DrawLine(p, new PointF(r.X + r.Width / 2f, r.Y + r.Height - 2.5f - r.Height / 3f), new PointF(r.X + 2.5f, r.Y + r.Height - 2.5f - 2 * r.Height / 3f));
                        g.DrawLine(p, new PointF(r.X + r.Width / 2f - 1, r.Y + r.Height - 2.5f - r.Height / 3f), new PointF(r.X + r.Width - 3.5f, r.Y + r.Height - 2.5f - 2 * r.Height / 3f));
                    }
                    else {
                        g.DrawLine(p, new PointF(r.X + r.Width - 2, r.Y + r.Height / 2f), new PointF(r.X + r.Width - 2 - r.Width / 3f, r.Y + 2.5f));
                        g.DrawLine(p, new PointF(r.X + r.Width - 2, r.Y + r.Height / 2f - 1), new PointF(r.X + r.Width - 2 - r.Width / 3f, r.Y + r.Height - 3.5f));
                        g.DrawLine(p, new PointF(r.X + r.Width - 2.5f - r.Width / 3f, r.Y + r.Height / 2f), new PointF(r.X + r.Width - 2.5f - 2 * r.Width / 3f, r.Y + 2.5f));
                        g.DrawLine(p, new PointF(r.X + r.Width - 2.5f - r.Width / 3f, r.Y + r.Height / 2f - 1), new PointF(r.X + r.Width - 2.5f - 2 * r.Width / 3f, r.Y + r.Height - 3.5f));
                    }
                    break;
                case CommandButtonType.MovePrev:
                    // Moves the glyph one pixel left. Then it draws the mirror of MoveNext: a
                    // chevron pointing up in vertical buttons and left in horizontal ones.
                    r.X--;
                    if (btnOrientation == Orientation.Vertical) {
                        g.DrawLine(p, new PointF(r.X + r.Width / 2, r.Y + r.Height / 3), new PointF(r.X + 2.5f, r.Y + 2 * r.Height / 3));
                        g.DrawLine(p, new PointF(r.X + r.Width / 2 - 1, r.Y + r.Height / 3), new PointF(r.X + r.Width - 3.5f, r.Y + 2 * r.Height / 3));
                    }
                    else {
                        g.DrawLine(p, new PointF(r.X + r.Width / 3, r.Y + r.Height / 2), new PointF(r.X + 2 * r.Width / 3, r.Y + 2.5f));
                        g.DrawLine(p, new PointF(r.X + r.Width / 3, r.Y + r.Height / 2 - 1), new PointF(r.X + 2 * r.Width / 3, r.Y + r.Height - 3.5f));
                    }
                    break;
                case CommandButtonType.MovePrevLarge:
                    // The mirror of MoveNextLarge, after the same one-pixel left move. It draws
                    // double chevrons pointing up or left, with the first tip 2 pixels in from the
                    // top or left edge.
                    r.X--;
                    if (btnOrientation == Orientation.Vertical) {
                        g.DrawLine(p, new PointF(r.X + r.Width / 2f, r.Y + 2), new PointF(r.X + 2.5f, r.Y + 2 + r.Height / 3f));
                        g.DrawLine(p, new PointF(r.X + r.Width / 2f - 1, r.Y + 2), new PointF(r.X + r.Width - 3.5f, r.Y + 2 + r.Height / 3f));
                        g.DrawLine(p, new PointF(r.X + r.Width / 2f, r.Y + 2.5f + r.Height / 3f), new PointF(r.X + 2.5f, r.Y + 2.5f + 2 * r.Height / 3f));
                        g.DrawLine(p, new PointF(r.X + r.Width / 2f - 1, r.Y + 2.5f + r.Height / 3f), new PointF(r.X + r.Width - 3.5f, r.Y + 2.5f + 2 * r.Height / 3f));
                    }
                    else {
                        g.DrawLine(p, new PointF(r.X + 2, r.Y + r.Height / 2f), new PointF(r.X + 2 + r.Width / 3f, r.Y + 2.5f));
                        g.DrawLine(p, new PointF(r.X + 2, r.Y + r.Height / 2f - 1), new PointF(r.X + 2 + r.Width / 3f, r.Y + r.Height - 3.5f));
                        g.DrawLine(p, new PointF(r.X + 2.5f + r.Width / 3f, r.Y + r.Height / 2f), new PointF(r.X + 2.5f + 2 * r.Width / 3f, r.Y + 2.5f));
                        g.DrawLine(p, new PointF(r.X + 2.5f + r.Width / 3f, r.Y + r.Height / 2f - 1), new PointF(r.X + 2.5f + 2 * r.Width / 3f, r.Y + r.Height - 3.5f));
                    }
                    break;
                case CommandButtonType.SplitCollapse:
                    r.Inflate(1, 1);
                    // The direction mapping differs from Arrow here. Vertical buttons get a double
                    // chevron pointing left (flag true) or right (flag false). Horizontal buttons
                    // get one pointing up (flag true) or down (flag false).
                    if (btnOrientation == Orientation.Vertical) {
                        if (flag) {
                            // The margin is 1.5/9 of the size. For example, with r 14 wide the
                            // left tip is about 2.33 pixels in, and each chevron is 14/3 ≈ 4.67
                            // wide.
                            g.DrawLine(p, new PointF(r.X + 1.5f * r.Width / 9f, r.Y + r.Height / 2), new PointF(r.X + 1.5f * r.Width / 9f + r.Width / 3f, r.Y + 1.5f * r.Height / 9f));
                            g.DrawLine(p, new PointF(r.X + 1.5f * r.Width / 9f, r.Y + r.Height / 2), new PointF(r.X + 1.5f * r.Width / 9f + r.Width / 3f, r.Y + r.Height - 1.5f * r.Height / 9f));
                            g.DrawLine(p, new PointF(r.X + 1.5f * r.Width / 9f + r.Width / 3f, r.Y + r.Height / 2), new PointF(r.X + 1.5f * r.Width / 9f + 2 * r.Width / 3f, r.Y + 1.5f * r.Height / 9f));
                            g.DrawLine(p, new PointF(r.X + 1.5f * r.Width / 9f + r.Width / 3f, r.Y + r.Height / 2), new PointF(r.X + 1.5f * r.Width / 9f + 2 * r.Width / 3f, r.Y + r.Height - 1.5f * r.Height / 9f));
                        }
                        else {
                            g.DrawLine(p, new PointF(r.X + r.Width - 2.5f, r.Y + r.Height / 2), new PointF(r.X + r.Width - 2.5f - r.Width / 3f, r.Y + 2.5f));
                            g.DrawLine(p, new PointF(r.X + r.Width - 2.5f, r.Y + r.Height / 2), new PointF(r.X + r.Width - 2.5f - r.Width / 3f, r.Y + r.Height - 2.5f));
                            g.DrawLine(p, new PointF(r.X + r.Width - 2.5f - r.Width / 3f, r.Y + r.Height / 2), new PointF(r.X + r.Width - 2.5f - 2 * r.Width / 3f, r.Y + 2.5f));
                            g.DrawLine(p, new PointF(r.X + r.Width - 2.5f - r.Width / 3f, r.Y + r.Height / 2), new PointF(r.X + r.Width - 2.5f - 2 * r.Width / 3f, r.Y + r.Height - 2.5f));
                        }
                    }
                    else {
                        if (!flag) {
                            g.DrawLine(p, new PointF(r.X + r.Width / 2f, r.Y + r.Height - 2.5f), new PointF(r.X + 2.5f, r.Y + r.Height - 2.5f - r.Height / 3f));
                            g.DrawLine(p, new PointF(r.X + r.Width / 2f, r.Y + r.Height - 2.5f), new PointF(r.X + r.Width - 2.5f, r.Y + r.Height - 2.5f - r.Height / 3f));
                            g.DrawLine(p, new PointF(r.X + r.Width / 2f, r.Y + r.Height - 2.5f - r.Height / 3f), new PointF(r.X + 2.5f, r.Y + r.Height - 2.5f - 2 * r.Height / 3f));
                            g.DrawLine(p, new PointF(r.X + r.Width / 2f, r.Y + r.Height - 2.5f - r.Height / 3f), new PointF(r.X + r.Width - 2.5f, r.Y + r.Height - 2.5f - 2 * r.Height / 3f));
                        }
                        else {
                            g.DrawLine(p, new PointF(r.X + r.Width / 2f, r.Y + 1.5f * r.Height / 9f), new PointF(r.X + 1.5f * r.Width / 9f, r.Y + 1.5f * r.Height / 9f + r.Height / 3f));
                            g.DrawLine(p, new PointF(r.X + r.Width / 2f, r.Y + 1.5f * r.Height / 9f), new PointF(r.X + r.Width - 1.5f * r.Width / 9f, r.Y + 1.5f * r.Height / 9f + r.Height / 3f));
                            g.DrawLine(p, new PointF(r.X + r.Width / 2f, r.Y + 1.5f * r.Height / 9f + r.Height / 3f), new PointF(r.X + 1.5f * r.Width / 9f, r.Y + 1.5f * r.Height / 9f + 2 * r.Height / 3f));
                            g.DrawLine(p, new PointF(r.X + r.Width / 2f, r.Y + 1.5f * r.Height / 9f + r.Height / 3f), new PointF(r.X + r.Width - 1.5f * r.Width / 9f, r.Y + 1.5f * r.Height / 9f + 2 * r.Height / 3f));
                        }
                    }
                    break;
                case CommandButtonType.SplitHorizontal:
                case CommandButtonType.SplitVertical:
                    // Both split types draw a one-pixel rectangle with default smoothing, then one
                    // middle line inset by offset. The middle line is horizontal for
                    // SplitHorizontal and vertical for SplitVertical.
                    r.Inflate(-1, -1);
                    p.Width = 1;
                    g.SmoothingMode = SmoothingMode.Default;
                    g.DrawRectangle(p, r.X, r.Y, r.Width, r.Height);
                    // The second deflation keeps the middle line inside the rectangle outline.
                    r.Inflate(-1, -1);
                    if (type == CommandButtonType.SplitHorizontal) {
                        g.DrawLine(p, r.X + offset, r.Y + (r.Height / 2), r.X + r.Width - offset, r.Y + (r.Height / 2));
                    }
                    else
                        g.DrawLine(p, r.X + (r.Width / 2), r.Y + offset, r.X + (r.Width / 2), r.Y + r.Height - offset);
                    g.SmoothingMode = oldM;
                    break;
                case CommandButtonType.SwapButton:
                    // Two small arrows, each a filled head plus a one-pixel shaft, one in each
                    // half of r. Vertical buttons split r into top and bottom halves: the top
                    // arrow points left and the bottom one points right. Horizontal buttons split
                    // r into left and right halves: the left arrow points up and the right one
                    // points down.
                    p.Width = 1;
                    if (btnOrientation == Orientation.Vertical) {
                        r.Y -= 0.5f;
                        r.Height /= 2;
                        pts = new PointF[3] { new PointF(r.X, r.Y + r.Height / 2), new PointF(r.X + r.Width / 2 - 1, r.Y + r.Height), new PointF(r.X + r.Width / 2 - 1, r.Y) };
                        gPath.AddLines(pts);
                        g.FillPath(b, gPath);
                        g.DrawLine(p, new PointF(r.X + r.Width / 2 - 1, r.Y + r.Height / 2), new PointF(r.X + r.Width - 2, r.Y + r.Height / 2));

                        // Move to the second half of r, leaving a one-pixel gap. For example, a
                        // half height of 5.5 at Y 1.5 moves r to Y 8.
                        r.Y += r.Height + 1;
                        pts = new PointF[3] { new PointF(r.X + r.Width, r.Y + r.Height / 2), new PointF(r.X + r.Width / 2 + 1, r.Y), new PointF(r.X + r.Width / 2 + 1, r.Y + r.Height) };
                        // Reset clears the first triangle, so the second fill covers only the new
                        // head. Without it, AddLines would add the new points to the same figure.
                        gPath.Reset();
                        gPath.AddLines(pts);
                        g.FillPath(b, gPath);
                        g.DrawLine(p, new PointF(r.X + 2, r.Y + r.Height / 2), new PointF(r.X + r.Width / 2 + 1, r.Y + r.Height / 2));
                    }
                    else {
                        // The horizontal layout is the vertical one turned a quarter turn: the
                        // width is halved instead of the height.
                        r.X -= 0.5f;
                        r.Width /= 2;
                        pts = new PointF[3] { new PointF(r.X + r.Width / 2, r.Y), new PointF(r.X + r.Width, r.Y + r.Height / 2 - 1), new PointF(r.X, r.Y + r.Height / 2 - 1) };
                        gPath.AddLines(pts);
                        g.FillPath(b, gPath);
                        g.DrawLine(p, new PointF(r.X + r.Width / 2, r.Y + r.Height / 2 - 1), new PointF(r.X + r.Width / 2, r.Y + r.Height - 2));

                        r.X += r.Width + 1;
                        pts = new PointF[3] { new PointF(r.X + r.Width / 2, r.Y + r.Height), new PointF(r.X, r.Y + r.Height / 2 + 1), new PointF(r.X + r.Width, r.Y + r.Height / 2 + 1) };
                        gPath.Reset();
                        gPath.AddLines(pts);
                        g.FillPath(b, gPath);
                        g.DrawLine(p, new PointF(r.X + r.Width / 2, r.Y + 2), new PointF(r.X + r.Width / 2, r.Y + r.Height / 2 + 1));
                    }
                    break;

                case CommandButtonType.TabClose:
                    // Two diagonals of r, each inset by offset at both ends, form an X.
                    g.DrawLine(p, new PointF(r.X + offset, r.Y + offset), new PointF(r.X + r.Width - offset, r.Y + r.Height - offset));
                    g.DrawLine(p, new PointF(r.X + offset, r.Y + r.Height - offset), new PointF(r.X + r.Width - offset, r.Y + offset));
                    break;
                case CommandButtonType.TabScrollLeft:
                    // Filled triangle spanning the middle half of r. It points up (vertical) or
                    // left (horizontal) and is moved one pixel toward that direction.
                    if (btnOrientation == Orientation.Vertical) {
                        pts = new PointF[3] { new PointF(r.X + r.Width / 2, r.Y - 1 + r.Height / 4), new PointF(r.X + 3 * r.Width / 4, r.Y - 1 + 3 * r.Height / 4), new PointF(r.X + r.Width / 4, r.Y - 1 + 3 * r.Height / 4) };
                        gPath.AddLines(pts);
                        g.FillPath(b, gPath);
                    }
                    else {
                        pts = new PointF[3] { new PointF(r.X - 1 + r.Width / 4, r.Y + r.Height / 2), new PointF(r.X - 1 + 3 * r.Width / 4, r.Y + r.Height / 5), new PointF(r.X - 1 + 3 * r.Width / 4, r.Y + 4 * r.Height / 5) };
                        gPath.AddLines(pts);
                        g.FillPath(b, gPath);
                    }
                    break;
                case CommandButtonType.TabScrollRight:
                    // The opposite of TabScrollLeft: it points down or right and is moved one
                    // pixel the other way.
                    if (btnOrientation == Orientation.Vertical) {
                        pts = new PointF[3] { new PointF(r.X + r.Width / 2, r.Y + 1 + r.Height - r.Height / 4), new PointF(r.X + r.Width / 4, r.Y + 1 + r.Height - 3 * r.Height / 4), new PointF(r.X + 3 * r.Width / 4, r.Y + 1 + r.Height - 3 * r.Height / 4) };
                        gPath.AddLines(pts);
                        g.FillPath(b, gPath);
                    }
                    else {
                        pts = new PointF[3] { new PointF(r.X + 1 + r.Width - r.Width / 4, r.Y + r.Height / 2), new PointF(r.X + 1 + r.Width - 3 * r.Width / 4, r.Y + r.Height / 5), new PointF(r.X + 1 + r.Width - 3 * r.Width / 4, r.Y + 4 * r.Height / 5) };
                        gPath.AddLines(pts);
                        g.FillPath(b, gPath);
                    }
                    break;
                case CommandButtonType.TabSelector:
                    // A down-pointing triangle whose base lies across the middle of r, from one
                    // fifth to four fifths of the width, with its tip at four fifths of the
                    // height.
                    r.Inflate(1, 1);
                    pts = new PointF[3] { new PointF(r.X + r.Width / 2, r.Y + r.Height - r.Height / 5), new PointF(r.X + r.Width / 5, r.Y + r.Height / 2), new PointF(r.X + r.Width - r.Width / 5, r.Y + r.Height / 2) };
                    
                    // With flag true, a bar as wide as the triangle's base is drawn one fifth of
                    // r's height above that base.
                    if (flag==true) {
                        g.DrawLine(p, pts[1].X, pts[1].Y - (r.Height / 5f), pts[2].X, pts[1].Y - (r.Height / 5f));
                    }
                    
                    gPath.AddLines(pts);
                    g.FillPath(b, gPath);
                    break;
            }

            // The brush, pen and path belong to this method, so they are released before the
            // border is drawn.
            b.Dispose();
            p.Dispose();
            gPath.Dispose();
            // The border is drawn last so it lies over the gradient and the glyph. It is drawn on
            // all sides with a solid line, using the button's corner shape and border color.
            DrawBorder(g, rect, fStyle.BorderCornerShape, BorderVisibility.All, LineStyle.Solid, 2, cStyle.BorderColor, null);
        }

        /// <summary>
        /// Draws a check box whose text takes its alignment, color, font, shadow and rendering from
        /// the control's current styles. If ctrl is null, nothing is drawn and the styles are never
        /// read.
        /// </summary>
        public static void DrawCheckBox(Graphics g, CheckBox ctrl, CheckState value, string text, RectangleF rect, Point shiftPos, bool flag) {
            if (ctrl != null) {
                ControlColorStyle cStyle = ctrl.GetCurrentColorStyle();
                ControlFormatStyle fStyle = ctrl.GetCurrentFormatStyle();

                // A new TextStyle is built on every call. Only these five properties come from the
                // control; all others keep their default values.
                TextStyle tStyle = new TextStyle();
                tStyle.Alignment = fStyle.TextAlign;
                tStyle.TextColor = cStyle.TextColor;
                tStyle.Font = fStyle.Font;
                tStyle.ShadowColor = cStyle.TextShadowColor;
                tStyle.Rendering = fStyle.TextRendering;

                // The other arguments, including shiftPos and flag, are passed through unchanged.
                DrawCheckBox(g, ctrl, value, text, rect, shiftPos, tStyle, flag);
            }
        }
        /// <summary>
        /// Draws the check box into rect. Nothing is drawn unless ctrl is not null and rect has a
        /// positive size; flag controls only the background and border. The check box's own rectangles (display, client, check and
        /// text) are relative to the control and are moved by rect's position.
        /// </summary>
        public static void DrawCheckBox(Graphics g, CheckBox ctrl, CheckState value, string text, RectangleF rect, Point shiftPos, TextStyle tStyle, bool flag) {
            if (ctrl != null && rect.Width > 0 && rect.Height > 0) {
                // The rect's position is moved back by shiftPos before any control rectangle is
                // placed. For example, rect (100,50) with shiftPos (0,20) becomes (100,30).
                rect.X -= shiftPos.X;
                rect.Y -= shiftPos.Y;

                Rectangle backgroundRect = ctrl.GetDisplayRect();
                // The int casts truncate rect's fractional position. So the display and client
                // rectangles can sit up to one pixel away from the check and text rectangles,
                // which are moved by the full float values.
                backgroundRect.X += (int)rect.X;
                backgroundRect.Y += (int)rect.Y;

                Rectangle checkBoxClientRect = ctrl.GetClientRect();
                checkBoxClientRect.X += (int)rect.X;
                checkBoxClientRect.Y += (int)rect.Y;

                ControlColorStyle cStyle = ctrl.GetCurrentColorStyle();
                ControlFormatStyle fStyle = ctrl.GetCurrentFormatStyle();
                CheckBoxButtonStyle bStyle = ctrl.GetCurrentCheckButtonStyle();

                // With flag false, no background, background image or border is drawn; only the
                // check box and the text are.
                if (flag) {
                    RectangleF tmpRect = rect;
                    // The brush is sized one pixel larger on every side than the background it
                    // fills. The brush is disposed here because it is created in this method.
                    tmpRect.Inflate(1, 1);
                    Brush b = GetDrawingBrush(tmpRect, cStyle.BackColor, cStyle.BackFadeColor, cStyle.FillStyle);
                    DrawBackground(g, rect, b, fStyle.BorderCornerShape, fStyle.BorderCornerRadius, null);
                    b.Dispose();

                    // The background image is placed using the moved display and client
                    // rectangles, not rect itself.
                    DrawBackgroundImage(g, backgroundRect, checkBoxClientRect, ctrl.BackgroundImage, ctrl.BackgroundImageLayout, ctrl.BackgroundImageSpace, cStyle, fStyle);
                }

                // CheckBoxRect is relative to the control. With the earlier example, (4,3,13,13)
                // is drawn at (104,33).
                RectangleF cRect = ctrl.CheckBoxRect;
                cRect.X += rect.X;
                cRect.Y += rect.Y;

                Image chkImg = null;
                // Checked and Indeterminate have their own images. Unchecked, and any other value,
                // use UncheckedImage.
                switch (value) {
                    case CheckState.Checked:
                        chkImg = bStyle.CheckedImage;
                        break;
                    case CheckState.Indeterminate:
                        chkImg = bStyle.IndeterminateImage;
                        break;
                    default:
                        chkImg = bStyle.UncheckedImage;
                        break;
                }
                // A state image, if set, is drawn with an alpha value taken from the button
                // style's Transparency. A drawn check button is used only when that state has no
                // image.
                if (chkImg != null) {
                    DrawImage(g, cRect, chkImg, GetAlphaValue(bStyle.Transparency));
                }
                else {
                    // The check button is drawn with no extra shift, because cRect is already
                    // moved. Its look follows the control's visual style.
                    DrawCheckBoxButton(g, cRect, Point.Empty, bStyle, value, ctrl.VisualStyle);
                }

                // Null or empty text skips the text step, so the text rectangle is not used at
                // all.
                if (string.IsNullOrEmpty(text) == false) {
                    RectangleF tRect = ctrl.TextRect;
                    tRect.X += rect.X;
                    tRect.Y += rect.Y;

                    DrawText(g, text, tRect, Point.Empty, tStyle, false);
                }
                if (flag) {
                    // The border is drawn last, over the check box and the text, in a rect that is
                    // one pixel smaller in width and height than the background it frames.
                    rect.Width--;
                    rect.Height--;
                    DrawBorder(g, rect, fStyle.BorderCornerShape, fStyle.BorderVisibility, fStyle.BorderLineStyle, fStyle.BorderCornerRadius, cStyle.BorderColor, null);
                }
            }
        }
    }
}
