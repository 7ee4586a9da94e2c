using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VelmeTor.TreeView.Style
{
    /// <summary>
    /// Defines the format of a control header: the control format plus the space between the
    /// header objects (3 by default) and the padding around them (2 on every side by default).
    /// </summary>
    [TypeConverter(typeof(ControlHeaderFormatStyleConverter))]
    public class ControlHeaderFormatStyle : ControlFormatStyle
    {
        private int _contentSpacing = 3;
        private Padding _padding = new Padding(2);

        /// <summary>
        /// Makes a copy of the ControlHeaderFormatStyle.
        /// </summary>
        /// <returns>The copy of the ControlHeaderFormatStyle.</returns>
        public override object Clone()
        {
            // The Font is shared by reference with the copy. The corner shape is cloned.
            ControlHeaderFormatStyle newFormat = new ControlHeaderFormatStyle();

            newFormat.BorderCornerRadius = this.BorderCornerRadius;
            newFormat.BorderCornerShape = (BorderCornerShape)this.BorderCornerShape.Clone();
            newFormat.BorderLineStyle = this.BorderLineStyle;
            newFormat.BorderVisibility = this.BorderVisibility;
            newFormat.Font = this.Font;
            newFormat.TextAlign = this.TextAlign;
            newFormat.TextRendering = this.TextRendering;
            newFormat.ContentSpacing = _contentSpacing;
            newFormat.Padding = _padding;
            return newFormat;
        }

        /// <summary>
        /// Checks if the style is changed.
        /// </summary>
        /// <returns>true if it is changed; false otherwise.</returns>
        public override bool IsStyleChanged()
        {
            return base.IsStyleChanged() || ShouldSerializePadding() || _contentSpacing != 3;
        }

        /// <summary>
        /// Restores the style to its default state.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            _contentSpacing = 3;
            _padding = new Padding(2);
        }

        private void ResetPadding()
        {
            Padding = new Padding(2);
        }

        private bool ShouldSerializePadding()
        {
            return !_padding.Equals(new Padding(2));
        }

        /// <summary>
        /// Gets or sets the space between objects contained in the header.
        /// </summary>
        [DefaultValue(3)]
        [Description("Gets or sets the space between objects contained in the header.")]
        public int ContentSpacing
        {
            get
            {
                return _contentSpacing;
            }
            set
            {
                if (_contentSpacing != value)
                {
                    _contentSpacing = value;
                    OnStyleChanged(new StyleEventArgs(this, StyleAction.Update));
                }
            }
        }

        /// <summary>
        /// Gets or sets the spacings between the content and the header borders.
        /// </summary>
        public Padding Padding
        {
            get
            {
                return _padding;
            }
            set
            {
                // A single negative side rejects the whole value without an exception.
                if (value.Left >= 0 && value.Top >= 0 && value.Right >= 0 && value.Bottom >= 0)
                {
                    _padding = value;
                    OnStyleChanged(new StyleEventArgs(this, StyleAction.Update));
                }
            }
        }
    }
}
