using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VelmeTor.TreeView.Containers.Style
{

    using VelmeTor.TreeView.Style;

    /// <summary>
    /// Adds a border colour and padding to BackgroundStyle. Padding defaults to 2 on every side,
    /// and the field initialiser, Reset, ResetPadding and ShouldSerializePadding must agree on that
    /// value.
    /// </summary>
    [TypeConverter(typeof(TabStripStyleConverter))]
    public class TabStripStyle : BackgroundStyle
    {
        #region Members
        Color _borderColor = Color.Empty;
        Padding _padding = new Padding(2);
        #endregion

        #region Implementation
        #region Methods

        /// <summary>
        /// Creates a new TabStripStyle instance that is a copy of the current instance.
        /// </summary>
        public override object Clone()
        {
            TabStripStyle style = new TabStripStyle();
            style.BackColor = BackColor;
            style.BackFadeColor = BackFadeColor;
            style.FillStyle = FillStyle;
            style.Transparency = Transparency;
            style.TransparencyLevel = TransparencyLevel;
            style.BorderColor = _borderColor;
            style.Padding = _padding;
            return style;
        }

        /// <summary>
        /// Determines whether style has user changes or not.
        /// </summary>
        public override bool IsStyleChanged()
        {
            return base.IsStyleChanged() || ShouldSerializeBorderColor() || ShouldSerializePadding();
        }

        public override void Reset()
        {
            // Base defaults are restored first. The two fields here are then written directly, so
            // this part raises no StyleChanged.
            base.Reset();
            _borderColor = Color.Empty;
            _padding = new Padding(2);
        }

        private void ResetBorderColor()
        {
            BorderColor = Color.Empty;
        }

        private void ResetPadding()
        {
            Padding = new Padding(2);
        }

        private bool ShouldSerializeBorderColor()
        {
            return _borderColor != Color.Empty;
        }

        private bool ShouldSerializePadding()
        {
            // Compares with 2 on all sides rather than Padding.Empty, so only a non-default
            // padding is written to form code.
            return !_padding.Equals(new Padding(2));
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the border color of the tab strip which may be visible only on the button 
        /// and tooltip pop-up in addition to their respective borders. Set transparent to invisible.
        /// </summary>
        public Color BorderColor
        {
            get { return _borderColor; }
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
        /// Gets or sets padding within the section.
        /// </summary>
        public Padding Padding
        {
            get { return _padding; }
            set
            {
                // Values with a negative side are ignored without raising an event.
                if (value.Left >= 0 && value.Top >= 0 && value.Right >= 0 && value.Bottom >= 0)
                {
                    _padding = value;
                    OnStyleChanged(new StyleEventArgs(this, StyleAction.Update));
                }
            }
        }

        #endregion
        #endregion
    }
}
