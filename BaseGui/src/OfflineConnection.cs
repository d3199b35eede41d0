/*
 * Stands in for a serial link when no device is attached, meeting ISerial with fixed values and no
 * I/O at all. Every query and transaction reports failure with a fixed notice text or -1, and
 * setters throw away the assigned value. The mutex calls succeed at once, so callers that lock
 * before using the port never block.
 */
using System;
using System.Windows.Forms;
using CommsLibrary;
using System.IO.Ports;

namespace BaseGui
{
    class OfflineConnection : ISerial
    {
        public string promptText
        {
            get { return "> "; }
        }

        /// <summary>
        /// Reports connected even though IsOpen is false. Code that checks connected therefore
        /// still calls Transaction and gets its failure, so a CommandScriptNode run offline logs
        /// "Failed" rather than "Not connected".
        /// </summary>
        public bool connected
        {
            get { return true; }
        }

        public bool IsOpen
        {
            get { return false; }
        }

        /// <summary>
        /// This setter and the ones below ignore the assigned value, so reading back always gives
        /// the fixed value; PortName stays "Offline" after any assignment.
        /// </summary>
        public string PortName
        {
            get { return "Offline";  }
            set {  }
        }

        public string IPAddress
        {
            get {return "";}
            set {  }
        }       

        public int BaudRate
        {
            get { return 0; }
            set {  }
        }
        
        public int ReadTimeout
        {
            get { return -1; }
            set {  }
        }

        /// <summary>
        /// Both timestamps return the current time on each read, so any age worked out from them is
        /// close to zero.
        /// </summary>
        public DateTime lastReply
        {
            get { return DateTime.Now; }
            set {  }
        }

        public DateTime lastQuery
        {
            get { return DateTime.Now; }
            set {  }
        }
        
        public bool SendCommand(string command)
        {
            return false;            
        }

        /// <summary>
        /// Fills reply with the notice text and returns false. The stream overload below forwards
        /// here and never touches its stream.
        /// </summary>
        public bool Transaction(string command, out string reply)
        {
            reply = "Using offline mode";
            return false;
        }

        public bool Transaction(string command, System.IO.Stream stream, out string reply)
        {
            return Transaction(command, out reply);                    
        }

        public bool GetParam(string query, out string param)
        {
            param = "Using offline mode";
            return false;
        }

        /// <summary>
        /// The numeric overloads give -1 with false, and the string overload gives the notice text.
        /// Script.RunThread's "?HSN" query therefore fails, and the log name gets no serial number.
        /// </summary>
        public bool GetParam(string query, out int param)
        {
            param = -1;
            return false;
        }

        public bool GetParam(string query, out float param)
        {
            param = -1;
            return false;
        }

        /// <summary>
        /// Both SetParam overloads return false; this one forwards with a reply it throws away.
        /// </summary>
        public bool SetParam(string cmd, float param, string format)
        {
            string reply;
            return SetParam(cmd, param, format, out reply);
        }

        public bool SetParam(string cmd, float param, string format, out string reply)
        {
            reply = "Not implemented";
            return false;
        }

        /// <summary>
        /// The read calls return the notice text or 0 without waiting, and the write calls drop
        /// their data.
        /// </summary>
        public string ReadLine()
        {
            return "Using offline mode";            
        }

        public int ReadByte()
        {
            return 0;
        }

        public int Read(byte[] buffer, int offset, int size)
        {
            return 0;
        }

        public void WriteByte(char ch)
        {
            
        }
        
        public void WriteLine(string text)
        {
            
        }

        public int MutexTimeout
        {
            get { return -1;  }
            set {  }
        }

        public int DefaultMutexTimeout
        {
            get { return -1; }
        }

        /// <summary>
        /// Grants the mutex without locking anything, so ReleaseMutex has nothing to undo.
        /// </summary>
        public bool GetMutex()
        {
            return true;
        }

        public void ReleaseMutex()
        {
        }

        public void Open()
        {
        }
        
        public void Close()
        {
            
        }
    }
}
