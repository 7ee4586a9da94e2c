using System;
using System.Xml;

namespace VelmeTor.TreeView.Serialization
{
    /// <summary>
    /// Base implementation of serialization.
    /// </summary>
    public partial class ControlBaseSerializer
    {
        /// <summary>
        /// Reads a check box's settings from the attributes of the reader's current node. Because
        /// the loop relies on MoveToNextAttribute, it starts at the first attribute when the reader
        /// sits on an element, but only at the attribute after the current one when it already sits
        /// on an attribute. Callers must therefore position the reader on the element first.
        /// Properties are assigned in the order the attributes appear, so when both a checked and a
        /// check-state attribute are present, the one listed later is applied last.
        /// </summary>
        private void SetIUCheckBoxAtt(VelmeTor.TreeView.Controls.CheckBox ctrl, XmlTextReader reader)
        {
            // MoveToNextAttribute returns false once the last attribute has been read, and the
            // reader then stays where it was; an element without attributes makes the loop run
            // zero times and leaves the control unchanged.
            while (reader.MoveToNextAttribute())
            {
                // Names are lowercased before matching, so "BackColor", "BACKCOLOR" and
                // "backcolor" all reach the same case, and a constant can only match if its value
                // is all lowercase. Two attributes that differ only in letter case land in the
                // same case, and the one appearing later wins. Names with no matching case fall
                // through the switch and are ignored without error.
                switch (reader.Name.ToLower())
                {
                    case ctrlAutoSizeAtt:
                        ctrl.AutoSize = GetBoolean(reader.Value);
                        break;

                    // The two colour names are written as literals while the other names come from
                    // constants; both forms are compared against the same lowercased name and
                    // converted by GetStyleColor.
                    case "backcolor":
                        ctrl.BackColor = GetStyleColor(reader.Value);
                        break;

                    // The background image is produced by ControlBase.StringToImage from the
                    // attribute text; the text form it expects is defined by that method.
                    case ctrlBackgroundImageAtt:
                        ctrl.BackgroundImage = ControlBase.StringToImage(reader.Value);
                        break;

                    case ctrlBackgroundImageLayoutAtt:
                        ctrl.BackgroundImageLayout = GetImageLayout(reader.Value);
                        break;

                    case ctrlBackgroundImageSpaceAtt:
                        ctrl.BackgroundImageSpace = GetBackgroundImageSpace(reader.Value);
                        break;

                    case ctrlEnabledAtt:
                        ctrl.Enabled = GetBoolean(reader.Value);
                        break;

                    case "forecolor":
                        ctrl.ForeColor = GetStyleColor(reader.Value);
                        break;

                    case ctrlSizeAtt:
                        ctrl.Size = GetSize(reader.Value);
                        break;

                    // Tag and Text receive the raw attribute string without any conversion, so an
                    // empty attribute sets an empty string rather than leaving the old value.
                    case ctrlTagAtt:
                        ctrl.Tag = reader.Value;
                        break;

                    case ctrlTextAtt:
                        ctrl.Text = reader.Value;
                        break;

                    case ctrlVisibleAtt:
                        ctrl.Visible = GetBoolean(reader.Value);
                        break;

                    case ctrlRightToLeftAtt:
                        ctrl.RightToLeft = GetRightToLeft(reader.Value);
                        break;

                    case ctrlUseThemeAtt:
                        ctrl.UseTheme = GetBoolean(reader.Value);
                        break;

                    case ctrlVisualStyleAtt:
                        ctrl.VisualStyle = GetVisualStyle(reader.Value);
                        break;

                    case ctrlAutoCheckAtt:
                        ctrl.AutoCheck = GetBoolean(reader.Value);
                        break;

                    case ctrlCheckedAtt:
                        ctrl.Checked = GetBoolean(reader.Value);
                        break;

                    case ctrlCheckStateAtt:
                        ctrl.CheckState = GetCheckState(reader.Value);
                        break;

                    case ctrlCheckButtonStyleAtt:
                        // The nested CheckButtonStyle object and the reader, still positioned on
                        // this attribute, are handed to SetCheckButtonStyleAtt; the surrounding
                        // loop then calls MoveToNextAttribute from wherever that method leaves the
                        // reader.
                        SetCheckButtonStyleAtt(ctrl.CheckButtonStyle, reader);
                        break;

                    case ctrlThreeStateAtt:
                        ctrl.ThreeState = GetBoolean(reader.Value);
                        break;
                }
            }
        }

