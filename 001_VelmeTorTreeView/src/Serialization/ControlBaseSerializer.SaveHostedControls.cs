/*
 * Writes the hosted editor controls of the tree view (check box, combo box, date-time picker,
 * list, month calendar, numeric up-down, progress bar, text control) as XML through an
 * XmlTextWriter. Each SaveIU…Att method opens one element, named by attName or "Control", and tags
 * it with a "Type" attribute. It then writes that control's own attributes, each only when it
 * differs from the value it is compared with, and calls SaveIUCtrlAtt for the properties all these
 * controls share. After that come nested style or sub-control elements, then the end tag. Layout
 * is built by hand from "\t" per level and raw "\r\n". Every attribute must be written while the
 * start tag is still open, before any raw text or child element.
 */
namespace VelmeTor.TreeView.Serialization
{
    using VelmeTor.TreeView.Controls;
    using VelmeTor.TreeView.Serialization;
    using VelmeTor.TreeView.Style;
    using VelmeTor.TreeView.Tree;
    using VelmeTor.TreeView.Tree.Style;
    using System;
    using System.ComponentModel.Design.Serialization;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Resources;
    using System.Windows.Forms;
    using System.Xml;
    using CheckBox = VelmeTor.TreeView.Controls.CheckBox;
    using ComboBox = VelmeTor.TreeView.Controls.ComboBox;
    using DateTimePicker = VelmeTor.TreeView.Controls.DateTimePicker;
    using ListControl = VelmeTor.TreeView.Controls.ListControl;
    using MonthCalendar = VelmeTor.TreeView.Controls.MonthCalendar;
    using NumericUpDown = VelmeTor.TreeView.Controls.NumericUpDown;
    using ProgressBar = VelmeTor.TreeView.Controls.ProgressBar;
    using BorderStyle = System.Windows.Forms.BorderStyle;

    public partial class ControlBaseSerializer
    {
        /// <summary>
        /// Writes calendar attributes onto an element the caller has just opened and not yet
        /// closed, then appends the calendar's child style elements. The caller writes the matching
        /// end tag. Both SaveIUMonthCalendarAtt and the date-time picker's DropDownCalendar element
        /// use it.
        /// </summary>
        private void SaveDatePickerCalendarAtt(MonthCalendar ctrl, XmlTextWriter textWriter, int level)
        {
            if (ctrl.DisplayMode != CalendarDisplayMode.Month)
            {
                textWriter.WriteAttributeString("DisplayMode", ctrl.DisplayMode.ToString());
            }
            if (ctrl.FirstDayOfWeek != Day.Default)
            {
                textWriter.WriteAttributeString("FirstDayOfWeek", ctrl.FirstDayOfWeek.ToString());
            }
            // MaxDate and MinDate are written only when they differ from these fixed constructed
            // dates. In the "dd/MM/yyyy" custom format, "/" is replaced by the current culture's
            // date separator, so the text depends on the culture in use when saving.
            if (ctrl.MaxDate != new DateTime(0x270f, 12, 0x1f))
            {
                textWriter.WriteAttributeString("MaxDate", ctrl.MaxDate.ToString("dd/MM/yyyy"));
            }
            if (ctrl.MinDate != new DateTime(0x3e9, 1, 1))
            {
                textWriter.WriteAttributeString("MinDate", ctrl.MinDate.ToString("dd/MM/yyyy"));
            }
            // The comparison is against the day the save runs. A selected date equal to that day
            // is left out, while any other day, including one that was "today" when it was set, is
            // written.
            if (ctrl.SelectedDate != DateTime.Today)
            {
                textWriter.WriteAttributeString("SelectedDate", ctrl.SelectedDate.ToString("dd/MM/yyyy"));
            }
            if (!ctrl.ShowTrailingDays)
            {
                textWriter.WriteAttributeString("ShowTrailingDays", ctrl.ShowTrailingDays.ToString());
            }
            if (ctrl.ShowWeekNumbers)
            {
                textWriter.WriteAttributeString("ShowWeekNumbers", ctrl.ShowWeekNumbers.ToString());
            }
            if (ctrl.Spacing != 2)
            {
                textWriter.WriteAttributeString("Spacing", ctrl.Spacing.ToString());
            }
            if (ctrl.TodayDate != DateTime.Today)
            {
                textWriter.WriteAttributeString("TodayDate", ctrl.TodayDate.ToString("dd/MM/yyyy"));
            }
            // The shared attributes must come before SaveDateStyle and the other child writers,
            // because any raw text or child element closes the start tag. Attributes written after
            // that point would be refused.
            this.SaveIUCtrlAtt(ctrl, textWriter, level, true);
            this.SaveDateStyle(ctrl, textWriter, level + 1);
            this.SaveCommandButtonStyle(ctrl, textWriter, level + 1);
            // Five header styles are written in a fixed order. The default branch catches i = 0,
            // so the order is Selected, Disabled, Hover, Normal, Month, each at two levels deeper
            // than this element.
            ControlHeaderColorStyle colorStyle = null;
            string str = string.Empty;
            for (int i = 0; i < 5; i++)
            {
                switch (i)
                {
                    case 1:
                        colorStyle = ctrl.DisabledHeaderStyle;
                        str = "DisabledHeaderStyle";
                        break;

                    case 2:
                        colorStyle = ctrl.HoverHeaderStyle;
                        str = "HoverHeaderStyle";
                        break;

                    case 3:
                        colorStyle = ctrl.NormalHeaderStyle;
                        str = "NormalHeaderStyle";
                        break;

                    case 4:
                        colorStyle = ctrl.MonthHeaderStyle;
                        str = "MonthHeaderStyle";
                        break;

                    default:
                        colorStyle = ctrl.SelectedHeaderStyle;
                        str = "SelectedHeaderStyle";
                        break;
                }
                this.SaveControlHeaderColorStyle(colorStyle, str, textWriter, level + 2);
            }
            this.SaveControlHeaderFormatStyle(ctrl.HeaderFormatStyle, "HeaderFormatStyle", textWriter, level + 2);
        }

