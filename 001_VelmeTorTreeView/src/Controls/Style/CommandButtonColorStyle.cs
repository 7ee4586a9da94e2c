using VelmeTor.TreeView.Style;
using System.Drawing;
using System.ComponentModel;

namespace VelmeTor.TreeView.Controls.Style
{
    /// <summary>
    /// Defines the CommandButtonColorStyle class.
    /// </summary>
    [TypeConverter(typeof(CommandButtonColorStyleConverter))]
    public class CommandButtonColorStyle : BackgroundStyle
    {
        /// <summary>
        /// Color.Empty is the default that Reset, IsStyleChanged and the ShouldSerialize methods
        /// test against.
        /// </summary>
        private Color _borderColor = Color.Empty;
        private Color _foreColor = Color.Empty;

        /// <summary>
        /// Makes a copy of the CommandButtonColorStyle.
        /// </summary>
        /// <returns>The copy of the CommandButtonColorStyle.</returns>
        public override object Clone()
        {
            // Base properties are copied one by one, so a property added to BackgroundStyle or
            // here must be added to this list too.
            CommandButtonColorStyle newButtonStyle = new CommandButtonColorStyle();

            //clone the BackgroundStyle
            newButtonStyle.BackColor = this.BackColor;
            newButtonStyle.BackFadeColor = this.BackFadeColor;
            newButtonStyle.FillStyle = this.FillStyle;
            newButtonStyle.Transparency = this.Transparency;
            newButtonStyle.TransparencyLevel = this.TransparencyLevel;

            //CommandButtonColorStyle
            newButtonStyle.BorderColor = _borderColor;
            newButtonStyle.ForeColor = _foreColor;
            return newButtonStyle;
        }

        /// <summary>
        /// Checks if the style is changed.
        /// </summary>
        /// <returns>true if it is changed; false otherwise.</returns>
        public override bool IsStyleChanged()
        {
            // True when any base property or either colour differs from its default.
            return base.IsStyleChanged() ||
                this.ShouldSerializeBorderColor() ||
                this.ShouldSerializeForeColor();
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
        }
        #region Reset方法

        /// <summary>
        /// The designer finds the Reset and ShouldSerialize methods by name through reflection, so
        /// their names must match the properties.
        /// </summary>
        private void ResetBorderColor()
        {
            this.BorderColor = Color.Empty;
        }

        private void ResetForeColor()
        {
            this.ForeColor = Color.Empty;
        }

        #endregion

        #region ShouldSerializeXXX方法

        private bool ShouldSerializeBorderColor()
        {
            return _borderColor != Color.Empty;
        }

        private bool ShouldSerializeForeColor()
        {
            return _foreColor != Color.Empty;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the border color of command button.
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
                    // Colour changes use the one-argument StyleEventArgs, unlike the Update action
                    // that the size and layout setters pass.
                    OnStyleChanged(new StyleEventArgs(this));
                }
            }
        }

        /// <summary>
        /// Gets or sets the content color of command button.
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

        #endregion
    }
}