        /// <summary>
        /// Copies every setting of the source combo box ctrl onto contentCtrl. It applies the
        /// shared base settings through SetIUCommonCtrlAtt, then the combo-specific button styles,
        /// drop-down sizes, image settings and flags, and last the embedded drop-down list. The
        /// first argument is the one written to, so swapping the two controls would overwrite the
        /// source instead of the target.
        /// </summary>
        private void SetIUComboBoxAtt(VelmeTor.TreeView.Controls.ComboBox contentCtrl, VelmeTor.TreeView.Controls.ComboBox ctrl)
        {
            SetIUCommonCtrlAtt(contentCtrl, ctrl);
            contentCtrl.ButtonFormatStyle = ctrl.ButtonFormatStyle;
            contentCtrl.ButtonStripStyle = ctrl.ButtonStripStyle;
            contentCtrl.DisabledButtonStyle = ctrl.DisabledButtonStyle;
            contentCtrl.DropDownHeight = ctrl.DropDownHeight;
            contentCtrl.DropDownWidth = ctrl.DropDownWidth;
            contentCtrl.HoverButtonStyle = ctrl.HoverButtonStyle;
            contentCtrl.ImageIndex = ctrl.ImageIndex;
            contentCtrl.ImageList = ctrl.ImageList;
            contentCtrl.IntegralHeight = ctrl.IntegralHeight;
            contentCtrl.MaxDropDownItems = ctrl.MaxDropDownItems;
            contentCtrl.NormalButtonStyle = ctrl.NormalButtonStyle;
            contentCtrl.SelectedButtonStyle = ctrl.SelectedButtonStyle;
            contentCtrl.Sorted = ctrl.Sorted;
            contentCtrl.ShowDropDownButton = ctrl.ShowDropDownButton;

            // The drop-down list goes through the list-control copy overload, which also empties
            // the target's items and refills them from the source, so the combo box's entries come
            // across along with its list styling.
            SetIUListControlAtt(contentCtrl.DropDownList, ctrl.DropDownList);
        }

        /// <summary>
        /// Reads combo box settings from the current node's attributes, using the same lowercase
        /// matching and silent skipping of unknown names as the other reader overloads. Only scalar
        /// settings have cases here; the button styles and drop-down list that the copy overload
        /// transfers are not read from attributes by this method.
        /// </summary>
        private void SetIUComboBoxAtt(VelmeTor.TreeView.Controls.ComboBox ctrl, XmlTextReader reader)
        {
            while (reader.MoveToNextAttribute())
            {
                switch (reader.Name.ToLower())
                {    
                    case ctrlAutoSizeAtt:
                        ctrl.AutoSize = GetBoolean(reader.Value);
                        break;

                    case "backcolor":
                        ctrl.BackColor = GetStyleColor(reader.Value);
                        break;

                    case ctrlBackgroundImageAtt:
                        ctrl.BackgroundImage = ControlBase.StringToImage(reader.Value);
                        break;

                    case ctrlBackgroundImageLayoutAtt:
                        ctrl.BackgroundImageLayout = GetImageLayout(reader.Value);
                        break;

                    case ctrlBackgroundImageSpaceAtt:
                        ctrl.BackgroundImageSpace = GetBackgroundImageSpace(reader.Value);
                        break;

                    case ctrlEnabledAtt:
                        ctrl.Enabled = GetBoolean(reader.Value);
                        break;

                    case "forecolor":
                        ctrl.ForeColor = GetStyleColor(reader.Value);
                        break;

                    case ctrlSizeAtt:
                        ctrl.Size = GetSize(reader.Value);
                        break;

                    case ctrlTagAtt:
                        ctrl.Tag = reader.Value;
                        break;

                    case ctrlTextAtt:
                        ctrl.Text = reader.Value;
                        break;

                    case ctrlVisibleAtt:
                        ctrl.Visible = GetBoolean(reader.Value);
                        break;

                    case ctrlRightToLeftAtt:
                        ctrl.RightToLeft = GetRightToLeft(reader.Value);
                        break;

                    case ctrlUseThemeAtt:
                        ctrl.UseTheme = GetBoolean(reader.Value);
                        break;

                    case ctrlVisualStyleAtt:
                        ctrl.VisualStyle = GetVisualStyle(reader.Value);
                        break;

                    case ctrlDropDownHeightAtt:
                        // Convert.ToInt32 on a string parses with the current culture: "200" gives
                        // 200, while "12.5" or an empty value throws FormatException and a number
                        // outside the Int32 range throws OverflowException. Any such exception
                        // stops the loop, leaving the properties already assigned from earlier
                        // attributes in place.
                        ctrl.DropDownHeight = Convert.ToInt32(reader.Value);
                        break;

                    case ctrlDropDownWidthAtt:
                        ctrl.DropDownWidth = Convert.ToInt32(reader.Value);
                        break;

                    case ctrlImageIndexAtt:
                        // The image index is converted as a plain integer and passed straight to
                        // the property; no range check against the image list is made at this
                        // point.
                        ctrl.ImageIndex = Convert.ToInt32(reader.Value);
                        break;

                    case ctrlIntegralHeightAtt:
                        ctrl.IntegralHeight = GetBoolean(reader.Value);
                        break;

                    case ctrlMaxDropDownItemsAtt:
                        ctrl.MaxDropDownItems = Convert.ToInt32(reader.Value);
                        break;

                    case ctrlSortedAtt:
                        ctrl.Sorted = GetBoolean(reader.Value);
                        break;

                    case ctrlShowDropDownButtonAtt:
                        ctrl.ShowDropDownButton = GetBoolean(reader.Value);
                        break;
                }
            }
        }