        /// <summary>
        /// Writes a "DateStyle" wrapper only when the date colour style or the date format style
        /// has changed. If neither has, nothing at all is written. The opening and closing tags are
        /// indented level + 1 tabs and the inner styles get level + 2. Called with level + 1 from
        /// SaveDatePickerCalendarAtt, so the wrapper sits two tabs deeper than the calendar's own
        /// level.
        /// </summary>
        private void SaveDateStyle(MonthCalendar ctrl, XmlTextWriter textWriter, int level)
        {
            if (this.IsDateColorStyleChanged(ctrl) || this.IsDateFormatStyleChanged(ctrl))
            {
                textWriter.WriteRaw("\r\n");
                for (int i = 0; i < level + 1; i++)
                {
                    textWriter.WriteRaw("\t");
                }
                textWriter.WriteStartElement("DateStyle");
                textWriter.WriteRaw("\r\n");
                this.SaveDateColorStyle(ctrl, textWriter, level + 2);
                this.SaveDateFormatStyle(ctrl, textWriter, level + 2);
                for (int j = 0; j < level + 1; j++)
                {
                    textWriter.WriteRaw("\t");
                }
                textWriter.WriteFullEndElement();
                textWriter.WriteRaw("\r\n");
            }
        }

        /// <summary>
        /// Writes an "ImageList" element with one "Image" child per image, each holding the text
        /// that ControlBase.ImageToString produces. A null list writes nothing. An empty list still
        /// writes the element, with no children. Example at level 2: the ImageList tags get two
        /// tabs and each Image line gets three.
        /// </summary>
        protected void SaveImgList(ImageList imgList, XmlTextWriter textWriter, int level)
        {
            if (imgList != null)
            {
                for (int i = 0; i < level; i++)
                {
                    textWriter.WriteRaw("\t");
                }
                textWriter.WriteStartElement("ImageList");
                for (int j = 0; j < imgList.Images.Count; j++)
                {
                    textWriter.WriteRaw("\r\n");
                    for (int k = 0; k < level + 1; k++)
                    {
                        textWriter.WriteRaw("\t");
                    }
                    textWriter.WriteStartElement("Image");
                    // The image text is written as element content through WriteValue, not as an
                    // attribute.
                    textWriter.WriteValue(ControlBase.ImageToString(imgList.Images[j]));
                    textWriter.WriteFullEndElement();
                }
                textWriter.WriteRaw("\r\n");
                for (int m = 0; m < level; m++)
                {
                    textWriter.WriteRaw("\t");
                }
                textWriter.WriteFullEndElement();
                textWriter.WriteRaw("\r\n");
            }
        }

        /// <summary>
        /// Starts on a new line, indented level tabs. The element is named attName, or "Control"
        /// when attName is null or empty.
        /// </summary>
        private void SaveIUCheckBoxAtt(CheckBox ctrl, XmlTextWriter textWriter, int level, string attName)
        {
            textWriter.WriteRaw("\r\n");
            for (int i = 0; i < level; i++)
            {
                textWriter.WriteRaw("\t");
            }
            if (string.IsNullOrEmpty(attName))
            {
                attName = "Control";
            }
            textWriter.WriteStartElement(attName);
            textWriter.WriteAttributeString("Type", "Vega CheckBox");
            // Only the non-default direction of each flag is written: true for AutoCheck, Checked
            // and ThreeState, and any state other than Unchecked for CheckState.
            if (ctrl.AutoCheck)
            {
                textWriter.WriteAttributeString("AutoCheck", ctrl.AutoCheck.ToString());
            }
            if (ctrl.Checked)
            {
                textWriter.WriteAttributeString("Checked", ctrl.Checked.ToString());
            }
            if (ctrl.CheckState != CheckState.Unchecked)
            {
                textWriter.WriteAttributeString("CheckState", ctrl.CheckState.ToString());
            }
            if (ctrl.ThreeState)
            {
                textWriter.WriteAttributeString("ThreeState", ctrl.ThreeState.ToString());
            }
            // The returned flag tells whether a control style block was written. When it was, the
            // writer already ends at a fresh line, so the extra "\r\n" below is added only when no
            // block came before the check-button style.
            bool flag = this.SaveIUCtrlAtt(ctrl, textWriter, level, true);
            if (ctrl.CheckButtonStyle.IsStyleChanged())
            {
                if (!flag)
                {
                    textWriter.WriteRaw("\r\n");
                }
                this.SaveCheckButtonStyle(ctrl.CheckButtonStyle, textWriter, level + 1);
            }
            // The end tag follows the last child on the same line, with no indent.
            textWriter.WriteFullEndElement();
            textWriter.WriteRaw("\r\n");
        }

