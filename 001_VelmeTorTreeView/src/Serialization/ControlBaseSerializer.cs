using System;
using System.Drawing;
using System.Windows.Forms;

using VelmeTor.TreeView.Controls;
using VelmeTor.TreeView.Style;
using VelmeTor.TreeView.Tree;
using BorderStyle = System.Windows.Forms.BorderStyle;

namespace VelmeTor.TreeView.Serialization
{
	/// <summary>
	/// Represents the base class for the skin serializer of controls
	/// </summary>
	public partial class ControlBaseSerializer
	{
		#region Protected members

		/// <summary>
		/// Constant used to read and write the <code>acceptsreturn</code> property of a textbox ocntrol
		/// </summary>
		protected const string ctrlAcceptsReturnAtt = "acceptsreturn";

		/// <summary>
		/// Constant used to read and write the <code>acceptstab</code> property of a textbox ocntrol
		/// </summary>
		protected const string ctrlAcceptsTabAtt = "acceptstab";

		/// <summary>
		/// Constant used to read and write the <code>allowdrag</code> property of a control
		/// </summary>
		protected const string ctrlAllowDragAtt = "allowdrag";

		/// <summary>
		/// Constant used to read and write the <code>allowdrop</code> property of a control
		/// </summary>
		protected const string ctrlAllowDropAtt = "allowdrop";

		/// <summary>
		/// Constant used to read and write the <code>allowinput</code> property of a control
		/// </summary>
		protected const string ctrlAllowInputAtt = "allowinput";

		/// <summary>
		/// Constant used to read and write the <code>allowspace</code> property of a control
		/// </summary>
		protected const string ctrlAllowSpaceAtt = "allowspace";

		/// <summary>
		/// Constant used to read and write the <code>autocheck</code> property of a control
		/// </summary>
		protected const string ctrlAutoCheckAtt = "autocheck";

		/// <summary>
		/// Constant used to read and write the <code>autoellipsis</code> property of a control
		/// </summary>
		protected const string ctrlAutoEllipsisAtt = "autoellipsis";

		/// <summary>
		/// Constant used to read and write the <code>autosize</code> property of a control
		/// </summary>
		protected const string ctrlAutoSizeAtt = "autosize";

		/// <summary>
		/// Constant used to read and write the <code>backcolor</code> property
		/// </summary>
		protected const string ctrlBackColorAtt = "backcolor";

		/// <summary>
		/// Constant used to read and write the <code>backgroundimage</code> property
		/// </summary>
		protected const string ctrlBackgroundImageAtt = "backgroundimage";

		/// <summary>
		/// Constant used to read and write the <code>backgroundimagelayout</code> property
		/// </summary>
		protected const string ctrlBackgroundImageLayoutAtt = "backgroundimagelayout";

		/// <summary>
		/// Constant used to read and write the <code>backgroundimagespace</code> property
		/// </summary>
		protected const string ctrlBackgroundImageSpaceAtt = "backgroundimagespace";

		/// <summary>
		/// Constant used to read and write the <code>blocksize</code> property of a progress style
		/// </summary>
		protected const string ctrlBlockSizeAtt = "blocksize";

		/// <summary>
		/// Constant used to read and write the <code>blockspacing</code> property of a progress style
		/// </summary>
		protected const string ctrlBlockSpacingAtt = "blockspacing";

		/// <summary>
		/// Constant used to read and write the <code>borderstyle</code> property of a control
		/// </summary>
		protected const string ctrlBorderStyleAtt = "borderstyle";

		/// <summary>
		/// Constant used to read and write the <code>buttonalign</code> property of a control
		/// </summary>
		protected const string ctrlButtonAlignAtt = "buttonalign";

		/// <summary>
		/// Constant used to read and write the <code>buttonformatstyle</code> property of a control
		/// </summary>
		protected const string ctrlButtonFormatStyleAtt = "buttonformatstyle";

		/// <summary>
		/// Constant used to read and write the <code>buttonstripstyle</code> property of a control
		/// </summary>
		protected const string ctrlButtonStripStyleAtt = "buttonstripstyle";

		/// <summary>
		/// Constant used to read and write the <code>displaymode</code> property of a calendar
		/// </summary>
		protected const string ctrlCalendarDisplayModeAtt = "displaymode";

		/// <summary>
		/// Constant used to read and write the <code>charactercasing</code> property of a textbox control
		/// </summary>
		protected const string ctrlCharacterCasingAtt = "charactercasing";

		/// <summary>
		/// Constant used to read and write the <code>charactermode</code> property of a TextBoxControl
		/// </summary>
		protected const string ctrlCharacterModeAtt = "charactermode";

		/// <summary>
		/// Constant used to read and write the <code>checkbuttonstyle</code> property of a control
		/// </summary>
		protected const string ctrlCheckButtonStyleAtt = "checkbuttonstyle";

		/// <summary>
		/// Constant used to read and write the <code>checked</code> property
		/// </summary>
		protected const string ctrlCheckedAtt = "checked";

		/// <summary>
		/// Constant used to read and write the <code>checkstate</code> property of a control
		/// </summary>
		protected const string ctrlCheckStateAtt = "checkstate";

		/// <summary>
		/// Constant used to read and write the <code>colorstyle</code> property of a control
		/// </summary>
		protected const string ctrlColorStyleAtt = "colorstyle";

		/// <summary>
		/// Constant used to read and write the <code>comparerobjecttype</code> property of a treecontrol
		/// </summary>
		protected const string ctrlComparerObjectTypeAtt = "comparerobjecttype";

		/// <summary>
		/// Constant used to read and write the <code>contentcontrol</code> property of a nodecontrol
		/// </summary>
		protected const string ctrlContentControlAtt = "contentcontrol";

		/// <summary>
		/// Constant used to read and write the <code>control</code> property of a skin
		/// </summary>
		protected const string ctrlControlAtt = "control";

		/// <summary>
		/// Constant used to read and write the <code>colorstyle</code> property of a nodecontrol
		/// </summary>
		protected const string ctrlControlColorStyleAtt = "colorstyle";

		/// <summary>
		/// Constant used to read and write the <code>formatstyle</code> property of a control
		/// </summary>
		protected const string ctrlControlFormatStyleAtt = "formatstyle";

		/// <summary>
		/// Constant used to read and write the <code>controlstripstyle</code> property of a control
		/// </summary>
		protected const string ctrlControlStripStyleAtt = "controlstripstyle";

		/// <summary>
		/// Constant used to read and write the <code>customformat</code> property of a datetimepickercontrol
		/// </summary>
		protected const string ctrlCustomFormatAtt = "customformat";

		/// <summary>
		/// Constant used to read and write the <code>datetimepickerformat</code> property of a datetimepickercontrol
		/// </summary>
		protected const string ctrlDateTimePickerFormatAtt = "datetimepickerformat";

		/// <summary>
		/// Constant used to read and write the <code>datetimevalue</code> property of a datetimepickercontrol
		/// </summary>
		protected const string ctrlDateTimeValueAtt = "datetimevalue";

		/// <summary>
		/// Constant used to read and write the <code>decimalplaces</code> property of a numericupdown control
		/// </summary>
		protected const string ctrlDecimalPlacesAtt = "decimalplaces";

		/// <summary>
		/// Constant used to read and write the <code>disabledbuttonstyle</code> property of a control
		/// </summary>
		protected const string ctrlDisabledButtonStyleAtt = "disabledbuttonstyle";

		/// <summary>
		/// Constant used to read and write the <code>disabledheaderbuttonstyle</code> property of a node control
		/// </summary>
		protected const string ctrlDisabledHeaderButtonStyleAtt = "disabledheaderbuttonstyle";

