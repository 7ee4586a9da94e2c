/*
 * Converts list controls, their items, columns and style objects to and from XML attributes. The
 * Save methods write one attribute per property whose value differs from that property's default,
 * using PascalCase names such as "AllowDrag". The Set methods and the Get parsers read those
 * attributes back by lowercasing each attribute name or value and matching it against lowercase
 * constants, so names match regardless of case. Shared helpers inherited from
 * ControlBaseSerializer do the color, size, corner, fill, transparency and text-rendering
 * conversions, and ControlBase converts images, fonts and padding. Each Save…Style method writes a
 * whole child element, while SaveItemAtt, SaveListAtt and SaveListColumnAtt add attributes to a
 * start tag the caller has already opened.
 */
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using VelmeTor.TreeView.Style;
using VelmeTor.TreeView.Tree;

namespace VelmeTor.TreeView.Serialization
{
	/// <summary>
	/// Every member is protected, so these helpers are reached only through derived serializers,
	/// which combine them with the base class's constants and converters.
	/// </summary>
	public class ListBaseSerializer : ControlBaseSerializer
	{
		/// <summary>
		/// Attribute names here are all lowercase because readers compare them against
		/// reader.Name.ToLower(); a constant with any capital letter could never match in such a
		/// switch.
		/// </summary>
		protected const string formatFooterBorderCornerShapeAtt = "footerbordercornershape";
		protected const string formatHeaderBorderCornerShapeAtt = "headerbordercornershape";
		protected const string formatLineStyleAtt = "linestyle";
		/// <summary>
		/// Each list-level name equals the lowercased attribute written by SaveListAtt, for example
		/// "AllowDrag" becomes "allowdrag", so a value written there can be matched by a reader
		/// using this constant.
		/// </summary>
		protected const string listAllowDragAtt = "allowdrag";
		protected const string listAllowDropAtt = "allowdrop";
		protected const string listAllowSelectionCheckAtt = "allowselectioncheck";
		protected const string listCheckBoxesAtt = "checkboxes";
		protected const string listCheckModeAtt = "checkmode";
		/// <summary>
		/// Column names mirror the attributes written by SaveListColumnAtt once lowercased, for
		/// example "ContentControlVisibility" matches "contentcontrolvisibility".
		/// </summary>
		protected const string listColumnContentControlVisibilityAtt = "contentcontrolvisibility";
		protected const string listColumnContentSpacingAtt = "contentspacing";
		protected const string listColumnContentTypeAtt = "contenttype";
		protected const string listColumnEnabledAtt = "enabled";
		protected const string listColumnFixedAtt = "fixed";
		protected const string listColumnFixedWidthAtt = "fixedwidth";
		protected const string listColumnFooterContentAtt = "footercontent";
		protected const string listColumnFooterTextAtt = "footertext";
		protected const string listColumnHeaderContentAtt = "headercontent";
		protected const string listColumnHeaderTextAtt = "headertext";
		/// <summary>
		/// listColumnImageIndexAtt, listImageIndexAtt and listItemImageIndexAtt share the value
		/// "imageindex", just as several item and column names share "enabled", "key", "selected"
		/// and "visible"; C# rejects two case labels with the same constant value in one switch, so
		/// a single switch can use only one of each shared name.
		/// </summary>
		protected const string listColumnImageIndexAtt = "imageindex";
		protected const string listColumnKeyAtt = "key";
		protected const string listColumnSelectedAtt = "selected";
		protected const string listColumnShowFooterControlAtt = "showfootercontrol";
		protected const string listColumnShowHeaderControlAtt = "showheadercontrol";
		protected const string listColumnStyleFromParentAtt = "stylefromparent";
		protected const string listColumnVisibleAtt = "visible";
		protected const string listColumnWidthAtt = "width";
		protected const string listComparerObjectTypeAtt = "comparerobjecttype";
		protected const string listDragDropModeAtt = "dragdropmode";
		protected const string listDragDropReorderAtt = "dragdropreorder";
		protected const string listDropMarkerTypeAtt = "dropmarkertype";
		protected const string listFadingEffectAtt = "fadingeffect";
		protected const string listFadingSpeedAtt = "fadingspeed";
		protected const string listHideSelectionAtt = "hideselection";
		protected const string listHoverSelectionAtt = "hoverselection";
		protected const string listImageIndexAtt = "imageindex";
		/// <summary>
		/// Item names mirror the attributes SaveItemAtt writes, once lowercased.
		/// </summary>
		protected const string listItemCanSelectAtt = "canselect";
		protected const string listItemCheckBoxVisibleAtt = "checkboxvisible";
		protected const string listItemCheckStateAtt = "checkstate";
		protected const string listItemContentAtt = "content";
		protected const string listItemEnabledAtt = "enabled";
		/// <summary>
		/// Despite the item prefix, "itemhighlighttype" matches the ItemHighlightType attribute
		/// that SaveListAtt writes on the list itself.
		/// </summary>
		protected const string listItemHighlightTypeAtt = "itemhighlighttype";
		protected const string listItemImageAtt = "image";
		protected const string listItemImageIndexAtt = "imageindex";
		protected const string listItemKeyAtt = "key";
		protected const string listItemLargeImageAtt = "largeimage";
		protected const string listItemSelectedAtt = "selected";
		protected const string listItemSelectedImageAtt = "selectedimage";
		protected const string listItemSelectedImageIndexAtt = "selectedimageindex";
		protected const string listItemShowControlAtt = "showcontrol";
		protected const string listItemStateImageAtt = "stateimage";
		protected const string listItemStateImageIndexAtt = "stateimageindex";
		protected const string listItemStyleFromParentAtt = "stylefromparent";
		protected const string listItemTagAtt = "tag";
		protected const string listItemTagStringAtt = "tagstring";
		protected const string listItemTextAtt = "text";
		protected const string listItemToolTipAtt = "tooltip";
		protected const string listItemVisibleAtt = "visible";
		protected const string listKeySearchModeAtt = "keysearchmode";
		protected const string listLabelEditAtt = "labeledit";
		protected const string listScrollableAtt = "scrollable";
		protected const string listScrollModeAtt = "scrollmode";
		protected const string listSelectedImageIndexAtt = "selectedimageindex";
		protected const string listSelectionModeAtt = "selectionmode";
		protected const string listShowDropMarkerAtt = "showdropmarker";
		protected const string listShowProcessProgressAtt = "showprocessprogress";
		protected const string listShowStateImagesAtt = "showstateimages";
		protected const string listShowToolTipsAtt = "showtooltips";
		protected const string listSortingAtt = "sorting";
		protected const string listTextAtt = "text";
		protected const string listUseThemeAtt = "usetheme";
		protected const string listVisualStyleAtt = "visualstyle";
		protected const string listWordWrapAtt = "wordwrap";