        /// <summary>
        /// Writes a combo box element with its own attributes, then in order: shared attributes and
        /// styles, the image list, the button strip colour style (only if changed), the command
        /// button style, and a nested "DropDownList" element holding the drop-down list's contents.
        /// </summary>
        private void SaveIUComboBoxAtt(ComboBox ctrl, XmlTextWriter textWriter, int level, string attName)
        {
            textWriter.WriteRaw("\r\n");
            for (int i = 0; i < level; i++)
            {
                textWriter.WriteRaw("\t");
            }
            if (string.IsNullOrEmpty(attName))
            {
                attName = "Control";
            }
            textWriter.WriteStartElement(attName);
            textWriter.WriteAttributeString("Type", "Vega ComboBox");
            // Each numeric attribute is written only when it differs from the literal it is
            // compared with. ImageIndex is left out at -1, IntegralHeight only when false,
            // ShowDropDownButton only when false.
            if (ctrl.DropDownHeight != 100)
            {
                textWriter.WriteAttributeString("DropDownHeight", ctrl.DropDownHeight.ToString());
            }
            if (ctrl.DropDownWidth != 100)
            {
                textWriter.WriteAttributeString("DropDownWidth", ctrl.DropDownWidth.ToString());
            }
            if (ctrl.ImageIndex != -1)
            {
                textWriter.WriteAttributeString("ImageIndex", ctrl.ImageIndex.ToString());
            }
            if (!ctrl.IntegralHeight)
            {
                textWriter.WriteAttributeString("IntegralHeight", ctrl.IntegralHeight.ToString());
            }
            if (ctrl.MaxDropDownItems != 7)
            {
                textWriter.WriteAttributeString("MaxDropDownItems", ctrl.MaxDropDownItems.ToString());
            }
            if (ctrl.Sorted)
            {
                textWriter.WriteAttributeString("Sorted", ctrl.Sorted.ToString());
            }
            if (!ctrl.ShowDropDownButton)
            {
                textWriter.WriteAttributeString("ShowDropDownButton", ctrl.ShowDropDownButton.ToString());
            }
            this.SaveIUCtrlAtt(ctrl, textWriter, level, true);
            this.SaveImgList(ctrl.ImageList, textWriter, level + 1);
            if (ctrl.ButtonStripStyle.IsStyleChanged())
            {
                textWriter.WriteRaw("\r\n");
                this.SaveCommonColorStyle(ctrl.ButtonStripStyle, textWriter, level + 1);
            }
            // The cast to DropDownControl picks the SaveCommandButtonStyle overload for drop-down
            // controls, so the combo box is not handled through the NumericUpDown or MonthCalendar
            // forms.
            this.SaveCommandButtonStyle((DropDownControl) ctrl, textWriter, level + 1);
            textWriter.WriteRaw("\r\n");
            for (int j = 0; j < level + 1; j++)
            {
                textWriter.WriteRaw("\t");
            }
            // The nested element carries the same "Vega ListControl" type tag that
            // SaveIUListControlAtt uses, and SaveComboList writes the list content for both. Here
            // it is one level deeper (level + 1) because it sits inside the combo box element.
            textWriter.WriteStartElement("DropDownList");
            textWriter.WriteAttributeString("Type", "Vega ListControl");
            this.SaveComboList(ctrl.DropDownList, textWriter, level + 1);
            for (int k = 0; k < level + 1; k++)
            {
                textWriter.WriteRaw("\t");
            }
            textWriter.WriteFullEndElement();
            textWriter.WriteRaw("\r\n");
            for (int m = 0; m < level; m++)
            {
                textWriter.WriteRaw("\t");
            }
            textWriter.WriteFullEndElement();
            textWriter.WriteRaw("\r\n");
        }

