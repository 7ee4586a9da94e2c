using System.Drawing;
using System.ComponentModel;

namespace VelmeTor.TreeView.Style
{
    /// <summary>
    /// Defines the look of the expand box (plus/minus button) of a tree node.
    /// </summary>
    [TypeConverter(typeof(ExpandBoxStyleConverter))]
    public class ExpandBoxStyle : BackgroundStyle
    {
        /// <summary>
        /// These initial values are the defaults that Reset, IsStyleChanged and the ShouldSerialize
        /// methods test against, so a change here must be repeated in all of them. The image size
        /// default is 11 by 11 and Color.Empty is the unset colour.
        /// </summary>
        private VerticalAlignment _align = VerticalAlignment.Center;
        private Color _borderColor = Color.Empty;
        private Image _collapseImage;
        private Size _imageSize = new Size(11, 11);
        private Color _buttonColor = Color.Empty;
        private Image _expandImage;

        /// <summary>
        /// Makes a copy of the ExpandBoxStyle.
        /// </summary>
        /// <returns>The copy of the ExpandBoxStyle.</returns>
        public override object Clone()
        {
            // Base properties are copied one by one, so a property added to BackgroundStyle or to
            // this class must also be added here, in Reset and in IsStyleChanged.
            ExpandBoxStyle newExpandBoxStyle = new ExpandBoxStyle();

            //clone the BackgroundStyle
            newExpandBoxStyle.BackColor = this.BackColor;
            newExpandBoxStyle.BackFadeColor = this.BackFadeColor;
            newExpandBoxStyle.FillStyle = this.FillStyle;
            newExpandBoxStyle.Transparency = this.Transparency;
            newExpandBoxStyle.TransparencyLevel = this.TransparencyLevel;

            //ExpandBoxStyle
            newExpandBoxStyle.Alignment = _align;
            newExpandBoxStyle.BorderColor = _borderColor;
            newExpandBoxStyle.ButtonColor = _buttonColor;
            // Images are assigned by reference, so the copy and the original share the same Image
            // objects.
            newExpandBoxStyle.CollapseImage = _collapseImage;
            newExpandBoxStyle.ImageSize = _imageSize;
            newExpandBoxStyle.ExpandImage = _expandImage;
            return newExpandBoxStyle;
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
                this.ShouldSerializeButtonColor() ||
                this.ShouldSerializeImageSize() ||
                _align != VerticalAlignment.Center ||
                this._collapseImage != null ||
                this._expandImage != null;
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
            _buttonColor = Color.Empty;
            _collapseImage = null;
            _imageSize = new Size(11, 11);
            _expandImage = null;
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

        private void ResetImageSize()
        {
            this.ImageSize = new Size(11, 11);
        }

        private void ResetButtonColor()
        {
            this.ButtonColor = Color.Empty;
        }

        #endregion

        #region ShouldSerializeXXX方法

        private bool ShouldSerializeBorderColor()
        {
            return _borderColor != Color.Empty;
        }

        private bool ShouldSerializeImageSize()
        {
            return _imageSize != new Size(11, 11);
        }

        private bool ShouldSerializeButtonColor()
        {
            return _buttonColor != Color.Empty;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the position of expand box.
        /// </summary>
        [DefaultValue(VerticalAlignment.Center)]
        [Description("Determines the position of expand box within the object.")]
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
        /// Gets or sets the border color of expand box.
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
        /// Gets or sets the size of the expand box.
        /// </summary>
        public Size ImageSize
        {
            get
            {
                return _imageSize;
            }
            set
            {
                // A negative width or height is dropped silently, keeping the old size and raising
                // no event. Zero is accepted.
                if (_imageSize != value &&
                    value.Width >= 0 && value.Height >= 0)
                {
                    _imageSize = value;
                    OnStyleChanged(new StyleEventArgs(this, StyleAction.Update));
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of the plus and minus signs.
        /// </summary>
        public Color ButtonColor
        {
            get
            {
                return _buttonColor;
            }
            set
            {
                if (_buttonColor != value)
                {
                    _buttonColor = value;
                    OnStyleChanged(new StyleEventArgs(this));
                }
            }
        }

        /// <summary>
        /// Gets or sets the image used as the expand box of a collapsed node.
        /// </summary>
        [DefaultValue(null)]
        public Image CollapseImage
        {
            get
            {
                return _collapseImage;
            }
            set
            {
                // This compares references, so assigning a different Image object always raises
                // the event, even when its pixels are the same.
                if (_collapseImage != value)
                {
                    _collapseImage = value;
                    OnStyleChanged(new StyleEventArgs(this));
                }
            }
        }

        /// <summary>
        /// Gets or sets the image used as the expand box of an expanded node.
        /// </summary>
        [DefaultValue(null)]
        public Image ExpandImage
        {
            get
            {
                return _expandImage;
            }
            set
            {
                if (_expandImage != value)
                {
                    _expandImage = value;
                    OnStyleChanged(new StyleEventArgs(this));
                }
            }
        }

        #endregion
    }
}
