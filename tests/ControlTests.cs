/*
 * Drives the library's own controls by sending raw window messages to their handles, then checks
 * their values, events and painted pixels. Send forwards one message with Win32Api.SendMessage.
 * Click and Type build on Send to make a press-and-release pair or a run of character messages.
 * Host puts the controls on a 400×300 form at the screen origin, shows it, and runs TestSkin.Pump
 * before any input is sent. Each hosted test disposes the form in a using block, and disposing a
 * WinForms form also disposes the controls it holds. The tool tip and tool button tests run
 * without a form.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using VelmeTor.TreeView;
using VelmeTor.TreeView.Controls;
using VelmeTor.TreeView.Controls.Style;
using VelmeTor.TreeView.Style;
using VelmeTor.Win32;
using Xunit;
using CheckBox = VelmeTor.TreeView.Controls.CheckBox;
using ProgressBar = VelmeTor.TreeView.Controls.ProgressBar;
using NumericUpDown = VelmeTor.TreeView.Controls.NumericUpDown;
using ScrollBar = VelmeTor.TreeView.Controls.ScrollBar;
using ToolTip = VelmeTor.TreeView.Controls.ToolTip;

namespace Tests
{
    public class ControlTests
    {
        /// <summary>
        /// Standard Win32 message ids for key, character, mouse-move, left-button and wheel
        /// messages, used in place of real input.
        /// </summary>
        const int WM_KEYDOWN = 0x100, WM_KEYUP = 0x101, WM_CHAR = 0x102, WM_MOUSEMOVE = 0x200,
            WM_LBUTTONDOWN = 0x201, WM_LBUTTONUP = 0x202, WM_MOUSEWHEEL = 0x20A;

        /// <summary>
        /// SendMessage is synchronous, so the control has handled the message when Send returns and
        /// an assert can follow at once. Reading c.Handle creates the window if it does not exist
        /// yet.
        /// </summary>
        static void Send(Control c, int msg, int w, int l)
        {
            Win32Api.SendMessage(c.Handle, (uint)msg, (IntPtr)w, (IntPtr)l);
        }

        /// <summary>
        /// wParam 1 on the press sets the left-button flag and 0 on the release clears it; both
        /// messages carry the same client point, packed by TestSkin.MakeLParam.
        /// </summary>
        static void Click(Control c, int x, int y)
        {
            Send(c, WM_LBUTTONDOWN, 1, TestSkin.MakeLParam(x, y));
            Send(c, WM_LBUTTONUP, 0, TestSkin.MakeLParam(x, y));
        }

        static void Type(Control c, string text)
        {
            // Only WM_CHAR is sent, with the character code as wParam and no key-down or key-up,
            // so only the control's character handling sees the text.
            foreach (char ch in text) Send(c, WM_CHAR, ch, 0);
        }

        static Form Host(params Control[] controls)
        {
            // The form has a fixed size and sits at the screen origin, so the controls have the
            // same screen position in every run.
            Form f = new Form { Size = new Size(400, 300), StartPosition = FormStartPosition.Manual, Location = new Point(0, 0) };
            f.Controls.AddRange(controls);
            f.Show();
            // Pump runs after Show so the test starts from a shown and processed form.
            TestSkin.Pump();
            return f;
        }

        [Fact]
        public void CheckBox_ClickAndSpace_CycleTwoAndThreeStates()
        {
            CheckBox two = new CheckBox { Text = "Two", Location = new Point(0, 0), Size = new Size(100, 20), AutoCheck = true };
            // The two boxes are stacked 30 pixels apart and share a 100×20 size, so the same
            // client point (60, 10) lands on the text part of either box.
            CheckBox three = new CheckBox { Text = "Three", Location = new Point(0, 30), Size = new Size(100, 20), AutoCheck = true, ThreeState = true };
            using (Host(two, three))
            {
                // CheckedChanged counts two-state toggles; CheckStateChanged counts every
                // three-state step, including those to and from Indeterminate.
                int changed = 0, stateChanged = 0;
                two.CheckedChanged += (s, e) => changed++;
                three.CheckStateChanged += (s, e) => stateChanged++;
                // AutoCheck: a click on the text toggles as well.
                Click(two, 60, 10);
                Assert.True(two.Checked);
                // A Space key-down toggles the box the same way a click does. Together with the
                // click this makes two changes: unchecked, checked, unchecked.
                Send(two, WM_KEYDOWN, (int)Keys.Space, 0);
                Assert.False(two.Checked);
                Assert.Equal(2, changed);
                // The three-state box cycles Unchecked → Indeterminate → Checked → Unchecked
                // across a click, a Space and a click. That is three state changes, checked below.
                Click(three, 60, 10);
                Assert.Equal(CheckState.Indeterminate, three.CheckState);
                Send(three, WM_KEYDOWN, (int)Keys.Space, 0);
                Assert.Equal(CheckState.Checked, three.CheckState);
                Click(three, 60, 10);
                Assert.Equal(CheckState.Unchecked, three.CheckState);
                Assert.Equal(3, stateChanged);
            }
        }

        [Fact]
        public void CheckBox_WithoutAutoCheck_OnlyTheBoxToggles()
        {
            // AutoCheck is left at its default, and the test shows that with it a click on the
            // text does nothing.
            CheckBox cb = new CheckBox { Text = "Box only", Size = new Size(100, 20) };
            using (Host(cb))
            {
                Click(cb, 60, 10);
                Assert.False(cb.Checked);
                // CheckBoxRect is a float rectangle, so it is rounded. The click lands 2 pixels
                // inside its top-left corner and is then inside the box itself.
                Point box = Point.Round(cb.CheckBoxRect.Location);
                Click(cb, box.X + 2, box.Y + 2);
                Assert.True(cb.Checked);
            }
        }

        [Fact]
        public void CheckBox_VistaTheme_DrawsTheResourceImages()
        {
            // No form is needed: the test only reads the style that the theme settings choose.
            using (CheckBox cb = new CheckBox { UseTheme = true, VisualStyle = VisualStyle.Vista })
            {
                CheckBoxButtonStyle style = cb.GetCurrentCheckButtonStyle();
                Assert.IsType<Bitmap>(style.CheckedImage);
                Assert.IsType<Bitmap>(style.IndeterminateImage);
                Assert.IsType<Bitmap>(style.UncheckedImage);
                // Turning the theme off swaps in a style that has no checked image.
                cb.UseTheme = false;
                Assert.Null(cb.GetCurrentCheckButtonStyle().CheckedImage);
            }
        }

        [Fact]
        public void ProgressBar_StepsClampedToRange_FillPainted()
        {
            // Both bars are hosted together, so they are created and laid out before they are
            // drawn.
            ProgressBar h = new ProgressBar { Size = new Size(100, 18) };
            ProgressBar v = new ProgressBar { Size = new Size(18, 100), Orientation = Orientation.Vertical, Maximum = 120, Minimum = 80, Value = 100 };
            using (Host(h, v))
            {
                int changed = 0;
                h.ValueChanged += (s, e) => changed++;
                // Default range 0..100. PerformStep then Increment(40) lands on 50, so the default
                // step is 10 (0 + 10 + 40).
                h.PerformStep();
                h.Increment(40);
                Assert.Equal(50, h.Value);
                // Increment(500) stops at Maximum (50 → 100) and does not raise Maximum.
                h.Increment(500);
                Assert.Equal(100, h.Maximum);
                Assert.Equal(100, h.Value);
                // Past the maximum while at it: nothing changes, no event.
                h.Value = 200;
                h.Value = -5;
                Assert.Equal(0, h.Value);
                // Four ValueChanged events: the step, +40, the clamped +500, and the clamp of -5
                // to 0. The ignored 200 adds none.
                Assert.Equal(4, changed);
                // The fill scales from Minimum: 100 in 80..120 is half.
                h.Minimum = 80;
                h.Maximum = 120;
                h.Value = 100;
                using (Bitmap b = new Bitmap(100, 18))
                {
                    // DrawToBitmap renders the control off-screen into b, so single pixels can be
                    // read back.
                    h.DrawToBitmap(b, new Rectangle(0, 0, 100, 18));
                    // The default fill is green; the rest shows the white back colour.
                    Assert.True(b.GetPixel(25, 9).G > b.GetPixel(25, 9).R);
                    Assert.Equal(Color.White.ToArgb(), b.GetPixel(75, 9).ToArgb());
                }
                using (Bitmap b = new Bitmap(18, 100))
                {
                    // The vertical fill grows from the top.
                    v.DrawToBitmap(b, new Rectangle(0, 0, 18, 100));
                    Assert.True(b.GetPixel(9, 25).G > b.GetPixel(9, 25).R);
                    Assert.Equal(Color.White.ToArgb(), b.GetPixel(9, 75).ToArgb());
                }
            }
        }

        [Fact]
        public void NumericUpDown_ArrowKeys_StepByIncrementWithinRange()
        {
            // Minimum stays at its default, which the -7 clamp below shows to be 0.
            NumericUpDown nud = new NumericUpDown { Maximum = 3, Increment = 2 };
            using (Host(nud))
            {
                decimal last = -1;
                // ValueChanged carries the new value boxed in e.Object.
                nud.ValueChanged += (s, e) => last = (decimal)e.Object;
                // Keys go to Content, the inner edit box, as a down/up pair. Up from 0 adds
                // Increment: 0 + 2 = 2.
                Send(nud.Content, WM_KEYDOWN, (int)Keys.Up, 0);
                Send(nud.Content, WM_KEYUP, (int)Keys.Up, 0);
                Assert.Equal(2m, last);
                // A second Up would reach 4 but stops at Maximum 3, and the edit box text follows
                // the new value.
                Send(nud.Content, WM_KEYDOWN, (int)Keys.Up, 0);
                Send(nud.Content, WM_KEYUP, (int)Keys.Up, 0);
                Assert.Equal(3m, last);
                Assert.Equal("3", nud.Content.Text);
                // Down from 3 subtracts 2 and gives 1.
                Send(nud.Content, WM_KEYDOWN, (int)Keys.Down, 0);
                Send(nud.Content, WM_KEYUP, (int)Keys.Down, 0);
                Assert.Equal(1m, nud.Value);
                // Outside Minimum..Maximum the value lands on the limit.
                nud.Value = -7;
                Assert.Equal(0m, nud.Value);
                nud.Value = 9;
                Assert.Equal(3m, nud.Value);
                // A cancelled ValueChanging keeps the value.
                nud.ValueChanging += (s, e) => e.Cancel = true;
                nud.Value = 1;
                Assert.Equal(3m, nud.Value);
            }
        }

        [Fact]
        public void NumericUpDown_TypedInput_FilteredFormattedAndCommitted()
        {
            // The current culture is saved and set to invariant, which fixes "." as the decimal
            // separator and "," as the thousands separator. The finally block puts the saved
            // culture back so other tests on this thread are not affected.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                NumericUpDown nud = new NumericUpDown { Maximum = 5000, DecimalPlaces = 2, ThousandsSeparator = true };
                using (Host(nud))
                {
                    // The edit box is emptied first so the typed characters make up its whole
                    // text.
                    nud.Content.Text = "";
                    // The letters a and x are refused while the digits and the point pass, leaving
                    // "1234.5".
                    Type(nud.Content, "12a3x4.5");
                    Assert.Equal("1234.5", nud.Content.Text);
                    // Return commits the text. The value becomes 1234.5, shown with two decimals
                    // and a thousands separator in both the control's text and its edit box.
                    Send(nud.Content, WM_KEYDOWN, (int)Keys.Enter, 0);
                    Assert.Equal(1234.5m, nud.Value);
                    Assert.Equal("1,234.50", nud.Text);
                    Assert.Equal("1,234.50", nud.Content.Text);
                    // Text that is no number keeps the value, on Return and on leaving the box.
                    nud.Content.Text = "1-2";
                    Send(nud.Content, WM_KEYDOWN, (int)Keys.Enter, 0);
                    Assert.Equal("1,234.50", nud.Content.Text);
                    nud.Content.Text = "1-2";
                    // The lost-focus handler is called directly through Ui.Call rather than by
                    // moving focus.
                    Ui.Call(nud, "OnTextBoxLostFocus", nud.Content, EventArgs.Empty);
                    Assert.Equal(1234.5m, nud.Value);
                    // Turning input off hides the edit box.
                    nud.AllowInput = false;
                    Assert.False(nud.Content.Visible);
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void TextControl_CharacterMode_RefusesCharacters()
        {
            TextControl tc = new TextControl { Size = new Size(150, 22), CharacterMode = CharacterMode.Numeric };
            using (Host(tc))
            {
                // In Numeric mode the letter and the space in "1a 2" are dropped, leaving "12".
                Type(tc.Content, "1a 2");
                Assert.Equal("12", tc.Text);
                // AllowSpace lets spaces through while digits stay the only other characters
                // allowed.
                tc.AllowSpace = true;
                Type(tc.Content, " 3");
                Assert.Equal("12 3", tc.Text);
                // A new mode clears the text typed under the old one.
                tc.CharacterMode = CharacterMode.Textual;
                Assert.Equal("", tc.Text);
                // Textual mode refuses digits, so "a1b" becomes "ab".
                Type(tc.Content, "a1b");
                Assert.Equal("ab", tc.Text);
            }
        }

        [Fact]
        public void TextControl_Multiline_KeepsATallerHeight()
        {
            TextControl tc = new TextControl { Size = new Size(150, 60) };
            using (Host(tc))
            {
                // The control was created 60 pixels tall but comes out lower in single-line mode.
                int single = tc.Height;
                Assert.True(single < 60);
                // Multiline is switched on before the height is set, and the 60 is then kept. The
                // inner box becomes multiline and taller than the single-line control.
                tc.Multiline = true;
                tc.Height = 60;
                Assert.Equal(60, tc.Height);
                Assert.True(tc.Content.Multiline);
                Assert.True(tc.Content.Height > single);
            }
        }

        [Fact]
        public void LabelEditControl_ReturnAndEscape_EndTheEditOnTheParent()
        {
            Panel owner = new Panel { Size = new Size(200, 100) };
            // The panel is both the owner passed to the constructor and the edit control's parent.
            LabelEditControl edit = new LabelEditControl(owner);
            owner.Controls.Add(edit);
            using (Form f = Host(owner))
            {
                edit.Content.Text = "label";
                // UpdateControlSize runs after the text is set, and the edit box ends with a width
                // above zero.
                edit.UpdateControlSize();
                Assert.True(edit.Content.Width > 0);
                // Before any key is pressed, PressedKey reads Keys.Cancel.
                Assert.Equal(Keys.Cancel, edit.PressedKey);
                foreach (Keys key in new[] { Keys.Return, Keys.Escape })
                {
                    // Focus is set again on each pass because the previous key took it away.
                    edit.Content.Focus();
                    // A WM_KEYDOWN message is built with the key as wParam and passed to
                    // PreProcessMessage; true means the control handled it.
                    Message m = Message.Create(edit.Content.Handle, WM_KEYDOWN, (IntPtr)key, IntPtr.Zero);
                    // The key is swallowed so the form's accept and cancel buttons do not see it.
                    Assert.True(edit.Content.PreProcessMessage(ref m));
                    Assert.Equal(key, edit.PressedKey);
                    // Losing focus is how the test sees the edit end for both Return and Escape.
                    Assert.False(edit.Content.Focused);
                }
            }
        }

        [Fact]
        public void LabelEditControl_CannotBeMadeLowerThanItsEditBox()
        {
            // The owner panel here is never shown; only the edit control is hosted.
            LabelEditControl edit = new LabelEditControl(new Panel());
            using (Host(edit))
            {
                edit.Height = 4;
                // Asking for 4 pixels still leaves the edit box at least one pixel down from the
                // top and wholly inside the control.
                Assert.InRange(edit.Content.Bottom, edit.Content.Height + 1, edit.Height);
                edit.Height = 60;
                Assert.Equal(60, edit.Height);
            }
        }

        [Fact]
        public void ScrollBar_ArrowsTrackAndWheel_MoveTheValueWithinRange()
        {
            // Orientation is not set here, and the control comes out vertical. Maximum is 100; the
            // horizontal bar keeps its default range.
            ScrollBar sb = new ScrollBar { Size = new Size(15, 150), Maximum = 100 };
            ScrollBar hsb = new ScrollBar { Orientation = Orientation.Horizontal, Location = new Point(50, 0), Size = new Size(150, 15) };
            using (Host(sb, hsb))
            {
                int changed = 0;
                sb.ValueChanged += (s, e) => changed++;
                // Controls: thumb, top/left arrow, bottom/right arrow.
                Control thumb = sb.Controls[0], up = sb.Controls[1], down = sb.Controls[2];
                // The top arrow at value 0 goes nowhere, because the bar stops at Minimum.
                Click(up, 5, 5);
                Assert.Equal(0, sb.Value);
                // The bottom arrow adds 1, and a click on the track below the thumb then adds 10:
                // 1 + 10 = 11.
                Click(down, 5, 5);
                Assert.Equal(1, sb.Value);
                Click(sb, 7, thumb.Bottom + 5);
                Assert.Equal(11, sb.Value);
                // Wheel down moves a third of LargeChange forward.
                Send(sb, WM_MOUSEWHEEL, -120 << 16, 0);
                Assert.Equal(14, sb.Value);
                // Three changes: bottom arrow, track click and wheel. The top-arrow click raised
                // nothing.
                Assert.Equal(3, changed);
                Assert.True(thumb.Top > up.Bottom);
                // On the horizontal bar the right arrow adds 1, and it lies to the right of the
                // left arrow.
                Click(hsb.Controls[2], 5, 5);
                Assert.Equal(1, hsb.Value);
                Assert.True(hsb.Controls[2].Left > hsb.Controls[1].Right);
                // Both thumbs take their length from LargeChange.
                Assert.Equal(thumb.Height, hsb.Controls[0].Width);
            }
        }

        [Fact]
        public void ScrollBar_ValueAndArrowsStopAtMinimum()
        {
            ScrollBar sb = new ScrollBar { Size = new Size(15, 150), Minimum = 10 };
            using (Host(sb))
            {
                // 5 is below Minimum 10 and is raised to 10; the top arrow then cannot go lower.
                sb.Value = 5;
                Assert.Equal(10, sb.Value);
                Click(sb.Controls[1], 5, 5);
                Assert.Equal(10, sb.Value);
            }
        }

        [Fact]
        public void ScrollBar_ThumbDrag_ScrollsAndEndsScroll()
        {
            ScrollBar sb = new ScrollBar { Size = new Size(15, 150), Maximum = 100 };
            using (Form f = Host(sb))
            {
                int scrolls = 0, ends = 0;
                sb.Scroll += (s, e) => scrolls++;
                sb.EndScroll += (s, e) => ends++;
                Control thumb = sb.Controls[0];
                // The press lands 2 pixels into the thumb.
                Send(thumb, WM_LBUTTONDOWN, 1, TestSkin.MakeLParam(5, 2));
                // The drag follows the pointer itself: to the middle of the track.
                Cursor.Position = sb.PointToScreen(new Point(5, 2 + 16 + sb.GetTrackLength() / 2 - sb.GetThumbLength() / 2));
                // The coordinates in this message do not steer the drag; the cursor position set
                // above does.
                Send(thumb, WM_MOUSEMOVE, 1, TestSkin.MakeLParam(5, 40));
                Send(thumb, WM_LBUTTONUP, 0, TestSkin.MakeLParam(5, 40));
                // A range is checked rather than 50 exactly, to allow for rounding between pixels
                // and values. One drag gives one Scroll and one EndScroll.
                Assert.InRange(sb.Value, 45, 55);
                Assert.Equal(1, scrolls);
                Assert.Equal(1, ends);
            }
        }

        [Fact]
        public void ToolTip_ShowsStyledAndHidesAfterAutoPopDelay()
        {
            // The tip is shown on its own, without a host form.
            using (ToolTip tip = new ToolTip { Text = "Tip" })
            {
                // AutoPopDelay set through the style is read back from the tip itself.
                tip.Style = new ToolTipStyle { AutoPopDelay = 300 };
                Assert.Equal(300, tip.AutoPopDelay);
                // Setting the text gives the tip a width above 10 before it is shown.
                Assert.True(tip.Width > 10);
                // StartShow(true) makes the tip visible at once.
                tip.StartShow(true);
                Assert.True(tip.Visible);
                TestSkin.Pump();
                // Faded in after five 50 ms steps, hidden after 300 ms.
                Assert.Equal(1d, tip.Opacity);
                // Up to 20 more pumps, stopping as soon as the tip hides.
                for (int i = 0; i < 20 && tip.Visible; i++) TestSkin.Pump();
                Assert.False(tip.Visible);
            }
        }

        [Fact]
        public void ToolButton_Fading_StepsToFullOpacityThenStops()
        {
            ToolButton button = new ToolButton("Tool");
            string steps = "";
            // Each FadingChanged adds the current fade value to the string, so the string records
            // every step in order.
            button.FadingChanged += (s, e) => steps += button.GetFadeValue() + " ";
            // The steps show that VeryFast adds 125 per step, starting at -1: -1 → 124 → 249, then
            // 374 is capped to 255.
            button.SetFadeIncrementValue(FadingSpeed.VeryFast);
            button.StartFadingEffect();
            for (int i = 0; i < 5; i++) TestSkin.Pump();
            Assert.Equal("-1 124 249 255 ", steps);
            // After 255 the value goes back to -1 with no further event recorded, and five pumps
            // are enough for the whole run.
            Assert.Equal(-1, button.GetFadeValue());
        }
    }
}