        /// <summary>
        /// Writes the properties shared by every hosted control as attributes on the already open
        /// element. When writeStyles is true and the colour or format style has changed, it also
        /// writes the control style elements. Returns true only when it wrote those style elements.
        /// Callers that still need to add attributes afterwards must pass false, because the style
        /// output closes the start tag.
        /// </summary>
        private bool SaveIUCtrlAtt(CommonControlBase ctrl, XmlTextWriter textWriter, int level, bool writeStyles)
        {
            bool stylesWritten = false;
            if (ctrl.AutoSize)
            {
                textWriter.WriteAttributeString("AutoSize", ctrl.AutoSize.ToString());
            }
            // Colours go through WriteColorAtt, and an empty Color means "not set", so it is
            // skipped. BackgroundImage is turned into text by ControlBase.ImageToString and stored
            // inline as an attribute.
            if (!ctrl.BackColor.IsEmpty)
            {
                WriteColorAtt(textWriter, "BackColor", ctrl.BackColor);
            }
            if (ctrl.BackgroundImage != null)
            {
                textWriter.WriteAttributeString("BackgroundImage", ControlBase.ImageToString(ctrl.BackgroundImage));
            }
            if (ctrl.BackgroundImageLayout != ImageLayout.Tile)
            {
                textWriter.WriteAttributeString("BackgroundImageLayout", ctrl.BackgroundImageLayout.ToString());
            }
            if (ctrl.BackgroundImageSpace != BackgroundImageSpace.Control)
            {
                textWriter.WriteAttributeString("BackgroundImageSpace", ctrl.BackgroundImageSpace.ToString());
            }
            if (!ctrl.Enabled)
            {
                textWriter.WriteAttributeString("Enabled", ctrl.Enabled.ToString());
            }
            if (!ctrl.ForeColor.IsEmpty)
            {
                WriteColorAtt(textWriter, "ForeColor", ctrl.ForeColor);
            }
            if (ctrl.RightToLeft != RightToLeft.No)
            {
                textWriter.WriteAttributeString("RightToLeft", ctrl.RightToLeft.ToString());
            }
            // Size is written as "width,height". For example, 120 by 24 gives "120,24".
            // Size.IsEmpty is true only when both parts are zero, so a size such as 0 by 24 is
            // still written.
            if (!ctrl.Size.IsEmpty)
            {
                textWriter.WriteAttributeString("Size", ctrl.Size.Width.ToString() + "," + ctrl.Size.Height.ToString());
            }
            // Only a string Tag is written. A Tag of any other type is left out.
            if ((ctrl.Tag is string) || (ctrl.Tag is string))
            {
                textWriter.WriteAttributeString("Tag", (string) ctrl.Tag);
            }
            if (!string.IsNullOrEmpty(ctrl.Text))
            {
                textWriter.WriteAttributeString("Text", ctrl.Text);
            }
            if (ctrl.UseTheme)
            {
                textWriter.WriteAttributeString("UseTheme", ctrl.UseTheme.ToString());
            }
            if (!ctrl.Visible)
            {
                textWriter.WriteAttributeString("Visible", ctrl.Visible.ToString());
            }
            if (ctrl.VisualStyle != VisualStyle.Vista)
            {
                textWriter.WriteAttributeString("VisualStyle", ctrl.VisualStyle.ToString());
            }
            // The colour style and format style writers get level + 1 for their own indentation.
            // The tabs written here indent the first of them. The second tab loop assumes the
            // colour style writer ended its output with a line break.
            if (writeStyles && (this.IsControlColorStyleChanged(ctrl) || this.IsControlFormatStyleChanged(ctrl)))
            {
                stylesWritten = true;
                textWriter.WriteRaw("\r\n");
                for (int i = 0; i < level + 1; i++)
                {
                    textWriter.WriteRaw("\t");
                }
                this.SaveControlColorStyle(ctrl, textWriter, level + 1);
                for (int j = 0; j < level + 1; j++)
                {
                    textWriter.WriteRaw("\t");
                }
                this.SaveControlFormatStyle(ctrl, textWriter, level + 1);
            }
            return stylesWritten;
        }

        /// <summary>
        /// Writes a date-time picker element. It holds its own attributes, the shared attributes
        /// and styles, the button strip and command button styles, and a nested "DropDownCalendar"
        /// element that describes the drop-down calendar.
        /// </summary>
        private void SaveIUDateTimePickerAtt(DateTimePicker ctrl, XmlTextWriter textWriter, int level, string attName)
        {
            textWriter.WriteRaw("\r\n");
            for (int i = 0; i < level; i++)
            {
                textWriter.WriteRaw("\t");
            }
            if (string.IsNullOrEmpty(attName))
            {
                attName = "Control";
            }
            textWriter.WriteStartElement(attName);
            textWriter.WriteAttributeString("Type", "Vega DateTimePicker");
            // CustomFormat is written only when non-empty. The picker's Format is stored under the
            // attribute name "DateTimePickerFormat", and its Value under "DateTimeValue".
            if (!string.IsNullOrEmpty(ctrl.CustomFormat))
            {
                textWriter.WriteAttributeString("CustomFormat", ctrl.CustomFormat.ToString());
            }
            if (ctrl.Format != DateTimePickerFormat.Short)
            {
                textWriter.WriteAttributeString("DateTimePickerFormat", ctrl.Format.ToString());
            }
            // As with the calendar dates, the value is compared with the day of the save and
            // formatted as "dd/MM/yyyy" with the culture's date separator.
            if (ctrl.Value != DateTime.Today)
            {
                textWriter.WriteAttributeString("DateTimeValue", ctrl.Value.ToString("dd/MM/yyyy"));
            }
            this.SaveIUCtrlAtt(ctrl, textWriter, level, true);
            if (ctrl.ButtonStripStyle.IsStyleChanged())
            {
                textWriter.WriteRaw("\r\n");
                this.SaveCommonColorStyle(ctrl.ButtonStripStyle, textWriter, level + 1);
            }
            this.SaveCommandButtonStyle((DropDownControl) ctrl, textWriter, level + 1);
            textWriter.WriteRaw("\r\n");
            for (int j = 0; j < level + 1; j++)
            {
                textWriter.WriteRaw("\t");
            }
            // The DropDownCalendar start tag must still be open, with no content yet, when
            // SaveDatePickerCalendarAtt runs, because that method begins by adding attributes to
            // it.
            textWriter.WriteStartElement("DropDownCalendar");
            textWriter.WriteAttributeString("Type", "Vega MonthCalendar");
            this.SaveDatePickerCalendarAtt(ctrl.DropDownCalendar, textWriter, level + 1);
            for (int k = 0; k < level + 1; k++)
            {
                textWriter.WriteRaw("\t");
            }
            textWriter.WriteFullEndElement();
            textWriter.WriteRaw("\r\n");
            for (int m = 0; m < level; m++)
            {
                textWriter.WriteRaw("\t");
            }
            textWriter.WriteFullEndElement();
            textWriter.WriteRaw("\r\n");
        }

