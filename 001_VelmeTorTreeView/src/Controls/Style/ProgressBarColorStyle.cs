/*
 * Describes the colors and optional image of a progress bar on top of the fill settings inherited
 * from BackgroundStyle. Each setter declared here stores a value only when it differs and then
 * raises the inherited change notification with StyleEventArgs built from this style alone. Clone
 * copies the base properties one by one, while IsStyleChanged and Reset call the base versions
 * first and then handle the four fields declared here.
 */
using VelmeTor.TreeView.Style;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Design;

namespace VelmeTor.TreeView.Controls.Style
{
    /// <summary>
    /// Defines the ProgressBarColorStyle class.
    /// </summary>
    [TypeConverter(typeof(ProgressBarColorStyleConverter))]
    public class ProgressBarColorStyle : BackgroundStyle
    {
        /// <summary>
        /// Null means no image and is the default.
        /// </summary>
        private Image _barImage;
        /// <summary>
        /// Color.Empty marks a color as not set; the ShouldSerialize methods and IsStyleChanged
        /// treat any other value as a change.
        /// </summary>
        private Color _borderColor = Color.Empty;
        private Color _progressColor = Color.Empty;
        private Color _progressFadeColor = Color.Empty;

        /// <summary>
        /// Makes a copy of the ProgressBarColorStyle.
        /// </summary>
        /// <returns>The copy of the ProgressBarColorStyle.</returns>
        public override object Clone()
        {
            // Only property values are copied into the new instance; nothing in this method copies
            // StyleChanged subscribers.
            ProgressBarColorStyle newBarStyle = new ProgressBarColorStyle();

            //clone the BackgroundStyle
            newBarStyle.BackColor = this.BackColor;
            // Any BackgroundStyle property not listed in these lines keeps its default in the
            // copy.
            newBarStyle.BackFadeColor = this.BackFadeColor;
            newBarStyle.FillStyle = this.FillStyle;
            newBarStyle.Transparency = this.Transparency;
            newBarStyle.TransparencyLevel = this.TransparencyLevel;

            //ProgressBarColorStyle
            newBarStyle.BarImage = _barImage;
            // The image assigned just above is shared by reference with this style, while the
            // Color values are structs and copied outright.
            newBarStyle.BorderColor = _borderColor;
            newBarStyle.ProgressColor = _progressColor;
            newBarStyle.ProgressFadeColor = _progressFadeColor;
            return newBarStyle;
        }

        /// <summary>
        /// Checks if the style is changed.
        /// </summary>
        /// <returns>true if it is changed; false otherwise.</returns>
        public override bool IsStyleChanged()
        {
            // Evaluation stops at the first true result, with the base class's settings checked
            // first.
            return base.IsStyleChanged() ||
                this.ShouldSerializeBorderColor() ||
                this.ShouldSerializeProgressColor() ||
                this.ShouldSerializeProgressFadeColor() ||
                this._barImage != null;
        }

        /// <summary>
        /// Restores the style to its default state.
        /// </summary>
        public override void Reset()
        {
            // The fields below are written directly, so these lines raise no StyleChanged event
            // for them.
            base.Reset();
            _barImage = null;
            _borderColor = Color.Empty;
            _progressColor = Color.Empty;
            _progressFadeColor = Color.Empty;
        }
        #region Reset方法

        private void ResetBorderColor()
        {
            // Going through the setter raises StyleChanged only if a color was set before.
            this.BorderColor = Color.Empty;
        }

        private void ResetProgressColor()
        {
            this.ProgressColor = Color.Empty;
        }

        private void ResetProgressFadeColor()
        {
            this.ProgressFadeColor = Color.Empty;
        }

        #endregion

        #region ShouldSerializeXXX方法

        private bool ShouldSerializeBorderColor()
        {
            // For example Color.Black counts as set and is written out by the designer.
            return _borderColor != Color.Empty;
        }

        private bool ShouldSerializeProgressColor()
        {
            return _progressColor != Color.Empty;
        }

        private bool ShouldSerializeProgressFadeColor()
        {
            return _progressFadeColor != Color.Empty;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the background image.
        /// </summary>
        [DefaultValue(null)]
        public Image BarImage
        {
            get
            {
                return _barImage;
            }
            set
            {
                // Image is compared by reference, so a different Image object with the same pixels
                // still replaces the old one and raises an event.
                if (_barImage != value)
                {
                    _barImage = value;
                    OnStyleChanged(new StyleEventArgs(this));
                }
            }
        }

        /// <summary>
        /// Gets or sets the border color of progress bar.
        /// </summary>
        public Color BorderColor
        {
            get
            {
                return _borderColor;
            }
            set
            {
                // Assigning the current color again raises no event.
                if (_borderColor != value)
                {
                    _borderColor = value;
                    OnStyleChanged(new StyleEventArgs(this));
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of the progress bar.
        /// </summary>
        public Color ProgressColor
        {
            get
            {
                return _progressColor;
            }
            set
            {
                if (_progressColor != value)
                {
                    _progressColor = value;
                    OnStyleChanged(new StyleEventArgs(this));
                }
            }
        }

        /// <summary>
        /// Gets or sets the fade color of the progress bar.
        /// </summary>
        public Color ProgressFadeColor
        {
            get
            {
                return _progressFadeColor;
            }
            set
            {
                // ProgressFadeColor is stored separately from ProgressColor, and each is reset and
                // serialized independently.
                if (_progressFadeColor != value)
                {
                    _progressFadeColor = value;
                    OnStyleChanged(new StyleEventArgs(this));
                }
            }
        }

        #endregion
    }
}