		/// <summary>
		/// Constant used to read and write the <code>disabledheaderstyle</code> property of a treecontrol
		/// </summary>
		protected const string ctrlDisabledHeaderStyleAtt = "disabledheaderstyle";

		/// <summary>
		/// Constant used to read and write the <code>disableditemstyle</code> property of a listbox control
		/// </summary>
		protected const string ctrlDisabledItemStyleAtt = "disableditemstyle";

		/// <summary>
		/// Constant used to read and write the <code>dragdropmode</code> property of a treecontrol
		/// </summary>
		protected const string ctrlDragDropModeAtt = "dragdropmode";

		/// <summary>
		/// Constant used to read and write the <code>dropdowncalendar</code> property of a calendar dropdown control
		/// </summary>
		protected const string ctrlDropDownCalendarAtt = "dropdowncalendar";

		/// <summary>
		/// Constant used to read and write the <code>dropdownheight</code> property of a control
		/// </summary>
		protected const string ctrlDropDownHeightAtt = "dropdownheight";

		/// <summary>
		/// Constant used to read and write the <code>dropdownlist</code> property of a dropdown or calendar dropdown control
		/// </summary>
		protected const string ctrlDropDownListAtt = "dropdownlist";

		/// <summary>
		/// Constant used to read and write the <code>dropdownwidth</code> property of a control
		/// </summary>
		protected const string ctrlDropDownWidthAtt = "dropdownwidth";

		/// <summary>
		/// Constant used to read and write the <code>enabled</code> property of a control
		/// </summary>
		protected const string ctrlEnabledAtt = "enabled";

		/// <summary>
		/// Constant used to read and write the <code>firstdayofweek</code> property of a calendar
		/// </summary>
		protected const string ctrlFirstDayOfWeekAtt = "firstdayofweek";

		/// <summary>
		/// Constant used to read and write the <code>focuseditemstyle</code> property of a listbox control
		/// </summary>
		protected const string ctrlFocusedItemStyleAtt = "focuseditemstyle";

		/// <summary>
		/// Constant used to read and write the <code>forecolor</code> property
		/// </summary>
		protected const string ctrlForeColorAtt = "forecolor";

		/// <summary>
		/// Constant used to read and write the <code>formatstyle</code> property of a control
		/// </summary>
		protected const string ctrlFormatStyleAtt = "formatstyle";

		/// <summary>
		/// Constant used to read and write the <code>headerbuttonformatstyle</code> property of a node control
		/// </summary>
		protected const string ctrlHeaderButtonFormatStyleAtt = "headerbuttonformatstyle";

		/// <summary>
		/// Constant used to read and write the <code>headerformatstyle</code> property of a treecontrol
		/// </summary>
		protected const string ctrlHeaderFormatStyleAtt = "headerformatstyle";

		/// <summary>
		/// Constant used to read and write the <code>hideselection</code> property of a treecontrol
		/// </summary>
		protected const string ctrlHideSelectionAtt = "hideselection";

		/// <summary>
		/// Constant used to read and write the <code>hoverbuttonstyle</code> property of a control
		/// </summary>
		protected const string ctrlHoverButtonStyleAtt = "hoverbuttonstyle";

		/// <summary>
		/// Constant used to read and write the <code>hoverdatestyle</code> property of a calendar
		/// </summary>
		protected const string ctrlHoverDateStyleAtt = "hoverdatestyle";

		/// <summary>
		/// Constant used to read and write the <code>hoverheaderbuttonstyle</code> property of a node control
		/// </summary>
		protected const string ctrlHoverHeaderButtonStyleAtt = "hoverheaderbuttonstyle";

		/// <summary>
		/// Constant used to read and write the <code>hoverheaderstyle</code> property of a treecontrol
		/// </summary>
		protected const string ctrlHoverHeaderStyleAtt = "hoverheaderstyle";

		/// <summary>
		/// Constant used to read and write the <code>hoveritemstyle</code> property of a listbox control
		/// </summary>
		protected const string ctrlHoverItemStyleAtt = "hoveritemstyle";

		/// <summary>
		/// Constant used to read and write the <code>hoverselection</code> property of a listbox control
		/// </summary>
		protected const string ctrlHoverSelectionAtt = "hoverselection";

		/// <summary>
		/// Constant used to read and write the <code>imagealign</code> property of a control
		/// </summary>
		protected const string ctrlImageAlignAtt = "imagealign";

		/// <summary>
		/// Constant used to read and write the <code>image</code> property of a control
		/// </summary>
		protected const string ctrlImageAtt = "image";
		/// <summary>
		/// Attribute name for the image index of a control.
		/// </summary>
		protected const string ctrlImageIndexAtt = "imageindex";

		/// <summary>
		/// Constant used to read and write the <code>imagelist</code> property of a nodecontrol
		/// </summary>
		protected const string ctrlImageListAtt = "imagelist";

		/// <summary>
		/// Constant used to read and write the <code>imagevalue</code> property of a numericupdown control
		/// </summary>
		protected const string ctrlImageValueAtt = "imagevalue";

		/// <summary>
		/// Constant used to read and write the <code>increment</code> property of a numericupdown control
		/// </summary>
		protected const string ctrlIncrementAtt = "increment";

		/// <summary>
		/// Constant used to read and write the <code>integralheight</code> property of a control
		/// </summary>
		protected const string ctrlIntegralHeightAtt = "integralheight";

		/// <summary>
		/// Constant used to read and write the <code>item</code> property of a listbox control
		/// </summary>
		protected const string ctrlItemAtt = "listcontrolitem";

		/// <summary>
		/// Constant used to read and write the <code>itemformatstyle</code> property of a control
		/// </summary>
		protected const string ctrlItemFormatStyleAtt = "itemformatstyle";

		/// <summary>
		/// Constant used to read and write the <code>itemhighlighttype</code> property of a listcontrol
		/// </summary>
		protected const string ctrlItemHighlightTypeAtt = "itemhighlighttype";

		/// <summary>
		/// Constant used to read and write the <code>itemspacing</code> property of a control
		/// </summary>
		protected const string ctrlItemSpacingAtt = "itemspacing";

		/// <summary>
		/// Constant used to read and write the <code>key</code> property of a listcontrol item
		/// </summary>
		protected const string ctrlKeyAtt = "key";

		/// <summary>
		/// Constant used to read and write the <code>keysearchmode</code> property of a control
		/// </summary>
		protected const string ctrlKeySearchModeAtt = "keysearchmode";

		/// <summary>
		/// Constant used to read and write the <code>maxdate</code> property of a calendar
		/// </summary>
		protected const string ctrlMaxDateAtt = "maxdate";

		/// <summary>
		/// Constant used to read and write the <code>maxdropdownitems</code> property of a treenodecontrol
		/// </summary>
		protected const string ctrlMaxDropDownItemsAtt = "maxdropdownitems";

		/// <summary>
		/// Constant used to read and write the <code>maximum</code> property of a control
		/// </summary>
		protected const string ctrlMaximumAtt = "maximum";

		/// <summary>
		/// Constant used to read and write the <code>maxlength</code> property of a control
		/// </summary>
		protected const string ctrlMaxLengthAtt = "maxlength";

		/// <summary>
		/// Constant used to read and write the <code>mindate</code> property of a calendar
		/// </summary>
		protected const string ctrlMinDateAtt = "mindate";

		/// <summary>
		/// Constant used to read and write the <code>minimum</code> property of a control
		/// </summary>
		protected const string ctrlMinimumAtt = "minimum";

