using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml;

using VelmeTor.TreeView.Controls;
using VelmeTor.TreeView.Controls.Style;
using VelmeTor.TreeView.Style;
using VelmeTor.TreeView.Tree;
using VelmeTor.TreeView.Tree.Style;

using Button = System.Windows.Forms.Button;
using CheckBox = VelmeTor.TreeView.Controls.CheckBox;
using ComboBox = VelmeTor.TreeView.Controls.ComboBox;
using DateTimePicker = VelmeTor.TreeView.Controls.DateTimePicker;
using ListControl = VelmeTor.TreeView.Controls.ListControl;
using MonthCalendar = VelmeTor.TreeView.Controls.MonthCalendar;
using NumericUpDown = VelmeTor.TreeView.Controls.NumericUpDown;
using ProgressBar = VelmeTor.TreeView.Controls.ProgressBar;

namespace VelmeTor.TreeView.Serialization
{
	public partial class ControlBaseSerializer
	{
		#region save ControlBase
		/// <summary>
		/// True if any of the four header-button colour styles differs from its default. A null
		/// style counts as unchanged.
		/// </summary>
		bool IsCmdButtonColorStyleChanged(MonthCalendar ctrl)
		{
			if (ctrl.DisabledHeaderButtonStyle != null && ctrl.DisabledHeaderButtonStyle.IsStyleChanged())
				return true;
			if (ctrl.HoverHeaderButtonStyle != null && ctrl.HoverHeaderButtonStyle.IsStyleChanged())
				return true;
			if (ctrl.NormalHeaderButtonStyle != null && ctrl.NormalHeaderButtonStyle.IsStyleChanged())
				return true;
			if (ctrl.SelectedHeaderButtonStyle != null && ctrl.SelectedHeaderButtonStyle.IsStyleChanged())
				return true;

			return false;
		}

		/// <summary>
		/// True if any of the four spin-button colour styles differs from its default. A null style
		/// counts as unchanged.
		/// </summary>
		bool IsCmdButtonColorStyleChanged(NumericUpDown ctrl)
		{
			if (ctrl.DisabledButtonStyle != null && ctrl.DisabledButtonStyle.IsStyleChanged())
				return true;
			if (ctrl.HoverButtonStyle != null && ctrl.HoverButtonStyle.IsStyleChanged())
				return true;
			if (ctrl.NormalButtonStyle != null && ctrl.NormalButtonStyle.IsStyleChanged())
				return true;
			if (ctrl.SelectedButtonStyle != null && ctrl.SelectedButtonStyle.IsStyleChanged())
				return true;

			return false;
		}

		bool IsCmdButtonFormatStyleChanged(DropDownControl ctrl)
		{
			if (ctrl.ButtonFormatStyle != null && ctrl.ButtonFormatStyle.IsStyleChanged())
				return true;

			return false;
		}

		bool IsCmdButtonFormatStyleChanged(MonthCalendar ctrl)
		{
			if (ctrl.HeaderButtonFormatStyle != null && ctrl.HeaderButtonFormatStyle.IsStyleChanged())
				return true;

			return false;
		}

		bool IsCmdButtonFormatStyleChanged(NumericUpDown ctrl)
		{
			if (ctrl.ButtonFormatStyle != null && ctrl.ButtonFormatStyle.IsStyleChanged())
				return true;

			return false;
		}

		bool IsControlColorStyleChanged(CommonControlBase ctrl)
		{
			if (ctrl.ColorStyle != null && ctrl.ColorStyle.IsStyleChanged())
				return true;

			return false;
		}

		bool IsControlColorStyleChanged(ProgressBar ctrl)
		{
			if (ctrl.ColorStyle != null && ctrl.ColorStyle.IsStyleChanged())
				return true;

			return false;
		}

		bool IsControlColorStyleChanged(TextControl ctrl)
		{
			if (ctrl.ColorStyle != null && ctrl.ColorStyle.IsStyleChanged())
				return true;

			return false;
		}

		bool IsControlFormatStyleChanged(CommonControlBase ctrl)
		{
			if (ctrl.FormatStyle != null && ctrl.FormatStyle.IsStyleChanged())
				return true;

			return false;
		}

		bool IsControlFormatStyleChanged(TextControl ctrl)
		{
			if (ctrl.FormatStyle != null && ctrl.FormatStyle.IsStyleChanged())
				return true;

			return false;
		}

		/// <summary>
		/// True if any of the five date colour styles differs from its default. A null style counts
		/// as unchanged.
		/// </summary>
		bool IsDateColorStyleChanged(MonthCalendar ctrl)
		{
			if (ctrl.HoverDateStyle != null && ctrl.HoverDateStyle.IsStyleChanged())
				return true;
			if (ctrl.NormalDateStyle != null && ctrl.NormalDateStyle.IsStyleChanged())
				return true;
			if (ctrl.SelectedDateStyle!= null && ctrl.SelectedDateStyle.IsStyleChanged())
				return true;
			if (ctrl.TodayDateStyle != null && ctrl.TodayDateStyle.IsStyleChanged())
				return true;
			if (ctrl.TrailingDateStyle != null && ctrl.TrailingDateStyle.IsStyleChanged())
				return true;

			return false;
		}

		bool IsDateFormatStyleChanged(MonthCalendar ctrl)
		{
			if (ctrl.DateFormatStyle != null && ctrl.DateFormatStyle.IsStyleChanged())
				return true;

			return false;
		}

		bool IsListControlItemColorStyleChanged(ListControlItem item)
		{
			// An item that takes its style from its parent has no style of its own to save, so it
			// always counts as unchanged.
			if (!item.StyleFromParent)
			{
				if (item.DisabledStyle != null && item.DisabledStyle.IsStyleChanged())
					return true;
				if (item.HoverStyle != null && item.HoverStyle.IsStyleChanged())
					return true;
				if (item.SelectedStyle != null && item.SelectedStyle.IsStyleChanged())
					return true;
				if (item.NormalStyle != null && item.NormalStyle.IsStyleChanged())
					return true;
			}

			return false;
		}

		bool IsListControlItemFormatStyleChanged(ListControlItem item)
		{
			// As with the colour styles, an item that takes its style from its parent is never
			// reported as changed.
			if (!item.StyleFromParent)
			{
				if (item.FormatStyle != null && item.FormatStyle.IsStyleChanged())
					return true;
			}

			return false;
		}

		/// <summary>
		/// True when any of the list's own styles or its shared item styles differs from its
		/// default. The order of the checks only decides which one returns first.
		/// </summary>
		bool IsListControlStyleChanged(ListControl ctrl)
		{
			if (ctrl.ColorStyle != null && ctrl.ColorStyle.IsStyleChanged())
				return true;
			if (ctrl.FormatStyle != null && ctrl.FormatStyle.IsStyleChanged())
				return true;
			if (ctrl.ScrollBarStyle != null && ctrl.ScrollBarStyle.IsStyleChanged())
				return true;
			if (ctrl.ToolTipStyle != null && ctrl.ToolTipStyle.IsStyleChanged())
				return true;
			if (ctrl.DisabledItemStyle != null && ctrl.DisabledItemStyle.IsStyleChanged())
				return true;
			if (ctrl.HoverItemStyle != null && ctrl.HoverItemStyle.IsStyleChanged())
				return true;
			if (ctrl.SelectedItemStyle != null && ctrl.SelectedItemStyle.IsStyleChanged())
				return true;
			if (ctrl.NormalItemStyle != null && ctrl.NormalItemStyle.IsStyleChanged())
				return true;
			if (ctrl.ItemFormatStyle != null && ctrl.ItemFormatStyle.IsStyleChanged())
				return true;

			return false;
		}

