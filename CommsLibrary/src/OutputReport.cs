using System;

namespace CommsLibrary
{
    /// <summary>
    /// This is an abstract class which represent an output report
    /// </summary>
    abstract class OutputReport : Report
    {
        /// <summary>
        /// Default contstructor for an output report
        /// </summary>
        /// <param name="oDev">The HID Device</param>
        public OutputReport(HIDDevice oDev)
            : base(oDev)
        {
            // Sized from the device's output report length. Index 0 holds the report ID.
            SetBuffer(new Byte[oDev.OutputReportLength]);
        }
    }

    /// <summary>
    /// This class represents an output report specific to the target device
    /// </summary>
    class SpecifiedOutputReport : OutputReport
    {
        /// <summary>
        /// Default contstructor for an output report
        /// </summary>
        /// <param name="oDev">The HID Device</param>
        public SpecifiedOutputReport(HIDDevice oDev) : base(oDev)
        {
        }

        /// <summary>
        /// Sends a custome command to the HID
        /// </summary>
        /// <returns>Successful/Unsuccessful request to send the data</returns>
        public bool SendData(byte[] data) 
        {
            byte[] arrBuffer = Buffer;

            // data must hold at least as many bytes as this buffer, or the indexing throws.
            for (int loop = 1; loop < arrBuffer.Length; loop++) //start at 1 so we don't affect the report ID
            {
                arrBuffer[loop] = data[loop];
            }

            // false means data had more bytes than the report, and the extra bytes were not
            // copied.
            if(arrBuffer.Length < data.Length)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
