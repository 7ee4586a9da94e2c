/*
 * Implements the shared behavior of a single-line drop down control: a text area on the left, a
 * strip of command buttons laid out from the right edge, and a toggling Expanded state.
 * UpdateLayout is the central pass. It clears every rectangle and button bound, measures the
 * content height, places visible buttons right to left, then gives the text the width that
 * remains; OnPaint draws from those rectangles after recomputing the current styles. Two sets of
 * style objects are kept: the user-set styles exposed as properties, and current* working copies
 * that are reset and rebuilt from theme defaults plus user overrides before each use. Button
 * collection events and per-button change events lead back into UpdateLayout or Invalidate. Mouse
 * or keyboard input toggles Expanded, which calls the overridable ProcessDropDownButton hook.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using VelmeTor.TreeView.Collections;
using VelmeTor.TreeView.Controls.Collections;
using VelmeTor.TreeView.Controls.Style;
using VelmeTor.TreeView.Drawing;
using VelmeTor.TreeView.Style;

namespace VelmeTor.TreeView.Controls
{
	/// <summary>
	/// Provides the basic functionality of a drop down control.
	/// </summary>
	public abstract class DropDownControl : CommonControlBase
	{
		// Events
		#region Events

		/// <summary>
		/// Occurs when a command button is added to the control.
		/// </summary>
		public event ObjectEventHandler ButtonAdded;

		/// <summary>
		/// Occurs before a command button is added to the control.
		/// </summary>
		public event ObjectCancelEventHandler ButtonAdding;
		
		/// <summary>
		/// Occurs when a command button is clicked.
		/// </summary>
		public event ObjectClickEventHandler ButtonClicked;

		/// <summary>
		/// Occurs before a command button is clicked.
		/// </summary>
		public event ObjectCancelClickEventHandler ButtonClicking;

		/// <summary>
		/// Occurs when a command button is removed from the control.
		/// </summary>
		public event ObjectEventHandler ButtonRemoved;

		/// <summary>
		/// Occurs before a command button is removed from the control.
		/// </summary>
		public event ObjectCancelEventHandler ButtonRemoving;

		/// <summary>
		/// Occurs after a drop down window is closed.
		/// </summary>
		public event ObjectEventHandler DropDownClosed;
		
		/// <summary>
		/// Occurs before a drop down window is closed.
		/// </summary>
		public event ObjectCancelEventHandler DropDownClosing;
		
		/// <summary>
		/// Occurs after drop down window is opened.
		/// </summary>
		public event ObjectEventHandler DropDownOpened;
		
		/// <summary>
		/// Occurs before drop down window is opend.
		/// </summary>
		public event ObjectCancelEventHandler DropDownOpening;

		#endregion

		// Variable Declarations
		#region Private Variables

		private bool _showDropDownButton = true;	// Holds visibility state of default drop down button
		private CommandButtonFormatStyle _buttonFormatStyle;	// Holds format style of button strip command buttons
		private ImageList _buttonImageList;					// Holds ImageList instance for command buttons of the button strip
		private CommandButtonCollection _buttons;			// Holds all command buttons of the button strip command buttons
		private ControlStripStyle _buttonStripStyle;		// Holds drawing style of tabstrip
		private CommandButtonColorStyle _disabledButtonStyle;							// Holds disabled drawing style of tabstrip command buttons
		protected bool _expanded;									// Holds expanded state of drop down 
		private CommandButtonColorStyle _hoverButtonStyle;							// Holds hover drawing style of tabstrip command buttons
		private CommandButtonColorStyle _normalButtonStyle;							// Holds normal drawing style of tabstrip command buttons
		protected PopupWindow _popupWindow;							// Holds pop-up window
		private CommandButtonColorStyle _selectedButtonStyle;						// Holds selected drawing style of tabstrip command buttons

		#endregion

		// Variable Declarations
		#region Protected Variables

		protected const int btnPadding = 4;
		protected ControlStripStyle currentButtonStripStyle;							// Holds current drawing style of tabstrip			
		protected RectangleF buttonStripContentSpace = RectangleF.Empty;							// Holds client area of button strip
		protected RectangleF buttonStripSpace = RectangleF.Empty;									// Holds client rectangle of button strip
		protected CommandButtonColorStyle currentButtonColorStyle;						// Holds current drawing style of tabstrip command buttons
		protected CommandButtonFormatStyle currentButtonFormatStyle;					// Holds current format style of tabstrip command buttons
		protected RectangleF contentRect = RectangleF.Empty;									// Holds content rectangle
		protected RectangleF imgRect = RectangleF.Empty;										// Holds image rectangle
		protected bool isDropDownClicked;							// Holds a value indicating whether the drop down button is clicked

		protected RectangleF textRect = RectangleF.Empty;										// Holds text rectangle
		/// <summary>
		/// Last measured size of the text, rewritten by DrawText, UpdateContentSize and
		/// UpdateTextLayout; each measurement replaces the previous one.
		/// </summary>
		protected SizeF textSize = SizeF.Empty;

		#endregion

		// Variable Declarations
		#region Private Variables

		private CommandButton hoverCmdButton;		// Holds current command button in hovered state
		private CommandButton prevHoverCmdButton;	// Holds previous command button in hovered state

		#endregion

		// Constructors and Destructors
		#region Constructors and Destructors

		public DropDownControl()
			: base()
		{
			Initialize();
		}

		#endregion

		// Methods
		#region Protected Methods

		protected virtual void CreateDefaultButtons()
		{
			CommandButton defaultButton = new CommandButton(CommandButtonType.Arrow);
			// Adds one Arrow-type button unless the collection already holds an Arrow button,
			// visible or hidden, so repeated calls never yield two. The add still passes through
			// OnButtonCollectionAdding, so a ButtonAdding handler can cancel it.
			if (!IsThereCmdButton(CommandButtonType.Arrow, false))
			{
				_buttons.Add(defaultButton);
			}
		}

		protected override void Dispose(bool disposing)
		{
			// Detaches every handler attached in Initialize and in the style setters, so the
			// collection and style objects that outlive this control stop calling back into it.
			if (_buttons != null)
			{
				_buttons.Adding -= new ObjectCollectionCancelEventHandler(OnButtonCollectionAdding);
				_buttons.Added -= new ObjectCollectionEventHandler(OnButtonCollectionAdded);
				_buttons.Cleared -= new EventHandler(OnButtonCollectionCleared);
				_buttons.Removing -= new ObjectCollectionCancelEventHandler(OnButtonCollectionRemoving);
				_buttons.Removed -= new ObjectCollectionEventHandler(OnButtonCollectionRemoved);
			}
			if (_disabledButtonStyle != null)
			{
				_disabledButtonStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);
			}
			if (_hoverButtonStyle != null)
			{
				_hoverButtonStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);
			}
			if (_normalButtonStyle != null)
			{
				_normalButtonStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);
			}
			if (_selectedButtonStyle != null)
			{
				_selectedButtonStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);
			}
			if (_buttonFormatStyle != null)
			{
				_buttonFormatStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);
			}
			if (_buttonStripStyle != null)
			{
				_buttonStripStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);
			}
			// The popup and the list or calendar it hosts belong to this control (Mono's control
			// host would otherwise dispose them from the finalizer thread).
			if (disposing && _popupWindow != null)
			{
				_popupWindow.Dispose();
			}

			base.Dispose(disposing);
		}

		protected void DrawButton(Graphics g, CommandButton cmdButton, RectangleF btnRect,
			CommandButtonColorStyle cStyle, CommandButtonFormatStyle fStyle, Orientation btnOrientation, bool flag)
		{
			// The border rectangle is one pixel smaller in each direction so the right and bottom
			// border lines fall inside btnRect rather than on the pixel just past it.
			RectangleF btnBorderRect = btnRect;
			btnBorderRect.Width -= 1;
			btnBorderRect.Height -= 1;

			Brush b = null;
			// A flat fill, or equal start and end colors, needs no gradient, so a SolidBrush is
			// used; otherwise the gradient runs at the angle derived from FillStyle.
			if (cStyle.BackColor == cStyle.BackFadeColor || cStyle.FillStyle == FillStyle.Flat)
				b = new SolidBrush(cStyle.BackColor);
			else
			{
				RectangleF gradBounds = btnRect;
				// Gradient bounds are one pixel larger than the button on every side so the brush
				// covers the whole filled area.
				gradBounds.Inflate(1, 1);
				b = new LinearGradientBrush(gradBounds, cStyle.BackColor, cStyle.BackFadeColor,
					(float)CommonMethods.GetGradientAngle(cStyle.FillStyle), false);
			}
			RectangleF bgRect = btnBorderRect;
			bgRect.Width -= 1;
			// The background uses the format style's corner shape with a fixed corner radius of 3
			// and is one pixel narrower than the border rectangle.
			CommonMethods.DrawBackground(g, bgRect, b, fStyle.BorderCornerShape, 3, null);
			b.Dispose();

			Rectangle imgRect = CommonMethods.ConvertToIntRect(btnRect);
			// Images are inset 2 pixels on each side. With a 14x14 button (10x10 content plus
			// btnPadding) the image area is 10x10.
			imgRect.Inflate(-2, -2);
			Image btnImg = GetCmdButtonImage(cmdButton);
			if (btnImg != null)
			{
				int cStyleTransparency = cStyle.Transparency;
				// A disabled button whose style has zero transparency is drawn at transparency 50
				// so it still looks dimmed; a non-zero style transparency is used as is, enabled
				// or not.
				if (!cmdButton.Enabled && cStyleTransparency == 0)
				{
					cStyleTransparency = (int)(0.5 * 100.0);
				}
				CommonMethods.DrawImage(g, imgRect, btnImg, CommonMethods.GetAlphaValue(cStyleTransparency));

				// The border drawn over the image is narrowed by one more pixel to match the
				// background drawn above it.
				btnBorderRect.Width -= 1;
				CommonMethods.DrawBorder(g, btnBorderRect, fStyle.BorderCornerShape, BorderVisibility.All, LineStyle.Solid, 3, cStyle.BorderColor, null);
			}
			else
			{
				// With no image, CommonMethods.DrawButton draws both the frame and the glyph for
				// cmdButton.ButtonType; the height gets back one pixel for that call.
				btnBorderRect.Height += 1f;

				CommonMethods.DrawButton(g, btnBorderRect, btnBorderRect, cmdButton.ButtonType, cStyle,
					fStyle, btnOrientation, VisualStyle, flag);
			}
		}

		private void DrawButtonStripBackground(Graphics g)
		{
			// The strip background spans the full display height and runs from the strip's left
			// edge to the right edge of displayRect. Example: displayRect X=0, Width=120 and
			// buttonStripSpace.X=86 give a rectangle at X=86 with Width=34.
			RectangleF bgRect = (RectangleF)displayRect;
			bgRect.X = buttonStripSpace.X;
			bgRect.Width = displayRect.X + displayRect.Width - buttonStripSpace.X;

			RectangleF gradBounds = bgRect;
			gradBounds.Inflate(1.0f, 1.0f);
			Brush b = null;
			if (currentButtonStripStyle.BackColor == currentButtonStripStyle.BackFadeColor ||
				currentButtonStripStyle.FillStyle == FillStyle.Flat)
				b = new SolidBrush(currentButtonStripStyle.BackColor);
			else
			{
				b = new LinearGradientBrush(gradBounds, currentButtonStripStyle.BackColor, currentButtonStripStyle.BackFadeColor,
					(float)CommonMethods.GetGradientAngle(currentButtonStripStyle.FillStyle), false);
			}
			CommonMethods.DrawBackground(g, bgRect, b, currentFormatStyle.BorderCornerShape,
				currentFormatStyle.BorderCornerRadius, null);
			b.Dispose();
		}

		private void DrawButtonStripBorder(Graphics g)
		{
			RectangleF bgRect = (RectangleF)displayRect;
			bgRect.X = buttonStripSpace.X;
			bgRect.Width = displayRect.X + displayRect.Width - buttonStripSpace.X;
			bgRect.Width -= 1;
			bgRect.Height -= 1;

			// Outside the Vista style only the left edge is drawn, which forms a divider between
			// text and buttons; the control border supplies the other sides.
			BorderVisibility bv = BorderVisibility.Left;
			if (VisualStyle == VisualStyle.Vista)
			{
				bv = BorderVisibility.All;
			}
			CommonMethods.DrawBorder(g, bgRect, currentFormatStyle.BorderCornerShape, bv, currentFormatStyle.BorderLineStyle,
				currentFormatStyle.BorderCornerRadius, currentButtonStripStyle.BorderColor, null);
		}

		protected virtual void DrawText(Graphics g)
		{
			TextStyle ts = new TextStyle();
			ts.Alignment = currentFormatStyle.TextAlign;
			ts.TextColor = currentColorStyle.TextColor;
			ts.Font = currentFormatStyle.Font;
			ts.ShadowColor = currentColorStyle.TextShadowColor;
			ts.Rendering = currentFormatStyle.TextRendering;

			string text = Text;
			// The current text is measured on every paint. An empty Text is measured as is here,
			// whereas the layout methods substitute a placeholder.
			textSize = GetTextSize(g, text, currentFormatStyle.Font, 1);
			// This local rectangle shadows the textRect field, which keeps its layout value. The
			// text box is inset 2 pixels left and right and centred vertically: textRect at Y=1
			// with Height 18 and text 14 high gives Y = 1 + (18-14)/2 = 3.
			RectangleF textRect = new RectangleF(this.textRect.X + 2, this.textRect.Y + (this.textRect.Height -
				this.textSize.Height) / 2, this.textRect.Width - 4, this.textSize.Height);

			CommonMethods.DrawText(g, text, textRect, Point.Empty, ts, false, false);
		}

		public CommandButton GetCmdButtonAt(Point pos)
		{
			return this.GetCmdButtonAt(pos.X, pos.Y);
		}

		private CommandButton GetCmdButtonAt(int x, int y)
		{
			// Scans from the last button to the first, so where bounds overlap the later button
			// wins. Hidden buttons are skipped, and null is returned when no visible button
			// contains the point.
			for (int i = _buttons.Count - 1; i >= 0; i--)
			{
				if (_buttons[i].Visible && _buttons[i].Bounds.Contains(x, y))
				{
					return _buttons[i];
				}
			}
			return null;
		}

		protected Image GetCmdButtonImage(CommandButton cmdButton)
		{
			Image btnImage = null;

			if (cmdButton != null)
			{
				// A button's own Image takes priority over the ImageList. An ImageIndex below zero
				// or past the list's last entry yields null, and DrawButton then takes its glyph
				// path.
				if (cmdButton.Image != null)
				{
					btnImage = cmdButton.Image;
				}
				else if (_buttonImageList != null)
				{
					if (cmdButton.ImageIndex >= 0 && cmdButton.ImageIndex < _buttonImageList.Images.Count)
					{
						btnImage = _buttonImageList.Images[cmdButton.ImageIndex];
					}
				}
			}

			return btnImage;
		}

		public ObjectState GetCmdButtonState(CommandButton cmdButton)
		{
			// States are checked in priority order: disabled (control or button), then selected,
			// then hovered under the live cursor position, else normal. This method never returns
			// Focused, although the color methods handle it.
			if (!this.Enabled || !cmdButton.Enabled)
			{
				return ObjectState.Disabled;
			}
			if (cmdButton.Selected)
			{
				return ObjectState.Selected;
			}
			if (cmdButton.Bounds.Contains(this.PointToClient(Control.MousePosition)))
			{
				return ObjectState.Hovered;
			}

			return ObjectState.Normal;
		}

		/// <summary>
		/// Gets an instance of the button strip command button drawing style currently applied to the control .
		/// </summary>
		/// <returns>
		/// Instance of the <see cref="CommandButtonColorStyle"/> describing current drawing style
		/// of the button strip command buttons.
		/// </returns>
		public CommandButtonColorStyle GetCurrentButtonColorStyle()
		{
			// Passing null computes the style for the Normal state, so the result never reflects
			// one button's hover or selection. The returned object is the working copy, which the
			// next paint or layout resets and overwrites.
			this.UpdateButtonColorStyle(null);
			return currentButtonColorStyle;
		}

		/// <summary>
		/// Gets an instance of the button strip command button format style currently applied to the control .
		/// </summary>
		/// <returns>
		/// Instance of the <see cref="CommandButtonFormatStyle"/> describing current format style
		/// of the button strip command buttons.
		/// </returns>
		public CommandButtonFormatStyle GetCurrentButtonFormatStyle()
		{
			// Rebuilds the working format style from the reset values, the 10x10 content size and
			// ButtonFormatStyle before returning it.
			this.UpdateButtonFormatStyle();
			return currentButtonFormatStyle;
		}

		/// <summary>
		/// Gets an instance of the button strip drawing style currently applied to the control .
		/// </summary>
		/// <returns>
		/// Instance of the <see cref="ControlStripStyle"/> describing currently applied drawing style
		/// of the tab strip.
		/// </returns>
		public ControlStripStyle GetCurrentButtonStripStyle()
		{
			// Rebuilds the working strip style from the theme or from defaults plus
			// ButtonStripStyle before returning it.
			this.UpdateCurrentButtonStripStyle();
			return currentButtonStripStyle;
		}

		#endregion

		// Methods
		#region Private Methods

		private void Initialize()
		{
			// The current* objects are working copies rebuilt before every use, so they are
			// created directly. The user-facing styles go through their property setters so that
			// their StyleChanged handlers get attached.
			currentButtonStripStyle = new ControlStripStyle();
			ButtonStripStyle = new ControlStripStyle();
			currentButtonColorStyle = new CommandButtonColorStyle();
			DisabledButtonStyle = new CommandButtonColorStyle();
			HoverButtonStyle = new CommandButtonColorStyle();
			NormalButtonStyle = new CommandButtonColorStyle();
			SelectedButtonStyle = new CommandButtonColorStyle();
			currentButtonFormatStyle= new CommandButtonFormatStyle();
			ButtonFormatStyle= new CommandButtonFormatStyle();
			_buttons= new CommandButtonCollection(this);
			_buttons.Adding += new ObjectCollectionCancelEventHandler(OnButtonCollectionAdding);
			_buttons.Added += new ObjectCollectionEventHandler(OnButtonCollectionAdded);
			_buttons.Cleared += new EventHandler(OnButtonCollectionCleared);
			_buttons.Removing += new ObjectCollectionCancelEventHandler(OnButtonCollectionRemoving);
			_buttons.Removed += new ObjectCollectionEventHandler(OnButtonCollectionRemoved);

			// Must run last: adding the Arrow button raises the collection's Added event, whose
			// handler calls UpdateLayout, and that layout reads the style objects created above.
			CreateDefaultButtons();
		}

		public override bool IsControlFocused()
		{
			// True when either the control itself or its drop down part has focus; the Vista strip
			// highlight in SetThemedButtonStripStyle depends on this.
			return this.Focused || IsDropDownFocused();
		}

		protected virtual bool IsDropDownFocused()
		{
			// No separate drop down focus exists at this level; derived controls can override this
			// to report their own.
			return false;
		}

		internal bool IsThereCmdButton(CommandButtonType type, bool checkVisibility)
		{
			foreach (CommandButton cmdButton in _buttons)
			{
				// Default-type buttons never match, so any number of them can be added, while
				// every other type stays unique in the collection. With checkVisibility set, the
				// first matching button answers through its Visible flag.
				if (type != CommandButtonType.Default && cmdButton.ButtonType == type)
				{
					if (checkVisibility)
					{
						return cmdButton.Visible;
					}
					return true;
				}
			}
			return false;
		}

		protected bool IsThereVisibleButtons()
		{
			// True as soon as one button has Visible set, whatever its bounds.
			foreach (CommandButton cmdButton in _buttons)
			{
				if (cmdButton.Visible)
				{
					return true;
				}
			}

			return false;
		}

		private bool IsVisible(CommandButton cmdButton)
		{
			// A button counts as drawable only if it starts at or right of the strip's left edge.
			// Buttons whose bounds were reset to empty by UpdateLayout stay at X = 0, left of a
			// laid-out strip, and are therefore skipped.
			return (cmdButton.Visible && cmdButton.Bounds.X >= buttonStripSpace.X);
		}

		protected virtual void OnButtonAdded(ObjectEventArgs e)
		{
			if (ButtonAdded != null)
			{
				ButtonAdded(this, e);
			}
		}

		protected virtual void OnButtonAdding(ObjectCancelEventArgs e)
		{
			if (ButtonAdding != null)
			{
				ButtonAdding(this, e);
			}
		}

		private void OnButtonChanged(object sender, UpdateEventArgs e)
		{
			// Recreate rebuilds the window handle before laying out again, Repaint only
			// invalidates, and Update relays out, which also invalidates. Other actions are
			// ignored.
			switch (e.Action)
			{
				case ActionType.Recreate:
					RecreateHandle();
					UpdateLayout();
					break;
				case ActionType.Repaint:
					Invalidate();
					break;
				case ActionType.Update:
					UpdateLayout();
					break;
				default:
					break;
			}
		}

		protected void OnButtonClicked(ObjectClickEventArgs e)
		{
			if (ButtonClicked != null)
			{
				ButtonClicked(this, e);
			}
		}

		protected void OnButtonClicking(ObjectCancelClickEventArgs e)
		{
			if (ButtonClicking != null)
			{
				ButtonClicking(this, e);
			}
		}

		private void OnButtonCollectionAdded(object sender, ObjectCollectionEventArgs e)
		{
			// Only CommandButton values are announced. The layout runs after the ButtonAdded
			// handlers, so those handlers still see the bounds from before the layout.
			if (e.Value is CommandButton)
			{
				this.OnButtonAdded(new ObjectEventArgs((CommandButton)e.Value));
				this.UpdateLayout();
			}
		}

		private void OnButtonCollectionAdding(object sender, ObjectCollectionCancelEventArgs e)
		{
			// Rejection order: anything that is not a CommandButton, then a second button of a
			// non-Default type already present, and only then the public ButtonAdding event, whose
			// Cancel flag is copied back to the collection.
			if (!(e.Value is CommandButton))
			{
				e.Cancel = true;
				return;
			}

			CommandButton cmdButton = (CommandButton)e.Value;
			if (IsThereCmdButton(cmdButton.ButtonType, false))
			{
				e.Cancel = true;
				return;
			}

			ObjectCancelEventArgs args = new ObjectCancelEventArgs(cmdButton);
			OnButtonAdding(args);
			e.Cancel = args.Cancel;
		}

		private void OnButtonCollectionCleared(object sender, EventArgs e)
		{
			// Clearing raises no per-button event, so only the layout is refreshed.
			this.UpdateLayout();
		}

		private void OnButtonCollectionRemoved(object sender, ObjectCollectionEventArgs e)
		{
			if (e.Value is CommandButton)
			{
				// The public event fires before the relayout that closes the gap the button
				// leaves.
				this.OnButtonRemoved(new ObjectEventArgs((CommandButton)e.Value));
				this.UpdateLayout();
			}
		}

		private void OnButtonCollectionRemoving(object sender, ObjectCollectionCancelEventArgs e)
		{
			// Non-CommandButton values are refused; otherwise ButtonRemoving handlers decide
			// through their Cancel flag.
			if (!(e.Value is CommandButton))
			{
				e.Cancel = true;
				return;
			}

			ObjectCancelEventArgs args = new ObjectCancelEventArgs((CommandButton)e.Value);
			OnButtonRemoving(args);
			e.Cancel = args.Cancel;
		}

		protected virtual void OnButtonRemoved(ObjectEventArgs e)
		{
			if (ButtonRemoved != null)
			{
				ButtonRemoved(this, e);
			}
		}

		protected virtual void OnButtonRemoving(ObjectCancelEventArgs e)
		{
			if (ButtonRemoving != null)
			{
				ButtonRemoving(this, e);
			}
		}

		protected virtual void OnDropDownClosed(ObjectEventArgs e)
		{
			if (DropDownClosed != null)
			{
				DropDownClosed(this, e);
			}
		}

		protected virtual void OnDropDownClosing(ObjectCancelEventArgs e)
		{
			if (DropDownClosing != null)
			{
				DropDownClosing(this, e);
			}
		}

		protected virtual void OnDropDownOpened(ObjectEventArgs e)
		{
			if (DropDownOpened != null)
			{
				DropDownOpened(this, e);
			}
		}

		protected virtual void OnDropDownOpening(ObjectCancelEventArgs e)
		{
			if (DropDownOpening != null)
			{
				DropDownOpening(this, e);
			}
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			// KeyData includes modifier flags, so only Return or Space pressed without modifiers
			// match these cases.
			switch (e.KeyData)
			{
				case Keys.Return:
				case Keys.Space:
					// Return and Space toggle the drop down. Every key then goes on to the base
					// handler, which raises KeyDown.
					Expanded = !Expanded;
					break;
				default:
					break;
			}

			base.OnKeyDown(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			Point mousePos = new Point(e.X, e.Y);
			// A left press on an enabled command button is taken by the button. Only when no
			// button takes it can a press on the text area toggle the drop down.
			if (!ProcessButtonSelection(mousePos))
			{
				ProcessTextSelection(mousePos);
			}

			base.OnMouseDown(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			// Clearing both hover references makes the next mouse move start a fresh hit test.
			prevHoverCmdButton = null;
			hoverCmdButton = null;
			this.Invalidate();

			base.OnMouseLeave(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			Point mousePos = new Point(e.X, e.Y);

			ProcessHoverButton(mousePos);

			this.Invalidate();

			base.OnMouseMove(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// Drawing is skipped while allowPaint is non-zero, but base.OnPaint still runs, so
			// Paint handlers are raised.
			if (allowPaint == 0)
			{
				e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

				// Working styles are rebuilt before drawing because the hover, focus and enabled
				// state they depend on can change between paints.
				UpdateColorStyle();

				UpdateFormatStyle();
				DrawControlBackground(e.Graphics);
				DrawText(e.Graphics);

				// Vista draws the control border after the strip background and then the strip
				// border on top. Other styles draw the whole strip first and the control border
				// last, so the control border covers the strip's edges.
				if (VisualStyle == VisualStyle.Vista)
				{
					UpdateCurrentButtonStripStyle();
					if (!buttonStripSpace.IsEmpty)
					{
						DrawButtonStripBackground(e.Graphics);
					}

					DrawControlBorder(e.Graphics, true);
					if (!buttonStripSpace.IsEmpty)
					{
						DrawButtonStripBorder(e.Graphics);
					}
				}
				else
				{
					if (!buttonStripSpace.IsEmpty)
					{
						UpdateCurrentButtonStripStyle();
						DrawButtonStripBackground(e.Graphics);
						DrawButtonStripBorder(e.Graphics);
					}

					DrawControlBorder(e.Graphics, true);
				}

				UpdateButtonFormatStyle();
				// BeforeText visibility suppresses both this drawing and the strip layout, so no
				// buttons appear at this level in that mode.
				if (currentButtonFormatStyle.Visibility != CommandButtonVisibility.BeforeText)
				{
					foreach (CommandButton cmdButton in _buttons)
					{
						if (IsVisible(cmdButton))
						{
							// Each button gets a color style for its own state, recomputed into
							// the shared working copy just before it is drawn.
							UpdateButtonColorStyle(cmdButton);
							DrawButton(e.Graphics, cmdButton, cmdButton.Bounds, currentButtonColorStyle,
								currentButtonFormatStyle, Orientation.Vertical, true);
						}
					}
				}
			}
			base.OnPaint(e);
		}

		protected override void OnResize(EventArgs e)
		{
			// Resizing changes clientRect, so the layout is rebuilt before Resize handlers run.
			this.UpdateLayout();

			base.OnResize(e);
		}

		private bool ProcessButtonSelection(Point mousePos)
		{
			bool retValue = false;

			// Control.MouseButtons reads the live button state rather than e.Button, so any press
			// that includes the left button qualifies.
			if ((Control.MouseButtons & MouseButtons.Left) != MouseButtons.Left)
			{
				return retValue;
			}

			CommandButton cmdButton = GetCmdButtonAt(mousePos);
			// A disabled button returns false, which lets OnMouseDown treat the press as a text
			// click instead.
			if (cmdButton == null || !cmdButton.Enabled)
			{
			    return retValue;
			}
			ObjectCancelClickEventArgs e = new ObjectCancelClickEventArgs(cmdButton, Control.MouseButtons, mousePos);
			OnButtonClicking(e);
			if (!e.Cancel)
			{
				// Only the Arrow button toggles Expanded; other types just raise ButtonClicked,
				// which follows the toggle.
				if (cmdButton.ButtonType == CommandButtonType.Arrow)
				{
					this.Expanded = !this.Expanded;
				}
				OnButtonClicked(new ObjectClickEventArgs(cmdButton, Control.MouseButtons, mousePos));
			}

		    // Returns true even when ButtonClicking cancelled, so a cancelled press on a button is
		    // not passed on to text selection.
		    return true;
		}

		/// <summary>
		/// Called whenever Expanded changes value; empty at this level.
		/// </summary>
		protected virtual void ProcessDropDownButton()
		{
		}

		private bool ProcessHoverButton(Point mousePos)
		{
			bool retValue = false;
			bool hoverIsChanged = false;
			// While the cursor stays inside the current hover button's bounds, no hit test is
			// done. The hit test runs only when there is no hover button or when the cursor has
			// left it.
			if (hoverCmdButton != null)
			{
				prevHoverCmdButton = hoverCmdButton;
				if (!hoverCmdButton.Bounds.Contains(mousePos))
				{
					hoverIsChanged = true;
				}
			}
			if (hoverCmdButton == null || hoverIsChanged)
			{
				prevHoverCmdButton = hoverCmdButton;
				hoverCmdButton = GetCmdButtonAt(mousePos);
			}
			// Repaints when the hovered button changed, including moving onto or off any button.
			// The return value tells whether the cursor is over a visible button.
			if (hoverCmdButton != prevHoverCmdButton)
			{
				Invalidate();
			}
			if (hoverCmdButton != null)
			{
				retValue = true;
			}
			return retValue;
		}

		private bool ProcessTextSelection(Point mousePos)
		{
			bool retValue = false;

			// Only a left press inside textRect toggles Expanded, and textRect stops at the button
			// strip's left edge.
			if (((Control.MouseButtons & MouseButtons.Left) == MouseButtons.Left && textRect.Contains(mousePos)))
			{
				this.Expanded = !this.Expanded;
				retValue = true;
			}

			return retValue;
		}

		protected void ReloadButtonsEvents(CommandButton cmdButton)
		{
			// Removing before adding keeps one subscription per event even though
			// UpdateButtonStripLayout calls this on every layout pass; in C# removing a handler
			// that is not attached does nothing.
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

		protected virtual void RemoveDefaultButtons()
		{
			CommandButton cmbButton = null;
			// Only the first Arrow button is removed. Because the add handler refuses a second
			// button of the same non-Default type, there is at most one, and ButtonRemoving can
			// still cancel the removal.
			foreach (CommandButton cmdButton in _buttons)
			{
				if (cmdButton.ButtonType == CommandButtonType.Arrow)
				{
					cmbButton = cmdButton;
					break;
				}
			}

			if (cmbButton != null)
			{
				_buttons.Remove(cmbButton);
			}
		}

		/// <summary>
		/// The Windows Forms designer finds ResetX and ShouldSerializeX methods by name for a
		/// property X and uses them for its reset command and code generation.
		/// </summary>
		private void ResetButtonFormatStyle()
		{
			ButtonFormatStyle.Reset();
			this.UpdateLayout();
		}

		/// <summary>
		/// Strip and format changes alter sizes, so they relayout; the color-only state styles
		/// below just repaint.
		/// </summary>
		private void ResetButtonStripStyle()
		{
			ButtonStripStyle.Reset();
			this.UpdateLayout();
		}

		private void ResetDisabledButtonStyle()
		{
			DisabledButtonStyle.Reset();
			Invalidate();
		}

		private void ResetHoverButtonStyle()
		{
			HoverButtonStyle.Reset();
			Invalidate();
		}

		private void ResetNormalButtonStyle()
		{
			NormalButtonStyle.Reset();
			Invalidate();
		}

		private void ResetSelectedButtonStyle()
		{
			SelectedButtonStyle.Reset();
			Invalidate();
		}

		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			// Any requested height is replaced by the computed height, so the height follows font,
			// button size and border and cannot be set directly; x, y and width pass through
			// unchanged.
			height = (int)UpdateControlSize().Height;
			base.SetBoundsCore(x, y, width, height, specified);
		}

		private void SetButtonColorStyle(CommandButtonColorStyle cStyle)
		{
			if (cStyle != null)
			{
				#region Set colors

				// Only values that differ from the unset defaults (Color.Empty, BackwardVertical
				// fill, zero transparency, default TransparencyLevel) override the working style,
				// which already holds the theme or default colors.
				if (cStyle.BackColor != Color.Empty)
				{
					currentButtonColorStyle.BackColor = cStyle.BackColor;
				}
				if (cStyle.BackFadeColor != Color.Empty)
				{
					currentButtonColorStyle.BackFadeColor = cStyle.BackFadeColor;
				}
				if (cStyle.BorderColor != Color.Empty)
				{
					currentButtonColorStyle.BorderColor = cStyle.BorderColor;
				}
				if (cStyle.FillStyle != FillStyle.BackwardVertical)
				{
					currentButtonColorStyle.FillStyle = cStyle.FillStyle;
				}
				if (cStyle.ForeColor != Color.Empty)
				{
					currentButtonColorStyle.ForeColor = cStyle.ForeColor;
				}
				if (cStyle.Transparency != 0)
				{
					currentButtonColorStyle.Transparency = cStyle.Transparency;
				}
				if (cStyle.TransparencyLevel != default(TransparencyLevel))
				{
					currentButtonColorStyle.TransparencyLevel = cStyle.TransparencyLevel;
				}

				// Transparency is applied after merging. Unless the resulting alpha is 255, back
				// and fade colors take that alpha, and border and text colors take it too only at
				// TransparencyLevel.Full.
				int alphaValue = CommonMethods.GetAlphaValue(currentButtonColorStyle.Transparency);
				if (alphaValue != 255)
				{
					currentButtonColorStyle.BackColor = Color.FromArgb(alphaValue, currentButtonColorStyle.BackColor);
					currentButtonColorStyle.BackFadeColor = Color.FromArgb(alphaValue, currentButtonColorStyle.BackFadeColor);
					if (currentButtonColorStyle.TransparencyLevel == TransparencyLevel.Full)
					{
						currentButtonColorStyle.BorderColor = Color.FromArgb(alphaValue, currentButtonColorStyle.BorderColor);
						currentButtonColorStyle.ForeColor = Color.FromArgb(alphaValue, currentButtonColorStyle.ForeColor);
					}
				}

				#endregion
			}
		}

		private void SetButtonFormatStyle()
		{
			if (_buttonFormatStyle != null)
			{
				#region Set Format

				// Corner shape is copied only when it was changed; Spacing 2, ContentSize 14x14
				// and AlwaysVisible act as unset values and are not copied.
				if (_buttonFormatStyle.BorderCornerShape.IsBorderChanged())
				{
					currentButtonFormatStyle.BorderCornerShape.SetCornerShape(_buttonFormatStyle.BorderCornerShape.TopLeft,
						_buttonFormatStyle.BorderCornerShape.TopRight,
						_buttonFormatStyle.BorderCornerShape.BottomLeft,
						_buttonFormatStyle.BorderCornerShape.BottomRight);
				}
				if (_buttonFormatStyle.Spacing != 2)
				{
					currentButtonFormatStyle.Spacing = _buttonFormatStyle.Spacing;
				}
				if (_buttonFormatStyle.ContentSize != new Size(14, 14))
				{
					currentButtonFormatStyle.ContentSize = _buttonFormatStyle.ContentSize;
				}
				if (_buttonFormatStyle.Visibility != CommandButtonVisibility.AlwaysVisible)
				{
					currentButtonFormatStyle.Visibility = _buttonFormatStyle.Visibility;
				}


				#endregion
			}
		}

		private void SetButtonStripStyle()
		{
			if (_buttonStripStyle != null)
			{
				#region Set Colors

				// Same merge rule as the button colors, with Padding(2) treated as unset; the
				// border color takes the alpha only at TransparencyLevel.Full.
				if (_buttonStripStyle.BackColor != Color.Empty)
				{
					currentButtonStripStyle.BackColor = _buttonStripStyle.BackColor;
				}
				if (_buttonStripStyle.BackFadeColor != Color.Empty)
				{
					currentButtonStripStyle.BackFadeColor = _buttonStripStyle.BackFadeColor;
				}
				if (_buttonStripStyle.BorderColor != Color.Empty)
				{
					currentButtonStripStyle.BorderColor = _buttonStripStyle.BorderColor;
				}
				if (_buttonStripStyle.FillStyle != FillStyle.BackwardVertical)
				{
					currentButtonStripStyle.FillStyle = _buttonStripStyle.FillStyle;
				}
				if (!_buttonStripStyle.Padding.Equals(new Padding(2)))
				{
					currentButtonStripStyle.Padding = _buttonStripStyle.Padding;
				}
				if (_buttonStripStyle.Transparency != 0)
				{
					currentButtonStripStyle.Transparency = _buttonStripStyle.Transparency;
				}
				if (_buttonStripStyle.TransparencyLevel != default(TransparencyLevel))
				{
					currentButtonStripStyle.TransparencyLevel = _buttonStripStyle.TransparencyLevel;
				}

				int alphaValue = CommonMethods.GetAlphaValue(currentButtonStripStyle.Transparency);
				if (alphaValue != 255)
				{
					currentButtonStripStyle.BackColor = Color.FromArgb(alphaValue, currentButtonStripStyle.BackColor);
					currentButtonStripStyle.BackFadeColor = Color.FromArgb(alphaValue, currentButtonStripStyle.BackFadeColor);
					if (currentButtonStripStyle.TransparencyLevel == TransparencyLevel.Full)
					{
						currentButtonStripStyle.BorderColor = Color.FromArgb(alphaValue, currentButtonStripStyle.BorderColor);
					}
				}

				#endregion
			}
		}

		private void SetClassicButtonColorStyle(ObjectState state)
		{
			// Classic theming sets only the text color; the background stays as the reset working
			// style left it.
			if (state == ObjectState.Disabled)
			{
				currentButtonColorStyle.ForeColor = SystemColors.InactiveCaptionText;
			}
			else
			{
				currentButtonColorStyle.ForeColor = SystemColors.ControlText;
			}
		}

		private void SetDefaultButtonColorStyle(ObjectState state)
		{
			// Hovered, selected and focused share one highlight; the other states change only the
			// text color.
			switch (state)
			{
				case ObjectState.Disabled:
					currentButtonColorStyle.ForeColor = Color.Gray;
					break;
				case ObjectState.Focused:
				case ObjectState.Hovered:
				case ObjectState.Selected:
					currentButtonColorStyle.BackColor = Color.FromArgb(208, 222, 242);
					currentButtonColorStyle.BackFadeColor = Color.White;
					currentButtonColorStyle.BorderColor = Color.FromArgb(171, 196, 233);
					currentButtonColorStyle.ForeColor = Color.Black;
					break;
				case ObjectState.Normal:
				default:
					currentButtonColorStyle.ForeColor = Color.Black;
					break;
			}
		}

		private void SetDefaultButtonStripStyle()
		{
			// Padding is cleared, so an unthemed strip hugs its buttons unless ButtonStripStyle
			// sets a padding other than 2.
			if (!Enabled)
			{
				currentButtonStripStyle.BackColor = Color.FromArgb(208, 206, 188);
				currentButtonStripStyle.BackFadeColor = Color.FromArgb(244, 242, 237);
			}
			else
			{
				currentButtonStripStyle.BackColor = Color.White;
				currentButtonStripStyle.BackFadeColor = Color.FromArgb(206, 221, 242);
			}
			currentButtonStripStyle.Padding = Padding.Empty;
		}

		private void SetStyle(ref CommandButtonColorStyle cStyle, CommandButtonColorStyle newStyle)
		{
			// Null or the same instance is ignored. Otherwise the handler moves from the old style
			// to the new one, so only the current style reports changes.
			if (newStyle != null && (cStyle != newStyle))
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
			}
		}

		private void SetThemedButtonStripStyle()
		{
			// XP keeps the reset values. Vista highlights the strip only while the control or its
			// drop down has focus or the cursor is over the strip, and the repaint on each mouse
			// move picks that up.
			switch (VisualStyle)
			{
				case VisualStyle.Classic:
					currentButtonStripStyle.BackColor = SystemColors.Control;
					currentButtonStripStyle.BackFadeColor = SystemColors.Control;
					currentButtonStripStyle.BorderColor = SystemColors.ControlDark;
					break;
				case VisualStyle.XP:
					break;
				case VisualStyle.Vista:
					if (IsControlFocused() || buttonStripSpace.Contains(PointToClient(Control.MousePosition)))
					{
						currentButtonStripStyle.BackColor = Color.FromArgb(169, 219, 246);
						currentButtonStripStyle.BackFadeColor = Color.FromArgb(234, 246, 253);
						currentButtonStripStyle.BorderColor = Color.FromArgb(60, 127, 177);
					}
					break;
				default:
					break;
			}
		}

		private void SetVistaButtonColorStyle(ObjectState state)
		{
			// Vista theming sets only the text color, by enabled state.
			if (state == ObjectState.Disabled)
			{
				currentButtonColorStyle.ForeColor = Color.Gray;
			}
			else
			{
				currentButtonColorStyle.ForeColor = Color.Black;
			}
		}

		private void SetXPButtonColorStyle(ObjectState state)
		{
			// When CommonMethods.xpThemeName equals the empty string, the unthemed default colors
			// are used. Otherwise colors depend on state and CommonMethods.xpColorName, and any
			// name other than the two listed falls to the default case.
			if (CommonMethods.xpThemeName == "")
			{
				SetDefaultButtonColorStyle(state);
			}
			else
			{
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
								currentButtonColorStyle.ForeColor = Color.FromArgb(32, 32, 32);
								break;
							default:
								currentButtonColorStyle.BackColor = Color.FromArgb(192, 228, 252);
								currentButtonColorStyle.BackFadeColor = Color.FromArgb(253, 255, 255);
								currentButtonColorStyle.BorderColor = Color.FromArgb(135, 160, 222);
								currentButtonColorStyle.ForeColor = Color.FromArgb(77, 97, 133);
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
								currentButtonColorStyle.ForeColor = Color.FromArgb(63, 61, 61);
								break;
							default:
								currentButtonColorStyle.BackColor = Color.FromArgb(175, 205, 251);
								currentButtonColorStyle.BackFadeColor = Color.FromArgb(225, 234, 254);
								currentButtonColorStyle.BorderColor = Color.FromArgb(171, 193, 244);
								currentButtonColorStyle.ForeColor = Color.FromArgb(77, 97, 133);
								break;
						}
						break;
				}
			}
		}

		/// <summary>
		/// A style is written to designer code only when it reports changes from its defaults.
		/// </summary>
		private bool ShouldSerializeButtonFormatStyle()
		{
			return (_buttonFormatStyle != null && _buttonFormatStyle.IsStyleChanged());
		}

		private bool ShouldSerializeButtonStripStyle()
		{
			return (_buttonStripStyle != null && _buttonStripStyle.IsStyleChanged());
		}

		private bool ShouldSerializeDisabledButtonStyle()
		{
			return (_disabledButtonStyle != null && _disabledButtonStyle.IsStyleChanged());
		}

		private bool ShouldSerializeHoverButtonStyle()
		{
			return (_hoverButtonStyle != null && _hoverButtonStyle.IsStyleChanged());
		}

		private bool ShouldSerializeNormalButtonStyle()
		{
			return (_normalButtonStyle != null && _normalButtonStyle.IsStyleChanged());
		}

		private bool ShouldSerializeSelectedButtonStyle()
		{
			return (_selectedButtonStyle != null && _selectedButtonStyle.IsStyleChanged());
		}

		protected Size UpdateButtonBarSize()
		{
			// Sums the widths of visible buttons without spacing and takes the tallest height;
			// hidden buttons are zeroed. Example: two visible buttons with 10x10 content each
			// become 14x14, giving 28x14.
			Size retValue = Size.Empty;

			foreach (CommandButton cmBtn in _buttons)
			{
				cmBtn.ContentSize = Size.Empty;
				cmBtn.Size = Size.Empty;
				if (cmBtn.Visible)
				{
					cmBtn.ContentSize = currentButtonFormatStyle.ContentSize;
                    cmBtn.Size = new Size(cmBtn.ContentSize.Width + btnPadding,
						cmBtn.ContentSize.Height + btnPadding);
					retValue.Width += cmBtn.Size.Width;
					if (cmBtn.Size.Height > retValue.Height)
					{
						retValue.Height = cmBtn.Size.Height;
					}
				}
			}

			return retValue;
		}

		protected void UpdateButtonColorStyle(CommandButton cmdButton)
		{
			#region Update Button Colors

			// Reset comes first so no color from the previous button or state carries into this
			// one.
			currentButtonColorStyle.Reset();
			ObjectState state = ObjectState.Normal;
			if (cmdButton != null)
			{
				state = GetCmdButtonState(cmdButton);
			}
			// With UseTheme the user state styles are never consulted. Without it the defaults are
			// laid down first and the user style for the state is merged over them, with Focused
			// sharing the selected style.
			if (UseTheme)
			{
				switch (VisualStyle)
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
					default:
						break;
				}
			}
			else
			{
				SetDefaultButtonColorStyle(state);

				CommandButtonColorStyle newStyle = null;
				switch (state)
				{
					case ObjectState.Disabled:
						newStyle = _disabledButtonStyle;
						break;
					case ObjectState.Focused:
					case ObjectState.Selected:
						newStyle = _selectedButtonStyle;
						break;
					case ObjectState.Hovered:
						newStyle = _hoverButtonStyle;
						break;
					default:
						newStyle = _normalButtonStyle;
						break;
				}
				SetButtonColorStyle(newStyle);
			}

			#endregion
		}

		protected void UpdateButtonFormatStyle()
		{
			#region Set Button Format

			currentButtonFormatStyle.Reset();
			// 10x10 is the baseline content size after reset. ButtonFormatStyle can override it,
			// and each button adds btnPadding, giving 14x14.
			currentButtonFormatStyle.ContentSize = new Size(10, 10);
			SetButtonFormatStyle();

			#endregion
		}

		protected virtual void UpdateButtonStripLayout()
		{
			// With no visible button, or in BeforeText mode, buttonStripSpace stays empty as
			// UpdateLayout cleared it, and the text takes the full width.
			if (IsThereVisibleButtons())
			{
				UpdateCurrentButtonStripStyle();
				UpdateButtonFormatStyle();
				if (currentButtonFormatStyle.Visibility != CommandButtonVisibility.BeforeText)
				{
					buttonStripSpace = contentRect;
					// Buttons are centred vertically in contentRect inside the strip padding, one
					// pixel higher. Example: contentRect Y=1, Height=18, padding 0, content 10
					// gives Y = 1 - 1 + 0 + (18 - 0 - 14)/2 = 2.
					buttonStripContentSpace = new RectangleF(contentRect.X + currentButtonStripStyle.Padding.Left,
						contentRect.Y - 1 + currentButtonStripStyle.Padding.Top + (contentRect.Height - (currentButtonStripStyle.Padding.Top + currentButtonStripStyle.Padding.Bottom) - (currentButtonFormatStyle.ContentSize.Height + btnPadding)) / 2,
						contentRect.Width - (currentButtonStripStyle.Padding.Left + currentButtonStripStyle.Padding.Right), 0);

					Size size = Size.Empty;
					// Placement starts at the right edge of the padded content area and moves
					// left.
					PointF pt = new PointF(buttonStripContentSpace.X + buttonStripContentSpace.Width, buttonStripContentSpace.Y);
					buttonStripContentSpace.X = pt.X;
					// Walking from the last button to the first puts the last one rightmost.
					// Example with contentRect X=0, Width=100, padding 0, content 10 and spacing
					// 2: the last button lands at X=86, the one before at X=70, and size.Width
					// becomes 32.
					for (int i = Buttons.Count - 1; i >= 0; i--)
					{
						ReloadButtonsEvents(Buttons[i]);
						if (Buttons[i].Visible)
						{
							UpdateCommandButtonSize(Buttons[i]);
							pt.X -= Buttons[i].Size.Width;
							Buttons[i].Bounds = new Rectangle((int)pt.X, (int)pt.Y, Buttons[i].Size.Width, Buttons[i].Size.Height);
							pt.X -= currentButtonFormatStyle.Spacing;
							size.Width += (Buttons[i].Bounds.Width + currentButtonFormatStyle.Spacing);
							if (size.Height < Buttons[i].Size.Height)
							{
								size.Height = Buttons[i].Size.Height;
							}
						}
					}
					// size.Width includes one trailing spacing, so in the example the strip starts
					// at 100-32=68, two pixels left of the leftmost button at 70. buttonStripSpace
					// then runs from 68 to the content's right edge at 100, with a height of 14.
					buttonStripContentSpace.X -= size.Width;
					buttonStripContentSpace.Size = size;
					buttonStripSpace.X = buttonStripContentSpace.X - currentButtonStripStyle.Padding.Left;
					buttonStripSpace.Width = (contentRect.X + contentRect.Width) - buttonStripSpace.X;
					buttonStripSpace.Height = size.Height + (currentButtonStripStyle.Padding.Top + currentButtonStripStyle.Padding.Bottom);
				}
			}
		}

		protected Size UpdateCommandButtonSize(CommandButton cmdButton)
		{
			if (cmdButton != null)
			{
				// Hidden buttons get empty sizes. A visible one becomes ContentSize plus
				// btnPadding in each direction, for example 10x10 to 14x14, and that size is
				// returned.
				cmdButton.ContentSize = Size.Empty;
				cmdButton.Size = Size.Empty;
				if (cmdButton.Visible)
				{
					cmdButton.ContentSize = currentButtonFormatStyle.ContentSize;
                    cmdButton.Size = new Size(cmdButton.ContentSize.Width + btnPadding,
						cmdButton.ContentSize.Height + btnPadding);

					return cmdButton.Size;
				}
			}

			return Size.Empty;
		}

		protected virtual SizeF UpdateContentSize()
		{
			// The height is the largest of the button bar height, the measured text height and 18;
			// the width is clientRect's width.
			SizeF actualSize = new SizeF(clientRect.Width, 0);
			UpdateFormatStyle();

			if (IsThereVisibleButtons() && currentButtonFormatStyle.Visibility != CommandButtonVisibility.BeforeText)
			{
				UpdateCurrentButtonStripStyle();
				UpdateButtonFormatStyle();
				Size buttonBarSize = Size.Empty;

				// Bar height is the content height plus btnPadding plus the strip's vertical
				// padding, for example 10 + 4 + 0 = 14.
				buttonBarSize.Height = currentButtonFormatStyle.ContentSize.Height + btnPadding + (currentButtonStripStyle.Padding.Top + currentButtonStripStyle.Padding.Bottom);
				if (actualSize.Height < buttonBarSize.Height)
				{
					actualSize.Height = buttonBarSize.Height;
				}
			}

			string text = Text;
			// A placeholder string keeps an empty Text from measuring zero height.
			if (string.IsNullOrEmpty(text))
			{
				text = "DropDownControl";
			}
			// A 2x2 bitmap supplies a Graphics for measuring outside a paint call.
			Bitmap bmp = new Bitmap(2,2);
			Graphics g = Graphics.FromImage(bmp);
			textSize = GetTextSize(g, text, this.currentFormatStyle.Font, 1);
			g.Dispose();
			bmp.Dispose();
			if (actualSize.Height < textSize.Height)
			{
				actualSize.Height = (int)textSize.Height;
			}

			// Example: a 14-pixel button bar and 15-pixel text give 15, which this floor raises to
			// 18.
			if (actualSize.Height < 18)
			{
				actualSize.Height = 18;
			}

			return actualSize;
		}

		protected override void UpdateControlFromStyle(StyleAction action)
		{
			SizeF preferedSize = SizeF.Empty;
			// Recreate and Update both set Height to the computed size and relayout, with Recreate
			// rebuilding the handle first; any other action only repaints.
			switch (action)
			{
				case StyleAction.Recreate:
					RecreateHandle();
					preferedSize = UpdateControlSize();
					Height = (int)preferedSize.Height;
					UpdateLayout();
					UpdateControlInDesigner();
					break;
				case StyleAction.Update:
					preferedSize = UpdateControlSize();
					Height = (int)preferedSize.Height;
					UpdateLayout();
					UpdateControlInDesigner();
					break;
				default:
					Invalidate();
					break;
			}
		}

		private SizeF UpdateControlSize()
		{
			SizeF bSize = UpdateContentSize();
			// Width comes from displayRect; only the height is computed.
			bSize.Width = displayRect.Width;
			// Border allowance is 4 pixels when every corner is square, otherwise the corner
			// radius. Example: content height 18 with square corners gives 22.
			if (currentFormatStyle.BorderCornerShape.IsAllSquared)
			{
				bSize.Height += 4;
			}
			else
			{
				bSize.Height += currentFormatStyle.BorderCornerRadius;
			}
			
			return bSize;
		}

		protected void UpdateCurrentButtonStripStyle()
		{
			#region Update Button Strip

			// Rebuilt from scratch so theme, focus and hover changes show up. The themed path
			// ignores ButtonStripStyle entirely.
			currentButtonStripStyle.Reset();
			if (UseTheme)
			{
				SetThemedButtonStripStyle();
			}
			else
			{
				SetDefaultButtonStripStyle();
				SetButtonStripStyle();
			}

			#endregion
		}

		/// <summary>
		/// Updates control items according to defined properties
		/// </summary>
		public override void UpdateLayout()
		{
			base.UpdateLayout();

			// Layout runs only while allowUpdate is zero; Invalidate is called either way.
			if (allowUpdate == 0)
			{
				// Everything is cleared first. IsVisible relies on the button bounds reset here
				// for buttons that the strip layout then skips.
				buttonStripSpace = RectangleF.Empty;
				buttonStripContentSpace = RectangleF.Empty;
				contentRect = RectangleF.Empty;
				imgRect = RectangleF.Empty;
				textRect = RectangleF.Empty;

				foreach (CommandButton cmdButton in this.Buttons)
				{
					cmdButton.Bounds = Rectangle.Empty;
				}

				// Content starts one pixel below the client top and takes its height from
				// UpdateContentSize.
				contentRect.Location = new PointF(clientRect.X, clientRect.Y + 1);
				contentRect.Size = UpdateContentSize();

				// The strip layout must come before the text layout, which cuts textRect at
				// buttonStripSpace.X.
				this.UpdateButtonStripLayout();
				this.UpdateTextLayout();
			}

			this.Invalidate();
		}

		protected virtual void UpdateTextLayout()
		{
			string text = Text;
			if (string.IsNullOrEmpty(text))
			{
				text = "DropDownControl";
			}
			Bitmap bmp = new Bitmap(2, 2);
			Graphics g = Graphics.FromImage(bmp);
			textSize = GetTextSize(g, text, this.currentFormatStyle.Font, 1);
			g.Dispose();
			bmp.Dispose();

			textRect = contentRect;
			// The text width ends at the strip's left edge. Example: contentRect X=0 with the
			// strip at 68 gives a text width of 68.
			if (!buttonStripSpace.IsEmpty)
			{
				textRect.Width = buttonStripSpace.X - textRect.X;
			}
		}

		#endregion

		// Properties
		#region Properties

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
				// Null and the current instance are ignored, so this style cannot be cleared; the
				// StyleChanged subscription moves to the new object. The assignment does not
				// itself trigger a layout.
				if (value != null && _buttonFormatStyle != value)
				{
					if (_buttonFormatStyle != null)
					{
						_buttonFormatStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);
					}
					_buttonFormatStyle = value;
					if (_buttonFormatStyle != null)
					{
						_buttonFormatStyle.StyleChanged += new StyleEventHandler(OnStyleChanged);
					}
				}
			}
		}

		/// <summary>
		/// Defines the image list for contained command buttons. 
		/// </summary>
		/// <remarks>
		/// If the <see cref="CommandButton.Image"/> for the <see cref="CommandButton"/> is set, it will be used instead  
		/// of the image set here.
		/// </remarks>
		[Category("Appearance")]
		[DefaultValue(null)]
		[Description("Defines the image list for contained command buttons.")]
		public ImageList ButtonImageList
		{
			get
			{
				return _buttonImageList;
			}
			set
			{
				// Changing the list relays out; assigning the same instance again does nothing.
				if (_buttonImageList != value)
				{
					_buttonImageList = value;
					this.UpdateLayout();
				}
			}
		}

		/// <summary>
		/// Gets the collection of buttons.
		/// </summary>
		[Category("Behavior")]
		[Description("Gets the collection of buttons.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CommandButtonCollection Buttons
		{
			get
			{
				return _buttons;
			}
		}

		/// <summary>
		/// Gets the bounds of the space reserved for buttons.
		/// </summary>
		[Browsable(false)]
		[Description("Gets the bounds of the space reserved for buttons.")]
		public RectangleF ButtonStripSpace
		{
			get
			{
				// Empty when no strip is laid out, as in BeforeText mode or with no visible
				// buttons.
				return buttonStripSpace;
			}
		}

		/// <summary>
		/// Gets or sets the drawing style of control button strip.
		/// </summary>
		[Category("ButtonStrip Style")]
		[Description("Gets or sets the drawing style of control button strip.")]
		public ControlStripStyle ButtonStripStyle
		{
			get
			{
				return _buttonStripStyle;
			}
			set
			{
				if (value != null && _buttonStripStyle != value)
				{
					if (_buttonStripStyle != null)
					{
						_buttonStripStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);
					}
					_buttonStripStyle = value;
					if (_buttonStripStyle != null)
					{
						_buttonStripStyle.StyleChanged += new StyleEventHandler(OnStyleChanged);
					}
				}
			}
		}

		/// <summary>
		/// Gets the bounds of the space reserved for control content.
		/// </summary>
		[Browsable(false)]
		[Description("Gets the bounds of the space reserved for control content.")]
		public RectangleF ContentRect
		{
			get
			{
				// Set by UpdateLayout: starts one pixel below the client top and has the height
				// from UpdateContentSize.
				return contentRect;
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

		[Category("Behavior")]
		[DefaultValue(false)]
		[Description("Determines whether the drop down window is expanded or not.")]
		public bool Expanded
		{
			get
			{
				return _expanded;
			}
			set
			{
				// Only an actual change calls ProcessDropDownButton, so assigning the current
				// value has no effect.
				if (_expanded != value)
				{
					_expanded = value;
					ProcessDropDownButton();
				}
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
		/// Gets the bounds of the image.
		/// </summary>
		[Browsable(false)]
		[Description("Gets the bounds of the image.")]
		public RectangleF ImageRect
		{
			get
			{
				return imgRect;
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
		/// Determines whether the drop down button is visible.
		/// </summary>
		[Category("Appearance")]
		[Description("Determines whether the drop down button is visible.")]
		[DefaultValue(true)]
		public bool ShowDropDownButton
		{
			get
			{
				return _showDropDownButton;
			}
			set
			{
				if (_showDropDownButton != value)
				{
					// The handle is recreated before the field changes, and then the Arrow button
					// is added or removed through the cancellable collection events.
					RecreateHandle();
					_showDropDownButton = value;
					if (_showDropDownButton)
					{
						CreateDefaultButtons();
					}
					else
					{
						RemoveDefaultButtons();
					}
					UpdateLayout();
					UpdateControlInDesigner();
				}
			}
		}

		/// <summary>
		/// Gets the bounds of the text.
		/// </summary>
		[Browsable(false)]
		[Description("Gets the bounds of the text.")]
		public RectangleF TextRect
		{
			get
			{
				// Runs from the content's left edge to the button strip, or across the full
				// content width when no strip is laid out.
				return textRect;
			}
		}

		#endregion
	}
}
