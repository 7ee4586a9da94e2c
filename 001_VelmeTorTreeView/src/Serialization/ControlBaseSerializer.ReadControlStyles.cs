/*
 * Turns XML attributes into control settings. SetControlAtt reads a control-type attribute, builds
 * that control and passes the same reader to a setter for its type. SetContentControlAtt copies
 * settings from one built control onto another of exactly the same type. Each Set...StyleAtt pair
 * has a dispatcher, which picks a style object on a control or list item by attribute name or
 * type, and a reader, which walks the current element's attributes and assigns the recognised ones
 * to that style. Every type test uses exact GetType() equality, so subclasses of the listed
 * controls match no branch and are left unchanged.
 */
using System;
using System.Drawing;
using System.Xml;
using VelmeTor.TreeView.Style;
using VelmeTor.TreeView.Controls;
using VelmeTor.TreeView.Controls.Style;
using VelmeTor.TreeView.Tree.Style;
using VelmeTor.TreeView.Tree;

namespace VelmeTor.TreeView.Serialization
{
	public partial class ControlBaseSerializer
	{
		#region Methods

		/// <summary>
		/// Copies settings from ctrl onto contentCtrl by choosing the overload that matches their
		/// shared runtime type. Both arguments must be exactly the same listed type. A mismatched
		/// pair, such as a library CheckBox with a System.Windows.Forms.CheckBox, or any type not
		/// listed, copies nothing and raises no error.
		/// </summary>
		protected void SetContentControlAtt(System.Windows.Forms.Control contentCtrl, System.Windows.Forms.Control ctrl)
		{
			// A null source is a no-op. contentCtrl is dereferenced without a check once ctrl is
			// non-null, so callers must not pass a null target.
			if (ctrl != null)
			{
				// The unqualified names resolve through this file's using directives, not
				// System.Windows.Forms, which is not imported. So the first eight branches handle
				// the library's controls and the last four handle the fully qualified framework
				// controls of the same short name.
				if (contentCtrl.GetType() == typeof(CheckBox) && ctrl.GetType() == typeof(CheckBox))
				{
					this.SetIUCheckBoxAtt((CheckBox)contentCtrl, (CheckBox)ctrl);
				}
				else if (contentCtrl.GetType() == typeof(ComboBox) && ctrl.GetType() == typeof(ComboBox))
				{
					this.SetIUComboBoxAtt((ComboBox)contentCtrl, (ComboBox)ctrl);
				}
				else if (contentCtrl.GetType() == typeof(DateTimePicker) && ctrl.GetType() == typeof(DateTimePicker))
				{
					this.SetIUDateTimePickerAtt((DateTimePicker)contentCtrl, (DateTimePicker)ctrl);
				}
				else if (contentCtrl.GetType() == typeof(ListControl) && ctrl.GetType() == typeof(ListControl))
				{
					this.SetIUListControlAtt((ListControl)contentCtrl, (ListControl)ctrl);
				}
				else if (contentCtrl.GetType() == typeof(MonthCalendar) && ctrl.GetType() == typeof(MonthCalendar))
				{
					this.SetIUMonthCalendarAtt((MonthCalendar)contentCtrl, (MonthCalendar)ctrl);
				}
				else if (contentCtrl.GetType() == typeof(NumericUpDown) && ctrl.GetType() == typeof(NumericUpDown))
				{
					this.SetIUNumericUpDownAtt((NumericUpDown)contentCtrl, (NumericUpDown)ctrl);
				}
				else if (contentCtrl.GetType() == typeof(ProgressBar) && ctrl.GetType() == typeof(ProgressBar))
				{
					this.SetIUProgressBarAtt((ProgressBar)contentCtrl, (ProgressBar)ctrl);
				}
				else if (contentCtrl.GetType() == typeof(TextControl) && ctrl.GetType() == typeof(TextControl))
				{
					this.SetIUTextControlAtt((TextControl)contentCtrl, (TextControl)ctrl);
				}
				else if (contentCtrl.GetType() == typeof(System.Windows.Forms.Button) && ctrl.GetType() == typeof(System.Windows.Forms.Button))
				{
					this.SetButtonAtt((System.Windows.Forms.Button)contentCtrl, (System.Windows.Forms.Button)ctrl);
				}
				else if (contentCtrl.GetType() == typeof(System.Windows.Forms.CheckBox) && ctrl.GetType() == typeof(System.Windows.Forms.CheckBox))
				{
					this.SetCheckBoxAtt((System.Windows.Forms.CheckBox)contentCtrl, (System.Windows.Forms.CheckBox)ctrl);
				}
				else if (contentCtrl.GetType() == typeof(System.Windows.Forms.ProgressBar) && ctrl.GetType() == typeof(System.Windows.Forms.ProgressBar))
				{
					this.SetProgressBarAtt((System.Windows.Forms.ProgressBar)contentCtrl, (System.Windows.Forms.ProgressBar)ctrl);
				}
				else if (contentCtrl.GetType() == typeof(System.Windows.Forms.TextBox) && ctrl.GetType() == typeof(System.Windows.Forms.TextBox))
				{
					this.SetTextBoxAtt((System.Windows.Forms.TextBox)contentCtrl, (System.Windows.Forms.TextBox)ctrl);
				}
			}
		}

