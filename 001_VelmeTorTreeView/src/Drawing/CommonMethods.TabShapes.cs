/*
 * Builds the outline of one tab as a GDI+ GraphicsPath, and also provides two small drawing
 * helpers. GetTabRegion picks a builder by strip placement: Left, Right, Bottom, or Top for any
 * other value. Each builder traces three sides of the tab rectangle and leaves open the side that
 * faces the strip's content. The TabShape value chooses which sides slant by contentShift. The
 * corner shape chooses between curves or arcs and plain lines. The last two helpers map a
 * ContentAlignment row to a StringAlignment and build an alpha-scaling ColorMatrix.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

using VelmeTor.TreeView.Containers;

namespace VelmeTor.TreeView.Drawing
{
    public partial class CommonMethods
    {
        /// <summary>
        /// Traces a tab that hangs below its content. The path starts at the top-left corner (X,
        /// Y), runs down, along the bottom and back up to the top-right corner, so the top edge is
        /// left open. It is one open figure. Every segment is added in that order, so each one
        /// continues from the end of the one before.
        /// </summary>
        static GraphicsPath GetTabBottomShape(Graphics g, RectangleF rect, int radius, TabShape shape, TabCornerShape cornerShape, float contentShift)
        {
            GraphicsPath path = new GraphicsPath ();

            // Arcs are added through a square bounding box, so a corner of radius r needs a box of
            // side 2r. With radius 4, the box is 8 by 8.
            int diameter = 2 * radius;
            float shift = contentShift;
            // RectangleF is a struct passed by value, so shrinking it changes only this local
            // copy. The far edges then sit at X + Width - 1 and Y + Height - 1 of the caller's
            // rectangle. For example, X = 10 and Width = 100 puts the right edge at 109.
            rect.Width--;
            rect.Height--;

            switch (shape)
            {
                // Both sides lean the same way. The left side runs from (X, Y) out to (X + shift,
                // bottom), and the right side comes back from the bottom-right corner to (X +
                // Width - shift, Y). This gives a parallelogram whose bottom edge is offset right
                // by shift.
                case TabShape.ParallelogrammicLeft:
                    if (cornerShape == TabCornerShape.Rounded)
                    {
                        // The start point is repeated as the first control point, so the curve
                        // leaves the corner with no initial pull. The second control point, 2
                        // units above the bottom edge, rounds the join into the bottom. With shift
                        // 10 and radius 2, it sits at X + 10 - 3*12/8 = X + 5.5.
                        path.AddBezier(rect.X, rect.Y, rect.X, rect.Y, rect.X + (shift - 3*(shift + radius) / 8f), rect.Y + rect.Height - 2, rect.X + shift, rect.Y + rect.Height);
                        path.AddLine(rect.X + shift, rect.Y + rect.Height, rect.X + rect.Width, rect.Y + rect.Height);
                        path.AddBezier(rect.X + rect.Width, rect.Y + rect.Height, rect.X + rect.Width - 3*(shift + radius) / 8f, rect.Y + rect.Height - 2, rect.X + rect.Width - shift, rect.Y, rect.X + rect.Width - shift, rect.Y);
                    }
                    else
                    {
                        // Squared corners use straight segments through the same three corners
                        // that the curves end on.
                        path.AddLine(rect.X, rect.Y, rect.X + shift, rect.Y + rect.Height);
                        path.AddLine(rect.X + shift, rect.Y + rect.Height, rect.X + rect.Width, rect.Y + rect.Height);
                        path.AddLine(rect.X + rect.Width, rect.Y + rect.Height, rect.X + rect.Width - shift, rect.Y);
                    }
                    break;

                // Mirror of the left-leaning case. The left side starts at (X + shift, Y) and
                // meets the bottom at X, and the right side climbs from (X + Width - shift,
                // bottom) to (X + Width, Y).
                case TabShape.ParallelogrammicRight:
                    if (cornerShape == TabCornerShape.Rounded)
                    {
                        path.AddBezier(rect.X + shift, rect.Y, rect.X + shift, rect.Y, rect.X + (5 * (shift - radius) / 8f), rect.Y + rect.Height - 2, rect.X, rect.Y + rect.Height);
                        path.AddLine(rect.X, rect.Y + rect.Height, rect.X + rect.Width - shift, rect.Y + rect.Height);
                        // The right curve's first control point sits 3(shift + radius)/8 + 0.5
                        // inside the end of the bottom edge and 2 units above it. With shift 10
                        // and radius 2, that is X + Width - 5.
                        path.AddBezier(rect.X + rect.Width - shift, rect.Y + rect.Height, rect.X + rect.Width - (3f * (shift + radius) / 8f) - 0.5f, rect.Y + rect.Height - 2.0f, rect.X + rect.Width, rect.Y, rect.X + rect.Width, rect.Y);
                    }
                    else
                    {
                        path.AddLine(rect.X + shift, rect.Y, rect.X, rect.Y + rect.Height);
                        path.AddLine(rect.X, rect.Y + rect.Height, rect.X + rect.Width - shift, rect.Y + rect.Height);
                        path.AddLine(rect.X + rect.Width - shift, rect.Y + rect.Height, rect.X + rect.Width, rect.Y);
                    }
                    break;

                // Both sides slant inward by shift, so the bottom edge is shorter than the open
                // top edge by 2 * shift.
                case TabShape.Trapezoidal:
                    if (cornerShape == TabCornerShape.Rounded)
                    {
                        // The control points lie at 1/4 and 5/8 of (shift - radius) along the
                        // slant, 2 units from the top and bottom edges. With shift 10 and radius
                        // 2, they are X + 2 and X + 5. If shift is smaller than radius, these
                        // offsets go negative and the control points fall left of X.
                        path.AddBezier(rect.X, rect.Y, rect.X + (shift - radius) / 4f, rect.Y + 2, rect.X + 5f*(shift - radius) / 8f, rect.Y + rect.Height - 2, rect.X + shift, rect.Y + rect.Height);
                        // The straight bottom edge is inset one unit from each curve's end point.
                        // The path bridges each 1-unit gap with an implicit connecting line,
                        // because all segments belong to the same figure.
                        path.AddLine(rect.X + shift + 1, rect.Y + rect.Height, rect.X + rect.Width - shift - 1, rect.Y + rect.Height);
                        path.AddBezier(rect.X + rect.Width - shift, rect.Y + rect.Height, rect.X + rect.Width - 5f*(shift - radius) / 8f, rect.Y + rect.Height - 2, rect.X + rect.Width - (shift - radius) / 4f, rect.Y + 2, rect.X + rect.Width, rect.Y);
                    }
                    else
                    {
                        path.AddLine(rect.X, rect.Y, rect.X + shift, rect.Y + rect.Height);
                        path.AddLine(rect.X + shift, rect.Y + rect.Height, rect.X + rect.Width - shift, rect.Y + rect.Height);
                        path.AddLine(rect.X + rect.Width - shift, rect.Y + rect.Height, rect.X + rect.Width, rect.Y);
                    }
                    break;

                // Only the left side slants, by shift. The right side stays vertical, and its
                // bottom corner is rounded with a quarter arc when corners are rounded.
                case TabShape.TrapezoidalLeft:
                    if (cornerShape == TabCornerShape.Rounded)
                    {
                        path.AddBezier(rect.X, rect.Y, rect.X + shift / 4f, rect.Y + 2, rect.X + (5f*shift / 8f), rect.Y + rect.Height - 2, rect.X + shift, rect.Y + rect.Height);
                        path.AddLine(rect.X + shift, rect.Y + rect.Height, rect.X + rect.Width - radius, rect.Y + rect.Height);
                        // The box's bottom-right corner matches the rect's. The arc starts at 90
                        // degrees (the bottom point, X + Width - radius) and sweeps -90 to 0
                        // degrees (the right point, Y + Height - radius). Those points match the
                        // end of the preceding line and the start of the following one.
                        path.AddArc(rect.X + rect.Width - diameter, rect.Y + rect.Height - diameter, diameter, diameter, 90, -90);
                        path.AddLine(rect.X + rect.Width, rect.Y + rect.Height - radius, rect.X + rect.Width, rect.Y);
                    }
                    else
                    {
                        path.AddLine(rect.X, rect.Y, rect.X + shift, rect.Y + rect.Height);
                        path.AddLine(rect.X + shift, rect.Y + rect.Height, rect.X + rect.Width, rect.Y + rect.Height);
                        path.AddLine(rect.X + rect.Width, rect.Y + rect.Height, rect.X + rect.Width, rect.Y);
                    }
                    break;

                // Mirror of TrapezoidalLeft. The left side is vertical with a rounded bottom-left
                // corner, and the right side slants inward by shift.
                case TabShape.TrapezoidalRight:
                    if (cornerShape == TabCornerShape.Rounded)
                    {
                        path.AddLine(rect.X, rect.Y, rect.X, rect.Y + rect.Height - radius);
                        // The arc runs from 180 degrees (the left point at Y + Height - radius)
                        // back to 90 degrees (the bottom point at X + radius). It joins the
                        // vertical line above to the bottom line that follows.
                        path.AddArc(rect.X, rect.Y + rect.Height - diameter, diameter, diameter, 180, -90);
                        path.AddLine(rect.X + radius, rect.Y + rect.Height, rect.X + rect.Width - shift, rect.Y + rect.Height);
                        path.AddBezier(rect.X + rect.Width - shift, rect.Y + rect.Height, rect.X + rect.Width - 5f * shift / 8f, rect.Y + rect.Height - 2, rect.X + rect.Width - shift / 4f, rect.Y + 2, rect.X + rect.Width, rect.Y);
                    }
                    else
                    {
                        path.AddLine(rect.X, rect.Y, rect.X, rect.Y + rect.Height);
                        path.AddLine(rect.X, rect.Y + rect.Height, rect.X + rect.Width - shift, rect.Y + rect.Height);
                        path.AddLine(rect.X + rect.Width - shift, rect.Y + rect.Height, rect.X + rect.Width, rect.Y);
                    }
                    break;

                // Any shape not matched above gets a plain rectangle outline. Here the test is
                // inverted: only Squared gives straight corners, and any other corner value gives
                // arcs. In the named shapes, only Rounded gives curves.
                default:
                    if (cornerShape == TabCornerShape.Squared)
                    {
                        path.AddLine(rect.X, rect.Y, rect.X, rect.Y + rect.Height);
                        path.AddLine(rect.X, rect.Y + rect.Height, rect.X + rect.Width, rect.Y + rect.Height);
                        path.AddLine(rect.X + rect.Width, rect.Y + rect.Height, rect.X + rect.Width, rect.Y);
                    }
                    else
                    {
                        // Rounded rectangle. The left side stops radius short of the bottom, and a
                        // quarter arc turns the corner. The bottom runs between the two arc
                        // points, and the mirrored arc turns back up the right side to (X + Width,
                        // Y).
                        path.AddLine(rect.X, rect.Y, rect.X, rect.Y + rect.Height - radius);
                        path.AddArc(rect.X, rect.Y + rect.Height - diameter, diameter, diameter, 180, -90);
                        path.AddLine(rect.X + radius, rect.Y + rect.Height, rect.X + rect.Width - radius, rect.Y + rect.Height);
                        path.AddArc(rect.X + rect.Width - diameter, rect.Y + rect.Height - diameter, diameter, diameter, 90, -90);
                        path.AddLine(rect.X + rect.Width, rect.Y + rect.Height - radius, rect.X + rect.Width, rect.Y);
                    }                    
                    break;
            }
            return path;
        }

        /// <summary>
        /// Traces a tab that sticks out to the left of its content. The path starts at the
        /// top-right (X + Width, Y), goes left, down the left side and back right along the bottom,
        /// so the right edge is left open. Slants are measured vertically, with shift taken along
        /// Y.
        /// </summary>
        static GraphicsPath GetTabLeftShape(Graphics g, RectangleF rect, int radius, TabShape shape, TabCornerShape cornerShape, float contentShift)
        {
            GraphicsPath path = new GraphicsPath ();

            int diameter = 2 * radius;
            float shift = contentShift;
            // Unlike the other placements, the width grows by one, so the open right ends reach X
            // + Width + 1 of the caller's rectangle. For example, X = 10 and Width = 100 end at
            // 111. Height is unchanged.
            rect.Width++;

            switch (shape)
            {
                // The top edge slants from (X + Width, Y) down to (X, Y + shift). The bottom edge
                // slants from (X, Y + Height) to (X + Width, Y + Height - shift), so both edges
                // lean the same way.
                case TabShape.ParallelogrammicLeft:
                    if (cornerShape == TabCornerShape.Rounded)
                    {
                        // Vertical counterpart of the top-placement curve. The control point sits
                        // 2 units right of the left side at Y + 5(shift - radius)/8. With shift 10
                        // and radius 2, that is Y + 5.
                        path.AddBezier(rect.X + rect.Width, rect.Y, rect.X + rect.Width, rect.Y, rect.X + 2, rect.Y + (5f*(shift - radius) / 8f), rect.X, rect.Y + shift);
                        path.AddLine(rect.X, rect.Y + shift, rect.X, rect.Y + rect.Height);
                        path.AddBezier(rect.X, rect.Y + rect.Height, rect.X + 2, rect.Y + rect.Height - (3f * (shift + radius) / 8f) - 0.5f, rect.X + rect.Width, rect.Y + rect.Height - shift, rect.X + rect.Width, rect.Y + rect.Height - shift);
                    }
                    else
                    {
                        path.AddLine(rect.X + rect.Width, rect.Y, rect.X, rect.Y + shift);
                        path.AddLine(rect.X, rect.Y + shift, rect.X, rect.Y + rect.Height);
                        path.AddLine(rect.X, rect.Y + rect.Height, rect.X + rect.Width, rect.Y + rect.Height - shift);
                    }
                    break;

                case TabShape.ParallelogrammicRight:
                    if (cornerShape == TabCornerShape.Rounded)
                    {
                        path.AddBezier(rect.X + rect.Width, rect.Y + shift, rect.X + rect.Width, rect.Y + shift, rect.X + 2, rect.Y + shift - (3f * (shift + radius) / 8f), rect.X, rect.Y);
                        path.AddLine(rect.X, rect.Y, rect.X, rect.Y + rect.Height - shift);
                        path.AddBezier(rect.X, rect.Y + rect.Height - shift, rect.X + 2, rect.Y + rect.Height - (3f * (shift + radius) / 8f), rect.X + rect.Width, rect.Y + rect.Height, rect.X + rect.Width, rect.Y + rect.Height);
                    }
                    else
                    {
                        path.AddLine(rect.X + rect.Width, rect.Y + shift, rect.X, rect.Y);
                        path.AddLine(rect.X, rect.Y, rect.X, rect.Y + rect.Height - shift);
                        path.AddLine(rect.X, rect.Y + rect.Height - shift, rect.X + rect.Width, rect.Y + rect.Height);
                    }
                    break;

                // Both top and bottom edges slant toward the left side by shift, so the left side
                // is 2 * shift shorter than the open right edge.
                case TabShape.Trapezoidal:
                    if (cornerShape == TabCornerShape.Rounded)
                    {
                        // The control points are offset 2 units from each end's side and placed at
                        // 1/4 and 5/8 of (shift - radius) along Y. With shift 10 and radius 2,
                        // they fall at Y + 2 and Y + 5.
                        path.AddBezier(rect.X + rect.Width, rect.Y, rect.X + rect.Width - 2, rect.Y + (shift - radius) / 4f, rect.X + 2, rect.Y + (5f * (shift - radius) / 8f), rect.X, rect.Y + shift);
                        path.AddLine(rect.X, rect.Y + shift, rect.X, rect.Y + rect.Height - shift);
                        path.AddBezier(rect.X, rect.Y + rect.Height - shift, rect.X + 2, rect.Y + rect.Height - (5f * (shift - radius) / 8f), rect.X + rect.Width - 2, rect.Y + rect.Height - (shift - radius) / 4f, rect.X + rect.Width, rect.Y + rect.Height);
                    }
                    else
                    {
                        path.AddLine(rect.X + rect.Width, rect.Y, rect.X, rect.Y + shift);
                        path.AddLine(rect.X, rect.Y + shift, rect.X, rect.Y + rect.Height - shift);
                        path.AddLine(rect.X, rect.Y + rect.Height - shift, rect.X + rect.Width, rect.Y + rect.Height);
                    }
                    break;

                // Only the top edge slants. The bottom-left corner is rounded when corners are
                // rounded, and the bottom edge then runs flat to the open side.
                case TabShape.TrapezoidalLeft:
                    if (cornerShape == TabCornerShape.Rounded)
                    {
                        path.AddBezier(rect.X + rect.Width, rect.Y, rect.X + rect.Width - 2, rect.Y + (shift / 4f), rect.X + 2, rect.Y + (5f * shift / 8f), rect.X, rect.Y + shift);
                        path.AddLine(rect.X, rect.Y + shift, rect.X, rect.Y + rect.Height - radius);
                        path.AddArc(rect.X, rect.Y + rect.Height - diameter, diameter, diameter, 180, -90);
                        path.AddLine(rect.X + radius, rect.Y + rect.Height, rect.X + rect.Width, rect.Y + rect.Height);
                    }
                    else
                    {
                        path.AddLine(rect.X + rect.Width, rect.Y, rect.X, rect.Y + shift);
                        path.AddLine(rect.X, rect.Y + shift, rect.X, rect.Y + rect.Height);
                        path.AddLine(rect.X, rect.Y + rect.Height, rect.X + rect.Width, rect.Y + rect.Height);
                    }
                    break;

                // The top-left corner is rounded, and only the bottom edge slants by shift.
                case TabShape.TrapezoidalRight:
                    if (cornerShape == TabCornerShape.Rounded)
                    {
                        path.AddLine(rect.X + rect.Width, rect.Y, rect.X + radius, rect.Y);
                        // The arc sweeps from 270 degrees (the top point, X + radius) back to 180
                        // degrees (the left point, Y + radius). This matches the line that ends at
                        // (X + radius, Y) and the line that starts at (X, Y + radius).
                        path.AddArc(rect.X, rect.Y, diameter, diameter, 270, -90);
                        path.AddLine(rect.X, rect.Y + radius, rect.X, rect.Y + rect.Height - shift);
                        path.AddBezier(rect.X, rect.Y + rect.Height - shift, rect.X + 2, rect.Y + rect.Height - (5f*shift / 8f), rect.X + rect.Width - 2, rect.Y + rect.Height - (shift / 4f), rect.X + rect.Width, rect.Y + rect.Height);
                    }
                    else
                    {
                        path.AddLine(rect.X + rect.Width, rect.Y, rect.X, rect.Y);
                        path.AddLine(rect.X, rect.Y, rect.X, rect.Y + rect.Height - shift);
                        path.AddLine(rect.X, rect.Y + rect.Height - shift, rect.X + rect.Width, rect.Y + rect.Height);
                    }
                    break;

                // Same rule as the other placements: only Squared gives straight corners here, and
                // any other value rounds both left corners.
                default:
                    if (cornerShape == TabCornerShape.Squared)
                    {
                        path.AddLine(rect.X + rect.Width, rect.Y, rect.X, rect.Y);
                        path.AddLine(rect.X, rect.Y, rect.X, rect.Y + rect.Height);
                        path.AddLine(rect.X, rect.Y + rect.Height, rect.X + rect.Width, rect.Y + rect.Height);
                    }
                    else
                    {
                        path.AddLine(rect.X + rect.Width, rect.Y, rect.X + radius, rect.Y);
                        path.AddArc(rect.X, rect.Y, diameter, diameter, 270, -90);
                        path.AddLine(rect.X, rect.Y + radius, rect.X, rect.Y + rect.Height - radius);
                        path.AddArc(rect.X, rect.Y + rect.Height - diameter, diameter, diameter, 180, -90);
                        path.AddLine(rect.X + radius, rect.Y + rect.Height, rect.X + rect.Width, rect.Y + rect.Height);
                    }                    
                    break;
            }
            return path;
        }

        /// <summary>
        /// Selects the builder for the strip placement and returns its path. Left, Right and Bottom
        /// each have their own builder, and every other placement value gets the top-style outline.
        /// The caller receives a new GraphicsPath from each call.
        /// </summary>
        public static GraphicsPath GetTabRegion(Graphics g, RectangleF rect, TabStripPlacement orientation, int radius, TabShape shape, TabCornerShape cornerShape, float contentShift)
        {
            switch (orientation)
            {
                case TabStripPlacement.Left:
                    return GetTabLeftShape(g, rect, radius, shape, cornerShape, contentShift);

                case TabStripPlacement.Right:
                    return GetTabRightShape(g, rect, radius, shape, cornerShape, contentShift);

                case TabStripPlacement.Bottom:
                    return GetTabBottomShape(g, rect, radius, shape, cornerShape, contentShift);

                default:
                    return CommonMethods.GetTabTopShape(g, rect, radius, shape, cornerShape, contentShift);
            }
        }

        /// <summary>
        /// Traces a tab that sticks out to the right of its content. The path starts at the
        /// top-left (X, Y), goes right, down the right side and back left along the bottom, so the
        /// left edge is left open. Slants are measured along Y.
        /// </summary>
        static GraphicsPath GetTabRightShape(Graphics g, RectangleF rect, int radius, TabShape shape, TabCornerShape cornerShape, float contentShift)
        {
            GraphicsPath path = new GraphicsPath ();

            int diameter = 2 * radius;
            float shift = contentShift;
            // Only the width shrinks, which puts the right side at X + Width - 1 of the caller's
            // rectangle. The height is left as given.
            rect.Width--;

            switch (shape)
            {                
                // The top edge runs from (X, Y) to (X + Width, Y + shift), and the bottom edge
                // from (X + Width, Y + Height) back to (X, Y + Height - shift). Both lean the same
                // way.
                case TabShape.ParallelogrammicLeft:
                    if (cornerShape == TabCornerShape.Rounded)
                    {
                        path.AddBezier(rect.X, rect.Y, rect.X, rect.Y, rect.X + rect.Width - 2, rect.Y + (5f*(shift - radius) / 8f), rect.X + rect.Width, rect.Y + shift);
                        path.AddLine(rect.X + rect.Width, rect.Y + shift, rect.X + rect.Width, rect.Y + rect.Height);
                        path.AddBezier(rect.X + rect.Width, rect.Y + rect.Height, rect.X + rect.Width - 2, rect.Y + rect.Height - (3f * (shift + radius) / 8f) - 0.5f, rect.X, rect.Y + rect.Height - shift, rect.X, rect.Y + rect.Height - shift);
                    }
                    else
                    {
                        path.AddLine(rect.X, rect.Y, rect.X + rect.Width, rect.Y + shift);
                        path.AddLine(rect.X + rect.Width, rect.Y + shift, rect.X + rect.Width, rect.Y + rect.Height);
                        path.AddLine(rect.X + rect.Width, rect.Y + rect.Height, rect.X, rect.Y + rect.Height - shift);
                    }
                    break;

                // The top edge rises from (X, Y + shift) to the top-right corner, and the bottom
                // edge drops from (X + Width, Y + Height - shift) to (X, Y + Height).
                case TabShape.ParallelogrammicRight:
                    if (cornerShape == TabCornerShape.Rounded)
                    {
                        path.AddBezier(rect.X, rect.Y + shift, rect.X, rect.Y + shift, rect.X + rect.Width - 2, rect.Y + shift - (3f * (shift + radius) / 8f), rect.X + rect.Width, rect.Y);
                        path.AddLine(rect.X + rect.Width, rect.Y, rect.X + rect.Width, rect.Y + rect.Height - shift);
                        path.AddBezier(rect.X + rect.Width, rect.Y + rect.Height - shift, rect.X + rect.Width - 2, rect.Y + rect.Height - (3f * (shift + radius) / 8f), rect.X, rect.Y + rect.Height, rect.X, rect.Y + rect.Height);
                    }
                    else
                    {
                        path.AddLine(rect.X, rect.Y + shift, rect.X + rect.Width, rect.Y);
                        path.AddLine(rect.X + rect.Width, rect.Y, rect.X + rect.Width, rect.Y + rect.Height - shift);
                        path.AddLine(rect.X + rect.Width, rect.Y + rect.Height - shift, rect.X, rect.Y + rect.Height);
                    }
                    break;

                // Both edges slant toward the right side by shift. The curves use the same 1/4 and
                // 5/8 proportions of (shift - radius) as the other placements, measured along Y.
                case TabShape.Trapezoidal:
                    if (cornerShape == TabCornerShape.Rounded)
                    {
                        path.AddBezier(rect.X, rect.Y, rect.X + 2, rect.Y + (shift - radius) / 4f, rect.X + rect.Width - 2, rect.Y + (5f * (shift - radius) / 8f), rect.X + rect.Width, rect.Y + shift);
                        path.AddLine(rect.X + rect.Width, rect.Y + shift, rect.X + rect.Width, rect.Y + rect.Height - shift);
                        path.AddBezier(rect.X + rect.Width, rect.Y + rect.Height - shift, rect.X + rect.Width - 2, rect.Y + rect.Height - 5f*(shift - radius) / 8f, rect.X + 2, rect.Y + rect.Height - (shift - radius) / 4f, rect.X, rect.Y + rect.Height);
                    }
                    else
                    {
                        path.AddLine(rect.X, rect.Y, rect.X + rect.Width, rect.Y + shift);
                        path.AddLine(rect.X + rect.Width, rect.Y + shift, rect.X + rect.Width, rect.Y + rect.Height - shift);
                        path.AddLine(rect.X + rect.Width, rect.Y + rect.Height - shift, rect.X, rect.Y + rect.Height);
                    }
                    break;

                // The slant is on the top edge, and the bottom-right corner is rounded when
                // corners are rounded.
                case TabShape.TrapezoidalLeft:
                    if (cornerShape == TabCornerShape.Rounded)
                    {
                        path.AddBezier(rect.X, rect.Y, rect.X + 2, rect.Y + shift / 4f, rect.X + rect.Width - 2, rect.Y + (5f * shift / 8f), rect.X + rect.Width, rect.Y + shift);
                        path.AddLine(rect.X + rect.Width, rect.Y + shift, rect.X + rect.Width, rect.Y + rect.Height - radius);
                        // The arc box's bottom-right corner matches the rect's. The sweep runs
                        // from 0 degrees (the right point, Y + Height - radius) to 90 degrees (the
                        // bottom point, X + Width - radius).
                        path.AddArc(rect.X + rect.Width - diameter, rect.Y + rect.Height - diameter, diameter, diameter, 0, 90);
                        path.AddLine(rect.X + rect.Width - radius, rect.Y + rect.Height, rect.X, rect.Y + rect.Height);
                    }
                    else
                    {
                        path.AddLine(rect.X, rect.Y, rect.X + rect.Width, rect.Y + shift);
                        path.AddLine(rect.X + rect.Width, rect.Y + shift, rect.X + rect.Width, rect.Y + rect.Height);
                        path.AddLine(rect.X + rect.Width, rect.Y + rect.Height, rect.X, rect.Y + rect.Height);
                    }
                    break;

                // The top-right corner is rounded, and the bottom edge slants up by shift toward
                // the right side.
                case TabShape.TrapezoidalRight:
                    if (cornerShape == TabCornerShape.Rounded)
                    {
                        path.AddLine(rect.X, rect.Y, rect.X + rect.Width - radius, rect.Y);
                        path.AddArc(rect.X + rect.Width - diameter, rect.Y, diameter, diameter, 270, 90);
                        path.AddLine(rect.X + rect.Width, rect.Y + radius, rect.X + rect.Width, rect.Y + rect.Height - shift);
                        path.AddBezier(rect.X + rect.Width, rect.Y + rect.Height - shift, rect.X + rect.Width - 2, rect.Y + rect.Height - 5f*shift / 8f, rect.X + 2, rect.Y + rect.Height - (shift / 4f), rect.X, rect.Y + rect.Height);
                    }
                    else
                    {
                        path.AddLine(rect.X, rect.Y, rect.X + rect.Width, rect.Y);
                        path.AddLine(rect.X + rect.Width, rect.Y, rect.X + rect.Width, rect.Y + rect.Height - shift);
                        path.AddLine(rect.X + rect.Width, rect.Y + rect.Height - shift, rect.X, rect.Y + rect.Height);
                    }
                    break;

                // As in the other builders, only Squared gives square corners, and any other
                // corner value rounds both right-hand corners.
                default:
                    if (cornerShape == TabCornerShape.Squared)
                    {
                        path.AddLine(rect.X, rect.Y, rect.X + rect.Width, rect.Y);
                        path.AddLine(rect.X + rect.Width, rect.Y, rect.X + rect.Width, rect.Y + rect.Height);
                        path.AddLine(rect.X + rect.Width, rect.Y + rect.Height, rect.X, rect.Y + rect.Height);
                    }
                    else
                    {
                        path.AddLine(rect.X, rect.Y, rect.X + rect.Width - radius, rect.Y);
                        path.AddArc(rect.X + rect.Width - diameter, rect.Y, diameter, diameter, 270, 90);
                        path.AddLine(rect.X + rect.Width, rect.Y + radius, rect.X + rect.Width, rect.Y + rect.Height - radius);
                        path.AddArc(rect.X + rect.Width - diameter, rect.Y + rect.Height - diameter, diameter, diameter, 0, 90);
                        path.AddLine(rect.X + rect.Width - radius, rect.Y + rect.Height, rect.X, rect.Y + rect.Height);
                    }                    
                    break;
            }
            return path;
        }

        /// <summary>
        /// Traces a tab that sits above its content. The path starts at the bottom-left (X, Y +
        /// Height), climbs, runs along the top and descends to the bottom-right, so the bottom edge
        /// is left open. Shifts are measured along X.
        /// </summary>
        static GraphicsPath GetTabTopShape(Graphics g, RectangleF rect, int radius, TabShape shape, TabCornerShape cornerShape, float contentShift)
        {
            GraphicsPath path = new GraphicsPath ();

            int diameter = 2 * radius;
            float shift = contentShift;
            // Only the width shrinks, so the right side lands at X + Width - 1 of the caller's
            // rectangle. The bottom, which is left open, keeps the full height.
            rect.Width--;

            switch (shape)
            {
                // The left side climbs from (X, Y + Height) to (X + shift, Y), and the right side
                // drops from (X + Width, Y) to (X + Width - shift, Y + Height). Both lean right.
                case TabShape.ParallelogrammicLeft:
                    if (cornerShape == TabCornerShape.Rounded)
                    {
                        // The start point is repeated as the first control point. The second sits
                        // 2 units below the top edge at X + 5(shift - radius)/8, which is X + 5
                        // for shift 10 and radius 2.
                        path.AddBezier(rect.X, rect.Y + rect.Height, rect.X, rect.Y + rect.Height, rect.X + (5f*(shift - radius) / 8f), rect.Y + 2, rect.X + shift, rect.Y);
                        path.AddLine(rect.X + shift, rect.Y, rect.X + rect.Width, rect.Y);
                        path.AddBezier(rect.X + rect.Width, rect.Y, rect.X + rect.Width - (3f * (shift + radius) / 8f) - 0.5f, rect.Y + 2, rect.X + rect.Width - shift, rect.Y + rect.Height, rect.X + rect.Width - shift, rect.Y + rect.Height);
                    }
                    else
                    {
                        path.AddLine(rect.X, rect.Y + rect.Height, rect.X + shift, rect.Y);
                        path.AddLine(rect.X + shift, rect.Y, rect.X + rect.Width, rect.Y);
                        path.AddLine(rect.X + rect.Width, rect.Y, rect.X + rect.Width - shift, rect.Y + rect.Height);
                    }
                    break;

                // Leans the other way. The left side runs from (X + shift, bottom) up to (X, Y),
                // and the right side from (X + Width - shift, Y) down to (X + Width, bottom).
                case TabShape.ParallelogrammicRight:
                    if (cornerShape == TabCornerShape.Rounded)
                    {
                        path.AddBezier(rect.X + shift, rect.Y + rect.Height, rect.X + shift, rect.Y + rect.Height, rect.X + shift - (3f * (shift + radius) / 8f), rect.Y + 2, rect.X, rect.Y);
                        path.AddLine(rect.X, rect.Y, rect.X + rect.Width - shift, rect.Y);
                        path.AddBezier(rect.X + rect.Width - shift, rect.Y, rect.X + rect.Width - (3f * (shift + radius) / 8f), rect.Y + 2, rect.X + rect.Width, rect.Y + rect.Height, rect.X + rect.Width, rect.Y + rect.Height);
                    }
                    else
                    {
                        path.AddLine(rect.X + shift, rect.Y + rect.Height, rect.X, rect.Y);
                        path.AddLine(rect.X, rect.Y, rect.X + rect.Width - shift, rect.Y);
                        path.AddLine(rect.X + rect.Width - shift, rect.Y, rect.X + rect.Width, rect.Y + rect.Height);
                    }
                    break;

                // Both sides slant inward by shift, so the top edge is 2 * shift shorter than the
                // open bottom.
                case TabShape.Trapezoidal:
                    if (cornerShape == TabCornerShape.Rounded)
                    {
                        // With shift 10 and radius 2, the left curve's control points are (X + 2,
                        // Y + Height - 2) and (X + 5, Y + 2). The curve ends at (X + 10, Y), where
                        // the top line begins.
                        path.AddBezier(rect.X, rect.Y + rect.Height, rect.X + (shift - radius) / 4f, rect.Y + rect.Height - 2, rect.X + 5f*(shift - radius) / 8f, rect.Y + 2, rect.X + shift, rect.Y);
                        path.AddLine(rect.X + shift, rect.Y, rect.X + rect.Width - shift, rect.Y);
                        path.AddBezier(rect.X + rect.Width - shift, rect.Y, rect.X + rect.Width - (5f * (shift - radius) / 8f), rect.Y + 2, rect.X + rect.Width - (shift - radius) / 4f, rect.Y + rect.Height - 2, rect.X + rect.Width, rect.Y + rect.Height);
                    }
                    else
                    {
                        // Worked example: X = 0, Y = 0, Width 99 after the decrement, Height 20
                        // and shift 10. This gives the points (0, 20), (10, 0), (89, 0) and (99,
                        // 20).
                        path.AddLine(rect.X, rect.Y + rect.Height, rect.X + shift, rect.Y);
                        path.AddLine(rect.X + shift, rect.Y, rect.X + rect.Width - shift, rect.Y);
                        path.AddLine(rect.X + rect.Width - shift, rect.Y, rect.X + rect.Width, rect.Y + rect.Height);
                    }
                    break;

                // Only the left side slants. The top-right corner is rounded when corners are
                // rounded, and the right side then drops straight down.
                case TabShape.TrapezoidalLeft:
                    if (cornerShape == TabCornerShape.Rounded)
                    {
                        path.AddBezier(rect.X, rect.Y + rect.Height, rect.X + shift / 4f, rect.Y + rect.Height - 2, rect.X + (5f*shift / 8f), rect.Y + 2, rect.X + shift, rect.Y);
                        path.AddLine(rect.X + shift, rect.Y, rect.X + rect.Width - radius, rect.Y);
                        // The sweep runs from 270 degrees (the top point, X + Width - radius) to
                        // 360 degrees (the right point, Y + radius). It joins the top edge to the
                        // vertical right side.
                        path.AddArc(rect.X + rect.Width - diameter, rect.Y, diameter, diameter, 270, 90);
                        path.AddLine(rect.X + rect.Width, rect.Y + radius, rect.X + rect.Width, rect.Y + rect.Height);
                    }
                    else
                    {
                        path.AddLine(rect.X, rect.Y + rect.Height, rect.X + shift, rect.Y);
                        path.AddLine(rect.X + shift, rect.Y, rect.X + rect.Width, rect.Y);
                        path.AddLine(rect.X + rect.Width, rect.Y, rect.X + rect.Width, rect.Y + rect.Height);
                    }
                    break;

                // The left side is vertical with a rounded top-left corner, and only the right
                // side slants outward by shift.
                case TabShape.TrapezoidalRight:
                    if (cornerShape == TabCornerShape.Rounded)
                    {
                        path.AddLine(rect.X, rect.Y + rect.Height, rect.X, rect.Y + radius);
                        path.AddArc(rect.X, rect.Y, diameter, diameter, 180, 90);
                        path.AddLine(rect.X + radius, rect.Y, rect.X + rect.Width - shift, rect.Y);
                        path.AddBezier(rect.X + rect.Width - shift, rect.Y, rect.X + rect.Width - (5f*shift / 8f), rect.Y + 2, rect.X + rect.Width - (shift / 4f), rect.Y + rect.Height - 2, rect.X + rect.Width, rect.Y + rect.Height);
                    }
                    else
                    {
                        path.AddLine(rect.X, rect.Y + rect.Height, rect.X, rect.Y);
                        path.AddLine(rect.X, rect.Y, rect.X + rect.Width - shift, rect.Y);
                        path.AddLine(rect.X + rect.Width - shift, rect.Y, rect.X + rect.Width, rect.Y + rect.Height);
                    }
                    break;

                // Only Squared gives straight corners, and any other corner value rounds both top
                // corners.
                default:
                    if (cornerShape == TabCornerShape.Squared)
                    {
                        path.AddLine(rect.X, rect.Y + rect.Height, rect.X, rect.Y);
                        path.AddLine(rect.X, rect.Y, rect.X + rect.Width, rect.Y);
                        path.AddLine(rect.X + rect.Width, rect.Y, rect.X + rect.Width, rect.Y + rect.Height);
                    }
                    else
                    {
                        // With radius 4, the left side stops at Y + 4, and the arc in box (X, Y,
                        // 8, 8) sweeps from 180 to 270 degrees, ending at (X + 4, Y). The top edge
                        // then starts from that point.
                        path.AddLine(rect.X, rect.Y + rect.Height, rect.X, rect.Y + radius);
                        path.AddArc(rect.X, rect.Y, diameter, diameter, 180, 90);
                        path.AddLine(rect.X + radius, rect.Y, rect.X + rect.Width - radius, rect.Y);
                        path.AddArc(rect.X + rect.Width - diameter, rect.Y, diameter, diameter, 270, 90);
                        path.AddLine(rect.X + rect.Width, rect.Y + radius, rect.X + rect.Width, rect.Y + rect.Height);
                    }
                    break;
            }
            return path;
        }

        /// <summary>
        /// Maps the row of a ContentAlignment to a StringAlignment: Bottom values give Far, and
        /// Middle values give Center. The column (Left, Center or Right) is ignored.
        /// </summary>
        public static StringAlignment GetVerticalAlignment(ContentAlignment align)
        {
            switch (align)
            {
                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    return StringAlignment.Far;

                case ContentAlignment.MiddleLeft:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.MiddleRight:
                    return StringAlignment.Center;
            }
            // Top values, and any value not listed above, fall through to Near.
            return StringAlignment.Near;
        }

        /// <summary>
        /// Returns a new ColorMatrix that keeps the red, green and blue channels and scales each
        /// pixel's alpha by alpha / 255. The matrix takes effect when applied to an image's
        /// colours.
        /// </summary>
        public static System.Drawing.Imaging.ColorMatrix MakeTransparentImage(int alpha)
        {
            System.Drawing.Imaging.ColorMatrix matrix = new System.Drawing.Imaging.ColorMatrix();
            matrix.Matrix00 = 1f;
            matrix.Matrix11 = 1f;
            matrix.Matrix22 = 1f;
            // Float division turns the 0–255 input into a factor. For example, 128 gives about
            // 0.502, which roughly halves opacity, and 0 makes pixels fully transparent. Values
            // outside the range are not clamped: 510 gives a factor of 2.
            matrix.Matrix33 = ((float)alpha) / 255f;
            matrix.Matrix44 = 1f;

            return matrix;
        }
    }
}
