using VelmeTor.TreeView.Style;
using System.Drawing;
using System.ComponentModel;

namespace VelmeTor.TreeView.Controls.Style
{
    /// <summary>
    /// Defines the CheckBoxButtonStyle class.
    /// </summary>
    [TypeConverter(typeof(CheckBoxButtonStyleConverter))]
    public class CheckBoxButtonStyle : BackgroundStyle
    {
        /// <summary>
        /// These initial values are the defaults that Reset, IsStyleChanged and the ShouldSerialize
        /// methods test against, so a change here must be repeated in all of them. The button size
        /// default is 11 by 11 and Color.Empty is the unset colour.
        /// </summary>
        private VerticalAlignment _align = VerticalAlignment.Center;
        private Color _borderColor = Color.Empty;
        private Image _checkedImage;
        private Size _buttonSize = new Size(11, 11);
        private Color _checkColor = Color.Empty;
        private Image _indeterminateImage;
        private Image _uncheckedImage;

        /// <summary>
        /// Makes a copy of the CheckBoxButtonStyle.
        /// </summary>
        /// <returns>The copy of the CheckBoxButtonStyle.</returns>
        public override object Clone()
        {
            // Base properties are copied one by one, so a property added to BackgroundStyle or to
            // this class must also be added here, in Reset and in IsStyleChanged.
            CheckBoxButtonStyle newCheckBoxButtonStyle = new CheckBoxButtonStyle();

            //clone the BackgroundStyle
            newCheckBoxButtonStyle.BackColor = this.BackColor;
            newCheckBoxButtonStyle.BackFadeColor = this.BackFadeColor;
            newCheckBoxButtonStyle.FillStyle = this.FillStyle;
            newCheckBoxButtonStyle.Transparency = this.Transparency;
            newCheckBoxButtonStyle.TransparencyLevel = this.TransparencyLevel;

            //CheckBoxButtonStyle
            newCheckBoxButtonStyle.Alignment = _align;
            newCheckBoxButtonStyle.BorderColor = _borderColor;
            newCheckBoxButtonStyle.CheckColor = _checkColor;
            // Images are assigned by reference, so the copy and the original share the same Image
            // objects.
            newCheckBoxButtonStyle.CheckedImage = _checkedImage;
            newCheckBoxButtonStyle.ButtonSize = _buttonSize;
            newCheckBoxButtonStyle.IndeterminateImage = _indeterminateImage;
            newCheckBoxButtonStyle.UncheckedImage = _uncheckedImage;
            return newCheckBoxButtonStyle;
        }

        /// <summary>
        /// Checks if the style is changed.
        /// </summary>
        /// <returns>true if it is changed; false otherwise.</returns>
        public override bool IsStyleChanged()
        {
            // True when any property differs from its default. An image counts as changed whenever
            // it is non-null, because its default is null.
            return base.IsStyleChanged() ||
                this.ShouldSerializeBorderColor() ||
                this.ShouldSerializeCheckColor() ||
                this.ShouldSerializeButtonSize() ||
                _align != VerticalAlignment.Center ||
                this._checkedImage != null ||
                this._indeterminateImage != null ||
                this._uncheckedImage != null;
        }

        /// <summary>
        /// Restores the style to its default state.
        /// </summary>
        public override void Reset()
        {
            // Fields are written directly rather than through the setters, so these assignments
            // raise no StyleChanged of their own.
            base.Reset();
            _align = VerticalAlignment.Center;
            _borderColor = Color.Empty;
            _checkColor = Color.Empty;
            _checkedImage = null;
            _buttonSize = new Size(11, 11);
            _indeterminateImage = null;
            _uncheckedImage = null;
        }
        #region Reset方法

        /// <summary>
        /// The designer finds the Reset and ShouldSerialize methods by name through reflection, so
        /// they may stay private but must match the property names exactly. Alignment and the
        /// images use DefaultValue instead.
        /// </summary>
        private void ResetBorderColor()
        {
            this.BorderColor = Color.Empty;
        }

        private void ResetButtonSize()
        {
            this.ButtonSize = new Size(11, 11);
        }

        private void ResetCheckColor()
        {
            this.CheckColor = Color.Empty;
        }

        #endregion

        #region ShouldSerializeXXX方法

        private bool ShouldSerializeBorderColor()
        {
            return _borderColor != Color.Empty;
        }

        private bool ShouldSerializeButtonSize()
        {
            return _buttonSize != new Size(11, 11);
        }

        private bool ShouldSerializeCheckColor()
        {
            return _checkColor != Color.Empty;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the position of check box.
        /// </summary>
        [DefaultValue(VerticalAlignment.Center)]
        [Description("Determines the position of check box within the object.")]
        public VerticalAlignment Alignment
        {
            get
            {
                return _align;
            }
            set
            {
                if (_align != value)
                {
                    _align = value;
                    // Alignment and size changes pass StyleAction.Update, while colour and image
                    // changes use the one-argument form.
                    OnStyleChanged(new StyleEventArgs(this, StyleAction.Update));
                }
            }
        }

        /// <summary>
        /// Gets or sets the border color of check box.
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
        /// Gets or sets the size of the check box.
        /// </summary>
        public Size ButtonSize
        {
            get
            {
                return _buttonSize;
            }
            set
            {
                // A negative width or height is dropped silently, keeping the old size and raising
                // no event. Zero is accepted.
                if (_buttonSize != value &&
                    value.Width >= 0 && value.Height >= 0)
                {
                    _buttonSize = value;
                    OnStyleChanged(new StyleEventArgs(this, StyleAction.Update));
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of the check.
        /// </summary>
        public Color CheckColor
        {
            get
            {
                return _checkColor;
            }
            set
            {
                if (_checkColor != value)
                {
                    _checkColor = value;
                    OnStyleChanged(new StyleEventArgs(this));
                }
            }
        }

        /// <summary>
        /// Gets or sets the image used as the background of a checked check box.
        /// </summary>
        [DefaultValue(null)]
        public Image CheckedImage
        {
            get
            {
                return _checkedImage;
            }
            set
            {
                // This compares references, so assigning a different Image object always raises
                // the event, even when its pixels are the same.
                if (_checkedImage != value)
                {
                    _checkedImage = value;
                    OnStyleChanged(new StyleEventArgs(this));
                }
            }
        }

        /// <summary>
        /// Gets or sets the image used as the background of an indeterminate check box.
        /// </summary>
        [DefaultValue(null)]
        public Image IndeterminateImage
        {
            get
            {
                return _indeterminateImage;
            }
            set
            {
                if (_indeterminateImage != value)
                {
                    _indeterminateImage = value;
                    OnStyleChanged(new StyleEventArgs(this));
                }
            }
        }

        /// <summary>
        /// Gets or sets the image used as the background of an unchecked check box.
        /// </summary>
        [DefaultValue(null)]
        public Image UncheckedImage
        {
            get
            {
                return _uncheckedImage;
            }
            set
            {
                if (_uncheckedImage != value)
                {
                    _uncheckedImage = value;
                    OnStyleChanged(new StyleEventArgs(this));
                }
            }
        }

        #endregion
    }
}
