using System.Drawing;
using System.Drawing.Drawing2D;
using VelmeTor.Win32;

namespace VelmeTor
{
  /// <summary>	
  /// Summary description for BmpUtils.
  /// </summary>
  internal static class BmpUtils
  {
    /// <summary>
    /// Draw an image as a Border image. The corners will be at the left-top coners 
    /// of the specified rectangle, all other image will be streched to fill the entire
    /// area.
    /// </summary>
    /// <param name="g">The graphics to be used when drawing the image</param>
    /// <param name="img">The image to be drawn</param>
    /// <param name="Dest">The area to be filled by the image</param>
    /// <param name="Borders">Border information where the corner's should be at.</param>
    /// <param name="DrawBackground">True to draw the non-border area, otherwise false.</param>
    public static void DrawBorders (Graphics g, Image img, Rectangle Dest,
      RECT Borders, bool DrawBackground)
    {
			Rectangle src;
			Rectangle dst;

			// Draw left-top corner
			src = new Rectangle (0, 0, Borders.Left, Borders.Top);
			dst = new Rectangle (Dest.Left, Dest.Top, Borders.Left, Borders.Top);
			g.DrawImage (img, dst, src, GraphicsUnit.Pixel);

			// Draw north/top edge
			src = new Rectangle (Borders.Left, 0, img.Width - Borders.Right - Borders.Left, Borders.Top);
			dst = new Rectangle (Dest.Left + Borders.Left, Dest.Top, Dest.Width - Borders.Right - Borders.Left, Borders.Top);
			g.DrawImage (img, dst, src, GraphicsUnit.Pixel);

			// Draw right-top corner
			src = new Rectangle (img.Width - Borders.Right, 0, Borders.Right, Borders.Top);
			dst = new Rectangle (Dest.Right - Borders.Right, Dest.Top, Borders.Right, Borders.Top);
			g.DrawImage (img, dst, src, GraphicsUnit.Pixel);

			// Draw west/left edge
			src = new Rectangle (0, Borders.Top, Borders.Left, img.Height - Borders.Top - Borders.Bottom);
			dst = new Rectangle (Dest.Left, Dest.Top + Borders.Top, Borders.Left, Dest.Height - Borders.Top - Borders.Bottom);
			g.DrawImage (img, dst, src, GraphicsUnit.Pixel);

			// Draw east/right edge 
			src = new Rectangle (img.Width - Borders.Right, Borders.Top, Borders.Right, img.Height - Borders.Top - Borders.Bottom);
			dst = new Rectangle (Dest.Right - Borders.Right, Dest.Top + Borders.Top, Borders.Right, Dest.Height - Borders.Top - Borders.Bottom);
			g.DrawImage (img, dst, src, GraphicsUnit.Pixel);
			
			// Draw south/bottom edge
			src = new Rectangle (Borders.Left, img.Height - Borders.Bottom, img.Width - Borders.Right - Borders.Left, Borders.Bottom);
			dst = new Rectangle (Dest.Left + Borders.Left, Dest.Bottom - Borders.Bottom, Dest.Width - Borders.Right - Borders.Left, Borders.Bottom);
			g.DrawImage (img, dst, src, GraphicsUnit.Pixel);

			// Draw left-bottom corner
			src = new Rectangle (0, img.Height - Borders.Bottom, Borders.Left, Borders.Bottom);
			dst = new Rectangle (Dest.Left, Dest.Bottom - Borders.Bottom, Borders.Left, Borders.Bottom);
			g.DrawImage (img, dst, src, GraphicsUnit.Pixel);

			// Draw right-bottom corner
			src = new Rectangle (img.Width - Borders.Right, img.Height - Borders.Bottom, Borders.Right, Borders.Bottom);
			dst = new Rectangle (Dest.Right - Borders.Right, Dest.Bottom - Borders.Bottom, Borders.Right, Borders.Bottom);
			g.DrawImage (img, dst, src, GraphicsUnit.Pixel);

			// If background drawing is enabled then draw it
			if (DrawBackground)
			{
				src = new Rectangle (Borders.Left, Borders.Top, img.Width - Borders.Right - Borders.Left, img.Height - Borders.Bottom - Borders.Top);
				dst = new Rectangle (Dest.Left + Borders.Left, Dest.Top + Borders.Top, Dest.Width - Borders.Left - Borders.Right, Dest.Height - Borders.Top - Borders.Bottom);

				g.DrawImage (img, dst, src, GraphicsUnit.Pixel);
			}
		}

