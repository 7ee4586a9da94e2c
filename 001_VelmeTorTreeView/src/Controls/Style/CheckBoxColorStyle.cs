using VelmeTor.TreeView.Style;
using System.Drawing;
using System.ComponentModel;

namespace VelmeTor.TreeView.Controls.Style
{
    /// <summary>
    /// Defines the CheckBoxColorStyle class.
    /// </summary>
    [TypeConverter(typeof(CheckBoxColorStyleConverter))]
    public class CheckBoxColorStyle : BackgroundStyle
    {
        /// <summary>
        /// These initial values are the defaults that Reset, IsStyleChanged and the ShouldSerialize
        /// methods compare against, so all of them must change together.
        /// </summary>
        private Image _backImage;
        private Color _textColor = Color.Empty;
        private Color _textShadowColor = Color.Empty;

        /// <summary>
        /// Makes a copy of the CheckBoxColorStyle.
        /// </summary>
        /// <returns>The copy of the CheckBoxColorStyle.</returns>
        public override object Clone()
        {
            // Base properties are copied one by one, so a new property in BackgroundStyle or here
            // must be added to this list. The back image is assigned by reference and is shared
            // with the copy.
            CheckBoxColorStyle newCheckBoxStyle = new CheckBoxColorStyle();

            //clone the BackgroundStyle
            newCheckBoxStyle.BackColor = this.BackColor;
            newCheckBoxStyle.BackFadeColor = this.BackFadeColor;
            newCheckBoxStyle.FillStyle = this.FillStyle;
            newCheckBoxStyle.Transparency = this.Transparency;
            newCheckBoxStyle.TransparencyLevel = this.TransparencyLevel;

            //CheckBoxColorStyle
            newCheckBoxStyle.BackImage = _backImage;
            newCheckBoxStyle.TextColor = _textColor;
            newCheckBoxStyle.TextShadowColor = _textShadowColor;
            return newCheckBoxStyle;
        }

        /// <summary>
        /// Checks if the style is changed.
        /// </summary>
        /// <returns>true if it is changed; false otherwise.</returns>
        public override bool IsStyleChanged()
        {
            // BackImage counts as changed whenever it is non-null, because null is its default.
            return base.IsStyleChanged() ||
                this.ShouldSerializeTextColor() ||
                this.ShouldSerializeTextShadowColor() ||
                this._backImage != null;
        }

        /// <summary>
        /// Restores the style to its default state.
        /// </summary>
        public override void Reset()
        {
            // Fields are written directly, not through the setters, so these assignments raise no
            // StyleChanged of their own.
            base.Reset();
            _backImage = null;
            _textColor = Color.Empty;
            _textShadowColor = Color.Empty;
        }
        #region Reset方法

        /// <summary>
        /// The designer finds these methods by name through reflection. BackImage relies on
        /// DefaultValue(null) instead.
        /// </summary>
        private void ResetTextColor()
        {
            this.TextColor = Color.Empty;
        }

        private void ResetTextShadowColor()
        {
            this.TextShadowColor = Color.Empty;
        }

        #endregion

        #region ShouldSerializeXXX方法

        private bool ShouldSerializeTextColor()
        {
            return this.TextColor != Color.Empty;
        }

        private bool ShouldSerializeTextShadowColor()
        {
            return this.TextShadowColor != Color.Empty;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the background image.
        /// </summary>
        [DefaultValue(null)]
        public Image BackImage
        {
            get
            {
                return _backImage;
            }
            set
            {
                if (_backImage != value)
                {
                    _backImage = value;
                    OnStyleChanged(new StyleEventArgs(this));
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of the text of the check box.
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

        /// <summary>
        /// Gets or sets the shadow color of the text of the check box.
        /// </summary>
        public Color TextShadowColor
        {
            get
            {
                return _textShadowColor;
            }
            set
            {
                if (_textShadowColor != value)
                {
                    _textShadowColor = value;
                    OnStyleChanged(new StyleEventArgs(this));
                }
            }
        }

        #endregion
    }
}
