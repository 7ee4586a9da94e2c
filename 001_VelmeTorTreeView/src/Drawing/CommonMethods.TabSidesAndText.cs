/*
 * Draws tab outlines and styled text for the tree view's drawing helpers. Three private methods
 * draw the outline of a tab placed on the left, right or top of its content. Each traces the three
 * closed sides of the tab and leaves the side facing the content open. The TabShape picks the
 * outline, and a Squared corner shape turns curves into straight segments. Each one builds a
 * 1-pixel pen in the shape colour, draws straight edges with default smoothing, switches to
 * anti-aliasing before curves and slanted edges, then restores the caller's smoothing mode.
 * DrawText draws an aligned string with a texture or a solid brush, adds an optional one-pixel
 * shadow, then draws an optional underline sized from the measured text.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using VelmeTor.TreeView.Style;
using VelmeTor.TreeView.Containers;

namespace VelmeTor.TreeView.Drawing
{
    public partial class CommonMethods
    {
        /// <summary>
        /// Outlines a tab whose open side is at rect.X + rect.Width: the top edge runs from the
        /// right to the left side, down the left side, and back along the bottom. The shift
        /// (contentShift) is how far a slanted edge drops or rises across the tab. The radius sizes
        /// the rounded corners and bends the Bezier control points. Unlike the right and top
        /// variants, the rect width is used as given.
        /// </summary>
        private static void DrawTabLeft(Graphics g, RectangleF rect, int radius, TabShape shape, TabCornerShape cornerShape, Color shapeColor,
            float contentShift, bool visible)
        {
            // The variable is a Pen despite its name, and the using block disposes it after every
            // branch.
            using (Pen brush = new Pen(shapeColor, 1f))
            {
                // The caller's smoothing mode is saved here and put back after the switch.
                // Straight axis-aligned segments are drawn first with Default smoothing so they
                // stay crisp on whole pixels.
                SmoothingMode prevMode = g.SmoothingMode;
                g.SmoothingMode = SmoothingMode.Default;
                // This is the width and height of the square that bounds a quarter arc of the
                // given radius: radius 4 gives an 8 by 8 square.
                int arcSide = 2 * radius;
                float shift = contentShift;

                switch (shape)
                {
                    // Line draws a single horizontal stroke only when visible is true. It sits
                    // contentShift below the rect's bottom and is inset 2 px on the left and 4 px
                    // on the right. With X=0 and Width=20 it runs from x=2 to x=16.
                    case TabShape.Line:
                        if (visible)
                        {
                            g.DrawLine(brush, (float)(rect.X + 2), (float)(rect.Y + rect.Height + shift), (float)(rect.X + rect.Width - 4), (float)(rect.Y + rect.Height + shift));
                        }
                        break;
                    // This is a parallelogram. The top edge slopes down from the top-right corner
                    // to (X, Y+shift), and the bottom edge rises from the bottom-left corner to
                    // (X+W, Y+H-shift).
                    case TabShape.ParallelogrammicLeft:
                        if (cornerShape != TabCornerShape.Squared)
                        {
                            // This left edge starts where the top curve ends, at Y+shift, so the
                            // two pieces join.
                            g.DrawLine(brush, rect.X, rect.Y + shift, rect.X, rect.Y + rect.Height);
                            g.SmoothingMode = SmoothingMode.AntiAlias;

                            // The curve starts at the top-right corner, and its first control
                            // point repeats that corner so it leaves flat. Example with rect
                            // (0,0,20,30), shift 8 and radius 4: it runs from (20,0) with controls
                            // (20,0) and (2,2.5) to (0,8), because 5*(8-4)/8 = 2.5.
                            g.DrawBezier(brush, rect.X + rect.Width, rect.Y, rect.X + rect.Width, rect.Y,
                                rect.X + 2, rect.Y + 5 * (shift - radius) / 8, rect.X, rect.Y + shift);
                            // The same example gives start (0,30), controls (2,25) and (20,22),
                            // and end (20,22). The 25 comes from 30 - 3*(8+4)/8 - 0.5.
                            g.DrawBezier(brush, rect.X, rect.Y + rect.Height, rect.X + 2, rect.Y + rect.Height - 3 * (shift + radius) / 8 - 0.5f,
                                rect.X + rect.Width, rect.Y + rect.Height - shift, rect.X + rect.Width, rect.Y + rect.Height - shift);
                        }
                        else
                        {
                            // A Squared corner uses the same endpoints as the curved version but
                            // joins them with straight lines. The slanted ones need anti-aliasing.
                            g.SmoothingMode = SmoothingMode.AntiAlias;

                            g.DrawLine(brush, rect.X + rect.Width, rect.Y, rect.X, rect.Y + shift);
                            g.DrawLine(brush, rect.X, rect.Y + shift, rect.X, rect.Y + rect.Height);
                            g.DrawLine(brush, rect.X, rect.Y + rect.Height, rect.X + rect.Width, rect.Y + rect.Height - shift);
                        }
                        break;
                    // This mirrors ParallelogrammicLeft vertically. The top edge starts shift
                    // lower at the right and rises to the top-left corner. The left side stops
                    // shift above the bottom, and the bottom edge falls back to the bottom-right
                    // corner.
                    case TabShape.ParallelogrammicRight:
                        if (cornerShape != TabCornerShape.Squared)
                        {
                            g.DrawLine(brush, rect.X, rect.Y, rect.X, rect.Y + rect.Height - shift);
                            g.SmoothingMode = SmoothingMode.AntiAlias;

                            g.DrawBezier(brush, rect.X + rect.Width, rect.Y + shift, rect.X + rect.Width, rect.Y + shift,
                                rect.X + 2, rect.Y + shift - 3 * (shift + radius) / 8, rect.X, rect.Y);
                            g.DrawBezier(brush, rect.X, rect.Y + rect.Height - shift, rect.X + 2, rect.Y + rect.Height - 3 * (shift + radius) / 8,
                                rect.X + rect.Width, rect.Y + rect.Height, rect.X + rect.Width, rect.Y + rect.Height);
                        }
                        else
                        {
                            g.SmoothingMode = SmoothingMode.AntiAlias;

                            g.DrawLine(brush, rect.X + rect.Width, rect.Y + shift, rect.X, rect.Y);
                            g.DrawLine(brush, rect.X, rect.Y, rect.X, rect.Y + rect.Height - shift);
                            g.DrawLine(brush, rect.X, rect.Y + rect.Height - shift, rect.X + rect.Width, rect.Y + rect.Height);
                        }
                        break;
                    // This outline narrows toward the left. Both the top and bottom edges move in
                    // by shift, so the left side spans only Y+shift to Y+H-shift.
                    case TabShape.Trapezoidal:
                        if (cornerShape != TabCornerShape.Squared)
                        {
                            g.DrawLine(brush, rect.X, rect.Y + shift, rect.X, rect.Y + rect.Height - shift);
                            g.SmoothingMode = SmoothingMode.AntiAlias;

                            // Both control points move along the edge. With shift 8 and radius 4,
                            // (shift-radius)/4 = 1 and 5*(shift-radius)/8 = 2.5, so the top curve
                            // runs (20,0) → controls (18,1), (2,2.5) → (0,8).
                            g.DrawBezier(brush, rect.X + rect.Width, rect.Y, rect.X + rect.Width - 2, rect.Y + (shift - radius) / 4, rect.X + 2, rect.Y + 5 * (shift - radius) / 8, rect.X, rect.Y + shift);
                            g.DrawBezier(brush, rect.X, rect.Y + rect.Height - shift, rect.X + 2, rect.Y + rect.Height - 5 * (shift - radius) / 8, rect.X + rect.Width - 2, rect.Y + rect.Height - (shift - radius) / 4, rect.X + rect.Width, rect.Y + rect.Height);
                        }
                        else
                        {
                            g.SmoothingMode = SmoothingMode.AntiAlias;

                            g.DrawLine(brush, rect.X + rect.Width, rect.Y, rect.X, rect.Y + shift);
                            g.DrawLine(brush, rect.X, rect.Y + shift, rect.X, rect.Y + rect.Height - shift);
                            g.DrawLine(brush, rect.X, rect.Y + rect.Height - shift, rect.X + rect.Width, rect.Y + rect.Height);
                        }
                        break;
                    // TrapezoidalLeft slants only the top edge. The bottom-left corner is a
                    // rounded quarter arc, or a square corner when Squared.
                    case TabShape.TrapezoidalLeft:
                        if (cornerShape != TabCornerShape.Squared)
                        {
                            // The left edge stops radius above the bottom, and the bottom edge
                            // starts radius in from the left. The quarter arc fills the gap
                            // between these two ends.
                            g.DrawLine(brush, rect.X, rect.Y + shift, rect.X, rect.Y + rect.Height - radius);
                            g.DrawLine(brush, rect.X + radius, rect.Y + rect.Height, rect.X + rect.Width, rect.Y + rect.Height);
                            g.SmoothingMode = SmoothingMode.AntiAlias;

                            g.DrawBezier(brush, rect.X + rect.Width, rect.Y, rect.X + rect.Width - 2, rect.Y + shift / 4, rect.X + 2, rect.Y + 5 * shift / 8, rect.X, rect.Y + shift);
                            // GDI+ measures angles clockwise from the positive x axis, with y
                            // pointing down. Start 90 with sweep 90 therefore traces from the
                            // bottom of the bounding square to its left side, which is the
                            // bottom-left corner.
                            g.DrawArc(brush, rect.X, rect.Y + rect.Height - arcSide, arcSide, arcSide, 90, 90);
                        }
                        else
                        {
                            g.SmoothingMode = SmoothingMode.AntiAlias;

                            g.DrawLine(brush, rect.X + rect.Width, rect.Y, rect.X, rect.Y + shift);
                            g.DrawLine(brush, rect.X, rect.Y + shift, rect.X, rect.Y + rect.Height);
                            g.DrawLine(brush, rect.X, rect.Y + rect.Height, rect.X + rect.Width, rect.Y + rect.Height);
                        }
                        break;
                    // TrapezoidalRight is the reverse of TrapezoidalLeft. The top-left corner is
                    // rounded and the bottom edge slants up to the left by shift.
                    case TabShape.TrapezoidalRight:
                        if (cornerShape != TabCornerShape.Squared)
                        {
                            g.DrawLine(brush, rect.X + rect.Width, rect.Y, rect.X + radius, rect.Y);
                            g.DrawLine(brush, rect.X, rect.Y + radius, rect.X, rect.Y + rect.Height - shift);
                            g.SmoothingMode = SmoothingMode.AntiAlias;

                            // An arc from 180 through 270 runs from the left side of its square to
                            // the top. This joins the left edge at Y+radius with the top edge at
                            // X+radius.
                            g.DrawArc(brush, rect.X, rect.Y, arcSide, arcSide, 180, 90);
                            g.DrawBezier(brush, rect.X, rect.Y + rect.Height - shift, rect.X + 2, rect.Y + rect.Height - 5 * shift / 8, rect.X + rect.Width - 2, rect.Y + rect.Height - shift / 4, rect.X + rect.Width, rect.Y + rect.Height);
                        }
                        else
                        {
                            g.SmoothingMode = SmoothingMode.AntiAlias;

                            g.DrawLine(brush, rect.X + rect.Width, rect.Y, rect.X, rect.Y);
                            g.DrawLine(brush, rect.X, rect.Y, rect.X, rect.Y + rect.Height - shift);
                            g.DrawLine(brush, rect.X, rect.Y + rect.Height - shift, rect.X + rect.Width, rect.Y + rect.Height);
                        }
                        break;
                    // Any other TabShape value draws a plain three-sided rectangle. Without
                    // Squared, the top-left and bottom-left corners get quarter arcs of the given
                    // radius.
                    default:
                        if (cornerShape == TabCornerShape.Squared)
                        {
                            g.DrawLine(brush, rect.X + rect.Width, rect.Y, rect.X, rect.Y);
                            g.DrawLine(brush, rect.X, rect.Y, rect.X, rect.Y + rect.Height);
                            g.DrawLine(brush, rect.X, rect.Y + rect.Height, rect.X + rect.Width, rect.Y + rect.Height);
                        }
                        else
                        {
                            g.DrawLine(brush, rect.X + rect.Width, rect.Y, rect.X + radius, rect.Y);
                            g.DrawLine(brush, rect.X, rect.Y + radius, rect.X, rect.Y + rect.Height - radius);
                            // The bottom edge and the lower arc both sit 0.25 px below the rect's
                            // bottom, so they still meet each other.
                            g.DrawLine(brush, rect.X + radius, rect.Y + rect.Height + 0.25f, rect.X + rect.Width, rect.Y + rect.Height + 0.25f);
                            g.SmoothingMode = SmoothingMode.AntiAlias;

                            g.DrawArc(brush, rect.X, rect.Y, arcSide, arcSide, 180, 90);
                            g.DrawArc(brush, rect.X, rect.Y + rect.Height - arcSide + 0.25f, arcSide, arcSide, 90, 90);
                        }
                        break;
                }
                // The smoothing mode is restored here, after whichever branch ran, before the pen
                // is disposed.
                g.SmoothingMode = prevMode;
            }
        }
        /// <summary>
        /// This mirrors DrawTabLeft horizontally. The closed side is at rect.X + rect.Width and the
        /// open side is at rect.X. Each x offset that DrawTabLeft adds from the left is subtracted
        /// from the right edge here, so control points sit at X+W-2 instead of X+2.
        /// </summary>
        private static void DrawTabRight(Graphics g, RectangleF rect, int radius, TabShape shape, TabCornerShape cornerShape, Color shapeColor,
            float contentShift, bool visible)
        {
            using (Pen brush = new Pen(shapeColor, 1f))
            {
                SmoothingMode prevMode = g.SmoothingMode;
                g.SmoothingMode = SmoothingMode.Default;
                int arcSide = 2 * radius;
                float shift = contentShift;
                // rect is a struct passed by value, so narrowing it does not affect the caller.
                // Subtracting 1 puts the vertical edge at X+Width on the last pixel column of the
                // original rectangle, not one column past it.
                rect.Width -= 1;

                switch (shape)
                {
                    case TabShape.Line:
                        if (visible)
                        {
                            g.DrawLine(brush, (float)(rect.X + 2), (float)(rect.Y + rect.Height + shift), (float)(rect.X + rect.Width - 4), (float)(rect.Y + rect.Height + shift));
                        }
                        break;
                    // The vertical edge runs down the right side from Y+shift. The top curve
                    // leaves the top-left corner and bends down to (X+W, Y+shift), the mirror
                    // image of the left-tab curve.
                    case TabShape.ParallelogrammicLeft:
                        if (cornerShape != TabCornerShape.Squared)
                        {
                            g.DrawLine(brush, (float)(rect.X + rect.Width), (float)(rect.Y + shift), (float)(rect.X + rect.Width), (float)(rect.Y + rect.Height));
                            g.SmoothingMode = SmoothingMode.AntiAlias;

                            g.DrawBezier(brush, rect.X, rect.Y, rect.X, rect.Y,
                                rect.X + rect.Width - 2, rect.Y + 5 * (shift - radius) / 8, rect.X + rect.Width, rect.Y + shift);
                            g.DrawBezier(brush, rect.X + rect.Width, rect.Y + rect.Height, rect.X + rect.Width - 2, rect.Y + rect.Height - 3 * (shift + radius) / 8 - 0.5f,
                                rect.X, rect.Y + rect.Height - shift, rect.X, rect.Y + rect.Height - shift);
                        }
                        else
                        {
                            g.SmoothingMode = SmoothingMode.AntiAlias;

                            g.DrawLine(brush, rect.X, rect.Y, rect.X + rect.Width, rect.Y + shift);
                            g.DrawLine(brush, (float)(rect.X + rect.Width), (float)(rect.Y + shift), (float)(rect.X + rect.Width), (float)(rect.Y + rect.Height));
                            g.DrawLine(brush, rect.X + rect.Width, rect.Y + rect.Height, rect.X, rect.Y + rect.Height - shift);
                        }
                        break;
                    case TabShape.ParallelogrammicRight:
                        if (cornerShape != TabCornerShape.Squared)
                        {
                            g.DrawLine(brush, rect.X + rect.Width, rect.Y, rect.X + rect.Width, rect.Y + rect.Height - shift);
                            g.SmoothingMode = SmoothingMode.AntiAlias;

                            g.DrawBezier(brush, rect.X, rect.Y + shift, rect.X, rect.Y + shift,
                                rect.X + rect.Width - 2, rect.Y + shift - 3 * (shift + radius) / 8, rect.X + rect.Width, rect.Y);
                            g.DrawBezier(brush, rect.X + rect.Width, rect.Y + rect.Height - shift, rect.X + rect.Width - 2, rect.Y + rect.Height - 3 * (shift + radius) / 8,
                                rect.X, rect.Y + rect.Height, rect.X, rect.Y + rect.Height);
                        }
                        else
                        {
                            g.SmoothingMode = SmoothingMode.AntiAlias;

                            g.DrawLine(brush, rect.X, rect.Y + shift, rect.X + rect.Width, rect.Y);
                            g.DrawLine(brush, rect.X + rect.Width, rect.Y, rect.X + rect.Width, rect.Y + rect.Height - shift);
                            g.DrawLine(brush, rect.X + rect.Width, rect.Y + rect.Height - shift, rect.X, rect.Y + rect.Height);
                        }
                        break;
                    case TabShape.Trapezoidal:
                        if (cornerShape != TabCornerShape.Squared)
                        {
                            g.DrawLine(brush, (float)(rect.X + rect.Width), (float)(rect.Y + shift), (float)(rect.X + rect.Width), (float)(rect.Y + rect.Height - shift));
                            g.SmoothingMode = SmoothingMode.AntiAlias;

                            g.DrawBezier(brush, rect.X, rect.Y, rect.X + 2, rect.Y + (shift - radius) / 4, rect.X + rect.Width - 2, rect.Y + 5 * (shift - radius) / 8, rect.X + rect.Width, rect.Y + shift);
                            g.DrawBezier(brush, rect.X + rect.Width, rect.Y + rect.Height - shift, rect.X + rect.Width - 2, rect.Y + rect.Height - 5 * (shift - radius) / 8, rect.X + 2, rect.Y + rect.Height - (shift - radius) / 4, rect.X, rect.Y + rect.Height);
                        }
                        else
                        {
                            g.SmoothingMode = SmoothingMode.AntiAlias;

                            g.DrawLine(brush, rect.X, rect.Y, rect.X + rect.Width, rect.Y + shift);
                            g.DrawLine(brush, (float)(rect.X + rect.Width), (float)(rect.Y + shift), (float)(rect.X + rect.Width), (float)(rect.Y + rect.Height - shift));
                            g.DrawLine(brush, rect.X + rect.Width, rect.Y + rect.Height - shift, rect.X, rect.Y + rect.Height);
                        }
                        break;
                    case TabShape.TrapezoidalLeft:
                        if (cornerShape != TabCornerShape.Squared)
                        {
                            g.DrawLine(brush, (float)(rect.X + rect.Width), (float)(rect.Y + shift), (float)(rect.X + rect.Width), (float)(rect.Y + rect.Height - radius));
                            g.DrawLine(brush, rect.X + rect.Width - radius, rect.Y + rect.Height, rect.X, rect.Y + rect.Height);
                            g.SmoothingMode = SmoothingMode.AntiAlias;

                            g.DrawBezier(brush, rect.X, rect.Y, rect.X + 2, rect.Y + shift / 4, rect.X + rect.Width - 2, rect.Y + 5 * shift / 8, rect.X + rect.Width, rect.Y + shift);
                            // Start 0 with sweep 90 runs from the right side of the bounding
                            // square to its bottom. This rounds the bottom-right corner between
                            // the right edge ending at Y+H-radius and the bottom edge starting at
                            // X+W-radius.
                            g.DrawArc(brush, rect.X + rect.Width - arcSide, rect.Y + rect.Height - arcSide, arcSide, arcSide, 0, 90);
                        }
                        else
                        {
                            g.SmoothingMode = SmoothingMode.AntiAlias;

                            g.DrawLine(brush, rect.X, rect.Y, rect.X + rect.Width, rect.Y + shift);
                            g.DrawLine(brush, (float)(rect.X + rect.Width), (float)(rect.Y + shift), (float)(rect.X + rect.Width), (float)(rect.Y + rect.Height));
                            g.DrawLine(brush, rect.X + rect.Width, rect.Y + rect.Height, rect.X, rect.Y + rect.Height);
                        }
                        break;
                    case TabShape.TrapezoidalRight:
                        if (cornerShape != TabCornerShape.Squared)
                        {
                            g.DrawLine(brush, rect.X, rect.Y, rect.X + rect.Width - radius, rect.Y);
                            g.DrawLine(brush, (float)(rect.X + rect.Width), (float)(rect.Y + radius), (float)(rect.X + rect.Width), (float)(rect.Y + rect.Height - shift));
                            g.SmoothingMode = SmoothingMode.AntiAlias;

                            // Start 270 with sweep 90 runs from the top of the square to its right
                            // side. This rounds the top-right corner.
                            g.DrawArc(brush, rect.X + rect.Width - arcSide, rect.Y, arcSide, arcSide, 270, 90);
                            g.DrawBezier(brush, rect.X + rect.Width, rect.Y + rect.Height - shift, rect.X + rect.Width - 2, rect.Y + rect.Height - 5 * shift / 8, rect.X + 2, rect.Y + rect.Height - shift / 4, rect.X, rect.Y + rect.Height);
                        }
                        else
                        {
                            g.SmoothingMode = SmoothingMode.AntiAlias;

                            g.DrawLine(brush, rect.X, rect.Y, rect.X + rect.Width, rect.Y);
                            g.DrawLine(brush, rect.X + rect.Width, rect.Y, rect.X + rect.Width, rect.Y + rect.Height - shift);
                            g.DrawLine(brush, rect.X + rect.Width, rect.Y + rect.Height - shift, rect.X, rect.Y + rect.Height);
                        }

                        break;
                    default:
                        if (cornerShape == TabCornerShape.Squared)
                        {
                            g.DrawLine(brush, rect.X, rect.Y, rect.X + rect.Width, rect.Y);
                            g.DrawLine(brush, rect.X + rect.Width, rect.Y, rect.X + rect.Width, rect.Y + rect.Height);
                            g.DrawLine(brush, rect.X + rect.Width, rect.Y + rect.Height, rect.X, rect.Y + rect.Height);
                        }
                        else
                        {
                            g.DrawLine(brush, rect.X, rect.Y, rect.X + rect.Width - radius, rect.Y);
                            g.DrawLine(brush, (float)(rect.X + rect.Width), (float)(rect.Y + radius), (float)(rect.X + rect.Width), (float)(rect.Y + rect.Height - radius));
                            // As in the left variant, the bottom edge and the bottom-right arc are
                            // both lowered by 0.25 px so their ends still coincide.
                            g.DrawLine(brush, rect.X + rect.Width - radius, rect.Y + rect.Height + 0.25f, rect.X, rect.Y + rect.Height + 0.25f);
                            g.SmoothingMode = SmoothingMode.AntiAlias;

                            g.DrawArc(brush, rect.X + rect.Width - arcSide, rect.Y, arcSide, arcSide, 270, 90);
                            g.DrawArc(brush, rect.X + rect.Width - arcSide, rect.Y + rect.Height - arcSide + 0.25f, arcSide, arcSide, 0, 90);
                        }
                        break;
                }
                g.SmoothingMode = prevMode;
            }
        }
        /// <summary>
        /// This outlines a tab whose open side is the bottom. It draws up the left side, across the
        /// top and down the right side. The shapes are the left-tab shapes turned a quarter turn:
        /// shift now moves the slanted sides horizontally, and the control points sit 2 px below
        /// the top instead of 2 px right of the left edge.
        /// </summary>
        private static void DrawTabTop(Graphics g, RectangleF rect, int radius, TabShape shape, TabCornerShape cornerShape, Color shapeColor,
            float contentShift, bool visible)
        {
            using (Pen brush = new Pen(shapeColor, 1f))
            {
                SmoothingMode prevMode = g.SmoothingMode;
                g.SmoothingMode = SmoothingMode.Default;
                int arcSide = 2 * radius;
                float shift = contentShift;
                // This is the same one-pixel narrowing as in DrawTabRight, so the right side lands
                // inside the original rectangle.
                rect.Width -= 1;

                switch (shape)
                {
                    case TabShape.Line:
                        if (visible)
                        {
                            // In this orientation the Line marker is a vertical stroke shift to
                            // the right of the (narrowed) right edge, running from Y+2 to Y+H-4.
                            g.DrawLine(brush, (float)(rect.X + rect.Width + shift), (float)(rect.Y + 2), (float)(rect.X + rect.Width + shift), (float)(rect.Y + rect.Height - 4));
                        }
                        break;
                    // The top edge starts shift in from the left. The left side is a curve rising
                    // from the bottom-left corner, and the right side is a curve falling to
                    // X+W-shift at the bottom, which forms a parallelogram leaning right.
                    case TabShape.ParallelogrammicLeft:
                        if (cornerShape != TabCornerShape.Squared)
                        {
                            g.DrawLine(brush, rect.X + shift, rect.Y, rect.X + rect.Width, rect.Y);
                            g.SmoothingMode = SmoothingMode.AntiAlias;

                            // With shift 8, radius 4 and rect (0,0,30,20), this runs from (0,20)
                            // with controls (0,20) and (2.5,2) to (8,0).
                            g.DrawBezier(brush, rect.X, rect.Y + rect.Height, rect.X, rect.Y + rect.Height,
                                rect.X + 5 * (shift - radius) / 8, rect.Y + 2, rect.X + shift, rect.Y);
                            g.DrawBezier(brush, rect.X + rect.Width, rect.Y, rect.X + rect.Width - 3 * (shift + radius) / 8 - 0.5f, rect.Y + 2,
                                rect.X + rect.Width - shift, rect.Y + rect.Height, rect.X + rect.Width - shift, rect.Y + rect.Height);
                        }
                        else
                        {
                            g.SmoothingMode = SmoothingMode.AntiAlias;

                            g.DrawLine(brush, rect.X, rect.Y + rect.Height, rect.X + shift, rect.Y);
                            g.DrawLine(brush, rect.X + shift, rect.Y, rect.X + rect.Width, rect.Y);
                            g.DrawLine(brush, rect.X + rect.Width, rect.Y, rect.X + rect.Width - shift, rect.Y + rect.Height);
                        }
                        break;
                    case TabShape.ParallelogrammicRight:
                        if (cornerShape != TabCornerShape.Squared)
                        {
                            g.DrawLine(brush, rect.X, rect.Y, rect.X + rect.Width - shift, rect.Y);
                            g.SmoothingMode = SmoothingMode.AntiAlias;

                            g.DrawBezier(brush, rect.X + shift, rect.Y + rect.Height, rect.X + shift, rect.Y + rect.Height,
                                rect.X + shift - 3 * (shift + radius) / 8, rect.Y + 2, rect.X, rect.Y);
                            g.DrawBezier(brush, rect.X + rect.Width - shift, rect.Y, rect.X + rect.Width - 3 * (shift + radius) / 8, rect.Y + 2,
                                rect.X + rect.Width, rect.Y + rect.Height, rect.X + rect.Width, rect.Y + rect.Height);
                        }
                        else
                        {
                            g.SmoothingMode = SmoothingMode.AntiAlias;

                            g.DrawLine(brush, rect.X + shift, rect.Y + rect.Height, rect.X, rect.Y);
                            g.DrawLine(brush, rect.X, rect.Y, rect.X + rect.Width - shift, rect.Y);
                            g.DrawLine(brush, rect.X + rect.Width - shift, rect.Y, rect.X + rect.Width, rect.Y + rect.Height);
                        }
                        break;
                    // The top edge is shortened by shift at both ends, and both sides slope
                    // outward down to the bottom corners.
                    case TabShape.Trapezoidal:
                        if (cornerShape != TabCornerShape.Squared)
                        {
                            g.DrawLine(brush, rect.X + shift, rect.Y, rect.X + rect.Width - shift, rect.Y);
                            g.SmoothingMode = SmoothingMode.AntiAlias;

                            g.DrawBezier(brush, rect.X, rect.Y + rect.Height, rect.X + (shift - radius) / 4, rect.Y + rect.Height - 2, rect.X + 5 * (shift - radius) / 8, rect.Y + 2, rect.X + shift, rect.Y);
                            g.DrawBezier(brush, rect.X + rect.Width - shift, rect.Y, rect.X + rect.Width - 5 * (shift - radius) / 8, rect.Y + 2, rect.X + rect.Width - (shift - radius) / 4, rect.Y + rect.Height - 2, rect.X + rect.Width, rect.Y + rect.Height);
                        }
                        else
                        {
                            g.SmoothingMode = SmoothingMode.AntiAlias;

                            g.DrawLine(brush, rect.X, rect.Y + rect.Height, rect.X + shift, rect.Y);
                            g.DrawLine(brush, rect.X + shift, rect.Y, rect.X + rect.Width - shift, rect.Y);
                            g.DrawLine(brush, rect.X + rect.Width - shift, rect.Y, rect.X + rect.Width, rect.Y + rect.Height);
                        }
                        break;
                    // The left side slants while the top-right corner is rounded. The top edge
                    // stops radius before the right side, and the right side starts radius below
                    // the top.
                    case TabShape.TrapezoidalLeft:
                        if (cornerShape != TabCornerShape.Squared)
                        {
                            g.DrawLine(brush, rect.X + shift, rect.Y, rect.X + rect.Width - radius, rect.Y);
                            g.DrawLine(brush, (float)(rect.X + rect.Width), (float)(rect.Y + radius), (float)(rect.X + rect.Width), (float)(rect.Y + rect.Height));
                            g.SmoothingMode = SmoothingMode.AntiAlias;

                            g.DrawBezier(brush, rect.X, rect.Y + rect.Height, rect.X + shift / 4, rect.Y + rect.Height - 2, rect.X + 5 * shift / 8, rect.Y + 2, rect.X + shift, rect.Y);
                            // A 270 to 360 arc in the square at the top-right corner joins the top
                            // edge's end to the right side's start.
                            g.DrawArc(brush, rect.X + rect.Width - arcSide, rect.Y, arcSide, arcSide, 270, 90);
                        }
                        else
                        {
                            g.SmoothingMode = SmoothingMode.AntiAlias;

                            g.DrawLine(brush, rect.X, rect.Y + rect.Height, rect.X + shift, rect.Y);
                            g.DrawLine(brush, rect.X + shift, rect.Y, rect.X + rect.Width, rect.Y);
                            g.DrawLine(brush, rect.X + rect.Width, rect.Y, rect.X + rect.Width, rect.Y + rect.Height);
                        }
                        break;
                    // Here the top-left corner is rounded and the right side slants from X+W-shift
                    // at the top to the bottom-right corner.
                    case TabShape.TrapezoidalRight:
                        if (cornerShape != TabCornerShape.Squared)
                        {
                            g.DrawLine(brush, rect.X, rect.Y + rect.Height, rect.X, rect.Y + radius);
                            g.DrawLine(brush, rect.X + radius, rect.Y, rect.X + rect.Width - shift, rect.Y);
                            g.SmoothingMode = SmoothingMode.AntiAlias;

                            g.DrawArc(brush, rect.X, rect.Y, arcSide, arcSide, 180, 90);
                            g.DrawBezier(brush, rect.X + rect.Width - shift, rect.Y, rect.X + rect.Width - 5 * shift / 8, rect.Y + 2, rect.X + rect.Width - shift / 4, rect.Y + rect.Height - 2, rect.X + rect.Width, rect.Y + rect.Height);
                        }
                        else
                        {
                            g.SmoothingMode = SmoothingMode.AntiAlias;

                            g.DrawLine(brush, rect.X, rect.Y + rect.Height, rect.X, rect.Y);
                            g.DrawLine(brush, rect.X, rect.Y, rect.X + rect.Width - shift, rect.Y);
                            g.DrawLine(brush, rect.X + rect.Width - shift, rect.Y, rect.X + rect.Width, rect.Y + rect.Height);
                        }
                        break;
                    // Any other shape gives an upright three-sided frame, with both top corners
                    // rounded unless the corner shape is Squared.
                    default:
                        if (cornerShape == TabCornerShape.Squared)
                        {
                            g.DrawLine(brush, rect.X, rect.Y + rect.Height, rect.X, rect.Y);
                            g.DrawLine(brush, rect.X, rect.Y, rect.X + rect.Width, rect.Y);
                            g.DrawLine(brush, rect.X + rect.Width, rect.Y, rect.X + rect.Width, rect.Y + rect.Height);
                        }
                        else
                        {
                            g.DrawLine(brush, rect.X, rect.Y + rect.Height, rect.X, rect.Y + radius);
                            g.DrawLine(brush, rect.X + radius, rect.Y, rect.X + rect.Width - radius, rect.Y);
                            g.DrawLine(brush, (float)(rect.X + rect.Width), (float)(rect.Y + radius), (float)(rect.X + rect.Width), (float)(rect.Y + rect.Height));
                            g.SmoothingMode = SmoothingMode.AntiAlias;

                            // Both arcs use the same arcSide square: one anchored at the top-left
                            // corner (180 to 270), the other at the top-right corner (270 to 360).
                            g.DrawArc(brush, rect.X, rect.Y, arcSide, arcSide, 180, 90);
                            g.DrawArc(brush, rect.X + rect.Width - arcSide, rect.Y, arcSide, arcSide, 270, 90);
                        }
                        break;
                }
                g.SmoothingMode = prevMode;
            }
        }

        /// <summary>
        /// Draws text at pos, offset by shiftPos, using the font, colours, alignment, rendering
        /// hint and underline from tStyle. It does nothing for a null or empty string. A vertical
        /// value of true lays the text out top to bottom through the StringFormat.
        /// </summary>
        public static void DrawText(Graphics g, string text, PointF pos, Point shiftPos, TextStyle tStyle, bool vertical)
        {
            if (!String.IsNullOrEmpty(text))
            {
                // Сглаживание границ текста
                g.TextRenderingHint = tStyle.Rendering;

                // Создаем StringFormat и задаем в нем выравнивание
                StringFormat strFormat = new StringFormat();
                // Both alignments come from the single tStyle.Alignment value, converted by the
                // GetHorizontalAlignment and GetVerticalAlignment helpers of this class.
                strFormat.Alignment = GetHorizontalAlignment(tStyle.Alignment);
                strFormat.LineAlignment = GetVerticalAlignment(tStyle.Alignment);
                // Assigning FormatFlags replaces every flag in the StringFormat with
                // DirectionVertical alone.
                if (vertical)
                {
                    strFormat.FormatFlags = StringFormatFlags.DirectionVertical;
                }
                // Вывод текста, с учетом горизонтального сдвига и выравнивания
                PointF drawPos = pos;
                // The subtraction on Y includes the -1, so the text lands one pixel lower than a
                // plain subtraction would put it. For example, pos (10,20) with shiftPos (3,5)
                // gives drawPos (7,16).
                drawPos.X -= shiftPos.X;
                drawPos.Y -= shiftPos.Y - 1;

                // Если задана текстура текста
                if (tStyle.Image != null)
                {
                    // Рисуем текст
                    TextureBrush brush = new TextureBrush(tStyle.Image);
                    // Moving the texture's origin down by drawPos.Y lines the top of the image up
                    // with the text position. Without this, the pattern would stay tied to the
                    // surface origin and change as the text moves. The transform is reset before
                    // disposal.
                    brush.TranslateTransform(0, drawPos.Y);
                    g.DrawString(text, tStyle.Font, brush, drawPos, strFormat);
                    brush.ResetTransform();
                    brush.Dispose();
                }
                else
                {
                    // Рисуем текст
                    SolidBrush brush = new SolidBrush(tStyle.TextColor);
                    // When the shadow colour equals the text colour, the text is drawn once.
                    // Otherwise the same brush is recoloured and used twice.
                    if (tStyle.TextColor == tStyle.ShadowColor)
                    {
                        g.DrawString(text, tStyle.Font, brush, drawPos, strFormat);
                    }
                    else
                    {
                        // The shadow is drawn one pixel right and down. The text is then drawn 1.5
                        // px back from there, so it ends up 0.5 px up and left of the original
                        // position. Starting from (7,16), the shadow lands at (8,17) and the text
                        // at (6.5,15.5).
                        brush.Color = tStyle.ShadowColor;
                        drawPos.X++;
                        drawPos.Y++;
                        g.DrawString(text, tStyle.Font, brush, drawPos, strFormat);

                        brush.Color = tStyle.TextColor;
                        // drawPos keeps this final adjusted position, so the underline below
                        // follows the text rather than the shadow.
                        drawPos.X -= 1.5f;
                        drawPos.Y -= 1.5f;
                        g.DrawString(text, tStyle.Font, brush, drawPos, strFormat);
                    }
                    brush.Dispose();
                }

                // Если линия должна отображаться
                if (tStyle.UnderlineStyle != LineStyle.None)
                {
                    // Задаем перо для рисования линии
                    Pen linePen = new Pen(tStyle.UnderlineColor, 1);
                    // The smoothing mode is saved before the underline is drawn with Default
                    // smoothing, and it is restored after the line.
                    SmoothingMode prevMode = g.SmoothingMode;
                    g.SmoothingMode = SmoothingMode.Default;
                    // В зависимости от типа линии
                    switch (tStyle.UnderlineStyle)
                    {
                        // Every style sets the dash pattern. Double differs only in pen width: it
                        // draws one solid 2 px line rather than two separate strokes.
                        case LineStyle.None:
                            linePen.Color = Color.Empty;
                            break;
                        case LineStyle.Dash:
                            g.SmoothingMode = SmoothingMode.Default;
                            linePen.DashStyle = DashStyle.Dash;
                            break;
                        case LineStyle.Dot:
                            g.SmoothingMode = SmoothingMode.Default;
                            linePen.DashStyle = DashStyle.Dot;
                            break;
                        case LineStyle.Solid:
                            linePen.DashStyle = DashStyle.Solid;
                            break;
                        case LineStyle.Double:
                            linePen.DashStyle = DashStyle.Solid;
                            linePen.Width = 2;
                            break;
                    }

                    // Выводим линию
                    SizeF size = g.MeasureString(text, tStyle.Font);
                    // The underline sits one pixel above the bottom of the measured text box and
                    // spans its full measured width. For a size of 50 by 14 at (6.5,15.5), it runs
                    // from (6.5,28.5) to (56.5,28.5).
                    g.DrawLine(linePen, drawPos.X, drawPos.Y + size.Height - 1, drawPos.X + size.Width, drawPos.Y + size.Height - 1);
                    // The caller's smoothing mode is put back before the pen is disposed. The
                    // TextRenderingHint set at the start is left on the Graphics object.
                    g.SmoothingMode = prevMode;
                    linePen.Dispose();
                }
            }
        }
    }
}
