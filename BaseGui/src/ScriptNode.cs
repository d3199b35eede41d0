using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;


namespace BaseGui
{
    /// <summary>
    /// Script progress for the screen: a status text, the step being run (-1 for none) and the
    /// step's result.
    /// </summary>
    public delegate void ScriptStatusDelegate(string status, int step, string result);
    /// <summary>
    /// The loop/iteration text for the screen ("" when the script ends).
    /// </summary>
    public delegate void ScriptLoopCountDelegate(string text);

    [ComVisible(false)]     // this class must never show up in the Excel localhost macros list 
    public class ScriptNode
    {
        protected const string timestampFormat = "yyyy-MM-dd HH:mm:ss";

        public override string ToString()
        {
            return "";
        }

        /// <summary>
        /// Base step does nothing and leaves run unchanged.
        /// </summary>
        public virtual string Execute(ScriptStatusDelegate statusDelegate, int step, ref bool run, string logFileName)
        {
            return "";
        }

        public virtual bool Read(StreamReader stream)
        {
            return false;
        }

        public virtual bool Edit(Form parent)
        {
            return false;
        }

        public virtual void Save(StreamWriter stream)
        {
        }

        protected void WriteToLog(string logFileName, string text)
        {
            // Any failure opening or writing the log is ignored, so logging errors never reach the
            // caller.
            try
            {
                // True opens in append mode, creating the file if absent.
                StreamWriter writer = new StreamWriter(logFileName, true);
                writer.WriteLine(text);
                writer.Close();
                writer.Dispose();
            }
            catch { }
        }
    }
}
