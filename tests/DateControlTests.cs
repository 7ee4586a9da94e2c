/*
 * Covers date navigation in MonthCalendar and DateTimePicker. It checks header buttons, arrow and
 * Home/End keys, MinDate/MaxDate clamping, display modes and the drop-down calendar. Header makes
 * a CommandButton of the given type and passes it to the calendar's header-click handler through
 * Ui.Call. Because of this, header moves can be checked on a calendar that is never shown. Tests
 * that send keys first host the control with Ui.Show and dispose the returned form afterwards. The
 * expected dates show how each move keeps a day that does not exist in the target month or year.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VelmeTor.TreeView;
using VelmeTor.TreeView.Controls;
using Xunit;
using DateTimePicker = VelmeTor.TreeView.Controls.DateTimePicker;
using MonthCalendar = VelmeTor.TreeView.Controls.MonthCalendar;

namespace Tests
{
    public class DateControlTests
    {
        static void Header(MonthCalendar c, CommandButtonType type)
        {
            // Only the button type varies; the click always uses the left mouse button at
            // Point.Empty.
            Ui.Call(c, "OnHeaderButtonClicked", new ObjectClickEventArgs(new CommandButton(type), MouseButtons.Left, Point.Empty));
        }

        [Fact]
        public void MonthCalendar_HeaderButtons_WrapMonthAtYearEnd_RaiseDateChanged()
        {
            MonthCalendar c = new MonthCalendar { SelectedDate = new DateTime(2026, 12, 31) };
            int changed = 0;
            // One DateChanged per header move is expected: four in all.
            c.DateChanged += (s, e) => changed++;
            Header(c, CommandButtonType.MoveNext);
            // AddMonths keeps the day within the shorter month.
            Assert.Equal(new DateTime(2027, 1, 31), c.SelectedDate);
            // December 31, 2026 comes back first; the next step lands on November, which has only
            // 30 days, so the 31st becomes the 30th.
            Header(c, CommandButtonType.MovePrev);
            Header(c, CommandButtonType.MovePrev);
            Assert.Equal(new DateTime(2026, 11, 30), c.SelectedDate);
            // MoveNextLarge moves one year in month view: 2026-11-30 → 2027-11-30.
            Header(c, CommandButtonType.MoveNextLarge);
            Assert.Equal(new DateTime(2027, 11, 30), c.SelectedDate);
            Assert.Equal(4, changed);
        }

        [Fact]
        public void MonthCalendar_MinMaxDate_ClampSelectionAndStopHeaderMoves()
        {
            MonthCalendar c = new MonthCalendar { SelectedDate = new DateTime(2026, 6, 15) };
            // Lowering MaxDate below the selected date pulls the selection down to 6/10.
            c.MaxDate = new DateTime(2026, 6, 10);
            Assert.Equal(new DateTime(2026, 6, 10), c.SelectedDate);
            c.MinDate = new DateTime(2026, 5, 20);
            // A selection below MinDate is raised to MinDate.
            c.SelectedDate = new DateTime(2020, 1, 1);
            Assert.Equal(new DateTime(2026, 5, 20), c.SelectedDate);
            // A step past the range leaves the date where it is.
            Header(c, CommandButtonType.MovePrev);
            Assert.Equal(new DateTime(2026, 5, 20), c.SelectedDate);
            // MinDate above MaxDate is refused.
            c.MinDate = new DateTime(2027, 1, 1);
            Assert.Equal(new DateTime(2026, 5, 20), c.MinDate);
        }

        [Fact]
        public void MonthCalendar_Modes_HeaderStepsYearsAndDecades_KeysMoveDays()
        {
            MonthCalendar c = new MonthCalendar { SelectedDate = new DateTime(2026, 3, 10) };
            using (Form f = Ui.Show(c))
            {
                // In year view MoveNext moves one year: 2026 → 2027.
                c.DisplayMode = CalendarDisplayMode.Year;
                Header(c, CommandButtonType.MoveNext);
                Assert.Equal(2027, c.SelectedDate.Year);
                c.DisplayMode = CalendarDisplayMode.Decade;
                // In decade view MovePrevLarge moves a hundred years back: 2027 → 1927.
                Header(c, CommandButtonType.MovePrevLarge);
                Assert.Equal(1927, c.SelectedDate.Year);

                c.DisplayMode = CalendarDisplayMode.Month;
                // Right adds a day and Down adds a week: March 10 → 11 → 18.
                Ui.Key(c, Keys.Right);
                Ui.Key(c, Keys.Down);
                Assert.Equal(new DateTime(1927, 3, 18), c.SelectedDate);

                // Home and End in the decade view move February 29 into a year without one.
                c.DisplayMode = CalendarDisplayMode.Decade;
                c.SelectedDate = new DateTime(2024, 2, 29);
                Ui.Key(c, Keys.Home);
                // Home goes to 2021 and End to 2100. These are the first and last years the
                // control counts for 2024 and for 2096. Neither year is a leap year (2100 is
                // divisible by 100 but not by 400), so the 29th becomes the 28th.
                Assert.Equal(new DateTime(2021, 2, 28), c.SelectedDate);
                c.SelectedDate = new DateTime(2096, 2, 29);
                Ui.Key(c, Keys.End);
                Assert.Equal(new DateTime(2100, 2, 28), c.SelectedDate);
                c.DisplayMode = CalendarDisplayMode.Month;

                // With mode changes turned off, setting Year leaves the calendar in Month view.
                c.AllowDisplayModeChange = false;
                c.DisplayMode = CalendarDisplayMode.Year;
                Assert.Equal(CalendarDisplayMode.Month, c.DisplayMode);
            }
        }

        [Fact]
        public void DateTimePicker_ArrowAndTypedEdits_ChangeFocusedPart_RaiseValueEvents()
        {
            DateTimePicker p = new DateTimePicker { Value = new DateTime(2026, 1, 31) };
            using (Form f = Ui.Show(p))
            {
                int changed = 0;
                p.ValueChanged += (s, e) => changed++;
                // The day part has focus first, and Up on January 31 rolls over to February 1.
                Ui.Key(p, Keys.Up);
                Assert.Equal(new DateTime(2026, 2, 1), p.Value);
                // Right moves to the month: typing 1 then 2 gives month 12.
                Ui.Key(p, Keys.Right);
                Ui.Call(p, "OnKeyPress", new KeyPressEventArgs('1'));
                Ui.Call(p, "OnKeyPress", new KeyPressEventArgs('2'));
                Assert.Equal(new DateTime(2026, 12, 1), p.Value);
                // On to the year; End on the day part gives the month's last day.
                Ui.Key(p, Keys.Right);
                Ui.Key(p, Keys.Down);
                Ui.Key(p, Keys.Right);
                Ui.Key(p, Keys.End);
                Assert.Equal(new DateTime(2025, 12, 31), p.Value);
                // Five ValueChanged events come from these edits.
                Assert.Equal(5, changed);

                // Once ValueChanging cancels, Up leaves the value and the event count alone.
                p.ValueChanging += (s, e) => e.Cancel = true;
                Ui.Key(p, Keys.Up);
                Assert.Equal(new DateTime(2025, 12, 31), p.Value);
                Assert.Equal(5, changed);
            }
        }

        [Fact]
        public void DateTimePicker_HomeEndOnYear_KeepTheDayInTheMonth()
        {
            DateTimePicker p = new DateTimePicker { Value = new DateTime(2024, 2, 29) };
            using (Form f = Ui.Show(p))
            {
                // Left from the day goes round to the year.
                Ui.Key(p, Keys.Left);
                // End on the year gives 3000 and Home gives year 1. Neither is a leap year, so
                // February 29 becomes February 28.
                Ui.Key(p, Keys.End);
                Assert.Equal(new DateTime(3000, 2, 28), p.Value);
                p.Value = new DateTime(2024, 2, 29);
                Ui.Key(p, Keys.Home);
                Assert.Equal(new DateTime(1, 2, 28), p.Value);
            }
        }

        [Fact]
        public void DateTimePicker_ReturnOpensDropDown_PickCommitsDateOnClose()
        {
            DateTimePicker p = new DateTimePicker { Value = new DateTime(2026, 12, 13) };
            // The custom format fixes the text checked at the end.
            p.Format = DateTimePickerFormat.Custom;
            p.CustomFormat = "yyyy-MM-dd";
            using (Form f = Ui.Show(p))
            {
                DateTime picked = DateTime.MinValue;
                p.ValueChanged += (s, e) => picked = p.Value;
                // Return opens the drop-down. The calendar then shows the picker's own date.
                Ui.Key(p, Keys.Return);
                TestSkin.Pump();
                Assert.True(p.DropDownCalendar.Visible);
                Assert.Equal(p.Value, p.DropDownCalendar.SelectedDate);
                // Keys in the calendar move the date; Return commits it and closes.
                Ui.Key(p.DropDownCalendar, Keys.Right);
                // Enter goes straight to the calendar's OnKeyDown through Ui.Call. It commits
                // 12-13 + 1 day = 12-14 and closes the drop-down, and the text follows the custom
                // format.
                Ui.Call(p.DropDownCalendar, "OnKeyDown", new KeyEventArgs(Keys.Enter));
                TestSkin.Pump();
                Assert.False(p.Expanded);
                Assert.Equal(new DateTime(2026, 12, 14), picked);
                Assert.Equal("2026-12-14", p.Text);
            }
        }
    }
}