		/// <summary>
		/// Writes a standard Windows Forms button on its own line, indented by level tabs. Only
		/// values that differ from their defaults are written, apart from Type and the shared
		/// control attributes.
		/// </summary>
		void SaveButtonAtt(Button ctrl, XmlTextWriter textWriter, int level, string attName)
		{
			// line
			textWriter.WriteRaw("\r\n");
			
			// level
			for (int i = 0; i < level; i++)
				textWriter.WriteRaw("\t");

			// start tag
			if (string.IsNullOrEmpty(attName))
				attName = "Control";
			// Every attribute has to be written between this start tag and WriteFullEndElement.
			// The full end element keeps an explicit closing tag even when the element has no
			// content.
			textWriter.WriteStartElement(attName);
			textWriter.WriteAttributeString("Type", "Button");
			// The shared control attributes follow Type and come before the button-specific ones.
			SaveCtrlAtt(ctrl, textWriter);

			// attributes
			if (ctrl.AutoEllipsis)
				textWriter.WriteAttributeString("AutoEllipsis", ctrl.AutoEllipsis.ToString());

			if (ctrl.Image != null)
				textWriter.WriteAttributeString("Image", ControlBase.ImageToString(ctrl.Image));

			if (ctrl.ImageAlign != ContentAlignment.MiddleCenter)
				textWriter.WriteAttributeString("ImageAlign", ctrl.ImageAlign.ToString());

			if (ctrl.TextAlign != ContentAlignment.MiddleCenter)
				textWriter.WriteAttributeString("TextAlign", ctrl.TextAlign.ToString());

			if (ctrl.TextImageRelation != TextImageRelation.Overlay)
				textWriter.WriteAttributeString("TextImageRelation", ctrl.TextImageRelation.ToString());

			// end tag
			textWriter.WriteFullEndElement();

			// line
			textWriter.WriteRaw("\r\n");			
		}

		/// <summary>
		/// Writes a standard Windows Forms check box. Checked and CheckState are written separately
		/// and each only when it differs from its own default.
		/// </summary>
		void SaveCheckBoxAtt(System.Windows.Forms.CheckBox ctrl, XmlTextWriter textWriter, int level, string attName)
		{
			// line
			textWriter.WriteRaw("\r\n");
			
			// level
			for (int i = 0; i < level; i++)
				textWriter.WriteRaw("\t");

			// start tag
			if (string.IsNullOrEmpty(attName))
				attName = "Control";
			textWriter.WriteStartElement(attName);
			textWriter.WriteAttributeString("Type", "CheckBox");
			SaveCtrlAtt(ctrl, textWriter);

			// attributes
			if (!ctrl.AutoCheck)
				textWriter.WriteAttributeString("AutoCheck", ctrl.AutoCheck.ToString());

			if (ctrl.AutoEllipsis)
				textWriter.WriteAttributeString("AutoEllipsis", ctrl.AutoEllipsis.ToString());

			if (ctrl.Checked)
				textWriter.WriteAttributeString("Checked", ctrl.Checked.ToString());

			if (ctrl.CheckState != CheckState.Unchecked)
				textWriter.WriteAttributeString("CheckState", ctrl.CheckState.ToString());

			if (ctrl.ImageAlign != ContentAlignment.MiddleLeft)
				textWriter.WriteAttributeString("ImageAlign", ctrl.ImageAlign.ToString());

			if (ctrl.TextAlign != ContentAlignment.MiddleLeft)
				textWriter.WriteAttributeString("TextAlign", ctrl.TextAlign.ToString());

			if (ctrl.TextImageRelation != TextImageRelation.Overlay)
				textWriter.WriteAttributeString("TextImageRelation", ctrl.TextImageRelation.ToString());

			if (ctrl.ThreeState)
				textWriter.WriteAttributeString("ThreeState", ctrl.ThreeState.ToString());

			// end tag
			textWriter.WriteFullEndElement();

			// line
			textWriter.WriteRaw("\r\n");
		}

		/// <summary>
		/// Writes nothing when the style is null or unchanged. The caller must have already started
		/// the line, since only tabs are written before the tag.
		/// </summary>
		void SaveCheckButtonStyle(CheckBoxButtonStyle style, XmlTextWriter textWriter, int level)
		{
			if ((style != null) && style.IsStyleChanged())
			{
				// level
				for (int i = 0; i < level; i++)
					textWriter.WriteRaw("\t");

				// start tag
				textWriter.WriteStartElement("CheckButtonStyle");
				
				// attributes
				if (!style.BackColor.IsEmpty)
					WriteColorAtt(textWriter, "BackColor", style.BackColor);

				if (!style.BackFadeColor.IsEmpty)
					WriteColorAtt(textWriter, "BackFadeColor", style.BackFadeColor);

				if (!style.BorderColor.IsEmpty)
					WriteColorAtt(textWriter, "BorderColor", style.BorderColor);

				// Default is 11 by 11; any other size is written as "width,height", e.g. "13,13".
				if ((style.ButtonSize.Width != 11) || (style.ButtonSize.Height != 11))
					textWriter.WriteAttributeString("ButtonSize", style.ButtonSize.Width.ToString() + "," + style.ButtonSize.Height.ToString());

				if (!style.CheckColor.IsEmpty)
					WriteColorAtt(textWriter, "CheckColor", style.CheckColor);

				if (style.CheckedImage != null)
					textWriter.WriteAttributeString("CheckedImage", ControlBase.ImageToString(style.CheckedImage));

				if (style.FillStyle != FillStyle.BackwardVertical)
					textWriter.WriteAttributeString("FillStyle", style.FillStyle.ToString());

				if (style.IndeterminateImage != null)
					textWriter.WriteAttributeString("IndeterminateImage", ControlBase.ImageToString(style.IndeterminateImage));

				// Zero is the default, so only a positive transparency is written.
				if (style.Transparency > 0)
					textWriter.WriteAttributeString("Transparency", style.Transparency.ToString());

				if (style.TransparencyLevel != TransparencyLevel.Partial)
					textWriter.WriteAttributeString("TransparencyLevel", style.TransparencyLevel.ToString());

				if (style.UncheckedImage != null)
					textWriter.WriteAttributeString("UncheckedImage", ControlBase.ImageToString(style.UncheckedImage));

				// end tag
				textWriter.WriteFullEndElement();

				// line
				textWriter.WriteRaw("\r\n");				
			}
		}

