/*
 * Extends the shared border style with a font and a text alignment, whose defaults are Microsoft
 * Sans Serif at 8 points and MiddleLeft. Clone, IsStyleChanged and Reset each build on the base
 * class's border handling and then add the two new members. Both new setters raise StyleChanged
 * with the Update action, and only when the value differs. The paired converter lets designer code
 * generation create the style with its parameterless constructor and then set its properties.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Text;
using System.Globalization;
using System.Reflection;
using VelmeTor.TreeView.Style;

namespace VelmeTor.TreeView.Controls.Style
{
    [TypeConverter(typeof(TextControlFormatStyleConverter))]
    public class TextControlFormatStyle : BorderStyle
    {
        // Fields
        private Font _font = new Font("Microsoft Sans Serif", 8f);
        /// <summary>
        /// The defaults of this field and the font above are repeated in the DefaultValue
        /// attributes, IsStyleChanged and Reset, and all of them must agree.
        /// </summary>
        private ContentAlignment _textAlign = ContentAlignment.MiddleLeft;

        // Methods
        public override object Clone()
        {
            TextControlFormatStyle style = new TextControlFormatStyle();
            style.BorderCornerRadius = this.BorderCornerRadius;
            // The corner shape is cloned rather than shared, so editing the copy's corners leaves
            // this style's corners alone.
            style.BorderCornerShape = (BorderCornerShape)this.BorderCornerShape.Clone();
            style.BorderLineStyle = this.BorderLineStyle;
            style.BorderVisibility = this.BorderVisibility;
            // A new Font with the same family, size and style gives the clone its own Font
            // instance.
            style.Font = new Font(this._font, this._font.Style);
            style.TextAlign = this._textAlign;
            return style;
        }

        public override bool IsStyleChanged()
        {
            // The font counts as changed only when it is non-null and differs in name or size from
            // Microsoft Sans Serif 8: Arial 8 or Microsoft Sans Serif 9 report a change, while a
            // null font does not.
            return (base.IsStyleChanged() || (!((this._font == null) || ((this._font.Name == "Microsoft Sans Serif") && (this._font.Size == 8f))) || (this._textAlign != ContentAlignment.MiddleLeft)));
        }

        public override void Reset()
        {
            base.Reset();
            // The fields are assigned directly, bypassing the setters and their StyleChanged
            // event.
            this._font = new Font("Microsoft Sans Serif", 8f);
            this._textAlign = ContentAlignment.MiddleLeft;
        }

        // Properties
        [DefaultValue(typeof(Font), "Microsoft Sans Serif, 8.00"), Description("The Font used to display text in the object.")]
        public Font Font
        {
            get
            {
                return this._font;
            }
            set
            {
                // Compared by reference, so assigning a different Font object with identical
                // settings still raises the event.
                if (this._font != value)
                {
                    this._font = value;
                    this.OnStyleChanged(new VelmeTor.TreeView.Style.StyleEventArgs(this, VelmeTor.TreeView.Style.StyleAction.Update));
                }
            }
        }

        /// <summary>
        /// 0x10 is ContentAlignment.MiddleLeft, the same value the field starts with.
        /// </summary>
        [DefaultValue(0x10), Description("Determines the position of text within the object.")]
        public ContentAlignment TextAlign
        {
            get
            {
                return this._textAlign;
            }
            set
            {
                if (this._textAlign != value)
                {
                    this._textAlign = value;
                    this.OnStyleChanged(new VelmeTor.TreeView.Style.StyleEventArgs(this, VelmeTor.TreeView.Style.StyleAction.Update));
                }
            }
        }
    }

    public class TextControlFormatStyleConverter : ExpandableObjectConverter
    {
        // Methods
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            return (destType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destType));
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
        {
            if (destType == typeof(InstanceDescriptor))
            {
                // Parameterless construction with isComplete false: the generated code creates the
                // style, then the serializer writes its properties.
                return new InstanceDescriptor(typeof(TextControlFormatStyle).GetConstructor(new Type[0]), null, false);
            }
            return base.ConvertTo(context, culture, value, destType);
        }
    }
}
