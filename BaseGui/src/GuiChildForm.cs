namespace BaseGui {
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Threading;
    using DraveLia;

    /// <summary>
    /// Base class for child forms in a multi-form application
    /// </summary>
    public class GuiChildForm : Form {
        /// <summary>
        /// Null when built through the parameterless constructor; the follow-the-main-window
        /// behaviour is then never wired up.
        /// </summary>
        protected internal BaseGuiForm baseGuiForm;

        /// <summary>
        /// Constructor
        /// </summary>
        public GuiChildForm() : this(null) {
        }

        /// <summary>
        /// Constructor with a reference to the parent form
        /// </summary>
        /// <param name="baseGuiForm">Reference to parent form</param>
        public GuiChildForm(BaseGuiForm baseGuiForm) {
            this.baseGuiForm = baseGuiForm;

            // Both handlers subscribe only once and are removed when this form is disposed.
            if (baseGuiForm != null) {
                Font = baseGuiForm.Font;
                baseGuiForm.FormClosing += baseGuiForm_FormClosing;
                baseGuiForm.SizeChanged += baseGuiForm_SizeChanged;
            }
        }

        /// <summary>
        /// Override of Close that uses the form's Closing event (so any code in the
        /// form that handles the event is called) rather than just Dispose as the
        /// default implementation does.
        /// </summary>
        public new void Close() {
            if (IsDisposed)
                return;
            // Invoke blocks until the UI thread has run Close, so a caller on another thread sees
            // the form closed, or closing, on return.
            if (InvokeRequired) {
                CloseDelegate closeDelegate = Close;
                Invoke(closeDelegate);
            } else
                base.Close();
        }

        /// <summary>
        /// Detaches from the main window's events when this form is disposed
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && baseGuiForm != null) {
                baseGuiForm.FormClosing -= baseGuiForm_FormClosing;
                baseGuiForm.SizeChanged -= baseGuiForm_SizeChanged;
            }
            base.Dispose(disposing);
        }

        //------------------------------------------------------------------------
        /// <summary>
        /// Called from baseGuiForm_FormClosing to allow a form to prevent itself from being closed
        /// </summary>
        /// <returns>True if the form can be closed, otherwise false.</returns>
        //------------------------------------------------------------------------
        public virtual bool CanClose() { return true; }

        //------------------------------------------------------------------------
        /// <summary>
        /// Allows all child forms to close when the baseGuiForm closes. Also calls
        /// CanClose() to allow the form to signal it cannot close.
        /// </summary>
        //------------------------------------------------------------------------
        void baseGuiForm_FormClosing(object sender, FormClosingEventArgs e) {
            // Another subscriber has already cancelled the main window's close, so this child
            // stays open and CanClose is not consulted.
            if (e.Cancel)
                return;
            // Setting Cancel here stops the main window closing as well, not just this child.
            if (!CanClose()) {
                e.Cancel = true;
                return;
            }
            // When the main window only hides, its children stay open and KeepAlive is left
            // unchanged.
            if (baseGuiForm.HideOnClose)
                return;
            // KeepAlive is cleared before Close so handlers run during closing can tell this close
            // came from the main window.
            if (!IsDisposed)
                KeepAlive = false;
            Close();
        }

        //------------------------------------------------------------------------
        // Allows all child forms to minimise or restore when the baseGuiForm
        // minimises or restores.
        //------------------------------------------------------------------------
        void baseGuiForm_SizeChanged(object sender, EventArgs e) {
            // Maximized is ignored, so a maximised main window leaves each child in its current
            // state.
            if (baseGuiForm.WindowState == FormWindowState.Minimized)
                WindowState = FormWindowState.Minimized;
            else if (baseGuiForm.WindowState == FormWindowState.Normal)
                WindowState = FormWindowState.Normal;
        }
        //------------------------------------------------------------------------
        /// <summary>
        /// Puts the given text onto the Windows clipboard. Will attempt to do this
        /// twice, if it fails the first time.
        /// </summary>
        /// <param name="text">The text to copy to the clipboard</param>
        //------------------------------------------------------------------------
        protected void CopyToClipboard(string text) {
            try {   // next line throws snags for some reason (COMException, ExternalException or ThreadStateException) in Windows XP and Windows 7 but works always in Win10
                Clipboard.Clear();
                Clipboard.SetText(text);
            }
            catch (Exception) {
                // One short pause gives whatever holds the clipboard a chance to release it before
                // the single retry.
                Thread.Sleep(250);
                try {
                    Clipboard.Clear();
                    Clipboard.SetText(text);
                }
                catch (Exception) {
                    // After two failures the user is told and nothing is thrown to the caller.
                    MessageBox.Show("System clipboard could not be accessed.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
        /// <summary>
        /// Only cleared when the main window closes this child.
        /// </summary>
        internal bool KeepAlive = true;
        protected delegate void CloseDelegate();
    }
}