        /// <summary>
        /// Writes a list control as one element. SaveComboList fills in its content at the same
        /// level, and the closing tag is indented to match the opening one.
        /// </summary>
        private void SaveIUListControlAtt(ListControl ctrl, XmlTextWriter textWriter, int level, string attName)
        {
            textWriter.WriteRaw("\r\n");
            for (int i = 0; i < level; i++)
            {
                textWriter.WriteRaw("\t");
            }
            if (string.IsNullOrEmpty(attName))
            {
                attName = "Control";
            }
            textWriter.WriteStartElement(attName);
            textWriter.WriteAttributeString("Type", "Vega ListControl");
            this.SaveComboList(ctrl, textWriter, level);
            for (int j = 0; j < level; j++)
            {
                textWriter.WriteRaw("\t");
            }
            textWriter.WriteFullEndElement();
            textWriter.WriteRaw("\r\n");
        }

        /// <summary>
        /// Writes a standalone month calendar with the same attribute and style logic as the
        /// date-time picker's drop-down calendar, at the caller's level instead of one deeper.
        /// </summary>
        private void SaveIUMonthCalendarAtt(MonthCalendar ctrl, XmlTextWriter textWriter, int level, string attName)
        {
            textWriter.WriteRaw("\r\n");
            for (int i = 0; i < level; i++)
            {
                textWriter.WriteRaw("\t");
            }
            if (string.IsNullOrEmpty(attName))
            {
                attName = "Control";
            }
            textWriter.WriteStartElement(attName);
            textWriter.WriteAttributeString("Type", "Vega MonthCalendar");
            this.SaveDatePickerCalendarAtt(ctrl, textWriter, level);
            for (int j = 0; j < level; j++)
            {
                textWriter.WriteRaw("\t");
            }
            textWriter.WriteFullEndElement();
            textWriter.WriteRaw("\r\n");
        }

        /// <summary>
        /// Writes a numeric up-down element with its own attributes, the shared attributes and
        /// styles, the command button style and the button strip colour style, then closes it.
        /// </summary>
        private void SaveIUNumericUpDownAtt(NumericUpDown ctrl, XmlTextWriter textWriter, int level, string attName)
        {
            textWriter.WriteRaw("\r\n");
            for (int i = 0; i < level; i++)
            {
                textWriter.WriteRaw("\t");
            }
            if (string.IsNullOrEmpty(attName))
            {
                attName = "Control";
            }
            textWriter.WriteStartElement(attName);
            textWriter.WriteAttributeString("Type", "Vega NumericUpDown");
            if (!ctrl.AllowInput)
            {
                textWriter.WriteAttributeString("AllowInput", ctrl.AllowInput.ToString());
            }
            if (ctrl.ButtonAlign != NumericButtonAlignment.UpDownRight)
            {
                textWriter.WriteAttributeString("ButtonAlign", ctrl.ButtonAlign.ToString());
            }
            if (ctrl.DecimalPlaces != 0)
            {
                textWriter.WriteAttributeString("DecimalPlaces", ctrl.DecimalPlaces.ToString());
            }
            // Decimal values are written with decimal.ToString(), which uses the current culture.
            // For example, an Increment of 0.5 comes out as "0,5" under a culture that uses a
            // comma as the decimal separator.
            if (ctrl.Increment != 1M)
            {
                textWriter.WriteAttributeString("Increment", ctrl.Increment.ToString());
            }
            if (ctrl.Maximum != 100M)
            {
                textWriter.WriteAttributeString("Maximum", ctrl.Maximum.ToString());
            }
            if (ctrl.Minimum != 0M)
            {
                textWriter.WriteAttributeString("Minimum", ctrl.Minimum.ToString());
            }
            if (ctrl.ThousandsSeparator)
            {
                textWriter.WriteAttributeString("ThousandsSeparator", ctrl.ThousandsSeparator.ToString());
            }
            if (ctrl.Value != 0M)
            {
                textWriter.WriteAttributeString("Value", ctrl.Value.ToString());
            }
            this.SaveIUCtrlAtt(ctrl, textWriter, level, true);
            this.SaveCommandButtonStyle(ctrl, textWriter, level + 1);
            this.SaveCommonColorStyle(ctrl.ButtonStripStyle, textWriter, level + 1);
            for (int j = 0; j < level; j++)
            {
                textWriter.WriteRaw("\t");
            }
            textWriter.WriteFullEndElement();
            textWriter.WriteRaw("\r\n");
        }