		/// <summary>
		/// Constant used to read and write the <code>monthheaderstyle</code> property of a calendar
		/// </summary>
		protected const string ctrlMonthHeaderStyleAtt = "monthheaderstyle";

		/// <summary>
		/// Constant used to read and write the <code>multiline</code> property of a textbox ocntrol
		/// </summary>
		protected const string ctrlMultilineAtt = "multiline";

		/// <summary>
		/// Constant used to read and write the <code>normalbuttonstyle</code> property of a control
		/// </summary>
		protected const string ctrlNormalButtonStyleAtt = "normalbuttonstyle";

		/// <summary>
		/// Constant used to read and write the <code>normaldatestyle</code> property of a calendar
		/// </summary>
		protected const string ctrlNormalDateStyleAtt = "normaldatestyle";

		/// <summary>
		/// Constant used to read and write the <code>normalheaderbuttonstyle</code> property of a node control
		/// </summary>
		protected const string ctrlNormalHeaderButtonStyleAtt = "normalheaderbuttonstyle";

		/// <summary>
		/// Constant used to read and write the <code>normalheaderstyle</code> property of a treecontrol
		/// </summary>
		protected const string ctrlNormalHeaderStyleAtt = "normalheaderstyle";

		/// <summary>
		/// Constant used to read and write the <code>normalitemstyle</code> property of a listbox control
		/// </summary>
		protected const string ctrlNormalItemStyleAtt = "normalitemstyle";

		/// <summary>
		/// Attribute name for the normal style.
		/// </summary>
		protected const string ctrlNormalStyleAtt = "normalstyle";

		/// <summary>
		/// Constant used to read and write the <code>orientation</code> property of a control
		/// </summary>
		protected const string ctrlOrientationAtt = "orientation";
		/// <summary>
		/// Attribute name for the password character of a text box.
		/// </summary>
		protected const string ctrlPasswordCharAtt = "passwordchar";

		/// <summary>
		/// Constant used to read and write the <code>progressbarcolorstyle</code> property of a control
		/// </summary>
		protected const string ctrlProgressBarColorStyleAtt = "progressbarcolorstyle";

		/// <summary>
		/// Constant used to read and write the <code>progressstyle</code> property of a treecontrol
		/// </summary>
		protected const string ctrlProgressStyleAtt = "progressstyle";

		/// <summary>
		/// Constant used to read and write the <code>righttoleft</code> property
		/// </summary>
		protected const string ctrlRightToLeftAtt = "righttoleft";

		/// <summary>
		/// Constant used to read and write the <code>scrollable</code> property of a control
		/// </summary>
		protected const string ctrlScrollableAtt = "scrollable";

		/// <summary>
		/// Constant used to read and write the <code>scrollbarstyle</code> property of a control
		/// </summary>
		protected const string ctrlScrollBarStyleAtt = "scrollbarstyle";

		/// <summary>
		/// Constant used to read and write the <code>selectedbuttonstyle</code> property of a control
		/// </summary>
		protected const string ctrlSelectedButtonStyleAtt = "selectedbuttonstyle";

		/// <summary>
		/// Constant used to read and write the <code>selecteddate</code> property of a calendar
		/// </summary>
		protected const string ctrlSelectedDateAtt = "selecteddate";

		/// <summary>
		/// Constant used to read and write the <code>selecteddatestyle</code> property of a calendar
		/// </summary>
		protected const string ctrlSelectedDateStyleAtt = "selecteddatestyle";

		/// <summary>
		/// Constant used to read and write the <code>selectedheaderbuttonstyle</code> property of a node control
		/// </summary>
		protected const string ctrlSelectedHeaderButtonStyleAtt = "selectedheaderbuttonstyle";

		/// <summary>
		/// Constant used to read and write the <code>selectedheaderstyle</code> property of a treecontrol
		/// </summary>
		protected const string ctrlSelectedHeaderStyleAtt = "selectedheaderstyle";

		/// <summary>
		/// Constant used to read and write the <code>selecteditemstyle</code> property of a control
		/// </summary>
		protected const string ctrlSelectedItemStyleAtt = "selecteditemstyle";

		/// <summary>
		/// Constant used to read and write the <code>showdropdownbutton</code> property of a dropdown control
		/// </summary>
		protected const string ctrlShowDropDownButtonAtt = "showdropdownbutton";

		/// <summary>
		/// Constant used to read and write the <code>showdropmarker</code> property of a control
		/// </summary>
		protected const string ctrlShowDropMarkerAtt = "showdropmarker";

		/// <summary>
		/// Constant used to read and write the <code>showtooltips</code> property of a control
		/// </summary>
		protected const string ctrlShowToolTipsAtt = "showtooltips";

		/// <summary>
		/// Constant used to read and write the <code>showtrailingdays</code> property of a treecontrol
		/// </summary>
		protected const string ctrlShowTrailingDaysAtt = "showtrailingdays";

		/// <summary>
		/// Constant used to read and write the <code>showweeknumbers</code> property of a treecontrol
		/// </summary>
		protected const string ctrlShowWeekNumbersAtt = "showweeknumbers";

		/// <summary>
		/// Constant used to read and write the <code>size</code> property of a control
		/// </summary>
		protected const string ctrlSizeAtt = "size";

		/// <summary>
		/// Constant used to read and write the <code>sorted</code> property of a control
		/// </summary>
		protected const string ctrlSortedAtt = "sorted";

		/// <summary>
		/// Constant used to read and write the <code>spacing</code> property of a control
		/// </summary>
		protected const string ctrlSpacingAtt = "spacing";

		/// <summary>
		/// Constant used to read and write the <code>step</code> property of a control
		/// </summary>
		protected const string ctrlStepAtt = "step";

		/// <summary>
		/// Constant used to read and write the <code>style</code> property of a control
		/// </summary>
		protected const string ctrlStyleAtt = "style";

		/// <summary>
		/// Constant used to read and write the <code>stylefromparent</code> property of a control
		/// </summary>
		protected const string ctrlStyleFromParentAtt = "stylefromparent";

		/// <summary>
		/// Constant used to read and write the <code>tag</code> property of a control
		/// </summary>
		protected const string ctrlTagAtt = "tag";

		/// <summary>
		/// Constant used to read and write the <code>tagstring</code> property of a control
		/// </summary>
		protected const string ctrlTagStringAtt = "tagstring";

		/// <summary>
		/// Constant used to read and write the <code>textalign</code> property of a control
		/// </summary>
		protected const string ctrlTextAlignAtt = "textalign";

		/// <summary>
		/// Constant used to read and write the <code>text</code> property of a control
		/// </summary>
		protected const string ctrlTextAtt = "text";

		/// <summary>
		/// Constant used to read and write the <code>textcontrolcolorstyle</code> property of a nodecontrol
		/// </summary>
		protected const string ctrlTextControlColorStyleAtt = "textcontrolcolorstyle";

		/// <summary>
		/// Constant used to read and write the <code>textcontrolformatstyle</code> property of a nodecontrol
		/// </summary>
		protected const string ctrlTextControlFormatStyleAtt = "textcontrolformatstyle";

		/// <summary>
		/// Constant used to read and write the <code>textimagerelation</code> property of a control
		/// </summary>
		protected const string ctrlTextImageRelationAtt = "textimagerelation";

		/// <summary>
		/// Constant used to read and write the <code>thousandsseparator</code> property of a numericupdown control
		/// </summary>
		protected const string ctrlThousandsSeparatorAtt = "thousandsseparator";

		/// <summary>
		/// Constant used to read and write the <code>threestate</code> property of a treecontrol
		/// </summary>
		protected const string ctrlThreeStateAtt = "threestate";

