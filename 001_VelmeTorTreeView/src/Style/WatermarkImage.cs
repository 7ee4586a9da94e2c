using System.ComponentModel;
using System.Drawing;

namespace VelmeTor.TreeView.Style
{
    /// <summary>
    /// An image drawn faded behind the content of a list: its alpha (0 to 255, half transparent by
    /// default), alignment (BottomRight by default) and size (Empty keeps the image's own size).
    /// </summary>
    public class WatermarkImage
    {
        private int _alpha = 128;
        private Image _image;
        private ContentAlignment _imageAlign = ContentAlignment.BottomRight;
        private Size _imageSize = Size.Empty;

        /// <summary>
        /// Occurs when a property of the watermark changes.
        /// </summary>
        public event StyleEventHandler WatermarkImageChanged;

        /// <summary>
        /// Raises the WatermarkImageChanged event.
        /// </summary>
        /// <param name="e">The StyleEventArgs.</param>
        protected virtual void OnWatermarkImageChanged(StyleEventArgs e)
        {
            if (WatermarkImageChanged != null)
            {
                WatermarkImageChanged(this, e);
            }
        }

        /// <summary>
        /// Restores the watermark to its default state and raises WatermarkImageChanged once.
        /// </summary>
        public void Reset()
        {
            _alpha = 128;
            _image = null;
            _imageAlign = ContentAlignment.BottomRight;
            _imageSize = Size.Empty;
            OnWatermarkImageChanged(new StyleEventArgs(this));
        }

        private bool ShouldSerializeImageSize()
        {
            return _imageSize != Size.Empty;
        }

        /// <summary>
        /// Gets or sets the opacity of the image, from 0 (invisible) to 255 (opaque).
        /// </summary>
        [DefaultValue(128)]
        public int Alpha
        {
            get
            {
                return _alpha;
            }
            set
            {
                // Values outside 0 to 255 are ignored silently.
                if (_alpha != value && value >= 0 && value <= 255)
                {
                    _alpha = value;
                    OnWatermarkImageChanged(new StyleEventArgs(this));
                }
            }
        }

        /// <summary>
        /// Gets or sets the watermark image.
        /// </summary>
        [DefaultValue(null)]
        public Image Image
        {
            get
            {
                return _image;
            }
            set
            {
                if (_image != value)
                {
                    _image = value;
                    OnWatermarkImageChanged(new StyleEventArgs(this));
                }
            }
        }

        /// <summary>
        /// Gets or sets the position of the image; it keeps a 5 pixel margin from the edges.
        /// </summary>
        [DefaultValue(ContentAlignment.BottomRight)]
        public ContentAlignment ImageAlign
        {
            get
            {
                return _imageAlign;
            }
            set
            {
                if (_imageAlign != value)
                {
                    _imageAlign = value;
                    OnWatermarkImageChanged(new StyleEventArgs(this));
                }
            }
        }

        /// <summary>
        /// Gets or sets the size the image is scaled to; Empty keeps the image's own size.
        /// </summary>
        public Size ImageSize
        {
            get
            {
                return _imageSize;
            }
            set
            {
                if (_imageSize != value)
                {
                    _imageSize = value;
                    OnWatermarkImageChanged(new StyleEventArgs(this));
                }
            }
        }
    }
}