		/// <summary>
		/// Writes the four colour states of the drop-down button, each as its own element and only
		/// if it has changed.
		/// </summary>
		void SaveCmdButtonColorStyle(DropDownControl ctrl, XmlTextWriter textWriter, int level)
		{
			CommandButtonColorStyle cStyle = null;
			string attName = "";

			// Iterations 1-3 write Disabled, Hover and Selected; iteration 0 falls to the default
			// branch, so NormalButtonStyle is always written first. Each style that is null or
			// unchanged writes nothing.
			for (int i = 0; i < 4; i++)
			{
				switch (i)
				{
					case 1:
					{
						cStyle = ctrl.DisabledButtonStyle;
						attName = "DisabledButtonStyle";
						break;
					}

					case 2:
					{
						cStyle = ctrl.HoverButtonStyle;
						attName = "HoverButtonStyle";
						break;
					}

					case 3:
					{
						cStyle = ctrl.SelectedButtonStyle;
						attName = "SelectedButtonStyle";
						break;
					}

					default:
					{
						cStyle = ctrl.NormalButtonStyle;
						attName = "NormalButtonStyle";
						break;
					}
				}

				SaveCmdButtonColorStyle(cStyle, attName, textWriter, level);
			}
		}

		void SaveCmdButtonColorStyle(MonthCalendar ctrl, XmlTextWriter textWriter, int level)
		{
			CommandButtonColorStyle cStyle = null;
			string attName = "";

			// Unlike the drop-down version, the default branch here is Selected and case 3 is
			// Normal, so header button styles come out in the order Selected, Disabled, Hover,
			// Normal.
			for (int i = 0; i < 4; i++)
			{
				switch (i)
				{
					case 1:
					{
						cStyle = ctrl.DisabledHeaderButtonStyle;
						attName = "DisabledHeaderButtonStyle";
						break;
					}

					case 2:
					{
						cStyle = ctrl.HoverHeaderButtonStyle;
						attName = "HoverHeaderButtonStyle";
						break;
					}

					case 3:
					{
						cStyle = ctrl.NormalHeaderButtonStyle;
						attName = "NormalHeaderButtonStyle";
						break;
					}

					default:
					{
						cStyle = ctrl.SelectedHeaderButtonStyle;
						attName = "SelectedHeaderButtonStyle";
						break;
					}
				}

				SaveCmdButtonColorStyle(cStyle, attName, textWriter, level);
			}
		}

		void SaveCmdButtonColorStyle(NumericUpDown ctrl, XmlTextWriter textWriter, int level)
		{
			CommandButtonColorStyle cStyle = null;
			string attName = "";

			// As with the calendar, iteration 0 falls to the default branch, so the order written
			// is Selected, Disabled, Hover, Normal.
			for (int i = 0; i < 4; i++)
			{
				switch (i)
				{
					case 1:
					{
						cStyle = ctrl.DisabledButtonStyle;
						attName = "DisabledButtonStyle";
						break;
					}

					case 2:
					{
						cStyle = ctrl.HoverButtonStyle;
						attName = "HoverButtonStyle";
						break;
					}

					case 3:
					{
						cStyle = ctrl.NormalButtonStyle;
						attName = "NormalButtonStyle";
						break;
					}

					default:
					{
						cStyle = ctrl.SelectedButtonStyle;
						attName = "SelectedButtonStyle";
						break;
					}
				}

				SaveCmdButtonColorStyle(cStyle, attName, textWriter, level);
			}
		}

		/// <summary>
		/// Shared writer for one command-button colour style. The element name comes from the
		/// caller, and nothing is written for a null or unchanged style.
		/// </summary>
		void SaveCmdButtonColorStyle(CommandButtonColorStyle cStyle, 
			string attName, XmlTextWriter textWriter, int level)
		{
			if ((cStyle != null) && cStyle.IsStyleChanged())
			{
				// level
				for (int i = 0; i < level; i++)
					textWriter.WriteRaw("\t");

				// start tag
				textWriter.WriteStartElement(attName);
				
				// attributes
				if (!cStyle.BackColor.IsEmpty)
					WriteColorAtt(textWriter, "BackColor", cStyle.BackColor);

				if (!cStyle.BackFadeColor.IsEmpty)
					WriteColorAtt(textWriter, "BackFadeColor", cStyle.BackFadeColor);

				if (!cStyle.BorderColor.IsEmpty)
					WriteColorAtt(textWriter, "BorderColor", cStyle.BorderColor);

				if (cStyle.FillStyle != FillStyle.BackwardVertical)
					textWriter.WriteAttributeString("FillStyle", cStyle.FillStyle.ToString());

				if (!cStyle.ForeColor.IsEmpty)
					WriteColorAtt(textWriter, "ForeColor", cStyle.ForeColor);

				if (cStyle.Transparency > 0)
					textWriter.WriteAttributeString("Transparency", cStyle.Transparency.ToString());

				if (cStyle.TransparencyLevel != TransparencyLevel.Partial)
					textWriter.WriteAttributeString("TransparencyLevel", cStyle.TransparencyLevel.ToString());

				// end tag
				textWriter.WriteFullEndElement();

				// line
				textWriter.WriteRaw("\r\n");				
			}
		}

		/// <summary>
		/// Writes a command-button format style under the caller's element name. An empty
		/// ContentSize and default values are left out.
		/// </summary>
		void SaveCmdButtonFormatStyle(CommandButtonFormatStyle fStyle, 
			string attName, XmlTextWriter textWriter, int level)
		{
			if ((fStyle != null) && fStyle.IsStyleChanged())
			{
				// level
				for (int i = 0; i < level; i++)
					textWriter.WriteRaw("\t");

				// start tag
				textWriter.WriteStartElement(attName);
				
				// attributes
				if (fStyle.BorderCornerShape.IsBorderChanged())
				{
					// When all four corners share one shape, a single value is written; otherwise
					// four values in the order TopLeft, TopRight, BottomRight, BottomLeft. A
					// reader must accept both forms.
					if (fStyle.BorderCornerShape.IsAllCorners(fStyle.BorderCornerShape.TopLeft))
					{
						textWriter.WriteAttributeString("BorderCornerShape", 
							fStyle.BorderCornerShape.TopLeft.ToString());
					}
					else
					{
						textWriter.WriteAttributeString("BorderCornerShape", fStyle.BorderCornerShape.TopLeft.ToString() + 
							"," + fStyle.BorderCornerShape.TopRight.ToString() +
							"," + fStyle.BorderCornerShape.BottomRight.ToString() +
							"," + fStyle.BorderCornerShape.BottomLeft.ToString());
					}
				}

				if (!fStyle.ContentSize.IsEmpty)
				{
					// The separator here is ", " with a space, unlike ButtonSize, which uses ","
					// with none. For example, 16 by 12 is written as "16, 12".
					textWriter.WriteAttributeString("ContentSize", fStyle.ContentSize.Width.ToString() + ", " + 
						fStyle.ContentSize.Height.ToString());
				}

				// A spacing of 2 is the default and is left out.
				if (fStyle.Spacing != 2)
					textWriter.WriteAttributeString("Spacing", fStyle.Spacing.ToString());

				if (fStyle.Visibility != CommandButtonVisibility.AlwaysVisible)
					textWriter.WriteAttributeString("Visibility", fStyle.Visibility.ToString());

				// end tag
				textWriter.WriteFullEndElement();

				// line
				textWriter.WriteRaw("\r\n");				
			}
		}

