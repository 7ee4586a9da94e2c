using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using VelmeTor.TreeView.Controls.Design;
using VelmeTor.TreeView.Controls.Style;
using VelmeTor.TreeView.Drawing;
using VelmeTor.TreeView.Style;
using BorderStyle = System.Windows.Forms.BorderStyle;

namespace VelmeTor.TreeView.Controls
{
	/// <summary>
	/// Represents a Windows spin box (also known as an up-down control) that displays numeric values.
	/// </summary>
	[Designer(typeof(NumericUpDownDesigner))]
	[ToolboxBitmap(typeof(NumericUpDown))]
	public class NumericUpDown : CommonControlBase
	{
		#region Fields (53) 

		/// <summary>
		/// Determines whether the value can also be inserted from edit box.
		/// </summary>
		private bool _allowInput = true;

		/// <summary>
		/// The mode of aligning buttons to numeric up-down control.
		/// </summary>
		private NumericButtonAlignment _buttonAlign = NumericButtonAlignment.UpDownRight;

		/// <summary>
		/// The formatting style of tabstrip command buttons.
		/// </summary>
		private CommandButtonFormatStyle _buttonFormatStyle;

		/// <summary>
		/// The ImageList that has the images that associated to tabstrip command buttons.
		/// </summary>
		private ImageList _buttonImageList = null;

		/// <summary>
		/// The drawing style of the button strip.
		/// </summary>
		private ControlStripStyle _buttonStripStyle;

		/// <summary>
		/// Determines the decimal placement rounding value.
		/// </summary>
		private int _decimalPlaces;

		/// <summary>
		/// The drawing style of tabstrip command buttons in disabled state.
		/// </summary>
		private CommandButtonColorStyle _disabledButtonStyle;

		/// <summary>
		/// The drawing style of tabstrip command buttons in hover state.
		/// </summary>
		private CommandButtonColorStyle _hoverButtonStyle;

		/// <summary>
		/// Determines the amount by which the value is increased or decreased from button clicks.
		/// </summary>
		private decimal _increment = decimal.One;

		/// <summary>
		/// Determines the maximum value that can be accepted by the control.
		/// </summary>
		private decimal _maximum = 100;

		/// <summary>
		/// Determines the minimum value that can be accepted by the control.
		/// </summary>
		private decimal _minimum;

		/// <summary>
		/// The drawing style of tabstrip command buttons in normal state.
		/// </summary>
		private CommandButtonColorStyle _normalButtonStyle;

		/// <summary>
		/// The drawing style of tabstrip command buttons in selected state.
		/// </summary>
		private CommandButtonColorStyle _selectedButtonStyle;

		/// <summary>
		/// This is the edit box that user can insert the value manually.
		/// </summary>
		private NumericTextControl _textBox;

		/// <summary>
		/// Determines whether the thousands separator will be inserted between every three decimal digits.
		/// </summary>
		private bool _thousandsSeparator;

		/// <summary>
		/// The current value of the control.
		/// </summary>
		private decimal _value;

		/// <summary>
		/// The minimum button padding.
		/// </summary>
		protected const int btnPadding = 2;

		/// <summary>
		/// The drawing style of current tabstrip command button.
		/// </summary>
		protected CommandButtonColorStyle currentButtonColorStyle;

		/// <summary>
		/// The formatting style of current tabstrip command buttons.
		/// </summary>
		protected CommandButtonFormatStyle currentButtonFormatStyle;

		/// <summary>
		/// The drawing style of current button strip.
		/// </summary>
		private ControlStripStyle currentButtonStripStyle;

		/// <summary>
		/// The reference to the command button that causes current drop-down event.
		/// </summary>
		private CommandButton downLeftButton;

		/// <summary>
		/// The reference to the command button that currently stores the mouse pointer.
		/// </summary>
		private CommandButton hoverCmdButton;

		/// <summary>
		/// This is the timer that raises tick events to increase or decrease the value within time from up or down buttons.
		/// </summary>
		protected System.Windows.Forms.Timer incrementTimer;

		/// <summary>
		/// The reference to the command button that previously stores the mouse pointer.
		/// </summary>
		private CommandButton prevHoverCmdButton;

		/// <summary>
		/// The reference to the command button that causes current drop-down event.
		/// </summary>
		private CommandButton upRightButton;

		/// <summary>
		/// The reference value that indicates if timer increases the value or decrease it.
		/// </summary>
		private bool increaseValue = true;

		/// <summary>
		/// The counter variable to determine whether there is a sudden change along with mouse movment until user releases its left button.
		/// </summary>
		protected int incrementTimerPass = 100;

		/// <summary>
		/// The value that passes with each incrementTimer.Tick event.
		/// </summary>
		protected decimal incrementTimerValue = decimal.One;

		/// <summary>
		/// The maximum allowed increment that is allow by the control.
		/// </summary>
		private decimal maxIncrement = 1000;

		/// <summary>
		/// Bounding rectangle of the text section of this control.
		/// </summary>
		protected RectangleF textRect = RectangleF.Empty;

		/// <summary>
		/// The actual rectangular region that is necessary to draw this control using current drawing styles.
		/// </summary>
		private SizeF textSize = new SizeF(25, 25);

		/// <summary>
		/// The actual rectangular region that is necessary to draw command buttons using current drawing styles.
		/// </summary>
		private SizeF btnSize = SizeF.Empty;

		#endregion Fields 
		
		#region Constructors (1) 

		/// <summary>
		/// Initializes a new instance of the <see cref="NumericUpDown"/> class.
		/// </summary>
		public NumericUpDown()
		{
			Initialize();
		}

		#endregion Constructors 

		#region Events (2) 

		/// <summary>
		/// Occurs when the value is changed.
		/// </summary>
		[Category("Action")]
		[Description("Occurs when the value is changed.")]
		public event ObjectEventHandler ValueChanged;

		/// <summary>
		/// Occurs when the value is changing. Handle this event to control the value being set.
		/// </summary>
		[Category("Action")]
		[Description("Occurs when the value is changing. Handle this event to control the value being set.")]
		public event ObjectCancelEventHandler ValueChanging;

		#endregion Events 

		#region Properties (43) 

		/// <summary>
		/// Determines whether the value can also be inserted from edit box.
		/// </summary>
		[DefaultValue(true)]
		[Category("Behavior")]
		[Description("Determines whether the value can also be inserted from edit box.")]
		public bool AllowInput
		{
			get
			{
				return _allowInput;
			}
			set
			{
				if (_allowInput != value)
				{
					_allowInput = value;
					// At design time the edit box visibility is not changed, so the designer keeps
					// showing the painted value.
					if (!this.DesignMode)
					{
						if (_textBox != null)
							_textBox.Visible = _allowInput;
					}
				}
			}
		}

		/// <summary>
		/// Shows buttons next to text.
		/// </summary>
		[DefaultValue(NumericButtonAlignment.UpDownRight)]
		[Category("Appearance")]
		[Description("Indicates how control will align buttons relative to its edit box.")]
		public NumericButtonAlignment ButtonAlign
		{
			get
			{
				return _buttonAlign;
			}
			set
			{
				if (_buttonAlign != value)
				{
					_buttonAlign = value;
					// The handle is rebuilt before the height is recomputed because the new layout
					// changes button sizes. The height then follows from UpdateControlSize, the
					// same way SetBoundsCore derives it.
					RecreateHandle();

					SizeF size = UpdateControlSize();
					this.Height = (int)size.Height;

					UpdateControlInDesigner();
				}
			}
		}

		/// <summary>
		/// Gets or sets the formatting style of tabstrip command buttons.
		/// </summary>
		[Category("ButtonStrip Style")]
		[Description("Gets or sets the formatting style of tabstrip command buttons.")]
		public CommandButtonFormatStyle ButtonFormatStyle
		{
			get
			{
				return _buttonFormatStyle;
			}
			set
			{
				// Null is ignored, so the control always keeps a format style.
				if ((value != null) && (_buttonFormatStyle != value))
				{
					// unregister from old one
					if (_buttonFormatStyle != null)
						_buttonFormatStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);
					_buttonFormatStyle = value;
					// register control with new one
					if (_buttonFormatStyle != null)
						_buttonFormatStyle.StyleChanged += new StyleEventHandler(OnStyleChanged);
				}
			}
		}