		/// <summary>
		/// Builds a control from the type attribute of the element the reader is on, then lets the
		/// type-specific setter read that element's other attributes. It returns null when there
		/// are no attributes, no type attribute, or an unrecognised type value. In that case no
		/// setter runs.
		/// </summary>
		protected System.Windows.Forms.Control SetControlAtt(XmlTextReader reader)
		{
			System.Windows.Forms.Control result = null;
			if (reader.HasAttributes)
			{
				// The scan stops at the first type attribute whose value is recognised. If a type
				// attribute holds an unknown value, the loop keeps scanning the remaining
				// attributes instead of giving up.
				while ((result == null) && reader.MoveToNextAttribute())
				{
					// Only the attribute name is lowercased. ctrlTypeAtt must therefore be all
					// lowercase to ever match, and any casing of the name in the XML is accepted.
					if (reader.Name.ToLower() == ctrlTypeAtt)
					{
						// Values are matched exactly and with case. For example, "TextBox" creates
						// a System.Windows.Forms.TextBox, while "textbox" or " TextBox" falls to
						// default and leaves result null. The prefixed strings select the
						// library's controls and the bare names select the framework ones.
						switch (reader.Value)
						{
							case "Vega CheckBox":
								result = new CheckBox();
								break;
							case "Vega ComboBox":
								result = new ComboBox();
								break;
							case "Vega DateTimePicker":
								result = new DateTimePicker();
								break;
							case "Vega ListControl":
								result = new ListControl();
								break;
							case "Vega MonthCalendar":
								result = new MonthCalendar();
								break;
							case "Vega NumericUpDown":
								result = new NumericUpDown();
								break;
							case "Vega ProgressBar":
								result = new ProgressBar();
								break;
							case "Vega TextControl":
								result = new TextControl();
								break;
							case "Button":
								result = new System.Windows.Forms.Button();
								break;
							case "CheckBox":
								result = new System.Windows.Forms.CheckBox();
								break;
							case "ProgressBar":
								result = new System.Windows.Forms.ProgressBar();
								break;
							case "TextBox":
								result = new System.Windows.Forms.TextBox();
								break;
							// An unknown type value creates nothing here. The while condition then
							// continues with the next attribute.
							default:
								break;
						}
					}
				}
				// From here on, the control type is known, and each branch returns as soon as its
				// setter has run.
				if (result != null)
				{
					// The scan above left the reader on the type attribute or past it. Rewinding
					// lets the setter reach attributes that came before the type attribute in the
					// element.
					reader.MoveToFirstAttribute();
					// The order of these checks mirrors the switch above. Because each test is
					// exact type equality, at most one branch can run for a given result.
					if (result.GetType() == typeof(CheckBox))
					{
						this.SetIUCheckBoxAtt((CheckBox)result, reader);
						return result;
					}
					if (result.GetType() == typeof(ComboBox))
					{
						this.SetIUComboBoxAtt((ComboBox)result, reader);
						return result;
					}
					if (result.GetType() == typeof(DateTimePicker))
					{
						this.SetIUDateTimePickerAtt((DateTimePicker)result, reader);
						return result;
					}
					if (result.GetType() == typeof(ListControl))
					{
						this.SetIUListControlAtt((ListControl)result, reader);
						return result;
					}
					if (result.GetType() == typeof(MonthCalendar))
					{
						this.SetIUMonthCalendarAtt((MonthCalendar)result, reader);
						return result;
					}
					if (result.GetType() == typeof(NumericUpDown))
					{
						this.SetIUNumericUpDownAtt((NumericUpDown)result, reader);
						return result;
					}
					if (result.GetType() == typeof(ProgressBar))
					{
						this.SetIUProgressBarAtt((ProgressBar)result, reader);
						return result;
					}
					if (result.GetType() == typeof(TextControl))
					{
						this.SetIUTextControlAtt((TextControl)result, reader);
						return result;
					}
					if (result.GetType() == typeof(System.Windows.Forms.Button))
					{
						this.SetButtonAtt((System.Windows.Forms.Button)result, reader);
						return result;
					}
					if (result.GetType() == typeof(System.Windows.Forms.CheckBox))
					{
						this.SetCheckBoxAtt((System.Windows.Forms.CheckBox)result, reader);
						return result;
					}
					if (result.GetType() == typeof(System.Windows.Forms.ProgressBar))
					{
						this.SetProgressBarAtt((System.Windows.Forms.ProgressBar)result, reader);
						return result;
					}
					if (result.GetType() == typeof(System.Windows.Forms.TextBox))
					{
						this.SetTextBoxAtt((System.Windows.Forms.TextBox)result, reader);
						return result;
					}
				}
			}
			// Reached with null when nothing was created, or with a control of none of the checked
			// types. The switch above creates no such control.
			return result;
		}

