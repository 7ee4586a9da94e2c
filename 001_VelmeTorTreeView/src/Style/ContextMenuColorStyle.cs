using System.ComponentModel;
using System.Drawing;

namespace VelmeTor.TreeView.Style
{
    /// <summary>
    /// Defines the colours of a context menu item: the background of BackgroundStyle plus the
    /// border, fore and text colours. Color.Empty is the unset colour.
    /// </summary>
    [TypeConverter(typeof(ContextMenuColorStyleConverter))]
    public class ContextMenuColorStyle : BackgroundStyle
    {
        private Color _borderColor = Color.Empty;
        private Color _foreColor = Color.Empty;
        private Color _textColor = Color.Empty;

        /// <summary>
        /// Makes a copy of the ContextMenuColorStyle.
        /// </summary>
        /// <returns>The copy of the ContextMenuColorStyle.</returns>
        public override object Clone()
        {
            ContextMenuColorStyle newContextMenuColorStyle = new ContextMenuColorStyle();

            //clone the BackgroundStyle
            newContextMenuColorStyle.BackColor = this.BackColor;
            newContextMenuColorStyle.BackFadeColor = this.BackFadeColor;
            newContextMenuColorStyle.FillStyle = this.FillStyle;
            newContextMenuColorStyle.Transparency = this.Transparency;
            newContextMenuColorStyle.TransparencyLevel = this.TransparencyLevel;

            //ContextMenuColorStyle
            newContextMenuColorStyle.BorderColor = _borderColor;
            newContextMenuColorStyle.ForeColor = _foreColor;
            newContextMenuColorStyle.TextColor = _textColor;
            return newContextMenuColorStyle;
        }

        /// <summary>
        /// Checks if the style is changed.
        /// </summary>
        /// <returns>true if it is changed; false otherwise.</returns>
        public override bool IsStyleChanged()
        {
            return base.IsStyleChanged() ||
                this.ShouldSerializeBorderColor() ||
                this.ShouldSerializeForeColor() ||
                this.ShouldSerializeTextColor();
        }

        /// <summary>
        /// Restores the style to its default state.
        /// </summary>
        public override void Reset()
        {
            // Fields are written directly, not through the setters, so these assignments raise no
            // StyleChanged of their own.
            base.Reset();
            _borderColor = Color.Empty;
            _foreColor = Color.Empty;
            _textColor = Color.Empty;
        }

        private void ResetBorderColor()
        {
            this.BorderColor = Color.Empty;
        }

        private void ResetForeColor()
        {
            this.ForeColor = Color.Empty;
        }

        private void ResetTextColor()
        {
            this.TextColor = Color.Empty;
        }

        private bool ShouldSerializeBorderColor()
        {
            return _borderColor != Color.Empty;
        }

        private bool ShouldSerializeForeColor()
        {
            return _foreColor != Color.Empty;
        }

        private bool ShouldSerializeTextColor()
        {
            return _textColor != Color.Empty;
        }

        /// <summary>
        /// Gets or sets the border color.
        /// </summary>
        public Color BorderColor
        {
            get
            {
                return _borderColor;
            }
            set
            {
                if (_borderColor != value)
                {
                    _borderColor = value;
                    OnStyleChanged(new StyleEventArgs(this));
                }
            }
        }

        /// <summary>
        /// Gets or sets the fore color.
        /// </summary>
        public Color ForeColor
        {
            get
            {
                return _foreColor;
            }
            set
            {
                if (_foreColor != value)
                {
                    _foreColor = value;
                    OnStyleChanged(new StyleEventArgs(this));
                }
            }
        }

        /// <summary>
        /// Gets or sets the text color.
        /// </summary>
        public Color TextColor
        {
            get
            {
                return _textColor;
            }
            set
            {
                if (_textColor != value)
                {
                    _textColor = value;
                    OnStyleChanged(new StyleEventArgs(this));
                }
            }
        }
    }
}