		/// <summary>
		/// Writes the list attributes onto the element already open in the writer, so it must be
		/// called before any child element is started there.
		/// </summary>
		void SaveComboList(ListControl ctrl, XmlTextWriter textWriter, int level)
		{
			// attributes
			if (ctrl.AllowDrag)
				textWriter.WriteAttributeString("AllowDrag", ctrl.AllowDrag.ToString());

			if (ctrl.AllowDrop)
				textWriter.WriteAttributeString("AllowDrop", ctrl.AllowDrop.ToString());

			if (ctrl.ComparerObjectType != ComparerObjectType.String)
				textWriter.WriteAttributeString("ComparerObjectType", ctrl.ComparerObjectType.ToString());

			if (ctrl.DragDropMode != DragDropMode.None)
				textWriter.WriteAttributeString("DragDropMode", ctrl.DragDropMode.ToString());

			if (ctrl.HideSelection)
				textWriter.WriteAttributeString("HideSelection", ctrl.HideSelection.ToString());

			if (ctrl.HoverSelection)
				textWriter.WriteAttributeString("HoverSelection", ctrl.HoverSelection.ToString());

			if (ctrl.ImageIndex >= 0)
				textWriter.WriteAttributeString("ImageIndex", ctrl.ImageIndex.ToString());

			if (ctrl.ItemSpacing != 1)
				textWriter.WriteAttributeString("ItemSpacing", ctrl.ItemSpacing.ToString());

			if (ctrl.ItemHighlightType != ListItemHighlightType.Full)
				textWriter.WriteAttributeString("ItemHighlightType", ctrl.ItemHighlightType.ToString());

			if (ctrl.KeySearchMode != KeySearchMode.None)
				textWriter.WriteAttributeString("KeySearchMode", ctrl.KeySearchMode.ToString());

			if (!ctrl.Scrollable)
				textWriter.WriteAttributeString("Scrollable", ctrl.Scrollable.ToString());

			if (!ctrl.ShowDropMarker)
				textWriter.WriteAttributeString("ShowDropMarker", ctrl.ShowDropMarker.ToString());

			if (!ctrl.ShowToolTips)
				textWriter.WriteAttributeString("ShowToolTips", ctrl.ShowToolTips.ToString());

			if (ctrl.Sorting != SortOrder.None)
				textWriter.WriteAttributeString("Sorting", ctrl.Sorting.ToString());

			// Must follow the plain attributes above and come before the child elements, because
			// attributes can no longer be added once a child has been written.
			SaveIUCtrlAtt(ctrl, textWriter, level, true);
			
			// child control
			SaveImgList(ctrl.ImageList, textWriter, level);
			SaveControlScrollBarStyle(ctrl.ScrollBarStyle, textWriter);
			SaveControlToolTipStyle(ctrl.ToolTipStyle, textWriter);
			// The item styles are written at a fixed level of 2, not at the level passed in, so
			// their indentation does not follow this control's nesting depth.
			SaveListControlItemColorStyle(ctrl, null, textWriter, 2);
			SaveListControlItemFormatStyle(ctrl, null, textWriter, 2);

			// The Items wrapper is written only when there are items, so an empty list writes no
			// Items element at all. Its children are indented two levels deeper than the control
			// and the wrapper one level deeper.
			if(ctrl.Items.Count > 0)
			{
				// level
				for (int i = 0; i < (level + 1); i++)
					textWriter.WriteRaw("\t");

				// start tag
				textWriter.WriteStartElement("Items");
				// The line break goes right after the start tag so each item element starts on its
				// own line inside the wrapper.
				textWriter.WriteRaw("\r\n");
							
				SaveListControlItems(ctrl, textWriter, level + 2);

				// level
				for (int i = 0; i < (level + 1); i++)
					textWriter.WriteRaw("\t");

				// end tag
				textWriter.WriteFullEndElement();

				// line
				textWriter.WriteRaw("\r\n");
			}
		}

		/// <summary>
		/// The ButtonStyle wrapper is written only when a colour or format style has changed, so a
		/// control with default buttons writes no empty wrapper.
		/// </summary>
		void SaveCommandButtonStyle(DropDownControl ctrl, XmlTextWriter textWriter, int level)
		{
			if (IsCmdButtonColorStyleChanged(ctrl) || IsCmdButtonFormatStyleChanged(ctrl))
			{
				// line
				textWriter.WriteRaw("\r\n");

				// level
				for (int i = 0; i < (level + 1); i++)
					textWriter.WriteRaw("\t");

				// start tag
				textWriter.WriteStartElement("ButtonStyle");
				textWriter.WriteRaw("\r\n");

				// Colour states go before the format style inside the wrapper, at one level deeper
				// than the wrapper.
				SaveCmdButtonColorStyle(ctrl, textWriter, level + 2);
				SaveCmdButtonFormatStyle(ctrl.ButtonFormatStyle, "ButtonFormatStyle", textWriter, level + 2);

				// level
				for (int i = 0; i < (level + 1); i++)
					textWriter.WriteRaw("\t");

				// end tag
				textWriter.WriteFullEndElement();

				// line
				textWriter.WriteRaw("\r\n");			
			}
		}

		void SaveCommandButtonStyle(MonthCalendar ctrl, XmlTextWriter textWriter, int level)
		{
			if (IsCmdButtonColorStyleChanged(ctrl) || IsCmdButtonFormatStyleChanged(ctrl))
			{
				// line
				textWriter.WriteRaw("\r\n");

				// level
				for (int i = 0; i < (level + 1); i++)
					textWriter.WriteRaw("\t");

				// start tag
				textWriter.WriteStartElement("ButtonStyle");
				textWriter.WriteRaw("\r\n");

				SaveCmdButtonColorStyle(ctrl, textWriter, level + 2);
				SaveCmdButtonFormatStyle(ctrl.HeaderButtonFormatStyle, "HeaderButtonFormatStyle", 
					textWriter, level + 2);

				// level
				for (int i = 0; i < (level + 1); i++)
					textWriter.WriteRaw("\t");

				// end tag
				textWriter.WriteFullEndElement();

				// line
				textWriter.WriteRaw("\r\n");			
			}
		}

		void SaveCommandButtonStyle(NumericUpDown ctrl, XmlTextWriter textWriter, int level)
		{
			if (IsCmdButtonColorStyleChanged(ctrl) || IsCmdButtonFormatStyleChanged(ctrl))
			{
				// line
				textWriter.WriteRaw("\r\n");

				// level
				for (int i = 0; i < (level + 1); i++)
					textWriter.WriteRaw("\t");

				// start tag
				textWriter.WriteStartElement("ButtonStyle");
				textWriter.WriteRaw("\r\n");

				SaveCmdButtonColorStyle(ctrl, textWriter, level + 2);
				SaveCmdButtonFormatStyle(ctrl.ButtonFormatStyle, "ButtonFormatStyle", textWriter, level + 2);

				// level
				for (int i = 0; i < (level + 1); i++)
					textWriter.WriteRaw("\t");

				// end tag
				textWriter.WriteFullEndElement();

				// line
				textWriter.WriteRaw("\r\n");			
			}
		}