        /// <summary>
        /// Copies the properties that every common control shares, from ctrl onto contentCtrl. Each
        /// type-specific copy overload calls it first, so a setting added here reaches all of them.
        /// Where one of those overloads assigns ColorStyle or FormatStyle again afterwards, that
        /// later assignment is the value that remains.
        /// </summary>
        private void SetIUCommonCtrlAtt(VelmeTor.TreeView.Controls.CommonControlBase contentCtrl, VelmeTor.TreeView.Controls.CommonControlBase ctrl)
        {
            contentCtrl.AutoSize = ctrl.AutoSize;
            contentCtrl.BackColor = ctrl.BackColor;
            contentCtrl.BackgroundImage = ctrl.BackgroundImage;
            contentCtrl.BackgroundImageLayout = ctrl.BackgroundImageLayout;
            contentCtrl.BackgroundImageSpace = ctrl.BackgroundImageSpace;
            contentCtrl.ColorStyle = ctrl.ColorStyle;
            contentCtrl.Enabled = ctrl.Enabled;
            contentCtrl.ForeColor = ctrl.ForeColor;
            contentCtrl.FormatStyle = ctrl.FormatStyle;
            contentCtrl.RightToLeft = ctrl.RightToLeft;
            contentCtrl.Size = ctrl.Size;
            contentCtrl.Tag = ctrl.Tag;
            contentCtrl.Text = ctrl.Text;
            contentCtrl.UseTheme = ctrl.UseTheme;
            contentCtrl.Visible = ctrl.Visible;
            contentCtrl.VisualStyle = ctrl.VisualStyle;
        }

        /// <summary>
        /// Copies a date-time picker's settings from ctrl onto contentCtrl. It applies the base
        /// settings first, then the format, button styles and drop-down flag, then Value. It
        /// finishes with the drop-down calendar through the month-calendar copy overload.
        /// </summary>
        private void SetIUDateTimePickerAtt(VelmeTor.TreeView.Controls.DateTimePicker contentCtrl, VelmeTor.TreeView.Controls.DateTimePicker ctrl)
        {
            SetIUCommonCtrlAtt(contentCtrl, ctrl);

            contentCtrl.ButtonFormatStyle = ctrl.ButtonFormatStyle;
            contentCtrl.ButtonStripStyle = ctrl.ButtonStripStyle;
            contentCtrl.CustomFormat = ctrl.CustomFormat;
            contentCtrl.DisabledButtonStyle = ctrl.DisabledButtonStyle;
            contentCtrl.Format = ctrl.Format;
            contentCtrl.HoverButtonStyle = ctrl.HoverButtonStyle;
            contentCtrl.NormalButtonStyle = ctrl.NormalButtonStyle;
            contentCtrl.SelectedButtonStyle = ctrl.SelectedButtonStyle;
            contentCtrl.ShowDropDownButton = ctrl.ShowDropDownButton;
            // Value is assigned after Format and CustomFormat, so any setter logic that depends on
            // the format already sees the new format when the value arrives.
            contentCtrl.Value = ctrl.Value;

            // The embedded calendar is copied exactly like a standalone MonthCalendar, including
            // its date range, selected date and all header and date styles.
            SetIUMonthCalendarAtt(contentCtrl.DropDownCalendar, ctrl.DropDownCalendar);
        }

        /// <summary>
        /// Reads date-time picker settings from the current node's attributes. Format is an enum
        /// produced by GetDateTimePickerFormat, CustomFormat is stored as the raw string, and Value
        /// goes through GetDateTime. Because assignments follow attribute order, the picker's Value
        /// may be set before or after its format depending on how the XML lists them.
        /// </summary>
        private void SetIUDateTimePickerAtt(VelmeTor.TreeView.Controls.DateTimePicker ctrl, XmlTextReader reader)
        {
            while (reader.MoveToNextAttribute())
            {
                switch (reader.Name.ToLower())
                {    
                    case ctrlAutoSizeAtt:
                        ctrl.AutoSize = GetBoolean(reader.Value);
                        break;

                    case "backcolor":
                        ctrl.BackColor = GetStyleColor(reader.Value);
                        break;

                    case ctrlBackgroundImageAtt:
                        ctrl.BackgroundImage = ControlBase.StringToImage(reader.Value);
                        break;

                    case ctrlBackgroundImageLayoutAtt:
                        ctrl.BackgroundImageLayout = GetImageLayout(reader.Value);
                        break;

                    case ctrlBackgroundImageSpaceAtt:
                        ctrl.BackgroundImageSpace = GetBackgroundImageSpace(reader.Value);
                        break;

                    case ctrlEnabledAtt:
                        ctrl.Enabled = GetBoolean(reader.Value);
                        break;

                    case "forecolor":
                        ctrl.ForeColor = GetStyleColor(reader.Value);
                        break;

                    case ctrlSizeAtt:
                        ctrl.Size = GetSize(reader.Value);
                        break;

                    case ctrlTagAtt:
                        ctrl.Tag = reader.Value;
                        break;

                    case ctrlTextAtt:
                        ctrl.Text = reader.Value;
                        break;

                    case ctrlVisibleAtt:
                        ctrl.Visible = GetBoolean(reader.Value);
                        break;

                    case ctrlRightToLeftAtt:
                        ctrl.RightToLeft = GetRightToLeft(reader.Value);
                        break;

                    case ctrlUseThemeAtt:
                        ctrl.UseTheme = GetBoolean(reader.Value);
                        break;

                    case ctrlVisualStyleAtt:
                        ctrl.VisualStyle = GetVisualStyle(reader.Value);
                        break;

                    // The custom format pattern is kept verbatim; nothing here checks that it is a
                    // usable date pattern.
                    case ctrlCustomFormatAtt:
                        ctrl.CustomFormat = reader.Value;
                        break;

                    case ctrlDateTimePickerFormatAtt:
                        ctrl.Format = GetDateTimePickerFormat(reader.Value);
                        break;

                    case ctrlShowDropDownButtonAtt:
                        ctrl.ShowDropDownButton = GetBoolean(reader.Value);
                        break;

                    case ctrlDateTimeValueAtt:
                        // The picker's Value is parsed by the same GetDateTime helper used for the
                        // calendar's dates, so both accept the same date text.
                        ctrl.Value = GetDateTime(reader.Value);
                        break;
                }
            }
        }

