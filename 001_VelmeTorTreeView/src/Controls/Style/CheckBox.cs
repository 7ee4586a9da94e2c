/*
 * Holds three optional colors for a text control, where Color.Empty means unset. Each setter
 * stores a new value and raises StyleChanged only when it differs from the old one, so listeners
 * react to real changes alone. The private ShouldSerialize and Reset methods follow the naming
 * pattern Windows Forms designers look for, so only colors that are set get written out, and each
 * can be cleared from the property grid. The converter lets the designer emit the style as a
 * parameterless constructor call, with the colors then serialized as separate properties.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using VelmeTor.TreeView.Style;

namespace VelmeTor.TreeView.Controls.Style
{
    /// <summary>
    /// The converter shows the style as an expandable node in the property grid and supplies the
    /// InstanceDescriptor used for code generation.
    /// </summary>
    [TypeConverter(typeof(TextControlColorStyleConverter))]
    public class TextControlColorStyle : ICloneable, IDisposable
    {
        // Fields
        private Color _backColor = Color.Empty;
        private Color _borderColor = Color.Empty;
        private Color _textColor = Color.Empty;

        // Events
        public event VelmeTor.TreeView.Style.StyleEventHandler StyleChanged;

        // Methods
        public virtual object Clone()
        {
            // The copy is filled through the setters, but the new object has no StyleChanged
            // subscribers yet, so nobody is notified; this instance's subscribers are not carried
            // over.
            TextControlColorStyle style = new TextControlColorStyle();
            style.BackColor = this._backColor;
            style.BorderColor = this._borderColor;
            style.TextColor = this._textColor;
            return style;
        }

        public virtual void Dispose()
        {
        }

        public virtual bool IsStyleChanged()
        {
            // True once any color is non-empty; a style with all three colors Empty counts as
            // unchanged.
            return (this.ShouldSerializeBackColor() || (this.ShouldSerializeBorderColor() || this.ShouldSerializeTextColor()));
        }

        protected virtual void OnStyleChanged(VelmeTor.TreeView.Style.StyleEventArgs e)
        {
            if (this.StyleChanged != null)
            {
                this.StyleChanged(this, e);
            }
        }

        /// <summary>
        /// Writes the fields directly, so unlike the single-color Reset methods it raises no
        /// StyleChanged event.
        /// </summary>
        public virtual void Reset()
        {
            this._backColor = Color.Empty;
            this._borderColor = Color.Empty;
            this._textColor = Color.Empty;
        }

        private void ResetBackColor()
        {
            this.BackColor = Color.Empty;
        }

        private void ResetBorderColor()
        {
            this.BorderColor = Color.Empty;
        }

        private void ResetTextColor()
        {
            this.TextColor = Color.Empty;
        }

        private bool ShouldSerializeBackColor()
        {
            return (this._backColor != Color.Empty);
        }

        private bool ShouldSerializeBorderColor()
        {
            return (this._borderColor != Color.Empty);
        }

        private bool ShouldSerializeTextColor()
        {
            return (this._textColor != Color.Empty);
        }

        // Properties
        public Color BackColor
        {
            get
            {
                return this._backColor;
            }
            set
            {
                // Compared before storing, so assigning the current color raises no event.
                if (this._backColor != value)
                {
                    this._backColor = value;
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
    }

    public class TextControlColorStyleConverter : ExpandableObjectConverter
    {
        // Methods
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            // Declaring InstanceDescriptor support is what lets the code serializer ask ConvertTo
            // for one.
            return (destType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destType));
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
        {
            if (destType == typeof(InstanceDescriptor))
            {
                // isComplete is false, so the serializer writes a call to the parameterless
                // constructor and then still writes the individual color properties.
                return new InstanceDescriptor(typeof(VelmeTor.TreeView.Controls.Style.TextControlColorStyle).GetConstructor(new Type[0]), null, false);
            }
            return base.ConvertTo(context, culture, value, destType);
        }
    }
}
