using System;
using VelmeTor.TreeView.Style;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;


namespace VelmeTor.TreeView.Controls.Style
{
    /// <summary>
    /// Defines the ControlStripStyle class.
    /// </summary>
    [TypeConverter(typeof(ControlStripStyleConverter))]
    public class ControlStripStyle : BackgroundStyle
    {
        /// <summary>
        /// The defaults are an empty border colour and a padding of 2 on every side. Reset and the
        /// ShouldSerialize methods repeat them.
        /// </summary>
        private Color _borderColor = Color.Empty;
        private Padding _padding = new Padding(2);

        /// <summary>
        /// Makes a copy of the ControlStripStyle.
        /// </summary>
        /// <returns>The copy of the ControlStripStyle.</returns>
        public override object Clone()
        {
            // Base properties are copied one by one, so a property added to BackgroundStyle or
            // here must be added to this list. Padding is a struct and is copied by value.
            ControlStripStyle newControlStripStyle = new ControlStripStyle();

            //clone the BackgroundStyle
            newControlStripStyle.BackColor = this.BackColor;
            newControlStripStyle.BackFadeColor = this.BackFadeColor;
            newControlStripStyle.FillStyle = this.FillStyle;
            newControlStripStyle.Transparency = this.Transparency;
            newControlStripStyle.TransparencyLevel = this.TransparencyLevel;

            //ControlStripStyle
            newControlStripStyle.BorderColor = _borderColor;
            newControlStripStyle.Padding = _padding;
            return newControlStripStyle;
        }

        /// <summary>
        /// Checks if the style is changed.
        /// </summary>
        /// <returns>true if it is changed; false otherwise.</returns>
        public override bool IsStyleChanged()
        {
            return base.IsStyleChanged() ||
                this.ShouldSerializeBorderColor() ||
                this.ShouldSerializePadding();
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
            _padding = new Padding(2);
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

        private void ResetPadding()
        {
            this.Padding = new Padding(2);
        }

        #endregion

        #region ShouldSerializeXXX方法

        private bool ShouldSerializeBorderColor()
        {
            return this.BorderColor != Color.Empty;
        }

        private bool ShouldSerializePadding()
        {
            // All four sides must equal 2 to count as default. For example, Padding(2, 2, 2, 3) is
            // serialized.
            return !this.Padding.Equals(new Padding(2));
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the border color of conrtol strip.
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
        /// Gets or sets the padding of control strip.
        /// </summary>
        public Padding Padding
        {
            get
            {
                return _padding;
            }
            set
            {
                // A value with any negative side is rejected as a whole. There is no equality
                // check, so every accepted value raises StyleChanged, even one equal to the
                // current padding.
                if (value.Left >= 0 && value.Top >= 0 &&
                    value.Right >= 0 && value.Bottom >= 0)
                {
                    _padding = value;
                    OnStyleChanged(new StyleEventArgs(this, StyleAction.Update));
                }
            }
        }

        #endregion
    }
}