        /// <summary>
        /// Copies a list control's settings and items from ctrl onto contentCtrl. After the base
        /// settings come the item styles, drag-and-drop options, selection behaviour, images,
        /// spacing, highlight and key-search modes, scrolling and tooltips. Then the target's item
        /// collection is emptied and refilled from the source.
        /// </summary>
        private void SetIUListControlAtt(VelmeTor.TreeView.Controls.ListControl contentCtrl, VelmeTor.TreeView.Controls.ListControl ctrl)
        {
            SetIUCommonCtrlAtt(contentCtrl, ctrl);

            contentCtrl.AllowDrag = ctrl.AllowDrag;
            contentCtrl.AllowDrop = ctrl.AllowDrop;
            contentCtrl.ComparerObjectType = ctrl.ComparerObjectType;
            contentCtrl.DisabledItemStyle = ctrl.DisabledItemStyle;
            contentCtrl.DragDropMode = ctrl.DragDropMode;
            contentCtrl.HideSelection = ctrl.HideSelection;
            contentCtrl.HoverItemStyle = ctrl.HoverItemStyle;
            contentCtrl.HoverSelection = ctrl.HoverSelection;
            contentCtrl.ImageIndex = ctrl.ImageIndex;
            contentCtrl.ImageList = ctrl.ImageList;
            contentCtrl.ItemFormatStyle = ctrl.ItemFormatStyle;
            contentCtrl.ItemSpacing = ctrl.ItemSpacing;
            contentCtrl.ItemHighlightType = ctrl.ItemHighlightType;
            contentCtrl.KeySearchMode = ctrl.KeySearchMode;
            contentCtrl.NormalItemStyle = ctrl.NormalItemStyle;
            contentCtrl.Scrollable = ctrl.Scrollable;
            contentCtrl.ScrollBarStyle = ctrl.ScrollBarStyle;
            contentCtrl.SelectedItemStyle = ctrl.SelectedItemStyle;
            contentCtrl.ShowDropMarker = ctrl.ShowDropMarker;
            contentCtrl.ShowToolTips = ctrl.ShowToolTips;
            contentCtrl.ToolTipStyle = ctrl.ToolTipStyle;

            // Clearing first makes the copy replace rather than append, so calling the method
            // twice on the same pair leaves the same item count as calling it once, and an empty
            // source list leaves an empty target.
            contentCtrl.Items.Clear();

            // Items are visited in source order, so the target keeps the same sequence: source
            // items A, B and C become the clones of A, B and C at indices 0, 1 and 2.
            foreach (VelmeTor.TreeView.Controls.ListControlItem item in ctrl.Items)
            {
                // Each item is added as the result of its Clone call rather than the source item
                // object, so the target receives Clone's result in place of the item held by the
                // source list.
                contentCtrl.Items.Add(item.Clone());
            }
        }