		/// <summary>
		/// Fills a plain control colour style from every attribute of the current element. Names
		/// are lowercased before matching, and unknown attributes are ignored. When the loop ends,
		/// MoveToNextAttribute has returned false, which leaves the reader on the last attribute,
		/// not on the element.
		/// </summary>
		protected void SetControlColorStyleAtt(ControlColorStyle cStyle, XmlTextReader reader)
		{
			if (reader.HasAttributes)
			{
				while (reader.MoveToNextAttribute())
				{
					// Each case label must be lowercase because it is compared with the lowercased
					// name. The literal "backcolor" and the constants are matched the same way.
					switch (reader.Name.ToLower())
					{
						case "backcolor":
							cStyle.BackColor = GetStyleColor(reader.Value);
							break;
						case styleBackFadeColorAtt:
							cStyle.BackFadeColor = GetStyleColor(reader.Value);
							break;
						case styleBackImageAtt:
							// Images are stored as text in the attribute and turned back into an
							// image by ControlBase.StringToImage.
							cStyle.BackImage = ControlBase.StringToImage(reader.Value);
							break;
						case styleBorderColorAtt:
							cStyle.BorderColor = GetStyleColor(reader.Value);
							break;
						case styleFillStyleAtt:
							cStyle.FillStyle = this.GetFillStyle(reader.Value);
							break;
						case styleFocusFrameColorAtt:
							cStyle.FocusFrameColor = GetStyleColor(reader.Value);
							break;
						case styleTextColorAtt:
							cStyle.TextColor = GetStyleColor(reader.Value);
							break;
						case styleTextShadowColorAtt:
							cStyle.TextShadowColor = GetStyleColor(reader.Value);
							break;
						case styleTransparencyAtt:
							// Convert.ToInt32 parses plain integer text, so "40" gives 40. Text
							// such as "40.5" or "abc" throws FormatException, and a value beyond
							// Int32 throws OverflowException. Either exception stops the read of
							// the remaining attributes.
							cStyle.Transparency = Convert.ToInt32(reader.Value);
							break;
						case styleTransparencyLevelAtt:
							cStyle.TransparencyLevel = GetTransparencyLevel(reader.Value);
							break;
						default:
							break;
					}
				}
			}
		}

