/*
 * Implements a self-sizing Windows Forms month calendar. It paints a header, made of a title and
 * four navigation buttons, above a grid. DisplayMode chooses what the grid shows: the days of a
 * month in six rows of seven, the twelve months of a year, a block of twenty years, or one
 * enlarged day number. UpdateLayout measures text to set the control's own size, then places the
 * header, buttons and cell rectangles and caches the cell indices of the first, last, selected and
 * today dates. OnPaint resolves the colours of each part into reusable current* style objects,
 * then draws them. Input handlers hit-test the cached rectangles and move or select dates through
 * the SelectedDate setter, which clamps to MinDate/MaxDate, recomputes the indices and raises
 * DateChanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

using VelmeTor.TreeView.Drawing;
using VelmeTor.TreeView.Style;
using VelmeTor.TreeView.Controls.Collections;
using VelmeTor.TreeView.Controls.Style;
using BorderStyle = VelmeTor.TreeView.Style.BorderStyle;

namespace VelmeTor.TreeView.Controls
{
    /// <summary>
    /// Represents a Windows month calendar control.
    /// </summary>
    [ToolboxBitmap(typeof(MonthCalendar))]
    [DesignerAttribute(typeof(VelmeTor.TreeView.Design.ControlBaseDesigner))]
    public class MonthCalendar : CommonControlBase
    {
        /// <summary>
        /// Occurs when the value of the <see cref="MonthCalendar.SelectedDate"/> property changes.
        /// </summary>
        public event DateRangeEventHandler DateChanged;
        /// <summary>
        /// Occurs when any date is selected.
        /// </summary>
        public event DateRangeEventHandler DateSelected;

        #region Constants
        /// <summary>
        /// Specifies the size of button border.
        /// </summary>
        protected const int btnPadding = 4;
        /// <summary>
        /// Six rows of seven day cells in month mode. It sizes daysRect, and DrawDayContent and
        /// DrawMonthContent store it in lastDateIndex before the real end is computed.
        /// </summary>
        const int calendarDays = 42;
        /// <summary>
        /// Twelve month cells in year mode, laid out three per row over four rows by
        /// UpdateYearLayout.
        /// </summary>
        const int calendarMonths = 12;
        /// <summary>
        /// Twenty year cells in decade mode, four per row over five rows. It is also the block
        /// length used to find the first year shown, with the same remainder arithmetic in drawing,
        /// hit-testing, Home/End and UpdateSelectedDateIndex.
        /// </summary>
        const int calendarYears = 20;
        /// <summary>
        /// Specifies the space before or behind the content.
        /// </summary>
        protected const float cellPadding = 2.0f;
        #endregion

        //visibility
        private bool _allowDisplayModeChange = true;
        /// <summary>
        /// Format supplied by the user for date cells. UpdateCurrentDateFormatStyle resets
        /// currentDateFormatStyle and copies only the values of this object that differ from the
        /// defaults tested in SetDateFormatStyle.
        /// </summary>
        private BorderStyle _dateFormatStyle = null;
        /// <summary>
        /// User colours for the date cell under the mouse. Like every user colour style here, it is
        /// consulted only when UseTheme is false, overlaid on the built-in defaults by
        /// SetDateColorStyle.
        /// </summary>
        private ControlColorStyle _hoverDateStyle = null;
        /// <summary>
        /// User colours for the navigation buttons, one object per state from GetCmdButtonState.
        /// UpdateHeaderButtonColorStyle picks one of these four by that state.
        /// </summary>
        private CommandButtonColorStyle _disabledHeaderButtonStyle = null;
        private CommandButtonColorStyle _hoverHeaderButtonStyle = null;
        private CommandButtonColorStyle _normalHeaderButtonStyle = null;
        private CommandButtonColorStyle _selectedHeaderButtonStyle = null;
        /// <summary>
        /// User colours for the header band per state from GetHeaderState. Focused and Selected
        /// both map to the selected style in UpdateCurrentHeaderColorStyle.
        /// </summary>
        private ControlHeaderColorStyle _disabledHeaderStyle = null;
        private ControlHeaderColorStyle _hoverHeaderStyle = null;
        /// <summary>
        /// User colours for the weekday-label band and separator lines drawn in month mode, applied
        /// through UpdateCurrentMonthHeaderStyle.
        /// </summary>
        private ControlHeaderColorStyle _monthHeaderStyle = null;
        private ControlHeaderColorStyle _normalHeaderStyle = null;
        private ControlHeaderColorStyle _selectedHeaderStyle = null;
        /// <summary>
        /// User colours for date cells by role: normal in-range cells, the selected cell, today's
        /// cell and trailing cells that fall outside firstDateIndex..lastDateIndex.
        /// </summary>
        private ControlColorStyle _normalDateStyle = null;
        private ControlColorStyle _selectedDateStyle = null;
        private ControlColorStyle _todayDateStyle = null;
        private ControlColorStyle _trailingDateStyle = null;
        /// <summary>
        /// Chooses which cell array is laid out, drawn and hit-tested, and how far keys and header
        /// buttons move the date. The DisplayMode setter reruns UpdateLayout when it changes.
        /// </summary>
        CalendarDisplayMode _displayMode = CalendarDisplayMode.Month;
        /// <summary>
        /// Day.Default behaves like Sunday, because both GetDayOfWeekIndex and GetMatchDayOfWeek
        /// fall through to the Sunday result for it.
        /// </summary>
        Day _firstDayOfWeek = Day.Default;
        /// <summary>
        /// Inclusive limits checked by ValidateDate and used to clamp SelectedDate and TodayDate.
        /// ResetMaxDate, ResetMinDate and the ShouldSerialize methods compare against these same
        /// literal values.
        /// </summary>
        DateTime _maxDate = new DateTime(9999, 12, 31);
        DateTime _minDate = new DateTime(1001, 1, 1);
        /// <summary>
        /// Drives everything shown: the title text, which month, year or twenty-year block fills
        /// the grid, and the cell styled as selected.
        /// </summary>
        DateTime _selectedDate = DateTime.Today;
        /// <summary>
        /// When false, DrawMonthContent does not draw the cells before firstDateIndex or from
        /// lastDateIndex onward, so only the control background shows there.
        /// </summary>
        bool _showTrailingDays = true;
        /// <summary>
        /// Pixel gap between neighbouring cells and between the label row and the grid. The Spacing
        /// setter keeps it within 0..255 and relayouts on change.
        /// </summary>
        int _spacing = 2;
        /// <summary>
        /// Highlighted only in month mode and only when its month and year equal those of the
        /// selected date, as worked out by UpdateTodayDateIndex.
        /// </summary>
        DateTime _todayDate = DateTime.Today;

        //layout
        RectangleF contentRect = RectangleF.Empty;
        /// <summary>
        /// One rectangle per day cell in row-major order: index 0 is the top-left cell and index 7
        /// starts the second row. UpdateMonthLayout fills it and UpdateLayout empties it.
        /// </summary>
        RectangleF[] daysRect = new RectangleF[calendarDays];
        /// <summary>
        /// Its Height is set by UpdateControlSize and kept by UpdateHeaderLayout, which replaces
        /// only the position and width.
        /// </summary>
        RectangleF headerRect = RectangleF.Empty;
        /// <summary>
        /// Twelve month cells in three columns and four rows. Index i stands for month i+1 of the
        /// selected year.
        /// </summary>
        RectangleF[] monthsRect = new RectangleF[calendarMonths];
        /// <summary>
        /// Space between the inner navigation buttons where month and year are written. A left
        /// click inside it moves DisplayMode one level outward.
        /// </summary>
        RectangleF titleRect = RectangleF.Empty;
        /// <summary>
        /// Seven weekday label cells above the day grid. The first cell holds the configured first
        /// day of the week.
        /// </summary>
        RectangleF[] weekDaysRect = new RectangleF[7];
        /// <summary>
        /// One week-number cell to the left of each of the six day rows. These are laid out and
        /// drawn only while _showWeekNumbers is true.
        /// </summary>
        RectangleF[] weekNumsRect = new RectangleF[6];
        /// <summary>
        /// Twenty year cells, four per row. Cell i holds the block's first year plus i.
        /// </summary>
        RectangleF[] yearsRect = new RectangleF[calendarYears];
        /// <summary>
        /// headerRect shrunk by the header padding on all sides and by half the control's corner
        /// radius at the bottom. Buttons and title are placed inside it.
        /// </summary>
        RectangleF headerContentRect = RectangleF.Empty;
        /// <summary>
        /// Measured size of the text "QQQ" in the control font, plus cellPadding on each axis.
        /// Every day, weekday and week-number cell uses it, and the grid and control sizes derive
        /// from it.
        /// </summary>
        SizeF fragmentSize = SizeF.Empty;
        /// <summary>
        /// In month mode, the cell that holds day 1, always in 1..7 after adjustment. The draw
        /// routines of the other modes set it to 0, and UpdateLayout sets -1 until it is
        /// recomputed. Cells below it hold trailing days of the previous month.
        /// </summary>
        int firstDateIndex = -1;
        /// <summary>
        /// Cell under the mouse in the current mode's array, or -1. In every date style method the
        /// hover role is checked first, ahead of today and selected.
        /// </summary>
        int hoverDateIndex = -1;
        /// <summary>
        /// One past the cell of the month's last day in month mode, or the cell count in the other
        /// modes. Cells at or beyond it are styled as trailing.
        /// </summary>
        int lastDateIndex = -1;
        /// <summary>
        /// Hover index before the latest mouse move. ProcessHoverDate compares it with
        /// hoverDateIndex to decide whether a repaint is needed.
        /// </summary>
        int prevHoverDateIndex = -1;
        /// <summary>
        /// Cell of the selected date in the current mode, or -1 when it has none, as in day mode.
        /// </summary>
        int selectedDateIndex = -1;
        /// <summary>
        /// Adds a narrow column for week numbers to the left of the grid. UpdateControlSize widens
        /// the control to make room for it.
        /// </summary>
        bool _showWeekNumbers = false;
        /// <summary>
        /// Cell of TodayDate, or -1 when today is not in the shown month or the mode is not month
        /// mode.
        /// </summary>
        int todayDateIndex = -1;

        //current drawing style
        ControlHeaderColorStyle currentHeaderColorStyle = null;
        /// <summary>
        /// Scratch style objects. Each one is reset and refilled just before its part is drawn, and
        /// the drawing code reads these instead of the user styles.
        /// </summary>
        ControlHeaderFormatStyle currentHeaderFormatStyle = null;
        ControlColorStyle currentDateColorStyle = null;
        BorderStyle currentDateFormatStyle = null;
        CommandButtonColorStyle currentHeaderButtonColorStyle = null;
        CommandButtonFormatStyle currentHeaderButtonFormatStyle = null;
        ControlHeaderColorStyle currentMonthHeaderStyle = null;
        /// <summary>
        /// Button that was hovered before the latest mouse move. ProcessHoverHeaderButton uses it
        /// to repaint only when the hovered button changes.
        /// </summary>
        CommandButton prevHoverCmdButton = null;

        /// <summary>
        /// Navigation button under the mouse, or null. It is kept while the pointer stays inside
        /// its bounds.
        /// </summary>
        CommandButton hoverCmdButton = null;
        /// <summary>
        /// The four navigation buttons. UpdateHeaderLayout sets their Bounds, which are used both
        /// for drawing and for hit-testing.
        /// </summary>
        CommandButtonCollection _headerButtons;
        /// <summary>
        /// User format for the header buttons. Only values that differ from the defaults tested in
        /// SetHeaderButtonFormatStyle reach currentHeaderButtonFormatStyle.
        /// </summary>
        CommandButtonFormatStyle _headerButtonFormatStyle = null;
        /// <summary>
        /// User format for the header band. Its font and padding feed the header height computed in
        /// UpdateControlSize.
        /// </summary>
        ControlHeaderFormatStyle _headerFormatStyle = null;

        #region Constructors
        /// <summary>
        /// Initializes a new instance of MonthCalendar class with default settings.
        /// </summary>
        public MonthCalendar()
        {
            // All style objects are created in Initialize. Later layout and paint code reads the
            // current* styles without null checks, so Initialize has to run before anything else.
            Initialize();
        }
        #endregion

        /// <summary>
        /// Creates one button of each navigation type. UpdateHeaderLayout places buttons by
        /// ButtonType, so the order of Add matters only where GetCmdButtonAt meets overlapping
        /// bounds.
        /// </summary>
        void CreateDefaultHeaderButtons()
        {
            CommandButton cmdButton;
            cmdButton = new CommandButton(CommandButtonType.MovePrevLarge);
            this._headerButtons.Add(cmdButton);

            cmdButton = new CommandButton(CommandButtonType.MovePrev);
            this._headerButtons.Add(cmdButton);
            cmdButton = new CommandButton(CommandButtonType.MoveNext);
            this._headerButtons.Add(cmdButton);
            cmdButton = new CommandButton(CommandButtonType.MoveNextLarge);
            this._headerButtons.Add(cmdButton);
        }
        /// <summary>
        /// <para>Releases the unmanaged resources used by the control and 
        /// optionally releases the manged resources.</para>
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged 
        /// resources; false to releases only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Unhooks OnStyleChanged from each style object that holds it. A style object that
            // outlives the control then no longer keeps a delegate to the control or calls into
            // it. Removing with a new delegate instance works because delegate equality compares
            // target and method.
            if (_todayDateStyle != null)
            {
                _todayDateStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);
            }
            if (_dateFormatStyle != null)
            {
                _dateFormatStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);
            }
            if (_hoverDateStyle != null)
            {
                _hoverDateStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);
            }
            if (_normalDateStyle != null)
            {
                _normalDateStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);
            }
            if (_selectedDateStyle != null)
            {
                _selectedDateStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);
            }
            if (_trailingDateStyle != null)
            {
                _trailingDateStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);
            }
            if (_disabledHeaderStyle != null)
            {
                _disabledHeaderStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);
            }
            if (_hoverHeaderStyle != null)
            {
                _hoverHeaderStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);
            }
            if (_normalHeaderStyle != null)
            {
                _normalHeaderStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);
            }
            if (_headerFormatStyle != null)
            {
                _headerFormatStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);
            }
            if (_selectedHeaderStyle != null)
            {
                _selectedHeaderStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);
            }
            if (_disabledHeaderButtonStyle != null)
            {
                _disabledHeaderButtonStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);
            }
            if (_hoverHeaderButtonStyle != null)
            {
                _hoverHeaderButtonStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);
            }
            if (_normalHeaderButtonStyle != null)
            {
                _normalHeaderButtonStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);
            }
            if (_headerButtonFormatStyle != null)
            {
                _headerButtonFormatStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);
            }
            if (_selectedHeaderButtonStyle != null)
            {
                _selectedHeaderButtonStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);
            }
            if (_monthHeaderStyle != null)
            {
                _monthHeaderStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);
            }
            // Base disposal runs only after all style handlers are detached.
            base.Dispose(disposing);
        }
        /// <summary>
        /// Draws a button in the specified graphics.
        /// </summary>
        /// <param name="g">Represents a drawing surface.</param>
        /// <param name="cmdButton">Represents the button object.</param>
        /// <param name="btnRect">Specifies the drawing bounds for button .</param>
        /// <param name="cStyle">Represents the drawing style of the button.</param>
        /// <param name="fStyle">Represents the format style of the button.</param>
        /// <param name="btnOrientation">Specifies the button drawing orientation.</param>
        /// <param name="flag">Not used.</param>
        protected void DrawButton(Graphics g, CommandButton cmdButton, RectangleF btnRect,
            CommandButtonColorStyle cStyle, CommandButtonFormatStyle fStyle,
            Orientation btnOrientation, bool flag)
        {

            // A one-pixel pen drawn on a rectangle covers its right and bottom coordinates.
            // Shrinking by one keeps the drawn outline inside btnRect.
            RectangleF rcButton = btnRect;
            rcButton.Width -= 1;
            rcButton.Height -= 1;

            //draw background
            Brush br = null;
            // A solid brush is used when the two fill colours match or the fill is Flat. Otherwise
            // a linear gradient runs between them, its angle taken from GetGradientAngle for the
            // fill style.
            if (cStyle.BackColor == cStyle.BackFadeColor ||
                cStyle.FillStyle == FillStyle.Flat)
            {
                br = new SolidBrush(cStyle.BackColor);
            }
            else
            {
                RectangleF rect = btnRect;
                // The gradient span is widened by one pixel on the left and right, so the painted
                // area lies wholly within the span of the brush.
                rect.Inflate(1, 0);
                br = new LinearGradientBrush(rect, cStyle.BackColor, cStyle.BackFadeColor,
                    (float)CommonMethods.GetGradientAngle(cStyle.FillStyle), false);
            }
            RectangleF rcTmp = rcButton;
            rcTmp.Width -= 1;
            // Background is drawn one pixel narrower again, with the button format's corner shape
            // and a fixed corner radius of 3. The brush is released straight after.
            CommonMethods.DrawBackground(g, rcTmp, br, fStyle.BorderCornerShape, 3, null);
            br.Dispose();

            //apply some custom settings to arrows
            CommonMethods.ConvertToIntRect(btnRect).Inflate(-2, -2);
            // Height gets its pixel back before the arrow is drawn, so the arrow area uses the
            // button's full height while the width keeps its one-pixel reduction.
            rcButton.Height += 1;
            CommonMethods.DrawButton(g, rcButton, cmdButton.ButtonType,
                cStyle, fStyle, btnOrientation, flag);
        }
        /// <summary>
        /// Draws the content of the control.
        /// </summary>
        /// <param name="g">Represents a drawing surface.</param>
        private void DrawContent(Graphics g)
        {
            // The date format is resolved once per paint. Colour styles, by contrast, are resolved
            // per cell inside each content routine because they depend on the cell's role.
            UpdateCurrentDateFormatStyle();
            // Day mode draws one enlarged number. Month and any value without a case fall to the
            // month grid.
            switch (_displayMode)
            {
                case CalendarDisplayMode.Day:
                    DrawDayContent(g);
                    break;
                case CalendarDisplayMode.Year:
                    DrawYearContent(g);
                    break;
                case CalendarDisplayMode.Decade:
                    DrawDecadeContent(g);
                    break;
                default:
                    DrawMonthContent(g);
                    break;
            }
        }
        /// <summary>
        /// Draws the specifed date.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="date"></param>
        /// <param name="index"></param>
        void DrawDate(Graphics g, string date, int index)
        {
            // Background, then text, then border, so the border lies on top of the fill.
            // currentDateColorStyle must already hold this cell's colours from
            // UpdateCurrentDateStyle.
            DrawDateBackground(g, daysRect[index]);
            DrawDateValue(g, daysRect[index], date);
            DrawDateBorder(g, daysRect[index]);
        }
        /// <summary>
        /// Draws the background of the spcified date.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="rect"></param>
        void DrawDateBackground(Graphics g, RectangleF rect)
        {
            // rcTmp is one pixel larger on every side and only defines the gradient span. The fill
            // itself uses rect.
            RectangleF rcTmp = rect;
            rcTmp.Inflate(1, 1);
            // A background image, when set, replaces the colour fill. It is drawn with an alpha
            // derived from the style's Transparency.
            if (currentDateColorStyle.BackImage != null)
            {
                CommonMethods.DrawBackground(g, rect, currentDateColorStyle.BackImage,
                    currentDateFormatStyle.BorderCornerShape,
                    currentDateFormatStyle.BorderCornerRadius, CommonMethods.GetAlphaValue(currentDateColorStyle.Transparency), null);
            }
            else
            {
                Brush br = null;
                if (currentDateColorStyle.BackColor == currentDateColorStyle.BackFadeColor ||
                    currentDateColorStyle.FillStyle == FillStyle.Flat)
                {
                    br = new SolidBrush(currentDateColorStyle.BackColor);
                }
                else
                {
                    br = new LinearGradientBrush(rcTmp, currentDateColorStyle.BackColor, currentDateColorStyle.BackFadeColor,
                        (float)CommonMethods.GetGradientAngle(currentDateColorStyle.FillStyle), false);
                }
                CommonMethods.DrawBackground(g, rect, br, currentDateFormatStyle.BorderCornerShape,
                    currentDateFormatStyle.BorderCornerRadius, null);
                // The brush is disposed here, after DrawBackground has used it for the fill.
                br.Dispose();
            }
        }
        /// <summary>
        /// Draws the border of the specified date.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="rect"></param>
        void DrawDateBorder(Graphics g, RectangleF rect)
        {
            // Border rectangle is one pixel smaller on both axes, so the right and bottom lines
            // stay inside the cell.
            RectangleF rcTmp = rect;
            rcTmp.Width -= 1;
            rcTmp.Height -= 1;
            CommonMethods.DrawBorder(g, rcTmp, currentDateFormatStyle.BorderCornerShape,
                currentDateFormatStyle.BorderVisibility, currentDateFormatStyle.BorderLineStyle,
                currentDateFormatStyle.BorderCornerRadius, currentDateColorStyle.BorderColor,
                null);
        }
        /// <summary>
        /// Draws the value of the spcified date.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="rect"></param>
        /// <param name="value"></param>
        void DrawDateValue(Graphics g, RectangleF rect, string value)
        {
            // A fontSize of 0 selects the control's current font instead of building a new one.
            DrawDateValue(g, rect, value, 0);
        }
        /// <summary>
        /// Draws value centred in rect in the current date colours. A positive fontSize builds a
        /// temporary Font of the same family, and only that temporary font is disposed afterwards;
        /// the shared control font is left alone.
        /// </summary>
        void DrawDateValue(Graphics g, RectangleF rect, string value, float fontSize)
        {
            TextStyle textStyle = new TextStyle();
            textStyle.Alignment = ContentAlignment.MiddleCenter;
            textStyle.TextColor = currentDateColorStyle.TextColor;
            if (fontSize > 0)
            {
                textStyle.Font = new Font(currentFormatStyle.Font.FontFamily, fontSize);
            }
            else
            {
                textStyle.Font = currentFormatStyle.Font;
            }
            textStyle.ShadowColor = currentDateColorStyle.TextShadowColor;
            // The text rendering hint comes from the control's format style, not from the date
            // style.
            textStyle.Rendering = currentFormatStyle.TextRendering;
            CommonMethods.DrawText(g, value, rect, Point.Empty, textStyle, false);
            if (fontSize > 0)
            {
                textStyle.Font.Dispose();
            }
        }
        /// <summary>
        /// Draws the content of the control in day mode.
        /// </summary>
        /// <param name="g">Represents a drawing surface.</param>
        void DrawDayContent(Graphics g)
        {
            // Day mode has a single cell. With the range covering every index, index 0 is never
            // styled as a trailing date.
            firstDateIndex = 0;
            lastDateIndex = calendarDays;
            // In day mode, UpdateSelectedDateIndex leaves the selected index at -1,
            // UpdateTodayDateIndex leaves the today index at -1 outside month mode, and hover
            // lookups find no cell. The number is therefore drawn in the normal date colours.
            UpdateCurrentDateStyle(0);
            DrawDateBackground(g, contentRect);
            //try to adjust number size based on content rectangle
            float size = currentFormatStyle.Font.Size * 100;
            // Font size search: start at 100 times the control font size and step down 10 points
            // at a time until the height of "Day" fits contentRect. With an 8-point font the tries
            // are 800, 790, 780 and so on. The fitted size is then passed to DrawDateValue for the
            // selected day's number.
            float height;
            using (Font measureFont = new Font(currentFormatStyle.Font.FontFamily, size))
            {
                height = g.MeasureString("Day", measureFont).Height;
            }
            // Each trial font is disposed by its using block before the next one is created.
            while (height > contentRect.Height)
            {
                size = size - 10;
                using (Font measureFont = new Font(currentFormatStyle.Font.FontFamily, size))
                {
                    height = g.MeasureString("Day", measureFont).Height;
                }
            }
            //draw number
            DrawDateValue(g, contentRect, _selectedDate.Day.ToString(), size);
            DrawDateBorder(g, contentRect);
        }
        /// <summary>
        /// Draws the content of the control in decade mode.
        /// </summary>
        /// <param name="g">Represents a drawing surface.</param>
        void DrawDecadeContent(Graphics g)
        {
            // All twenty year cells lie inside the range, so none is styled as trailing.
            firstDateIndex = 0;
            lastDateIndex = calendarYears;
            // Block start is the year minus (the year mod 20, less one), with a remainder of 0
            // treated as 20. For 1230 the remainder is 10, so the block runs from 1221 to 1240.
            // For 1240 the remainder 0 becomes 20, giving 1221 again.
            int key = _selectedDate.Year % calendarYears;
            if (key == 0)
                key = calendarYears;
            int year = _selectedDate.Year - (key - 1);
            for (int i = 0; i < yearsRect.Length; i++)
            {
                // Colours are resolved per cell before it is drawn, since the hover and selected
                // indices decide each cell's style.
                UpdateCurrentDateStyle(i);
                DrawYear(g, i, year);
                year++;
            }
        }
        /// <summary>
        /// Draws the header of month calendar control.
        /// </summary>
        /// <param name="g">Represents a drawing surface.</param>
        void DrawHeader(Graphics g)
        {
            // The header's corner shape is cloned so the shared style object is not altered. Its
            // top corners are then taken from the control's outer border so the header follows the
            // control's rounded top.
            BorderCornerShape shape = (BorderCornerShape)currentHeaderFormatStyle.BorderCornerShape.Clone();
            shape.TopLeft = currentFormatStyle.BorderCornerShape.TopLeft;
            shape.TopRight = currentFormatStyle.BorderCornerShape.TopRight;
            // The header rectangle starts at the control's top edge rather than at headerRect, so
            // it also covers the border margin above the header content.
            RectangleF rect = new RectangleF(displayRect.X, displayRect.Y, displayRect.Width - 1, headerRect.Y + headerRect.Height - displayRect.Y - 1);
            RectangleF rcTmp = rect;
            rcTmp.Inflate(1, 1);
            // As with date cells, a background image wins over the colour fill.
            if (currentHeaderColorStyle.BackImage != null)
            {
                CommonMethods.DrawBackground(g, rect, currentHeaderColorStyle.BackImage,
                    shape, currentFormatStyle.BorderCornerRadius,
                    CommonMethods.GetAlphaValue(currentHeaderColorStyle.Transparency), null);
            }
            else
            {
                Brush brush = null;
                if (currentHeaderColorStyle.BackColor == currentHeaderColorStyle.BackFadeColor ||
                    currentHeaderColorStyle.FillStyle == FillStyle.Flat)
                {
                    brush = new SolidBrush(currentHeaderColorStyle.BackColor);
                }
                else
                {
                    brush = new LinearGradientBrush(rcTmp,
                        currentHeaderColorStyle.BackColor, currentHeaderColorStyle.BackFadeColor,
                        (float)CommonMethods.GetGradientAngle(currentHeaderColorStyle.FillStyle), false);
                }
                CommonMethods.DrawBackground(g, rect, brush, shape, currentFormatStyle.BorderCornerRadius,
                    null);
                brush.Dispose();
            }
            TextStyle textStyle = new TextStyle();
            textStyle.Alignment = ContentAlignment.MiddleCenter;
            textStyle.TextColor = currentHeaderColorStyle.TextColor;
            textStyle.Font = currentHeaderFormatStyle.Font;
            textStyle.ShadowColor = currentHeaderColorStyle.TextShadowColor;
            textStyle.Rendering = currentHeaderFormatStyle.TextRendering;
            // Text height is measured from a fixed sample word, so the title's vertical placement
            // does not shift with the month name.
            SizeF textSize = g.MeasureString("Date", currentHeaderFormatStyle.Font);
            RectangleF rectText = new RectangleF(titleRect.X, titleRect.Y + (titleRect.Height - textSize.Height) / 2,
                titleRect.Width, textSize.Height);
            // The title shows the selected month and year in every display mode. "yyy" prints at
            // least three digits, so four-digit years appear in full.
            CommonMethods.DrawText(g, _selectedDate.ToString("MMMM yyy"), rectText, Point.Empty, textStyle, false);
            // Each button's colours are resolved immediately before it is drawn. A button whose
            // Bounds are empty is skipped.
            for (int i = 0; i < _headerButtons.Count; i++)
            {
                UpdateHeaderButtonColorStyle(_headerButtons[i]);
                if (!_headerButtons[i].Bounds.IsEmpty)
                {
                    DrawButton(g, _headerButtons[i], _headerButtons[i].Bounds,
                        currentHeaderButtonColorStyle, currentHeaderButtonFormatStyle,
                        Orientation.Horizontal, false);
                }
            }
            // The header border is drawn after the buttons so it lies on top. It uses the header's
            // own corner shape with the control's corner radius.
            CommonMethods.DrawBorder(g, rect, currentHeaderFormatStyle.BorderCornerShape,
                currentHeaderFormatStyle.BorderVisibility, currentHeaderFormatStyle.BorderLineStyle,
                currentFormatStyle.BorderCornerRadius, currentHeaderColorStyle.BorderColor, null);
        }
        /// <summary>
        /// Draws the specified month.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="index"></param>
        void DrawMonth(Graphics g, int index)
        {
            // Cell index i shows month i+1 of the selected year, drawn in the colours already
            // resolved for that cell.
            DrawDateBackground(g, monthsRect[index]);
            // The month abbreviation comes from DateTime formatting with "MMM", so it follows the
            // current culture.
            DrawDateValue(g, monthsRect[index], new DateTime(_selectedDate.Year, index + 1, 1).ToString("MMM"));
            DrawDateBorder(g, monthsRect[index]);
        }
        /// <summary>
        /// Draws the content of the control in month mode.
        /// </summary>
        /// <param name="g">Represents a drawing surface.</param>
        void DrawMonthContent(Graphics g)
        {
            // These are placeholder values; both are recomputed a few lines below from the
            // selected month.
            firstDateIndex = 0;
            lastDateIndex = calendarDays;
            //draw dates
            //establish first date
            DateTime date = new DateTime(_selectedDate.Year, _selectedDate.Month, 1);
            // Number of days in the previous month. It is the first number written into the
            // trailing cells before day 1, counting down.
            int result = GetLastDayFromPrevMonth(date);
            // Column offset of day 1 from the first day of the week. An offset of 0 becomes 7 so
            // that a full row of previous-month days appears. For example, with Monday first and a
            // month starting on a Monday, cells 0 to 6 show the previous month and day 1 sits in
            // cell 7.
            firstDateIndex = GetFirstDateIndex(date.DayOfWeek);
            if (firstDateIndex < 0)
            {
                firstDateIndex = 0;
            }
            else if (firstDateIndex == 0)
            {
                firstDateIndex = 7;
            }
            //establish last date
            lastDateIndex = GetLastDateIndex(firstDateIndex, date);
            // lastDateIndex is one past the last day's cell. For a 31-day month starting in cell 7
            // it is 38, so cells 38 to 41 hold days 1 to 4 of the next month. The cap keeps it
            // inside the 42-cell array.
            if (lastDateIndex > daysRect.Length - 1)
            {
                lastDateIndex = daysRect.Length - 1;
            }
            int i = 0;
            // Weekday labels use the month-header colours and the control font, not the date
            // colours.
            TextStyle textStyle = new TextStyle();
            textStyle.Alignment = ContentAlignment.MiddleCenter;
            textStyle.TextColor = currentMonthHeaderStyle.TextColor;
            textStyle.Font = currentFormatStyle.Font;
            textStyle.ShadowColor = currentMonthHeaderStyle.TextShadowColor;
            textStyle.Rendering = currentFormatStyle.TextRendering;
            // Walks forward from day 1 to the first date on the chosen first day of the week. The
            // seven dates from there give the weekday names in column order.
            date = new DateTime(_selectedDate.Year, _selectedDate.Month, 1);
            DayOfWeek fdow = GetMatchDayOfWeek();
            while (date.DayOfWeek != fdow)
            {
                date = date.AddDays(1);
            }
            //draw week days
            for (i = 0; i < weekDaysRect.Length; i++)
            {
                // "ddd" gives the culture's abbreviated day name for each column.
                CommonMethods.DrawText(g, date.ToString("ddd"), weekDaysRect[i], Point.Empty, textStyle, false);
                date = date.AddDays(1);
            }
            //draw liniar
            Pen pen = new Pen(currentMonthHeaderStyle.BorderColor);
            // The separator lines use the month-header border colour. Antialiasing is turned off
            // while they are drawn so one-pixel lines stay sharp, and the saved mode is restored
            // afterwards.
            SmoothingMode mode = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.Default;
            if (_showWeekNumbers)
            {
                // With week numbers, the line starts at the first weekday column minus
                // cellPadding, so the week-number column has none. Without them it spans the
                // control's full width.
                g.DrawLine(pen, weekDaysRect[0].X - cellPadding, weekDaysRect[0].Y + weekDaysRect[0].Height,
                    displayRect.X + displayRect.Width - 1, weekDaysRect[6].Y + weekDaysRect[6].Height);
            }
            else
            {
                g.DrawLine(pen, displayRect.X, weekDaysRect[0].Y + weekDaysRect[0].Height,
                    displayRect.X + displayRect.Width - 1, weekDaysRect[6].Y + weekDaysRect[6].Height);
            }
            //draw week numbers
            g.SmoothingMode = mode;
            if (_showWeekNumbers)
            {
                textStyle.Alignment = ContentAlignment.MiddleRight;
                // fdi is the column offset of 1 January of the selected year, with 0 moved to 7 as
                // done for firstDateIndex.
                date = new DateTime(_selectedDate.Year, 1, 1);
                int fdi = GetFirstDateIndex(date.DayOfWeek);
                if (fdi < 0)
                {
                    fdi = 0;
                }
                else if (fdi == 0)
                {
                    fdi = 7;
                }
                date = new DateTime(_selectedDate.Year, _selectedDate.Month, 1);
                // Week number of the first row: (DayOfYear of the month's first day + fdi) / 7,
                // less one when the month starts in cell 7. For example, with fdi 1 and a month
                // whose first day has DayOfYear 61, (61 + 1) / 7 = 8; if that day sits in cell 5
                // there is no decrement and the rows show 8 to 13.
                int weekNumber = (date.DayOfYear + fdi) / 7;
                if (firstDateIndex % 7 == 0)
                {
                    weekNumber--;
                }
                for (i = 0; i < weekNumsRect.Length; i++)
                {
                    // In January, when 1 January does not start a row (fdi mod 7 not 0), the first
                    // row is labelled 52. The counter is reset after that row so the second row
                    // reads 1.
                    if (i == 0 && _selectedDate.Month == 1 && fdi % 7 != 0)
                    {
                        weekNumber = 52;
                    }
                    else if (i == weekNumsRect.Length - 1 && _selectedDate.Month == 12)
                    {
                        // In December the last row is forced to 52 when the month ends within the
                        // first 35 cells, and to 53 otherwise.
                        if (lastDateIndex <= 35)
                        {
                            weekNumber = 52;
                        }
                        else
                        {
                            weekNumber = 53;
                        }
                    }
                    CommonMethods.DrawText(g, weekNumber.ToString(), weekNumsRect[i], Point.Empty, textStyle, false);
                    weekNumber++;
                    // This reset comes after the increment, so the row after the forced 52 starts
                    // at 1.
                    if (i == 0 && _selectedDate.Month == 1 && fdi % 7 != 0)
                    {
                        weekNumber = 1;
                    }
                }
                // The second separator runs vertically along the right edge of the week-number
                // column, from under the weekday labels to the control's bottom edge.
                g.SmoothingMode = SmoothingMode.Default;
                g.DrawLine(pen, weekNumsRect[0].X + weekNumsRect[0].Width, weekDaysRect[0].Y + weekDaysRect[0].Height,
                    weekNumsRect[5].X + weekNumsRect[5].Width, displayRect.Y + displayRect.Height - 1);
            }
            // The pen is released and the saved smoothing mode restored before any date cell is
            // drawn.
            pen.Dispose();
            g.SmoothingMode = mode;
            int k;
            // i starts at the previous month's last day, and cells before firstDateIndex are
            // filled from right to left. With firstDateIndex 3 and a 30-day previous month, cells
            // 2, 1 and 0 show 30, 29 and 28.
            i = result;
            if (_showTrailingDays)
            {
                for (k = firstDateIndex - 1; k >= 0; k--)
                {
                    UpdateCurrentDateStyle(k);
                    DrawDate(g, i.ToString(), k);
                    i--;
                }
            }
            // Days of the shown month are numbered from 1, starting at firstDateIndex.
            i = 1;
            for (k = firstDateIndex; k < lastDateIndex; k++)
            {
                UpdateCurrentDateStyle(k);
                DrawDate(g, i.ToString(), k);
                i++;
            }
            // Next-month days restart at 1 in cell lastDateIndex and continue up to cell 41.
            i = 1;
            if (_showTrailingDays)
            {
                for (k = lastDateIndex; k < daysRect.Length; k++)
                {
                    UpdateCurrentDateStyle(k);
                    DrawDate(g, i.ToString(), k);
                    i++;
                }
            }
        }
        /// <summary>
        /// Draws the header of month calendar control in month mode.
        /// </summary>
        /// <param name="g">Represents a drawing surface.</param>
        void DrawMonthHeader(Graphics g)
        {
            // Same header shape as in DrawHeader: cloned, with the control's top corners copied
            // in.
            BorderCornerShape shape = (BorderCornerShape)currentHeaderFormatStyle.BorderCornerShape.Clone();
            shape.TopLeft = currentFormatStyle.BorderCornerShape.TopLeft;
            shape.TopRight = currentFormatStyle.BorderCornerShape.TopRight;
            RectangleF rtH = new RectangleF(displayRect.X, displayRect.Y, displayRect.Width - 1, headerRect.Y + headerRect.Height - displayRect.Y - 1);

            // The region is built from the header path plus the area below the weekday labels. It
            // is handed to DrawBackground together with the whole display rectangle.
            GraphicsPath gp = CommonMethods.GetDrawingPath(rtH, shape, currentFormatStyle.BorderCornerRadius);
            Region region = null;
            if (gp != null)
            {
                region = new Region(gp);
            }
            // Month-header colours are resolved here. DrawMonthContent runs after this in OnPaint
            // and reads the same resolved values for the labels and lines.
            UpdateCurrentMonthHeaderStyle();
            Rectangle rect = displayRect;
            // Area starting at the bottom of the weekday labels and running across the full
            // control width.
            RectangleF rcTmp = new RectangleF(rect.X, weekDaysRect[0].Y + weekDaysRect[0].Height, rect.Width, rect.Y + rect.Height - weekDaysRect[0].Y);
            if (_showWeekNumbers)
            {
                // With week numbers, the area begins after the week-number column plus half the
                // corner radius.
                rcTmp.X += weekNumsRect[0].Width + (int)currentFormatStyle.BorderCornerRadius / 2;
                rcTmp.Width -= weekNumsRect[0].Width + (int)currentFormatStyle.BorderCornerRadius / 2;
            }
            // When no header path could be built, the region holds only the lower area.
            if (region == null)
            {
                region = new Region(rcTmp);
            }
            else
            {
                region.Union(rcTmp);
            }
            Brush br = null;
            RectangleF rectCell = (RectangleF)rect;
            rectCell.Inflate(1, 1);
            // The gradient span is the display rectangle grown one pixel on each side. A solid
            // brush is used for equal colours or a Flat fill.
            if (currentMonthHeaderStyle.BackColor == currentMonthHeaderStyle.BackFadeColor ||
                currentMonthHeaderStyle.FillStyle == FillStyle.Flat)
            {
                br = new SolidBrush(currentMonthHeaderStyle.BackColor);
            }
            else
            {
                br = new LinearGradientBrush(rectCell, currentMonthHeaderStyle.BackColor, currentMonthHeaderStyle.BackFadeColor,
                (float)CommonMethods.GetGradientAngle(currentMonthHeaderStyle.FillStyle), false);
            }
            CommonMethods.DrawBackground(g, (RectangleF)rect, br, currentFormatStyle.BorderCornerShape,
                currentFormatStyle.BorderCornerRadius, region);
            br.Dispose();
            // Clears any clip left on the Graphics so that the drawing which follows in OnPaint is
            // not confined to the region.
            g.ResetClip();
        }
        /// <summary>
        /// Draws the specified year.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="index"></param>
        /// <param name="value"></param>
        void DrawYear(Graphics g, int index, int value)
        {
            // Draws one year cell in the colours already resolved for it, with the year as plain
            // digits.
            DrawDateBackground(g, yearsRect[index]);
            DrawDateValue(g, yearsRect[index], value.ToString());
            DrawDateBorder(g, yearsRect[index]);
        }
        /// <summary>
        /// /// Draws the content of the control in year mode.
        /// </summary>
        /// <param name="g">Represents a drawing surface.</param>
        void DrawYearContent(Graphics g)
        {
            // All twelve months count as in range, and cell i maps to month i+1.
            firstDateIndex = 0;
            lastDateIndex = calendarMonths;
            for (int i = 0; i < monthsRect.Length; i++)
            {
                UpdateCurrentDateStyle(i);
                DrawMonth(g, i);
            }
        }
        /// <summary>
        /// Returns the command button at the specified position.
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        CommandButton GetCmdButtonAt(Point pos)
        {
            // Returns the first button in collection order whose Bounds contain pos, or null. A
            // button with zero width or height can never match.
            foreach (CommandButton btn in _headerButtons)
            {
                if (btn.Bounds.Contains(pos))
                {
                    return btn;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the state of the specified cmd button.
        /// </summary>
        /// <param name="cmdButton"></param>
        /// <returns></returns>
        public ObjectState GetCmdButtonState(CommandButton cmdButton)
        {
            // The order of the checks sets the priority: a disabled control or button first, then
            // Selected, then hover, else normal. Hover is tested against the live mouse position
            // rather than hoverCmdButton. No Focused state is returned here.
            if (!Enabled || !cmdButton.Enabled)
            {
                return ObjectState.Disabled;
            }
            else if (cmdButton.Selected)
            {
                return ObjectState.Selected;
            }
            else if (cmdButton.Bounds.Contains(PointToClient(Control.MousePosition)))
            {
                return ObjectState.Hovered;
            }
            else
                return ObjectState.Normal;
        }
        /// <summary>
        /// Returns the date index at the specified position.
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        int GetDateIndexAt(Point pos)
        {
            // Linear search in the current mode's array. Day mode, and points outside every cell,
            // return -1. Rectangles cleared by UpdateLayout have no area and match nothing.
            switch (_displayMode)
            {
                case CalendarDisplayMode.Month:
                    for (int i = 0; i < daysRect.Length; i++)
                    {
                        if (daysRect[i].Contains(pos))
                        {
                            return i;
                        }
                    }
                    break;
                case CalendarDisplayMode.Year:
                    for (int i = 0; i < monthsRect.Length; i++)
                    {
                        if (monthsRect[i].Contains(pos))
                        {
                            return i;
                        }
                    }
                    break;
                case CalendarDisplayMode.Decade:
                    for (int i = 0; i < yearsRect.Length; i++)
                    {
                        if (yearsRect[i].Contains(pos))
                        {
                            return i;
                        }
                    }
                    break;
            }
            return -1;
        }
        /// <summary>
        /// Returns the number of the first day of the week.
        /// </summary>
        /// <returns></returns>
        int GetDayOfWeekIndex()
        {
            // Column index of the configured first day, from Sunday = 0 to Saturday = 6.
            // Day.Default gives 0, like Sunday.
            switch (_firstDayOfWeek)
            {
                case Day.Monday:
                    return 1;
                case Day.Tuesday:
                    return 2;
                case Day.Wednesday:
                    return 3;
                case Day.Thursday:
                    return 4;
                case Day.Friday:
                    return 5;
                case Day.Saturday:
                    return 6;
                default:
                    return 0;
            }
        }
        /// <summary>
        /// Returns the index of the first date to be displayed.
        /// </summary>
        /// <param name="day"></param>
        /// <returns></returns>
        int GetFirstDateIndex(DayOfWeek day)
        {
            // Column of the given weekday relative to the first day of the week, in 0..6. It is
            // the weekday's Sunday-based number minus the first day's number, plus 7 if negative.
            // For example, with Monday first (1), a Sunday gives -1 + 7 = 6.
            int result = 0;
            int dow = GetDayOfWeekIndex();
            switch (day)
            {
                case DayOfWeek.Sunday:
                    result = -dow;
                    break;
                case DayOfWeek.Monday:
                    result = 1 - dow;
                    break;
                case DayOfWeek.Tuesday:
                    result = 2 - dow;
                    break;
                case DayOfWeek.Wednesday:
                    result = 3 - dow;
                    break;
                case DayOfWeek.Thursday:
                    result = 4 - dow;
                    break;
                case DayOfWeek.Friday:
                    result = 5 - dow;
                    break;
                case DayOfWeek.Saturday:
                    result = 6 - dow;
                    break;
            }
            // The single wrap lifts any negative offset into 0..6, so callers' checks for values
            // below 0 find none.
            if (result < 0)
            {
                result = result + 7;
            }
            return result;
        }
        /// <summary>
        /// Returns the state of the control header.
        /// </summary>
        /// <returns></returns>
        public ObjectState GetHeaderState()
        {
            // Disabled wins, then focus shows the header as Selected. Hover is reported only when
            // the mouse is inside both the client area and headerRect.
            if (!Enabled)
            {
                return ObjectState.Disabled;
            }
            else if (Focused)
            {
                return ObjectState.Selected;
            }
            else
            {
                Point pos = PointToClient(Control.MousePosition);
                if (ClientRectangle.Contains(pos) && headerRect.Contains(pos))
                {
                    return ObjectState.Hovered;
                }
            }
            return ObjectState.Normal;
        }
        /// <summary>
        /// Returns the index of the last date to be displayed.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        int GetLastDateIndex(int index, DateTime date)
        {
            // Adds the month's length to the cell of the first day: 28 or 29 for February
            // depending on leap year, 30 for April, June, September and November, and 31
            // otherwise. For example, February of a leap year starting in cell 3 gives 32.
            switch (date.Month)
            {
                case 2:
                    index = index + 28;
                    if (DateTime.IsLeapYear(date.Year))
                    {
                        index = index + 1;
                    }
                    return index;
                case 4:
                    index = index + 30;
                    return index;
                case 6:
                    index = index + 30;
                    return index;
                case 9:
                    index = index + 30;
                    return index;
                case 11:
                    index = index + 30;
                    return index;
            }
            index = index + 31;
            return index;
        }
        /// <summary>
        /// Returns the last day from the month set in the specified date.
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        int GetLastDay(DateTime date)
        {
            // Days in the month of date, the same counts that DateTime.DaysInMonth returns.
            switch (date.Month)
            {
                case 1:
                    return 31;
                case 3:
                    return 31;
                case 5:
                    return 31;
                case 7:
                    return 31;
                case 8:
                    return 31;
                case 10:
                    return 31;
                case 12:
                    return 31;
            }
            if (date.Month == 2)
            {
                if (!DateTime.IsLeapYear(date.Year))
                {
                    return 28;
                }
                return 29;
            }
            if (date.Month == 4)
            {
                return 30;
            }
            if (date.Month == 6)
            {
                return 30;
            }
            if (date.Month == 9)
            {
                return 30;
            }
            if (date.Month == 11)
            {
                return 30;
            }
            return 31;
        }
        /// <summary>
        /// Returns the last day from previous month.
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        int GetLastDayFromPrevMonth(DateTime date)
        {
            // Gets the month before date's month, wrapping January to December of the previous
            // year, so a January view counts down from 31.
            int year = date.Year;
            int month = date.Month;
            if (month == 1)
            {
                month = 12;
                year--;
            }
            else
            {
                month--;
            }
            // Its one caller passes the first of a month, so day 1 is valid in the previous month
            // as well.
            return GetLastDay(new DateTime(year, month, date.Day));
        }
        /// <summary>
        /// Returns the day that match the first day of the week.
        /// </summary>
        /// <returns></returns>
        DayOfWeek GetMatchDayOfWeek()
        {
            // Translates the configured first day into DayOfWeek. Default falls through to Sunday.
            switch (_firstDayOfWeek)
            {
                case Day.Monday:
                    return DayOfWeek.Monday;
                case Day.Tuesday:
                    return DayOfWeek.Tuesday;
                case Day.Wednesday:
                    return DayOfWeek.Wednesday;
                case Day.Thursday:
                    return DayOfWeek.Thursday;
                case Day.Friday:
                    return DayOfWeek.Friday;
                case Day.Saturday:
                    return DayOfWeek.Saturday;
            }
            return DayOfWeek.Sunday;
        }
        /// <summary>
        /// Is called after all controls and properties are initialized.
        /// </summary>
        private void Initialize()
        {
            // The buttons are created first so UpdateHeaderLayout and DrawHeader find them.
            this._headerButtons = new CommandButtonCollection(this);
            this.CreateDefaultHeaderButtons();
            //initialize current style
            this.currentDateColorStyle = new ControlColorStyle();
            this.TodayDateStyle = new ControlColorStyle();
            this.HoverDateStyle = new ControlColorStyle();
            this.NormalDateStyle = new ControlColorStyle();
            this.SelectedDateStyle = new ControlColorStyle();
            this.TrailingDateStyle = new ControlColorStyle();
            this.currentDateFormatStyle = new BorderStyle();
            this.DateFormatStyle = new BorderStyle();
            this.currentHeaderColorStyle = new ControlHeaderColorStyle();
            this.DisabledHeaderStyle = new ControlHeaderColorStyle();
            this.HoverHeaderStyle = new ControlHeaderColorStyle();
            this.NormalHeaderStyle = new ControlHeaderColorStyle();
            this.SelectedHeaderStyle = new ControlHeaderColorStyle();
            this.currentHeaderFormatStyle = new ControlHeaderFormatStyle();
            this.HeaderFormatStyle = new ControlHeaderFormatStyle();
            this.currentHeaderButtonColorStyle = new CommandButtonColorStyle();
            this.DisabledHeaderButtonStyle = new CommandButtonColorStyle();
            this.HoverHeaderButtonStyle = new CommandButtonColorStyle();
            this.NormalHeaderButtonStyle = new CommandButtonColorStyle();
            this.SelectedHeaderButtonStyle = new CommandButtonColorStyle();
            this.currentHeaderButtonFormatStyle = new CommandButtonFormatStyle();
            this.HeaderButtonFormatStyle = new CommandButtonFormatStyle();
            this.currentMonthHeaderStyle = new ControlHeaderColorStyle();
            this.MonthHeaderStyle = new ControlHeaderColorStyle();
        }
        /// <summary>
        /// Raises the System.Windows.Forms.MonthCalendar.DateChanged event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">An System.Windows.Forms.DateRangeEventArgs that contains 
        /// the event data.</param>
        protected void OnDateChanged(object sender, DateRangeEventArgs e)
        {
            // The sender parameter is not used; the event is raised with this control as sender.
            if (DateChanged != null)
            {
                DateChanged(this, e);
            }
        }
        /// <summary>
        /// Raises the System.Windows.Forms.MonthCalendar.DateSelected event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">An System.Windows.Forms.DateRangeEventArgs that contains 
        /// the event data.</param>
        protected void OnDateSelected(object sender, DateRangeEventArgs e)
        {
            // As with DateChanged, the event is raised with this control as sender and both range
            // ends set to the selected date.
            if (DateSelected != null)
            {
                DateSelected(this, e);
            }
        }
        /// <summary>
        /// Raises the HeaderButtonClicked event.
        /// </summary>
        /// <param name="e"></param>
        protected void OnHeaderButtonClicked(ObjectClickEventArgs e)
        {
            // Step sizes depend on the mode. In month mode MovePrev and MoveNext move by a month
            // and the Large buttons by a year. In year mode they move by one and ten years. In
            // decade mode they move by twenty and one hundred years. A step that ValidateDate
            // rejects leaves the date unchanged.
            if (e.Object is CommandButton)
            {
                CommandButton btn = (CommandButton)e.Object;
                // Day mode has no case, so a button click leaves the date where it is there.
                DateTime d = _selectedDate;
                switch (_displayMode)
                {
                    case CalendarDisplayMode.Month:
                        switch (btn.ButtonType)
                        {
                            case CommandButtonType.MoveNext:
                                if (ValidateDate(d, 0, 1, 0))
                                {
                                    // AddMonths keeps the day where it can and otherwise uses the
                                    // month's last day, so 31 January plus one month gives the
                                    // last day of February.
                                    d = d.AddMonths(1);
                                }
                                break;
                            case CommandButtonType.MoveNextLarge:
                                if (ValidateDate(d, 1, 0, 0))
                                {
                                    d = d.AddYears(1);
                                }
                                break;
                            case CommandButtonType.MovePrev:
                                if (ValidateDate(d, 0, -1, 0))
                                {
                                    d = d.AddMonths(-1);
                                }
                                break;
                            case CommandButtonType.MovePrevLarge:
                                if (ValidateDate(d, -1, 0, 0))
                                {
                                    d = d.AddYears(-1);
                                }
                                break;
                        }
                        break;
                    case CalendarDisplayMode.Year:
                        switch (btn.ButtonType)
                        {
                            case CommandButtonType.MoveNext:
                                if (ValidateDate(d, 1, 0, 0))
                                {
                                    d = d.AddYears(1);
                                }
                                break;
                            case CommandButtonType.MoveNextLarge:
                                if (ValidateDate(d, 10, 0, 0))
                                {
                                    d = d.AddYears(10);
                                }
                                break;
                            case CommandButtonType.MovePrev:
                                if (ValidateDate(d, -1, 0, 0))
                                {
                                    d = d.AddYears(-1);
                                }
                                break;
                            case CommandButtonType.MovePrevLarge:
                                if (ValidateDate(d, -10, 0, 0))
                                {
                                    d = d.AddYears(-10);
                                }
                                break;
                        }
                        break;
                    case CalendarDisplayMode.Decade:
                        switch (btn.ButtonType)
                        {
                            case CommandButtonType.MoveNext:
                                if (ValidateDate(d, calendarYears, 0, 0))
                                {
                                    d = d.AddYears(calendarYears);
                                }
                                break;
                            case CommandButtonType.MoveNextLarge:
                                if (ValidateDate(d, 100, 0, 0))
                                {
                                    d = d.AddYears(100);
                                }
                                break;
                            case CommandButtonType.MovePrev:
                                if (ValidateDate(d, -calendarYears, 0, 0))
                                {
                                    d = d.AddYears(-calendarYears);
                                }
                                break;
                            case CommandButtonType.MovePrevLarge:
                                if (ValidateDate(d, -100, 0, 0))
                                {
                                    d = d.AddYears(-100);
                                }
                                break;
                        }
                        break;
                }
                // Assigning through the setter clamps, recomputes the cached indices and raises
                // DateChanged only when the date actually changed.
                SelectedDate = d;
            }
        }
        /// <summary>
        /// This member override raises Click event before OnMouseUp method is called.
        /// </summary>
        /// <param name="e">An MouseEventArgs that contains the event data.</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Focus is taken before hit-testing, so the header state is Selected while the click
            // is handled and at the next paint.
            SelectControl();
            Focus();
            Point mousePos = new Point(e.X, e.Y);
            // Navigation buttons take precedence: the title and cell tests run only when no
            // enabled button was hit. A title click may change the mode and relayout before the
            // cell test runs with the same point.
            bool b = ProcessHeaderButtonSelection(mousePos);
            if (!b)
            {
                ProcessTitleSelection(mousePos);
            }
            if (!b)
            {
                ProcessDateSelection(mousePos);
            }
            // The base call runs last, so MouseDown subscribers already see the updated date and
            // mode.
            base.OnMouseDown(e);
        }
        /// <summary>
        /// Raises the MouseLeave event.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeave(EventArgs e)
        {
            // Clearing both current and previous hover values removes any highlighted cell or
            // button once the pointer leaves the control.
            prevHoverCmdButton = null;
            hoverCmdButton = null;
            prevHoverDateIndex = -1;
            hoverDateIndex = -1;
            Invalidate();
            base.OnMouseLeave(e);
        }
        /// <summary>
        /// Raises the MouseMove event.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Date hover is tested only when the pointer is not over a navigation button. The
            // control repaints after every move, whether or not anything changed.
            Point pos = new Point(e.X, e.Y);
            if (!ProcessHoverHeaderButton(pos))
            {
                ProcessHoverDate(pos);
            }
            Invalidate();
            base.OnMouseMove(e);
        }
        /// <summary>
        /// This member overrides to paint the control.
        /// </summary>
        /// <param name="e">A PaintEventArgs that contains the event data.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Nothing is drawn while the inherited allowPaint counter is non-zero, but
            // base.OnPaint still runs.
            if (allowPaint == 0)
            {
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                // Control-level colour and format styles are resolved first, because the header,
                // date and month-header code read currentFormatStyle.
                UpdateColorStyle();
                UpdateFormatStyle();
                //current header values must be uptade before control background
                UpdateCurrentHeaderColorStyle();
                UpdateCurrentHeaderFormatStyle();
                DrawControlBackground(e.Graphics);
                //current month header values must be update after control background
                //but before drawing the content
                if (_displayMode == CalendarDisplayMode.Month)
                {
                    DrawMonthHeader(e.Graphics);
                }
                //content
                DrawContent(e.Graphics);
                // The outer border is drawn after the content, and the header last, so the header
                // lies above both.
                DrawControlBorder(e.Graphics);
                DrawHeader(e.Graphics);
            }
            base.OnPaint(e);
        }
        /// <summary>
        /// Raises the Resize event.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnResize(EventArgs e)
        {
            // UpdateLayout may itself assign Size, which raises Resize again. The second pass then
            // finds the size matching and lays out the parts.
            UpdateLayout();
            base.OnResize(e);
        }
        /// <summary>
        /// Processes keyboard message.
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Keys are handled only while the control has focus and is either enabled or in design
            // mode, and only for window messages 256 and 260. Other messages and unlisted keys go
            // to the base implementation.
            if ((this.DesignMode || Enabled) && (msg.Msg == 256 || msg.Msg == 260) && Focused)
            {
                int result = 0;
                switch (keyData)
                {
                    case Keys.Prior:
                        result = ProcessKeyPageUp();
                        break;
                    case Keys.Next:
                        result = ProcessKeyPageDown();
                        break;
                    case Keys.End:
                        result = ProcessKeyEnd();
                        break;
                    case Keys.Home:
                        result = ProcessKeyHome();
                        break;
                    case Keys.Left:
                        result = ProcessKeyLeft();
                        break;
                    case Keys.Up:
                        result = ProcessKeyUp();
                        break;
                    case Keys.Right:
                        result = ProcessKeyRight();
                        break;
                    case Keys.Down:
                        result = ProcessKeyDown();
                        break;
                }
                // Every listed handler returns 1, so a listed key is reported as handled even when
                // the date could not move.
                if (result > 0)
                {
                    return true;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
        /// <summary>
        /// Processes the date selection at the specified position.
        /// </summary>
        /// <param name="mousePos"></param>
        /// <returns></returns>
        bool ProcessDateSelection(Point mousePos)
        {
            // Button state is read from Control.MouseButtons, which is the live state, rather than
            // from event arguments.
            bool result = false;
            if ((Control.MouseButtons & MouseButtons.Left) == MouseButtons.Left)
            {
                switch (_displayMode)
                {
                    case CalendarDisplayMode.Month:
                        // DateSelected is raised only for day clicks in month mode; month and year
                        // clicks select and zoom in without it. It is raised even when the clicked
                        // date equals the selected one.
                        result = ProcessDaySelection(mousePos);
                        if (result)
                        {
                            OnDateSelected(this, new DateRangeEventArgs(_selectedDate,
                                _selectedDate));
                        }
                        return result;
                    case CalendarDisplayMode.Year:
                        return ProcessMonthSelection(mousePos);
                    case CalendarDisplayMode.Decade:
                        return ProcessYearSelection(mousePos);
                }
            }
            // Day mode and clicks without the left button fall through and return false.
            return result;
        }
        /// <summary>
        /// Processes the day selection at the specified position.
        /// </summary>
        /// <param name="mousePos"></param>
        /// <returns></returns>
        bool ProcessDaySelection(Point mousePos)
        {
            // Maps the clicked cell to a date in one of three ranges. Before firstDateIndex: the
            // first of the month plus (index - firstDateIndex), so with firstDateIndex 3, cell 1
            // is two days before the first. Inside the range: day index - firstDateIndex + 1. From
            // lastDateIndex: the first of next month plus (index - lastDateIndex), so with
            // lastDateIndex 38, cell 40 is the 3rd of next month.
            for (int i = 0; i < daysRect.Length; i++)
            {
                if (daysRect[i].Contains(mousePos))
                {
                    // selectedDateIndex is set straight away. When the date changes, the
                    // SelectedDate setter recomputes it, so a click on a trailing day ends up at
                    // that day's cell in the new month's grid.
                    selectedDateIndex = i;
                    DateTime date = _selectedDate;
                    if (selectedDateIndex < firstDateIndex)
                    {
                        date = new DateTime(date.Year, date.Month, 1);
                        date = date.AddDays(selectedDateIndex - firstDateIndex);
                    }
                    else if (selectedDateIndex >= firstDateIndex && selectedDateIndex < lastDateIndex)
                    {
                        date = new DateTime(date.Year, date.Month, selectedDateIndex - firstDateIndex + 1);
                    }
                    else if (selectedDateIndex >= lastDateIndex)
                    {
                        date = date.AddMonths(1);
                        date = new DateTime(date.Year, date.Month, 1);
                        date = date.AddDays(selectedDateIndex - lastDateIndex);
                    }
                    // The setter clamps the chosen date to MinDate and MaxDate.
                    SelectedDate = date;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Processes the header button selection at the specified position.
        /// </summary>
        /// <param name="mousePos"></param>
        /// <returns></returns>
        bool ProcessHeaderButtonSelection(Point mousePos)
        {
            // Only an enabled button under a left-button press counts. A disabled one lets the
            // click fall through to the title and cell tests.
            bool result = false;
            if ((Control.MouseButtons & MouseButtons.Left) == MouseButtons.Left)
            {
                CommandButton btn = GetCmdButtonAt(mousePos);
                if (btn != null && btn.Enabled)
                {
                    OnHeaderButtonClicked(new ObjectClickEventArgs(btn, Control.MouseButtons, mousePos));
                    result = true;
                }
            }
            return result;
        }
        /// <summary>
        /// Processes the date hover state at the specified position.
        /// </summary>
        /// <param name="mousePos"></param>
        /// <returns></returns>
        bool ProcessHoverDate(Point mousePos)
        {
            // Keeps the current hover while the pointer stays inside that cell, and looks up a new
            // cell only when there was none or the pointer left it. In day mode the hover is
            // cleared, and the lookup also returns -1. Each index is checked against its array
            // length before use.
            bool result = false;
            bool flag = false;
            if (hoverDateIndex != -1)
            {
                prevHoverDateIndex = hoverDateIndex;
                switch (_displayMode)
                {
                    case CalendarDisplayMode.Day:
                        hoverDateIndex = -1;
                        break;
                    case CalendarDisplayMode.Year:
                        if ((hoverDateIndex >= 0) && (hoverDateIndex < monthsRect.Length) && !monthsRect[hoverDateIndex].Contains(mousePos))
                        {
                            flag = true;
                        }
                        break;
                    case CalendarDisplayMode.Decade:
                        if ((hoverDateIndex >= 0) && (hoverDateIndex < yearsRect.Length) && !yearsRect[hoverDateIndex].Contains(mousePos))
                        {
                            flag = true;
                        }
                        break;
                    default:
                        if ((hoverDateIndex >= 0) && (hoverDateIndex < daysRect.Length) && !daysRect[hoverDateIndex].Contains(mousePos))
                        {
                            flag = true;
                        }
                        break;
                }
            }
            if ((hoverDateIndex == -1) || flag)
            {
                prevHoverDateIndex = hoverDateIndex;
                hoverDateIndex = GetDateIndexAt(mousePos);
            }
            // A repaint is requested only when the hovered cell changed.
            if (hoverDateIndex != prevHoverDateIndex)
            {
                Invalidate();
            }
            // Returns true while the pointer is over some cell of the current mode.
            if (hoverDateIndex != -1)
            {
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Processes the hover command button at the specified position.
        /// </summary>
        /// <param name="mousePos"></param>
        /// <returns></returns>
        bool ProcessHoverHeaderButton(Point mousePos)
        {
            // Uses the same keep-or-look-up scheme as ProcessHoverDate, testing against the
            // hovered button's Bounds.
            bool result = false;
            bool flag = false;
            if (hoverCmdButton != null)
            {
                prevHoverCmdButton = hoverCmdButton;
                if (!hoverCmdButton.Bounds.Contains(mousePos))
                {
                    flag = true;
                }
            }
            if (hoverCmdButton == null || flag)
            {
                prevHoverCmdButton = hoverCmdButton;
                hoverCmdButton = GetCmdButtonAt(mousePos);
            }
            if (hoverCmdButton != prevHoverCmdButton)
            {
                Invalidate();
            }
            // Returns true while a button is under the pointer, which stops OnMouseMove from
            // testing date cells.
            if (hoverCmdButton != null)
            {
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Manages keyboard Down Arrow key pressing.
        /// </summary>
        /// <returns></returns>
        int ProcessKeyDown()
        {
            // Down moves one grid row: seven days in month mode, three months in year mode (one
            // row of three columns), four years in decade mode (one row of four), and one day in
            // day mode. A step outside MinDate and MaxDate is skipped.
            DateTime date = _selectedDate;
            switch (_displayMode)
            {
                case CalendarDisplayMode.Day:
                    if (ValidateDate(date, 0, 0, 1))
                    {
                        date = date.AddDays(1);
                    }
                    break;
                case CalendarDisplayMode.Year:
                    if (ValidateDate(date, 0, 3, 0))
                    {
                        date = date.AddMonths(3);
                    }
                    break;
                case CalendarDisplayMode.Decade:
                    if (ValidateDate(date, 4, 0, 0))
                    {
                        date = date.AddYears(4);
                    }
                    break;
                default:
                    if (ValidateDate(date, 0, 0, 7))
                    {
                        date = date.AddDays(7);
                    }
                    break;
            }
            // The date is assigned even when it did not move; the setter then does nothing.
            SelectedDate = date;
            return 1;
        }
        /// <summary>
        /// Manages keyboard End key pressing.
        /// </summary>
        /// <returns></returns>
        int ProcessKeyEnd()
        {
            // End jumps to the last cell of the current view: December in year mode, the block's
            // twentieth year in decade mode, and the month's last day otherwise.
            DateTime date = _selectedDate;
            switch (_displayMode)
            {
                case CalendarDisplayMode.Year:
                    // December has 31 days, so any day number is kept as is.
                    date = new DateTime(date.Year, 12, date.Day);
                    break;
                case CalendarDisplayMode.Decade:
                    int key = date.Year % calendarYears;
                    if (key == 0)
                        key = calendarYears;
                    // The block's last year is its start plus 19; for 1230 that is 1221 + 19 =
                    // 1240.
                    int year = (date.Year - (key - 1)) + (calendarYears - 1);
                    // The day is clamped to the target month, so 29 February becomes 28 February
                    // in a year that is not a leap year.
                    date = new DateTime(year, date.Month, Math.Min(date.Day, DateTime.DaysInMonth(year, date.Month)));
                    break;
                default:
                    // These jumps are not checked by ValidateDate; the SelectedDate setter clamps
                    // them instead.
                    date = new DateTime(date.Year, date.Month, GetLastDay(date));
                    break;
            }
            SelectedDate = date;
            return 1;
        }
        /// <summary>
        /// Manages keyboard Home key pressing.
        /// </summary>
        /// <returns></returns>
        int ProcessKeyHome()
        {
            // Home mirrors End: January in year mode, the block's first year in decade mode, and
            // day 1 otherwise.
            DateTime date = _selectedDate;
            switch (_displayMode)
            {
                case CalendarDisplayMode.Year:
                    // January has 31 days, so the kept day number always fits.
                    date = new DateTime(date.Year, 1, date.Day);
                    break;
                case CalendarDisplayMode.Decade:
                    int key = date.Year % calendarYears;
                    if (key == 0)
                        key = calendarYears;
                    int year = date.Year - (key - 1);
                    date = new DateTime(year, date.Month, Math.Min(date.Day, DateTime.DaysInMonth(year, date.Month)));
                    break;
                default:
                    date = new DateTime(date.Year, date.Month, 1);
                    break;
            }
            SelectedDate = date;
            return 1;
        }
        /// <summary>
        /// Manages keyboard Left Arrow key pressing.
        /// </summary>
        /// <returns></returns>
        int ProcessKeyLeft()
        {
            // Left moves back one cell: a month in year mode, a year in decade mode, and a day in
            // month and day modes.
            DateTime date = _selectedDate;
            switch (_displayMode)
            {
                case CalendarDisplayMode.Year:
                    if (ValidateDate(date, 0, -1, 0))
                    {
                        date = date.AddMonths(-1);
                    }
                    break;
                case CalendarDisplayMode.Decade:
                    if (ValidateDate(date, -1, 0, 0))
                    {
                        date = date.AddYears(-1);
                    }
                    break;
                default:
                    if (ValidateDate(date, 0, 0, -1))
                    {
                        date = date.AddDays(-1);
                    }
                    break;
            }
            SelectedDate = date;
            return 1;
        }
        /// <summary>
        /// Manages keyboard Page Down key pressing.
        /// </summary>
        /// <returns></returns>
        int ProcessKeyPageDown()
        {
            // Page Down moves forward one view: a year in year mode, a twenty-year block in decade
            // mode, and a month in month and day modes.
            DateTime date = _selectedDate;
            switch (_displayMode)
            {
                case CalendarDisplayMode.Year:
                    if (ValidateDate(date, 1, 0, 0))
                    {
                        date = date.AddYears(1);
                    }
                    break;
                case CalendarDisplayMode.Decade:
                    if (ValidateDate(date, calendarYears, 0, 0))
                    {
                        date = date.AddYears(calendarYears);
                    }
                    break;
                default:
                    if (ValidateDate(date, 0, 1, 0))
                    {
                        date = date.AddMonths(1);
                    }
                    break;
            }
            SelectedDate = date;
            return 1;
        }
        /// <summary>
        /// Manages keyboard Page Up key pressing.
        /// </summary>
        /// <returns></returns>
        int ProcessKeyPageUp()
        {
            // Page Up mirrors Page Down in the backward direction, with the same ValidateDate
            // check on each step.
            DateTime date = _selectedDate;
            switch (_displayMode)
            {
                case CalendarDisplayMode.Year:
                    if (ValidateDate(date, -1, 0, 0))
                    {
                        date = date.AddYears(-1);
                    }
                    break;
                case CalendarDisplayMode.Decade:
                    if (ValidateDate(date, -calendarYears, 0, 0))
                    {
                        date = date.AddYears(-calendarYears);
                    }
                    break;
                default:
                    if (ValidateDate(date, 0, -1, 0))
                    {
                        date = date.AddMonths(-1);
                    }
                    break;
            }
            SelectedDate = date;
            return 1;
        }
        /// <summary>
        /// Manages keyboard Right Arrow key pressing.
        /// </summary>
        /// <returns></returns>
        int ProcessKeyRight()
        {
            // Right mirrors Left forward: a month, a year, or a day depending on the mode.
            DateTime date = _selectedDate;
            switch (_displayMode)
            {
                case CalendarDisplayMode.Year:
                    if (ValidateDate(date, 0, 1, 0))
                    {
                        date = date.AddMonths(1);
                    }
                    break;
                case CalendarDisplayMode.Decade:
                    if (ValidateDate(date, 1, 0, 0))
                    {
                        date = date.AddYears(1);
                    }
                    break;
                default:
                    if (ValidateDate(date, 0, 0, 1))
                    {
                        date = date.AddDays(1);
                    }
                    break;
            }
            SelectedDate = date;
            return 1;
        }
        /// <summary>
        /// Manages keyboard Up Arrow key pressing.
        /// </summary>
        /// <returns></returns>
        int ProcessKeyUp()
        {
            // Up mirrors Down backward: seven days, three months, four years, or one day in day
            // mode.
            DateTime date = _selectedDate;
            switch (_displayMode)
            {
                case CalendarDisplayMode.Day:
                    if (ValidateDate(date, 0, 0, -1))
                    {
                        date = date.AddDays(-1);
                    }
                    break;
                case CalendarDisplayMode.Year:
                    if (ValidateDate(date, 0, -3, 0))
                    {
                        date = date.AddMonths(-3);
                    }
                    break;
                case CalendarDisplayMode.Decade:
                    if (ValidateDate(date, -4, 0, 0))
                    {
                        date = date.AddYears(-4);
                    }
                    break;
                default:
                    if (ValidateDate(date, 0, 0, -7))
                    {
                        date = date.AddDays(-7);
                    }
                    break;
            }
            SelectedDate = date;
            return 1;
        }
        /// <summary>
        /// Processes the month selection at the specified position.
        /// </summary>
        /// <param name="mousePos"></param>
        /// <returns></returns>
        bool ProcessMonthSelection(Point mousePos)
        {
            // DrawYearContent leaves firstDateIndex at 0 and lastDateIndex at 12, so cell i
            // becomes month i+1. The day is clamped to the new month's length, so 31 March with
            // April picked gives 30 April.
            for (int i = 0; i < monthsRect.Length; i++)
            {
                if (monthsRect[i].Contains(mousePos))
                {
                    selectedDateIndex = i;
                    DateTime date = _selectedDate;
                    if (selectedDateIndex >= firstDateIndex && selectedDateIndex <= lastDateIndex)
                    {
                        int month = (selectedDateIndex - firstDateIndex) + 1;
                        date = new DateTime(date.Year, month, Math.Min(date.Day, DateTime.DaysInMonth(date.Year, month)));
                    }
                    // The date is set before the mode change, so the month layout is built around
                    // the new month. DisplayMode has no effect while AllowDisplayModeChange is
                    // false.
                    SelectedDate = date;
                    DisplayMode = CalendarDisplayMode.Month;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Processes the title selection at the specified position.
        /// </summary>
        /// <param name="mousePos"></param>
        /// <returns></returns>
        bool ProcessTitleSelection(Point mousePos)
        {
            // Only a left-button click inside the title area counts.
            bool result = false;
            if ((Control.MouseButtons & MouseButtons.Left) != MouseButtons.Left)
            {
                return result;
            }
            if (!titleRect.Contains(mousePos))
            {
                return result;
            }
            // Each title click zooms out one level: day to month, month to year, year to decade.
            // In decade mode nothing changes, but the click is still reported as handled.
            switch (_displayMode)
            {
                case CalendarDisplayMode.Day:
                    DisplayMode = CalendarDisplayMode.Month;
                    break;
                case CalendarDisplayMode.Month:
                    DisplayMode = CalendarDisplayMode.Year;
                    break;
                case CalendarDisplayMode.Year:
                    DisplayMode = CalendarDisplayMode.Decade;
                    break;
            }
            return true;
        }
        /// <summary>
        /// Processes the year selection at the specified position.
        /// </summary>
        /// <param name="mousePos"></param>
        /// <returns></returns>
        bool ProcessYearSelection(Point mousePos)
        {
            // Cell i maps to the block's first year plus i, with the day clamped to that month in
            // the new year. The view then zooms in to year mode.
            for (int i = 0; i < yearsRect.Length; i++)
            {
                if (yearsRect[i].Contains(mousePos))
                {
                    selectedDateIndex = i;
                    DateTime date = _selectedDate;
                    int key = date.Year % calendarYears;
                    if (key == 0)
                        key = calendarYears;
                    int year = date.Year - (key - 1);
                    if (selectedDateIndex >= firstDateIndex && selectedDateIndex <= lastDateIndex)
                    {
                        int newYear = year + (selectedDateIndex - firstDateIndex);
                        date = new DateTime(newYear, date.Month, Math.Min(date.Day, DateTime.DaysInMonth(newYear, date.Month)));
                    }
                    SelectedDate = date;
                    DisplayMode = CalendarDisplayMode.Year;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Resets DateFormatStyle property to its default value.
        /// </summary>
        private void ResetDateFormatStyle()
        {
            // The Windows Forms designer finds ResetXxx methods by name to reset the matching
            // property. This one restores the existing style object in place rather than replacing
            // it, then repaints.
            DateFormatStyle.Reset();
            Invalidate();
        }
        /// <summary>
        /// Resets DisabledHeaderButtonStyle property to its default value.
        /// </summary>
        private void ResetDisabledHeaderButtonStyle()
        {
            DisabledHeaderButtonStyle.Reset();
            Invalidate();
        }
        /// <summary>
        /// Resets DisabledHeaderStyle property to its default value.
        /// </summary>
        private void ResetDisabledHeaderStyle()
        {
            DisabledHeaderStyle.Reset();
            Invalidate();
        }
        /// <summary>
        /// Resets HeaderButtonFormatStyle property to its default value.
        /// </summary>
        private void ResetHeaderButtonFormatStyle()
        {
            // The header-button format changes button and header sizes, so a full relayout follows
            // instead of a repaint.
            HeaderButtonFormatStyle.Reset();
            UpdateLayout();
        }
        /// <summary>
        /// Resets HeaderFormatStyle property to its default value.
        /// </summary>
        private void ResetHeaderFormatStyle()
        {
            // The header format's font and padding feed the header height, so a full relayout
            // follows.
            HeaderFormatStyle.Reset();
            UpdateLayout();
        }
        /// <summary>
        /// Resets HoverDateStyle property to its default value.
        /// </summary>
        private void ResetHoverDateStyle()
        {
            HoverDateStyle.Reset();
            Invalidate();
        }
        /// <summary>
        /// Resets HoverHeaderButtonStyle property to its default value.
        /// </summary>
        private void ResetHoverHeaderButtonStyle()
        {
            HoverHeaderButtonStyle.Reset();
            Invalidate();
        }
        /// <summary>
        /// Resets HoverHeaderStyle property to its default value.
        /// </summary>
        private void ResetHoverHeaderStyle()
        {
            HoverHeaderStyle.Reset();
            Invalidate();
        }
        /// <summary>
        /// Resets MaxDate property to its default value.
        /// </summary>
        private void ResetMaxDate()
        {
            // The field is written directly, so the MaxDate setter's adjustment of TodayDate and
            // SelectedDate does not run.
            _maxDate = new DateTime(9999, 12, 31);
            Invalidate();
        }
        /// <summary>
        /// Resets MinDate property to its default value.
        /// </summary>
        private void ResetMinDate()
        {
            // The field is written directly, so the MinDate setter's adjustment of TodayDate and
            // SelectedDate does not run.
            _minDate = new DateTime(1001, 1, 1);
            Invalidate();
        }
        /// <summary>
        /// Resets MonthHeaderStyle property to its default value.
        /// </summary>
        private void ResetMonthHeaderStyle()
        {
            MonthHeaderStyle.Reset();
            Invalidate();
        }
        /// <summary>
        /// Resets NormalDateStyle property to its default value.
        /// </summary>
        private void ResetNormalDateStyle()
        {
            NormalDateStyle.Reset();
            Invalidate();
        }
        /// <summary>
        /// Resets NormalHeaderButtonStyle property to its default value.
        /// </summary>
        private void ResetNormalHeaderButtonStyle()
        {
            NormalHeaderButtonStyle.Reset();
            Invalidate();
        }
        /// <summary>
        /// Resets NormalHeaderStyle property to its default value.
        /// </summary>
        private void ResetNormalHeaderStyle()
        {
            NormalHeaderStyle.Reset();
            Invalidate();
        }
        /// <summary>
        /// Resets SelectedDate property to its default value.
        /// </summary>
        private void ResetSelectedDate()
        {
            // Writes the field directly, with no clamping, no index update and no DateChanged
            // event.
            _selectedDate = DateTime.Today;
            Invalidate();
        }
        /// <summary>
        /// Resets SelectedDateStyle property to its default value.
        /// </summary>
        private void ResetSelectedDateStyle()
        {
            SelectedDateStyle.Reset();
            Invalidate();
        }
        /// <summary>
        /// Resets SelectedHeaderButtonStyle property to its default value.
        /// </summary>
        private void ResetSelectedHeaderButtonStyle()
        {
            SelectedHeaderButtonStyle.Reset();
            Invalidate();
        }
        /// <summary>
        /// Resets SelectedHeaderStyle property to its default value.
        /// </summary>
        private void ResetSelectedHeaderStyle()
        {
            SelectedHeaderStyle.Reset();
            Invalidate();
        }
        /// <summary>
        /// Resets TodayDate property to its default value.
        /// </summary>
        private void ResetTodayDate()
        {
            // Writes the field directly, without the TodayDate setter's clamping.
            _todayDate = DateTime.Today;
            Invalidate();
        }
        /// <summary>
        /// Resets TodayDateStyle property to its default value.
        /// </summary>
        private void ResetTodayDateStyle()
        {
            TodayDateStyle.Reset();
            Invalidate();
        }
        /// <summary>
        /// Resets TrailingDateStyle property to its default value.
        /// </summary>
        private void ResetTrailingDateStyle()
        {
            TrailingDateStyle.Reset();
            Invalidate();
        }
        /// <summary>
        /// Applies Classic visual style to the specified date.
        /// </summary>
        /// <param name="index"></param>
        void SetClassicDateStyle(int index)
        {
            // Classic theme colours come from SystemColors, so they follow the system colour
            // scheme. Roles are checked in the order hover, today, selected, trailing, normal, and
            // the first match decides. Every date style method and UpdateCurrentDateStyle use this
            // same order.
            currentDateColorStyle.BackColor = SystemColors.ControlLightLight;
            currentDateColorStyle.BackFadeColor = SystemColors.ControlLightLight;
            if (index == hoverDateIndex)
            {
                currentDateColorStyle.BorderColor = SystemColors.WindowFrame;
                currentDateColorStyle.TextColor = SystemColors.ControlText;
            }
            else if (index == todayDateIndex)
            {
                currentDateColorStyle.BackColor = SystemColors.ControlDarkDark;
                currentDateColorStyle.BackFadeColor = SystemColors.ControlDarkDark;
                currentDateColorStyle.BorderColor = SystemColors.WindowFrame;
                currentDateColorStyle.TextColor = SystemColors.HighlightText;
            }
            else if (index == selectedDateIndex)
            {
                currentDateColorStyle.BackColor = SystemColors.ActiveCaption;
                currentDateColorStyle.BackFadeColor = SystemColors.ActiveCaption;
                currentDateColorStyle.BorderColor = SystemColors.WindowFrame;
                currentDateColorStyle.TextColor = SystemColors.HighlightText;
            }
            else if (index < firstDateIndex || index >= lastDateIndex)
            {
                currentDateColorStyle.TextColor = SystemColors.ControlDark;
            }
            else
            {
                currentDateColorStyle.TextColor = SystemColors.ControlText;
            }
        }
        /// <summary>
        /// Applies Classic visual style to the header command buttons at the specified state.
        /// </summary>
        /// <param name="state"></param>
        void SetClassicHeaderButtonColorStyle(ObjectState state)
        {
            // The hover border depends on focus: the highlight colour while the control is
            // unfocused, and the light control colour while it is focused.
            switch (state)
            {
                case ObjectState.Hovered:
                    if (!Focused)
                    {
                        currentHeaderButtonColorStyle.BorderColor = SystemColors.Highlight;
                    }
                    else
                        currentHeaderButtonColorStyle.BorderColor = SystemColors.ControlLightLight;
                    currentHeaderButtonColorStyle.ForeColor = SystemColors.ControlText;
                    break;
                case ObjectState.Focused:
                case ObjectState.Selected:
                    currentHeaderButtonColorStyle.BackColor = SystemColors.ControlLightLight;
                    currentHeaderButtonColorStyle.BackFadeColor = SystemColors.ControlLightLight;
                    currentHeaderButtonColorStyle.BorderColor = SystemColors.ControlDarkDark;
                    currentHeaderButtonColorStyle.ForeColor = SystemColors.ControlText;
                    break;
                case ObjectState.Disabled:
                    currentHeaderButtonColorStyle.ForeColor = SystemColors.GrayText;
                    break;
                default:
                    currentHeaderButtonColorStyle.ForeColor = SystemColors.ControlText;
                    break;
            }
        }
        /// <summary>
        /// Applies Classic visual style to the control header in the specified state.
        /// </summary>
        /// <param name="state"></param>
        void SetClassicHeaderColorStyle(ObjectState state)
        {
            // Focused and Selected headers use the caption colours. Disabled and every other state
            // set the same plain control colours.
            switch (state)
            {
                case ObjectState.Disabled:
                    currentHeaderColorStyle.BackColor = SystemColors.Control;
                    currentHeaderColorStyle.BackFadeColor = SystemColors.Control;
                    currentHeaderColorStyle.BorderColor = SystemColors.WindowFrame;
                    currentHeaderColorStyle.TextColor = SystemColors.ControlText;
                    break;
                case ObjectState.Focused:
                case ObjectState.Selected:
                    currentHeaderColorStyle.BackColor = SystemColors.ActiveCaption;
                    currentHeaderColorStyle.BackFadeColor = SystemColors.ActiveCaption;
                    currentHeaderColorStyle.BorderColor = SystemColors.WindowFrame;
                    currentHeaderColorStyle.TextColor = SystemColors.ActiveCaptionText;
                    break;
                default:
                    currentHeaderColorStyle.BackColor = SystemColors.Control;
                    currentHeaderColorStyle.BackFadeColor = SystemColors.Control;
                    currentHeaderColorStyle.BorderColor = SystemColors.WindowFrame;
                    currentHeaderColorStyle.TextColor = SystemColors.ControlText;
                    break;
            }
        }
        /// <summary>
        /// Applies Classic visual style to month header.
        /// </summary>
        void SetClassicMonthHeaderStyle()
        {
            // Fixed system colours for the weekday band in the classic theme, with the darker
            // control colour for the separator lines.
            currentMonthHeaderStyle.BackColor = SystemColors.Control;
            currentMonthHeaderStyle.BackFadeColor = SystemColors.Control;
            currentMonthHeaderStyle.BorderColor = SystemColors.ControlDark;
            currentMonthHeaderStyle.TextColor = SystemColors.ControlText;
        }
        /// <summary>
        /// Applies the specified drawing style to dates.
        /// </summary>
        /// <param name="cStyle"></param>
        void SetDateColorStyle(ControlColorStyle cStyle)
        {
            // Overlay rule: a user value replaces the default only when it differs from the marker
            // meaning "not set". The markers are empty colours, a null image,
            // FillStyle.BackwardVertical, Transparency 0 and TransparencyLevel.Partial. Choosing a
            // marker value therefore keeps the default.
            if (cStyle != null)
            {
                if (!cStyle.BackColor.IsEmpty)
                {
                    this.currentDateColorStyle.BackColor = cStyle.BackColor;
                }
                if (!cStyle.BackFadeColor.IsEmpty)
                {
                    this.currentDateColorStyle.BackFadeColor = cStyle.BackFadeColor;
                }
                if (cStyle.BackImage != null)
                {
                    this.currentDateColorStyle.BackImage = cStyle.BackImage;
                }
                if (!cStyle.BorderColor.IsEmpty)
                {
                    this.currentDateColorStyle.BorderColor = cStyle.BorderColor;
                }
                if (cStyle.FillStyle != FillStyle.BackwardVertical)
                {
                    this.currentDateColorStyle.FillStyle = cStyle.FillStyle;
                }
                if (!cStyle.FocusFrameColor.IsEmpty)
                {
                    this.currentDateColorStyle.FocusFrameColor = cStyle.FocusFrameColor;
                }
                if (!cStyle.TextColor.IsEmpty)
                {
                    this.currentDateColorStyle.TextColor = cStyle.TextColor;
                }
                if (!cStyle.TextShadowColor.IsEmpty)
                {
                    this.currentDateColorStyle.TextShadowColor = cStyle.TextShadowColor;
                }
                if (cStyle.Transparency != 0)
                {
                    this.currentDateColorStyle.Transparency = cStyle.Transparency;
                }
                if (cStyle.TransparencyLevel != TransparencyLevel.Partial)
                {
                    this.currentDateColorStyle.TransparencyLevel = cStyle.TransparencyLevel;
                }
                // Alpha is derived from the merged Transparency. When it is not 255, both fill
                // colours get that alpha, and with TransparencyLevel.Full the border, text and
                // shadow colours get it too.
                int alpha = CommonMethods.GetAlphaValue(this.currentDateColorStyle.Transparency);
                //use transparency for colors if transparency is not 255
                if (alpha != 255)
                {
                    //draw background
                    this.currentDateColorStyle.BackColor = Color.FromArgb(alpha, this.currentDateColorStyle.BackColor);
                    this.currentDateColorStyle.BackFadeColor = Color.FromArgb(alpha, this.currentDateColorStyle.BackFadeColor);
                    //if transparency level is full the remaining colors are also transparent
                    if (this.currentDateColorStyle.TransparencyLevel == TransparencyLevel.Full)
                    {
                        this.currentDateColorStyle.BorderColor = Color.FromArgb(alpha, this.currentDateColorStyle.BorderColor);
                        this.currentDateColorStyle.TextColor = Color.FromArgb(alpha, this.currentDateColorStyle.TextColor);
                        this.currentDateColorStyle.TextShadowColor = Color.FromArgb(alpha, this.currentDateColorStyle.TextShadowColor);
                    }
                }
            }
        }
        /// <summary>
        /// Applies the specified format style to dates.
        /// </summary>
        void SetDateFormatStyle()
        {
            //getting DateFormatStyle values into current BorderStyle;
            BorderStyle style = this._dateFormatStyle;
            // Same overlay scheme for the date format: a corner radius of 3, an unchanged corner
            // shape, Solid lines and All borders count as not set.
            if (style != null)
            {
                if (style.BorderCornerRadius != 3)
                {
                    this.currentDateFormatStyle.BorderCornerRadius = style.BorderCornerRadius;
                }
                if (style.BorderCornerShape.IsBorderChanged())
                {
                    this.currentDateFormatStyle.BorderCornerShape.SetCornerShape(style.BorderCornerShape.TopLeft,
                        style.BorderCornerShape.TopRight, style.BorderCornerShape.BottomLeft,
                        style.BorderCornerShape.BottomRight);
                }
                if (style.BorderLineStyle != LineStyle.Solid)
                {
                    this.currentDateFormatStyle.BorderLineStyle = style.BorderLineStyle;

                }
                if (style.BorderVisibility != BorderVisibility.All)
                {
                    this.currentDateFormatStyle.BorderVisibility = style.BorderVisibility;
                }
            }
        }
        /// <summary>
        /// Applies Default visual style to the specified date.
        /// </summary>
        /// <param name="index"></param>
        void SetDefaultDateStyle(int index)
        {
            // Default colours without a theme. Today changes only border and text, so its fill
            // stays as Reset left it.
            if (index == hoverDateIndex)
            {
                currentDateColorStyle.BackColor = Color.FromArgb(232, 243, 255);
                currentDateColorStyle.BackFadeColor = Color.White;
                currentDateColorStyle.BorderColor = Color.FromArgb(164, 194, 216);
                currentDateColorStyle.TextColor = Color.Black;
            }
            else if (index == todayDateIndex)
            {
                currentDateColorStyle.BorderColor = Color.SteelBlue;
                currentDateColorStyle.TextColor = Color.Black;
            }
            else if (index == selectedDateIndex)
            {
                currentDateColorStyle.BackColor = Color.FromArgb(187, 219, 255);
                currentDateColorStyle.BackFadeColor = Color.White;
                currentDateColorStyle.BorderColor = Color.FromArgb(155, 188, 213);
                currentDateColorStyle.TextColor = Color.Black;
            }
            else if (index < firstDateIndex || index >= lastDateIndex)
            {
                currentDateColorStyle.TextColor = Color.Gray;
            }
            else
            {
                currentDateColorStyle.TextColor = Color.Black;
            }
        }
        /// <summary>
        /// Applies Default visual style to the header command buttons at the specified state.
        /// </summary>
        /// <param name="state"></param>
        void SetDefaultHeaderButtonColorStyle(ObjectState state)
        {
            // Default button colours by state. Normal and disabled buttons change only their fore
            // colour.
            switch (state)
            {
                case ObjectState.Disabled:
                    currentHeaderButtonColorStyle.ForeColor = Color.Gray;
                    break;
                case ObjectState.Hovered:
                    currentHeaderButtonColorStyle.BackColor = Color.NavajoWhite;
                    currentHeaderButtonColorStyle.BackFadeColor = Color.White;
                    currentHeaderButtonColorStyle.BorderColor = Color.FromArgb(251, 125, 0);
                    currentHeaderButtonColorStyle.ForeColor = Color.Black;
                    break;
                case ObjectState.Focused:
                case ObjectState.Selected:
                    currentHeaderButtonColorStyle.BackColor = Color.Azure;
                    currentHeaderButtonColorStyle.BackFadeColor = Color.White;
                    currentHeaderButtonColorStyle.BorderColor = Color.SteelBlue;
                    currentHeaderButtonColorStyle.ForeColor = Color.Black;
                    break;
                default:
                    currentHeaderButtonColorStyle.ForeColor = Color.Black;
                    break;
            }
        }
        /// <summary>
        /// Applies Default visual style to the control header in the specified state.
        /// </summary>
        /// <param name="state"></param>
        void SetDefaultHeaderColorStyle(ObjectState state)
        {
            // Default header colours. Disabled has no case of its own and gets the normal colours.
            switch (state)
            {
                case ObjectState.Focused:
                case ObjectState.Selected:
                    currentHeaderColorStyle.BackColor = Color.FromArgb(128, 188, 255);
                    currentHeaderColorStyle.BackFadeColor = Color.White;
                    currentHeaderColorStyle.BorderColor = Color.SteelBlue;
                    currentHeaderColorStyle.TextColor = Color.Black;
                    break;
                case ObjectState.Hovered:
                    currentHeaderColorStyle.BackColor = Color.FromArgb(232, 243, 255);
                    currentHeaderColorStyle.BackFadeColor = Color.White;
                    currentHeaderColorStyle.BorderColor = Color.FromArgb(164, 194, 216);
                    currentHeaderColorStyle.TextColor = Color.Black;
                    break;
                default:
                    currentHeaderColorStyle.BackColor = Color.FromArgb(204, 228, 255);
                    currentHeaderColorStyle.BackFadeColor = Color.White;
                    currentHeaderColorStyle.BorderColor = Color.FromArgb(164, 194, 216);
                    currentHeaderColorStyle.TextColor = Color.Black;
                    break;
            }
        }
        /// <summary>
        /// Applies Default visual style to month header.
        /// </summary>
        void SetDefaultMonthHeaderStyle()
        {
            // Fixed default colours for the weekday band and its separator lines.
            currentMonthHeaderStyle.BackColor = Color.FromArgb(204, 228, 255);
            currentMonthHeaderStyle.BackFadeColor = Color.White;
            currentMonthHeaderStyle.BorderColor = Color.FromArgb(164, 194, 216);
            currentMonthHeaderStyle.TextColor = Color.Black;
        }
        /// <summary>
        /// Applies the specified drawing style to header command buttons.
        /// </summary>
        /// <param name="cStyle"></param>
        void SetHeaderButtonColorStyle(CommandButtonColorStyle cStyle)
        {
            // Same overlay rule as SetDateColorStyle, applied to the button's back, fade, border
            // and fore colours, fill style and transparency.
            if (cStyle != null)
            {
                if (cStyle.BackColor != Color.Empty)
                {
                    this.currentHeaderButtonColorStyle.BackColor = cStyle.BackColor;
                }
                if (cStyle.BackFadeColor != Color.Empty)
                {
                    this.currentHeaderButtonColorStyle.BackFadeColor = cStyle.BackFadeColor;
                }
                if (cStyle.BorderColor != Color.Empty)
                {
                    this.currentHeaderButtonColorStyle.BorderColor = cStyle.BorderColor;
                }
                if (cStyle.FillStyle != FillStyle.BackwardVertical)
                {
                    this.currentHeaderButtonColorStyle.FillStyle = cStyle.FillStyle;
                }
                if (cStyle.ForeColor != Color.Empty)
                {
                    this.currentHeaderButtonColorStyle.ForeColor = cStyle.ForeColor;
                }
                if (cStyle.Transparency != 0)
                {
                    this.currentHeaderButtonColorStyle.Transparency = cStyle.Transparency;
                }
                if (cStyle.TransparencyLevel != TransparencyLevel.Partial)
                {
                    this.currentHeaderButtonColorStyle.TransparencyLevel = cStyle.TransparencyLevel;
                }
                // As for dates, a non-opaque alpha goes to both fill colours, and to border and
                // fore colour only under TransparencyLevel.Full.
                int alpha = CommonMethods.GetAlphaValue(currentHeaderButtonColorStyle.Transparency);
                //use transparency for colors if transparency is not 255
                if (alpha != 255)
                {
                    //draw background
                    this.currentHeaderButtonColorStyle.BackColor = Color.FromArgb(alpha, this.currentHeaderButtonColorStyle.BackColor);
                    this.currentHeaderButtonColorStyle.BackFadeColor = Color.FromArgb(alpha, this.currentHeaderButtonColorStyle.BackFadeColor);
                    //if transparency level is full the remaining colors are also transparent
                    if (this.currentHeaderButtonColorStyle.TransparencyLevel == TransparencyLevel.Full)
                    {
                        this.currentHeaderButtonColorStyle.BorderColor = Color.FromArgb(alpha, this.currentHeaderButtonColorStyle.BorderColor);
                        this.currentHeaderButtonColorStyle.ForeColor = Color.FromArgb(alpha, this.currentHeaderButtonColorStyle.ForeColor);
                    }
                }
            }
        }
        /// <summary>
        /// Applies the specified format style to header command buttons.
        /// </summary>
        void SetHeaderButtonFormatStyle()
        {
            // Markers meaning "not set" for the button format: spacing 2, a content size of 14 by
            // 14, AlwaysVisible and an unchanged corner shape.
            if (_headerButtonFormatStyle != null)
            {
                if (_headerButtonFormatStyle.BorderCornerShape.IsBorderChanged())
                {
                    this.currentHeaderFormatStyle.BorderCornerShape.SetCornerShape(this._headerButtonFormatStyle.BorderCornerShape.TopLeft,
                        this._headerButtonFormatStyle.BorderCornerShape.TopRight, this._headerButtonFormatStyle.BorderCornerShape.BottomLeft,
                        this._headerButtonFormatStyle.BorderCornerShape.BottomRight);
                }
                if (_headerButtonFormatStyle.Spacing != 2)
                {
                    this.currentHeaderButtonFormatStyle.Spacing = this._headerButtonFormatStyle.Spacing;
                }
                if (_headerButtonFormatStyle.ContentSize != new Size(14, 14))
                {
                    this.currentHeaderButtonFormatStyle.ContentSize = this._headerButtonFormatStyle.ContentSize;
                }
                if (_headerButtonFormatStyle.Visibility != CommandButtonVisibility.AlwaysVisible)
                {
                    this.currentHeaderButtonFormatStyle.Visibility = _headerButtonFormatStyle.Visibility;
                }
            }
        }
        /// <summary>
        /// Applies the specified drawing style to control header.
        /// </summary>
        /// <param name="cStyle"></param>
        void SetHeaderColorStyle(ControlHeaderColorStyle cStyle)
        {
            // Same overlay rule as SetDateColorStyle, applied to the header band's colours.
            if (cStyle != null)
            {
                if (!cStyle.BackColor.IsEmpty)
                {
                    this.currentHeaderColorStyle.BackColor = cStyle.BackColor;
                }
                if (!cStyle.BackFadeColor.IsEmpty)
                {
                    this.currentHeaderColorStyle.BackFadeColor = cStyle.BackFadeColor;
                }
                if (cStyle.BackImage != null)
                {
                    this.currentHeaderColorStyle.BackImage = cStyle.BackImage;
                }
                if (!cStyle.BorderColor.IsEmpty)
                {
                    this.currentHeaderColorStyle.BorderColor = cStyle.BorderColor;
                }
                if (cStyle.FillStyle != FillStyle.BackwardVertical)
                {
                    this.currentHeaderColorStyle.FillStyle = cStyle.FillStyle;
                }
                if (!cStyle.TextColor.IsEmpty)
                {
                    this.currentHeaderColorStyle.TextColor = cStyle.TextColor;
                }
                if (!cStyle.TextShadowColor.IsEmpty)
                {
                    this.currentHeaderColorStyle.TextShadowColor = cStyle.TextShadowColor;
                }
                if (cStyle.Transparency != 0)
                {
                    this.currentHeaderColorStyle.Transparency = cStyle.Transparency;
                }
                if (cStyle.TransparencyLevel != TransparencyLevel.Partial)
                {
                    this.currentHeaderColorStyle.TransparencyLevel = cStyle.TransparencyLevel;
                }
                int alpha = CommonMethods.GetAlphaValue(this.currentHeaderColorStyle.Transparency);
                //use transparency for colors if transparency is not 255
                if (alpha != 255)
                {
                    //draw background
                    this.currentHeaderColorStyle.BackColor = Color.FromArgb(alpha, this.currentHeaderColorStyle.BackColor);
                    this.currentHeaderColorStyle.BackFadeColor = Color.FromArgb(alpha, this.currentHeaderColorStyle.BackFadeColor);
                    //if transparency level is full the remaining colors are also transparent
                    if (this.currentHeaderColorStyle.TransparencyLevel == TransparencyLevel.Full)
                    {
                        this.currentHeaderColorStyle.BorderColor = Color.FromArgb(alpha, this.currentHeaderColorStyle.BorderColor);
                        this.currentHeaderColorStyle.TextColor = Color.FromArgb(alpha, this.currentHeaderColorStyle.TextColor);
                        this.currentHeaderColorStyle.TextShadowColor = Color.FromArgb(alpha, this.currentHeaderColorStyle.TextShadowColor);
                    }
                }
            }
        }
        /// <summary>
        /// Applies the specified format style to control header.
        /// </summary>
        void SetHeaderFormatStyle()
        {
            //getting HeaderFormatStyle values into current HeaderFormatStyle;
            ControlHeaderFormatStyle style = this._headerFormatStyle;
            // Markers meaning "not set" for the header format: corner radius 3, an unchanged
            // shape, Solid, All, content spacing 3, padding 2 on every side, MiddleLeft and
            // SystemDefault rendering.
            if (style != null)
            {
                if (style.BorderCornerRadius != 3)
                {
                    this.currentHeaderFormatStyle.BorderCornerRadius = style.BorderCornerRadius;

                }
                if (style.BorderCornerShape.IsBorderChanged())
                {
                    this.currentHeaderFormatStyle.BorderCornerShape.SetCornerShape(style.BorderCornerShape.TopLeft,
                        style.BorderCornerShape.TopRight, style.BorderCornerShape.BottomLeft,
                        style.BorderCornerShape.BottomRight);
                }
                if (style.BorderLineStyle != LineStyle.Solid)
                {
                    this.currentHeaderFormatStyle.BorderLineStyle = style.BorderLineStyle;
                }
                if (style.BorderVisibility != BorderVisibility.All)
                {
                    this.currentHeaderFormatStyle.BorderVisibility = style.BorderVisibility;
                }
                if (style.ContentSpacing != 3)
                {
                    this.currentHeaderFormatStyle.ContentSpacing = style.ContentSpacing;
                }
                // A font is taken only when it differs from the default name and 8-point size
                // compared here.
                if ((style.Font != null) && (style.Font.Name != "Microsoft Sans Serif" || style.Font.Size != 8f))
                {
                    this.currentHeaderFormatStyle.Font = style.Font;
                }
                if (!style.Padding.Equals(new Padding(2)))
                {
                    this.currentHeaderFormatStyle.Padding = style.Padding;
                }
                if (style.TextAlign != ContentAlignment.MiddleLeft)
                {
                    this.currentHeaderFormatStyle.TextAlign = style.TextAlign;
                }
                if (style.TextRendering != TextRenderingHint.SystemDefault)
                {
                    this.currentHeaderFormatStyle.TextRendering = style.TextRendering;
                }
            }
        }
        /// <summary>
        /// Applies the specified drawing style to date header.
        /// </summary>
        /// <param name="cStyle"></param>
        void SetMonthHeaderStyle(ControlHeaderColorStyle cStyle)
        {
            // Same overlay rule as SetDateColorStyle, applied to the weekday band's colours.
            if (cStyle != null)
            {
                if (!cStyle.BackColor.IsEmpty)
                {
                    this.currentMonthHeaderStyle.BackColor = cStyle.BackColor;
                }
                if (!cStyle.BackFadeColor.IsEmpty)
                {
                    this.currentMonthHeaderStyle.BackFadeColor = cStyle.BackFadeColor;
                }
                if (cStyle.BackImage != null)
                {
                    this.currentMonthHeaderStyle.BackImage = cStyle.BackImage;
                }
                if (!cStyle.BorderColor.IsEmpty)
                {
                    this.currentMonthHeaderStyle.BorderColor = cStyle.BorderColor;
                }
                if (cStyle.FillStyle != FillStyle.BackwardVertical)
                {
                    this.currentMonthHeaderStyle.FillStyle = cStyle.FillStyle;
                }
                if (!cStyle.TextColor.IsEmpty)
                {
                    this.currentMonthHeaderStyle.TextColor = cStyle.TextColor;
                }
                if (!cStyle.TextShadowColor.IsEmpty)
                {
                    this.currentMonthHeaderStyle.TextShadowColor = cStyle.TextShadowColor;
                }
                if (cStyle.Transparency != 0)
                {
                    this.currentMonthHeaderStyle.Transparency = cStyle.Transparency;
                }
                if (cStyle.TransparencyLevel != TransparencyLevel.Partial)
                {
                    this.currentMonthHeaderStyle.TransparencyLevel = cStyle.TransparencyLevel;
                }
                int alpha = CommonMethods.GetAlphaValue(this.currentMonthHeaderStyle.Transparency);
                //use transparency for colors if transparency is not 255
                if (alpha != 255)
                {
                    //draw background
                    this.currentMonthHeaderStyle.BackColor = Color.FromArgb(alpha, this.currentMonthHeaderStyle.BackColor);
                    this.currentMonthHeaderStyle.BackFadeColor = Color.FromArgb(alpha, this.currentMonthHeaderStyle.BackFadeColor);
                    //if transparency level is full the remaining colors are also transparent
                    if (this.currentMonthHeaderStyle.TransparencyLevel == TransparencyLevel.Full)
                    {
                        this.currentMonthHeaderStyle.BorderColor = Color.FromArgb(alpha, this.currentMonthHeaderStyle.BorderColor);
                        this.currentMonthHeaderStyle.TextColor = Color.FromArgb(alpha, this.currentMonthHeaderStyle.TextColor);
                        this.currentMonthHeaderStyle.TextShadowColor = Color.FromArgb(alpha, this.currentMonthHeaderStyle.TextShadowColor);
                    }
                }
            }
        }
        /// <summary>
        /// Sets new drawing style for header command buttons.
        /// </summary>
        /// <param name="iStyle"></param>
        /// <param name="newStyle"></param>
        private void SetStyle(ref CommandButtonColorStyle iStyle, CommandButtonColorStyle newStyle)
        {
            // Swaps the stored style through the ref parameter: it unhooks OnStyleChanged from the
            // old object, hooks it to the new one and asks for a repaint. Null or the same object
            // is ignored, so these properties cannot be set to null.
            if (newStyle != null && iStyle != newStyle)
            {
                if (iStyle != null)
                {
                    iStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);
                }
                iStyle = newStyle;
                if (iStyle != null)
                {
                    iStyle.StyleChanged += new StyleEventHandler(OnStyleChanged);
                }
                this.UpdateControlFromStyle(StyleAction.Repaint);
            }
        }
        /// <summary>
        /// Sets new drawing style for dates.
        /// </summary>
        /// <param name="cStyle"></param>
        /// <param name="newStyle"></param>
        private void SetStyle(ref ControlColorStyle cStyle, ControlColorStyle newStyle)
        {
            // Same swap for date colour styles, including the repaint through
            // UpdateControlFromStyle.
            if (newStyle != null && cStyle != newStyle)
            {
                if (cStyle != null)
                {
                    cStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);
                }
                cStyle = newStyle;
                if (cStyle != null)
                {
                    cStyle.StyleChanged += new StyleEventHandler(OnStyleChanged);
                }
                this.UpdateControlFromStyle(StyleAction.Repaint);
            }
        }
        /// <summary>
        /// Sets new drawing style for control header.It is called from Style properties.
        /// </summary>
        /// <param name="iStyle"></param>
        /// <param name="newStyle"></param>
        private void SetStyle(ref ControlHeaderColorStyle iStyle, ControlHeaderColorStyle newStyle)
        {
            // Same swap for header and month-header colour styles.
            if (newStyle != null && iStyle != newStyle)
            {
                if (iStyle != null)
                {
                    iStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);
                }
                iStyle = newStyle;
                if (iStyle != null)
                {
                    iStyle.StyleChanged += new StyleEventHandler(OnStyleChanged);
                }
                this.UpdateControlFromStyle(StyleAction.Repaint);
            }
        }
        /// <summary>
        /// Applies Vista visual style to control color.
        /// </summary>
        protected override void SetVistaColorStyle()
        {
            // Base Vista colours are applied first, then a fixed grey border for the control.
            base.SetVistaColorStyle();
            this.currentColorStyle.BorderColor = Color.FromArgb(151, 151, 151);
        }
        /// <summary>
        /// Applies Vista visual style to the specified date.
        /// </summary>
        /// <param name="index"></param>
        void SetVistaDateStyle(int index)
        {
            // Vista date colours, in the same role order as the other date style methods.
            if (index == hoverDateIndex)
            {
                currentDateColorStyle.BackColor = Color.FromArgb(243, 248, 255);
                currentDateColorStyle.BackFadeColor = Color.White;
                currentDateColorStyle.BorderColor = Color.FromArgb(185, 215, 252);
                currentDateColorStyle.TextColor = Color.FromArgb(0, 102, 204);
            }
            else if (index == todayDateIndex)
            {
                currentDateColorStyle.BorderColor = Color.FromArgb(0, 102, 204);
                currentDateColorStyle.TextColor = Color.FromArgb(0, 102, 204);
            }
            else if (index == selectedDateIndex)
            {
                currentDateColorStyle.BackColor = Color.FromArgb(208, 229, 255);
                currentDateColorStyle.BackFadeColor = Color.FromArgb(242, 248, 255);
                currentDateColorStyle.BorderColor = Color.FromArgb(132, 172, 221);
                currentDateColorStyle.TextColor = Color.Black;
            }
            else if (index < firstDateIndex || index >= lastDateIndex)
            {
                currentDateColorStyle.TextColor = Color.Gray;
            }
            else
            {
                currentDateColorStyle.TextColor = Color.Black;
            }
        }
        /// <summary>
        /// Applies Vista visual style to the header command buttons at the specified state.
        /// </summary>
        /// <param name="state"></param>
        void SetVistaHeaderButtonColorStyle(ObjectState state)
        {
            // Vista buttons: Hovered, Focused and Selected share one highlighted look.
            switch (state)
            {
                case ObjectState.Hovered:
                case ObjectState.Focused:
                case ObjectState.Selected:
                    currentHeaderButtonColorStyle.BackColor = Color.FromArgb(169, 219, 246);
                    currentHeaderButtonColorStyle.BackFadeColor = Color.FromArgb(234, 246, 253);
                    currentHeaderButtonColorStyle.BorderColor = Color.FromArgb(60, 127, 177);
                    currentHeaderButtonColorStyle.ForeColor = Color.Black;
                    break;
                case ObjectState.Disabled:
                    currentHeaderButtonColorStyle.ForeColor = Color.Gray;
                    break;
                default:
                    currentHeaderButtonColorStyle.ForeColor = Color.Black;
                    break;
            }
        }
        /// <summary>
        /// Applies Vista visual style to the control header in the specified state.
        /// </summary>
        /// <param name="state"></param>
        void SetVistaHeaderColorStyle(ObjectState state)
        {
            // Vista sets only the header's text colour; the other header colours stay as Reset
            // left them.
            currentHeaderColorStyle.TextColor = Color.Black;
        }
        /// <summary>
        /// Applies Vista visual style to month header.
        /// </summary>
        void SetVistaMonthHeaderStyle()
        {
            // Vista sets only the weekday band's border and text colours.
            currentMonthHeaderStyle.BorderColor = Color.FromArgb(245, 245, 245);
            currentMonthHeaderStyle.TextColor = Color.Black;
        }
        /// <summary>
        /// Applies XP visual style to control color.
        /// </summary>
        protected override void SetXPColorStyle()
        {
            base.SetXPColorStyle();
            // With the "metallic" XP colour scheme and the control enabled, the border colour is
            // replaced after the base XP colours are set.
            if (Enabled && CommonMethods.xpColorName == "metallic")
            {
                currentColorStyle.BorderColor = Color.FromArgb(112, 112, 112);
            }
        }
        /// <summary>
        /// Applies XP visual style to the specified date.
        /// </summary>
        /// <param name="index"></param>
        void SetXPDateStyle(int index)
        {
            // An empty XP theme name falls back to the default date colours. In each colour
            // scheme, hover changes only border and text, and its break ends the role checks, so
            // no other role applies to the hovered cell.
            if (CommonMethods.xpThemeName == "")
            {
                SetDefaultDateStyle(index);
                return;
            }
            switch (CommonMethods.xpColorName)
            {
                case "homestead":
                    if (index == hoverDateIndex)
                    {
                        currentDateColorStyle.BorderColor = Color.FromArgb(139, 161, 105);
                        currentDateColorStyle.TextColor = Color.Black;
                        break;
                    }
                    if (index == todayDateIndex)
                    {
                        currentDateColorStyle.BorderColor = Color.Red;
                        currentDateColorStyle.TextColor = Color.Black;
                    }
                    else if (index == selectedDateIndex)
                    {
                        currentDateColorStyle.BackColor = Color.FromArgb(139, 161, 105);
                        currentDateColorStyle.BackFadeColor = Color.FromArgb(139, 161, 105);
                        currentDateColorStyle.TextColor = Color.White;
                    }
                    else if ((index < firstDateIndex) || (index >= lastDateIndex))
                    {
                        currentDateColorStyle.TextColor = Color.Gray;
                    }
                    else
                    {
                        currentDateColorStyle.TextColor = Color.Black;
                    }
                    break;
                case "metallic":
                    if (index == hoverDateIndex)
                    {
                        currentDateColorStyle.BorderColor = Color.FromArgb(192, 192, 192);
                        currentDateColorStyle.TextColor = Color.Black;
                        break;
                    }
                    if (index == todayDateIndex)
                    {
                        currentDateColorStyle.BorderColor = Color.Red;
                        currentDateColorStyle.TextColor = Color.Black;
                    }
                    else if (index == selectedDateIndex)
                    {
                        currentDateColorStyle.BackColor = Color.FromArgb(192, 192, 192);
                        currentDateColorStyle.BackFadeColor = Color.FromArgb(192, 192, 192);
                        currentDateColorStyle.TextColor = Color.Black;
                    }
                    else if ((index < firstDateIndex) || (index >= lastDateIndex))
                    {
                        currentDateColorStyle.TextColor = Color.Gray;
                    }
                    else
                    {
                        currentDateColorStyle.TextColor = Color.Black;
                    }
                    break;
                default:
                    if (index == hoverDateIndex)
                    {
                        currentDateColorStyle.BorderColor = Color.FromArgb(0, 84, 227);
                        currentDateColorStyle.TextColor = Color.Black;
                        break;
                    }
                    if (index == todayDateIndex)
                    {
                        currentDateColorStyle.BorderColor = Color.Red;
                        currentDateColorStyle.TextColor = Color.Black;
                    }
                    else if (index == selectedDateIndex)
                    {
                        currentDateColorStyle.BackColor = Color.FromArgb(0, 84, 227);
                        currentDateColorStyle.BackFadeColor = Color.FromArgb(0, 84, 227);
                        currentDateColorStyle.TextColor = Color.White;
                    }
                    else if ((index < firstDateIndex) || (index >= lastDateIndex))
                    {
                        currentDateColorStyle.TextColor = Color.Gray;
                    }
                    else
                    {
                        currentDateColorStyle.TextColor = Color.Black;
                    }
                    break;
            }
        }
        /// <summary>
        /// Applies XP visual style to the header command buttons at the specified state.
        /// </summary>
        /// <param name="state"></param>
        void SetXPHeaderButtonColorStyle(ObjectState state)
        {
            // An empty theme name falls back to the default button colours. Otherwise Hovered,
            // Focused and Selected get a highlighted look per colour scheme, Disabled gets grey,
            // and the normal state gets black with "metallic" and white with the other schemes.
            if (CommonMethods.xpThemeName == "")
            {
                SetDefaultHeaderButtonColorStyle(state);
            }
            else
            {
                switch (state)
                {
                    case ObjectState.Hovered:
                    case ObjectState.Focused:
                    case ObjectState.Selected:
                        switch (CommonMethods.xpColorName)
                        {
                            case "homestead":
                                currentHeaderButtonColorStyle.BackColor = Color.FromArgb(195, 208, 150);
                                currentHeaderButtonColorStyle.BackFadeColor = Color.FromArgb(200, 213, 170);
                                currentHeaderButtonColorStyle.BorderColor = Color.FromArgb(113, 132, 83);
                                currentHeaderButtonColorStyle.ForeColor = Color.White;
                                return;
                            case "metallic":
                                currentHeaderButtonColorStyle.BackColor = Color.FromArgb(207, 209, 207);
                                currentHeaderButtonColorStyle.BackFadeColor = Color.White;
                                currentHeaderButtonColorStyle.BorderColor = Color.FromArgb(166, 166, 166);
                                currentHeaderButtonColorStyle.ForeColor = Color.FromArgb(32, 32, 32);
                                return;
                        }
                        currentHeaderButtonColorStyle.BackColor = Color.FromArgb(192, 228, 252);
                        currentHeaderButtonColorStyle.BackFadeColor = Color.FromArgb(253, 255, 255);
                        currentHeaderButtonColorStyle.BorderColor = Color.FromArgb(0, 72, 193);
                        currentHeaderButtonColorStyle.ForeColor = Color.FromArgb(77, 97, 133);
                        return;
                    case ObjectState.Disabled:
                        currentHeaderButtonColorStyle.ForeColor = Color.Gray;
                        return;
                }
                if (CommonMethods.xpColorName == "metallic")
                {
                    currentHeaderButtonColorStyle.ForeColor = Color.Black;
                }
                else
                {
                    currentHeaderButtonColorStyle.ForeColor = Color.White;
                }
            }
        }
        /// <summary>
        /// Applies XP visual style to the control header in the specified state.
        /// </summary>
        /// <param name="state"></param>
        void SetXPHeaderColorStyle(ObjectState state)
        {
            // An empty theme name falls back to the default header colours. Otherwise each colour
            // scheme gets fixed header colours regardless of state.
            if (CommonMethods.xpThemeName == "")
            {
                SetDefaultHeaderColorStyle(state);
                return;
            }
            switch (CommonMethods.xpColorName)
            {
                case "homestead":
                    currentHeaderColorStyle.BackColor = Color.FromArgb(139, 161, 105);
                    currentHeaderColorStyle.BackFadeColor = Color.FromArgb(139, 161, 105);
                    currentHeaderColorStyle.BorderColor = Color.FromArgb(139, 161, 105);
                    currentHeaderColorStyle.TextColor = Color.White;
                    break;
                case "metallic":
                    currentHeaderColorStyle.BackColor = Color.FromArgb(192, 192, 192);
                    currentHeaderColorStyle.BackFadeColor = Color.FromArgb(192, 192, 192);
                    currentHeaderColorStyle.BorderColor = Color.FromArgb(112, 112, 112);
                    currentHeaderColorStyle.TextColor = Color.Black;
                    break;
                default:
                    currentHeaderColorStyle.BackColor = Color.FromArgb(0, 84, 227);
                    currentHeaderColorStyle.BackFadeColor = Color.FromArgb(0, 84, 227);
                    currentHeaderColorStyle.BorderColor = Color.FromArgb(0, 84, 227);
                    currentHeaderColorStyle.TextColor = Color.White;
                    break;
            }
        }
        /// <summary>
        /// Applies XP visual style to month header.
        /// </summary>
        void SetXPMonthHeaderStyle()
        {
            // An empty theme name falls back to the default weekday-band colours. Otherwise the
            // border is black and the text colour depends on the colour scheme.
            if (CommonMethods.xpThemeName == "")
            {
                SetDefaultMonthHeaderStyle();
            }
            else
            {
                currentMonthHeaderStyle.BorderColor = Color.Black;
                switch (CommonMethods.xpColorName)
                {
                    case "homestead":
                        currentMonthHeaderStyle.TextColor = Color.FromArgb(139, 161, 105);
                        return;
                    case "metallic":
                        currentMonthHeaderStyle.TextColor = Color.FromArgb(192, 192, 192);
                        return;
                    default:
                        currentMonthHeaderStyle.TextColor = Color.FromArgb(0, 84, 227);
                        break;
                }
            }
        }
        /// <summary>
        /// Returns true if DateFormatStyle should be persisted.
        /// </summary>
        bool ShouldSerializeDateFormatStyle()
        {
            // The designer calls ShouldSerializeXxx by name to decide whether a property is
            // written to generated code. Style objects are written only when they exist and report
            // changes from their defaults.
            return _dateFormatStyle != null && _dateFormatStyle.IsStyleChanged();
        }
        /// <summary>
        /// Returns true if DisabledHeaderButtonStyle should be persisted.
        /// </summary>
        bool ShouldSerializeDisabledHeaderButtonStyle()
        {
            return _disabledHeaderButtonStyle != null && _disabledHeaderButtonStyle.IsStyleChanged();
        }
        /// <summary>
        /// Returns true if DisabledHeaderStyle should be persisted.
        /// </summary>
        bool ShouldSerializeDisabledHeaderStyle()
        {
            return _disabledHeaderStyle != null && _disabledHeaderStyle.IsStyleChanged();
        }
        /// <summary>
        /// Returns true if HeaderButtonFormatStyle should be persisted.
        /// </summary>
        bool ShouldSerializeHeaderButtonFormatStyle()
        {
            return _headerButtonFormatStyle != null && _headerButtonFormatStyle.IsStyleChanged();
        }
        /// <summary>
        /// Returns true if HeaderFormatStyle should be persisted.
        /// </summary>
        bool ShouldSerializeHeaderFormatStyle()
        {
            return _headerFormatStyle != null && _headerFormatStyle.IsStyleChanged();
        }
        /// <summary>
        /// Returns true if HoverDateStyle should be persisted.
        /// </summary>
        bool ShouldSerializeHoverDateStyle()
        {
            return _hoverDateStyle != null && _hoverDateStyle.IsStyleChanged();
        }
        /// <summary>
        /// Returns true if HoverHeaderButtonStyle should be persisted.
        /// </summary>
        bool ShouldSerializeHoverHeaderButtonStyle()
        {
            return _hoverHeaderButtonStyle != null && _hoverHeaderButtonStyle.IsStyleChanged();
        }
        /// <summary>
        /// Returns true if HoverHeaderStyle should be persisted.
        /// </summary>
        bool ShouldSerializeHoverHeaderStyle()
        {
            return _hoverHeaderStyle != null && _hoverHeaderStyle.IsStyleChanged();
        }
        /// <summary>
        /// Returns true if MaxDate should be persisted.
        /// </summary>
        bool ShouldSerializeMaxDate()
        {
            // MaxDate is saved only when it differs from the same literal default used by
            // ResetMaxDate.
            return _maxDate != new DateTime(9999, 12, 31);
        }
        /// <summary>
        /// Returns true if MinDate should be persisted.
        /// </summary>
        bool ShouldSerializeMinDate()
        {
            return _minDate != new DateTime(1001, 1, 1);
        }
        /// <summary>
        /// Returns true if MonthHeaderStyle should be persisted.
        /// </summary>
        bool ShouldSerializeMonthHeaderStyle()
        {
            return _monthHeaderStyle != null && _monthHeaderStyle.IsStyleChanged();
        }
        /// <summary>
        /// Returns true if NormalDateStyle should be persisted.
        /// </summary>
        bool ShouldSerializeNormalDateStyle()
        {
            return _normalDateStyle != null && _normalDateStyle.IsStyleChanged();
        }
        /// <summary>
        /// Returns true if NormalHeaderButtonStyle should be persisted.
        /// </summary>
        bool ShouldSerializeNormalHeaderButtonStyle()
        {
            return _normalHeaderButtonStyle != null && _normalHeaderButtonStyle.IsStyleChanged();
        }
        /// <summary>
        /// Returns true if NormalHeaderStyle should be persisted.
        /// </summary>
        bool ShouldSerializeNormalHeaderStyle()
        {
            return _normalHeaderStyle != null && _normalHeaderStyle.IsStyleChanged();
        }
        /// <summary>
        /// Returns true if SelectedDate should be persisted.
        /// </summary>
        bool ShouldSerializeSelectedDate()
        {
            // The comparison uses the day the check runs, so a selected date equal to that day is
            // not saved.
            return _selectedDate != DateTime.Today;
        }
        /// <summary>
        /// Returns true if SelectedDateStyle should be persisted.
        /// </summary>
        bool ShouldSerializeSelectedDateStyle()
        {
            return _selectedDateStyle != null && _selectedDateStyle.IsStyleChanged();
        }
        /// <summary>
        /// Returns true if SelectedHeaderButtonStyle should be persisted.
        /// </summary>
        bool ShouldSerializeSelectedHeaderButtonStyle()
        {
            return _selectedHeaderButtonStyle != null && _selectedHeaderButtonStyle.IsStyleChanged();
        }
        /// <summary>
        /// Returns true if SelectedHeaderStyle should be persisted.
        /// </summary>
        bool ShouldSerializeSelectedHeaderStyle()
        {
            return _selectedHeaderStyle != null && _selectedHeaderStyle.IsStyleChanged();
        }
        /// <summary>
        /// Returns true if TodayDate should be persisted.
        /// </summary>
        bool ShouldSerializeTodayDate()
        {
            // As with SelectedDate, a TodayDate equal to the current day is not saved.
            return _todayDate != DateTime.Today;
        }
        /// <summary>
        /// Returns true if TodayDateStyle should be persisted.
        /// </summary>
        bool ShouldSerializeTodayDateStyle()
        {
            return _todayDateStyle != null && _todayDateStyle.IsStyleChanged();
        }
        /// <summary>
        /// Returns true if TrailingDateStyle should be persisted.
        /// </summary>
        bool ShouldSerializeTrailingDateStyle()
        {
            return _trailingDateStyle != null && _trailingDateStyle.IsStyleChanged();
        }
        /// <summary>
        /// Calculates content layout of the cmdButton object.
        /// </summary>
        /// <param name="cmdButton"></param>
        protected Size UpdateCommandButtonSize(CommandButton cmdButton)
        {
            // Invisible buttons get zero sizes, so their Bounds have no area and GetCmdButtonAt
            // never matches them. Visible ones get the format's content size plus btnPadding; a 14
            // by 14 content size gives an 18 by 18 button.
            if (cmdButton != null)
            {
                cmdButton.ContentSize = Size.Empty;
                cmdButton.Size = Size.Empty;
                if (cmdButton.Visible)
                {
                    cmdButton.ContentSize = this.currentHeaderButtonFormatStyle.ContentSize;
                    cmdButton.Size = new Size(cmdButton.ContentSize.Width + btnPadding, cmdButton.ContentSize.Height + btnPadding);
                    return cmdButton.Size;
                }
            }
            return Size.Empty;
        }
        /// <summary>
        /// Calculates the layout of the content area for the current display mode.
        /// </summary>
        void UpdateContentLayout()
        {
            // Places the grid directly under the header within clientRect, keeping the size from
            // UpdateControlSize. Day mode needs no cell layout, since DrawDayContent draws into
            // contentRect itself.
            contentRect = new RectangleF(clientRect.X, clientRect.Y + headerRect.Height, contentRect.Width, contentRect.Height);
            switch (_displayMode)
            {
                case CalendarDisplayMode.Month:
                    UpdateMonthLayout();
                    break;
                case CalendarDisplayMode.Year:
                    UpdateYearLayout();
                    break;
                case CalendarDisplayMode.Decade:
                    UpdateDecadeLayout();
                    break;
            }
        }
        /// <summary>
        /// Calculates the size of the control from the header and content sizes.
        /// </summary>
        void UpdateControlSize()
        {
            // A 2 by 2 bitmap supplies a Graphics for measuring text outside painting. Both are
            // disposed at the end.
            Bitmap bmp = new Bitmap(2, 2);
            Graphics g = Graphics.FromImage(bmp);
            // Header height is the text height plus half the corner radius, raised to at least one
            // button height, plus the top and bottom padding.
            headerRect.Height = GetTextSize(g, "Date", currentHeaderFormatStyle.Font, 1).Height;
            headerRect.Height += (int)(currentFormatStyle.BorderCornerRadius / 2);
            // The button format must be resolved before its content size is read in the next
            // check.
            UpdateHeaderButtonFormatStyle();
            if (headerRect.Height < currentHeaderButtonFormatStyle.ContentSize.Height + btnPadding)
            {
                headerRect.Height = currentHeaderButtonFormatStyle.ContentSize.Height + btnPadding;
            }

            headerRect.Height += currentHeaderFormatStyle.Padding.Top + currentHeaderFormatStyle.Padding.Bottom;
            // The cell unit is the size of "QQQ" plus cellPadding on each axis.
            fragmentSize = GetTextSize(g, "QQQ", currentFormatStyle.Font, 1);
            fragmentSize = new SizeF(fragmentSize.Width + cellPadding, fragmentSize.Height + cellPadding);
            displayRect = ClientRectangle;
            // The grid is seven cells wide and seven high (the weekday row plus six day rows),
            // with six gaps each way. A 30 by 15 cell with spacing 2 gives 222 by 117.
            contentRect.Width = fragmentSize.Width * 7 + _spacing * 6;
            if (_showWeekNumbers)
            {
                // The week-number column adds two-thirds of a cell plus one gap to the width.
                contentRect.Width += fragmentSize.Width * 2 / 3 + _spacing;
            }
            contentRect.Height = fragmentSize.Height * 7 + _spacing * 6;
            // The control size is the grid plus the header, rounded, plus 4 pixels, then grown by
            // half the corner radius on every side. A grid 222 wide with radius 3 gives 226, then
            // 228.
            displayRect.Width = (int)(contentRect.Width + 0.5f) + 4;
            displayRect.Height = (int)(headerRect.Height + contentRect.Height + 0.5f) + 4;
            displayRect.Inflate(((int)(currentFormatStyle.BorderCornerRadius / 2)), ((int)(currentFormatStyle.BorderCornerRadius / 2)));
            g.Dispose();
            bmp.Dispose();
        }
        /// <summary>
        /// Updates drawing date format style
        /// </summary>
        void UpdateCurrentDateFormatStyle()
        {
            // The scratch format is reset first, so values dropped from the user format do not
            // linger from the previous paint.
            currentDateFormatStyle.Reset();
            SetDateFormatStyle();
        }
        /// <summary>
        /// Updates drawing style of the date.
        /// </summary>
        void UpdateCurrentDateStyle(int index)
        {
            // Under a theme, only theme colours apply and user styles are ignored. Without one,
            // defaults are set first and the user style for the cell's role is overlaid, with the
            // role chosen in the same priority order as the colour methods.
            currentDateColorStyle.Reset();
            //system drawing style
            if (UseTheme)
            {
                switch (this.VisualStyle)
                {
                    case VisualStyle.Classic:
                        this.SetClassicDateStyle(index);
                        break;
                    case VisualStyle.XP:
                        this.SetXPDateStyle(index);
                        break;
                    case VisualStyle.Vista:
                        this.SetVistaDateStyle(index);
                        break;
                }
            }
            else
            {
                //default style
                this.SetDefaultDateStyle(index);
                //user drawing style
                ControlColorStyle cStyle = null;
                if (index == hoverDateIndex)
                {
                    cStyle = _hoverDateStyle;
                }
                else if (index == todayDateIndex)
                {
                    cStyle = _todayDateStyle;
                }
                else if (index == selectedDateIndex)
                {
                    cStyle = _selectedDateStyle;
                }
                else if (index < firstDateIndex || index >= lastDateIndex)
                {
                    cStyle = _trailingDateStyle;
                }
                else
                {
                    cStyle = _normalDateStyle;
                }
                this.SetDateColorStyle(cStyle);
            }
        }
        /// <summary>
        /// Updates drawing style for control header
        /// </summary>
        void UpdateCurrentHeaderColorStyle()
        {
            // The header state is read once here, and the same state picks both the default
            // colours and the user style.
            currentHeaderColorStyle.Reset();
            ObjectState state = GetHeaderState();
            //system drawing style
            if (UseTheme)
            {
                switch (VisualStyle)
                {
                    case VisualStyle.Classic:
                        this.SetClassicHeaderColorStyle(state);
                        break;
                    case VisualStyle.XP:
                        this.SetXPHeaderColorStyle(state);
                        break;
                    case VisualStyle.Vista:
                        this.SetVistaHeaderColorStyle(state);
                        break;
                }
            }
            else
            {
                //default style
                this.SetDefaultHeaderColorStyle(state);
                //user drawing style
                ControlHeaderColorStyle cStyle = null;
                switch (state)
                {
                    case ObjectState.Disabled:
                        cStyle = _disabledHeaderStyle;
                        break;
                    case ObjectState.Focused:
                    case ObjectState.Selected:
                        cStyle = _selectedHeaderStyle;
                        break;
                    case ObjectState.Hovered:
                        cStyle = _hoverHeaderStyle;
                        break;
                    default:
                        cStyle = _normalHeaderStyle;
                        break;
                }
                this.SetHeaderColorStyle(cStyle);
            }
        }
        /// <summary>
        /// Updates drawing header format style
        /// </summary>
        private void UpdateCurrentHeaderFormatStyle()
        {
            currentHeaderFormatStyle.Reset();
            SetHeaderFormatStyle();
        }
        /// <summary>
        /// Updates drawing month header style
        /// </summary>
        void UpdateCurrentMonthHeaderStyle()
        {
            // As with dates, a theme excludes the user style; otherwise defaults come first and
            // _monthHeaderStyle is overlaid.
            currentMonthHeaderStyle.Reset();
            //system drawing style
            if (UseTheme)
            {
                switch (VisualStyle)
                {
                    case VisualStyle.Classic:
                        this.SetClassicMonthHeaderStyle();
                        break;
                    case VisualStyle.XP:
                        this.SetXPMonthHeaderStyle();
                        break;
                    case VisualStyle.Vista:
                        this.SetVistaMonthHeaderStyle();
                        break;
                }
            }
            else
            {
                //default style
                this.SetDefaultMonthHeaderStyle();
                //user defined style
                SetMonthHeaderStyle(_monthHeaderStyle);
            }
        }
        /// <summary>
        /// Calculates layout of the control in decade mode.
        /// </summary>
        void UpdateDecadeLayout()
        {
            // Five rows of four cells: width (W - 3 gaps) / 4 and height (H - 4 gaps) / 5. With
            // 222 by 117 and spacing 2, each cell is 54 by 21.8.
            PointF pos = contentRect.Location;
            SizeF size = new SizeF((contentRect.Width - 3 * _spacing) / 4, (contentRect.Height - 4 * _spacing) / 5);
            for (int i = 0; i < yearsRect.Length; i++)
            {
                yearsRect[i] = new RectangleF(pos, size);
                pos.X += size.Width + _spacing;
                // After every fourth cell the position returns to the left edge, one row down.
                if ((i + 1) % 4 == 0)
                {
                    pos.X = contentRect.X;
                    pos.Y += size.Height + _spacing;
                }
            }
        }
        /// <summary>
        /// Updates the drawing style of the specifed button.
        /// </summary>
        /// <param name="cmdButton"></param>
        void UpdateHeaderButtonColorStyle(CommandButton cmdButton)
        {
            // Without a theme, a state that has no case here falls to the normal user style.
            currentHeaderButtonColorStyle.Reset();
            if (cmdButton != null)
            {
                ObjectState state = GetCmdButtonState(cmdButton);
                //get system drawing style
                if (UseTheme)
                {
                    switch (VisualStyle)
                    {
                        case VisualStyle.Classic:
                            this.SetClassicHeaderButtonColorStyle(state);
                            break;
                        case VisualStyle.XP:
                            this.SetXPHeaderButtonColorStyle(state);
                            break;
                        case VisualStyle.Vista:
                            this.SetVistaHeaderButtonColorStyle(state);
                            break;
                    }
                }
                else
                {
                    //default drawing style
                    this.SetDefaultHeaderButtonColorStyle(state);
                    //user drawing style
                    CommandButtonColorStyle cStyle = null;
                    switch (state)
                    {
                        case ObjectState.Disabled:
                            cStyle = _disabledHeaderButtonStyle;
                            break;
                        case ObjectState.Hovered:
                            cStyle = _hoverHeaderButtonStyle;
                            break;
                        case ObjectState.Selected:
                            cStyle = _selectedHeaderButtonStyle;
                            break;
                        default:
                            cStyle = _normalHeaderButtonStyle;
                            break;
                    }
                    this.SetHeaderButtonColorStyle(cStyle);
                }
            }
        }
        /// <summary>
        /// Updates the drawing format style of the header buttons.
        /// </summary>
        void UpdateHeaderButtonFormatStyle()
        {
            currentHeaderButtonFormatStyle.Reset();
            SetHeaderButtonFormatStyle();
        }
        /// <summary>
        /// Calculates the layout of the header, its command buttons and its title.
        /// </summary>
        void UpdateHeaderLayout()
        {
            // headerRect spans clientRect's width at its top and keeps the height from
            // UpdateControlSize.
            headerRect = new RectangleF(clientRect.X, clientRect.Y, clientRect.Width, headerRect.Height);
            headerContentRect = new RectangleF(headerRect.X + currentHeaderFormatStyle.Padding.Left,
                headerRect.Y + currentHeaderFormatStyle.Padding.Top,
                headerRect.Width - (currentHeaderFormatStyle.Padding.Left + currentHeaderFormatStyle.Padding.Right),
                headerRect.Height - (currentHeaderFormatStyle.Padding.Top + currentHeaderFormatStyle.Padding.Bottom));
            headerContentRect.Height -= (int)(currentFormatStyle.BorderCornerRadius / 2);
            PointF rightHeaderPos = PointF.Empty;
            PointF leftHeaderPos = PointF.Empty;
            // Buttons are placed by type, each vertically centred in headerContentRect. With
            // content X 3, width 220, 18-pixel buttons and spacing 2: MovePrevLarge at 3, MovePrev
            // at 23, MoveNext at 185 and MoveNextLarge at 205.
            Size btnContentSize = new Size(currentHeaderButtonFormatStyle.ContentSize.Width + btnPadding,
                currentHeaderButtonFormatStyle.ContentSize.Height + btnPadding);
            for (int i = 0; i < _headerButtons.Count; i++)
            {
                UpdateCommandButtonSize(_headerButtons[i]);
                switch (_headerButtons[i].ButtonType)
                {
                    case CommandButtonType.MoveNext:
                        _headerButtons[i].Bounds = CommonMethods.ConvertToIntRect(new RectangleF(
                            headerContentRect.X + headerContentRect.Width -
                            ((2 * btnContentSize.Width) + currentHeaderButtonFormatStyle.Spacing),
                            headerContentRect.Y + ((headerContentRect.Height - btnContentSize.Height) / 2.0f),
                            _headerButtons[i].Size.Width, _headerButtons[i].Size.Height));
                        leftHeaderPos = new PointF(_headerButtons[i].Bounds.X - currentHeaderButtonFormatStyle.Spacing,
                            headerContentRect.Y);
                        break;
                    case CommandButtonType.MoveNextLarge:
                        _headerButtons[i].Bounds = CommonMethods.ConvertToIntRect(new RectangleF(
                            headerContentRect.X + headerContentRect.Width -
                            _headerButtons[i].Size.Width,
                            headerContentRect.Y + ((headerContentRect.Height - btnContentSize.Height) / 2.0f),
                            _headerButtons[i].Size.Width, _headerButtons[i].Size.Height));
                        break;
                    case CommandButtonType.MovePrev:
                        _headerButtons[i].Bounds = CommonMethods.ConvertToIntRect(new RectangleF(
                            headerContentRect.X + btnContentSize.Width + currentHeaderButtonFormatStyle.Spacing,
                            headerContentRect.Y + ((headerContentRect.Height - btnContentSize.Height) / 2.0f),
                            _headerButtons[i].Size.Width, _headerButtons[i].Size.Height));
                        rightHeaderPos = new PointF(_headerButtons[i].Bounds.X + _headerButtons[i].Bounds.Width +
                            currentHeaderButtonFormatStyle.Spacing, headerContentRect.Y);
                        break;
                    case CommandButtonType.MovePrevLarge:
                        _headerButtons[i].Bounds = CommonMethods.ConvertToIntRect(new RectangleF(
                            headerContentRect.X,
                            headerContentRect.Y + ((headerContentRect.Height - btnContentSize.Height) / 2.0f),
                            _headerButtons[i].Size.Width, _headerButtons[i].Size.Height));
                        break;
                }
            }
            // The title spans from MovePrev's right edge plus spacing to MoveNext's left edge
            // minus spacing: 43 to 183 in that example, 140 wide.
            titleRect = new RectangleF(rightHeaderPos.X, headerContentRect.Y,
                leftHeaderPos.X - rightHeaderPos.X, headerContentRect.Height);
        }
        /// <summary>
        /// Updates the layout of the control. It is called after the format style is changed.
        /// </summary>
        public override void UpdateLayout()
        {
            // Format styles are resolved first, because the measurements that follow use the
            // current fonts, padding and corner radius.
            UpdateFormatStyle();
            UpdateCurrentHeaderFormatStyle();
            //according to new format style clear cached layout
            headerRect = RectangleF.Empty;
            contentRect = RectangleF.Empty;
            todayDateIndex = -1;
            firstDateIndex = -1;
            hoverDateIndex = -1;
            lastDateIndex = -1;
            prevHoverDateIndex = -1;
            selectedDateIndex = -1;
            hoverCmdButton = null;
            prevHoverCmdButton = null;
            int i = 0;
            i = 0;
            while (i < daysRect.Length)
            {
                daysRect[i] = RectangleF.Empty;
                i++;
            }
            i = 0;
            while (i < monthsRect.Length)
            {
                monthsRect[i] = RectangleF.Empty;
                i++;
            }
            i = 0;
            while (i < yearsRect.Length)
            {
                yearsRect[i] = RectangleF.Empty;
                i++;
            }
            i = 0;
            while (i < weekDaysRect.Length)
            {
                weekDaysRect[i] = RectangleF.Empty;
                i++;
            }
            i = 0;
            while (i < weekNumsRect.Length)
            {
                weekNumsRect[i] = RectangleF.Empty;
                i++;
            }
            // Computes the natural size. If the control's size differs, assigning Size raises
            // Resize and OnResize reruns this method. Only a call that finds the size already
            // matching lays out the header, the grid and the indices.
            UpdateControlSize();
            if (Size != displayRect.Size)
            {
                Size = displayRect.Size;
            }
            else
            {
                displayRect = ClientRectangle;
                clientRect = displayRect;
                // clientRect is the display area shrunk on every side by half the corner radius
                // and then by 2 more pixels.
                clientRect.Inflate(-(int)(currentFormatStyle.BorderCornerRadius / 2), -(int)(currentFormatStyle.BorderCornerRadius / 2));
                clientRect.Inflate(-2, -2);
                // The header goes first, because the grid is placed from headerRect's height
                // within clientRect.
                UpdateHeaderLayout();
                UpdateContentLayout();
                // Indices are recomputed last, after the cell rectangles they refer to exist.
                UpdateSelectedDateIndex();
                UpdateTodayDateIndex();
                Invalidate();
            }
        }
        /// <summary>
        /// Calculates layout of the control in month mode.
        /// </summary>
        void UpdateMonthLayout()
        {
            // Week-number cells are two-thirds of a cell wide and one cell high.
            int i = 0;
            PointF pos = PointF.Empty;
            SizeF size = new SizeF(fragmentSize.Width * 2 / 3, fragmentSize.Height);
            //week labels
            pos = contentRect.Location;
            // With week numbers, the weekday labels shift right by that column plus one gap.
            if (_showWeekNumbers)
            {
                pos.X += size.Width + _spacing;
            }
            for (i = 0; i < weekDaysRect.Length; i++)
            {
                weekDaysRect[i] = new RectangleF(pos, fragmentSize);
                pos.X += fragmentSize.Width + _spacing;
            }
            //week numbers
            PointF pos2 = new PointF(contentRect.X, contentRect.Y + fragmentSize.Height + _spacing);
            // Week-number cells and day rows both start one label row plus a gap below the content
            // top, so each week number lines up with its row.
            if (_showWeekNumbers)
            {
                pos = new PointF(contentRect.X, contentRect.Y + fragmentSize.Height + _spacing);
                for (i = 0; i < weekNumsRect.Length; i++)
                {
                    weekNumsRect[i] = new RectangleF(pos, size);
                    pos.Y += size.Height + _spacing;
                }
                pos2.X += size.Width + _spacing;
            }
            pos = pos2;
            // Day cells fill rows of seven, returning to pos2.X after every seventh cell.
            for (i = 0; i < daysRect.Length; i++)
            {
                daysRect[i] = new RectangleF(pos, fragmentSize);
                pos.X += fragmentSize.Width + _spacing;
                if ((i + 1) % 7 == 0)
                {
                    pos.X = pos2.X;
                    pos.Y += fragmentSize.Height + _spacing;
                }
            }
        }
        /// <summary>
        /// Updates the index of the selected date.
        /// </summary>
        void UpdateSelectedDateIndex()
        {
            // In month mode it recomputes firstDateIndex and lastDateIndex, then finds the day's
            // cell by counting up from firstDateIndex, which gives firstDateIndex + day - 1. In
            // year mode it is month - 1. In decade mode it is the year's place in its block, so
            // 1230 gives cell 9. Day mode leaves -1.
            selectedDateIndex = -1;
            DateTime date;
            switch (_displayMode)
            {
                case CalendarDisplayMode.Month:
                    date = new DateTime(_selectedDate.Year, _selectedDate.Month, 1);
                    firstDateIndex = GetFirstDateIndex(date.DayOfWeek);
                    if (firstDateIndex < 0)
                    {
                        firstDateIndex = 0;
                    }
                    else if (firstDateIndex == 0)
                    {
                        firstDateIndex = 7;
                    }
                    break;
                case CalendarDisplayMode.Year:
                    selectedDateIndex = _selectedDate.Month - 1;
                    return;
                case CalendarDisplayMode.Decade:
                    int key = _selectedDate.Year % calendarYears;
                    if (key == 0)
                        key = calendarYears;
                    selectedDateIndex = key - 1;
                    return;
                default:
                    return;
            }
            lastDateIndex = GetLastDateIndex(firstDateIndex, date);
            if (lastDateIndex > daysRect.Length - 1)
            {
                lastDateIndex = daysRect.Length - 1;
            }
            int j = 1;
            //the loops start from firstDateIndex not from 0;would not be other dates to the right;
            for (int i = firstDateIndex; i < lastDateIndex; i++)
            {
                if (j == _selectedDate.Day)
                {
                    selectedDateIndex = i;
                    break;
                }
                j++;
            }
        }
        /// <summary>
        /// Updates the index of the today date.
        /// </summary>
        void UpdateTodayDateIndex()
        {
            // Month mode only. The index is set only when the selected date's month and year equal
            // today's; it also refreshes firstDateIndex and lastDateIndex.
            todayDateIndex = -1;
            if (_displayMode == CalendarDisplayMode.Month)
            {
                DateTime date = new DateTime(_selectedDate.Year, _selectedDate.Month, 1);
                firstDateIndex = GetFirstDateIndex(date.DayOfWeek);
                if (firstDateIndex < 0)
                {
                    firstDateIndex = 0;
                }
                else if (firstDateIndex == 0)
                {
                    firstDateIndex = 7;
                }
                lastDateIndex = GetLastDateIndex(firstDateIndex, date);
                if (lastDateIndex > daysRect.Length - 1)
                {
                    lastDateIndex = daysRect.Length - 1;
                }
                int j = 1;
                //the loops start from firstDateIndex not from 0;would not be other dates to the right;
                for (int i = firstDateIndex; i < lastDateIndex; i++)
                {
                    if (j == _todayDate.Day && _selectedDate.Month == _todayDate.Month && _selectedDate.Year == _todayDate.Year)
                    {
                        todayDateIndex = i;
                        break;
                    }
                    j++;
                }
            }
        }
        /// <summary>
        /// Calculates layout of the control in year mode.
        /// </summary>
        void UpdateYearLayout()
        {
            // Four rows of three cells: (W - 2 gaps) / 3 by (H - 3 gaps) / 4. With 222 by 117 and
            // spacing 2, each cell is about 72.67 by 27.75.
            PointF pos = contentRect.Location;
            SizeF size = new SizeF((contentRect.Width - 2 * _spacing) / 3, (contentRect.Height - 3 * _spacing) / 4);
            for (int i = 0; i < monthsRect.Length; i++)
            {
                monthsRect[i] = new RectangleF(pos, size);
                pos.X += size.Width + _spacing;
                if ((i + 1) % 3 == 0)
                {
                    pos.X = contentRect.X;
                    pos.Y += size.Height + _spacing;
                }
            }
        }
        /// <summary>
        /// Validates the source date.
        /// </summary>
        /// <param name="date"></param>
        /// <param name="years"></param>
        /// <param name="months"></param>
        /// <param name="days"></param>
        /// <returns></returns>
        bool ValidateDate(DateTime date, int years, int months, int days)
        {
            // Adds years, then months, then days, and tests the result against MinDate and MaxDate
            // inclusively. DateTime throws when a step leaves its own supported range; that is
            // caught and reported as invalid.
            try
            {
                DateTime tmp = date;
                tmp = tmp.AddYears(years);
                tmp = tmp.AddMonths(months);
                tmp = tmp.AddDays(days);
                return tmp >= _minDate && tmp <= _maxDate;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Determines whether DisplayMode can be changed.
        /// </summary>
        [Category("Behavior")]
        [Description("Determines whether DisplayMode can be changed.")]
        [DefaultValue(true)]
        public bool AllowDisplayModeChange
        {
            // While false, the DisplayMode setter ignores all changes, including the zoom steps
            // from title and cell clicks.
            get { return _allowDisplayModeChange; }
            set
            {
                if (_allowDisplayModeChange != value)
                {
                    _allowDisplayModeChange = value;
                }
            }
        }
        /// <summary>
        /// Gets or sets the format style of the current date.
        /// </summary>
        [Category("Date Style")]
        [Description("Gets or sets the format style of the current date.")]
        public BorderStyle DateFormatStyle
        {
            get { return _dateFormatStyle; }
            set
            {
                // Swapping the format object only moves the OnStyleChanged hook; no repaint or
                // relayout is requested here. Null or the same object is ignored.
                if (value != null && this._dateFormatStyle != value)
                {
                    if (this._dateFormatStyle != null)
                    {
                        this._dateFormatStyle.StyleChanged -= new StyleEventHandler(this.OnStyleChanged);
                    }
                    this._dateFormatStyle = value;
                    if (this._dateFormatStyle != null)
                    {
                        this._dateFormatStyle.StyleChanged += new StyleEventHandler(this.OnStyleChanged);
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets the drawing style of header command buttons in disabled state.
        /// </summary>
        [Category("Header Button Style")]
        [Description("Gets or sets the drawing style of header command buttons in disabled state.")]
        public CommandButtonColorStyle DisabledHeaderButtonStyle
        {
            get { return _disabledHeaderButtonStyle; }
            set { SetStyle(ref _disabledHeaderButtonStyle, value); }
        }
        /// <summary>
        /// Gets or sets the drawing style when control header is disabled.
        /// </summary>
        [Category("Header Style")]
        [Description("Gets or sets the drawing style when control header is disabled.")]
        public ControlHeaderColorStyle DisabledHeaderStyle
        {
            get { return _disabledHeaderStyle; }
            set { SetStyle(ref _disabledHeaderStyle, value); }
        }
        /// <summary>
        /// Determines how date is displayed.
        /// </summary>
        [Category("Behavior")]
        [Description("Determines how date is displayed.")]
        [DefaultValue(CalendarDisplayMode.Month)]
        public CalendarDisplayMode DisplayMode
        {
            get { return _displayMode; }
            set
            {
                // Changing the mode reruns UpdateLayout, which rebuilds the cell rectangles and
                // indices for the new mode.
                if (_allowDisplayModeChange)
                {
                    if (_displayMode != value)
                    {
                        _displayMode = value;
                        UpdateLayout();
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets the first day of the week.
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(Day.Default)]
        [Description("Gets or sets the first day of the week.")]
        public Day FirstDayOfWeek
        {
            get { return _firstDayOfWeek; }
            set
            {
                // Only a repaint follows. DrawMonthContent recomputes the day-1 column and weekday
                // labels during that paint.
                if (_firstDayOfWeek != value)
                {
                    _firstDayOfWeek = value;
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// Gets or sets the formatting style of header command buttons.
        /// </summary>
        [Category("Header Button Style")]
        [Description("Gets or sets the formatting style of header command buttons.")]
        public CommandButtonFormatStyle HeaderButtonFormatStyle
        {
            get { return _headerButtonFormatStyle; }
            set
            {
                // Same swap as DateFormatStyle: the hook moves and no repaint is requested; null
                // or the same object is ignored.
                if (value != null && this._headerButtonFormatStyle != value)
                {
                    if (this._headerButtonFormatStyle != null)
                    {
                        this._headerButtonFormatStyle.StyleChanged -= new StyleEventHandler(this.OnStyleChanged);
                    }
                    this._headerButtonFormatStyle = value;
                    if (this._headerButtonFormatStyle != null)
                    {
                        this._headerButtonFormatStyle.StyleChanged += new StyleEventHandler(this.OnStyleChanged);
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets the format style of the control header.
        /// </summary>
        [Category("Header Style")]
        [Description("Gets or sets the format style of the control header.")]
        public ControlHeaderFormatStyle HeaderFormatStyle
        {
            get { return _headerFormatStyle; }
            set
            {
                if (value != null && this._headerFormatStyle != value)
                {
                    if (this._headerFormatStyle != null)
                    {
                        this._headerFormatStyle.StyleChanged -= new StyleEventHandler(this.OnStyleChanged);
                    }
                    this._headerFormatStyle = value;
                    if (this._headerFormatStyle != null)
                    {
                        this._headerFormatStyle.StyleChanged += new StyleEventHandler(this.OnStyleChanged);
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets the drawing style of date in hover state.
        /// </summary>
        [Category("Date Style")]
        [Description("Gets or sets the drawing style of date in hover state.")]
        public ControlColorStyle HoverDateStyle
        {
            get { return _hoverDateStyle; }
            set { SetStyle(ref _hoverDateStyle, value); }
        }
        /// <summary>
        /// Gets or sets the drawing style of header command buttons in hover state.
        /// </summary>
        [Category("Header Button Style")]
        [Description("Gets or sets the drawing style of header command buttons in hover state.")]
        public CommandButtonColorStyle HoverHeaderButtonStyle
        {
            get { return _hoverHeaderButtonStyle; }
            set { SetStyle(ref _hoverHeaderButtonStyle, value); }
        }
        /// <summary>
        /// Gets or sets the drawing style when control header is hovered.
        /// </summary>
        [Category("Header Style")]
        [Description("Gets or sets the drawing style when control header is hovered.")]
        public ControlHeaderColorStyle HoverHeaderStyle
        {
            get { return _hoverHeaderStyle; }
            set { SetStyle(ref _hoverHeaderStyle, value); }
        }
        /// <summary>
        /// Determines the maximum date that can be set in MonthCalendar control.
        /// </summary>
        [RefreshProperties(RefreshProperties.Repaint)]
        [Category("Behavior")]
        [Description("Determines the maximum date that can be set in MonthCalendar control.")]
        public DateTime MaxDate
        {
            get { return _maxDate; }
            set
            {
                // A new maximum is accepted only if it is not below MinDate. TodayDate and
                // SelectedDate above it are pulled down through their setters, so DateChanged may
                // be raised.
                if (value >= _minDate && value <= DateTime.MaxValue && _maxDate != value)
                {
                    _maxDate = value;
                    if (_todayDate > _maxDate)
                    {
                        TodayDate = _maxDate;
                    }
                    if (_selectedDate > _maxDate)
                    {
                        SelectedDate = _maxDate;
                    }
                }
            }
        }
        /// <summary>
        /// Determines the minimum date that can be set in MonthCalendar control.
        /// </summary>
        [RefreshProperties(RefreshProperties.Repaint)]
        [Category("Behavior")]
        [Description("Determines the minimum date that can be set in MonthCalendar control.")]
        public DateTime MinDate
        {
            get { return _minDate; }
            set
            {
                // A new minimum is accepted only if it is not above MaxDate. TodayDate and
                // SelectedDate below it are raised through their setters, so DateChanged may be
                // raised.
                if (value >= DateTime.MinValue && value <= _maxDate && _minDate != value)
                {
                    _minDate = value;
                    if (_todayDate < _minDate)
                    {
                        TodayDate = _minDate;
                    }
                    if (_selectedDate < _minDate)
                    {
                        SelectedDate = _minDate;
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets the drawing style of the month header.
        /// </summary>
        [Category("Header Style")]
        [Description("Gets or sets the drawing style of the month header.")]
        public ControlHeaderColorStyle MonthHeaderStyle
        {
            get { return _monthHeaderStyle; }
            set { SetStyle(ref _monthHeaderStyle, value); }
        }
        /// <summary>
        /// Gets or sets the drawing style of date in normal state.
        /// </summary>
        [Category("Date Style")]
        [Description("Gets or sets the drawing style of date in normal state.")]
        public ControlColorStyle NormalDateStyle
        {
            get { return _normalDateStyle; }
            set { SetStyle(ref _normalDateStyle, value); }
        }
        /// <summary>
        /// Gets or sets the drawing style of header command buttons in normal state.
        /// </summary>
        [Category("Header Button Style")]
        [Description("Gets or sets the drawing style of header command buttons in normal state.")]
        public CommandButtonColorStyle NormalHeaderButtonStyle
        {
            get { return _normalHeaderButtonStyle; }
            set { SetStyle(ref _normalHeaderButtonStyle, value); }
        }
        /// <summary>
        /// Gets or sets the default drawing style of the control header.
        /// </summary>
        [Category("Header Style")]
        [Description("Gets or sets the default drawing style of the control header.")]
        public ControlHeaderColorStyle NormalHeaderStyle
        {
            get { return _normalHeaderStyle; }
            set { SetStyle(ref _normalHeaderStyle, value); }
        }
        /// <summary>
        /// Gets or sets currently selected date.
        /// </summary>
        [Category("Behavior")]
        [Description("Gets or sets currently selected date.")]
        public DateTime SelectedDate
        {
            get { return _selectedDate; }
            set
            {
                // Out-of-range values are clamped rather than rejected. On a real change the
                // control repaints, both cached indices are recomputed, and DateChanged is raised
                // with the new date as both start and end.
                if (value > _maxDate)
                {
                    value = _maxDate;
                }
                if (value < _minDate)
                {
                    value = _minDate;
                }

                if (_selectedDate != value)
                {
                    _selectedDate = value;
                    Invalidate();
                    // The today index is updated before the selected index, and both recompute
                    // firstDateIndex and lastDateIndex in month mode, so event handlers see
                    // consistent indices.
                    UpdateTodayDateIndex();
                    UpdateSelectedDateIndex();
                    OnDateChanged(this, new DateRangeEventArgs(_selectedDate, _selectedDate));
                }
            }
        }
        /// <summary>
        /// Gets or sets the drawing style of date in selected state.
        /// </summary>
        [Category("Date Style")]
        [Description("Gets or sets the drawing style of date in selected state.")]
        public ControlColorStyle SelectedDateStyle
        {
            get { return _selectedDateStyle; }
            set { SetStyle(ref _selectedDateStyle, value); }
        }
        /// <summary>
        /// Gets or sets the drawing style of header command buttons in selected state.
        /// </summary>
        [Category("Header Button Style")]
        [Description("Gets or sets the drawing style of header command buttons in selected state.")]
        public CommandButtonColorStyle SelectedHeaderButtonStyle
        {
            get { return _selectedHeaderButtonStyle; }
            set { SetStyle(ref _selectedHeaderButtonStyle, value); }
        }
        /// <summary>
        /// Gets or sets the drawing style when control header is selected.
        /// </summary>
        [Category("Header Style")]
        [Description("Gets or sets the drawing style when control header is selected.")]
        public ControlHeaderColorStyle SelectedHeaderStyle
        {
            get { return _selectedHeaderStyle; }
            set { SetStyle(ref _selectedHeaderStyle, value); }
        }
        /// <summary>
        /// Determines whether the control will display days from previous and next month.
        /// </summary>
        [Category("Appearance")]
        [Description("Determines whether the control will display days from previous and next month.")]
        [DefaultValue(true)]
        public bool ShowTrailingDays
        {
            get { return _showTrailingDays; }
            set
            {
                // Only a repaint follows, since the layout does not change.
                if (_showTrailingDays != value)
                {
                    _showTrailingDays = value;
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// Determines whether the control will display the week numbers.
        /// </summary>
        [DefaultValue(false)]
        [Category("Appearance")]
        [Description("Determines whether the control will display the week numbers.")]
        public bool ShowWeekNumbers
        {
            get { return _showWeekNumbers; }
            set
            {
                // The control's width changes, so a full relayout follows.
                if (_showWeekNumbers != value)
                {
                    _showWeekNumbers = value;
                    UpdateLayout();
                }
            }
        }
        /// <summary>
        /// Gets or sets the spacing between objects.
        /// </summary>
        [DefaultValue(2)]
        [Category("Appearance")]
        [Description("Gets or sets the spacing between objects.")]
        public int Spacing
        {
            get { return _spacing; }
            set
            {
                // Values outside 0..255 and unchanged values are ignored.
                if (_spacing != value && value >= 0 && value <= 255)
                {
                    _spacing = value;
                    UpdateLayout();
                }
            }
        }
        /// <summary>
        /// Gets or sets the current date.
        /// </summary>
        [Description("Gets or sets the current date.")]
        [Category("Behavior")]
        public DateTime TodayDate
        {
            get { return _todayDate; }
            set
            {
                // Clamped like SelectedDate. Only a repaint follows, with no event.
                if (value > _maxDate)
                {
                    value = _maxDate;
                }
                if (value < _minDate)
                {
                    value = _minDate;
                }
                if (_todayDate != value)
                {
                    _todayDate = value;
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// Gets or sets the drawing style of the current date.
        /// </summary>
        [Description("Gets or sets the drawing style of the current date.")]
        [Category("Date Style")]
        public ControlColorStyle TodayDateStyle
        {
            get { return _todayDateStyle; }
            set { SetStyle(ref _todayDateStyle, value); }
        }
        /// <summary>
        /// Gets or sets the drawing style of the trailing date.
        /// </summary>
        [Category("Date Style")]
        [Description("Gets or sets the drawing style of the trailing date.")]
        public ControlColorStyle TrailingDateStyle
        {
            get { return _trailingDateStyle; }
            set { SetStyle(ref _trailingDateStyle, value); }
        }
    }
}