		/// <summary>
		/// Unlike the button-style writers, this one starts its own new line before indenting.
		/// </summary>
		void SaveCommonColorStyle(ControlStripStyle style, XmlTextWriter textWriter, int level)
		{
			if ((style != null) && style.IsStyleChanged())
			{
				// line
				textWriter.WriteRaw("\r\n");

				// level
				for (int i = 0; i < level; i++)
					textWriter.WriteRaw("\t");

				// start tag
				textWriter.WriteStartElement("ControlStripStyle");
				
				// attributes
				if (!style.BackColor.IsEmpty)
					WriteColorAtt(textWriter, "BackColor", style.BackColor);

				if (!style.BackFadeColor.IsEmpty)
					WriteColorAtt(textWriter, "BackFadeColor", style.BackFadeColor);

				if (!style.BorderColor.IsEmpty)
					WriteColorAtt(textWriter, "BorderColor", style.BorderColor);

				if (style.FillStyle != FillStyle.BackwardVertical)
					textWriter.WriteAttributeString("FillStyle", style.FillStyle.ToString());

				if (style.Transparency > 0)
					textWriter.WriteAttributeString("Transparency", style.Transparency.ToString());

				if (style.TransparencyLevel != TransparencyLevel.Partial)
					textWriter.WriteAttributeString("TransparencyLevel", style.TransparencyLevel.ToString());

				// end tag
				textWriter.WriteFullEndElement();

				// line
				textWriter.WriteRaw("\r\n");				
			}
		}

		/// <summary>
		/// Entry point with no element name, so the writers fall back to "Control".
		/// </summary>
		protected virtual void SaveControl(Control ctrl, XmlTextWriter textWriter, int level)
		{
			// child controls
			SaveControl(ctrl, textWriter, level, string.Empty);
		}

		/// <summary>
		/// Writes one control as an element named attName, or "Control" when attName is empty. A
		/// null control, or a type not listed here, writes nothing. Derived serializers may
		/// override this to handle more types.
		/// </summary>
		protected virtual void SaveControl(Control ctrl, XmlTextWriter textWriter, 
			int level, string attName)
		{
			// child controls
			if (ctrl != null)
			{
				// Exact type comparison rather than "is": a subclass of any listed control matches
				// no branch and writes nothing. The library's own CheckBox and ProgressBar are
				// tested before the Windows Forms ones of the same name, and because the test is
				// exact, each type reaches only its own branch.
				if (ctrl.GetType() == typeof(CheckBox))
				{
					SaveIUCheckBoxAtt((CheckBox)ctrl, textWriter, level, attName);
				}
				else if (ctrl.GetType() == typeof(ComboBox))
				{
					SaveIUComboBoxAtt((ComboBox)ctrl, textWriter, level, attName);
				}
                else if (ctrl.GetType() == typeof(DateTimePicker))
                {
                    SaveIUDateTimePickerAtt((DateTimePicker)ctrl, textWriter, level, attName);
                }
				else if (ctrl.GetType() == typeof(ListControl))
				{
					SaveIUListControlAtt((ListControl)ctrl, textWriter, level, attName);
				}
				else if (ctrl.GetType() == typeof(MonthCalendar))
				{
					SaveIUMonthCalendarAtt((MonthCalendar)ctrl, textWriter, level, attName);
				}
				else if (ctrl.GetType() == typeof(NumericUpDown))
				{
					SaveIUNumericUpDownAtt((NumericUpDown)ctrl, textWriter, level, attName);
				}
				else if (ctrl.GetType() == typeof(ProgressBar))
				{
					SaveIUProgressBarAtt((ProgressBar)ctrl, textWriter, level, attName);
				}
				else if (ctrl.GetType() == typeof(TextControl))
				{
					SaveIUTextControlAtt((TextControl)ctrl, textWriter, level, attName);
				}
				else if (ctrl.GetType() == typeof(Button))
				{
					SaveButtonAtt((Button)ctrl, textWriter, level, attName);
				}
				else if (ctrl.GetType() == typeof(System.Windows.Forms.CheckBox))
				{
					SaveCheckBoxAtt((System.Windows.Forms.CheckBox)ctrl, textWriter, level, attName);
				}
				else if (ctrl.GetType() == typeof(System.Windows.Forms.ProgressBar))
				{
					SaveProgressBarAtt((System.Windows.Forms.ProgressBar)ctrl, textWriter, level, attName);
				}
				else if (ctrl.GetType() == typeof(System.Windows.Forms.TextBox))
				{
					SaveTextBoxAtt((System.Windows.Forms.TextBox)ctrl, textWriter, level, attName);
				}
			}
		}

		/// <summary>
		/// Writes into the element already open for the control and adds no indentation before the
		/// ColorStyle tag. Calling this with a null control would throw.
		/// </summary>
		void SaveControlColorStyle(CommonControlBase ctrl, XmlTextWriter textWriter, int level)
		{
			if (ctrl.ColorStyle != null && ctrl.ColorStyle.IsStyleChanged())
			{
				// start tag				
				textWriter.WriteStartElement("ColorStyle");

				// attributes
				if (!ctrl.ColorStyle.BackColor.IsEmpty)
					WriteColorAtt(textWriter, "BackColor", ctrl.ColorStyle.BackColor);

				if (!ctrl.ColorStyle.BackFadeColor.IsEmpty)
					WriteColorAtt(textWriter, "BackFadeColor", ctrl.ColorStyle.BackFadeColor);

				if (ctrl.ColorStyle.BackImage != null)
					textWriter.WriteAttributeString("BackImage", ControlBase.ImageToString(ctrl.ColorStyle.BackImage));

				if (!ctrl.ColorStyle.BorderColor.IsEmpty)
					WriteColorAtt(textWriter, "BorderColor", ctrl.ColorStyle.BorderColor);

				if (ctrl.ColorStyle.FillStyle != FillStyle.BackwardVertical)
					textWriter.WriteAttributeString("FillStyle", ctrl.ColorStyle.FillStyle.ToString());

				if (!ctrl.ColorStyle.FocusFrameColor.IsEmpty)
					WriteColorAtt(textWriter, "FocusFrameColor", ctrl.ColorStyle.FocusFrameColor);

				if (!ctrl.ColorStyle.TextColor.IsEmpty)
					WriteColorAtt(textWriter, "TextColor", ctrl.ColorStyle.TextColor);

				if (!ctrl.ColorStyle.TextShadowColor.IsEmpty)
					WriteColorAtt(textWriter, "TextShadowColor", ctrl.ColorStyle.TextShadowColor);

				if (ctrl.ColorStyle.Transparency > 0)
					textWriter.WriteAttributeString("Transparency", ctrl.ColorStyle.Transparency.ToString());

				if (ctrl.ColorStyle.TransparencyLevel != TransparencyLevel.Partial)
					textWriter.WriteAttributeString("TransparencyLevel", ctrl.ColorStyle.TransparencyLevel.ToString());

				// end tag
				textWriter.WriteFullEndElement();

				// line
				textWriter.WriteRaw("\r\n");				
			}
		}