		/// <summary>
		/// Chooses which of a calendar's date-cell colour styles to fill, keyed by the element name
		/// passed in attName. That name is matched exactly and is not lowercased. A non-calendar
		/// control, a null control or an unknown name reads nothing and leaves the reader where it
		/// was.
		/// </summary>
		protected void SetControlColorStyleAtt(System.Windows.Forms.Control ctrl, XmlTextReader reader, string attName)
		{
			if (ctrl != null)
			{
				switch (attName)
				{
					case ctrlHoverDateStyleAtt:
						if (ctrl.GetType() == typeof(MonthCalendar))
						{
							this.SetControlColorStyleAtt((ctrl as MonthCalendar).HoverDateStyle, reader);
						}
						break;
					case ctrlNormalDateStyleAtt:
						if (ctrl.GetType() == typeof(MonthCalendar))
						{
							this.SetControlColorStyleAtt((ctrl as MonthCalendar).NormalDateStyle, reader);
						}
						break;
					case ctrlSelectedDateStyleAtt:
						if (ctrl.GetType() == typeof(MonthCalendar))
						{
							this.SetControlColorStyleAtt((ctrl as MonthCalendar).SelectedDateStyle, reader);
						}
						break;
					case ctrlTodayDateStyleAtt:
						if (ctrl.GetType() == typeof(MonthCalendar))
						{
							this.SetControlColorStyleAtt((ctrl as MonthCalendar).TodayDateStyle, reader);
						}
						break;
					case ctrlTrailingDateStyleAtt:
						if (ctrl.GetType() == typeof(MonthCalendar))
						{
							this.SetControlColorStyleAtt((ctrl as MonthCalendar).TrailingDateStyle, reader);
						}
						break;
					default:
						break;
				}
			}
		}

		/// <summary>
		/// Reads layout and font settings into a control format style, following the same attribute
		/// walk as the colour reader above.
		/// </summary>
		protected void SetControlFormatStyleAtt(ControlFormatStyle fStyle, XmlTextReader reader)
		{
			if (reader.HasAttributes)
			{
				while (reader.MoveToNextAttribute())
				{
					switch (reader.Name.ToLower())
					{
						case formatBorderCornerRadiusAtt:
							fStyle.BorderCornerRadius = Convert.ToInt32(reader.Value);
							break;
						// One attribute value supplies all four corners. GetCornerShape is called
						// with indexes 0 to 3, which this code assigns to top-left, top-right,
						// bottom-right and bottom-left, so the value is read clockwise from the
						// top-left.
						case formatBorderCornerShapeAtt:
							fStyle.BorderCornerShape.TopLeft = GetCornerShape(reader.Value, 0);
							fStyle.BorderCornerShape.TopRight = GetCornerShape(reader.Value, 1);
							fStyle.BorderCornerShape.BottomRight = GetCornerShape(reader.Value, 2);
							fStyle.BorderCornerShape.BottomLeft = GetCornerShape(reader.Value, 3);
							break;
						case formatBorderLineStyleAtt:
							fStyle.BorderLineStyle = GetLineStyle(reader.Value);
							break;
						case formatBorderVisibilityAtt:
							fStyle.BorderVisibility = GetBorderVisibility(reader.Value);
							break;
						case formatFontAtt:
							fStyle.Font = ControlBase.GetFontAtt(reader.Value);
							break;
						case "textalign":
							fStyle.TextAlign = GetTextAlignment(reader.Value);
							break;
						case formatTextRenderingAtt:
							fStyle.TextRendering = GetTextRendering(reader.Value);
							break;
						default:
							break;
					}
				}
			}
		}

		/// <summary>
		/// Reads a header colour style. Its attributes match those of the plain control colour
		/// reader except for focus-frame colour, which is not read here.
		/// </summary>
		protected void SetControlHeaderColorStyleAtt(ControlHeaderColorStyle cStyle, XmlTextReader reader)
		{
			if (reader.HasAttributes)
			{
				while (reader.MoveToNextAttribute())
				{
					switch (reader.Name.ToLower())
					{
						case "backcolor":
							cStyle.BackColor = GetStyleColor(reader.Value);
							break;
						case styleBackFadeColorAtt:
							cStyle.BackFadeColor = GetStyleColor(reader.Value);
							break;
						case styleBackImageAtt:
							cStyle.BackImage = ControlBase.StringToImage(reader.Value);
							break;
						case styleBorderColorAtt:
							cStyle.BorderColor = GetStyleColor(reader.Value);
							break;
						case styleFillStyleAtt:
							cStyle.FillStyle = this.GetFillStyle(reader.Value);
							break;
						case styleTextColorAtt:
							cStyle.TextColor = GetStyleColor(reader.Value);
							break;
						case styleTextShadowColorAtt:
							cStyle.TextShadowColor = GetStyleColor(reader.Value);
							break;
						case styleTransparencyAtt:
							cStyle.Transparency = Convert.ToInt32(reader.Value);
							break;
						case styleTransparencyLevelAtt:
							cStyle.TransparencyLevel = GetTransparencyLevel(reader.Value);
							break;
						default:
							break;
					}
				}
			}
		}