		/// <summary>
		/// Constant used to read and write the <code>todaydate</code> property of a calendar
		/// </summary>
		protected const string ctrlTodayDateAtt = "todaydate";

		/// <summary>
		/// Constant used to read and write the <code>todaydatestyle</code> property of a calendar
		/// </summary>
		protected const string ctrlTodayDateStyleAtt = "todaydatestyle";

		/// <summary>
		/// Constant used to read and write the <code>tooltipstyle</code> property of a control
		/// </summary>
		protected const string ctrlToolTipStyleAtt = "tooltipstyle";

		/// <summary>
		/// Constant used to read and write the <code>trailingdatestyle</code> property of a calendar
		/// </summary>
		protected const string ctrlTrailingDateStyleAtt = "trailingdatestyle";

		/// <summary>
		/// Constant used to read and write the <code>type</code> property of a control
		/// </summary>
		protected const string ctrlTypeAtt = "type";

		/// <summary>
		/// Constant used to read and write the <code>usesystempasswordchar</code> property
		/// </summary>
		protected const string ctrlUseSystemPasswordCharAtt = "usesystempasswordchar";

		/// <summary>
		/// Constant used to read and write the <code>usetheme</code> property of a treecontrol
		/// </summary>
		protected const string ctrlUseThemeAtt = "usetheme";

		/// <summary>
		/// Constant used to read and write the <code>value</code> property of a control
		/// </summary>
		protected const string ctrlValueAtt = "value";

		/// <summary>
		/// Constant used to read and write the value of <code>visible</code> property of a control
		/// </summary>
		protected const string ctrlVisibleAtt = "visible";

		/// <summary>
		/// Constant used to read and write the <code>visualstyle</code> property of a control
		/// </summary>
		protected const string ctrlVisualStyleAtt = "visualstyle";

		/// <summary>
		/// Constant used to read and write the <code>wordwrap</code> property of a textbox ocntrol
		/// </summary>
		protected const string ctrlWordWrapAtt = "wordwrap";

		/// <summary>
		/// Constant used to read and write the <code>bordercornerradius</code> property of a formatstyle
		/// </summary>
		protected const string formatBorderCornerRadiusAtt = "bordercornerradius";

		/// <summary>
		/// Constant used to read and write the <code>bordercornershape</code> property of a formatstyle
		/// </summary>
		protected const string formatBorderCornerShapeAtt = "bordercornershape";

		/// <summary>
		/// Constant used to read and write the <code>borderlinestyle</code> property of a formatstyle
		/// </summary>
		protected const string formatBorderLineStyleAtt = "borderlinestyle";

		/// <summary>
		/// Constant used to read and write the <code>bordervisibility</code> property of a formatstyle
		/// </summary>
		protected const string formatBorderVisibilityAtt = "bordervisibility";

		/// <summary>
		/// Constant used to read and write the <code>visibility</code> property of a formatstyle
		/// </summary>
		protected const string formatButtonVisibilityAtt = "visibility";

		/// <summary>
		/// Constant used to read and write the <code>contentsize</code> property of a formatstyle
		/// </summary>
		protected const string formatContentSizeAtt = "contentsize";

		/// <summary>
		/// Constant used to read and write the <code>contentspacing</code> property of a formatstyle
		/// </summary>
		protected const string formatContentSpacingAtt = "contentspacing";

		/// <summary>
		/// Constant used to read and write the <code>font</code> property of a formatstyle
		/// </summary>
		protected const string formatFontAtt = "font";

		/// <summary>
		/// Constant used to read and write the <code>imagescalefactor</code> property of a formatstyle
		/// </summary>
		protected const string formatImageScaleFactorAtt = "imagescalefactor";

		/// <summary>
		/// Constant used to read and write the <code>imagesize</code> property of a formatstyle
		/// </summary>
		protected const string formatImageSizeAtt = "imagesize";

		/// <summary>
		/// Constant used to read and write the <code>padding</code> property of a formatstyle
		/// </summary>
		protected const string formatPaddingAtt = "padding";

		/// <summary>
		/// Constant used to read and write the <code>textalign</code> property of a style
		/// </summary>
		protected const string formatTextAlignAtt = "textalign";

		/// <summary>
		/// Constant used to read and write the <code>textrendering</code> property of a formatstyle
		/// </summary>
		protected const string formatTextRenderingAtt = "textrendering";

		/// <summary>
		/// Constant used to read and write the <code>underlinestyle</code> property of a formatstyle
		/// </summary>
		protected const string formatUnderlineStyleAtt = "underlinestyle";

		/// <summary>
		/// Constant used to read and write the <code>arrowcolor</code> property of a formatstyle
		/// </summary>
		protected const string styleArrowColorAtt = "arrowcolor";

		/// <summary>
		/// Constant used to read and write the <code>autopopdelay</code> property of a style
		/// </summary>
		protected const string styleAutoPopDelayAtt = "autopopdelay";

		/// <summary>
		/// Constant used to read and write the <code>backcolor</code> property of a style
		/// </summary>
		protected const string styleBackColorAtt = "backcolor";

		/// <summary>
		/// Constant used to read and write the <code>backfadecolor</code> property formatstyle
		/// </summary>
		protected const string styleBackFadeColorAtt = "backfadecolor";

		/// <summary>
		/// Constant used to read and write the <code>backimage</code> property of a style
		/// </summary>
		protected const string styleBackImageAtt = "backimage";

		/// <summary>
		/// Constant used to read and write the <code>barimage</code> property of a progress style
		/// </summary>
		protected const string styleBarImageAtt = "barimage";

		/// <summary>
		/// Constant used to read and write the <code>bordercolor</code> property of a formatstyle
		/// </summary>
		protected const string styleBorderColorAtt = "bordercolor";

		/// <summary>
		/// Constant used to read and write the <code>buttoncolor</code> property of a style
		/// </summary>
		protected const string styleButtonColorAtt = "buttoncolor";

		/// <summary>
		/// Constant used to read and write the <code>buttonfadecolor</code> property of a style
		/// </summary>
		protected const string styleButtonFadeColorAtt = "buttonfadecolor";

		/// <summary>
		/// Constant used to read and write the <code>buttonfillstyle</code> property of a style
		/// </summary>
		protected const string styleButtonFillStyleAtt = "buttonfillstyle";

		/// <summary>
		/// Constant used to read and write the <code>buttonsize</code> property of a style
		/// </summary>
		protected const string styleButtonSizeAtt = "buttonsize";

		/// <summary>
		/// Constant used to read and write the <code>checkcolor</code> property of a style
		/// </summary>
		protected const string styleCheckColorAtt = "checkcolor";

		/// <summary>
		/// Constant used to read and write the <code>checkedimage</code> property of a style
		/// </summary>
		protected const string styleCheckedImageAtt = "checkedimage";

		/// <summary>
		/// Constant used to read and write the <code>columnposcolor</code> property of a formatstyle
		/// </summary>
		protected const string styleColumnPosColorAtt = "columnposcolor";

		/// <summary>
		/// Constant used to read and write the <code>fillstyle</code> property of a style
		/// </summary>
		protected const string styleFillStyleAtt = "fillstyle";

		/// <summary>
		/// Constant used to read and write the <code>fixedbordercolor</code> property of a formatstyle
		/// </summary>
		protected const string styleFixedBorderColorAtt = "fixedbordercolor";

		/// <summary>
		/// Constant used to read and write the <code>focusframecolor</code> property of a style
		/// </summary>
		protected const string styleFocusFrameColorAtt = "focusframecolor";

		/// <summary>
		/// Constant used to read and write the <code>forecolor</code> property of a style
		/// </summary>
		protected const string styleForeColorAtt = "forecolor";

