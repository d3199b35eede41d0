/*
 * Shows a modal OK/Cancel, Yes/No or OK question unless a registry DWORD under HKEY_CURRENT_USER
 * says it was ticked before. Both Show overloads adjust the buttons and texts and then call Ask.
 * Ask reads the value, shows the dialog, and writes 1 when the box is ticked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace DraveLia
{
    /// <summary>
    /// A message box with a "don't ask again" check box. Ticking it stores 1 in a registry value
    /// under HKEY_CURRENT_USER; while that value is set, Show returns resultIfRegistrySet without
    /// asking.
    /// </summary>
    public class MessageBoxCheck : Form
    {
        /// <summary>
        /// Returned instead of showing the dialog while the registry value is non-zero.
        /// </summary>
        public DialogResult resultIfRegistrySet = DialogResult.OK;
        /// <summary>
        /// Multiply the dialog's size, for long texts.
        /// </summary>
        public float heightScale = 1, widthScale = 1;
        public Button okButton = new Button();
        public Button cancelButton = new Button();
        private Label textLabel = new Label();
        private CheckBox checkBox = new CheckBox();
        private PictureBox iconBox = new PictureBox();

        public MessageBoxCheck()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(380, 150);
            iconBox.SetBounds(12, 12, 32, 32);
            textLabel.SetBounds(56, 12, 312, 72);
            // The label and check box are anchored, so they stretch when Ask scales ClientSize and
            // the buttons stay at the bottom right.
            textLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            checkBox.SetBounds(12, 90, 356, 20);
            checkBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            checkBox.Text = "Don't ask me this again";
            okButton.SetBounds(212, 116, 75, 24);
            cancelButton.SetBounds(293, 116, 75, 24);
            okButton.Anchor = cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            okButton.Text = "OK";
            cancelButton.Text = "Cancel";
            okButton.DialogResult = DialogResult.OK;
            cancelButton.DialogResult = DialogResult.Cancel;
            AcceptButton = okButton;
            CancelButton = cancelButton;
            Controls.AddRange(new Control[] { iconBox, textLabel, checkBox, okButton, cancelButton });
        }

        public MessageBoxCheck(Font font)
            : this()
        {
            if (font != null)
                Font = font;
        }

        /// <summary>
        /// OK/Cancel question: key is the registry path under HKEY_CURRENT_USER, caption is the
        /// title and the value name, checkText the check box's text (kept as is when empty).
        /// </summary>
        public DialogResult Show(string key, string caption, string checkText, string text, IWin32Window owner)
        {
            if (!string.IsNullOrEmpty(checkText))
                checkBox.Text = checkText;
            // The caption doubles as the registry value name, so two questions under one key need
            // different captions.
            return Ask(owner, key, caption, text, caption, MessageBoxIcon.Question);
        }

        /// <summary>
        /// Like MessageBox.Show, with the registry value named value under key; result is
        /// returned without asking once the box has been ticked.
        /// </summary>
        public DialogResult Show(string key, string value, DialogResult result, string checkText, string text, string caption,
            MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            resultIfRegistrySet = result;
            checkBox.Text = checkText;
            if (buttons == MessageBoxButtons.YesNo)
            {
                okButton.Text = "Yes";
                cancelButton.Text = "No";
                okButton.DialogResult = DialogResult.Yes;
                cancelButton.DialogResult = DialogResult.No;
            }
            else if (buttons == MessageBoxButtons.OK)
                cancelButton.Visible = false;
            // Focusing the second button means that pressing Enter clicks it rather than the
            // accept button.
            if (defaultButton == MessageBoxDefaultButton.Button2)
                ActiveControl = cancelButton;
            return Ask(null, key, value, text, caption, icon);
        }

        private DialogResult Ask(IWin32Window owner, string key, string value, string text, string caption, MessageBoxIcon icon)
        {
            // Registry.GetValue needs the full path starting with the root key name.
            string keyName = "HKEY_CURRENT_USER\\" + key;
            object stored = null;
            try
            {
                // A missing key gives null and a read failure is ignored, so in both cases the
                // question is asked.
                stored = Registry.GetValue(keyName, value, null);
            }
            catch (Exception)
            {
            }
            // Only an integer (DWORD) counts; a value of 0 or one stored as a string still asks.
            if (stored is int && (int)stored != 0)
                return resultIfRegistrySet;

            Text = caption;
            textLabel.Text = text;
            iconBox.Image = IconFor(icon);
            // For example, widthScale 1.5 turns the 380-pixel width into 570.
            ClientSize = new Size((int)(ClientSize.Width * widthScale), (int)(ClientSize.Height * heightScale));
            DialogResult result = owner == null ? ShowDialog() : ShowDialog(owner);
            // The tick is stored whatever button was pressed, so after ticking and pressing Cancel
            // later calls return resultIfRegistrySet, not Cancel.
            if (checkBox.Checked && result != DialogResult.None)
            {
                try
                {
                    // SetValue creates the key if needed; if the write fails, the question is
                    // simply asked again next time.
                    Registry.SetValue(keyName, value, 1);
                }
                catch (Exception)
                {
                }
            }
            return result;
        }

        private static Image IconFor(MessageBoxIcon icon)
        {
            switch (icon)
            {
                // Alias members such as Hand, Stop, Exclamation and Asterisk share these values,
                // so they get the same icons; None gets no picture.
                case MessageBoxIcon.Question: return SystemIcons.Question.ToBitmap();
                case MessageBoxIcon.Error: return SystemIcons.Error.ToBitmap();
                case MessageBoxIcon.Warning: return SystemIcons.Warning.ToBitmap();
                case MessageBoxIcon.Information: return SystemIcons.Information.ToBitmap();
                default: return null;
            }
        }
    }
}
