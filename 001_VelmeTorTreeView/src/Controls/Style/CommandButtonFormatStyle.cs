/*
 * Holds the layout settings for command buttons (corner shape, content size, spacing and
 * visibility) and reports each accepted edit through StyleChanged. Each property setter checks the
 * new value and only then stores it and raises an event with StyleAction.Update. Edits made inside
 * the owned BorderCornerShape reach listeners through OnBorderCornerChanged, which the
 * BorderCornerShape setter attaches to the current shape and detaches from the old one. The
 * private Reset and ShouldSerialize methods follow the naming pattern that component-model
 * property descriptors look up by reflection.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using VelmeTor.TreeView.Style;

namespace VelmeTor.TreeView.Controls.Style
{
    /// <summary>
    /// Defines the CommandButtonFormatStyle class.
    /// </summary>
    [TypeConverter(typeof(CommandButtonFormatStyleConverter))]
    public class CommandButtonFormatStyle : IDisposable, ICloneable
    {
        /// <summary>
        /// Never null after construction: the constructor assigns a shape and the setter ignores
        /// null, so Clone can call Clone on it directly.
        /// </summary>
        private BorderCornerShape _borderCornerShape;
        /// <summary>
        /// These defaults are repeated in Reset, ResetContentSize, ShouldSerializeContentSize and
        /// IsStyleChanged, so a new default has to be changed in all of them.
        /// </summary>
        private Size _contentSize = new Size(14, 14);
        private int _spacing = 2;
        private CommandButtonVisibility _visibility = CommandButtonVisibility.AlwaysVisible;
        /// <summary>
        /// Indicates the style is changed.
        /// </summary>
        public event StyleEventHandler StyleChanged;

        /// <summary>
        /// Initializes a new instance of the CommandButtonFormatStyle class.
        /// </summary>
        public CommandButtonFormatStyle()
        {
            // Assigning through the property instead of the field subscribes OnBorderCornerChanged
            // from the start; StyleChanged has no listeners yet, so the Update event raised here
            // reaches nobody.
            this.BorderCornerShape = new BorderCornerShape();
        }

        /// <summary>
        /// Makes a copy of the CommandButtonFormatStyle.
        /// </summary>
        /// <returns>The copy of the CommandButtonFormatStyle.</returns>
        public virtual object Clone()
        {
            CommandButtonFormatStyle newButtonFormat = new CommandButtonFormatStyle();
            // The shape is cloned, not shared, so each copy owns its own instance; the setter
            // detaches the copy from the shape its constructor made and attaches it to the clone.
            newButtonFormat.BorderCornerShape = (BorderCornerShape)this._borderCornerShape.Clone();
            newButtonFormat.ContentSize = _contentSize;
            newButtonFormat.Spacing = _spacing;
            newButtonFormat.Visibility = _visibility;
            return newButtonFormat;
        }

        #region IDisposable Members

        /// <summary>
        /// Release the style.
        /// </summary>
        public virtual void Dispose()
        {
            if (this._borderCornerShape != null)
            {
                // Removing a freshly created delegate works because delegates with the same target
                // and method compare equal.
                this._borderCornerShape.BorderCornerChanged -= new StyleEventHandler(OnBorderCornerChanged);
            }
        }

        #endregion

        /// <summary>
        /// Checks if the style is changed.
        /// </summary>
        /// <returns>true if it is changed; false otherwise.</returns>
        public virtual bool IsStyleChanged()
        {
            // True as soon as one setting differs from its default; for example Spacing set to 3
            // gives true with everything else untouched.
            return 
                this.ShouldSerializeBorderCornerShape() ||
                this.ShouldSerializeContentSize() ||
                this._spacing != 2 ||
                this._visibility != CommandButtonVisibility.AlwaysVisible;
        }

        /// <summary>
        /// Raise StyleChanged event.
        /// </summary>
        /// <param name="e">The StyleEventArgs.</param>
        protected void OnBorderCornerChanged(object sender, StyleEventArgs e)
        {
            // The inner event arguments are dropped and a new event is raised with this style as
            // source and StyleAction.Recreate, whatever action the shape reported.
            OnStyleChanged(new StyleEventArgs(this, StyleAction.Recreate));
        }

        /// <summary>
        /// Raise StyleChanged event.
        /// </summary>
        /// <param name="e">The StyleEventArgs.</param>
        protected virtual void OnStyleChanged(StyleEventArgs e)
        {
            // With no subscribers the change is not reported anywhere.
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
            // Only the shape goes through its setter, which rewires the handler and raises one
            // Update event; the other three fields are written directly and raise nothing.
            this.BorderCornerShape = new BorderCornerShape();
            _contentSize = new Size(14, 14);
            _spacing = 2;
            _visibility = CommandButtonVisibility.AlwaysVisible;
        }
        #region Reset方法

        private void ResetBorderCornerShape()
        {
            this.BorderCornerShape = new BorderCornerShape();
        }

        private void ResetContentSize()
        {
            this.ContentSize = new Size(14, 14);
        }

        #endregion

        #region ShouldSerializeXXX方法

        private bool ShouldSerializeBorderCornerShape()
        {
            // Defers to the shape's own check, so a freshly created default shape does not count
            // as a change.
            return _borderCornerShape != null && _borderCornerShape.IsBorderChanged();
        }

        private bool ShouldSerializeContentSize()
        {
            return _contentSize != new Size(14, 14);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the border corner shape on a command button.
        /// </summary>
        [
        Description("Specifies the shape of border corner of the button.")
        ]
        public BorderCornerShape BorderCornerShape
        {
            get { return _borderCornerShape; }
            set
            {
                // A null value is ignored without an event, which keeps the field non-null.
                if (value != null)
                {
                    if (_borderCornerShape != null)
                    {
                        // Detaching first stops the old shape from raising events on this style
                        // after it is replaced.
                        _borderCornerShape.BorderCornerChanged -= new StyleEventHandler(OnBorderCornerChanged);
                    }
                    _borderCornerShape = value;
                    if (_borderCornerShape != null)
                    {
                        _borderCornerShape.BorderCornerChanged += new StyleEventHandler(OnBorderCornerChanged);
                    }
                    // Raised on every non-null assignment, including assigning the same instance
                    // again.
                    OnStyleChanged(new StyleEventArgs(this,StyleAction.Update));
                }
            }
        }

        /// <summary>
        /// Gets or sets the size of button content.
        /// </summary>
        [
        Description("Specifies the size of the button content.")
        ]
        public Size ContentSize
        {
            get
            {
                return _contentSize;
            }
            set
            {
                // Zero width or height is accepted; a negative one is rejected silently, so new
                // Size(-1, 14) leaves 14x14 in place and raises no event.
                if (_contentSize != value &&
                    value.Width >= 0 && value.Height >= 0)
                {
                    _contentSize = value;
                    OnStyleChanged(new StyleEventArgs(this, StyleAction.Update));
                }
            }
        }

        /// <summary>
        /// Gets or sets the distance between buttons.
        /// </summary>
        [
        Description("Specifies the distance between buttons.")
        ]
        [DefaultValue(2)]
        public int Spacing
        {
            get
            {
                return _spacing;
            }
            set
            {
                // The range 0 to 255 is inclusive; setting 300 keeps the old value and raises no
                // event.
                if (_spacing != value &&
                    value >= 0 && value <= 255)
                {
                    _spacing = value;
                    OnStyleChanged(new StyleEventArgs(this, StyleAction.Update));
                }
            }
        }

        /// <summary>
        /// Gets or sets the visibility of command button.
        /// </summary>
        [
        DefaultValue(CommandButtonVisibility.AlwaysVisible),
        Description("Specifies at which case the button is visible.")
        ]
        public CommandButtonVisibility Visibility
        {
            get
            {
                return _visibility;
            }
            set
            {
                if (_visibility != value)
                {
                    _visibility = value;
                    OnStyleChanged(new StyleEventArgs(this, StyleAction.Update));
                }
            }
        }

        #endregion
    }
}