		/// <summary>
		/// Chooses among a calendar's five header colour styles by the exact element name in
		/// attName. Controls other than a calendar, and unknown names, are ignored without touching
		/// the reader.
		/// </summary>
		protected void SetControlHeaderColorStyleAtt(System.Windows.Forms.Control ctrl, XmlTextReader reader, string attName)
		{
			if (ctrl != null)
			{
				switch (attName)
				{
					case ctrlDisabledHeaderStyleAtt:
						if (ctrl.GetType() == typeof(MonthCalendar))
						{
							this.SetControlHeaderColorStyleAtt((ctrl as MonthCalendar).DisabledHeaderStyle, reader);
						}
						break;
					case ctrlHoverHeaderStyleAtt:
						if (ctrl.GetType() == typeof(MonthCalendar))
						{
							this.SetControlHeaderColorStyleAtt((ctrl as MonthCalendar).HoverHeaderStyle, reader);
						}
						break;
					case ctrlNormalHeaderStyleAtt:
						if (ctrl.GetType() == typeof(MonthCalendar))
						{
							this.SetControlHeaderColorStyleAtt((ctrl as MonthCalendar).NormalHeaderStyle, reader);
						}
						break;
					case ctrlSelectedHeaderStyleAtt:
						if (ctrl.GetType() == typeof(MonthCalendar))
						{
							this.SetControlHeaderColorStyleAtt((ctrl as MonthCalendar).SelectedHeaderStyle, reader);
						}
						break;
					case ctrlMonthHeaderStyleAtt:
						if (ctrl.GetType() == typeof(MonthCalendar))
						{
							this.SetControlHeaderColorStyleAtt((ctrl as MonthCalendar).MonthHeaderStyle, reader);
						}
						break;
					default:
						break;
				}
			}
		}

		/// <summary>
		/// Reads a header format style. Compared with the plain control format reader, it also
		/// takes content spacing and padding.
		/// </summary>
		protected void SetControlHeaderFormatStyleAtt(ControlHeaderFormatStyle fStyle, XmlTextReader reader)
		{
			if (reader.HasAttributes)
			{
				while (reader.MoveToNextAttribute())
				{
					switch (reader.Name.ToLower())
					{
						case formatBorderCornerRadiusAtt:
							fStyle.BorderCornerRadius = Convert.ToInt32(reader.Value);
							break;
						case formatBorderCornerShapeAtt:
							fStyle.BorderCornerShape.TopLeft = GetCornerShape(reader.Value, 0);
							fStyle.BorderCornerShape.TopRight = GetCornerShape(reader.Value, 1);
							fStyle.BorderCornerShape.BottomRight = GetCornerShape(reader.Value, 2);
							fStyle.BorderCornerShape.BottomLeft = GetCornerShape(reader.Value, 3);
							break;
						case formatBorderLineStyleAtt:
							fStyle.BorderLineStyle = GetLineStyle(reader.Value);
							break;
						case formatBorderVisibilityAtt:
							fStyle.BorderVisibility = GetBorderVisibility(reader.Value);
							break;
						case formatContentSpacingAtt:
							fStyle.ContentSpacing = Convert.ToInt32(reader.Value);
							break;
						case formatFontAtt:
							fStyle.Font = ControlBase.GetFontAtt(reader.Value);
							break;
						// Padding text is parsed by ControlBase.GetPadding, the same helper the
						// item and strip readers use.
						case "padding":
							fStyle.Padding = ControlBase.GetPadding(reader.Value);
							break;
						case "textalign":
							fStyle.TextAlign = GetTextAlignment(reader.Value);
							break;
						case formatTextRenderingAtt:
							fStyle.TextRendering = GetTextRendering(reader.Value);
							break;
						default:
							break;
					}
				}
			}
		}

