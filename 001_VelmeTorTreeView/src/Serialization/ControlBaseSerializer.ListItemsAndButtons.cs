/*
 * Writes and reads the XML for list control items, item format styles, month calendar button
 * styles, progress bars and text boxes, and reads button, check box and command button styles. The
 * save methods build indented output by hand with raw tabs and "\r\n", and write an attribute only
 * when its value differs from a default fixed in the code, so an unchanged control gives a short
 * element. The read methods walk the attributes of the reader's current element and switch on the
 * lower-cased name, ignoring any name no case matches. The Control overloads pick a style object
 * by the control's exact runtime type and pass it on to the style-level reader. The copy methods
 * move property values from one control onto another, starting with the shared properties in
 * SetCommonCtrlAtt.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;

using VelmeTor.TreeView.Style;
using VelmeTor.TreeView.Controls;
using VelmeTor.TreeView.Controls.Style;
using VelmeTor.TreeView.Tree.Style;
using VelmeTor.TreeView;

using ListControl = VelmeTor.TreeView.Controls.ListControl;
using MonthCalendar = VelmeTor.TreeView.Controls.MonthCalendar;
using ComboBox = VelmeTor.TreeView.Controls.ComboBox;
using DateTimePicker = VelmeTor.TreeView.Controls.DateTimePicker;
using NumericUpDown = VelmeTor.TreeView.Controls.NumericUpDown;
using Button = System.Windows.Forms.Button;
using CheckBox = System.Windows.Forms.CheckBox;
using TextBox = System.Windows.Forms.TextBox;
using ProgressBar = System.Windows.Forms.ProgressBar;
using Control = System.Windows.Forms.Control;
using BorderStyle = System.Windows.Forms.BorderStyle;

namespace VelmeTor.TreeView.Serialization
{
    public partial class ControlBaseSerializer
    {
        #region Save

        /// <summary>
        /// Writes one ItemFormatStyle element for a single item when item is given, or for the
        /// control-wide ItemFormatStyle when item is null. The element is indented by level tabs
        /// and ends with a newline, so the caller must already have started a fresh line. Nothing
        /// at all is written when the chosen style is null or reports no change.
        /// </summary>
        private void SaveListControlItemFormatStyle(ListControl ctrl, ListControlItem item, XmlTextWriter textWriter, int level)
        {
            ListItemFormatStyle format = null;
            
            // A null item is how the caller asks for the control-wide style, not a per-item one.
            if (item != null)
            {
                format = item.FormatStyle;
            }
            else
            {
                format = ctrl.ItemFormatStyle;
            }

            if (format == null)
                return;

            // This gate only decides whether the element appears; each attribute below still has
            // its own default check, so a changed style writes just the properties that differ.
            if (!format.IsStyleChanged())
                return;

            string attValue = "";

            // WriteRaw bypasses the writer's own formatting, so these tabs are the only
            // indentation the element gets.
            for (int i = 0; i < level; i++)
            {
                textWriter.WriteRaw("\t");
            }

            textWriter.WriteStartElement("ItemFormatStyle");

            // 3 is the default radius; the attribute is left out unless the value differs from it.
            if (format.BorderCornerRadius != 3)
            {
                textWriter.WriteAttributeString("BorderCornerRadius", format.BorderCornerRadius.ToString());
            }

            if (format.BorderCornerShape.IsBorderChanged())
            {
                // When all four corners share one shape, a single value is written; otherwise four
                // comma-separated values go out in the order TopLeft, TopRight, BottomRight,
                // BottomLeft, the corner indices 0 to 3 the readers pass to GetCornerShape.
                if (format.BorderCornerShape.IsAllCorners(format.BorderCornerShape.TopLeft))
                {
                    textWriter.WriteAttributeString("BorderCornerShape", format.BorderCornerShape.TopLeft.ToString());
                }
                else
                {
                    textWriter.WriteAttributeString("BorderCornerShape", format.BorderCornerShape.TopLeft.ToString() + "," + format.BorderCornerShape.TopRight.ToString() + "," + format.BorderCornerShape.BottomRight.ToString() + "," + format.BorderCornerShape.BottomLeft.ToString());
                }
            }

            if (format.BorderLineStyle != LineStyle.Solid)
            {
                textWriter.WriteAttributeString("BorderLineStyle", format.BorderLineStyle.ToString());
            }

            // The None case is written as a word because none of the flag tests below would match,
            // and the joined list would be an empty string. Any other mix is written as the set
            // flags in the order Left, Top, Right, Bottom; for example Left plus Bottom gives
            // "Left,Bottom".
            if (format.BorderVisibility != BorderVisibility.All)
            {
                if (format.BorderVisibility == BorderVisibility.None)
                {
                    textWriter.WriteAttributeString("BorderVisibility", "None");
                }
                else
                {
                    attValue = "";

                    // A nonzero result of the mask means the flag is set. A comma goes in only
                    // when some name is already in the list, so the list never starts with a
                    // comma.
                    if ((format.BorderVisibility & BorderVisibility.Left) > 0)
                    {
                        if (attValue != "")
                        {
                            attValue += ",";
                        }

                        attValue += "Left";
                    }

                    if ((format.BorderVisibility & BorderVisibility.Top) > 0)
                    {
                        if (attValue != "")
                        {
                            attValue += ",";
                        }

                        attValue += "Top";
                    }

                    if ((format.BorderVisibility & BorderVisibility.Right) > 0)
                    {
                        if (attValue != "")
                        {
                            attValue += ",";
                        }

                        attValue += "Right";
                    }

                    if ((format.BorderVisibility & BorderVisibility.Bottom) > 0)
                    {
                        if (attValue != "")
                        {
                            attValue += ",";
                        }

                        attValue += "Bottom";
                    }

                    textWriter.WriteAttributeString("BorderVisibility", attValue);
                }
            }

            // 3 is the default spacing, as with the corner radius.
            if (format.ContentSpacing != 3)
            {
                textWriter.WriteAttributeString("ContentSpacing", format.ContentSpacing.ToString());
            }

            // Only a change of name or size triggers the attribute. A bold or italic font that
            // keeps the default name and size writes no Font attribute, so its style letters are
            // not saved.
            if (format.Font.Name != "Microsoft Sans Serif" || format.Font.Size != 8)
            {
                // Format is name, size, then style letters, where b or r comes first and then i, s
                // and u as they apply (the lower case ControlBase.GetFontAtt reads). For example, a
                // bold italic Arial at 10 gives "Arial,10,bi".
                attValue = format.Font.Name + "," + format.Font.Size.ToString(CultureInfo.InvariantCulture) + ",";

                // Exactly one of b or r is always written, so the style part is never empty.
                if (format.Font.Bold)
                {
                    attValue += "b";
                }
                else
                {
                    attValue += "r";
                }

                if (format.Font.Italic)
                {
                    attValue += "i";
                }

                if (format.Font.Strikeout)
                {
                    attValue += "s";
                }

                if (format.Font.Underline)
                {
                    attValue += "u";
                }

                textWriter.WriteAttributeString("Font", attValue);
            }

            // The default is 100 on both axes. The two values are joined by a comma and a space,
            // unlike Padding; for example X=50, Y=75 gives "50, 75".
            if (format.ImageScaleFactor != new Point(100, 100))
            {
                textWriter.WriteAttributeString("ImageScaleFactor", format.ImageScaleFactor.X.ToString() + ", " + format.ImageScaleFactor.Y.ToString());
            }

            // An empty size (0 by 0) is the default and is left out; otherwise the output is
            // "width, height", such as "16, 16".
            if (!format.ImageSize.IsEmpty)
            {
                textWriter.WriteAttributeString("ImageSize", format.ImageSize.Width.ToString() + ", " + format.ImageSize.Height.ToString());
            }

            // The default padding is 2 on every side. Once any side differs, all four sides are
            // written in the order GetPadding reads them. For example, Left=0, Top=4, Right=2,
            // Bottom=2 gives "0,4,2,2".
            if (format.Padding.Left != 2 || format.Padding.Top != 2 || format.Padding.Right != 2 || format.Padding.Bottom != 2)
            {
                textWriter.WriteAttributeString("Padding", format.Padding.Left.ToString() + "," + format.Padding.Top.ToString() + "," + format.Padding.Right.ToString() + "," + format.Padding.Bottom.ToString());
            }

            // MiddleLeft is the default alignment and is not written.
            if (format.TextAlign != ContentAlignment.MiddleLeft)
            {
                textWriter.WriteAttributeString("TextAlign", format.TextAlign.ToString());
            }

            // The zero member of the enum counts as the default; any other value is written by its
            // enum name.
            if (format.TextRendering != 0)
            {
                textWriter.WriteAttributeString("TextRendering", format.TextRendering.ToString());
            }

            if (format.UnderlineStyle != 0)
            {
                textWriter.WriteAttributeString("UnderlineStyle", format.UnderlineStyle.ToString());
            }

            // WriteFullEndElement writes an explicit closing tag even though the element has no
            // content, so it never becomes a self-closing tag.
            textWriter.WriteFullEndElement();

            textWriter.WriteRaw("\r\n");
        }

        /// <summary>
        /// Writes one ListControlItem element per entry in ctrl.Items, in collection order, each on
        /// its own line at the given indent level. An item whose color and format styles are both
        /// unchanged gets only its attributes. Otherwise it gets an ItemStyle child one level
        /// deeper, holding the color and format elements two levels deeper.
        /// </summary>
        private void SaveListControlItems(ListControl ctrl, XmlTextWriter textWriter, int level)
        {
            foreach (ListControlItem item in ctrl.Items)
            {
                for (int i = 0; i < level; i++)
                {
                    textWriter.WriteRaw("\t");
                }

                textWriter.WriteStartElement("ListControlItem");
                // Attributes have to be written right after WriteStartElement, before any raw
                // newline or child element, because the writer cannot take attributes once the
                // element has content.
                SaveListControlItemAtt(item, textWriter);

                // When neither style changed, no newline is added, so the item opens and closes on
                // one line.
                if (IsListControlItemColorStyleChanged(item) || IsListControlItemFormatStyleChanged(item))
                {
                    textWriter.WriteRaw("\r\n");

                    for (int i = 0; i < level + 1; i++)
                    {
                        textWriter.WriteRaw("\t");
                    }

                    textWriter.WriteStartElement("ItemStyle");

                    textWriter.WriteRaw("\r\n");

                    // Passing the item makes SaveListControlItemFormatStyle use item.FormatStyle
                    // rather than the control's ItemFormatStyle.
                    SaveListControlItemColorStyle(ctrl, item, textWriter, level + 2);
                    SaveListControlItemFormatStyle(ctrl, item, textWriter, level + 2);

                    for (int i = 0; i < level + 1; i++)
                    {
                        textWriter.WriteRaw("\t");
                    }

                    textWriter.WriteFullEndElement();

                    textWriter.WriteRaw("\r\n");

                    // These tabs indent the closing tag of ListControlItem to match its opening
                    // tag. At level 1 the output reads tab, ListControlItem, then two tabs before
                    // ItemStyle, and one tab again before the closing ListControlItem tag.
                    for (int i = 0; i < level; i++)
                    {
                        textWriter.WriteRaw("\t");
                    }
                }

                textWriter.WriteFullEndElement();
                textWriter.WriteRaw("\r\n");
            }
        }

        /// <summary>
        /// Writes a ButtonStyle element for a MonthCalendar only when its command button color or
        /// format style has changed. It starts with a newline and indents by level + 1, so it sits
        /// one step inside the element at level. The format style is handed over explicitly
        /// together with the element name HeaderButtonFormatStyle.
        /// </summary>
        private void SaveMonthCalendarButtonStyle(MonthCalendar ctrl, XmlTextWriter textWriter, int level)
        {
            if (IsCmdButtonColorStyleChanged(ctrl) || IsCmdButtonFormatStyleChanged(ctrl))
            {
                textWriter.WriteRaw("\r\n");

                for (int i = 0; i < level + 1; i++)
                {
                    textWriter.WriteRaw("\t");
                }

                textWriter.WriteStartElement("ButtonStyle");

                textWriter.WriteRaw("\r\n");

                SaveCmdButtonColorStyle(ctrl, textWriter, level + 2);
                // MonthCalendar keeps its button format in HeaderButtonFormatStyle, which is why
                // the element name is passed here and not taken from a fixed property.
                SaveCmdButtonFormatStyle(ctrl.HeaderButtonFormatStyle, "HeaderButtonFormatStyle", textWriter, level + 2);
                
                for (int i = 0; i < level + 1; i++)
                {
                    textWriter.WriteRaw("\t");
                }

                textWriter.WriteFullEndElement();

                textWriter.WriteRaw("\r\n");
            }
        }

        /// <summary>
        /// Writes a progress bar as one element on a new line at the given level. The element is
        /// named attName, or "Control" when attName is null or empty, and carries
        /// Type="ProgressBar" first, then the common attributes from SaveCtrlAtt. Only properties
        /// that differ from the defaults checked here follow: Maximum 100, Minimum 0, Step 10,
        /// Blocks style and Value 0.
        /// </summary>
        private void SaveProgressBarAtt(ProgressBar ctrl, XmlTextWriter textWriter, int level, string attName)
        {
            textWriter.WriteRaw("\r\n");

            for (int i = 0; i < level; i++)
            {
                textWriter.WriteRaw("\t");
            }

            // Element name falls back to "Control" so an empty name never reaches
            // WriteStartElement.
            if (attName == null || attName == "")
                attName = "Control";

            textWriter.WriteStartElement(attName);
            // Type is written before any other attribute, so it always comes first on the element.
            textWriter.WriteAttributeString("Type", "ProgressBar");
            SaveCtrlAtt(ctrl, textWriter);

            if (ctrl.Maximum != 100)
            {
                textWriter.WriteAttributeString("Maximum", ctrl.Maximum.ToString());
            }

            if (ctrl.Minimum != 0)
            {
                textWriter.WriteAttributeString("Minimum", ctrl.Minimum.ToString());
            }

            if (ctrl.Step != 10)
            {
                textWriter.WriteAttributeString("Step", ctrl.Step.ToString());
            }

            if (ctrl.Style != ProgressBarStyle.Blocks)
            {
                textWriter.WriteAttributeString("Style", ctrl.Style.ToString());
            }

            // A bar set to 40 out of the default 0 to 100 writes only Value="40" beyond the common
            // attributes.
            if (ctrl.Value != 0)
            {
                textWriter.WriteAttributeString("Value", ctrl.Value.ToString());
            }

            textWriter.WriteFullEndElement();

            textWriter.WriteRaw("\r\n");
        }

        /// <summary>
        /// Writes a text box element on the same pattern as SaveProgressBarAtt, with Type="TextBox"
        /// and the name falling back to "Control". The TextBox properties are compared with
        /// defaults fixed in the code: AcceptsReturn, AcceptsTab, Multiline and
        /// UseSystemPasswordChar false, HideSelection and WordWrap true, Fixed3D border, Normal
        /// casing, Left alignment, MaxLength 32767 and no password character. Booleans go out
        /// through bool.ToString, so they read "True" or "False".
        /// </summary>
        private void SaveTextBoxAtt(TextBox ctrl, XmlTextWriter textWriter, int level, string attName)
        {
            textWriter.WriteRaw("\r\n");

            for (int i = 0; i < level; i++)
            {
                textWriter.WriteRaw("\t");
            }

            if (attName == null || attName == "")
                attName = "Control";

            textWriter.WriteStartElement(attName);
            textWriter.WriteAttributeString("Type", "TextBox");
            SaveCtrlAtt(ctrl, textWriter);

            if (ctrl.AcceptsReturn != false)
            {
                textWriter.WriteAttributeString("AcceptsReturn", ctrl.AcceptsReturn.ToString());
            }

            if (ctrl.AcceptsTab != false)
            {
                textWriter.WriteAttributeString("AcceptsTab", ctrl.AcceptsTab.ToString());
            }

            if (ctrl.BorderStyle != BorderStyle.Fixed3D)
            {
                textWriter.WriteAttributeString("BorderStyle", ctrl.BorderStyle.ToString());
            }

            if (ctrl.CharacterCasing != CharacterCasing.Normal)
            {
                textWriter.WriteAttributeString("CharacterCasing", ctrl.CharacterCasing.ToString());
            }

            if (ctrl.HideSelection != true)
            {
                textWriter.WriteAttributeString("HideSelection", ctrl.HideSelection.ToString());
            }

            if (ctrl.MaxLength != 32767)
            {
                textWriter.WriteAttributeString("MaxLength", ctrl.MaxLength.ToString());
            }

            if (ctrl.Multiline != false)
            {
                textWriter.WriteAttributeString("Multiline", ctrl.Multiline.ToString());
            }

            // The null character counts as no password character. Any other one is written as a
            // single-character string.
            if (ctrl.PasswordChar != '\0')
            {
                textWriter.WriteAttributeString("PasswordChar", ctrl.PasswordChar.ToString());
            }

            if (ctrl.TextAlign != HorizontalAlignment.Left)
            {
                textWriter.WriteAttributeString("TextAlign", ctrl.TextAlign.ToString());
            }

            if (ctrl.UseSystemPasswordChar != false)
            {
                textWriter.WriteAttributeString("UseSystemPasswordChar", ctrl.UseSystemPasswordChar.ToString());
            }

            if (ctrl.WordWrap != true)
            {
                textWriter.WriteAttributeString("WordWrap", ctrl.WordWrap.ToString());
            }

            textWriter.WriteFullEndElement();

            textWriter.WriteRaw("\r\n");
        }

        #endregion

        #region Set

        /// <summary>
        /// Copies property values from ctrl onto contentCtrl, first the shared set from
        /// SetCommonCtrlAtt and then the Button-only ones. The direction matters: contentCtrl is
        /// the one that changes.
        /// </summary>
        private void SetButtonAtt(Button contentCtrl, Button ctrl)
        {
            SetCommonCtrlAtt(contentCtrl, ctrl);
            contentCtrl.AutoEllipsis = ctrl.AutoEllipsis;
            contentCtrl.Image = ctrl.Image;
            contentCtrl.ImageAlign = ctrl.ImageAlign;
            contentCtrl.TextAlign = ctrl.TextAlign;
            contentCtrl.TextImageRelation = ctrl.TextImageRelation;
        }

        /// <summary>
        /// Reads every remaining attribute of the reader's current element into ctrl. Names are
        /// lower-cased before matching, so the named constants must be lower case to ever match,
        /// and attributes with no case are skipped. Values are applied in the order they appear in
        /// the XML.
        /// </summary>
        private void SetButtonAtt(Button ctrl, XmlTextReader reader)
        {
            while (reader.MoveToNextAttribute())
            {
                switch (reader.Name.ToLower())
                {
                    case ctrlAutoEllipsisAtt:
                        ctrl.AutoEllipsis = GetBoolean(reader.Value);
                        break;
                    case ctrlAutoSizeAtt:
                        ctrl.AutoSize = GetBoolean(reader.Value);
                        break;
                    // Colors go through GetStyleColor and images through
                    // ControlBase.StringToImage, the same converters the style readers below use.
                    case "backcolor":
                        ctrl.BackColor = GetStyleColor(reader.Value);
                        break;
                    case ctrlBackgroundImageAtt:
                        ctrl.BackgroundImage = ControlBase.StringToImage(reader.Value);
                        break;
                    case ctrlBackgroundImageLayoutAtt:
                        ctrl.BackgroundImageLayout = GetImageLayout(reader.Value);
                        break;
                    case ctrlEnabledAtt:
                        ctrl.Enabled = GetBoolean(reader.Value);
                        break;
                    case "forecolor":
                        ctrl.ForeColor = GetStyleColor(reader.Value);
                        break;
                    case ctrlImageAtt:
                        ctrl.Image = ControlBase.StringToImage(reader.Value);
                        break;
                    case ctrlImageAlignAtt:
                        ctrl.ImageAlign = ControlBase.GetContentAlignment(reader.Value);
                        break;
                    case ctrlSizeAtt:
                        ctrl.Size = GetSize(reader.Value);
                        break;
                    case ctrlTagAtt:
                        // Tag receives the attribute text as a plain string, whatever type it had
                        // before saving.
                        ctrl.Tag = reader.Value;
                        break;
                    case ctrlTextAtt:
                        ctrl.Text = reader.Value;
                        break;
                    case "textalign":
                        ctrl.TextAlign = ControlBase.GetContentAlignment(reader.Value);
                        break;
                    case ctrlTextImageRelationAtt:
                        ctrl.TextImageRelation = GetTextImageRelation(reader.Value);
                        break;
                    case ctrlVisibleAtt:
                        ctrl.Visible = GetBoolean(reader.Value);
                        break;
                }
            }
        }

        /// <summary>
        /// Copies the shared control properties and then the CheckBox-only ones from ctrl onto
        /// contentCtrl. Checked is set before CheckState, so the copied CheckState is the value
        /// that remains.
        /// </summary>
        private void SetCheckBoxAtt(CheckBox contentCtrl, CheckBox ctrl)
        {
            SetCommonCtrlAtt(contentCtrl, ctrl);
            contentCtrl.AutoCheck = ctrl.AutoCheck;
            contentCtrl.AutoEllipsis = ctrl.AutoEllipsis;
            contentCtrl.Checked = ctrl.Checked;
            contentCtrl.CheckState = ctrl.CheckState;
            contentCtrl.Image = ctrl.Image;
            contentCtrl.ImageAlign = ctrl.ImageAlign;
            contentCtrl.TextAlign = ctrl.TextAlign;
            contentCtrl.TextImageRelation = ctrl.TextImageRelation;
            contentCtrl.ThreeState = ctrl.ThreeState;
        }

        /// <summary>
        /// Reads a check box's attributes on the same pattern as the Button reader, with AutoCheck,
        /// Checked, CheckState and ThreeState added. Checked and CheckState are both applied as
        /// they come, and in WinForms each one updates the other, so whichever appears later in the
        /// XML decides the final check state.
        /// </summary>
        private void SetCheckBoxAtt(CheckBox ctrl, XmlTextReader reader)
        {
            while (reader.MoveToNextAttribute())
            {
                switch (reader.Name.ToLower())
                {
                    case ctrlAutoCheckAtt:
                        ctrl.AutoCheck = GetBoolean(reader.Value);
                        break;
                    case ctrlAutoEllipsisAtt:
                        ctrl.AutoEllipsis = GetBoolean(reader.Value);
                        break;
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
                    case ctrlCheckedAtt:
                        ctrl.Checked = GetBoolean(reader.Value);
                        break;
                    case ctrlCheckStateAtt:
                        ctrl.CheckState = GetCheckState(reader.Value);
                        break;
                    case ctrlEnabledAtt:
                        ctrl.Enabled = GetBoolean(reader.Value);
                        break;
                    case "forecolor":
                        ctrl.ForeColor = GetStyleColor(reader.Value);
                        break;
                    case ctrlImageAtt:
                        ctrl.Image = ControlBase.StringToImage(reader.Value);
                        break;
                    case ctrlImageAlignAtt:
                        ctrl.ImageAlign = ControlBase.GetContentAlignment(reader.Value);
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
                    case "textalign":
                        ctrl.TextAlign = ControlBase.GetContentAlignment(reader.Value);
                        break;
                    case ctrlTextImageRelationAtt:
                        ctrl.TextImageRelation = GetTextImageRelation(reader.Value);
                        break;
                    case ctrlThreeStateAtt:
                        ctrl.ThreeState = GetBoolean(reader.Value);
                        break;
                    case ctrlVisibleAtt:
                        ctrl.Visible = GetBoolean(reader.Value);
                        break;
                }
            }
        }

        /// <summary>
        /// Fills a CheckBoxButtonStyle from the attributes of the reader's current element. Colors,
        /// size, fill, transparency and the three state images each have a case; anything else is
        /// ignored.
        /// </summary>
        protected void SetCheckButtonStyleAtt(CheckBoxButtonStyle style, XmlTextReader reader)
        {
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    switch (reader.Name.ToLower())
                    {
                        case "backcolor":
                            style.BackColor = GetStyleColor(reader.Value);
                            break;
                        case styleBackFadeColorAtt:
                            style.BackFadeColor = GetStyleColor(reader.Value);
                            break;
                        case styleBorderColorAtt:
                            style.BorderColor = GetStyleColor(reader.Value);
                            break;
                        case styleButtonSizeAtt:
                            style.ButtonSize = GetSize(reader.Value);
                            break;
                        case styleCheckColorAtt:
                            style.CheckColor = GetStyleColor(reader.Value);
                            break;
                        case styleCheckedImageAtt:
                            style.CheckedImage = ControlBase.StringToImage(reader.Value);
                            break;
                        case styleFillStyleAtt:
                            style.FillStyle = GetFillStyle(reader.Value);
                            break;
                        case styleIndeterminateImageAtt:
                            style.IndeterminateImage = ControlBase.StringToImage(reader.Value);
                            break;
                        case styleTransparencyAtt:
                            // Convert.ToInt32 throws FormatException on text that is not a whole
                            // number, which stops the read at this attribute.
                            style.Transparency = Convert.ToInt32(reader.Value);
                            break;
                        case styleTransparencyLevelAtt:
                            style.TransparencyLevel = GetTransparencyLevel(reader.Value);
                            break;
                        case styleUncheckedImageAtt:
                            style.UncheckedImage = ControlBase.StringToImage(reader.Value);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Fills a CommandButtonColorStyle from the reader's attributes: back, fade, border and
        /// fore colors, fill style and the two transparency settings.
        /// </summary>
        protected void SetCommandButtonColorStyleAtt(CommandButtonColorStyle cStyle, XmlTextReader reader)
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
                        case styleBorderColorAtt:
                            cStyle.BorderColor = GetStyleColor(reader.Value);
                            break;
                        case "forecolor":
                            cStyle.ForeColor = GetStyleColor(reader.Value);
                            break;
                        case styleFillStyleAtt:
                            cStyle.FillStyle = GetFillStyle(reader.Value);
                            break;
                        case styleTransparencyAtt:
                            cStyle.Transparency = Convert.ToInt32(reader.Value);
                            break;
                        case styleTransparencyLevelAtt:
                            cStyle.TransparencyLevel = GetTransparencyLevel(reader.Value);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Picks which of a control's four button color states to fill from attName (disabled,
        /// hover, normal or selected) and the control's type, then reads the attributes into it.
        /// Each plain and header name pair maps to the same state, because MonthCalendar keeps
        /// header button styles where the other three types keep button styles. attName is matched
        /// exactly as given, not lower-cased. A null control, another type or an unmatched name
        /// changes nothing.
        /// </summary>
        protected void SetCommandButtonColorStyleAtt(Control ctrl, XmlTextReader reader, string attName)
        {
            if (ctrl != null)
            {
                switch (attName)
                {
                    case ctrlDisabledButtonStyleAtt:
                    case ctrlDisabledHeaderButtonStyleAtt:
                        // The test is on the exact runtime type, so a class derived from one of
                        // these four gets no style, and the as cast after it cannot give null.
                        if (ctrl.GetType() == typeof(ComboBox))
                        {
                            SetCommandButtonColorStyleAtt((ctrl as ComboBox).DisabledButtonStyle, reader);
                        }
                        else if (ctrl.GetType() == typeof(DateTimePicker))
                        {
                            SetCommandButtonColorStyleAtt((ctrl as DateTimePicker).DisabledButtonStyle, reader);
                        }
                        else if (ctrl.GetType() == typeof(MonthCalendar))
                        {
                            SetCommandButtonColorStyleAtt((ctrl as MonthCalendar).DisabledHeaderButtonStyle, reader);
                        }
                        else if (ctrl.GetType() == typeof(NumericUpDown))
                        {
                            SetCommandButtonColorStyleAtt((ctrl as NumericUpDown).DisabledButtonStyle, reader);
                        }
                        break;
                    case ctrlHoverButtonStyleAtt:
                    case ctrlHoverHeaderButtonStyleAtt:
                        if (ctrl.GetType() == typeof(ComboBox))
                        {
                            SetCommandButtonColorStyleAtt((ctrl as ComboBox).HoverButtonStyle, reader);
                        }
                        else if (ctrl.GetType() == typeof(DateTimePicker))
                        {
                            SetCommandButtonColorStyleAtt((ctrl as DateTimePicker).HoverButtonStyle, reader);
                        }
                        else if (ctrl.GetType() == typeof(MonthCalendar))
                        {
                            SetCommandButtonColorStyleAtt((ctrl as MonthCalendar).HoverHeaderButtonStyle, reader);
                        }
                        else if (ctrl.GetType() == typeof(NumericUpDown))
                        {
                            SetCommandButtonColorStyleAtt((ctrl as NumericUpDown).HoverButtonStyle, reader);
                        }
                        break;
                    case ctrlNormalButtonStyleAtt:
                    case ctrlNormalHeaderButtonStyleAtt:
                        if (ctrl.GetType() == typeof(ComboBox))
                        {
                            SetCommandButtonColorStyleAtt((ctrl as ComboBox).NormalButtonStyle, reader);
                        }
                        else if (ctrl.GetType() == typeof(DateTimePicker))
                        {
                            SetCommandButtonColorStyleAtt((ctrl as DateTimePicker).NormalButtonStyle, reader);
                        }
                        else if (ctrl.GetType() == typeof(MonthCalendar))
                        {
                            SetCommandButtonColorStyleAtt((ctrl as MonthCalendar).NormalHeaderButtonStyle, reader);
                        }
                        else if (ctrl.GetType() == typeof(NumericUpDown))
                        {
                            SetCommandButtonColorStyleAtt((ctrl as NumericUpDown).NormalButtonStyle, reader);
                        }
                        break;
                    case ctrlSelectedButtonStyleAtt:
                    case ctrlSelectedHeaderButtonStyleAtt:
                        if (ctrl.GetType() == typeof(ComboBox))
                        {
                            SetCommandButtonColorStyleAtt((ctrl as ComboBox).SelectedButtonStyle, reader);
                        }
                        else if (ctrl.GetType() == typeof(DateTimePicker))
                        {
                            SetCommandButtonColorStyleAtt((ctrl as DateTimePicker).SelectedButtonStyle, reader);
                        }
                        else if (ctrl.GetType() == typeof(MonthCalendar))
                        {
                            SetCommandButtonColorStyleAtt((ctrl as MonthCalendar).SelectedHeaderButtonStyle, reader);
                        }
                        else if (ctrl.GetType() == typeof(NumericUpDown))
                        {
                            SetCommandButtonColorStyleAtt((ctrl as NumericUpDown).SelectedButtonStyle, reader);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Fills a CommandButtonFormatStyle from the reader's attributes: corner shapes, content
        /// size, spacing and button visibility.
        /// </summary>
        protected void SetCommandButtonFormatStyleAtt(CommandButtonFormatStyle fStyle, XmlTextReader reader)
        {
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    switch (reader.Name.ToLower())
                    {
                        case formatBorderCornerShapeAtt:
                            // The same attribute value is read four times, once per corner index.
                            fStyle.BorderCornerShape.TopLeft = GetCornerShape(reader.Value, 0);
                            fStyle.BorderCornerShape.TopRight = GetCornerShape(reader.Value, 1);
                            fStyle.BorderCornerShape.BottomRight = GetCornerShape(reader.Value, 2);
                            fStyle.BorderCornerShape.BottomLeft = GetCornerShape(reader.Value, 3);
                            break;
                        case formatContentSizeAtt:
                            fStyle.ContentSize = GetSize(reader.Value);
                            break;
                        case "spacing":
                            // Spacing goes through Convert.ToInt32, so a non-numeric value throws
                            // FormatException here.
                            fStyle.Spacing = Convert.ToInt32(reader.Value);
                            break;
                        case formatButtonVisibilityAtt:
                            fStyle.Visibility = GetCommandButtonVisibility(reader.Value);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Routes format attributes to ButtonFormatStyle for ComboBox, DateTimePicker and
        /// NumericUpDown, and to HeaderButtonFormatStyle for MonthCalendar. It matches exact types
        /// only and does nothing for a null control or any other type.
        /// </summary>
        protected void SetCommandButtonFormatStyleAtt(Control ctrl, XmlTextReader reader)
        {
            if (ctrl != null)
            {
                if (ctrl.GetType() == typeof(ComboBox))
                {
                    SetCommandButtonFormatStyleAtt((ctrl as ComboBox).ButtonFormatStyle, reader);
                }
                else if (ctrl.GetType() == typeof(DateTimePicker))
                {
                    SetCommandButtonFormatStyleAtt((ctrl as DateTimePicker).ButtonFormatStyle, reader);
                }
                else if (ctrl.GetType() == typeof(MonthCalendar))
                {
                    SetCommandButtonFormatStyleAtt((ctrl as MonthCalendar).HeaderButtonFormatStyle, reader);
                }
                else if (ctrl.GetType() == typeof(NumericUpDown))
                {
                    SetCommandButtonFormatStyleAtt((ctrl as NumericUpDown).ButtonFormatStyle, reader);
                }
            }
        }

        /// <summary>
        /// Fills a ControlStripStyle with the six color and transparency attributes shared by the
        /// style readers; unlike the command button version it has no forecolor case.
        /// </summary>
        protected void SetCommonColorStyleAtt(ControlStripStyle cStyle, XmlTextReader reader)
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
                        case styleBorderColorAtt:
                            cStyle.BorderColor = GetStyleColor(reader.Value);
                            break;
                        case styleFillStyleAtt:
                            cStyle.FillStyle = GetFillStyle(reader.Value);
                            break;
                        case styleTransparencyAtt:
                            cStyle.Transparency = Convert.ToInt32(reader.Value);
                            break;
                        case styleTransparencyLevelAtt:
                            cStyle.TransparencyLevel = GetTransparencyLevel(reader.Value);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Copies eleven properties shared by all controls from ctrl onto contentCtrl. Both copy
        /// methods above call it first, so their own assignments come after these.
        /// </summary>
        private void SetCommonCtrlAtt(Control contentCtrl, Control ctrl)
        {
            contentCtrl.AutoSize = ctrl.AutoSize;
            contentCtrl.BackColor = ctrl.BackColor;
            contentCtrl.BackgroundImage = ctrl.BackgroundImage;
            contentCtrl.BackgroundImageLayout = ctrl.BackgroundImageLayout;
            contentCtrl.Enabled = ctrl.Enabled;
            contentCtrl.ForeColor = ctrl.ForeColor;
            contentCtrl.RightToLeft = ctrl.RightToLeft;
            contentCtrl.Size = ctrl.Size;
            contentCtrl.Tag = ctrl.Tag;
            contentCtrl.Text = ctrl.Text;
            contentCtrl.Visible = ctrl.Visible;            
        }

        #endregion
    }
}
