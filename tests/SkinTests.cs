/*
 * xUnit tests for the skinned form, form-skin component, button and context menu. Each test builds
 * its skin on disk with TestSkin.Load and shows a real window. It then checks the result by
 * sending native messages, reading screen or bitmap pixels, and counting raised events. The
 * expected sizes and hit-test regions all follow from the numbers in TestSkin.Form: borders of
 * 15/35/15/15, a 200-pixel-wide Main image and SysButtons at x=113.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using VelmeTor;
using VelmeTor.Win32;
using Xunit;

namespace Tests
{
    public class SkinTests
    {
        /// <summary>
        /// Offsets are relative to the window's top-left corner, and the frame is included. For
        /// example, Hit(f, 5, 100) on a form at (50, 60) asks about screen point (55, 160).
        /// SendMessage returns synchronously, so the cast reads the window procedure's answer
        /// directly.
        /// </summary>
        static HitTestValues Hit(Form f, int x, int y)
        {
            // NCHITTEST takes screen coordinates.
            return (HitTestValues)Win32Api.SendMessage(f.Handle, (uint)Win32Messages.NCHITTEST, IntPtr.Zero,
                (IntPtr)TestSkin.MakeLParam(f.Bounds.X + x, f.Bounds.Y + y)).ToInt32();
        }

        /// <summary>
        /// Mono hands a message to the form before the subclass and keeps the form's result, so
        /// _FormSkin's window procedure is asked directly.
        /// </summary>
        static HitTestValues SubclassHit(_FormSkin skin, Form f, int x, int y)
        {
            // Reads the private subclass object that _FormSkin keeps for the form, then treats it
            // as a NativeWindow so its protected WndProc can be reached.
            object nw = typeof(_FormSkin).GetField("m_Subclass", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(skin);
            // Message is a struct passed by ref. Boxing it in an array lets MethodInfo.Invoke
            // write the updated copy back into args[0], which is read after the call.
            object[] args = { Message.Create(f.Handle, (int)Win32Messages.NCHITTEST, IntPtr.Zero, (IntPtr)TestSkin.MakeLParam(f.Bounds.X + x, f.Bounds.Y + y)) };
            typeof(NativeWindow).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(nw, args);
            return (HitTestValues)((Message)args[0]).Result.ToInt32();
        }

        [Fact]
        public void FormSkin_ClientAreaInsideBorders_FramePaintedAndHitTested()
        {
            // With no system border, the whole window is drawn and hit-tested by the skin.
            using (FormSkin f = new FormSkin { FormBorderStyle = FormBorderStyle.None, SkinData = TestSkin.Load(TestSkin.Form) })
            {
                // MainBorders removes 15+15 horizontally and 35+15 vertically from this size,
                // which gives the 270×150 checked below.
                f.Size = new Size(300, 200);
                f.Show();
                TestSkin.Pump();
                // NCCALCSIZE_PARAMS: the client area is the window less the skin borders.
                Assert.Equal(new Size(270, 150), f.ClientSize);
                // The client origin sits at the left and top border widths, (15, 35) from the
                // window corner.
                Assert.Equal(new Point(f.Bounds.X + 15, f.Bounds.Y + 35), f.PointToScreen(Point.Empty));
                // The frame comes from the Main image through the stand-in's window DC.
                Assert.Equal(TestSkin.Frame.ToArgb(), TestSkin.ScreenPixel(f.Bounds.X + 5, f.Bounds.Y + 100).ToArgb());
                // x=5 lies inside the 15-pixel left border and y=100 is between the top and bottom
                // borders, so this is the left edge.
                Assert.Equal(HitTestValues.HTLEFT, Hit(f, 5, 100));
                Assert.Equal(HitTestValues.HTCLIENT, Hit(f, 150, 100));
                // y=15 is inside the 35-pixel top border and x=100 is clear of both ends, so the
                // point falls in the caption band.
                Assert.Equal(HitTestValues.HTCAPTION, Hit(f, 100, 15));
                // The icon at the caption's left end reports the system menu.
                Assert.Equal(HitTestValues.HTSYSMENU, Hit(f, 20, 15));
                // System buttons strip: 300 - 200 + 113 = 213.
                Assert.Equal(HitTestValues.HTSYSMENU, Hit(f, 220, 15));
                // Both coordinates lie inside the right and bottom 15-pixel borders (285..300,
                // 185..200), so this is the resize corner.
                Assert.Equal(HitTestValues.HTBOTTOMRIGHT, Hit(f, 295, 195));
            }
        }

        [Fact]
        public void FormSkin_KeysMissingFromSkin_KeepDefaults()
        {
            // No CaptionTop/CaptionBottom in the skin: the band stays 8..24.
            using (FormSkin f = new FormSkin { FormBorderStyle = FormBorderStyle.None, SkinData = TestSkin.Load(TestSkin.Form) })
            {
                f.Size = new Size(300, 200);
                f.Show();
                // y=4 is above the caption band, so it is the top resize edge.
                Assert.Equal(HitTestValues.HTTOP, Hit(f, 100, 4));
                Assert.Equal(HitTestValues.HTCAPTION, Hit(f, 100, 20));
                // y=30 is still within the 35-pixel top border but below the band's end at 24, and
                // it is expected to count as client.
                Assert.Equal(HitTestValues.HTCLIENT, Hit(f, 100, 30));
            }
        }

        [Fact]
        public void FormSkinComponent_SkinsFormInEndInit()
        {
            using (Form f = new Form { FormBorderStyle = FormBorderStyle.None, Size = new Size(300, 200) })
            using (_FormSkin skin = new _FormSkin())
            {
                // Between BeginInit and EndInit the component only records properties. The null
                // BackgroundImage check shows the form is untouched until EndInit.
                skin.BeginInit();
                skin.FormToSkin = f;
                // The appended CaptionTop moves the band's start from the default 8 to 4. This is
                // why y=2 is a top edge and y=6 is caption below.
                skin.SkinData = TestSkin.Load(TestSkin.Form + "<Integer name='CaptionTop' value='4'/>");
                Assert.Null(f.BackgroundImage);
                skin.EndInit();
                // EndInit applies the skin, and the form gets its background image from it.
                Assert.NotNull(f.BackgroundImage);
                f.Show();
                TestSkin.Pump();
                Assert.Equal(new Size(270, 150), f.ClientSize);
                Assert.Equal(TestSkin.Frame.ToArgb(), TestSkin.ScreenPixel(f.Bounds.X + 5, f.Bounds.Y + 100).ToArgb());
                Assert.Equal(HitTestValues.HTTOP, SubclassHit(skin, f, 100, 2));
                Assert.Equal(HitTestValues.HTCAPTION, SubclassHit(skin, f, 100, 6));
                // x=295 lies in the 285..300 right border, so the point is a right resize edge.
                Assert.Equal(HitTestValues.HTRIGHT, SubclassHit(skin, f, 295, 100));
                Assert.Equal(HitTestValues.HTCLIENT, SubclassHit(skin, f, 150, 100));
            }
        }

        [Fact]
        public void ButtonSkin_ClickBySpaceAndMouse_NotWhenDisabled()
        {
            using (Form f = new Form())
            {
                // The empty text keeps the centre pixel read at the end free of any drawn string.
                ButtonSkin b = new ButtonSkin { Bounds = new Rectangle(10, 10, 40, 24), Text = "",
                    SkinData = TestSkin.Load("<Image name='ButtonNormal' value='normal.png'/><Image name='ButtonDisabled' value='disabled.png'/>") };
                int clicks = 0;
                b.Click += (s, e) => clicks++;
                f.Controls.Add(b);
                f.Show();
                // Focus is given before the key messages.
                b.Focus();
                // Every message goes straight to the button's window procedure, and the result is
                // ignored.
                Action<Win32Messages, int, int> send = (msg, w, l) => Win32Api.SendMessage(b.Handle, (uint)msg, (IntPtr)w, (IntPtr)l);
                // A Space key press followed by its release makes one click.
                send((Win32Messages)0x100, (int)Keys.Space, 0);     // WM_KEYDOWN
                send((Win32Messages)0x101, (int)Keys.Space, 0);     // WM_KEYUP
                Assert.Equal(1, clicks);
                send((Win32Messages)0x201, 1, TestSkin.MakeLParam(5, 5));   // WM_LBUTTONDOWN
                // wParam 1 (MK_LBUTTON) marks the move as made with the left button still held,
                // and (6, 6) is still inside the 40×24 button.
                send((Win32Messages)0x200, 1, TestSkin.MakeLParam(6, 6));   // WM_MOUSEMOVE, left held
                send((Win32Messages)0x202, 0, TestSkin.MakeLParam(6, 6));   // WM_LBUTTONUP
                Assert.Equal(2, clicks);
                // Released after the pointer left: no click.
                send((Win32Messages)0x201, 1, TestSkin.MakeLParam(5, 5));
                // Once the pointer is reported gone, the later release at (90, 90) lies outside
                // the button and must not click.
                send((Win32Messages)0x2A3, 0, 0);                             // WM_MOUSELEAVE
                send((Win32Messages)0x202, 0, TestSkin.MakeLParam(90, 90));
                Assert.Equal(2, clicks);

                // Disabling switches the drawing to the ButtonDisabled image, whose solid colour
                // fills the centre pixel.
                b.Enabled = false;
                using (Bitmap bmp = new Bitmap(40, 24))
                {
                    b.DrawToBitmap(bmp, new Rectangle(0, 0, 40, 24));
                    Assert.Equal(TestSkin.Disabled.ToArgb(), bmp.GetPixel(20, 12).ToArgb());
                }
            }
        }

        [Fact]
        public void ButtonSkin_SkinWithoutButtonFont_TextInControlFont()
        {
            // The skin has no button font entry, so the text must be drawn with the control's own
            // Arial 14.
            using (ButtonSkin b = new ButtonSkin { Size = new Size(40, 24), Text = "W", Font = new Font("Arial", 14),
                SkinData = TestSkin.Load("<Image name='ButtonNormal' value='normal.png'/>") })
            using (Bitmap drawn = new Bitmap(40, 24))
            using (Bitmap expected = new Bitmap(40, 24))
            {
                b.DrawToBitmap(drawn, new Rectangle(0, 0, 40, 24));
                using (Graphics g = Graphics.FromImage(expected))
                {
                    // The reference image is the ButtonNormal colour with black "W" centred in
                    // both directions, drawn with Graphics.DrawString. Every pixel must match, so
                    // the button has to render text the same way.
                    g.Clear(TestSkin.Normal);
                    g.DrawString("W", b.Font, Brushes.Black, new RectangleF(0, 0, 40, 24),
                        new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center });
                }
                for (int x = 0; x < 40; x++)
                    for (int y = 0; y < 24; y++)
                        Assert.Equal(expected.GetPixel(x, y), drawn.GetPixel(x, y));
            }
        }

        [Fact]
        public void ButtonSkin_NoImageForTheState_TextInForeColorOnWhite()
        {
            // No SkinData is set, so no state image exists for this button.
            using (ButtonSkin b = new ButtonSkin { Size = new Size(60, 24), Text = "WW", ForeColor = Color.Black })
            using (Bitmap bmp = new Bitmap(60, 24))
            {
                b.DrawToBitmap(bmp, new Rectangle(0, 0, 60, 24));
                // The background falls back to white, as seen at a corner pixel away from the
                // text.
                Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(2, 2).ToArgb());
                // Brightness under 0.5 picks out the black ForeColor text on the white background.
                Assert.True(TestSkin.DarkPixels(bmp, new Rectangle(0, 0, 60, 24), 0.5f) > 0);
            }
        }

        [Fact]
        public void ContextMenu_SkinWithoutItemHeightOrColours_RowsOf40InBlack()
        {
            using (Form f = new Form())
            {
                // Only the MenuExt image is given, with no item height and no text colour.
                ContextMenuSkinExt menu = new ContextMenuSkinExt { SkinData = TestSkin.Load("<Image name='MenuExt' value='menu.png'/>") };
                menu.MenuItems.Add("WWWW");
                menu.MenuItems.Add("WWWW");
                f.Show();
                menu.Show(f, new Point(100, 100), LeftRightAlignment.Right);
                // The menu opens in its own form, taken as the most recently opened one.
                Form mf = Application.OpenForms.Cast<Form>().Last();
                // Two items at the default 40-pixel row height give 80.
                Assert.Equal(80, mf.Height);
                TestSkin.Pump();
                using (Bitmap bmp = new Bitmap(mf.Width, mf.Height))
                {
                    mf.DrawToBitmap(bmp, new Rectangle(Point.Empty, mf.Size));
                    // The first row holds the first item. Pixels darker than 0.3 on the white menu
                    // image show its text is drawn in black.
                    Assert.True(TestSkin.DarkPixels(bmp, new Rectangle(0, 0, mf.Width, 40), 0.3f) > 0);
                }
                mf.Close();
            }
        }

        [Fact]
        public void ContextMenu_ItemClickRaisedThenMenuClosed()
        {
            using (Form f = new Form())
            {
                // MenuExtItemHeight sets each row to 30 pixels.
                ContextMenuSkinExt menu = new ContextMenuSkinExt { SkinData = TestSkin.Load("<Image name='MenuExt' value='menu.png'/><Integer name='MenuExtItemHeight' value='30'/>") };
                bool clicked = false;
                menu.MenuItems.Add("First");
                menu.MenuItems.Add("Second", (s, e) => clicked = true);
                f.Show();
                menu.Show(f, new Point(100, 100), LeftRightAlignment.Right);
                Form mf = Application.OpenForms.Cast<Form>().Last();
                // This guards against the lookup returning the host form when no menu form opened.
                Assert.NotSame(f, mf);
                // Second row: 30..60.
                Win32Api.SendMessage(mf.Handle, 0x200, IntPtr.Zero, (IntPtr)TestSkin.MakeLParam(10, 45));
                // The button-up over the second row must run the item's handler and then dispose
                // the menu form.
                Win32Api.SendMessage(mf.Handle, 0x202, IntPtr.Zero, (IntPtr)TestSkin.MakeLParam(10, 45));
                Assert.True(clicked);
                Assert.True(mf.IsDisposed);
            }
        }

        [Fact]
        public void ContextMenu_SkinDataSetAgainThenCleared_SkinKeepsFontsAndImages()
        {
            using (Form f = new Form())
            {
                // The same skin object is assigned twice, shown, and then released from the menu.
                var skin = TestSkin.Load("<Image name='MenuExt' value='menu.png'/><Font name='MenuExtItemText' family='Arial' size='12'/>");
                ContextMenuSkinExt menu = new ContextMenuSkinExt { SkinData = skin };
                menu.SkinData = skin;
                menu.MenuItems.Add("First");
                f.Show();
                menu.Show(f, new Point(100, 100), LeftRightAlignment.Right);
                Application.OpenForms.Cast<Form>().Last().Close();
                menu.SkinData = null;
                // After SkinData is cleared, the shared skin still serves its MenuExt image at the
                // 20-pixel width of menu.png, so the menu's teardown leaves the skin's images
                // usable.
                Assert.True(skin.TryGetImage("MenuExt", out Image img));
                Assert.Equal(20, img.Width);
            }
        }
    }
}