        /// <summary>
        /// Reads list control settings from the current node's attributes. It sets scalar options
        /// only and does not touch the item collection, which keeps whatever it held before the
        /// call.
        /// </summary>
        private void SetIUListControlAtt(VelmeTor.TreeView.Controls.ListControl ctrl, XmlTextReader reader)
        {
            while (reader.MoveToNextAttribute())
            {
                switch (reader.Name.ToLower())
                {    
                    case ctrlAutoSizeAtt:
                        ctrl.AutoSize = GetBoolean(reader.Value);
                        break;

                    case "backcolor":
                        ctrl.BackColor = GetStyleColor(reader.Value);
                        break;

                    case ctrlBackgroundImageAtt:
                        ctrl.BackgroundImage = ControlBase.StringToImage(reader.Value);
                        break;

                    case ctrlBackgroundImageLayoutAtt:
                        ctrl.BackgroundImageLayout = GetImageLayout(reader.Value);
                        break;

                    case ctrlBackgroundImageSpaceAtt:
                        ctrl.BackgroundImageSpace = GetBackgroundImageSpace(reader.Value);
                        break;

                    case ctrlEnabledAtt:
                        ctrl.Enabled = GetBoolean(reader.Value);
                        break;

                    case "forecolor":
                        ctrl.ForeColor = GetStyleColor(reader.Value);
                        break;

                    case ctrlSizeAtt:
                        ctrl.Size = GetSize(reader.Value);
                        break;

                    case ctrlTagAtt:
                        ctrl.Tag = reader.Value;
                        break;

                    case ctrlTextAtt:
                        ctrl.Text = reader.Value;
                        break;

                    case ctrlVisibleAtt:
                        ctrl.Visible = GetBoolean(reader.Value);
                        break;

                    case ctrlRightToLeftAtt:
                        ctrl.RightToLeft = GetRightToLeft(reader.Value);
                        break;

                    case ctrlUseThemeAtt:
                        ctrl.UseTheme = GetBoolean(reader.Value);
                        break;

                    case ctrlVisualStyleAtt:
                        ctrl.VisualStyle = GetVisualStyle(reader.Value);
                        break;

                    case ctrlAllowDragAtt:
                        ctrl.AllowDrag = GetBoolean(reader.Value);
                        break;

                    case ctrlAllowDropAtt:
                        ctrl.AllowDrop = GetBoolean(reader.Value);
                        break;

                    case ctrlComparerObjectTypeAtt:
                        // The comparer object type has its own GetComparerObjectType helper; which
                        // values it accepts is decided there, not in this switch.
                        ctrl.ComparerObjectType = GetComparerObjectType(reader.Value);
                        break;

                    case ctrlDragDropModeAtt:
                        ctrl.DragDropMode = GetDragDropMode(reader.Value);
                        break;

                    case ctrlHideSelectionAtt:
                        ctrl.HideSelection = GetBoolean(reader.Value);
                        break;

                    case ctrlHoverSelectionAtt:
                        ctrl.HoverSelection = GetBoolean(reader.Value);
                        break;

                    case ctrlImageIndexAtt:
                        ctrl.ImageIndex = Convert.ToInt32(reader.Value);
                        break;

                    case ctrlItemSpacingAtt:
                        // Item spacing is a plain Int32 conversion, so "4" gives 4, while "4px" or
                        // an empty value throws FormatException and ends the loop.
                        ctrl.ItemSpacing = Convert.ToInt32(reader.Value);
                        break;

                    case ctrlItemHighlightTypeAtt:
                        ctrl.ItemHighlightType = GetItemHighlightType(reader.Value);
                        break;

                    case ctrlKeySearchModeAtt:
                        ctrl.KeySearchMode = GetKeySearchMode(reader.Value);
                        break;

                    case ctrlScrollableAtt:
                        ctrl.Scrollable = GetBoolean(reader.Value);
                        break;

                    case ctrlShowDropMarkerAtt:
                        ctrl.ShowDropMarker = GetBoolean(reader.Value);
                        break;

                    case ctrlShowToolTipsAtt:
                        ctrl.ShowToolTips = GetBoolean(reader.Value);
                        break;
                }
            }
        }

        /// <summary>
        /// Copies month-calendar settings from ctrl onto contentCtrl. It applies the base settings,
        /// then the header and header-button styles for the disabled, hover, normal and selected
        /// states, the date styles, and the display and week options. It ends with the date range
        /// and the selected and today dates.
        /// </summary>
        private void SetIUMonthCalendarAtt(VelmeTor.TreeView.Controls.MonthCalendar contentCtrl, VelmeTor.TreeView.Controls.MonthCalendar ctrl)
        {
            SetIUCommonCtrlAtt(contentCtrl, ctrl);

            contentCtrl.DisabledHeaderButtonStyle = ctrl.DisabledHeaderButtonStyle;
            contentCtrl.DisabledHeaderStyle = ctrl.DisabledHeaderStyle;
            contentCtrl.DisplayMode = ctrl.DisplayMode;
            contentCtrl.FirstDayOfWeek = ctrl.FirstDayOfWeek;
            contentCtrl.HeaderButtonFormatStyle = ctrl.HeaderButtonFormatStyle;
            contentCtrl.HeaderFormatStyle = ctrl.HeaderFormatStyle;
            contentCtrl.HoverDateStyle = ctrl.HoverDateStyle;
            contentCtrl.HoverHeaderButtonStyle = ctrl.HoverHeaderButtonStyle;
            contentCtrl.HoverHeaderStyle = ctrl.HoverHeaderStyle;
            // MaxDate is assigned before MinDate, and both before SelectedDate and TodayDate; if
            // the setters check these values against each other, this sequence decides which
            // intermediate state they see, so keep it in mind when reordering.
            contentCtrl.MaxDate = ctrl.MaxDate;
            contentCtrl.MinDate = ctrl.MinDate;
            contentCtrl.NormalDateStyle = ctrl.NormalDateStyle;
            contentCtrl.NormalHeaderButtonStyle = ctrl.NormalHeaderButtonStyle;
            contentCtrl.NormalHeaderStyle = ctrl.NormalHeaderStyle;
            contentCtrl.SelectedDate = ctrl.SelectedDate;
            contentCtrl.SelectedDateStyle = ctrl.SelectedDateStyle;
            contentCtrl.SelectedHeaderButtonStyle = ctrl.SelectedHeaderButtonStyle;
            contentCtrl.SelectedHeaderStyle = ctrl.SelectedHeaderStyle;
            contentCtrl.ShowTrailingDays = ctrl.ShowTrailingDays;
            contentCtrl.ShowWeekNumbers = ctrl.ShowWeekNumbers;
            contentCtrl.Spacing = ctrl.Spacing;
            contentCtrl.TodayDate = ctrl.TodayDate;
            contentCtrl.TodayDateStyle = ctrl.TodayDateStyle;
            contentCtrl.TrailingDateStyle = ctrl.TrailingDateStyle;
        }

