/*
 * Creates skins for the tests and provides screen and bitmap helpers. Load writes a fresh
 * temporary folder holding solid-colour PNGs and a skin.xml that wraps the caller's entries in
 * System/Skin elements, then returns an XmlProps pointing at that file. The other helpers let
 * queued window messages run, read pixels from the screen or a bitmap, and pack coordinates for
 * mouse and hit-test messages.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using XmlUtils;

namespace Tests
{
    /// <summary>Writes a skin (flat images + xml) into a temp folder and loads it.</summary>
    static class TestSkin
    {
        /// <summary>
        /// The three colours are distinct, so a pixel read back shows which image was drawn: Frame
        /// fills main.png, Normal fills normal.png and Cancel_Up.png, and Disabled fills
        /// disabled.png.
        /// </summary>
        public static readonly Color Frame = Color.FromArgb(200, 30, 40), Normal = Color.FromArgb(10, 200, 10), Disabled = Color.FromArgb(90, 90, 90);

        public static XmlProps Load(string entries)
        {
            // A random folder name gives each call its own files, so tests never share or
            // overwrite a skin.
            string dir = Path.Combine(Path.GetTempPath(), "skin" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            // Main is 200 pixels wide, and this width is used in the system-button strip position
            // checked in the form tests.
            Save(dir, "main.png", 200, 150, Frame);
            Save(dir, "sys.png", 72, 18, Color.Blue);
            Save(dir, "normal.png", 40, 24, Normal);
            Save(dir, "disabled.png", 40, 24, Disabled);
            // The menu image is 20×20, which is the width the context-menu test reads back.
            Save(dir, "menu.png", 20, 20, Color.White);
            Save(dir, "Cancel_Up.png", 40, 24, Normal);
            // The entries are pasted in unchanged, so the caller must supply well-formed elements.
            // A test can append an entry such as CaptionTop to Form to override a value.
            File.WriteAllText(Path.Combine(dir, "skin.xml"), "<System><Skin>" + entries + "</Skin></System>");
            return new XmlProps { FileName = Path.Combine(dir, "skin.xml") };
        }

        static void Save(string dir, string name, int w, int h, Color c)
        {
            // The Graphics object is disposed before Save, so the fill is finished when the file
            // is written.
            using (Bitmap b = new Bitmap(w, h))
            {
                using (Graphics g = Graphics.FromImage(b))
                    g.Clear(c);
                b.Save(Path.Combine(dir, name));
            }
        }

        /// <summary>
        /// These entries define the skinned frame: Main and SysButtons images, borders of 15 left,
        /// 35 top, 15 right and 15 bottom, the system buttons at (113, 8), and a caption font. The
        /// name SysButtons is used once as an Image entry and once as a Point entry.
        /// </summary>
        public const string Form = "<Image name='Main' value='main.png'/><Image name='SysButtons' value='sys.png'/>" +
            "<Rect name='MainBorders' left='15' top='35' right='15' bottom='15'/><Point name='SysButtons' x='113' y='8'/>" +
            "<Font name='CaptionFont' family='Arial' size='12'/>";

        /// <summary>Lets queued messages (the stand-in's NCPAINT and blits) run.</summary>
        public static void Pump()
        {
            // The loop runs 20 rounds of message processing with 20 ms pauses, so it takes at
            // least 400 ms and lets work queued by earlier rounds run in later ones.
            for (int i = 0; i < 20; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        public static Color ScreenPixel(int x, int y)
        {
            // This copies one screen pixel, so the window being checked must be shown and
            // uncovered at that point.
            using (Bitmap b = new Bitmap(1, 1))
            {
                using (Graphics g = Graphics.FromImage(b))
                    g.CopyFromScreen(x, y, 0, 0, new Size(1, 1));
                return b.GetPixel(0, 0);
            }
        }

        /// <summary>Counts the pixels of area whose brightness is below the given level.</summary>
        public static int DarkPixels(Bitmap bmp, Rectangle area, float below)
        {
            // GetBrightness is HSL lightness from 0 (black) to 1 (white). The area must lie inside
            // the bitmap, or GetPixel throws.
            int dark = 0;
            for (int x = area.Left; x < area.Right; x++)
                for (int y = area.Top; y < area.Bottom; y++)
                    if (bmp.GetPixel(x, y).GetBrightness() < below)
                        dark++;
            return dark;
        }

        /// <summary>
        /// Counts the pixels below the given brightness in an area of a content panel, read from
        /// the screen because the lists paint their items on the panel.
        /// </summary>
        public static int DarkPixelsOnScreen(Control panel, Rectangle area, float below)
        {
            // The area is in panel client coordinates, and PointToScreen moves its corner to the
            // screen for the copy. The result is counted in the copied bitmap's own coordinates,
            // starting at (0, 0).
            using (Bitmap bmp = new Bitmap(area.Width, area.Height))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                    g.CopyFromScreen(panel.PointToScreen(area.Location), Point.Empty, bmp.Size);
                return DarkPixels(bmp, new Rectangle(Point.Empty, area.Size), below);
            }
        }

        public static int MakeLParam(int x, int y)
        {
            // The result packs y into the high word and x into the low 16 bits. For example, (10,
            // 45) gives 45×65536 + 10 = 2949130. A negative x is cut to 16 bits, while y keeps its
            // sign through the shift.
            return (y << 16) | (x & 0xffff);
        }
    }
}
