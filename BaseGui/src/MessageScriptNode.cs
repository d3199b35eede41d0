using System;
using System.Windows.Forms;
using System.IO;
using BaseGui;

/// <summary>
/// ScriptNode class for adding comments in a script.
/// </summary>
[System.Runtime.InteropServices.ComVisible(false)]
class MessageScriptNode : ScriptNode
{
	public string MessageText = "";
	
    /// <summary>
    /// string representation used in ListBox
    /// </summary>
    public override string ToString()
    {
        return "Comment: " + MessageText;
    }

    /// <summary>
    /// send the commands to add a comment
    /// </summary>
    public override string Execute(ScriptStatusDelegate statusDelegate, int step, ref bool run, string logFileName)
    {
        // The timestamp uses local time in yyyyMMdd HH:mm:ss form, for example 20240105 14:03:09.
        WriteToLog(logFileName, "Comment executed at " + DateTime.Now.ToString("yyyyMMdd HH:mm:ss") + ": " + MessageText);
        // A comment step never fails, so an empty result always lets the script continue.
        return "";
    }

    /// <summary>
    /// edit this task
    /// </summary>
    public override bool Edit(Form parent)
    {
        TextForm dlg = new TextForm(parent.Font);
        // An empty text is treated as a new comment when choosing the dialog title.
        if (MessageText != "")
            dlg.Text = "Edit Comment";
        else
            dlg.Text = "Add Comment";
        dlg.textBoxLabel.Text = "Text";
        dlg.requireNumber = false;
        dlg.editText = MessageText;
        dlg.Icon = parent.Icon;
        dlg.StartPosition = FormStartPosition.CenterParent;
        // The dialog has no owner passed in, unlike the optimize step, so it may not stay above
        // the parent.
        if (dlg.ShowDialog() == DialogResult.OK)
        {
            MessageText = dlg.editText;
            return true;
        }
        return false;
    }

    /// <summary>
    /// save to a stream
    /// </summary>
    public override void Save(StreamWriter stream)
    {
        // ScriptRunner.LoadScript reads comments back as "CommentNode<tab>text". Text containing a
        // line break would span several lines in the file.
        stream.WriteLine("CommentNode\t" + MessageText);
    }
}
