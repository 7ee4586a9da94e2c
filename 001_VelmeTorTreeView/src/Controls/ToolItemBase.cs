using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Windows.Forms;


namespace VelmeTor.TreeView.Controls
{
    /// <summary>
	/// Abstract class representing a tool item
	/// </summary>
	public abstract class ToolItemBase : ObjectBase
    {
        #region Events

        /// <summary>
		/// Raised when the alignment of the tool item is changed
		/// </summary>
		public event UpdateEventHandler AlignmentChanged;

        /// <summary>
        /// Raised when the fading effect value is changed
        /// </summary>
        public event EventHandler FadingChanged;

        #endregion

        #region Fields (17) 

        /// <summary>
        /// Alignment changes go through the property setter so the parent is re-laid out and
        /// AlignmentChanged fires; writing this field directly skips both.
        /// </summary>
        private ToolItemAlignment _alignment;
        private Rectangle _bounds;
        private Size _contentSize;
        /// <summary>
        /// Starting increment of 25 matches FadingSpeed.VerySlow in SetFadeIncValue, so an item
        /// fades at that speed until a speed is set.
        /// </summary>
        private int _fadeIncrement = 25;
        /// <summary>
        /// -1 marks "no fade in progress"; the FadeValue setter clamps every write to the range -1
        /// to 255.
        /// </summary>
        private int _fadeValue = -1;
        private Size _size;
        protected string _toolTip = string.Empty;
        private Timer fadeTimer;

        #endregion Fields 

        #region Constructors (2) 

        /// <summary>
		/// Initializes a new instance of the <see cref="ToolItemBase"/> class
		/// </summary>
		public ToolItemBase()
            : base()
        {
            // Bounds and sizes start empty and are filled in later by whatever lays out the parent
            // tool strip.
            _bounds = Rectangle.Empty;
            _contentSize = Size.Empty;
            _size = Size.Empty;
            // Initialize must run in every constructor, because StartFading and ProcessFading use
            // fadeTimer without a null check.
            Initialize();
        }

        /// <summary>
		/// Initializes a new instance of the <see cref="ToolItemBase"/> class
		/// </summary>
        /// <param name="text">The text of the tool item</param>
		public ToolItemBase(string text)
            : base(text)
        {
            _bounds = Rectangle.Empty;
            _contentSize = Size.Empty;
            _size = Size.Empty;
            Initialize();
        }

        #endregion Constructors 

        #region Methods (13) 

        // Public Methods (6) 

        /// <summary>
        /// Disposes the resources used by the tool item
        /// </summary>
        public override void Dispose()
        {
            // Detaching Tick stops the timer from calling back into an item that has been
            // disposed.
            if (fadeTimer != null)
            {
                fadeTimer.Tick -= new EventHandler(fadeTimer_Tick);
            }
            base.Dispose();
        }

        /// <summary>
        /// Gets the fade value of the tool item
        /// </summary>
        /// <returns></returns>
        public int GetFadeValue()
        {
            return this.FadeValue;
        }

        /// <summary>
        /// Specifies the fading effect increment value.
        /// </summary>
        /// <param name="value">The fade increment value</param>
        public void SetFadeIncrementValue(FadingSpeed value)
        {
            SetFadeIncValue(value);
        }

        /// <summary>
		/// Starts the fading effect
		/// </summary>
        /// <remarks>The fading effect can only be gradually applied when the parent control's fading effect is enabled.</remarks>
        public void StartFadingEffect()
        {
            StartFading();
        }

        // Private Methods (5) 

        /// <summary>
        /// Handles the tick event of the fade timer
        /// </summary>
        /// <param name="sender">The control that raised the event</param>
        /// <param name="e">An EventArgs object that holds the event data</param>
        private void fadeTimer_Tick(object sender, EventArgs e)
        {
            ProcessFading();
        }

        /// <summary>
		/// Initializes the tool item
		/// </summary>
        private void Initialize()
        {
            //Create and initialize the timer
            fadeTimer = new Timer();
            fadeTimer.Tick += new EventHandler(fadeTimer_Tick);
            // One tick every 50 ms. At the default increment of 25, a fade from 0 to 255 takes 11
            // ticks, about 550 ms.
            fadeTimer.Interval = 50;
            fadeTimer.Enabled = false;
        }

        /// <summary>
		/// Raises the AlignmentChanged event
		/// </summary>
		/// <param name="e">An UpdateEventArgs</param>
		protected virtual void OnAlignmentChanged(UpdateEventArgs e)
        {
            if (AlignmentChanged != null)
            {
                AlignmentChanged(this, e);
            }
        }

        /// <summary>
        /// Raises the FadingChanged event
        /// </summary>
        /// <param name="sender">The object that raised the event</param>
        /// <param name="e">An EventArgs that holds the event data</param>
        protected void OnFadingChanged(object sender, EventArgs e)
        {
            if (FadingChanged != null)
            {
                FadingChanged(this, e);
            }
        }

        /// <summary>
        /// Applies the fade out effect to the tool item
        /// </summary>
        private void ProcessFading()
        {
            // The event is raised before FadeValue is advanced, so handlers see the value of the
            // current step, not the next one.
            if (FadeValue < 255)
            {
                OnFadingChanged(this, EventArgs.Empty);
                this.FadeValue += _fadeIncrement;
            }
            else
            {
                // The last tick sets 255 so handlers see a finished fade once; then the value goes
                // back to -1 and the timer stops until StartFading runs again.
                FadeValue = 255; //Treat as though full opacity
                OnFadingChanged(this, EventArgs.Empty);
                FadeValue = -1; //Change it to default opacity
                fadeTimer.Stop();
                fadeTimer.Enabled = false;
            }
        }