        /// <summary>
        /// Reads month-calendar settings from the current node's attributes. Dates go through
        /// GetDateTime and the first day of the week through GetDay. Since assignments follow the
        /// attribute order in the XML, a selected date may be set before or after the minimum and
        /// maximum dates it is meant to fall between.
        /// </summary>
        private void SetIUMonthCalendarAtt(VelmeTor.TreeView.Controls.MonthCalendar ctrl, XmlTextReader reader)
        {
            while (reader.MoveToNextAttribute())
            {
                switch (reader.Name.ToLower())
                {    
                    case ctrlAutoSizeAtt:
                        ctrl.AutoSize = GetBoolean(reader.Value);
                        break;

                    case "backcolor":
                        ctrl.BackColor = GetStyleColor(reader.Value);
                        break;

                    case ctrlBackgroundImageAtt:
                        ctrl.BackgroundImage = ControlBase.StringToImage(reader.Value);
                        break;

                    case ctrlBackgroundImageLayoutAtt:
                        ctrl.BackgroundImageLayout = GetImageLayout(reader.Value);
                        break;

                    case ctrlBackgroundImageSpaceAtt:
                        ctrl.BackgroundImageSpace = GetBackgroundImageSpace(reader.Value);
                        break;

                    case ctrlEnabledAtt:
                        ctrl.Enabled = GetBoolean(reader.Value);
                        break;

                    case "forecolor":
                        ctrl.ForeColor = GetStyleColor(reader.Value);
                        break;

                    case ctrlSizeAtt:
                        ctrl.Size = GetSize(reader.Value);
                        break;

                    case ctrlTagAtt:
                        ctrl.Tag = reader.Value;
                        break;

                    case ctrlTextAtt:
                        ctrl.Text = reader.Value;
                        break;

                    case ctrlVisibleAtt:
                        ctrl.Visible = GetBoolean(reader.Value);
                        break;

                    case ctrlRightToLeftAtt:
                        ctrl.RightToLeft = GetRightToLeft(reader.Value);
                        break;

                    case ctrlUseThemeAtt:
                        ctrl.UseTheme = GetBoolean(reader.Value);
                        break;

                    case ctrlVisualStyleAtt:
                        ctrl.VisualStyle = GetVisualStyle(reader.Value);
                        break;

                    case ctrlCalendarDisplayModeAtt:
                        ctrl.DisplayMode = GetCalendarDisplayMode(reader.Value);
                        break;

                    case ctrlFirstDayOfWeekAtt:
                        ctrl.FirstDayOfWeek = GetDay(reader.Value);
                        break;

                    case ctrlMaxDateAtt:
                        ctrl.MaxDate = GetDateTime(reader.Value);
                        break;

                    case ctrlMinDateAtt:
                        ctrl.MinDate = GetDateTime(reader.Value);
                        break;

                    case ctrlSelectedDateAtt:
                        ctrl.SelectedDate = GetDateTime(reader.Value);
                        break;

                    case ctrlShowTrailingDaysAtt:
                        ctrl.ShowTrailingDays = GetBoolean(reader.Value);
                        break;

                    case ctrlShowWeekNumbersAtt:
                        ctrl.ShowWeekNumbers = GetBoolean(reader.Value);
                        break;

                    // Spacing is matched by a literal name instead of a constant; after
                    // lowercasing, "Spacing" or "SPACING" in the XML reach it as well, and the
                    // text is parsed as Int32.
                    case "spacing":
                        ctrl.Spacing = Convert.ToInt32(reader.Value);
                        break;

                    case ctrlTodayDateAtt:
                        ctrl.TodayDate = GetDateTime(reader.Value);
                        break;
                }
            }
        }