		/// <summary>
		/// Writes the TextControl's own colour style, which hides the base ColorStyle, as a
		/// TextControlColorStyle element. Like the base version it adds no indentation.
		/// </summary>
		void SaveControlColorStyle(TextControl ctrl, XmlTextWriter textWriter, int level)
		{
			if (IsControlColorStyleChanged(ctrl))
			{
				// start tag
				textWriter.WriteStartElement("TextControlColorStyle");

				// attributes
				if (!ctrl.ColorStyle.BackColor.IsEmpty)
					WriteColorAtt(textWriter, "BackColor", ctrl.ColorStyle.BackColor);

				if (!ctrl.ColorStyle.BorderColor.IsEmpty)
					WriteColorAtt(textWriter, "BorderColor", ctrl.ColorStyle.BorderColor);

				if (!ctrl.ColorStyle.TextColor.IsEmpty)
					WriteColorAtt(textWriter, "TextColor", ctrl.ColorStyle.TextColor);

				// end tag
				textWriter.WriteFullEndElement();

				// line
				textWriter.WriteRaw("\r\n");
			}
		}

		/// <summary>
		/// Writes the progress bar's own colour style, which hides the base ColorStyle, as a
		/// ProgressBarColorStyle element. Like the base version it adds no indentation.
		/// </summary>
		void SaveControlColorStyle(ProgressBar ctrl, XmlTextWriter textWriter, int level)
		{
			if (IsControlColorStyleChanged(ctrl))
			{
				// start tag
				textWriter.WriteStartElement("ProgressBarColorStyle");

				// attributes
				if (!ctrl.ColorStyle.BackColor.IsEmpty)
					WriteColorAtt(textWriter, "BackColor", ctrl.ColorStyle.BackColor);

				if (!ctrl.ColorStyle.BackFadeColor.IsEmpty)
					WriteColorAtt(textWriter, "BackFadeColor", ctrl.ColorStyle.BackFadeColor);

				if (ctrl.ColorStyle.BarImage != null)
					textWriter.WriteAttributeString("BarImage", ControlBase.ImageToString(ctrl.ColorStyle.BarImage));

				if (!ctrl.ColorStyle.BorderColor.IsEmpty)
					WriteColorAtt(textWriter, "BorderColor", ctrl.ColorStyle.BorderColor);

				if (ctrl.ColorStyle.FillStyle != FillStyle.BackwardVertical)
					textWriter.WriteAttributeString("FillStyle", ctrl.ColorStyle.FillStyle.ToString());

				if (!ctrl.ColorStyle.ProgressColor.IsEmpty)
					WriteColorAtt(textWriter, "ProgressColor", ctrl.ColorStyle.ProgressColor);

				if (!ctrl.ColorStyle.ProgressFadeColor.IsEmpty)
					WriteColorAtt(textWriter, "ProgressFadeColor", ctrl.ColorStyle.ProgressFadeColor);

				if (ctrl.ColorStyle.Transparency > 0)
					textWriter.WriteAttributeString("Transparency", ctrl.ColorStyle.Transparency.ToString());

				if (ctrl.ColorStyle.TransparencyLevel != TransparencyLevel.Partial)
					textWriter.WriteAttributeString("TransparencyLevel", ctrl.ColorStyle.TransparencyLevel.ToString());

				// end tag
				textWriter.WriteFullEndElement();

				// line
				textWriter.WriteRaw("\r\n");
			}
		}

		/// <summary>
		/// The format counterpart of SaveControlColorStyle: writes into the element already open
		/// for the control and adds no indentation before the FormatStyle tag.
		/// </summary>
		void SaveControlFormatStyle(CommonControlBase ctrl, XmlTextWriter textWriter, int level)
		{
			if (IsControlFormatStyleChanged(ctrl))
			{
				// start tag
				textWriter.WriteStartElement("FormatStyle");

				// attributes
				if (ctrl.FormatStyle.BorderCornerRadius != 3)
					textWriter.WriteAttributeString("BorderCornerRadius", ctrl.FormatStyle.BorderCornerRadius.ToString());

				WriteBorderCornerShapeAtt(textWriter, ctrl.FormatStyle.BorderCornerShape);

				if (ctrl.FormatStyle.BorderLineStyle != LineStyle.Solid)
					textWriter.WriteAttributeString("BorderLineStyle", ctrl.FormatStyle.BorderLineStyle.ToString());

				if (ctrl.FormatStyle.BorderVisibility != BorderVisibility.All)
					WriteBorderVisibilityAtt(textWriter, ctrl.FormatStyle.BorderVisibility);

				WriteFontAtt(textWriter, ctrl.FormatStyle.Font);

				if (ctrl.FormatStyle.TextAlign != ContentAlignment.MiddleLeft)
					textWriter.WriteAttributeString("TextAlign", ctrl.FormatStyle.TextAlign.ToString());

				if (ctrl.FormatStyle.TextRendering != System.Drawing.Text.TextRenderingHint.SystemDefault)
					textWriter.WriteAttributeString("TextRendering", ctrl.FormatStyle.TextRendering.ToString());

				// end tag
				textWriter.WriteFullEndElement();

				// line
				textWriter.WriteRaw("\r\n");
			}
		}

		/// <summary>
		/// Writes the TextControl's own format style, which hides the base FormatStyle, as a
		/// TextControlFormatStyle element.
		/// </summary>
		void SaveControlFormatStyle(TextControl ctrl, XmlTextWriter textWriter, int level)
		{
			if (IsControlFormatStyleChanged(ctrl))
			{
				// start tag
				textWriter.WriteStartElement("TextControlFormatStyle");

				// attributes
				if (ctrl.FormatStyle.BorderCornerRadius != 3)
					textWriter.WriteAttributeString("BorderCornerRadius", ctrl.FormatStyle.BorderCornerRadius.ToString());

				WriteBorderCornerShapeAtt(textWriter, ctrl.FormatStyle.BorderCornerShape);

				if (ctrl.FormatStyle.BorderLineStyle != LineStyle.Solid)
					textWriter.WriteAttributeString("BorderLineStyle", ctrl.FormatStyle.BorderLineStyle.ToString());

				if (ctrl.FormatStyle.BorderVisibility != BorderVisibility.All)
					WriteBorderVisibilityAtt(textWriter, ctrl.FormatStyle.BorderVisibility);

				WriteFontAtt(textWriter, ctrl.FormatStyle.Font);

				if (ctrl.FormatStyle.TextAlign != ContentAlignment.MiddleLeft)
					textWriter.WriteAttributeString("TextAlign", ctrl.FormatStyle.TextAlign.ToString());

				// end tag
				textWriter.WriteFullEndElement();

				// line
				textWriter.WriteRaw("\r\n");
			}
		}

