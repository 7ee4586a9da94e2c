/*
 * Shows a busy indicator form on its own thread while the caller keeps working. The constructor
 * starts ThreadStartMethod through the delegate's BeginInvoke. That method builds a
 * BackgroundThreadForm centered on the given area and runs a message loop for it. The two events
 * are the only link to the form: its timer polls CloseEvent to close itself and UpdateEvent to
 * repaint, and every Progress change signals UpdateEvent. Dispose signals close and blocks until
 * the form's thread has finished.
 */
namespace VelmeTor.TreeView.Tree {
    using VelmeTor.TreeView.Style;
    using VelmeTor.TreeView.Tree;
    using System;
    using System.Drawing;
    using System.Security.Permissions;
    using System.Threading;
    using System.Windows.Forms;

    internal class BackgroundThread : IDisposable {
        private ManualResetEvent _closeEvent;
        private int _progress;
        private bool _showProgress;
        private BackgroundProcessStyle _style;
        private ManualResetEvent _updateEvent;
        private bool _useTheme;
        private ThreadStart activeThread;
        private System.IAsyncResult threadResult;
        private VisualStyle _visualStyle = VisualStyle.Vista;
        private Rectangle parentArea = Rectangle.Empty;

        /// <summary>
        /// The events exist before BeginInvoke because the new thread uses them at once.
        /// UpdateEvent starts signaled, so the form's first timer tick repaints.
        /// </summary>
        internal BackgroundThread(Rectangle rect, BackgroundProcessStyle style, bool showProgress) {
            this.parentArea = rect;
            this._style = style;
            this._showProgress = showProgress;
            this.activeThread = new ThreadStart(this.ThreadStartMethod);
            this._closeEvent = new ManualResetEvent(false);
            this._updateEvent = new ManualResetEvent(true);
            this.threadResult = this.activeThread.BeginInvoke(null, null);
        }

        /// <summary>
        /// CloseEvent must be set before EndInvoke; otherwise the form never closes and EndInvoke
        /// waits forever. Clearing threadResult makes a second call do nothing.
        /// </summary>
        public void Dispose() {
            if (this.threadResult != null) {
                this._closeEvent.Set();
                this.activeThread.EndInvoke(this.threadResult);
                this.threadResult = null;
            }
        }

        private void ThreadStartMethod() {
            BackgroundThreadForm form = new BackgroundThreadForm(this, this._style);
            form.UseTheme = this._useTheme;
            form.VisualStyle = this._visualStyle;
            // Centers the form over parentArea. For example, X 100, width 400 and display width
            // 200 give 100 + (400 - 200) / 2 = 200.
            form.Location = new Point(this.parentArea.X + ((this.parentArea.Width - form.DisplaySize.Width) / 2), this.parentArea.Y + ((this.parentArea.Height - form.DisplaySize.Height) / 2));
            form.Bounds = new Rectangle(form.Location, new Size(2, 2));
            // If CloseEvent is set within 250 ms, the form is never shown, so short operations
            // show no indicator. Otherwise the form takes its full size and makes its back color
            // transparent, and Application.Run blocks until the form's timer closes it.
            if (!this._closeEvent.WaitOne(250, false)) {
                form.Size = form.DisplaySize;
                form.TransparencyKey = form.BackColor;
                Application.Run(form);
            }
        }

        public ManualResetEvent CloseEvent {
            get {
                return this._closeEvent;
            }
        }

        public int Progress {
            get {
                return this._progress;
            }
            set {
                // Only a changed value signals UpdateEvent and so triggers a repaint.
                if (this._progress != value) {
                    this._progress = value;
                    this._updateEvent.Set();
                }
            }
        }

        internal bool ShowProgress {
            get {
                return this._showProgress;
            }
        }

        public BackgroundProcessStyle Style {
            get {
                return this._style;
            }
            set {
                if (this._style != value) {
                    this._style = value;
                }
            }
        }

        public ManualResetEvent UpdateEvent {
            get {
                return this._updateEvent;
            }
        }

        public bool UseTheme {
            get {
                return this._useTheme;
            }
            set {
                if (this._useTheme != value) {
                    this._useTheme = value;
                }
            }
        }

        public VisualStyle VisualStyle {
            get {
                return this._visualStyle;
            }
            set {
                if (this._visualStyle != value) {
                    this._visualStyle = value;
                }
            }
        }
    }
}