        /// <summary>
        /// Copies numeric up-down settings from ctrl onto contentCtrl. It applies the base
        /// settings, then input and button options, decimal places, increment, range and separator.
        /// Value is assigned last, once Maximum and Minimum are already in place.
        /// </summary>
        private void SetIUNumericUpDownAtt(VelmeTor.TreeView.Controls.NumericUpDown contentCtrl, VelmeTor.TreeView.Controls.NumericUpDown ctrl)
        {
            SetIUCommonCtrlAtt(contentCtrl, ctrl);

            contentCtrl.AllowInput = ctrl.AllowInput;
            contentCtrl.ButtonAlign = ctrl.ButtonAlign;
            contentCtrl.ButtonFormatStyle = ctrl.ButtonFormatStyle;
            contentCtrl.ButtonStripStyle = ctrl.ButtonStripStyle;
            contentCtrl.DecimalPlaces = ctrl.DecimalPlaces;
            contentCtrl.DisabledButtonStyle = ctrl.DisabledButtonStyle;
            contentCtrl.HoverButtonStyle = ctrl.HoverButtonStyle;
            contentCtrl.Increment = ctrl.Increment;
            contentCtrl.Maximum = ctrl.Maximum;
            contentCtrl.Minimum = ctrl.Minimum;
            contentCtrl.NormalButtonStyle = ctrl.NormalButtonStyle;
            contentCtrl.SelectedButtonStyle = ctrl.SelectedButtonStyle;
            contentCtrl.ThousandsSeparator = ctrl.ThousandsSeparator;
            contentCtrl.Value = ctrl.Value;
        }

        /// <summary>
        /// Reads numeric up-down settings from the current node's attributes. Increment, Maximum,
        /// Minimum and Value are converted to decimal, so fractions such as "0.25" are accepted,
        /// while DecimalPlaces is converted to Int32 and must be a whole number.
        /// </summary>
        private void SetIUNumericUpDownAtt(VelmeTor.TreeView.Controls.NumericUpDown ctrl, XmlTextReader reader)
        {
            while (reader.MoveToNextAttribute())
            {
                switch (reader.Name.ToLower())
                {
                    case ctrlAutoSizeAtt:
                        ctrl.AutoSize = GetBoolean(reader.Value);
                        break;

                    case "backcolor":
                        ctrl.BackColor = GetStyleColor(reader.Value);
                        break;

                    case ctrlBackgroundImageAtt:
                        ctrl.BackgroundImage = ControlBase.StringToImage(reader.Value);
                        break;

                    case ctrlBackgroundImageLayoutAtt:
                        ctrl.BackgroundImageLayout = GetImageLayout(reader.Value);
                        break;

                    case ctrlBackgroundImageSpaceAtt:
                        ctrl.BackgroundImageSpace = GetBackgroundImageSpace(reader.Value);
                        break;

                    case ctrlEnabledAtt:
                        ctrl.Enabled = GetBoolean(reader.Value);
                        break;

                    case "forecolor":
                        ctrl.ForeColor = GetStyleColor(reader.Value);
                        break;

                    case ctrlSizeAtt:
                        ctrl.Size = GetSize(reader.Value);
                        break;

                    case ctrlTagAtt:
                        ctrl.Tag = reader.Value;
                        break;

                    case ctrlTextAtt:
                        ctrl.Text = reader.Value;
                        break;

                    case ctrlVisibleAtt:
                        ctrl.Visible = GetBoolean(reader.Value);
                        break;

                    case ctrlRightToLeftAtt:
                        ctrl.RightToLeft = GetRightToLeft(reader.Value);
                        break;

                    case ctrlUseThemeAtt:
                        ctrl.UseTheme = GetBoolean(reader.Value);
                        break;

                    case ctrlVisualStyleAtt:
                        ctrl.VisualStyle = GetVisualStyle(reader.Value);
                        break;

                    case ctrlAllowInputAtt:
                        ctrl.AllowInput = GetBoolean(reader.Value);
                        break;

                    case ctrlButtonAlignAtt:
                        ctrl.ButtonAlign = GetNumericButtonAlign(reader.Value);
                        break;

                    case ctrlDecimalPlacesAtt:
                        ctrl.DecimalPlaces = Convert.ToInt32(reader.Value);
                        break;

                    case ctrlIncrementAtt:
                        // Convert.ToDecimal parses with the current culture's number format, so
                        // "0.5" gives 0.5 where the decimal separator is a period, while the same
                        // text can be read differently or rejected in a culture whose separator is
                        // a comma.
                        ctrl.Increment = Convert.ToDecimal(reader.Value);
                        break;

                    case ctrlMaximumAtt:
                        ctrl.Maximum = Convert.ToDecimal(reader.Value);
                        break;

                    case ctrlMinimumAtt:
                        ctrl.Minimum = Convert.ToDecimal(reader.Value);
                        break;

                    case ctrlThousandsSeparatorAtt:
                        ctrl.ThousandsSeparator = GetBoolean(reader.Value);
                        break;

                    case ctrlValueAtt:
                        // The value attribute name is shared with the progress bar reader, which
                        // parses the same attribute as Int32 instead of decimal.
                        ctrl.Value = Convert.ToDecimal(reader.Value);
                        break;
                }
            }
        }