        /// <summary>
        /// Repaints the parent tool strip
        /// </summary>
        /// <param name="onlyItemBounds">Determines whether to repaint the only tool item area or the whole area</param>
        protected virtual void RepaintParent(bool onlyItemBounds)
        {
        }

        /// <summary>
        /// Specifies the fading effect increment value.
        /// </summary>
        /// <param name="value">The opacity value the increment is based on</param>
        private void SetFadeIncrementValue(int value)
        {
            // This int overload is private and maps an opacity to an increment, unlike the public
            // FadingSpeed overload.
            SetFadeIncValue(value);
        }

        /// <summary>
        /// Specifies the fading speed value
        /// </summary>
        /// <param name="value">The fade speed value</param>
        private void SetFadeIncValue(FadingSpeed value)
        {
            switch(value)
            {
                case FadingSpeed.VerySlow: _fadeIncrement = 25; break;
                case FadingSpeed.Slow: _fadeIncrement = 50; break;
                // The default case sits between Slow and Fast, so any FadingSpeed value not listed
                // here gets an increment of 75.
                default: _fadeIncrement = 75; break;
                case FadingSpeed.Fast: _fadeIncrement = 100; break;
                case FadingSpeed.VeryFast: _fadeIncrement = 125; break;
            }
        }

        /// <summary>
        /// Specifies the fading speed value
        /// </summary>
        /// <param name="value">The fade speed value</param>
        private void SetFadeIncValue(int value)
        {
            // Choose a proper increment, based on the Opacity Value
            // So, we can have smooth fading effect
            //(synced with Opacity)

            if (value < 32)
            {
                // Increments grow by 5 for every band of 32 opacity values. For example, an
                // opacity of 100 falls in the band below 128 and gives 20.
                _fadeIncrement = 5;
            }
            else if (value < 64)
            {
                _fadeIncrement = 10;
            }

            else if (value < 96)
            {
                _fadeIncrement = 15;
            }

            else if (value < 128)
            {
                _fadeIncrement = 20;
            }

            else if (value < 160)
            {
                _fadeIncrement = 25;
            }

            else if (value < 192)
            {
                _fadeIncrement = 30;
            }

            else if (value < 224)
            {
                _fadeIncrement = 35;
            }

            else if (value < 255)
            {
                _fadeIncrement = 40;
            }

            else
            {
                // An opacity of 255 or more falls back to the smallest increment, 5, the same as
                // the lowest band.
                _fadeIncrement = 5;
            }
        }

        /// <summary>
		/// Starts fading the tool item
		/// </summary>
        private void StartFading()
        {
            // Calling this while a fade is already running does nothing, so repeated calls do not
            // restart or speed up the fade.
            if (!fadeTimer.Enabled)
            {
                fadeTimer.Start();
                fadeTimer.Enabled = true;
                // The first step runs at once instead of waiting 50 ms for the first tick.
                ProcessFading();
            }
        }

        #endregion Methods 

        #region Properties (7) 

        /// <summary>
        /// Determines how tool item is aligned in parent control.
        /// </summary>
        [DefaultValue(ToolItemAlignment.Default), Category("Layout"), Description("Determines how tool item is aligned in parent control.")]
        public ToolItemAlignment Alignment
        {
            get
            {
                return _alignment;
            }
            set
            {
                // Assigning the same value again skips the parent update and raises no event.
                if (_alignment != value)
                {
                    _alignment = value;
                    this.UpdateParent();
                    this.OnAlignmentChanged(new UpdateEventArgs(value, ActionType.Update));
                }
            }
        }

        /// <summary>
        /// Gets or sets the tool item's bounds
        /// </summary>
        [Browsable(false), Category("Layout")]
        public virtual Rectangle Bounds
        {
            get
            {
                return _bounds;
            }
            set
            {
                _bounds = value;
            }
        }

        /// <summary>
        /// Gets or sets the tool item's content size
        /// </summary>
        [Browsable(false), Category("Layout")]
        public Size ContentSize
        {
            get
            {
                return _contentSize;
            }
            set
            {
                _contentSize = value;
            }
        }

        /// <summary>
		/// Gets or sets the fade value of the tool item when the mouse is over the tool item
		/// </summary>
		protected int FadeValue
        {
            get
            {
                return _fadeValue;
            }
            set
            {
                // Values below -1 are clamped to -1 and values above 255 to 255, so FadeValue
                // stays in that range.
                if (value < -1) value = -1; //Fully visible
                else if (value > 255) value = 255; //Fully transparent
                _fadeValue = value;
            }
        }

        /// <summary>
        /// Gets the type of tool item.
        /// </summary>
        [DefaultValue(""), Browsable(false), Description("Gets the type of tool item."), Category("Behavior")]
        public virtual ToolItemType ItemType
        {
            get
            {
                // Every item reports Button unless a subclass overrides this.
                return ToolItemType.Button;
            }
        }

        /// <summary>
        /// Gets or sets the tool item's size
        /// </summary>
        [Browsable(false), Category("Layout")]
        public Size Size
        {
            get
            {
                return _size;
            }
            set
            {
                _size = value;
            }
        }

        /// <summary>
        /// Gets or sets the item's tooltip text.
        /// </summary>
        [DefaultValue(""), Description("Gets or sets the item's tooltip text."), Category("Behavior")]
        internal string ToolTip
        {
            get
            {
                // ToolTip is internal, so only code in this assembly can set it. Clone copies it
                // for that reason.
                return _toolTip;
            }
            set
            {
                _toolTip = value;
            }
        }

        #endregion Properties 
    }
}