		/// <summary>
		/// Header layout exists only on the calendar, so a calendar is the only control type whose
		/// attributes are read here.
		/// </summary>
		protected void SetControlHeaderFormatStyleAtt(System.Windows.Forms.Control ctrl, XmlTextReader reader)
		{
			if ((ctrl != null) && (ctrl.GetType() == typeof(MonthCalendar)))
			{
				this.SetControlHeaderFormatStyleAtt((ctrl as MonthCalendar).HeaderFormatStyle, reader);
			}
		}

		/// <summary>
		/// Reads a list item colour style. It takes the same attributes as the control colour
		/// reader and adds an underline colour.
		/// </summary>
		protected void SetControlItemColorStyleAtt(ListItemColorStyle cStyle, XmlTextReader reader)
		{
			if (reader.HasAttributes)
			{
				while (reader.MoveToNextAttribute())
				{
					switch (reader.Name.ToLower())
					{
						case "backcolor":
							cStyle.BackColor = GetStyleColor(reader.Value);
							break;
						case styleBackFadeColorAtt:
							cStyle.BackFadeColor = GetStyleColor(reader.Value);
							break;
						case styleBackImageAtt:
							cStyle.BackImage = ControlBase.StringToImage(reader.Value);
							break;
						case styleBorderColorAtt:
							cStyle.BorderColor = GetStyleColor(reader.Value);
							break;
						case styleFillStyleAtt:
							cStyle.FillStyle = GetFillStyle(reader.Value);
							break;
						case styleFocusFrameColorAtt:
							cStyle.FocusFrameColor = GetStyleColor(reader.Value);
							break;
						case styleTextColorAtt:
							cStyle.TextColor = GetStyleColor(reader.Value);
							break;
						case styleTextShadowColorAtt:
							cStyle.TextShadowColor = GetStyleColor(reader.Value);
							break;
						case styleTransparencyAtt:
							cStyle.Transparency = Convert.ToInt32(reader.Value);
							break;
						case styleTransparencyLevelAtt:
							cStyle.TransparencyLevel = GetTransparencyLevel(reader.Value);
							break;
						case styleUnderlineColorAtt:
							cStyle.UnderlineColor = GetStyleColor(reader.Value);
							break;
						default:
							break;
					}
				}
			}
		}

		/// <summary>
		/// Accepts either a whole list or a single list item as object. A ListControl has its
		/// list-wide ...ItemStyle properties filled, and a ListControlItem has its own ...Style
		/// properties filled, so one element name can target either level. A null object, any other
		/// type or an unknown attName is ignored.
		/// </summary>
		protected void SetControlItemColorStyleAtt(object obj, XmlTextReader reader, string attName)
		{
			if (obj != null)
			{
				switch (attName)
				{
					case ctrlDisabledItemStyleAtt:
						if (obj.GetType() == typeof(ListControl))
						{
							this.SetControlItemColorStyleAtt((obj as ListControl).DisabledItemStyle, reader);
						}
						else if (obj.GetType() == typeof(ListControlItem))
						{
							this.SetControlItemColorStyleAtt((obj as ListControlItem).DisabledStyle, reader);
						}
						break;
					case ctrlHoverItemStyleAtt:
						if (obj.GetType() == typeof(ListControl))
						{
							this.SetControlItemColorStyleAtt((obj as ListControl).HoverItemStyle, reader);
						}
						else if (obj.GetType() == typeof(ListControlItem))
						{
							this.SetControlItemColorStyleAtt((obj as ListControlItem).HoverStyle, reader);
						}
						break;
					case ctrlNormalItemStyleAtt:
						if (obj.GetType() == typeof(ListControl))
						{
							this.SetControlItemColorStyleAtt((obj as ListControl).NormalItemStyle, reader);
						}
						else if (obj.GetType() == typeof(ListControlItem))
						{
							this.SetControlItemColorStyleAtt((obj as ListControlItem).NormalStyle, reader);
						}
						break;
					case ctrlSelectedItemStyleAtt:
						if (obj.GetType() == typeof(ListControl))
						{
							this.SetControlItemColorStyleAtt((obj as ListControl).SelectedItemStyle, reader);
						}
						else if (obj.GetType() == typeof(ListControlItem))
						{
							this.SetControlItemColorStyleAtt((obj as ListControlItem).SelectedStyle, reader);
						}
						break;
					default:
						break;
				}
			}
		}