        /// <summary>
        /// Copies progress bar settings from ctrl onto contentCtrl. It applies the base settings,
        /// then block size and spacing, colour style, range, orientation, progress style and step.
        /// Value comes last, after Maximum and Minimum.
        /// </summary>
        private void SetIUProgressBarAtt(VelmeTor.TreeView.Controls.ProgressBar contentCtrl, VelmeTor.TreeView.Controls.ProgressBar ctrl)
        {
            SetIUCommonCtrlAtt(contentCtrl, ctrl);

            contentCtrl.BlockSize = ctrl.BlockSize;
            contentCtrl.BlockSpacing = ctrl.BlockSpacing;
            contentCtrl.ColorStyle = ctrl.ColorStyle;
            contentCtrl.Maximum = ctrl.Maximum;
            contentCtrl.Minimum = ctrl.Minimum;
            contentCtrl.Orientation = ctrl.Orientation;
            contentCtrl.ProgressStyle = ctrl.ProgressStyle;
            contentCtrl.Step = ctrl.Step;
            contentCtrl.Value = ctrl.Value;
        }

        /// <summary>
        /// Reads progress bar settings from the current node's attributes. Unlike the numeric
        /// up-down reader, Maximum, Minimum, Step and Value are Int32 here, so "2.5" throws
        /// FormatException instead of being accepted.
        /// </summary>
        private void SetIUProgressBarAtt(VelmeTor.TreeView.Controls.ProgressBar ctrl, XmlTextReader reader)
        {
            while (reader.MoveToNextAttribute())
            {
                switch (reader.Name.ToLower())
                {    
                    case ctrlAutoSizeAtt:
                        ctrl.AutoSize = GetBoolean(reader.Value);
                        break;

                    case "backcolor":
                        ctrl.BackColor = GetStyleColor(reader.Value);
                        break;

                    case ctrlBackgroundImageAtt:
                        ctrl.BackgroundImage = ControlBase.StringToImage(reader.Value);
                        break;

                    case ctrlBackgroundImageLayoutAtt:
                        ctrl.BackgroundImageLayout = GetImageLayout(reader.Value);
                        break;

                    case ctrlBackgroundImageSpaceAtt:
                        ctrl.BackgroundImageSpace = GetBackgroundImageSpace(reader.Value);
                        break;

                    case ctrlEnabledAtt:
                        ctrl.Enabled = GetBoolean(reader.Value);
                        break;

                    case "forecolor":
                        ctrl.ForeColor = GetStyleColor(reader.Value);
                        break;

                    case ctrlSizeAtt:
                        ctrl.Size = GetSize(reader.Value);
                        break;

                    case ctrlTagAtt:
                        ctrl.Tag = reader.Value;
                        break;

                    case ctrlTextAtt:
                        ctrl.Text = reader.Value;
                        break;

                    case ctrlVisibleAtt:
                        ctrl.Visible = GetBoolean(reader.Value);
                        break;

                    case ctrlRightToLeftAtt:
                        ctrl.RightToLeft = GetRightToLeft(reader.Value);
                        break;

                    case ctrlUseThemeAtt:
                        ctrl.UseTheme = GetBoolean(reader.Value);
                        break;

                    case ctrlVisualStyleAtt:
                        ctrl.VisualStyle = GetVisualStyle(reader.Value);
                        break;

                    case ctrlBlockSizeAtt:
                        ctrl.BlockSize = Convert.ToInt32(reader.Value);
                        break;

                    case ctrlBlockSpacingAtt:
                        ctrl.BlockSpacing = Convert.ToInt32(reader.Value);
                        break;

                    case ctrlMaximumAtt:
                        // Maximum and Minimum are applied in attribute order, so a file listing
                        // minimum="50" before maximum="20" sets Minimum to 50 and then Maximum to
                        // 20; how the control handles that pair depends on its setters.
                        ctrl.Maximum = Convert.ToInt32(reader.Value);
                        break;

                    case ctrlMinimumAtt:
                        ctrl.Minimum = Convert.ToInt32(reader.Value);
                        break;

                    case ctrlOrientationAtt:
                        ctrl.Orientation = GetOrientation(reader.Value);
                        break;

                    case ctrlProgressStyleAtt:
                        ctrl.ProgressStyle = GetProgressStyle(reader.Value);
                        break;

                    case ctrlStepAtt:
                        ctrl.Step = Convert.ToInt32(reader.Value);
                        break;

                    case ctrlValueAtt:
                        ctrl.Value = Convert.ToInt32(reader.Value);
                        break;
                }
            }
        }

        /// <summary>
        /// Copies text control settings from ctrl onto contentCtrl. It applies the base settings,
        /// then the space and character-mode options, colour and format style, and the multiline
        /// flag. It finishes with the inner Content through SetTextBoxAtt.
        /// </summary>
        private void SetIUTextControlAtt(VelmeTor.TreeView.Controls.TextControl contentCtrl, VelmeTor.TreeView.Controls.TextControl ctrl)
        {
            SetIUCommonCtrlAtt(contentCtrl, ctrl);
            contentCtrl.AllowSpace = ctrl.AllowSpace;
            contentCtrl.CharacterMode = ctrl.CharacterMode;
            contentCtrl.ColorStyle = ctrl.ColorStyle;
            contentCtrl.FormatStyle = ctrl.FormatStyle;
            contentCtrl.Multiline = ctrl.Multiline;
            // The inner content is passed to SetTextBoxAtt with the target first and the source
            // second, the same argument order used by the copy overloads here.
            SetTextBoxAtt(contentCtrl.Content, ctrl.Content);
        }
    }
}