        /// <summary>
        /// Writes a progress bar element. Each range and step attribute is written only when it
        /// differs from its compared literal.
        /// </summary>
        private void SaveIUProgressBarAtt(ProgressBar ctrl, XmlTextWriter textWriter, int level, string attName)
        {
            textWriter.WriteRaw("\r\n");
            for (int i = 0; i < level; i++)
            {
                textWriter.WriteRaw("\t");
            }
            if (string.IsNullOrEmpty(attName))
            {
                attName = "Control";
            }
            textWriter.WriteStartElement(attName);
            textWriter.WriteAttributeString("Type", "Vega ProgressBar");
            if (ctrl.BlockSize != 10)
            {
                textWriter.WriteAttributeString("BlockSize", ctrl.BlockSize.ToString());
            }
            if (ctrl.BlockSpacing != 2)
            {
                textWriter.WriteAttributeString("BlockSpacing", ctrl.BlockSpacing.ToString());
            }
            if (ctrl.Maximum != 100)
            {
                textWriter.WriteAttributeString("Maximum", ctrl.Maximum.ToString());
            }
            if (ctrl.Minimum != 0)
            {
                textWriter.WriteAttributeString("Minimum", ctrl.Minimum.ToString());
            }
            if (ctrl.Orientation != Orientation.Horizontal)
            {
                textWriter.WriteAttributeString("Orientation", ctrl.Orientation.ToString());
            }
            if (ctrl.ProgressStyle != ProgressBarStyle.Continuous)
            {
                textWriter.WriteAttributeString("ProgressStyle", ctrl.ProgressStyle.ToString());
            }
            if (ctrl.Step != 10)
            {
                textWriter.WriteAttributeString("Step", ctrl.Step.ToString());
            }
            if (ctrl.Value != 0)
            {
                textWriter.WriteAttributeString("Value", ctrl.Value.ToString());
            }
            // writeStyles is false here, so the shared writer adds attributes only. The style
            // elements are then wrapped in a "ControlStyle" element, with their content two levels
            // deeper.
            this.SaveIUCtrlAtt(ctrl, textWriter, level, false);
            // The cast to CommonControlBase selects that overload of IsControlFormatStyleChanged
            // and SaveControlFormatStyle for the progress bar.
            if (this.IsControlColorStyleChanged(ctrl) || this.IsControlFormatStyleChanged((CommonControlBase) ctrl))
            {
                textWriter.WriteRaw("\r\n");
                for (int j = 0; j < level + 1; j++)
                {
                    textWriter.WriteRaw("\t");
                }
                textWriter.WriteStartElement("ControlStyle");
                textWriter.WriteRaw("\r\n");
                this.SaveControlColorStyle(ctrl, textWriter, level + 2);
                this.SaveControlFormatStyle((CommonControlBase) ctrl, textWriter, level + 2);
                for (int k = 0; k < level + 1; k++)
                {
                    textWriter.WriteRaw("\t");
                }
                textWriter.WriteFullEndElement();
            }
            for (int m = 0; m < level; m++)
            {
                textWriter.WriteRaw("\t");
            }
            textWriter.WriteFullEndElement();
            textWriter.WriteRaw("\r\n");
        }