		/// <summary>
		/// Reads a list item format style. This is the widest format reader, adding image scale
		/// factor, image size and underline style to the header format attributes.
		/// </summary>
		protected void SetControlItemFormatStyleAtt(ListItemFormatStyle fStyle, XmlTextReader reader)
		{
			if (reader.HasAttributes)
			{
				while (reader.MoveToNextAttribute())
				{
					switch (reader.Name.ToLower())
					{
						case formatBorderCornerRadiusAtt:
							fStyle.BorderCornerRadius = Convert.ToInt32(reader.Value);
							break;
						case formatBorderCornerShapeAtt:
							fStyle.BorderCornerShape.TopLeft = GetCornerShape(reader.Value, 0);
							fStyle.BorderCornerShape.TopRight = GetCornerShape(reader.Value, 1);
							fStyle.BorderCornerShape.BottomRight = GetCornerShape(reader.Value, 2);
							fStyle.BorderCornerShape.BottomLeft = GetCornerShape(reader.Value, 3);
							break;
						case formatBorderLineStyleAtt:
							fStyle.BorderLineStyle = GetLineStyle(reader.Value);
							break;
						case formatBorderVisibilityAtt:
							fStyle.BorderVisibility = GetBorderVisibility(reader.Value);
							break;
						case formatContentSpacingAtt:
							fStyle.ContentSpacing = Convert.ToInt32(reader.Value);
							break;
						case formatFontAtt:
							fStyle.Font = ControlBase.GetFontAtt(reader.Value);
							break;
						// The scale factor is parsed as a point by GetPoint, while the image size
						// is parsed by GetSize.
						case formatImageScaleFactorAtt:
							fStyle.ImageScaleFactor = GetPoint(reader.Value);
							break;
						case formatImageSizeAtt:
							fStyle.ImageSize = GetSize(reader.Value);
							break;
						case "padding":
							fStyle.Padding = ControlBase.GetPadding(reader.Value);
							break;
						case "textalign":
							fStyle.TextAlign = GetTextAlignment(reader.Value);
							break;
						case formatTextRenderingAtt:
							fStyle.TextRendering = GetTextRendering(reader.Value);
							break;
						// The underline style reuses GetLineStyle, the same parser used for border
						// line style.
						case formatUnderlineStyleAtt:
							fStyle.UnderlineStyle = GetLineStyle(reader.Value);
							break;
						default:
							break;
					}
				}
			}
		}

		/// <summary>
		/// Item format has no per-name variants. A ListControl gets its ItemFormatStyle filled, a
		/// ListControlItem gets its FormatStyle filled, and any other object is ignored.
		/// </summary>
		protected void SetControlItemFormatStyleAtt(object obj, XmlTextReader reader)
		{
			if (obj != null)
			{
				if (obj.GetType() == typeof(ListControl))
				{
					this.SetControlItemFormatStyleAtt((obj as ListControl).ItemFormatStyle, reader);
				}
				else if (obj.GetType() == typeof(ListControlItem))
				{
					this.SetControlItemFormatStyleAtt((obj as ListControlItem).FormatStyle, reader);
				}
			}
		}

		/// <summary>
		/// Reads a button-strip style, which has fill, border, padding and transparency but no
		/// image, text or focus colours.
		/// </summary>
		protected void SetControlStripStyleAtt(ControlStripStyle style, XmlTextReader reader)
		{
			if (reader.HasAttributes)
			{
				while (reader.MoveToNextAttribute())
				{
					switch (reader.Name.ToLower())
					{
						// The literal names here are lowercase to match the lowercased attribute
						// name.
						case "backcolor":
							style.BackColor = GetStyleColor(reader.Value);
							break;
						case styleBackFadeColorAtt:
							style.BackFadeColor = GetStyleColor(reader.Value);
							break;
						case styleBorderColorAtt:
							style.BorderColor = GetStyleColor(reader.Value);
							break;
						case styleFillStyleAtt:
							style.FillStyle = GetFillStyle(reader.Value);
							break;
						case "padding":
							style.Padding = ControlBase.GetPadding(reader.Value);
							break;
						case styleTransparencyAtt:
							style.Transparency = Convert.ToInt32(reader.Value);
							break;
						case styleTransparencyLevelAtt:
							style.TransparencyLevel = GetTransparencyLevel(reader.Value);
							break;
						default:
							break;
					}
				}
			}
		}

