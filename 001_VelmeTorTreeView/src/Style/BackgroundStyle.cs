using System;
using System.ComponentModel;
using System.Drawing;

namespace VelmeTor.TreeView.Style
{
    /// <summary>
    /// Base of the colour styles: a back colour, a fade colour, the fill between them and a
    /// transparency. The defaults are Empty colours, BackwardVertical, 0 and Partial; the field
    /// initialisers, Reset and IsStyleChanged repeat them.
    /// </summary>
    public class BackgroundStyle : ICloneable, IDisposable
    {
        /// <summary>
        /// Occurs when a property of the style changes.
        /// </summary>
        public event StyleEventHandler StyleChanged;

        private Color _backColor = Color.Empty;
        private Color _backFadeColor = Color.Empty;
        private FillStyle _fillStyle = FillStyle.BackwardVertical;
        private int _transparency = 0;
        private TransparencyLevel _transparencyLevel = TransparencyLevel.Partial;

        /// <summary>
        /// Makes a copy of the BackgroundStyle.
        /// </summary>
        /// <returns>The copy of the BackgroundStyle.</returns>
        public virtual object Clone()
        {
            BackgroundStyle newStyle = new BackgroundStyle();
            newStyle.BackColor = _backColor;
            newStyle.BackFadeColor = _backFadeColor;
            newStyle.FillStyle = _fillStyle;
            newStyle.Transparency = _transparency;
            newStyle.TransparencyLevel = _transparencyLevel;
            return newStyle;
        }

        /// <summary>
        /// Releases the style.
        /// </summary>
        public virtual void Dispose()
        {
        }

        /// <summary>
        /// Checks if the style is changed.
        /// </summary>
        /// <returns>true if it is changed; false otherwise.</returns>
        public virtual bool IsStyleChanged()
        {
            return this.ShouldSerializeBackColor() ||
                this.ShouldSerializeBackFadeColor() ||
                _fillStyle != FillStyle.BackwardVertical ||
                _transparency != 0 ||
                _transparencyLevel != TransparencyLevel.Partial;
        }

        /// <summary>
        /// Raises the StyleChanged event.
        /// </summary>
        /// <param name="e">The StyleEventArgs.</param>
        protected virtual void OnStyleChanged(StyleEventArgs e)
        {
            if (StyleChanged != null)
            {
                StyleChanged(this, e);
            }
        }

        /// <summary>
        /// Restores the style to its default state.
        /// </summary>
        public virtual void Reset()
        {
            // Fields are written directly, so a reset raises no StyleChanged.
            _backColor = Color.Empty;
            _backFadeColor = Color.Empty;
            _fillStyle = FillStyle.BackwardVertical;
            _transparency = 0;
            _transparencyLevel = TransparencyLevel.Partial;
        }

        private void ResetBackColor()
        {
            this.BackColor = Color.Empty;
        }

        private void ResetBackFadeColor()
        {
            this.BackFadeColor = Color.Empty;
        }

        private bool ShouldSerializeBackColor()
        {
            return _backColor != Color.Empty;
        }

        private bool ShouldSerializeBackFadeColor()
        {
            return _backFadeColor != Color.Empty;
        }

        /// <summary>
        /// Gets or sets the background color.
        /// </summary>
        public Color BackColor
        {
            get
            {
                return _backColor;
            }
            set
            {
                if (_backColor != value)
                {
                    _backColor = value;
                    OnStyleChanged(new StyleEventArgs(this));
                }
            }
        }

        /// <summary>
        /// Gets or sets the second color of a gradient fill.
        /// </summary>
        public Color BackFadeColor
        {
            get
            {
                return _backFadeColor;
            }
            set
            {
                if (_backFadeColor != value)
                {
                    _backFadeColor = value;
                    OnStyleChanged(new StyleEventArgs(this));
                }
            }
        }

        /// <summary>
        /// Gets or sets how the background is filled.
        /// </summary>
        [DefaultValue(FillStyle.BackwardVertical)]
        public FillStyle FillStyle
        {
            get
            {
                return _fillStyle;
            }
            set
            {
                if (_fillStyle != value)
                {
                    _fillStyle = value;
                    OnStyleChanged(new StyleEventArgs(this));
                }
            }
        }

        /// <summary>
        /// Gets or sets the transparency in percent.
        /// </summary>
        [DefaultValue(0)]
        public int Transparency
        {
            get
            {
                return _transparency;
            }
            set
            {
                // Only values from 0 to 100 are accepted; anything else is ignored silently.
                if (_transparency != value && value >= 0 && value <= 100)
                {
                    _transparency = value;
                    OnStyleChanged(new StyleEventArgs(this));
                }
            }
        }

        /// <summary>
        /// Gets or sets what the transparency applies to.
        /// </summary>
        [DefaultValue(TransparencyLevel.Partial)]
        public TransparencyLevel TransparencyLevel
        {
            get
            {
                return _transparencyLevel;
            }
            set
            {
                if (_transparencyLevel != value)
                {
                    _transparencyLevel = value;
                    OnStyleChanged(new StyleEventArgs(this));
                }
            }
        }
    }
}
