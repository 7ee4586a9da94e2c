/*
 * Reads XML attributes onto tree-view controls and their style objects, and writes a few style
 * attributes back in the text forms the readers parse. Each reader method walks the attributes of
 * the element the XmlTextReader is on, lowercases each name and matches it against a case label.
 * It converts the value with a parsing helper and assigns it at once; names without a label are
 * skipped. Overloads taking a Control check the exact runtime type and pass the matching style
 * object to the typed overload. The two-control overloads copy properties from one WinForms
 * control onto another after SetCommonCtrlAtt. Because values are assigned as they are read,
 * attribute order in the XML is the order of property assignment, which matters wherever one
 * property validates against another.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Xml;
using System.Windows.Forms;
using VelmeTor.TreeView.Controls;
using VelmeTor.TreeView.Controls.Style;
using VelmeTor.TreeView.Style;

namespace VelmeTor.TreeView.Serialization
{
    public partial class ControlBaseSerializer
    {
        /// <summary>
        /// Applies a TextControl element's attributes both to the control and to its Content.
        /// AutoSize, background image and layout, Enabled and ForeColor are mirrored onto Content
        /// right after the outer control is set. Size, Visible, VisualStyle and BackColor go to the
        /// outer control only. Text-box settings such as AcceptsReturn, MaxLength or WordWrap go to
        /// Content only.
        /// </summary>
        private void SetIUTextControlAtt(TextControl ctrl, XmlTextReader reader)
        {
            // Once MoveToNextAttribute returns false the reader stays on the last attribute rather
            // than the element, so a caller that keeps reading starts from that position.
            while (reader.MoveToNextAttribute())
            {
                // Lowercasing makes the match case-insensitive, so "BackColor" and "BACKCOLOR"
                // both reach the "backcolor" case; a label containing an uppercase letter could
                // never match.
                switch (reader.Name.ToLower())
                {
                    // The outer value is read back and copied onto Content, so the inner editor
                    // follows the same sizing rule.
                    case ctrlAutoSizeAtt: ctrl.AutoSize = GetBoolean(reader.Value); ctrl.Content.AutoSize = ctrl.AutoSize; break;
                    case "backcolor": ctrl.BackColor = GetStyleColor(reader.Value); break;
                    // Content gets the value read back from ctrl.BackgroundImage, so both controls
                    // refer to the image decoded once by StringToImage.
                    case ctrlBackgroundImageAtt: ctrl.BackgroundImage = ControlBase.StringToImage(reader.Value); ctrl.Content.BackgroundImage = ctrl.BackgroundImage; break;
                    case ctrlBackgroundImageLayoutAtt: ctrl.BackgroundImageLayout = GetImageLayout(reader.Value); ctrl.Content.BackgroundImageLayout = ctrl.BackgroundImageLayout; break;
                    case ctrlBackgroundImageSpaceAtt: ctrl.BackgroundImageSpace = GetBackgroundImageSpace(reader.Value); break;
                    case ctrlEnabledAtt: ctrl.Enabled = GetBoolean(reader.Value); ctrl.Content.Enabled = ctrl.Enabled; break;
                    case "forecolor": ctrl.ForeColor = GetStyleColor(reader.Value); ctrl.Content.ForeColor = ctrl.ForeColor; break;
                    // Size is set on the outer control only; Content is not resized here.
                    case ctrlSizeAtt: ctrl.Size = GetSize(reader.Value); break;
                    case ctrlTagAtt: ctrl.Tag = reader.Value; break;
                    case ctrlTextAtt: ctrl.Text = reader.Value; break;
                    case ctrlVisibleAtt: ctrl.Visible = GetBoolean(reader.Value); break;
                    case ctrlRightToLeftAtt: ctrl.RightToLeft = GetRightToLeft(reader.Value); break;
                    case ctrlUseThemeAtt: ctrl.UseTheme = GetBoolean(reader.Value); break;
                    case ctrlVisualStyleAtt: ctrl.VisualStyle = GetVisualStyle(reader.Value); break;
                    case ctrlAllowSpaceAtt: ctrl.AllowSpace = GetBoolean(reader.Value); break;
                    case ctrlCharacterModeAtt: ctrl.CharacterMode = GetCharacterMode(reader.Value); break;
                    case ctrlMultilineAtt: ctrl.Multiline = GetBoolean(reader.Value); break;
                    case ctrlAcceptsReturnAtt: ctrl.Content.AcceptsReturn = GetBoolean(reader.Value); break;
                    case ctrlAcceptsTabAtt: ctrl.Content.AcceptsTab = GetBoolean(reader.Value); break;
                    case ctrlBorderStyleAtt: ctrl.Content.BorderStyle = GetBorderStyle(reader.Value); break;
                    case ctrlCharacterCasingAtt: ctrl.Content.CharacterCasing = GetCharacterCasing(reader.Value); break;
                    case ctrlHideSelectionAtt: ctrl.Content.HideSelection = GetBoolean(reader.Value); break;
                    // Convert.ToInt32 throws FormatException for text such as "abc" and
                    // OverflowException beyond the Int32 range, which leaves the remaining
                    // attributes of the element unapplied.
                    case ctrlMaxLengthAtt: ctrl.Content.MaxLength = Convert.ToInt32(reader.Value); break;
                    // Only a one-character value is used; "" or "**" leaves PasswordChar
                    // unchanged, since Convert.ToChar(string) throws for any other length.
                    case ctrlPasswordCharAtt: if (reader.Value.Length != 1) break; ctrl.Content.PasswordChar = Convert.ToChar(reader.Value); break;
                    case "textalign": ctrl.Content.TextAlign = ControlBase.GetHorizontalAlignment(reader.Value); break;
                    case ctrlUseSystemPasswordCharAtt: ctrl.Content.UseSystemPasswordChar = GetBoolean(reader.Value); break;
                    case ctrlWordWrapAtt: ctrl.Content.WordWrap = GetBoolean(reader.Value); break;
                }
            }
        }
        /// <summary>
        /// Reads a list item's attributes; with no attributes the method returns without moving the
        /// reader. Key, Tag, TagString and Text are stored as the raw attribute strings.
        /// </summary>
        protected void SetListControlItemAtt(ListControlItem item, XmlTextReader reader)
        {
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    switch (reader.Name.ToLower())
                    {
                        case ctrlEnabledAtt: item.Enabled = GetBoolean(reader.Value); break;
                        case ctrlImageAtt: item.Image = ControlBase.StringToImage(reader.Value); break;
                        // Non-numeric ImageIndex text throws as in the other Convert.ToInt32
                        // cases.
                        case ctrlImageIndexAtt: item.ImageIndex = Convert.ToInt32(reader.Value); break;
                        case ctrlKeyAtt: item.Key = reader.Value; break;
                        case ctrlStyleFromParentAtt: item.StyleFromParent = GetBoolean(reader.Value); break;
                        case ctrlTagAtt: item.Tag = reader.Value; break;
                        case ctrlTagStringAtt: item.TagString = reader.Value; break;
                        case ctrlTextAtt: item.Text = reader.Value; break;
                        case ctrlVisibleAtt: item.Visible = GetBoolean(reader.Value); break;
                    }
                }
            }
        }

        /// <summary>
        /// Copies progress-bar settings from ctrl onto contentCtrl after the common control
        /// properties. Value is assigned after Maximum and Minimum so it is validated against the
        /// copied range rather than the previous one; the WinForms ProgressBar throws when Value
        /// falls outside Minimum to Maximum.
        /// </summary>
        private void SetProgressBarAtt(System.Windows.Forms.ProgressBar contentCtrl, System.Windows.Forms.ProgressBar ctrl)
        {
            this.SetCommonCtrlAtt(contentCtrl, ctrl);
            contentCtrl.Maximum = ctrl.Maximum;
            contentCtrl.Minimum = ctrl.Minimum;
            contentCtrl.Step = ctrl.Step;
            contentCtrl.Style = ctrl.Style;
            contentCtrl.Value = ctrl.Value;
        }
        /// <summary>
        /// Attributes are applied in document order, so Value is checked against whatever range the
        /// bar has at that moment. For a bar still at the default range of 0 to 100, an element
        /// listing Value="150" before Maximum="200" throws at Value, while the reverse order
        /// succeeds.
        /// </summary>
        private void SetProgressBarAtt(System.Windows.Forms.ProgressBar ctrl, XmlTextReader reader)
        {
            while (reader.MoveToNextAttribute())
            {
                switch (reader.Name.ToLower())
                {
                    case ctrlAutoSizeAtt: ctrl.AutoSize = GetBoolean(reader.Value); break;
                    case "backcolor": ctrl.BackColor = GetStyleColor(reader.Value); break;
                    case ctrlBackgroundImageAtt: ctrl.BackgroundImage = ControlBase.StringToImage(reader.Value); break;
                    case ctrlBackgroundImageLayoutAtt: ctrl.BackgroundImageLayout = GetImageLayout(reader.Value); break;
                    case ctrlEnabledAtt: ctrl.Enabled = GetBoolean(reader.Value); break;
                    case "forecolor": ctrl.ForeColor = GetStyleColor(reader.Value); break;
                    case ctrlSizeAtt: ctrl.Size = GetSize(reader.Value); break;
                    case ctrlTagAtt: ctrl.Tag = reader.Value; break;
                    case ctrlTextAtt: ctrl.Text = reader.Value; break;
                    case ctrlMaximumAtt: ctrl.Maximum = Convert.ToInt32(reader.Value); break;
                    case ctrlMinimumAtt: ctrl.Minimum = Convert.ToInt32(reader.Value); break;
                    case ctrlStepAtt: ctrl.Step = Convert.ToInt32(reader.Value); break;
                    case ctrlStyleAtt: ctrl.Style = GetProgressBarStyle(reader.Value); break;
                    case ctrlValueAtt: ctrl.Value = Convert.ToInt32(reader.Value); break;
                    case ctrlVisibleAtt: ctrl.Visible = GetBoolean(reader.Value); break;
                }
            }
        }
        /// <summary>
        /// Reads color-style attributes for the tree view's own progress bar. Transparency is taken
        /// as a raw integer while TransparencyLevel goes through its own parser.
        /// </summary>
        protected void SetProgressBarColorStyleAtt(ProgressBarColorStyle cStyle, XmlTextReader reader)
        {
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    switch (reader.Name.ToLower())
                    {
                        case "backcolor": cStyle.BackColor = GetStyleColor(reader.Value); break;
                        case styleBackFadeColorAtt: cStyle.BackFadeColor = GetStyleColor(reader.Value); break;
                        case styleBarImageAtt: cStyle.BarImage = ControlBase.StringToImage(reader.Value); break;
                        case styleBorderColorAtt: cStyle.BorderColor = GetStyleColor(reader.Value); break;
                        case styleFillStyleAtt: cStyle.FillStyle = GetFillStyle(reader.Value); break;
                        case styleProgressColorAtt: cStyle.ProgressColor = GetStyleColor(reader.Value); break;
                        case styleProgressFadeColorAtt: cStyle.ProgressFadeColor = GetStyleColor(reader.Value); break;
                        case styleTransparencyAtt: cStyle.Transparency = Convert.ToInt32(reader.Value); break;
                        case styleTransparencyLevelAtt: cStyle.TransparencyLevel = GetTransparencyLevel(reader.Value); break;
                    }
                }
            }
        }
        /// <summary>
        /// The test is an exact type match: null, any other control or a subclass of this
        /// ProgressBar is skipped. In that case the reader is not moved, and the element's
        /// attributes stay unread.
        /// </summary>
        protected void SetProgressBarColorStyleAtt(Control ctrl, XmlTextReader reader)
        {
            if ((ctrl != null) && (ctrl.GetType() == typeof(VelmeTor.TreeView.Controls.ProgressBar)))
            {
                this.SetProgressBarColorStyleAtt((ctrl as VelmeTor.TreeView.Controls.ProgressBar).ColorStyle, reader);
            }
        }

        /// <summary>
        /// Reads scroll bar style colors, fill styles and transparency onto the given
        /// ScrollBarStyle.
        /// </summary>
        protected void SetScrollBarStyleAtt(ScrollBarStyle style, XmlTextReader reader)
        {
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    switch (reader.Name.ToLower())
                    {
                        case styleArrowColorAtt: style.ArrowColor = GetStyleColor(reader.Value); break;
                        case "backcolor": style.BackColor = GetStyleColor(reader.Value); break;
                        case styleBackFadeColorAtt: style.BackFadeColor = GetStyleColor(reader.Value); break;
                        case styleBorderColorAtt: style.BorderColor = GetStyleColor(reader.Value); break;
                        case styleButtonColorAtt: style.ButtonColor = GetStyleColor(reader.Value); break;
                        case styleButtonFadeColorAtt: style.ButtonFadeColor = GetStyleColor(reader.Value); break;
                        // Both fill-style values are lowercased before GetFillStyle in this
                        // method; the progress-bar and tooltip readers pass the value as written.
                        case styleButtonFillStyleAtt: style.ButtonFillStyle = GetFillStyle(reader.Value.ToLower()); break;
                        case styleFillStyleAtt: style.FillStyle = GetFillStyle(reader.Value.ToLower()); break;
                        case styleTransparencyAtt: style.Transparency = Convert.ToInt32(reader.Value); break;
                        case styleTransparencyLevelAtt: style.TransparencyLevel = GetTransparencyLevel(reader.Value); break;
                    }
                }
            }
        }
        /// <summary>
        /// Only a control whose runtime type is exactly ListControl has its ScrollBarStyle filled;
        /// the tooltip overload below uses the same test.
        /// </summary>
        protected void SetScrollBarStyleAtt(Control ctrl, XmlTextReader reader)
        {
            if ((ctrl != null) && (ctrl.GetType() == typeof(VelmeTor.TreeView.Controls.ListControl)))
            {
                this.SetScrollBarStyleAtt((ctrl as VelmeTor.TreeView.Controls.ListControl).ScrollBarStyle, reader);
            }
        }

        /// <summary>
        /// Copies text-box settings from ctrl onto contentCtrl after the common properties.
        /// UseSystemPasswordChar is copied after PasswordChar; in WinForms a true
        /// UseSystemPasswordChar takes precedence over any PasswordChar.
        /// </summary>
        private void SetTextBoxAtt(System.Windows.Forms.TextBox contentCtrl, System.Windows.Forms.TextBox ctrl)
        {
            this.SetCommonCtrlAtt(contentCtrl, ctrl);
            contentCtrl.AcceptsReturn = ctrl.AcceptsReturn;
            contentCtrl.AcceptsTab = ctrl.AcceptsTab;
            contentCtrl.AutoSize = ctrl.AutoSize;
            contentCtrl.BorderStyle = ctrl.BorderStyle;
            contentCtrl.CharacterCasing = ctrl.CharacterCasing;
            contentCtrl.HideSelection = ctrl.HideSelection;
            contentCtrl.MaxLength = ctrl.MaxLength;
            contentCtrl.Multiline = ctrl.Multiline;
            contentCtrl.PasswordChar = ctrl.PasswordChar;
            contentCtrl.TextAlign = ctrl.TextAlign;
            contentCtrl.UseSystemPasswordChar = ctrl.UseSystemPasswordChar;
            contentCtrl.WordWrap = ctrl.WordWrap;
        }
        /// <summary>
        /// Reads attributes onto a plain WinForms TextBox. Unlike the TextControl reader there is
        /// no Content to mirror to, so each value lands on this one control.
        /// </summary>
        private void SetTextBoxAtt(System.Windows.Forms.TextBox ctrl, XmlTextReader reader)
        {
            while (reader.MoveToNextAttribute())
            {
                switch (reader.Name.ToLower())
                {
                    case ctrlAcceptsReturnAtt: ctrl.AcceptsReturn = GetBoolean(reader.Value); break;
                    case ctrlAcceptsTabAtt: ctrl.AcceptsTab = GetBoolean(reader.Value); break;
                    case ctrlAutoSizeAtt: ctrl.AutoSize = GetBoolean(reader.Value); break;
                    case "backcolor": ctrl.BackColor = GetStyleColor(reader.Value); break;
                    case ctrlBackgroundImageAtt: ctrl.BackgroundImage = ControlBase.StringToImage(reader.Value); break;
                    case ctrlBackgroundImageLayoutAtt: ctrl.BackgroundImageLayout = GetImageLayout(reader.Value); break;
                    case ctrlBorderStyleAtt: ctrl.BorderStyle = GetBorderStyle(reader.Value); break;
                    case ctrlCharacterCasingAtt: ctrl.CharacterCasing = GetCharacterCasing(reader.Value); break;
                    case ctrlEnabledAtt: ctrl.Enabled = GetBoolean(reader.Value); break;
                    case "forecolor": ctrl.ForeColor = GetStyleColor(reader.Value); break;
                    case ctrlHideSelectionAtt: ctrl.HideSelection = GetBoolean(reader.Value); break;
                    case ctrlMaxLengthAtt: ctrl.MaxLength = Convert.ToInt32(reader.Value); break;
                    case ctrlMultilineAtt: ctrl.Multiline = GetBoolean(reader.Value); break;
                    // Same one-character guard as the TextControl reader: other lengths are
                    // skipped instead of reaching Convert.ToChar.
                    case ctrlPasswordCharAtt: if (reader.Value.Length == 1) { ctrl.PasswordChar = Convert.ToChar(reader.Value); } break;
                    case ctrlSizeAtt: ctrl.Size = GetSize(reader.Value); break;
                    case ctrlTagAtt: ctrl.Tag = reader.Value; break;
                    case ctrlTextAtt: ctrl.Text = reader.Value; break;
                    case "textalign": ctrl.TextAlign = ControlBase.GetHorizontalAlignment(reader.Value); break;
                    case ctrlUseSystemPasswordCharAtt: ctrl.UseSystemPasswordChar = GetBoolean(reader.Value); break;
                    case ctrlWordWrapAtt: ctrl.WordWrap = GetBoolean(reader.Value); break;
                    case ctrlVisibleAtt: ctrl.Visible = GetBoolean(reader.Value); break;
                }
            }
        }

        /// <summary>
        /// Reads the TextControl color style: back, border and text colors, each parsed by
        /// GetStyleColor.
        /// </summary>
        protected void SetTextControlColorStyleAtt(TextControlColorStyle cStyle, XmlTextReader reader)
        {
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    switch (reader.Name.ToLower())
                    {
                        case "backcolor": cStyle.BackColor = GetStyleColor(reader.Value); break;
                        case styleBorderColorAtt: cStyle.BorderColor = GetStyleColor(reader.Value); break;
                        case styleTextColorAtt: cStyle.TextColor = GetStyleColor(reader.Value); break;
                    }
                }
            }
        }
        /// <summary>
        /// Runs only when the runtime type is exactly TextControl, so derived controls and null
        /// leave the reader untouched.
        /// </summary>
        protected void SetTextControlColorStyleAtt(Control ctrl, XmlTextReader reader)
        {
            if ((ctrl != null) && (ctrl.GetType() == typeof(VelmeTor.TreeView.Controls.TextControl)))
            {
                this.SetTextControlColorStyleAtt((ctrl as VelmeTor.TreeView.Controls.TextControl).ColorStyle, reader);
            }
        }

        /// <summary>
        /// Reads border, font and alignment settings onto a TextControl format style.
        /// </summary>
        protected void SetTextControlFormatStyleAtt(TextControlFormatStyle fStyle, XmlTextReader reader)
        {
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    switch (reader.Name.ToLower())
                    {
                        case formatBorderCornerRadiusAtt: fStyle.BorderCornerRadius = Convert.ToInt32(reader.Value); break;
                        // One attribute sets all four corners. GetCornerShape picks indices 0 to 3
                        // for TopLeft, TopRight, BottomRight and BottomLeft, the order
                        // WriteBorderCornerShapeAtt writes them in.
                        case formatBorderCornerShapeAtt: fStyle.BorderCornerShape.TopLeft = GetCornerShape(reader.Value, 0); fStyle.BorderCornerShape.TopRight = GetCornerShape(reader.Value, 1); fStyle.BorderCornerShape.BottomRight = GetCornerShape(reader.Value, 2); fStyle.BorderCornerShape.BottomLeft = GetCornerShape(reader.Value, 3); break;
                        case formatBorderLineStyleAtt: fStyle.BorderLineStyle = GetLineStyle(reader.Value); break;
                        case formatBorderVisibilityAtt: fStyle.BorderVisibility = GetBorderVisibility(reader.Value); break;
                        // The font text is parsed by ControlBase.GetFontAtt, the reader of the
                        // "name,size,style" form WriteFontAtt produces.
                        case formatFontAtt: fStyle.Font = ControlBase.GetFontAtt(reader.Value); break;
                        // Alignment here goes through GetTextAlignment, whereas the text-box
                        // readers use ControlBase.GetHorizontalAlignment.
                        case "textalign": fStyle.TextAlign = GetTextAlignment(reader.Value); break;
                    }
                }
            }
        }
        /// <summary>
        /// Runs only for a control whose runtime type is exactly TextControl, like the color-style
        /// overload.
        /// </summary>
        protected void SetTextControlFormatStyleAtt(Control ctrl, XmlTextReader reader)
        {
            if ((ctrl != null) && (ctrl.GetType() == typeof(VelmeTor.TreeView.Controls.TextControl)))
            {
                this.SetTextControlFormatStyleAtt((ctrl as VelmeTor.TreeView.Controls.TextControl).FormatStyle, reader);
            }
        }

        /// <summary>
        /// Reads tooltip style attributes. AutoPopDelay and InitialDelay are plain integers passed
        /// straight to the style, and the corner shape and font reuse the parsers of the format
        /// style.
        /// </summary>
        protected void SetToolTipStyleAtt(ToolTipStyle style, XmlTextReader reader)
        {
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    switch (reader.Name.ToLower())
                    {
                        case styleAutoPopDelayAtt: style.AutoPopDelay = Convert.ToInt32(reader.Value); break;
                        case "backcolor": style.BackColor = GetStyleColor(reader.Value); break;
                        case styleBackFadeColorAtt: style.BackFadeColor = GetStyleColor(reader.Value); break;
                        case styleBorderColorAtt: style.BorderColor = GetStyleColor(reader.Value); break;
                        case styleFillStyleAtt: style.FillStyle = GetFillStyle(reader.Value); break;
                        case formatBorderCornerRadiusAtt: style.BorderCornerRadius = Convert.ToInt32(reader.Value); break;
                        // The corner shape is read the same way as in the format style, with the
                        // same index order.
                        case formatBorderCornerShapeAtt: style.BorderCornerShape.TopLeft = GetCornerShape(reader.Value, 0); style.BorderCornerShape.TopRight = GetCornerShape(reader.Value, 1); style.BorderCornerShape.BottomRight = GetCornerShape(reader.Value, 2); style.BorderCornerShape.BottomLeft = GetCornerShape(reader.Value, 3); break;
                        case formatFontAtt: style.Font = ControlBase.GetFontAtt(reader.Value); break;
                        case styleInitialDelayAtt: style.InitialDelay = Convert.ToInt32(reader.Value); break;
                        case styleTextColorAtt: style.TextColor = GetStyleColor(reader.Value); break;
                        case formatTextRenderingAtt: style.TextRendering = GetTextRendering(reader.Value); break;
                        case styleTextShadowColorAtt: style.TextShadowColor = GetStyleColor(reader.Value); break;
                        case styleTransparencyAtt: style.Transparency = Convert.ToInt32(reader.Value); break;
                        case styleTransparencyLevelAtt: style.TransparencyLevel = GetTransparencyLevel(reader.Value); break;
                    }
                }
            }
        }
        /// <summary>
        /// Only an exact ListControl has its ToolTipStyle filled; any other control leaves the
        /// reader where it was.
        /// </summary>
        protected void SetToolTipStyleAtt(Control ctrl, XmlTextReader reader)
        {
            if ((ctrl != null) && (ctrl.GetType() == typeof(VelmeTor.TreeView.Controls.ListControl)))
            {
                this.SetToolTipStyleAtt((ctrl as VelmeTor.TreeView.Controls.ListControl).ToolTipStyle, reader);
            }
        }

        /// <summary>
        /// Writes a BorderCornerShape attribute when any corner differs from its default: one
        /// shape when all four corners share it, otherwise four in the order TopLeft, TopRight,
        /// BottomRight, BottomLeft, the indices 0 to 3 that GetCornerShape reads back.
        /// </summary>
        protected void WriteBorderCornerShapeAtt(XmlTextWriter textWriter, BorderCornerShape shape)
        {
            if (shape.IsBorderChanged())
            {
                // When IsAllCorners reports that every corner matches TopLeft, a single shape name
                // is written.
                if (shape.IsAllCorners(shape.TopLeft))
                {
                    textWriter.WriteAttributeString("BorderCornerShape", shape.TopLeft.ToString());
                }
                else
                {
                    textWriter.WriteAttributeString("BorderCornerShape", shape.TopLeft.ToString() + "," + shape.TopRight.ToString() + "," + shape.BottomRight.ToString() + "," + shape.BottomLeft.ToString());
                }
            }
        }

        /// <summary>
        /// Writes a BorderVisibility attribute as the visible sides without spaces, e.g.
        /// "Left,Bottom", or "None", the forms GetBorderVisibility reads back.
        /// </summary>
        protected void WriteBorderVisibilityAtt(XmlTextWriter textWriter, BorderVisibility value)
        {
            // Written every time, unlike the corner-shape and font writers, so a default
            // visibility also appears in the output.
            textWriter.WriteAttributeString("BorderVisibility", value.ToString().Replace(" ", ""));
        }

        /// <summary>
        /// Known colors go out by name and others as "#" plus GetColorValue. IsKnownColor is false
        /// for Color.FromArgb(255, 0, 0) even though it has Red's ARGB, so such a color is written
        /// in the "#" form.
        /// </summary>
        protected void WriteColorAtt(XmlTextWriter textWriter, string attName, Color value)
        {
            if (value.IsKnownColor)
            {
                textWriter.WriteAttributeString(attName, value.Name);
            }
            else
            {
                textWriter.WriteAttributeString(attName, "#" + GetColorValue(value));
            }
        }

        /// <summary>
        /// Writes a Font attribute when the font is not 8-point Microsoft Sans Serif, as
        /// "name,size,style" with r (regular) or b, then i, s and u, e.g. "Arial,10,bi", the form
        /// ControlBase.GetFontAtt reads back.
        /// </summary>
        protected void WriteFontAtt(XmlTextWriter textWriter, Font font)
        {
            if ((font.Name != "Microsoft Sans Serif") || (font.Size != 8f))
            {
                // Size uses the invariant culture so 10.5 is written "10.5", not "10,5", which
                // would add a field to the comma-separated value. The style letters start with "b"
                // or "r" and then append i, s and u as set, so 12-point italic Tahoma becomes
                // "Tahoma,12,ri" and bold underlined Arial 9 becomes "Arial,9,bu".
                textWriter.WriteAttributeString("Font", font.Name + "," + font.Size.ToString(CultureInfo.InvariantCulture) + "," + (font.Bold ? "b" : "r") +
                    (font.Italic ? "i" : "") + (font.Strikeout ? "s" : "") + (font.Underline ? "u" : ""));
            }
        }
    }
}