		/// <summary>
		/// Constant used to read and write the <code>framebordercolor</code> property of a style
		/// </summary>
		protected const string styleFrameBorderColorAtt = "framebordercolor";

		/// <summary>
		/// Constant used to read and write the <code>framefillcolor</code> property of a style
		/// </summary>
		protected const string styleFrameFillColorAtt = "framefillcolor";

		/// <summary>
		/// Constant used to read and write the <code>indeterminateimage</code> property of a style
		/// </summary>
		protected const string styleIndeterminateImageAtt = "indeterminateimage";

		/// <summary>
		/// Constant used to read and write the <code>initialdelay</code> property og a style
		/// </summary>
		protected const string styleInitialDelayAtt = "initialdelay";

		/// <summary>
		/// Constant used to read and write the <code>linecolor</code> property of a formatstyle
		/// </summary>
		protected const string styleLineColorAtt = "linecolor";

		/// <summary>
		/// Constant used to read and write the <code>padding</code> property of a formatstyle
		/// </summary>
		protected const string stylePaddingAtt = "padding";

		/// <summary>
		/// Constant used to read and write the <code>progresscolor</code> property of a progress style
		/// </summary>
		protected const string styleProgressColorAtt = "progresscolor";

		/// <summary>
		/// Constant used to read and write the <code>progressfadecolor</code> property of a progress style
		/// </summary>
		protected const string styleProgressFadeColorAtt = "progressfadecolor";

		/// <summary>
		/// Constant used to read and write the <code>sortmarkcolor</code> property of a treecontrol
		/// </summary>
		protected const string styleSortMarkColorAtt = "sortmarkcolor";

		/// <summary>
		/// Constant used to read and write the <code>spacing</code> property of treestyle
		/// </summary>
		protected const string styleSpacingAtt = "spacing";

		/// <summary>
		/// Constant used to read and write the <code>textcolor</code> property of a style
		/// </summary>
		protected const string styleTextColorAtt = "textcolor";

		/// <summary>
		/// Constant used to read and write the <code>textshadowcolor</code> property of a style
		/// </summary>
		protected const string styleTextShadowColorAtt = "textshadowcolor";

		/// <summary>
		/// Constant used to read and write the <code>transparency</code> property of a style
		/// </summary>
		protected const string styleTransparencyAtt = "transparency";

		/// <summary>
		/// Constant used to read and write the <code>transparencylevel</code> property of a style
		/// </summary>
		protected const string styleTransparencyLevelAtt = "transparencylevel";

		/// <summary>
		/// Constant used to read and write the <code>uncheckedimage</code> property of a style
		/// </summary>
		protected const string styleUncheckedImageAtt = "uncheckedimage";

		/// <summary>
		/// Constant used to read and write the <code>underlinecolor</code> property of a formatstyle
		/// </summary>
		protected const string styleUnderlineColorAtt = "underlinecolor";

		/// <summary>
		/// Converts an integer value to its hex representation
		/// </summary>
		/// <param name="value">The value to be converted</param>
		/// <returns>The hex representation of the value</returns>
		protected string ConvertIntToHex(int value)
		{
			// Builds the hex digits lowest first, so the result is reversed before it is returned.
			// The value is expected in 0..255 (one colour channel). For example, 171 gives 171 %
			// 16 = 11 ("B"), then 10 ("A"), so "BA" is reversed to "AB".
			string result = "";
			int val = 0;
			while (value > 0)
			{
				val = value % 16;
				switch (val)
				{
					case 10:
						result += "A";
						break;
					case 11:
						result += "B";
						break;
					case 12:
						result += "C";
						break;
					case 13:
						result += "D";
						break;
					case 14:
						result += "E";
						break;
					case 15:
						result += "F";
						break;
					default:
						result += val;
						break;
				}
				value = value / 16;
			}

			// Two digits are swapped into reading order. A single digit is padded, so 5 becomes
			// "05". No digits, which happens when the value is 0, gives "00". Any other length
			// also gives "00".
			if (result.Length == 2)
			{
				char ch1 = result[1];
				char ch0 = result[0];
				return ch1.ToString() + ch0.ToString();
			}
			else if (result.Length == 1)
				return "0" + result;
			else
				return "00";
		}

		/// <summary>
		/// Gets the BackgroundImageSpace property value from a string
		/// </summary>
		/// <param name="value">The string to be converted to a BackgroundImageSpace value</param>
		/// <returns>The appropriate BackgroundImageSpace value</returns>
		protected BackgroundImageSpace GetBackgroundImageSpace(string value)
		{
			switch (value.ToLower())
			{
				case "client":
					return BackgroundImageSpace.Client;
				default:
					// Any text other than "client" gives Control.
					return BackgroundImageSpace.Control;
			}
		}

		/// <summary>
		/// Gets the boolean value of a string
		/// </summary>
		/// <param name="value">The string value</param>
		/// <returns>The boolean value of the string. If the string is not "true", the method returns false</returns>
		protected bool GetBoolean(string value)
		{
			// Case-insensitive. Only "true" gives true, and any other text gives false. A null
			// value throws on ToLower, as it does in every parser here.
			return value.ToLower() == "true";
		}

		/// <summary>
		/// Gets the BorderStyle value of a string
		/// </summary>
		/// <param name="value">The string to be converted to a BorderStyle value</param>
		/// <returns>The appropriate BorderStyle value</returns>
		protected BorderStyle GetBorderStyle(string value)
		{
			switch (value.ToLower())
			{
				case "none":
					return BorderStyle.None;
				case "fixedsingle":
					return BorderStyle.FixedSingle;
				default:
					// Unknown or empty text gives Fixed3D, not None.
					return BorderStyle.Fixed3D;
			}
		}
		
		/// <summary>
		/// Gets the border visibility from a string
		/// </summary>
		/// <param name="value">The string value</param>
		/// <returns>The appropriate BorderVisibility value</returns>
		protected BorderVisibility GetBorderVisibility(string value)
		{
			BorderVisibility vis = BorderVisibility.None;

			// Up to six comma-separated tokens are read. A shorter list repeats its last item,
			// which does no harm because OR-ing the same flag again changes nothing. Unknown
			// tokens are ignored and an empty list gives None. Tokens must not have spaces, so
			// "left, top" does not match "top".
			for (int i = 0; i < 6; i++)
			{
				switch (GetSubstring(value, i).ToLower())
				{
					case "left":
						vis |= BorderVisibility.Left;
						break;
					case "top":
						vis |= BorderVisibility.Top;
						break;
					case "right":
						vis |= BorderVisibility.Right;
						break;
					case "bottom":
						vis |= BorderVisibility.Bottom;
						break;
					case "all":
						vis |= BorderVisibility.All;
						break;
				}
			}

			return vis;
		}

		/// <summary>
		///  Gets the value of a calendar display mode from a string
		/// </summary>
		/// <param name="value">The string to be converted to a CalendarDisplayMode value</param>
		/// <returns>The appropriate CalendarDisplayMode value</returns>
		protected CalendarDisplayMode GetCalendarDisplayMode(string value)
		{
			switch (value.ToLower())
			{
				case "day":
					return CalendarDisplayMode.Day;
				case "year":
					return CalendarDisplayMode.Year;
				case "decade":
					return CalendarDisplayMode.Decade;
				default:
					// Unknown text gives Month.
					return CalendarDisplayMode.Month;
			}
		}