		/// <summary>
		/// Writes one calendar header colour style under the caller's element name, indented by
		/// level tabs. Nothing is written for a null or unchanged style.
		/// </summary>
		void SaveControlHeaderColorStyle(ControlHeaderColorStyle cStyle, 
			string attName, XmlTextWriter textWriter, int level)
		{
			if ((cStyle != null) && cStyle.IsStyleChanged())
			{
				// level
				for (int i = 0; i < level; i++)
					textWriter.WriteRaw("\t");

				// start tag
				textWriter.WriteStartElement(attName);

				// attributes
				if (!cStyle.BackColor.IsEmpty)
					WriteColorAtt(textWriter, "BackColor", cStyle.BackColor);

				if (!cStyle.BackFadeColor.IsEmpty)
					WriteColorAtt(textWriter, "BackFadeColor", cStyle.BackFadeColor);

				if (cStyle.BackImage != null)
					textWriter.WriteAttributeString("BackImage", ControlBase.ImageToString(cStyle.BackImage));

				if (!cStyle.BorderColor.IsEmpty)
					WriteColorAtt(textWriter, "BorderColor", cStyle.BorderColor);

				if (cStyle.FillStyle != FillStyle.BackwardVertical)
					textWriter.WriteAttributeString("FillStyle", cStyle.FillStyle.ToString());

				if (!cStyle.TextColor.IsEmpty)
					WriteColorAtt(textWriter, "TextColor", cStyle.TextColor);

				if (!cStyle.TextShadowColor.IsEmpty)
					WriteColorAtt(textWriter, "TextShadowColor", cStyle.TextShadowColor);

				if (cStyle.Transparency > 0)
					textWriter.WriteAttributeString("Transparency", cStyle.Transparency.ToString());

				if (cStyle.TransparencyLevel != TransparencyLevel.Partial)
					textWriter.WriteAttributeString("TransparencyLevel", cStyle.TransparencyLevel.ToString());

				// end tag
				textWriter.WriteFullEndElement();

				// line
				textWriter.WriteRaw("\r\n");
			}
		}

		/// <summary>
		/// Writes a calendar header format style under the caller's element name. Padding is
		/// written with all four sides, "left,top,right,bottom", the order GetPadding reads.
		/// </summary>
		void SaveControlHeaderFormatStyle(ControlHeaderFormatStyle fStyle, 
			string attName, XmlTextWriter textWriter, int level)
		{
			if ((fStyle != null) && fStyle.IsStyleChanged())
			{
				// level
				for (int i = 0; i < level; i++)
					textWriter.WriteRaw("\t");

				// start tag
				textWriter.WriteStartElement(attName);

				// attributes
				if (fStyle.BorderCornerRadius != 3)
					textWriter.WriteAttributeString("BorderCornerRadius", fStyle.BorderCornerRadius.ToString());

				WriteBorderCornerShapeAtt(textWriter, fStyle.BorderCornerShape);

				if (fStyle.BorderLineStyle != LineStyle.Solid)
					textWriter.WriteAttributeString("BorderLineStyle", fStyle.BorderLineStyle.ToString());

				if (fStyle.BorderVisibility != BorderVisibility.All)
					WriteBorderVisibilityAtt(textWriter, fStyle.BorderVisibility);

				if (fStyle.ContentSpacing != 3)
					textWriter.WriteAttributeString("ContentSpacing", fStyle.ContentSpacing.ToString());

				WriteFontAtt(textWriter, fStyle.Font);

				if (fStyle.Padding != new Padding(2))
					textWriter.WriteAttributeString("Padding", fStyle.Padding.Left.ToString() + "," + fStyle.Padding.Top.ToString() + 
						"," + fStyle.Padding.Right.ToString() + "," + fStyle.Padding.Bottom.ToString());

				if (fStyle.TextAlign != ContentAlignment.MiddleLeft)
					textWriter.WriteAttributeString("TextAlign", fStyle.TextAlign.ToString());

				if (fStyle.TextRendering != System.Drawing.Text.TextRenderingHint.SystemDefault)
					textWriter.WriteAttributeString("TextRendering", fStyle.TextRendering.ToString());

				// end tag
				textWriter.WriteFullEndElement();

				// line
				textWriter.WriteRaw("\r\n");
			}
		}

		/// <summary>
		/// Writes a changed scroll bar style as one indented line, like the other list styles.
		/// </summary>
		protected void SaveControlScrollBarStyle(ScrollBarStyle style, XmlTextWriter textWriter)
		{
			if ((style != null) && style.IsStyleChanged())
			{
				// level
				textWriter.WriteRaw("\t\t");

				// start tag
				textWriter.WriteStartElement("ScrollBarStyle");

				// attributes
				if (!style.ArrowColor.IsEmpty)
					WriteColorAtt(textWriter, "ArrowColor", style.ArrowColor);

				if (!style.BackColor.IsEmpty)
					WriteColorAtt(textWriter, "BackColor", style.BackColor);

				if (!style.BackFadeColor.IsEmpty)
					WriteColorAtt(textWriter, "BackFadeColor", style.BackFadeColor);

				if (!style.BorderColor.IsEmpty)
					WriteColorAtt(textWriter, "BorderColor", style.BorderColor);

				if (!style.ButtonColor.IsEmpty)
					WriteColorAtt(textWriter, "ButtonColor", style.ButtonColor);

				if (!style.ButtonFadeColor.IsEmpty)
					WriteColorAtt(textWriter, "ButtonFadeColor", style.ButtonFadeColor);

				if (style.ButtonFillStyle != FillStyle.BackwardDiagonal)
					textWriter.WriteAttributeString("ButtonFillStyle", style.ButtonFillStyle.ToString());

				if (style.FillStyle != FillStyle.BackwardVertical)
					textWriter.WriteAttributeString("FillStyle", style.FillStyle.ToString());

				if (style.Transparency > 0)
					textWriter.WriteAttributeString("Transparency", style.Transparency.ToString());

				if (style.TransparencyLevel != TransparencyLevel.Partial)
					textWriter.WriteAttributeString("TransparencyLevel", style.TransparencyLevel.ToString());

				// end tag
				textWriter.WriteFullEndElement();

				// line
				textWriter.WriteRaw("\r\n");
			}
		}

		/// <summary>
		/// Writes a changed tool tip style as one indented line. The delays default to 5000 and
		/// 500 milliseconds.
		/// </summary>
		protected void SaveControlToolTipStyle(ToolTipStyle style, XmlTextWriter textWriter)
		{
			if ((style != null) && style.IsStyleChanged())
			{
				// level
				textWriter.WriteRaw("\t\t");

				// start tag
				textWriter.WriteStartElement("ToolTipStyle");

				// attributes
				if (style.AutoPopDelay != 5000)
					textWriter.WriteAttributeString("AutoPopDelay", style.AutoPopDelay.ToString());

				if (!style.BackColor.IsEmpty)
					WriteColorAtt(textWriter, "BackColor", style.BackColor);

				if (!style.BackFadeColor.IsEmpty)
					WriteColorAtt(textWriter, "BackFadeColor", style.BackFadeColor);

				if (!style.BorderColor.IsEmpty)
					WriteColorAtt(textWriter, "BorderColor", style.BorderColor);

				if (style.BorderCornerRadius != 3)
					textWriter.WriteAttributeString("BorderCornerRadius", style.BorderCornerRadius.ToString());

				WriteBorderCornerShapeAtt(textWriter, style.BorderCornerShape);

				if (style.FillStyle != FillStyle.BackwardVertical)
					textWriter.WriteAttributeString("FillStyle", style.FillStyle.ToString());

				WriteFontAtt(textWriter, style.Font);

				if (style.InitialDelay != 500)
					textWriter.WriteAttributeString("InitialDelay", style.InitialDelay.ToString());

				if (!style.TextColor.IsEmpty)
					WriteColorAtt(textWriter, "TextColor", style.TextColor);

				if (style.TextRendering != System.Drawing.Text.TextRenderingHint.SystemDefault)
					textWriter.WriteAttributeString("TextRendering", style.TextRendering.ToString());

				if (!style.TextShadowColor.IsEmpty)
					WriteColorAtt(textWriter, "TextShadowColor", style.TextShadowColor);

				if (style.Transparency > 0)
					textWriter.WriteAttributeString("Transparency", style.Transparency.ToString());

				if (style.TransparencyLevel != TransparencyLevel.Partial)
					textWriter.WriteAttributeString("TransparencyLevel", style.TransparencyLevel.ToString());

				// end tag
				textWriter.WriteFullEndElement();

				// line
				textWriter.WriteRaw("\r\n");
			}
		}

