using System;
namespace CommsLibrary
{
    /// <summary>
    /// This is an abstract class which represent an input report
    /// </summary>
    abstract class InputReport : Report
    {
        /// <summary>
        /// Child classes will implement this method so that the children interpret the input data into their specific variable types
        /// </summary>
        public abstract void ProcessData();

        /// <summary>
        /// Default contstructor for an input report
        /// </summary>
        /// <param name="oDev">The HID Device</param>
        public InputReport(HIDDevice oDev)
            : base(oDev)
        {
        }

        /// <summary>
        /// Set the report buffer, i.e. read data from the HID into the buffer
        /// </summary>
        /// <param name="arrData">The actual byte array of the buffer</param>
        public void SetData(byte[] arrData)
        {
            // The buffer is stored before ProcessData runs, so overrides see the new data.
            SetBuffer(arrData);
            ProcessData();
        }

    }

    /// <summary>
    /// This class represents an input report specific to the target device
    /// </summary>
    class SpecifiedInputReport : InputReport
    {
        private byte[] arrData;

        /// <summary>
        /// Default contstructor for an input report
        /// </summary>
        /// <param name="oDev">The HID Device</param>
        public SpecifiedInputReport(HIDDevice oDev) : base(oDev)
        {
        }

        /// <summary>
        /// Keeps the data buffer as the report data
        /// </summary>
        public override void ProcessData()
        {
            // Keeps a reference to the same array, not a copy. Data is null until SetData has run
            // once.
            arrData = Buffer;
        }

        public byte[] Data
        {
            get
            {
                return arrData;
            }
        }
    }
}