		/// <summary>
		/// Gets the CharacterCasing value of a string
		/// </summary>
		/// <param name="value">The string to be converted to a CharacterCasing value</param>
		/// <returns>The appropriate CharacterCasing value</returns>
		protected CharacterCasing GetCharacterCasing(string value)
		{
			switch (value.ToLower())
			{
				case "lower":
					return CharacterCasing.Lower;
				case "upper":
					return CharacterCasing.Upper;
				default:
					return CharacterCasing.Normal;
			}
		}

		/// <summary>
		/// Gets the CharacterMode value of a string
		/// </summary>
		/// <param name="value">The string to be converted to a CharacterMode value</param>
		/// <returns>The appropriate CharacterMode value</returns>
		protected CharacterMode GetCharacterMode(string value)
		{
			switch (value.ToLower())
			{
				case "numeric":
					return CharacterMode.Numeric;
				case "textual":
					return CharacterMode.Textual;
				default:
					return CharacterMode.AlphaNumeric;
			}
		}

		/// <summary>
		/// Gets the CheckMode value from its string representation
		/// </summary>
		/// <param name="value">The string value to be converted to a CheckMode value</param>
		/// <returns>The appropriate CheckMode value</returns>
		protected CheckMode GetCheckMode(string value)
		{
			switch (value.ToLower())
			{
				// Matches against the attribute-name constant "threestate", so renaming that
				// constant changes which text parses as ThreeState.
				case ctrlThreeStateAtt:
					return CheckMode.ThreeState;
				default:
					return CheckMode.TwoState;
			}
		}

		/// <summary>
		/// Gets the CheckState value from the string representation of the CheckState value
		/// </summary>
		/// <param name="value">The string representation of the CheckState value</param>
		/// <returns>The appropriate CheckState value</returns>
		protected CheckState GetCheckState(string value)
		{
			switch (value.ToLower())
			{
				// Matches against the attribute-name constant "checked", so changing that constant
				// changes this parsing too.
				case ctrlCheckedAtt:
					return CheckState.Checked;
				case "indeterminate":
					return CheckState.Indeterminate;
				default:
					return CheckState.Unchecked;
			}
		}

		/// <summary>
		/// Gets the string representation of a color
		/// </summary>
		/// <param name="value">The color value</param>
		/// <returns>The string representation of the color</returns>
		protected string GetColorValue(Color value)
		{
			// Writes RRGGBB with no leading '#', and alpha is dropped. For example, R=255, G=128,
			// B=0 gives "FF8000".
			return ConvertIntToHex(value.R) + ConvertIntToHex(value.G) + ConvertIntToHex(value.B);
		}

		/// <summary>
		/// Gets the CommandButtonVisibility from its string representation
		/// </summary>
		/// <param name="value">The string value to be converted to a CommandButtonVisibility value</param>
		/// <returns>The appropriate CommandButtonVisibility value</returns>
		protected CommandButtonVisibility GetCommandButtonVisibility(string value)
		{
			switch (value.ToLower())
			{
				case "none":
					return CommandButtonVisibility.None;
				case "onclick":
					return CommandButtonVisibility.OnClick;
				case "onhover":
					return CommandButtonVisibility.OnHover;
				default:
					return CommandButtonVisibility.AlwaysVisible;
			}
		}

		/// <summary>
		/// Gets the ComparerObjectType from its string representation
		/// </summary>
		/// <param name="value">The string representation of the ComparerObjectType value</param>
		/// <returns>The appropriate ComparerObjectType value</returns>
		protected ComparerObjectType GetComparerObjectType(string value)
		{
			switch (value.ToLower())
			{
				case "integer":
					return ComparerObjectType.Integer;
				case "double":
					return ComparerObjectType.Double;
				default:
					return ComparerObjectType.String;
			}
		}

		/// <summary>
		/// Gets the shape of the parttern of a corner
		/// </summary>
		/// <param name="value">A string containing the shape name</param>
		/// <param name="order">The position of the value in the string</param>
		/// <returns>The appropriate CornerShape value</returns>
		protected CornerShape GetCornerShape(string value, int order)
		{
			// Reads the token at position order from a comma list, so one attribute can hold the
			// shapes for several corners.
			switch (GetSubstring(value, order).ToLower())
			{
				case "chamfered":
					return CornerShape.Chamfered;
				case "squared":
					return CornerShape.Squared;
				default:
					return CornerShape.Rounded;
			}
		}

		/// <summary>
		/// Creates a DateTime object from its string representation
		/// </summary>
		/// <param name="value">The string representation of a DateTime value</param>
		/// <returns>The appropriate DateTime value</returns>
		protected DateTime GetDateTime(string value)
		{
			// Parts are read as day/month/year, split on '/'. A missing part keeps today's value.
			// A fourth or later part falls to the default case and overwrites the day.
			DateTime dt = DateTime.Today;
			string[] strs = ControlBase.GetStrings(value, new char[] {'/'});
			int day = dt.Day;
			int month = dt.Month;
			int year = dt.Year;
			for (int i = 0; i < strs.Length; i++)
			{
				switch (i)
				{
					case 1:
						// Convert.ToInt32 runs outside the try block below, so a non-numeric part
						// throws to the caller instead of falling back to today.
						month = Convert.ToInt32(strs[i]);
						break;
					case 2:
						year = Convert.ToInt32(strs[i]);
						break;
					default:
						day = Convert.ToInt32(strs[i]);
						break;
				}
			}
			// A combination that is not a real date, such as day 31 in month 2, makes the DateTime
			// constructor throw, and today's date is returned instead.
			try
			{
				dt = new DateTime(year, month, day);
			}
			catch
			{
				return DateTime.Today;
			}
			return dt;
		}

		/// <summary>
		/// Gets the DateTimePickerFormat from its string representation
		/// </summary>
		/// <param name="value">The string representation of the DateTimePickerFormat value</param>
		/// <returns>The appropriate DateTimePickerFormat value</returns>
		protected DateTimePickerFormat GetDateTimePickerFormat(string value)
		{
			switch (value.ToLower())
			{
				case "custom":
					return DateTimePickerFormat.Custom;
				case "long":
					return DateTimePickerFormat.Long;
				case "time":
					return DateTimePickerFormat.Time;
				default:
					return DateTimePickerFormat.Short;
			}
		}

		/// <summary>
		/// Gets the Day from its string representation
		/// </summary>
		/// <param name="value">The string representation of the Day value</param>
		/// <returns>The appropriate Day value</returns>
		protected Day GetDay(string value)
		{
			switch (value.ToLower())
			{
				case "monday":
					return Day.Monday;
				case "tuesday":
					return Day.Tuesday;
				case "wednesday":
					return Day.Wednesday;
				case "thursday":
					return Day.Thursday;
				case "friday":
					return Day.Friday;
				case "saturday":
					return Day.Saturday;
				case "sunday":
					return Day.Sunday;
				default:
					// Unknown text gives Day.Default, not a weekday.
					return Day.Default;
			}
		}

		/// <summary>
		/// Gets the DragDropMode from its string representation
		/// </summary>
		/// <param name="value">The string representation of the DragDropMode value</param>
		/// <returns>The appropriate DragDropMode value</returns>
		protected DragDropMode GetDragDropMode(string value)
		{
			switch (value.ToLower())
			{
				case "custom":
					return DragDropMode.Custom;
				default:
					return DragDropMode.Predefined;
			}
		}

		/// <summary>
		/// Gets the FadingEffect from its string representation
		/// </summary>
		/// <param name="value">The string representation of the FadingEffect value</param>
		/// <returns>The appropriate FadingEffect value</returns>
		protected FadingEffect GetFadingEffect(string value)
		{
			switch (value.ToLower())
			{
				case "office2007":
					return FadingEffect.Office2007;
				default:
					return FadingEffect.Default;
			}
		}

