/*
 * Holds an image, the rectangle it is placed in and an untyped owner reference. The constructor
 * sets all three once, and they are exposed read-only. Deriving from MarshalByRefObject lets
 * instances be used by reference across application domains.
 */
#region Using Directives

using System;
using System.Drawing;
using System.Drawing.Design;

#endregion

namespace VelmeTor.TreeView.Controls
{
    public class AnimImgObject : MarshalByRefObject
    {
        #region Fields

        private RectangleF _bounds;
        private Image _image;
        private object _parent;

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves bounds empty and both image and parent null.
        /// </summary>
        public AnimImgObject()
        {
        }

        public AnimImgObject(object parent, Image img, RectangleF bounds)
        {
            this._bounds = bounds;
            this._image = img;
            this._parent = parent;
        }
        #endregion

        #region Properties

        public RectangleF Bounds
        {
            get { return this._bounds; }
        }

        public Image Image
        {
            get { return this._image; }
        }

        public object Parent
        {
            get { return this._parent; }
        }

        #endregion
    }
}
