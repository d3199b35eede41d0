/*
 * A TextBox that works as a command terminal over an ISerial link. Typed characters go into a
 * command buffer; Enter sends it as one transaction while holding the link's mutex, with temporary
 * read and mutex timeouts, and stores a filtered reply. Every key press rebuilds the whole text
 * from the parallel command and reply histories, and Up and Down browse earlier commands. Connect
 * must be called before any key is handled, because drawing and sending both use iSerial.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CommsLibrary;

namespace DraveLia
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class TerminalControl : System.Windows.Forms.TextBox
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The command being typed; it is shown after the last prompt and is cleared after each
        /// Enter.
        /// </summary>
        private string nextCommand = "";
        /// <summary>
        /// Position in the history while browsing with Up and Down: -1 means a fresh line, 0 the
        /// most recent command, 1 the one before it, and so on.
        /// </summary>
        private int commandIndex = -1;

        public ISerial iSerial;
        public int readTimeout;
        /// <summary>
        /// When positive, the link's MutexTimeout while a typed command runs, so other users of
        /// the link wait that long for it.
        /// </summary>
        public int mutexTimeout;
        private LinkedList<string> previousCommands;
        /// <summary>
        /// Kept in step with previousCommands: each Enter appends exactly one entry to each list,
        /// and DrawDisplay walks them together.
        /// </summary>
        private LinkedList<string> replies;
        public bool useUpperCase;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ResumeLayout(false);

        }

        public TerminalControl()
            : base()
        {
            InitializeComponent();
            previousCommands = new LinkedList<string>();
            replies = new LinkedList<string>();
        }

        public void Connect(ISerial _iSerial)
        {
            iSerial = _iSerial;
            // Appends the prompt to any existing text and puts the caret after it.
            this.Text += iSerial.promptText + " ";
            this.SelectionStart = this.Text.Length;
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                // Stored before the optional upper-casing, so the history keeps the command as
                // typed.
                previousCommands.AddLast(nextCommand);
                string reply;
                string filteredReply = "";
                if (iSerial.GetMutex())
                {
                    // Both timeouts are saved before being overridden and are restored before the
                    // mutex is released, so other users of the link get their old settings back.
                    int oldReadTimeout = iSerial.ReadTimeout;
                    if (readTimeout > 0)
                        iSerial.ReadTimeout = readTimeout;
                    int oldMutexTimeout = iSerial.MutexTimeout;
                    if (mutexTimeout > 0)
                        iSerial.MutexTimeout = mutexTimeout;
                    if (useUpperCase)
                        nextCommand = nextCommand.ToUpper();
                    if (iSerial.Transaction(nextCommand, out reply))
                    {
                        // A reply that is only the prompt echo (prompt, space, CR) is recorded as
                        // a bare CR.
                        if (reply != iSerial.promptText + " \r")
                        {
                            for (int i = 0; i < reply.Length; i++)
                            {
                                char c = reply[i];
                                // Characters outside this set, such as other control characters,
                                // are dropped; '=' is listed on its own because char.IsPunctuation
                                // does not count math symbols.
                                if (char.IsLetterOrDigit(c) || char.IsPunctuation(c) || c == '=' || c == '\t' || c == '\r' ||
                                    c == '\n' || c == ' ')
                                    filteredReply += c;
                            }
                            replies.AddLast(filteredReply);
                        }
                        else
                            replies.AddLast("\r");
                    }
                    else
                        replies.AddLast("\r");
                    if (readTimeout > 0)
                        iSerial.ReadTimeout = oldReadTimeout;
                    if (mutexTimeout > 0)
                        iSerial.MutexTimeout = oldMutexTimeout;
                    iSerial.ReleaseMutex();
                }
                else
                    replies.AddLast("\r");
                nextCommand = "";
                commandIndex = -1;
            }
            else if (e.KeyChar == 8)
            {
                // Backspace
                if (nextCommand.Length > 0)
                {
                    // Only the buffer is shortened; the redraw below updates the screen.
                    nextCommand = nextCommand.Substring(0, nextCommand.Length - 1);
                }
            }
            else if (e.KeyChar == 27)
            {
                // Escape
            }
            else if (e.KeyChar == 3)
            {
                // control-c to copy to clipboard
                CopyToClipboard();
            }
            else
            {
                // Save command
                nextCommand += e.KeyChar;
            }
            // The screen is always rebuilt from the buffer, and Handled stops the TextBox from
            // inserting the character itself.
            DrawDisplay();
            e.Handled = true;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Up)
            {
                if (commandIndex < previousCommands.Count - 1)
                {
                    // Walks back commandIndex steps from the newest entry; with history a, b, c,
                    // the first Up gives c (index 0) and the second gives b (index 1). It stops at
                    // the oldest entry.
                    LinkedListNode<string> pos = previousCommands.Last;
                    commandIndex++;
                    for (int i = 0; i < commandIndex; i++)
                        pos = pos.Previous;
                    nextCommand = pos.Value;
                    DrawDisplay();
                }
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Down)
            {
                if (commandIndex > 0)
                {
                    LinkedListNode<string> pos = previousCommands.Last;
                    commandIndex--;
                    for (int i = 0; i < commandIndex; i++)
                        pos = pos.Previous;
                    nextCommand = pos.Value;
                    DrawDisplay();
                }
                else if (commandIndex == 0)
                {
                    // Down from the newest entry returns to an empty fresh line.
                    nextCommand = "";
                    commandIndex = -1;
                    DrawDisplay();
                }
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Escape)
            {
                // Escape is handled only while browsing history; otherwise it is left for default
                // processing.
                if (commandIndex >= 0)
                {
                    nextCommand = "";
                    commandIndex = -1;
                    DrawDisplay();
                    e.Handled = true;
                }
            }
        }

        private void DrawDisplay()
        {
            LinkedListNode<string> command;
            LinkedListNode<string> reply;

            command = previousCommands.First;
            reply = replies.First;
            string text = "";
            string prompt = iSerial.promptText + " ";
            while (command != null)
            {
                // Each past exchange becomes one line: prompt, command, a space, the reply, then
                // CRLF.
                text += prompt + command.Value + " " + reply.Value + "\r\n";
                command = command.Next;
                reply = reply.Next;
            }
            text += prompt + nextCommand;
            this.Text = text;
            // The caret is put at the end and scrolled into view, so typing always continues after
            // the last prompt.
            this.SelectionStart = text.Length;
            this.ScrollToCaret();
        }

        private void CopyToClipboard()
        {
            Clipboard.Clear();
            // Copies the whole terminal text, including prompts and replies.
            Clipboard.SetText(this.Text);
        }
    }
}