		/// <summary>
		/// Gets the FadingSpeed from its string representation
		/// </summary>
		/// <param name="value">The string representation of the FadingSpeed value</param>
		/// <returns>The appropriate FadingSpeed value</returns>
		protected FadingSpeed GetFadingSpeed(string value)
		{
			switch (value.ToLower())
			{
				case "slow":
					return FadingSpeed.Slow;
				case "fast":
					return FadingSpeed.Fast;
				case "veryfast":
					return FadingSpeed.VeryFast;
				default:
					return FadingSpeed.Normal;
			}
		}

		/// <summary>
		/// Gets the FillStyle from its string representation
		/// </summary>
		/// <param name="value">The string representation of the FillStyle value</param>
		/// <returns>The appropriate FillStyle value</returns>
		protected FillStyle GetFillStyle(string value)
		{
			switch (value.ToLower())
			{
				case "vertical":
					return FillStyle.Vertical;
				case "backwardvertical":
					return FillStyle.BackwardVertical;
				case "horizontal":
					return FillStyle.Horizontal;
				case "backwardhorizontal":
					return FillStyle.BackwardHorizontal;
				case "forwarddiagonal":
					return FillStyle.ForwardDiagonal;
				case "backwarddiagonal":
					return FillStyle.BackwardDiagonal;
				case "texture":
					return FillStyle.Texture;
				default:
					return FillStyle.Flat;
			}
		}

		/// <summary>
		/// Gets the HorizontalAlignment from its string representation
		/// </summary>
		/// <param name="value">The string representation of the HorizontalAlignment value</param>
		/// <returns>The appropriate HorizontalAlignment value</returns>
		protected HorizontalAlignment GetHorizontalAlignment(string value)
		{
			switch (value.ToLower())
			{
				case "center":
					return HorizontalAlignment.Center;
				case "right":
					return HorizontalAlignment.Right;
				default:
					return HorizontalAlignment.Left;
			}
		}

		/// <summary>
		/// Gets the ImageLayout from its string representation
		/// </summary>
		/// <param name="value">The string representation of the ImageLayout value</param>
		/// <returns>The appropriate ImageLayout value</returns>
		protected ImageLayout GetImageLayout(string value)
		{
			switch (value.ToLower())
			{
				case "center":
					return ImageLayout.Center;
				case "none":
					return ImageLayout.None;
				case "stretch":
					return ImageLayout.Stretch;
				case "zoom":
					return ImageLayout.Zoom;
				default:
					return ImageLayout.Tile;
			}
		}

		/// <summary>
		/// Gets the ListItemHighlightType from its string representation
		/// </summary>
		/// <param name="value">The string representation of the ListItemHighlightType value</param>
		/// <returns>The appropriate ListItemHighlightType value</returns>
		protected ListItemHighlightType GetItemHighlightType(string value)
		{
			switch (value.ToLower())
			{
				case "full":
					return ListItemHighlightType.Full;
				case "none":
					return ListItemHighlightType.None;
				case "textonly":
					return ListItemHighlightType.TextOnly;
				default:
					return ListItemHighlightType.Partial;
			}
		}

		/// <summary>
		/// Gets the KeySearchMode from its string representation
		/// </summary>
		/// <param name="value">The stirng representation of the KeySearchMode value</param>
		/// <returns>The appropriate KeySearchMode value</returns>
		protected KeySearchMode GetKeySearchMode(string value)
		{
			switch (value.ToLower())
			{
				case "partial":
					return KeySearchMode.Partial;
				case "full":
					return KeySearchMode.Full;
				default:
					return KeySearchMode.None;
			}
		}

		/// <summary>
		/// Gets the LineStyle from its string representation
		/// </summary>
		/// <param name="value">The string representation of the LineStyle value</param>
		/// <returns>The appropriate LineStyle value</returns>
		protected LineStyle GetLineStyle(string value)
		{
			switch (value.ToLower())
			{
				case "none":
					return LineStyle.None;
				case "dash":
					return LineStyle.Dash;
				case "dot":
					return LineStyle.Dot;
				case "double":
					return LineStyle.Double;
				default:
					return LineStyle.Solid;
			}
		}

		/// <summary>
		/// Gets the NumericButtonAlign from its string representation
		/// </summary>
		/// <param name="value">The string representation of the NumericButtonAlign value</param>
		/// <returns>The appropriate NumericButtonAlign value</returns>
		protected NumericButtonAlignment GetNumericButtonAlign(string value)
		{
			switch (value.ToLower())
			{
				case "horizontal":
					return NumericButtonAlignment.Horizontal;
				case "vertical":
					return NumericButtonAlignment.Vertical;
				case "updownleft":
					return NumericButtonAlignment.UpDownLeft;
				default:
					return NumericButtonAlignment.UpDownRight;
			}
		}

		/// <summary>
		/// Gets the Orientation from its string representation
		/// </summary>
		/// <param name="value">The string representation of the Orientation value</param>
		/// <returns>The appropriate Orientation value</returns>
		protected Orientation GetOrientation(string value)
		{
			switch (value.ToLower())
			{
				case "vertical":
					return Orientation.Vertical;
				default:
					return Orientation.Horizontal;
			}
		}

		/// <summary>
		/// Gets a Point value from its string representation
		/// </summary>
		/// <param name="value">The string value to be converted to a Point value</param>
		/// <returns>The appropriate Point value</returns>
		protected Point GetPoint(string value)
		{
			Point p = Point.Empty;
			int val;
			for (int i = 0; i < 2; i++)
			{
				// Expects "x,y". If there is no comma, the same whole string is converted for both
				// X and Y. A non-numeric part throws.
				val = Convert.ToInt32(GetSubstring(value, i));
				switch (i)
				{
					case 0:
						p.X = val;
						break;
					case 1:
						p.Y = val;
						break;
				}
			}
			return p;
		}

		/// <summary>
		/// Gets the ProgressBarStyle from its string representation
		/// </summary>
		/// <param name="value">The string representation of the ProgressBarStyle value</param>
		/// <returns>The appropriate ProgressBarStyle value</returns>
		protected ProgressBarStyle GetProgressBarStyle(string value)
		{
			switch (value.ToLower())
			{
				case "continuous":
					return ProgressBarStyle.Continuous;
				case "marquee":
					return ProgressBarStyle.Marquee;
				default:
					// Unknown or empty text gives Blocks.
					return ProgressBarStyle.Blocks;
			}
		}

		/// <summary>
		/// Gets the ProgressStyle of a control from its string representation
		/// </summary>
		/// <param name="value">The string representation of the ProgressStyle value</param>
		/// <returns>The appropriate ProgressStyle value</returns>
		protected ProgressBarStyle GetProgressStyle(string value)
		{
			// Falls back to Continuous, while GetProgressBarStyle falls back to Blocks. The two
			// parsers give different results for empty or unknown text.
			switch (value.ToLower())
			{
				case "blocks":
					return ProgressBarStyle.Blocks;
				case "marquee":
					return ProgressBarStyle.Marquee;
				default:
					return ProgressBarStyle.Continuous;
			}
		}

		/// <summary>
		/// Gets the RightToLeft value of a control from its string representation
		/// </summary>
		/// <param name="value">The string representation of the RightToLeft value</param>
		/// <returns>The appropriate RightToLeft value</returns>
		protected RightToLeft GetRightToLeft(string value)
		{
			switch (value.ToLower())
			{
				case "inherit":
					return RightToLeft.Inherit;
				case "yes":
					return RightToLeft.Yes;
				default:
					return RightToLeft.No;
			}
		}

