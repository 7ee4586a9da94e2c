using System;

namespace VelmeTor.TreeView.Style
{
    /// <summary>
    /// Represents the method that will handle the StyleChanged event of a style.
    /// </summary>
    public delegate void StyleEventHandler(object sender, StyleEventArgs e);

    /// <summary>
    /// Provides data for the StyleChanged event of a style.
    /// </summary>
    public class StyleEventArgs : EventArgs
    {
        /// <summary>Indicates what the owner has to do.</summary>
        private StyleAction _action;
        /// <summary>The style that changed.</summary>
        private object _object;

        /// <summary>Initializes a new instance of the StyleEventArgs class with the specified style.</summary>
        /// <param name="value">The style that changed.</param>
        public StyleEventArgs(object value)
        {
            // Colour and image changes pass no action: the owner only has to repaint.
            _action = StyleAction.Repaint;
            _object = value;
        }

        /// <summary>Initializes a new instance of the StyleEventArgs class with the specified style and action.</summary>
        /// <param name="value">The style that changed.</param>
        /// <param name="action">Indicates what the owner has to do.</param>
        public StyleEventArgs(object value, StyleAction action)
        {
            _action = action;
            _object = value;
        }

        /// <summary>
        /// Gets the indicator for the operation to do.
        /// </summary>
        public StyleAction Action
        {
            get { return _action; }
        }
    }
}
