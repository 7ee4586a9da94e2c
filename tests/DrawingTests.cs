using System.Drawing;
using System.Windows.Forms;
using VelmeTor.TreeView;
using VelmeTor.TreeView.Controls.Style;
using VelmeTor.TreeView.Drawing;
using VelmeTor.TreeView.Style;
using Xunit;
using CommandButtonType = VelmeTor.TreeView.Controls.CommandButtonType;

namespace Tests
{
    public class DrawingTests
    {
        static Bitmap Canvas(out Graphics g)
        {
            Bitmap bmp = new Bitmap(40, 40);
            g = Graphics.FromImage(bmp);
            g.Clear(Color.White);
            return bmp;
        }

        [Fact]
        public void GetTextSize_MeasuresLinesUpToTheLimit()
        {
            using (Bitmap bmp = new Bitmap(2, 2))
            using (Graphics g = Graphics.FromImage(bmp))
            using (Font font = new Font(FontFamily.GenericSansSerif, 10f))
            {
                SizeF one = ControlBase.GetTextSize(g, "abc", font, 0);
                SizeF two = ControlBase.GetTextSize(g, "abc\nabcdef", font, 0);
                SizeF limited = ControlBase.GetTextSize(g, "abc\nabcdef", font, 1);
                Assert.True(one.Width > 0);
                Assert.Equal(one.Height * 2, two.Height, 1);
                Assert.True(two.Width > one.Width);
                Assert.Equal(one, limited);
                Assert.Equal(SizeF.Empty, ControlBase.GetTextSize(g, "", font, 0));
            }
        }

        [Fact]
        public void DrawBackground_FlatFillsSolidAndGradientFades()
        {
            Graphics g;
            using (Bitmap bmp = Canvas(out g))
            {
                CommonMethods.DrawBackground(g, new RectangleF(0, 0, 40, 40), Color.Red, Color.Blue, FillStyle.Flat, null);
                g.Dispose();
                Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(20, 20).ToArgb());
            }
            using (Bitmap bmp = Canvas(out g))
            {
                CommonMethods.DrawBackground(g, new RectangleF(0, 0, 40, 40), Color.Red, Color.Blue, FillStyle.Vertical, null);
                g.Dispose();
                Color top = bmp.GetPixel(20, 1), bottom = bmp.GetPixel(20, 38);
                Assert.True(top.R > top.B);
                Assert.True(bottom.B > bottom.R);
            }
        }

        [Fact]
        public void DrawBackground_RoundedCornersLeaveTheCornerUnpainted()
        {
            foreach (CornerShape shape in new[] { CornerShape.Rounded, CornerShape.Squared })
            {
                Graphics g;
                using (Bitmap bmp = Canvas(out g))
                using (Brush brush = new SolidBrush(Color.Green))
                {
                    CommonMethods.DrawBackground(g, new RectangleF(0, 0, 39, 39), brush, new BorderCornerShape(shape), 10);
                    g.Dispose();
                    Assert.Equal(Color.Green.ToArgb(), bmp.GetPixel(20, 20).ToArgb());
                    Assert.Equal(shape == CornerShape.Squared, bmp.GetPixel(0, 0).ToArgb() == Color.Green.ToArgb());
                }
            }
        }

        [Fact]
        public void DrawBorder_PaintsOnlyTheVisibleSides()
        {
            Graphics g;
            using (Bitmap bmp = Canvas(out g))
            {
                CommonMethods.DrawBorder(g, new RectangleF(0, 0, 39, 39), new BorderCornerShape(CornerShape.Squared),
                    BorderVisibility.Left | BorderVisibility.Top, LineStyle.Solid, 0, Color.Black, null);
                g.Dispose();
                Assert.Equal(Color.Black.ToArgb(), bmp.GetPixel(0, 20).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), bmp.GetPixel(20, 0).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(39, 20).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(20, 20).ToArgb());
            }
        }

        [Fact]
        public void DrawButton_FillsTheFaceAndDrawsTheArrow()
        {
            Graphics g;
            using (Bitmap bmp = Canvas(out g))
            {
                RectangleF rect = new RectangleF(0, 0, 40, 40);
                CommandButtonColorStyle cStyle = new CommandButtonColorStyle();
                cStyle.BackColor = cStyle.BackFadeColor = Color.Red;
                cStyle.ForeColor = Color.Black;
                CommonMethods.DrawButton(g, rect, rect, CommandButtonType.Arrow, cStyle, new CommandButtonFormatStyle(),
                    Orientation.Horizontal, VisualStyle.Classic, false);
                g.Dispose();
                Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(3, 3).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), bmp.GetPixel(20, 20).ToArgb());
            }
        }
    }
}