        /// <summary>
        /// Writes a text control element. Attributes come from the control itself and from its
        /// Content object, and may be followed by a "ControlStyle" block.
        /// </summary>
        private void SaveIUTextControlAtt(TextControl ctrl, XmlTextWriter textWriter, int level, string attName)
        {
            textWriter.WriteRaw("\r\n");
            for (int i = 0; i < level; i++)
            {
                textWriter.WriteRaw("\t");
            }
            if (string.IsNullOrEmpty(attName))
            {
                attName = "Control";
            }
            textWriter.WriteStartElement(attName);
            textWriter.WriteAttributeString("Type", "Vega TextControl");
            if (ctrl.AllowSpace)
            {
                textWriter.WriteAttributeString("AllowSpace", ctrl.AllowSpace.ToString());
            }
            if (ctrl.CharacterMode != CharacterMode.AlphaNumeric)
            {
                textWriter.WriteAttributeString("CharacterMode", ctrl.CharacterMode.ToString());
            }
            if (ctrl.Multiline)
            {
                textWriter.WriteAttributeString("Multiline", ctrl.Multiline.ToString());
            }
            // writeStyles is false so the start tag stays open. The Content attributes below still
            // have to be written on it, and the style block is written only after them.
            this.SaveIUCtrlAtt(ctrl, textWriter, level, false);
            // When Content is null, none of its attributes are written. The element keeps only the
            // control's own and shared attributes.
            if (ctrl.Content != null)
            {
                if (ctrl.Content.AcceptsReturn)
                {
                    textWriter.WriteAttributeString("AcceptsReturn", ctrl.Content.AcceptsReturn.ToString());
                }
                if (ctrl.Content.AcceptsTab)
                {
                    textWriter.WriteAttributeString("AcceptsTab", ctrl.Content.AcceptsTab.ToString());
                }
                if (ctrl.Content.BorderStyle != BorderStyle.Fixed3D)
                {
                    textWriter.WriteAttributeString("BorderStyle", ctrl.Content.BorderStyle.ToString());
                }
                if (ctrl.Content.CharacterCasing != CharacterCasing.Normal)
                {
                    textWriter.WriteAttributeString("CharacterCasing", ctrl.Content.CharacterCasing.ToString());
                }
                if (!ctrl.Content.HideSelection)
                {
                    textWriter.WriteAttributeString("HideSelection", ctrl.Content.HideSelection.ToString());
                }
                // MaxLength is written only when it differs from this hex constant.
                if (ctrl.Content.MaxLength != 0x7fff)
                {
                    textWriter.WriteAttributeString("MaxLength", ctrl.Content.MaxLength.ToString());
                }
                // Multiline was already written above when the control's own Multiline is true.
                // Content's Multiline is added only in the other case, so the element never gets
                // that attribute name twice.
                if (ctrl.Content.Multiline && !ctrl.Multiline)
                {
                    textWriter.WriteAttributeString("Multiline", ctrl.Content.Multiline.ToString());
                }
                // A PasswordChar of '\0' counts as "no password character" and is left out.
                if (ctrl.Content.PasswordChar != '\0')
                {
                    textWriter.WriteAttributeString("PasswordChar", ctrl.Content.PasswordChar.ToString());
                }
                if (ctrl.Content.TextAlign != HorizontalAlignment.Left)
                {
                    textWriter.WriteAttributeString("TextAlign", ctrl.Content.TextAlign.ToString());
                }
                if (ctrl.Content.UseSystemPasswordChar)
                {
                    textWriter.WriteAttributeString("UseSystemPasswordChar", ctrl.Content.UseSystemPasswordChar.ToString());
                }
                if (!ctrl.Content.WordWrap)
                {
                    textWriter.WriteAttributeString("WordWrap", ctrl.Content.WordWrap.ToString());
                }
            }
            // The style block is written after all attributes for the same start-tag reason. Its
            // content is indented level + 2 inside a "ControlStyle" wrapper at level + 1.
            if (this.IsControlColorStyleChanged(ctrl) || this.IsControlFormatStyleChanged(ctrl))
            {
                textWriter.WriteRaw("\r\n");
                for (int j = 0; j < level + 1; j++)
                {
                    textWriter.WriteRaw("\t");
                }
                textWriter.WriteStartElement("ControlStyle");
                textWriter.WriteRaw("\r\n");
                this.SaveControlColorStyle(ctrl, textWriter, level + 2);
                this.SaveControlFormatStyle(ctrl, textWriter, level + 2);
                for (int k = 0; k < level + 1; k++)
                {
                    textWriter.WriteRaw("\t");
                }
                textWriter.WriteFullEndElement();
            }
            for (int m = 0; m < level; m++)
            {
                textWriter.WriteRaw("\t");
            }
            textWriter.WriteFullEndElement();
            textWriter.WriteRaw("\r\n");
        }

        /// <summary>
        /// Adds a list item's attributes to an element the caller has already opened. It writes no
        /// tags, line breaks or indentation of its own.
        /// </summary>
        protected void SaveListControlItemAtt(ListControlItem item, XmlTextWriter textWriter)
        {
            if (!item.Enabled)
            {
                textWriter.WriteAttributeString("Enabled", item.Enabled.ToString());
            }
            if (item.Image != null)
            {
                textWriter.WriteAttributeString("Image", ControlBase.ImageToString(item.Image));
            }
            // A negative ImageIndex means "no index" and is not written. Index 0 and above are
            // written.
            if (item.ImageIndex >= 0)
            {
                textWriter.WriteAttributeString("ImageIndex", item.ImageIndex.ToString());
            }
            if (!string.IsNullOrEmpty(item.Key))
            {
                textWriter.WriteAttributeString("Key", item.Key);
            }
            if (!item.StyleFromParent)
            {
                textWriter.WriteAttributeString("StyleFromParent", item.StyleFromParent.ToString());
            }
            // As with controls, only a string Tag is written.
            if ((item.Tag is string) || (item.Tag is string))
            {
                textWriter.WriteAttributeString("Tag", (string) item.Tag);
            }
            // TagString is compared with the empty string rather than tested with IsNullOrEmpty,
            // unlike Key, Text and ToolTip.
            if (item.TagString != "")
            {
                textWriter.WriteAttributeString("TagString", item.TagString);
            }
            if (!string.IsNullOrEmpty(item.Text))
            {
                textWriter.WriteAttributeString("Text", item.Text);
            }
            if (!string.IsNullOrEmpty(item.ToolTip))
            {
                textWriter.WriteAttributeString("ToolTip", item.ToolTip);
            }
            if (!item.Visible)
            {
                textWriter.WriteAttributeString("Visible", item.Visible.ToString());
            }
        }