		/// <summary>
		/// Gets the SelectionMode from its string representation
		/// </summary>
		/// <param name="value">The string representation of the SelectionMode value</param>
		/// <returns>The appropriate SelectionMode value</returns>
		protected SelectionMode GetSelectionMode(string value)
		{
			switch (value.ToLower())
			{
				case "none":
					return SelectionMode.None;
				case "multisimple":
					return SelectionMode.MultiSimple;
				case "multiextended":
					return SelectionMode.MultiExtended;
				default:
					return SelectionMode.One;
			}
		}

		/// <summary>
		/// Gets a Size value from its string representation
		/// </summary>
		/// <param name="value">The string value to be converted to a Size value</param>
		/// <returns>The appropriate Size value</returns>
		protected Size GetSize(string value)
		{
			Size sz = Size.Empty;
			int val;
			for (int i = 0; i < 2; i++)
			{
				// Expects "width,height". If there is no comma, the same whole string is converted
				// for both. A non-numeric part throws.
				val = Convert.ToInt32(GetSubstring(value, i));
				switch (i)
				{
					case 0:
						sz.Width = val;
						break;
					case 1:
						sz.Height = val;
						break;
				}
			}
			return sz;
		}

		/// <summary>
		/// Gets the SortOrder from its string representation
		/// </summary>
		/// <param name="value">The string representation of the SortOrder value</param>
		/// <returns>The appropriate SortOrder value</returns>
		protected SortOrder GetSortOrder(string value)
		{
			switch (value.ToLower())
			{
				case "ascending":
					return SortOrder.Ascending;
				case "descending":
					return SortOrder.Descending;
				default:
					return SortOrder.None;
			}
		}

		/// <summary>
		/// Gets a color value
		/// </summary>
		/// <param name="value">A string containg the color value</param>
		/// <returns>The appropriate color value</returns>
		protected Color GetStyleColor(string value)
		{
			// Only the exact form "#RRGGBB" (7 characters) is parsed as hex, and it gets full
			// alpha. Anything else goes to Color.FromName. An unknown name gives a colour whose
			// ARGB is all zero.
			if (value.Length == 7 && value[0] == '#')
			{
				return Color.FromArgb(Convert.ToInt32(value.Substring(1, 2), 16),
						Convert.ToInt32(value.Substring(3, 2), 16),
						Convert.ToInt32(value.Substring(5, 2), 16));
			}
			else
				return Color.FromName(value);
		}

		/// <summary>
		/// Gets a string value from a string list
		/// </summary>
		/// <param name="value">A string containing a list of values, separated by a comma</param>
		/// <param name="order">The position of the required value in the list (the list is ordinated from 0)</param>
		/// <returns>The value found at the given position</returns>
		protected string GetSubstring(string value, int order)
		{
			// Items are separated by commas and are not trimmed. If there is no comma, the whole
			// string is returned for every order. If order is past the last item, the last item is
			// returned. For example, "a,b,c" with order 1 gives "b", and "a,b" with order 5 gives
			// "b".
			string result = value;
			int start = 0, pos = 0, i = 0;
			for (i = start; i < value.Length; i++)
			{
				if (value[i] == ',')
				{
					if (pos == order)
					{
						result = value.Substring(start, i - start);
						break;
					}
					else
					{
						start = i + 1;
						pos++;
					}
				}
			}
			// The last item has no comma after it, so it is taken here once at least one comma has
			// been passed. When a match breaks out early, this still returns that same slice,
			// because start and i still mark it.
			if (pos > 0 && i > start)
				return value.Substring(start, i - start);

			return result;
		}

		/// <summary>
		/// Gets the ContentAlignment from its string representation
		/// </summary>
		/// <param name="value">The string representation of the ContentAlignment value</param>
		/// <returns>The appropriate ContentAlignment value</returns>
		protected ContentAlignment GetTextAlignment(string value)
		{
			switch (value.ToLower())
			{
				case "topleft":
					return ContentAlignment.TopLeft;
				case "topcenter":
					return ContentAlignment.TopCenter;
				case "topright":
					return ContentAlignment.TopRight;
				case "middlecenter":
					return ContentAlignment.MiddleCenter;
				case "middleright":
					return ContentAlignment.MiddleRight;
				case "bottomleft":
					return ContentAlignment.BottomLeft;
				case "bottomcenter":
					return ContentAlignment.BottomCenter;
				case "bottomright":
					return ContentAlignment.BottomRight;
				default:
					// Unknown text gives MiddleLeft, which is why it has no case of its own.
					return ContentAlignment.MiddleLeft;
			}
		}

		/// <summary>
		/// Unknown text gives Overlay.
		/// </summary>
		protected TextImageRelation GetTextImageRelation(string value)
		{
			switch (value.ToLower())
			{
				case "imageabovetext":
					return TextImageRelation.ImageAboveText;
				case "imagebeforetext":
					return TextImageRelation.ImageBeforeText;
				case "textaboveimage":
					return TextImageRelation.TextAboveImage;
				case "textbeforeimage":
					return TextImageRelation.TextBeforeImage;
				default:
					return TextImageRelation.Overlay;
			}
		}

		/// <summary>
		/// Gets the TextRenderingHint from its string representation
		/// </summary>
		/// <param name="value">The string representation of the TextRenderingHint value</param>
		/// <returns>The appropriate TextRenderingHint value</returns>
		protected System.Drawing.Text.TextRenderingHint GetTextRendering(string value)
		{
			switch (value.ToLower())
			{
				case "antialias":
					return System.Drawing.Text.TextRenderingHint.AntiAlias;
				case "antialiasgridfit":
					return System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
				case "cleartypegridfit":
					return System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
				case "singlebitperpixel":
					return System.Drawing.Text.TextRenderingHint.SingleBitPerPixel;
				case "singlebitperpixelgridfit":
					return System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
				default:
					// Unknown text gives SystemDefault.
					return System.Drawing.Text.TextRenderingHint.SystemDefault;
			}
		}

		/// <summary>
		/// Gets the TransparencyLevel from its string representaion
		/// </summary>
		/// <param name="value">The string representation of the TransparencyLevel value</param>
		/// <returns>The appropriate TransparencyLevel value</returns>
		protected TransparencyLevel GetTransparencyLevel(string value)
		{
			switch (value.ToLower())
			{
				case "full":
					return TransparencyLevel.Full;
				default:
					return TransparencyLevel.Partial;
			}
		}

		/// <summary>
		/// Gets the VisualStyle from its string representation
		/// </summary>
		/// <param name="value">The string representation of the VisualStyle value</param>
		/// <returns>The appropriate VisualStyle value</returns>
		protected VisualStyle GetVisualStyle(string value)
		{
			switch (value.ToLower())
			{
				case "classic":
					return VisualStyle.Classic;
				case "vista":
					return VisualStyle.Vista;
				default:
					// Unknown text gives XP.
					return VisualStyle.XP;
			}
		}

		/// <summary>
		/// A null style counts as unchanged. The result is true if any one of the four button
		/// styles reports a change.
		/// </summary>
		private bool IsCmdButtonColorStyleChanged(DropDownControl ctrl)
		{
			return (ctrl.DisabledButtonStyle != null && ctrl.DisabledButtonStyle.IsStyleChanged()) ||
				(ctrl.HoverButtonStyle != null && ctrl.HoverButtonStyle.IsStyleChanged()) ||
				(ctrl.NormalButtonStyle != null && ctrl.NormalButtonStyle.IsStyleChanged()) ||
				(ctrl.SelectedButtonStyle != null && ctrl.SelectedButtonStyle.IsStyleChanged());
		}
		#endregion Protected members
	}
}
