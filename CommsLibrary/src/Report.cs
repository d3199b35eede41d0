using System;
using System.Runtime.InteropServices;  // For Marshalling to/from the API calls
using Microsoft.Win32.SafeHandles;     // For SafeHandles in the Generic report
using System.IO;                       // For the FileStream class to read/write on the Handle created with CreateFileW

namespace CommsLibrary
{
    /// <summary>
    /// This is an abstract class which represent a report, be it Input, Output or Feature report
    /// </summary>
    abstract class Report
    {
        /// <summary>
        /// The buffer which holds bytes to write to/read from the report
        /// </summary>
        private byte[] m_arrBuffer;

        /// <summary>
        /// This holds the length of the report
        /// </summary>
        private int m_nLength;

        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="oDev">The HID Device</param>
        public Report(HIDDevice oDev)
        {

        }

        /// <summary>
        /// Protected method used by the derived classes to "instantiate" a report buffer
        /// </summary>
        /// <param name="arrBytes">The actual byte array of the buffer</param>
        protected void SetBuffer(byte[] arrBytes)
        {
            m_arrBuffer = arrBytes;
            // BufferLength is taken from here only. Assigning Buffer later does not change it.
            m_nLength = m_arrBuffer.Length;
        }

        /// <summary>
        /// Sets the buffer directly
        /// </summary>
        ///<remarks> Careful when using this. The buffers is only locked the duration of the setting or getting operation, so if it's a write,
        /// make sure what you're writing is correct, and if it's a read, take a "snapshot" of the buffer otherwise it might change on successive reads!</remarks>
        public byte[] Buffer
        {
            get
            {
                // Returns the live array rather than a copy, so callers share and can change the
                // report data.
                return m_arrBuffer;
            }
            set
            {
                // A new array set here can differ in length from BufferLength.
                m_arrBuffer = value;
            }
        }

        /// <summary>
        /// Readonly value for the length of the buffer in the report
        /// </summary>
        public int BufferLength
        {
            get
            {
                return m_nLength;
            }
        }
    }
}