        /// <summary>
        /// Writes up to four item colour style elements. When item is null the list-wide styles of
        /// ctrl are used. Otherwise that item's own styles are used, under the same element names.
        /// </summary>
        private void SaveListControlItemColorStyle(ListControl ctrl, ListControlItem item, XmlTextWriter textWriter, int level)
        {
            ListItemColorStyle itemStyle = null;
            string str = "";
            // The default branch handles i = 0, so the order is Normal, Disabled, Hover, Selected.
            // itemStyle is set again on every pass, so a null style on one pass does not carry
            // over to the next.
            for (int i = 0; i < 4; i++)
            {
                switch (i)
                {
                    case 1:
                        if (item != null)
                        {
                            itemStyle = item.DisabledStyle;
                        }
                        else
                        {
                            itemStyle = ctrl.DisabledItemStyle;
                        }
                        str = "DisabledItemStyle";
                        break;

                    case 2:
                        if (item != null)
                        {
                            itemStyle = item.HoverStyle;
                        }
                        else
                        {
                            itemStyle = ctrl.HoverItemStyle;
                        }
                        str = "HoverItemStyle";
                        break;

                    case 3:
                        if (item != null)
                        {
                            itemStyle = item.SelectedStyle;
                        }
                        else
                        {
                            itemStyle = ctrl.SelectedItemStyle;
                        }
                        str = "SelectedItemStyle";
                        break;

                    default:
                        if (item != null)
                        {
                            itemStyle = item.NormalStyle;
                        }
                        else
                        {
                            itemStyle = ctrl.NormalItemStyle;
                        }
                        str = "NormalItemStyle";
                        break;
                }
                // A null style or one that IsStyleChanged reports as unchanged writes nothing.
                // Because there is no leading line break, the caller must already be at the start
                // of a line. Each written style ends with "\r\n".
                if (itemStyle != null)
                {
                    if (itemStyle.IsStyleChanged())
                    {
                        for (int j = 0; j < level; j++)
                        {
                            textWriter.WriteRaw("\t");
                        }
                        textWriter.WriteStartElement(str);
                        if (!itemStyle.BackColor.IsEmpty)
                        {
                            WriteColorAtt(textWriter, "BackColor", itemStyle.BackColor);
                        }
                        if (!itemStyle.BackFadeColor.IsEmpty)
                        {
                            WriteColorAtt(textWriter, "BackFadeColor", itemStyle.BackFadeColor);
                        }
                        if (!itemStyle.BorderColor.IsEmpty)
                        {
                            WriteColorAtt(textWriter, "BorderColor", itemStyle.BorderColor);
                        }
                        // FillStyle is written only when it is not BackwardVertical, and
                        // TransparencyLevel only when it is not Partial. Transparency is written
                        // only when it is above zero, so zero and negative values are left out.
                        if (itemStyle.FillStyle != VelmeTor.TreeView.Style.FillStyle.BackwardVertical)
                        {
                            textWriter.WriteAttributeString("FillStyle", itemStyle.FillStyle.ToString());
                        }
                        if (!itemStyle.FocusFrameColor.IsEmpty)
                        {
                            WriteColorAtt(textWriter, "FocusFrameColor", itemStyle.FocusFrameColor);
                        }
                        if (!itemStyle.TextColor.IsEmpty)
                        {
                            WriteColorAtt(textWriter, "TextColor", itemStyle.TextColor);
                        }
                        if (!itemStyle.TextShadowColor.IsEmpty)
                        {
                            WriteColorAtt(textWriter, "TextShadowColor", itemStyle.TextShadowColor);
                        }
                        if (itemStyle.Transparency > 0)
                        {
                            textWriter.WriteAttributeString("Transparency", itemStyle.Transparency.ToString());
                        }
                        if (itemStyle.TransparencyLevel != TransparencyLevel.Partial)
                        {
                            textWriter.WriteAttributeString("TransparencyLevel", itemStyle.TransparencyLevel.ToString());
                        }
                        if (!itemStyle.UnderlineColor.IsEmpty)
                        {
                            WriteColorAtt(textWriter, "UnderlineColor", itemStyle.UnderlineColor);
                        }
                        textWriter.WriteFullEndElement();
                        textWriter.WriteRaw("\r\n");
                    }
                }
            }
        }
    }
}