		/// <summary>
		/// Parses a column content type name; matching is case-insensitive, and anything
		/// unrecognised yields Text, which is also the value SaveListColumnAtt treats as the
		/// default and omits.
		/// </summary>
		protected ColumnContentType GetColumnContentType(string value)
		{
			// ToLower is called on the argument, so a null value throws NullReferenceException
			// instead of reaching the fallback.
			switch (value.ToLower())
			{
				case "checkbox":
					return ColumnContentType.CheckBox;

				// This case matches the base class's control attribute constant rather than a
				// literal written here.
				case ctrlControlAtt:
					return ColumnContentType.Control;

				case "image":
					return ColumnContentType.Image;

				case "custom":
					return ColumnContentType.Custom;
			}

			// Reached for any value that matched no case, e.g. an unknown word or an empty value
			// returns Text.
			return ColumnContentType.Text;
		}

		/// <summary>
		/// Parses a fixed-column side; "left" and "right" in any case are recognised, and every
		/// other value gives None, the default SaveListColumnAtt skips.
		/// </summary>
		protected ColumnFixedType GetColumnFixedType(string value)
		{
			switch (value.ToLower())
			{
				case "left":
					return ColumnFixedType.Left;

				case "right":
					return ColumnFixedType.Right;
			}

			return ColumnFixedType.None;
		}

		/// <summary>
		/// Parses content control visibility; OnClick is both the fallback for unknown text and the
		/// value SaveListColumnAtt leaves unwritten.
		/// </summary>
		protected ContentControlVisibility GetContentControlVisibility(string value)
		{
			switch (value.ToLower())
			{
				case "none":
					return ContentControlVisibility.None;

				case "onhover":
					return ContentControlVisibility.OnHover;

				case "alwaysvisible":
					return ContentControlVisibility.AlwaysVisible;
			}

			return ContentControlVisibility.OnClick;
		}

		/// <summary>
		/// Only "partial" is recognised; any other text returns Full.
		/// </summary>
		protected DropMarkerType GetDropMarkerType(string value)
		{
			switch (value.ToLower())
			{
				case "partial":
					return DropMarkerType.Partial;
			}

			return DropMarkerType.Full;
		}

		/// <summary>
		/// Only "showcontrols" is recognised; any other text returns Default, which SaveListAtt
		/// also omits.
		/// </summary>
		protected ScrollMode GetScrollMode(string value)
		{
			switch (value.ToLower())
			{
				case "showcontrols":
					return ScrollMode.ShowControls;
			}

			return ScrollMode.Default;
		}