		/// <summary>
		/// Crops the image and returns a new image with the trimmed data
		/// </summary>
		/// <param name="img">The image to be cropped</param>
		/// <param name="Borders">Determines the dimension of the crop</param>
		/// <returns>A new and cropped image</returns>
		public static Bitmap GetLeftTopBitmap (Image img, RECT Borders)
		{
			// Returns a new Bitmap the size of the top-left border corner; the caller owns and
			// must dispose it. Zero borders make the Bitmap constructor throw.
			Bitmap bmp = new Bitmap (Borders.Left, Borders.Top);
			Graphics g = Graphics.FromImage (bmp);

			Rectangle src = new Rectangle (0, 0, Borders.Left, Borders.Top);
			Rectangle dst = new Rectangle (0, 0, Borders.Left, Borders.Top);
			g.DrawImage (img, dst, src, GraphicsUnit.Pixel);

			g.Dispose ();

			return bmp;
		}


		/// <summary>
		/// Crops the image and returns a new image with the trimmed data
		/// </summary>
		/// <param name="img">The image to be cropped</param>
		/// <param name="Borders">Determines the dimension of the crop</param>
		/// <returns>A new and cropped image</returns>
		public static Bitmap GetRightTopBitmap (Image img, RECT Borders)
		{
			// Copies the top-right corner, taken from the image's right edge, to a bitmap at the
			// origin.
			Bitmap bmp = new Bitmap (Borders.Right, Borders.Top);
			Graphics g = Graphics.FromImage (bmp);

			Rectangle src = new Rectangle (img.Width - Borders.Right, 0, Borders.Right, Borders.Top);
			Rectangle dst = new Rectangle (0, 0, Borders.Right, Borders.Top);
			g.DrawImage (img, dst, src, GraphicsUnit.Pixel);

			g.Dispose ();

			return bmp;
		}

		/// <summary>
		/// Crops the image and returns a new image with the trimmed data
		/// </summary>
		/// <param name="img">The image to be cropped</param>
		/// <param name="Borders">Determines the dimension of the crop</param>
		/// <returns>A new and cropped image</returns>
		public static Bitmap GetLeftBottomBitmap (Image img, RECT Borders)
		{
			Bitmap bmp = new Bitmap (Borders.Left, Borders.Bottom);
			Graphics g = Graphics.FromImage (bmp);

			// Copies the bottom-left corner, taken from the image's bottom edge.
			Rectangle src = new Rectangle (0, img.Height - Borders.Bottom, Borders.Left, Borders.Bottom);
			Rectangle dst = new Rectangle (0, 0, Borders.Left, Borders.Bottom);
			g.DrawImage (img, dst, src, GraphicsUnit.Pixel);

			g.Dispose ();

			return bmp;
		}


		/// <summary>
		/// Crops the image and returns a new image with the trimmed data
		/// </summary>
		/// <param name="img">The image to be cropped</param>
		/// <param name="Borders">Determines the dimension of the crop</param>
		/// <returns>A new and cropped image</returns>
		public static Bitmap GetRightBottomBitmap (Image img, RECT Borders)
		{
			Bitmap bmp = new Bitmap (Borders.Right, Borders.Bottom);
			Graphics g = Graphics.FromImage (bmp);

			// Copies the bottom-right corner, offset from both the right and bottom edges.
			Rectangle src = new Rectangle (img.Width - Borders.Right, 
								img.Height - Borders.Bottom, 
								Borders.Right, Borders.Bottom);
			Rectangle dst = new Rectangle (0, 0, Borders.Right, Borders.Bottom);
			g.DrawImage (img, dst, src, GraphicsUnit.Pixel);

			g.Dispose ();

			return bmp;
		}

    /// <summary>
    /// Returns a bitmap path from the image. All pixels in the image that have more
    /// than 50% opacity will be included in the GraphicsPath other wise not.
    /// </summary>
    /// <param name="image">The image were the it will look for the graphics path</param>
    /// <returns>The graphisc path</returns>
    public static GraphicsPath GraphicsPathFromImage (Image image)
    {
      // Copies the image so GetPixel can be used whatever the Image type; the copy is disposed
      // before returning.
      Bitmap bmp = new Bitmap (image);
      GraphicsPath gp = new GraphicsPath ();

      int x = 0;
      for (int y = 0; y < bmp.Height; y++)
      {
        x = 0;
        for (int i = 0; i < bmp.Width; i++)
        {
          // A pixel starts a run only when alpha is above 128, but a run ends only below 128, so
          // alpha exactly 128 continues a run without starting one.
          if (bmp.GetPixel (i, y).A > 128) // More than 50 % opaque
          {
            x = i;
            int j = i;

            for (j = x; j < bmp.Width; j++)
              if (bmp.GetPixel (j, y).A < 128)
                break;

            // Each opaque run on a row becomes a one-pixel-high rectangle; the union forms the
            // shape. Example: alpha pattern 0,255,255,0 on row 3 adds (1,3,2,1).
            gp.AddRectangle (new Rectangle (x, y, j - x, 1));

            // Skips past the run; the loop increment then moves past j, which is a transparent
            // pixel or the row end.
            i = j;
          }
        }
      }

      bmp.Dispose ();
      return gp;
    }
  }
}
