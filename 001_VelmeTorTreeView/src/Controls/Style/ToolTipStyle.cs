/*
 * Describes the look and timing of a tooltip on top of the background style: border color, corner
 * radius and shape, background image, font, text and shadow colors, text rendering hint, and the
 * initial and auto-pop delays. Setters raise StyleChanged only when the value actually changes.
 * The style also listens to its BorderCornerShape, so that a corner edit is passed on as a
 * Recreate notification. Clone, IsStyleChanged and Reset each cover the base background members
 * and then the fields declared here, so a new field belongs in all three. The converter gives
 * designer serialization a parameterless constructor call.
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
    [TypeConverter(typeof(ToolTipStyleConverter))]
    public class ToolTipStyle : BackgroundStyle
    {
        // Fields
        private Image _backImage;
        /// <summary>
        /// Non-null after construction: the constructor and Reset assign a shape, and the setter
        /// ignores null.
        /// </summary>
        private BorderCornerShape _borderCornerShape;
        private TextRenderingHint _textRendering;
        /// <summary>
        /// 0x1388 is 5000; the same literal appears in the DefaultValue attribute, IsStyleChanged
        /// and Reset.
        /// </summary>
        private int _autoPopDelay = 0x1388;
        private Color _borderColor = Color.Empty;
        /// <summary>
        /// The setter keeps this within 1 to 255.
        /// </summary>
        private int _borderCornerRadius = 3;
        private Font _font = new Font("Microsoft Sans Serif", 8f);
        private int _initialDelay = 500;
        private Color _textColor = Color.Empty;
        private Color _textShadowColor = Color.Empty;

        // Methods
        public ToolTipStyle()
        {
            // Assigned through the property rather than the field, so the style subscribes to the
            // shape's BorderCornerChanged event.
            this.BorderCornerShape = new BorderCornerShape();
        }

        public override object Clone()
        {
            ToolTipStyle style = new ToolTipStyle();
            style.BackColor = base.BackColor;
            style.BackFadeColor = base.BackFadeColor;
            style.FillStyle = base.FillStyle;
            style.Transparency = base.Transparency;
            style.TransparencyLevel = base.TransparencyLevel;
            style.AutoPopDelay = this._autoPopDelay;
            // The image reference is shared with the clone, while the corner shape and the font
            // get new instances.
            style.BackImage = this._backImage;
            style.BorderColor = this._borderColor;
            style.BorderCornerRadius = this._borderCornerRadius;
            style.BorderCornerShape = (BorderCornerShape)this._borderCornerShape.Clone();
            style.Font = new Font(this._font, this._font.Style);
            style.InitialDelay = this._initialDelay;
            style.TextRendering = this._textRendering;
            style.TextColor = this._textColor;
            style.TextShadowColor = this._textShadowColor;
            return style;
        }

        public override bool IsStyleChanged()
        {
            // Any one member that differs from its default makes the style count as changed; the
            // font test ignores a null font and otherwise compares only the name and size with
            // Microsoft Sans Serif 8.
            return (base.IsStyleChanged() || (this.ShouldSerializeBorderColor() || (this.ShouldSerializeBorderCornerShape() || (this.ShouldSerializeTextColor() || (this.ShouldSerializeTextShadowColor() || ((this._autoPopDelay != 0x1388) || ((this._backImage != null) || ((this._borderCornerRadius != 3) || (!((this._font == null) || ((this._font.Name == "Microsoft Sans Serif") && (this._font.Size == 8f))) || ((this._initialDelay != 500) || (this._textRendering != TextRenderingHint.SystemDefault)))))))))));
        }

        protected void OnBorderCornerChanged(object sender, VelmeTor.TreeView.Style.StyleEventArgs e)
        {
            // A corner edit is relayed with the Recreate action, whereas direct property edits
            // here use Update or the plain event arguments.
            this.OnStyleChanged(new VelmeTor.TreeView.Style.StyleEventArgs(this, VelmeTor.TreeView.Style.StyleAction.Recreate));
        }

        public override void Reset()
        {
            base.Reset();
            this._autoPopDelay = 0x1388;
            this._backImage = null;
            this._borderColor = Color.Empty;
            this._borderCornerRadius = 3;
            // The shape goes through the property so the old shape is unhooked and the new one
            // hooked, which makes this the one step of this method that raises StyleChanged; the
            // rest assign fields directly.
            this.BorderCornerShape = new BorderCornerShape();
            this._font = new Font("Microsoft Sans Serif", 8f);
            this._initialDelay = 500;
            this._textColor = Color.Empty;
            this._textRendering = TextRenderingHint.SystemDefault;
            this._textShadowColor = Color.Empty;
        }

        private void ResetBorderColor()
        {
            this.BorderColor = Color.Empty;
        }

        private void ResetBorderCornerShape()
        {
            // Resets the existing shape in place rather than replacing it, so the event
            // subscription stays attached.
            this.BorderCornerShape.Reset();
        }

        private void ResetTextColor()
        {
            this.TextColor = Color.Empty;
        }

        private void ResetTextShadowColor()
        {
            this.TextShadowColor = Color.Empty;
        }

        private bool ShouldSerializeBorderColor()
        {
            return (this._borderColor != Color.Empty);
        }

        private bool ShouldSerializeBorderCornerShape()
        {
            // A null shape counts as unchanged; otherwise the shape decides through
            // IsBorderChanged.
            return ((this._borderCornerShape != null) && this._borderCornerShape.IsBorderChanged());
        }

        private bool ShouldSerializeTextColor()
        {
            return (this._textColor != Color.Empty);
        }

        private bool ShouldSerializeTextShadowColor()
        {
            return (this._textShadowColor != Color.Empty);
        }

        // Properties
        [DefaultValue(0x1388), Description("Gets or sets the period of time the item ToolTip remains visible when the mouse cursor hovers over target object.")]
        public int AutoPopDelay
        {
            get
            {
                return this._autoPopDelay;
            }
            set
            {
                if (this._autoPopDelay != value)
                {
                    this._autoPopDelay = value;
                    this.OnStyleChanged(new VelmeTor.TreeView.Style.StyleEventArgs(this, VelmeTor.TreeView.Style.StyleAction.Update));
                }
            }
        }

        [DefaultValue(null)]
        public Image BackImage
        {
            get
            {
                return this._backImage;
            }
            set
            {
                if (this._backImage != value)
                {
                    this._backImage = value;
                    this.OnStyleChanged(new VelmeTor.TreeView.Style.StyleEventArgs(this));
                }
            }
        }

        public Color BorderColor
        {
            get
            {
                return this._borderColor;
            }
            set
            {
                if (this._borderColor != value)
                {
                    this._borderColor = value;
                    this.OnStyleChanged(new VelmeTor.TreeView.Style.StyleEventArgs(this));
                }
            }
        }

        [DefaultValue(3)]
        public int BorderCornerRadius
        {
            get
            {
                return this._borderCornerRadius;
            }
            set
            {
                // Values outside 1 to 255 (0xff) are ignored without an error: setting 0 or 300
                // leaves the old radius, such as the default 3, in place.
                if (((this._borderCornerRadius != value) && (value >= 1)) && (value <= 0xff))
                {
                    this._borderCornerRadius = value;
                    this.OnStyleChanged(new VelmeTor.TreeView.Style.StyleEventArgs(this, VelmeTor.TreeView.Style.StyleAction.Update));
                }
            }
        }

        public BorderCornerShape BorderCornerShape
        {
            get
            {
                return this._borderCornerShape;
            }
            set
            {
                // A null value is ignored, so the property cannot be cleared.
                if (value != null)
                {
                    if (this._borderCornerShape != null)
                    {
                        // Unhooking the old shape stops it from raising corner notifications on
                        // this style once it has been replaced.
                        this._borderCornerShape.BorderCornerChanged -= new VelmeTor.TreeView.Style.StyleEventHandler(this.OnBorderCornerChanged);
                    }
                    this._borderCornerShape = value;
                    if (this._borderCornerShape != null)
                    {
                        this._borderCornerShape.BorderCornerChanged += new VelmeTor.TreeView.Style.StyleEventHandler(this.OnBorderCornerChanged);
                    }
                    this.OnStyleChanged(new VelmeTor.TreeView.Style.StyleEventArgs(this, VelmeTor.TreeView.Style.StyleAction.Update));
                }
            }
        }

        [DefaultValue(typeof(Font), "Microsoft Sans Serif, 8.00"), Description("The Font used to display text in the object.")]
        public Font Font
        {
            get
            {
                return this._font;
            }
            set
            {
                // Compared by reference, as in the format style, so a different Font object with
                // the same settings still counts as a change.
                if (this._font != value)
                {
                    this._font = value;
                    this.OnStyleChanged(new VelmeTor.TreeView.Style.StyleEventArgs(this, VelmeTor.TreeView.Style.StyleAction.Update));
                }
            }
        }

        [DefaultValue(500), Description("Gets or sets the time that passes before the ToolTip appears.")]
        public int InitialDelay
        {
            get
            {
                return this._initialDelay;
            }
            set
            {
                if (this._initialDelay != value)
                {
                    this._initialDelay = value;
                    this.OnStyleChanged(new VelmeTor.TreeView.Style.StyleEventArgs(this, VelmeTor.TreeView.Style.StyleAction.Update));
                }
            }
        }

        public Color TextColor
        {
            get
            {
                return this._textColor;
            }
            set
            {
                if (this._textColor != value)
                {
                    this._textColor = value;
                    this.OnStyleChanged(new VelmeTor.TreeView.Style.StyleEventArgs(this));
                }
            }
        }

        /// <summary>
        /// 0 is TextRenderingHint.SystemDefault, the value the field holds before any assignment
        /// and after Reset.
        /// </summary>
        [DefaultValue(0), Description("Specifies the quality of text rendering.")]
        public TextRenderingHint TextRendering
        {
            get
            {
                return this._textRendering;
            }
            set
            {
                if (this._textRendering != value)
                {
                    this._textRendering = value;
                    this.OnStyleChanged(new VelmeTor.TreeView.Style.StyleEventArgs(this));
                }
            }
        }

        public Color TextShadowColor
        {
            get
            {
                return this._textShadowColor;
            }
            set
            {
                if (this._textShadowColor != value)
                {
                    this._textShadowColor = value;
                    this.OnStyleChanged(new VelmeTor.TreeView.Style.StyleEventArgs(this));
                }
            }
        }
    }

    public class ToolTipStyleConverter : ExpandableObjectConverter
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
                // As in the other style converters, only the parameterless constructor is
                // described, and the properties are written separately.
                return new InstanceDescriptor(typeof(ToolTipStyle).GetConstructor(new Type[0]), null, false);
            }
            return base.ConvertTo(context, culture, value, destType);
        }
    }
}
