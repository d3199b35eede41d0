using System;

namespace CommsLibrary
{
    /// <summary>
    /// The data logger's USB virtual COM port, talked to like the laser's serial port. Open finds
    /// the port by the data logger's USB vendor and product (SolrovioUsb.VID, DataLoggerPID).
    /// Until then its name is "VCOM", which no port has.
    /// </summary>
    public class VcomPort : LaserSerialPort, ISerial
    {
        public VcomPort()
            : base("VCOM")
        {
        }

        /// <summary>
        /// Tries each port with the data logger's IDs until one connects; with none, the port is
        /// left closed and not connected.
        /// </summary>
        public new void Open()
        {
            foreach (ComPortInfo port in ComPortInfo.GetComPortsInfo())
            {
                if (port.VendorId == SolrovioUsb.VID && port.ProductId == SolrovioUsb.DataLoggerPID)
                {
                    if (IsOpen)
                        base.Close();
                    PortName = port.Name;
                    base.Open();
                    if (connected)
                        return;
                }
            }
            base.Close();
        }
    }
}
