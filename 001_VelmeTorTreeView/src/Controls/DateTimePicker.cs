using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using VelmeTor.TreeView.Controls.Design;

namespace VelmeTor.TreeView.Controls
{
    /// <summary>
    /// Displays a month calendar control as a dropdown, on which the user may select dates.
    /// </summary>
    [ToolboxBitmap(typeof(DateTimePicker))]
    [Designer(typeof(DateTimePickerDesigner))]
    public class DateTimePicker : DropDownControl
    {
        #region Private Instance Fields
        // custom format
        private string _customFormat = String.Empty;

        // display format
        private DateTimePickerFormat _format = DateTimePickerFormat.Short;
        
        // control value
        private DateTime _value = DateTime.Today;
        #endregion

        #region Private Instance Fields
        // month calendar control
        private MonthCalendar calendarCtrl;
        // current value
        private DateTime currentValue = DateTime.Today;
        // day rectangle
        private RectangleF dayRect = RectangleF.Empty;
        // input focus rectangle
        private int inputFocus = 0;
        #endregion

        #region Private Instance Fields
        // month rectangle
        private RectangleF monthRect = RectangleF.Empty;
        // year rectangle
        private RectangleF yearRect = RectangleF.Empty;
        #endregion

        #region Public Construcrors
        /// <summary>
        /// Initializes a new instance of the <see cref="DateTimePicker"/> class.
        /// </summary>
        public DateTimePicker()
        {
            // initialize component
            Initialize();
        }
        #endregion

        #region Events
        /// <summary>
        /// Occurs when the user has selected a new value in the drop-down calendar.
        /// </summary>
        public event ObjectEventHandler ValueChanged;