		/// <summary>
		/// Reports whether an item carries its own color styling worth saving: an item that
		/// inherits its style from the parent returns false whatever its style objects hold.
		/// </summary>
		protected bool IsItemColorStyleChanged(ListBaseItem item)
		{
			if (!item.StyleFromParent)
			{
				// Checks proceed Disabled, Focused, Hover, Selected, Normal and stop at the first
				// changed one; a null style object counts as unchanged.
				if (item.DisabledStyle != null && item.DisabledStyle.IsStyleChanged())
					return true;
				if (item.FocusedStyle != null && item.FocusedStyle.IsStyleChanged())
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

		/// <summary>
		/// True only when the item does not inherit its style, has a FormatStyle and that style
		/// reports a change.
		/// </summary>
		protected bool IsItemFormatStyleChanged(ListBaseItem item)
		{
			return !item.StyleFromParent && item.FormatStyle != null && item.FormatStyle.IsStyleChanged();
		}

		/// <summary>
		/// Same rule as IsItemColorStyleChanged, except sub-items are checked for four states:
		/// Disabled, Hover, Selected and Normal, with no Focused state.
		/// </summary>
		protected bool IsSubItemColorStyleChanged(ListBaseSubItem subItem)
		{
			if (!subItem.StyleFromParent)
			{
				if (subItem.DisabledStyle != null && subItem.DisabledStyle.IsStyleChanged())
					return true;
				if (subItem.HoverStyle != null && subItem.HoverStyle.IsStyleChanged())
					return true;
				if (subItem.SelectedStyle != null && subItem.SelectedStyle.IsStyleChanged())
					return true;
				if (subItem.NormalStyle != null && subItem.NormalStyle.IsStyleChanged())
					return true;
			}

			return false;
		}

		/// <summary>
		/// Same test as IsItemFormatStyleChanged, applied to a sub-item.
		/// </summary>
		protected bool IsSubItemFormatStyleChanged(ListBaseSubItem subItem)
		{
			return !subItem.StyleFromParent && subItem.FormatStyle != null && subItem.FormatStyle.IsStyleChanged();
		}

		/// <summary>
		/// Writes an item's non-default properties as attributes; XmlTextWriter accepts
		/// WriteAttributeString only while a start tag is open, so the caller must call this right
		/// after starting the item element and before writing any content.
		/// </summary>
		protected void SaveItemAtt(ListBaseItem item, XmlTextWriter textWriter)
		{
			// Booleans are written with bool.ToString, so a non-selectable item gets
			// CanSelect="False"; true is the default here and is left out.
			if (!item.CanSelect)
				textWriter.WriteAttributeString("CanSelect", item.CanSelect.ToString());

			if (!item.CheckBoxVisible)
				textWriter.WriteAttributeString("CheckBoxVisible", item.CheckBoxVisible.ToString());

			// Unchecked is the default; Checked or Indeterminate is written by its enum name.
			if (item.CheckState != CheckState.Unchecked)
				textWriter.WriteAttributeString("CheckState", item.CheckState.ToString());

			if (!string.IsNullOrEmpty(item.Content))
				textWriter.WriteAttributeString("Content", item.Content);

			if (!item.Enabled)
				textWriter.WriteAttributeString("Enabled", item.Enabled.ToString());

			// Image and ImageIndex are independent, so an item can carry both an embedded image
			// string and an index.
			if (item.Image != null)
				textWriter.WriteAttributeString("Image", ControlBase.ImageToString(item.Image));

			// Only zero or positive indexes are written; a value such as -1 produces no attribute.
			if (item.ImageIndex >= 0)
				textWriter.WriteAttributeString("ImageIndex", item.ImageIndex.ToString());

			if (!string.IsNullOrEmpty(item.Key))
				textWriter.WriteAttributeString("Key", item.Key);

			if (item.Selected)
				textWriter.WriteAttributeString("Selected", item.Selected.ToString());

			if (item.SelectedImage != null)
				textWriter.WriteAttributeString("SelectedImage", ControlBase.ImageToString(item.SelectedImage));

			if (item.SelectedImageIndex >= 0)
				textWriter.WriteAttributeString("SelectedImageIndex", item.SelectedImageIndex.ToString());

			if (item.StateImage != null)
				textWriter.WriteAttributeString("StateImage", ControlBase.ImageToString(item.StateImage));

			if (item.StateImageIndex >= 0)
				textWriter.WriteAttributeString("StateImageIndex", item.StateImageIndex.ToString());

			if (!item.StyleFromParent)
				textWriter.WriteAttributeString("StyleFromParent", item.StyleFromParent.ToString());

			// Tag is written only when it holds a string; a tag of any other type is not saved.
			if (item.Tag is string || item.Tag is string)
				textWriter.WriteAttributeString("Tag", item.Tag as string);

			if (item.TagString != "")
				textWriter.WriteAttributeString("TagString", item.TagString);

			// Null and empty text are both skipped, so reading back leaves the item's Text as
			// whatever the newly created item had.
			if (!string.IsNullOrEmpty(item.Text))
				textWriter.WriteAttributeString("Text", item.Text);

			if (!string.IsNullOrEmpty(item.ToolTip))
				textWriter.WriteAttributeString("ToolTip", item.ToolTip);

			if (!item.Visible)
				textWriter.WriteAttributeString("Visible", item.Visible.ToString());

			if (!item.WordWrap)
				textWriter.WriteAttributeString("WordWrap", item.WordWrap.ToString());
		}

		/// <summary>
		/// Writes list-level settings that differ from their defaults; like SaveItemAtt, it needs
		/// the list's start tag still open on the writer.
		/// </summary>
		protected void SaveListAtt(ListBase list, XmlTextWriter textWriter)
		{
			// Some flags are written when true (AllowDrag) and others when false (DragDropReorder,
			// HideSelection), which reflects the default of each property: only the non-default
			// side appears.
			if (list.AllowDrag)
				textWriter.WriteAttributeString("AllowDrag", list.AllowDrag.ToString());

			if (list.AllowDrop)
				textWriter.WriteAttributeString("AllowDrop", list.AllowDrop.ToString());

			if (list.AllowSelectionCheck)
				textWriter.WriteAttributeString("AllowSelectionCheck", list.AllowSelectionCheck.ToString());

			if (list.CheckBoxes)
				textWriter.WriteAttributeString("CheckBoxes", list.CheckBoxes.ToString());

			if (list.CheckMode != CheckMode.TwoState)
				textWriter.WriteAttributeString("CheckMode", list.CheckMode.ToString());

			if (list.ComparerObjectType != ComparerObjectType.String)
				textWriter.WriteAttributeString("ComparerObjectType", list.ComparerObjectType.ToString());

			if (list.DragDropMode != DragDropMode.None)
				textWriter.WriteAttributeString("DragDropMode", list.DragDropMode.ToString());

			if (!list.DragDropReorder)
				textWriter.WriteAttributeString("DragDropReorder", list.DragDropReorder.ToString());

			if (list.FadingEffect != FadingEffect.Default)
				textWriter.WriteAttributeString("FadingEffect", list.FadingEffect.ToString());

			if (list.FadingSpeed != FadingSpeed.Normal)
				textWriter.WriteAttributeString("FadingSpeed", list.FadingSpeed.ToString());

			if (!list.HideSelection)
				textWriter.WriteAttributeString("HideSelection", list.HideSelection.ToString());

			if (list.HoverSelection)
				textWriter.WriteAttributeString("HoverSelection", list.HoverSelection.ToString());

			// Negative image indexes are not written, matching the item and column rules.
			if (list.ImageIndex >= 0)
				textWriter.WriteAttributeString("ImageIndex", list.ImageIndex.ToString());

			if (list.KeySearchMode != KeySearchMode.None)
				textWriter.WriteAttributeString("KeySearchMode", list.KeySearchMode.ToString());

			if (list.LabelEdit)
				textWriter.WriteAttributeString("LabelEdit", list.LabelEdit.ToString());

			if (list.ItemHighlightType != ListItemHighlightType.Full)
				textWriter.WriteAttributeString("ItemHighlightType", list.ItemHighlightType.ToString());

			if (!list.Scrollable)
				textWriter.WriteAttributeString("Scrollable", list.Scrollable.ToString());

			if (list.ScrollMode != ScrollMode.Default)
				textWriter.WriteAttributeString("ScrollMode", list.ScrollMode.ToString());

			if (list.SelectedImageIndex >= 0)
				textWriter.WriteAttributeString("SelectedImageIndex", list.SelectedImageIndex.ToString());

			if (list.SelectionMode != SelectionMode.One)
				textWriter.WriteAttributeString("SelectionMode", list.SelectionMode.ToString());

			if (!list.ShowDropMarker)
				textWriter.WriteAttributeString("ShowDropMarker", list.ShowDropMarker.ToString());

			if (list.ShowProcessProgress)
				textWriter.WriteAttributeString("ShowProcessProgress", list.ShowProcessProgress.ToString());

			if (!list.ShowStateImages)
				textWriter.WriteAttributeString("ShowStateImages", list.ShowStateImages.ToString());

			if (!list.ShowToolTips)
				textWriter.WriteAttributeString("ShowToolTips", list.ShowToolTips.ToString());

			// SortOrder is written by enum name, e.g. "Ascending" or "Descending"; None is
			// omitted.
			if (list.Sorting != System.Windows.Forms.SortOrder.None)
				textWriter.WriteAttributeString("Sorting", list.Sorting.ToString());

			// Text has no default check, so the attribute is present even when the text is empty.
			textWriter.WriteAttributeString("Text", list.Text);

			if (list.UseTheme)
				textWriter.WriteAttributeString("UseTheme", list.UseTheme.ToString());

			// Vista is the default visual style and is omitted; any other style is written by enum
			// name.
			if (list.VisualStyle != VisualStyle.Vista)
				textWriter.WriteAttributeString("VisualStyle", list.VisualStyle.ToString());

			if (!list.WordWrap)
				textWriter.WriteAttributeString("WordWrap", list.WordWrap.ToString());
		}

		/// <summary>
		/// Writes a BackgroundProcessStyle child element, but only when the style exists and
		/// reports a change; otherwise nothing at all is emitted, not even an empty element.
		/// </summary>
		protected void SaveListBackProcessStyle(ListBase list, XmlTextWriter textWriter)
		{
			if (list.BackgroundProcessStyle != null && list.BackgroundProcessStyle.IsStyleChanged())
			{
				// Reused below to build the font attribute string.
				string tmpStr = "";

				// The raw tabs indent the element two levels in the output; they are whitespace
				// only and carry no data.
				textWriter.WriteRaw("\t\t");
				textWriter.WriteStartElement("BackgroundProcessStyle");

				// Empty colors are skipped; non-empty ones go through the base class's
				// WriteColorAtt so that reading can use the matching GetStyleColor.
				if (!list.BackgroundProcessStyle.BackColor.IsEmpty)
					WriteColorAtt(textWriter, "BackColor", list.BackgroundProcessStyle.BackColor);

				if (!list.BackgroundProcessStyle.BackFadeColor.IsEmpty)
					WriteColorAtt(textWriter, "BackFadeColor", list.BackgroundProcessStyle.BackFadeColor);

				if (!list.BackgroundProcessStyle.BorderColor.IsEmpty)
					WriteColorAtt(textWriter, "BorderColor", list.BackgroundProcessStyle.BorderColor);

				// 7 is the default corner radius.
				if (list.BackgroundProcessStyle.BorderCornerRadius != 7)
					textWriter.WriteAttributeString("BorderCornerRadius", list.BackgroundProcessStyle.BorderCornerRadius.ToString());

				// Corner shapes are saved only when changed; if all four corners equal TopLeft a
				// single value is written, otherwise four comma-separated values in the order
				// TopLeft, TopRight, BottomRight, BottomLeft, which is the order the readers pass
				// as indexes 0 to 3 to GetCornerShape.
				if (list.BackgroundProcessStyle.BorderCornerShape.IsBorderChanged())
				{
					if (list.BackgroundProcessStyle.BorderCornerShape.IsAllCorners(list.BackgroundProcessStyle.BorderCornerShape.TopLeft))
						textWriter.WriteAttributeString("BorderCornerShape", list.BackgroundProcessStyle.BorderCornerShape.TopLeft.ToString());
					else
						textWriter.WriteAttributeString("BorderCornerShape", list.BackgroundProcessStyle.BorderCornerShape.TopLeft.ToString() + "," + list.BackgroundProcessStyle.BorderCornerShape.TopRight.ToString() + "," + list.BackgroundProcessStyle.BorderCornerShape.BottomRight.ToString() + "," + list.BackgroundProcessStyle.BorderCornerShape.BottomLeft.ToString());
				}

				// BackwardVertical is the fill default for this and the other style elements in
				// this class.
				if (list.BackgroundProcessStyle.FillStyle != FillStyle.BackwardVertical)
					textWriter.WriteAttributeString("FillStyle", list.BackgroundProcessStyle.FillStyle.ToString());

				// The font is stored as "name,size,flags", where flags start with b for bold or r
				// for regular, followed by i, s and u for italic, strikeout and underline (the lower
				// case ControlBase.GetFontAtt reads). For example Tahoma 9 bold italic gives
				// "Tahoma,9,bi". Microsoft Sans Serif at 8
				// points counts as the default and is not written, whatever the style flags.
				if (list.BackgroundProcessStyle.Font.Name != "Microsoft Sans Serif" || list.BackgroundProcessStyle.Font.Size != 8f)
				{
					// The invariant culture keeps the size's decimal point a period, so 8.25
					// becomes "8.25" instead of "8,25", which would collide with the commas
					// separating the font fields.
					tmpStr = list.BackgroundProcessStyle.Font.Name + "," + list.BackgroundProcessStyle.Font.Size.ToString(CultureInfo.InvariantCulture) + ",";

					if (list.BackgroundProcessStyle.Font.Bold)
						tmpStr = tmpStr + "b";
					else
						tmpStr = tmpStr + "r";

					if (list.BackgroundProcessStyle.Font.Italic)
						tmpStr = tmpStr + "i";

					if (list.BackgroundProcessStyle.Font.Strikeout)
						tmpStr = tmpStr + "s";

					if (list.BackgroundProcessStyle.Font.Underline)
						tmpStr = tmpStr + "u";

					textWriter.WriteAttributeString("Font", tmpStr);
				}

				// Padding is written only when some side differs from the default of 7 on every
				// side.
				if (list.BackgroundProcessStyle.Padding.Left != 7 || list.BackgroundProcessStyle.Padding.Top != 7 || list.BackgroundProcessStyle.Padding.Right != 7 || list.BackgroundProcessStyle.Padding.Bottom != 7)
				{
					// Sides are written Left, Top, Right, Bottom; for example a left padding of 4
					// with the rest at 7 gives "4,7,7,7".
					textWriter.WriteAttributeString("Padding", list.BackgroundProcessStyle.Padding.Left.ToString() + "," + list.BackgroundProcessStyle.Padding.Top.ToString() + "," + list.BackgroundProcessStyle.Padding.Right.ToString() + "," + list.BackgroundProcessStyle.Padding.Bottom.ToString());
				}

				// The progress text is written even when empty.
				textWriter.WriteAttributeString("Text", list.BackgroundProcessStyle.Text);

				if (list.BackgroundProcessStyle.TextRendering != System.Drawing.Text.TextRenderingHint.SystemDefault)
					textWriter.WriteAttributeString("TextRendering", list.BackgroundProcessStyle.TextRendering.ToString());

				if (!list.BackgroundProcessStyle.TextColor.IsEmpty)
					WriteColorAtt(textWriter, "TextColor", list.BackgroundProcessStyle.TextColor);

				if (!list.BackgroundProcessStyle.TextShadowColor.IsEmpty)
					WriteColorAtt(textWriter, "TextShadowColor", list.BackgroundProcessStyle.TextShadowColor);

				// Transparency is written only when positive, so zero and negative values are not
				// saved.
				if (list.BackgroundProcessStyle.Transparency > 0)
					textWriter.WriteAttributeString("Transparency", list.BackgroundProcessStyle.Transparency.ToString());

				if (list.BackgroundProcessStyle.TransparencyLevel != TransparencyLevel.Partial)
					textWriter.WriteAttributeString("TransparencyLevel", list.BackgroundProcessStyle.TransparencyLevel.ToString());

				// WriteFullEndElement produces an explicit closing tag even though the element has
				// only attributes, instead of a self-closing tag.
				textWriter.WriteFullEndElement();
				// The CR LF puts each style element on its own line, pairing with the leading
				// tabs.
				textWriter.WriteRaw("\r\n");
			}
		}

		/// <summary>
		/// Writes a CheckBoxStyle element following the same pattern: nothing unless the style
		/// exists and reports a change, then only non-default attributes.
		/// </summary>
		protected void SaveListCheckBoxStyle(ListBase list, XmlTextWriter textWriter)
		{
			if (list.CheckBoxStyle != null && list.CheckBoxStyle.IsStyleChanged())
			{
				textWriter.WriteRaw("\t\t");
				textWriter.WriteStartElement("CheckBoxStyle");

				if (!list.CheckBoxStyle.BackColor.IsEmpty)
					WriteColorAtt(textWriter, "BackColor", list.CheckBoxStyle.BackColor);

				if (!list.CheckBoxStyle.BackFadeColor.IsEmpty)
					WriteColorAtt(textWriter, "BackFadeColor", list.CheckBoxStyle.BackFadeColor);

				if (!list.CheckBoxStyle.BorderColor.IsEmpty)
					WriteColorAtt(textWriter, "BorderColor", list.CheckBoxStyle.BorderColor);

				// 11 by 11 is the default button size; any other size is written as
				// "width,height", e.g. 13 by 13 gives "13,13", which SetCheckBoxStyleAtt hands to
				// GetSize.
				if (list.CheckBoxStyle.ButtonSize != new Size(11, 11))
					textWriter.WriteAttributeString("ButtonSize", list.CheckBoxStyle.ButtonSize.Width.ToString() + "," + list.CheckBoxStyle.ButtonSize.Height.ToString());

				if (!list.CheckBoxStyle.CheckColor.IsEmpty)
					WriteColorAtt(textWriter, "CheckColor", list.CheckBoxStyle.CheckColor);

				// The checked, indeterminate and unchecked images are each written through
				// ControlBase.ImageToString and read back with ControlBase.StringToImage.
				if (list.CheckBoxStyle.CheckedImage != null)
					textWriter.WriteAttributeString("CheckedImage", ControlBase.ImageToString(list.CheckBoxStyle.CheckedImage));

				if (list.CheckBoxStyle.FillStyle != FillStyle.BackwardVertical)
					textWriter.WriteAttributeString("FillStyle", list.CheckBoxStyle.FillStyle.ToString());

				if (list.CheckBoxStyle.IndeterminateImage != null)
					textWriter.WriteAttributeString("IndeterminateImage", ControlBase.ImageToString(list.CheckBoxStyle.IndeterminateImage));

				if (list.CheckBoxStyle.Transparency > 0)
					textWriter.WriteAttributeString("Transparency", list.CheckBoxStyle.Transparency.ToString());

				if (list.CheckBoxStyle.TransparencyLevel != TransparencyLevel.Partial)
					textWriter.WriteAttributeString("TransparencyLevel", list.CheckBoxStyle.TransparencyLevel.ToString());

				if (list.CheckBoxStyle.UncheckedImage != null)
					textWriter.WriteAttributeString("UncheckedImage", ControlBase.ImageToString(list.CheckBoxStyle.UncheckedImage));

				textWriter.WriteFullEndElement();
				textWriter.WriteRaw("\r\n");
			}
		}

		/// <summary>
		/// Writes a ColorStyle element for the list, again only when the style exists and reports a
		/// change.
		/// </summary>
		protected void SaveListColorStyle(ListBase list, XmlTextWriter textWriter)
		{
			if (list.ColorStyle != null && list.ColorStyle.IsStyleChanged())
			{
				textWriter.WriteRaw("\t\t");
				textWriter.WriteStartElement("ColorStyle");

				if (!list.ColorStyle.BackColor.IsEmpty)
					WriteColorAtt(textWriter, "BackColor", list.ColorStyle.BackColor);

				if (!list.ColorStyle.BackFadeColor.IsEmpty)
					WriteColorAtt(textWriter, "BackFadeColor", list.ColorStyle.BackFadeColor);

				if (list.ColorStyle.BackImage != null)
					textWriter.WriteAttributeString("BackImage", ControlBase.ImageToString(list.ColorStyle.BackImage));

				if (!list.ColorStyle.BorderColor.IsEmpty)
					WriteColorAtt(textWriter, "BorderColor", list.ColorStyle.BorderColor);

				if (list.ColorStyle.FillStyle != FillStyle.BackwardVertical)
					textWriter.WriteAttributeString("FillStyle", list.ColorStyle.FillStyle.ToString());

				if (!list.ColorStyle.FocusFrameColor.IsEmpty)
					WriteColorAtt(textWriter, "FocusFrameColor", list.ColorStyle.FocusFrameColor);

				if (!list.ColorStyle.TextColor.IsEmpty)
					WriteColorAtt(textWriter, "TextColor", list.ColorStyle.TextColor);

				if (!list.ColorStyle.TextShadowColor.IsEmpty)
					WriteColorAtt(textWriter, "TextShadowColor", list.ColorStyle.TextShadowColor);

				if (list.ColorStyle.Transparency > 0)
					textWriter.WriteAttributeString("Transparency", list.ColorStyle.Transparency.ToString());

				if (list.ColorStyle.TransparencyLevel != TransparencyLevel.Partial)
					textWriter.WriteAttributeString("TransparencyLevel", list.ColorStyle.TransparencyLevel.ToString());

				textWriter.WriteFullEndElement();
				textWriter.WriteRaw("\r\n");
			}
		}

		/// <summary>
		/// Writes a column's non-default properties as attributes on an already open start tag.
		/// </summary>
		protected void SaveListColumnAtt(ListBaseColumn column, XmlTextWriter textWriter)
		{
			if (column.ContentControlVisibility != ContentControlVisibility.OnClick)
				textWriter.WriteAttributeString("ContentControlVisibility", column.ContentControlVisibility.ToString());

			// A content spacing of 3 is the default and is omitted.
			if (column.ContentSpacing != 3)
				textWriter.WriteAttributeString("ContentSpacing", column.ContentSpacing.ToString());

			if (column.ContentType != ColumnContentType.Text)
				textWriter.WriteAttributeString("ContentType", column.ContentType.ToString());

			if (column.Fixed != ColumnFixedType.None)
				textWriter.WriteAttributeString("Fixed", column.Fixed.ToString());

			// FixedWidth is written only when true.
			if (column.FixedWidth)
				textWriter.WriteAttributeString("FixedWidth", column.FixedWidth.ToString());

			if (!string.IsNullOrEmpty(column.FooterContent))
				textWriter.WriteAttributeString("FooterContent", column.FooterContent);

			if (!string.IsNullOrEmpty(column.FooterText))
				textWriter.WriteAttributeString("FooterText", column.FooterText);

			if (!string.IsNullOrEmpty(column.HeaderContent))
				textWriter.WriteAttributeString("HeaderContent", column.HeaderContent);

			if (!string.IsNullOrEmpty(column.HeaderText))
				textWriter.WriteAttributeString("HeaderText", column.HeaderText);

			if (column.ImageIndex >= 0)
				textWriter.WriteAttributeString("ImageIndex", column.ImageIndex.ToString());

			if (!string.IsNullOrEmpty(column.Key))
				textWriter.WriteAttributeString("Key", column.Key);

			if (column.Selected)
				textWriter.WriteAttributeString("Selected", column.Selected.ToString());

			if (!column.ShowFooterControl)
				textWriter.WriteAttributeString("ShowFooterControl", column.ShowFooterControl.ToString());

			if (!column.ShowHeaderControl)
				textWriter.WriteAttributeString("ShowHeaderControl", column.ShowHeaderControl.ToString());

			if (!column.StyleFromParent)
				textWriter.WriteAttributeString("StyleFromParent", column.StyleFromParent.ToString());

			// As with items, only a string Tag is written.
			if (column.Tag is string || column.Tag is string)
				textWriter.WriteAttributeString("Tag", column.Tag as string);

			// 60 is the default width; e.g. a width of 120 writes Width="120".
			if (column.Width != 60)
				textWriter.WriteAttributeString("Width", column.Width.ToString());

			if (!column.Visible)
				textWriter.WriteAttributeString("Visible", column.Visible.ToString());

			// Unlike items, where WordWrap is written when false, a column writes WordWrap only
			// when true, because the two default differently.
			if (column.WordWrap)
				textWriter.WriteAttributeString("WordWrap", column.WordWrap.ToString());
		}

		/// <summary>
		/// Writes a FormatStyle element for the list, only when the style exists and reports a
		/// change.
		/// </summary>
		protected void SaveListFormatStyle(ListBase list, XmlTextWriter textWriter)
		{
			string tmpStr = "";

			if (list.FormatStyle != null && list.FormatStyle.IsStyleChanged())
			{
				textWriter.WriteRaw("\t\t");
				textWriter.WriteStartElement("FormatStyle");

				// The format style's default corner radius is 3, not the 7 used by the background
				// process style.
				if (list.FormatStyle.BorderCornerRadius != 3)
					textWriter.WriteAttributeString("BorderCornerRadius", list.FormatStyle.BorderCornerRadius.ToString());

				if (list.FormatStyle.BorderCornerShape.IsBorderChanged())
				{
					if (list.FormatStyle.BorderCornerShape.IsAllCorners(list.FormatStyle.BorderCornerShape.TopLeft))
						textWriter.WriteAttributeString("BorderCornerShape", list.FormatStyle.BorderCornerShape.TopLeft.ToString());
					else
						textWriter.WriteAttributeString("BorderCornerShape", list.FormatStyle.BorderCornerShape.TopLeft.ToString() + "," + list.FormatStyle.BorderCornerShape.TopRight.ToString() + "," + list.FormatStyle.BorderCornerShape.BottomRight.ToString() + "," + list.FormatStyle.BorderCornerShape.BottomLeft.ToString());
				}

				// Solid is the default border line style and is omitted.
				if (list.FormatStyle.BorderLineStyle != LineStyle.Solid)
					textWriter.WriteAttributeString("BorderLineStyle", list.FormatStyle.BorderLineStyle.ToString());

				// All visible sides is the default and writes nothing; no visible side writes
				// "None"; any other mix lists the set flags.
				if (list.FormatStyle.BorderVisibility != BorderVisibility.All)
				{
					if (list.FormatStyle.BorderVisibility == BorderVisibility.None)
						textWriter.WriteAttributeString("BorderVisibility", "None");
					else
					{
						// Sides are appended in the order Left, Top, Right, Bottom, with a comma
						// only before the second and later names; for example Left and Bottom give
						// "Left,Bottom".
						tmpStr = "";
						if ((list.FormatStyle.BorderVisibility & BorderVisibility.Left) > 0)
						{
							if (tmpStr != "")
								tmpStr = tmpStr + ",";
							tmpStr = tmpStr + "Left";
						}

						if ((list.FormatStyle.BorderVisibility & BorderVisibility.Top) > 0)
						{
							if (tmpStr != "")
								tmpStr = tmpStr + ",";
							tmpStr = tmpStr + "Top";
						}

						if ((list.FormatStyle.BorderVisibility & BorderVisibility.Right) > 0)
						{
							if (tmpStr != "")
								tmpStr = tmpStr + ",";
							tmpStr = tmpStr + "Right";
						}

						if ((list.FormatStyle.BorderVisibility & BorderVisibility.Bottom) > 0)
						{
							if (tmpStr != "")
								tmpStr = tmpStr + ",";
							tmpStr = tmpStr + "Bottom";
						}
						// The result is read back through the base GetBorderVisibility in
						// SetFormatStyleAtt.
						textWriter.WriteAttributeString("BorderVisibility", tmpStr);
					}
				}

				// Same "name,size,flags" encoding and same default test as the background process
				// style font.
				if (list.FormatStyle.Font.Name != "Microsoft Sans Serif" || list.FormatStyle.Font.Size != 8f)
				{
					tmpStr = list.FormatStyle.Font.Name + "," + list.FormatStyle.Font.Size.ToString(CultureInfo.InvariantCulture) + ",";

					if (list.FormatStyle.Font.Bold)
						tmpStr = tmpStr + "b";
					else
						tmpStr = tmpStr + "r";

					if (list.FormatStyle.Font.Italic)
						tmpStr = tmpStr + "i";

					if (list.FormatStyle.Font.Strikeout)
						tmpStr = tmpStr + "s";

					if (list.FormatStyle.Font.Underline)
						tmpStr = tmpStr + "u";

					textWriter.WriteAttributeString("Font", tmpStr);
				}

				// MiddleLeft is the default alignment; others are written by their
				// ContentAlignment name, e.g. "TopCenter".
				if (list.FormatStyle.TextAlign != ContentAlignment.MiddleLeft)
					textWriter.WriteAttributeString("TextAlign", list.FormatStyle.TextAlign.ToString());

				// SystemDefault is the default rendering hint for both style elements here.
				if (list.FormatStyle.TextRendering != System.Drawing.Text.TextRenderingHint.SystemDefault)
					textWriter.WriteAttributeString("TextRendering", list.FormatStyle.TextRendering.ToString());

				textWriter.WriteFullEndElement();
				textWriter.WriteRaw("\r\n");
			}
		}

		/// <summary>
		/// Scroll bar saving is handed to the base class's general control routine, passing the
		/// list's ScrollBarStyle.
		/// </summary>
		protected void SaveListScrollBarStyle(ListBase list, XmlTextWriter textWriter)
		{
			base.SaveControlScrollBarStyle(list.ScrollBarStyle, textWriter);
		}

		/// <summary>
		/// Tooltip saving likewise goes through the base class, with the list's ToolTipStyle.
		/// </summary>
		protected void SaveListToolTipStyle(ListBase list, XmlTextWriter textWriter)
		{
			base.SaveControlToolTipStyle(list.ToolTipStyle, textWriter);
		}


		/// <summary>
		/// Applies the attributes of the current element to the list's BackgroundProcessStyle; the
		/// reader must be positioned on that element, and attributes with unknown names are
		/// skipped.
		/// </summary>
		protected void SetBackgroundProcessStyleAtt(ListBase list, XmlTextReader reader)
		{
			// An element with no attributes leaves the style unchanged.
			if (reader.HasAttributes)
			{
				// MoveToNextAttribute walks each attribute once; afterwards the reader remains on
				// the last attribute, not on the element, so a caller that reads on may need
				// MoveToElement.
				while (reader.MoveToNextAttribute())
				{
					// Lowercasing makes "BackColor" as written by WriteColorAtt match the
					// lowercase case labels.
					switch (reader.Name.ToLower())
					{
						case "backcolor":
							list.BackgroundProcessStyle.BackColor = GetStyleColor(reader.Value);
							break;

						case styleBackFadeColorAtt:
							list.BackgroundProcessStyle.BackFadeColor = GetStyleColor(reader.Value);
							break;

						case styleBorderColorAtt:
							list.BackgroundProcessStyle.BorderColor = GetStyleColor(reader.Value);
							break;

						case formatBorderCornerRadiusAtt:
							// Convert.ToInt32 throws FormatException for text that is not a whole
							// number, such as "7.5", and OverflowException for values beyond the
							// int range; neither is caught here.
							list.BackgroundProcessStyle.BorderCornerRadius = System.Convert.ToInt32(reader.Value);
							break;

						case formatBorderCornerShapeAtt:
							// The same attribute value is parsed four times, once per corner index
							// 0 to 3, mirroring the corner order used when saving.
							list.BackgroundProcessStyle.BorderCornerShape.TopLeft = GetCornerShape(reader.Value, 0);
							list.BackgroundProcessStyle.BorderCornerShape.TopRight = GetCornerShape(reader.Value, 1);
							list.BackgroundProcessStyle.BorderCornerShape.BottomRight = GetCornerShape(reader.Value, 2);
							list.BackgroundProcessStyle.BorderCornerShape.BottomLeft = GetCornerShape(reader.Value, 3);
							break;

						case styleFillStyleAtt:
							list.BackgroundProcessStyle.FillStyle = GetFillStyle(reader.Value);
							break;

						case formatFontAtt:
							// ControlBase.GetFontAtt reads the "name,size,flags" string that the
							// save methods build.
							list.BackgroundProcessStyle.Font = ControlBase.GetFontAtt(reader.Value);
							break;

						case "padding":
							// ControlBase.GetPadding reads the "left,top,right,bottom" string
							// written by SaveListBackProcessStyle.
							list.BackgroundProcessStyle.Padding = ControlBase.GetPadding(reader.Value);
							break;

						case "text":
							// Text is stored exactly as read, without conversion.
							list.BackgroundProcessStyle.Text = reader.Value;
							break;

						case styleTextColorAtt:
							list.BackgroundProcessStyle.TextColor = GetStyleColor(reader.Value);
							break;

						case formatTextRenderingAtt:
							list.BackgroundProcessStyle.TextRendering = GetTextRendering(reader.Value);
							break;

						case styleTextShadowColorAtt:
							list.BackgroundProcessStyle.TextShadowColor = GetStyleColor(reader.Value);
							break;

						case styleTransparencyAtt:
							list.BackgroundProcessStyle.Transparency = System.Convert.ToInt32(reader.Value);
							break;

						case styleTransparencyLevelAtt:
							list.BackgroundProcessStyle.TransparencyLevel = GetTransparencyLevel(reader.Value);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Applies the current element's attributes to the list's CheckBoxStyle; unknown attribute
		/// names are skipped and the reader is left on the last attribute.
		/// </summary>
		protected void SetCheckBoxStyleAtt(ListBase list, XmlTextReader reader)
		{
			if (reader.HasAttributes)
			{
				while (reader.MoveToNextAttribute())
				{
					switch (reader.Name.ToLower())
					{
						case "backcolor":
							list.CheckBoxStyle.BackColor = GetStyleColor(reader.Value);
							break;

						case styleBackFadeColorAtt:
							list.CheckBoxStyle.BackFadeColor = GetStyleColor(reader.Value);
							break;

						case styleBorderColorAtt:
							list.CheckBoxStyle.BorderColor = GetStyleColor(reader.Value);
							break;

						case styleButtonSizeAtt:
							// GetSize reads the "width,height" pair written for ButtonSize.
							list.CheckBoxStyle.ButtonSize = GetSize(reader.Value);
							break;

						case styleCheckColorAtt:
							list.CheckBoxStyle.CheckColor = GetStyleColor(reader.Value);
							break;

						case styleCheckedImageAtt:
							// Image strings are turned back into images by
							// ControlBase.StringToImage, the counterpart of ImageToString.
							list.CheckBoxStyle.CheckedImage = ControlBase.StringToImage(reader.Value);
							break;

						case styleFillStyleAtt:
							list.CheckBoxStyle.FillStyle = GetFillStyle(reader.Value);
							break;

						case styleIndeterminateImageAtt:
							list.CheckBoxStyle.IndeterminateImage = ControlBase.StringToImage(reader.Value);
							break;

						case styleTransparencyAtt:
							list.CheckBoxStyle.Transparency = System.Convert.ToInt32(reader.Value);
							break;

						case styleTransparencyLevelAtt:
							list.CheckBoxStyle.TransparencyLevel = GetTransparencyLevel(reader.Value);
							break;

						case styleUncheckedImageAtt:
							list.CheckBoxStyle.UncheckedImage = ControlBase.StringToImage(reader.Value);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Applies the current element's attributes to the list's ColorStyle, with the same
		/// case-insensitive name matching and silent skipping of unknown names.
		/// </summary>
		protected void SetColorStyleAtt(ListBase list, XmlTextReader reader)
		{
			if (reader.HasAttributes)
			{
				while (reader.MoveToNextAttribute())
				{
					switch (reader.Name.ToLower())
					{
						case "backcolor":
							list.ColorStyle.BackColor = GetStyleColor(reader.Value);
							break;

						case styleBackFadeColorAtt:
							list.ColorStyle.BackFadeColor = GetStyleColor(reader.Value);
							break;

						case styleBackImageAtt:
							list.ColorStyle.BackImage = ControlBase.StringToImage(reader.Value);
							break;

						case styleBorderColorAtt:
							list.ColorStyle.BorderColor = GetStyleColor(reader.Value);
							break;

						case styleFillStyleAtt:
							list.ColorStyle.FillStyle = GetFillStyle(reader.Value);
							break;

						case styleFocusFrameColorAtt:
							list.ColorStyle.FocusFrameColor = GetStyleColor(reader.Value);
							break;

						case styleTextColorAtt:
							list.ColorStyle.TextColor = GetStyleColor(reader.Value);
							break;

						case styleTextShadowColorAtt:
							list.ColorStyle.TextShadowColor = GetStyleColor(reader.Value);
							break;

						case styleTransparencyAtt:
							list.ColorStyle.Transparency = System.Convert.ToInt32(reader.Value);
							break;

						case styleTransparencyLevelAtt:
							list.ColorStyle.TransparencyLevel = GetTransparencyLevel(reader.Value);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Applies the current element's attributes to the list's FormatStyle; only corner radius
		/// and shape, line style, border visibility, font, alignment and rendering are recognised.
		/// </summary>
		protected void SetFormatStyleAtt(ListBase list, XmlTextReader reader)
		{
			if (reader.HasAttributes)
			{
				while (reader.MoveToNextAttribute())
				{
					switch (reader.Name.ToLower())
					{
						case formatBorderCornerRadiusAtt:
							list.FormatStyle.BorderCornerRadius = System.Convert.ToInt32(reader.Value);
							break;

						case formatBorderCornerShapeAtt:
							list.FormatStyle.BorderCornerShape.TopLeft = GetCornerShape(reader.Value, 0);
							list.FormatStyle.BorderCornerShape.TopRight = GetCornerShape(reader.Value, 1);
							list.FormatStyle.BorderCornerShape.BottomRight = GetCornerShape(reader.Value, 2);
							list.FormatStyle.BorderCornerShape.BottomLeft = GetCornerShape(reader.Value, 3);
							break;

						case formatBorderLineStyleAtt:
							list.FormatStyle.BorderLineStyle = GetLineStyle(reader.Value);
							break;

						case formatBorderVisibilityAtt:
							list.FormatStyle.BorderVisibility = GetBorderVisibility(reader.Value);
							break;

						case formatFontAtt:
							list.FormatStyle.Font = ControlBase.GetFontAtt(reader.Value);
							break;

						// The alignment name is passed unchanged to the base GetTextAlignment.
						case "textalign":
							list.FormatStyle.TextAlign = GetTextAlignment(reader.Value);
							break;

						case formatTextRenderingAtt:
							list.FormatStyle.TextRendering = GetTextRendering(reader.Value);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Applies attributes to the list's ScrollBarStyle, which SaveListScrollBarStyle writes
		/// through the base class.
		/// </summary>
		protected void SetScrollBarStyleAtt(ListBase list, XmlTextReader reader)
		{
			if (reader.HasAttributes)
			{
				while (reader.MoveToNextAttribute())
				{
					switch (reader.Name.ToLower())
					{
						case styleArrowColorAtt:
							list.ScrollBarStyle.ArrowColor = GetStyleColor(reader.Value);
							break;

						case "backcolor":
							list.ScrollBarStyle.BackColor = GetStyleColor(reader.Value);
							break;

						case styleBackFadeColorAtt:
							list.ScrollBarStyle.BackFadeColor = GetStyleColor(reader.Value);
							break;

						case styleBorderColorAtt:
							list.ScrollBarStyle.BorderColor = GetStyleColor(reader.Value);
							break;

						case styleButtonColorAtt:
							list.ScrollBarStyle.ButtonColor = GetStyleColor(reader.Value);
							break;

						case styleButtonFadeColorAtt:
							list.ScrollBarStyle.ButtonFadeColor = GetStyleColor(reader.Value);
							break;

						case styleButtonFillStyleAtt:
							// The fill style values for the scroll bar are lowercased here before
							// parsing, while the other readers pass the value as read.
							list.ScrollBarStyle.ButtonFillStyle = GetFillStyle(reader.Value.ToLower());
							break;

						case styleFillStyleAtt:
							list.ScrollBarStyle.FillStyle = GetFillStyle(reader.Value.ToLower());
							break;

						case styleTransparencyAtt:
							list.ScrollBarStyle.Transparency = System.Convert.ToInt32(reader.Value);
							break;

						case styleTransparencyLevelAtt:
							list.ScrollBarStyle.TransparencyLevel = GetTransparencyLevel(reader.Value);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Applies attributes to the list's ToolTipStyle, including timing values and the shared
		/// corner, font and color settings.
		/// </summary>
		protected void SetToolTipStyleAtt(ListBase list, XmlTextReader reader)
		{
			if (reader.HasAttributes)
			{
				while (reader.MoveToNextAttribute())
				{
					switch (reader.Name.ToLower())
					{
						case styleAutoPopDelayAtt:
							// Delays are whole numbers converted with Convert.ToInt32, so
							// non-integer text throws instead of being ignored.
							list.ToolTipStyle.AutoPopDelay = System.Convert.ToInt32(reader.Value);
							break;

						case "backcolor":
							list.ToolTipStyle.BackColor = GetStyleColor(reader.Value);
							break;

						case styleBackFadeColorAtt:
							list.ToolTipStyle.BackFadeColor = GetStyleColor(reader.Value);
							break;

						case styleBorderColorAtt:
							list.ToolTipStyle.BorderColor = GetStyleColor(reader.Value);
							break;

						case styleFillStyleAtt:
							list.ToolTipStyle.FillStyle = GetFillStyle(reader.Value);
							break;

						case formatBorderCornerRadiusAtt:
							list.ToolTipStyle.BorderCornerRadius = System.Convert.ToInt32(reader.Value);
							break;

						case formatBorderCornerShapeAtt:
							list.ToolTipStyle.BorderCornerShape.TopLeft = GetCornerShape(reader.Value, 0);
							list.ToolTipStyle.BorderCornerShape.TopRight = GetCornerShape(reader.Value, 1);
							list.ToolTipStyle.BorderCornerShape.BottomRight = GetCornerShape(reader.Value, 2);
							list.ToolTipStyle.BorderCornerShape.BottomLeft = GetCornerShape(reader.Value, 3);
							break;

						case formatFontAtt:
							list.ToolTipStyle.Font = ControlBase.GetFontAtt(reader.Value);
							break;

						case styleInitialDelayAtt:
							list.ToolTipStyle.InitialDelay = System.Convert.ToInt32(reader.Value);
							break;

						case styleTextColorAtt:
							list.ToolTipStyle.TextColor = GetStyleColor(reader.Value);
							break;

						case formatTextRenderingAtt:
							list.ToolTipStyle.TextRendering = GetTextRendering(reader.Value);
							break;

						case styleTextShadowColorAtt:
							list.ToolTipStyle.TextShadowColor = GetStyleColor(reader.Value);
							break;

						case styleTransparencyAtt:
							list.ToolTipStyle.Transparency = System.Convert.ToInt32(reader.Value);
							break;

						case styleTransparencyLevelAtt:
							list.ToolTipStyle.TransparencyLevel = GetTransparencyLevel(reader.Value);
							break;
					}
				}
			}
		}
	}
}
