using System;

namespace CommsLibrary
{
    /// <summary>
    /// Event Arguments class used when raising the DataRecievedEvent 
    /// </summary>
    /// <seealso cref="UsbHidPort.DataRecievedEventHandler"/>
    /// <seealso cref="UsbHidPort.DataRecievedEvent"/>
    /// <seealso cref="UsbHidPort.DataSendEventHandler"/>
    /// <seealso cref="UsbHidPort.DataSendEvent"/>
    public class DataRecievedEventArgs : EventArgs
    {
        /// <summary>
        /// Public Contructor. Creates an EventArgs instance with the data that will be sent when raising the DataRevieved / DataSent Events
        /// </summary>
        /// <param name="data">The byte array of data that this event returns</param>
        public DataRecievedEventArgs(byte[] data)
        {
            // Stores the caller's array itself, not a copy.
            this.data = data;
        }
        /// <summary>
        /// The actual byte array of data returned
        /// </summary>
        public readonly byte[] data;
    }


    /// <summary>
    /// Event Arguments class used when raising the DataSendEvent 
    /// </summary>
    /// <seealso cref="UsbHidPort.DataRecievedEventHandler"/>
    /// <seealso cref="UsbHidPort.DataRecievedEvent"/>
    /// <seealso cref="UsbHidPort.DataSendEventHandler"/>
    /// <seealso cref="UsbHidPort.DataSendEvent"/>
    public class DataSendEventArgs : EventArgs
    {
        /// <summary>
        /// Public Contructor. Creates an EventArgs instance with the data that will be sent when raising the DataRevieved / DataSent Events
        /// </summary>
        /// <param name="data">The byte array of data that this event returns</param>
        public DataSendEventArgs(byte[] data)
        {
            // Stores the caller's array itself, not a copy, so later changes to that array show up
            // here.
            this.data = data;
        }
        /// <summary>
        /// The actual byte array of data returned
        /// </summary>
        public readonly byte[] data;
    }
}