        /// <summary>
        /// Occurs when the user is attempting to change value in the drop-down calendar.
        /// </summary>
        public event ObjectCancelEventHandler ValueChanging;
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets or sets a custom string used to format the date displayed in the control.
        /// </summary>
        [Category("Behavior"), DefaultValue(DateTimePickerFormat.Long), Description("A custom string used to format the date displayed in the control.")]
        public string CustomFormat
        {
            get
            {
                return _customFormat;
            }
            set
            {
                // Repaints only on a real change, because Text reads this pattern on every paint.
                if (_customFormat != value)
                {
                    _customFormat = value;

                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets the drop down calendar control.
        /// </summary>
        [Category("Behavior"), Description("Gets the drop down calendar control."), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public MonthCalendar DropDownCalendar
        {
            get
            {
                return calendarCtrl;
            }
        }

        /// <summary>
        /// Gets or sets the format of the date and time displayed in the control.
        /// </summary>
        [Category("Appearance"), DefaultValue(DateTimePickerFormat.Short), Description("Determines how date is displayed.")]
        public DateTimePickerFormat Format
        {
            get
            {
                return _format;
            }
            set
            {
                // Time is silently ignored, so the picker only takes date formats through this
                // setter. The Time branch in Text is reached only if _format holds Time some other
                // way.
                if (value != DateTimePickerFormat.Time)
                {
                    if (_format != value)
                    {
                        _format = value;

                        Invalidate();
                    }
                }
            }
        }

        /// <summary>
        /// Indicates the current value.
        /// </summary>
        [Browsable(false)]
        public override string Text
        {
            get
            {
                // Any format not handled below, including Long, falls back to the long date
                // string.
                switch (_format)
                {
                    case DateTimePickerFormat.Short:
                        return _value.ToShortDateString();

                    case DateTimePickerFormat.Time:
                        return _value.ToShortTimeString();

                    case DateTimePickerFormat.Custom:
                        // A Custom format with a null or empty pattern shows the short date rather
                        // than an empty text.
                        if (!String.IsNullOrEmpty(_customFormat))
                        {
                            return _value.ToString(_customFormat);
                        }
                        return _value.ToShortDateString();
                }

                return _value.ToLongDateString();
            }
        }

        /// <summary>
        /// Gets or sets the selected date/time value to be displayed in the control.
        /// </summary>
        [Category("Behavior"), Description("Gets or sets current date/time value.")]
        public DateTime Value
        {
            get
            {
                return _value;
            }
            set
            {
                // Assigning the same value raises no events and does not repaint.
                if (_value != value)
                {
                    // The cancel args carry the old value, so ValueChanging handlers see what is
                    // being replaced, not the proposed value.
                    ObjectCancelEventArgs e = new ObjectCancelEventArgs(_value);

                    OnValueChanging(e);

                    // A cancelled change leaves _value untouched and raises no ValueChanged.
                    if (!e.Cancel)
                    {
                        _value = value;

                        OnValueChanged(new ObjectEventArgs(_value));

                        Invalidate();
                    }
                }
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // check month calendar control
            if (calendarCtrl != null)
            {
                // clear event handlers
                calendarCtrl.DateSelected -= OnCalendarCtrlDateSelected;
                // Handlers are detached before base disposal, so the calendar and popup hold no
                // delegates back to this control.
                calendarCtrl.KeyDown -= OnCalendarCtrlKeyDown;
            }

            // check popup window
            if (_popupWindow != null)
            {
                // clear event handlers
                _popupWindow.Closing -= OnPopupWindowClosing;
                // Detaching the popup events stops Closing from committing a value to a control
                // that is being disposed.
                _popupWindow.Opening -= OnPopupWindowOpening;
                _popupWindow.VisibleChanged -= OnPopupWindowVisibleChanged;
            }

            // call base class
            base.Dispose(disposing);
        }

        /// <summary>
        /// Updates the layout of this control.
        /// </summary>
        public override void UpdateLayout()
        {
            // call parent
            base.UpdateLayout();

            // month calendar
            if (calendarCtrl != null)
            {
                // update visual style
                calendarCtrl.UseTheme = UseTheme;
                calendarCtrl.VisualStyle = VisualStyle;

                // update layout
                calendarCtrl.UpdateLayout();
            }
        }
        #endregion

        #region Protected Instance Methods
        /// <summary>
        /// Determines whether the drop-down control has a focus.
        /// </summary>
        protected override bool IsDropDownFocused()
        {
            // The drop-down counts as focused only while the calendar control itself has focus.
            return ((calendarCtrl != null) && (calendarCtrl.Focused));
        }

        /// <summary>
        /// A typed digit is appended to the focused part; a part that gets out of range starts
        /// anew with the digit, e.g. day 13 and "2", "5" give 2, then 25.
        /// </summary>
        /// <param name="e">A <see cref="KeyPressEventArgs"/> that contains the event data.</param>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (char.IsDigit(e.KeyChar))
            {
                int digit = e.KeyChar - '0';
                int[] parts = { Value.Day, Value.Month, Value.Year };
                int[] maxParts = { GetLastDay(Value), 12, 9999 };

                parts[inputFocus] = parts[inputFocus] * 10 + digit;
                if (parts[inputFocus] > maxParts[inputFocus])
                {
                    parts[inputFocus] = digit;
                }

                // a zero part waits for the next digit; the day is kept within the new month
                if (parts[inputFocus] > 0)
                {
                    parts[0] = Math.Min(parts[0], GetLastDay(new DateTime(parts[2], parts[1], 1)));
                    Value = new DateTime(parts[2], parts[1], parts[0]);
                }
            }

            base.OnKeyPress(e);
        }

        /// <summary>
        /// The value in the drop-down calendar has been changed.
        /// </summary>
        /// <param name="e"><see cref="ObjectEventArgs"/> that contains the event data.</param>
        protected virtual void OnValueChanged(ObjectEventArgs e)
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, e);
            }
        }

        /// <summary>
        /// The value in the drop-down calendar is being changed.
        /// </summary>
        /// <param name="e"><see cref="ObjectCancelEventArgs"/> that contains the event data.</param>
        protected virtual void OnValueChanging(ObjectCancelEventArgs e)
        {
            // The delegate is copied to a local, so a handler removed on another thread between
            // the check and the call cannot cause a null call.
            var value = this.ValueChanging;
            if (value != null)
            {
                value(this, e);
            }
        }

        /// <summary>
        /// Processes a command key.
        /// </summary>
        /// <param name="msg">A <c>Message</c>, passed by reference, that represents the window message to process.</param>
        /// <param name="keyData">One of the <c>Keys</c> values that represents the key to process.</param>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // check current state and message type as well as input focus
            if ((((base.DesignMode || this.Enabled) && ((msg.Msg == 0x100) || (msg.Msg == 260))) && this.Focused))
            {
                // check key combination
                if (keyData == Keys.Return)
                {
                    // process ENTER combination
                    this.ProcessKeyEnter();

                    // Returning true marks the key as handled, so the form's accept button does
                    // not also fire.
                    return true;
                }

                // arrow keys edit the focused part (0 day, 1 month, 2 year); Left and Right move
                // the focus between the parts
                switch (keyData)
                {
                    case Keys.Up:
                        ProcessKeyUp();
                        return true;
                    case Keys.Down:
                        ProcessKeyDown();
                        return true;
                    case Keys.Home:
                        ProcessKeyHome();
                        return true;
                    case Keys.End:
                        ProcessKeyEnd();
                        return true;
                    case Keys.Left:
                        inputFocus = (inputFocus + 2) % 3;
                        return true;
                    case Keys.Right:
                        inputFocus = (inputFocus + 1) % 3;
                        return true;
                }
            }

            // call base class
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Processes clicking a user on a drop-down button.
        /// </summary>
        protected override void ProcessDropDownButton()
        {
            // check popup window and month calendar control
            if ((_popupWindow != null) && (calendarCtrl != null) && (Parent != null))
            {
                // check popup window state
                if (_expanded)
                {
                    // get control location
                    Point point = Parent.PointToScreen(new Point(Left, Bottom + 1));

                    // month calendar control
                    calendarCtrl.UseTheme = UseTheme;
                    calendarCtrl.VisualStyle = VisualStyle;

                    // set up value
                    currentValue = _value;
                    // currentValue starts equal to _value, so closing the popup without picking a
                    // date commits the unchanged value and raises no change events.
                    calendarCtrl.SelectedDate = _value;

                    // ensure visibility
                    calendarCtrl.Visible = true;

                    // position popup
                    _popupWindow.Size = calendarCtrl.Size;
                    _popupWindow.Show(point);

                    // month calendar control
                    calendarCtrl.Focus();
                }
                else
                {
                    // popup window
                    _popupWindow.Hide();
                }
            }
        }
        #endregion

        #region Private Instance Methods
        /// <summary>
        /// Gets the last day of the month of the specified date.
        /// </summary>
        /// <param name="date">The date.</param>
        private int GetLastDay(DateTime date)
        {
            // Example: February 2024 gives 29, February 1900 gives 28, since 1900 is not a leap
            // year. April, June, September and November give 30, and every other month gives 31.
            switch (date.Month)
            {
                case 2:
                    if (!DateTime.IsLeapYear(date.Year))
                    {
                        return 28;
                    }
                    return 29;
                case 4:
                case 6:
                case 9:
                case 11:
                    return 30;
            }

            return 31;
        }

        /// <summary>
        /// Initializes new instance of a <see cref="DateTimePicker"/> class.
        /// </summary>
        private void Initialize()
        {
            // create month calendar control
            calendarCtrl = new MonthCalendar();

            // format style
            calendarCtrl.FormatStyle.BorderCornerRadius = 1;
            calendarCtrl.FormatStyle.BorderCornerShape.SetCornerShape(VelmeTor.TreeView.Style.CornerShape.Squared);

            // handle events
            calendarCtrl.DateSelected += OnCalendarCtrlDateSelected;
            calendarCtrl.GotFocus += OnCalendarCtrlGotFocus;
            calendarCtrl.KeyDown += OnCalendarCtrlKeyDown;

            // create popup window
            _popupWindow = new PopupWindow(calendarCtrl);
            // Zero padding and margin keep the popup the same size as the calendar.
            _popupWindow.Padding = _popupWindow.Margin = Padding.Empty;
            _popupWindow.DropShadowEnabled = false;

            // handle events
            _popupWindow.Closing += OnPopupWindowClosing;
            _popupWindow.Opening += OnPopupWindowOpening;
            _popupWindow.VisibleChanged += OnPopupWindowVisibleChanged;
        }

        /// <summary>
        /// Key down key is pressed.
        /// </summary>
        private void ProcessKeyDown()
        {
            // check input focus
            switch (inputFocus)
            {
                case 1:
                    // month adjustment
                    Value = Value.AddMonths(-1);
                    break;
                case 2:
                    // year adjustment
                    Value = Value.AddYears(-1);
                    break;
                default:
                    // day adjustment
                    Value = Value.AddDays(-1);
                    break;
            }
        }

        /// <summary>
        /// End key is pressed.
        /// </summary>
        private void ProcessKeyEnd()
        {
            // check input focus
            switch (inputFocus)
            {
                case 1:
                    // end of year
                    Value = new DateTime(Value.Year, 12, Value.Day);
                    break;
                case 2:
                    // last supported year
                    Value = Value.AddYears(3000 - Value.Year);
                    break;
                default:
                    // end of month
                    Value = new DateTime(Value.Year, Value.Month, GetLastDay(Value));
                    break;
            }
        }

        /// <summary>
        /// Enter key is pressed.
        /// </summary>
        private void ProcessKeyEnter()
        {
            // toggle drop down as the drop-down button does
            Expanded = !Expanded;
        }

        /// <summary>
        /// Home key is pressed.
        /// </summary>
        private void ProcessKeyHome()
        {
            // check input focus
            switch (inputFocus)
            {
                case 1:
                    // start of year
                    Value = new DateTime(Value.Year, 1, Value.Day);
                    break;
                case 2:
                    // first supported year
                    Value = Value.AddYears(1 - Value.Year);
                    break;
                default:
                    // start of month
                    Value = new DateTime(Value.Year, Value.Month, 1);
                    break;
            }
        }

        /// <summary>
        /// Key up key is pressed.
        /// </summary>
        private void ProcessKeyUp()
        {
            // input focus
            switch (inputFocus)
            {
                case 1:
                    // month adjustment
                    Value = Value.AddMonths(1);
                    break;
                case 2:
                    // year adjustment
                    Value = Value.AddYears(1);
                    break;
                default:
                    // day adjustment
                    Value = Value.AddDays(1);
                    break;
            }
        }

        /// <summary>
        /// Processes new date selection.
        /// </summary>
        /// <param name="date">The selected date.</param>
        private void ProcessSelectedDate(DateTime date)
        {
            // value
            currentValue = date;

            // close drop down
            if (_popupWindow != null)
            {
                // close
                _popupWindow.Close(ToolStripDropDownCloseReason.ItemClicked);
            }
        }

        /// <summary>
        /// Selected date is changed.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A <see cref="DateRangeEventArgs"/> that contains the event data.</param>
        private void OnCalendarCtrlDateSelected(object sender, DateRangeEventArgs e)
        {
            // selected date
            ProcessSelectedDate(e.End);
        }

        /// <summary>
        /// The calendar has received input focus.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        private void OnCalendarCtrlGotFocus(object sender, EventArgs e)
        {
            // Repaints the picker when the calendar takes focus, so its own focus appearance can
            // update.
            Invalidate();
        }

        /// <summary>
        /// Key down event has occurred.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A <see cref="KeyEventArgs"/> that contains the event data.</param>
        private void OnCalendarCtrlKeyDown(object sender, KeyEventArgs e)
        {
            // check key combination
            if (e.KeyData == Keys.Enter)
            {
                // ensure month calendar control and state
                if ((calendarCtrl != null) && (calendarCtrl.DisplayMode == CalendarDisplayMode.Month))
                {
                    // check state
                    if (Expanded)
                    {
                        // process seleciod date
                        ProcessSelectedDate(calendarCtrl.SelectedDate);
                    }

                    // collapse control
                    Expanded = false;

                    // state
                    if (Expanded)
                    {
                        // OK
                        calendarCtrl.Focus();
                    }
                    else
                    {
                        // close drop down
                        Focus();
                    }
                }
            }
        }

        /// <summary>
        /// Popup window is closing.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A <see cref="ToolStripDropDownClosingEventArgs"/> that contains the event data.</param>
        private void OnPopupWindowClosing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            // fire DropDownClosing event
            ObjectCancelEventArgs args = new ObjectCancelEventArgs(Value);

            // Closing handlers see the committed Value, not the date just picked in the calendar.
            OnDropDownClosing(args);

            // set up CANCEL flag
            e.Cancel = args.Cancel;

            // check CANCEL flag
            if (!e.Cancel)
            {
                // value
                Value = currentValue;

                // fire DropDownClosed event
                OnDropDownClosed(new ObjectEventArgs(Value));

                // update layout
                UpdateLayout();
            }
        }

        /// <summary>
        /// Popup window is opening.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A <see cref="CancelEventArgs"/> that contains the event data.</param>
        private void OnPopupWindowOpening(object sender, CancelEventArgs e)
        {
            // fire DropDownOpening event
            ObjectCancelEventArgs args = new ObjectCancelEventArgs(Value);

            // Cancelling here stops the popup from showing, and DropDownOpened is not raised.
            OnDropDownOpening(args);

            // set up CANCEL flag
            e.Cancel = args.Cancel;

            // check CANCEL flag
            if (!e.Cancel)
            {
                // fire DropDownOpened event
                OnDropDownOpened(new ObjectEventArgs(Value));
            }
        }

        /// <summary>
        /// Popup window visibility is changed.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        private void OnPopupWindowVisibleChanged(object sender, EventArgs e)
        {
            // expanded
            _expanded = _popupWindow.Visible;
        }
        #endregion
    }
}
