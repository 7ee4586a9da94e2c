using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;


namespace VelmeTor.TreeView.Controls
{
    /// <summary>
	/// Represents a separator of a tool strip
	/// </summary>
    [TypeConverter(typeof(ToolSeparatorConverter))]
    public class ToolSeparator : ToolItemBase
    {
        #region Constructors (2) 

        /// <summary>
		/// Initializes a new instance of the <see cref="ToolSeparator"/> class
		/// </summary>
		public ToolSeparator()
            : base()
        {
            // Initialize has no body here. The base constructor has already created the fade
            // timer.
            Initialize();
        }

        /// <summary>
		/// Initializes a new instance of the <see cref="ToolSeparator"/> class
		/// </summary>
        /// <param name="text">The text of the separator</param>
		public ToolSeparator(string text)
            : base(text)
        {
            Initialize();
        }

        #endregion Constructors 

        #region Methods (2) 

        // Public Methods (1) 

        /// <summary>
        /// Creates a new instance of this tool strip button
        /// </summary>
        /// <remarks>This method will only clone the basics of the original tool separator. The other members of the tool separator will be uniquely generated and therefore will not be copied.</remarks>
        /// <returns>A object that represents the new instance of this tool strip button</returns>
        public override object Clone()
        {
            // Only the shared base properties are copied. A separator has no image or link state,
            // and the new instance gets its own timer.
            ToolSeparator separator = new ToolSeparator();
            separator.Alignment = this.Alignment;
            separator.ContentSize = this.ContentSize;
            separator.Enabled = this.Enabled;
            separator.Key = this.Key;
            separator.Size = this.Size;
            separator.Tag = this.Tag;
            separator.TagString = this.TagString;
            separator.Text = this.Text;
            separator.ToolTip = this.ToolTip;
            separator.Visible = this.Visible;
            return separator;
        }

        // Private Methods (1) 

        /// <summary>
		/// Initializes the tool strip separator
		/// </summary>
        private void Initialize()
        {
        }

        #endregion Methods 

        #region Properties (1) 

        /// <summary>
        /// Gets the type of tool item.
        /// </summary>
        public override ToolItemType ItemType
        {
            get
            {
                return ToolItemType.Separator;
            }
        }

        #endregion Properties 
    }
}