		/// <summary>
		/// Gets or sets the drawing style of the button strip.
		/// </summary>
		[Category("ButtonStrip Style")]
		[Description("Gets or sets the drawing style of the button strip.")]
		public ControlStripStyle ButtonStripStyle
		{
			get
			{
				return _buttonStripStyle;
			}
			set
			{
				// Null is ignored. Assigning the same instance again unhooks and rehooks it, which
				// leaves a single subscription.
				if (value != null)
				{
					// unregister from old one
					if (_buttonStripStyle != null)
						_buttonStripStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);
					_buttonStripStyle = value;
					// register control with new one
					if (_buttonStripStyle != null)
						_buttonStripStyle.StyleChanged += new StyleEventHandler(OnStyleChanged);
				}
			}
		}

		/// <summary>
		/// Gets the reference to the textbox area of numeric up-down control.
		/// </summary>
		[Browsable(false)]
		public NumericTextControl Content
		{
			get
			{
				return _textBox;
			}
		}

		/// <summary>
		/// Gets or sets the number of decimal places.
		/// </summary>
		[DefaultValue(0)]
		[Category("Data")]
		[Description("Gets or sets the number of decimal places.")]
		public int DecimalPlaces
		{
			get
			{
				return _decimalPlaces;
			}
			set
			{
				if (_decimalPlaces != value)
				{
					_decimalPlaces = value;
					// This only repaints. The edit box text is rewritten from Text on the next
					// value change or focus.
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the drawing style of tabstrip command buttons in disabled state.
		/// </summary>
		[Category("ButtonStrip Style")]
		[Description("Gets or sets the drawing style of tabstrip command buttons in disabled state.")]
		public CommandButtonColorStyle DisabledButtonStyle
		{
			get
			{
				return _disabledButtonStyle;
			}
			set
			{
				SetStyle(ref _disabledButtonStyle, value);
			}
		}

		/// <summary>
		/// Gets the bounding rectangle of command button that causes OnDropDown event.
		/// </summary>
		[Browsable(false)]
		public Rectangle DownLeftButtonRect
		{
			get
			{
				if (downLeftButton != null)
					return downLeftButton.Bounds;
				else
					return Rectangle.Empty;
			}
		}

		/// <summary>
		/// Gets or sets the drawing style of tabstrip command buttons in hover state.
		/// </summary>
		[Category("ButtonStrip Style")]
		[Description("Gets or sets the drawing style of tabstrip command buttons in hover state.")]
		public CommandButtonColorStyle HoverButtonStyle
		{
			get
			{
				return _hoverButtonStyle;
			}
			set
			{
				SetStyle(ref _hoverButtonStyle, value);
			}
		}

		/// <summary>
		/// Gets or sets the amount by which the value is increased or decreased from button clicks.
		/// </summary>
		[Category("Data")]
		[Description("Gets or sets the amount by which the value is increased or decreased from button clicks.")]
		public decimal Increment
		{
			get
			{
				return _increment;
			}
			set
			{
				if (_increment != value)
				{
					_increment = value;
					// maxIncrement is kept at a thousand times the step, e.g. a step of 0.5 gives
					// 500.
					maxIncrement = _increment * 1000;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Determines the maximum value that can be accepted by the control.
		/// </summary>
		[Category("Data")]
		[Description("Determines the maximum value that can be accepted by the control.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public decimal Maximum
		{
			get
			{
				return _maximum;
			}
			set
			{
				if (_maximum != value)
				{
					_maximum = value;
					// Lowering the limit below the current value moves the value through the Value
					// setter, so ValueChanging and ValueChanged fire for that move.
					if (this.Value > _maximum)
						this.Value = _maximum;
				}
			}
		}

		/// <summary>
		/// Determines the minimum value that can be accepted by the control.
		/// </summary>
		[Category("Data")]
		[Description("Determines the minimum value that can be accepted by the control.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public decimal Minimum
		{
			get
			{
				return _minimum;
			}
			set
			{
				if (_minimum != value)
				{
					_minimum = value;
					// Raising the limit above the current value moves the value through the Value
					// setter, so ValueChanging and ValueChanged fire for that move.
					if (this.Value < _minimum)
						this.Value = _minimum;
				}
			}
		}

		/// <summary>
		/// Gets or sets the drawing style of tabstrip command buttons in normal state.
		/// </summary>
		[Category("ButtonStrip Style")]
		[Description("Gets or sets the drawing style of tabstrip command buttons in normal state.")]
		public CommandButtonColorStyle NormalButtonStyle
		{
			get
			{
				return _normalButtonStyle;
			}
			set
			{
				SetStyle(ref _normalButtonStyle, value);
			}
		}

		/// <summary>
		/// Gets or sets the drawing style of tabstrip command buttons in selected state.
		/// </summary>
		[Category("ButtonStrip Style")]
		[Description("Gets or sets the drawing style of tabstrip command buttons in normal state.")]
		public CommandButtonColorStyle SelectedButtonStyle
		{
			get
			{
				return _selectedButtonStyle;
			}
			set
			{
				SetStyle(ref _selectedButtonStyle, value);
			}
		}

		/// <summary>
		/// Gets the text section of current control.
		/// </summary>
		[Browsable(false)]
		public override string Text
		{
			get
			{
				string text = "0";
				if (_thousandsSeparator)
					text = "#,0";
				if (_decimalPlaces > 0)
				{
					text += ".";
					for (int i = 0; i < _decimalPlaces; i++)
						text += "0";
				}
				// The format string is built from the settings. For example, with
				// ThousandsSeparator on and DecimalPlaces 2 it is "#,0.00", and 1234.5 shows as
				// "1,234.50" under a culture using comma and point. Separator characters follow
				// the current culture. A DecimalPlaces of zero or less gives no fraction part.
				return _value.ToString(text);
			}
		}

		/// <summary>
		/// Gets the bounding rectangle of the text section of this control.
		/// </summary>
		[Browsable(false)]
		public RectangleF TextRect
		{
			get
			{
				return textRect;
			}
		}

		/// <summary>
		/// Determines whether the thousands separator will be inserted between every three decimal digits.
		/// </summary>
		[DefaultValue(false)]
		[Category("Data")]
		[Description("Determines whether the thousands separator will be inserted between every three decimal digits.")]
		public bool ThousandsSeparator
		{
			get
			{
				return _thousandsSeparator;
			}
			set
			{
				if (_thousandsSeparator != value)
				{
					_thousandsSeparator = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets the bounding rectangle of command button that causes OnDropDown event.
		/// </summary>
		[Browsable(false)]
		public Rectangle UpRightButtonRect
		{
			get
			{
				if (upRightButton != null)
					return upRightButton.Bounds;
				else
					return Rectangle.Empty;
			}
		}

		/// <summary>
		/// Gets or sets the current value of the control.
		/// </summary>
		[Category("Data")]
		[Description("Gets or sets the current value of the control.")]
		public virtual decimal Value
		{
			get
			{
				return _value;
			}
			set
			{
				// The equality test runs before clamping. A request outside the limits therefore
				// still goes through the change sequence whenever it differs from the stored
				// value, and then lands on Minimum or Maximum.
				if (_value != value)
				{
					if (value < _minimum)
						value = _minimum;
					if (value > _maximum)
						value = _maximum;

					// The event arguments carry the value held before the change, not the clamped
					// new one. If a handler sets Cancel, the field, the text box and ValueChanged
					// are all left untouched.
					ObjectCancelEventArgs e = new ObjectCancelEventArgs(_value);
					OnValueChanging(e);
					if (!e.Cancel)
					{
						_value = value;
						// The edit box is refreshed here so typed text and the stored value agree
						// after every accepted change.
						if (_textBox != null)
							_textBox.Text = Text;
						OnValueChanged(new ObjectEventArgs(_value));
						
						Invalidate();
						UpdateControlInDesigner();
					}
				}
			}
		}

		#endregion Properties 

		#region Methods (105) 

		// Protected Methods (42) 

		/// <summary>
		/// Hooks to the events of the specified command button.
		/// </summary>
		/// <param name="cmdButton">The command button that will be hooke to <see cref="ImageChanged"/></param>
		protected void AddButtonEvents(CommandButton cmdButton)
		{
			if (cmdButton != null)
			{
				cmdButton.ButtonTypeChanged += new UpdateEventHandler(OnButtonChanged);
				cmdButton.EnabledChanged += new UpdateEventHandler(OnButtonChanged);
				cmdButton.ImageChanged += new UpdateEventHandler(OnButtonChanged);
				cmdButton.SelectedChanged += new UpdateEventHandler(OnButtonChanged);
				cmdButton.VisibleChanged += new UpdateEventHandler(OnButtonChanged);
			}
		}

		/// <summary>
		/// Releases all resources used by the NumericUpDown.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			// Event hooks on the buttons, the style objects and the timer are removed before the
			// base disposal. Style objects shared with other controls would otherwise still hold
			// this control.
			if (downLeftButton != null)
				RemoveButtonEvents(downLeftButton);
			if (upRightButton != null)
				RemoveButtonEvents(upRightButton);

			// Unhook the Style events
			if (_disabledButtonStyle != null)
				_disabledButtonStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);

			if (_hoverButtonStyle != null)
				_hoverButtonStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);

			if (_normalButtonStyle != null)
				_normalButtonStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);

			if (_selectedButtonStyle != null)
				_selectedButtonStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);

			if (_buttonFormatStyle != null)
				_buttonFormatStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);

			if (_buttonStripStyle != null)
				_buttonStripStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);

			if (incrementTimer != null)
			{
				if (incrementTimer.Enabled)
				{
					incrementTimer.Enabled = false;
					incrementTimer.Stop();
				}
				// Unhook the Timer events
				incrementTimer.Tick -= new System.EventHandler(incrementTimer_Tick);
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Draws the specified command button.
		/// </summary>
		/// <param name="g">The Graphics used to paint.</param>
		/// <param name="cmdButton">The command button to be drawn.</param>
		/// <param name="btnRect">The display bounding rectangle of the command button.</param>
		/// <param name="cStyle">This indicates how to color all properties of a command button.</param>
		/// <param name="fStyle">This indicates how to format all properties of a command button.</param>
		/// <param name="btnOrientation">The button orientation that determines which arrow will be drawn.</param>
		/// <param name="flag">IF equal to true then drop down left arrow else drop down right arrow.</param>
		protected void DrawButton(Graphics g, CommandButton cmdButton, RectangleF btnRect, CommandButtonColorStyle cStyle,
			CommandButtonFormatStyle fStyle, Orientation btnOrientation, bool flag)
		{
			RectangleF borderedBtnRectF = btnRect;
			borderedBtnRectF.Width -= 1;
			borderedBtnRectF.Height -= 1;

			// draw auxilary buttons
			Brush back = null;
			// A flat fill, or two equal colours, uses a solid brush, which avoids a gradient with
			// no visible effect.
			if ((cStyle.BackColor == cStyle.BackFadeColor) || (cStyle.FillStyle == FillStyle.Flat))
				back = new SolidBrush(cStyle.BackColor);
			else
			{
				RectangleF fadeRect = btnRect;
				// The gradient rectangle is widened by one pixel on each side to keep the
				// gradient's edge colour from showing at the button border.
				fadeRect.Inflate(1, 0);
				back = new System.Drawing.Drawing2D.LinearGradientBrush(fadeRect,
					cStyle.BackColor, cStyle.BackFadeColor, CommonMethods.GetGradientAngle(cStyle.FillStyle), false);
			}

			RectangleF rect = borderedBtnRectF;
			rect.Width -= 1;
			CommonMethods.DrawBackground(g, rect, back, fStyle.BorderCornerShape, 3, null);
			back.Dispose();

			Rectangle imgRect = CommonMethods.ConvertToIntRect(btnRect);
			imgRect.Inflate(-btnPadding, -btnPadding);
			// then draw separators above buttons and specified command button images
			Image img = GetCmdButtonImage(cmdButton);
			// An image, when present, replaces the arrow. The border is drawn only around image
			// buttons, since the arrow path draws its own frame.
			if (img != null)
			{
				// draw the image
				int transparency = cStyle.Transparency;
				// A disabled button with no transparency set is still dimmed, at a transparency of
				// 50.
				if ((!cmdButton.Enabled) && (transparency == 0))
					transparency = 50;
				CommonMethods.DrawImage(g, imgRect, img, CommonMethods.GetAlphaValue(transparency));
				borderedBtnRectF.Width -= 1;
				// boder section only belongs to command button images
				CommonMethods.DrawBorder(g, borderedBtnRectF, fStyle.BorderCornerShape, BorderVisibility.All, LineStyle.Solid, 3, cStyle.BorderColor, null);
			}
			else
			{
				borderedBtnRectF.Height += 1;
				// and finally draw the arrow of the button in the middle of button
				RectangleF arrowRect = new RectangleF(borderedBtnRectF.X + ((borderedBtnRectF.Width - cmdButton.Size.Width) / 2),
					borderedBtnRectF.Y + ((borderedBtnRectF.Height - cmdButton.Size.Height) / 2), cmdButton.Size.Width, cmdButton.Size.Height);
				switch (_buttonAlign)
				{
					case NumericButtonAlignment.UpDownLeft:
					case NumericButtonAlignment.UpDownRight:
						// Stacked buttons are only 6 pixels high by default, so the arrow area is
						// enlarged by a pixel above and below.
						arrowRect.Y -= 1;
						arrowRect.Height += 2;
						break;
				}
				CommonMethods.DrawButton(g, borderedBtnRectF, arrowRect, CommandButtonType.Arrow, cStyle, fStyle, btnOrientation, flag);
			}
		}

		/// <summary>
		/// Draws the background of the control.
		/// </summary>
		/// <param name="g"></param>
		protected override void DrawControlBackground(Graphics g)
		{
			Rectangle rect = this.ClientRectangle;
			rect.Width--;
			rect.Height--;

			Rectangle bgRect = rect;
			bgRect.Inflate(1, 1);
			Brush back = CommonMethods.GetDrawingBrush(bgRect, currentButtonStripStyle.BackColor, currentButtonStripStyle.BackFadeColor, currentButtonStripStyle.FillStyle);
			CommonMethods.DrawBackground(g, rect, back, currentFormatStyle.BorderCornerShape, currentFormatStyle.BorderCornerRadius, null);
			back.Dispose();

			this.DrawBackgroundImage(g);
		}

		/// <summary>
		/// Draws the content region of numeric up-down control.
		/// </summary>
		/// <param name="g"></param>
		private void DrawTextRegion(Graphics g)
		{
			RectangleF trect = displayRect;
			BorderVisibility bv = BorderVisibility.All;
			switch (_buttonAlign)
			{
				case NumericButtonAlignment.Horizontal:
					trect.X = textRect.X;
					trect.Width = textRect.Width;
					// The text region's border is drawn only on the sides facing the buttons,
					// which separates the text from the buttons.
					bv = VelmeTor.TreeView.Style.BorderVisibility.Left | VelmeTor.TreeView.Style.BorderVisibility.Right;
					break;
				case NumericButtonAlignment.UpDownLeft:
					trect.X = textRect.X - btnPadding;
					trect.Width = (displayRect.X + displayRect.Width) - trect.X;
					bv = VelmeTor.TreeView.Style.BorderVisibility.Left;
					break;
				case NumericButtonAlignment.Vertical:
					trect.Y = textRect.Y;
					trect.Height = textRect.Height;
					bv = VelmeTor.TreeView.Style.BorderVisibility.Bottom | VelmeTor.TreeView.Style.BorderVisibility.Top;
					break;
				default:
					trect.Width = (textRect.X + textRect.Width) - trect.X;
					bv = VelmeTor.TreeView.Style.BorderVisibility.Right;
					break;
			}
			
			RectangleF borderedTRect = trect;
			borderedTRect.Inflate(1, 1);
			Brush back = CommonMethods.GetDrawingBrush(borderedTRect, currentColorStyle.BackColor, currentColorStyle.BackFadeColor, currentColorStyle.FillStyle);
			CommonMethods.DrawBackground(g, trect, back, currentFormatStyle.BorderCornerShape, currentFormatStyle.BorderCornerRadius, null);
			back.Dispose();

			CommonMethods.DrawBorder(g, trect, currentFormatStyle.BorderCornerShape, bv, currentFormatStyle.BorderLineStyle, currentFormatStyle.BorderCornerRadius, currentButtonStripStyle.BorderColor, null);
		}

		/// <summary>
		/// Draws the content region of numeric up-down control.
		/// </summary>
		/// <param name="g"></param>
		private void DrawValue(Graphics g)
		{
			// The number is painted only while the edit box is hidden. When the box is shown it
			// displays the text itself, and painting here as well would draw the number twice.
			if ((_textBox == null) || (_textBox.Visible))
				return;

			TextStyle tstyle = new TextStyle();
			tstyle.Alignment = currentFormatStyle.TextAlign;
			tstyle.TextColor = currentColorStyle.TextColor;
			tstyle.Font = currentFormatStyle.Font;
			tstyle.ShadowColor = currentColorStyle.TextShadowColor;
			tstyle.Rendering = currentFormatStyle.TextRendering;

			RectangleF trect = textRect;
			switch (_buttonAlign)
			{
				case NumericButtonAlignment.Horizontal:
					// In the Horizontal and Vertical layouts the text is kept clear of the rounded
					// corners by half the corner radius on each side. That matches the inset
					// UpdateTextLayout gives the edit box.
					trect.X += currentFormatStyle.BorderCornerRadius / 2;
					trect.Width -= currentFormatStyle.BorderCornerRadius;
					break;
				case NumericButtonAlignment.Vertical:
					trect.Y += currentFormatStyle.BorderCornerRadius / 2;
					trect.Height -= currentFormatStyle.BorderCornerRadius;
					break;
			}
			CommonMethods.DrawText(g, this.Text, trect, Point.Empty, tstyle, false, false);
		}

		/// <summary>
		/// Returns the command button at the specified position.
		/// </summary>
		/// <param name="pos">The <see cref="Point"/> at which the command button is located.</param>
		/// <returns>
		/// Returns the command button at the specified position.
		/// </returns>
		private CommandButton GetCmdButtonAt(Point pos)
		{
			// The up/right button is tested first, so if the bounds ever overlap it takes the
			// click.
			if (upRightButton.Bounds.Contains(pos))
				return upRightButton;
			else
				if (downLeftButton.Bounds.Contains(pos))
					return downLeftButton;

			return null;
		}

		/// <summary>
		/// Returns the Image that is associated to the command button determined with specified type.
		/// </summary>
		/// <param name="cmdButton">The <see cref="CommandButton"/> whose associated Image is being required.</param>
		/// <returns>
		/// Returns the Image that is associated to the command button determined with specified type.
		/// </returns>
		/// <remarks>
		/// There are two different Image objects in the tabstrip. One is associated to each individual command button through 
		/// <see cref="CommandButton.Image"/> property, the other one is the button strip level image list. The first one has the 
		/// higher priority than the second one.
		/// </remarks>
		protected Image GetCmdButtonImage(CommandButton cmdButton)
		{
			if (cmdButton != null)
			{
				// The button's own Image wins over the image list. An index outside the list
				// yields no image, and the arrow is drawn instead.
				if (cmdButton.Image != null)
					return cmdButton.Image;
				else
					if ((_buttonImageList != null) && (cmdButton.ImageIndex >= 0) && (cmdButton.ImageIndex < _buttonImageList.Images.Count))
						return _buttonImageList.Images[cmdButton.ImageIndex];
			}
			return null;
		}

		/// <summary>
		/// Gets the state of the specified command button depending on mouse movements and the state of the control.
		/// </summary>
		/// <param name="cmdButton">The <see cref="CommandButton"/> whose state is being required.</param>
		/// <returns>
		/// Returns the states of the specified command button depending on mouse movements and the state of the control.
		/// </returns>
		public ObjectState GetCmdButtonState(CommandButton cmdButton)
		{
			// A disabled control makes both buttons Disabled regardless of their own state.
			// Selected outranks hover.
			if ((!this.Enabled) || (!cmdButton.Enabled))
				return ObjectState.Disabled;
			else
				if (cmdButton.Selected)
					return ObjectState.Selected;
				else
					if (cmdButton.Bounds.Contains(this.PointToClient(Control.MousePosition)))
						return ObjectState.Hovered;
			return ObjectState.Normal;
		}

		/// <summary>
		/// Gets current button colors that are used to draw the content buttons of the tabstrip.
		/// </summary>
		/// <returns>
		/// Actual drawing styles of command buttons.
		/// </returns>
		public CommandButtonColorStyle GetCurrentButtonColorStyle()
		{
			UpdateButtonColorStyle(null);
			return currentButtonColorStyle;
		}

		/// <summary>
		/// Gets current formatting applied to content buttons of the tabstrip.
		/// </summary>
		/// <returns>
		/// Actual formatting of command buttons.
		/// </returns>
		public CommandButtonFormatStyle GetCurrentButtonFormatStyle()
		{
			UpdateButtonFormatStyle();
			return currentButtonFormatStyle;
		}

		/// <summary>
		/// Gets current color combinations of the content buttons of the tabstrip.
		/// </summary>
		/// <returns>
		/// Actual color combinations of the content buttons of the tabstrip.
		/// </returns>
		public ControlStripStyle GetCurrentButtonStripStyle()
		{
			UpdateCurrentButtonStripStyle();
			return currentButtonStripStyle;
		}

		/// <summary>
		/// Occurs with each timer tick.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void incrementTimer_Tick(object sender, System.EventArgs e)
		{
			// This is the acceleration schedule. incrementTimerPass starts at 100 and grows by 100
			// per tick. That gives 19 ticks at 100 ms (about 1.9 s), then 20 ticks at 50 ms, then
			// 20 ticks at 20 ms, and 10 ms after that. The step size stays fixed; only the tick
			// rate rises.
			int interval;
			if (incrementTimerPass < 2000)
				interval = 100;
			else if (incrementTimerPass < 4000)
				interval = 50;
			else if (incrementTimerPass < 6000)
				interval = 20;
			else
				interval = 10;
			// The interval is assigned only when it differs, so the timer is not reset on every
			// tick once it has settled into a band.
			if (incrementTimer.Interval != interval)
				incrementTimer.Interval = interval;

			if (increaseValue)
			{
				// The step is clamped to the limits here rather than only in the Value setter. A
				// held button then stops exactly on Maximum or Minimum instead of skipping the
				// last partial step.
				if (_value + incrementTimerValue > _maximum)
					this.Value = _maximum;
				else
					this.Value += incrementTimerValue;
			}
			else
			{
				if (_value - incrementTimerValue < _minimum)
					this.Value = _minimum;
				else
					this.Value -= incrementTimerValue;
			}

			incrementTimerPass += 100;

			// since we don't wont to flick on control, call invalidate
			Invalidate();
		}

		/// <summary>
		/// Creates classes that are controlling colorings and formatting of control.
		/// </summary>
		private void Initialize()
		{
			currentButtonColorStyle = new CommandButtonColorStyle();

			// Styles are assigned through the properties rather than the fields, so each one is
			// hooked to OnStyleChanged.
			this.DisabledButtonStyle = new CommandButtonColorStyle();
			this.HoverButtonStyle = new CommandButtonColorStyle();
			this.NormalButtonStyle = new CommandButtonColorStyle();
			this.SelectedButtonStyle = new CommandButtonColorStyle();

			currentButtonFormatStyle = new CommandButtonFormatStyle();
			this.ButtonFormatStyle = new CommandButtonFormatStyle();

			currentButtonStripStyle = new ControlStripStyle();
			this.ButtonStripStyle = new ControlStripStyle();

			// create command buttons
			downLeftButton = new CommandButton();
			this.AddButtonEvents(downLeftButton);
			upRightButton = new CommandButton();
			this.AddButtonEvents(upRightButton);

			// The edit box starts hidden and empty-sized. It is sized by UpdateTextLayout and
			// shown only on focus when input is allowed.
			_textBox = new NumericTextControl();
			_textBox.Size = Size.Empty;
			_textBox.Location = Point.Empty;
			_textBox.BorderStyle = BorderStyle.None;
			_textBox.Multiline = false;
			_textBox.Visible = false;
			_textBox.LostFocus += new System.EventHandler(OnTextBoxLostFocus);
			_textBox.KeyDown += new KeyEventHandler(OnTextBoxKeyDown);
			_textBox.KeyUp += new KeyEventHandler(OnTextBoxKeyUp);
			this.Controls.Add(_textBox);

			// create the timer variable but dont start it
			incrementTimer = new System.Windows.Forms.Timer();
			incrementTimer.Tick += new EventHandler(incrementTimer_Tick);
			incrementTimer.Interval = 100;
			// dont forget to unhook it
			incrementTimer.Enabled = false;

			// give the control a default size (change width only)
			this.Size = new System.Drawing.Size(100, 22);
		}

		/// <summary>
		/// Determines whether the control or its child control has the input focus.
		/// </summary>
		/// <returns>
		/// Returns true if the control or one of its child controls is focused; otherwise, false.
		/// </returns>
		public override bool IsControlFocused()
		{
			return (Focused || ((_textBox != null) && _textBox.Focused));
		}

		/// <summary>
		/// Occurs when the button type property is changed.
		/// </summary>
		private void OnButtonChanged(object sender, UpdateEventArgs e)
		{
			switch (e.Action)
			{
				case ActionType.Recreate:
					// A type change rebuilds the handle and layout, an Update only re-lays out,
					// and a Repaint only invalidates.
					RecreateHandle();
					UpdateLayout();
					break;
				case ActionType.Repaint:
					Invalidate();
					break;
				case ActionType.Update:
					UpdateLayout();
					break;
			}
		}

		/// <summary>
		/// Fires the OnButtonClicked event to raise clicked event for specified command button.
		/// </summary>
		/// <param name="e">
		/// An <see cref="ObjectClickEventArgs"/> that contains the event data.
		/// </param>
		protected void OnButtonClicked(ObjectClickEventArgs e)
		{
			// first validate the button type that caused this event
			if (e.Object is CommandButton)
			{
				CommandButton cmdButton = (CommandButton)e.Object;
				// Any button resets the direction to up first, and only the down button turns it
				// off. The timer started below keeps stepping in whatever direction the last click
				// chose.
				increaseValue = true;
				
				// The first step is applied at once. The timer only supplies the repeats while the
				// button or arrow key stays down.
				if (cmdButton == upRightButton)
					Value += _increment;
				else if (cmdButton == downLeftButton)
				{
					increaseValue = false;
					Value -= _increment;
				}

				StartTimer();
			}
		}

		/// <summary>
		/// Handles the event that occurs when control gains the input focus. Since we need to handle focus even if keyboard is not
		/// pressed we need to override this event in contrary its use for scrolling and maneuvering.
		/// </summary>
		/// <param name="e">
		/// An <see cref="System.EventArgs"/> that contains the event data.
		/// </param>
		protected override void OnGotFocus(EventArgs e)
		{
			if (_textBox != null)
			{
				_textBox.Text = Text;

				// The text is refreshed even when input is disallowed, but the edit box is shown
				// and focused only when AllowInput is true.
				if (_allowInput)
				{
					_textBox.Show();
					_textBox.Focus();
				}
			}
			Invalidate();
		}

		/// <summary>
		/// Raises the <see cref="CommonControlBase.OnMouseDown"/> event. Toolstripmode has been checked first and 
		/// tabstrip navigation events will be fired if no drop-down button has been clicked.
		/// </summary>
		/// <param name="e">
		/// An <see cref="MouseEventArgs"/> that contains the event data.
		/// </param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			SelectControl();

			// first check mouse button-down location and 
			// try to fire drop down / double arrow events
			Point mousePos = new Point(e.X, e.Y);

			// take care of focus
			OnGotFocus(EventArgs.Empty);

			// disable mouse if the control is process a command button
			if (!ProcessButtonSelection(mousePos))
				ProcessTextSelection(mousePos);

			base.OnMouseDown(e);
		}

		/// <summary>
		/// Raises the <see cref="CommonControlBase.OnMouseLeave"/> event.
		/// </summary>
		/// <param name="e">
		/// An <see cref="EventArgs"/> that contains the event data.
		/// </param>
		protected override void OnMouseLeave(EventArgs e)
		{
			prevHoverCmdButton = null;
			hoverCmdButton = null;
			Invalidate();

			base.OnMouseLeave(e);
		}

		/// <summary>
		/// Raises the <see cref="CommonControlBase.OnMouseMove"/> event. 
		/// </summary>
		/// <param name="e">
		/// An <see cref="MouseEventArgs"/> that contains the event data.
		/// </param>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			Point mousePos = new Point(e.X, e.Y);
			ProcessHoverButton(mousePos);
			Invalidate();

			base.OnMouseMove(e);
		}

		/// <summary>
		/// Raises the <see cref="CommonControlBase.OnMouseUp"/> event.
		/// </summary>
		/// <param name="e">
		/// An <see cref="MouseEventArgs"/> that contains the event data.
		/// </param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);

			// stop timers
			StopTimer();
		}

		/// <summary>
		/// Raises <see cref="System.Windows.Forms.Control.OnPaint"/> event.
		/// </summary>
		/// <param name="e">
		/// An <see cref="PaintEventArgs"/> that contains the event data.
		/// </param>
		protected override void OnPaint(PaintEventArgs e)
		{
			if (allowPaint == 0)
			{
				e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

				// Current styles are rebuilt on every paint because they depend on hover, enabled
				// state and theme at that moment.
				UpdateColorStyle();
				UpdateFormatStyle();
				UpdateCurrentButtonStripStyle();

				if (_textBox != null)
				{
					// The edit box takes the control's colours so it blends into the painted text
					// region. Empty colours leave the box's own colours unchanged.
					if (!currentColorStyle.BackColor.IsEmpty)
						_textBox.BackColor = currentColorStyle.BackColor;
					if (!currentColorStyle.TextColor.IsEmpty)
						_textBox.ForeColor = currentColorStyle.TextColor;
				}

				// The paint order is background, text region, border, buttons, and the number
				// last, so each layer covers the one before.
				DrawControlBackground(e.Graphics);
				DrawTextRegion(e.Graphics);
				DrawControlBorder(e.Graphics);

				// draw all buttons
				UpdateButtonFormatStyle();
				Orientation btnOrientation = Orientation.Vertical;
				if (_buttonAlign == NumericButtonAlignment.Horizontal)
					btnOrientation = Orientation.Horizontal;

				// The shared currentButtonColorStyle is recomputed for each button just before
				// that button is drawn. Drawing both with one update would give them the same
				// state colours.
				UpdateButtonColorStyle(upRightButton);
				DrawButton(e.Graphics, upRightButton, upRightButton.Bounds, currentButtonColorStyle, currentButtonFormatStyle, btnOrientation, false);

				UpdateButtonColorStyle(downLeftButton);
				DrawButton(e.Graphics, downLeftButton, downLeftButton.Bounds, currentButtonColorStyle, currentButtonFormatStyle, btnOrientation, true);

				DrawValue(e.Graphics);
			}

			base.OnPaint(e);
		}

		/// <summary>
		/// Raises the <see cref="Control.OnResize"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected override void OnResize(EventArgs e)
		{
			UpdateLayout();
			base.OnResize(e);
		}

		/// <summary>
		/// Occurs when the specified key is been down.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void OnTextBoxKeyDown(object sender, KeyEventArgs e)
		{
			if (_textBox != null)
			{
				switch (e.KeyData)
				{
					case Keys.Up:
						// Up and Down in the edit box act exactly like pressing the matching
						// button, including the repeat timer. OnTextBoxKeyUp stops that timer when
						// the key is released.
						OnButtonClicked(new ObjectClickEventArgs(upRightButton, Control.MouseButtons, Point.Empty));
						break;
					case Keys.Right:
						break;
					case Keys.Down:
						OnButtonClicked(new ObjectClickEventArgs(downLeftButton, Control.MouseButtons, Point.Empty));
						break;
					case Keys.Enter:
						// Text that is no number leaves the value unchanged and shows it again. A
						// number goes through the Value setter, so it is clamped to the limits and
						// can be cancelled by ValueChanging.
						if (decimal.TryParse(_textBox.Text, out decimal value))
							this.Value = value;
						else
							_textBox.Text = Text;
						break;
				}
			}
		}

		/// <summary>
		/// Occurs when the specified key is been up.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void OnTextBoxKeyUp(object sender, KeyEventArgs e)
		{
			// Releasing any key ends a repeat started by Up or Down.
			StopTimer();
		}

		/// <summary>
		/// Occurs when numeric text box is lost the focus.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnTextBoxLostFocus(object sender, System.EventArgs e)
		{
			if (_textBox != null)
			{
				// Leaving the edit box commits its text through the same path as Enter and then
				// hides it. From then on DrawValue paints the number instead.
				if (decimal.TryParse(_textBox.Text, out decimal value))
					this.Value = value;
				_textBox.Hide();
			}
			Invalidate();
		}

		/// <summary>
		/// Raises the <see cref="ValueChanged"/> event.
		/// </summary>
		/// <param name="e">
		/// An <see cref="ObjectEventArgs"/> that contains the event data.
		/// </param>
		protected virtual void OnValueChanged(ObjectEventArgs e)
		{
			if (ValueChanged != null)
				ValueChanged(this, e);
		}

		/// <summary>
		/// Raises the <see cref="ValueChanging"/> event.
		/// </summary>
		/// <param name="e">
		/// An <see cref="ObjectCancelEventArgs"/> that contains the event data.
		/// </param>
		protected virtual void OnValueChanging(ObjectCancelEventArgs e)
		{
			if (ValueChanging != null)
				ValueChanging(this, e);
		}

		/// <summary>
		/// Parses the mouse location to process hover state of control.
		/// </summary>
		/// <param name="mousePos"></param>
		/// <returns>
		/// An <see cref="Boolean"/> that indicates whether mouse pointer is over the control.
		/// </returns>
		private bool ProcessButtonSelection(Point mousePos)
		{
			bool res = false;
			if ((Control.MouseButtons & MouseButtons.Left) == MouseButtons.Left)
			{
				CommandButton cmdButton = this.GetCmdButtonAt(mousePos);
				if ((cmdButton != null) && cmdButton.Enabled)
				{
					OnButtonClicked(new ObjectClickEventArgs(cmdButton, Control.MouseButtons, mousePos));
					res = true;
				}
			}
			return res;
		}

		/// <summary>
		/// Parses the mouse location to process hover state of control.
		/// </summary>
		/// <param name="mousePos"></param>
		/// <returns>
		/// An <see cref="Boolean"/> that indicates whether mouse pointer is over the control.
		/// </returns>
		private bool ProcessHoverButton(Point mousePos)
		{
			bool res = false;
			bool btnRectChanged = false;

			// check the previous index first,
			// and show prevHoverImageIndex to be able to toggle
			// between last two tabs; or else raising 
			// invalidation for each mouse move would have caused repeated repaint
			if (hoverCmdButton != null)
			{
				// The previous hover button is remembered so a repaint is requested only when the
				// hovered button actually changes.
				prevHoverCmdButton = hoverCmdButton;
				if (!hoverCmdButton.Bounds.Contains(mousePos))
					btnRectChanged = true;
			}

			// now we are sure hoverCmdButton holds last button
			// check the new one to see whether it is the same or not
			if ((hoverCmdButton == null) || (btnRectChanged))
			{
				prevHoverCmdButton = hoverCmdButton;
				hoverCmdButton = GetCmdButtonAt(mousePos);
			}

			// invalidate area for both hover tabs
			if (hoverCmdButton != prevHoverCmdButton)
				Invalidate();

			if (hoverCmdButton != null)
				res = true;
			return res;
		}

		/// <summary>
		/// Parses the mouse location to process hover state of control.
		/// </summary>
		/// <param name="mousePos"></param>
		/// <returns>
		/// An <see cref="Boolean"/> that indicates whether mouse pointer is over the control.
		/// </returns>
		private bool ProcessTextSelection(Point mousePos)
		{
			bool res = false;
			if (((Control.MouseButtons & MouseButtons.Left) == MouseButtons.Left) &&
				(this.textRect.Contains(mousePos)))
			{
				OnGotFocus(EventArgs.Empty);
				res = true;
			}
			return res;
		}

		/// <summary>
		/// Unhooks and rehooks to the events of the specified command button.
		/// </summary>
		/// <param name="cmdButton">The command button that will be hooke to <see cref="ImageChanged"/></param>
		protected void ReloadButtonEvents(CommandButton cmdButton)
		{
			// Handlers are removed before they are added, so repeated layouts never subscribe the
			// same handler twice.
			if (cmdButton != null)
			{
				cmdButton.ButtonTypeChanged -= new UpdateEventHandler(OnButtonChanged);
				cmdButton.EnabledChanged -= new UpdateEventHandler(OnButtonChanged);
				cmdButton.ImageChanged -= new UpdateEventHandler(OnButtonChanged);
				cmdButton.SelectedChanged -= new UpdateEventHandler(OnButtonChanged);
				cmdButton.VisibleChanged -= new UpdateEventHandler(OnButtonChanged);

				cmdButton.ButtonTypeChanged += new UpdateEventHandler(OnButtonChanged);
				cmdButton.EnabledChanged += new UpdateEventHandler(OnButtonChanged);
				cmdButton.ImageChanged += new UpdateEventHandler(OnButtonChanged);
				cmdButton.SelectedChanged += new UpdateEventHandler(OnButtonChanged);
				cmdButton.VisibleChanged += new UpdateEventHandler(OnButtonChanged);
			}
		}

		/// <summary>
		/// Unhooks from the events of the specified command button.
		/// </summary>
		/// <param name="cmdButton">The command button that will be unhooke from <see cref="ImageChanged"/></param>
		protected void RemoveButtonEvents(CommandButton cmdButton)
		{
			if (cmdButton != null)
			{
				cmdButton.ButtonTypeChanged -= new UpdateEventHandler(OnButtonChanged);
				cmdButton.EnabledChanged -= new UpdateEventHandler(OnButtonChanged);
				cmdButton.ImageChanged -= new UpdateEventHandler(OnButtonChanged);
				cmdButton.SelectedChanged -= new UpdateEventHandler(OnButtonChanged);
				cmdButton.VisibleChanged -= new UpdateEventHandler(OnButtonChanged);
			}
		}

		/// <summary>
		/// Resets the value of the ButtonFormatStyle property to its default value.
		/// </summary>
		protected virtual void ResetButtonFormatStyle()
		{
			this.ButtonFormatStyle.Reset();
			UpdateControlFromStyle(StyleAction.Update);
		}

		/// <summary>
		/// Resets the value of the ButtonStripStyle property to its default value.
		/// </summary>
		protected virtual void ResetButtonStripStyle()
		{
			this.ButtonStripStyle.Reset();
			UpdateControlFromStyle(StyleAction.Repaint);
		}

		/// <summary>
		/// Resets the value of the DisabledButtonStyle property to its default value.
		/// </summary>
		protected virtual void ResetDisabledButtonStyle()
		{
			this.DisabledButtonStyle.Reset();
			UpdateControlFromStyle(StyleAction.Repaint);
		}

		/// <summary>
		/// Resets the value of the HoverButtonStyle property to its default value.
		/// </summary>
		protected virtual void ResetHoverButtonStyle()
		{
			this.HoverButtonStyle.Reset();
			UpdateControlFromStyle(StyleAction.Repaint);
		}

		/// <summary>
		/// Resets the value of the Increment property to its default value.
		/// </summary>
		protected virtual void ResetIncrement()
		{
			Increment = decimal.One;
		}

		/// <summary>
		/// Resets the value of the Maximum property to its default value.
		/// </summary>
		protected virtual void ResetMaximum()
		{
			Maximum = 100;
		}

		/// <summary>
		/// Resets the value of the Minimum property to its default value.
		/// </summary>
		protected virtual void ResetMinimum()
		{
			Minimum = decimal.Zero;
		}

		/// <summary>
		/// Resets the value of the NormalButtonStyle property to its default value.
		/// </summary>
		protected virtual void ResetNormalButtonStyle()
		{
			this.NormalButtonStyle.Reset();
			UpdateControlFromStyle(StyleAction.Repaint);
		}

		/// <summary>
		/// Resets the value of the SelectedButtonStyle property to its default value.
		/// </summary>
		protected virtual void ResetSelectedButtonStyle()
		{
			this.SelectedButtonStyle.Reset();
			UpdateControlFromStyle(StyleAction.Repaint);
		}

		/// <summary>
		/// Resets the value of the Value property to its default value.
		/// </summary>
		protected virtual void ResetValue()
		{
			Value = decimal.Zero;
		}

		/// <summary>
		/// Forces the control to redraw the control and all of its items.
		/// </summary>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			// Height is always derived from font, button and corner sizes, and any requested
			// height is discarded. Only the width is under the caller's control.
			height = (int)UpdateControlSize().Height;
			base.SetBoundsCore(x, y, width, height, specified);
		}

		/// <summary>
		/// Sets the currently used button colors depending on specified details.
		/// </summary>
		/// <param name="cStyle"></param>
		private void SetButtonColorStyle(CommandButtonColorStyle cStyle)
		{
			// Only fields that differ from their defaults override the base colours. Empty
			// colours, zero Transparency, FillStyle.BackwardVertical and TransparencyLevel.Partial
			// count as "not set", so those exact values cannot be forced through a custom style.
			if (cStyle != null)
			{
				if (cStyle.BackColor != Color.Empty)
					currentButtonColorStyle.BackColor = cStyle.BackColor;
				if (cStyle.BackFadeColor != Color.Empty)
					currentButtonColorStyle.BackFadeColor = cStyle.BackFadeColor;
				if (cStyle.BorderColor != Color.Empty)
					currentButtonColorStyle.BorderColor = cStyle.BorderColor;
				if (cStyle.FillStyle != FillStyle.BackwardVertical)
					currentButtonColorStyle.FillStyle = cStyle.FillStyle;
				if (cStyle.ForeColor != Color.Empty)
					currentButtonColorStyle.ForeColor = cStyle.ForeColor;
				if (cStyle.Transparency != 0)
					currentButtonColorStyle.Transparency = cStyle.Transparency;
				if (cStyle.TransparencyLevel != TransparencyLevel.Partial)
					currentButtonColorStyle.TransparencyLevel = cStyle.TransparencyLevel;

				// Transparency is applied after merging, so it also affects colours that came from
				// the defaults. Border and fore colours are faded only at TransparencyLevel.Full.
				int alpha = CommonMethods.GetAlphaValue(currentButtonColorStyle.Transparency);
				if (alpha != 255)
				{
					currentButtonColorStyle.BackColor = Color.FromArgb(alpha, currentButtonColorStyle.BackColor);
					currentButtonColorStyle.BackFadeColor = Color.FromArgb(alpha, currentButtonColorStyle.BackFadeColor);
					if (currentButtonColorStyle.TransparencyLevel == TransparencyLevel.Full)
					{
						currentButtonColorStyle.BorderColor = Color.FromArgb(alpha, currentButtonColorStyle.BorderColor);
						currentButtonColorStyle.ForeColor = Color.FromArgb(alpha, currentButtonColorStyle.ForeColor);
					}
				}
			}
		}

		/// <summary>
		/// Sets the currently used button formatting depending on specified details.
		/// </summary>
		private void SetButtonFormatStyle()
		{
			if (_buttonFormatStyle != null)
			{
				// Corner shapes are copied only when they have been changed from the default.
				if (_buttonFormatStyle.BorderCornerShape.IsBorderChanged())
					currentButtonFormatStyle.BorderCornerShape.SetCornerShape(_buttonFormatStyle.BorderCornerShape.TopLeft,
						_buttonFormatStyle.BorderCornerShape.TopRight,
						_buttonFormatStyle.BorderCornerShape.BottomLeft,
						_buttonFormatStyle.BorderCornerShape.BottomRight);
				// A Spacing of 2 and a ContentSize of 14x14 count as "not set". With those values
				// the alignment-based defaults from SetDefaultButtonFormatStyle stay in effect.
				if (_buttonFormatStyle.Spacing != 2)
					currentButtonFormatStyle.Spacing = _buttonFormatStyle.Spacing;
				if (_buttonFormatStyle.ContentSize != new Size(14, 14))
					currentButtonFormatStyle.ContentSize = _buttonFormatStyle.ContentSize;
				if (_buttonFormatStyle.Visibility != CommandButtonVisibility.AlwaysVisible)
					currentButtonFormatStyle.Visibility = _buttonFormatStyle.Visibility;
			}
		}

		/// <summary>
		/// Sets the currently used button colors depending on specified details.
		/// </summary>
		/// <param name="cStyle"></param>
		private void SetButtonStripStyle(ControlStripStyle cStyle)
		{
			if (cStyle != null)
			{
				if (!cStyle.BackColor.IsEmpty)
					currentButtonStripStyle.BackColor = cStyle.BackColor;
				if (!cStyle.BackFadeColor.IsEmpty)
					currentButtonStripStyle.BackFadeColor = cStyle.BackFadeColor;
				if (!cStyle.BorderColor.IsEmpty)
					currentButtonStripStyle.BorderColor = cStyle.BorderColor;
				if (cStyle.Transparency != 0)
					currentButtonStripStyle.Transparency = cStyle.Transparency;
				if (cStyle.TransparencyLevel != TransparencyLevel.Partial)
					currentButtonStripStyle.TransparencyLevel = cStyle.TransparencyLevel;

				int alpha = CommonMethods.GetAlphaValue(currentButtonStripStyle.Transparency);
				if (alpha != 255)
				{
					currentButtonStripStyle.BackColor = Color.FromArgb(alpha, currentButtonStripStyle.BackColor);
					currentButtonStripStyle.BackFadeColor = Color.FromArgb(alpha, currentButtonStripStyle.BackFadeColor);
					if (currentButtonStripStyle.TransparencyLevel == TransparencyLevel.Full)
						currentButtonStripStyle.BorderColor = Color.FromArgb(alpha, currentButtonStripStyle.BorderColor);
				}
			}
		}

		/// <summary>
		/// Sets the classically used colors for command buttons.
		/// </summary>
		/// <param name="state"></param>
		private void SetClassicButtonColorStyle(ObjectState state)
		{
			if (state == ObjectState.Disabled)
				currentButtonColorStyle.ForeColor = SystemColors.InactiveCaptionText;
			else
				currentButtonColorStyle.ForeColor = SystemColors.ControlText;
		}

		/// <summary>
		/// Sets the default colors for command buttons.
		/// </summary>
		/// <param name="state"></param>
		private void SetDefaultButtonColorStyle(ObjectState state)
		{
			switch (state)
			{
				case ObjectState.Disabled:
					currentButtonColorStyle.ForeColor = Color.Gray;
					break;
				case ObjectState.Selected:
				case ObjectState.Focused:
				case ObjectState.Hovered:
					currentButtonColorStyle.BackColor = Color.FromArgb(208, 222, 242);
					currentButtonColorStyle.BackFadeColor = Color.White;
					currentButtonColorStyle.BorderColor = Color.FromArgb(171, 196, 233);
					currentButtonColorStyle.ForeColor = Color.Black;
					break;
				default:
					currentButtonColorStyle.ForeColor = Color.Black;
					break;
			}
		}

		/// <summary>
		/// Sets the default formatting for command buttons.
		/// </summary>
		private void SetDefaultButtonFormatStyle()
		{
			// Stacked layouts use half-height arrows (12x6) so two buttons fit in the height of
			// one line. The side-by-side layouts use square 12x12 buttons.
			currentButtonFormatStyle.Spacing = 0;
			switch (_buttonAlign)
			{
				case NumericButtonAlignment.UpDownLeft:
				case NumericButtonAlignment.UpDownRight:
					currentButtonFormatStyle.ContentSize = new System.Drawing.Size(12, 6);
					break;
				default:
					currentButtonFormatStyle.ContentSize = new System.Drawing.Size(12, 12);
					break;
			}
		}

		/// <summary>
		/// Sets the classically used colors for command buttons.
		/// </summary>
		private void SetDefaultButtonStripStyle()
		{
			if (!this.Enabled)
			{
				currentButtonStripStyle.BackColor = Color.FromArgb(208, 206, 188);
				currentButtonStripStyle.BackFadeColor = Color.FromArgb(244, 242, 237);
			}
			else
			{
				currentButtonStripStyle.BackColor = Color.White;
				currentButtonStripStyle.BackFadeColor = Color.FromArgb(206, 221, 242);
			}
		}

		/// <summary>
		/// Disconnects and connects the newly specified style from the specified one.
		/// </summary>
		/// <param name="cStyle">Current color combination indicator.</param>
		/// <param name="newStyle">The new color combinations indicator that will be unhocked from other and connected to control.</param>
		private void SetStyle(ref CommandButtonColorStyle cStyle, CommandButtonColorStyle newStyle)
		{
			// Null and the already-assigned instance are ignored. Unhooking the old style keeps a
			// shared style object from repainting this control after replacement.
			if ((newStyle != null) && (cStyle != newStyle))
			{
				// unregister from old one
				if (cStyle != null)
					cStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);
				cStyle = newStyle;
				// register control with new one
				if (cStyle != null)
					cStyle.StyleChanged += new StyleEventHandler(OnStyleChanged);
			}
		}

		/// <summary>
		/// Sets the default colors for the toolblock.
		/// </summary>
		private void SetThemedButtonStripStyle()
		{
			if (VisualStyle == VisualStyle.Classic)
			{
				currentButtonStripStyle.BackColor = SystemColors.Control;
				currentButtonStripStyle.BackFadeColor = SystemColors.Control;
				currentButtonStripStyle.BorderColor = SystemColors.ControlDark;
			}
			else
			{
				currentButtonStripStyle.BackColor = Color.White;
				currentButtonStripStyle.BackFadeColor = Color.White;
			}
		}

		/// <summary>
		/// Sets the Vista specific colors depending on state.
		/// </summary>
		/// <param name="state"></param>
		private void SetVistaButtonColorStyle(ObjectState state)
		{
			switch (state)
			{
				case ObjectState.Disabled:
					currentButtonColorStyle.ForeColor = Color.Gray;
					break;
				case ObjectState.Focused:
				case ObjectState.Hovered:
				case ObjectState.Selected:
					currentButtonColorStyle.BackColor = Color.FromArgb(0xa9, 0xdb, 0xf6);
					currentButtonColorStyle.BackFadeColor = Color.FromArgb(0xea, 0xf6, 0xfd);
					currentButtonColorStyle.BorderColor = Color.FromArgb(60, 127, 177);
					currentButtonColorStyle.ForeColor = Color.Black;
					break;
				case ObjectState.Normal:
				default:
					currentButtonColorStyle.BackColor = Color.FromArgb(0xe8, 0xe8, 0xe8);
					currentButtonColorStyle.BackFadeColor = Color.White;
					currentButtonColorStyle.BorderColor = Color.FromArgb(0xab, 0xad, 0xb3);
					currentButtonColorStyle.ForeColor = Color.Black;
					break;
			}
		}

		/// <summary>
		/// Sets the Vista specific colors.
		/// </summary>
		protected override void SetVistaColorStyle()
		{
			base.SetVistaColorStyle();

			currentColorStyle.BorderColor = Color.FromArgb(0xab, 0xad, 0xb3);
		}

		/// <summary>
		/// Sets the XP specific colors depending on state.
		/// </summary>
		/// <param name="state"></param>
		private void SetXPButtonColorStyle(ObjectState state)
		{
			// When no XP theme name is reported, the non-themed default colours are used for every
			// state.
			if (CommonMethods.xpThemeName == "")
			{
				// Windows xp is not available, set default style then
				SetDefaultButtonColorStyle(state);
				return;
			}

			switch (state)
			{
				case ObjectState.Disabled:
					currentButtonColorStyle.BackColor = Color.FromArgb(208, 206, 188);
					currentButtonColorStyle.BackFadeColor = Color.FromArgb(244, 242, 237);
					currentButtonColorStyle.BorderColor = Color.FromArgb(199, 197, 175);
					currentButtonColorStyle.ForeColor = Color.FromArgb(175, 175, 175);
					break;
				case ObjectState.Focused:
				case ObjectState.Hovered:
				case ObjectState.Selected:
					switch (CommonMethods.xpColorName)
					{
						case "homestead":
							currentButtonColorStyle.BackColor = Color.FromArgb(195, 208, 150);
							currentButtonColorStyle.BackFadeColor = Color.FromArgb(200, 213, 170);
							currentButtonColorStyle.BorderColor = Color.FromArgb(157, 171, 119);
							currentButtonColorStyle.ForeColor = Color.White;
							break;
						case "metallic":
							currentButtonColorStyle.BackColor = Color.FromArgb(207, 209, 207);
							currentButtonColorStyle.BackFadeColor = Color.White;
							currentButtonColorStyle.BorderColor = Color.FromArgb(91, 102, 101);
							currentButtonColorStyle.ForeColor = Color.Black;
							break;
						default:
							currentButtonColorStyle.BackColor = Color.FromArgb(192, 228, 252);
							currentButtonColorStyle.BackFadeColor = Color.FromArgb(253, 255, 255);
							currentButtonColorStyle.BorderColor = Color.FromArgb(135, 160, 222);
							currentButtonColorStyle.ForeColor = Color.Black;
							break;
					}

					break;
				default:
					switch (CommonMethods.xpColorName)
					{
						case "homestead":
							currentButtonColorStyle.BackColor = Color.FromArgb(149, 167, 117);
							currentButtonColorStyle.BackFadeColor = Color.FromArgb(182, 196, 161);
							currentButtonColorStyle.BorderColor = Color.FromArgb(142, 153, 125);
							currentButtonColorStyle.ForeColor = Color.White;

							break;
						case "metallic":
							currentButtonColorStyle.BackColor = Color.FromArgb(203, 204, 218);
							currentButtonColorStyle.BackFadeColor = Color.White;
							currentButtonColorStyle.BorderColor = Color.FromArgb(148, 149, 162);
							currentButtonColorStyle.ForeColor = Color.Black;

							break;
						default:
							currentButtonColorStyle.BackColor = Color.FromArgb(175, 205, 251);
							currentButtonColorStyle.BackFadeColor = Color.FromArgb(225, 234, 254);
							currentButtonColorStyle.BorderColor = Color.FromArgb(171, 193, 244);
							currentButtonColorStyle.ForeColor = Color.Black;

							break;
					}

					break;
			}
		}

		/// <summary>
		/// Determines whether ButtonFormatStyle property will be serialized in design-time.
		/// </summary>
		/// <returns>
		/// Returns true if ButtonFormatStyle property will be serialized in design-time.
		/// </returns>
		protected virtual bool ShouldSerializeButtonFormatStyle()
		{
			return ((_buttonFormatStyle != null) && (_buttonFormatStyle.IsStyleChanged()));
		}

		/// <summary>
		/// Determines whether ButtonStripStyle property will be serialized in design-time.
		/// </summary>
		/// <returns>
		/// Returns true if ButtonStripStyle property will be serialized in design-time.
		/// </returns>
		protected virtual bool ShouldSerializeButtonStripStyle()
		{
			return ((_buttonStripStyle != null) && (_buttonStripStyle.IsStyleChanged()));
		}

		/// <summary>
		/// Determines whether DisabledButtonStyle property will be serialized in design-time.
		/// </summary>
		/// <returns>
		/// Returns true if DisabledButtonStyle property will be serialized in design-time.
		/// </returns>
		protected virtual bool ShouldSerializeDisabledButtonStyle()
		{
			return ((_disabledButtonStyle != null) && (_disabledButtonStyle.IsStyleChanged()));
		}

		/// <summary>
		/// Determines whether HoverButtonStyle property will be serialized in design-time.
		/// </summary>
		/// <returns>
		/// Returns true if HoverButtonStyle property will be serialized in design-time.
		/// </returns>
		protected virtual bool ShouldSerializeHoverButtonStyle()
		{
			return ((_hoverButtonStyle != null) && (_hoverButtonStyle.IsStyleChanged()));
		}

		/// <summary>
		/// Determines whether Increment property will be serialized in design-time.
		/// </summary>
		/// <returns>
		/// Returns true if Increment property will be serialized in design-time.
		/// </returns>
		protected virtual bool ShouldSerializeIncrement()
		{
			return (_increment != decimal.One);
		}

		/// <summary>
		/// Determines whether Maximum property will be serialized in design-time.
		/// </summary>
		/// <returns>
		/// Returns true if Maximum property will be serialized in design-time.
		/// </returns>
		protected virtual bool ShouldSerializeMaximum()
		{
			return (_maximum != 100);
		}

		/// <summary>
		/// Determines whether Minimum property will be serialized in design-time.
		/// </summary>
		/// <returns>
		/// Returns true if Minimum property will be serialized in design-time.
		/// </returns>
		protected virtual bool ShouldSerializeMinimum()
		{
			return (_minimum != decimal.Zero);
		}

		/// <summary>
		/// Determines whether NormalButtonStyle property will be serialized in design-time.
		/// </summary>
		/// <returns>
		/// Returns true if NormalButtonStyle property will be serialized in design-time.
		/// </returns>
		protected virtual bool ShouldSerializeNormalButtonStyle()
		{
			return ((_normalButtonStyle != null) && (_normalButtonStyle.IsStyleChanged()));
		}

		/// <summary>
		/// Determines whether SelectedButtonStyle property will be serialized in design-time.
		/// </summary>
		/// <returns>
		/// Returns true if SelectedButtonStyle property will be serialized in design-time.
		/// </returns>
		protected virtual bool ShouldSerializeSelectedButtonStyle()
		{
			return ((_selectedButtonStyle != null) && (_selectedButtonStyle.IsStyleChanged()));
		}

		/// <summary>
		/// Determines whether Value property will be serialized in design-time.
		/// </summary>
		/// <returns>
		/// Returns true if Value property will be serialized in design-time.
		/// </returns>
		protected virtual bool ShouldSerializeValue()
		{
			return (_value != decimal.Zero);
		}

		/// <summary>
		/// Starts the timer which repeatedly changes the value while a button is held down.
		/// </summary>
		void StartTimer()
		{
			// A running timer is left alone. Keyboard auto-repeat calls this for every repeated
			// key-down, and restarting would throw away the acceleration gained so far.
			if (!incrementTimer.Enabled)
			{
				incrementTimerPass = 100;
				// The timer step always starts from the current Increment. The value StopTimer
				// leaves in this field is overwritten here before it is ever used.
				incrementTimerValue = _increment;
				incrementTimer.Interval = 100;
				incrementTimer.Start();
				incrementTimer.Enabled = true;
			}
		}

		/// <summary>
		/// Stops the timer and resets variables associated to timer.
		/// </summary>
		private void StopTimer()
		{
			// Mouse-up and key-up both end here. Resetting the pass counter and interval makes the
			// next press begin at the slowest rate again.
			if ((incrementTimer != null) && (incrementTimer.Enabled))
			{
				incrementTimerPass = 100;
				incrementTimerValue = decimal.One;
				incrementTimer.Enabled = false;
				incrementTimer.Stop();
				incrementTimer.Interval = 100;
			}
		}

		/// <summary>
		/// Updates the drawing style of tabstrip command buttons depending on mouse location.
		/// </summary>
		protected void UpdateButtonColorStyle(CommandButton cmdButton)
		{
			// since styles are changing continiously
			// first reset the current one
			currentButtonColorStyle.Reset();
			// then recreate it
			// create your basic customization here
			// and use/will use into draw methods
			// that way , all color customization
			// can be maintained from a central location

			ObjectState state = ObjectState.Normal;
			// Without a button, as from GetCurrentButtonColorStyle, the Normal state colours are
			// produced.
			if (cmdButton != null)
				state = GetCmdButtonState(cmdButton);

			// Themed drawing ignores the four per-state custom styles. These are merged only when
			// UseTheme is off.
			if (UseTheme)
			{
				switch (this.VisualStyle)
				{
					case VisualStyle.Classic:
						SetClassicButtonColorStyle(state);
						break;
					case VisualStyle.XP:
						SetXPButtonColorStyle(state);
						break;
					case VisualStyle.Vista:
						SetVistaButtonColorStyle(state);
						break;
				}
			}
			else
			{
				// set the default colors
				SetDefaultButtonColorStyle(state);
				// give users another chance to customize this control's look by
				// updating each command button style from the control's
				// DisabledButtonStyle to its SelectedButtonStyle
				CommandButtonColorStyle cStyle = null;
				switch (state)
				{
					case ObjectState.Disabled:
						cStyle = _disabledButtonStyle;
						break;
					case ObjectState.Selected:
					case ObjectState.Focused:
						cStyle = _selectedButtonStyle;
						break;
					case ObjectState.Hovered:
						cStyle = _hoverButtonStyle;
						break;
					default:
						cStyle = _normalButtonStyle;
						break;
				}
				SetButtonColorStyle(cStyle);
			}
		}

		/// <summary>
		/// Updates the drawing style of tabstrip content buttons.
		/// </summary>
		protected void UpdateButtonFormatStyle()
		{
			// since styles are changing continiously
			// first reset the actual btn draw style
			currentButtonFormatStyle.Reset();
			// then recreate it
			// create your basic customization here
			// and use/will use into draw methods
			// that way , all color customization
			// can be maintained from a central location

			SetDefaultButtonFormatStyle();
			SetButtonFormatStyle();
		}

		/// <summary>
		/// Updates the layout of tabstrip command buttons.
		/// </summary>
		private void UpdateButtonsLayout()
		{
			UpdateButtonFormatStyle();

			// update up and down left button sizes
			UpdateCommandButtonSize(upRightButton);
			UpdateCommandButtonSize(downLeftButton);

			// rehook buttons events
			ReloadButtonEvents(upRightButton);
			ReloadButtonEvents(downLeftButton);

			// Lays out the two buttons per alignment and leaves in btnSize the space they take
			// from the text area. UpdateTextLayout depends on that value.
			PointF topLeft = Point.Empty;
			switch (_buttonAlign)
			{
				case NumericButtonAlignment.Horizontal:
					topLeft = new PointF(clientRect.X, clientRect.Y);

					// correct the total width and height of buttons in that side
					btnSize.Height = downLeftButton.Size.Height;
					// Horizontal buttons are stretched to the full client height and pinned to the
					// left and right edges.
					if (btnSize.Height < clientRect.Height)
						btnSize.Height = clientRect.Height;

					downLeftButton.Bounds = new Rectangle((int)topLeft.X, (int)topLeft.Y, (int)downLeftButton.Size.Width, (int)btnSize.Height);
					topLeft.X = clientRect.X + (clientRect.Width - upRightButton.Size.Width);
					upRightButton.Bounds = new Rectangle((int)topLeft.X, (int)topLeft.Y, (int)upRightButton.Size.Width, (int)btnSize.Height);

					btnSize.Width = downLeftButton.Bounds.Width + btnPadding;
					btnSize.Height = downLeftButton.Bounds.Height;

					break;
				case NumericButtonAlignment.UpDownLeft:
					topLeft = new PointF(clientRect.X, clientRect.Y);

					// block the buttons in the middle of height
					btnSize.Height = upRightButton.Size.Height + downLeftButton.Size.Height;
					// Example for a stacked layout with ContentSize 12x6 and Spacing 0. Each
					// button is 14x8, so together they are 16 high. In a client area 20 high, 16 <
					// 20, so btnSize.Height becomes (20 - 16) / 2 = 2. Each button grows to 10,
					// with the up button at the top and the down button 10 below it.
					if ((btnSize.Height + currentButtonFormatStyle.Spacing) < clientRect.Height)
						btnSize.Height = (clientRect.Height - btnSize.Height) / 2;

					// correct the total width and height of buttons in that side
					upRightButton.Bounds = new Rectangle((int)topLeft.X, (int)topLeft.Y, (int)upRightButton.Size.Width, (int)(upRightButton.Size.Height + btnSize.Height));
					topLeft.Y += upRightButton.Bounds.Height + currentButtonFormatStyle.Spacing;
					downLeftButton.Bounds = new Rectangle((int)topLeft.X, (int)topLeft.Y, (int)downLeftButton.Size.Width, (int)(downLeftButton.Size.Height + btnSize.Height));

					// The reused btnSize now holds the total width of the button column plus
					// padding, e.g. 14 + 2 = 16, which is the width UpdateTextLayout removes from
					// the text.
					btnSize.Width = upRightButton.Bounds.Width + btnPadding;
					btnSize.Height = upRightButton.Bounds.Height + downLeftButton.Bounds.Height + currentButtonFormatStyle.Spacing;

					break;
				case NumericButtonAlignment.Vertical:
					topLeft = new PointF(clientRect.X, clientRect.Y);

					// correct the total width and height of buttons in that side
					btnSize.Width = upRightButton.Size.Width;
					// Vertical buttons are stretched to the full client width and pinned to the
					// top and bottom edges.
					if (btnSize.Width < clientRect.Width)
						btnSize.Width = clientRect.Width;

					upRightButton.Bounds = new Rectangle((int)topLeft.X, (int)topLeft.Y, (int)btnSize.Width, (int)upRightButton.Size.Height);
					topLeft.Y = clientRect.Y + (clientRect.Height - downLeftButton.Size.Height);
					downLeftButton.Bounds = new Rectangle((int)topLeft.X, (int)topLeft.Y, (int)btnSize.Width, (int)downLeftButton.Size.Height);

					btnSize.Width = downLeftButton.Bounds.Width;
					btnSize.Height = downLeftButton.Bounds.Height + btnPadding;

					break;
				default:
					topLeft = new PointF(clientRect.X + (clientRect.Width - upRightButton.Size.Width), clientRect.Y);

					// block the buttons in the middle of height
					btnSize.Height = upRightButton.Size.Height + downLeftButton.Size.Height;
					if ((btnSize.Height + currentButtonFormatStyle.Spacing) < clientRect.Height)
						btnSize.Height = (clientRect.Height - btnSize.Height) / 2;

					// correct the total width and height of buttons in that side
					upRightButton.Bounds = new Rectangle((int)topLeft.X, (int)topLeft.Y, (int)upRightButton.Size.Width, (int)(upRightButton.Size.Height + btnSize.Height));
					topLeft.Y += upRightButton.Bounds.Height + currentButtonFormatStyle.Spacing;
					downLeftButton.Bounds = new Rectangle((int)topLeft.X, (int)topLeft.Y, (int)downLeftButton.Size.Width, (int)(downLeftButton.Size.Height + btnSize.Height));

					btnSize.Width = upRightButton.Bounds.Width + btnPadding;
					btnSize.Height = upRightButton.Bounds.Height + downLeftButton.Bounds.Height + currentButtonFormatStyle.Spacing;
					break;
			}
		}

		/// <summary>
		/// Updates the size of the specified button to appropriate size.
		/// </summary>
		/// <param name="cmdButton">This is the command button whose size will be updated.</param>
		protected Size UpdateCommandButtonSize(CommandButton cmdButton)
		{
			if (cmdButton != null)
			{
				// reset the button size first
				cmdButton.ContentSize = Size.Empty;
				cmdButton.Size = Size.Empty;
				if (cmdButton.Visible)
				{
					cmdButton.ContentSize = currentButtonFormatStyle.ContentSize;
					// Example: a content size of 12x6 plus padding of 2 on each axis gives a 14x8
					// button.
					cmdButton.Size = new Size(cmdButton.ContentSize.Width + btnPadding, cmdButton.ContentSize.Height + btnPadding);
					return cmdButton.Size;
				}
			}
			return Size.Empty;
		}

		/// <summary>
		/// Updates the drawing settings of control depending on specified details.
		/// </summary>
		/// <param name="action"></param>
		protected override void UpdateControlFromStyle(VelmeTor.TreeView.Style.StyleAction action)
		{
			SizeF size = SizeF.Empty;
			// Recreate and Update both recompute the height, because format changes can alter font
			// and button sizes. Other actions affect only colours and just repaint.
			switch (action)
			{
				case StyleAction.Recreate:
					RecreateHandle();
					size = UpdateControlSize();
					this.Height = (int)size.Height;
					UpdateControlInDesigner();
					break;
				case StyleAction.Update:
					size = UpdateControlSize();
					this.Height = (int)size.Height;
					UpdateControlInDesigner();
					break;
				default:
					Invalidate();
					break;
			}
		}

		/// <summary>
		/// Updates local variables and resets bounds of the tabstrip, layout is recreated, invalidates and updates control to reflect changes.
		/// </summary>
		/// <returns>
		/// Returns the actual rectangular region that is necessary to draw this control using current drawing styles.
		/// </returns>
		private SizeF UpdateControlSize()
		{
			// Sizes the control from its contents. Example for the default up/down layout with
			// ContentSize 12x6, Spacing 0 and radius r, when the text measures 15 high: the text
			// needs 15 + 2 = 17 and the button stack needs 2 * (6 + 2) + 0 = 16. The taller value,
			// 17, wins, and r is then added to it.
			SizeF size = SizeF.Empty;

			UpdateFormatStyle();

			//create a temp area to get the correct TextSize
			Bitmap tempBmp = new Bitmap(2, 2);
			Graphics g = Graphics.FromImage(tempBmp);

			//calculate the TextSize
			SizeF tsize = ControlBase.GetTextSize(g, this.Text, currentFormatStyle.Font, 1);
			size.Width = tsize.Width;
			size.Height = tsize.Height + btnPadding;

			g.Dispose();
			tempBmp.Dispose();

			// update the rect now to be able to calculate the new absolute height and width
			SizeF btnsize = SizeF.Empty;

			// update control's display rectangle
			UpdateButtonFormatStyle();

			// find the height that belongs to this control
			displayRect = this.ClientRectangle;
			switch (_buttonAlign)
			{
				case NumericButtonAlignment.Horizontal:
					// Horizontal places one button on each side of the text, so the button width
					// is counted twice, plus one corner radius.
					size.Width += (2 * (currentButtonFormatStyle.ContentSize.Width + btnPadding + currentButtonFormatStyle.Spacing)) + currentFormatStyle.BorderCornerRadius;
					btnsize.Height = currentButtonFormatStyle.ContentSize.Height + btnPadding;
					if (size.Height < btnsize.Height)
						size.Height = btnsize.Height;
					break;
				case NumericButtonAlignment.Vertical:
					size.Height += (2 * (currentButtonFormatStyle.ContentSize.Height + btnPadding + currentButtonFormatStyle.Spacing)) + currentFormatStyle.BorderCornerRadius;
					btnsize.Width = currentButtonFormatStyle.ContentSize.Width + btnPadding + currentButtonFormatStyle.Spacing;
					if (size.Width < btnsize.Width)
						size.Width = btnsize.Width;
					break;
				default:
					size.Width += (currentButtonFormatStyle.ContentSize.Width + btnPadding + currentButtonFormatStyle.Spacing + currentFormatStyle.BorderCornerRadius);
					// Both buttons stack on one side, so their heights add up while only one
					// button width is added.
					btnsize.Height = (2 * (currentButtonFormatStyle.ContentSize.Height + btnPadding)) + currentButtonFormatStyle.Spacing;
					if (size.Height < btnsize.Height)
						size.Height = btnsize.Height;
					break;
			}

			// One more corner radius is added in both directions so rounded corners do not clip
			// the content.
			size.Width += currentFormatStyle.BorderCornerRadius;
			size.Height += currentFormatStyle.BorderCornerRadius;

			return size;
		}

		/// <summary>
		/// Updates the currently used button strip colors depending on specified detail
		/// </summary>
		private void UpdateCurrentButtonStripStyle()
		{
			// The strip style is rebuilt from scratch, so a value dropped from the custom style
			// does not linger from an earlier paint.
			currentButtonStripStyle.Reset();

			if (this.UseTheme)
				SetThemedButtonStripStyle();
			else
			{
				SetDefaultButtonStripStyle();
				SetButtonStripStyle(_buttonStripStyle);
			}
		}

		/// <summary>
		/// Updates the layout of the control.
		/// </summary>
		public override void UpdateLayout()
		{
			base.UpdateLayout();

			// Layout is skipped while updates are suspended, but the repaint below is still
			// requested.
			if (allowUpdate == 0)
			{
				// first reset the client rectangle variables
				btnSize = SizeF.Empty;
				// Bounds are cleared first so a button that became invisible does not keep its old
				// hit area.
				downLeftButton.Bounds = Rectangle.Empty;
				upRightButton.Bounds = Rectangle.Empty;
				textRect = RectangleF.Empty;
				textSize = SizeF.Empty;

				// Buttons must be laid out before the text, because UpdateTextLayout reads btnSize
				// to place the text and the edit box.
				UpdateButtonsLayout();
				UpdateTextLayout();
			}

			Invalidate();
		}

		/// <summary>
		/// Updates the layout of the numeric textbox control.
		/// </summary>
		private void UpdateTextLayout()
		{
			if (_textBox != null)
			{
				// create a temp area to have the correct textsize
				Bitmap tempBmp = new Bitmap(2, 2);
				Graphics g = Graphics.FromImage(tempBmp);

				// calculate the TextSize
				SizeF tsize = ControlBase.GetTextSize(g, this.Text, currentFormatStyle.Font, 1);
				g.Dispose();
				tempBmp.Dispose();

				switch (_buttonAlign)
				{
					case NumericButtonAlignment.Horizontal:
						// Horizontal text sits between the two buttons, so the button width is
						// removed twice. The edit box is narrowed by a full corner radius, half on
						// each side.
						textRect = new RectangleF(clientRect.X + btnSize.Width, clientRect.Y + ((clientRect.Height - tsize.Height) / 2),
							clientRect.Width - (2 * btnSize.Width), tsize.Height);
						_textBox.Bounds = CommonMethods.ConvertToIntRect(new RectangleF(textRect.X + (currentFormatStyle.BorderCornerRadius / 2),
							textRect.Y, textRect.Width - currentFormatStyle.BorderCornerRadius, textRect.Height));
						break;
					case NumericButtonAlignment.UpDownLeft:
						textRect = new RectangleF(clientRect.X + btnSize.Width, clientRect.Y + ((clientRect.Height - tsize.Height) / 2),
							clientRect.Width - btnSize.Width, tsize.Height);
						_textBox.Bounds = CommonMethods.ConvertToIntRect(textRect);
						break;
					case NumericButtonAlignment.Vertical:
						textRect = new RectangleF(clientRect.X, clientRect.Y + btnSize.Height,
							clientRect.Width, clientRect.Height - (2 * btnSize.Height));
						_textBox.Bounds = CommonMethods.ConvertToIntRect(new RectangleF(textRect.X, textRect.Y + (currentFormatStyle.BorderCornerRadius / 2),
							textRect.Width, textRect.Height - currentFormatStyle.BorderCornerRadius));
						break;
					default:
						textRect = new RectangleF(clientRect.X, clientRect.Y + ((clientRect.Height - tsize.Height) / 2),
							clientRect.Width - btnSize.Width, tsize.Height);
						_textBox.Bounds = CommonMethods.ConvertToIntRect(textRect);
						break;
				}
				_textBox.Font = currentFormatStyle.Font;
				_textBox.TextAlign = GetHorizontalAlignment(currentFormatStyle.TextAlign);
			}
		}

		#endregion Methods 
	}
}