		/// <summary>
		/// ComboBox, DateTimePicker and NumericUpDown have a button strip. All are the library's
		/// own types.
		/// </summary>
		protected void SetControlStripStyleAtt(System.Windows.Forms.Control ctrl, XmlTextReader reader)
		{
			if (ctrl != null)
			{
				if (ctrl.GetType() == typeof(ComboBox))
				{
					this.SetControlStripStyleAtt((ctrl as ComboBox).ButtonStripStyle, reader);
				}
				else if (ctrl.GetType() == typeof(DateTimePicker))
				{
					this.SetControlStripStyleAtt((ctrl as DateTimePicker).ButtonStripStyle, reader);
				}
				else if (ctrl.GetType() == typeof(NumericUpDown))
				{
					this.SetControlStripStyleAtt((ctrl as NumericUpDown).ButtonStripStyle, reader);
				}
			}
		}

		/// <summary>
		/// Reads the border of a calendar's date cells, written by SaveDateFormatStyle. Any other
		/// control type is ignored.
		/// </summary>
		protected void SetDateFormatStyleAtt(System.Windows.Forms.Control ctrl, XmlTextReader reader)
		{
			// All three conditions must hold. A null control, a control that is not exactly a
			// calendar, or an element without attributes leaves the calendar unchanged and the
			// reader unmoved.
			if ((ctrl != null) && (ctrl.GetType() == typeof(MonthCalendar)) && reader.HasAttributes)
			{
				// The fully qualified name picks the BorderStyle from the library's style
				// namespace. Only border attributes are recognised. Colour, font and text
				// attributes on this element fall to default and are skipped.
				VelmeTor.TreeView.Style.BorderStyle fStyle = (ctrl as MonthCalendar).DateFormatStyle;
				while (reader.MoveToNextAttribute())
				{
					switch (reader.Name.ToLower())
					{
						case formatBorderCornerRadiusAtt:
							fStyle.BorderCornerRadius = Convert.ToInt32(reader.Value);
							break;
						case formatBorderCornerShapeAtt:
							fStyle.BorderCornerShape.TopLeft = GetCornerShape(reader.Value, 0);
							fStyle.BorderCornerShape.TopRight = GetCornerShape(reader.Value, 1);
							fStyle.BorderCornerShape.BottomRight = GetCornerShape(reader.Value, 2);
							fStyle.BorderCornerShape.BottomLeft = GetCornerShape(reader.Value, 3);
							break;
						case formatBorderLineStyleAtt:
							fStyle.BorderLineStyle = GetLineStyle(reader.Value);
							break;
						case formatBorderVisibilityAtt:
							fStyle.BorderVisibility = GetBorderVisibility(reader.Value);
							break;
						default:
							break;
					}
				}
			}
		}

		/// <summary>
		/// Copies library check box settings from ctrl onto contentCtrl. Shared settings go first,
		/// through SetIUCommonCtrlAtt, and then the properties specific to a check box.
		/// </summary>
		private void SetIUCheckBoxAtt(CheckBox contentCtrl, CheckBox ctrl)
		{
			this.SetIUCommonCtrlAtt(contentCtrl, ctrl);
			contentCtrl.AutoCheck = ctrl.AutoCheck;
			contentCtrl.Checked = ctrl.Checked;
			// CheckState is written after Checked, so the last check-related value written comes
			// from ctrl.CheckState. For example, an indeterminate source is written as
			// Indeterminate after Checked has been set.
			contentCtrl.CheckState = ctrl.CheckState;
			contentCtrl.CheckButtonStyle = ctrl.CheckButtonStyle;
			contentCtrl.ThreeState = ctrl.ThreeState;
		}

		#endregion
	}
}