		/// <summary>
		/// Writes the attributes shared by the standard Windows Forms controls onto the element
		/// the caller has just started, each only when it differs from its default. These are the
		/// attributes SetButtonAtt, SetCheckBoxAtt, SetProgressBarAtt and SetTextBoxAtt read back.
		/// </summary>
		void SaveCtrlAtt(Control ctrl, XmlTextWriter textWriter)
		{
			if (ctrl.AutoSize)
				textWriter.WriteAttributeString("AutoSize", ctrl.AutoSize.ToString());

			if (ctrl.BackColor != Control.DefaultBackColor)
				WriteColorAtt(textWriter, "BackColor", ctrl.BackColor);

			if (ctrl.BackgroundImage != null)
				textWriter.WriteAttributeString("BackgroundImage", ControlBase.ImageToString(ctrl.BackgroundImage));

			if (ctrl.BackgroundImageLayout != ImageLayout.Tile)
				textWriter.WriteAttributeString("BackgroundImageLayout", ctrl.BackgroundImageLayout.ToString());

			if (!ctrl.Enabled)
				textWriter.WriteAttributeString("Enabled", ctrl.Enabled.ToString());

			if (ctrl.ForeColor != Control.DefaultForeColor)
				WriteColorAtt(textWriter, "ForeColor", ctrl.ForeColor);

			// "width,height", as GetSize reads it.
			if (!ctrl.Size.IsEmpty)
				textWriter.WriteAttributeString("Size", ctrl.Size.Width.ToString() + "," + ctrl.Size.Height.ToString());

			// Only a string Tag is saved.
			if (ctrl.Tag is string)
				textWriter.WriteAttributeString("Tag", (string)ctrl.Tag);

			if (!string.IsNullOrEmpty(ctrl.Text))
				textWriter.WriteAttributeString("Text", ctrl.Text);

			if (!ctrl.Visible)
				textWriter.WriteAttributeString("Visible", ctrl.Visible.ToString());
		}

		/// <summary>
		/// Writes each changed date colour style of the calendar as its own element, indented by
		/// level tabs, in the order Normal, Hover, Selected, Today, Trailing.
		/// </summary>
		void SaveDateColorStyle(MonthCalendar ctrl, XmlTextWriter textWriter, int level)
		{
			ControlColorStyle cStyle = null;
			string attName = "";

			for (int i = 0; i < 5; i++)
			{
				switch (i)
				{
					case 1:
					{
						cStyle = ctrl.HoverDateStyle;
						attName = "HoverDateStyle";
						break;
					}

					case 2:
					{
						cStyle = ctrl.SelectedDateStyle;
						attName = "SelectedDateStyle";
						break;
					}

					case 3:
					{
						cStyle = ctrl.TodayDateStyle;
						attName = "TodayDateStyle";
						break;
					}

					case 4:
					{
						cStyle = ctrl.TrailingDateStyle;
						attName = "TrailingDateStyle";
						break;
					}

					default:
					{
						cStyle = ctrl.NormalDateStyle;
						attName = "NormalDateStyle";
						break;
					}
				}

				if ((cStyle != null) && cStyle.IsStyleChanged())
				{
					// level
					for (int j = 0; j < level; j++)
						textWriter.WriteRaw("\t");

					// start tag
					textWriter.WriteStartElement(attName);

					// attributes
					if (!cStyle.BackColor.IsEmpty)
						WriteColorAtt(textWriter, "BackColor", cStyle.BackColor);

					if (!cStyle.BackFadeColor.IsEmpty)
						WriteColorAtt(textWriter, "BackFadeColor", cStyle.BackFadeColor);

					if (cStyle.BackImage != null)
						textWriter.WriteAttributeString("BackImage", ControlBase.ImageToString(cStyle.BackImage));

					if (!cStyle.BorderColor.IsEmpty)
						WriteColorAtt(textWriter, "BorderColor", cStyle.BorderColor);

					if (cStyle.FillStyle != FillStyle.BackwardVertical)
						textWriter.WriteAttributeString("FillStyle", cStyle.FillStyle.ToString());

					if (!cStyle.FocusFrameColor.IsEmpty)
						WriteColorAtt(textWriter, "FocusFrameColor", cStyle.FocusFrameColor);

					if (!cStyle.TextColor.IsEmpty)
						WriteColorAtt(textWriter, "TextColor", cStyle.TextColor);

					if (!cStyle.TextShadowColor.IsEmpty)
						WriteColorAtt(textWriter, "TextShadowColor", cStyle.TextShadowColor);

					if (cStyle.Transparency > 0)
						textWriter.WriteAttributeString("Transparency", cStyle.Transparency.ToString());

					if (cStyle.TransparencyLevel != TransparencyLevel.Partial)
						textWriter.WriteAttributeString("TransparencyLevel", cStyle.TransparencyLevel.ToString());

					// end tag
					textWriter.WriteFullEndElement();

					// line
					textWriter.WriteRaw("\r\n");
				}
			}
		}

		/// <summary>
		/// Writes the border of the calendar's date cells as a DateFormatStyle element, read back
		/// by SetDateFormatStyleAtt.
		/// </summary>
		void SaveDateFormatStyle(MonthCalendar ctrl, XmlTextWriter textWriter, int level)
		{
			if (IsDateFormatStyleChanged(ctrl))
			{
				// level
				for (int i = 0; i < level; i++)
					textWriter.WriteRaw("\t");

				// start tag
				textWriter.WriteStartElement("DateFormatStyle");

				// attributes
				if (ctrl.DateFormatStyle.BorderCornerRadius != 3)
					textWriter.WriteAttributeString("BorderCornerRadius", ctrl.DateFormatStyle.BorderCornerRadius.ToString());

				WriteBorderCornerShapeAtt(textWriter, ctrl.DateFormatStyle.BorderCornerShape);

				if (ctrl.DateFormatStyle.BorderLineStyle != LineStyle.Solid)
					textWriter.WriteAttributeString("BorderLineStyle", ctrl.DateFormatStyle.BorderLineStyle.ToString());

				if (ctrl.DateFormatStyle.BorderVisibility != BorderVisibility.All)
					WriteBorderVisibilityAtt(textWriter, ctrl.DateFormatStyle.BorderVisibility);

				// end tag
				textWriter.WriteFullEndElement();

				// line
				textWriter.WriteRaw("\r\n");
			}
		}
		#endregion save ControlBase
	}
}
